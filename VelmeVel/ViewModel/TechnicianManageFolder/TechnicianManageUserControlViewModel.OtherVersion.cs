/*
 * Drives the technician screen: it loads filter lists and the default card skin, fetches
 * technician groups from the API with the current filters, sizes each group's card list to the
 * primary screen, and keeps one selected technician whose consumption rows, sales details and
 * bookings appear in a popup. Filter setters persist their values through paramBusiness and
 * requery at once while isquery is true. Most commands run a permission check, a guard on
 * SelectUser or its focused row, a modal dialog and an API call when online. They then either
 * patch SelectUser.list in place or call RefreshData, which reruns Init and GetUserListInfo on the
 * UI dispatcher.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.View.TechnicianManageFolder;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    public class TechnicianManageUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing list for TechnicianTypeList; it starts empty, and the property setter replaces
        /// it and notifies the view.
        /// </summary>
        private ObservableCollection<sys_jobDto> m_TechnicianTypeList = new ObservableCollection<sys_jobDto>();

        /// <summary>
        /// Technician shown in the popup. Every assignment passes through this setter, including
        /// the refreshes in GetUserListInfo and qryTechnician, the paging commands and the clock
        /// commands. When CommBusiness.POSpcusercodeShow is 1, the incoming object's DisplayTname
        /// is overwritten with its code; with any other value DisplayTname keeps what the server
        /// sent. A null assignment skips that step and only notifies.
        /// </summary>
        public UserInfoDto SelectUser
        {
            get
            {
                return m_SelectUser;
            }
            set
            {
                m_SelectUser = value;
                if (value != null)
                {
                    if (CommBusiness.POSpcusercodeShow == 1)
                    {
                        value.DisplayTname = value.code;
                    }
                }
                RaisePropertyChanged(() => SelectUser);
            }
        }
        private UserInfoDto m_SelectUser;
        public UserInfoDto SelectUserStyle
        {
            get
            {
                return m_SelectUserStyle;
            }
            set
            {
                m_SelectUserStyle = value;
                RaisePropertyChanged(() => SelectUserStyle);
            }
        }
        private UserInfoDto m_SelectUserStyle;

        /// <summary>
        /// Sales detail page for the selected technician. GetArtificerSaleDetailList fills it, and
        /// the artificer paging commands replace it. Their next request reads the pageindex and
        /// pagesize carried on it.
        /// </summary>
        public UserInfoDto ArtificerUser
        {
            get
            {
                return m_ArtificerUser;
            }
            set
            {
                m_ArtificerUser = value;
                RaisePropertyChanged(() => ArtificerUser);
            }
        }
        private UserInfoDto m_ArtificerUser;
        private ObservableCollection<object> m_SelectRoomBedList;
        public ObservableCollection<object> SelectRoomBedList
        {
            get { return m_SelectRoomBedList; }
            set
            {
                m_SelectRoomBedList = value;
                RaisePropertyChanged("SelectRoomBedList");
            }
        }
        private t_about_masterDto m_SelectAboutMaster;
        /// <summary>
        /// Booking row picked in the popup's booking list. The check-in, update and cancel booking
        /// commands read its status and billid, and ActionInGuestCommand writes status 3 back to it
        /// after a successful check-in.
        /// </summary>
        public t_about_masterDto SelectAboutMaster
        {
            get { return m_SelectAboutMaster; }
            set
            {
                m_SelectAboutMaster = value;
                RaisePropertyChanged(() => SelectAboutMaster);
            }
        }

        /// <summary>
        /// Leave request that ActionAskForLeaveCommand hands to the leave dialog, or that
        /// ActionCancelAskForLeaveCommand sends with only userid filled; each command builds a
        /// fresh instance.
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
        private UserAskLeaveDto m_CurrUserAskLeaveDto;
        private string m_SelectbedId;

        /// <summary>
        /// Bed filter passed as the last argument of every GetArtificerSaleDetailList call, so a
        /// change only takes effect on the next sales page load.
        /// </summary>
        public string SelectbedId
        {
            get { return m_SelectbedId; }
            set { m_SelectbedId = value; RaisePropertyChanged("SelectbedId"); }
        }

        private bool m_IsOpen;

        /// <summary>
        /// Popup open state. Besides notifying the binding, every assignment broadcasts the new
        /// value on the DisplayUserInfoMsg messenger token, even when the value has not changed, so
        /// listeners stay in step with the popup. OpenVisibility, ActionPapupCloseCommand and
        /// UpdateStaysOpen all go through here.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return m_IsOpen;
            }
            set
            {
                m_IsOpen = value;
                if (value)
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

        /// <summary>
        /// 技师类型列表
        /// </summary>
        public ObservableCollection<sys_jobDto> TechnicianTypeList
        {
            get { return m_TechnicianTypeList; }
            set
            {
                m_TechnicianTypeList = value;
                RaisePropertyChanged("TechnicianTypeList");
            }
        }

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
        private bool m_IsStaysOpen = true;

        private int m_TabSelectIndex;

        /// <summary>
        /// Popup tab index. Setting 1 loads the first sales detail page and 2 loads the booking
        /// list, and either may first show a permission dialog. Setting 0, which every technician
        /// click does, loads nothing, because the consumption rows arrive with the technician
        /// itself. The load runs before the change notification.
        /// </summary>
        public int TabSelectIndex
        {
            get { return m_TabSelectIndex; }
            set
            {
                m_TabSelectIndex = value;
                if (value == 1)
                {
                    GetArtificerSaleDetailList();
                }
                if (value == 2)
                {
                    GetAboutList();
                }
                RaisePropertyChanged("TabSelectIndex");
            }
        }

        public ObservableCollection<object> StatuList
        {
            get { return m_StatuList; }
            set
            {
                m_StatuList = value;
                RaisePropertyChanged("StatuList");
            }
        }

        ObservableCollection<object> m_StatuList = new ObservableCollection<object>();

        /// <summary>
        /// Work status filter. The setter stores the value first so qryTechnician sees it,
        /// requeries only while isquery is true, and always persists the value as text under
        /// Constants.QueryUserStatus for Init to restore. Until a stored value replaces the default
        /// -1, it is sent to the API as the text -1.
        /// </summary>
        public int Statu
        {
            get { return m_Statu; }
            set
            {
                m_Statu = value;
                if (isquery)
                {
                    qryTechnician();
                }
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserStatus, value.ToString());
                RaisePropertyChanged("Statu");
            }
        }
        int m_Statu = -1;

        public ObservableCollection<object> WorkList
        {
            get { return m_WorkList; }
            set
            {
                m_WorkList = value;
                RaisePropertyChanged("WorkList");
            }
        }

        ObservableCollection<object> m_WorkList = new ObservableCollection<object>();

        /// <summary>
        /// Shift filter, with the same order as Statu: store, optional requery, then persist under
        /// Constants.QueryUserWorkID.
        /// </summary>
        public string WorkID
        {
            get { return m_WorkID; }
            set
            {
                m_WorkID = value;
                if (isquery)
                {
                    qryTechnician();
                }
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserWorkID, value);
                RaisePropertyChanged("WorkID");
            }
        }
        string m_WorkID = "";

        /// <summary>
        /// Technician types for the left filter, built once in the constructor from
        /// GetTechnicianType(true, "") and never rebuilt by RefreshData.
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

        ObservableCollection<object> m_QryTechnicianTypeList = new ObservableCollection<object>();
        /// <summary>
        /// Type list for the right scheduling panel, rebuilt on every Init from
        /// GetTechnicianType(false, ""), after QryTechnicianTypeIDTwo has already been set to its
        /// first entry.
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

        ObservableCollection<object> m_RightQryTechnicianTypeList = new ObservableCollection<object>();

        /// <summary>
        /// Scheduling rows for the type in QryTechnicianTypeIDTwo. GetSchedulingList replaces the
        /// whole collection and fills in each row's displayusernaame.
        /// </summary>
        public ObservableCollection<ArtificerChangeDto> TechnicianListDetail
        {
            get { return m_TechnicianListDetail; }
            set
            {
                m_TechnicianListDetail = value;
                RaisePropertyChanged("TechnicianListDetail");

            }
        }

        ObservableCollection<ArtificerChangeDto> m_TechnicianListDetail = new ObservableCollection<ArtificerChangeDto>();

        /// <summary>
        /// Technician type filter for the main list, with the same store, optional requery and
        /// persist order as Statu, under Constants.QueryUserTypeId.
        /// </summary>
        public string QryTechnicianTypeID
        {
            get { return m_QryTechnicianTypeID; }
            set
            {
                m_QryTechnicianTypeID = value;
                if (isquery)
                {
                    qryTechnician();
                }
                paramBusiness.UpdateTechnicianParamter(Constants.QueryUserTypeId, value);
                RaisePropertyChanged("QryTechnicianTypeID");
            }
        }
        string m_QryTechnicianTypeID = "";

        /// <summary>
        /// Type selected in the scheduling panel. Unlike the main filters, it ignores isquery and
        /// is never persisted. Any non-blank value schedules GetSchedulingList, which includes the
        /// automatic pick of the first type in Init; a blank value only notifies.
        /// </summary>
        public string QryTechnicianTypeIDTwo
        {
            get { return m_QryTechnicianTypeIDTwo; }
            set
            {
                m_QryTechnicianTypeIDTwo = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    GetSchedulingList();
                }
                RaisePropertyChanged("QryTechnicianTypeIDTwo");
            }
        }
        string m_QryTechnicianTypeIDTwo = "";

        /// <summary>
        /// Free-text search. The setter requeries only when the text becomes blank and isquery is
        /// true, so clearing the box shows the unfiltered list. Non-empty text waits for
        /// SearchQueryCommand. The text is persisted under Constants.QueryText on every change,
        /// whatever it is.
        /// </summary>
        public string QryTechnicain
        {
            get { return m_QryTechnicain; }
            set
            {
                m_QryTechnicain = value;
                if (string.IsNullOrWhiteSpace(value) && isquery)
                {
                    qryTechnician();
                }
                paramBusiness.UpdateTechnicianParamter(Constants.QueryText, value);
                RaisePropertyChanged("QryTechnicain");
            }
        }
        string m_QryTechnicain = "";

        /// <summary>
        /// Technician groups on the main screen; each group has its ActTechnicianList of cards and
        /// its own ListBoxHeight. GetUserListInfo and qryTechnician replace the whole collection,
        /// while the clock commands patch tstatus on cards in place.
        /// </summary>
        public ObservableCollection<TShowTechnician> JiShiList
        {
            get { return m_JiShiList; }
            set
            {
                m_JiShiList = value;
                RaisePropertyChanged(() => JiShiList);
            }
        }

        ObservableCollection<TShowTechnician> m_JiShiList;

        /// <summary>
        /// Card status filter for the status buttons. Its setter persists the value under
        /// Constants.QueryTechStatus but never queries; ActionTechStatusSearchQueryCommand calls
        /// qryTechnician itself. The default is -1.
        /// </summary>
        public int TechStatus
        {
            get { return m_TechStatus; }
            set
            {
                m_TechStatus = value;
                paramBusiness.UpdateTechnicianParamter(Constants.QueryTechStatus, value.ToString());
                RaisePropertyChanged("TechStatus");
            }
        }
        int m_TechStatus = -1;

        /// <summary>
        /// Rooms loaded in the constructor and passed to RoomOperationHelper.AddAboutProject when a
        /// booking is checked in; RefreshData does not reload them.
        /// </summary>
        public ObservableCollection<t_room_infoDto> AllRoomList
        {
            get { return m_AllRoomList; }
            set
            {
                m_AllRoomList = value;
                RaisePropertyChanged(() => AllRoomList);
            }
        }

        ObservableCollection<t_room_infoDto> m_AllRoomList;

        public int UserPopupHeight
        {
            get { return m_UserPopupHeight; }
            set
            {
                m_UserPopupHeight = value;
                RaisePropertyChanged(() => UserPopupHeight);
            }
        }

        int m_UserPopupHeight = 465;

        /// <summary>
        /// Height of the user grid. The setter derives the popup height as ten less, so 475 gives
        /// 465. It saves each value to the account config only when that value is positive, so 8
        /// saves only the grid height and 0 saves neither.
        /// </summary>
        public int UserGridHeight
        {
            get { return m_UserGridHeight; }
            set
            {
                m_UserGridHeight = value;
                UserPopupHeight = value - 10;
                if (UserPopupHeight > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.UserPopupHeight, UserPopupHeight.ToString());
                }
                if (value > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.UserGridHeight, value.ToString());
                }
                RaisePropertyChanged(() => UserGridHeight);
            }
        }

        int m_UserGridHeight = 475;

        /// <summary>
        /// Height given to the group list; Init sets it to the primary screen height minus 180, so
        /// a 1080-pixel screen gives 900.
        /// </summary>
        public int ListBoxHeight
        {
            get { return m_ListBoxHeight; }
            set
            {
                m_ListBoxHeight = value;
                RaisePropertyChanged(() => ListBoxHeight);
            }
        }

        int m_ListBoxHeight = 465;

        /// <summary>
        /// One-second timer started at the end of the constructor; each tick only increments the
        /// counter CommBusiness.UserRefreshInterval.
        /// </summary>
        DispatcherTimer RefreshDateTimedispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// 是否刷新
        /// </summary>
        bool IsRefresh { get; set; }

        int pageindex = 1;
        
        /// <summary>
        /// Gate for the filter setters. While it is false, setting Statu, WorkID,
        /// QryTechnicianTypeID or QryTechnicain stores and persists the value without querying.
        /// Init clears it while restoring the saved filters and sets it back at the end.
        /// </summary>
        bool isquery = true;

        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IRoomBusines roomBusiness = new RoomBusines();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        IServiceBusiness serviceBusiness = new ServiceBusiness();
        IProductBusiness productBusiness = new ProductBusiness();
        IApiAboutBusiness apiAboutBusiness = new ApiAboutBusiness();
        IProjectBusiness projectBusiness = new ProjectBusiness();
        IICardSkinBusiness iCardSkinBusiness = new ICardSkinBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        private t_appearancesettingDto userappearancesettingDto;//技师默认显示卡片模板
        /// <summary>
        /// Result of the last Init's GetTechnicianType(false, "") call; its first entry seeds
        /// QryTechnicianTypeIDTwo before the list is published.
        /// </summary>
        private List<sys_jobDto> TmpRightTechnicianTypeList;
        private int count;

        /// <summary>
        /// 查询技师按钮事件
        /// </summary>
        public ICommand SearchQueryCommand
        {
            // Each read of a command property builds a new RelayCommand. None of the commands here
            // has a CanExecute, so button enabling is not tied to SelectUser or its focused row.
            get { return new RelayCommand(ActionSearchTechnicianListCommand); }
        }

        /// <summary>
        /// 点击技师事件
        /// </summary>
        public ICommand SelectedTechnicianCommand
        {
            // The clicked card's UserInfoDto is the command parameter; it supplies both the
            // technician and the page position for GetArtificerInfo.
            get { return new RelayCommand<UserInfoDto>(ActionSelectedTechnicicanCommand); }
        }

        /// <summary>
        /// 技师状态筛选按钮命令
        /// </summary>
        public ICommand TechStatusSearchQueryCommand
        {
            // The status button passes its value as text, and the text must parse as an integer,
            // otherwise int.Parse throws in the handler.
            get { return new RelayCommand<string>(ActionTechStatusSearchQueryCommand); }
        }

        /// <summary>
        /// 技师弹出框关闭命令
        /// </summary>
        public ICommand PapupCloseCommand
        {
            get { return new RelayCommand(ActionPapupCloseCommand); }
        }

        /// <summary>
        /// 技师调牌命令
        /// </summary>
        public ICommand TechnicianExchangeCommand
        {
            get { return new RelayCommand(ActionTechnicianExchangeCommand); }
        }

        /// <summary>
        /// 技师上钟命令
        /// </summary>
        public ICommand OnClockCommand
        {
            get { return new RelayCommand(ActionOnClockCommand); }
        }

        /// <summary>
        /// 技师下钟命令
        /// </summary>
        public ICommand DownClockCommand
        {
            get { return new RelayCommand(ActionDownClockCommand); }
        }

        /// <summary>
        /// 请假管理命令
        /// </summary>
        public ICommand LeaveManageMentCommand
        {
            get { return new RelayCommand(ActioLeaveManageMentCommand); }
        }

        /// <summary>
        /// 修改上钟时间命令
        /// </summary>
        public ICommand UpdateOnClockCommand
        {
            get { return new RelayCommand(ActionUpdateOnClockCommand); }
        }

        /// <summary>
        /// 加钟命令
        /// </summary>
        public ICommand AddClockCommand
        {
            get { return new RelayCommand(AcitonAddClockCommand); }
        }

        /// <summary>
        /// 退钟命令
        /// </summary>
        public ICommand ReturnClockCommand
        {
            get { return new RelayCommand(ActionReturnClockCommand); }
        }

        /// <summary>
        /// 技师取消圈牌命令
        /// </summary>
        public ICommand TechnicianCancelRoundCommand
        {
            get { return new RelayCommand(AcitonTechnicianCancelRoundCommand); }
        }

        /// <summary>
        /// 换技师命令
        /// </summary>
        public ICommand ReplaceTechnicianCommand
        {
            get { return new RelayCommand(ActionReplaceTechnicianCommand); }
        }

        /// <summary>
        /// 换项目命令
        /// </summary>
        public ICommand ReplaceProjectCommand
        {
            get { return new RelayCommand(ActionReplaceProjectCommand); }
        }

        /// <summary>
        /// 折扣命令
        /// </summary>
        public ICommand DiscountCommand
        {
            get { return new RelayCommand<string>(ActionDiscountCommand); }
        }

        /// <summary>
        /// 赠送按钮
        /// </summary>
        public ICommand GivingCommand
        {
            get { return new RelayCommand(ActionGivingCommand); }
        }

        /// <summary>
        /// 技师圈牌命令
        /// </summary>
        public ICommand TechnicianRoundCommand
        {
            get { return new RelayCommand(AcitonTechnicianRoundCommand); }
        }

        public ICommand AboutCommand
        {
            get { return new RelayCommand(ActionAboutCommand); }
        }

        public ICommand AskForLeaveCommand
        {
            get { return new RelayCommand(ActionAskForLeaveCommand); }
        }

        public ICommand CancelAskForLeaveCommand
        {
            get { return new RelayCommand(ActionCancelAskForLeaveCommand); }
        }

        public ICommand ShangBanDKCommand
        {
            get { return new RelayCommand(ActionShangBanDKCommand); }
        }

        public ICommand XBDKCommand
        {
            get { return new RelayCommand(ActionXBDKCommand); }
        }

        public ICommand InGuestCommand
        {
            get { return new RelayCommand(ActionInGuestCommand); }
        }

        public ICommand UpdateAboutCommand
        {
            get { return new RelayCommand(ActionUpdateAboutCommand); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancelCommand); }
        }

        public ICommand ClearStateCommand
        {
            get { return new RelayCommand(ActionClearStateCommand); }
        }


        public ICommand NextCommand
        {
            get { return new RelayCommand(ActionNextCommand); }
        }

        public ICommand PrevCommand
        {
            get { return new RelayCommand(ActionPrevCommand); }
        }

        public ICommand NextArtificerCommand
        {
            get { return new RelayCommand(ActionArtificerNextCommand); }
        }

        public ICommand PrevArtificerCommand
        {
            get { return new RelayCommand(ActionArtificerPrevCommand); }
        }

        public ICommand ReplaceRefereesCommand
        {
            // The string parameter is passed on unchanged to the referee dialog as its operation.
            get { return new RelayCommand<string>(ActionReplaceRefereesCommand); }
        }


        public ICommand BatchOperationCommand
        { get { return new RelayCommand(ActionBatchOperationCommand); } }

        /// <summary>
        /// Loads the default card skin before anything else, because GetUserListInfo assigns it to
        /// every card and divides by its card width. The status, shift and left type lists are
        /// loaded only here; RefreshData then queues the first list load. Saved sizes are applied
        /// last: the popup height first, then the grid height, whose setter recomputes and saves
        /// the popup height again, so a stored grid height always wins over a stored popup height.
        /// </summary>
        public TechnicianManageUserControlViewModel()
        {
            Models.DBModels.t_bi_parameter MyParameter =
            paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");
            userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(MyParameter.value, 1);

            /* 技师状态*/
            List<WorkStatuDto> workStatuList = technicianBusiness.GetWorkStatuList();
            StatuList = ViewModelHelper.BaseHelper.ToObservableCollection<object>(workStatuList);
            /* 技师班次*/
            List<t_shiftDto> workList = technicianBusiness.GetWorkList(true);
            WorkList = ViewModelHelper.BaseHelper.ToObservableCollection<object>(workList);
            /* 技师类型*/
            List<sys_jobDto> technicianTypeList = technicianBusiness.GetTechnicianType(true, "");
            QryTechnicianTypeList = ViewModelHelper.BaseHelper.ToObservableCollection<object>(technicianTypeList);
            RefreshData();
            // These messenger tokens let other views toggle the popup and force a skin reload
            // without holding a reference to this view model.
            Messenger.Default.Register<string>(this, "UpdateTechnicianInfoStaysOpen", UpdateStaysOpen);
            Messenger.Default.Register<string>(this, "UpdateUserSkin", UpdateUserSkin);
            // A handler is attached to each hook only when it has no subscriber yet, so building
            // this view model again does not add a second handler; the first subscriber stays
            // attached.
            if (MsgBusiness.UpdateUserInfo == null)
            {
                MsgBusiness.UpdateUserInfo += RefreshData;
            }
            if (MsgBusiness.UpdateUserInfoAction == null)
            {
                MsgBusiness.UpdateUserInfoAction += RefreshUserData;
            }
            AllRoomList = new ObservableCollection<t_room_infoDto>();
            AllRoomList = ViewModelHelper.BaseHelper.ToObservableCollection<t_room_infoDto>(roomBusiness.GetRoomList("", "", ""));

            // Stored sizes go through int.Parse, so a non-numeric config value throws here and
            // stops construction.
            var popup_height = CommBusiness.GetConfigValue(Constants.UserPopupHeight);
            if (!string.IsNullOrWhiteSpace(popup_height))
            {
                UserPopupHeight = int.Parse(popup_height);
            }
            var grid_height = CommBusiness.GetConfigValue(Constants.UserGridHeight);
            if (!string.IsNullOrWhiteSpace(grid_height))
            {
                UserGridHeight = int.Parse(grid_height);
            }
            RefreshDateTimedispatcherTimer.Tick += RefreshDateTimedispatcherTimer_Tick;
            RefreshDateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            RefreshDateTimedispatcherTimer.Start();
        }

        private void RefreshDateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            CommBusiness.UserRefreshInterval++;
        }
        /// <summary>
        /// 更新皮肤
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateUserSkin(string obj)
        {
            // Runs on the UpdateUserSkin message. It reloads the default skin and then does a full
            // refresh, which assigns the skin to every card and recomputes the group heights with
            // the new card size.
            Models.DBModels.t_bi_parameter MyParameter =
            paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");
            userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(MyParameter.value, 1);
            RefreshData();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData()
        {
            // Entry point used by the constructor, the UpdateUserInfo hook, UpdateUserSkin and
            // most commands after a server change; it only forwards to RefeshData.
            RefeshData();
        }

        /// <summary>
        /// 刷新参数数据
        /// </summary>
        /// <param name="mes"></param>
        public void RefreshUserData(string mes = "")
        {
            // Matches the string signature of UpdateUserInfoAction; the message text is ignored.
            RefeshData();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefeshData()
        {
            // The flag is raised before the task starts and lowered only after Dispatcher.Invoke
            // returns. Invoke blocks the pool thread until Init and GetUserListInfo have run on
            // the UI thread at Background priority, so callers return at once while the flag stays
            // true for the whole reload. An exception inside the dispatched work ends the task
            // before the flag is lowered.
            CommBusiness.UserIsRefresh = true;
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Init();
                    GetUserListInfo();

                }), DispatcherPriority.Background);
                CommBusiness.UserIsRefresh = false;
            });
        }   
            

        /// <summary>
        /// Recomputes ListBoxHeight and restores the saved filters into their properties. isquery
        /// is cleared first so each restored filter does not fire qryTechnician; RefeshData runs
        /// one GetUserListInfo afterwards. Each restore also writes the same value back to the
        /// parameter store through its setter. A blank saved value leaves that filter as it is, and
        /// saved status values must parse as integers.
        /// </summary>
        private void Init()
        {
            // Uses the pixel bounds of the primary screen from Windows Forms, not those of the
            // window that hosts this view.
            var ViewHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            ListBoxHeight = ViewHeight - 180;
            isquery = false;
            var QueryText = paramBusiness.GetTechnicianParameter(Constants.QueryText);
            if (!string.IsNullOrWhiteSpace(QueryText))
            {
                QryTechnicain = QueryText;
            }
            var UserTypeId = paramBusiness.GetTechnicianParameter(Constants.QueryUserTypeId);
            if (!string.IsNullOrWhiteSpace(UserTypeId))
            {
                QryTechnicianTypeID = UserTypeId;
            }
            var UserStatus = paramBusiness.GetTechnicianParameter(Constants.QueryUserStatus);
            if (!string.IsNullOrWhiteSpace(UserStatus))
            {
                Statu = int.Parse(UserStatus);
            }
            var UserWorkID = paramBusiness.GetTechnicianParameter(Constants.QueryUserWorkID);
            if (!string.IsNullOrWhiteSpace(UserWorkID))
            {
                WorkID = UserWorkID;
            }
            var TechStatus = paramBusiness.GetTechnicianParameter(Constants.QueryTechStatus);
            if (!string.IsNullOrWhiteSpace(TechStatus))
            {
                this.TechStatus = int.Parse(TechStatus);
            }
            //右侧技师类型列表
            TmpRightTechnicianTypeList = technicianBusiness.GetTechnicianType(false, "");
            // The first type is selected before the list is published. Because
            // QryTechnicianTypeIDTwo ignores isquery, this queues GetSchedulingList on every
            // refresh. A null or empty result keeps the previous scheduling type.
            if (TmpRightTechnicianTypeList != null && TmpRightTechnicianTypeList.Count > 0)
            {
                QryTechnicianTypeIDTwo=TmpRightTechnicianTypeList[0].jobid;
            }
            RightQryTechnicianTypeList = ViewModelHelper.BaseHelper.ToObservableCollection<object>(TmpRightTechnicianTypeList);
            // Set back only after all filters are restored; from here on, a filter change queries
            // at once.
            isquery = true;
        }

        /// <summary>
        /// 获取技师信息列表
        /// </summary>
        private void GetUserListInfo()
        {

            // Runs on the UI thread through RefeshData. It sends the five filters as text to
            // GetArtificerList. A failed call shows the server message, and a successful call with
            // null data leaves JiShiList unchanged.
            var Data = this.apiUserBusiness.GetArtificerList(QryTechnicain, QryTechnicianTypeID, Statu.ToString(),
             WorkID, this.TechStatus.ToString());
            if (Data.Success)
            {
                if (Data.Data != null)
                {
                    // The payload is expected to be a List<UserJobDto>; DtoMapper turns it into
                    // the TShowTechnician groups bound to the screen, which then replace
                    // JiShiList.
                    var Datasourc = Data.Data as List<UserJobDto>;
                    JiShiList = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<List<UserJobDto>, ObservableCollection<TShowTechnician>>(Datasourc);
                    foreach (var item in JiShiList)
                    {
                        foreach (var userinfo in item.ActTechnicianList)
                        {
                            // A missing skin is fetched once more. If it is still missing, the
                            // method logs and returns: later cards get no skin, heights stay
                            // uncalculated and the selected technician is not refreshed, while
                            // JiShiList already holds the new groups.
                            if (userappearancesettingDto == null)
                            {
                                Log4NetService.NotesToFile("技师默认卡片模板为空重新查询");
                                var MyParameter =
           paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId, "");
                                userappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(MyParameter.value, 1);

                                if (userappearancesettingDto == null)
                                {
                                    Log4NetService.NotesToFile("重新查询技师默认卡片模板为空");
                                    return;
                                }

                            }

                            userinfo.SelectUserSkin = userappearancesettingDto;

                        }
                        /*计算高度*/

                        if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 1366)
                        {
                            // On a 1366-pixel-wide screen the fixed row width is 826.2. Cards per
                            // row are that width divided by card width plus 20, truncated; rows
                            // are the card count over that, rounded up; height is rows times card
                            // height plus 20. With 180 by 120 cards and 10 cards: 826.2 / 200
                            // gives 4 per row, ceil(10 / 4) gives 3 rows, and 3 × 140 gives 420.
                            // Any result above 646 becomes 568.
                            var TempWidth = 826.2m;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > 646)
                            {
                                item.ListBoxHeight = 568;
                            }
        
                        }
                        else if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 1920)
                        {
                            // Same calculation with a row width of 1214 on a 1920-pixel screen.
                            // With 180 by 120 cards that gives 6 per row, so 20 cards need 4 rows
                            // and a height of 560. Any result above 958 becomes 880.
                            var TempWidth = 1214m;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > 958)
                            {
                                item.ListBoxHeight = 880;
                            }
                
                        }
                        else
                        {
                            // Other widths use 70% of the screen width minus 130 as the row width
                            // and cap against the screen height: a result above height minus 122
                            // becomes height minus 200. A 1600-wide screen gives 990, so 200-wide
                            // slots fit 4 per row; on a 900-high screen, a result over 778 becomes
                            // 700.
                            var TempWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 0.7m - 130;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 122)
                            {
                                item.ListBoxHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 200;
                            }

                        }

                        //右边技师包厢消费信息更新
                        if (SelectUser != null)
                        {
                            // The selected technician is swapped for the fresh card object from
                            // the group that holds it, so the popup shows current status. The skin
                            // is assigned again because the new object comes from the mapper.
                            // VisibilityStateButtom then recomputes which action buttons are
                            // visible; it runs once per group, even when the technician is in none
                            // of them.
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
                CMessageBox.Show($"{Data.Message}", 0);
            }
        }

        /// <summary>
        /// Queues the scheduling load on a pool task that hands the work straight back to the UI
        /// thread at Background priority. The API call therefore runs on the UI thread, after
        /// pending input and rendering, and callers return before TechnicianListDetail is replaced.
        /// </summary>
        private void GetSchedulingList()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var Data = this.apiUserBusiness.GetArtificerChangeList(QryTechnicianTypeIDTwo, "", "");
                    if (Data.Success)
                    {
                        if (Data.Data != null)
                        {
                            // The payload must already be an
                            // ObservableCollection<ArtificerChangeDto>; it is bound as received,
                            // and its rows are then edited in place.
                            TechnicianListDetail = Data.Data as ObservableCollection<ArtificerChangeDto>;

                            foreach (var ActTechnicianItem in TechnicianListDetail)
                            {
                                // The display name follows the same POSpcusercodeShow switch as
                                // SelectUser. A value of 1 shows the code alone; anything else
                                // joins code and name with a dash, so code 12 and name N become
                                // 12-N.
                                if (CommBusiness.POSpcusercodeShow == 1)
                                {
                                    ActTechnicianItem.displayusernaame = ActTechnicianItem.code;
                                }
                                else
                                {
                                    ActTechnicianItem.displayusernaame = ActTechnicianItem.code + "-" + ActTechnicianItem.name;
                                }
                            }
                        }

                    }
                    else
                    {
                        CMessageBox.Show($"{Data.Message}", 0);
                    }
                }), DispatcherPriority.Background);

            });
        }

        private string sFirstTypeID = "";

        public string GetFirstTypeID()
        {
            return this.sFirstTypeID;
        }

        /// <summary>
        /// 筛选
        /// </summary>
        /// <param name="status"></param>
        private void ActionTechStatusSearchQueryCommand(string status)
        {
            // The setter persists the parsed status, and the query is issued here because
            // TechStatus does not query by itself.
            this.TechStatus = int.Parse(status);
            qryTechnician();
        }

        private SemaphoreSlim refreshSemaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        /// <summary>
        /// Synchronous counterpart of GetUserListInfo, used by the filter setters, the search and
        /// status commands and ActionAboutCommand. It makes the same request, mapping, height
        /// calculation and selected-technician swap, but runs on the caller's thread. It assigns
        /// userappearancesettingDto to every card without reloading it, so it relies on the skin
        /// loaded by the constructor, UpdateUserSkin or an earlier GetUserListInfo.
        /// </summary>
        public void qryTechnician()
        {
            var Data = this.apiUserBusiness.GetArtificerList(QryTechnicain, QryTechnicianTypeID, Statu.ToString(),
                WorkID, this.TechStatus.ToString());
            if (Data.Success)
            {
                if (Data.Data != null)
                {
                    var Datasourc = Data.Data as List<UserJobDto>;
                    JiShiList = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<List<UserJobDto>, ObservableCollection<TShowTechnician>>(Datasourc);
                    foreach (var item in JiShiList)
                    {
                        foreach (var userinfo in item.ActTechnicianList)
                        {

                            userinfo.SelectUserSkin = userappearancesettingDto;
                        }
                        /*计算高度*/

                        if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 1366)
                        {
                            // The height rules for each screen width match those in
                            // GetUserListInfo; a change to one copy has to be made in the other as
                            // well.
                            var TempWidth = 826.2m;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > 646)
                            {
                                item.ListBoxHeight = 568;
                            }
                        }
                        else if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 1920)
                        {
                            var TempWidth = 1214m;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > 958)
                            {
                                item.ListBoxHeight = 880;
                            }
                        }
                        else
                        {
                            var TempWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 0.7m - 130;
                            var TempCountItem = (int)(TempWidth / (userappearancesettingDto.cardwidth + 20));
                            var TempCountHang = (int)Math.Ceiling(item.ActTechnicianList.Count / (double)TempCountItem);
                            item.ListBoxHeight = TempCountHang * (userappearancesettingDto.cardheight + 20);
                            if (item.ListBoxHeight > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 122)
                            {
                                item.ListBoxHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 200;
                            }
                        }

                        //右边技师包厢消费信息更新
                        if (SelectUser != null)
                        {
                            // Same swap of SelectUser for its fresh card object as in
                            // GetUserListInfo; it also rewrites DisplayTname through the
                            // SelectUser setter.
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
                CMessageBox.Show($"{Data.Message}", 0);
            }
        }

        /// <summary>
        /// 添加预约
        /// </summary>
        private void ActionAboutCommand()
        {
            // Permission pattern used by most commands. If the operator lacks the permission,
            // UserAuth asks for authorisation, and only an explicit false from ShowDialog aborts;
            // a null result continues.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.预约))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.预约);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            // The appointment dialog opens here with 0 and no booking; ActionInGuestCommand and
            // ActionUpdateAboutCommand open the same view with 1 and 2 and a fetched booking.
            var currView = new RoomAddAppointmentView(0);
            currView.Owner = OwnerWindow;
            
            ViewModelHelper.BaseHelper.WindowTopmoust(currView);

            var duibi = currView.ShowDialog();
            if (duibi == true)
            {
                // After a confirmed booking, a selected technician whose statuid is 0 gets a
                // Userpunchin call. The list is requeried whether or not the dialog was confirmed.
                if (SelectUser != null && SelectUser.statuid == 0)
                {
                    apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
                }
                CMessageBox.ShowSuccess("新增预约成功", 1);
            }
            qryTechnician();
        }

        /// <summary>
        /// 点击技师
        /// </summary>
        /// <param name="userInfoDto"></param>
        private void ActionSelectedTechnicicanCommand(UserInfoDto userInfoDto)
        {
            // The popup opens and the tab resets to 0 before the request, so the previous
            // technician can show briefly. The request uses the page position carried on the
            // clicked card.
            IsOpen = true;
            TabSelectIndex = 0;
            var Data = apiUserBusiness.GetArtificerInfo(userInfoDto, userInfoDto.pageindex, userInfoDto.pagesize);
            if (Data.Success)
            { 

                // If the main window is minimized, the fetched data is dropped and SelectUser
                // keeps its previous value, even though the popup is already open.
                if (CommBusiness.windowState == System.Windows.WindowState.Minimized)
                {
                    return;
                }
                SelectUser = Data.Data as UserInfoDto;
                SelectUser.SelectUserSkin = userappearancesettingDto;
#region 根据状态计算要渲染的按钮
                SelectUser.VisibilityStateButtom(SelectUser);
#endregion

                // Totals are computed locally from the rows on the current page. ActualPrice is
                // summed and formatted with two decimals, so 98.5 and 120 give "218.50";
                // TotalCount is the plain sum of Count. With no rows, both show empty text rather
                // than zero.
                if (SelectUser.list != null && SelectUser.list.Count > 0)
                {
                    //计算该技师应收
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
                CMessageBox.Show($"{Data.Message}", 0);
            }

        }

        /// <summary>
        /// 换项目
        /// </summary>
        private void ActionReplaceProjectCommand()
        {
            // Needs a focused consumption row; without one, it shows a message and stops. After a
            // confirmed dialog, the row is rewritten locally before the server call, so
            // UpdateProject receives the new project.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.换项目))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.换项目);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!", 0);
                return;
            }
            Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "换项目开始");
            var currview = new View.RoomManageFolder.RoomReplaceProjectView(SelectUser.SelectUserPGDetails);
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.Owner = OwnerWindow;
            currview.ShowDialog();
            if (currview.DialogResult == false)
            {
                return;
            }
            var vm = currview.DataContext as ViewModel.RoomManageFolder.RoomReplaceProjectViewModel;
            if (vm.SelectProject != null)
            {
                Log4NetService.NotesToFile("原项目"+SelectUser.SelectUserPGDetails.Name);

                // A replacement resets the row to one unit, with original, sell and actual price
                // all set to the new project's price. It also clears giving, sets the discount to
                // 100 and stamps the operator and the current time. If no project was picked, the
                // row goes to the server unchanged.
                SelectUser.SelectUserPGDetails.createname = CommBusiness.systemParam.SysUserModel.name;
                SelectUser.SelectUserPGDetails.Count = 1m;
                SelectUser.SelectUserPGDetails.Name = vm.SelectProject.name;
                SelectUser.SelectUserPGDetails.OrderDateTime = CommBusiness.GetDateTimeNow();
                SelectUser.SelectUserPGDetails.IsGiving = false;//去掉赠送
                SelectUser.SelectUserPGDetails.OriginalPrice = vm.SelectProject.Price;
                SelectUser.SelectUserPGDetails.ActualPrice = vm.SelectProject.Price;
                SelectUser.SelectUserPGDetails.IsSelected = true;
                SelectUser.SelectUserPGDetails.SellPrice = vm.SelectProject.Price;
                SelectUser.SelectUserPGDetails.projectId =vm.SelectProject.projectid;
                SelectUser.SelectUserPGDetails.Discount = 100;


                Log4NetService.NotesToFile("现项目" + SelectUser.SelectUserPGDetails.Name);
            }


            // Online, the server result only decides whether an error is shown; the list is
            // reloaded either way. Offline, the local edits stay and the popup is reopened.
            if (CommBusiness.systemParam.IsOnline)
            {
                var result = apiRoomBusiness.UpdateProject(SelectUser.SelectUserPGDetails);
                if (!result.Success)
                {
                    Log4NetService.NotesToFile("换项目失败" + result.Message);
                    CMessageBox.Show("换项目失败" + result.Message, 0);
                }
                RefreshData();
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步",0);
                OpenVisibility(true);
            }
            
            Log4NetService.NotesToFile("换项目结束");


        }

        /// <summary>
        /// 换技师
        /// </summary>
        private void ActionReplaceTechnicianCommand()
        {
            // Guarded by the 换房 permission, and it needs a focused consumption row; without one,
            // it returns silently.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.换房))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.换房);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                return;
            }

            Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails?.ToString() + "换技师开始");

            var currview = new RoomReplaceTechnicianView(SelectUser.SelectUserPGDetails);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            if (currview.DialogResult == false)
            {
                return;
            }
            var vm = currview.DataContext as ViewModel.RoomManageFolder.RoomReplaceTechnicianViewModel;

            var newUserId = string.Empty;
            var newUserName = string.Empty;
            var newusercode = string.Empty;

            // SelectTechnician is read through reflection by property name, so the chosen object
            // must expose userid, name and tcode. If nothing is chosen, all three stay empty
            // strings.
            if (vm.SelectTechnician != null)
            {
                newUserId = vm.SelectTechnician.GetType().GetProperty("userid").GetValue(vm.SelectTechnician).ToString();
                newUserName = vm.SelectTechnician.GetType().GetProperty("name").GetValue(vm.SelectTechnician).ToString();
                newusercode = vm.SelectTechnician.GetType().GetProperty("tcode").GetValue(vm.SelectTechnician).ToString();
            }


            IApiUserBusiness apiBusiness = new ApiUserBusiness();
            decimal price = 0;
            // Price and ctype come from the project record, according to the checked clock way: 乐钟
            // uses lprice with "1", 点钟 dprice with "3", 朝钟 cprice with "4", and 休钟 xprice with
            // "2". Any other value keeps the row's ctype and a price of 0.
            var ctype = SelectUser.SelectUserPGDetails.ctype;
            var proInfo = projectBusiness.GetProjectByProjectId(SelectUser.SelectUserPGDetails.projectId);
            switch (vm.ClockWays.FirstOrDefault(i => i.IsChecked == true).ClockWayEnum)
            {
                case ClockWayEnum.乐钟:
                    price = proInfo.lprice;
                    ctype = "1";
                    break;
                case ClockWayEnum.点钟:
                    price = proInfo.dprice;
                    ctype = "3";
                    break;
                case ClockWayEnum.朝钟:
                    price = proInfo.cprice;
                    ctype = "4";
                    break;
                case ClockWayEnum.休钟:
                    price = proInfo.xprice;
                    ctype = "2";
                    break;
            }
            // The total is the unit price times the row's Count, so a price of 158 and a Count of
            // 2 give 316; both values, with the count, go to UpdateTid.
            var totalprice = price * SelectUser.SelectUserPGDetails.Count;
            var billid = SelectUser.SelectUserPGDetails.billid;
            var Result = apiBusiness.UpdateTid(SelectUser.SelectUserPGDetails.billid, newUserId, newUserName, price, totalprice, SelectUser.SelectUserPGDetails.Count,
                ctype, newusercode);

            if (!Result.Success)
            {
                CMessageBox.Show("换技师失败" + Result.Message, 0);
                OpenVisibility(true);
                return;
            }
            if (Result.Data == null)
            {
                return;
            }
            //如果技师源技师等于当前选择技师则则更新当前选择的消费项目记录否则
            //删除消费项目记录
            if (newUserId == SelectUser.userid)
            {
                // If the new technician is the one already selected, the returned row replaces the
                // matching bill in place and the method returns without a reload. Otherwise the
                // rows no longer belong to this technician, so the list is cleared and everything
                // is reloaded.
                for (int i = 0; i < SelectUser.list.Count; i++)
                {
                    if (SelectUser.list[i].billid == billid)
                    {
                        SelectUser.list[i] = Result.Data as RoomDetailsDto;
                        SelectUser.SelectUserPGDetails = SelectUser.list[i];
                        return;
                    }
                }
            }
            else
            {
                SelectUser.list.Clear();
            }
            RefreshData();
            Log4NetService.NotesToFile("换技师结束");

        }

        /// <summary>
        /// 修改上钟时间
        /// </summary>
        private void ActionUpdateOnClockCommand()
        {
            // Only the start time changes. The server call takes the bill id, the new start time
            // from the dialog and the value 1. The row is updated locally only on success; a
            // failure is logged without a message.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.修改上钟时间))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.修改上钟时间);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                return;
            }
            Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "开始修改上钟时间");
            var currview = new View.RoomManageFolder.RoomUpdateOnClockView(SelectUser.SelectUserPGDetails);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            if (currview.DialogResult == false)
            {
                return;
            }
            var vm = currview.DataContext as ViewModel.RoomManageFolder.RoomUpdateOnClockViewModel;
            if (CommBusiness.systemParam.IsOnline)
            {
                var result = apiRoomBusiness.UpdateClockTime(SelectUser.SelectUserPGDetails.billid, vm.NewStartDatetime, 1);
                if (result.Success)
                {
                    SelectUser.SelectUserPGDetails.StartDateTime = vm.NewStartDatetime;
                }
                else
                {
                    Log4NetService.NotesToFile(result.Message);
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知修改上钟时间", 0);
                Log4NetService.NotesToFile("当前断网无法通知修改上钟时间");
            }
        }

        /// <summary>
        /// 技师取消圈牌
        /// </summary>
        private void AcitonTechnicianCancelRoundCommand()
        {
            // Unlike the round command, this one checks no permission. After confirmation, it sets
            // the technician's status to "0" and reloads without checking the UpdateUserStatus
            // result.
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要取消圈牌的技师！", 0);
                return;
            }
            if (CMessageBox.ShowAnswer($"您确定要给{SelectUser.code}技师取消圈牌吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
            {
                return;
            }
            apiUserBusiness.UpdateUserStatus(SelectUser.userid, "0");
            RefreshData();
        }

        /// <summary>
        /// 技师圈牌
        /// </summary>
        private void AcitonTechnicianRoundCommand()
        {
            // Same flow as cancelling, but behind the 技师圈牌 permission and with status "3".
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.技师圈牌))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.技师圈牌);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要圈牌的技师！", 0);
                return;
            }
            if (CMessageBox.ShowAnswer($"您确定要给{SelectUser.code}技师圈牌吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
            {
                return;
            }
            apiUserBusiness.UpdateUserStatus(SelectUser.userid, "3");
            RefreshData();
        }

        /// <summary>
        /// 技师请假
        /// </summary>
        private void ActionAskForLeaveCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.请假管理))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.请假管理);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择技师！", 0);
                return;
            }
            // The leave request starts as now to 24 hours later for the selected technician. The
            // dialog edits and submits it, and a reload follows unless the dialog returns false.
            CurrUserAskLeaveDto = new UserAskLeaveDto();
            CurrUserAskLeaveDto.starttime = DateTime.Now;
            CurrUserAskLeaveDto.endtime = DateTime.Now.AddHours(24);
            CurrUserAskLeaveDto.userid = SelectUser.userid;
            var currview = new View.TechnicianManageFolder.TechnicianAskForLeave(CurrUserAskLeaveDto, 1);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            if (currview.DialogResult == false)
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
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.请假管理))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.请假管理);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要取消请假的技师！", 0);
                return;
            }
            // Cancelling sends a request that holds only the technician's userid; a failed call
            // shows nothing and skips the reload.
            if (CMessageBox.ShowAnswer($"您确定取消请假？", "取消请假", CMessageBoxButton.YesNO, 15) == CMessageBoxResult.Yes)
            {
                CurrUserAskLeaveDto = new UserAskLeaveDto() { userid = SelectUser.userid };
               var Data= apiUserBusiness.CanceluserLeaveInsert(CurrUserAskLeaveDto);
               if (Data.Success)
               {
                    CMessageBox.Show("取消请假成功",0);
                    RefreshData();
               }
               
            }
        }

        /// <summary>
        /// 请假管理
        /// </summary>
        private void ActioLeaveManageMentCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.请假管理))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.请假管理);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            // Opens the leave overview and reloads only when it returns true.
            var currview = new View.TechnicianManageFolder.TechnicianLeaveManageView();
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            var r = currview.ShowDialog();
            if (r == true)
            {
                RefreshData();
            }
        }

        #region 上班签卡

        /// <summary>
        /// 上班打卡命令
        /// </summary>
        private void ActionShangBanDKCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.上班打卡))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.上班打卡);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要上班打卡的技师！", 0);
                return;
            }
            // The confirmation shows the local time as yyyy-MM-dd HH:mm:ss, but that time is not
            // sent: Userpunchin only receives userid and servicername.
            if (CMessageBox.ShowAnswer($"您确定要给{SelectUser.code}技师上班打卡吗？\r\n打卡时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
            {
                return;
            }
            apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
            RefreshData();
        }

        /// <summary>
        /// 下班打卡命令
        /// </summary>
        private void ActionXBDKCommand()
        {
            // Off-duty clocking has no permission check. It makes the same Userpunchin call, with
            // the same arguments, as ActionShangBanDKCommand; only the prompt text differs.
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选择要下班打卡的技师！", 0);
                return;
            }
            if (CMessageBox.ShowAnswer($"您确定要给{SelectUser.code}技师下班打卡吗？\r\n打卡时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
            {
                return;
            }
            apiUserBusiness.Userpunchin(SelectUser.userid, SelectUser.servicername);
            RefreshData();
        }

        #endregion

        /// <summary>
        /// 下钟
        /// </summary>
        private void ActionDownClockCommand()
        {
            // Opens RoomOnClockView, the dialog the on-clock command also uses, and then asks the
            // server for clock status 2 on the focused bill.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.下钟))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.下钟);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!", 0);
                return;
            }
            Log4NetService.NotesToFile("技师页面项目：" + SelectUser.SelectUserPGDetails.billid + "开始上钟");
            var currview = new View.RoomManageFolder.RoomOnClockView(SelectUser.SelectUserPGDetails);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            if (currview.DialogResult == false)
            {
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var billid = SelectUser.SelectUserPGDetails.billid;
                var result = this.apiRoomBusiness.UpdateClockStatus(billid, 2);

                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        // Every row with the bill id is replaced by the returned row and
                        // refocused. The technician's card in each group then takes the returned
                        // userstatus, so the main screen changes before the reload.
                        for (int i = 0; i < SelectUser.list.Count; i++)
                        {
                            if (SelectUser.list[i].billid == billid)
                            {
                                var tempdata = result.Data as RoomDetailsDto;
                                SelectUser.list[i] = tempdata;
                                SelectUser.SelectUserPGDetails = SelectUser.list[i];
                            }
                        }
                        #region 修改列表中的该项目技师状态
                        foreach (var item in JiShiList)
                        {
                            var tempuser = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                            if (tempuser != null)
                            {
                                tempuser.tstatus = (result.Data as RoomDetailsDto).userstatus;
                            }
                        }
                        #endregion
                    }
                    // The reload runs only on success; a failure shows the server message, and
                    // offline mode shows a notice without reloading.
                    RefreshData();
                }
                else
                {
                    CMessageBox.Show($"{result.Message}", 0);
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 0);
            }

 
        }

        /// <summary>
        /// 上钟
        /// </summary>
        private void ActionOnClockCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.上钟))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.上钟);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!", 0);
                return;
            }
            Log4NetService.NotesToFile("技师页面项目：" + SelectUser.SelectUserPGDetails.billid + "开始上钟");
            var currview = new View.RoomManageFolder.RoomOnClockView(SelectUser.SelectUserPGDetails);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            if (currview.DialogResult == false)
            {
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var billid = SelectUser.SelectUserPGDetails.billid;
                // Status 1 on the same flow as ActionDownClockCommand; here SelectUser.tstatus is
                // also copied from the returned row.
                var result = this.apiRoomBusiness.UpdateClockStatus(billid, 1);

                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        for (int i = 0; i < SelectUser.list.Count; i++)
                        {
                            if (SelectUser.list[i].billid == billid)
                            {
                                var tempdata = result.Data as RoomDetailsDto;
                                SelectUser.list[i] = tempdata;
                                SelectUser.tstatus = tempdata.userstatus;
                                SelectUser.SelectUserPGDetails = SelectUser.list[i];
                            }
                        }
                    }
                    #region 修改列表中的该项目技师状态
                    foreach (var item in JiShiList)
                    {
                        var tempuser = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                        if (tempuser != null && result.Data != null)
                        {
                            tempuser.tstatus = (result.Data as RoomDetailsDto).userstatus;
                        }
                    }
                    #endregion
                }
                else
                {
                    CMessageBox.Show($"{result.Message}", 0);
                    // A failed call returns without reloading, while the offline branch still
                    // reaches RefreshData.
                    return;
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 0);
            }
            RefreshData();

        }

        /// <summary>
        /// 加钟
        /// </summary>
        private void AcitonAddClockCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.加钟))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.加钟);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("请先选择技师!", 0);
                return;
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请先选择消费明细项目!", 0);
                return;
            }

            Log4NetService.NotesToFile("项目：" + SelectUser.SelectUserPGDetails.Name + "加钟开始");
            // The row is looked up before the dialog, so the closing log line can name it.
            var currDetail = SelectUser.list.FirstOrDefault(i => i.billid == SelectUser.SelectUserPGDetails.billid);
            var currView = new View.RoomManageFolder.RoomAddClockView(SelectUser.SelectUserPGDetails);
            ViewModelHelper.BaseHelper.WindowTopmoust(currView);
            currView.Owner = OwnerWindow;
            currView.ShowDialog();
            if (currView.DialogResult == false)
            {
                return;
            }
            var vm = currView.DataContext as ViewModel.RoomManageFolder.RoomAddClockViewModel;

            // Online, AddClock sends the focused bill, the chosen project, the dialog quantity and
            // the value 1. On success, the technician is fetched again at the same page, which
            // replaces SelectUser and its rows without a full list reload.
            if (CommBusiness.systemParam.IsOnline)
            {
                //保存项目
                var result = this.apiRoomBusiness.AddClock(SelectUser.SelectUserPGDetails.billid, vm.SelectProject.projectid, vm.Qty, 1);
                if (result.Success)
                {
                    var getuser = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex, SelectUser.pagesize);

                    if (getuser.Success)
                    {
                        SelectUser = getuser.Data as UserInfoDto;
                    }
                    else
                    {
                        CMessageBox.Show($"{result.Message}", 0);
                    }
                }
            }
            else
            {
                CMessageBox.Show($"当前断网无法通知app,app消息暂不能同步", 3);
            }




            Log4NetService.NotesToFile("项目：" + currDetail.Name + "加钟结束");
        }

        /// <summary>
        /// 消费弹出框关闭命令
        /// </summary>
        private void ActionPapupCloseCommand()
        {
            // Closing goes through IsOpen, so the DisplayUserInfoMsg broadcast fires.
            IsOpen = false;
        }

        /// <summary>
        /// 调牌命令
        /// </summary>
        private void ActionTechnicianExchangeCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.排钟管理))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.排钟管理);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            // The scheduling list is reloaded after the exchange dialog closes, whatever its
            // result, so the right panel shows any change made there.
            var currView = new View.TechnicianManageFolder.TechnicianExchangeView();
            currView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currView);
            currView.ShowDialog();
            GetSchedulingList();
        }

        /// <summary>
        /// 查询技师按钮事件
        /// </summary>
        private void ActionSearchTechnicianListCommand()
        {
            // Search button: runs the query with the current text, which typing only does by
            // itself when the box is cleared.
            qryTechnician();
        }



        /// <summary>
        /// 退钟
        /// </summary>
        private void ActionReturnClockCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.退钟))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.退钟);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }

            // The whole flow is wrapped, so any exception from the dialogs or the server calls is
            // shown and logged instead of leaving the command.
            try
            {
                #region 1
                if (SelectUser.SelectUserPGDetails == null)
                {
                    CMessageBox.Show("请选择要退钟的项目", 0);
                    return;
                }
                #endregion
                string tips = "";
                #region 套餐判断

                // A set meal row (setmealflag 1) gets a warning in the dialog when any row
                // belonging to it, matched by setmealbillid equal to its setmealid, has State 1.
                // Otherwise tips stays empty.
                if (SelectUser.SelectUserPGDetails.setmealflag == 1 && SelectUser.list.Any(i => i.setmealbillid == SelectUser.SelectUserPGDetails.setmealid && i.State == 1))
                {
                    tips = "当前有服务中的项目，确定要退套餐吗？";
                }
                #endregion
                var currview = new View.RoomManageFolder.RoomReturnClockView(SelectUser.SelectUserPGDetails, tips);
                currview.Owner = OwnerWindow;
                ViewModelHelper.BaseHelper.WindowTopmoust(currview);
                var result = currview.ShowDialog();
                if (result == true)
                {
                    var vm = currview.DataContext as ViewModel.RoomManageFolder.RoomReturnClockViewModel;

                    if (CommBusiness.systemParam.IsOnline)
                    {
                        // The bill id and cause come from the dialog's view model, and the room
                        // from the focused row. On success, each group's card takes the returned
                        // userstatus and SelectUser is fetched again at its current page.
                        var Data = apiRoomBusiness.ReturnClock(vm.billid, vm.Cause, SelectUser.SelectUserPGDetails.roomid);
                        if (Data.Success)
                        {
                            foreach (var item in JiShiList)
                            {
                                var tempuser = item.ActTechnicianList.FirstOrDefault(i => i.userid == SelectUser.userid);
                                if (tempuser != null)
                                {
                                    tempuser.tstatus = (Data.Data as GetRoomListDto).userstatus;
                                }
                            }

                            var getuser = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex, SelectUser.pagesize);

                            if (getuser.Success)
                            {
                                SelectUser = getuser.Data as UserInfoDto;
                            }
                            else
                            {
                                CMessageBox.Show($"{Data.Message}", 0);
                            }

                        }
                        else
                        {
                            CMessageBox.Show($"{Data.Message}", 0);
                        }
                    }
                    else
                    {
                        CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 0);
                    }
                    // Any confirmed return reloads the list, whether online or not and whether or
                    // not the server call succeeded.
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message, 0);
                Log4NetService.NotesToFile("退钟错误信息" + ex.Message);
            }

        }

        private void ActionGivingCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.赠送))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.赠送);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }

            // CheckRoomDetail needs a focused row that is not paid. Then every selected row is
            // checked: a row of type 1 needs presentflag 1, and one failure stops the command for
            // all of them.
            if (!CheckRoomDetail())
            {
                return;
            }

            foreach (var item in SelectUser.list.Where(i => i.IsSelected))
            {
                if (item.presentflag != 1 && item.type ==1)
                {
                    CMessageBox.Show("该商品无法赠送,请到后台设置", 0);
                    return;
                }
            }
            // The direction follows the focused row's IsGiving. False asks to give and lists the
            // names of all selected rows; true asks to cancel for the focused row. Both
            // confirmations lead to the same GiveProduct call, so no direction is passed from
            // here.
            if (!SelectUser.SelectUserPGDetails.IsGiving)
            {
                var suerNames = SelectUser.list.Where(i => i.IsSelected).Select(j => j.Name);
                if (CMessageBox.Show($"确认赠送【{string.Join(",", suerNames)}】？", "赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
            else
            {
                if (CMessageBox.Show($"确认取消赠送【{SelectUser.SelectUserPGDetails.Name}】？", "取消赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
        }
        /// <summary>
        /// 赠送商品
        /// </summary>
        private void GiveProduct()
        {
            // Sends only the focused row's room, product and bill ids. On success, the returned
            // row replaces the matching entry and becomes the focused row, so the popup shows its
            // new giving state without a reload.
            var Result = this.apiRoomBusiness.GiveProductOrProject(
              SelectUser.SelectUserPGDetails.roomid,
              SelectUser.SelectUserPGDetails.productId,
              SelectUser.SelectUserPGDetails.billid);
            if (Result.Success)
            {
                if (Result.Data != null)
                {
                    for (int i = 0; i < SelectUser.list.Count; i++)
                    {
                        if (SelectUser.list[i].billid == SelectUser.SelectUserPGDetails.billid)
                        {
                            SelectUser.list[i] = Result.Data as RoomDetailsDto;
                            SelectUser.SelectUserPGDetails = SelectUser.list[i];
                            return;
                        }
                    }
                }
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
        }

        /// <summary>
        /// 查询房间明细判断
        /// </summary>
        /// <returns></returns>
        private bool CheckRoomDetail()
        {
            // Shared precondition for giving: returns false with a message when no row is focused
            // or when the row's PayStatus is 1.
            if (SelectUser.SelectUserPGDetails == null)
            {
                CMessageBox.Show("请选择赠送的项目或者商品", 0);
                return false;
            }
            if (SelectUser.SelectUserPGDetails.PayStatus == 1)
            {
                CMessageBox.Show("该选项已经支付,无法操作", 0);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 折扣命令
        /// </summary>
        /// <param name="operation"></param>
        private void ActionDiscountCommand(string operation)
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.折扣))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.折扣);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser.SelectUserPGDetails == null)
            {
                return;
            }
            // A row of type 1 must have dscflag 1, and a refusal reopens the popup. Otherwise the
            // popup is hidden while the discount dialog edits the focused row, then reopened; no
            // server call or reload is made here.
            if (SelectUser.SelectUserPGDetails.dscflag != 1 && SelectUser.SelectUserPGDetails.type == 1)
            {
                CMessageBox.Show("该商品不能打折,请到后台设置", 0);
                OpenVisibility(true);
                return;
            }
            OpenVisibility(false);
            var currview = new View.RoomManageFolder.RoomDetailDiscountView(SelectUser.SelectUserPGDetails, SelectUser.SelectUserPGDetails.type);
            currview.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(currview);
            currview.ShowDialog();
            OpenVisibility(true);
        }

        /// <summary>
        /// 查询技师预约命令
        /// </summary>
        public void GetAboutList()
        {
            // Runs when the booking tab is chosen. It needs the permission, a selected technician
            // and a connection. Bookings arrive in Data2 and replace SelectUser.AboutMasterList,
            // and the section is shown only when at least one booking exists. When Data2 is null,
            // the previous list and visibility stay.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.备注预约列表))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.备注预约列表);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (SelectUser == null)
            {
                CMessageBox.Show("您还未选中技师！", 0);
                return;
            }

            if (CommBusiness.systemParam.IsOnline)
            {
                var Result = apiAboutBusiness.GetFindAboutMe(SelectUser.userid);
                if (!Result.Success)
                {
                    CMessageBox.Show($"{Result.Message}", 0);
                    return;
                }

                if (Result.Data2 != null)
                {
                    SelectUser.AboutMasterList = ViewModelHelper.BaseHelper.ToObservableCollection<t_about_masterDto>(Result.Data2 as List<t_about_masterDto>);
                    if (SelectUser?.AboutMasterList?.Count > 0)
                    {
                        SelectUser.AboutVisibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        SelectUser.AboutVisibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            else
            {
                CMessageBox.Show($"请联网后操作", 0);
            }
        }

        private void OpenVisibility(bool isOpen)
        {
            IsOpen = isOpen;
        }

        /// <summary>
        /// 入客命令
        /// </summary>
        private void ActionInGuestCommand()
        {
            // Status 2 and 3 are refused, matching the codes ActionCancelCommand and this method
            // write. The full booking is fetched by bill id before the dialog opens.
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约", 0);
                return;
            }
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("该预约已取消", 0);
                return;
            }
            if (SelectAboutMaster.status == 3)
            {
                CMessageBox.Show("该预约已入客", 0);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var Result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (Result.Success && Result.Data != null)
                {
                    var tempResult = Result.Data as t_about_masterDto;
                    var currView = new View.RoomManageFolder.RoomAddAppointmentView(1, tempResult);
                    currView.Owner = OwnerWindow;
                    var result = currView.ShowDialog();

                    if (result == true)
                    {
                        var vm = currView.DataContext as ViewModel.RoomManageFolder.RoomAddAppointmentViewModel;
                        // The booking's projects are placed using the room list loaded at
                        // construction. On success, the local row is marked 3 and
                        // UpdateRoonInfoMsg is broadcast with an empty payload.
                        if (ViewModelHelper.RoomOperationHelper.AddAboutProject(SelectAboutMaster, vm.Aboutdetail, AllRoomList))
                        {
                            SelectAboutMaster.status = 3;
                            CMessageBox.ShowSuccess("入客成功", 1);
                            Messenger.Default.Send<string>("", "UpdateRoonInfoMsg");
                        }
                    }
                }
                else
                {
                    CMessageBox.Show("预约消息获取失败", 0);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作", 0);
            }
        }

        /// <summary>
        /// 修改预约命令
        /// </summary>
        private void ActionUpdateAboutCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约", 0);
                return;
            }
            // Only status 0 can be edited. The dialog opens with 2 and the fetched booking, and no
            // server call is made here after it closes; only a success message follows.
            if (SelectAboutMaster.status != 0)
            {
                CMessageBox.Show("该预约不能修改", 0);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var Result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (Result.Success && Result.Data != null)
                {
                    var tempResult = Result.Data as t_about_masterDto;
                    var currView = new View.RoomManageFolder.RoomAddAppointmentView(2, tempResult);
                    currView.Owner = OwnerWindow;
                    ViewModelHelper.BaseHelper.WindowTopmoust(currView);
                    var result = currView.ShowDialog();

                    if (result == true)
                    {
                        CMessageBox.ShowSuccess("修改预约成功", 1);
                    }
                }
                else
                {
                    CMessageBox.Show($"{Result.Message}", 0);
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作", 0);
            }
        }

        /// <summary>
        /// 取消预约命令
        /// </summary>
        private void ActionCancelCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的预约", 0);
                return;
            }
            // Status 2 and anything above 2 are refused, so 0, 1 and lower values are cancelled by
            // sending status "2". The local SelectAboutMaster.status is not changed here.
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("预约已经取消,请勿重复操作", 0);
                return;
            }
            if (SelectAboutMaster.status > 2)
            {
                CMessageBox.Show("预约已经入客,不能取消", 0);
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var Result = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, "2");
                if (Result.Success)
                {
                    CMessageBox.ShowSuccess("取消预约成功", 1);
                }
                else
                {
                    CMessageBox.Show($"{Result.Message}", 0);
                    Log4NetService.NotesToFile("取消预约失败" + Result.Message);
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作", 0);
            }
        }

        /// <summary>
        /// 一键清账命令
        /// </summary>
        private void ActionClearStateCommand()
        {
            // No permission check or confirmation. The result only picks the message, and the list
            // is reloaded in both cases.
            var Result = apiUserBusiness.ClearStateTechnician(SelectUser.userid);
            if (Result.Success)
            {
                CMessageBox.Show("清除成功", 0);
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
            RefreshData();
        }

        /// <summary>
        /// 更新窗体是否打开状态
        /// </summary>
        /// <param name="isopen">开关</param>
        private void UpdateStaysOpen(string isopen)
        {
            // Only the exact lowercase text "true" opens the popup; any other text, including
            // "True", closes it.
            if (isopen == "true")
            {
                IsOpen = true;
            }
            else
            {
                IsOpen = false;
            }
        }

        /// <summary>
        /// 获取技师售卖项目列表
        /// </summary>
        public void GetArtificerSaleDetailList()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.销售明细))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.销售明细);
                var result = passwordBox.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            // Always loads page 1 with 10 rows for the selected technician and the current
            // SelectbedId. A null result or null data keeps the previous ArtificerUser and shows
            // no message.
            var Result = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, 1, 10, SelectbedId);
            if (Result != null && Result.Data != null)
            {
                ArtificerUser = Result.Data as UserInfoDto;
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void ActionPrevCommand()
        {
            // Asks for the previous page, using the page number and size held on SelectUser. The
            // returned object replaces SelectUser, so its pageindex is what the next click builds
            // on.
            var Result = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex - 1, SelectUser.pagesize);
            if (Result.Success)
            {
                SelectUser = Result.Data as UserInfoDto;
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void ActionNextCommand()
        {
            // Same as ActionPrevCommand, one page forward.
            var Result = apiUserBusiness.GetArtificerInfo(SelectUser, SelectUser.pageindex + 1, SelectUser.pagesize);
            if (Result.Success)
            {
                SelectUser = Result.Data as UserInfoDto;
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
        }


        /// <summary>
        /// 技师上一页
        /// </summary>
        private void ActionArtificerPrevCommand()
        {
            // Sales-detail paging works the same way on ArtificerUser and keeps SelectbedId as the
            // filter.
            var Result = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, ArtificerUser.pageindex - 1, ArtificerUser.pagesize, SelectbedId);
            if (Result.Success)
            {
                ArtificerUser = Result.Data as UserInfoDto;
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
        }

        /// <summary>
        /// 技师下一页
        /// </summary>
        private void ActionArtificerNextCommand()
        {
            var Result = apiUserBusiness.GetArtificerSaleDetailList(SelectUser.userid, ArtificerUser.pageindex + 1, ArtificerUser.pagesize, SelectbedId);
            if (Result.Success)
            {
                ArtificerUser = Result.Data as UserInfoDto;
            }
            else
            {
                CMessageBox.Show($"{Result.Message}", 0);
            }
        }

        /// <summary>
        /// 点钟师
        /// </summary>
        /// <param name="operation">操作 add:添加 update：修改</param>
        private void ActionReplaceRefereesCommand(string operation)
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.换点钟师))
            {
                UserAuth passwordBox = new UserAuth(EnumPermission.换点钟师);
                var result = passwordBox.ShowDialog();
                if (result == false)
                {
                    return;
                }
            }
            // A missing focused row stops the command only when a technician is selected. The
            // popup is hidden while the referee dialog is open and reopened whatever its result.
            if (SelectUser != null && SelectUser.SelectUserPGDetails == null)
            {
                return;
            }
            OpenVisibility(false);
            var Refereesview = new RoomReplaceRefereesView(SelectUser.SelectUserPGDetails, operation);
            Refereesview.Owner = OwnerWindow;
            Refereesview.ShowDialog();
            OpenVisibility(true);
            if (Refereesview.DialogResult == false)
            {
                return;
            }
            var vm = Refereesview.DataContext as ViewModel.RoomManageFolder.RoomUpdateRefereesViewModel;
            if (vm.SelectReferees != null)
            {
                // The chosen referee's userid is read by reflection. The returned row replaces the
                // matching bill and becomes the focused row, without a reload.
                var result = apiRoomBusiness.UpdateProjectRefid(SelectUser.SelectUserPGDetails.billid, vm.SelectReferees.GetType().GetProperty("userid").GetValue(vm.SelectReferees).ToString());
                if (result.Success)
                {
                    for (int i = 0; i < SelectUser.list.Count; i++)
                    {
                        if (SelectUser.list[i].billid == SelectUser.SelectUserPGDetails.billid)
                        {
                            SelectUser.list[i] = result.Data as RoomDetailsDto;
                            SelectUser.SelectUserPGDetails = SelectUser.list[i];
                            return;
                        }
                    }
                }
                else
                {
                    CMessageBox.Show($"{result.Message}", 0);
                }
            }
        }

        private void ActionBatchOperationCommand()
        {
            // The batch dialog's result is ignored; the list is always reloaded afterwards.
            var cifism = new View.TechnicianManageFolder.TechincianBatchOperationView();
            cifism.Owner = OwnerWindow;
            cifism.ShowDialog();
            RefreshData();
        }
    }
}
