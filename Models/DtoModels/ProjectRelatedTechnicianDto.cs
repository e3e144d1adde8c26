/*
 * Holds the entry state for assigning one service project: the chosen technician, referrer, bed,
 * hand card and clock way, plus the lists and visibility flags a form binds to. Several setters
 * cascade into others. Choosing a technician, referrer or hand card fills the matching text field
 * and closes its dropdown. Typing a referrer name filters SourceRefereesList into RefereesList. A
 * new hand-card list can auto-select a card. Collapsing IstsflagVisibility or checking CheckedSHX
 * hides or clears related inputs. ClockWay and TechnicianSex are checkable option items, and
 * CacheInfo is a plain record without notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

namespace Models.DtoModels
{
    /// <summary>
    /// 项目相关技师Dto
    /// </summary>
    public class ProjectRelatedTechnicianDto : NotificationObject
    {
        /// <summary>
        /// 项目Id
        /// </summary>
        public string ProjectId { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Starts Collapsed. The other Visibility fields are left at the enum default 0, which is
        /// Visible.
        /// </summary>
        private Visibility m_TechnicianVisibility = Visibility.Collapsed;

        private Visibility m_LevelAnSexVisibility;

        /// <summary>
        /// Besides its own setter, it is set to Collapsed when IstsflagVisibility collapses.
        /// </summary>
        public Visibility LevelAnSexVisibility
        {
            get { return m_LevelAnSexVisibility; }
            set
            {
                m_LevelAnSexVisibility = value;
                RaisePropertyChanged("LevelAnSexVisibility");
            }
        }
        /// <summary>
        /// Starts Collapsed; IstsflagVisibility can also collapse it.
        /// </summary>
        public Visibility TechnicianVisibility
        {
            get { return m_TechnicianVisibility; }
            set
            {
                m_TechnicianVisibility = value;
                RaisePropertyChanged("TechnicianVisibility");
            }
        }
        /// <summary>
        /// Defaults to RoundClock. The setter raises no notification, so a bound view is not
        /// refreshed when code changes it.
        /// </summary>
        private ClockWayEnum m_clockWay = ClockWayEnum.RoundClock;
        /// <summary>
        /// 当前选择的钟方式
        /// </summary>
        public ClockWayEnum SelectClockWay
        {
            get { return m_clockWay; }
            set
            {
                m_clockWay = value;
            }
        }
        /// <summary>
        /// 项目价格
        /// </summary>
        public decimal Amt { get; set; }

        /// <summary>
        /// 项目所设置钟方式
        /// </summary>
        private ObservableCollection<ClockWay> m_ClockWays;
        /// <summary>
        /// Replacing the collection notifies; adding or removing items relies on
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<ClockWay> ClockWays
        {
            get { return m_ClockWays; }
            set
            {
                m_ClockWays = value;
                RaisePropertyChanged("ClockWays");
            }
        }
        /// <summary>
        /// 技师等级
        /// </summary>
        private ObservableCollection<t_technician_levelDto> m_TechnicianlevelList;
        /// <summary>
        /// Replacing the collection raises a notification.
        /// </summary>
        public ObservableCollection<t_technician_levelDto> TechnicianlevelList
        {
            get { return m_TechnicianlevelList; }
            set
            {
                m_TechnicianlevelList = value;
                RaisePropertyChanged("TechnicianlevelList");
            }
        }
        /// <summary>
        /// 技师性别
        /// </summary>
        private ObservableCollection<TechnicianSex> m_TechnicianSexList;
        /// <summary>
        /// Replacing the collection raises a notification.
        /// </summary>
        public ObservableCollection<TechnicianSex> TechnicianSexList
        {
            get { return m_TechnicianSexList; }
            set
            {
                m_TechnicianSexList = value;
                RaisePropertyChanged("TechnicianSexList");
            }
        }
        #region 引荐关联

        /// <summary>
        /// Filtering in NewRefreesName runs only while this is true.
        /// </summary>
        private bool m_RefereesListIsOpen;

        /// <summary>
        /// 是否打开列表
        /// </summary>
        public bool RefereesListIsOpen
        {
            get { return m_RefereesListIsOpen; }
            set
            {
                m_RefereesListIsOpen = value;
                RaisePropertyChanged("RefereesListIsOpen");
            }
        }

        /// <summary>
        /// 源引荐人列表
        /// </summary>
        public List<t_technician_infoDto> SourceRefereesList { get; set; }
        /// <summary>
        /// 引荐人列表
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_RefereesList;
        /// <summary>
        /// Holds the filtered referrers shown in the dropdown. NewRefreesName clears and refills it
        /// in place, and SelectTJTid looks up referrers in this list, not in SourceRefereesList.
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            get { return m_RefereesList; }
            set
            {
                m_RefereesList = value;
                RaisePropertyChanged("RefereesList");
            }
        }
        #endregion
        /// <summary>
        /// 要显示的技师
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_DisPlayTechnicianList;

        /// <summary>
        /// Replacing the collection raises a notification.
        /// </summary>
        public ObservableCollection<t_technician_infoDto> DisPlayTechnicianList
        {
            get { return m_DisPlayTechnicianList; }
            set
            {
                m_DisPlayTechnicianList = value;
                RaisePropertyChanged("DisPlayTechnicianList");
            }
        }
        /// <summary>
        /// 当前所有技师
        /// </summary>
        public List<t_technician_infoDto> TechnicianList { get; set; }
        /// <summary>
        /// 要显示的床位列表
        /// </summary>
        private ObservableCollection<t_room_bedDto> m_DisPlaybedList;
        /// <summary>
        /// Replacing the collection raises a notification.
        /// </summary>
        public ObservableCollection<t_room_bedDto> DisPlaybedList
        {
            get { return m_DisPlaybedList; }
            set
            {
                m_DisPlaybedList = value;
                RaisePropertyChanged("DisPlaybedList");
            }
        }

        private string m_SelectTid;
        /// <summary>
        /// 选择的技师Id (时数消选择，只有Tid和bedId会有值)
        /// </summary>
        public string SelectTid
        {
            // Plain store-and-notify; there is no lookup into TechnicianList.
            get { return m_SelectTid; }
            set
            {
                m_SelectTid = value;
                RaisePropertyChanged("SelectTid");
            }
        }

        private string m_SelectTJTid;
        /// <summary>
        /// 选择的推荐人
        /// </summary>
        public string SelectTJTid
        {
            get { return m_SelectTJTid; }
            set
            {
                m_SelectTJTid = value;
                // A blank id keeps the previous refjobid. A non-blank id not found in
                // RefereesList, or a null list, sets refjobid to null.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var _RefereesList = RefereesList;
                    var selRefer = _RefereesList?.FirstOrDefault(i => i.userid == value);
                    refjobid = selRefer?.jobid;
                }
                RaisePropertyChanged("SelectTJTid");
            }
        }
        private string m_Selectbedid;
        /// <summary>
        /// 选择的床位Id
        /// </summary>
        public string Selectbedid
        {
            get { return m_Selectbedid; }
            set
            {
                m_Selectbedid = value;
                RaisePropertyChanged("Selectbedid");
            }
        }

        /// <summary>
        /// Backing field for Selectbed; it is never cleared through the property.
        /// </summary>
        private t_room_bedDto m_Selectbed;

        public t_room_bedDto Selectbed
        {
            get { return m_Selectbed; }
            set {
                // Assigning null keeps the previous bed, but the notification is still raised.
                if (value != null)
                {
                    m_Selectbed = value;
                }
                RaisePropertyChanged("Selectbed");
            }
        }

        /// <summary>
        /// Not linked to TechnicianlevelList; only the id is stored.
        /// </summary>
        private string m_SelectLeveId;
        /// <summary>
        /// 选择的技师等级Id
        /// </summary>
        public string SelectLeveId
        {
            get { return m_SelectLeveId; }
            set
            {
                m_SelectLeveId = value;
                RaisePropertyChanged("SelectLeveId");
            }
        }
        /// <summary>
        /// 当前选择的项目
        /// </summary>
        public t_project_infoDto SelectProject { get; set; }

        #region 技师
        private t_technician_infoDto m_SelectTechnician;
        /// <summary>
        /// 选择技师
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                // A non-null technician copies its display name into NewUserName and closes the
                // technician dropdown. Null only empties NewUserName and leaves the dropdown as it
                // is.
                if (value != null)
                {
                    NewUserName = value.displayname;
                    UserIsOpen = false;
                }
                else
                {
                    NewUserName = "";
                }
                RaisePropertyChanged("SelectTechnician");
            }
        }
        #endregion

        #region 引荐
        private string m_NewRefreesName;
        /// <summary>
        /// 引荐或者介绍人名称
        /// </summary>
        public string NewRefreesName
        {
            get { return m_NewRefreesName; }
            set
            {
                m_NewRefreesName = value;

                // Filtering runs only while the dropdown is open. Typing while it is closed stores
                // the text and leaves RefereesList untouched. A referrer matches when its
                // lower-cased name, code or usercard contains the lower-cased typed text. If nothing matches,
                // the list is left empty.
                if (!string.IsNullOrWhiteSpace(value) && m_RefereesListIsOpen == true)
                {
                    // With no source referrers the current RefereesList is left untouched.
                    if (SourceRefereesList != null && SourceRefereesList.Count > 0)
                    {
                        if (RefereesList == null)
                        {
                            RefereesList = new ObservableCollection<t_technician_infoDto>();
                        }

                        // The list is cleared and refilled in place, so a view bound to the same
                        // collection sees the change.
                        RefereesList.Clear();

                        // Null entries are skipped, and each field is compared with ToLower on
                        // both sides. For example, typing "ab" matches a code "AB12".
                        var refereesLists = SourceRefereesList
                            .Where(i => (i != null && ((!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(value.ToLower())) ||
                             (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(value.ToLower())) ||
                             (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(value.ToLower()))))
                            ).ToList();

                        if (refereesLists != null && refereesLists.Any())
                        {
                            foreach (var item in refereesLists)
                            {
                                RefereesList.Add(item);
                            }
                        }
                    }
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    // Blank text restores the full source list, when there is one.
                    if (SourceRefereesList != null && SourceRefereesList.Count > 0)
                    {
                        if (RefereesList == null)
                        {
                            RefereesList = new ObservableCollection<t_technician_infoDto>();
                        }
                        RefereesList.Clear();
                        foreach (var item in SourceRefereesList)
                        {
                            RefereesList.Add(item);
                        }
                    }
                    // Opens the dropdown even when the source list is empty.
                    RefereesListIsOpen = true;
                }
                RaisePropertyChanged("NewRefreesName");
            }
        }
        /// <summary>
        /// 选择引荐或者介绍人
        /// </summary>
        t_technician_infoDto m_SelectRefrees;
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectRefrees; }
            set
            {
                m_SelectRefrees = value;
                // Order matters here. NewRefreesName is set first: while the dropdown is open, a
                // non-empty name filters RefereesList by that name, and an entry taken from
                // SourceRefereesList still matches its own name. A null name becomes "", which
                // refills the full list and opens the dropdown. In both cases SelectTJTid then
                // finds the entry and sets refjobid, and the dropdown is closed last. Assigning
                // null leaves every related field unchanged.
                if (value != null)
                {
                    NewRefreesName = value.name??"";
                    SelectTJTid = value.userid;
                    RefereesListIsOpen = false;
                }
                RaisePropertyChanged("SelectReferees");
            }
        }
        /// <summary>
        /// 引荐人职位id
        /// </summary>
        public string refjobid { get; set; }
        #endregion
        #region 手牌
        /// <summary>
        /// Setting it directly does not filter HandCardList; it only feeds the auto-selection in
        /// the HandCardList setter.
        /// </summary>
        private string m_NewHandCardNo;
        /// <summary>
        /// 手牌号
        /// </summary>
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                RaisePropertyChanged("NewHandCardNo");
            }
        }

        private string m_NewUserName = "";
        /// <summary>
        /// 输入的技师名称
        /// </summary>
        public string NewUserName
        {
            // Set from SelectTechnician and CheckedSHX as well as from user input.
            get { return m_NewUserName; }
            set
            {
                m_NewUserName = value;
                RaisePropertyChanged("NewUserName");
            }
        }

        /// <summary>
        /// Closed automatically when a hand card is selected or CheckedSHX is checked.
        /// </summary>
        private bool m_IsOpen;
        /// <summary>
        /// 手牌列表是否展开
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }

        /// <summary>
        /// Closed automatically when a technician is selected or CheckedSHX is checked.
        /// </summary>
        private bool m_UserIsOpen;
        /// <summary>
        /// 技师列表是否展开
        /// </summary>
        public bool UserIsOpen
        {
            get { return m_UserIsOpen; }
            set
            {
                m_UserIsOpen = value;
                RaisePropertyChanged("UserIsOpen");
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// 手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                // Auto-selection needs exactly one card whose snnum or handcardno contains the
                // typed number. The selected card must then match exactly; otherwise
                // SelectHandCard becomes null. For example, typed "12" with cards "112" and "305"
                // gives one partial match, no exact match, and null.
                if (!string.IsNullOrWhiteSpace(NewHandCardNo) && HandCardList.Where(i => 
                    (i.snnum != null && i.snnum.Contains(NewHandCardNo)) || i.handcardno.Contains(NewHandCardNo)).Count() == 1)
                {
                    SelectHandCard = HandCardList.FirstOrDefault(i => i.snnum == NewHandCardNo || i.handcardno == NewHandCardNo);
                }
                RaisePropertyChanged("HandCardList");
            }
        }

        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// 选择的手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;
                if (value != null)
                {
                    // The text is filled from handcardno even when the card was matched by snnum.
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged("SelectHandCard");
            }
        }

        private Visibility m_IstsflagVisibility;
        /// <summary>
        /// 手牌显示还是隐藏
        /// </summary>
        public Visibility IstsflagVisibility
        {
            get { return m_IstsflagVisibility; }
            set
            {
                m_IstsflagVisibility = value;

                // Collapsing also collapses the technician and level/sex sections. Showing it
                // again does not restore them.
                if (value == Visibility.Collapsed)
                {
                    TechnicianVisibility = Visibility.Collapsed;
                    LevelAnSexVisibility = Visibility.Collapsed;
                }
                // All three notifications are raised on every assignment, whether or not the
                // dependent values changed.
                RaisePropertyChanged("IstsflagVisibility");
                RaisePropertyChanged("TechnicianVisibility");
                RaisePropertyChanged("LevelAnSexVisibility");
            }
        }

        /// <summary>
        /// A separate plain list with no notification, distinct from the HandCardList property.
        /// </summary>
        public List<t_handcard_infoDto> handCardList { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string mbillid { get; set; }
        #endregion

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        private Visibility m_TCVisibility;
        /// <summary>
        /// 提成显示
        /// </summary>
        public Visibility TCVisibility
        {
            get { return m_TCVisibility; }
            set
            {
                m_TCVisibility = value;
                RaisePropertyChanged("TCVisibility");
            }
        }
        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        private Visibility m_TCGBVisibility;
        /// <summary>
        /// 提成归宝显示
        /// </summary>
        public Visibility TCGBVisibility
        {
            get { return m_TCGBVisibility; }
            set
            {
                m_TCGBVisibility = value;
                RaisePropertyChanged("TCGBVisibility");
            }
        }

        /// <summary>
        /// Driven by CheckedSHX: Collapsed while it is checked, Visible otherwise.
        /// </summary>
        private Visibility m_SHXVisibility;
        /// <summary>
        /// 是否操作小时工显示
        /// </summary>
        public Visibility SHXVisibility
        {
            get { return m_SHXVisibility; }
            set
            {
                m_SHXVisibility = value;
                RaisePropertyChanged("SHXVisibility");
            }
        }
        /// <summary>
        /// 操作小时工选项显示
        /// </summary>
        private Visibility m_CheckedSHXVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts Collapsed.
        /// </summary>
        public Visibility CheckedSHXVisibility
        {
            get { return m_CheckedSHXVisibility; }
            set
            {
                m_CheckedSHXVisibility = value;
                RaisePropertyChanged("CheckedSHXVisibility");
            }
        }
        private bool m_CheckedSHX;
        /// <summary>
        /// 操作小时工
        /// </summary>
        public bool CheckedSHX
        {
            get { return m_CheckedSHX; }
            set
            {
                m_CheckedSHX = value;
                // Checking hides the SHX section, clears the technician (which also empties
                // NewUserName) and closes both dropdowns. Unchecking only shows the section again;
                // the cleared technician is not restored.
                if (value)
                {
                    SHXVisibility = Visibility.Collapsed;
                    SelectTechnician = null;
                    NewUserName = "";
                    UserIsOpen = false;
                    IsOpen = false;
                }
                else
                {
                    SHXVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("CheckedSHX");
            }
        }
        /// <summary>
        /// 项目类型id
        /// </summary>
        public string projecttypeid { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int qty { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 推荐或者介绍人
        /// </summary>
        public string refname { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 时长
        /// </summary>
        public decimal Min { get; set; }
        /// <summary>
        /// 加钟时长
        /// </summary>
        public decimal JMin { get; set; }
        /// <summary>
        /// 数量是否显示
        /// </summary>
        private Visibility m_QtyVisibility;

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public Visibility QtyVisibility
        {
            get { return m_QtyVisibility; }
            set
            {
                m_QtyVisibility = value;
                RaisePropertyChanged("QtyVisibility");
            }
        }
        /// <summary>
        /// 钟钟方式
        /// </summary>
        private Visibility m_ClockWaysVisibitity;

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public Visibility ClockWaysVisibitity
        {
            get { return m_ClockWaysVisibitity; }
            set
            {
                m_ClockWaysVisibitity = value;
                RaisePropertyChanged("ClockWaysVisibitity");
            }
        }
    }

    /// <summary>
    /// 钟方式
    /// </summary>
    public class ClockWay : NotificationObject
    {
        /// <summary>
        /// A selectable clock-way option: ClockName is display text and ClockWayEnum is the value.
        /// Only IsChecked raises change notification.
        /// </summary>
        public string ClockName { get; set; }
        private bool m_IsChecked;

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// 项目Id
        /// </summary>
        public string ProjectId { get; set; }

        public ClockWayEnum ClockWayEnum { get; set; }
        /// <summary>
        /// 组名
        /// </summary>
        public string groupName { get; set; }
    }
    /// <summary>
    /// 性别
    /// </summary>

    public class TechnicianSex : NotificationObject
    {
        /// <summary>
        /// A selectable sex option with a numeric value in SextValue. Only IsChecked raises change
        /// notification.
        /// </summary>
        public string SexName { get; set; }
        public int SextValue { get; set; }
        private bool m_IsChecked;

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// 项目Id
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// 组名
        /// </summary>
        public string groupName { get; set; }
    }

    /// <summary>
    /// A plain record with no change notification; it does not derive from NotificationObject.
    /// </summary>
    public class CacheInfo
    {
        public int type { get; set; }
        public int purchaseqty { get; set; }
        public string id { get; set; }
    }
}
