/*
 * One technician or staff user record with login details, job and level ids, branch and attendance
 * references, and queue flags. IsSelected calls RaisePropertyChanged when set. displayname is
 * computed on every read from code and name, according to CheckParameter.POSpcusercodeShow. The
 * remaining members are plain auto-properties.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_technician_infoDto : BaseModel
    {
        #region Service
        public int sid { get; set; }

        private bool m_IsSelected;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value;
            this.RaisePropertyChanged("IsSelected");
            }
        }

        public int spid { get; set; }

        public string userid { get; set; }

        public string code { get; set; }

        public string name { get; set; }

        public string roleid { get; set; }

        public string mobile { get; set; }

        public string pwd { get; set; }

        public int stopflag { get; set; }

        public string rfid { get; set; }

        public DateTime? lastlogin { get; set; }

        public string lastip { get; set; }

        public int logincount { get; set; }

        public int? status { get; set; }

        public string imgurl { get; set; }

        public string branchid { get; set; }

        public string jobid { get; set; }

        /// <summary>
        /// sex is nullable while sexstr is a separate text field; nothing here keeps the two in
        /// step.
        /// </summary>
        public int? sex { get; set; }

        public string sexstr { get; set; }

        public string icard { get; set; }

        public DateTime? entrytime { get; set; }

        public DateTime? birthtime { get; set; }

        public decimal viewrepamtrate { get; set; }

        public string attendancegroupid { get; set; }

        public string branchname { get; set; }

        /// <summary>
        /// t_qh标记
        /// </summary>
        public int tflag { get; set; }

        /// <summary>
        /// 排钟状态 t_qh_status
        /// </summary>
        public int tstatus { get; set; }

        public string tlid { get; set; }

        /// <summary>
        /// When CheckParameter.POSpcusercodeShow is 1, the code alone is returned, even if it is
        /// empty. Otherwise code and name are joined with a hyphen only when both are non-blank;
        /// for example, code "08" and name "N" give "08-N", while a blank name gives "". The
        /// setting is read on each get, and this property raises no notification of its own.
        /// </summary>
        public string displayname {
            get {
                if (CheckParameter.POSpcusercodeShow==1)
                {
                   return this.code;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(this.code) && !string.IsNullOrWhiteSpace(this.name))
                    {
                        return this.code + "-" + this.name;
                    }
                    else
                    {
                        return "";
                    }
                }
                
            }
        }

        public int clockflag { get; set; }

        public string headimg { get; set; }

        /// <summary>
        /// 提成串
        /// </summary>
        public decimal dsc { get; set; }

        /// <summary>
        /// 其他用户卡
        /// </summary>
        public string usercard { get; set; }
        #endregion
    }
}
