/*
 * A status option with an ID and a name that raises a change notification on each set; a new
 * instance holds StatuID 0 and StatuName "全部" (all), matching WorkListDto.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class WorkStatuDto : NotificationObject
    {
        private int m_StatuID;
        public int StatuID
        {
            get { return m_StatuID; }
            set
            {
                m_StatuID = value;
                RaisePropertyChanged("StatuID");
            }
        }
        private string m_StatuName = "全部";
        public string StatuName
        {
            get { return m_StatuName; }
            set
            {
                m_StatuName = value;
                RaisePropertyChanged("StatuName");
            }
        }
    }
}
