using Model.Attributes;
using Models.Attributes;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// (t_discount_master)门店折扣主表
    /// </summary>
    [LastUpdateDateTime("2025-05-20 18:48:00")]
    public class t_discount_master : BaseModel
    {
        #region   Properties
        /// <summary>
        /// 额外索引
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 组织机构id
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 折扣ID
        /// </summary>
        [PrimaryKey]
        [MaxLength(20)]
        [Unique()]
        public string billid { get; set; }
        /// <summary>
        /// dtype below starts at 1, a regular discount, on every new object. status is nullable and
        /// stays null until set, because its DefaultValue attribute assigns nothing.
        /// </summary>
        [MaxLength(20)]
        public string name
        {
            get;
            set;
        }
        /// <summary>
        /// 折扣类型( t_discount_master :dtype 1常规折扣 2分类折扣 3商品折扣 4特价商品折扣 5加价商品折扣 )
        /// </summary>
        public int dtype { get; set; } = 1;
        /// <summary>
        /// 优惠方式
        /// </summary>
        public int pcflag { get; set; }
        /// <summary>
        /// 停用标志
        /// </summary>
        public int stopflag { get; set; }
        /// <summary>
        /// 折扣状态(使用=1停用=2)
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public int? status { get; set; }

        /// <summary>
        /// 全折
        /// </summary>
        public decimal jsfdiscount { get; set; }
        #endregion
    }
}
