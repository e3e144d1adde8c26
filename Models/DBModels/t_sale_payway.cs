using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// One payment on a sale. saleid is not unique here, so a sale split across payment ways has
    /// one row per way. favtype decides which gift field applies, and giftqty counts only when
    /// favtype is 1. The member fields share widths with t_sale_master, and payid and payname match
    /// the widths used in t_sale_obvinor_detail.
    /// </summary>
    [LastUpdateDateTime("2024-12-19 18:11:00")]
    public class t_sale_payway : BaseModel
    {
        ////
        //// Summary:
        ////     服务主键ID
        public int spid { get; set; }
        //
        // Summary:
        //     服务门店区分
        public int sid { get; set; }
        //
        // Summary:
        //     服务登记流水号
        [MaxLength(20)]
        public string saleid { get; set; }
        //
        // Summary:
        //     支付类型编码
        [MaxLength(20)]
        public string payid { get; set; }
        //
        // Summary:
        //     支付类型名称
        [MaxLength(20)]
        public string payname { get; set; }
        //
        // Summary:
        //     支付金额
        public decimal payamt { get; set; }
        //
        // Summary:
        //     汇率
        public decimal rate { get; set; }
        //
        // Summary:
        //     外币金额
        public decimal rramt { get; set; }
        //
        // Summary:
        //     找零金额
        public decimal changeamt { get; set; }
        //
        // Summary:
        //     客户编码
        [MaxLength(20)]
        public string vipid { get; set; }
        //
        // Summary:
        //     会员卡号
        [MaxLength(30)]
        public string vipno { get; set; }
        //
        // Summary:
        //     会员姓名
        [MaxLength(50)]
        public string vipname { get; set; }
        //
        // Summary:
        //     凭证号
        [MaxLength(30)]
        public string voucher { get; set; }
        //
        // Summary:
        //     面值金额
        public decimal faceamt { get; set; }
        //
        // Summary:
        //     电子钱包付款账户ID
        public string fno { get; set; }
        //
        // Summary:
        //     微信交易ID
        public string wxtrade { get; set; }
        //
        // Summary:
        //     微信退款ID
        public string wxrefund { get; set; }
        //
        // Summary:
        //     微信预订单
        public string wxclientid { get; set; }
        //
        // Summary:
        //     用户余额
        public decimal vipnowmoney { get; set; }
        //
        // Summary:
        //     交易流水号
        [MaxLength(50)]
        public string wx_transaction_id { get; set; }
        //
        // Summary:
        //     商户号
        [MaxLength(20)]
        public string wx_merchant_id { get; set; }
        //
        // Summary:
        //     子商户
        [MaxLength(20)]
        public string wx_sub_merchant_id { get; set; }
        //
        // Summary:
        //     微信OPENID
        [MaxLength(50)]
        public string wx_openid { get; set; }
        //
        // Summary:
        //     优惠类型，0：无优惠 1：赠送次数 2：赠送金额
        public int favtype { get; set; }
        //
        // Summary:
        //     赠送选择类型，favtype=1時，giftqty：赠送次数
        public int giftqty { get; set; }
        public string giftid { get; set; }
        public string giftcode { get; set; }
        /// <summary>
        /// These amounts are set independently of payamt, and nothing in this type keeps them
        /// summed.
        /// </summary>
        public decimal actualamt { get; set; }
        public decimal virtualamt { get; set; }
        public decimal pccapitalmoney { get; set; }
        public decimal pcgivemoney { get; set; }
    }
}
