/*
 * Holds one application version record for data binding. Each property stores its value and raises
 * a change notification under its own name. No field is derived from another, and none is checked.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 版本控制
    /// </summary>
    [Serializable]
    public class sys_version_Model : NotificationObject
    {
        /// <summary>
        /// Numeric fields start at 0 and string fields start as null until assigned.
        /// </summary>
        private int m_id;

        public int id
        {
            get { return m_id; }
            set { m_id = value; RaisePropertyChanged("id"); }
        }

        private int m_appid;

        public int appid
        {
            get { return m_appid; }
            set { m_appid = value; RaisePropertyChanged("appid"); }
        }

        private int m_clienttype;

        public int clienttype
        {
            get { return m_clienttype; }
            set { m_clienttype = value; RaisePropertyChanged("clienttype"); }
        }

        /// <summary>
        /// vcode is a string, and this class neither parses nor compares it.
        /// </summary>
        private string m_vcode;

        public string vcode
        {
            get { return m_vcode; }
            set { m_vcode = value; RaisePropertyChanged("vcode"); }
        }
        private string m_cname;

        public string cname
        {
            get { return m_cname; }
            set { m_cname = value; RaisePropertyChanged("cname"); }
        }

        /// <summary>
        /// downaddress, updateaddress and vurl hold address text exactly as assigned. Nothing here
        /// checks their format.
        /// </summary>
        private string m_downaddress;

        public string downaddress
        {
            get { return m_downaddress; }
            set { m_downaddress = value; RaisePropertyChanged("downaddress"); }
        }

        private string m_updateaddress;

        public string updateaddress
        {
            get { return m_updateaddress; }
            set { m_updateaddress = value; RaisePropertyChanged("updateaddress"); }
        }

        /// <summary>
        /// forceupdate, isdebug and isrelease are int rather than bool, so values other than 0 and
        /// 1 are stored as given. This class gives no meaning to any of their values.
        /// </summary>
        private int m_forceupdate;

        public int forceupdate
        {
            get { return m_forceupdate; }
            set { m_forceupdate = value; RaisePropertyChanged("forceupdate"); }
        }

        /// <summary>
        /// Not nullable, so a time that was never assigned reads as DateTime.MinValue.
        /// </summary>
        private DateTime m_updatetime;

        public DateTime updatetime
        {
            get { return m_updatetime; }
            set { m_updatetime = value; RaisePropertyChanged("updatetime"); }
        }

        private string m_updateinfo;

        public string updateinfo
        {
            get { return m_updateinfo; }
            set { m_updateinfo = value; RaisePropertyChanged("updateinfo"); }
        }

        private int m_isdebug;

        public int isdebug
        {
            get { return m_isdebug; }
            set { m_isdebug = value; RaisePropertyChanged("isdebug"); }
        }

        private string m_memo;

        public string memo
        {
            get { return m_memo; }
            set { m_memo = value; RaisePropertyChanged("memo"); }
        }

        private string m_vurl;

        public string vurl
        {
            get { return m_vurl; }
            set { m_vurl = value; RaisePropertyChanged("vurl"); }
        }

        private int m_isrelease;

        public int isrelease
        {
            get { return m_isrelease; }
            set { m_isrelease = value; RaisePropertyChanged("isrelease"); }
        }

        /// <summary>
        /// allupdateinfo and jdupdateinfo are separate strings next to updateinfo. None of the
        /// three is built from the others.
        /// </summary>
        private string m_allupdateinfo;

        public string allupdateinfo
        {
            get { return m_allupdateinfo; }
            set { m_allupdateinfo = value; RaisePropertyChanged("allupdateinfo"); }
        }

        private string m_jdupdateinfo;

        public string jdupdateinfo
        {
            get { return m_jdupdateinfo; }
            set { m_jdupdateinfo = value; RaisePropertyChanged("jdupdateinfo"); }
        }
    }
}
