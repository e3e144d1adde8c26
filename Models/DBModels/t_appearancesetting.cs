using Model.Attributes;
using Models.Attributes;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_appearancesetting)外观设置
    /// </summary>
    [LastUpdateDateTime("2025-05-19 10:14:00")]
    public class t_appearancesetting : BaseModel
    {
        #region   Properties
        /// <summary>
        /// 组织编码
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 组织机构
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        [Model.Attributes.PrimaryKey]
        [MaxLength(20)]
        [Unique()]
        public string appearancesettingid { get; set; }
        /// <summary>
        /// 设置名称
        /// </summary>
        [MaxLength(50)]
        public string appearancesettingname { get; set; }
        /// <summary>
        /// 设置类型
        /// </summary>
        public int appearancesettingtype { get; set; }
        /// <summary>
        /// 卡高度
        /// </summary>
        public decimal cardheight { get; set; }
        /// <summary>
        /// 卡宽度
        /// </summary>
        public decimal cardwidth { get; set; }
        /// <summary>
        /// 房号字体
        /// </summary>
        public int roomfontsize { get; set; }
        /// <summary>
        /// 金额字体
        /// </summary>
        public int amtfontsize { get; set; }
        /// <summary>
        /// 内容字体
        /// </summary>
        public int contentfontsize { get; set; }
        /// <summary>
        /// 用户编码
        /// </summary>
        public int usercodefontsize { get; set; }
        /// <summary>
        /// 已下房间色
        /// </summary>
        [MaxLength(20)]
        public string kxroomcolor { get; set; }
        /// <summary>
        /// 已下房间边色
        /// </summary>
        [MaxLength(20)]
        public string kxroombodercolor { get; set; }
        /// <summary>
        /// 已下房间内容色
        /// </summary>
        [MaxLength(20)]
        public string kxroomcontentcolor { get; set; }
        /// <summary>
        /// 预约房间色
        /// </summary>
        [MaxLength(20)]
        public string rkroomcolor { get; set; }
        /// <summary>
        /// 预约房间边色
        /// </summary>
        [MaxLength(20)]
        public string rkroombodercolor { get; set; }
        /// <summary>
        /// 预约房间内容色
        /// </summary>
        [MaxLength(20)]
        public string rkroomcontentcolor { get; set; }
        /// <summary>
        /// 午休房间色
        /// </summary>
        [MaxLength(20)]
        public string yyroomcolor { get; set; }
        /// <summary>
        /// 午休房间边色
        /// </summary>
        [MaxLength(20)]
        public string yyroombodercolor { get; set; }
        /// <summary>
        /// 午休房间内容色
        /// </summary>
        [MaxLength(20)]
        public string yyroomcontentcolor { get; set; }
        /// <summary>
        /// 空闲房间色
        /// </summary>
        [MaxLength(20)]
        public string zfroomcolor { get; set; }
        /// <summary>
        /// 空闲房间边色
        /// </summary>
        [MaxLength(20)]
        public string zfroombodercolor { get; set; }
        /// <summary>
        /// 空闲房间内容色
        /// </summary>
        [MaxLength(20)]
        public string zfroomcontentcolor { get; set; }
        /// <summary>
        /// 休息房间色
        /// </summary>
        [MaxLength(20)]
        public string xxroomcolor { get; set; }
        /// <summary>
        /// 休息房间边色
        /// </summary>
        [MaxLength(20)]
        public string xxroombodercolor { get; set; }
        /// <summary>
        /// 休息房间内容色
        /// </summary>
        [MaxLength(20)]
        public string xxroomcontentcolor { get; set; }
        /// <summary>
        /// 维修房间色
        /// </summary>
        [MaxLength(20)]
        public string wxroomcolor { get; set; }
        /// <summary>
        /// 维修房间边色
        /// </summary>
        [MaxLength(20)]
        public string wxroombodercolor { get; set; }
        /// <summary>
        /// 维修房间内容色
        /// </summary>
        [MaxLength(20)]
        public string wxroomcontentcolor { get; set; }
        /// <summary>
        /// 已开手牌色
        /// </summary>
        [MaxLength(20)]
        public string kxhandcardcolor { get; set; }
        /// <summary>
        /// 已开手牌边色
        /// </summary>
        [MaxLength(20)]
        public string kxhandcardbodercolor { get; set; }
        /// <summary>
        /// 已开手牌内容色
        /// </summary>
        [MaxLength(20)]
        public string kxhandcardcontentcolor { get; set; }
        /// <summary>
        /// 只有手牌色
        /// </summary>
        [MaxLength(20)]
        public string zyhandcardcolor { get; set; }
        /// <summary>
        /// 只有手牌边色
        /// </summary>
        [MaxLength(20)]
        public string zyhandcardbodercolor { get; set; }
        /// <summary>
        /// 只有手牌内容色
        /// </summary>
        [MaxLength(20)]
        public string zyhandcardcontentcolor { get; set; }
        /// <summary>
        /// 特殊手牌色
        /// </summary>
        [MaxLength(20)]
        public string tyhandcardcolor { get; set; }
        /// <summary>
        /// 特殊手牌边色
        /// </summary>
        [MaxLength(20)]
        public string tyhandcardbodercolor { get; set; }
        /// <summary>
        /// 特殊手牌内容色
        /// </summary>
        [MaxLength(20)]
        public string tyhandcardcontentcolor { get; set; }
        /// <summary>
        /// 本番已开色
        /// </summary>
        [MaxLength(20)]
        public string kxusercolor { get; set; }
        /// <summary>
        /// 本番已开边色
        /// </summary>
        [MaxLength(20)]
        public string kxuserbodercolor { get; set; }
        /// <summary>
        /// 本番已开内容色
        /// </summary>
        [MaxLength(20)]
        public string kxusercontentcolor { get; set; }
        /// <summary>
        /// 胜者组使用中色
        /// </summary>
        [MaxLength(20)]
        public string szusercolor { get; set; }
        /// <summary>
        /// 胜者组使用中边色
        /// </summary>
        [MaxLength(20)]
        public string szuserbodercolor { get; set; }
        /// <summary>
        /// 胜者组使用中内容色
        /// </summary>
        [MaxLength(20)]
        public string szusercontentcolor { get; set; }
        /// <summary>
        /// 其他已开色
        /// </summary>
        [MaxLength(20)]
        public string yyusercolor { get; set; }
        /// <summary>
        /// 其他已开边色
        /// </summary>
        [MaxLength(20)]
        public string yyuserbodercolor { get; set; }
        /// <summary>
        /// 其他已开内容色
        /// </summary>
        [MaxLength(20)]
        public string yyusercontentcolor { get; set; }
        /// <summary>
        /// 下钟色
        /// </summary>
        [MaxLength(20)]
        public string xxusercolor { get; set; }
        /// <summary>
        /// 下钟边色
        /// </summary>
        [MaxLength(20)]
        public string xxuserbodercolor { get; set; }
        /// <summary>
        /// 下钟内容色
        /// </summary>
        [MaxLength(20)]
        public string xxusercontentcolor { get; set; }
        /// <summary>
        /// 请假色
        /// </summary>
        [MaxLength(20)]
        public string qjusercolor { get; set; }
        /// <summary>
        /// 请假边色
        /// </summary>
        [MaxLength(20)]
        public string qjuserbodercolor { get; set; }
        /// <summary>
        /// 请假内容色
        /// </summary>
        [MaxLength(20)]
        public string qjusercontentcolor { get; set; }
        /// <summary>
        /// 权牌色
        /// </summary>
        [MaxLength(20)]
        public string qpusercolor { get; set; }
        /// <summary>
        /// 权牌边色
        /// </summary>
        [MaxLength(20)]
        public string qpuserbodercolor { get; set; }
        /// <summary>
        /// 权牌内容色
        /// </summary>
        [MaxLength(20)]
        public string qpusercontentcolor { get; set; }
        /// <summary>
        /// 未上钟色
        /// </summary>
        [MaxLength(20)]
        public string wszusercolor { get; set; }
        /// <summary>
        /// 未上钟边色
        /// </summary>
        [MaxLength(20)]
        public string wszuserbodercolor { get; set; }
        /// <summary>
        /// 未上钟内容色
        /// </summary>
        [MaxLength(20)]
        public string wszusercontentcolor { get; set; }
        /// <summary>
        /// 房号显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool roomnumberdisplay { get; set; }
        /// <summary>
        /// 金额显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool amtdisplay { get; set; }
        /// <summary>
        /// 用户显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool roomuserdisplay { get; set; }
        /// <summary>
        /// 牌钟显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool userdddisplay { get; set; }
        /// <summary>
        /// 时钟显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool userclocktimedisplay { get; set; }
        /// <summary>
        /// 班次显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool usershiftdisplay { get; set; }
        /// <summary>
        /// 大卡片(1=启用 0=禁用)
        /// </summary>
        public bool dcardsize { get; set; }
        /// <summary>
        /// 中卡片(1=启用 0=禁用)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool zcardsize { get; set; }
        /// <summary>
        /// 小卡片(1=启用 0=禁用)
        /// </summary>
        public bool xcardsize { get; set; }
        /// <summary>
        /// 自定义卡片(1=启用 0=禁用)
        /// </summary>
        public bool zdycardsize
        {
            // The DefaultValue("1") on the bool flags above only records a column default; an
            // object built with new still holds false in each until a row or caller sets it. Of
            // the four card-size flags only zcardsize declares that default, and nothing in this
            // class stops several of them being true at once. The nine hand-card colour strings
            // just above are the only colours given values on construction, written as #RRGGBB or
            // #AARRGGBB.
            get;
            set;
        }
        /// <summary>
        /// 外卖手牌字颜色
        /// </summary>
        public string wxhandcardcontentcolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 外卖手牌边框色
        /// </summary>
        public string wxhandcardbodercolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 外卖手牌满工底色
        /// </summary>
        public string wxhandcardcolor { get; set; } = "#7075D9";
        /// <summary>
        /// 待上钟手牌字颜色
        /// </summary>
        public string dshandcardcontentcolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 待上钟手牌底色
        /// </summary>
        public string dshandcardcolor { get; set; } = "#FFC7AB3C";
        /// <summary>
        /// 待上钟手牌边框色
        /// </summary>
        public string dshandcardbodercolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 上钟手牌字颜色
        /// </summary>
        public string sdhandcardcontentcolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 上钟手牌边框色
        /// </summary>
        public string sdhandcardbodercolor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// 上钟手牌底色
        /// </summary>
        public string sdhandcardcolor { get; set; } = "#F46F62";

        /// <summary>
        /// From here on the properties keep a backing field and raise a change notification, unlike
        /// the auto-properties above, so views bound to them refresh when they change at runtime.
        /// </summary>
        private int m_PageDisplayType;
        /// <summary>
        /// 房间页面类型（1=预约 2=全部 3=空闲）
        /// </summary>
        public int PageDisplayType
        {
            get
            {
                // Returns 0 on a new object, and 0 is none of the page types 1, 2 or 3 until a
                // value is assigned.
                return m_PageDisplayType;
            }
            set
            {
                // The setter stores and notifies on every assignment, even when the new value
                // equals the old one.
                m_PageDisplayType = value;

                // The literal must match the property name exactly; renaming the property without
                // changing it leaves bindings stale.
                RaisePropertyChanged("PageDisplayType");

            }
        }

        /// <summary>
        /// Starts at 0, which is neither room-first (1) nor time-first (2), until assigned.
        /// </summary>
        private int m_DisplayPriorityType;
        /// <summary>
        /// 显示优先级（1=房间优先 2=时间优先）
        /// </summary>
        public int DisplayPriorityType
        {
            get
            {
                return m_DisplayPriorityType;
            }
            set
            {
                m_DisplayPriorityType = value;

                // The field is written before the notification fires, so a handler reading
                // DisplayPriorityType already sees the new value.
                RaisePropertyChanged("DisplayPriorityType");

            }
        }

        /// <summary>
        /// Initialized to true so a new object agrees with its DefaultValue of 1; the other flags
        /// carrying the same default are auto-properties and start false.
        /// </summary>
        private bool m_tinfo = true;
        /// <summary>
        /// T显示(1=显示 0=不显示)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public bool tinfo
        {
            get
            {
                return m_tinfo;
            }
            set
            {
                m_tinfo = value;

                // Raised by the literal "tinfo"; keep it in step with the property name.
                RaisePropertyChanged("tinfo");

            }
        }

        /// <summary>
        /// roominfo has the same room-number description as roomnumberdisplay but is a separate
        /// member with its own field; it starts false and declares no default.
        /// </summary>
        private bool m_roominfo;
        /// <summary>
        /// 房号显示(1=显示 0=不显示)
        /// </summary>
        public bool roominfo
        {
            get
            {
                return m_roominfo;
            }
            set
            {
                m_roominfo = value;

                RaisePropertyChanged("roominfo");

            }
        }

        /// <summary>
        /// 当时计费总金额显示(1=显示 0=不显示)
        /// </summary>
        public bool currentBillingAmount
        {
            // Auto-property: setting currentBillingAmount raises no change notification, so a
            // bound view shows a new value only when the binding re-reads it. Starts false.
            get;
            set;
        }
        #endregion

    }
}
