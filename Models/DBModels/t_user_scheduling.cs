using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// One schedule entry for a user on a shift, keyed by usid (at most 20 characters). userid,
    /// shiftid and agid hold the ids of other records as strings of at most 20 characters.
    /// Attendance group shift ids allow 30, so a longer one will not fit here. All times are
    /// nullable, so an entry can exist before any clock-in, clock-out or leave is recorded. The
    /// DefaultValue attributes assign nothing by themselves. Until a default is applied, a new
    /// instance reads 0 for every status field, and 0 in status means deleted.
    /// </summary>
    public class t_user_scheduling: BaseModel
    {        
        /// <summary>
        /// 总店标识
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 门店标识
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 排班标识
        /// </summary>
        [MaxLength(20)]
        [Attributes.Unique]
        [Model.Attributes.PrimaryKey]
        public string usid { get; set; }    
        /// <summary>
        /// 用户账号标识
        /// </summary>
        [MaxLength(20)]
        public string userid { get; set; }
        /// <summary>
        /// 班次标识
        /// </summary>
        [MaxLength(20)]
        public string shiftid { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime? datetime { get; set; }
        /// <summary>
        /// 从业时间（按班次开）
        /// </summary>
        public DateTime? workshift { get; set; }
        /// <summary>
        /// 下班时间（按班次关）
        /// </summary>
        public DateTime? closingtime { get; set; }
        /// <summary>
        /// 开始休息
        /// </summary>
        public DateTime? startbreak { get; set; }
        /// <summary>
        /// 结束休息
        /// </summary>
        public DateTime? endbreak { get; set; }
        /// <summary>
        /// 考勤组标识
        /// </summary>
        [MaxLength(20)]
        public string agid { get; set; }
        /// <summary>
        /// 考勤周类型
        /// </summary>
        [MaxLength(2)]
        public string days { get; set; }
        /// <summary>
        /// 上班卡时间
        /// </summary>
        public DateTime? onclockintime { get; set; }
        /// <summary>
        /// 下班卡时间
        /// </summary>
        public DateTime? offclockintime { get; set; }
        /// <summary>
        /// 请假时间
        /// </summary>
        public DateTime? leavestarttime { get; set; }
        /// <summary>
        /// 请假结束
        /// </summary>
        public DateTime? leaveendtime { get; set; }
        /// <summary>
        /// 上班考勤
        /// </summary>
        [DefaultValue("0")]
        [Model.Attributes.Default]
        public int sbstatus { get; set; }
        /// <summary>
        /// 下班考勤
        /// </summary>
        [DefaultValue("0")]
        [Model.Attributes.Default]
        public int xbstatus { get; set; }
        /// <summary>
        /// 请假考勤
        /// </summary>
       [DefaultValue("0")]
        [Model.Attributes.Default]
        public int qjstatus { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
       [DefaultValue("1")]
        [Model.Attributes.Default]
        public int status { get; set; }
        /// <summary>
        /// 上班抽卡地位置
        /// </summary>
        [MaxLength(300)]
        public string onadr { get; set; }
        /// <summary>
        /// 下班打卡地位置
        /// </summary>
        [MaxLength(300)]
        public string offadr { get; set; }
        /// <summary>
        /// 打卡排序
        /// </summary>
        public int iSort { get; set; }
        /// <summary>
        /// 打卡排序
        /// </summary>
        public int iWorkSort { get; set; }
    }
}
