/*
 * One payment line of a sale, tied to the bill by saleid and naming the pay way by payid and
 * payname. Alongside the amount it carries rate, change, member and voucher details, and online
 * payment references such as transaction, merchant and openid values with an onlinepayokflag. It
 * also holds gift fields and split amounts such as actualamt and virtualamt. All members are plain
 * auto-properties with no derived values or change notification.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_paywayDto:BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        [MaxLength(20)]
        public string saleid { get; set; }

        [MaxLength(20)]
        public string payid { get; set; }

        [MaxLength(20)]
        public string payname { get; set; }

        /// <summary>
        /// payamt, rate, rramt and changeamt are stored as given; nothing in this class computes
        /// one from the others.
        /// </summary>
        public decimal payamt { get; set; }

        public decimal rate { get; set; }

        public decimal rramt { get; set; }

        public decimal changeamt { get; set; }

        [MaxLength(20)]
        public string vipid { get; set; }

        [MaxLength(30)]
        public string vipno { get; set; }

        [MaxLength(50)]
        public string vipname { get; set; }

        [MaxLength(30)]
        public string voucher { get; set; }

        /// <summary>
        /// 面值
        /// </summary>
        public decimal faceamt { get; set; }

        public string fno { get; set; }

        public string wxtrade { get; set; }

        public string wxrefund { get; set; }

        public string wxclientid { get; set; }

        public decimal vipnowmoney { get; set; }

        public string wx_transaction_id { get; set; }

        public string wx_merchant_id { get; set; }

        public string wx_sub_merchant_id { get; set; }

        public string wx_openid { get; set; }

        public int onlinepayokflag { get; set; }

        public int favtype { get; set; }

        public decimal giftqty { get; set; }

        public string giftid { get; set; }

        public string giftcode { get; set; }

        public decimal actualamt { get; set; }

        public decimal virtualamt { get; set; }

        public decimal pccapitalmoney { get; set; }

        public decimal pcgivemoney { get; set; }

        public int opencashflag { get; set; }
        #endregion

    }
}
