/*
 * A WPF view model for a dispatch dialog in which staff pick projects or packages for a room or
 * hand card, build one dispatch row per unit, choose a clock way and technician for each row, and
 * confirm. The constructor loads project types, technician levels and the first project list, then
 * either room beds, a room list or the hand card list, depending on OperationMode and the
 * hand-card flag. Count changes go through ActionProjectCountCommand, which records counts in
 * cacheInfos and appends ProjectRelatedTechnicianDto rows; a package expands into one recursive
 * call per item unit. ActionSearchQueryCommand rebuilds the project list and restores counts from
 * cacheInfos while isadd is false, so ActionProjectCountCommand returns early during that restore.
 * ActionOkCommand validates the rows, prints server-returned product lines to kitchen printers,
 * appends one summary row per cached package and then invokes the close action.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.PrintModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _BaseBusiness = ComBusinessLayer.BaseBusiness.CommBusiness;
using _DtoMapper = ComBusinessLayer.BaseBusiness.DtoMapper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 封钟--房态订单
    /// </summary>
    public class RoomSendTechnicianViewModel : BaseViewModel
    {

        #region 全局变量
        /// <summary>
        /// 项目类型列表
        /// </summary>
        [JsonIgnore]
        private ObservableCollection<t_bi_project_typeDto> m_ProjectTypeList;

        /// <summary>
        /// 项目列表
        /// </summary>
        [JsonIgnore]
        private ObservableCollection<t_project_infoDto> m_ProjectList;
        /// <summary>
        /// 选中项目
        /// </summary>

        [JsonIgnore]
        private t_project_infoDto m_SelectProject;

        /// <summary>
        /// 技师等级列表
        /// </summary>
        [JsonIgnore]
        private ObservableCollection<t_technician_levelDto> m_TechnicianLeveList;

        /// <summary>
        /// 查询项目名称
        /// </summary>
        [JsonIgnore]
        private string m_ProjectName;

        /// <summary>
        /// 项目相关技师列表
        /// </summary>
        [JsonIgnore]
        private ObservableCollection<ProjectRelatedTechnicianDto> m_ProjectRelatedTechnicianList;

        /// <summary>
        /// 选中项目相关技师
        /// </summary>
        [JsonIgnore]
        private ProjectRelatedTechnicianDto m_SelectProjectRelatedTechnician;

        /// <summary>
        /// 是否显示床位、手牌
        /// </summary>
        [JsonIgnore]
        private Visibility m_BedVisibility = Visibility.Collapsed;
        /// <summary>
        /// 是否显示手牌
        /// </summary>
        [JsonIgnore]
        private Visibility m_HandCardVisibility = Visibility.Collapsed;

        /// <summary>
        /// 是否显示房间列表
        /// </summary>
        [JsonIgnore]
        private Visibility m_RoomVisibility = Visibility.Collapsed;

        /// <summary>
        /// 房间列表
        /// </summary>
        [JsonIgnore]
        private ObservableCollection<object> m_RoomList;

        /// <summary>
        /// 选中房间ID
        /// </summary>
        [JsonIgnore]
        private string m_SelectRoomId;

        /// <summary>
        /// 选中房间
        /// </summary>
        [JsonIgnore]
        private object m_SelectRoom;

        /// <summary>
        /// 床位集合
        /// </summary>
        List<t_room_bedDto> roombedList;
        /// <summary>
        /// 手牌集合
        /// </summary>
        public List<t_handcard_infoDto> HandcardList { get; set; } = null;

        /// <summary>
        /// 选中手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard { get; set; } = null;

        /// <summary>
        /// 选中项目类型
        /// </summary>
        private t_bi_project_typeDto SelectProjectType { get; set; } = null;
        /// <summary>
        /// Set once by the constructor; when true, every new dispatch row is given
        /// selectHandCardInfo as its hand card, and the constructor shows the room list instead of
        /// the hand card picker.
        /// </summary>
        private bool _isHandCardMode;/// <summary>
                                     /// 选择器开关
                                     /// </summary>
        bool isadd = true;
        /// <summary>
        /// The hand card handed to the constructor; in hand-card mode the constructor also copies
        /// it into SelectHandCard and reads its roomid, so it must not be null in that mode.
        /// </summary>
        private t_handcard_infoDto selectHandCardInfo ;
        /// <summary>
        /// Room the dispatch is for; in hand-card mode the constructor replaces it with an entry
        /// from the room list, and ActionOkCommand reads its roomid and name (null-conditionally)
        /// for the kitchen ticket.
        /// </summary>
        private t_room_infoDto _room;

        /// <summary>
        /// 派工数量缓存
        /// </summary>
        private List<CacheInfo> cacheInfos = new List<CacheInfo>();

        /// <summary>
        /// Each instance creates its own business objects; the Api ones return result objects whose
        /// Success flag is checked before Data is cast to the expected list type.
        /// </summary>
        private IProjectBusiness projectBusiness = new ProjectBusiness();
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private IHandBusiness handBusiness = new HandBusiness();
        private IRoomBusines roomBusines = new RoomBusines();
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        private IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        private IParamBusiness paramBusiness = new ParamBusiness();
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        private IApiProjectBusiness apiProjectBusiness = new ApiProjectBusiness();

        /// <summary>
        /// 项目类型
        /// </summary>
        public ObservableCollection<t_bi_project_typeDto> ProjectTypeList
        {
            get { return this.m_ProjectTypeList; }
            set
            {
                this.m_ProjectTypeList = value;
                // Assigning a new collection raises the change so the view rebinds; adding to or
                // removing from an existing ObservableCollection notifies the view on its own
                // without this setter.
                this.RaisePropertyChanged(() => this.ProjectTypeList);
            }
        }
        /// <summary>
        /// 项目
        /// </summary>
        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return this.m_ProjectList; }
            set
            {
                this.m_ProjectList = value;
                // ActionSearchQueryCommand replaces the whole collection on each search, so the
                // view binds to fresh project objects and any earlier reference, such as
                // SelectProject, still points at an object from the previous list.
                this.RaisePropertyChanged(() => this.ProjectList);
            }
        }

        /// <summary>
        /// 当前选中项目
        /// </summary>
        public t_project_infoDto SelectProject
        {
            get { return this.m_SelectProject; }
            set
            {
                // Set by ActionSelectProjectCommand and by the single-project branch of
                // ActionProjectCountCommand; ActionSelectedProjectTypeCommand zeroes both counts
                // on whatever object this holds.
                this.m_SelectProject = value;
                this.RaisePropertyChanged(() => this.SelectProject);
            }
        }

        /// <summary>
        /// 技师等级
        /// </summary>
        public ObservableCollection<t_technician_levelDto> TechnicianLeveList
        {
            get { return this.m_TechnicianLeveList; }
            set
            {
                this.m_TechnicianLeveList = value;
                // The constructor inserts a 不限 entry at index 0; ActionProjectCountCommand stamps
                // every entry with the current project and a group name and then deep-clones the
                // whole list into each new row.
                this.RaisePropertyChanged(() => this.TechnicianLeveList);
            }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get { return this.m_ProjectName; }
            set
            {
                this.m_ProjectName = value;
                // Search text passed to GetSetmealList or GetProjectList; the setter does not
                // trigger a search, it is read only when ActionSearchQueryCommand runs.
                this.RaisePropertyChanged(() => this.ProjectName);
            }
        }
        /// <summary>
        /// 项目相关技师(派工列表)
        /// </summary>
        public ObservableCollection<ProjectRelatedTechnicianDto> ProjectRelatedTechnicianList
        {
            get { return this.m_ProjectRelatedTechnicianList; }
            set
            {
                this.m_ProjectRelatedTechnicianList = value;
                // Stays null until ActionProjectCountCommand adds the first unit; it holds one row
                // per dispatched unit, and ActionOkCommand also appends package summary rows to it
                // before closing.
                this.RaisePropertyChanged(() => this.ProjectRelatedTechnicianList);
            }
        }


        /// <summary>
        /// 当前选中项目相关技师
        /// </summary>
        public ProjectRelatedTechnicianDto SelectProjectRelatedTechnician
        {
            get { return this.m_SelectProjectRelatedTechnician; }
            set
            {
                this.m_SelectProjectRelatedTechnician = value;
                // Assigned by ActionSelectProjectRelatedTechnicianCommand; the else branch of
                // ActionClockWayCommand also writes it.
                this.RaisePropertyChanged(() => this.SelectProjectRelatedTechnician);
            }
        }

        /// <summary>
        /// Set only in the constructor: Visible when OperationMode is "0", which is also the only
        /// mode in which new rows get a bed list.
        /// </summary>
        public Visibility BedVisibility
        {
            get { return this.m_BedVisibility; }
            set
            {
                this.m_BedVisibility = value;
                this.RaisePropertyChanged(() => this.BedVisibility);
            }
        }

        /// <summary>
        /// Visible only when OperationMode is not "0" and the dialog is not in hand-card mode, the
        /// same case in which the constructor loads HandcardList for per-row selection.
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return this.m_HandCardVisibility; }
            set
            {
                this.m_HandCardVisibility = value;
                this.RaisePropertyChanged(() => this.HandCardVisibility);
            }
        }
        /// <summary>
        /// 是否显示房间列表
        /// </summary>
        public Visibility RoomVisibility
        {
            // Made Visible only in hand-card mode, where the room list lets the dispatch room
            // follow the hand card.
            get { return this.m_RoomVisibility; }
            set
            {
                this.m_RoomVisibility = value;
                this.RaisePropertyChanged(() => this.RoomVisibility);
            }
        }
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<object> RoomList
        {
            get { return this.m_RoomList; }
            set
            {
                this.m_RoomList = value;
                this.RaisePropertyChanged(() => this.RoomList);
            }
        }
        /// <summary>
        /// 当前选中房间
        /// </summary>
        public string SelectRoomId
        {
            get { return this.m_SelectRoomId; }
            set
            {
                this.m_SelectRoomId = value;
                // The string must match the property name exactly, since this overload is not
                // checked against the property.
                this.RaisePropertyChanged("SelectRoomId");
            }
        }
        /// <summary>
        /// 选择房间
        /// </summary>
        public object SelectRoom
        {
            // Typed as object so it can bind to RoomList, which the constructor fills as
            // ObservableCollection<object>; the constructor assigns the same instance it stores in
            // _room.
            get { return this.m_SelectRoom; }
            set
            {
                this.m_SelectRoom = value;
                this.RaisePropertyChanged("SelectRoom");
            }
        }

        /// <summary>
        /// Defaults to "1"; the constructor overwrites it from the Dispatchflag parameter when that
        /// value is not blank, and ActionPrintClickCommand writes it back under the same code.
        /// </summary>
        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return this.m_PrintPT; }
            set
            {
                this.m_PrintPT = value;
                this.RaisePropertyChanged("PrintPT");
            }
        }


        /// <summary>
        /// 搜索按钮
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                // A new RelayCommand is built on each read of the property; the handlers keep
                // their state in fields of this view model, so nothing is lost between instances.
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }

        /// <summary>
        /// 选中项目类型
        /// </summary>
        public ICommand SelectedTypeCommand
        {
            get
            {
                // The parameter is the clicked project type, including the inserted 全部 and 套餐
                // entries.
                return new RelayCommand<t_bi_project_typeDto>(ActionSelectedProjectTypeCommand);
            }
        }

        /// <summary>
        /// 数量加
        /// </summary>
        public ICommand AddCountCommand
        {
            get
            {
                // The handler only changes the count; dispatch rows and cacheInfos are updated by
                // the handler behind ProjectCountCommand.
                return new RelayCommand<t_project_infoDto>(ActionAddCountCommand);
            }
        }

        /// <summary>
        /// 数量减
        /// </summary>
        public ICommand SubCountCommand
        {
            get
            {
                // Removes rows as well as lowering the count; see ActionSubCountCommand for how
                // packages and single projects differ.
                return new RelayCommand<t_project_infoDto>(ActionSubCountCommand);
            }
        }


        /// <summary>
        /// 派工数量变化
        /// </summary>
        public ICommand ProjectCountCommand
        {
            get
            {
                // Receives the project whose count changed; it is the only path that creates
                // dispatch rows.
                return new RelayCommand<t_project_infoDto>(ActionProjectCountCommand);
            }
        }

        /// <summary>
        /// 选择项目
        /// </summary>
        public ICommand SelectProjectCommand
        {
            get
            {
                // Only records the selection; no rows or counts change.
                return new RelayCommand<t_project_infoDto>(ActionSelectProjectCommand);
            }
        }

        /// <summary>
        /// 选中项目相关技师
        /// </summary>
        public ICommand SelectProjectRelatedTechnicianCommand
        {
            get
            {
                // Only stores the clicked row in SelectProjectRelatedTechnician.
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionSelectProjectRelatedTechnicianCommand);
            }
        }

        public ICommand ClockWayCommand
        {
            get
            {
                // The parameter is a project id, not a row, so every dispatch row for that project
                // is updated together.
                return new RelayCommand<string>(ActionClockWayCommand);
            }
        }

        /// <summary>
        /// 选中技师
        /// </summary>
        public ICommand SelectTechnicianCommand
        {
            get
            {
                return new RelayCommand<string>(ActionSelectTechnicianCommand);
            }
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        public ICommand DelectProjectCommand
        {
            get
            {
                // The parameter is the row whose delete button was pressed; for a package row the
                // whole package unit set goes.
                return new RelayCommand<ProjectRelatedTechnicianDto>(ActionDelectProjectCommand);
            }
        }

        public ICommand OkCommand
        {
            // The string parameter is not read by ActionOkCommand.
            get { return new RelayCommand<string>(ActionOkCommand); }
        }
        public ICommand TextChangedCommand
        {
            // Fires as the hand card text of a row changes, filtering that row's own hand card
            // list.
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionTextChangedCommand); }
        }
        public ICommand TextEnterCommand
        {
            // Fires on Enter in a row's hand card box and matches on snnum rather than on
            // handcardno.
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionTextEnterCommand); }
        }


        public ICommand UserTextEnterCommand
        {
            // Fires on Enter in a row's technician search box.
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextEnterCommand); }
        }
        public ICommand UserTextChangedCommand
        {
            // Fires as a row's technician search text changes, after restoring the status filter
            // for its clock way.
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextChangedCommand); }
        }
        public ICommand UserTextChanged1Command
        {
            // The parameter is expected to be the TextBox itself; any other object is ignored.
            get { return new RelayCommand<object>(ActionUserTextChanged1Command); }
        }


        public ICommand PrintClickCommand
        {
            get
            {
                // Persists the current PrintPT value as a parameter.
                return new RelayCommand(ActionPrintClickCommand);
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        ///封钟--房态
        /// </summary>
        public RoomSendTechnicianViewModel(Action close, t_room_infoDto room, t_handcard_infoDto handcardinfo = null, bool isHandCardMode=false)
        {
            // The title uses the hand card number in hand-card mode and the room name otherwise;
            // with a null source the null-conditional yields an empty name, giving 【-派工】.
            if (isHandCardMode)
            {
                WinTitle = "【" + handcardinfo?.handcardno + "-派工】";
            }
            else
            {
                WinTitle = "【"+room?.name + "-派工】";
            }
            // Stored for ActionOkCommand, which invokes it only after validation and printing
            // finish without an exception.
            this._OkcloseAction = close;
            this._room = room;
            _isHandCardMode = isHandCardMode;
            selectHandCardInfo = handcardinfo;
            // A null list from GetProjectTypeList stays null through the null-conditional and is
            // replaced by an empty list below.
            ProjectTypeList = projectBusiness.GetProjectTypeList()?.ToObservableCollection();
            TechnicianLeveList = technicianBusiness.GetTechnicianLevelList()?.ToObservableCollection();
            // Prepends a checked 不限 level with tlid "-1" as the default choice; this list is
            // cloned into each dispatch row later.
            TechnicianLeveList.Insert(0, new t_technician_levelDto() { name = "不限", IsChecked = true, tlid = "-1" });
            if (ProjectTypeList == null)
            {
                ProjectTypeList = new ObservableCollection<t_bi_project_typeDto>();
            }
            // The 全部 entry sets no projecttypeid, so selecting it searches with whatever default
            // that field holds rather than "-1".
            ProjectTypeList.Insert(0, new t_bi_project_typeDto()
            {
                name = "全部"
            });
            // The 套餐 entry carries projecttypeid "-1", the value ActionSearchQueryCommand checks
            // to load packages through GetSetmealList instead of projects.
            ProjectTypeList.Add(new t_bi_project_typeDto()
            {
                projecttypeid = "-1",
                name = "套餐"
            });
            // The first search runs with no type selected, so type is "" and ProjectName is still
            // null.
            ActionSearchQueryCommand();
            // OperationMode "0" works with beds; any other value hides beds and works with hand
            // cards or rooms.
            if (_BaseBusiness.OperationMode == "0")
            {
                this.BedVisibility = Visibility.Visible;
                this.HandCardVisibility = Visibility.Collapsed;
            }
            else
            {
                this.BedVisibility = Visibility.Collapsed;
                if (isHandCardMode)
                {
                    HandCardVisibility = Visibility.Collapsed;
                    SelectHandCard = handcardinfo;
                    // All rooms are fetched with empty filters, then narrowed below by the hand
                    // card's roomid.
                    var roomlist = roomBusines.GetRoomList("", "", "", "");
                    // A hand card already bound to a room limits the list to that one room;
                    // otherwise every room is offered and the first becomes the default.
                    if (!String.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        RoomList = roomlist?.Where(i=>i.roomid == SelectHandCard.roomid).ToObservableCollection<object>();
                        SelectRoomId = SelectHandCard.roomid;
                        // The chained assignment makes SelectRoom and _room the same object, so
                        // the dispatch room follows the hand card.
                        SelectRoom= _room = roomlist?.FirstOrDefault(i => i.roomid == SelectHandCard.roomid);//设置派工房间
                        RoomVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RoomList = roomlist?.ToObservableCollection<object>();
                        SelectRoomId = roomlist?.FirstOrDefault()?.roomid;
                        SelectRoom = _room = roomlist?.FirstOrDefault();//设置派工房间
                        RoomVisibility = Visibility.Visible;
                    }

                }
                else
                {
                    // Outside hand-card mode each row chooses its own hand card, so the full list
                    // is loaded once here and handed to every row.
                    HandCardVisibility = Visibility.Visible;

                    var temp = apiHandCardBusiness.GetHandcardList("", "", "", "");
                    if(temp.Success)
                    {
                        // The API returns GetHandCardListDto items, which are mapped to
                        // t_handcard_infoDto; on failure HandcardList stays null and the hand card
                        // text handlers return early.
                        var result = _DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(temp.Data as List<GetHandCardListDto>);
                        this.HandcardList = result;
                    }
                }
            }
            // Beds come from the room argument, not from the _room chosen in hand-card mode; on
            // failure roombedList stays null and rows get an empty bed list.
            if (room != null)
            {
                var result = apiRoomBusiness.GetRoomBed(room.roomid);
                if (result.Success)
                {
                    this.roombedList = result.Data as List<t_room_bedDto>;
                }
            }
            // Dispatchflag holds the print-dispatch setting; a blank value falls back to "1".
            var print = paramBusiness.GetParameter("Dispatchflag");//设置打印派工单
            PrintPT = String.IsNullOrWhiteSpace(print) ? "1" : print;
        }
        #endregion

        #region 命令方法
        /// <summary>
        /// 检索项目
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // Cleared so that the counts restored below make ActionProjectCountCommand return at
            // once instead of creating duplicate dispatch rows.
            isadd = false;
            // "-1" comes only from the inserted 套餐 entry and selects packages; any other id, or ""
            // when nothing is selected, filters projects.
            var type = SelectProjectType != null ? SelectProjectType.projecttypeid : "";
            if (type == "-1")
            {
                // Packages are filtered by the current search text and matched to the cache by
                // billid rather than projectid.
                var result = apiProjectBusiness.GetSetmealList(ProjectName);
                if (result.Success)
                {
                    var projectlist = result.Data as List<t_project_infoDto>;
                    ProjectList = projectlist?.ToObservableCollection();
                    //如果派工有多的项目绑定回之前数量
                    foreach (var item in ProjectList)
                    {
                        // Restores a package count from the cache; for example a cached entry with
                        // id B1 and purchaseqty 2 makes package B1 show 2 again after the list is
                        // rebuilt.
                        var temp = cacheInfos.FirstOrDefault(i => i.id == item.billid);
                        if (temp!=null)
                        {
                            item.purchaseqty = temp.purchaseqty;
                        }
                    }
                }
            }
            else
            {
                // Projects are filtered by type and search text; existing dispatch rows are not
                // touched by a new search.
                var list = projectBusiness.GetProjectList(type, ProjectName);
                ProjectList = list?.ToObservableCollection();
                //如果派工有多的项目绑定回之前数量
                foreach (var item in ProjectList)
                {
                    // Restores a single project's count by projectid, the id under which
                    // ActionProjectCountCommand caches it.
                    var temp = cacheInfos.FirstOrDefault(i => i.id == item.projectid);
                    if (temp != null)
                    {
                        item.purchaseqty = temp.purchaseqty;
                    }
                }
            }
            // Re-enabled so later count changes from the user create rows again.
            isadd = true;
        }



        /// <summary>
        /// 选择项目类型
        /// </summary>
        private void ActionSelectedProjectTypeCommand(t_bi_project_typeDto selectItem)
        {
            // Kept for every later search, so the type filter persists across searches and count
            // changes.
            SelectProjectType = selectItem;
            //切换分类重置数量
            if (SelectProject != null)
            {
                // Zeroes counts on the previously selected object only; cacheInfos and rows stay,
                // and the reload below builds fresh objects whose counts come from the cache.
                SelectProject.HCpurchaseqty = 0;
                SelectProject.purchaseqty = 0;
            }
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 数量加行为
        /// </summary>
        private void ActionAddCountCommand(t_project_infoDto selectProject)
        {
            // No upper limit is checked here; the count alone changes.
            selectProject.purchaseqty += 1;
        }

        /// <summary>
        /// 数量减行为
        /// </summary>
        private void ActionSubCountCommand(t_project_infoDto selectProject)
        {
            // A count of zero is the floor, so nothing is removed or cached below zero.
            if(selectProject.purchaseqty==0)
            {
                return;
            }
            // A package count drops by one but every row carrying this package's billid as mbillid
            // is removed at once.
            if (!String.IsNullOrWhiteSpace(selectProject.billid))//套餐
            {
                var r = ProjectRelatedTechnicianList.Where(i => i.mbillid == selectProject.billid).ToList();
                // With no rows for the package, the count is left unchanged.
                if (r == null || r.Count() == 0)
                {
                    return;
                }
                // Removal runs backwards over a separate list, so the collection being changed is
                // never the one being iterated.
                for (int i = r.Count - 1; i >= 0; i--)
                {
                    ProjectRelatedTechnicianList.Remove(r[i]);
                }
                selectProject.purchaseqty -= 1;
            }
            else//商品  技师限制 无商品派工的时候
            {
                selectProject.purchaseqty -= 1;
                // The last row for this project is removed; if none exists LastOrDefault gives
                // null and Remove removes nothing.
                ProjectRelatedTechnicianList.Remove(ProjectRelatedTechnicianList.LastOrDefault(i => i.ProjectId == selectProject.projectid));
            }


            //最后一笔中项目删除数据
            if (selectProject.purchaseqty == 0)
            {

                // At zero the cache entry is dropped so a later search does not bring the count
                // back.
                if (!string.IsNullOrWhiteSpace(selectProject.billid))
                {
                    cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectProject.billid));
                }
                else
                {
                    cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectProject.projectid));
                }
            }
        }



        /// <summary>
        /// 选择项目
        /// </summary>
        private void ActionSelectProjectCommand(t_project_infoDto selectItem)
        {
            // Only records the selection; the row list is not changed.
            SelectProject = selectItem;
        }


        /// <summary>
        /// 钟点方式选择
        /// </summary>
        private void ActionClockWayCommand(string selectProjectId)
        {
            //派工类型
            if (ProjectRelatedTechnicianList.Where(i => i.ProjectId == selectProjectId).Count() > 0)
            {
                // Each row for the project is updated from its own checked clock way, since every
                // row has its own radio group.
                foreach (var item in ProjectRelatedTechnicianList.Where(i => i.ProjectId == selectProjectId))//选中某行
                {
                    // A return here also skips every remaining row for the project.
                    if (item == null)
                    {
                        return;
                    }
                    // The checked ClockWay is the one bound to the row's selected radio button;
                    // with none checked the method stops.
                    var temp = item.ClockWays.FirstOrDefault(i => i.IsChecked);//获得改行选中的钟点方式
                    if (temp == null)
                    {
                        return;
                    }
                    //存入需要
                    if (temp.ClockWayEnum == ClockWayEnum.轮钟)
                    {
                        // 轮钟 shows the level and sex filters, hides the technician picker and
                        // closes the technician popup.
                        item.LevelAnSexVisibility = Visibility.Visible;
                        item.TechnicianVisibility = Visibility.Collapsed;
                        item.UserIsOpen = false;
                    }
                    else
                    {
                        item.LevelAnSexVisibility = Visibility.Collapsed;
                        item.TechnicianVisibility = Visibility.Visible;
                    }
                    //存入钟点方式     
                    if (temp.ClockWayEnum == ClockWayEnum.Call钟)//如果钟点方式是Call钟 则选择Call单技师
                    {
                        // Call钟 offers technicians with tstatus 1, 2, 3, 5 or 6; other clock ways
                        // offer 0 and 4, plus 5 and 6 when dclockservicetid is 1.
                        item.DisPlayTechnicianList = item.TechnicianList.Where(i => i.tstatus == 1 || i.tstatus == 2 || i.tstatus == 3 || i.tstatus == 6 || i.tstatus == 5).ToObservableCollection();
                    }
                    else
                    {
                        if(_BaseBusiness.dclockservicetid==1)
                        {
                            item.DisPlayTechnicianList = item.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4 ||i.tstatus==5 || i.tstatus == 6).ToObservableCollection();
                        }
                        else
                        {
                            item.DisPlayTechnicianList = item.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4).ToObservableCollection();
                        }
                    }
                    // Stored on the row so ActionUserTextChangedCommand and ActionOkCommand can
                    // read the clock way without scanning ClockWays.
                    item.SelectClockWay = temp.ClockWayEnum;

                    // Price and minutes are set only for rows not created from a package; package
                    // rows keep the package pricing.
                    var selectproject = ProjectList.FirstOrDefault(i => i.projectid == selectProjectId);
                    if (String.IsNullOrWhiteSpace(item.mbillid) && selectproject != null)//非套餐商品
                    {
                        // Price is written on the shared project, so with several rows the last
                        // one wins: rows on 点钟 then 选钟 leave Price at xprice.
                        switch (temp.ClockWayEnum)
                        {
                            case ClockWayEnum.轮钟:
                                selectproject.Price = selectproject.lprice; break;
                            case ClockWayEnum.点钟:
                                selectproject.Price = selectproject.dprice; break;
                            case ClockWayEnum.Call钟:
                                selectproject.Price = selectproject.cprice; break;
                            case ClockWayEnum.选钟:
                                selectproject.Price = selectproject.xprice; break;
                        }
                        // smin and jmin are copied from the project into the row on each clock way
                        // change.
                        item.Min = selectproject.smin;
                        item.JMin = selectproject.jmin;
                    }
                }
            }
            else
            {
                //选择钟点方式->默认选中项目->找到项目相关属性  这儿是不限技师的情况下处理
                SelectProjectRelatedTechnician = ProjectRelatedTechnicianList.FirstOrDefault(i => i.ProjectId == selectProjectId);
                if (SelectProjectRelatedTechnician == null)
                {
                    return;
                }
                //选钟有 存放需要
                var projectTime = SelectProjectRelatedTechnician.ClockWays.FirstOrDefault(i => i.IsChecked);
                if (projectTime == null)
                {
                    return;
                }
                //存入需要
                if (projectTime.ClockWayEnum == ClockWayEnum.轮钟)
                {
                    SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Visible;
                    SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Collapsed;
                }
                else
                {
                    SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Collapsed;
                    SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Visible;
                }
                //存入钟点方式     
                if (projectTime.ClockWayEnum == ClockWayEnum.Call钟)//如果钟点方式是Call钟 则选择Call单技师
                {
                    SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == 1 || i.tstatus == 2 || i.tstatus == 3 || i.tstatus==6 || i.tstatus == 5).ToObservableCollection();
                }
                else
                {
                    if (_BaseBusiness.dclockservicetid == 1)
                    {
                        SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4|| i.tstatus == 5|| i.tstatus == 6).ToObservableCollection();
                    }
                    else
                    {
                        SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4).ToObservableCollection();
                    }
                }
                SelectProjectRelatedTechnician.SelectClockWay = projectTime.ClockWayEnum;

                //绑定价格
                var selectproject = ProjectList.FirstOrDefault(i => i.projectid == selectProjectId);
                switch (projectTime.ClockWayEnum)
                {
                    case ClockWayEnum.轮钟:
                        selectproject.Price = selectproject.lprice; break;
                    case ClockWayEnum.点钟:
                        selectproject.Price = selectproject.dprice; break;
                    case ClockWayEnum.Call钟:
                        selectproject.Price = selectproject.cprice; break;
                    case ClockWayEnum.选钟:
                        selectproject.Price = selectproject.xprice; break;
                }
                SelectProjectRelatedTechnician.Min = selectproject.smin;
                SelectProjectRelatedTechnician.JMin = selectproject.jmin;
            }
        }



        /// <summary>
        /// 选择技师
        /// </summary>
        private void ActionSelectProjectRelatedTechnicianCommand(ProjectRelatedTechnicianDto selectItem)
        {
            // Stored so the view can track the active row; no filtering happens here.
            SelectProjectRelatedTechnician = selectItem;

        }
        /// <summary>
        /// 项目派工数量发生改变
        /// </summary>
        private void ActionProjectCountCommand(t_project_infoDto selectItem)
        {
            // False only while ActionSearchQueryCommand restores counts from the cache.
            if (!isadd)
            {
                return;
            }
            // A package with a positive count records its count under its billid with type 1, the
            // type ActionOkCommand later reads to build package summary rows.
            if (!String.IsNullOrWhiteSpace(selectItem.billid) && selectItem.purchaseqty > 0)//套餐
            {
                var temp = cacheInfos.FirstOrDefault(i => i.id == selectItem.billid);
                if (temp == null)
                {
                    cacheInfos.Add(new CacheInfo()
                    {
                        id = selectItem.billid,
                        purchaseqty = selectItem.purchaseqty,
                        type = 1
                    });
                }
                else
                {
                    temp.purchaseqty = selectItem.purchaseqty;
                }
                // The package's items are fetched on every count change for that package and each
                // is expanded into rows below.
                var result = apiProjectBusiness.GetSetmealDetails(selectItem.billid);
                if (result.Success)
                {
                    var prolist = result.Data as List<t_project_infoDto>;
                    for (int i = 0; i < prolist.Count; i++)
                    {
                        // Each item yields qty rows; for example items A with qty 2 and B with qty
                        // 1 produce three recursive calls and three rows.
                        for (int j = 0; j < (prolist[i].qty); j++)//单品数量倍数
                        {
                            //调用单品逻辑
                            prolist[i].purchaseqty = 1;
                            // Items are forced to count 1 and tsflag 1 so each recursive call adds
                            // exactly one clocked row with a default clock way.
                            prolist[i].tsflag = 1;
                            if (i == 0)
                            {
                                // The first item's rows show the package header, marked by
                                // TCGBVisibility.
                                prolist[i].TCGBVisibility = Visibility.Visible;
                            }
                            else
                            {
                                prolist[i].TCGBVisibility = Visibility.Collapsed;
                            }
                            if (i == prolist.Count - 1)
                            {
                                // Only the last item's rows get TCVisibility Visible;
                                // ActionOkCommand uses that row to copy technician, bed and
                                // remarks into the package summary.
                                prolist[i].TCVisibility = Visibility.Visible;
                            }
                            else
                            {
                                prolist[i].TCVisibility = Visibility.Collapsed;
                            }
                            // Recursion enters the single-project branch, since item purchaseqty
                            // is 1 and billid on the item decides the branch.
                            ActionProjectCountCommand(prolist[i]);
                        }
                    }
                }
            }
            else//单品
            {
                // Making the changed project the selection lets ActionSelectedProjectTypeCommand
                // reset it later.
                SelectProject = selectItem;
                if (SelectProject == null)//防止没有选中项目出错
                {
                    return;
                }
                if (selectItem.purchaseqty == 0)
                {
                    return;
                }
                // HCpurchaseqty is the count rows already exist for; when the count drops below
                // it, the two are synced and no row is added, e.g. HC 3 and count 2 become HC 2.
                if (selectItem.HCpurchaseqty > selectItem.purchaseqty)
                {

                    selectItem.HCpurchaseqty = selectItem.purchaseqty;
                    return;
                }
               
                if (selectItem.purchaseqty <= 0)//派工数量-为0
                {
                    selectItem.HCpurchaseqty = selectItem.purchaseqty;
                    if (ProjectRelatedTechnicianList == null)
                    {
                        return;
                    }
                    //派工数量 - 时删除
                    var temp = ProjectRelatedTechnicianList.FirstOrDefault(i => i.ProjectId == selectItem.projectid);
                    ProjectRelatedTechnicianList.Remove(temp);
                }
                else if (selectItem.purchaseqty > 0)
                {
                    // Items expanded from a package carry mbillid and are cached through the
                    // package entry, so only standalone projects get their own type 0 entry.
                    if (String.IsNullOrWhiteSpace(selectItem.mbillid))//不是套餐调用的
                    {
                        var temp = cacheInfos.FirstOrDefault(i => i.id == selectItem.projectid);
                        //选中加
                        if (temp == null)
                        {
                            cacheInfos.Add(new CacheInfo()
                            {
                                id = selectItem.projectid,
                                purchaseqty = selectItem.purchaseqty,
                                type = 0
                            });
                        }
                        else
                        {
                            temp.purchaseqty = selectItem.purchaseqty;
                        }
                    }
                    // The first added unit creates the row collection.
                    if (ProjectRelatedTechnicianList == null)
                    {
                        ProjectRelatedTechnicianList = new ObservableCollection<ProjectRelatedTechnicianDto>();
                    }
                    //存放等级列表
                    if (this.TechnicianLeveList != null)
                    {
                        // Every level is stamped before cloning; the group name includes the
                        // current row count, e.g. project P1 named Foot with two rows yields
                        // P1LevelFoot2, so each row's radio buttons form their own group.
                        foreach (var item in this.TechnicianLeveList)
                        {
                            item.ProjectId = selectItem.projectid;
                            item.ProjectName = selectItem.name;
                            item.groupName = selectItem.projectid + "Level" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ;
                        }
                    }
                    //获取可用技师列表
                    var result = apiUserBusiness.GetUserList(selectItem.projectid, 1);
                    List<t_technician_infoDto> technicianList = null;
                    if (result.Success)
                    {
                        technicianList = result.Data as List<t_technician_infoDto>;
                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }
                    //获取推荐人列表
                    var temp1 = technicianBusiness.GetTJList().ToObservableCollection<object>();
                    // A blank entry with empty userid and name is appended to the referee list.
                    temp1.Add(new { userid = "", name = "" });
                    //初始化派工行数据
                    ProjectRelatedTechnicianDto vm = new ProjectRelatedTechnicianDto()
                    {
                        ProjectId = selectItem.projectid,
                        ProjectName = selectItem.name,
                        IstsflagVisibility= selectItem.tsflag==1?Visibility.Visible:Visibility.Collapsed,
                        mbillid=selectItem.mbillid,
                        //钟点初始化显示
                        ClockWays = new ObservableCollection<ClockWay>
                    {
                        new ClockWay()
                        {
                            // All four clock ways of a row share one group name built from project
                            // id, name and row count, keeping one choice per row.
                            groupName = selectItem.projectid + "Clock" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                            ProjectId = selectItem.projectid,
                            ClockName = "轮钟",
                            ClockWayEnum = ClockWayEnum.轮钟,
                            IsChecked = false
                        },
                        new ClockWay()
                        {
                             groupName = selectItem.projectid + "Clock" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                            ProjectId = selectItem.projectid,
                            ClockName = "点钟",
                            ClockWayEnum = ClockWayEnum.点钟,
                            IsChecked = false
                        },
                        new ClockWay()
                        {
                             groupName = selectItem.projectid + "Clock" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                            ProjectId = selectItem.projectid,
                            ClockName = "Call钟",
                            ClockWayEnum = ClockWayEnum.Call钟,
                            IsChecked = false
                        },
                        new ClockWay()
                        {
                             groupName = selectItem.projectid + "Clock" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                            ProjectId = selectItem.projectid,
                            ClockName = "选钟",
                            ClockWayEnum = ClockWayEnum.选钟,
                            IsChecked = false
                        }
                    },
                        TechnicianSexList = new ObservableCollection<TechnicianSex>
                        {
                            new TechnicianSex()
                            {
                                 // Sex choice defaults to 不限 with SextValue -1; the three options
                                 // share one group name per row in the same way as the clock ways.
                                 groupName = selectItem.projectid + "Sex" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                                IsChecked =true,
                                ProjectId = selectItem.projectid,
                                SexName ="不限",
                                SextValue=-1
                            },
                             new TechnicianSex()
                            {
                                 groupName = selectItem.projectid + "Sex" + selectItem.name +ProjectRelatedTechnicianList.Count().ToString() ,
                                IsChecked =false,
                                ProjectId = selectItem.projectid,
                                SexName ="男",
                                SextValue=1
                            },
                              new TechnicianSex()
                            {
                                groupName = selectItem.projectid + "Sex" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString() ,
                                IsChecked =false,
                                ProjectId = selectItem.projectid,
                                SexName ="女",
                                SextValue=0
                            },
                        },
                        TechnicianlevelList = TechnicianLeveList.DeepClone(),
                        DisPlayTechnicianList = technicianList.ToObservableCollection(),
                        TechnicianList = technicianList,
                        SelectProject = selectItem,
                        RefereesList = temp1,
                        handCardList = HandcardList,
                        TCVisibility = selectItem.TCVisibility,
                        TCGBVisibility=selectItem.TCGBVisibility
                    };

                    //床位初始化
                    if (_BaseBusiness.OperationMode == "0")
                    {
                        // Beds with bedstatus 2 are left out; if exactly one remains it is
                        // selected for the row.
                        vm.DisPlaybedList = (roombedList ?? new List<t_room_bedDto>()).Where(i=>i.bedstatus!=2).ToObservableCollection<object>();
                        if (((ObservableCollection<object>)vm.DisPlaybedList).Count == 1)
                        {
                            vm.Selectbed = ((ObservableCollection<object>)vm.DisPlaybedList).FirstOrDefault();
                        }
                    }

                    // CheckedSHX can be shown only when pgnotid is 1 and the item is a clocked
                    // service.
                    if (_BaseBusiness.pgnotid == 1 && selectItem.tsflag == 1)
                    {
                        vm.CheckedSHXVisibility = Visibility.Visible;
                    }
                    // In hand-card mode the card from the constructor is preset on each row.
                    if (_isHandCardMode)
                    {
                        vm.SelectHandCard = selectHandCardInfo;
                    }
                    //计钟服务判断
                    if (selectItem.tsflag == 1)
                    {
                        //钟点设置默认选中
                        switch (_BaseBusiness.ClockUpInClockType)
                        {
                            // ClockUpInClockType 0 to 3 picks 轮钟, 选钟, 点钟 or Call钟; any other value
                            // leaves no clock way checked and SelectClockWay unset.
                            case 0:
                                vm.SelectClockWay = ClockWayEnum.轮钟;
                                vm.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.轮钟).IsChecked = true;
                                break;
                            case 1:
                                vm.SelectClockWay = ClockWayEnum.选钟;
                                vm.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.选钟).IsChecked = true;
                                break;
                            case 2:
                                vm.SelectClockWay = ClockWayEnum.点钟;
                                vm.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.点钟).IsChecked = true;
                                break;
                            case 3:
                                vm.SelectClockWay = ClockWayEnum.Call钟;
                                vm.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.Call钟).IsChecked = true;
                                break;
                        }
                    }
                    else
                    {
                        //不计钟服务--默认选择
                        vm.SelectClockWay = ClockWayEnum.不计钟;
                        // A non-clocked item gets 不计钟 with CheckedSHX set, which lets
                        // ActionOkCommand accept the row without a technician.
                        vm.CheckedSHX = true;
                    }

                    //插入数据
                    ProjectRelatedTechnicianList.Add(vm);

                    // Recorded after the row is added, so the next change can tell whether the
                    // count rose or fell.
                    selectItem.HCpurchaseqty = selectItem.purchaseqty;

                    // A clocked row with a preset clock way other than 轮钟 needs its technician
                    // filter and price set, and ActionClockWayCommand does that for every row of
                    // the project.
                    if (vm.SelectClockWay != ClockWayEnum.轮钟 && selectItem.tsflag == 1)
                    {
                        ActionClockWayCommand(vm.ProjectId);
                    }
                }
            }
        }


        /// <summary>
        /// 选择技师
        /// </summary>
        private void ActionSelectTechnicianCommand(string obj)
        {

        }




        /// <summary>
        /// 厨打点单
        /// </summary>
        /// <param name="setProductListDto"></param>
        private static void KitchenPrintTickInfo(SetProductListDto setProductListDto)
        {
            //获取下单的打印机列表
            var kitchenList = kitchenBusiness.GetKitchenListByProduct();
            // With no kitchen printers configured nothing is printed.
            if (kitchenList == null || kitchenList.Count == 0)
            {
                return;
            }
            foreach (var item in kitchenList)
            {
                // ProductTypeId is a comma-separated list of type ids; e.g. "A,B" routes every
                // product whose typeid is A or B to this printer.
                var TempProTypeIds = item.ProductTypeId.Split(',');
                var TempprinterProductList = setProductListDto.productlist.Where(i => TempProTypeIds.Contains(i.typeid));
                // Printers with no matching products are skipped.
                if (TempprinterProductList == null || TempprinterProductList.Count() == 0)
                {
                    continue;
                }
                var printprnSendModelDto = new PrnSendModelDto();
                // The send model carries the printer's copy count and is marked as a first print,
                // not a reprint.
                printprnSendModelDto.PrnTicketNums = item.PrintTimes;
                printprnSendModelDto.TicketRePrint = false;
                // A clone is changed per printer, so the shared sysPrnParam keeps its own width
                // and port settings.
                var GeneralPurposePrinter = _BaseBusiness.sysPrnParam.DeepClone();
                GeneralPurposePrinter.PrnWordWidth = item.PageCharNum.ToString();
                // PrinterPortType 0 selects the 网口 port type; any other value selects 驱动打印.
                GeneralPurposePrinter.PrnPortType = item.PrinterPortType == 0 ? "网口" : "驱动打印";
                // PrintWay 1 prints one ticket of all matching products titled with the printer
                // name; any other value prints one ticket per product titled with PrintTitle.
                if (item.PrintWay == 1)//整单
                {
                    var printInfo = printModelHelper.MakeCDDTickInfo(item.Name, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark,
                        TempprinterProductList.ToList(), GeneralPurposePrinter, printprnSendModelDto);
                    // The static helper fields are used because this method is static and cannot
                    // reach the instance business objects.
                    TmpprnModelBusiness.PrnGeneralPurposeTickInfo(printInfo, GeneralPurposePrinter, printprnSendModelDto, item);
                }
                else//分单
                {
                    foreach (var item2 in TempprinterProductList)
                    {
                        var temp = new List<SetProductInfoDto>();
                        temp.Add(item2);
                        var printInfo = printModelHelper.MakeCDDTickInfo(item.PrintTitle, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark,
                        temp, GeneralPurposePrinter, printprnSendModelDto);
                        TmpprnModelBusiness.PrnGeneralPurposeTickInfo(printInfo, GeneralPurposePrinter, printprnSendModelDto, item);
                    }
                }
            }
        }
        /// <summary>
        /// Validates the rows, prints kitchen tickets, appends package summary rows to the row list
        /// and closes; any exception shows a message, is logged and leaves the dialog open.
        /// </summary>
        private void ActionOkCommand(string obj)
        {
            try
            {
                // Confirming with no rows is refused before anything is printed.
                if (ProjectRelatedTechnicianList == null || ProjectRelatedTechnicianList.Count == 0)
                {
                    CMessageBox.Show("请添加项目");
                    return;
                }
                // A row needs a technician unless CheckedSHX is set or its clock way is 轮钟.
                if (ProjectRelatedTechnicianList.Any(i => i.SelectTechnician == null && !i.CheckedSHX && i.SelectClockWay != ClockWayEnum.轮钟))
                {
                    CMessageBox.Show("请选择技师");
                    return;
                }
                //获取所有商品生成打印
                List<ApiGetSendItemDto> projectList = new List<ApiGetSendItemDto>();
                // One request entry with qty 1 is built per row, so two rows of the same project
                // send two entries.
                foreach (var item in ProjectRelatedTechnicianList)
                {
                    if (item.SelectProject != null)
                    {
                        ApiGetSendItemDto temp = new ApiGetSendItemDto()
                        {
                            projectid = item.SelectProject.projectid,
                            qty = 1
                        };
                        projectList.Add(temp);
                    }
                }
                if (projectList != null && projectList.Count() > 0)
                {
                    List<ProjectSendItemDto> itemlist = new List<ProjectSendItemDto>();
                    // The server returns the product lines tied to these projects, which are
                    // printed as kitchen tickets below.
                    var result = apiRoomBusiness.GetProjectSendInfo(projectList);
                    if (result.Success)
                    {
                        itemlist = (List<ProjectSendItemDto>)result.Data;
                        // _room may be null, in which case the ticket's roomid and roomname are
                        // null.
                        var room = _room;
                        if (itemlist != null && itemlist.Count() > 0)
                        {
                            SetProductListDto sendProduct = new SetProductListDto()
                            {
                                roomid = room?.roomid,
                                roomname = room?.name
                            };
                            sendProduct.productlist = new List<SetProductInfoDto>();
                            foreach (var serverItem in itemlist)
                            {
                                // Each line is printed with a [赠] name prefix, discount 100 and
                                // zero points, using the server's price, amount and quantity.
                                sendProduct.productlist.Add(new SetProductInfoDto
                                {
                                    amt = serverItem.amt,
                                    discount = 100,
                                    paystatus = 0,
                                    paytype = 0,

                                    point = 0,
                                    price = serverItem.sellprice,
                                    productid = serverItem.productid,
                                    productname = "[赠]" + serverItem.productname,
                                    qty = serverItem.qty,
                                    typeid = serverItem.typeid,
                                    typename = serverItem.typename,
                                    dscflag = serverItem.dscflag,
                                    presentflag = serverItem.presentflag,
                                });
                            }
                            // Printing happens only when the server returned at least one line.
                            KitchenPrintTickInfo(sendProduct);
                        }
                    }
                }
                //获取套餐商品生成打印
                var result1 = apiProjectBusiness.GetSetmealList("");
                if (result1.Success)
                {
                    var projectlist = result1.Data as List<t_project_infoDto>;
                    ObservableCollection<t_project_infoDto> dispalyprojectlist = projectlist?.ToObservableCollection();
                    foreach (var item in cacheInfos.Where(i => i.type == 1))
                    {
                        var temp = dispalyprojectlist.FirstOrDefault(i => i.billid == item.id);//套餐单号
                        // The row with TCVisibility Visible is the last item row of that package,
                        // from which the summary copies technician, bed, hand card and remarks.
                        var temp1 = ProjectRelatedTechnicianList.FirstOrDefault(i => i.mbillid == item.id && i.TCVisibility == Visibility.Visible);//派工单项目列表

                        var TempItem = new ProjectRelatedTechnicianDto();
                        // The summary row takes the package Price as Amt and the cached count as
                        // qty, e.g. two units of a package priced 200 give Amt 200 and qty 2.
                        TempItem.Amt = temp.Price;
                        TempItem.billid = item.id;
                        TempItem.ProjectName = temp.name;
                        TempItem.qty = item.purchaseqty;
                        if (temp1 != null)
                        {
                            TempItem.SelectTJTid = temp1.SelectTJTid;
                            TempItem.SelectTid = temp1.SelectTid;
                            TempItem.Remarks = temp1.Remarks;
                            TempItem.Selectbedid = temp1.Selectbedid;
                            TempItem.SelectReferees = temp1.SelectReferees;
                            TempItem.refjobid = temp1.refjobid;
                            TempItem.Min = temp1.Min;
                            TempItem.SelectHandCard = temp1.SelectHandCard;
                            TempItem.Remarks = temp1.Remarks;
                            TempItem.refname = temp1.refname;
                            TempItem.Selectbed = temp1.Selectbed;
                        }
                        

                        // Summary rows are added to the same list the caller reads after close,
                        // alongside the per-item rows.
                        ProjectRelatedTechnicianList.Add(TempItem);
                    }
                }
                // Closing happens only after printing and summary rows are done.
                _OkcloseAction.Invoke();

            }
            catch (Exception ex)
            {
                // The exception message is shown and logged; rows and summaries added before the
                // exception stay in the list.
                CMessageBox.Show(ex.Message);
                Log4NetService.NotesToFile("获取技师失败" + ex.Message);
            }

        }
        /// <summary>
        /// 删除项目
        /// </summary>
        private void ActionDelectProjectCommand(ProjectRelatedTechnicianDto selectitem)
        {
            // Deleting any row of a package removes all rows with that mbillid and lowers the
            // package count by one.
            if (!String.IsNullOrWhiteSpace(selectitem.mbillid))
            {
                var tempnum = ProjectRelatedTechnicianList.Where(i => i.mbillid == selectitem.mbillid)?.ToList();
                if (tempnum == null || tempnum.Count() == 0)
                {
                    return;
                }
                // Removal runs backwards over a separate list so the collection is not changed
                // while being iterated.
                for (int i = tempnum.Count - 1; i >= 0; i--)
                {
                    ProjectRelatedTechnicianList.Remove(tempnum[i]);
                }
                var selectproject = ProjectList.FirstOrDefault(i => i.billid == selectitem.mbillid);
                // The count is lowered only when the package is in the current list with a
                // positive count; at zero its cache entry is dropped.
                if (selectproject != null && selectproject.purchaseqty > 0)
                {
                    selectproject.purchaseqty -= 1;
                    if (selectproject.purchaseqty == 0)
                    {
                        cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectproject.billid));
                    }
                }

            }
            else
            {
                // A single row is removed and the project count lowered; HCpurchaseqty is not
                // changed here, so with HC 2 and count now 1 the next count change only syncs HC
                // to 1.
                ProjectRelatedTechnicianList.Remove(selectitem);
                var selectproject = ProjectList.FirstOrDefault(i => i.projectid == selectitem.ProjectId);
                if (selectproject != null && selectproject.purchaseqty > 0)
                {
                    selectproject.purchaseqty -= 1;
                    if (selectproject.purchaseqty == 0)
                    {
                        // The cache entry goes at zero so a later search shows the project with no
                        // count.
                        cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectproject.projectid));
                    }
                }
            }
        }


        /// <summary>
        /// 手牌变化事件 提示
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Blank text clears the row's hand card and closes the suggestion popup.
            if (String.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewHandCardNo))
            {
                projectRelatedTechnicianDto.IsOpen = false;
                projectRelatedTechnicianDto.SelectHandCard = null;
                return;
            }
            // Rows created in hand-card mode or after a failed load have no list to search.
            if (projectRelatedTechnicianDto.handCardList == null)
            {
                return;
            }
            // Suggestions are hand cards whose number contains the text, shortest first; e.g. "12"
            // lists 12 before 112 and 1203.
            projectRelatedTechnicianDto.HandCardList = projectRelatedTechnicianDto.handCardList.Where(i => i.handcardno.Contains(projectRelatedTechnicianDto.NewHandCardNo)).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
            if (projectRelatedTechnicianDto.HandCardList != null && projectRelatedTechnicianDto.HandCardList.Any())
            {
                projectRelatedTechnicianDto.IsOpen = true;
                return;
            }
            projectRelatedTechnicianDto.IsOpen = false;
        }
        /// <summary>
        /// 手牌回车事件
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            if (String.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewHandCardNo))
            {
                projectRelatedTechnicianDto.IsOpen = false;
                projectRelatedTechnicianDto.SelectHandCard = null;
                return;
            }
            if (projectRelatedTechnicianDto.handCardList == null)
            {
                return;
            }
            // Enter matches snnum exactly rather than handcardno, and the popup opens only when
            // more than one card matches.
            projectRelatedTechnicianDto.HandCardList = projectRelatedTechnicianDto.handCardList.Where(i => i.snnum == projectRelatedTechnicianDto.NewHandCardNo).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
            if (projectRelatedTechnicianDto.HandCardList != null && projectRelatedTechnicianDto.HandCardList.Any() && projectRelatedTechnicianDto.HandCardList.Count() > 1)
            {
                projectRelatedTechnicianDto.IsOpen = true;
                return;
            }
            projectRelatedTechnicianDto.IsOpen = false;
        }


        /// <summary>
        /// 技师搜索文本框回车事件
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionUserTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Blank text clears the row's technician and closes the popup.
            if (String.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewUserName))
            {
                projectRelatedTechnicianDto.UserIsOpen = false;
                projectRelatedTechnicianDto.SelectTechnician = null;
                return;
            }
            if (projectRelatedTechnicianDto.TechnicianList == null)
            {
                return;
            }
            // Technicians whose name or code contains the text, ignoring case, are listed by code
            // length; the popup opens only with more than one match.
            projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.name.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower()) || i.code.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower())).OrderBy(i => i.code.Length)?.ToObservableCollection();
            if (projectRelatedTechnicianDto.DisPlayTechnicianList != null && projectRelatedTechnicianDto.DisPlayTechnicianList.Any() && projectRelatedTechnicianDto.DisPlayTechnicianList.Count() > 1)
            {
                projectRelatedTechnicianDto.UserIsOpen = true;
                return;
            }
            projectRelatedTechnicianDto.UserIsOpen = false;
        }
        /// <summary>
        /// 技师搜索框变动
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionUserTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Rows without a technician list are left alone.
            if (projectRelatedTechnicianDto.TechnicianList == null)
            {
                return;
            }
            //设置恢复；
            if (projectRelatedTechnicianDto.SelectClockWay == ClockWayEnum.Call钟)//如果钟点方式是Call钟 则选择Call单技师
            {
                // The list is first rebuilt from the clock way's status filter, as in
                // ActionClockWayCommand, so a shorter search text widens the results again.
                projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == 1 || i.tstatus == 2 || i.tstatus == 3 || i.tstatus == 6 || i.tstatus == 5).ToObservableCollection();
            }
            else
            {
                if (_BaseBusiness.dclockservicetid == 1)
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4 || i.tstatus == 5 || i.tstatus == 6).ToObservableCollection();
                }
                else
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == 0 || i.tstatus == 4).ToObservableCollection();
                }
            }
            //查出对应的对象
            var temp = projectRelatedTechnicianDto.DisPlayTechnicianList.Where(i => i.name.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower()) || i.code.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower()))
                .OrderBy(i => i.code.Length)?.ToObservableCollection();
            if (temp != null && temp.Any())
            {
                projectRelatedTechnicianDto.DisPlayTechnicianList = temp;
                projectRelatedTechnicianDto.UserIsOpen = true;
                return;
            }
            projectRelatedTechnicianDto.UserIsOpen = false;
        }

        /// <summary>
        /// 文本框焦点获取全选操作
        /// </summary>
        /// <param name="obj"></param>
        private void ActionUserTextChanged1Command(object obj)
        {
            // The command parameter is expected to be the TextBox that took focus.
            TextBox textBox = obj as TextBox;
            if (textBox != null)
            {
                // SelectAll is queued at ContextIdle so it runs after WPF finishes its own focus
                // and mouse handling, which would otherwise undo the selection.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => textBox.SelectAll()),
                    System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
        }
        /// <summary>
        /// 切换打印复选事件
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // The value is saved under code Dispatchflag as a MemoryParam for the current SID and
            // SPID, the same code the constructor reads.
            var temp = new t_bi_parameter()
            {
                code = "Dispatchflag",
                sid = _BaseBusiness.SID,
                spid = _BaseBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            paramBusiness.UpdateParameter(temp);
        }
        #endregion

        /// <summary>
        /// Static helpers shared by all instances, needed because KitchenPrintTickInfo is static.
        /// </summary>
        static IKitchenBusiness kitchenBusiness = new KitchenBusiness();
        static PrintModelHelper printModelHelper = new PrintModelHelper();
        static IPrnModelBusiness TmpprnModelBusiness = new PrnModelBusiness();

    }
}
