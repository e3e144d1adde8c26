using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 商品分类实体
    /// </summary>
    [LastUpdateDateTime("2023-12-26 17:12:00")]
    public class t_bi_type : BaseModel
    {
        /// <summary>
        /// 商品分类ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string typeid { get; set; }

        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 商品分类编码
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }

        /// <summary>
        /// 商品分类名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 商品分类级别(1.1级 2.2级 3.3级)
        /// </summary>
        [MaxLength(20)]
        public string level { get; set; }

        /// <summary>
        /// 商品一级分类ID。由系统通过加盟商设置的大类ID自动获取，非动态。目前不提交
        /// </summary>
        [MaxLength(20)]
        public string typeid1 { get; set; }

        /// <summary>
        /// 商品二级分类ID。由系统通过加盟商设置的大类ID自动获取，非动态。目前不提交
        /// </summary>
        [MaxLength(20)]
        public string typeid2 { get; set; }

        /// <summary>
        /// 商品三级分类ID。由系统通过加盟商设置的大类ID自动获取，非动态，目前不提交
        /// </summary>
        [MaxLength(20)]
        public string typeid3 { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }

        /// <summary>
        /// 积分功能开启标记(1.启用 0.不启用)
        /// </summary>
        public int usepointflag { get; set; }

        /// <summary>
        /// 积分比例(整数，积分功能开启时启用，产品的积分设置优先于类别的积分设置)
        /// </summary>
        public decimal usepoints { get; set; }

        /// <summary>
        /// 积分比例金额(大于0的数值，积分功能开启时启用，产品的积分设置优先于类别的积分设置)
        /// </summary>
        public decimal usepointtomoney { get; set; }

        /// <summary>
        /// 积分抵扣限制类型(1.不限制 2.按金额控制 3.按限额百分比控制)
        /// </summary>
        public int usepointlimittype { get; set; }

        /// <summary>
        /// 限制金额(大于0的数值，积分抵扣限制类型为按金额控制时启用，产品的积分设置优先于类别的积分设置)
        /// </summary>
        public decimal usepointlimitamt { get; set; }

        /// <summary>
        /// 限额比例(大于0的数值，积分抵扣限制类型为按限额百分比控制时启用，产品的限额比例设置优先于类别的限额比例设置)
        /// </summary>
        public decimal usepointlimitset { get; set; }
    }
}
