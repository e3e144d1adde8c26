/*
 * Describes a gift voucher a member can redeem: its code, type, name, face amount, points cost and
 * validity window, all as plain data.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 会员可兑换礼券
    /// </summary>
    [Serializable]
    public class MemberExchangeGiftDto : BaseModel
    {
        public int sid { get; set; }
        public string billno { get; set; }
        public string vipno { get; set; }
        public string vipname { get; set; }
        public string mobile { get; set; }
        public string typename { get; set; }
        public string giftcode { get; set; }
        public int gifttype { get; set; }
        public string giftname { get; set; }
        /// <summary>
        /// The voucher amount is a string, while the points cost decoupled below is a decimal.
        /// </summary>
        public string giftamt { get; set; }
        public decimal decpoint { get; set; }
        public DateTime starttime { get; set; }
        public DateTime endtime { get; set; }
    }
}
