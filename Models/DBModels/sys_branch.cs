using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// A department, keyed by branchid of at most 20 characters, the same width as branchid on
    /// sys_job and sys_user. status is nullable, so null is distinct from 0, which means deleted.
    /// </summary>
    public class sys_branch : BaseModel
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
        /// 部门标识
        /// </summary>
        [MaxLength(20)]
        [Attributes.Unique]
        [Model.Attributes.PrimaryKey]
        public string branchid { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? status { get; set; }


    }
}
