using System;
using System.Collections.Generic;

namespace Models.WebApiDto
{
    /// <summary>
    /// 按岗位分组的技师列表（映射成 TShowTechnician）
    /// </summary>
    [Serializable]
    public class UserJobDto
    {
        /// <summary>
        /// 上班人数
        /// </summary>
        public string upwork { get; set; }

        /// <summary>
        /// 下班人数
        /// </summary>
        public string downwork { get; set; }

        /// <summary>
        /// 岗位ID
        /// </summary>
        public string jobid { get; set; }

        /// <summary>
        /// 岗位名
        /// </summary>
        public string jobname { get; set; }

        /// <summary>
        /// 该岗位的技师
        /// </summary>
        public List<UserInfoDto> list { get; set; }
    }
}
