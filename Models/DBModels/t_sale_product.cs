using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// One goods line of a sale, linked by saleid. roomid, handcardid and bedid are optional and
    /// unconstrained here. price is the list price, sellprice the price after discount, and amt the
    /// line amount. Each is stored separately, so a change to one does not update the others.
    /// mpptflag and setmealinflag use 0 for a plain line, and any other value goes with mpptbillid
    /// or setmealbillid. opentime is not nullable, so an unset value reads DateTime.MinValue.
    /// refid, reftlid and handcardno keep the widths used in t_sale_project (20, 20, 30).
    /// productname has no width limit, unlike projectname.
    /// </summary>
    [LastUpdateDateTime("2024-11-01 11:31:00")]
    public class t_sale_product : BaseModel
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
        //     服务项目编号
        [MaxLength(20)]
        public string projectid { get; set; }
        //
        // Summary:
        //     服务房间编号
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // Summary:
        //     服务手牌编码
        [MaxLength(20)]
        public string handcardid { get; set; }
        //
        // Summary:
        //     服务商品编码
        [MaxLength(20)]
        public string productid { get; set; }
        //
        // Summary:
        //     服务数量
        public decimal qty { get; set; }
        //
        // Summary:
        //     折扣
        public decimal discount { get; set; }
        //
        // Summary:
        //     零售价格
        public decimal price { get; set; }
        //
        // Summary:
        //     折后售价
        public decimal sellprice { get; set; }
        //
        // Summary:
        //     备注
        [MaxLength(100)]
        public string remark { get; set; }
        //
        // Summary:
        //     状态
        public int paystatus { get; set; }
        //
        // Summary:
        //     标识类型
        public int paytype { get; set; }
        //
        // Summary:
        //     状态
        public int status { get; set; }
        //
        // Summary:
        //     服务金额
        public decimal amt { get; set; }
        //
        // Summary:
        //     商品名称
        public string productname { get; set; }
        //
        // Summary:
        //     岗位编号
        public string refjobid { get; set; }
        //
        // Summary:
        //     柜台编码
        public string counterid { get; set; }
        //
        // Summary:
        //     柜台名
        public string countername { get; set; }
        //
        // Summary:
        //     推荐人名称
        [MaxLength(30)]
        public string refname { get; set; }
        //
        // Summary:
        //     推荐人编号
        [MaxLength(20)]
        public string refid { get; set; }
        //
        // Summary:
        //     推荐类型编码
        [MaxLength(20)]
        public string reftlid { get; set; }
        //
        // Summary:
        //     手牌号
        [MaxLength(30)]
        public string handcardno { get; set; }
        //
        // Summary:
        //     唯一码
        [MaxLength(20)]
        public string onlyid { get; set; }
        //
        // Summary:
        //     退货数量
        public decimal retqty { get; set; }
        //
        // Summary:
        //     抹零金额
        public decimal roundamt { get; set; }
        //
        // Summary:
        //     是否多点单，0：正常，非0，为多点的单号
        public int mpptflag { get; set; }
        //
        // Summary:
        //     多点单号
        public string mpptbillid { get; set; }
        //
        // Summary:
        //     备忘录
        public string memodata { get; set; }
        //
        // Summary:
        //     备忘录加价
        public decimal memoaddprice { get; set; }
        //
        // Summary:
        //     套餐引用
        public string setmealbillid { get; set; }
        //
        // Summary:
        //     是否套餐的子项目 0:不是
        public int setmealinflag { get; set; }
        //
        // Summary:
        //     是否抖音套餐
        public int douyinflag { get; set; }
        //
        // Summary:
        //     座位编码
        public string bedid { get; set; }
        //
        // Summary:
        //     开单时间
        public DateTime opentime { get; set; }
        //
        // Summary:
        //     优惠金额
        public decimal preferentialamt { get; set; }
    }
}
