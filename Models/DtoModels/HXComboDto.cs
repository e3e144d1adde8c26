/*
 * Holds one service item record as received, mostly as plain data, with a selection flag for list
 * views.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 护理RODETAILS
    /// </summary>
    public class HXComboDto: BaseModel
    {
        public int payautoflag { get; set; }
        public DateTime createtime { get; set; }
        public string projectnames { get; set; }
        public string remark { get; set; }
        public int spid { get; set; }
        public int sid { get; set; }
        public string createname { get; set; }
        public int stopflag { get; set; }
        public string updateid { get; set; }
        public decimal price { get; set; }
        public string createid { get; set; }
        public string billid { get; set; }
        public string recordingordersflag { get; set; }
        public string name { get; set; }
        public string isort { get; set; }
        public int id { get; set; }
        public DateTime updatetime { get; set; }
        public string updatename { get; set; }
        public int equaltflag { get; set; }
        public int status { get; set; }

        private bool m_IsSelected;
        /// <summary>
        /// IsSelected is the only property here that raises a change notification, so only ticking
        /// or unticking a row refreshes bound controls.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

}
