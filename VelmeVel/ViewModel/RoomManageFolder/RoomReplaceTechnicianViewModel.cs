/*
 * Runs a dialog for choosing the technician and clock way of a room's service. The constructor
 * loads the technician levels and the project's technicians, then checks the clock way that
 * matches the room's ctype. Next it applies the CommBusiness.ChangeTheTechnicianAfterClock
 * setting, which can replace the panel visibilities the clock way chose. It ends by setting
 * SelectTid, which looks up the technician and fills NewTechnician. After that, ClockWayCommand
 * swaps panels and refilters DisplayTechnicianList from the full TechnicianList, and OkCommand
 * only closes.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// The four ClockWays start unchecked, and the constructor checks at most one of them. Fields
    /// left at their default make LunVisibility start as Visible, the default of the Visibility
    /// enum, while TechnicianVisibility starts Collapsed. The room passed in is kept by reference,
    /// so changes made to it here are seen by the caller.
    /// </summary>
    public class RoomReplaceTechnicianViewModel : BaseViewModel
    {
        #region  属性
        /// <summary>
        /// 选择的房间
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        /// <summary>
        /// 钟方式列表
        /// </summary>
        private ObservableCollection<ClockWay> m_ClockWays = new ObservableCollection<ClockWay>() {
            new ClockWay(){ClockName ="轮钟",ClockWayEnum= ClockWayEnum.轮钟,IsChecked=false },
            new ClockWay(){ClockName ="点钟",ClockWayEnum=ClockWayEnum.点钟,IsChecked=false },
            new ClockWay(){ClockName ="Call钟",ClockWayEnum=ClockWayEnum.Call钟,IsChecked=false },
            new ClockWay(){ClockName ="选钟",ClockWayEnum=ClockWayEnum.选钟,IsChecked=false },
        };

        /// <summary>
        /// 新技师
        /// </summary>
        private string m_NewTechnician;

        /// <summary>
        /// 技师级别
        /// </summary>
        private ObservableCollection<object> m_TechnicianLeveList;

        /// <summary>
        /// 技师性别列表
        /// </summary>
        private ObservableCollection<object> m_TechnicianSexList;

        /// <summary>
        /// 技师列表
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_DisplayTechnicianList;

        /// <summary>
        /// 显示的技师
        /// </summary>
        private t_technician_infoDto m_SelectTechnician;

        /// <summary>
        /// 轮牌显示
        /// </summary>
        private Visibility m_LunVisibility;

        /// <summary>
        /// 技师TID
        /// </summary>
        private string m_SelectTid;

        /// <summary>
        /// 钟显示
        /// </summary>
        private Visibility m_TechnicianVisibility = Visibility.Collapsed;

        /// <summary>
        /// 技师性别
        /// </summary>
        private int m_SelectSexId;

        /// <summary>
        /// 不可以修改技师
        /// </summary>
        private Visibility m_BKXQTVisibility;

        /// <summary>
        /// 可以修改技师
        /// </summary>
        private Visibility m_KXQTVisibility;

        /// <summary>
        /// 选择的时钟
        /// </summary>
        private string m_SelectCtye;

        /// <summary>
        /// 技师列表
        /// </summary>
        public List<t_technician_infoDto> TechnicianList { get; private set; }

        /// <summary>
        /// 新技师
        /// </summary>
        public string NewTechnician
        {
            get { return m_NewTechnician; }
            set
            {
                m_NewTechnician = value;
                RaisePropertyChanged(() => NewTechnician);
            }
        }

        /// <summary>
        /// 技师级别
        /// </summary>
        public ObservableCollection<object> TechnicianLeveList
        {
            get { return m_TechnicianLeveList; }
            set
            {
                m_TechnicianLeveList = value;
                RaisePropertyChanged(() => TechnicianLeveList);
            }
        }

        /// <summary>
        /// 性别列表
        /// </summary>
        public ObservableCollection<object> TechnicianSexList
        {
            get { return m_TechnicianSexList; }
            set
            {
                m_TechnicianSexList = value;
                RaisePropertyChanged(() => TechnicianSexList);
            }
        }

        /// <summary>
        /// 显示的技师列表
        /// </summary>
        public ObservableCollection<t_technician_infoDto> DisplayTechnicianList
        {
            get { return m_DisplayTechnicianList; }
            set
            {
                m_DisplayTechnicianList = value;
                RaisePropertyChanged(() => DisplayTechnicianList);
            }
        }

        /// <summary>
        /// 显示的技师
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                // A null selection, such as a tid that matches no technician, leaves NewTechnician
                // with its previous text instead of clearing it.
                if (value != null)
                {
                    NewTechnician = value.displayname;
                }
                RaisePropertyChanged(() => SelectTechnician);
            }
        }

        /// <summary>
        /// 钟方式
        /// </summary>
        public ObservableCollection<ClockWay> ClockWays
        {
            get { return m_ClockWays; }
            set
            {
                m_ClockWays = value;
                RaisePropertyChanged(() => ClockWays);
            }
        }

        /// <summary>
        /// 技师显示
        /// </summary>
        public Visibility TechnicianVisibility
        {
            get { return m_TechnicianVisibility; }
            set
            {
                m_TechnicianVisibility = value;
                RaisePropertyChanged(() => TechnicianVisibility);
            }
        }

        /// <summary>
        /// 轮牌显示
        /// </summary>
        public Visibility LunVisibility
        {
            get { return m_LunVisibility; }
            set
            {
                m_LunVisibility = value;
                RaisePropertyChanged(() => LunVisibility);
            }
        }

        /// <summary>
        /// 选择的TID
        /// </summary>
        public string SelectTid
        {
            get { return m_SelectTid; }
            set
            {
                m_SelectTid = value;
                // Does a linear search on userid over TechnicianList, which must be non-null here,
                // so the constructor sets SelectTid only after defaulting the list. Setting this
                // cascades into SelectTechnician and, through it, NewTechnician.
                SelectTechnician = TechnicianList.FirstOrDefault(i => i.userid == value);
                RaisePropertyChanged(() => SelectTid);
            }
        }

        /// <summary>
        /// 选择的性别
        /// </summary>
        public int SelectSexId
        {
            get { return m_SelectSexId; }
            set
            {
                m_SelectSexId = value;
                RaisePropertyChanged(() => SelectSexId);
            }
        }

        /// <summary>
        /// 技师是否可以选择
        /// </summary>
        public Visibility BKXQTVisibility
        {
            get { return m_BKXQTVisibility; }
            set
            {
                m_BKXQTVisibility = value;
                RaisePropertyChanged(() => BKXQTVisibility);
            }
        }

        /// <summary>
        /// 技师是否可选择
        /// </summary>
        public Visibility KXQTVisibility
        {
            get { return m_KXQTVisibility; }
            set
            {
                m_KXQTVisibility = value;
                RaisePropertyChanged(() => KXQTVisibility);
            }
        }

        /// <summary>
        /// 选择的钟方式
        /// </summary>
        public string SelectCtye
        {
            get { return m_SelectCtye; }
            set
            {
                m_SelectCtye = value;
                RaisePropertyChanged(() => SelectCtye);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 点钟方式
        /// </summary>
        public ICommand ClockWayCommand
        {
            // Each read builds a new RelayCommand, whose parameter is the ClockWayEnum bound to
            // the clicked option.
            get { return new RelayCommand<ClockWayEnum>(ActionClockWayCommand); }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        #endregion

        #region 业务

        /// <summary>
        /// 技师业务
        /// </summary>
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();

        /// <summary>
        /// 技师接口
        /// </summary>
        private IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="selectroomDetailsDto">选择的房间版</param>
        public RoomReplaceTechnicianViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            SelectroomDetailsDto = selectroomDetailsDto;

            // If the business call returns null, the null-conditional operator leaves
            // TechnicianLeveList null rather than an empty collection.
            TechnicianLeveList = technicianBusiness.GetTechnicianLevelList()?.ToObservableCollection<object>();

            // The room must be non-null; its projectId selects which users are fetched.
            BusinessResult userBusunessResult = apiUserBusiness.GetUserList(selectroomDetailsDto.projectId, 1);

            if (userBusunessResult.Success)
            {
                // TechnicianList falls back to an empty list when the call fails or Data is not a
                // List<t_technician_infoDto>.
                TechnicianList = userBusunessResult.Data as List<t_technician_infoDto>;
            }

            TechnicianList = TechnicianList ?? new List<t_technician_infoDto>();

            // The display list is a separate collection built from TechnicianList, so later
            // filtering replaces it without altering TechnicianList.
            DisplayTechnicianList = TechnicianList.ToObservableCollection();

            #region 技师性别

            // Each item is an anonymous object with an id and a name. SelectSexId is matched
            // against id, so 0 selects the first, placeholder entry.
            TechnicianSexList = new ObservableCollection<object>()
            {
                new { id = 0, name = "技师性别" },
                new { id = 1, name = "男" },
                new { id = 2, name = "女" }
            };

            SelectSexId = 0;

            #endregion

            #region 钟方式

            // With no technician on the room, ctype is forced to "1" on the passed-in DTO itself.
            // The loop below then checks the clock way whose value is 1 and shows the Lun panel.
            if (string.IsNullOrWhiteSpace(selectroomDetailsDto.tid))
            {
                selectroomDetailsDto.ctype = "1";
            }

            foreach (var clockWay in ClockWays)
            {
                // Compares the enum's integer, as a decimal string, with ctype; for example, a
                // ClockWay whose enum value is 2 matches ctype "2". If no entry matches, nothing
                // is checked, SelectCtye stays null and both visibilities keep their defaults.
                if (((int)clockWay.ClockWayEnum).ToString() == selectroomDetailsDto.ctype)
                {
                    clockWay.IsChecked = true;

                    // A ctype of "1" shows the Lun panel; any other matching ctype shows the
                    // technician panel instead.
                    if (selectroomDetailsDto.ctype == "1")
                    {
                        LunVisibility = Visibility.Visible;
                        TechnicianVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        LunVisibility = Visibility.Collapsed;
                        TechnicianVisibility = Visibility.Visible;
                    }
                    SelectCtye = clockWay.ClockName;
                }
            }
            #endregion

            #region 技师显示控制

            // This runs after the clock-way loop, so a nonzero setting replaces the panel
            // visibilities the loop chose. A setting of 0 changes only the KXQT/BKXQT pair, and
            // the loop's choice of panel stands.
            if (CommBusiness.ChangeTheTechnicianAfterClock == 0)
            {
                KXQTVisibility = Visibility.Visible;
                BKXQTVisibility = Visibility.Collapsed;
            }
            else
            {
                //没有钟上的,可以操作.
                if (string.IsNullOrWhiteSpace(selectroomDetailsDto.tid))
                {
                    // With no tid, the editable KXQT panel and the Lun panel are shown, and the
                    // display list is rebuilt unfiltered.
                    KXQTVisibility = Visibility.Visible;
                    BKXQTVisibility = Visibility.Collapsed;
                    LunVisibility = Visibility.Visible;
                    TechnicianVisibility = Visibility.Collapsed;
                    DisplayTechnicianList = TechnicianList.ToObservableCollection();
                }
                else
                {
                    // A room that already has a tid gets the BKXQT panel and the technician panel,
                    // whatever clock way was checked above.
                    KXQTVisibility = Visibility.Collapsed;
                    BKXQTVisibility = Visibility.Visible;
                    LunVisibility = Visibility.Collapsed;
                    TechnicianVisibility = Visibility.Visible;
                    DisplayTechnicianList = TechnicianList.ToObservableCollection();
                }
            }
            #endregion

            // This is set last because its setter searches TechnicianList; a null or unmatched tid
            // leaves SelectTechnician null.
            SelectTid = selectroomDetailsDto.tid;
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        private void ActionOkCommand()
        {
            // Does no validation or saving; it only calls BaseOKClose, and the selections remain
            // in this view model's properties.
            BaseOKClose();
        }

        /// <summary>
        /// 钟方式选择
        /// </summary>
        private void ActionClockWayCommand(ClockWayEnum clockWay)
        {
            // Changes only the panel visibility and DisplayTechnicianList. ClockWays' IsChecked
            // and SelectCtye are not updated here, and SelectTechnician is kept even when the new
            // list no longer contains it.
            if (clockWay == ClockWayEnum.轮钟)
            {
                LunVisibility = Visibility.Visible;
                TechnicianVisibility = Visibility.Collapsed;
            }
            else
            {
                LunVisibility = Visibility.Collapsed;
                TechnicianVisibility = Visibility.Visible;
                if (clockWay == ClockWayEnum.Call钟)
                {
                    // Every branch filters the full TechnicianList on tstatus, so filters never
                    // compound across clicks. Call钟 keeps technicians with tstatus 1, 2, 3, 5 or
                    // 6.
                    DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == 1 || i.tstatus == 2 || i.tstatus == 3
                    || i.tstatus == 6 || i.tstatus == 5).ToObservableCollection();
                }
                else
                {
                    // The remaining non-轮钟 ways keep tstatus 0 and 4, and add 5 and 6 only when
                    // CommBusiness.dclockservicetid is 1.
                    if (CommBusiness.dclockservicetid == 1)
                    {
                        DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == 0
                        || i.tstatus == 4 || i.tstatus == 5
                        || i.tstatus == 6).ToObservableCollection();
                    }
                    else
                    {
                        DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == 0
                        || i.tstatus == 4).ToObservableCollection();
                    }
                }
            }
        }
    }
}
