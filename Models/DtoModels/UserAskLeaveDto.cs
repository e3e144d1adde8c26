/*
 * A leave-request row for display and editing. hours is derived from starttime and endtime, and
 * both time setters also raise "hours", so a bound view recomputes it when either end changes.
 */
using Models.DBModels;
using System;

namespace Models.DtoModels
{
    public class UserAskLeaveDto : BaseModel
    {
        public int PAGE_ROW_NUMBER { get; set; }
        public DateTime createtime { get; set; }
        private decimal m_hours;
        public decimal hours
        {
            get
            {
                // The time span is rounded to 2 places. For example, 09:00 to 12:20 is 3.333… and
                // gives 3.33. An end before the start gives a negative number.
                return Math.Round((decimal)(endtime - starttime).TotalHours, 2);
            }
            set
            {
                m_hours = value;
                RaisePropertyChanged("hours");
            }
        }
        public string leavetypename { get; set; }
        public DateTime canceltime { get; set; }
        private DateTime m_starttime;
        public DateTime starttime
        {
            get { return m_starttime; }
            set
            {
                m_starttime = value;
                RaisePropertyChanged("starttime");
                // Raised alongside starttime because hours depends on it; endtime's setter does
                // the same.
                RaisePropertyChanged("hours");
            }
        }
        private DateTime m_endtime;
        public DateTime endtime
        {
            get { return m_endtime; }
            set
            {
                m_endtime = value;
                RaisePropertyChanged("endtime");
                RaisePropertyChanged("hours");
            }
        }
        public string statusname { get; set; }
        public string remark { get; set; }
        public string userid { get; set; }
        public string billid { get; set; }
        public string name { get; set; }
        private string m_leavetypeid;
        /// <summary>
        /// leavetypeid and displayname notify on change; the plain auto-properties here do not.
        /// </summary>
        public string leavetypeid { get { return m_leavetypeid; }set { m_leavetypeid = value;RaisePropertyChanged("leavetypeid"); } }
        public string branchname { get; set; }
        public int status { get; set; }
        public string usercode { get; set; }
        private string m_displayname;
        public string displayname { get { return m_displayname; }set { m_displayname = value; RaisePropertyChanged("displayname"); } }
    }
}
