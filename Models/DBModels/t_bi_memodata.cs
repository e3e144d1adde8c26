/*
 * A row holding spid, code, name, price and status. Every setter stores the value in its m_ field
 * and then raises a change notification under the property's own name, so data-bound views
 * refresh. No defaults are set, so the strings start null and the numbers start at zero.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_bi_memodata : BaseModel
    {
		private int m_spid;
		public int spid
		{
			get { return m_spid; }
			set { m_spid = value; RaisePropertyChanged("spid"); }
		}

		private string m_code;
		public string code
		{
			get { return m_code; }
			set { m_code = value; RaisePropertyChanged("code"); }
		}

		private string m_name;
		public string name
		{
			get { return m_name; }
			set { m_name = value; RaisePropertyChanged("name"); }
		}

		private decimal m_price;
		public decimal price
		{
			get { return m_price; }
			set { m_price = value; RaisePropertyChanged("price"); }
		}

		private int m_status;
		public int status
		{
			get { return m_status; }
			set { m_status = value; RaisePropertyChanged("status"); }
		}
	}
}
