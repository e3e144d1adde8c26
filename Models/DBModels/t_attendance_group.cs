using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// An attendance group, keyed by agid. schedulingdata is a non-nullable DateTime, so an unset
    /// instance holds DateTime.MinValue rather than null. stype lists only 0, 1 and 3, and ruletype
    /// only 1 and 2. So the int default 0 is a valid stype but not a valid ruletype.
    /// </summary>
    public class t_attendance_group: BaseModel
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
        /// 考勤组标识
        /// </summary>
        [MaxLength(20)]
        [Attributes.Unique]
        [Model.Attributes.PrimaryKey]
        public string agid { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }
         /// <summary>
        /// 班次分类
        /// </summary>
        public int bsid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 班次标识
        /// </summary>
        [MaxLength(30)]
        public string shiftid { get; set; }
        /// <summary>
        /// 排版日期
        /// </summary>
        public DateTime schedulingdata { get; set; }
        /// <summary>
        /// 考勤类型：0.法定假日 1.正常班次 3.另配班次
        /// </summary>
        public int stype { get; set; }
        /// <summary>
        /// 考勤周类型-1.休息日;-2.法定节假日;-3.节日假日 勾选（0,1,2,3,4,5,6）
        /// </summary>
        [MaxLength(10)]
        public string setweek { get; set; }
        /// <summary>
        /// 考勤月
        /// </summary>
        [MaxLength(50)]
        public string setday { get; set; }
        /// <summary>
        /// 考勤组优先设置类型:1-下次循环;2-当日调班
        /// </summary>
        public int ruletype { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? status { get; set; }
    }
}
