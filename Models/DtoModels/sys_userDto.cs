/*
 * Carries one store POS user record as plain auto-properties over BaseModel, with no computed
 * members and no change notifications raised from this class.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 门店POS用户
    /// </summary>
    public class sys_userDto : BaseModel
    {
        #region 属性

        public int sid { get; set; }

        public int spid { get; set; }

        public string userid { get; set; }

        public string code { get; set; }

        public string name { get; set; }

        public string roleid { get; set; }

        public string mobile { get; set; }

        public string pwd { get; set; }

        public int stopflag { get; set; }

        public string rfid { get; set; }

        /// <summary>
        /// Nullable, so an absent value stays null instead of defaulting to DateTime.MinValue;
        /// entrytime and birthtime follow the same rule.
        /// </summary>
        public DateTime? lastlogin { get; set; }

        public string lastip { get; set; }

        public int logincount { get; set; }

        /// <summary>
        /// status, sex and servicetype are nullable ints, so an absent value stays null and differs
        /// from 0.
        /// </summary>
        public int? status { get; set; }

        public string imgurl { get; set; }

        public string branchid { get; set; }

        public string jobid { get; set; }

        public int? sex { get; set; }

        public string icard { get; set; }

        public DateTime? entrytime { get; set; }

        public DateTime? birthtime { get; set; }

        public decimal viewrepamtrate { get; set; }

        public string attendancegroupid { get; set; }

        public string branchname { get; set; }

        public int tflag { get; set; }

        public int tstatus { get; set; }

        /// <summary>
        /// 3.服务人员
        /// </summary>
        public int? servicetype { get; set; }

        public string tlid { get; set; }

        /// <summary>
        /// 技师头像
        /// </summary>
        public string headimg { get; set; }

        /// <summary>
        /// 技师评分
        /// </summary>
        public decimal dsc { get; set; }

        #endregion 属性
    }
}
