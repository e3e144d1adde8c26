/*
 * Holds a technician record for data binding. Each property stores its value and raises a change
 * notification under its own name, with no other logic.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class TechnicianProcDto : NotificationObject
    {
        /// <summary>
        /// Every property is virtual, so a derived type can override a getter or setter, including
        /// the notification it raises.
        /// </summary>
        private int m_id;
        public virtual int id
        {
            get { return  m_id; }
            set { m_id = value; RaisePropertyChanged("id"); }
        }


        /// <summary>
        /// String fields start as empty strings rather than null, so readers never get null for a
        /// value that was never assigned. id, sex and addwork start at 0.
        /// </summary>
        private string m_userid = "";
        public virtual string userid
        {
            get { return m_userid; }
            set { m_userid = value; RaisePropertyChanged("userid"); }
        }


        private string m_jobid = "";
        public virtual string jobid
        {
            get { return m_jobid; }
            set { m_jobid = value; RaisePropertyChanged("jobid"); }
        }


        private string m_name = "";
        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("name"); }
        }


        private string m_code = "";
        public virtual string code
        {
            get { return m_code; }
            set { m_code = value; RaisePropertyChanged("code"); }
        }


        private string m_tlid = "";
        public virtual string tlid
        {
            get { return m_tlid; }
            set { m_tlid = value; RaisePropertyChanged("tlid"); }
        }

        /// <summary>
        /// sex is a plain int with no range check, so any value is stored as given.
        /// </summary>
        private int m_sex;
        public virtual int sex
        {
            get { return m_sex; }
            set { m_sex = value; RaisePropertyChanged("sex"); }
        }


        private string m_shiftid = "";
        public virtual string shiftid
        {
            get { return m_shiftid; }
            set { m_shiftid = value; RaisePropertyChanged("shiftid"); }
        }

        private int m_addwork;
        public virtual int addwork
        {
            get { return m_addwork; }
            set { m_addwork = value; RaisePropertyChanged("addwork"); }
        }


        private string m_workname = "";
        public virtual string workname
        {
            get { return m_workname; }
            set { m_workname = value; RaisePropertyChanged("workname"); }
        }



        /// <summary>
        /// A single string, so each record holds one project id at a time.
        /// </summary>
        private string m_projectid = "";
        public virtual string projectid
        {
            get { return m_projectid; }
            set { m_projectid = value; RaisePropertyChanged("projectid"); }
        }
    }
}
