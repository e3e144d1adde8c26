/*
 * Header row of a sale, keyed by saleid, which carries both Unique and PrimaryKey. The bed, hand
 * card, room, service, product, project and payway tables all carry a saleid field of the same
 * width. The row holds the bill number and date, cashier, member, machine, amounts, sale type,
 * several integer flags and a return bill number. bednames and handcardnos store lists of beds and
 * hand cards as single strings, in addition to the per-row bed and hand card tables.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// The amounts are separate decimals: retailamt, discountamt, roundamt, reductionamt,
    /// preferentialamt, amt, payment and changeamt. No property computes one from another, so any
    /// relation between them is set by the code that fills the row. A sale paid several ways has
    /// its payments in t_sale_payway, one row per way. The member fields vipid, vipno and vipname
    /// share their widths with that table. upflag and UpLoadNums track uploading, while paystatus
    /// and returnpay are plain integers.
    /// </summary>
    [LastUpdateDateTime("2023-05-17 09:36:00")]
    public class t_sale_master:BaseModel
    {
        ////
        //// Summary:
        ////     主键ID
        public int spid { get; set; }
        //
        // Summary:
        //     门店区分
        public int sid { get; set; }
        //
        // Summary:
        //     登记流水号
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string saleid { get; set; }
        //
        // Summary:
        //     单号
        [MaxLength(30)]
        public string billno { get; set; }
        //
        // Summary:
        //     日期
        public DateTime billdate { get; set; }
        //
        // Summary:
        //     责任人编码
        [MaxLength(20)]
        public string cashid { get; set; }
        //
        // Summary:
        //     责任人姓名
        [MaxLength(30)]
        public string cashname { get; set; }
        //
        // Summary:
        //     客户编码
        [MaxLength(20)]
        public string vipid { get; set; }
        //
        // Summary:
        //     客户姓名
        [MaxLength(50)]
        public string vipname { get; set; }
        //
        // Summary:
        //     会员卡号
        [MaxLength(30)]
        public string vipno { get; set; }
        //
        // Summary:
        //     会员手机
        [MaxLength(30)]
        public string vipmobile { get; set; }
        //
        // Summary:
        //     机台号
        [MaxLength(20)]
        public string machno { get; set; }
        //
        // Summary:
        //     零售金额
        public decimal retailamt { get; set; }
        //
        // Summary:
        //     折扣金额
        public decimal discountamt { get; set; }
        //
        // Summary:
        //     抹零金额
        public decimal roundamt { get; set; }
        //
        // Summary:
        //     金额
        public decimal amt { get; set; }
        //
        // Summary:
        //     实收金额
        public decimal payment { get; set; }
        //
        // Summary:
        //     销售类型
        public int saletype { get; set; }
        //
        // Summary:
        //     备注
        [MaxLength(200)]
        public string memo { get; set; }
        //
        // Summary:
        //     制单标识
        public int makedataflag { get; set; }
        //
        // Summary:
        //     上传标识
        public int upflag { get; set; }
        //
        // Summary:
        //     状态：1=正常；0=删除
        public int status { get; set; }
        //
        // Summary:
        //     开单标识
        public int billflag { get; set; }
        //
        // Summary:
        //     退单单号
        [MaxLength(30)]
        public string returnbillno { get; set; }
        //
        // Summary:
        //     客户端版本号
        [MaxLength(10)]
        public string clienttype { get; set; }
        //
        // Summary:
        //     支付状态
        public int paystatus { get; set; }
        //
        // Summary:
        //     上传次数
        public int UpLoadNums { get; set; }
        //
        // Summary:
        //     找零金额
        public decimal changeamt { get; set; }
        //
        // Summary:
        //     优惠金额
        public decimal preferentialamt { get; set; }
        //
        // Summary:
        //     折扣Id
        [MaxLength(20)]
        public string disid { get; set; }
        //
        // Summary:
        //     床位列表
        public string bednames { get; set; }
        //
        // Summary:
        //     减免金额
        public decimal reductionamt { get; set; }
        //
        // Summary:
        //     手牌编码列表
        public string handcardnos { get; set; }
        //
        // Summary:
        //     微信交易号
        public string BillWxTrade { get; set; }
        //
        // Summary:
        //     商城业务标识
        public int mallorderflag { get; set; }
        //
        // Summary:
        //     同时退款
        public int returnpay { get; set; }
    }
}
