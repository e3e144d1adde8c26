using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_leave_detail)请假排班
    /// </summary>
    public class t_leave_detail : BaseModel
    {
        #region   Properties

        /// <summary>
        /// 组织机构
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 组织机构数据
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 请假单号
        /// </summary>
        [PrimaryKey]
        [MaxLength(20)]
        [Unique()]
        public string billid { get; set; }
        /// <summary>
        /// 技师姓名
        /// </summary>
        [MaxLength(20)]
        public string userid { get; set; }
        /// <summary>
        /// 假期类型
        /// </summary>
        [MaxLength(20)]
        public string leavetypeid { get; set; }
        /// <summary>
        /// 假期名称
        /// </summary>
        [MaxLength(30)]
        public string leavetypename { get; set; }
        /// <summary>
        /// 请假开始时间
        /// </summary>
        public System.DateTime starttime { get; set; }
        /// <summary>
        /// 请假结束时间
        /// </summary>
        public System.DateTime endtime { get; set; }
        /// <summary>
        /// 时长（小时）
        /// </summary>
        public decimal hours { get; set; }
        /// <summary>
        /// 请假事由
        /// </summary>
        [MaxLength(200)]
        public string remark { get; set; }
        /// <summary>
        /// 状态(1=请假中 2=未请假 3=请假结束)
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        public string branchname { get; set; }
        /// <summary>
        /// 作废原因
        /// </summary>
        [MaxLength(200)]
        public string cencelremark { get; set; }
        #endregion
    }
}
