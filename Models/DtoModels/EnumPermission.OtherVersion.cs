/*
 * Defines one flat enum that holds both the top-level permission modules and their
 * sub-permissions, each member tagged with a Chinese display label through
 * System.ComponentModel.DescriptionAttribute. A sub-permission's module can be found with integer
 * division by 100, since the remainder is dropped. For example, (int)EnumPermission.CHONGZHI is
 * 411, and 411 / 100 is 4, which is HYGL. Every value is set explicitly, so the numbers do not
 * depend on the order of declaration. No member has the value 0, so a default EnumPermission
 * matches no named permission.
 */
namespace Models.DtoModels
{
    using System.ComponentModel;
    
    /// <summary>
    /// Staff permission codes. Values 1 to 7 are top-level modules, and each sub-permission's
    /// hundreds digit equals its module's value. For example, 105 (open room) sits under 1 (room
    /// management), and 411 (top-up) sits under 4 (member management).
    /// </summary>
    public enum EnumPermission
    {
        
        /// <summary>
        /// Description carries the display label. Reading it needs reflection on
        /// DescriptionAttribute, since ToString returns the member name.
        /// </summary>
        [Description("房间管理")]
        FJGL = 1,
        
        /// <summary>
        /// Module values are single digits, so dividing one by 100 gives 0. The rule code / 100 ==
        /// module therefore holds only for sub-permissions, and a check such as code &lt; 100
        /// separates modules from sub-permissions.
        /// </summary>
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
        /// 101 to 124 sit under FJGL.
        /// </summary>
        [Description("脏房设置")]
        ZFSZ = 101,
        
        [Description("维修房设置")]
        WXFSZ = 102,
        
        [Description("过夜房设置")]
        GYFSZ = 103,
        
        [Description("预约管理")]
        YYGL = 104,
        
        /// <summary>
        /// Because each value is explicit, inserting or reordering members here leaves every
        /// existing numeric code unchanged. For example, KAIFANG stays 105 whatever is added around
        /// it.
        /// </summary>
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
        
        /// <summary>
        /// 125 / 100 is 1, so by the hundreds rule TFJ also falls under FJGL.
        /// </summary>
        [Description("退房间")]
        TFJ = 125,
        
        /// <summary>
        /// 201 to 207 sit under JZGL.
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
        
        /// <summary>
        /// 207 / 100 is 2, so HBSPJZ falls under JZGL with the other checkout codes.
        /// </summary>
        [Description("合并手牌结账")]
        HBSPJZ = 207,
        
        /// <summary>
        /// 301 to 306 sit under JSGL.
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
        
        /// <summary>
        /// 306 / 100 is 3, which places YYDD under JSGL even though its label mentions booking,
        /// like YYGL at 104.
        /// </summary>
        [Description("预约&等待")]
        YYDD = 306,
        
        /// <summary>
        /// 401 to 418 sit under HYGL.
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
        
        /// <summary>
        /// 501 to 506 sit under SJCX.
        /// </summary>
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
        
        /// <summary>
        /// 506 / 100 is 5, so FJZ falls under SJCX rather than under the checkout module JZGL.
        /// </summary>
        [Description("反结账")]
        FJZ = 506,
        
        /// <summary>
        /// 601 and 602 sit under JIAOBAN.
        /// </summary>
        [Description("交接班")]
        JJB = 601,
        
        /// <summary>
        /// 602 / 100 is 6, which is JIAOBAN. A new handover permission that takes 603 keeps the
        /// same module under this rule.
        /// </summary>
        [Description("交接记录")]
        JJJL = 602,
        
        /// <summary>
        /// 701 to 707 sit under SHEZHI. For example, 701 covers rounding settings, 702 scan-to-pay
        /// settings and 703 screen-lock settings.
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
        
        /// <summary>
        /// 707 is the highest value in the enum. A new settings code that takes 708 would still
        /// resolve to SHEZHI, since 708 / 100 is 7. A value of 800 or more would give a quotient of
        /// 8 or more, which matches no module defined here.
        /// </summary>
        [Description("热键设置")]
        RJSZ = 707,
    }
}
