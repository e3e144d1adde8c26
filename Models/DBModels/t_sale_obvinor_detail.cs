using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Totals for one payment way within a handover in t_sale_obvinor, joined by flowid and flowno.
    /// flowid is not unique here, so one handover can have several detail rows.
    /// </summary>
    [Serializable]
    [LastUpdateDateTime("2024-03-18 16:46:00")]
    public class t_sale_obvinor_detail
    {
        [Identity]
        public int id { get; set; }
        public int spid { get; set; }

		public int sid { get; set; }
		/// <summary>
		///  父参数
		/// </summary>
		[MaxLength(20)]
        public string flowid { get; set; }
        /// <summary>
        /// 父参数
        /// </summary>
        [MaxLength(30)]
        public string flowno { get; set; }
        /// <summary>
        /// These widths match payid and payname in t_sale_payway.
        /// </summary>
        [MaxLength(20)]
        public string paywayid { get; set; }
        [MaxLength(20)]
        public string payway { get; set; }
        public decimal saleamt { get; set; }
        public decimal payableamt { get; set; }
        public decimal payamt { get; set; }
        /// <summary>
        /// 父参数 交班的时候在前端才赋值
        /// </summary>
        public int itype { get; set; }
        [MaxLength(100)]
        public string remark { get; set; }
        public decimal giveamt { get; set; }
        [DefaultValue("0")]
        [Default]
        public int payflag { get; set; }
        [DefaultValue("1")]
        [Default]
        public int appupdateflag { get; set; }
        public int salecnt { get; set; }
        public decimal billnum { get; set; }
    }
}
