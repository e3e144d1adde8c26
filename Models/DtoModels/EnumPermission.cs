/*
 * Defines the permission codes the program checks, each tied to Chinese display text through
 * DescriptionAttribute from System.ComponentModel. The first block gives every permission its own
 * number. The second block adds alias names that reuse those numbers by pointing at a base member,
 * so a caller can name a permission in either style while the number that is compared stays the
 * same. A member's display text and its number are independent, so editing one never changes the
 * other.
 */
using System.ComponentModel;

namespace Models.DtoModels
{
    /// <summary>
    /// Each member pairs a number with a Chinese display name held in DescriptionAttribute. Most
    /// numbers group by hundreds under top-level values 1–7: 101–125 under FJGL, 201–207 under
    /// JZGL, 301–306 under JSGL, 401–418 under HYGL, 501–506 under SJCX, 601–602 under JIAOBAN and
    /// 701–707 under SHEZHI.
    /// </summary>
    public enum EnumPermission
    {
        /// <summary>
        /// No alias below points at 1–7. Every alias reuses one of the detailed codes from 101 up.
        /// </summary>
        [Description("房间管理")]
        FJGL = 1,
        [Description("结账管理")]
        JZGL = 2,
        [Description("技师管理")]
        JSGL = 3,
        [Description("会员管理")]
        HYGL = 4,
        [Description("数据查询")]
        SJCX = 5,
        [Description("交班")]
        JIAOBAN = 6,
        [Description("设置")]
        SHEZHI = 7,
        /// <summary>
        /// Room codes run from 101 to 125 with no gaps. The values 126–137 are unused, and KD, GD,
        /// QXD and HYCZZSJE pick up again at 138.
        /// </summary>
        [Description("脏房设置")]
        ZFSZ = 101,
        [Description("维修房设置")]
        WXFSZ = 102,
        [Description("过夜房设置")]
        GYFSZ = 103,
        [Description("预约管理")]
        YYGL = 104,
        [Description("开房")]
        KAIFANG = 105,
        [Description("调派技师")]
        DPJS = 106,
        [Description("商品下单")]
        SPXD = 107,
        [Description("呼叫服务")]
        HJFW = 108,
        [Description("上钟")]
        SHANGZHONG = 109,
        [Description("下钟")]
        XIAZHONG = 110,
        [Description("加钟")]
        JIAZHONG = 111,
        [Description("退钟")]
        TUIZHONG = 112,
        [Description("改时间")]
        GSJ = 113,
        [Description("换项目")]
        HXM = 114,
        [Description("换技师")]
        HJS = 115,
        [Description("换推荐人")]
        HTJR = 116,
        [Description("配送")]
        PEISONG = 117,
        [Description("退商品")]
        TSP = 118,
        [Description("换房")]
        HUANFANG = 119,
        [Description("联房")]
        LIANFANG = 120,
        [Description("等待管理")]
        DDGL = 121,
        [Description("开牌")]
        KAIPAI = 122,
        [Description("手牌状态管理")]
        SPZTGL = 123,
        [Description("退手牌")]
        TSPP = 124,
        [Description("退房间")]
        TFJ = 125,
        /// <summary>
        /// Checkout codes fill 201–207. The aliases below cover only 201 to 205, so 206 and 207 can
        /// be reached only by their own names.
        /// </summary>
        [Description("打折")]
        DAZHE = 201,
        [Description("赠单")]
        ZENGDAN = 202,
        [Description("抹零")]
        MOLING = 203,
        [Description("减免金额")]
        JMJE = 204,
        [Description("收银结账")]
        SYJZ = 205,
        [Description("合并房间结账")]
        HBFJJZ = 206,
        [Description("合并手牌结账")]
        HBSPJZ = 207,
        /// <summary>
        /// Technician codes fill 301–306, and every one of them has at least one alias below.
        /// </summary>
        [Description("调牌")]
        TIAOPAI = 301,
        [Description("请假管理")]
        QJGL = 302,
        [Description("圈牌")]
        QUANPAI = 303,
        [Description("上下班打卡")]
        SXBDK = 304,
        [Description("上钟记录")]
        SZJL = 305,
        [Description("预约&等待")]
        YYDD = 306,
        /// <summary>
        /// Membership codes run from 401 to 418. The gift-amount balance adjustment YETZZSJE sits
        /// at 426, eight past the end of this run. The gift-amount recharge HYCZZSJE sits at 141,
        /// inside the room range.
        /// </summary>
        [Description("开卡")]
        KAIKA = 401,
        [Description("修改密码")]
        XGMM = 402,
        [Description("作废")]
        ZUOFEI = 403,
        [Description("挂失")]
        GUASHI = 404,
        [Description("停启用")]
        TQY = 405,
        [Description("续期")]
        XUQI = 406,
        [Description("转账")]
        ZHUANZHANG = 407,
        [Description("积分冲减")]
        JFCJ = 408,
        [Description("余额调整")]
        YYTZ = 409,
        [Description("补换卡")]
        BHK = 410,
        [Description("充值")]
        CHONGZHI = 411,
        [Description("还款")]
        HUANKUAN = 412,
        [Description("兑换")]
        DUIHUAN = 413,
        [Description("修改信息")]
        XGXX = 414,
        [Description("次卡信息")]
        CKXX = 415,
        [Description("余额明细")]
        YEMX = 416,
        [Description("积分信息")]
        JFXX = 417,
        [Description("积分信息")]
        XGSL = 418,
        [Description("营业概况")]
        YYGK = 501,
        [Description("订单查询")]
        DDCX = 502,
        [Description("库存查询")]
        CCCX = 503,
        [Description("库存调整")]
        KCTZ = 504,
        [Description("订单退款")]
        DDTK = 505,
        [Description("反结账")]
        FJZ = 506,
        /// <summary>
        /// The hand-over section has only the two codes 601 and 602, aliased below as MP000201 and
        /// MP000202.
        /// </summary>
        [Description("交接班")]
        JJB = 601,
        [Description("交接记录")]
        JJJL = 602,
        /// <summary>
        /// Settings codes fill 701–707. Only 701 and 704 have aliases, All_PZ and Db_Upload.
        /// </summary>
        [Description("抹零设置")]
        MLSZ = 701,
        [Description("扫描支付设置")]
        SMZFSZ = 702,
        [Description("锁屏设置")]
        SPSZ = 703,
        [Description("日志上传")]
        RZSC = 704,
        [Description("外观设置")]
        WGSZ = 705,
        [Description("显示及外设")]
        XSJWS = 706,
        [Description("热键设置")]
        RJSZ = 707,
        /// <summary>
        /// These five come after 707 in the source but use 138–141 and 426, which lie outside the
        /// runs above. A new value cannot safely be taken as "last in its run plus one". C# accepts
        /// two members with the same number without error, and they then cannot be told apart, so
        /// check the whole enum before adding one.
        /// </summary>
        [Description("开灯")]
        KD = 138,
        [Description("关灯")]
        GD = 139,
        [Description("取鞋单")]
        QXD = 140,
        /// <summary>
        /// Its text describes a member recharge, but its number is 141. Any grouping that divides a
        /// code by 100 would put it under FJGL (141 / 100 = 1) rather than HYGL.
        /// </summary>
        [Description("会员充值(赠送金额)")]
        HYCZZSJE = 141,
        /// <summary>
        /// 426 / 100 = 4, so unlike 141 this code does group with the membership run.
        /// </summary>
        [Description("余额调整(赠送金额)")]
        YETZZSJE = 426,

        // 以下是调用处使用的别名，值与对应的权限相同（OnlyCheckPermission 按数值查权限），
        // Description 也相同，GetEnumDesc 无论取到哪个名字都得到同一个标题。
        // 房间
        [Description("脏房设置")]
        Action_SetDirtyRoom = ZFSZ,
        /// <summary>
        /// Each alias is written as the name of its base member, so renumbering a base member moves
        /// all of its aliases with it. The Description on each alias is separate text and has to be
        /// edited by hand to match.
        /// </summary>
        [Description("维修房设置")]
        Action_SetFix = WXFSZ,
        [Description("过夜房设置")]
        RoomRest = GYFSZ,
        /// <summary>
        /// These three names share 104, so they cannot be granted or denied apart from one another.
        /// </summary>
        [Description("预约管理")]
        新增预约权限 = YYGL,
        [Description("预约管理")]
        预约入客权限 = YYGL,
        [Description("预约管理")]
        预约操作 = YYGL,
        [Description("开房")]
        Action_RoomShortcutOpenRoom = KAIFANG,
        [Description("调派技师")]
        点钟操作 = DPJS,
        [Description("调派技师")]
        Order_Deploy = DPJS,
        /// <summary>
        /// Going by its value, this alias is 107, the product-ordering code SPXD.
        /// </summary>
        [Description("商品下单")]
        卡项退卡 = SPXD,
        [Description("呼叫服务")]
        Order_Service = HJFW,
        /// <summary>
        /// When a number with several names is turned back into a name, as Enum.ToString does, .NET
        /// does not promise which name comes back. Compare by value or by member, never by the name
        /// string.
        /// </summary>
        [Description("上钟")]
        上钟 = SHANGZHONG,
        [Description("上钟")]
        OnClock = SHANGZHONG,
        [Description("下钟")]
        下钟 = XIAZHONG,
        [Description("下钟")]
        DownClock = XIAZHONG,
        [Description("加钟")]
        加钟 = JIAZHONG,
        [Description("加钟")]
        AddClock = JIAZHONG,
        [Description("退钟")]
        退钟项目 = TUIZHONG,
        [Description("退钟")]
        ReturnKnock = TUIZHONG,
        [Description("改时间")]
        修改上钟时间 = GSJ,
        [Description("改时间")]
        UpdateClockTime = GSJ,
        [Description("换项目")]
        换项目 = HXM,
        [Description("换项目")]
        TechnicianChangeProject = HXM,
        [Description("换技师")]
        换技师 = HJS,
        [Description("换技师")]
        TechnicianChangeTechnician = HJS,
        [Description("换推荐人")]
        换推卡人 = HTJR,
        [Description("换推荐人")]
        TechnicianChangeReferrers = HTJR,
        [Description("配送")]
        商品配送 = PEISONG,
        [Description("退商品")]
        退商品 = TSP,
        [Description("换房")]
        换房 = HUANFANG,
        [Description("联房")]
        联房 = LIANFANG,
        [Description("开牌")]
        HandCardOpen = KAIPAI,
        [Description("手牌状态管理")]
        HandCardSet = SPZTGL,
        [Description("退手牌")]
        手牌操作_退手牌权限 = TSPP,
        [Description("开灯")]
        灯光开灯按钮 = KD,
        [Description("关灯")]
        灯光关灯按钮 = GD,
        /// <summary>
        /// This alias has the value 140, the QXD code.
        /// </summary>
        [Description("取鞋单")]
        系统_餐牌_绑定手牌权限 = QXD,
        // 结账
        [Description("打折")]
        打折 = DAZHE,
        [Description("打折")]
        ProjectAt = DAZHE,
        [Description("赠单")]
        S_Mobile_GiveRoom = ZENGDAN,
        [Description("赠单")]
        PresentSingle = ZENGDAN,
        [Description("抹零")]
        PB_NOT_SET_ZERO = MOLING,
        [Description("减免金额")]
        PB_NOT_Derate = JMJE,
        [Description("收银结账")]
        结账 = SYJZ,
        [Description("收银结账")]
        Pay_Bill = SYJZ,
        // 技师
        [Description("调牌")]
        TechnicianOperation = TIAOPAI,
        [Description("请假管理")]
        TechnicianAskForLeaveProcessing = QJGL,
        [Description("圈牌")]
        TechnicianMark = QUANPAI,
        [Description("上下班打卡")]
        TechnicianSignIn = SXBDK,
        [Description("上钟记录")]
        TechnitianMyDetermine = SZJL,
        [Description("预约&等待")]
        PredestinateQueryAdd = YYDD,
        [Description("预约&等待")]
        TechnitianMyPerdetermine = YYDD,
        // 会员
        [Description("开卡")]
        vipOpen = KAIKA,
        /// <summary>
        /// Enum.GetNames returns every alias along with the base member. A list built from names
        /// would show titles such as 开卡 more than once unless it filters by value.
        /// </summary>
        [Description("开卡")]
        会员开卡 = KAIKA,
        [Description("修改密码")]
        vipPwd = XGMM,
        [Description("作废")]
        vipNull = ZUOFEI,
        [Description("挂失")]
        vipLose = GUASHI,
        [Description("停启用")]
        vipStopUse = TQY,
        [Description("续期")]
        vipDate = XUQI,
        [Description("转账")]
        vipTransfer = ZHUANZHANG,
        [Description("积分冲减")]
        vipAddPoint = JFCJ,
        [Description("余额调整")]
        vipMoney = YYTZ,
        [Description("补换卡")]
        vipSupply = BHK,
        [Description("充值")]
        vipAddMoney = CHONGZHI,
        [Description("充值")]
        会员充值 = CHONGZHI,
        [Description("还款")]
        vipMarginSave = HUANKUAN,
        [Description("兑换")]
        pointExchange = DUIHUAN,
        [Description("修改信息")]
        vipInfoEdit = XGXX,
        [Description("次卡信息")]
        vipCardNumDetail = CKXX,
        [Description("余额明细")]
        vipExpenseDetail = YEMX,
        [Description("积分信息")]
        vipPointDetail = JFXX,
        [Description("积分信息")]
        NumMemberManageUpdate = XGSL,
        /// <summary>
        /// _141 is just 141, the same value as HYCZZSJE and as 会员开卡赠送金额 on the next member.
        /// </summary>
        [Description("会员充值(赠送金额)")]
        _141 = HYCZZSJE,
        [Description("会员充值(赠送金额)")]
        会员开卡赠送金额 = HYCZZSJE,
        /// <summary>
        /// This alias is 426, the YETZZSJE code, even though its name differs from that member's
        /// text.
        /// </summary>
        [Description("余额调整(赠送金额)")]
        MemberAdjustIntegralAfter = YETZZSJE,
        // 数据查询
        [Description("营业概况")]
        数据总览 = YYGK,
        [Description("订单查询")]
        订单查询 = DDCX,
        [Description("库存查询")]
        库存查询 = CCCX,
        [Description("库存调整")]
        库存调整查询 = KCTZ,
        [Description("订单退款")]
        订单退货 = DDTK,
        [Description("反结账")]
        反结账 = FJZ,
        // 交班
        [Description("交接班")]
        MP000201 = JJB,
        [Description("交接记录")]
        MP000202 = JJJL,
        // 设置
        [Description("抹零设置")]
        All_PZ = MLSZ,
        /// <summary>
        /// Db_Upload is 704, the log-upload code RZSC. It is the last member, so a new alias added
        /// after it needs no trailing comma change, but its number must still be checked against
        /// the whole enum.
        /// </summary>
        [Description("日志上传")]
        Db_Upload = RZSC,
    }
}
