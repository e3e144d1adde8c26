using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 项目绩效方案明细
    /// </summary>
    public class t_project_saleduct_plan_detail : BaseModel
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
        /// 岗位ID
        /// </summary>
        [MaxLength(20)]
        public string jobid { get; set; }

        /// <summary>
        /// 提成类型(1.金额, 2.%, 3.钟)
        /// </summary>
        public int deducttype { get; set; }

        /// <summary>
        /// 提成比例
        /// </summary>
        public decimal deductvalue { get; set; }

        /// <summary>
        /// 状态(1.正常0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 技师类型(0.普通 1.预约)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int type { get; set; }
    }
}
