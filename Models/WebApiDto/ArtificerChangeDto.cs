using System;

namespace Models.WebApiDto
{
    /// <summary>
    /// 技师排序/批量操作列表的一行
    /// </summary>
    [Serializable]
    public class ArtificerChangeDto : NotificationObject
    {
        /// <summary>
        /// 技师ID
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 技师编号
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 技师姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 岗位ID
        /// </summary>
        public string jobid { get; set; }

        private int m_isort;
        /// <summary>
        /// 排序号，拖动后按显示顺序重编
        /// </summary>
        public int isort
        {
            get { return m_isort; }
            set { m_isort = value; RaisePropertyChanged("isort"); }
        }

        private string m_displayusernaame;
        /// <summary>
        /// 显示名：编号，或 编号-姓名
        /// </summary>
        public string displayusernaame
        {
            get { return m_displayusernaame; }
            set { m_displayusernaame = value; RaisePropertyChanged("displayusernaame"); }
        }

        private bool m_IsSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
