/*
 * Describes a member's count card (a purchased number of uses of a project or product) and totals
 * per member. MemberCardNumDto keeps the purchased, used and adjusted counts and notifies bound
 * views when they change. surplusNum is derived from the add and subtract adjustments and is never
 * stored. Both classes are marked Serializable.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 会员次卡
    /// </summary>
    [Serializable]
    public class MemberCardNumDto : BaseModel
    {
        public int sid { get; set; }
        public string vipno { get; set; }
        public string vipname { get; set; }
        public string mobile { get; set; }
        public string typeid { get; set; }
        public string typename { get; set; }
        public string projectid { get; set; }
        public string projectname { get; set; }
        /// <summary>
        /// 项目或产品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal sellprice { get; set; }

        /// <summary>
        /// The purchased count has its own backing field so that changes can be announced to bound
        /// views.
        /// </summary>
        private decimal m_cardnum;
        /// <summary>
        /// 购买次数
        /// </summary>
        public decimal cardnum
        {
            get { return m_cardnum; }
            set
            {
                m_cardnum = value;
                RaisePropertyChanged("cardnum");
            }
        }

        private decimal m_havenum;
        /// <summary>
        /// 已消耗次数
        /// </summary>
        public decimal havenum
        {
            get { return m_havenum; }
            set
            {
                m_havenum = value;
                RaisePropertyChanged("havenum");
            }
        }

        /// <summary>
        /// A change here also raises surplusNum, because that value is computed from this field and
        /// has no setter to raise it.
        /// </summary>
        private decimal m_addnum;
        /// <summary>
        /// 调整增加次数
        /// </summary>
        public decimal addnum
        {
            get { return m_addnum; }
            set
            {
                m_addnum = value;
                RaisePropertyChanged("addnum");
                // Without this second notification, a view showing the net adjustment would keep
                // the old value after addnum changes.
                RaisePropertyChanged("surplusNum");
            }
        }

        private decimal m_decnum;
        /// <summary>
        /// 调整减少次数
        /// </summary>
        public decimal decnum
        {
            get { return m_decnum; }
            set
            {
                m_decnum = value;
                RaisePropertyChanged("decnum");
                // Changes to the subtract count must refresh surplusNum in the same way as changes
                // to addnum.
                RaisePropertyChanged("surplusNum");
            }
        }

        /// <summary>
        /// 调整后净增次数
        /// </summary>
        public decimal surplusNum
        {
            // Net adjustment is the added count minus the subtracted count. For example, addnum 5
            // and decnum 2 give 3, and addnum 1 and decnum 4 give -3, so the result can be
            // negative.
            get { return m_addnum - m_decnum; }
        }

        /// <summary>
        /// 销售单号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 实际销售总金额
        /// </summary>
        public decimal salemoney { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime validdate { get; set; }

        /// <summary>
        /// 销售人员姓名
        /// </summary>
        public string salename { get; set; }

        /// <summary>
        /// The selection flag raises a notification so that list check boxes stay in step with the
        /// model.
        /// </summary>
        private bool m_IsSelected;
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string emptystring { get; set; }

        /// <summary>
        /// Holds a value typed by the user, kept apart from the stored counts, and announces each
        /// change.
        /// </summary>
        private decimal m_inputnum;
        /// <summary>
        /// 记录输入的值
        /// </summary>
        public decimal inputnum
        {
            get { return m_inputnum; }
            set
            {
                m_inputnum = value;
                RaisePropertyChanged("inputnum");
            }
        }


        public string cardno { get; set; }
        public string storename { get; set; }

        #region 成双

        /// <summary>
        /// 是否降低价格
        /// </summary>
        public int? lowerpriceflag { get; set; }
        /// <summary>
        /// 已节省的金额
        /// </summary>
        public decimal loweramt { get; set; }
        /// <summary>
        /// 已支付的金额
        /// </summary>
        public decimal payamt { get; set; }
        #endregion
    }
    /// <summary>
    /// Per-member totals for one project. The three summed counts are held as strings, not numbers,
    /// so callers must parse them before doing arithmetic.
    /// </summary>
    [Serializable]
    public class MemberCardNumTotalDto : BaseModel
    {
        public int sid { get; set; }
        public string vipno { get; set; }
        public string vipname { get; set; }
        public string mobile { get; set; }
        public string projectname { get; set; }
        public string addnum_sum { get; set; }
        public string decnum_sum { get; set; }
        public string dcnum_sum { get; set; }
        public DateTime validdate { get; set; }
    }
}
