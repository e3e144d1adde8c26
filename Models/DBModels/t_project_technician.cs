using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 项目对应技师实体
    /// </summary>
    public class t_project_technician : BaseModel
    {
        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        [MaxLength(20)]
        public string projectid { get; set; }

        /// <summary>
        /// 技师ID
        /// </summary>
        [MaxLength(20)]
        public string tid { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }
    }
}
