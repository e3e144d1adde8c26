/*
 * One work shift definition with start and closing times and a break window, plus an IsChecked
 * flag that calls RaisePropertyChanged on every set.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    public class t_shiftDto : BaseModel
    {
        private bool m_IsChecked;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value; this.RaisePropertyChanged("IsChecked"); }
        }

        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string shiftid { get; set; }

        public string name { get; set; }

        /// <summary>
        /// All four times are non-nullable DateTime values, so an unset time reads as
        /// DateTime.MinValue; status, by contrast, is nullable.
        /// </summary>
        public DateTime workshift { get; set; }

        public DateTime closingtime { get; set; }

        public DateTime startbreak { get; set; }

        public DateTime endbreak { get; set; }

        public string remark { get; set; }

        public int? status { get; set; }


        #endregion
    }
}
