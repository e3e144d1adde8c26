/*
 * Describes one gift or exchange entitlement held by a member, with a selectable flag for list
 * views; only IsSelected raises change notifications, while the other values are plain
 * auto-properties.
 */
namespace Models.DtoModels
{
    /// <summary>
    /// 会员商品类型数据表
    /// </summary>
    public class VipGiftCertificateDto : BaseModel
    {
        #region Fields

        private bool m_IsSelected;

        #endregion Fields

        #region Properties

        public string giftname { get; set; }

        public string giftid { get; set; }

        /// <summary>
        /// 授权码
        /// </summary>
        public string changeno { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public string expiretime { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal qty { get; set; }

        public string vipid { get; set; }

        /// <summary>
        /// 4.赠送项目, 5.兑换礼物
        /// </summary>
        public int opertype { get; set; }

        /// <summary>
        /// Read-only label derived from opertype on every read: 4 gives 兑换项目, 5 gives 兑换商品, and any
        /// other value, including 0 on a fresh instance, gives an empty string. Setting opertype
        /// raises no notification, so a bound label refreshes only when the item is read again.
        /// </summary>
        public string displayopertype
        {
            get
            {
                if (this.opertype == 4)
                {
                    return "兑换项目";
                }
                else if (this.opertype == 5)
                {
                    return "兑换商品";
                }
                return "";
            }
        }

        /// <summary>
        /// 列表项是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.m_IsSelected;
            }
            set
            {
                this.m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 优惠券-兑换礼物编码
        /// </summary>
        public string giftcode { get; set; }

        public int spid { get; set; }

        /// <summary>
        /// 已领数量
        /// </summary>
        public decimal sendqty { get; set; }

        public string vipno { get; set; }

        public int sid { get; set; }

        #endregion Properties
    }
}
