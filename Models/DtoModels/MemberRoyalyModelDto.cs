/*
 * Backs an employee picker used when assigning member commission. SourceUserList holds the full
 * staff list and UserList is the filtered copy the view shows. Typing into NewUserName while the
 * drop-down is open filters by name, code or card number. Choosing SelectUser closes the drop-down
 * and writes the chosen name back into NewUserName. Clearing the text restores the full list and
 * reopens the drop-down. All these properties except SourceUserList raise change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Models.DtoModels
{
    /// <summary>
    /// 会员提成
    /// </summary>
    public class MemberRoyalyModelDto : BaseModel
    {
        /// <summary>
        /// Replaced as a whole on each filter instead of edited in place, so every change goes
        /// through the setter's notification.
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_UserList;
        /// <summary>
        /// 本店员工信息
        /// </summary>
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set
            {
                m_UserList = value;
                RaisePropertyChanged("UserList");
            }
        }

        /// <summary>
        /// 原始数据
        /// </summary>
        public List<t_technician_infoDto> SourceUserList
        {
            get;
            set;
        }

        /// <summary>
        /// The chosen employee; a null value clears the selection but leaves the drop-down state
        /// and text as they are.
        /// </summary>
        private t_technician_infoDto m_SelectUser;
        /// <summary>
        /// 选中的员工
        /// </summary>
        public t_technician_infoDto SelectUser
        {
            get { return m_SelectUser; }
            set
            {
                m_SelectUser = value;
                if (value != null)
                {
                    // IsOpen is cleared before the name is written, so the NewUserName setter
                    // skips its filter branch and the list is not narrowed to the chosen name.
                    IsOpen = false;
                    NewUserName = value.name;
                }

                RaisePropertyChanged("SelectUser");
            }
        }

        private string m_SelectUserId;
        /// <summary>
        /// 选中的员工Id
        /// </summary>
        public string SelectUserId
        {
            get { return m_SelectUserId; }
            set
            {
                m_SelectUserId = value;
                RaisePropertyChanged("SelectUserId");
            }
        }
        
        private string m_rate;

        public string rate
        {
            get { return m_rate; }
            set
            {
                m_rate = value;
                RaisePropertyChanged("rate");
            }
        }

        private string m_NewUserName;
        /// <summary>
        /// Search text for the picker. SourceUserList must be set before this is assigned blank
        /// text or assigned while IsOpen is true, because both branches read it.
        /// </summary>
        public string NewUserName
        {
            get { return m_NewUserName; }
            set
            {
                m_NewUserName = value;

                // Filtering runs only while the drop-down is open. The key is lower-cased and each
                // entry matches if its name, code or usercard contains it. For example, "Li"
                // matches a name "Alice" or a code "LI01".
                if (!String.IsNullOrWhiteSpace(value) && IsOpen)
                {
                    string key = value.ToLower();
                    UserList = new ObservableCollection<t_technician_infoDto>(SourceUserList.Where(i =>
                    {
                        // Null entries and blank fields are skipped, so they never match and never
                        // cause an exception.
                        if (i != null
                            && ((!String.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(key))
                            || (!String.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(key))
                            || (!String.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(key))))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }).ToList());
                }
                else if (String.IsNullOrWhiteSpace(value))
                {
                    // Blank or whitespace-only text shows every employee and opens the drop-down,
                    // even when it was closed by a selection.
                    UserList = new ObservableCollection<t_technician_infoDto>(SourceUserList);
                    IsOpen = true;
                }

                RaisePropertyChanged("NewUserName");
            }
        }

        private bool m_IsOpen;
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }

        private bool m_IsUserFocused;
        public bool IsUserFocused
        {
            get { return m_IsUserFocused; }
            set
            {
                // The value is stored only when it differs, but the notification below is raised
                // on every assignment.
                if (m_IsUserFocused != value)
                {
                    m_IsUserFocused = value;
                }

                RaisePropertyChanged("IsUserFocused");
            }
        }
    }
}
