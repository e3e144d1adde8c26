/*
 * Backs a dialog for editing one appointment detail: choosing a room, a project, and the
 * technician and clock way for that project. The constructor deep-clones the master and detail it
 * is given and loads the room types, project types and technician levels. It then sets
 * SelectTabIndex, whose setter runs ActionSearchQueryCommand to load the current tab's list and
 * reselect the detail's saved room, project or technician. Choosing a room, project or technician
 * writes its id and name into both AboutMaster and SelectDetail. GetTechnician fetches the
 * project's technicians and builds one ProjectRelatedTechnicianDto whose clock-way, sex and level
 * choices are preselected from SelectDetail. When the store's chescardflag is 1, UserVisibility is
 * kept Collapsed and GetTechnician hides the clock-way and level/sex choices.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 包厢客服新建视图模型
    /// </summary>
    public class RoomAddAboutDetailsViewModel : BaseViewModel
    {
        #region Model数据

        /// <summary>
        /// 选中的预约详情
        /// </summary>
        private t_about_detailDto m_SelectDetail;
        /// <summary>
        /// 选中的预约详情
        /// </summary>
        public t_about_detailDto SelectDetail
        {
            get { return m_SelectDetail; }
            set { m_SelectDetail = value; RaisePropertyChanged(() => SelectDetail); }
        }

        /// <summary>
        /// 预约详情
        /// </summary>
        private t_about_masterDto m_AboutMaster;
        /// <summary>
        /// 预约详情
        /// </summary>
        public t_about_masterDto AboutMaster
        {
            get { return m_AboutMaster; }
            set { m_AboutMaster = value; RaisePropertyChanged(() => AboutMaster); }
        }

        /// <summary>
        /// 选中的包厢名
        /// </summary>
        private string m_RoomName;
        /// <summary>
        /// 选中的包厢名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set { m_RoomName = value; RaisePropertyChanged(() => RoomName); }
        }

        /// <summary>
        /// 选中的项目名
        /// </summary>
        private string m_ProjectName;
        /// <summary>
        /// 选中的项目名
        /// </summary>
        public string ProjectName
        {
            get { return m_ProjectName; }
            set { m_ProjectName = value; RaisePropertyChanged(() => ProjectName); }
        }

        /// <summary>
        /// 包厢类型编号
        /// </summary>
        private string m_RoomTypeId = "0";
        /// <summary>
        /// 包厢类型编号
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                // The value is stored and announced before the search runs, so bindings already
                // see the new room type. The search follows whichever tab is current, so on tab 1
                // or 2 this reloads projects rather than rooms.
                m_RoomTypeId = value;
                RaisePropertyChanged(() => RoomTypeId);
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 项目类型编号
        /// </summary>
        private string m_SelectProjectTypeId = "0";
        /// <summary>
        /// 项目类型编号
        /// </summary>
        public string SelectProjectTypeId
        {
            get { return m_SelectProjectTypeId; }
            set
            {
                // Unlike RoomTypeId, the search runs here before the change notification. The
                // default "0" matches the "不限" entry that the constructor inserts at the head of
                // ProjectTypeList.
                m_SelectProjectTypeId = value;
                ActionSearchQueryCommand();
                RaisePropertyChanged(() => SelectProjectTypeId);
            }
        }

        /// <summary>
        /// 选中的页签索引
        /// </summary>
        private int m_SelectTabIndex;
        /// <summary>
        /// 选中的页签索引
        /// </summary>
        public int SelectTabIndex
        {
            get { return m_SelectTabIndex; }
            set
            {
                // A tab change reloads only that tab's data: 0 loads rooms, 1 loads projects, and
                // any other value loads projects plus technicians. The constructor sets this after
                // its list loads, and that triggers the first search.
                m_SelectTabIndex = value;
                ActionSearchQueryCommand();
                RaisePropertyChanged(() => SelectTabIndex);
            }
        }

        /// <summary>
        /// 包厢列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList;
        /// <summary>
        /// 包厢列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set { m_RoomList = value; RaisePropertyChanged(() => RoomList); }
        }

        /// <summary>
        /// 选中的包厢
        /// </summary>
        private t_room_infoDto m_SelectRoom;
        /// <summary>
        /// 选中的选中的包厢
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set { m_SelectRoom = value; RaisePropertyChanged(() => SelectRoom); }
        }

        /// <summary>
        /// 选中的项目
        /// </summary>
        private t_project_infoDto m_SelectProject;
        /// <summary>
        /// 选中的项目
        /// </summary>
        public t_project_infoDto SelectProject
        {
            get { return m_SelectProject; }
            set { m_SelectProject = value; RaisePropertyChanged(() => SelectProject); }
        }

        /// <summary>
        /// 功能类型列表
        /// </summary>
        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 功能类型列表
        /// </summary>
        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set { m_RoomTypeList = value; RaisePropertyChanged(() => RoomTypeList); }
        }

        /// <summary>
        /// 项目类型列表
        /// </summary>
        private ObservableCollection<object> m_ProjectTypeList;
        /// <summary>
        /// 项目类型列表
        /// </summary>
        public ObservableCollection<object> ProjectTypeList
        {
            get { return m_ProjectTypeList; }
            set { m_ProjectTypeList = value; RaisePropertyChanged(() => ProjectTypeList); }
        }

        /// <summary>
        /// 项目列表
        /// </summary>
        private ObservableCollection<t_project_infoDto> m_ProjectList;
        /// <summary>
        /// 项目列表
        /// </summary>
        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value; RaisePropertyChanged(() => ProjectList); }
        }

        /// <summary>
        /// 项目关联的技师集合
        /// </summary>
        private ObservableCollection<ProjectRelatedTechnicianDto> m_ProjectRelatedTechnicianList;
        /// <summary>
        /// 项目关联的技师集合
        /// </summary>
        public ObservableCollection<ProjectRelatedTechnicianDto> ProjectRelatedTechnicianList
        {
            get { return m_ProjectRelatedTechnicianList; }
            set { m_ProjectRelatedTechnicianList = value; RaisePropertyChanged(() => ProjectRelatedTechnicianList); }
        }
        /// <summary>
        /// 技师等级列表
        /// </summary>
        private ObservableCollection<t_technician_levelDto> m_TechnicianLeveList;
        /// <summary>
        /// 技师等级列表
        /// </summary>
        public ObservableCollection<t_technician_levelDto> TechnicianLeveList
        {
            get { return m_TechnicianLeveList; }
            set { m_TechnicianLeveList = value; RaisePropertyChanged(() => TechnicianLeveList); }
        }

        /// <summary>
        /// 钟的方式
        /// </summary>
        public ClockWayEnum m_SelectClockWay = ClockWayEnum.轮钟;

        /// <summary>
        /// 选中的项目关联的技师
        /// </summary>
        private ProjectRelatedTechnicianDto m_SelectProjectRelatedTechnician;
        /// <summary>
        /// 选中的项目关联的技师
        /// </summary>
        public ProjectRelatedTechnicianDto SelectProjectRelatedTechnician
        {
            get { return m_SelectProjectRelatedTechnician; }
            set { m_SelectProjectRelatedTechnician = value; RaisePropertyChanged(() => SelectProjectRelatedTechnician); }
        }

        /// <summary>
        /// 显示技师
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_DisPlayTechnicianList;
        /// <summary>
        /// 显示技师
        /// </summary>
        public ObservableCollection<t_technician_infoDto> DisPlayTechnicianList
        {
            get { return m_DisPlayTechnicianList; }
            set { m_DisPlayTechnicianList = value; RaisePropertyChanged(() => DisPlayTechnicianList); }
        }

        /// <summary>
        /// 技师列表
        /// </summary>
        private List<t_technician_infoDto> m_TechnicianList;
        /// <summary>
        /// 技师列表
        /// </summary>
        public List<t_technician_infoDto> TechnicianList
        {
            get { return m_TechnicianList; }
            set
            {
                m_TechnicianList = value;
                RaisePropertyChanged(() => TechnicianList);
            }
        }

        /// <summary>
        /// 技师钟数
        /// </summary>
        private string m_SelectTid;
        /// <summary>
        /// 技师钟数
        /// </summary>
        public string SelectTid
        {
            get { return m_SelectTid; }
            set { m_SelectTid = value; RaisePropertyChanged(() => SelectTid); }
        }

        /// <summary>
        /// 技师下拉框是否开启
        /// </summary>
        private bool m_UserIsOpen;
        /// <summary>
        /// 技师下拉框是否开启
        /// </summary>
        public bool UserIsOpen
        {
            get { return m_UserIsOpen; }
            set { m_UserIsOpen = value; RaisePropertyChanged(() => UserIsOpen); }
        }

        /// <summary>
        /// 技师编号或者助记码
        /// </summary>
        private string m_NewUserName = "";
        /// <summary>
        /// 技师编号或者助记码
        /// </summary>
        public string NewUserName
        {
            get { return m_NewUserName; }
            set { m_NewUserName = value; RaisePropertyChanged(() => NewUserName); }
        }

        /// <summary>
        /// 选中的项目关联的技师
        /// </summary>
        private t_technician_infoDto m_SelectTechnician;
        /// <summary>
        /// 选中的项目关联的技师
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                // ActionSelectTechnicianCommand runs before the notifications and copies the
                // technician's userid and name into AboutMaster and SelectDetail. With null it
                // changes neither.
                m_SelectTechnician = value;
                ActionSelectTechnicianCommand(value);
                if (value != null)
                {
                    // Puts the chosen technician's display name into the search text box and
                    // closes the dropdown. A null leaves both the text and the dropdown state as
                    // they are.
                    NewUserName = value.displayname;
                    UserIsOpen = false;
                }
                RaisePropertyChanged(() => SelectTechnician);
            }
        }

        /// <summary>
        /// 选中的钟
        /// </summary>
        public ClockWayEnum SelectClock
        {
            // Backed by the public field m_SelectClockWay, which defaults to 轮钟. The setter raises
            // no change notification, so bound controls are not told when the constructor or
            // ActionClockWayCommand changes it.
            get { return m_SelectClockWay; }
            set { m_SelectClockWay = value; }
        }

        /// <summary>
        /// 技师配置是否显示
        /// </summary>
        private Visibility m_UserVisibility;
        /// <summary>
        /// 技师配置是否显示
        /// </summary>
        public Visibility UserVisibility
        {
            get
            {
                return m_UserVisibility;
            }
            set
            {
                // When chescardflag is 1, any requested value is replaced by Collapsed, so the
                // technician section cannot be shown. Otherwise the value is stored as given.
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
                {
                    m_UserVisibility = Visibility.Collapsed;
                }
                else
                {
                    m_UserVisibility = value;
                }
                RaisePropertyChanged(() => UserVisibility);
            }
        }

        #endregion Model数据

        #region 业务逻辑
        /// <summary>
        /// 包厢是否显示
        /// </summary>
        private Visibility m_RoomVisibility;
        public Visibility RoomVisibility
        {
            get
            {
                return m_RoomVisibility;
            }
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged(() => RoomVisibility);
            }
        }
        /// <summary>
        /// 包厢类型业务逻辑接口
        /// </summary>
        IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        /// <summary>
        /// 包厢业务逻辑接口
        /// </summary>
        IRoomBusines roomBusines = new RoomBusines();
        /// <summary>
        /// 项目业务逻辑接口
        /// </summary>
        IProjectBusiness projectBusiness = new ProjectBusiness();
        /// <summary>
        /// 技师业务逻辑接口
        /// </summary>
        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        /// <summary>
        /// 技师网络接口
        /// </summary>
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        private string m_RoomHeight="*";
        public string RoomHeight
        {
            // RoomHeight is a grid-length string: "*" gives the room area the remaining space and
            // "0" collapses it. Only the constructor assigns it, from RoomModeVisibility.
            get { return m_RoomHeight;  }
            set { m_RoomHeight = value; RaisePropertyChanged(nameof(RoomHeight)); }
        }
        /// <summary>
        /// 是否客户端模式
        /// </summary>
        bool _isguest;
        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <param name="aboutMaster"></param>
        /// <param name="detailDto"></param>
        /// <param name="isguest"></param>
        public RoomAddAboutDetailsViewModel(int selectIndex, t_about_masterDto aboutMaster, t_about_detailDto detailDto,bool isguest)
        {
            // AboutMaster and SelectDetail must be assigned before SelectTabIndex below, because
            // the search it triggers reads SelectDetail's roomid, projectid and tid. The selection
            // actions later modify the instances returned by DeepClone.
            AboutMaster=aboutMaster.DeepClone();
            SelectDetail=detailDto.DeepClone();
            _isguest = isguest;
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
            ProjectTypeList = projectBusiness.GetProjectTypeList()?.ToObservableCollection<object>();
            // A "不限" entry with projecttypeid "0" goes first, the same value SelectProjectTypeId
            // holds by default.
            ProjectTypeList.Insert(0, (new t_bi_project_typeDto() { name = "不限", projecttypeid = "0" }));
            TechnicianLeveList = technicianBusiness.GetTechnicianLevelList()?.ToObservableCollection();
            // The "不限" level uses tlid "-1". GetTechnician falls back to checking this first entry
            // when SelectDetail.tlid matches no level.
            TechnicianLeveList.Insert(0, new t_technician_levelDto() { name = "不限", IsChecked = false, tlid = "-1" });
            // Setting the tab index runs ActionSearchQueryCommand once, which loads the list for
            // the opening tab and preselects the detail's room or project.
            SelectTabIndex = selectIndex;

            
            //根据预约的钟名选中钟
            if (SelectDetail != null)
            {
                // Maps the stored ctype code to a clock way: 1 is 轮钟, 2 is 选钟, 3 is 点钟, 4 is Call钟
                // and 5 is 无钟. Any other code keeps the current value, which is 轮钟 by default.
                // This runs after the first search, so it overrides any clock way that search set.
                switch (SelectDetail.ctype)
                {
                    case 1:
                        SelectClock = ClockWayEnum.轮钟;
                        break;
                    case 2:
                        SelectClock = ClockWayEnum.选钟;
                        break;
                    case 3:
                        SelectClock = ClockWayEnum.点钟;
                        break;
                    case 4:
                        SelectClock = ClockWayEnum.Call钟;
                        break;
                    case 5:
                        SelectClock = ClockWayEnum.无钟;
                        break;
                    default:
                        break;
                }
            }


            // RoomModeVisibility is read only here, so later changes to it do not update
            // RoomHeight.
            if (RoomModeVisibility == Visibility.Visible)
            {
                RoomHeight = "*";
            }
            else
            {
                RoomHeight = "0";
            }
            // Assigning Collapsed here matches what the UserVisibility setter forces anyway when
            // chescardflag is 1.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                UserVisibility = Visibility.Collapsed;
            }
        }

        #region 命令
        /// <summary>
        /// 搜索命令
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                // Each get returns a new RelayCommand. The search uses the current RoomName,
                // ProjectName, RoomTypeId and SelectProjectTypeId.
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// 确定命令动作
        /// </summary>
        private void ActionOkCommand()
        {
            try
            {
                // Each related-technician group still on 轮钟 while chescardflag is 0 clears the
                // chosen technician through the setter. Passing null through
                // ActionSelectTechnicianCommand leaves the tid and tname already stored in
                // AboutMaster and SelectDetail unchanged.
                if (ProjectRelatedTechnicianList != null)
                {
                    foreach (var item in ProjectRelatedTechnicianList)
                    {
                        if (item.SelectClockWay == ClockWayEnum.轮钟 && CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                        {
                            SelectTechnician = null;
                        }

                    }
                }


                // _OkcloseAction is invoked after the clearing loop. An exception from the loop or
                // the close action is logged with a localized prefix and not rethrown.
                _OkcloseAction.Invoke();
            }
            catch (Exception ex)
            {

                Log4NetService.NotesToFile(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAboutDetailsMsg1, "") + ex.Message);

            }
        }
        /// <summary>
        /// 搜索命令动作
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // Tab 0 loads rooms filtered by name and type and reselects the room whose id matches
            // SelectDetail.roomid. SelectRoom becomes null when that room is not in the list.
            if (SelectTabIndex == 0)
            {
                RoomList = roomBusines.GetRoomList(RoomName, RoomTypeId, "", "").ToObservableCollection();
                SelectRoom = RoomList?.FirstOrDefault(i => i.roomid == SelectDetail.roomid);
            }
            else if (SelectTabIndex == 1)
            {
                // Tab 1 loads projects filtered by type and name and reselects the detail's
                // project. That project's tsflag sets the technician section: 0 hides it and any
                // other value shows it. When the project is not found, UserVisibility keeps its
                // last value.
                ProjectList = projectBusiness.GetProjectList(SelectProjectTypeId, ProjectName)?.ToObservableCollection();

                SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == SelectDetail.projectid);
                if (SelectProject != null)
                {
                    if (SelectProject.tsflag == 0)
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
                // Any other tab reloads projects and, if the detail's project is present, calls
                // GetTechnician to build the group. A detail with a tid also gets its saved clock
                // way and technician restored. Without a tid, only the group is built.
                if (SelectDetail.tid != null)
                {
                    ProjectList = projectBusiness.GetProjectList(SelectProjectTypeId, ProjectName)?.ToObservableCollection();

                    SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == SelectDetail.projectid);



                    if (SelectProject == null)
                    {
                        return;
                    }

                    GetTechnician(SelectProject);

                    // When its fetch succeeds, GetTechnician rebuilds the list with exactly one
                    // group, so FirstOrDefault takes that group.
                    ProjectRelatedTechnicianDto projectRelatedTechnicianDto = ProjectRelatedTechnicianList.FirstOrDefault();

                    if (projectRelatedTechnicianDto == null)
                    {
                        return;
                    }


                    // All clock ways are unchecked first, which drops GetTechnician's default
                    // check on 轮钟, so only the way matching the detail ends up checked. If ctype
                    // matches none of the four offered ways, none is checked.
                    foreach (var item in projectRelatedTechnicianDto.ClockWays)
                    {
                        item.IsChecked = false;
                    }

                    foreach (var item in projectRelatedTechnicianDto.ClockWays)
                    {
                        // Compares the stored ctype with each way's enum integer value. On a
                        // match, 轮钟 shows the level and sex choices and every other way shows the
                        // technician picker.
                        int selectClockWayEnum = (int)item.ClockWayEnum;

                        if (SelectDetail.ctype == selectClockWayEnum)
                        {
                            item.IsChecked = true;
                            if (item.ClockWayEnum != ClockWayEnum.轮钟)
                            {
                                projectRelatedTechnicianDto.LevelAnSexVisibility = Visibility.Collapsed;
                                projectRelatedTechnicianDto.TechnicianVisibility = Visibility.Visible;
                            }
                            else
                            {
                                projectRelatedTechnicianDto.LevelAnSexVisibility = Visibility.Visible;
                                projectRelatedTechnicianDto.TechnicianVisibility = Visibility.Collapsed;

                            }
                            SelectClock = item.ClockWayEnum;
                        }

                    }

                    // Restores the saved technician through the SelectTechnician setter. The
                    // setter writes its id and name back into AboutMaster and SelectDetail and
                    // fills the search text with its display name.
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

                    // With no saved technician, the group keeps the defaults GetTechnician built,
                    // with 轮钟 checked in its radio list.
                    GetTechnician(SelectProject);

                    ProjectRelatedTechnicianDto projectRelatedTechnicianDto = ProjectRelatedTechnicianList.FirstOrDefault();

                }
            }
        }

        /// <summary>
        /// 列表中选择技师命令动作
        /// </summary>
        private void ActionSelectTechnicianCommand(object selectTechnician)
        {
            // Takes an object so that any value can be passed. The id and name are written to both
            // AboutMaster and SelectDetail so that master and detail name the same technician.
            var technician = selectTechnician as t_technician_infoDto;
            if (selectTechnician != null)
            {
                AboutMaster.tid = technician.userid;
                AboutMaster.tname = technician.name;

                SelectDetail.tid = technician.userid;
                SelectDetail.tname = technician.name;

            }
        }

        /// <summary>
        /// 选择包厢命令动作
        /// </summary>
        /// <param name="selectroom"></param>
        private void ActionSelectRoomCommand(t_room_infoDto selectroom)
        {
            // Expects a non-null room. Its id and name go into both AboutMaster and SelectDetail
            // along with the selection.
            SelectRoom = selectroom;
            AboutMaster.roomid = selectroom.roomid;
            AboutMaster.roomname = selectroom.name;

            SelectDetail.roomid = selectroom.roomid;
            SelectDetail.roomname = selectroom.name;
        }
        /// <summary>
        /// 选择包厢命令
        /// </summary>
        public ICommand SelectRoomCommand
        {
            get
            {
                return new RelayCommand<t_room_infoDto>(ActionSelectRoomCommand);
            }
        }

        /// <summary>
        /// 选项目命令
        /// </summary>
        public ICommand SelectProjectCommand
        {
            get
            {
                return new RelayCommand<t_project_infoDto>(ActionSelectProjectCommand);
            }
        }

        /// <summary>
        /// 选择项目命令动作
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectProjectCommand(t_project_infoDto selectItem)
        {
            // Expects a non-null project, whose id and name go into both AboutMaster and
            // SelectDetail. A tsflag of 0 collapses the technician section and returns before
            // GetTechnician, so technician lists from an earlier project stay as they were.
            SelectProject = selectItem;
            AboutMaster.projectid = selectItem.projectid;
            AboutMaster.projectname = selectItem.name;

            SelectDetail.projectid = selectItem.projectid;
            SelectDetail.projectname = selectItem.name;
            if (selectItem.tsflag == 0)
            {
                UserVisibility = Visibility.Collapsed;
                return;
            }
            UserVisibility = Visibility.Visible;

            GetTechnician(selectItem);

        }

        /// <summary>
        /// 获取技师
        /// </summary>
        /// <param name="selectItem"></param>
        private void GetTechnician(t_project_infoDto selectItem)
        {
            // Guests call GetUserList with 1 as the second argument and others call it with 0. On
            // failure the message is shown and the method returns before any list is rebuilt,
            // which leaves ProjectRelatedTechnicianList as it was.
            if (_isguest)
            {
                var method = apiUserBusiness.GetUserList(selectItem.projectid, 1);

                if (method.Success)
                {
                    TechnicianList = method.Data as List<t_technician_infoDto>;
                }
                else
                {
                    CMessageBox.Show(method.Message);
                    return;
                }
            }
            else
            {
                var method = apiUserBusiness.GetUserList(selectItem.projectid, 0);
                if (method.Success)
                {
                    TechnicianList = method.Data as List<t_technician_infoDto>;
                }
                else
                {
                    CMessageBox.Show(method.Message);
                    return;
                }
            }

            // GetTJList supplies the referee lists: RefereesList receives it as an
            // ObservableCollection and SourceRefereesList receives it as returned.
            // DisPlayTechnicianList starts as the full TechnicianList until a clock way or the
            // text filter narrows it.
            var tejishijianpaiList = technicianBusiness.GetTJList();
            ObservableCollection<t_technician_infoDto> observableCollection = tejishijianpaiList.ToObservableCollection();
            DisPlayTechnicianList = TechnicianList.ToObservableCollection();

            // The list is replaced before the group is built, so
            // ProjectRelatedTechnicianList.Count() in the group names below is 0.
            ProjectRelatedTechnicianList = new ObservableCollection<ProjectRelatedTechnicianDto>();//清空数据
            ClockWayEnum selectClockWayEnum = ClockWayEnum.轮钟;
            // Uses the same ctype mapping as the constructor, and codes outside 1 to 5 keep 轮钟.
            // The result is stored as the group's SelectClockWay, while the radio list below
            // always starts with 轮钟 checked.
            switch (SelectDetail.ctype)
            {
                case 1:
                    selectClockWayEnum = ClockWayEnum.轮钟;
                    break;
                case 2:
                    selectClockWayEnum = ClockWayEnum.选钟;
                    break;
                case 3:
                    selectClockWayEnum = ClockWayEnum.点钟;
                    break;
                case 4:
                    selectClockWayEnum = ClockWayEnum.Call钟;
                    break;
                case 5:
                    selectClockWayEnum = ClockWayEnum.无钟;
                    break;
                default:
                    break;
            }

            ProjectRelatedTechnicianDto projectRelatedTechnicianDto = new ProjectRelatedTechnicianDto() { ProjectId = selectItem.projectid, ProjectName = selectItem.name };
            // Each group name joins projectid, "Clock", the project name and the group count, so
            // project id "P1" named "Foot" gives "P1ClockFoot0". Only four ways are offered, and
            // 无钟 has no entry.
            projectRelatedTechnicianDto.ClockWays = new ObservableCollection<ClockWay>() {
                                            new ClockWay(){groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),ProjectId=selectItem.projectid,ClockName="轮钟",ClockWayEnum=ClockWayEnum.轮钟,IsChecked=true},
                                            new ClockWay(){groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),ProjectId=selectItem.projectid,ClockName="点钟",ClockWayEnum=ClockWayEnum.点钟,IsChecked=false},
                                            new ClockWay(){groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),ProjectId=selectItem.projectid,ClockName="Call钟",ClockWayEnum=ClockWayEnum.Call钟,IsChecked=false},
                                            new ClockWay(){groupName=selectItem.projectid+"Clock"+ selectItem.name+ProjectRelatedTechnicianList.Count(),ProjectId=selectItem.projectid,ClockName="选钟",ClockWayEnum=ClockWayEnum.选钟,IsChecked=false},
                                        };
            // Sex values are -1 for 不限, 1 for 男 and 0 for 女, and they are compared below with
            // SelectDetail.sex. The group name uses "Sex", so it differs from the clock-way group
            // name.
            projectRelatedTechnicianDto.TechnicianSexList = new ObservableCollection<TechnicianSex>() {
                                            new TechnicianSex() { groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),IsChecked=false ,ProjectId=selectItem.projectid,SexName="不限",SextValue=-1},
                                            new TechnicianSex() { groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),IsChecked=false ,ProjectId=selectItem.projectid,SexName="男",SextValue=1},
                                            new TechnicianSex() { groupName=selectItem.projectid+"Sex"+ selectItem.name+ProjectRelatedTechnicianList.Count(),IsChecked=false ,ProjectId=selectItem.projectid,SexName="女",SextValue=0 }
                                        };
            // Levels come from TechnicianLeveList through DeepClone, with 不限 (tlid "-1") first, as
            // the constructor inserted it.
            projectRelatedTechnicianDto.TechnicianlevelList = TechnicianLeveList.DeepClone();
            projectRelatedTechnicianDto.SelectProject = selectItem;
            projectRelatedTechnicianDto.RefereesList = observableCollection;
            projectRelatedTechnicianDto.SourceRefereesList = tejishijianpaiList;
            projectRelatedTechnicianDto.SelectClockWay = selectClockWayEnum;



            #region 技师性别
            // Checks the sex whose value matches SelectDetail.sex, or else the first entry, 不限.
            // For example, sex 0 checks 女 and sex 7 checks 不限.
            TechnicianSex technicianSex = projectRelatedTechnicianDto.TechnicianSexList.FirstOrDefault(i => i.SextValue == SelectDetail.sex);
            if (technicianSex != null)
            {
                technicianSex.IsChecked = true;
            }
            else
            {
                projectRelatedTechnicianDto.TechnicianSexList.FirstOrDefault().IsChecked = true;
            }
            #endregion

            #region 技师等级
            // Uses the same pattern for level: a tlid that matches no level falls back to the
            // first entry, the 不限 level.
            t_technician_levelDto tlid = projectRelatedTechnicianDto.TechnicianlevelList.FirstOrDefault(i => i.tlid == SelectDetail.tlid);
            if (tlid != null)
            {
                tlid.IsChecked = true;
            }
            else
            {
                projectRelatedTechnicianDto.TechnicianlevelList.FirstOrDefault().IsChecked = true;
            }
            #endregion



            // With chescardflag 1, the clock-way and level/sex choices are hidden and only the
            // technician picker shows.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                projectRelatedTechnicianDto.ClockWaysVisibitity = Visibility.Collapsed;
                projectRelatedTechnicianDto.LevelAnSexVisibility = Visibility.Collapsed;
                projectRelatedTechnicianDto.TechnicianVisibility = Visibility.Visible;
            }


            // The group is added last, so an exception earlier in this method leaves the list
            // empty rather than half-filled.
            ProjectRelatedTechnicianList.Add(projectRelatedTechnicianDto);
        }

        /// <summary>
        /// 选钟命令
        /// </summary>
        public ICommand ClockWayCommand
        {
            get
            {
                return new RelayCommand(ActionClockWayCommand);
            }
        }

        /// <summary>
        /// 选钟动作
        /// </summary>
        private void ActionClockWayCommand()
        {
            // Works on the first group only. It returns when there is no group or when no clock
            // way is checked.
            SelectProjectRelatedTechnician = ProjectRelatedTechnicianList.FirstOrDefault();

            if (SelectProjectRelatedTechnician == null)
            {
                return;
            }

            ClockWay clockWay = SelectProjectRelatedTechnician.ClockWays.FirstOrDefault(i => i.IsChecked == true);

            if (clockWay == null)
            {
                return;
            }
            // 轮钟 shows the level and sex choices, and every other way shows the technician picker.
            if (clockWay.ClockWayEnum != ClockWayEnum.轮钟)
            {
                SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Collapsed;
                SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Visible;
            }
            else
            {
                SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Visible;
                SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Collapsed;
            }

            // For guests, the picker lists technicians by status: Call钟 shows those in 接钟 or 休息锁钟,
            // and any other way shows those in 空闲 or 休息中. Non-guests keep the current
            // DisPlayTechnicianList.
            if (clockWay.ClockWayEnum == ClockWayEnum.Call钟 && _isguest)
            {
                DisPlayTechnicianList = TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.接钟 || i.tstatus == (int)TechnicianStateEnum.休息锁钟).ToObservableCollection();
            }
            else if (_isguest)
            {
                DisPlayTechnicianList = TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中).ToObservableCollection();
            }

            SelectProjectRelatedTechnician.SelectClockWay = clockWay.ClockWayEnum;

            // Looks the selected project up again in ProjectList by id and sets its Min and Price.
            // Min is always smin, and Price is lprice for 轮钟, cprice for Call钟, dprice for 点钟 and
            // xprice for 选钟. For example, choosing 点钟 on a project with dprice 198 sets Price to
            // 198.
            t_project_infoDto SelectProject1 = ProjectList.FirstOrDefault(i => i.projectid == SelectProject.projectid);
            switch (clockWay.ClockWayEnum)
            {
                case ClockWayEnum.轮钟:
                    SelectProject1.Min = SelectProject1.smin;
                    SelectProject1.Price = SelectProject1.lprice;
                    break;
                case ClockWayEnum.Call钟:
                    SelectProject1.Min = SelectProject1.smin;
                    SelectProject1.Price = SelectProject1.cprice;
                    break;
                case ClockWayEnum.点钟:
                    SelectProject1.Min = SelectProject1.smin;
                    SelectProject1.Price = SelectProject1.dprice;
                    break;
                case ClockWayEnum.选钟:
                    SelectProject1.Min = SelectProject1.smin;
                    SelectProject1.Price = SelectProject1.xprice;
                    break;
                default:
                    break;
            }

            // The group's Min follows the project's Min, and SelectClock then records the chosen
            // way.
            SelectProjectRelatedTechnician.Min = SelectProject1.Min;

            SelectClock = clockWay.ClockWayEnum;
        }

        /// <summary>
        /// 请输入技师编号或者助记码
        /// </summary>
        public ICommand UserTextEnterCommand
        {
            get
            {
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextEnterCommand);
            }
        }

        /// <summary>
        /// 增加预约区域 TextBox 命令实现
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionUserTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // An empty or whitespace entry clears the selection and closes the dropdown. Passing
            // null through the setter leaves AboutMaster and SelectDetail unchanged.
            if (string.IsNullOrWhiteSpace(NewUserName))
            {
                UserIsOpen = false;
                SelectTechnician = null;
                return;
            }
            else
            {
                // Until GetTechnician has filled DisPlayTechnicianList there is nothing to search,
                // so the entry is ignored.
                if (DisPlayTechnicianList == null)
                {
                    return;
                }
                // Matches name or code case-insensitively and orders the results by name length,
                // so typing "li" matches "Li" and then "Lina". The dropdown opens only when more
                // than one technician matches, and a single match or no match leaves it closed.
                ObservableCollection<t_technician_infoDto> observableCollection = TechnicianList.Where(i => i.name.ToLower().Contains(NewUserName.ToLower()) || i.code.ToLower().Contains(NewUserName.ToLower())).OrderBy(i => i.name.Length)?.ToObservableCollection();
                DisPlayTechnicianList = observableCollection;
                if (DisPlayTechnicianList != null && DisPlayTechnicianList.Any() && DisPlayTechnicianList.Count() > 1)
                {

                    UserIsOpen = true;
                }
                else
                {
                    UserIsOpen = false;
                }
            }
        }

        /// <summary>
        /// 依据技师助记码模糊匹配技师
        /// </summary>
        public ICommand UserTextChangedCommand
        {
            get
            {
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextChangedCommand);
            }
        }

        /// <summary>
        /// 增加预约区域 TextChanged 命令实现
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionUserTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Uses the same null gate and match rule as the Enter handler. The shown list is
            // replaced only when there is at least one match, so typing text with no match keeps
            // the previous list.
            if (DisPlayTechnicianList == null)
            {
                return;
            }
            ObservableCollection<t_technician_infoDto> observableCollection = TechnicianList.Where(i => i.name.ToLower().Contains(NewUserName.ToLower()) || i.code.ToLower().Contains(NewUserName.ToLower())).OrderBy(i => i.name.Length)?.ToObservableCollection();
            ObservableCollection<t_technician_infoDto> observableCollection2 = observableCollection;
            if (observableCollection2 != null && observableCollection2.Any())
            {
                DisPlayTechnicianList = observableCollection;
                UserIsOpen = true;
            }
            else
            {
                UserIsOpen = false;
            }
            UserIsOpen = true;
        }

        #endregion
    }
}
