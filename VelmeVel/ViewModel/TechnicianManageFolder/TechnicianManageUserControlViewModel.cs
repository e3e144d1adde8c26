/*
 * Runs the technician page. It loads technicians from the server into grouped card lists, sizes
 * each group to the screen, and keeps the search filters saved between sessions. It also drives a
 * detail popup whose commands change clock, project, technician, gift, discount, referrer, leave,
 * punch and appointment records through the business objects. Full reloads go through RefeshData:
 * Init restores the saved filters and GetUserListInfo then queries, both on the UI dispatcher.
 * Filter setters call qryTechnician directly, but only while isquery is true. SelectUser holds the
 * open technician and its SelectUserPGDetails row, and most commands read that row, call the
 * server, then swap in the returned row or reload the detail before calling RefreshTechnicianData.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.TechnicianManageFolder;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using VelmeVel.View.RoomManageFolder;
using SeviceLayer;
using System.Windows.Forms;
using VelmeVel.UI;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    /// <summary>
    /// 技师管理ViewModel类
    /// </summary>
    public class TechnicianManageUserControlViewModel : BaseViewModel
    {
        #region 字段
        /// <summary>
        /// The technician whose detail popup is open. Most commands read its SelectUserPGDetails
        /// row and its list. Each reload rebinds it to the freshly loaded object with the same
        /// userid, so it does not keep pointing at a card that is no longer in JiShiList.
        /// </summary>
        private Models.WebApiDto.UserInfoDto m_SelectUser; //当前选择的用户
        private Models.WebApiDto.UserInfoDto m_SelectUserStyle; //当前选择的用户
        /// <summary>
        /// The sale-detail page loaded for tab 1. The artificer paging commands step from its
        /// pageindex and pagesize, so it must be loaded before those commands are used.
        /// </summary>
        private Models.WebApiDto.UserInfoDto m_ArtificerUser;//技师项目明细
        private ObservableCollection<object> m_SelectRoomBedList;//所选时间项集合
        /// <summary>
        /// The appointment row picked in tab 2. Check-in, edit and cancel each check it for null
        /// first and then decide from its status whether the action is allowed.
        /// </summary>
        private Models.DtoModels.t_about_masterDto m_SelectAboutMaster;//当前选择的预约信息
        /// <summary>
        /// A new object is built for each leave request and each leave cancel, so no dates or ids
        /// carry over from one leave action to the next.
        /// </summary>
        private UserAskLeaveDto m_CurrUserAskLeaveDto;// 当前用户请假
        /// <summary>
        /// Passed as the time-item filter to every sale-detail query, including the first load and
        /// both paging directions.
        /// </summary>
        private string m_SelectbedId;//所选时间项id
        /// <summary>
        /// Mirrors the popup state. Every set, true or false, is also sent out as the
        /// DisplayUserInfoMsg message.
        /// </summary>
        private bool m_IsOpen = false;  // 是否开启
        private int m_TabSelectIndex;  // TabControl标签选择索引
        /// <summary>
        /// Replaced as a whole on every list query rather than edited in place, so bindings always
        /// receive a new collection of new card objects.
        /// </summary>
        private ObservableCollection<TShowTechnician> m_JiShiList;// 技师列表
        /// <summary>
        /// Loaded once in the constructor and never reloaded here. Check-in passes it to the helper
        /// that turns an appointment into room projects.
        /// </summary>
        private ObservableCollection<Models.DtoModels.t_room_infoDto> m_AllRoomList; // 所有 房间
        private ObservableCollection<Models.DtoModels.sys_jobDto> m_TechnicianTypeList = new ObservableCollection<Models.DtoModels.sys_jobDto>();// 技师工种集合
        /// <summary>
        /// Starts true and is set true again at the end of the constructor.
        /// </summary>
        private bool m_IsStaysOpen = true;
        //数据绑定用的ComboBox的items
        private ObservableCollection<object> m_StatuList = new ObservableCollection<object>();//工作状态集合
        /// <summary>
        /// -1 is the starting work-status filter. It is sent to the server as the text "-1" until
        /// Init restores a saved value.
        /// </summary>
        private int m_Statu = -1; //工作状态
        private ObservableCollection<object> m_WorkList = new ObservableCollection<object>();//班次集合
        /// <summary>
        /// An empty string is the starting shift filter until Init restores a saved, non-empty
        /// value.
        /// </summary>
        private string m_WorkID = "";//班次
        /// <summary>
        /// Filled once in the constructor from the job types fetched with the first flag true.
        /// </summary>
        private ObservableCollection<object> m_QryTechnicianTypeList = new ObservableCollection<object>();//左侧工种筛选集合
        /// <summary>
        /// Rebuilt on every Init from the job types fetched with the first flag false. Its first
        /// entry seeds the right-hand job filter.
        /// </summary>
        private ObservableCollection<object> m_RightQryTechnicianTypeList = new ObservableCollection<object>();//右侧工种筛选集合
        /// <summary>
        /// The task list on the right. Each successful GetSchedulingList replaces it with the
        /// server's collection.
        /// </summary>
        private ObservableCollection<ArtificerChangeDto> m_TechnicianListDetail = new ObservableCollection<ArtificerChangeDto>();
        /// <summary>
        /// Left-hand job filter, sent as the second argument of every technician list query and
        /// saved on each change.
        /// </summary>
        private string m_QryTechnicianTypeID = "";//左侧查询工种
        private string m_QryTechnicianTypeIDTwo = "";//右侧查询工种
        /// <summary>
        /// Keyword filter, sent as the first argument of every technician list query.
        /// </summary>
        private string m_QryTechnicain = "";//关键词查询
        /// <summary>
        /// -1 is the starting technician-status filter. The status command overwrites it by parsing
        /// its string parameter.
        /// </summary>
        private int m_TechStatus = -1;
        /// <summary>
        /// Computed once in the constructor from the primary screen width and never recomputed if
        /// the screen changes.
        /// </summary>
        private decimal m_RoomNameWidth;
        private Visibility m_MinRatioQueryVisibility = Visibility.Collapsed;
        private Visibility m_MaxRatioQueryVisibility;
        /// <summary>
        /// Drives the shared seconds counter in CommBusiness.UserRefreshInterval. It is started in
        /// the constructor, and no code in this class stops it.
        /// </summary>
        private DispatcherTimer RefreshDateTimedispatcherTimer = new DispatcherTimer();
        int pageindex = 1;
        /// <summary>
        /// Gate for the filter setters. While it is false a filter change is saved but not queried,
        /// which lets Init restore several filters without running one query per filter.
        /// </summary>
        private bool isquery = true;
        /// <summary>
        /// The card skin applied to every card and to the open detail. Its cardwidth and cardheight
        /// drive the list height calculation in both list queries.
        /// </summary>
        private Models.DtoModels.t_appearancesettingDto userappearancesettingDto;
        private int count;
        private SemaphoreSlim refreshSemaphore = new SemaphoreSlim(1, 1);
        #endregion
        #region 服务对象
        /// <summary>
        /// Each instance of this view model creates its own business objects here when it is
        /// constructed.
        /// </summary>
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();//技师页面的接口服务
        private IRoomBusines roomBusiness = new RoomBusines(); //房间信息接口处理类
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness(); //房间信息接口WebApi处理类
        private IApiUserBusiness apiUserBusiness = new ApiUserBusiness();//技师信息接口处理类
        private IServiceBusiness serviceBusiness = new ServiceBusiness(); //服务信息接口处理类
        private IProductBusiness productBusiness = new ProductBusiness(); //商品信息接口处理类
        private IApiAboutBusiness apiAboutBusiness = new ApiAboutBusiness(); //预约信息接口处理类
        private IProjectBusiness projectBusiness = new ProjectBusiness(); //项目信息接口处理类
        private IICardSkinBusiness iCardSkinBusiness = new ICardSkinBusiness();//卡片接口处理类
        private IParamBusiness paramBusiness = new ParamBusiness();//参数接口处理类
        /// <summary>
        /// The value GetFirstTypeID hands out.
        /// </summary>
        private string sFirstTypeID = "";
        #endregion
        #region 构造函数

        /// <summary>
        /// 构造体
        /// </summary>
        public TechnicianManageUserControlViewModel()
        {
            //卡片皮肤
            Models.DBModels.t_bi_parameter paramodel = this.paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");
            // The card skin comes from the default parameter's value. The same lookup is repeated
            // when UpdateUserSkin fires.
            userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(paramodel.value, 1);
            //工作状态集合
            this.StatuList = technicianBusiness.GetWorkStatuList().ToObservableCollection<object>();
            //班次集合
            this.WorkList = technicianBusiness.GetWorkList(true).ToObservableCollection<object>();
            //工种集合
            this.QryTechnicianTypeList = technicianBusiness.GetTechnicianType(true, "").ToObservableCollection<object>();
            // The reload is queued on the dispatcher. When this constructor runs on the UI thread,
            // the reload executes only after the constructor returns, so the room list and heights
            // below are already set by then.
            RefreshData();
            #region 消息注册
            //注册更新技师页面是否保持打开的消息
            Messenger.Default.Register<string>(this, "UpdateTechnicianInfoStaysOpen", UpdateStaysOpen);
            //更新皮肤消息
            Messenger.Default.Register<string>(this, "UpdateUserSkin", UpdateUserSkin);
            //注册刷新对象事件下钟后刷新一下技师
            //修改项目、退钟、上钟、退钟刷新
            if (MsgBusiness.UpdateUserInfo == null)
            {
                // Subscribes only while no handler is attached. A second instance built while the
                // first one is still subscribed is never hooked to this refresh.
                MsgBusiness.UpdateUserInfo += RefreshData;
            }
            //修改技师刷新
            if (MsgBusiness.UpdateUserInfoAction == null)
            {
                // Same rule as above: only one instance receives technician-change refreshes.
                MsgBusiness.UpdateUserInfoAction += RefreshUserData;
            }
            #endregion
            // Both assignments raise AllRoomList changes. The second one holds every room returned
            // by a query whose four filters are all empty strings.
            AllRoomList = new ObservableCollection<t_room_infoDto>();
            //获取所有的房间
            AllRoomList = roomBusiness.GetRoomList("", "", "", "").ToObservableCollection<t_room_infoDto>();
            // Read as text from the account config. An empty or blank value keeps the default
            // popup height of 465.
            string userStatus = ComBusinessLayer.BaseBusiness.CommBusiness.GetConfigValue(Constants.UserPopupHeight);
            if (!string.IsNullOrWhiteSpace(userStatus))
            {
                // int.Parse throws on anything but integer text, and such a throw would stop the
                // constructor partway through.
                UserPopupHeight = int.Parse(userStatus);
            }
            // Applying the grid height also overwrites UserPopupHeight with grid minus 10. When
            // both settings exist, the popup height read just above does not survive.
            string popupHeight = ComBusinessLayer.BaseBusiness.CommBusiness.GetConfigValue(Constants.UserGridHeight);
            // The grid height is applied through its setter, which also saves both heights back to
            // config when they are positive.
            if (!string.IsNullOrWhiteSpace(popupHeight))
            {
                // A saved value such as 600 sets the grid to 600 and the popup to 590, replacing
                // whatever popup height was read before.
                UserGridHeight = int.Parse(popupHeight);
            }
            //刷新时间触发器
            RefreshDateTimedispatcherTimer.Tick += new EventHandler(RefreshDateTimedispatcherTimer_Tick);
            // Ticks every second on the UI thread, so the shared counter counts seconds. Nothing
            // in this class resets it.
            RefreshDateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            // The timer starts only after its handler and interval are set, so the first tick
            // already runs the handler at the one-second pace.
            RefreshDateTimedispatcherTimer.Start();
            // Reassigning true raises IsStaysOpen for the view, even though the field already
            // starts out true.
            this.IsStaysOpen = true;

            // Mode "2" puts the remaining-time column first and left-aligned. Every other mode
            // puts it in column 1, right-aligned.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "2")
            {
                SytimeColumn = 0;
                SytimeHorizontalAlignment = "Left";
            }
            else
            {
                SytimeColumn = 1;
                SytimeHorizontalAlignment = "Right";
            }

            // The screen width minus the fixed widths of the other columns, which total 1410. For
            // example, a 1920-wide screen gives 510, and any screen no wider than 1410 gives zero
            // or less.
            RoomNameWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 45 - 80 - 100 - 80 - 50 - 50-80 - 200-120-120-120-80-80-80-100-25;
        }
        /// <summary>
        /// Runs on the UI thread for each tick and adds one to the shared refresh counter. It reads
        /// nothing else from this view model.
        /// </summary>
        private void RefreshDateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            ComBusinessLayer.BaseBusiness.CommBusiness.UserRefreshInterval++;
        }
        /// <summary>
        /// Attached from outside. It is used only to decide whether the room page must also
        /// refresh.
        /// </summary>
        VelmeVel.ViewModel.RoomManageFolder.RoomListUserControlViewModel _roomListUserControlViewModel;
        /// <summary>
        /// Set from outside. RefreshTechnicianData is its only reader here, and it does nothing
        /// while this is null.
        /// </summary>
        public VelmeVel.ViewModel.RoomManageFolder.RoomListUserControlViewModel roomListUserControlViewModel
        {
            get
            {
                return _roomListUserControlViewModel;
            }
            set
            {

                _roomListUserControlViewModel = value;
            }
        }
        #endregion
        #region 属性绑定

        //当前选择的用户，绑定详情对象
        public Models.WebApiDto.UserInfoDto SelectUser
        {
            get { return m_SelectUser; }
            set
            {
                // The field is stored and DisplayTname is filled before the change is raised, so
                // bindings never see the new object without its display name.
                m_SelectUser = value;
                // Mutates the incoming object. Setting 1 shows the code, and any other value shows
                // servicername.
                if(value!=null )
                {
               
                    if(CommBusiness.POSpcusercodeShow==1)
                    {
                        value.DisplayTname = value.code;
                    }
                    else
                    {
                        value.DisplayTname = value.servicername;
                    }
                }
                
                RaisePropertyChanged(() => SelectUser);
            }
        }
        /// <summary>
        /// 技师当前选择皮肤
        /// </summary>
        public Models.WebApiDto.UserInfoDto SelectUserStyle
        {
            get { return m_SelectUserStyle; }
            set
            {
                m_SelectUserStyle = value;
                RaisePropertyChanged(() => SelectUserStyle);
            }
        }
        //技师项目明细
        public Models.WebApiDto.UserInfoDto ArtificerUser
        {
            get { return m_ArtificerUser; }
            set
            {
                m_ArtificerUser = value;
                RaisePropertyChanged(() => ArtificerUser);
            }
        }
        /// <summary>
        /// 所选时间项集合
        /// </summary>
        public ObservableCollection<object> SelectRoomBedList
        {
            get { return m_SelectRoomBedList; }
            set
            {
                m_SelectRoomBedList = value;
                RaisePropertyChanged("SelectRoomBedList");
            }
        }
        //当前选择的预约信息
        public Models.DtoModels.t_about_masterDto SelectAboutMaster
        {
            get { return m_SelectAboutMaster; }
            set
            {
                m_SelectAboutMaster = value;
                RaisePropertyChanged(() => SelectAboutMaster);
            }
        }
        /// <summary>
        /// 当前选择的请假人
        /// </summary>
        public UserAskLeaveDto CurrUserAskLeaveDto
        {
            get { return m_CurrUserAskLeaveDto; }
            set
            {
                m_CurrUserAskLeaveDto = value;
                RaisePropertyChanged(() => CurrUserAskLeaveDto);
            }
        }
        //下拉框选择时间项绑定id
        public string SelectbedId
        {
            get
            {
                return m_SelectbedId;
            }
            set
            {
                m_SelectbedId = value;
                RaisePropertyChanged("SelectbedId");
            }
        }

        /// <summary>
        /// Bound to the detail popup. Commands close it and reopen it around their dialogs through
        /// OpenVisibility.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return m_IsOpen;
            }
            set
            {
                // The message is sent on every set, even when the value is the same as before.
                m_IsOpen = value;
                //发送是否监视鼠标关闭的消息
                if (value == true)
                {
                    Messenger.Default.Send(true, "DisplayUserInfoMsg");
                }
                else
                {
                    Messenger.Default.Send(false, "DisplayUserInfoMsg");
                }
                RaisePropertyChanged("IsOpen");
            }
        }

        //技师工种集合
        public ObservableCollection<Models.DtoModels.sys_jobDto> TechnicianTypeList
        {
            get { return m_TechnicianTypeList; }
            set
            {
                m_TechnicianTypeList = value;
                RaisePropertyChanged("TechnicianTypeList");
            }
        }
        /// <summary>
        /// 判断列，Popup是否关闭
        /// </summary>
        public bool IsStaysOpen
        {
            get
            {
                return m_IsStaysOpen;
            }
            set
            {
                m_IsStaysOpen = value;
                RaisePropertyChanged("IsStaysOpen");
            }
        }

        //TabControlIndex
        public int TabSelectIndex
        {
            get
            {
                return m_TabSelectIndex;
            }
            set
            {
                m_TabSelectIndex = value;
                // Tab 1 loads the sale detail and tab 2 loads appointments. Both may show an
                // authorization dialog, and switching to these tabs reloads them each time.
                if (value == 1)
                {
                    // Requires SelectUser to be set, because the sale-detail load reads its userid
                    // directly.
                    GetArtificerSaleDetailList();
                }
                if (value == 2)
                {
                    // If no technician is selected, GetAboutList warns and returns without loading
                    // anything.
                    GetAboutList();
                }
                RaisePropertyChanged("TabSelectIndex");
            }
        }

        //数据绑定用的ComboBox的items
        public ObservableCollection<object> StatuList
        {
            get { return m_StatuList; }
            set
            {
                m_StatuList = value;
                RaisePropertyChanged("StatuList");
            }
        }

        //工作状态
        public int Statu
        {
            get { return m_Statu; }
            set
            {
                m_Statu = value;

                // Queries first and then saves the filter. The save still happens while isquery is
                // off during restore.
                if (isquery)
                {
                    // qryTechnician runs synchronously, so this setter does not return until the
                    // list query and the rebuild of every card are finished.
                    qryTechnician();
                }
                // Saved as integer text, for example -1 as "-1". Init later parses this text back
                // into the filter.
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserStatus, value.ToString());
                RaisePropertyChanged("Statu");
            }
        }

        public ObservableCollection<object> WorkList
        {
            get { return m_WorkList; }
            set
            {
                m_WorkList = value;
                RaisePropertyChanged("WorkList");
            }
        }

        //班次
        public string WorkID
        {
            get { return m_WorkID; }
            set
            {
                m_WorkID = value;
                if (isquery)
                {
                    // Same as the status filter: the query runs only while isquery is true, and
                    // the value is saved after it.
                    qryTechnician();
                }
                // Saved as the raw id, even when it is empty. Init skips empty saved values, so a
                // cleared shift filter is not restored on the next load.
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserWorkID, value);
                RaisePropertyChanged("WorkID");
            }
        }

        /// <summary>
        /// The left-hand job combo items, set once in the constructor.
        /// </summary>
        public ObservableCollection<object> QryTechnicianTypeList
        {
            get { return m_QryTechnicianTypeList; }
            set
            {
                m_QryTechnicianTypeList = value;
                RaisePropertyChanged("QryTechnicianTypeList");
            }
        }
        /// <summary>
        /// The right-hand job combo items, replaced on every Init.
        /// </summary>
        public ObservableCollection<object> RightQryTechnicianTypeList
        {
            get { return m_RightQryTechnicianTypeList; }
            set
            {
                m_RightQryTechnicianTypeList = value;
                RaisePropertyChanged("RightQryTechnicianTypeList");
            }
        }
        public ObservableCollection<ArtificerChangeDto> TechnicianListDetail
        {
            get { return m_TechnicianListDetail; }
            set
            {
                m_TechnicianListDetail = value;
                RaisePropertyChanged("TechnicianListDetail");
            }
        }

        public string QryTechnicianTypeID
        {
            get { return m_QryTechnicianTypeID; }
            set
            {
                m_QryTechnicianTypeID = value;
                // Queries only while isquery is true, then saves the value. On restore, an empty
                // saved id is skipped.
                if (isquery)
                {
                    qryTechnician();
                }
                // The id is saved as it is, so a blank id is written too, even though restore
                // ignores it.
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserTypeId, value);
                RaisePropertyChanged("QryTechnicianTypeID");
            }
        }
        /// <summary>
        /// The right-hand job filter for the task list. Unlike the left-hand filters, it is never
        /// saved and it ignores isquery.
        /// </summary>
        public string QryTechnicianTypeIDTwo
        {
            get { return m_QryTechnicianTypeIDTwo; }
            set
            {
                m_QryTechnicianTypeIDTwo = value;
                // An empty job id leaves the previous task list in place rather than clearing it.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The task list loads through a background task and the dispatcher, so this
                    // setter returns before TechnicianListDetail changes.
                    GetSchedulingList();
                }
            
                RaisePropertyChanged("QryTechnicianTypeIDTwo");
            }
        }
        /// <summary>
        /// The keyword filter. Only SearchQueryCommand or clearing the text runs the query.
        /// </summary>
        public string QryTechnicain
        {
            get { return m_QryTechnicain; }
            set
            {
                m_QryTechnicain = value;
                // Only clearing the keyword re-queries. Non-empty text waits for
                // SearchQueryCommand, but it is saved on every change.
                if (string.IsNullOrWhiteSpace(value) && isquery)
                {
                    qryTechnician();
                }
                // Because every change is saved, the next Init restores the last typed text even
                // if nobody ever searched with it.
                paramBusiness.UpdateTechnicianParamter(Constants.QueryText, value);
                RaisePropertyChanged("QryTechnicain");
            }
        }

        //技师
        public ObservableCollection<TShowTechnician> JiShiList
        {
            get
            {
                return m_JiShiList;
            }
            set
            {
                m_JiShiList = value;
                RaisePropertyChanged(() => JiShiList);
            }
        }

        //技师状态
        public int TechStatus
        {
            get { return m_TechStatus; }
            set
            {
                m_TechStatus = value;
                // This setter does not re-query. ActionTechStatusSearchQueryCommand queries after
                // setting it.
                paramBusiness.UpdateTechnicianParamter(Constants.QueryTechStatus, value.ToString());
                RaisePropertyChanged("TechStatus");
            }
        }

        //全部房间
        public ObservableCollection<Models.DtoModels.t_room_infoDto> AllRoomList
        {
            get
            {
                return m_AllRoomList;
            }
            set
            {
                m_AllRoomList = value;
                RaisePropertyChanged(() => AllRoomList);
            }
        }

        //技师详情高度
        private int m_UserPopupHeight = 465;

        /// <summary>
        /// Starts at 465, which matches the default grid height of 475 minus 10.
        /// </summary>
        public int UserPopupHeight
        {
            get { return m_UserPopupHeight; }
            set
            {
                // Only stores and raises the value. The UserGridHeight setter is what saves the
                // popup height to config.
                m_UserPopupHeight = value;
                RaisePropertyChanged(() => UserPopupHeight);
            }
        }
        //技师列表的Grid高度
        private int m_UserGridHeight = 475;

        /// <summary>
        /// Starts at 475. The constructor may replace it with the saved grid height.
        /// </summary>
        public int UserGridHeight
        {
            get { return m_UserGridHeight; }
            set
            {
                m_UserGridHeight = value;
                // The popup is always 10 below the grid, for example grid 475 gives popup 465.
                // Heights of zero or below are applied but not saved to config.
                UserPopupHeight = value - 10;
                // Checked after the subtraction, so a grid height of 10 or less leaves the saved
                // popup height unchanged. For example, grid 8 gives popup -2, which is not saved.
                if (UserPopupHeight > 0)
                {
                    ComBusinessLayer.BaseBusiness.CommBusiness.AccountSetConfig(Constants.UserPopupHeight, UserPopupHeight.ToString());
                }
                if (value > 0)
                {
                    ComBusinessLayer.BaseBusiness.CommBusiness.AccountSetConfig(Constants.UserGridHeight, value.ToString());
                }

                RaisePropertyChanged(() => UserGridHeight);
            }
        }
        //房间列表的Grid高度
        private int m_ListBoxHeight = 465;

        public int ListBoxHeight
        {
            get { return m_ListBoxHeight; }
            set
            {
                // Set on every Init to the primary screen height minus 180.
                m_ListBoxHeight = value;
                RaisePropertyChanged(() => ListBoxHeight);
            }
        }
        //下钟剩余时间的位置
        private int m_SytimeColumn = 1;

        /// <summary>
        /// The grid column of the remaining-time field. It is 1 by default and 0 in operation mode
        /// "2".
        /// </summary>
        public int SytimeColumn
        {
            get { return m_SytimeColumn; }
            set
            {
                m_SytimeColumn = value;
                RaisePropertyChanged(() => SytimeColumn);
            }
        }

        //下钟剩余时间header标题对齐方向
        private string m_SytimeHorizontalAlignment = "Right";

        public string SytimeHorizontalAlignment
        {
            get { return m_SytimeHorizontalAlignment; }
            set
            {
                m_SytimeHorizontalAlignment = value;
                RaisePropertyChanged(() => SytimeHorizontalAlignment);
            }
        }
        /// <summary>
        /// 房间/技师名称宽度
        /// </summary>
        public decimal RoomNameWidth
        {
            get { return m_RoomNameWidth; }
            set
            {
                m_RoomNameWidth = value;
                RaisePropertyChanged("RoomNameWidth");
            }
        }
        /// <summary>
        /// 小图查询状态条件
        /// </summary>
        public Visibility MinRatioQueryVisibility
        {
            get { return m_MinRatioQueryVisibility; }
            set
            {
                m_MinRatioQueryVisibility = value;
                RaisePropertyChanged("MinRatioQueryVisibility");
            }
        }
        /// <summary>
        /// 大图查询状态条件
        /// </summary>
        public Visibility MaxRatioQueryVisibility
        {
            get { return m_MaxRatioQueryVisibility; }
            set
            {
                m_MaxRatioQueryVisibility = value;
                RaisePropertyChanged("MaxRatioQueryVisibility");
            }
        }

        #endregion 属性绑定
        private bool IsRefresh { get; set; }
        #region 命令
        //查询技师
        public ICommand SearchQueryCommand
        {
            // Each read of a command property builds a new RelayCommand around the same handler,
            // so the view gets a fresh command object every time it asks.
            get { return new RelayCommand(ActionSearchTechnicianListCommand); }
        }
        //选择技师命令
        public ICommand SelectedTechnicianCommand
        {
            // The command parameter is the clicked technician's UserInfoDto. The detail load reads
            // its page index and size.
            get { return new RelayCommand<Models.WebApiDto.UserInfoDto>(ActionSelectedTechnicicanCommand); }
        }
        //按状态查询技师
        public ICommand TechStatusSearchQueryCommand
        {
            // The string parameter becomes the new technician-status filter. It must be integer
            // text.
            get { return new RelayCommand<string>(ActionTechStatusSearchQueryCommand); }
        }
        //关闭弹出框命令
        public ICommand PapupCloseCommand
        {
            get { return new RelayCommand(ActionPapupCloseCommand); }
        }

        //技师任务
        public ICommand TechnicianExchangeCommand
        {
            get { return new RelayCommand(ActionTechnicianExchangeCommand); }
        }
        //技师上钟
        public ICommand OnClockCommand
        {
            get { return new RelayCommand(ActionOnClockCommand); }
        }
        //技师下钟
        public ICommand DownClockCommand
        {
            get { return new RelayCommand(ActionDownClockCommand); }
        }
        //技师请假
        public ICommand LeaveManageMentCommand
        {
            get { return new RelayCommand(ActioLeaveManageMentCommand); }
        }
        //修改上钟时间
        public ICommand UpdateOnClockCommand
        {
            get { return new RelayCommand(ActionUpdateOnClockCommand); }
        }
        //技师加钟
        public ICommand AddClockCommand
        {
            get { return new RelayCommand(AcitonAddClockCommand); }
        }

        //技师退钟
        public ICommand ReturnClockCommand
        {
            get { return new RelayCommand(ActionReturnClockCommand); }
        }
        //技师圈牌取消命令
        public ICommand TechnicianCancelRoundCommand
        {
            get { return new RelayCommand(AcitonTechnicianCancelRoundCommand); }
        }
        //更换技师
        public ICommand ReplaceTechnicianCommand
        {
            get { return new RelayCommand(ActionReplaceTechnicianCommand); }
        }

        //更换项目
        public ICommand ReplaceProjectCommand
        {
            get { return new RelayCommand(ActionReplaceProjectCommand); }
        }
        //项目打折
        public ICommand DiscountCommand
        {
            get { return new RelayCommand<string>(ActionDiscountCommand); }
        }

        //赠送项目
        public ICommand GivingCommand
        {
            get { return new RelayCommand(ActionGivingCommand); }
        }

        //技师圈牌命令
        public ICommand TechnicianRoundCommand
        {
            get { return new RelayCommand(AcitonTechnicianRoundCommand); }
        }
        //预约命令
        public ICommand AboutCommand
        {
            get { return new RelayCommand(ActionAboutCommand); }
        }
        //请假
        public ICommand AskForLeaveCommand
        {
            get { return new RelayCommand(ActionAskForLeaveCommand); }
        }

        //取消请假
        public ICommand CancelAskForLeaveCommand
        {
            get { return new RelayCommand(ActionCancelAskForLeaveCommand); }
        }

        //上班打卡
        public ICommand ShangBanDKCommand
        {
            get { return new RelayCommand(ActionShangBanDKCommand); }
        }

        //下班打卡
        public ICommand XBDKCommand
        {
            get { return new RelayCommand(ActionXBDKCommand); }
        }


        //入客
        public ICommand InGuestCommand
        {
            get { return new RelayCommand(ActionInGuestCommand); }
        }

        //修改预约
        public ICommand UpdateAboutCommand
        {
            get { return new RelayCommand(ActionUpdateAboutCommand); }
        }
        //取消预约
        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancelCommand); }
        }
        public ICommand ClearStateCommand
        {
            get { return new RelayCommand(ActionClearStateCommand); }
        }

        /// <summary>
        ///  技师项目明细页码下一页
        /// </summary>
        public ICommand NextCommand
        {
            get { return new RelayCommand(ActionNextCommand); }
        }
        /// <summary>
        ///  技师项目明细分页码上一页
        /// </summary>
        public ICommand PrevCommand
        {
            get { return new RelayCommand(ActionPrevCommand); }
        }
        /// <summary>
        ///  技师项目明细页码下一页
        /// </summary>
        public ICommand NextArtificerCommand
        {
            get { return new RelayCommand(ActionArtificerNextCommand); }
        }
        /// <summary>
        ///  技师项目明细分页码上一页
        /// </summary>
        public ICommand PrevArtificerCommand
        {
            get { return new RelayCommand(ActionArtificerPrevCommand); }
        }
        /// <summary>
        ///  换推荐人
        /// </summary>
        public ICommand ReplaceRefereesCommand
        {
            // The string parameter is handed to the referrer window as its operation.
            get { return new RelayCommand<string>(ActionReplaceRefereesCommand); }
        }
        /// <summary>
        /// 批量操作
        /// </summary>
        public ICommand BatchOperationCommand
        {
            get { return new RelayCommand(ActionBatchOperationCommand); }
        }

        /// <summary>
        /// 换消费类型
        /// </summary>
        public ICommand ReplaceCtypeCommand
        {
            get { return new RelayCommand(ActionReplaceCtypeCommand); }
        }

        /// <summary>
        /// Opens the batch dialog owned by the page window. No permission check runs before it.
        /// </summary>
        private void ActionBatchOperationCommand()
        {
            Window batchOperationView = new TechincianBatchOperationView();
            batchOperationView.Owner = OwnerWindow;
            // The dialog is modal, so the reload starts only after it has closed.
            batchOperationView.ShowDialog();
            // Reloads after the batch dialog closes, whether or not it was confirmed.
            RefreshData();
        }
        #endregion

        /// <summary>
        /// 更新技师卡片皮肤
        /// </summary>
        private void UpdateUserSkin(string obj)
        {
            // The message text is ignored, so any UpdateUserSkin message triggers the skin lookup
            // and the reload.
            Models.DBModels.t_bi_parameter paramodel = this.paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");
            // Reloads the skin and then the whole list, so every card picks up the new template.
            userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(paramodel.value, 1);
            RefreshData();
        }

        /// <summary>
        /// 技师批量操作刷新数据
        /// </summary>
        public void RefreshData()
        {
            // Both public entry points lead into RefeshData, so every caller gets the same
            // restore-then-query reload at background priority.
            RefeshData();
        }
        public void RefreshUserData(string mes = "")
        {
            // The mes argument is not read. Technician-change events trigger the same full reload
            // as every other refresh.
            RefeshData();
        }
        /// <summary>
        /// Sets the shared busy flag, then runs the reload through the UI dispatcher at Background
        /// priority so it waits behind pending input and rendering. The worker thread blocks inside
        /// Invoke until the reload has finished, so the flag is cleared only after the lists are
        /// rebuilt. The reload itself still runs on the UI thread.
        /// </summary>
        private void RefeshData()
        {
            //CommBusiness.UserIsRefresh为true表示正在刷新数据 默认false
            CommBusiness.UserIsRefresh = true;
            // The task is not awaited, so RefeshData returns at once while the busy flag is still
            // true.
            Task.Factory.StartNew(() =>
            {
                // Init must run first. It restores the saved filters that GetUserListInfo then
                // sends to the server, so reversing the order would query with the previous filter
                // values.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { Init();GetUserListInfo(); }), DispatcherPriority.Background);
                CommBusiness.UserIsRefresh = false;
            });
        }
        /// <summary>
        /// 查询条件初始化
        /// </summary>
        private void Init()
        {
            //不知道怎么获取这个窗口在列表配置文件里面。这个高度在组件上显示有问题先按屏幕高度处理
            var dd = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // For example, a 1080-high screen gives 900.
            ListBoxHeight = dd - 180;

            //避免查询值头找不到对应的绑定，查询条件赋值改为程序赋值
            isquery = false;

            //查询字符赋值
            var querystr = paramBusiness.GetTechnicianParameter(Constants.QueryText);
            // Each saved filter is read as text through the technician parameter store, using the
            // same key its setter writes to.
            if (!string.IsNullOrWhiteSpace(querystr))
            {
                // The setter also writes this value back to the parameter store, so restoring
                // rewrites the same value. Filters whose stored value is empty keep their current
                // field value.
                QryTechnicain = querystr;
            }
            //工种
            var jobid = paramBusiness.GetTechnicianParameter(Constants.QueryUserTypeId);
            if (!string.IsNullOrWhiteSpace(jobid))
            {
                // isquery is false at this point, so the setter saves and raises the value but
                // does not query.
                QryTechnicianTypeID = jobid;
            }
            //工作状态
            var userstatus = paramBusiness.GetTechnicianParameter(Constants.QueryUserStatus);
            if (!string.IsNullOrWhiteSpace(userstatus))
            {
                // The stored status must be integer text, because int.Parse throws on anything
                // else. The same applies to the saved technician status below.
                Statu = int.Parse(userstatus);
            }
            //班次
            var workid = paramBusiness.GetTechnicianParameter(Constants.QueryUserWorkID);
            if (!string.IsNullOrWhiteSpace(workid))
            {
                WorkID = workid;
            }
            //技师状态
            var techstatus = paramBusiness.GetTechnicianParameter(Constants.QueryTechStatus);
            if (!string.IsNullOrWhiteSpace(techstatus))
            {
                // TechStatus never queries, so this assignment behaves the same whether or not
                // isquery is off.
                TechStatus = int.Parse(techstatus);
            }
            //右侧工种
            TmpRightTechnicianTypeList = technicianBusiness.GetTechnicianType(false, "");
            // If the result is null or empty, the right-hand job filter and its task list stay as
            // they were.
            if(TmpRightTechnicianTypeList!=null && TmpRightTechnicianTypeList.Count>0)
            {
                // This setter ignores isquery, so restoring the right-hand job always loads the
                // task list for the first job. It is assigned before the combo's items are
                // replaced below.
                QryTechnicianTypeIDTwo = TmpRightTechnicianTypeList[0].jobid;
            }
         
            // Replaced on every Init, so the right-hand combo gets a fresh list even when the
            // first job has not changed.
            RightQryTechnicianTypeList = TmpRightTechnicianTypeList.ToObservableCollection<object>();

            // Turned back on so that later edits made by staff re-query at once. Any path that
            // throws between here and the earlier false would leave every filter setter silent.
            isquery = true;
        }

        /// <summary>
        /// 查询技师列表
        /// </summary>
        private void GetUserListInfo()
        {
            //这个方法主要是设置Model的属性,技师列表
            BusinessResult bussResult = apiUserBusiness.GetArtificerList(QryTechnicain, QryTechnicianTypeID, Statu.ToString(), WorkID, TechStatus.ToString());
            // A failed result shows the server message. A successful result whose Data is null
            // leaves the current list and selection untouched.
            if (bussResult.Success)
            {
                if (bussResult.Data != null)
                {
                    // Data must be a List<UserJobDto>. For any other type the as-cast gives null
                    // before the mapper runs.
                    var list = bussResult.Data as List<Models.WebApiDto.UserJobDto>;
                    // The mapper turns the DTO list into TShowTechnician objects, so SelectUser no
                    // longer refers to an object in JiShiList until it is rebound further down.
                    JiShiList = DtoMapper.Convert<List<Models.WebApiDto.UserJobDto>, ObservableCollection<TShowTechnician>>(list);
                    // For each group, skins and display names are set first, then the height is
                    // computed, then the selection is rebound.
                    foreach (var item in JiShiList)
                    {
                        foreach (var ii in item.ActTechnicianList)
                        {
                            // A missing default skin is fetched once more and logged. If there is
                            // still none, the refresh stops here.
                            if (userappearancesettingDto == null)
                            {
                                SeviceLayer.Log4NetService.NotesToFile("技师默认卡片模板为空重新查询");
                                Models.DBModels.t_bi_parameter paramodel = this.paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");

                                userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(paramodel.value, 1);

                                if (userappearancesettingDto == null)
                                {
                                    SeviceLayer.Log4NetService.NotesToFile("重新查询技师默认卡片模板为空");
                                    return;
                                }
                            }
                            // Every card is given the same skin object.
                            ii.SelectUserSkin = userappearancesettingDto;
                            // The same display rule as the SelectUser setter: setting 1 shows the
                            // code, and any other value shows servicername.
                            ii.DisplayTname = CommBusiness.POSpcusercodeShow == 1 ? ii.code : ii.servicername;
                        }
                        //  调用方法 计算高度 以宽计算
                        if (Screen.PrimaryScreen.Bounds.Width == 1366)
                        {
                            // For example, with card width 180, 826.2 / 200 truncates to 4 per
                            // row. With 10 cards that is 3 rows, and with card height 120 the
                            // result is 3 × 140 = 420.
                            int uis_wider = (int)(826.2m / (userappearancesettingDto.cardwidth + 20));
                            // Rounds the row count up, so a partial last row still takes a full
                            // row height. An empty group gives 0 rows and height 0.
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            // Each row takes the card height plus a gap of 20.
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > 646)
                            {
                                // Heights above 646 are cut to 568. For example, 700 becomes 568,
                                // while 640 stays as it is.
                                item.ListBoxHeight = 568;
                            }
                        }
                        else if (Screen.PrimaryScreen.Bounds.Width == 1920)
                        {
                            // For example, with card width 180, 1214 / 200 gives 6 per row. With
                            // 14 cards that is 3 rows, and with card height 130 the result is 3 ×
                            // 150 = 450.
                            int uis_wider = (int)(1214m / (userappearancesettingDto.cardwidth + 20));
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > 958)
                            {
                                // Heights above 958 are cut to 880. For example, 6 rows of 150
                                // make 900, which stays, while 7 rows make 1050, which becomes
                                // 880.
                                item.ListBoxHeight = 880;
                            }
                        }
                        else
                        {
                            // Usable width is 70% of the screen less 130. For example, on a 1600
                            // screen that is 990, which holds 4 cards of width 180.
                            int uis_wider = (int)(((decimal)Screen.PrimaryScreen.Bounds.Width * 0.7m - 130) / (userappearancesettingDto.cardwidth + 20));
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > Screen.PrimaryScreen.Bounds.Height - 122)
                            {
                                // The limit follows the screen height. On a 900-high screen,
                                // heights above 778 are cut to 700.
                                item.ListBoxHeight = Screen.PrimaryScreen.Bounds.Height - 200;
                            }

                        }
                        // Rebinds the detail to the freshly loaded object with the same userid, so
                        // the popup shows current data rather than the replaced instance. The
                        // button state is re-evaluated for every job group, whether or not this
                        // group contains the technician.
                        if (SelectUser != null)
                        {
                            
                            // Matches on userid only, so the popup follows the technician even if
                            // its card now sits in a different group.
                            if (item.ActTechnicianList.Any(i => i.userid == SelectUser.userid))
                            {
                                // FirstOrDefault cannot miss here, because the Any check on the
                                // same condition has just passed.
                                SelectUser = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                                SelectUser.SelectUserSkin = userappearancesettingDto;
                                
                            }
                          
                            SelectUser.VisibilityStateButtom(SelectUser);
                        }

                    }
                }
            }
            else
            {
                // Shown from inside the dispatcher call during a full reload, so the message box
                // opens on the UI thread.
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Filled by Init from the job types fetched with the first flag false.
        /// </summary>
        private List<sys_jobDto> TmpRightTechnicianTypeList;//右侧技师类型列表
        /// <summary>
        /// 技师任务查询
        /// </summary>
        private void GetSchedulingList()
        {
            // Only the hop onto the dispatcher happens on the worker task. The web call inside the
            // delegate runs on the UI thread at Background priority.
            Task.Factory.StartNew(() =>
            {
              System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
              {
                  // Only the job id and the final "0" are set. The six filters between them are
                  // sent as empty strings.
                  BusinessResult bussResult = apiUserBusiness.GetArtificerChangeList(QryTechnicianTypeIDTwo, "", "", "", "", "", "", "0");
                  //这个方法主要是设置Model的属性
                  if (bussResult.Success)
                  {
                      if (bussResult.Data != null)
                      {
                          // Data must be an ObservableCollection<ArtificerChangeDto>. Any other
                          // type makes the as-cast yield null.
                          TechnicianListDetail= bussResult.Data as ObservableCollection<ArtificerChangeDto>;

                          foreach (var item in TechnicianListDetail)
                          {
                              // Setting 1 shows only the code. Otherwise the label is code and
                              // name joined by a dash, for example "012-Lin".
                              if(CommBusiness.POSpcusercodeShow==1)
                              {
                                  item.displayusernaame = item.code;
                              }
                              else
                              {
                                  item.displayusernaame = item.code+"-"+item.name;
                              }
                            
                          }
                      }

                  }
                  else
                  {
                      // On failure the previous task list stays on screen.
                      CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
                  }
              }), DispatcherPriority.Background);
            });
        }

        /// <summary>
        /// 查询技师页面的技师工种ID
        /// </summary>
        /// <returns></returns>
        public string GetFirstTypeID()
        {
            return sFirstTypeID;
        }

        /// <summary>
        /// 按状态刷新技师
        /// </summary>
        /// <param name="status"></param>
        private void ActionTechStatusSearchQueryCommand(string status)
        {
            // The command parameter must be integer text, or int.Parse throws.
            TechStatus = int.Parse(status);
            // Queries straight away, after the setter has already saved the new status.
            qryTechnician();
        }

        /// <summary>
        /// 技师筛选查询
        /// </summary>
        public void qryTechnician()
        {
            //这个方法主要是设置Model的属性
            BusinessResult bussResult = apiUserBusiness.GetArtificerList(QryTechnicain, QryTechnicianTypeID, Statu.ToString(), WorkID, TechStatus.ToString());
            // Unlike RefeshData, this runs synchronously on the caller's thread. It does not
            // restore saved filters or touch the shared busy flag.
            if (bussResult.Success)
            {
                if (bussResult.Data != null)
                {
                    var list = bussResult.Data as List<Models.WebApiDto.UserJobDto>;
                    // As in GetUserListInfo, the whole list is replaced by newly mapped cards.
                    JiShiList = DtoMapper.Convert<List<Models.WebApiDto.UserJobDto>, ObservableCollection<TShowTechnician>>(list);

                    foreach (var item in JiShiList)
                    {
                        foreach (var ii in item.ActTechnicianList)
                        {
         
                            // Unlike GetUserListInfo, no fallback lookup of a missing skin happens
                            // here. The current skin is applied as it is.
                            ii.SelectUserSkin = userappearancesettingDto;
                            ii.DisplayTname = CommBusiness.POSpcusercodeShow == 1 ? ii.code : ii.servicername;
                        }
                        //  调用方法 计算高度 以宽计算
                        if (Screen.PrimaryScreen.Bounds.Width == 1366)
                        {
                            // Same height rules as GetUserListInfo: cards per row from the usable
                            // width, rows rounded up, 20 added per row, then capped.
                            int uis_wider = (int)(826.2m / (userappearancesettingDto.cardwidth + 20));
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > 646)
                            {
                                item.ListBoxHeight = 568;
                            }
                        }
                        else if (Screen.PrimaryScreen.Bounds.Width == 1920)
                        {
                            int uis_wider = (int)(1214m / (userappearancesettingDto.cardwidth + 20));
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > 958)
                            {
                                item.ListBoxHeight = 880;
                            }
                        }
                        else
                        {
                            int uis_wider = (int)(((decimal)Screen.PrimaryScreen.Bounds.Width * 0.7m - 130) / (userappearancesettingDto.cardwidth + 20));
                            int j_count = (int)Math.Ceiling((double)item.ActTechnicianList.Count / uis_wider);
                            item.ListBoxHeight = j_count * (userappearancesettingDto.cardheight + 20);
                            //如果大于最大值，那就是最大值
                            if (item.ListBoxHeight > Screen.PrimaryScreen.Bounds.Height - 122)
                            {
                                item.ListBoxHeight = Screen.PrimaryScreen.Bounds.Height - 200;
                            }

                        }
                        // Rebinds the selection to the new object, as GetUserListInfo does.
                        if (SelectUser != null)
                        {
                            if (item.ActTechnicianList.Any(i => i.userid == SelectUser.userid))
                            {
                                SelectUser = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                                SelectUser.SelectUserSkin = userappearancesettingDto;
                            }


                            SelectUser.VisibilityStateButtom(SelectUser);
                        }
                    }
                }
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 预约
        /// </summary>
        private void ActionAboutCommand()
        {
            // Users without the booking permission can go on only after someone authorizes in the
            // dialog. A false result cancels the booking.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.PredestinateQueryAdd))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.PredestinateQueryAdd);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }

            // The booking window pre-fills this technician from sCurrPreGetTechID.
            CommBusiness.sCurrPreGetTechID = SelectUser?.userid;
            // Mode 0 opens the booking window for a new appointment. Check-in and edit use modes 1
            // and 2 with an existing record.
            Window addAppointmentView = new RoomAddAppointmentView(0);
            addAppointmentView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(addAppointmentView);

            //true:关闭窗口;否则取消关闭
            if (addAppointmentView.ShowDialog() == true)
            {
                // After a saved appointment, a technician whose statuid is 0 is punched in
                // automatically.
                if (SelectUser != null && SelectUser.statuid == 0)
                {
                    // The punch result is not checked, and the success message follows either way.
                    apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
                }
                CMessageBox.ShowSuccess("新增预约成功", 1);
            }
            // Cleared after the dialog whatever its result, so later booking windows start without
            // a pre-filled technician.
            CommBusiness.sCurrPreGetTechID = "";
            // Re-queries whether or not the dialog was confirmed.
            qryTechnician();
        }

        /// <summary>
        /// 选择当前技师命令
        /// </summary>
        /// <param name="userInfoDto"></param>
        private void ActionSelectedTechnicicanCommand(Models.WebApiDto.UserInfoDto userInfoDto)
        {
            // Opening sends DisplayUserInfoMsg true through the IsOpen setter. Tab 0 loads nothing
            // extra, unlike tabs 1 and 2.
            IsOpen = true;
            // Every newly opened technician starts on the first tab.
            TabSelectIndex = 0;
            //这个方法需要设置技师Model中的项目列表，
            BusinessResult bussResult = apiUserBusiness.GetArtificerInfo(userInfoDto, userInfoDto.pageindex, userInfoDto.pagesize);
            // The page index and size come from the passed object, so reopening the current
            // SelectUser stays on its current page.
            if (bussResult.Success)
            {
                //不知道什么时候下钟app会把所有窗口都关掉，发现只有退出任务的时候，所以加个判断windowState=Minimized的时候不绑属性了
                if (CommBusiness.windowState == WindowState.Minimized)
                {
                    return;
                }
                // The result replaces SelectUser through its setter, which fills DisplayTname
                // before the change is raised.
                SelectUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
                SelectUser.SelectUserSkin = userappearancesettingDto;
                SelectUser.VisibilityStateButtom(SelectUser);
                if (SelectUser.list != null && SelectUser.list.Count > 0)
                {
                    // Totals over the loaded rows, for example prices 98 and 120.5 give "218.50",
                    // and counts 1 and 2 give "3". An empty or missing list blanks both totals.
                    SelectUser.ActualPrice = SelectUser.list.Sum(i => i.ActualPrice).ToString("#0.00");
                    SelectUser.TotalCount = SelectUser.list.Sum(i => i.Count).ToString();
                }
                else
                {
                    SelectUser.ActualPrice = "";
                    SelectUser.TotalCount = "";
                }
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// 换项目
        /// </summary>
        private void ActionReplaceProjectCommand()
        {
            // Needs the TechnicianChangeProject permission, or an authorization through the
            // dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianChangeProject))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianChangeProject);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }

            // SelectUser must already be set. Only its selected row is checked here.
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!");
                return;
            }

            SeviceLayer.Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "换项目开始");
            RoomReplaceProjectView roomReplaceProject = new RoomReplaceProjectView(SelectUser.SelectUserPGDetails);
            ViewModelHelper.BaseHelper.WindowTopmoust(roomReplaceProject);
            roomReplaceProject.Owner = OwnerWindow;
            // The window is modal, and the row changes only after it closes with a result other
            // than false.
            roomReplaceProject.ShowDialog();

            if (roomReplaceProject.DialogResult == false)
            {
                return;
            }

            RoomReplaceProjectViewModel roomReplaceProjectViewModel = roomReplaceProject.DataContext as ViewModel.RoomManageFolder.RoomReplaceProjectViewModel;
            // If no project was chosen, the row keeps its fields, but it is still sent to the
            // server when online.
            if (roomReplaceProjectViewModel.SelectProject != null)
            {
                SeviceLayer.Log4NetService.NotesToFile("原项目" + SelectUser.SelectUserPGDetails.Name);
                // The current system user's name is stamped as the creator of the changed row.
                SelectUser.SelectUserPGDetails.createname = CommBusiness.systemParam.SysUserModel.name;
                // Replacing the project resets the row to a single, undiscounted and non-gift
                // item. The original, actual and sell prices all take the new project's price.
                SelectUser.SelectUserPGDetails.Count = 1;
                SelectUser.SelectUserPGDetails.Name = roomReplaceProjectViewModel.SelectProject.name;
                // The order time becomes the current time from CommBusiness rather than the row's
                // original order time.
                SelectUser.SelectUserPGDetails.OrderDateTime = CommBusiness.GetDateTimeNow();
                SelectUser.SelectUserPGDetails.IsGiving = false;
                SelectUser.SelectUserPGDetails.OriginalPrice = roomReplaceProjectViewModel.SelectProject.Price;
                SelectUser.SelectUserPGDetails.ActualPrice = roomReplaceProjectViewModel.SelectProject.Price;
                SelectUser.SelectUserPGDetails.IsSelected = true;
                SelectUser.SelectUserPGDetails.SellPrice = roomReplaceProjectViewModel.SelectProject.Price;
                SelectUser.SelectUserPGDetails.projectId = roomReplaceProjectViewModel.SelectProject.projectid;
                SelectUser.SelectUserPGDetails.Discount = 100;
                SeviceLayer.Log4NetService.NotesToFile("现项目" + SelectUser.SelectUserPGDetails.Name);
            }
            // The fields above are already changed on the local row. Offline, they stay only in
            // memory and the server is not told.
            if (CommBusiness.systemParam.IsOnline)
            {
                // Sends the whole changed row. On failure the local row still holds the new values
                // until the reload below replaces it.
                BusinessResult bussResult = apiRoomBusiness.UpdateProject(SelectUser.SelectUserPGDetails);
                if (!bussResult.Success)
                {
                    SeviceLayer.Log4NetService.NotesToFile("换项目失败" + bussResult.Message);
                    CMessageBox.Show("换项目失败" + bussResult.Message, CMessageBoxIcon.Warning);
                }
                // The order is: reload the card list, reload this technician's detail, then
                // refresh the room page if it shows technicians.
                GetUserListInfo();
                // Reloads the detail from the server, which replaces the locally edited row with
                // the stored one.
                this.ActionSelectedTechnicicanCommand(SelectUser);
                RefreshTechnicianData();
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
                // Reopens the detail popup after the offline notice.
                OpenVisibility(true);
            }
            SeviceLayer.Log4NetService.NotesToFile("换项目结束");
        }
        /// <summary>
        /// 更换技师
        /// </summary>
        private void ActionReplaceTechnicianCommand()
        {
            // Needs the TechnicianChangeTechnician permission, or an authorization through the
            // dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianChangeTechnician))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianChangeTechnician);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Returns without a message when no row is selected, unlike the project change, which
            // warns.
            if (SelectUser.SelectUserPGDetails == null)
            {
                return;
            }
            // The row object itself is joined into the log text, so the log shows whatever its
            // ToString returns.
            SeviceLayer.Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails + "换技师开始");
            RoomReplaceTechnicianView roomReplaceTechnician = new RoomReplaceTechnicianView(SelectUser.SelectUserPGDetails);
            roomReplaceTechnician.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(roomReplaceTechnician);
            roomReplaceTechnician.ShowDialog();

            if (roomReplaceTechnician.DialogResult == false)
            {
                return;
            }
            RoomReplaceTechnicianViewModel roomReplaceTechnicianViewModel = roomReplaceTechnician.DataContext as ViewModel.RoomManageFolder.RoomReplaceTechnicianViewModel;
            //新技师信息
            string technicianUserId = string.Empty;
            string technicianName = string.Empty;
            string technicianCode = string.Empty;
            // If no technician was chosen, the id, name and code stay empty strings and are sent
            // that way.
            if (roomReplaceTechnicianViewModel.SelectTechnician != null)
            {
                // SelectTechnician is typed loosely, so its userid, name and code are read by
                // reflection. The selected object must expose all three as public properties.
                technicianUserId = roomReplaceTechnicianViewModel.SelectTechnician.GetType().GetProperty("userid").GetValue(roomReplaceTechnicianViewModel.SelectTechnician).ToString();
                technicianName = roomReplaceTechnicianViewModel.SelectTechnician.GetType().GetProperty("name").GetValue(roomReplaceTechnicianViewModel.SelectTechnician).ToString(); ;
                technicianCode = roomReplaceTechnicianViewModel.SelectTechnician.GetType().GetProperty("code").GetValue(roomReplaceTechnicianViewModel.SelectTechnician).ToString(); ;
            }

            var tid = SelectUser.SelectUserPGDetails.tid;
            IApiUserBusiness iApiUserBusiness = new ApiUserBusiness();


            decimal oldprice = 0;
            string ctype = SelectUser.SelectUserPGDetails.ctype;
            // The project's four unit prices are looked up from the row's projectId.
            t_project_infoDto dto = projectBusiness.GetProjectByProjectId(SelectUser.SelectUserPGDetails.projectId);


            // The checked clock way picks both the unit price and the charge type. 钟 uses lprice
            // with "1", 点 uses dprice with "3", 超 uses cprice with "4", and 小 uses xprice with
            // "2". Any other value leaves the price at 0 and keeps the row's own ctype.
            switch (roomReplaceTechnicianViewModel.ClockWays.FirstOrDefault(i => i.IsChecked).ClockWayEnum)
            {
                case Models.DtoModels.ClockWayEnum.钟: oldprice = dto.lprice;
                    ctype = "1";
                    break;
                case Models.DtoModels.ClockWayEnum.点: oldprice = dto.dprice;
                    ctype = "3";
                    break;
                case Models.DtoModels.ClockWayEnum.超: oldprice = dto.cprice;
                    ctype = "4";
                    break;
                case Models.DtoModels.ClockWayEnum.小: oldprice = dto.xprice;
                    ctype = "2";
                    break;
            }
            // The total is the unit price times the row count, for example 128 × 2 = 256.
            decimal actualprice = oldprice * SelectUser.SelectUserPGDetails.Count;
           var billid= SelectUser.SelectUserPGDetails.billid;
            // Sends the bill id, the new technician, the unit price, the total, the count and the
            // charge type. The literal 1 and the two empty strings are passed as given.
            var bs = iApiUserBusiness.UpdateTid(SelectUser.SelectUserPGDetails.billid, technicianUserId, technicianName, oldprice, actualprice, SelectUser.SelectUserPGDetails.Count, ctype, technicianCode, 1,"","");
            if (!bs.Success)
            {
                // The message uses the localized service name, and the popup is reopened before
                // returning.
                CMessageBox.Show("换"+LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName)+"失败" + bs.Message, CMessageBoxIcon.Warning);
                OpenVisibility(true);
                return;

            }
            else
            {
                if (bs.Data != null)
                {
                    // If the row stays on this technician, only that row is swapped for the server
                    // copy. The early return then skips the list refresh, the room-page refresh
                    // and the end log.
                    if (technicianUserId == SelectUser.userid)
                    {
                        for(int a =0;a< SelectUser.list.Count; a++)
                        {
                            // Matches on the bill id captured before the call, so the match still
                            // works after SelectUserPGDetails is reassigned.
                            if(SelectUser.list[a].billid== billid)
                            {
                                SelectUser.list[a] = bs.Data as RoomDetailsDto;
                                SelectUser.SelectUserPGDetails = SelectUser.list[a];
                                return;
                            }
                        }

                    }
                    else
                    {
                        // When the row moves to another technician, this technician's loaded rows
                        // are dropped and the full refresh below reloads the screen.
                        SelectUser.list.Clear();
                    }
            
                    // Reached when the row moved to another technician, or when no loaded row had
                    // the captured bill id.
                    this.RefreshData();
                    RefreshTechnicianData();
                    SeviceLayer.Log4NetService.NotesToFile("换技师结束");
                }
            }
        }

        /// <summary>
        /// 修改上钟时间
        /// </summary>
        private void ActionUpdateOnClockCommand()
        {
            // Needs the UpdateClockTime permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.UpdateClockTime))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.UpdateClockTime);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Returns without a message when no row is selected.
            if (SelectUser.SelectUserPGDetails == null)
            {
                return;
            }
            SeviceLayer.Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "开始修改上钟时间");
            RoomUpdateOnClockView roomUpdateOnClock = new RoomUpdateOnClockView(SelectUser.SelectUserPGDetails);
            roomUpdateOnClock.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(roomUpdateOnClock);
            roomUpdateOnClock.ShowDialog();

            if (roomUpdateOnClock.DialogResult == false)
            {
                return;
            }
            RoomUpdateOnClockViewModel roomUpdateOnClockViewModel = roomUpdateOnClock.DataContext as ViewModel.RoomManageFolder.RoomUpdateOnClockViewModel;
            // No list reload or room-page refresh runs in any branch of this method.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                BusinessResult bussResult = apiRoomBusiness.UpdateClockTime(SelectUser.SelectUserPGDetails.billid, roomUpdateOnClockViewModel.NewStartDatetime, 1);
                if (bussResult.Success)
                {
                    // The local start time changes only after the server accepts it. On failure
                    // the message is logged but not shown.
                    SelectUser.SelectUserPGDetails.StartDateTime = roomUpdateOnClockViewModel.NewStartDatetime;
                }
                else
                {
                    SeviceLayer.Log4NetService.NotesToFile(bussResult.Message);
                    return;
                }
            }
            else
            {
                // Offline, the row is left unchanged and only a message and a log entry are
                // produced.
                CMessageBox.Show("当前断网无法通知修改上钟时间");
                SeviceLayer.Log4NetService.NotesToFile("当前断网无法通知修改上钟时间");
            }
        }
        /// <summary>
        /// 技师圈牌取消方法
        /// </summary>
        private void AcitonTechnicianCancelRoundCommand()
        {
            // No permission check runs before cancelling a mark, unlike marking, which checks
            // TechnicianMark.
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要取消圈牌的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }
            // The confirmation names the technician by code.
            CMessageBoxResult boxResult = CMessageBox.ShowAnswer("您确定要给" + SelectUser.code + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "取消圈牌吗？", WinTitle, CMessageBoxButton.YesNO, CMessageBoxIcon.Question);
            if (boxResult == CMessageBoxResult.Yes)
            {
                // Status "0" is sent to cancel and "3" is sent to mark. The result is not checked
                // and the list refreshes either way.
                BusinessResult bussResult = apiUserBusiness.UpdateUserStatus(SelectUser.userid, "0");
                this.RefreshData();
            }
        }

        /// <summary>
        /// 技师圈牌方法
        /// </summary>
        private void AcitonTechnicianRoundCommand()
        {
            // Needs the TechnicianMark permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianMark))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianMark);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要圈牌的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }
            CMessageBoxResult boxResult = CMessageBox.ShowAnswer("您确定要给" + SelectUser.code + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "圈牌吗？", WinTitle, CMessageBoxButton.YesNO, CMessageBoxIcon.Question);
            if (boxResult == CMessageBoxResult.Yes)
            {
                BusinessResult bussResult = apiUserBusiness.UpdateUserStatus(SelectUser.userid, "3");
                this.RefreshData();
            }
        }

        /// <summary>
        /// 请假
        /// </summary>
        private void ActionAskForLeaveCommand()
        {
            // Needs the leave-processing permission, which is shared with leave cancel and leave
            // management.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }

            // A new leave defaults to a 24-hour span starting now, for the selected technician.
            CurrUserAskLeaveDto = new UserAskLeaveDto();
            CurrUserAskLeaveDto.starttime = DateTime.Now;
            CurrUserAskLeaveDto.endtime = DateTime.Now.AddHours(24.0);
            CurrUserAskLeaveDto.userid = SelectUser.userid;
            // The prepared leave object is handed to the leave window together with the literal 1.
            Window view = new TechnicianAskForLeave(CurrUserAskLeaveDto, 1);
            view.Owner = OwnerWindow;

            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
            // The list reloads only when the dialog closes with a result other than false.
            if (view.DialogResult == false)
            {
                return;
            }
            RefreshData();
        }
        /// <summary>
        /// 取消请假
        /// </summary>
        private void ActionCancelAskForLeaveCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要取消请假的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }

            CMessageBoxResult messageBoxResult = CMessageBox.ShowAnswer("您确定取消请假？", "取消请假", CMessageBoxButton.YesNO, CMessageBoxIcon.Question);
            if (messageBoxResult == CMessageBoxResult.Yes)
            {
                // The cancel request carries only the userid.
                CurrUserAskLeaveDto = new UserAskLeaveDto();
                //用userid刷新
                CurrUserAskLeaveDto.userid = SelectUser.userid;

                // A failed cancel shows nothing and skips the reload.
                BusinessResult busResult = apiUserBusiness.CanceluserLeaveInsert(CurrUserAskLeaveDto);
                if (busResult.Success)
                {
                    CMessageBox.Show("取消请假成功");
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// 请假管理
        /// </summary>
        private void ActioLeaveManageMentCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianAskForLeaveProcessing);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // The list reloads only when the management window returns true. Any other result
            // leaves it as it was.
            Window view = new TechnicianLeaveManageView();
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            //true:关闭窗口;否则取消关闭
            if (view.ShowDialog() == true)
            {
                //查询技师
                RefreshData();
            }
        }
        /// <summary>
        /// 上班打卡
        /// </summary>
        private void ActionShangBanDKCommand()
        {
            // Needs the TechnicianSignIn permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianSignIn))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianSignIn);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要上班打卡的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }

            // The prompt shows the local time when it opens. The punch call itself sends only the
            // userid and servicername.
            CMessageBoxResult boxResult = CMessageBox.ShowAnswer("您确定要给" + SelectUser.code + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "上班打卡吗？\r\n" + "打卡时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), WinTitle, CMessageBoxButton.YesNO, CMessageBoxIcon.Question);
            if (boxResult == CMessageBoxResult.Yes)
            {
                // The punch result is ignored, and the list reloads either way.
                BusinessResult bussResult = apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
                this.RefreshData();
            }
        }

        /// <summary>
        /// 下班打卡
        /// </summary>
        private void ActionXBDKCommand()
        {
            // No permission check runs before this punch.
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要下班打卡的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }

            CMessageBoxResult boxResult = CMessageBox.ShowAnswer("您确定要给" + SelectUser.code + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "下班打卡吗？\r\n" + "打卡时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), WinTitle, CMessageBoxButton.YesNO, CMessageBoxIcon.Question);
            if (boxResult == CMessageBoxResult.Yes)
            {
                BusinessResult bussResult = apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
                this.RefreshData();
            }
        }


        /// <summary>
        /// 技师下钟
        /// </summary>
        private void ActionDownClockCommand()
        {

            // Needs the DownClock permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.DownClock))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.DownClock);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // SelectUser must already be set. Only its selected row is checked.
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!");
                return;
            }
            SeviceLayer.Log4NetService.NotesToFile("技师页面项目：" + SelectUser.SelectUserPGDetails.billid + "开始上钟");
            // The same clock window class is opened for both starting and ending the clock.
            Window roomOnClockView = new RoomOnClockView(SelectUser.SelectUserPGDetails);
            roomOnClockView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(roomOnClockView);
            roomOnClockView.ShowDialog();
            if (roomOnClockView.DialogResult == false)
            {
                return;
            }

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // The bill id is captured before the call, because the loop below reassigns
                // SelectUserPGDetails.
                var billid = SelectUser.SelectUserPGDetails.billid;
                //1:上钟 2:下钟
                BusinessResult bussResult = apiRoomBusiness.UpdateClockStatus(billid, 2, 1);
                // Status 2 ends the clock. On failure the server message is shown and neither
                // refresh runs.
                if (bussResult.Success)
                {
                    if (bussResult.Data != null)
                    {

                        for (int a = 0; a < SelectUser.list.Count; a++)
                        {
                            // This loop does not stop at the first match, so every loaded row with
                            // this bill id is replaced.
                            if (SelectUser.list[a].billid == billid)
                            {
                                var newlist = bussResult.Data as RoomDetailsDto;
                                SelectUser.list[a] = newlist;
                                SelectUser.SelectUserPGDetails = SelectUser.list[a];
                            }
                        }
                        // Pushes the returned user status onto the matching card so it updates
                        // before the background refresh lands.
                        foreach (TShowTechnician item in JiShiList)
                        {
                            // Searches each group by userid, so a technician who appears in
                            // several groups is updated in each of them.
                            UserInfoDto infoDto2 = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                            if (infoDto2 != null)
                            {
                                infoDto2.tstatus = (bussResult.Data as RoomDetailsDto).userstatus;
                            }
                        }
                    }

                    // The full reload still follows, and if its query succeeds it replaces the
                    // cards patched above.
                    this.RefreshData();
                    RefreshTechnicianData();
                }
                else
                {
                    CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
            }

        }
        /// <summary>
        /// 上钟
        /// </summary>
        private void ActionOnClockCommand()
        {
            // Needs the OnClock permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.OnClock))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.OnClock);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!");
                return;
            }
            SeviceLayer.Log4NetService.NotesToFile("技师页面项目：" + SelectUser.SelectUserPGDetails.billid + "开始上钟");
            Window roomOnClockView = new RoomOnClockView(SelectUser.SelectUserPGDetails);
            roomOnClockView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(roomOnClockView);
            roomOnClockView.ShowDialog();
            if (roomOnClockView.DialogResult == false)
            {
                return;
            }

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                var billid = SelectUser.SelectUserPGDetails.billid;
                //1:上钟 2:下钟
                BusinessResult bussResult = apiRoomBusiness.UpdateClockStatus(billid, 1, 1);
                // Status 1 starts the clock. On failure the method returns before the final
                // refresh and detail reload.
                if (bussResult.Success)
                {
                    if (bussResult.Data != null)
                    {

                        for (int a = 0; a < SelectUser.list.Count; a++)
                        {
                            if (SelectUser.list[a].billid == billid)
                            {
                                var newlist = bussResult.Data as RoomDetailsDto;
                                SelectUser.list[a]= newlist;
                                // Unlike ending the clock, starting it also updates the open
                                // detail's own status.
                                SelectUser.tstatus = newlist.userstatus;
                                SelectUser.SelectUserPGDetails = SelectUser.list[a];

                            }
                        }
                    }

                    // Runs on success even when Data is null. The null check inside then skips
                    // every card.
                    foreach (TShowTechnician item in JiShiList)
                    {
                        //控制技师在修改和删除服务的时候，按钮显示情况
                        UserInfoDto infoDto2 = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                        if (infoDto2 != null && bussResult.Data != null)
                        {
                            infoDto2.tstatus = (bussResult.Data as RoomDetailsDto).userstatus;
                        }
                    }


                }
                else
                {
                    CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
            }

            // Runs even offline, then reloads the detail so its buttons follow the new state.
            RefreshTechnicianData();
            // Reopens the selected technician's detail, which also resets the popup to the first
            // tab.
            if (SelectUser != null)
            {
                ActionSelectedTechnicicanCommand(SelectUser);
            }
        }

        /// <summary>
        /// 技师服务加钟
        /// </summary>
        private void AcitonAddClockCommand()
        {

            // Needs the AddClock permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.AddClock))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.AddClock);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }

            // Unlike most row commands here, this one checks SelectUser itself before checking its
            // row.
            if (SelectUser == null)
            {
                CMessageBox.Show("请先选择" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "!");
                return;
            }
            //当前选择的明细
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!");
                return;
            }
            SeviceLayer.Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "加钟开始");
            // Captured before the dialog, because SelectUser is replaced after a successful add
            // and the end log still needs this row's name.
            RoomDetailsDto selectProject = SelectUser.list.FirstOrDefault(i => i.billid == SelectUser.SelectUserPGDetails.billid);
            RoomAddClockView roomAddClockView = new RoomAddClockView(SelectUser.SelectUserPGDetails);
            ViewModelHelper.BaseHelper.WindowTopmoust(roomAddClockView);
            roomAddClockView.Owner = OwnerWindow;
            roomAddClockView.ShowDialog();
            if (roomAddClockView.DialogResult == false)
            {
                return;
            }
            var roomAddClockViewModel = roomAddClockView.DataContext as RoomAddClockViewModel;

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // Sends the bill id, the project chosen in the dialog and the dialog's Qty.
                BusinessResult businessResult = apiRoomBusiness.AddClock(SelectUser.SelectUserPGDetails.billid, roomAddClockViewModel.SelectProject.projectid, roomAddClockViewModel.Qty, 1);
                // When the add fails, nothing is shown and the detail stays as it was. Only the
                // end log follows.
                if (businessResult.Success)
                {
                    // After a successful add, the detail is reloaded at this technician's current
                    // page.
                    BusinessResult bussResult = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex, SelectUser.pagesize);
                    //这个方法需要设置技师Model中的项目列表，
                    if (bussResult.Success)
                    {

                        // Replaces the detail with the server copy after the clock is added.
                        SelectUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
                        RefreshTechnicianData();
                    }
                    else
                    {
                        CMessageBox.Show(businessResult.Message, CMessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", CMessageBoxIcon.Information);
            }
            // Logged on every path past the dialog, including offline and failed adds.
            SeviceLayer.Log4NetService.NotesToFile("项目：" + selectProject.Name + "加钟结束");
        }
        private void ActionPapupCloseCommand()
        {
            IsOpen = false;
        }
        /// <summary>
        /// 技师任务
        /// </summary>
        private void ActionTechnicianExchangeCommand()
        {
            // Needs the TechnicianOperation permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianOperation))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianOperation);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            Window technicianExchangeView = new TechnicianExchangeView();
            technicianExchangeView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(technicianExchangeView);
            // The task list reloads after the dialog closes, whatever its result.
            technicianExchangeView.ShowDialog();
            //查询任务信息
            GetSchedulingList();
        }

        /// <summary>
        /// 查询技师列表
        /// </summary>
        private void ActionSearchTechnicianListCommand()
        {
            // Queries with the filters as they stand, including typed keyword text that its setter
            // did not query.
            qryTechnician();
        }

        /// <summary>
        /// 技师退钟
        /// </summary>
        private void ActionReturnClockCommand()
        {
            // Needs the ReturnKnock permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.ReturnKnock))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.ReturnKnock);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Any exception during rollback is shown and logged rather than propagated.
            try
            {
                if (SelectUser.SelectUserPGDetails == null)
                {
                    CMessageBox.Show("请选择要退钟的项目");
                    return;
                }
                string warring = "";
                // Rolling back a package row shows a warning when any loaded row belongs to that
                // package and has State 1.
                if  (SelectUser.SelectUserPGDetails.setmealflag==1 && SelectUser.list.Any(i => i.setmealbillid == SelectUser.SelectUserPGDetails.setmealid && i.State == 1))
                {
                    warring = "当前有服务中的项目，确定要退套餐吗？";
                }
               
                // The selected row and the warning text, empty or not, are passed to the rollback
                // window.
                RoomReturnClockView roomReturnClockView = new RoomReturnClockView(SelectUser.SelectUserPGDetails, warring);
                roomReturnClockView.Owner = OwnerWindow;
                ViewModelHelper.BaseHelper.WindowTopmoust(roomReturnClockView);
                if (roomReturnClockView.ShowDialog() == true)
                {
                    RoomReturnClockViewModel roomReturnClockViewModel = roomReturnClockView.DataContext as RoomReturnClockViewModel;
                    if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
                    {
                        // The bill id comes from the dialog's view model, while the room and hand
                        // card come from the selected row.
                        BusinessResult bussResult = apiRoomBusiness.ReturnClock(roomReturnClockViewModel.billid, roomReturnClockViewModel.Cause, SelectUser.SelectUserPGDetails.roomid, SelectUser.SelectUserPGDetails.handcardid, 1);
                        if (bussResult.Success)
                        {
                            foreach (var item in JiShiList)
                            {
                                UserInfoDto infoDto2 = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                                if (infoDto2 != null)
                                {
                                    // This call returns a GetRoomListDto, not the RoomDetailsDto
                                    // used by the clock calls.
                                    infoDto2.tstatus = (bussResult.Data as Models.WebApiDto.GetRoomListDto).userstatus;
                                }
                            }


                            // Reloads the detail at its current page, then reopens it through the
                            // select command, which loads it once more.
                            BusinessResult bussResult1 = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex, SelectUser.pagesize);
                            //这个方法需要设置技师Model中的项目列表，
                            if (bussResult1.Success)
                            {
                                SelectUser = bussResult1.Data as Models.WebApiDto.UserInfoDto;
                                ActionSelectedTechnicicanCommand(SelectUser);
                            }
                            else
                            {
                                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                           
                            CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
                    }

                    // Runs whenever the dialog was confirmed, including offline and after
                    // failures.
                    RefreshTechnicianData();
                }
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
                SeviceLayer.Log4NetService.NotesToFile("退钟错误信息" + ex.Message);
            }
        }
        /// <summary>
        /// 赠送项目
        /// </summary>
        private void ActionGivingCommand()
        {
            // Needs the PresentSingle permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.PresentSingle))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.PresentSingle);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Checks only the focused row. The loop below checks every selected row.
            if (!CheckRoomDetail())
            {
                return;
            }
            // Any selected product row (type 1) without presentflag 1 blocks the whole gift.
            foreach (var item in SelectUser.list.Where(i => i.IsSelected))
            {
                if(item.presentflag!=1 && item.type==1)
                {
                    CMessageBox.Show("该商品无法赠送,请到后台设置");
                    return;
                }
            }
            // IsGiving on the focused row chooses the direction. A non-gift row is given, and a
            // gift row is un-given. The confirmation lists every selected row's name.
            if (!SelectUser.SelectUserPGDetails.IsGiving)
            {
                var vv = SelectUser.list.Where(i => i.IsSelected).Select(j => j.Name);
                if (CMessageBox.Show(string.Format("确认赠送【{0}】？", string.Join(",", vv)), "赠单", CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
                {
                    // After the request, the detail is reloaded from the server so its totals
                    // follow the change.
                    GiveProduct();
                       this.ActionSelectedTechnicicanCommand(SelectUser);
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (CMessageBox.Show(string.Format("确认取消赠送【{0}】？", SelectUser.SelectUserPGDetails.Name), "取消赠单", CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
                {
                    GiveProduct();
                     this.ActionSelectedTechnicicanCommand(SelectUser);
                }
                else
                {
                    return;
                }
            }
            // Runs only after a confirmed gift or un-gift, because declining returns first.
            RefreshTechnicianData();
        }

        /// <summary>
        /// 赠送或者取消赠送请求
        /// </summary>
        private void GiveProduct()
        {
          
            // The same call toggles the gift either way. On success the matching row is swapped
            // for the server copy.
            BusinessResult bussResult = apiRoomBusiness.GiveProductOrProject(SelectUser.SelectUserPGDetails.roomid, SelectUser.SelectUserPGDetails.productId, SelectUser.SelectUserPGDetails.billid, SelectUser.SelectUserPGDetails.handcardid, 1);
            if (bussResult.Success)
            {
                if (bussResult.Data != null)
                {
                    for (int a = 0; a < SelectUser.list.Count; a++)
                    {
                        // Stops at the first loaded row with the focused bill id.
                        if (SelectUser.list[a].billid == SelectUser.SelectUserPGDetails.billid)
                        {
                            SelectUser.list[a] = bussResult.Data as RoomDetailsDto;
                            SelectUser.SelectUserPGDetails = SelectUser.list[a];
                            return;
                        }
                    }
                }
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 赠送明细数据校验
        /// </summary>
        /// <returns></returns>
        bool CheckRoomDetail()
        {
            // Returns false with a warning when nothing is focused or the row is paid, and true
            // otherwise.
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请选择赠送的项目或者商品", CMessageBoxIcon.Warning);
                return false;
            }
            // Rows with PayStatus 1 cannot be given or un-given.
            if (SelectUser.SelectUserPGDetails.PayStatus == 1)
            {
                CMessageBox.Show("该选项已经支付,无法操作", CMessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 技师详情页打折命令
        /// </summary>
        private void ActionDiscountCommand(string operation)
        {
            // Needs the ProjectAt permission, or an authorization through the dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.ProjectAt))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.ProjectAt);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            //当前选择的明细
            if (SelectUser.SelectUserPGDetails == null)
            {
                // Returns without a message when no row is selected.
                return;
            }

            // Product rows (type 1) can be discounted only with dscflag 1. Other rows skip this
            // check.
            if (SelectUser.SelectUserPGDetails.dscflag != 1 && SelectUser.SelectUserPGDetails.type == 1)
            {
                CMessageBox.Show("该商品不能打折,请到后台设置");
                OpenVisibility(true);
                return;
            }
            // The detail popup is closed while the dialog is shown, and reopened afterwards
            // whatever the result.
            OpenVisibility(false);
            // The focused row and its type are both passed to the discount window.
            Window dView = new RoomDetailDiscountView(SelectUser.SelectUserPGDetails, SelectUser.SelectUserPGDetails.type);
            dView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(dView);
            dView.ShowDialog();
            OpenVisibility(true);
            if (dView.DialogResult == false)
            {
                return;
            }
            //刷新技师详情
            this.ActionSelectedTechnicicanCommand(this.SelectUser);
            RefreshTechnicianData();

        }

        /// <summary>
        /// 查询预约列表
        /// </summary>
        public void GetAboutList()
        {
            // Needs the TechnitianMyPerdetermine permission, or an authorization through the
            // dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnitianMyPerdetermine))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnitianMyPerdetermine);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选中" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // Queries by the technician's userid only.
                BusinessResult businessResult = apiAboutBusiness.GetFindAboutMe(SelectUser.userid);
                if (businessResult.Success)
                {
                    var roomlist=businessResult.Data;
                    //技师页面查询的时候增加了数据约房间信息
                    if (businessResult.Data2 != null)
                    {
                        // Appointments come from Data2. Data is read but not used here.
                        SelectUser.AboutMasterList = (businessResult.Data2 as List<Models.DtoModels.t_about_masterDto>).ToObservableCollection();
                        if (SelectUser?.AboutMasterList?.Count > 0)
                        {
                            SelectUser.AboutVisibility = Visibility.Visible;
                        }
                        else
                        {
                            SelectUser.AboutVisibility = Visibility.Collapsed;
                        }
                    }
                  
                }
                else
                {
                    CMessageBox.Show(businessResult.Message, CMessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                // Offline, the appointment list already on the detail stays as it is.
                CMessageBox.Show("请联网后操作", CMessageBoxIcon.Information);
            }
        }


    

        /// <summary>
        /// 打开大图
        /// </summary>
        /// <param name="isOpen"></param>
        private void OpenVisibility(bool isOpen)
        {
            // Goes through the IsOpen setter, so the DisplayUserInfoMsg message is sent as well.
            IsOpen = isOpen;
        }

        /// <summary>
        /// 入客
        /// </summary>
        private void ActionInGuestCommand()
        {
            // No permission check runs before checking in, editing or cancelling an appointment.
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约", CMessageBoxIcon.Warning);
                return;
            }
            // Status 2 is treated as cancelled and 3 as checked in. Both block checking in again.
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("该预约已取消");
                return;
            }

            if (SelectAboutMaster.status == 3)
            {
                CMessageBox.Show("该预约已入客");
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // Reloads the appointment by bill id, so the window works on the server copy
                // rather than the list row.
                BusinessResult busResult = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (busResult.Success && busResult.Data != null)
                {
                    t_about_masterDto about = busResult.Data as t_about_masterDto;
                    // Mode 1 opens the booking window for check-in with the reloaded record.
                    Window addAppointmentView = new RoomAddAppointmentView(1, about);
                    addAppointmentView.Owner = OwnerWindow;
                    ViewModelHelper.BaseHelper.WindowTopmoust(addAppointmentView);
                    //true:关闭窗口;否则取消关闭
                    if (addAppointmentView.ShowDialog() == true)
                    {
                        RoomAddAppointmentViewModel roomAddAppointmentViewModel = addAppointmentView.DataContext as RoomAddAppointmentViewModel;
                        // The helper takes the list row, the detail from the dialog, and the room
                        // list loaded in the constructor.
                        if (RoomOperationHelper.AddAboutProject(this.SelectAboutMaster, roomAddAppointmentViewModel.Aboutdetail, AllRoomList))
                        {
                            // The local status becomes 3 only when the project was added to the
                            // rooms. UpdateRoonInfoMsg then refreshes the room page.
                            SelectAboutMaster.status = 3;
                            CMessageBox.ShowSuccess("入客成功", 1);
                            //手动发送驱动刷新事件
                            Messenger.Default.Send("", "UpdateRoonInfoMsg");
                        }
                    }
                }
                else
                {
                    CMessageBox.Show("预约消息获取失败", CMessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作", CMessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// 修改预约
        /// </summary>
        private void ActionUpdateAboutCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约", CMessageBoxIcon.Warning);
                return;
            }
            // Only status 0 may be edited.
            if (SelectAboutMaster.status != 0)
            {
                CMessageBox.Show("该预约不能修改", CMessageBoxIcon.Warning);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                BusinessResult busResult = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (busResult.Success && busResult.Data != null)
                {
                    t_about_masterDto about = busResult.Data as t_about_masterDto;
                    // Mode 2 opens the booking window for editing. Success only shows a message
                    // and reloads nothing.
                    Window addAppointmentView = new RoomAddAppointmentView(2, about);
                    addAppointmentView.Owner = OwnerWindow;
                    ViewModelHelper.BaseHelper.WindowTopmoust(addAppointmentView);
                    //true:关闭窗口;否则取消关闭
                    if (addAppointmentView.ShowDialog() == true)
                    {
                        CMessageBox.ShowSuccess("修改预约成功", 1);
                    }
                }
                else
                {
                    CMessageBox.Show(busResult.Message, CMessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作", CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        private void ActionCancelCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的预约", CMessageBoxIcon.Warning);
                return;
            }
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("预约已经取消,请勿重复操作", CMessageBoxIcon.Warning);
                return;
            }

            // Any status above 2 is treated as checked in and cannot be cancelled.
            if (SelectAboutMaster.status > 2)
            {
                CMessageBox.Show("预约已经入客,不能取消", CMessageBoxIcon.Warning);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // Status "2" marks the appointment cancelled on the server. The local row keeps
                // its old status until the list is loaded again.
                BusinessResult busResult = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, "2");
                if (busResult.Success)
                {
                    CMessageBox.ShowSuccess("取消预约成功", 1);
                    RefreshTechnicianData();
                }
                else
                {
                    CMessageBox.Show(busResult.Message, CMessageBoxIcon.Warning);
                    SeviceLayer.Log4NetService.NotesToFile("取消预约失败" + busResult.Message);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作", CMessageBoxIcon.Warning);
            }

        }

        private  void ActionClearStateCommand()
        {
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要清除异常的" + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "！", CMessageBoxIcon.Warning);
                return;
            }
            // Sends only the userid. No permission check or confirmation runs before it.
            BusinessResult businessResult=apiUserBusiness.ClearStateTechnician(SelectUser.userid);
            if (businessResult.Success)
            {
                CMessageBox.Show("清除成功");
              
            }
            else
            {
                CMessageBox.Show(businessResult.Message,CMessageBoxIcon.Warning);
            }
            // Reloads even when clearing failed.
            RefreshData();
        }

        

        #region 消息命令
        /// <summary>
        /// 消息命令，用于方向关闭技师详情页面大图
        /// </summary>
        /// <param name="isopen"></param>
        private void UpdateStaysOpen(string isopen)
        {
            // Only the exact lowercase text "true" opens the popup. Anything else, including null,
            // closes it.
            if (isopen == "true")
            {
                IsOpen = true;
            }
            else
            {
                IsOpen = false;
            }
        }
        #endregion

        /// <summary>
        /// Runs from the tab setter each time tab 1 is chosen. SelectUser must be set, because its
        /// userid is read without a check.
        /// </summary>
        public void GetArtificerSaleDetailList()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnitianMyDetermine))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnitianMyDetermine);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Always loads page 1 with 10 rows for the current time item.
            BusinessResult bussResult = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, 1, 10, SelectbedId);
            //这个方法需要设置技师Model中的项目列表，
            if (bussResult != null && bussResult.Data != null)
            {
                // Success is not checked here. Any non-null Data becomes the new sale detail, and
                // a failed call shows nothing.
                ArtificerUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
            }
        }
 
        #region 分页处理
        /// <summary>
        /// 技师页码分页码上一页
        /// </summary>
        private void ActionPrevCommand()
        {
            // Steps one page back from the loaded detail's page index. The index is not checked
            // here.
            BusinessResult bussResult = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex - 1, SelectUser.pagesize);
            // On failure the message is shown and the current page stays.
            if (bussResult.Success)
            {
                // The new page replaces SelectUser through its setter. The totals set by the
                // select command are not recomputed here.
                SelectUser = bussResult.Data as Models.WebApiDto.UserInfoDto;

            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 技师页码下一页
        /// </summary>
        private void ActionNextCommand()
        {
            // Steps one page forward from the loaded index. The index is not checked against a
            // page count here.
            BusinessResult bussResult = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex + 1, SelectUser.pagesize);
            if (bussResult.Success)
            {
                SelectUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 技师项目明细分页码上一页
        /// </summary>
        private void ActionArtificerPrevCommand()
        {
            // Pages the sale detail using ArtificerUser's current index and size.
            BusinessResult bussResult = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, ArtificerUser.pageindex - 1, ArtificerUser.pagesize, SelectbedId);
            // On failure the message is shown and the current sale page stays.
            if (bussResult.Success)
            {
                ArtificerUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 技师项目明细页码下一页
        /// </summary>
        private void ActionArtificerNextCommand()
        {
            // Steps one page forward from ArtificerUser's index, for the same userid and time
            // item.
            BusinessResult bussResult = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, ArtificerUser.pageindex + 1, ArtificerUser.pagesize, SelectbedId);
            if (bussResult.Success)
            {
                ArtificerUser = bussResult.Data as Models.WebApiDto.UserInfoDto;
            }
            else
            {
                CMessageBox.Show(bussResult.Message, CMessageBoxIcon.Warning);
            }
        }
        #endregion

        /// <summary>
        /// 换推荐人
        /// </summary>
        private void ActionReplaceRefereesCommand(string operation)
        {
            // Needs the TechnicianChangeReferrers permission, or an authorization through the
            // dialog.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.TechnicianChangeReferrers))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.TechnicianChangeReferrers);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // Checks both SelectUser and its row for null and returns without a message if either
            // is missing.
            if (SelectUser?.SelectUserPGDetails == null)
            {
                return;
            }
            // The popup is closed while the dialog is shown and reopened after it, whatever the
            // result.
            OpenVisibility(false);
            RoomReplaceRefereesView roomReplaceReferees = new RoomReplaceRefereesView(SelectUser.SelectUserPGDetails, operation);
            roomReplaceReferees.Owner = OwnerWindow;
            roomReplaceReferees.ShowDialog();
            OpenVisibility(true);
            if (roomReplaceReferees.DialogResult == false)
            {
                return;
            }
            RoomUpdateRefereesViewModel roomReplaceRefereesViewModel = roomReplaceReferees.DataContext as ViewModel.RoomManageFolder.RoomUpdateRefereesViewModel;
            //更新推荐人信息
            if (roomReplaceRefereesViewModel.SelectReferees != null)
            {
                // The referee's userid is read by reflection from the loosely typed selection, so
                // the selected object must expose a public userid property.
                BusinessResult busResult = apiRoomBusiness.UpdateProjectRefid(SelectUser.SelectUserPGDetails.billid, roomReplaceRefereesViewModel.SelectReferees.GetType().GetProperty("userid").GetValue(roomReplaceRefereesViewModel.SelectReferees).ToString(), SelectUser.SelectUserPGDetails.roomid, SelectUser.SelectUserPGDetails.handcardid, 1);
                if (busResult.Success)
                {
                    // After the matching row is swapped, the early return skips both the detail
                    // reload and the room-page refresh below.
                    for(int a=0;a< SelectUser.list.Count; a++)
                    {
                        if(SelectUser.list[a].billid== SelectUser.SelectUserPGDetails.billid)
                        {
                            SelectUser.list[a] = busResult.Data as Models.DtoModels.RoomDetailsDto;
                            SelectUser.SelectUserPGDetails = SelectUser.list[a];
                            return;
                        }
                    }
                      // Reached only when no loaded row had the bill id. The detail then reloads,
                      // and the room page refreshes below.
                      this.ActionSelectedTechnicicanCommand(this.SelectUser);
                }
                else
                {
                    CMessageBox.Show(busResult.Message, CMessageBoxIcon.Warning);
                    return;
                }

                //刷新技师详情
                RefreshTechnicianData();
            }
        }

        /// <summary>
        /// 换消费类型
        /// </summary>
        private void ActionReplaceCtypeCommand()
        {

            // No permission check runs before changing the charge type.
            if (SelectUser?.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请选择详情", CMessageBoxIcon.Warning);
                return;
            }
            // The detail is reloaded only if the dialog was confirmed.
            Window roomReplaceCtypeView = new RoomReplaceCtypeView(SelectUser?.SelectUserPGDetails);
            ViewModelHelper.BaseHelper.WindowTopmoust(roomReplaceCtypeView);
            roomReplaceCtypeView.Owner = OwnerWindow;
            if (roomReplaceCtypeView.ShowDialog() == true)
            {
                this.ActionSelectedTechnicicanCommand(this.SelectUser);
                RefreshTechnicianData();
            }
        }

        #region 房间/技师页面切换刷新对应的数据

        /// <summary>
        /// 房间/技师页面切换刷新对应的数据
        /// 如果操作在房间页面还是技师页面
        /// </summary>
        private void RefreshTechnicianData()
        {
            //如果当前是房间页面，则需要刷新技师页面的布局
            if (roomListUserControlViewModel!=null &&  roomListUserControlViewModel.appearancesettingDto.PageDisplayType == 1 && CommBusiness.OperationMode == "1")
            {
                // Runs only when a room view model is attached, its page shows display type 1, and
                // the operation mode is "1". In every other case this method does nothing.
                roomListUserControlViewModel.RefreshData(false);
            }
        }
        #endregion

    }
}
