/*
 * A cashier handover record keyed by flowid. It holds the operator, log-in and log-out times, the
 * machine, sale and return counts and totals, and upload, pay and app-update flags. Totals per
 * payment way for the same handover sit in t_sale_obvinor_detail rows that share flowid and
 * flowno. The class does not derive from BaseModel, is Serializable, and carries its own Identity
 * id.
 */
using Model;
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    [Serializable]
    public class t_sale_obvinor
    {
        /// <summary>
        /// id is an Identity column while flowid is the declared primary key, so each row has both
        /// a generated number and a text key.
        /// </summary>
        [Identity]
        public int id { get; set; }
        public int spid { get; set; }

		public int sid { get; set; }
		[MaxLength(20)]
        [Unique, PrimaryKey]
        public string flowid { get; set; }
        [MaxLength(30)]
        public string flowno { get; set; }
        [MaxLength(20)]
        public string operid { get; set; }
        [MaxLength(30)]
        public string opername { get; set; }
        public DateTime logintime { get; set; }
        public DateTime logouttime { get; set; }
        /// <summary>
        /// machno is limited to 3 characters here, against 20 in t_sale_master.
        /// </summary>
        [MaxLength(3)]
        public string machno { get; set; }
        public int salecnt { get; set; }
        public int returncnt { get; set; }
        public decimal returnamt { get; set; }
        public decimal halfdraw { get; set; }
        public decimal saleamt { get; set; }
        public decimal payableamt { get; set; }
        public decimal payamt { get; set; }
        public DateTime createtime { get; set; }
        /// <summary>
        /// upflag and payflag default to "0" and appupdateflag to "1". t_sale_obvinor_detail uses the
        /// same defaults.
        /// </summary>
        [DefaultValue("0")]
        [Default]
        public int upflag { get; set; }
        [MaxLength(100)]
        public string remark { get; set; }
        public decimal dutyamt { get; set; }
        public decimal discountamt { get; set; }
        public decimal presentqty { get; set; }
        public decimal presentamt { get; set; }
        [DefaultValue("0")]
        [Default]
        public int payflag { get; set; }
        [DefaultValue("1")]
        [Default]
        public int appupdateflag { get; set; }
        [MaxLength(10)]
        public string opercode { get; set; }
    }
}
