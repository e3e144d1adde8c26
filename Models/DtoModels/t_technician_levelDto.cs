/*
 * One technician level with code, name and status, plus ProjectId, ProjectName and groupName
 * fields and an IsChecked flag. Only IsChecked calls RaisePropertyChanged when set; the rest are
 * plain auto-properties.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_technician_levelDto : BaseModel
    {
        #region Service
        public int sid { get; set; }

        public int spid { get; set; }

        public string tlid { get; set; }

        public string code { get; set; }

        public string name { get; set; }

        public string remark { get; set; }

        public int? status { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }


        private bool m_IsChecked;


        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value;
            this.RaisePropertyChanged("IsChecked");
            }
        }

        public string groupName { get; set; }
        #endregion
    }
}
