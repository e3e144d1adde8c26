/*
 * Defines a brand record kept per store and head store, identified by a string key of up to 20
 * characters that attributes mark as both unique and primary.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// The status field is nullable and declares a default of 1 through the DefaultValue and
    /// Default attributes.
    /// </summary>
    public class t_bi_brand: BaseModel
    {
        /// <summary>
        /// 门店标识
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 总店标识
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 品牌标识
        /// </summary>
        [MaxLength(20)]
        [Attributes.Unique]
        [Model.Attributes.PrimaryKey]
        public string brandid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? status { get; set; }
    }
}
