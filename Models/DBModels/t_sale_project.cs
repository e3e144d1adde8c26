using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// One service line of a sale, linked by saleid, with the technician in tid and tname.
    /// starttime, endtime and validdate are nullable, so code reading them must handle null.
    /// opentime is not nullable and reads DateTime.MinValue when unset. qty and min are decimal and
    /// may hold fractions. ctype, tlid, refjobid, reftlid and tcode carry the same names in
    /// t_room_order_details and t_technician_order, so a change to their meaning here must carry
    /// over there. projectname is capped at 30 characters, while tname and refname have no limit.
    /// mpptflag and setmealinflag use 0 for a plain line, as in t_sale_product. paystatus and
    /// status are separate codes and are not tied together here.
    /// </summary>
    [LastUpdateDateTime("2025-05-08 14:45:00")]
    public class t_sale_project:BaseModel
    {
        //
        // Summary:
        //     服务主键ID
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
        //     服务技师编码
        [MaxLength(20)]
        public string tid { get; set; }
        //
        // Summary:
        //     推荐类型编号
        [MaxLength(20)]
        public string refid { get; set; }
        //
        // Summary:
        //     服务类型
        [MaxLength(20)]
        public string ctype { get; set; }
        //
        // Summary:
        //     服务数量
        public decimal qty { get; set; }
        //
        // Summary:
        //     服务折扣
        public decimal discount { get; set; }
        //
        // Summary:
        //     服务价格
        public decimal price { get; set; }
        //
        // Summary:
        //     服务金额
        public decimal amt { get; set; }
        //
        // Summary:
        //     服务备注
        [MaxLength(100)]
        public string remark { get; set; }
        public decimal rprice { get; set; }
        //
        // Summary:
        //     服务状态：0=冲减；1=还原
        public int paystatus { get; set; }
        //
        // Summary:
        //     计价类型
        public int paytype { get; set; }
        //
        // Summary:
        //     状态：1=正常；0=删除
        public int status { get; set; }
        //
        // Summary:
        //     开始服务时间
        public DateTime? starttime { get; set; }
        //
        // Summary:
        //     结束服务时间
        public DateTime? endtime { get; set; }
        //
        // Summary:
        //     服务项目名称
        [MaxLength(30)]
        public string projectname { get; set; }
        //
        // Summary:
        //     服务技师名称
        public string tname { get; set; }
        //
        // Summary:
        //     服务推荐人名称
        public string refname { get; set; }
        //
        // Summary:
        //     服务技师类型
        public string tlid { get; set; }
        //
        // Summary:
        //     服务岗位编号
        public string refjobid { get; set; }
        //
        // Summary:
        //     服务小票号
        public string billid { get; set; }
        //
        // Summary:
        //     服务推荐类型编码
        [MaxLength(20)]
        public string reftlid { get; set; }
        //
        // Summary:
        //     服务分钟数
        public decimal min { get; set; }
        //
        // Summary:
        //     房间名称
        public string roomname { get; set; }
        //
        // Summary:
        //     手牌号
        [MaxLength(30)]
        public string handcardno { get; set; }
        //
        // Summary:
        //     卡号
        [MaxLength(30)]
        public string cardno { get; set; }
        //
        // Summary:
        //     卡类型
        [MaxLength(30)]
        public string typeid { get; set; }
        //
        // Summary:
        //     套餐有效期
        public DateTime? validdate { get; set; }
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
        //     是否是多点单，0：正常，非0，为多点的单号
        public int mpptflag { get; set; }
        //
        // Summary:
        //     多点小票号
        public string mpptbillid { get; set; }
        //
        // Summary:
        //     套餐引用
        public string setmealbillid { get; set; }
        //
        // Summary:
        //     是否是套餐的子项目 0:不是
        public int setmealinflag { get; set; }
        //
        // Summary:
        //     项目绑定的编码项目编号
        public string tcode { get; set; }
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
        //
        // Summary:
        //     计价类型编码
        //     1=按分钟、2=按次数、3=按套餐、4=按赠送(按分钟)、5=按赠送(按钟数)、6=秒钟计算
        public int upclocktype { get; set; }


    }
}
