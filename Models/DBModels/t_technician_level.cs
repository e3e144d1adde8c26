using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店技师等级实体
    /// </summary>
    public class t_technician_level : BaseModel
    {
        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 技师等级ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string tlid { get; set; }

        /// <summary>
        /// 技师等级编码
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }

        /// <summary>
        /// 技师等级名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }
    }
}
