/*
 * Loads and shows the room list with its filters, card skins and the per-room detail cards. The
 * constructor reads lookup lists and default skins, subscribes to messenger tokens and MsgBusiness
 * callbacks, starts three timers and the barcode hook, then begins the first load. RefreshData
 * runs GetRoomListInfo on a worker task, guarded by the static CommBusiness.RoomIsRefresh flag.
 * GetRoomListInfo calls the room API with the current filter fields, turns each result into a
 * t_room_infoDto through ConvertRoom, and replaces RoomList on the UI dispatcher. RefreshRoomInfo
 * rebuilds one room's card list from data already held, with the same filter as ConvertRoom. Both
 * stamp the shared appearancesettingDto onto what they build.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.HardwareInteract.Ic;
using VelmeVel.View;
using VelmeVel.View.RoomManageFolder.RoomOperationFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using NetInterface;
using SeviceLayer;
using StyleCommon.ToastNotification.Enum;
using StyleCommon.WebApiHepler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        private bool isRequestPending;

        /// <summary>
        /// The business objects are created as field initializers, so they already exist when the
        /// constructor body first uses paramBusiness and iCardSkinBusiness.
        /// </summary>
        IRoomBusines roomBusines = new RoomBusines();

        IFloorBusiness floorBusiness = new FloorBusiness();

        IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();

        IOrderBusiness orderBusiness = new OrderBusiness();

        IApiOrderBusiness apiorderBusiness = new ApiOrderBusiness();

        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        IProductBusiness productBusiness = new ProductBusiness();

        IServiceBusiness serviceBusiness = new ServiceBusiness();

        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();

        IApiAboutBusiness apiAboutBusiness = new ApiAboutBusiness();

        IHandBusiness handBusiness = new HandBusiness();

        IProjectBusiness projectBusiness = new ProjectBusiness();

        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        IICardSkinBusiness iCardSkinBusiness = new ICardSkinBusiness();

        IParamBusiness paramBusiness = new ParamBusiness();

        IApiPromotionBusiness apiPromotionBusiness = new ApiPromotionBusiness();

        /// <summary>
        /// Ticks once a minute and rebuilds every room's card list from stored details, without
        /// calling the room API.
        /// </summary>
        private DispatcherTimer DateTimedispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Ticks once a second and only increments CommBusiness.RoomRefreshInterval.
        /// </summary>
        private DispatcherTimer RefreshDateTimedispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Polls the hand-card lock reader every two seconds. It is started only when
        /// CommBusiness.HandKey is above zero and bAutoReadCard is "1".
        /// </summary>
        System.Windows.Threading.DispatcherTimer AutoReadCardTimer = new System.Windows.Threading.DispatcherTimer();


        /// <summary>
        /// GetRoomListInfo replaces this collection as a whole on each load rather than editing it
        /// in place.
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList = new ObservableCollection<t_room_infoDto>();

        private t_room_infoDto m_SelectRoom;

        private string m_ContentBackgroundColor = "";

        private string m_RoomName;

        /// <summary>
        /// Passed unchanged to apiRoomBusiness.GetRoomList as the floor filter.
        /// </summary>
        private string m_FloorId = "0";

        /// <summary>
        /// Matches the isorttype of the first SortList entry, so the first load uses that ordering.
        /// </summary>
        private string m_SortId = "1";

        private ObservableCollection<object> m_SortList = new ObservableCollection<object>();

        private ObservableCollection<object> m_FloorList = new ObservableCollection<object>();

        /// <summary>
        /// Passed unchanged to apiRoomBusiness.GetRoomList as the room-type filter.
        /// </summary>
        private string m_RoomTypeId = "0";

        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();

        private string m_RoomStatus;

        private bool m_IsStaysOpen = true;

        private bool m_StaysOpen = true;

        private Visibility m_HandVisibility = Visibility.Collapsed;

        private string m_ConsumptionCount = "消费";

        private string m_ServiceCount = "服务";

        private string m_AboutCount = "预约/等待";

        private int m_GridRow = 2;

        private int m_HandCardPopupHeight = 385;

        private int m_RoomGridHeight = 395;

        private int m_ConfigGridHeight = 395;

        private int m_RoomPopupHeight = 385;

            
        private int m_HandCardGridHeight = 395;

        private bool m_IsResizeable = true;

        /// <summary>
        /// ConvertRoom treats null, whitespace or "0" as no bed filter. Any other value limits each
        /// room's details and services to rows whose bedid equals it.
        /// </summary>
        private string m_SelectbedId;

        private ObservableCollection<object> m_SelectRoomBedList;

        private int m_TabSelectIndex;

        private Visibility m_RoomVisibility;

        private t_about_masterDto m_SelectAboutMaster;

        private bool m_RightPopup;

        private bool m_HandCardRightPopup;

        private Visibility m_BedManageVisibility;

        private int m_GridRowSPan;

        private Visibility m_UserControlVisibility;

        private t_vip_infoDto m_Member;

        private ObservableCollection<object> m_HandCardTypeList = new ObservableCollection<object>();

        private string m_SelectHandCardTypeId = "0";

        /// <summary>
        /// Room-card skin, loaded with type argument 0. ConvertRoom and RefreshRoomInfo assign it
        /// to every room and every card row.
        /// </summary>
        private t_appearancesettingDto appearancesettingDto;

        /// <summary>
        /// Hand-card skin, loaded with type argument 2. It is reloaded together with the room skin
        /// in UpdateCardSkinInfo.
        /// </summary>
        private t_appearancesettingDto handcardappearancesettingDto;

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        private string m_HandCardNo;

        private string m_HandCardStatus = "";

        private Visibility m_KPHandCardVisibility;

        private Visibility m_TYHandCardVisibility;

        private Visibility m_QYHandCardVisibility;

        private Visibility m_PGHandCardVisibility;

        private Visibility m_BedVisibility;

        private Visibility m_HandCardVisibility;

        private t_handcard_infoDto m_SelectHandCard;

        private bool m_HandCardIsChecked;

        private bool m_RoomIsChecked = true;

        private bool m_HandCardIsOpen;

        private bool m_IsOpen;

        private Visibility m_CompleteMaintenanceVisibility;

        private Visibility m_CleanFinishVisibility;

        private Visibility m_SetDirtyRoomVisibility;

        private Visibility m_SetMaintenanceVisibility;

        private Visibility m_OpenRoomVisibility;

        private Visibility m_AppointmentVisibility;

        private Visibility m_InGuestVisibility;

        public RoomListUserControlViewModel()
        {
            // Each default skin id comes from a stored parameter for the current SID and is then
            // passed to GetDefaultCardSkin. The room card uses 0 and the hand card below uses 2.
            t_bi_parameter ridefaultid = paramBusiness.GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId);
            appearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(ridefaultid.value, 0);
            t_bi_parameter hidefaultid = paramBusiness.GetParameter(CommBusiness.SID, Constants.HandCardDefaultId);
            handcardappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(hidefaultid.value , 2);
            // The isorttype strings are the values bound to SortId. The display order is 1, 4, 3,
            // 2, not numeric.
            SortList = new ObservableCollection<object> {
                new { isorttype = "1", name = "默认排序" },
                new { isorttype = "4", name = "按房间类型" },
                new { isorttype = "3", name = "按楼层" },
                new { isorttype = "2", name = "按最快下钟" } 
            };

            // The filter lists are loaded synchronously, so they are filled before the
            // asynchronous room load starts.
            var floorlist = floorBusiness.GetFloorList();

            this.FloorList = floorlist.ToObservableCollection<object>();

            this.RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();

            this.HandCardTypeList = handBusiness.GetHandTypeList().ToObservableCollection<object>();

            // Starts the first load on a worker task and returns at once, so RoomList is still
            // empty when the constructor finishes.
            this.RefreshData(true);

            // Each registration is keyed by a string token with this instance as recipient. The
            // handler runs only for messages sent with that token and payload type.
            Messenger.Default.Register<string>(this, "UpdateStaysOpen", UpdateStaysOpen);

            Messenger.Default.Register<int>(this, "SelectTabMsg", SelectTabMsgActio);

            Messenger.Default.Register<string>(this, "UpdateRoonInfoMsg", RefreshRoomInfo);

            Messenger.Default.Register<string>(this, "UpdateHandCardStatusMsg", UpdateHandCardStatus);

            Messenger.Default.Register<string>(this, "UpdateHandCardStatusMsgZY", UpdateHandCardStatusZY);

            Messenger.Default.Register<bool>(this, "DisplayUserInfoMsg", DisplayUserInfo);

            Messenger.Default.Register<string>(this, "UpdateCardSkinInfo", UpdateCardSkinInfo);

            // Each MsgBusiness callback is attached only when it is still null. The first instance
            // to get here keeps the hook, and later instances do not add or replace handlers.
            if (MsgBusiness.AddProdctAction == null)
            {
                MsgBusiness.AddProdctAction += AddProdctMethods;
            }

            if (MsgBusiness.AddServiceAction == null)
            {
                MsgBusiness.AddServiceAction += AddServiceMethods;
            }

            if (MsgBusiness.UpdateRoomInfoAction == null)
            {
                MsgBusiness.UpdateRoomInfoAction += RefreshRoomInfo;
            }

            if (MsgBusiness.UpdateRoomAboutStatusAction == null)
            {
                MsgBusiness.UpdateRoomAboutStatusAction += RoomAboutStatusMethods;
            }

            if (MsgBusiness.UpdateRoomInfo == null)
            {
                MsgBusiness.UpdateRoomInfo += UpdateRoomInfo;
            }

            if (MsgBusiness.ClearData == null)
            {
                MsgBusiness.ClearData += ClearData;
            }

            // One-minute interval. Each tick walks the whole RoomList.
            DateTimedispatcherTimer.Tick += new EventHandler(DateTimedispatcherTimer_Tick);
            DateTimedispatcherTimer.Interval = new TimeSpan(0, 1, 0);
            DateTimedispatcherTimer.Start();


            // One-second interval.
            RefreshDateTimedispatcherTimer.Tick += new EventHandler(RefreshDateTimedispatcherTimer_Tick);
            RefreshDateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            RefreshDateTimedispatcherTimer.Start();

            if (CommBusiness.HandKey > 0)
            {
                // If systemParam is null, the null-conditional gives null, which is not "1", so no
                // timer starts.
                if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Tick += new EventHandler(AutoReadCardTimer_Tick);
                    AutoReadCardTimer.Interval = new TimeSpan(0, 0, 2);
                    AutoReadCardTimer.Start();
                }
            }

            // The hook is stopped, this instance's handler is added, and the hook is started
            // again. Handlers that were already attached stay in place.
            BarCodeHook.Stop();
            BarCodeHook.BarCodeEvent += new BarCodeHook.BarCodeDelegate(BarCode_BarCodeEvent);
            BarCodeHook.Start();

            InitPopup();

            // OperationMode "0" shows the bed view; any other value shows the hand-card view. The
            // two visibilities are always set opposite to each other.
            if (CommBusiness.OperationMode == "0")
            {
                BedVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
            }
            else
            {
                HandCardVisibility = Visibility.Visible;
                BedVisibility = Visibility.Collapsed;
            }

            StaysOpen = true;
        }

        /// <summary>
        /// Reloads both default skins, then requests a room reload so ConvertRoom stamps the new
        /// room skin. RefreshData returns before that load finishes, so in hand-card mode the
        /// switch and reselection below run before the new room list arrives.
        /// </summary>
        private void UpdateCardSkinInfo(string obj)
        {
            t_bi_parameter ridefaultid = paramBusiness.GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId);
            t_bi_parameter hidefaultid = paramBusiness.GetParameter(CommBusiness.SID, Constants.HandCardDefaultId);
            appearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(ridefaultid.value, 0);
            handcardappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(hidefaultid.value, 2);

            this.RefreshData();

            if (HandCardIsChecked)
            {
                this.ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }

        }

        /// <summary>
        /// Rebuilding RoomInfoDetailsDtoList from each room's SourceRoomDetailsList picks up the
        /// room's current roomstatus once a minute, with no server round trip.
        /// </summary>
        private void DateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            foreach (var item in RoomList)
            {
                RefreshRoomInfo(item);
            }
        }

        private void RefreshDateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            CommBusiness.RoomRefreshInterval++;
        }

        /// <summary>
        /// Any exception from the native read becomes an empty result, so a failed read does
        /// nothing. That includes a null pointer string, where Trim throws. A non-empty serial is
        /// logged, and it only opens a card while the hand-card tab is checked.
        /// </summary>
        private void AutoReadCardTimer_Tick(object sender, EventArgs e)
        {
            string result = "";
            try
            {
                result = Marshal.PtrToStringAnsi(DelphiCallDll.ReadLock(CommBusiness.HandLockBand)).Trim();
            }
            catch
            {
                result = "";
            }
            if (!string.IsNullOrWhiteSpace(result))
            {
                Log4NetService.NotesToFile("自动读取手牌序列号：" + result);
                if (HandCardIsChecked)
                {
                    ReadCardOpen(result);
                }
            }
        }

        /// <summary>
        /// A null room is ignored. A room with no SourceRoomDetailsList keeps its existing
        /// RoomInfoDetailsDtoList. Only type 0 rows become cards, except the two listed projectIds.
        /// For example, rows {type 0, other id}, {type 0, ...0001} and {type 1} give one card. Each
        /// card copies the room's current roomstatus and the room skin.
        /// </summary>
        private void RefreshRoomInfo(t_room_infoDto room)
        {
            if (room == null)
                return;

            if (room.SourceRoomDetailsList != null)
            {
                room.RoomInfoDetailsDtoList = room.SourceRoomDetailsList.Where(i => i.type == 0 &&
                                                          i.projectId != "00000000000000000001" && i.projectId != "00000000000000000002").Select(i => new RoomInfoDetailsDto
                                                          {
                                                              addclockoutflag = i.addclockoutflag,
                                                              refbillid = i.refbillid,
                                                              ctype = i.ctype,
                                                              roomstatus = room.roomstatus,
                                                              startDateTime = i.StartDateTime,
                                                              tcode = i.tcode,
                                                              State = i.State,
                                                              orderDateTime = i.OrderDateTime,
                                                              Min = i.Min,
                                                              tsflag = i.tsflag,
                                                              SelectRoomCardSkin = appearancesettingDto
                                                          }).ToObservableCollection();
            }
        }

        /// <summary>
        /// Room updates are handled as a full reload through the same refresh guard.
        /// </summary>
        private void UpdateRoomInfo()
        {
            this.RefreshData();
        }

        /// <summary>
        /// The whole check runs synchronously on the UI thread, including the API call, and only
        /// when the system is online.
        /// </summary>
        private void RoomAboutStatusMethods()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                if (CommBusiness.systemParam.IsOnline)
                {
                    var getRoomaBoutList = apiAboutBusiness.GetAboutExistByRoomid();
                    if (getRoomaBoutList.Success)
                    {
                        // Only statuses 3 and 0 change, and each change is saved through
                        // UpdateRoomStatus. For example, with rooms A (3), B (0) and C (1) and
                        // only B in the appointment list, A becomes 0, B becomes 3 and C is
                        // untouched.
                        foreach (var item in RoomList)
                        {
                            if (item.roomstatus == 3 && getRoomaBoutList.Success)
                            {
                                bool isAbout = (getRoomaBoutList.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == item.roomid);
                                if (!isAbout)
                                {
                                    item.roomstatus = 0;
                                    roomBusines.UpdateRoomStatus(item);
                                }
                            }
                            else if (item.roomstatus == 0 && getRoomaBoutList.Success)
                            {
                                bool isAbout = (getRoomaBoutList.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == item.roomid);
                                if (isAbout)
                                {
                                    item.roomstatus = 3;
                                    roomBusines.UpdateRoomStatus(item);
                                }
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// If a load is already running, the request is logged and dropped, not queued.
        /// GetRoomListInfo catches its own exceptions, so a failed load still clears the flag
        /// afterwards.
        /// </summary>
        public void RefreshData(bool initialize = false)
        {
            if (CommBusiness.RoomIsRefresh)
            {
                Log4NetService.NotesToFile("房间正在刷新中");
                return;
            }
            Task.Run(() =>
            {
                CommBusiness.RoomIsRefresh = true;

                    GetRoomListInfo();

                CommBusiness.RoomIsRefresh = false;
            });
            
        }

        /// <summary>
        /// Runs on a worker thread. The selected roomid is captured before the call so the same
        /// room can be reselected in the new list. If that room is no longer returned, SelectRoom
        /// is left as it was.
        /// </summary>
        private void GetRoomListInfo()
        {
            try
            {
                string selectroomid = SelectRoom?.roomid;
                // RoomName is trimmed; a null name stays null. The other filters are passed as
                // they stand.
                var result = apiRoomBusiness.GetRoomList(RoomName?.Trim(), FloorId, RoomTypeId, RoomStatus, SortId);
                if (result.Success)
                {
                    // A successful result with null Data changes nothing, apart from IsRefresh
                    // being cleared below.
                    if (result.Data != null)
                    {
                        var apiroomlist = result.Data as List<GetRoomListDto>;
                        var roomlist = new ObservableCollection<t_room_infoDto>();
                        foreach (var item in apiroomlist)
                        {
                            t_room_infoDto room = ConvertRoom(item);
                            // Keep-time warnings are looked up one room at a time, only for rooms
                            // with pricingflag 1. If none is found, the room keeps its mapped
                            // values.
                            if (room.pricingflag == 1)
                            {
                                var keeptimewarn = roomBusines.GetRoomKeepTimeWarn(room.roomid);
                                if (keeptimewarn != null)
                                {
                                    room.LeadTime = keeptimewarn.LeadTime;

                                    room.Duration = keeptimewarn.Duration;

                                    room.TimingReminderFlag = keeptimewarn.TimingReminderFlag;
                                }
                            }
                            // Clearing the action before subscribing leaves each new room with
                            // exactly one RoomKeepTime handler.
                            room.ActionRoomKeepTime = null;
                            room.ActionRoomKeepTime += RoomKeepTime;
                            roomlist.Add(room);
                        }

                        // The finished list is assigned in one step on the dispatcher at
                        // Background priority, so bindings see either the old list or the new one
                        // and nothing in between.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            RoomList = roomlist;
                            if (RoomList.Any(i => i.roomid == selectroomid))
                            {
                                SelectRoom = RoomList.FirstOrDefault(i => i.roomid == selectroomid);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                else
                {
                    CMessageBox.Show(result.Message);
                }
                IsRefresh = false;
            }
            catch(Exception ex)
            {
                Log4NetService.NotesToFile("刷新房间数据异常" + ex.Message);
                IsRefresh = false;
            }
        }

        private t_room_infoDto ConvertRoom(GetRoomListDto item)
        {
            // The server time is written onto the API item before mapping, and only when it has
            // pricing entries, so the mapped room carries it.
            if (item.pricinglist != null && item.pricinglist.Count > 0)
            {
                item.SystemDateTime = CommBusiness.GetSystemDateTime();
            }
            t_room_infoDto room = DtoMapper.Convert<GetRoomListDto, t_room_infoDto>(item);
            room.POSpcusercodeShow = CommBusiness.POSpcusercodeShow;
            // Project rows come first and product rows are appended. Either source may be null,
            // and the list is then empty or holds only the other kind.
            List<RoomDetailsDto> list = new List<RoomDetailsDto>();
            if (item.projectlist != null)
            {
                list = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(item.projectlist);
            }
            if (item.productlist != null)
            {
                var productlist = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(item.productlist);
                list.AddRange(productlist);
            }
            if (item.servicelist != null)
            {
                room.SourceRoomServiceList = item.servicelist;
            }

            room.SourceRoomDetailsList = list.ToObservableCollection();
            if (SelectbedId == "0" || string.IsNullOrWhiteSpace(SelectbedId))
            {
                // Without a bed filter, all details are shown with the highest currenttimemillis
                // first. ServiceList stays null when the API sent no services.
                room.RoomDetailsList = room.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                room.ServiceList = room?.SourceRoomServiceList?.ToObservableCollection();
            }
            else
            {
                room.RoomDetailsList = room.SourceRoomDetailsList.Where(i => i.bedid == SelectbedId).OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                room.ServiceList = room?.SourceRoomServiceList?.Where(i => i.bedid == SelectbedId).ToObservableCollection();
            }
            // The counter list is read once per converted room. Only when there is exactly one
            // counter is it stamped on every detail row; with none or several, rows keep their
            // mapped counter.
            List<t_bi_counterDto> counterlist = productBusiness.GetCounterList();
            if (counterlist != null && counterlist.Count == 1)
            {
                foreach (var r in room.SourceRoomDetailsList)
                {
                    r.counterid = counterlist.FirstOrDefault().counterid;
                    r.countername = counterlist.FirstOrDefault().countername;
                }
            }
            // The card list is rebuilt only when type 0 rows exist; otherwise it keeps whatever
            // the mapper gave it. The filter must stay in step with RefreshRoomInfo, which
            // rebuilds the same list every minute.
            if (room.SourceRoomDetailsList.Where(i => i.type == 0).Count() > 0)
            {
                room.RoomInfoDetailsDtoList = room.SourceRoomDetailsList.Where(i => i.type == 0 &&
                                                               i.projectId != "00000000000000000001" && i.projectId != "00000000000000000002").Select(i => new RoomInfoDetailsDto
                                                               {
                                                                   addclockoutflag = i.addclockoutflag,
                                                                   refbillid = i.refbillid,
                                                                   ctype = i.ctype,
                                                                   roomstatus = room.roomstatus,
                                                                   startDateTime = i.StartDateTime,
                                                                   tcode = i.tcode,
                                                                   State = i.State,
                                                                   orderDateTime = i.OrderDateTime,
                                                                   Min = i.Min,
                                                                   tsflag = i.tsflag,
                                                                   SelectRoomCardSkin = appearancesettingDto
                                                               }).ToObservableCollection();
            }
            room.SelectRoomCardSkin = appearancesettingDto;
            return room;
        }
    }
}
