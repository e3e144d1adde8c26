using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 班次基本信息
    /// </summary>
    public class t_shift : BaseModel
    {
        /// <summary>
        /// 加盟商
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 班次ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string shiftid { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 上班时间
        /// </summary>
        public DateTime workshift { get; set; }

        /// <summary>
        /// 收工时间
        /// </summary>
        public DateTime closingtime { get; set; }

        /// <summary>
        /// 打卡休息开始时间
        /// </summary>
        public DateTime startbreak { get; set; }

        /// <summary>
        /// 打卡休息结束时间
        /// </summary>
        public DateTime endbreak { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(30)]
        public string remark { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }
    }
}
