/*
 * Holds one technician type for display: its id, its name, and InWorkMans and NotInWorkMans as
 * strings, plus a list height and the list of technicians.
 */
using System.Collections.ObjectModel;
using Models;
using Models.WebApiDto;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    public class TShowTechnician: NotificationObject
    {
        /// <summary>
        /// These four auto-properties raise no change notification, so a bound view won't see
        /// changes made after binding.
        /// </summary>
        public string typeid{ get; set; }

        public string TypeName { get; set; }

        public string InWorkMans { get; set; }

        public string NotInWorkMans { get; set; }

        private decimal m_ListBoxHeight;
        /// <summary>
        /// Only this property and ActTechnicianList notify the view when they are set.
        /// </summary>
        public decimal ListBoxHeight {
            get { return m_ListBoxHeight; }
            set { m_ListBoxHeight = value; RaisePropertyChanged("ListBoxHeight"); }
        }

        private ObservableCollection<UserInfoDto> m_ActTechnicianList;
        public ObservableCollection<UserInfoDto> ActTechnicianList
        {
            get { return m_ActTechnicianList; }
            set { m_ActTechnicianList = value; RaisePropertyChanged("ActTechnicianList"); }
        }
    }
}
