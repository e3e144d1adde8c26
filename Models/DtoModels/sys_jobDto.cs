/*
 * Represents one job record with a checkable IsChecked flag for list selection; only that flag
 * raises change notifications.
 */
namespace Models.DtoModels
{
    public class sys_jobDto : BaseModel
    {
        #region 字段

        private bool m_IsChecked;

        #endregion 字段

        #region 属性

        public bool IsChecked
        {
            get
            {
                return this.m_IsChecked;
            }
            set
            {
                this.m_IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public int spid { get; set; }

        public int sid { get; set; }

        public string jobid { get; set; }

        public string code { get; set; }

        public string name { get; set; }

        public string branchid { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// Nullable, so a missing status stays null and is distinct from 0.
        /// </summary>
        public int? status { get; set; }

        public int tflag { get; set; }

        #endregion 属性
    }
}
