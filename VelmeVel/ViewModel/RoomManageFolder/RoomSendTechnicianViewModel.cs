/*
 * Runs a dispatch dialog that lets staff choose service projects or set packages for one room or
 * hand card, and attach one technician row (ProjectRelatedTechnicianDto) to each purchased unit.
 * The constructor loads project types, technician levels, rooms or hand cards, the room's beds and
 * the two print parameters, then runs the first project search. A quantity change on a project
 * goes through ActionProjectCountCommand, which expands a set into its child projects and adds one
 * row per unit; cacheInfos keeps purchased counts so a new search can restore them. The clock-way,
 * technician, hand-card and referrer commands then adjust those rows. ActionOkCommand checks the
 * rows, prints kitchen tickets for gift products, appends one summary row per set and calls the
 * close callback.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.PrintModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomSendTechnicianViewModel : BaseViewModel
    {
        private ObservableCollection<t_bi_project_typeDto> m_ProjectTypeList;
        private ObservableCollection<t_project_infoDto> m_ProjectList;
        private t_project_infoDto m_SelectProject;
        private ObservableCollection<t_technician_levelDto> m_TechnicianLeveList;
        private string m_ProjectName;
        private ObservableCollection<ProjectRelatedTechnicianDto> m_ProjectRelatedTechnicianList;
        private ProjectRelatedTechnicianDto m_SelectProjectRelatedTechnician;
        /// <summary>
        /// Holds room DTOs typed as object; in hand-card mode it is filled from
        /// roomBusines.GetRoomList, either with one room or with all rooms.
        /// </summary>
        private ObservableCollection<object> m_RoomList;
        private string m_SelectRoomId;
        /// <summary>
        /// In hand-card mode this and _room are set together when the hand card already has a
        /// roomid, so the room shown and the room used for beds and tickets are the same.
        /// </summary>
        private object m_SelectRoom;
        /// <summary>
        /// Set once by the constructor. When true, every new row gets selectHandCardInfo as its
        /// SelectHandCard.
        /// </summary>
        private bool _isHandCardMode;
        /// <summary>
        /// The hand card passed to the constructor, possibly null. It is copied onto each new row
        /// and used to preselect a room.
        /// </summary>
        private t_handcard_infoDto selectHandCardInfo;
        /// <summary>
        /// Starts as the constructor's room argument. In hand-card mode it can be replaced by the
        /// room matching the card's roomid. It is later read for bed defaults, hand-card defaults
        /// and the room name on kitchen tickets.
        /// </summary>
        private t_room_infoDto _room;

        public ObservableCollection<t_bi_project_typeDto> ProjectTypeList
        {
            get { return m_ProjectTypeList; }
            set
            {
                m_ProjectTypeList = value;
                RaisePropertyChanged(() => ProjectTypeList);
            }
        }

        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return m_ProjectList; }
            set
            {
                m_ProjectList = value;
                RaisePropertyChanged(() => ProjectList);
            }
        }

        public t_project_infoDto SelectProject
        {
            get { return m_SelectProject; }
            set
            {
                m_SelectProject = value;
                RaisePropertyChanged(() => SelectProject);
            }
        }

        public ObservableCollection<t_technician_levelDto> TechnicianLeveList
        {
            get { return m_TechnicianLeveList; }
            set
            {
                m_TechnicianLeveList = value;
                RaisePropertyChanged(() => TechnicianLeveList);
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

        public ObservableCollection<ProjectRelatedTechnicianDto> ProjectRelatedTechnicianList
        {
            get { return m_ProjectRelatedTechnicianList; }
            set
            {
                m_ProjectRelatedTechnicianList = value;
                RaisePropertyChanged(() => ProjectRelatedTechnicianList);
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

        /// <summary>
        /// Becomes Visible only in OperationMode "0" with chescardflag 0. It starts Collapsed
        /// through m_BedVisibility.
        /// </summary>
        public Visibility BedVisibility
        {
            get { return m_BedVisibility; }
            set
            {
                m_BedVisibility = value;
                RaisePropertyChanged(() => BedVisibility);
            }
        }

        /// <summary>
        /// Visible only outside OperationMode "0" when no hand card mode is requested, that is,
        /// when the user picks a hand card per row.
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set
            {
                m_HandCardVisibility = value;
                RaisePropertyChanged(() => HandCardVisibility);
            }
        }

        /// <summary>
        /// 房间Visibility
        /// </summary>
        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged(() => RoomVisibility);
            }
        }

        public ObservableCollection<object> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }
        /// <summary>
        /// Uses a string property name instead of a lambda. Renaming the property means updating
        /// this literal too.
        /// </summary>
        public string SelectRoomId
        {
            get { return m_SelectRoomId; }
            set
            {
                m_SelectRoomId = value;
                RaisePropertyChanged("SelectRoomId");
            }
        }

        public object SelectRoom
        {
            get { return m_SelectRoom; }
            set
            {
                m_SelectRoom = value;
                RaisePropertyChanged("SelectRoom");
            }
        }

        /// <summary>
        /// "1" by default. ActionPrintClickCommand stores it as the Dispatchflag parameter, and the
        /// constructor reads it back from there.
        /// </summary>
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value;
                RaisePropertyChanged("PrintPT");
            }
        }

        /// <summary>
        /// Starts at 40. The constructor sets it to 0 together with collapsing RoomVisibility when
        /// room information is not shown.
        /// </summary>
        public int RoomHeight
        {
            get { return m_RoomHeight; }
            set
            {
                m_RoomHeight = value;
                RaisePropertyChanged("RoomHeight");
            }
        }
        /// <summary>
        /// Every assignment, including the one in the constructor, immediately writes the value
        /// back as the PGPrintCount parameter before raising the change. For example, a stored "3"
        /// is read, assigned, and saved again as "3".
        /// </summary>
        public int PrintCount
        {
            get { return m_PrintCount; }
            set
            {
                m_PrintCount = value;
                // Persisting happens before RaisePropertyChanged, so listeners see the new value
                // only after the parameter update has run.
                ActionPrintCountChanageCommand();
                RaisePropertyChanged("PrintCount");
            }
        }
        /// <summary>
        /// Filled only outside OperationMode "0" and outside hand-card mode; otherwise it stays
        /// null. It is handed to each row as handCardList and searched for default hand cards.
        /// </summary>
        public List<t_handcard_infoDto> HandcardList { get; set; }
        public t_handcard_infoDto SelectHandCard { get; set; }

        /// <summary>
        /// Remembers purchased quantities across searches. Entries with type 0 are keyed by
        /// projectid for standalone projects, and entries with type 1 by billid for set packages.
        /// ActionOkCommand turns the type 1 entries into set summary rows.
        /// </summary>
        private List<CacheInfo> cacheInfos = new List<CacheInfo>();

        /// <summary>
        /// Null until a type is clicked. In that case the search passes an empty type id.
        /// </summary>
        private t_bi_project_typeDto SelectProjectType { get; set; }
        /// <summary>
        /// Cleared by ActionSearchQueryCommand while it writes cached counts back into a fresh
        /// list. Any ActionProjectCountCommand call made meanwhile returns at once instead of
        /// adding rows.
        /// </summary>
        bool isadd = true;
        /// <summary>
        /// Each instance creates its own business objects. The three static fields below are shared
        /// by all instances because the static KitchenPrintTickInfo uses them.
        /// </summary>
        ComBusinessLayer.IBaseBusiness.IProjectBusiness projectBusiness = new ComBusinessLayer.BaseBusiness.ProjectBusiness();
        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        IHandBusiness handBusiness = new ComBusinessLayer.BaseBusiness.HandBusiness();
        IRoomBusines roomBusines = new ComBusinessLayer.BaseBusiness.RoomBusines();
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        private IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        /// <summary>
        /// Static so that the static KitchenPrintTickInfo can reach it without an instance.
        /// </summary>
        private static IKitchenBusiness kitchenBusiness = new ComBusinessLayer.BaseBusiness.KitchenBusiness();
        private static PrintModelHelper printModelHelper = new PrintModelHelper();
        private static IPrnModelBusiness TmpprnModelBusiness = new ComBusinessLayer.BaseBusiness.PrnModelBusiness();
        IParamBusiness paramBusiness = new ComBusinessLayer.BaseBusiness.ParamBusiness();
        IPrnModelBusiness prnModelBusiness = new ComBusinessLayer.BaseBusiness.PrnModelBusiness();
        IApiProjectBusiness apiProjectBusiness = new ApiProjectBusiness();

        /// <summary>
        /// close is called from ActionOkCommand after a successful confirmation. handcardinfo is
        /// read in hand-card mode: it gives the title and the preselected card and room, and it
        /// must not be null when isHandCardMode is true.
        /// </summary>
        public RoomSendTechnicianViewModel(Action close, t_room_infoDto room, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
        {
            // The window title shows the hand card number in hand-card mode and the room name
            // otherwise. The null-conditional operator turns a missing object into an empty name
            // inside the brackets.
            if (isHandCardMode)
            {
                WinTitle = "【" + handcardinfo?.handcardno + "-派工】";
            }
            else
            {
                WinTitle = "【" + room?.name + "-派工】";
            }

            // These fields are stored before anything else, because the search and visibility
            // logic below read them.
            _OkcloseAction = close;
            _room = room;
            _isHandCardMode = isHandCardMode;
            selectHandCardInfo = handcardinfo;
            //初始化项目类型列表
            ProjectTypeList = projectBusiness.GetProjectTypeList()?.ToObservableCollection();
            //初始化技师等级列表
            TechnicianLeveList = technicianBusiness.GetTechnicianLevelList()?.ToObservableCollection();
            //技师等级中加入“不限”，并默认选中
            TechnicianLeveList.Insert(0, new t_technician_levelDto() { name = "不限", IsChecked = true, tlid = "-1" });
            // Makes sure the "全部" entry can be inserted even when the type query returned nothing.
            if (ProjectTypeList == null)
            {
                ProjectTypeList = new ObservableCollection<t_bi_project_typeDto>();
            }
            //在项目列表中添加“全部”
            ProjectTypeList.Insert(0, new t_bi_project_typeDto() { name = "全部" });
            // The extra type with projecttypeid "-1" is added only when at least one enabled set
            // exists. ActionSearchQueryCommand treats "-1" as a request for the set list instead
            // of projects.
            if (CheckExistSetmeal())
            {
                ProjectTypeList.Add(new t_bi_project_typeDto { projecttypeid = "-1", name = "套餐" });
            }

            //查询项目列表
            ActionSearchQueryCommand();

            // OperationMode "0" works with beds: hand cards are hidden and the bed picker is shown
            // unless chescardflag is 1.
            if (CommBusiness.OperationMode == "0")
            {
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    BedVisibility = Visibility.Visible;
                }
                HandCardVisibility = Visibility.Collapsed;
            }
            else
            {
                BedVisibility = Visibility.Collapsed;
                // Hand-card mode has three cases: the card already belongs to a room, the card has
                // a room to open under SkipOpenOption "1", or neither, in which case the passed
                // room is preselected if there is one.
                if (isHandCardMode)
                {
                    HandCardVisibility = Visibility.Collapsed;
                    SelectHandCard = handcardinfo;
                    //项目管理界面-派工-传入手牌的情况
                    var roomlist = roomBusines.GetRoomList("", "", "", "");
                    // When the card has a roomid, the room list is narrowed to that room, and
                    // _room is replaced, so later bed and ticket logic uses the card's room
                    // instead of the constructor argument.
                    if (!string.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        RoomList = roomlist.Where(i => i.roomid == SelectHandCard.roomid)?.ToObservableCollection<object>();
                        SelectRoomId = SelectHandCard.roomid;
                        SelectRoom = _room = roomlist?.FirstOrDefault(i => i.roomid == SelectHandCard.roomid);
                        RoomVisibility = Visibility.Visible;
                    }
                    else if (CommBusiness.systemParam.SkipOpenOption == "1" && !string.IsNullOrWhiteSpace(selectHandCardInfo.handcardroomid))
                    {
                        //选择手牌开房的情况
                        RoomList = roomlist?.ToObservableCollection<object>();
                        // Only the id is preselected here; SelectRoom and _room are left
                        // unchanged.
                        SelectRoomId = selectHandCardInfo.handcardroomid;
                        RoomVisibility = Visibility.Visible;
                    }
                    else
                    {
                        // Lists every room, and selects the passed room if there is one.
                        RoomList = roomlist?.ToObservableCollection<object>();
                        if (room != null)
                        {
                            SelectRoomId = room.roomid;
                            SelectRoom = room;
                        }
                        RoomVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    //手牌可先派工再开房，所以需要查询手牌信息
                    HandCardVisibility = Visibility.Visible;
                    // The hand card list is loaded up front because each row's hand-card search
                    // filters this same list.
                    HandcardList = handBusiness.GetHandList("", "", "");
                    if (selectHandCardInfo != null)
                    {
                        SelectHandCard = selectHandCardInfo;
                    }
                    else if (CommBusiness.systemParam.SkipOpenOption == "1") //默认选中最大手牌数，即选中最长手牌数（与PC端一样）
                    {
                        // With SkipOpenOption "1" and no passed card, the room's own
                        // roomhandcardid picks the default card. If the id has no match, the
                        // selection stays null.
                        if (!string.IsNullOrWhiteSpace(room?.roomhandcardid))
                        {
                            SelectHandCard = HandcardList.FirstOrDefault(i => i.handcardid == room?.roomhandcardid);
                        }
                    }
                }
            }

            // Without a room, or when the bed query fails, roombedList stays empty.
            if (room != null)
            {
                BusinessResult busResult = apiRoomBusiness.GetRoomBed(room.roomid);
                if (busResult.Success)
                {
                    // Only a successful query replaces the empty list, so the delayed bed default
                    // in ActionProjectCountCommand sees either the room's beds or nothing.
                    roombedList = busResult.Data as List<t_room_bedDto>;
                }
            }

            //打印派单
            var tmpprintorder = paramBusiness.GetParameter("Dispatchflag");
            // An unset Dispatchflag parameter counts as "1".
            PrintPT = string.IsNullOrWhiteSpace(tmpprintorder) ? "1" : tmpprintorder;
            //派工联数
            var tmpprintcount = paramBusiness.GetParameter("PGPrintCount");
            // An unset PGPrintCount counts as one copy. Through the PrintCount setter the value is
            // saved back at once.
            PrintCount = string.IsNullOrWhiteSpace(tmpprintcount) ? 1 : int.Parse(tmpprintcount);

            //如果不是房态模式，房间信息不显示
            if (CommBusiness.OperationMode == "2" || CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                // This runs last, so it overrides the RoomVisibility set in the hand-card branches
                // whenever OperationMode is "2" or chescardflag is 1.
                RoomHeight = 0;
                RoomVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 检查是否存在启用的套餐
        /// </summary>
        /// <returns></returns>
        private bool CheckExistSetmeal()
        {
            // Returns true only when the call succeeds and its Data is a non-empty list of
            // t_project_infoDto. A failure, a null result or a different data type all give false.
            BusinessResult result = apiProjectBusiness.GetSetmealList();
            if(result.Success)
            {
                List<t_project_infoDto> setmealInfos = result.Data as List<t_project_infoDto>;
                if(setmealInfos!=null)
                {
                    return setmealInfos.Count > 0;
                }
            }
            return false;
        }
        /// <summary>
        /// 查询项目列表方法
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // Blocks ActionProjectCountCommand while purchaseqty is written back below, so
            // restoring a count does not add technician rows again.
            isadd = false;
            // A null SelectProjectType searches with an empty type id. "-1" is the set pseudo-type
            // added by the constructor.
            string typeid = SelectProjectType == null ? "" : SelectProjectType.projecttypeid;
            if(typeid=="-1")
            {
                //获取套餐列表
                BusinessResult result = apiProjectBusiness.GetSetmealList(ProjectName);
                // On failure ProjectList keeps its previous contents.
                if(result.Success)
                {
                    List<t_project_infoDto> infoList = result.Data as List<t_project_infoDto>;
                    ProjectList = infoList?.ToObservableCollection();
                    // Sets are matched to cache entries by billid. For example, a set with cached
                    // purchaseqty 2 shows 2 again after the user searches with new text.
                    foreach (var item in ProjectList)
                    {
                        var tmp = cacheInfos.FirstOrDefault(i => i.id == item.billid);
                        if (tmp != null)
                        {
                            item.purchaseqty = tmp.purchaseqty;
                        }
                    }
                }
            }
            else
            {
                // Regular projects are filtered by type id and the ProjectName text.
                var list = projectBusiness.GetProjectList(typeid, ProjectName);
                ProjectList = list?.ToObservableCollection();
                foreach (var item in ProjectList)
                {
                    // Standalone projects are matched by projectid, the key
                    // ActionProjectCountCommand uses for type 0 cache entries.
                    var tmp = cacheInfos.FirstOrDefault(i => i.id == item.projectid);
                    if (tmp != null)
                    {
                        item.purchaseqty = tmp.purchaseqty;
                    }
                }
            }
            
            // Turned back on only after every cached count has been restored.
            isadd = true;
        }
        /// <summary>
        /// 选中项目类型事件
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectedProjectTypeCommand(t_bi_project_typeDto selectItem)
        {
            // Only the type changes here; the search text in ProjectName is kept and applied again
            // by ActionSearchQueryCommand.
            SelectProjectType = selectItem;
            if (SelectProject != null)
            {
                // Both counters of the previously selected project are reset before the list is
                // rebuilt. Neither cacheInfos nor the rows already added are touched.
                SelectProject.HCpurchaseqty = 0;
                SelectProject.purchaseqty = 0;
            }
            ActionSearchQueryCommand();
        }
        /// <summary>
        /// 添加项目数量事件-项目显示列表
        /// </summary>
        /// <param name="selectProject"></param>
        private void ActionAddCountCommand(t_project_infoDto selectProject)
        {
            // Only the count changes here. Rows and cache entries are added by
            // ActionProjectCountCommand.
            selectProject.purchaseqty += 1;
        }
        /// <summary>
        /// 减少项目数量事件-项目显示列表
        /// </summary>
        /// <param name="selectProject"></param>
        private void ActionSubCountCommand(t_project_infoDto selectProject)
        {

            // A count of zero is left alone, so it never goes negative here.
            if (selectProject.purchaseqty == 0) return;
            // For a set, every row whose mbillid equals the set's billid is removed, while the
            // count drops by one. For example, a set bought twice with three child rows each has
            // six rows; one subtraction removes all six and leaves the count at 1.
            if (!string.IsNullOrWhiteSpace(selectProject.billid))
            {
                //如果是套餐的需要连带将套系的项目都清空
                var tmp = ProjectRelatedTechnicianList.Where(i => i.mbillid == selectProject.billid)?.ToList();
                // If the set has no rows, the method returns without changing the count.
                if (tmp == null || tmp.Count() == 0)
                {
                    return;
                }
                for (var i = tmp.Count() - 1; i >= 0; i--)
                {
                    ProjectRelatedTechnicianList.Remove(tmp[i]);
                }
                selectProject.purchaseqty -= 1;
            }
            else
            {
                // For a standalone project the last row added for that projectid is removed.
                // Collection.Remove with a null argument just returns false.
                selectProject.purchaseqty -= 1;
                ProjectRelatedTechnicianList.Remove(ProjectRelatedTechnicianList.LastOrDefault(i => i.ProjectId == selectProject.projectid));
            }
            // When the count reaches zero, the matching cache entry is dropped so that later
            // searches and ActionOkCommand no longer see it.
            if (selectProject.purchaseqty == 0)
            {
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
        /// 选中当前的项目
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectProjectCommand(t_project_infoDto selectItem)
        {
            // Only records the clicked project; quantities and rows are unchanged.
            SelectProject = selectItem;
        }
        /// <summary>
        /// 选中项目
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectProjectRelatedTechnicianCommand(ProjectRelatedTechnicianDto selectItem)
        {
            SelectProjectRelatedTechnician = selectItem;
        }
        /// <summary>
        /// Start values used before the constructor sets any visibility: beds, hand cards and room
        /// information stay hidden unless a branch turns them on.
        /// </summary>
        private Visibility m_BedVisibility = Visibility.Collapsed;
        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts empty, so the delayed bed default in ActionProjectCountCommand finds nothing when
        /// there is no room or the bed query fails.
        /// </summary>
        private List<t_room_bedDto> roombedList = new List<t_room_bedDto>();

        private Visibility m_RoomVisibility = Visibility.Collapsed;
        private string m_PrintPT = "1";
        /// <summary>
        /// The room area height before the constructor may set it to 0.
        /// </summary>
        private int m_RoomHeight = 40;
        private int m_PrintCount = 1;

        /// <summary>
        /// 增加项目-项目关联技师
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionProjectCountCommand(t_project_infoDto selectItem)
        {
            // Returns at once while ActionSearchQueryCommand is restoring cached counts.
            if (!isadd) { return; }
            #region 判断是否是套餐，则根据套餐进行批量添加
            // A non-empty billid with a positive count marks a set. The set itself gets no row;
            // its child projects are fetched and each unit goes back through this method as a
            // standalone call.
            if (!string.IsNullOrWhiteSpace(selectItem.billid) && selectItem.purchaseqty > 0)
            {
                // Upserts the type 1 cache entry with the current set count, which ActionOkCommand
                // later turns into a summary row.
                var t = cacheInfos.FirstOrDefault(i => i.id == selectItem.billid);
                if (t == null)
                {
                    cacheInfos.Add(new CacheInfo { id = selectItem.billid, purchaseqty = selectItem.purchaseqty, type = 1 });
                }
                else
                {
                    t.purchaseqty = selectItem.purchaseqty;
                }

                //调用接口查询套餐下的项目
                BusinessResult result = apiProjectBusiness.GetSetmealDetails(selectItem.billid);
                // If the detail query fails, the cache entry above stays but no rows are added.
                if(result.Success)
                {
                    List<t_project_infoDto> details = result.Data as List<t_project_infoDto>;
                    // The outer loop walks the set's detail projects and the inner loop their qty,
                    // so a detail with qty 2 produces two recursive calls and two rows.
                    for (var i = 0; i < details.Count; i++)
                    {
                        for (var j = 0; j < details[i].qty; j++)
                        {
                            // Forces a count of 1, so the recursive call passes the zero checks
                            // and does not skip the row as already added.
                            details[i].purchaseqty = 1;

                            // Only details whose tsflag is 1 are adjusted. With equaltflag 1 and
                            // more than one detail, only the first unit of the first detail keeps
                            // tsflag 1. For example, details A (qty 1) and B (qty 2) leave A's
                            // first unit at 1 and set B to 0 for both of its units.
                            if (details[i].tsflag == 1)
                            {
                                if (selectItem.equaltflag == 0 && details.Count > 1)
                                {
                                    details[i].tsflag = 1;
                                }
                                else if (selectItem.equaltflag == 1 && details.Count > 1)
                                {

                                    // The same detail object is reused for every j, so once tsflag
                                    // is set to 0 it stays 0 for that detail's later units.
                                    if (j != 0 || i != 0)
                                    {
                                        details[i].tsflag = 0;
                                    }
                                }
                                else
                                {
                                    details[i].tsflag = 1;
                                }
                            }
                            // The very first unit of the set is marked as the lead row: its
                            // TCGBVisibility is Visible and firstmb is true.
                            // ActionProjectCountCommand reads firstmb to hide the CheckedSHX box,
                            // and ActionOkCommand looks for TCVisibility to copy fields into the
                            // summary row.
                            if (i == 0 && j == 0)
                            {
                                details[i].TCGBVisibility = Visibility.Visible;
                                details[i].firstmb = true;
                            }
                            else
                            {
                                details[i].TCGBVisibility = Visibility.Collapsed;
                                details[i].firstmb = false;
                            }
                            // This test is true inside the loop, so TCVisibility depends only on
                            // equaltflag. With equaltflag 1, every unit after the first of each
                            // detail is collapsed.
                            if (details.Count > 0)
                            {
                                if (selectItem.equaltflag == 1 && j != 0)
                                {
                                    details[i].TCVisibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    details[i].TCVisibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                details[i].TCVisibility = Visibility.Visible;
                            }

                            // tccount is the number of distinct detail entries, not of units. For
                            // example, A (qty 1) and B (qty 2) give tccount 2.
                            details[i].tccount = details.Count;
                            // The detail object itself becomes the row's SelectProject, so all
                            // rows made from one detail share that object.
                            ActionProjectCountCommand(details[i]);
                        }
                    }


                }
                // A set never reaches the standalone-row code below.
                return;
             }

            #endregion


            // The project handled last becomes the selected project even when nothing is added.
            SelectProject = selectItem;
            if (SelectProject == null) { return; }
            // A count of zero adds nothing.
            if (selectItem.purchaseqty == 0) { return; }

            //这个判断是解决项目删除两次的问题。
            if (selectItem.HCpurchaseqty > selectItem.purchaseqty)
            {
                selectItem.HCpurchaseqty = selectItem.purchaseqty;
                return;
            }


            // Only a negative count gets here, because zero returned above. It resyncs
            // HCpurchaseqty and removes the first row for the project.
            if (selectItem.purchaseqty <= 0)
            {
                selectItem.HCpurchaseqty = selectItem.purchaseqty;
                if (ProjectRelatedTechnicianList == null) { return; }
                var item = ProjectRelatedTechnicianList.FirstOrDefault(i => i.ProjectId == selectItem.projectid);
                ProjectRelatedTechnicianList.Remove(item);
                return;
            }

            // Only standalone projects are cached here. Set children carry an mbillid and are
            // counted through their set's type 1 entry.
            if (string.IsNullOrWhiteSpace(selectItem.mbillid))
            {
                //sub项目的时候将做出删除
                var t1 = cacheInfos.FirstOrDefault(i => i.id == selectItem.projectid);
                if (t1 == null)
                {
                    cacheInfos.Add(new CacheInfo { id = selectItem.projectid, purchaseqty = selectItem.purchaseqty, type = 0 });
                }
                else
                {
                    t1.purchaseqty = selectItem.purchaseqty;
                }
            }

            if (ProjectRelatedTechnicianList == null)
            {
                // The row list is created lazily on the first addition, so code run earlier sees
                // it as null.
                ProjectRelatedTechnicianList = new ObservableCollection<ProjectRelatedTechnicianDto>();
            }
            // The shared level entries get this project's id and name and a groupName that
            // includes the current row count, before being deep-cloned into the row. For example,
            // projectid "P1", name "Foot" and two existing rows give "P1LevelFoot2", which keeps
            // each row's radio group separate.
            if (TechnicianLeveList != null)
            {
                foreach (var item in TechnicianLeveList)
                {
                    item.ProjectId = selectItem.projectid;
                    item.ProjectName = selectItem.name;
                    item.groupName = selectItem.projectid + "Level" + selectItem.name + ProjectRelatedTechnicianList.Count().ToString();
                }
            }
            //查询正常状态技师列表
            BusinessResult userResult = apiUserBusiness.GetUserList(selectItem.projectid, 1);
            List<t_technician_infoDto> AllTechnicianList = null;
            // On failure a message is shown and no row is added, but a cache entry written above
            // stays.
            if (userResult.Success)
            {
                AllTechnicianList = userResult.Data as List<t_technician_infoDto>;
            }
            else
            {
                CMessageBox.Show(userResult.Message);
                return;
            }

            // The referrer list is attached twice: as the raw list and as an observable copy.
            var reflist1 = technicianBusiness.GetTJList();
            var reflist = reflist1.ToObservableCollection();
            ObservableCollection<object> displayreflist = null;
            if (AllTechnicianList != null)
            {
                displayreflist = AllTechnicianList.ToObservableCollection<object>();
            }
            // IstsflagVisibility shows the clock options only for projects whose tsflag is 1.
            ProjectRelatedTechnicianDto viewmodel = new ProjectRelatedTechnicianDto
            {
                ProjectId = selectItem.projectid,
                ProjectName = selectItem.name,
                IstsflagVisibility = selectItem.tsflag == 1 ? Visibility.Visible : Visibility.Collapsed,
                mbillid = selectItem.mbillid,
            };
            // All four clock ways start unchecked and share one groupName per row, built the same
            // way as the level groupName. The switch below checks the default one.
            viewmodel.ClockWays = new ObservableCollection<ClockWay>
            {
                new ClockWay {groupName=selectItem.projectid+"Clock"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),ProjectId=selectItem.projectid ,ClockName="轮钟",IsChecked=false,ClockWayEnum=ClockWayEnum.轮钟},
                new ClockWay {groupName=selectItem.projectid+"Clock"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),ProjectId=selectItem.projectid ,ClockName="点钟",IsChecked=false,ClockWayEnum=ClockWayEnum.点钟},
                new ClockWay {groupName=selectItem.projectid+"Clock"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),ProjectId=selectItem.projectid ,ClockName="Call钟",IsChecked=false,ClockWayEnum=ClockWayEnum.Call钟},
                new ClockWay {groupName=selectItem.projectid+"Clock"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),ProjectId=selectItem.projectid ,ClockName="选钟",IsChecked=false,ClockWayEnum=ClockWayEnum.选钟}
            };
            // The sex filter starts at the entry with SextValue -1, which
            // ActionSelectTechnicianCommand sends as the sex parameter.
            viewmodel.TechnicianSexList = new ObservableCollection<TechnicianSex>
            {
                new TechnicianSex{groupName=selectItem.projectid+"Sex"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),IsChecked=true ,ProjectId=selectItem.projectid,SexName="不限",SextValue=-1},
                new TechnicianSex{groupName=selectItem.projectid+"Sex"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),IsChecked=false,ProjectId=selectItem.projectid,SexName="男",SextValue=1},
                new TechnicianSex{groupName=selectItem.projectid+"Sex"+selectItem.name+ProjectRelatedTechnicianList.Count().ToString(),IsChecked=false,ProjectId=selectItem.projectid,SexName="女",SextValue=0}
            };

            // Each row gets its own deep copy, so checking a level in one row does not change the
            // others or the shared TechnicianLeveList.
            viewmodel.TechnicianlevelList = TechnicianLeveList.DeepClone();
            viewmodel.DisPlayTechnicianList = AllTechnicianList.ToObservableCollection();
            viewmodel.TechnicianList = AllTechnicianList;
            viewmodel.SelectProject = selectItem;
            viewmodel.SourceRefereesList = reflist1;
            viewmodel.RefereesList = reflist;
            viewmodel.handCardList = HandcardList;
            viewmodel.TCVisibility = selectItem.TCVisibility;
            viewmodel.TCGBVisibility = selectItem.TCGBVisibility;
            viewmodel.projecttypeid = selectItem.projecttypeid;

            viewmodel.SelectHandCard = selectHandCardInfo;
            // With LClockSelectUser 1 the technician picker is shown from the start; with any
            // other value it stays hidden until a clock way shows it.
            viewmodel.TechnicianVisibility = CommBusiness.LClockSelectUser == 1 ? Visibility.Visible : Visibility.Collapsed;
            #region  派工单勾选项
            // The CheckedSHX box is shown when pgnotid is 1 and the project uses clock ways. It is
            // hidden again for a set's lead row when the set has other than one detail.
            if (CommBusiness.pgnotid == 1 && selectItem.tsflag == 1)
            {
                viewmodel.CheckedSHXVisibility = Visibility.Visible;
            }
            if (selectItem.firstmb && selectItem.tccount != 1)
            {
                viewmodel.CheckedSHXVisibility = Visibility.Collapsed;

            }

            #endregion
            //传入手牌的情况用于手牌开房

            #region 选中钟 默认选中第一条项目
            if (_isHandCardMode)
            {
                viewmodel.SelectHandCard = selectHandCardInfo;
            }
            // Projects with tsflag 1 get a default clock way from ClockUpInClockType; values 0 to
            // 3 map to 轮钟, 选钟, 点钟 and Call钟, and any other value leaves every clock way unchecked.
            if (selectItem.tsflag == 1)
            {
                switch (CommBusiness.ClockUpInClockType)
                {
                    case 0:
                        viewmodel.SelectClockWay = ClockWayEnum.轮钟;
                        viewmodel.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.轮钟).IsChecked = true;
                        // With LClockSelectUser 1, 轮钟 rows load the changeable technician list
                        // right away and preselect the first technician whose status is idle.
                        if (CommBusiness.LClockSelectUser == 1)
                        {
                            var technicianResult = apiUserBusiness.GetArtificerChangeList("", "", "", viewmodel.ProjectId, "", "", "1", "0");
                            if (technicianResult.Success)
                            {
                                viewmodel.TechnicianList = (technicianResult.Data as ObservableCollection<ArtificerChangeDto>).Select(i => new t_technician_infoDto() { name = i.name, jobid = i.jobid, code = i.code, userid = i.userid }).ToList();
                                viewmodel.DisPlayTechnicianList = viewmodel.TechnicianList.ToObservableCollection();
                                viewmodel.SelectTechnician = viewmodel.TechnicianList.FirstOrDefault(i => i.tstatus == (int)TechnicianStateEnum.空闲);
                                viewmodel.NewUserName = viewmodel.SelectTechnician?.displayname;
                            }
                            else
                            {
                                // A failed query shows its message and returns before the row is
                                // added, so no row appears for this unit.
                                CMessageBox.Show(technicianResult.Message);
                                return;
                            }
                        }
                        break;
                    case 1:
                        viewmodel.SelectClockWay = ClockWayEnum.选钟;
                        viewmodel.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.选钟).IsChecked = true;
                        break;
                    case 2:
                        viewmodel.SelectClockWay = ClockWayEnum.点钟;
                        viewmodel.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.点钟).IsChecked = true;
                        break;
                    case 3:
                        viewmodel.SelectClockWay = ClockWayEnum.Call钟;
                        viewmodel.ClockWays.FirstOrDefault(i => i.ClockWayEnum == ClockWayEnum.Call钟).IsChecked = true;
                        break;
                    default:
                        break;

                }
            }
            else
            {
                // Projects without clock ways use 默认 with CheckedSHX true. ActionOkCommand's
                // technician check skips rows with CheckedSHX true, so these rows pass without a
                // technician.
                viewmodel.SelectClockWay = ClockWayEnum.默认;
                viewmodel.CheckedSHX = true;
            }
            #endregion

            #region 贵宾特殊处理
            // With chescardflag 1, the clock, level and sex pickers are hidden, and the full
            // technician list is shown instead of any filtered one.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                viewmodel.IstsflagVisibility = Visibility.Collapsed;
                viewmodel.LevelAnSexVisibility = Visibility.Collapsed;
                viewmodel.TechnicianVisibility = Visibility.Visible;
                viewmodel.DisPlayTechnicianList = AllTechnicianList.ToObservableCollection();
                viewmodel.TechnicianList = AllTechnicianList;
            }
            #endregion
            // The row is added before the delayed defaults below, so they are applied to a row
            // that is already displayed.
            ProjectRelatedTechnicianList.Add(viewmodel);
            // Bed and hand-card defaults are set half a second later on the UI thread through
            // Dispatcher.Invoke, not during this call.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (CommBusiness.OperationMode == "0")
                    {
                        // Beds whose bedstatus is 2 are left out. A single remaining bed is chosen
                        // automatically; otherwise the bed of the room's first detail is taken, if
                        // the room has details.
                        viewmodel.DisPlaybedList = roombedList.Where(i => i.bedstatus != 2).ToObservableCollection();

                        //选择服务项目，绑定床位数据
                        if (viewmodel.DisPlaybedList.Count == 1)
                        {
                            viewmodel.Selectbed = viewmodel.DisPlaybedList.FirstOrDefault();
                        }
                        else
                        {
                            if (_room?.RoomDetailsList != null)
                            {
                                if (_room?.RoomDetailsList.Count > 0)
                                {
                                    viewmodel.Selectbed = roombedList.FirstOrDefault(i => i.bedid == _room.RoomDetailsList.FirstOrDefault().bedid);
                                }
                            }
                        }
                    }
                    else
                    {
                        //选择服务项目，绑定手牌数据
                        if (_room?.RoomDetailsList != null)
                        {
                            if (_room?.RoomDetailsList.Count > 0)
                            {
                                // The hand card of the room's first detail wins, and the return
                                // skips the SkipOpenOption default below.
                                viewmodel.SelectHandCard = HandcardList.FirstOrDefault(i => i.handcardid == _room.RoomDetailsList.FirstOrDefault().handcardid);
                                return;
                            }
                        }
                        //系统设置开房默认选中手牌
                        if (CommBusiness.systemParam.SkipOpenOption == "1")
                        {
                            if (!string.IsNullOrWhiteSpace(_room?.roomhandcardid))
                            {
                                viewmodel.SelectHandCard = HandcardList.FirstOrDefault(i => i.handcardid == _room?.roomhandcardid);
                            }
                        }
                    }

                });
            });



            // Records the count the rows now match, which the HCpurchaseqty check above uses to
            // detect a later decrement.
            selectItem.HCpurchaseqty = selectItem.purchaseqty;
            // Clock ways other than 轮钟 need their technician list loaded, so ActionClockWayCommand
            // runs for every row of this project.
            if (viewmodel.SelectClockWay != ClockWayEnum.轮钟 && selectItem.tsflag == 1)
            {
                ActionClockWayCommand(viewmodel.ProjectId);
            }
        }
        /// <summary>
        /// Each getter builds a new RelayCommand on every access; the command objects keep no
        /// state.
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }

        public ICommand SelectedTypeCommand
        {
            get { return new RelayCommand<t_bi_project_typeDto>(ActionSelectedProjectTypeCommand); }
        }
        public ICommand AddCountCommand
        {
            get { return new RelayCommand<t_project_infoDto>(ActionAddCountCommand); }
        }

        public ICommand SubCountCommand
        {
            get { return new RelayCommand<t_project_infoDto>(ActionSubCountCommand); }
        }

        public ICommand ProjectCountCommand
        {
            get { return new RelayCommand<t_project_infoDto>(ActionProjectCountCommand); }
        }

        /// <summary>
        /// 选中项目事件
        /// </summary>
        public ICommand SelectProjectCommand
        {
            get { return new RelayCommand<t_project_infoDto>(ActionSelectProjectCommand); }
        }


        /// <summary>
        /// 选中项目事件
        /// </summary>
        public ICommand SelectProjectRelatedTechnicianCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionSelectProjectRelatedTechnicianCommand); }
        }



        /// <summary>
        /// 改变钟数事件
        /// </summary>
        public ICommand ClockWayCommand
        {
            get { return new RelayCommand<string>(ActionClockWayCommand); }
        }

        /// <summary>
        /// 选中技师事件
        /// </summary>
        public ICommand SelectTechnicianCommand
        {
            get { return new RelayCommand<string>(ActionSelectTechnicianCommand); }
        }

        /// <summary>
        /// 删除关联的项目
        /// </summary>
        public ICommand DelectProjectCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionDelectProjectCommand); }
        }

        /// <summary>
        /// 完成事件
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand<string>(ActionOkCommand); }
        }

        /// <summary>
        /// 手牌开房改变事件
        /// </summary>
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionTextChangedCommand); }
        }

        /// <summary>
        /// 手牌开房选择事件
        /// </summary>
        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionTextEnterCommand); }
        }
        /// <summary>
        /// 技师选择事件
        /// </summary>
        public ICommand UserTextEnterCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextEnterCommand); }
        }

        /// <summary>
        /// 技师改变事件
        /// </summary>
        public ICommand UserTextChangedCommand
        {
            get { return new RelayCommand<ProjectRelatedTechnicianDto>(ActionUserTextChangedCommand); }
        }

        public ICommand UserTextChanged1Command
        {
            get { return new RelayCommand<object>(ActionUserTextChanged1Command); }
        }

        /// <summary>
        /// 推荐人事件
        /// </summary>
        public ICommand RefreesNameChangedCommand
        {
            get { return new RelayCommand<object>(ActionRefreesNameChangedCommand); }
        }
        public ICommand RefreesNameChanged1Command
        {
            get { return new RelayCommand<object>(ActionRefreesNameChanged1Command); }
        }

        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand); }
        }

        /// <summary>
        ///  选中项目关联的技师
        /// </summary>
        /// <param name="ProjectId"></param>
        private void ActionClockWayCommand(string ProjectId)
        {

            // Every row for the given project is updated, using the clock way checked in each row.
            if (ProjectRelatedTechnicianList.Where(i => i.ProjectId == ProjectId).Count() > 0)
            {
                foreach (var item in ProjectRelatedTechnicianList.Where(i => i.ProjectId == ProjectId))
                {
                    // A row without a checked clock way ends the whole loop, so later rows of the
                    // same project are not updated.
                    if (item == null) { return; }
                    var clockway = item.ClockWays.FirstOrDefault(i => i.IsChecked);
                    if (clockway == null) { return; }
                    if (clockway.ClockWayEnum == ClockWayEnum.轮钟)
                    {
                        // For 轮钟, LClockSelectUser 0 shows only the level and sex filters and
                        // closes the technician dropdown; 1 also loads the changeable list and
                        // preselects the first idle technician.
                        if (CommBusiness.LClockSelectUser == 0)
                        {
                            item.LevelAnSexVisibility = Visibility.Visible;
                            item.TechnicianVisibility = Visibility.Collapsed;
                            item.UserIsOpen = false;
                        }
                        else
                        {
                            item.LevelAnSexVisibility = Visibility.Visible;
                            item.TechnicianVisibility = Visibility.Visible;
                            BusinessResult technicianResult = apiUserBusiness.GetArtificerChangeList("", "", "", item.ProjectId, "", "", "1", "0");
                            if (technicianResult.Success)
                            {
                                item.TechnicianList = (technicianResult.Data as ObservableCollection<ArtificerChangeDto>).Select(i => new t_technician_infoDto() { name = i.name, jobid = i.jobid, code = i.code, userid = i.userid }).ToList();
                                item.DisPlayTechnicianList = item.TechnicianList.ToObservableCollection();
                                item.SelectTechnician = item.TechnicianList.FirstOrDefault(i => i.tstatus == (int)TechnicianStateEnum.空闲);
                                item.NewUserName = item.SelectTechnician?.displayname;
                            }
                        }

                    }
                    else
                    {
                        // Other clock ways hide the level and sex filters and reload the project's
                        // technicians with GetUserList; a failure shows the message and stops
                        // handling the remaining rows.
                        item.LevelAnSexVisibility = Visibility.Collapsed;
                        item.TechnicianVisibility = Visibility.Visible;
                        //项目的时候才需要查询在岗技师，切换项目时触发
                        BusinessResult result = apiUserBusiness.GetUserList(item.ProjectId, 1);
                        if (result.Success)
                        {
                            item.TechnicianList = result.Data as List<t_technician_infoDto>;
                            item.DisPlayTechnicianList = item.TechnicianList.ToObservableCollection();
                        }
                        else
                        {
                            CMessageBox.Show(result.Message);
                            return;
                        }
                    }

                    //选钟 Call钟
                    if (clockway.ClockWayEnum == ClockWayEnum.Call钟)
                    {
                        item.DisPlayTechnicianList = item.TechnicianList.ToObservableCollection();
                    }
                    else
                    {
                        //点钟且派工点钟设置为不显示排钟技师
                        if (CommBusiness.dclockservicetid == 1)
                        {
                            item.DisPlayTechnicianList = item.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中 || i.tstatus == (int)TechnicianStateEnum.休息锁钟 || i.tstatus == (int)TechnicianStateEnum.接钟)?.ToObservableCollection();
                        }
                        else
                        {
                            item.DisPlayTechnicianList = item.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中)?.ToObservableCollection();
                        }
                    }
                    item.SelectClockWay = clockway.ClockWayEnum;
                    // Set children are usually missing from the current ProjectList, so the row's
                    // own SelectProject is used then.
                    var projectinfo = ProjectList.FirstOrDefault(i => i.projectid == ProjectId) ?? item.SelectProject;
                    
                    // Only standalone rows get a price and minutes. Set children keep the values
                    // from their set. 轮钟 uses lprice, 点钟 dprice, Call钟 cprice and 选钟 xprice; for
                    // example, a switch to 点钟 sets Price to dprice.
                    if (string.IsNullOrWhiteSpace(item.mbillid))
                    {
                        switch (clockway.ClockWayEnum)
                        {
                            case ClockWayEnum.轮钟:
                                projectinfo.Price = projectinfo.lprice;
                                break;
                            case ClockWayEnum.点钟:
                                projectinfo.Price = projectinfo.dprice;
                                break;
                            case ClockWayEnum.Call钟:
                                projectinfo.Price = projectinfo.cprice;
                                break;
                            case ClockWayEnum.选钟:
                                projectinfo.Price = projectinfo.xprice;
                                break;
                        }

                        // smin and jmin are copied as decimals into the row's Min and JMin. Price
                        // is stored on the project DTO, which is shared by every row of that
                        // project.
                        item.Min = (decimal)projectinfo.smin;
                        item.JMin = (decimal)projectinfo.jmin;
                    }
                }
            }
            else
            {
                SelectProjectRelatedTechnician = ProjectRelatedTechnicianList.FirstOrDefault(i => i.ProjectId == ProjectId);
                if (SelectProjectRelatedTechnician == null) { return; }
                var clockway = SelectProjectRelatedTechnician.ClockWays.FirstOrDefault(i => i.IsChecked);
                if (clockway == null) { return; }
                if (clockway.ClockWayEnum == ClockWayEnum.轮钟)
                {
                    if (CommBusiness.LClockSelectUser == 0)
                    {
                        SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Visible;
                        SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Collapsed;
                        SelectProjectRelatedTechnician.UserIsOpen = false;
                    }
                    else
                    {
                        SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Visible;
                        SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    SelectProjectRelatedTechnician.LevelAnSexVisibility = Visibility.Collapsed;
                    SelectProjectRelatedTechnician.TechnicianVisibility = Visibility.Visible;
                }

                //选钟 Call钟
                if (clockway.ClockWayEnum == ClockWayEnum.Call钟)
                {
                    SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.服务中 || i.tstatus == (int)TechnicianStateEnum.点钟 || i.tstatus == (int)TechnicianStateEnum.到钟 || i.tstatus == (int)TechnicianStateEnum.接钟 || i.tstatus == (int)TechnicianStateEnum.休息锁钟)?.ToObservableCollection();
                }
                else
                {
                    //点钟且点钟时轮钟分配有技师排班的技师入钟
                    if (CommBusiness.dclockservicetid == 1)
                    {
                        SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中 || i.tstatus == (int)TechnicianStateEnum.休息锁钟 || i.tstatus == (int)TechnicianStateEnum.接钟)?.ToObservableCollection();
                    }
                    else
                    {
                        SelectProjectRelatedTechnician.DisPlayTechnicianList = SelectProjectRelatedTechnician.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中)?.ToObservableCollection();
                    }

                }
                SelectProjectRelatedTechnician.SelectClockWay = clockway.ClockWayEnum;
                var projectinfo = ProjectList.FirstOrDefault(i => i.projectid == ProjectId);
                switch (clockway.ClockWayEnum)
                {
                    case ClockWayEnum.轮钟:
                        projectinfo.Price = projectinfo.lprice;
                        break;
                    case ClockWayEnum.点钟:
                        projectinfo.Price = projectinfo.dprice;
                        break;
                    case ClockWayEnum.Call钟:
                        projectinfo.Price = projectinfo.cprice;
                        break;
                    case ClockWayEnum.选钟:
                        projectinfo.Price = projectinfo.xprice;
                        break;
                }
                SelectProjectRelatedTechnician.Min = (decimal)projectinfo.smin;
                SelectProjectRelatedTechnician.JMin = (decimal)projectinfo.jmin;
            }
        }
        /// <summary>
        /// 监听技师下拉的选中事件
        /// </summary>
        /// <param name="projectid"></param>
        private void ActionSelectTechnicianCommand(string projectid)
        {
            // Only the first row for the project is refreshed, even when the project has several
            // rows.
            var tmp = ProjectRelatedTechnicianList.FirstOrDefault(i => i.ProjectId == projectid);
            var level = tmp.TechnicianlevelList.FirstOrDefault(i => i.IsChecked);
            var sex = tmp.TechnicianSexList.FirstOrDefault(i => i.IsChecked);
            // The checked level's tlid and the checked sex value are sent as filters. For example,
            // the level entry the constructor added and the sex entry 女 send "-1" and "0".
            BusinessResult result = apiUserBusiness.GetArtificerChangeList("", "", "", tmp.ProjectId, level.tlid, sex.SextValue.ToString(), "1", "0");
            if (result.Success)
            {
                // The returned entries are mapped to new technician DTOs that carry only name,
                // jobid, code and userid.
                tmp.TechnicianList = (result.Data as ObservableCollection<ArtificerChangeDto>).Select(i => new t_technician_infoDto() { name = i.name, jobid = i.jobid, code = i.code, userid = i.userid }).ToList();
                tmp.DisPlayTechnicianList = tmp.TechnicianList.ToObservableCollection();
            }
        }
        /// <summary>
        /// 删除关联的项目
        /// </summary>
        /// <param name="selectitem"></param>
        private void ActionDelectProjectCommand(ProjectRelatedTechnicianDto selectitem)
        {
            // Deleting any child of a set removes every row of that set, then lowers the set's
            // count by one.
            if (!string.IsNullOrWhiteSpace(selectitem.mbillid))
            {
                var tmp = ProjectRelatedTechnicianList.Where(i => i.mbillid == selectitem.mbillid)?.ToList();
                if(tmp==null||tmp.Count()==0)
                {
                    return;
                }
                for(var i=tmp.Count()-1;i>=0;i--)
                {
                    ProjectRelatedTechnicianList.Remove(tmp[i]);
                }
                // The set is looked up in the current ProjectList. If a search has hidden it,
                // neither its count nor its cache entry changes.
                var selectproject = ProjectList.FirstOrDefault(i => i.billid == selectitem.mbillid);
                if(selectproject!=null)
                {
                    if (selectproject.purchaseqty > 0)
                    {
                        selectproject.purchaseqty -= 1;
                        // At zero, the type 1 entry is dropped, so ActionOkCommand builds no
                        // summary row for this set.
                        if (selectproject.purchaseqty == 0)
                        {
                            cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectproject.billid));
                        }
                    }
                }
            }
            else
            {
                // A standalone row is removed alone, and its project's count drops by one if it is
                // positive.
                ProjectRelatedTechnicianList.Remove(selectitem);
                var selectproject = ProjectList.FirstOrDefault(i => i.projectid == selectitem.ProjectId);
                if (selectproject != null)
                {
                    if (selectproject.purchaseqty > 0)
                    {
                        selectproject.purchaseqty -= 1;
                        if (selectproject.purchaseqty == 0)
                        {
                            cacheInfos.Remove(cacheInfos.FirstOrDefault(i => i.id == selectproject.projectid));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 厨房打印
        /// </summary>
        private static void KitchenPrintTickInfo(SetProductListDto setProductListDto)
        {
            // Each printer returned here may get tickets. Nothing is printed when the list is null
            // or empty.
            List<t_bi_print_infoDto> kitchens = kitchenBusiness.GetKitchenListByProduct();
            if (kitchens == null || kitchens.Count == 0) return;

            foreach (t_bi_print_infoDto kitchen in kitchens)
            {
                // ProductTypeId holds comma-separated type ids. A product goes to this kitchen
                // when its typeid is one of them.
                string[] selectprodcttypeid = kitchen.ProductTypeId.Split(',');
                var billDetail = setProductListDto.productlist.Where(i => selectprodcttypeid.Contains(i.typeid));
                if (billDetail == null || billDetail.Count() == 0) continue;
                PrnSendModelDto prnSendModelDto = new PrnSendModelDto();
                prnSendModelDto.PrnTicketNums = kitchen.PrintTimes;
                prnSendModelDto.TicketRePrint = false;
                prnSendModelDto.PrnDishTicketFlag = true;
                // The shared print parameters are deep-cloned, so the width, port type and font
                // set for one kitchen do not leak into sysPrnParam or into other kitchens.
                var prnParam = CommBusiness.sysPrnParam.DeepClone();
                prnParam.PrnWordWidth = kitchen.PageCharNum.ToString();

                // PrinterPortType 0 selects "网口"; any other value selects "驱动打印".
                prnParam.PrnPortType = kitchen.PrinterPortType == 0 ? "网口" : "驱动打印";

                prnParam.TicketDetailFontNo = kitchen.TicketDetailFontNo;
                // PrintWay 1 prints one ticket with every matching product, titled with
                // kitchen.Name. Any other value prints one ticket per product titled with
                // PrintTitle; for example, three matching products give three tickets.
                if (kitchen.PrintWay == 1)
                {
                    var prnModel = printModelHelper.MakeCDDTickInfo(kitchen.Name, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark, billDetail.ToList(), prnParam, prnSendModelDto);
                    TmpprnModelBusiness.PrnGeneralPurposeTickInfo(prnModel, prnParam, prnSendModelDto, kitchen);
                }
                //打印方式一票一止
                else
                {
                    foreach (var item in billDetail)
                    {
                        List<SetProductInfoDto> tmp = new List<SetProductInfoDto>();
                        tmp.Add(item);
                        var prnModel = printModelHelper.MakeCDDTickInfo(kitchen.PrintTitle, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark, tmp, prnParam, prnSendModelDto);
                        TmpprnModelBusiness.PrnGeneralPurposeTickInfo(prnModel, prnParam, prnSendModelDto, kitchen);
                    }
                }
            }
        }
        /// <summary>
        /// 完成按钮事件
        /// </summary>
        /// <param name="obj"></param>
        private void ActionOkCommand(string obj)
        {
            try
            {
                // Confirming with no rows shows a message and keeps the dialog open.
                if (ProjectRelatedTechnicianList == null || ProjectRelatedTechnicianList.Count == 0)
                {
                    CMessageBox.Show("请添加项目");
                    return;
                }
                //当存在技师为空时
                if (ProjectRelatedTechnicianList.Any(i => i.SelectTechnician==null && i.CheckedSHX==false&& i.SelectClockWay != ClockWayEnum.轮钟))
                {
                    CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg3, ""));
                    return;
                }
                //如果为开启推荐人功能，则必须选择推荐钟
                if (CommBusiness.Refbillflag == 1)
                {
                    // When Refbillflag is 1, every row, set children included, needs a referrer.
                    if(ProjectRelatedTechnicianList.Any(i=>string.IsNullOrWhiteSpace(i.SelectTJTid)))
                    {
                        CMessageBox.Show("请选择推荐人");
                        return;
                    }
                }

                #region 厨房打印
                // Each row adds one entry with qty 1, so three rows for one project send three
                // entries for that project.
                List<ApiGetSendItemDto> sendItemDtos = new List<ApiGetSendItemDto>();
                foreach (var item in ProjectRelatedTechnicianList)
                {
                    if (item.SelectProject != null)
                    {
                        ApiGetSendItemDto apiGetSend = new ApiGetSendItemDto();
                        apiGetSend.projectid = item.SelectProject.projectid;
                        apiGetSend.qty = 1;
                        sendItemDtos.Add(apiGetSend);
                    }
                }
                if (sendItemDtos != null && sendItemDtos.Count() > 0)
                {
                    List<ProjectSendItemDto> projectSendInfo = new List<ProjectSendItemDto>();
                    BusinessResult result = apiRoomBusiness.GetProjectSendInfo(sendItemDtos);
                    if (result.Success)
                    {
                        // The returned products are gift items. Each is printed at its sell price,
                        // with discount 100 and its name prefixed with "[赠]".
                        projectSendInfo = (List<ProjectSendItemDto>)result.Data;
                        var room = _room;
                        if (projectSendInfo != null && projectSendInfo.Count() > 0)
                        {

                            SetProductListDto setProductListDto = new SetProductListDto { roomid = room?.roomid, roomname = room?.name };
                            setProductListDto.productlist = new List<SetProductInfoDto>();
                            foreach (var item in projectSendInfo)
                            {
                                setProductListDto.productlist.Add(new SetProductInfoDto
                                {
                                    amt = item.amt,
                                    discount = 100,
                                    paystatus = 0,
                                    paytype = 0,
                                    point = 0,
                                    price = item.sellprice,
                                    productid = item.productid,
                                    productname = "[赠]" + item.productname,
                                    qty = item.qty,
                                    typeid = item.typeid,
                                    typename = item.typename,
                                    dscflag=item.dscflag,
                                    presentflag=item.presentflag
                                });
                            }
                            // Kitchen printing runs before the set summary rows are added and
                            // before the dialog closes. An exception here is caught below and
                            // leaves the dialog open.
                            KitchenPrintTickInfo(setProductListDto);

                        }
                    }
                }
                #endregion

                // Set names and prices come from a fresh query of all sets, whatever the search text. Each
                // type-1 cache entry is appended as one summary row with billid, price and
                // purchased count. It takes referrer, bed, hand card, minutes and remarks from the
                // first visible child row.
                BusinessResult projectResult = apiProjectBusiness.GetSetmealList();
                if (projectResult.Success)
                {
                    ObservableCollection<t_project_infoDto> jumobilelist = (projectResult.Data as List<t_project_infoDto>)?.ToObservableCollection();
                    foreach (var t in cacheInfos.Where(i => i.type == 1))
                    {
                        // Each set cache entry is matched by billid against the freshly loaded set
                        // list.
                        var tmp = jumobilelist.FirstOrDefault(i => i.billid == t.id);
                        // The first child row with TCVisibility Visible supplies the summary row's
                        // referrer, bed, hand card, minutes and remarks. Without such a row these
                        // fields stay unset.
                        var mpvm = ProjectRelatedTechnicianList.FirstOrDefault(i => i.mbillid == t.id && i.TCVisibility == Visibility.Visible);
                        ProjectRelatedTechnicianDto projitem = new ProjectRelatedTechnicianDto();

                        projitem.Amt = tmp.Price;
                        projitem.billid = t.id;
                        projitem.ProjectName = tmp.name;
                        projitem.qty = t.purchaseqty;
                        if (mpvm != null)
                        {
                            projitem.SelectTJTid = mpvm.SelectTJTid;
                            projitem.SelectTid = mpvm.SelectTid;
                            projitem.Remarks = mpvm.Remarks;
                            projitem.Selectbedid = mpvm.Selectbedid;
                            projitem.SelectReferees = mpvm.SelectReferees;
                            projitem.refjobid = mpvm.refjobid;
                            projitem.Min = mpvm.Min;
                            projitem.SelectHandCard = mpvm.SelectHandCard;
                            projitem.Remarks = mpvm.Remarks;
                            projitem.refname = mpvm.refname;

                            projitem.Selectbed = mpvm.Selectbed;

                        }
                        // Summary rows are appended to the same list as the child rows, after all
                        // of them.
                        ProjectRelatedTechnicianList.Add(projitem);
                    }
                }
                // The close callback runs only after validation, printing and summary rows have
                // finished.
                _OkcloseAction();
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and written to the log file, and the dialog
                // stays open.
                CMessageBox.Show(ex.Message);
                Log4NetService.NotesToFile("获取技师失败" + ex.Message);
            }
        }

        private void ActionTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {

            // Clearing the text clears the row's hand card and closes the dropdown.
            if (string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewHandCardNo))
            {
                projectRelatedTechnicianDto.IsOpen = false;
                projectRelatedTechnicianDto.SelectHandCard = null;
                return;
            }

            if (projectRelatedTechnicianDto.handCardList == null)
            {
                return;
            }
            // Matches hand card numbers containing the typed text, shortest number first; for
            // example, "1" lists "1", then "10" and "21". The dropdown opens on any match.
            projectRelatedTechnicianDto.HandCardList =
                projectRelatedTechnicianDto.handCardList.Where(i => i.handcardno.Contains(projectRelatedTechnicianDto.NewHandCardNo)).OrderBy(i => i.handcardno.Length)
                .ToObservableCollection();

            if (projectRelatedTechnicianDto.HandCardList != null && projectRelatedTechnicianDto.HandCardList.Any())
            {
                projectRelatedTechnicianDto.IsOpen = true;
            }
            else
            {
                projectRelatedTechnicianDto.IsOpen = false;
            }
        }

        /// <summary>
        /// 手牌选择事件
        /// </summary>
        /// <param name="projectRelatedTechnicianDto"></param>
        private void ActionTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {

            // Enter with empty text clears the selection, as in ActionTextChangedCommand.
            if (string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewHandCardNo))
            {
                projectRelatedTechnicianDto.IsOpen = false;
                projectRelatedTechnicianDto.SelectHandCard = null;
                return;
            }

            if (projectRelatedTechnicianDto.handCardList == null)
            {
                return;
            }
            // Enter matches snnum exactly, not by substring. The dropdown opens only when more
            // than one card matches, and stays closed for zero or one match.
            projectRelatedTechnicianDto.HandCardList =
                projectRelatedTechnicianDto.handCardList.Where(i => i.snnum == projectRelatedTechnicianDto.NewHandCardNo).OrderBy(i => i.handcardno.Length)
                .ToObservableCollection();

            if (projectRelatedTechnicianDto.HandCardList != null &&
                projectRelatedTechnicianDto.HandCardList.Any() &&
                projectRelatedTechnicianDto.HandCardList.Count() > 1)
            {
                projectRelatedTechnicianDto.IsOpen = true;
            }
            else
            {
                projectRelatedTechnicianDto.IsOpen = false;
            }

        }



        private void ActionUserTextEnterCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Enter with no text clears the technician and closes the dropdown.
            if (string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewUserName))
            {
                projectRelatedTechnicianDto.UserIsOpen = false;
                projectRelatedTechnicianDto.SelectTechnician = null;
                return;
            }

            if (projectRelatedTechnicianDto.TechnicianList == null)
            {
                return;
            }
            // Compares the lower-cased name or code with the lower-cased typed text. The dropdown opens
            // only for more than one match.
            projectRelatedTechnicianDto.DisPlayTechnicianList =
                projectRelatedTechnicianDto.TechnicianList.Where(i => (!string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewUserName) && (i.name.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower()) || i.code.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower())))).OrderBy(i => i.code.Length)
                .ToObservableCollection();

            if (projectRelatedTechnicianDto.DisPlayTechnicianList != null &&
                projectRelatedTechnicianDto.DisPlayTechnicianList.Any() &&
                projectRelatedTechnicianDto.DisPlayTechnicianList.Count() > 1)
            {
                projectRelatedTechnicianDto.UserIsOpen = true;
            }
            else
            {
                projectRelatedTechnicianDto.UserIsOpen = false;
            }
        }

        private void ActionUserTextChangedCommand(ProjectRelatedTechnicianDto projectRelatedTechnicianDto)
        {
            // Rebuilds the visible list from TechnicianList on each change; without a loaded list
            // nothing happens.
            if (projectRelatedTechnicianDto.TechnicianList == null)
            {
                return;
            }
            //加入prject传参进来，从而判断现在选择的是选钟、点钟还是轮钟,'0'：空闲状态,'1'：已预约,'2' ：已开钟,'3'：已休息,'4'：在忙状态,'5'：榨钟,'6'：已挂起
            //选钟 去除已排钟的技师 轮钟 只有空闲的技师
            if (projectRelatedTechnicianDto.SelectClockWay == ClockWayEnum.Call钟 || CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.ToObservableCollection();
            }
            else
            {
                //轮钟时系统设置了轮钟显示正在忙钟的技师则还需正在忙钟的技师
                if (projectRelatedTechnicianDto.SelectClockWay == ClockWayEnum.轮钟 && CommBusiness.LClockSelectUser == 1)
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中)?.ToObservableCollection();
                }
                else if (CommBusiness.dclockservicetid == 1)
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中 || i.tstatus == (int)TechnicianStateEnum.休息锁钟 || i.tstatus == (int)TechnicianStateEnum.接钟)?.ToObservableCollection();
                }
                else
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = projectRelatedTechnicianDto.TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲 || i.tstatus == (int)TechnicianStateEnum.休息中)?.ToObservableCollection();
                }
            }

            // With no text, the whole filtered list is shown sorted by code length, and the
            // current technician is cleared.
            if (string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewUserName))
            {
                var displayList = projectRelatedTechnicianDto.DisPlayTechnicianList.OrderBy(i => i.code.Length)
                ?.ToObservableCollection();

                if (displayList != null &&
                    displayList.Any())
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = displayList;
                    projectRelatedTechnicianDto.UserIsOpen = true;
                    projectRelatedTechnicianDto.SelectTechnician = null;
                }
                else
                {
                    projectRelatedTechnicianDto.UserIsOpen = false;
                }
            }
            else
            {
                // With text, the filtered list is narrowed further to names or codes containing
                // the text, ignoring case, shortest code first.
                var displayList =
                projectRelatedTechnicianDto.DisPlayTechnicianList.Where(i => (!string.IsNullOrWhiteSpace(projectRelatedTechnicianDto.NewUserName) && (i.name.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower()) || i.code.ToLower().Contains(projectRelatedTechnicianDto.NewUserName.ToLower())))).OrderBy(i => i.code.Length)
                ?.ToObservableCollection();
                if (displayList != null &&
                    displayList.Any())
                {
                    projectRelatedTechnicianDto.DisPlayTechnicianList = displayList;
                    projectRelatedTechnicianDto.UserIsOpen = true;
                }
                else
                {
                    projectRelatedTechnicianDto.UserIsOpen = false;
                }
            }



            // Runs after both branches, so the dropdown ends up open even when no technician
            // matched.
            projectRelatedTechnicianDto.UserIsOpen = true;
        }

        private void ActionRefreesNameChangedCommand(object obj)
        {
            // Any argument other than a row is ignored. For a row, only its referrer dropdown is
            // opened.
            var vm = obj as ProjectRelatedTechnicianDto;
            if (vm != null)
            {
                vm.RefereesListIsOpen = true;
            }
        }
        private void ActionRefreesNameChanged1Command(object obj)
        {
            TextBox tbx = obj as TextBox;
            if (tbx != null)
            {
                // SelectAll is queued at ContextIdle priority, so it runs after dispatcher work of
                // higher priority already queued, such as input handling that would otherwise move
                // the caret.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tbx.SelectAll();
                }), DispatcherPriority.ContextIdle);
            }
        }
        private void ActionUserTextChanged1Command(object obj)
        {
            TextBox textBox = obj as TextBox;
            if (textBox != null)
            {
                // Same deferred select-all as ActionRefreesNameChanged1Command, for the technician
                // text box.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    textBox.SelectAll();
                }), DispatcherPriority.ContextIdle);
            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Saves PrintPT as the Dispatchflag parameter, tied to the current SID and SPID with
            // type "MemoryParam". This is where the constructor reads its initial value.
            t_bi_parameter dBModel = new t_bi_parameter()
            {
                code = "Dispatchflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            paramBusiness.UpdateParameter(dBModel);
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        private void ActionPrintCountChanageCommand()
        {
            // Called from the PrintCount setter, so every change, including the one made by the
            // constructor, is saved as the PGPrintCount parameter.
            t_bi_parameter dBModel = new t_bi_parameter()
            {
                code = "PGPrintCount",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintCount.ToString()
            };
            paramBusiness.UpdateParameter(dBModel);
        }
    }
}
