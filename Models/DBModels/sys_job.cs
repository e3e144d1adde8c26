using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// A job title, keyed by jobid. branchid places it in a department and has the department key's
    /// width. tflag has no default, so a new instance reads 0, which its comment defines as not yet
    /// synchronized.
    /// </summary>
    public class sys_job : BaseModel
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
        /// 职务标识
        /// </summary>
        [MaxLength(20)]
        [Attributes.Unique]
        [Model.Attributes.PrimaryKey]
        public string jobid { get; set; }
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
        /// 部门ID
        /// </summary>
        [MaxLength(20)]
        public string branchid { get; set; }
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
        /// <summary>
        /// tflag;  --同步标志 0：没有同步成功 1：已经同步成功 2：边缘机后台新增 12.1.182
        /// </summary>
        public int tflag { get; set; }

    }
}
