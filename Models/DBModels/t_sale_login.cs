using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
	/// <summary>
	/// Cashier log-in row. operid and opername have the same widths as in t_sale_obvinor.
	/// </summary>
	[Serializable]
	public class t_sale_login
	{
		[Identity]
		public int id {get; set; }
		public int spid { get; set; }

		public int sid { get; set; }
		/// <summary>
		/// 父参数,操作人ID,是个业务区间数据
		/// </summary>
		[MaxLength(20)]
		public string operid {get; set; }
		/// <summary>
		/// Only 4 characters, against 10 for opercode in t_sale_obvinor.
		/// </summary>
		[MaxLength(4)]
		public string opercode { get; set; }
		[MaxLength(30)]
		public string opername { get; set; }
		/// <summary>
		/// Not nullable, so an unset time reads DateTime.MinValue.
		/// </summary>
		public DateTime logintime { get; set; }
		public int dutyflag { get; set; }
		public decimal dutyamt { get; set; }
	}
}
