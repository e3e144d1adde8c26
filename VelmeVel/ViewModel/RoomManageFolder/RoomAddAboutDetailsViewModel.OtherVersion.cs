/*
 * Backs a dialog that edits one booking detail by choosing a room, a project and, for projects
 * that use technicians, a clock way, sex, level and technician. The constructor loads the lookup
 * lists, then sets SelectTabIndex, which runs ActionSearchQueryCommand for the active tab: 0 lists
 * rooms, 1 lists projects, and any other value rebuilds the technician options for the detail's
 * project. Choices are written into both AboutMaster and SelectDetail as they are made, so those
 * two objects hold the dialog's result. GetTechnician builds the single
 * ProjectRelatedTechnicianDto that ActionClockWayCommand and the name-search commands read.
 * Several setters start a search as a side effect, so the order in which properties are assigned
 * matters.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.UserInfoBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using log4net;
using Models.BusunessObject;
using Models.ClientModels;
using Models.DtoModels;
using Models.ServerModels;
using Newtonsoft.Json;
using SeviceLayer;
using StyleCommon.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomAddAboutDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts at "0", which matches the id of no room type in particular; the search passes it
        /// straight to GetRoomList.
        /// </summary>
        private string m_RoomTypeId = "0";
        /// <summary>
        /// "0" matches the id of the first entry the constructor inserts into ProjectTypeList, so
        /// that entry is the starting project-type filter.
        /// </summary>
        private string m_SelectProjectTypeId = "0";
        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();
        /// <summary>
        /// The booking detail being edited. The search and GetTechnician read its roomid,
        /// projectid, tid, ctype, sex and tlid to preselect items, and the select commands write
        /// back into it.
        /// </summary>
        private t_about_detailDto m_SelectDetail;
        /// <summary>
        /// Gets the same room, project and technician ids and names as SelectDetail whenever a
        /// selection is made.
        /// </summary>
        private t_about_masterDto m_AboutMaster;
        private string m_RoomName;
        private string m_ProjectName;
        private int m_SelectTabIndex;
        private ObservableCollection<t_room_infoDto> m_RoomList;
        private t_room_infoDto m_SelectRoom;
        private t_project_infoDto m_SelectProject;
        private ObservableCollection<object> m_ProjectTypeList;
        private ObservableCollection<t_project_infoDto> m_ProjectList;
        private ObservableCollection<ProjectRelatedTechnicianDto> m_ProjectRelatedTechnicianList;
        private ObservableCollection<t_technician_levelDto> m_TechnicianLeveList;
        private ProjectRelatedTechnicianDto m_SelectProjectRelatedTechnician;
        private ObservableCollection<t_technician_infoDto> m_DisPlayTechnicianList;

        /// <summary>
        /// The full technician list from the last successful GetTechnician call.
        /// DisPlayTechnicianList is the filtered view of it that the user sees.
        /// </summary>
        private List<t_technician_infoDto> m_TechnicianList;
        private string m_SelectTid;
        /// <summary>
        /// Opens the technician suggestion list; the text commands set it from how many technicians
        /// match NewUserName.
        /// </summary>
        private bool m_UserIsOpen;
        private string m_NewUserName = "";
        private t_technician_infoDto m_SelectTechnician;
        /// <summary>
        /// Holds the clock way mapped from SelectDetail.ctype or picked in ActionClockWayCommand.
        /// </summary>
        public ClockWayEnum m_SelectClockWay = ClockWayEnum.Clock;

        private Visibility m_UserVisibility;

        public t_about_detailDto SelectDetail
        {
            get { return m_SelectDetail; }
            set { m_SelectDetail = value;
                RaisePropertyChanged(() => SelectDetail);
            }
        }

        public t_about_masterDto AboutMaster
        {
            get { return m_AboutMaster; }
            set { m_AboutMaster = value;
                RaisePropertyChanged(() => AboutMaster);
            }
        }

        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }

        public string ProjectName
        {
            get { return m_ProjectName; }
            set
            {
                m_ProjectName = value;
                RaisePropertyChanged(() => ProjectName);
            }
        }

        /// <summary>
        /// Changing the room type filter reruns the search at once, after the change notification.
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                RaisePropertyChanged(() => RoomTypeId);
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// The search runs before the change notification, so it already sees the new filter value.
        /// </summary>
        public string SelectProjectTypeId
        {
            get { return m_SelectProjectTypeId; }
            set
            {
                m_SelectProjectTypeId = value;
                ActionSearchQueryCommand();
                RaisePropertyChanged(() => SelectProjectTypeId);
            }
        }

        /// <summary>
        /// Assigning this property both switches tabs and runs the search for the new tab. The
        /// constructor relies on this to do its first load.
        /// </summary>
        public int SelectTabIndex
        {
            get { return m_SelectTabIndex; }
            set
            {
                m_SelectTabIndex = value;
                ActionSearchQueryCommand();
                RaisePropertyChanged(() => SelectTabIndex);
            }
        }

        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set { m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }

        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set { m_SelectRoom = value;
                RaisePropertyChanged(() => SelectRoom);
            }
        }
        public t_project_infoDto SelectProject
        {
            get { return m_SelectProject; }
            set { m_SelectProject = value;
                RaisePropertyChanged(() => SelectProject);
            }
        }

        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set
            {
                m_RoomTypeList = value;
                RaisePropertyChanged(() => RoomTypeList);
            }
        }

        public ObservableCollection<object> ProjectTypeList
        {
            get { return m_ProjectTypeList; }
            set { m_ProjectTypeList = value;
                RaisePropertyChanged(() => ProjectTypeList);
            }
        }

        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value;
                RaisePropertyChanged(() => ProjectList);
            }
        }

        public ObservableCollection<ProjectRelatedTechnicianDto> ProjectRelatedTechnicianList
        {
            get { return m_ProjectRelatedTechnicianList; }
            set { m_ProjectRelatedTechnicianList = value;
                RaisePropertyChanged(() => ProjectRelatedTechnicianList); }
        }

        public ObservableCollection<t_technician_levelDto> TechnicianLeveList {
            get { return m_TechnicianLeveList; }
            set { m_TechnicianLeveList = value;
                RaisePropertyChanged(() => TechnicianLeveList);
            }
        }

        public ProjectRelatedTechnicianDto SelectProjectRelatedTechnician
        {
            get { return m_SelectProjectRelatedTechnician; }
            set
            {
                m_SelectProjectRelatedTechnician = value;
                RaisePropertyChanged(() => SelectProjectRelatedTechnician);
            }
        }

        public ObservableCollection<t_technician_infoDto> DisPlayTechnicianList
        {
            get { return m_DisPlayTechnicianList; }
            set
            {
                m_DisPlayTechnicianList = value;
                RaisePropertyChanged(() => DisPlayTechnicianList);
            }
        }


        public List<t_technician_infoDto> TechnicianList
        {
            get { return m_TechnicianList; }
            set
            {
                m_TechnicianList = value;
                RaisePropertyChanged(() => TechnicianList);
            }
        }

        public string SelectTid
        {
            get { return m_SelectTid; }
            set { m_SelectTid = value;
                RaisePropertyChanged(() => SelectTid);
            }
        }

        public bool UserIsOpen
        {
            get { return m_UserIsOpen; }
            set
            {
                m_UserIsOpen = value;
                RaisePropertyChanged(() => UserIsOpen);
            }
        }

        public string NewUserName
        {
            get { return m_NewUserName; }
            set
            {
                m_NewUserName = value;
                RaisePropertyChanged(() => NewUserName);
            }
        }

        /// <summary>
        /// Setting a technician copies its userid and name into AboutMaster and SelectDetail
        /// through ActionSelectTechnicianCommand. For a non-null value it also puts the display
        /// name in the search box and closes the suggestion list. Setting null leaves the copied
        /// ids unchanged.
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                ActionSelectTechnicianCommand(value);
                if (value != null)
                {
                    NewUserName = value.displayname;
                    UserIsOpen = false;
                }
                RaisePropertyChanged(() => SelectTechnician);
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public ClockWayEnum SelectClock
        {
            get { return m_SelectClockWay; }
            set { m_SelectClockWay = value; }
        }

        public Visibility UserVisibility
        {
            get { return m_UserVisibility; }
            set
            {
                m_UserVisibility = value;
                RaisePropertyChanged(()=>UserVisibility);
            }
        }

        /// <summary>
        /// These business objects are created once per view model and serve every search and
        /// technician load.
        /// </summary>
        RoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        RoomBusines roomBusines = new RoomBusines();
        ProjectBusiness projectBusiness = new ProjectBusiness();
        private TechnicianBusiness technicianBusiness = new TechnicianBusiness();
        ApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        /// <summary>
        /// Set once in the constructor. It picks the second argument of GetUserList and turns on
        /// the technician status filtering in ActionClockWayCommand.
        /// </summary>
        private bool _isguest;
        /// <summary>
        /// Each getter returns a new RelayCommand that wraps the matching Action method.
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }
        public ICommand SelectRoomCommand
        {
            get
            {
                return new RelayCommand<t_room_infoDto>(ActionSelectRoomCommand);
            }
        }
        public ICommand SelectProjectCommand
        {
            get
            {
                return new RelayCommand<t_project_infoDto>(ActionSelectProjectCommand);
            }
        }
        public ICommand ClockWayCommand
        {
            get
            {
                return new RelayCommand(ActionClockWayCommand);
            }
        }
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        public ICommand UserTextEnterCommand {
            get {
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextEnterCommand);
            }
        }

        public ICommand UserTextChangedCommand {
            get {
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextChangedCommand);
            }
        }

        /// <summary>
        /// The order matters here. AboutMaster and SelectDetail must be set before SelectTabIndex,
        /// because the search it triggers reads SelectDetail. TechnicianLeveList must also be
        /// filled first, because GetTechnician clones it.
        /// </summary>
        public RoomAddAboutDetailsViewModel(int selectIndex,t_about_masterDto aboutMaster, t_about_detailDto detailDto, bool isguest)
        {
            AboutMaster = aboutMaster.DeepClone();
            SelectDetail = detailDto.DeepClone();
            _isguest = isguest;
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();

            ProjectTypeList = projectBusiness.GetProjectTypeList()?.ToObservableCollection<object>();
            // The inserted "0" entry matches the initial m_SelectProjectTypeId, so it is the
            // default filter choice.
            ProjectTypeList.Insert(0, new t_bi_project_typeDto
            {
                name = "不限",
                projecttypeid = "0"
            });

            TechnicianLeveList = technicianBusiness.GetTechnicianLevelList()?.ToObservableCollection();
            // The inserted entry has tlid "-1" and sits at index 0. GetTechnician checks it when
            // SelectDetail.tlid matches no level.
            TechnicianLeveList.Insert(0, new t_technician_levelDto
            {
                name = "不限",
                IsChecked = false,
                tlid = "-1"
            });

            // This triggers the first search.
            SelectTabIndex = selectIndex;

            // This runs after the search and maps ctype 1 to 5 onto a clock way. For any other
            // value it keeps whatever the search or the field initializer left.
            if(SelectDetail != null)
            {
                switch (SelectDetail.ctype)
                {
                    case 1:
                        SelectClock = ClockWayEnum.Clock;
                        break;
                    case 2:
                        SelectClock = ClockWayEnum.OptionalClock;
                        break;
                    case 3:
                        SelectClock = ClockWayEnum.PointClock;
                        break;
                    case 4:
                        SelectClock = ClockWayEnum.CallClock;
                        break;
                    case 5:
                        SelectClock = ClockWayEnum.OtherClock;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// If any technician entry still has the Clock way, SelectTechnician is cleared before
        /// closing. The setter ignores null, so the ids already written to AboutMaster and
        /// SelectDetail stay. The close delegate is not declared in this class.
        /// </summary>
        private void ActionOkCommand()
        {
            try
            {
                if (ProjectRelatedTechnicianList != null)
                {
                    foreach (ProjectRelatedTechnicianDto projectRelatedTechnicianDto in ProjectRelatedTechnicianList)
                    {
                        if (projectRelatedTechnicianDto.SelectClockWay == ClockWayEnum.Clock)
                        {
                            SelectTechnician = null;
                        }
                    }
                }
                _OkcloseAction();
            }
            catch(Exception ex)
            {
                Log4NetService.NotesToFile("获取技师失败"+ ex.Message);
                
            }
           
        }


        /// <summary>
        /// Picks what to load from SelectTabIndex: rooms for 0, projects for 1, and for any other
        /// value the project plus its technician options, restored from SelectDetail.
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            if (SelectTabIndex == 0)
            {
                RoomList = roomBusines.GetRoomList(RoomName, RoomTypeId, "", "").ToObservableCollection();

                // Reselects the detail's current room in the freshly loaded list. The result is
                // null if the room is filtered out.
                SelectRoom = RoomList?.FirstOrDefault(i => i.roomid == SelectDetail.roomid);

            }
            else if (SelectTabIndex == 1)
            {
                ProjectList = projectBusiness.GetProjectList(SelectProjectTypeId, ProjectName)?.ToObservableCollection();
                SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == SelectDetail.projectid);

                // The technician area is shown only when the selected project's tsflag is nonzero.
                // With no selected project, UserVisibility keeps its previous value.
                if (SelectProject != null)
                {
                    if(SelectProject.tsflag==0)
                    {
                        UserVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        UserVisibility = Visibility.Visible;
                    }
                }
                

            }
            else
            {
                // A detail that already names a technician gets its clock way and technician
                // restored. Without one, the technician options are built with their defaults.
                if(SelectDetail.tid!=null)
                {
                    ProjectList = projectBusiness.GetProjectList(SelectProjectTypeId, ProjectName)?.ToObservableCollection();
                    SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == SelectDetail.projectid);

                    if(SelectProject == null)
                    {
                        return;
                    }
                    // After this call ProjectRelatedTechnicianList holds the one entry that is
                    // read next. If the user list fails to load, the call returns early and the
                    // previous list stays.
                    GetTechnician(SelectProject);
                    var item = ProjectRelatedTechnicianList?.FirstOrDefault();
                    if (item == null)
                    {
                        return;
                    }
                    // All options are cleared first, so at most the ones matching ctype end up
                    // checked. GetTechnician pre-checks the Clock option.
                    foreach (var clockWay in item.ClockWays)
                    {
                        clockWay.IsChecked = false;
                    }

                    foreach (var clockWay in item.ClockWays)
                    {
                        // The enum's numeric value is compared with ctype directly. A match also
                        // decides which panel is visible: level and sex for Clock, technician for
                        // the others.
                        var index = (int)clockWay.ClockWayEnum;
                        if (SelectDetail.ctype== index)
                        {
                            clockWay.IsChecked = true;
                            if (clockWay.ClockWayEnum != ClockWayEnum.Clock)
                            {
                                item.LevelAnSexVisibility = Visibility.Collapsed;
                                item.TechnicianVisibility = Visibility.Visible;
                            }
                            else
                            {
                                item.LevelAnSexVisibility = Visibility.Visible;
                                item.TechnicianVisibility = Visibility.Collapsed;
                            }
                            SelectClock = clockWay.ClockWayEnum;
                        }
                    }

                    // Assigning through the property copies this technician back into AboutMaster
                    // and SelectDetail and fills the search box with the name.
                    SelectTechnician = TechnicianList.FirstOrDefault(i => i.userid == SelectDetail.tid);
                }
                else
                {

                    ProjectList = projectBusiness.GetProjectList(SelectProjectTypeId, ProjectName)?.ToObservableCollection();
                    SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == SelectDetail.projectid);

                    if (SelectProject == null)
                    {
                        return;
                    }
                    GetTechnician(SelectProject);
                }
            }
        }
       
        /// <summary>
        /// Accepts object and casts it. A null argument, such as when the SelectTechnician setter
        /// gets null, leaves AboutMaster and SelectDetail unchanged.
        /// </summary>
        private void ActionSelectTechnicianCommand(object selectTechnician)
        {
            t_technician_infoDto technician = selectTechnician as t_technician_infoDto;
            if (selectTechnician != null)
            {
                AboutMaster.tid = technician.userid;
                AboutMaster.tname = technician.name;

                SelectDetail.tid = technician.userid;
                SelectDetail.tname = technician.name;
            }
        }
        /// <summary>
        /// 选择房间
        /// </summary>
        /// <param name="selectroom"></param>
        private void ActionSelectRoomCommand(t_room_infoDto selectroom)
        {
            // The room id and name go into both AboutMaster and SelectDetail so the two stay in
            // step.
            SelectRoom = selectroom;
            AboutMaster.roomid = selectroom.roomid;
            AboutMaster.roomname = selectroom.name;

            SelectDetail.roomid = selectroom.roomid;
            SelectDetail.roomname = selectroom.name;

        }

        /// <summary>
        /// Writes the project into both AboutMaster and SelectDetail. For a project with a nonzero
        /// tsflag it shows the technician area and loads its technicians. For tsflag 0 it only
        /// hides that area and leaves the old technician data in place.
        /// </summary>
        private void ActionSelectProjectCommand(t_project_infoDto selectItem)
        {
            SelectProject = selectItem;

            AboutMaster.projectid = selectItem.projectid;
            AboutMaster.projectname = selectItem.name;

            SelectDetail.projectid = selectItem.projectid;
            SelectDetail.projectname = selectItem.name;


            if (selectItem.tsflag == 0)
            {
                UserVisibility = Visibility.Collapsed;
            }
            else
            {
                UserVisibility = Visibility.Visible;
                GetTechnician(selectItem);
            }



        }

        /// <summary>
        /// Loads the project's technicians and rebuilds ProjectRelatedTechnicianList as a new
        /// collection with one entry, preset from SelectDetail. If the request fails, it shows the
        /// message and returns before anything else is replaced.
        /// </summary>
        private void GetTechnician(t_project_infoDto selectItem)
        {
            if (_isguest)
            {
                // Guests pass 1 as the second argument and other users pass 0. The `as` cast
                // leaves TechnicianList null if Data holds a different type.
                var result = apiUserBusiness.GetUserList(selectItem.projectid, 1);
                if (result.Success)
                {
                    TechnicianList = result.Data as List<t_technician_infoDto>;

                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            else
            {
                var result = apiUserBusiness.GetUserList(selectItem.projectid, 0);
                if (result.Success)
                {
                    TechnicianList = result.Data as List<t_technician_infoDto>;

                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }

            // The referee list gets an extra empty item at its end, after the entries from
            // GetTJList.
            ObservableCollection<object> tjUserList =technicianBusiness.GetTJList().ToObservableCollection<object>();
            tjUserList.Add(new { userid = "", name = "" });
            // The displayed list starts as every loaded technician. ActionClockWayCommand and the
            // text commands narrow it later.
            DisPlayTechnicianList = TechnicianList.ToObservableCollection();
            // Because the collection is new, ProjectRelatedTechnicianList.Count() below is 0.
            ProjectRelatedTechnicianList = new ObservableCollection<ProjectRelatedTechnicianDto>();

            // Clock stays the default when ctype is not 1 to 5. This sets only SelectClockWay; the
            // Clock radio option below is still the one pre-checked.
            ClockWayEnum selectClockWay = ClockWayEnum.Clock;
            var number = SelectDetail.ctype;
            switch (number)
            {
                case 1:
                    selectClockWay = ClockWayEnum.Clock;
                    break;
                case 2:
                    selectClockWay = ClockWayEnum.OptionalClock;
                    break;
                case 3:
                    selectClockWay = ClockWayEnum.PointClock;
                    break;
                case 4:
                    selectClockWay = ClockWayEnum.CallClock;
                    break;
                case 5:
                    selectClockWay = ClockWayEnum.OtherClock;
                    break;
            }

            var projectRelatedTechnician = new ProjectRelatedTechnicianDto
            {
                ProjectId = selectItem.projectid,
                ProjectName = selectItem.name,
                ClockWays = new ObservableCollection<ClockWay>()
                {
                    new ClockWay()
                    {
                        // Every option in a set shares one groupName, built as projectid + "Clock"
                        // + name + count. For projectid "P1" and name "Foot" that gives
                        // "P1ClockFoot0". The sex options follow the same pattern with "Sex".
                        groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        ProjectId = selectItem.projectid,
                        ClockName = "轮钟",
                        ClockWayEnum = ClockWayEnum.Clock,
                        IsChecked = true

                    }
                    ,  new ClockWay()
                    {
                        groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        ProjectId = selectItem.projectid,
                        ClockName = "点钟",
                        ClockWayEnum = ClockWayEnum.PointClock,
                        IsChecked = false

                    },
                    new ClockWay()
                    {
                        groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        ProjectId = selectItem.projectid,
                        ClockName = "Call钟",
                        ClockWayEnum = ClockWayEnum.CallClock,
                        IsChecked = false

                    },
                              new ClockWay()
                    {
                        groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        ProjectId = selectItem.projectid,
                        ClockName = "选钟",
                        ClockWayEnum = ClockWayEnum.OptionalClock,
                        IsChecked = false

                    }
                    
                },
                TechnicianSexList = new ObservableCollection<TechnicianSex>()
                {
                    new TechnicianSex()
                    {
                        // The sex options use SextValue -1, 1 and 0. The -1 option comes first and
                        // is the fallback when SelectDetail.sex matches none.
                        groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        IsChecked=false,
                        ProjectId = selectItem.projectid,
                        SexName = "不限",
                        SextValue = -1
                    },new TechnicianSex()
                    {
                        groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        IsChecked=false,
                        ProjectId = selectItem.projectid,
                        SexName = "男",
                        SextValue = 1
                    },new TechnicianSex()
                    {
                        groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),
                        IsChecked=false,
                        ProjectId = selectItem.projectid,
                        SexName = "女",
                        SextValue = 0
                    }

                },
                TechnicianlevelList= (ObservableCollection<t_technician_levelDto>)TechnicianLeveList.DeepClone(),
                SelectProject=selectItem,
                RefereesList=tjUserList,
                SelectClockWay= selectClockWay
            };

            // 默认选中性别、级别
            var selectTechnicianSex = projectRelatedTechnician.TechnicianSexList.FirstOrDefault(i => i.SextValue == SelectDetail.sex);
            // Exactly one sex option ends up checked: the match for SelectDetail.sex, or else the
            // first one.
            if (selectTechnicianSex != null)
            {
                selectTechnicianSex.IsChecked = true;
            }
            else
            {
                projectRelatedTechnician.TechnicianSexList.FirstOrDefault().IsChecked = true;
            }

            // The level list is a DeepClone of TechnicianLeveList, so IsChecked is set on the
            // clone's items. When nothing matches, the first item, the inserted tlid "-1" entry,
            // is checked.
            var selectTechnicianLevel = projectRelatedTechnician.TechnicianlevelList.FirstOrDefault(i => i.tlid == SelectDetail.tlid);
            if (selectTechnicianLevel != null)
            {
                selectTechnicianLevel.IsChecked = true;
            }
            else
            {
                projectRelatedTechnician.TechnicianlevelList.FirstOrDefault().IsChecked = true;
            }

            

            // The entry is added only after its sex and level defaults are set.
            ProjectRelatedTechnicianList.Add(projectRelatedTechnician);
        }


        /// <summary>
        /// Runs after the user picks a clock way. It reads the checked option of the first
        /// technician entry and switches between the level and sex panel and the technician panel.
        /// For guests it refilters the technicians, then updates the project's price and minutes.
        /// It returns early if there is no entry or no checked option.
        /// </summary>
        private void ActionClockWayCommand()
        {
            SelectProjectRelatedTechnician = ProjectRelatedTechnicianList?.FirstOrDefault();
            if (SelectProjectRelatedTechnician == null)
            {
                return;
            }
            ClockWay selectClockWay = SelectProjectRelatedTechnician?.ClockWays?.FirstOrDefault(i => i.IsChecked == true);
            if (selectClockWay == null)
            {
                return;
            }
            if (selectClockWay.ClockWayEnum == ClockWayEnum.Clock)
            {
                SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Visible;
                SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Collapsed;
                SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Visible;

            }

            // Only guests are filtered. CallClock keeps tstatus 5 or 6, and every other way keeps
            // tstatus 0 or 4. Non-guests keep the current DisPlayTechnicianList.
            if (selectClockWay.ClockWayEnum == ClockWayEnum.CallClock && _isguest)
            {
                IEnumerable<t_technician_infoDto> temp = TechnicianList?.Where(i => i.tstatus == 6 || i.tstatus == 5);
                DisPlayTechnicianList = temp?.ToObservableCollection();
            }
            else
            if (_isguest)
            {
                IEnumerable<t_technician_infoDto> temp = TechnicianList?.Where(i => i.tstatus == 0 || i.tstatus == 4);
                DisPlayTechnicianList = temp?.ToObservableCollection();
            }


            SelectProjectRelatedTechnician.SelectClockWay = selectClockWay.ClockWayEnum;

            // Finds the project row in ProjectList with the selected project's id, so the price
            // change shows on that row.
            var item = ProjectList.FirstOrDefault(i => i.projectid == SelectProject.projectid);

            switch (selectClockWay.ClockWayEnum)
            {

                // Min always comes from smin. Price comes from lprice for Clock, dprice for
                // PointClock, cprice for CallClock and xprice for OptionalClock. Any other way
                // leaves both unchanged.
                case ClockWayEnum.Clock:
                    item.Min = item.smin;
                    item.Price = item.lprice;
                    break;
                case ClockWayEnum.PointClock:
                    item.Min = item.smin;
                    item.Price = item.dprice;
                    break;
                case ClockWayEnum.CallClock:
                    item.Min = item.smin;
                    item.Price = item.cprice;
                    break;
                case ClockWayEnum.OptionalClock:
                    item.Min = item.smin;
                    item.Price = item.xprice;
                    break;
                default:
                    break;
            }

            // Copies the minutes onto the technician entry after the switch has set them on the
            // project row.
            SelectProjectRelatedTechnician.Min = item.Min;

            SelectClock = selectClockWay.ClockWayEnum;
        }

        /// <summary>
        /// Runs when the user confirms typed text. Empty or whitespace text closes the suggestions
        /// and clears SelectTechnician. Otherwise the list is refiltered, and the suggestions open
        /// only when more than one technician matches.
        /// </summary>
        private void ActionUserTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            if (string.IsNullOrWhiteSpace(NewUserName))
            {
                UserIsOpen = false;
                SelectTechnician = null;

                return;
            }
            // A null display list means GetTechnician has not built one yet, so the method stops
            // there.
            if (DisPlayTechnicianList == null)
            {
                return;
            }
            // Searches the full TechnicianList, not the displayed list, by a case-insensitive
            // substring of name or code, shortest name first. For example, "li" matches both "Li"
            // and "Lina", and "Li" comes first.
            var temp = TechnicianList?.Where(i => i.name.ToLower().Contains(NewUserName.ToLower()) || i.code.ToLower().Contains(NewUserName.ToLower()))?.OrderBy(i => i.name.Length);

            DisPlayTechnicianList = temp?.ToObservableCollection();

            // With zero or one match the suggestions close, but DisPlayTechnicianList still takes
            // the filtered result, even an empty one.
            if (DisPlayTechnicianList != null && DisPlayTechnicianList.Any() && DisPlayTechnicianList.Count() > 1)
            {
                UserIsOpen = true;
                return;
            }
            UserIsOpen = false;
        }

        /// <summary>
        /// Uses the same filter as ActionUserTextEnterCommand but opens the suggestions on any
        /// match. With no match it closes them and keeps the previous DisPlayTechnicianList rather
        /// than showing an empty list.
        /// </summary>
        private void ActionUserTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            if (DisPlayTechnicianList == null)
            {
                return;
            }
            // NewUserName is lowercased for each technician. The text is not trimmed, so a
            // trailing space changes the match.
            var temp = TechnicianList?.Where(i => i.name.ToLower().Contains(NewUserName.ToLower()) || i.code.ToLower().Contains(NewUserName.ToLower()))?.OrderBy(i => i.name.Length);
            var disPlayTechnicianList = temp?.ToObservableCollection();
            if (disPlayTechnicianList != null && disPlayTechnicianList.Any())
            {
                DisPlayTechnicianList = disPlayTechnicianList;
                UserIsOpen = true;
                return;
            }

            UserIsOpen = false;
        }

    }



}
