/*
 * Holds one recharge scope rule as plain auto-properties over BaseModel: a money range from
 * frommoney to tomoney, rechargeset and rechargpoint values, and a begin and end time.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// BaseModel
    /// </summary>
    public class t_vip_recharge_scopeDto:BaseModel
    {
        #region 字段
        public int spid { get; set; }

        public int sid { get; set; }
             
        public string typeid { get; set; }
             
        /// <summary>
        /// The class does not check that frommoney is at most tomoney or that begintime precedes
        /// endtime.
        /// </summary>
        public decimal frommoney { get; set; }
             
        public decimal tomoney { get; set; }
             
        public int rechargetype { get; set; }
             
        public decimal rechargeset { get; set; }
             
        public decimal rechargpoint { get; set; }
             
        public string remark { get; set; }
             
        public int stopflag { get; set; }
             
        public int status { get; set; }

        public DateTime begintime { get; set; }

        public DateTime endtime { get; set; }

        public int modpreamtflag { get; set; }

        #endregion
    }
}
