/*
 * A work option with an ID and a name that raises a change notification on each set; a new
 * instance has WorkID 0 and WorkName "全部" (all).
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class WorkListDto: NotificationObject
    {
        private int m_WorkID;
        public int WorkID
        {
            get { return m_WorkID; }
            set {
                m_WorkID = value;
                RaisePropertyChanged("WorkID");
            }
        }
        private string m_WorkName = "全部";
        public string WorkName
        {
            get { return m_WorkName; }
            set {
                m_WorkName = value;
                RaisePropertyChanged("WorkName");
            }
        }
    }
}
