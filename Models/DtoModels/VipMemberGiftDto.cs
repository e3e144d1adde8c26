/*
 * Holds one member points-exchange record for display, with three read-only text properties
 * derived from stored values: the expiry text, an operation label and a usage status. It is
 * Serializable and raises no change notifications.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 门店POS-会员积分记录
    /// </summary>
    [Serializable]
    public class VipMemberGiftDto
    {
        #region Fields

        private string m_expiretime;

        #endregion Fields

        #region Properties

        /// <summary>
        /// 4.兑换项目， 5.兑换产品
        /// </summary>
        public int opertype { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string giftname { get; set; }

        /// <summary>
        /// 获取时间
        /// </summary>
        public DateTime createtime { get; set; }

        /// <summary>
        /// 兑换积分
        /// </summary>
        public decimal decpoint { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public string expiretime
        {
            // Substitutes 长期有效 (valid long-term) when the stored text is null, empty or
            // whitespace, so a stored single space reads back as 长期有效, while m_expiretime itself
            // keeps the raw value.
            get
            {
                if (string.IsNullOrWhiteSpace(this.m_expiretime))
                {
                    return "长期有效";
                }
                else
                {
                    return this.m_expiretime;
                }
            }
            set
            {
                this.m_expiretime = value;
            }
        }

        /// <summary>
        /// 授权码
        /// </summary>
        public string changeno { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal qty { get; set; }

        /// <summary>
        /// 兑换券
        /// </summary>
        public decimal sendqty { get; set; }

        public string opertypeString
        {
            get
            {
                var pointoper = string.Empty;
                // Codes 4 and 7 share the label 兑换项目; any code without a case, including 0, leaves
                // the empty string.
                switch (this.opertype)
                {
                    case 4:
                        pointoper = "兑换项目";
                        break;

                    case 5:
                        pointoper = "兑换商品";
                        break;

                    case 7:
                        pointoper = "兑换项目";
                        break;

                    case 8:
                        pointoper = "充值有礼";
                        break;
                }
                return pointoper;
            }
        }

        public string status
        {
            get
            {

                // Derived from sendqty alone: 0 reads as 未使用, any positive amount such as 0.5 as
                // 已使用, and a negative amount falls through to an empty string.
                if (sendqty == 0)
                {
                    return "未使用";
                }
                else if (sendqty > 0)
                {
                    return "已使用";
                }
                return "";
            }
        }

        #endregion Properties
    }
}
