/*
 * Drives the room-list screen. The constructor sizes a hand-card page from the saved hand-card
 * skin and loads the sort, floor, room-type and hand-type lists. It then starts a first refresh
 * and subscribes to messenger tokens and the static `MsgBusiness` callbacks. It also starts the
 * clock, counter and card-reader timers, hooks the barcode scanner, and sets which panels show for
 * `CommBusiness.OperationMode`. `RefreshData` is the main reload path: it re-reads the room skin
 * and skips work while the static `CommBusiness.RoomIsRefresh` flag is set. Otherwise it loads
 * rooms or switches to hand cards on a background task. Timers and messages then update the shared
 * `RoomList` cards in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using VelmeVel.ViewModelHelper;
using VelmeVel.ViewModel.TechnicianManageFolder;
using SeviceLayer;
using Models.DBModels;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间列表viewmodel
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        public RoomListUserControlViewModel()
        {
            // Reads the saved hand-card skin id. `GetDefaultCardSkin` is called with 2 for this
            // skin, while the room skin read in `RefreshData` and `UpdateCardSkinInfo` uses 0.
            var cardSkinEntity = paramBusiness.GetParameter(CommBusiness.SID, Constants.HandCardDefaultId, "");

            handcardappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(cardSkinEntity.value, 2);

            // Rows come from the main height less 111 pixels of fixed chrome, divided by card
            // height plus a 10 pixel gap; the cast truncates. With `MainHeight` 800 and
            // `cardheight` 90: (800-111)/100 = 6.89, so 6 rows. With `MainWidth` 1200 and
            // `cardwidth` 110: 1200/120 = 10 columns, so `pagesize` is 60. A height under 111
            // gives zero or fewer rows.
            handCardRow = (int)((CommViewModel.MainHeight - 50 - 61) / (handcardappearancesettingDto.cardheight + 10));
            handCardColumn = (int)(CommViewModel.MainWidth / (handcardappearancesettingDto.cardwidth + 10));
            currentPage = 1;
            pagesize = handCardRow * handCardColumn;

            // Each entry is an anonymous object read through its `isorttype` and `name` members.
            // The codes are listed in the order 1, 4, 3, 2, not numerically, so the list order is
            // the display order. Only the second name is localized.
            SortList = new ObservableCollection<object> {
               new{ isorttype = "1",name = "默认排序"},
               new{ isorttype = "4",name = LangHelper.GetXmlLocalizedString(Constants.Main_TypeSort,"") },
               new{ isorttype = "3",name = "按楼层"},
              new{ isorttype ="2",name = "按最快下钟"  }
            };

            // The floor, room-type and hand-type lists are loaded synchronously on the
            // constructing thread, before the first refresh starts.
            var allfloorlist = floorBusiness.GetFloorList();
            FloorList = allfloorlist.ToObservableCollection<object>();
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
            HandCardTypeList = handBusiness.GetHandTypeList().ToObservableCollection<object>();
            // `initialize` is true only here. In a mode other than "0" and "2", it lets the skin's
            // `DisplayPriorityType` choose whether the screen opens on hand cards or rooms.
            RefreshData(true);

            // MVVM Light matches registrations on both message type and token. That is why the two
            // "UpdateCardSkinInfo" registrations below reach different overloads: a string goes to
            // the reload overload, and a `t_appearancesettingDto` goes to the preview overload.
            Messenger.Default.Register<string>(this, "UpdateStaysOpen", UpdateStaysOpen);
            Messenger.Default.Register<int>(this, "SelectTabMsg", SelectTabMsgActio);
            //修改房态
            Messenger.Default.Register<string>(this, "UpdateRoonInfoMsg", RefreshRoomInfo);
            Messenger.Default.Register<string>(this, "UpdateHandCardStatusMsg", UpdateHandCardStatus);
            Messenger.Default.Register<string>(this, "UpdateHandCardStatusMsgZY", UpdateHandCardStatusZY);
            Messenger.Default.Register<bool>(this, "DisplayUserInfoMsg", DisplayUserInfo);
            Messenger.Default.Register<string>(this, "UpdateCardSkinInfo", UpdateCardSkinInfo);
            Messenger.Default.Register<t_appearancesettingDto>(this, "UpdateCardSkinInfo", UpdateCardSkinInfo);
            // Each static `MsgBusiness` callback is attached only while it has no subscriber. The
            // first view model instance to run this keeps the callbacks, and a later instance does
            // not attach its own handlers to them.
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

            if (MsgBusiness.UpdateProJectStatusAction == null)
            {
                MsgBusiness.UpdateProJectStatusAction += UpdateProjectStatusMethods;
            }
            if (MsgBusiness.AddClockAction == null)
            {
                MsgBusiness.AddClockAction += AddClockMethods;
            }
            if (MsgBusiness.ReturnClockAction == null)
            {
                MsgBusiness.ReturnClockAction += ReturnClockMethods;
            }
            if (MsgBusiness.UpdateProjectAction == null)
            {
                MsgBusiness.UpdateProjectAction += UpdateProjectMethods;
            }
            if (MsgBusiness.KitchenPrintTickInfoAction == null)
            {
                // The two kitchen-print callbacks go to static `RoomOperationHelper` methods, so
                // they do not depend on this instance.
                MsgBusiness.KitchenPrintTickInfoAction += RoomOperationHelper.KitchenPrintTickInfo;
            }
            if (MsgBusiness.KitchenPrintProjectTickInfoAction == null)
            {
                MsgBusiness.KitchenPrintProjectTickInfoAction += RoomOperationHelper.KitchenProjectPrintTickInfo;
            }

            // Once a minute, every room card gets the current system time and is redrawn.
            DateTimedispatcherTimer.Tick += new EventHandler(DateTimedispatcherTimer_Tick);
            DateTimedispatcherTimer.Interval = new TimeSpan(0, 1, 0);
            DateTimedispatcherTimer.Start();

            // Once a second, `CommBusiness.RoomRefreshInterval` is incremented; this class only
            // counts and never reads it.
            RefreshDateTimedispatcherTimer.Tick += new EventHandler(RefreshDateTimedispatcherTimer_Tick);
            RefreshDateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            RefreshDateTimedispatcherTimer.Start();
            // Automatic card reading needs a hand-card lock key above 0 and the parameter
            // `bAutoReadCard` set to "1". The null-conditional means a null `systemParam` just
            // skips it. The reader is polled every 500 ms.
            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Tick += new EventHandler(AutoReadCardTimer_Tick);
                    AutoReadCardTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    AutoReadCardTimer.Start();
                }
            }


            // Any exception while reading the cash-box mode, for example a null `systemParam`, is
            // swallowed and the visibility keeps its prior value. The comparison is exact and
            // case-sensitive, so a null or differently cased mode shows the button.
            try
            {
                if ("NONE".Equals(CommBusiness.systemParam.CashboxMode))
                {
                    OpenCashBoxVisibility = Visibility.Collapsed;
                }
                else
                {
                    OpenCashBoxVisibility = Visibility.Visible;
                }
            }
            catch
            {
            }

            // Mode "2" starts with hand cards checked. `RefreshData` also sets this on its
            // background task.
            if (CommBusiness.OperationMode == "2")
            {
                HandCardIsChecked = true;
            }

            // The hook is stopped, subscribed and then started again, so scanning resumes with
            // this instance's handler attached.
            BarCodeHook.Stop();
            BarCodeHook.BarCodeEvent += BarCode_BarCodeEvent;
            BarCodeHook.Start();

            InitPopup();
            // Mode "0" shows the bed panel only when `chescardflag` is 0; any other flag hides
            // bed, hand-card and mixed panels alike. Mode "1" shows hand-card and mixed panels.
            // Every other mode, including "2", shows hand cards only.
            if (CommBusiness.OperationMode == "0")
            {
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    BedVisibility = Visibility.Visible;
                    HandCardVisibility = Visibility.Collapsed;
                    MixedModeVisibility = Visibility.Collapsed;
                }
                else
                {
                    BedVisibility = Visibility.Collapsed;
                    HandCardVisibility = Visibility.Collapsed;
                    MixedModeVisibility = Visibility.Collapsed;
                }
            }
            else if (CommBusiness.OperationMode == "1")
            {
                HandCardVisibility = Visibility.Visible;
                BedVisibility = Visibility.Collapsed;
                MixedModeVisibility = Visibility.Visible;
            }
            else
            {
                HandCardVisibility = Visibility.Visible;
                BedVisibility = Visibility.Collapsed;
                MixedModeVisibility = Visibility.Collapsed;
            }

            SpareRoom = LangHelper.GetXmlLocalizedString("SpareRoom", "");
            DirtyRoom = LangHelper.GetXmlLocalizedString("DirtyRoom", "");
            StaysOpen = true;
        }

        /// <summary>
        /// Reloads both saved skins; the string payload is not used. It rebuilds the hand-card grid
        /// with the same arithmetic as the constructor and reloads the rooms. `currentPage` is not
        /// reset, so a smaller page size can leave it pointing past the last page.
        /// </summary>
        private void UpdateCardSkinInfo(string obj)
        {

            var cardSkinEntity = paramBusiness.GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId, "");
            var hancardSkinEntity = paramBusiness.GetParameter(CommBusiness.SID, Constants.HandCardDefaultId, "");
            appearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(cardSkinEntity.value, 0);
            handcardappearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(hancardSkinEntity.value, 2);
            handCardRow = (int)((CommViewModel.MainHeight - 50 - 61) / (handcardappearancesettingDto.cardheight + 10));
            handCardColumn = (int)(CommViewModel.MainWidth / (handcardappearancesettingDto.cardwidth + 10));
            pagesize = handCardRow * handCardColumn;
            RefreshData(false);
            // In hand-card mode the hand view is rebuilt and the selected hand card is selected
            // again, so the selection survives the new layout.
            if (HandCardIsChecked)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 应用 on the appearance page sends the room skin without saving it: the room cards take it (a later
        /// refresh reads the saved skin again).
        /// </summary>
        private void UpdateCardSkinInfo(t_appearancesettingDto skin)
        {
            appearancesettingDto = skin;
            // Each room in `RoomList` takes the previewed skin and is redrawn without the voice
            // refresh flag.
            foreach (var room in RoomList)
            {
                room.SelectRoomCardSkin = skin;
                RefreshRoomInfo(room);
            }
        }

        private void DateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The time is read once per tick, so every card in the same pass shows the same value.
            var curDateTime = CommBusiness.GetSystemDateTime();

            foreach (var room in RoomList)
            {
                room.SystemDateTime = curDateTime;
                // This is the only caller shown that passes `isRefreshVoice` as true, so the voice
                // refresh follows this once-a-minute clock.
                RefreshRoomInfo(room, true);
            }
            // With page display type 1 the technician view model is also refreshed on each minute
            // tick. It uses the `tvm` property, which is assigned from outside this class.
            if (appearancesettingDto.PageDisplayType == 1)
            {
                tvm.RefreshData();
            }
        }

        /// <summary>
        /// 刷新时间
        /// </summary>
        private void RefreshDateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            CommBusiness.RoomRefreshInterval++;
        }

        /// <summary>
        /// 自动控制灯光
        /// </summary>
        private BackgroundWorker bwAutoCtrlLight;
        private bool isRequestPending;
        private void AutoCtrlLightTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 自动读取手牌
        /// </summary>
        private void AutoReadCardTimer_Tick(object sender, EventArgs e)
        {
            // The key is checked again on every tick, so clearing it stops reading without
            // stopping the timer.
            if (CommBusiness.HandKey > 0)
            {
                string hardBrand = "";
                try
                {
                    // `ReadLock` returns a pointer to an ANSI string that `PtrToStringAnsi`
                    // converts. A null pointer gives null, and `Trim` then throws; the catch turns
                    // this, and any other reader failure, into an empty serial, which means no
                    // card.
                    hardBrand = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(DelphiCallDll.ReadLock(CommBusiness.HandLockBand)).Trim();
                }
                catch
                {
                    hardBrand = "";
                }
                if (!string.IsNullOrWhiteSpace(hardBrand))
                {
                    // The serial is logged on every read. `ReadCardOpen` runs only while the
                    // hand-card view is checked, so a card read in room view is logged and then
                    // ignored.
                    Log4NetService.NotesToFile("自动读取手牌序列号：" + hardBrand);
                    if (HandCardIsChecked)
                        ReadCardOpen(hardBrand);
                }
            }
        }

        #region 私用方法

        /// <summary>
        /// 刷新当前房间房态
        /// </summary>
        private void RefreshRoomInfo(t_room_infoDto room, bool isRefreshVoice = false)
        {
            // A null room is ignored, so callbacks may pass null without guarding.
            if (room == null)
            {
                return;
            }
            // Passes an empty string as the second argument, so every caller here redraws the card
            // the same way apart from the voice flag.
            SetDisplayRoominfo(room, "", isRefreshVoice);
        }

        /// <summary>
        /// 接收更新信息
        /// </summary>
        private void UpdateRoomInfo()
        {
            // A pushed room update always reloads with `initialize` false. The room or hand view
            // therefore follows `OperationMode`, not the skin's display priority.
            RefreshData();
        }

        /// <summary>
        /// 刷新房间预约状态
        /// </summary>
        private void RoomAboutStatusMethods()
        {
            // The task only queues the work. `Dispatcher.Invoke` runs the whole body, including
            // the API call, on the UI thread, so `RoomList` and the room cards are changed only on
            // that thread.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Offline, no status changes and the summary is not recalculated.
                    if (CommBusiness.systemParam.IsOnline)
                    {
                        BusinessResult res = apiAboutBusiness.GetAboutExistByRoomid();
                        if (res.Success)
                        {
                            // Only statuses 3 and 0 change, and only when the online list
                            // disagrees. Example: if the list holds room ids 5 and 8, room 5 at
                            // status 0 becomes 3 and room 7 at status 3 becomes 0. Room 8 at
                            // status 2 stays as it is.
                            foreach (var item in RoomList)
                            {  
                                if (item.roomstatus == 3 && res.Success)
                                {
                                    if (!(res.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == item.roomid))
                                    {
                                        item.roomstatus = 0;
                                        // Each change is saved through `roomBusines` straight
                                        // away, one room at a time.
                                        roomBusines.UpdateRoomStatus(item);
                                    }
                                }
                                else if (item.roomstatus == 0 && res.Success && (res.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == item.roomid))
                                {
                                    item.roomstatus = 3;
                                    roomBusines.UpdateRoomStatus(item);
                                }
                            }
                            // The room totals are recalculated only after a successful response.
                            GetRoomSumData();
                        }
                    }
                });
            });
        }

        #endregion 私用方法

        #region 主页面方法

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData(bool initialize = false)
        {

            // The room skin is read before the busy check. A call that is skipped still refreshes
            // `appearancesettingDto`, which the minute timer reads.
            var cardSkinEntity = paramBusiness.GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId, "");
            appearancesettingDto = iCardSkinBusiness.GetDefaultCardSkin(cardSkinEntity.value, 0);
            // `CommBusiness.RoomIsRefresh` is static and shared with any other code that reads it.
            // A call made while a reload is running is logged and dropped, and is not queued for
            // later.
            if (CommBusiness.RoomIsRefresh)
            {
                Log4NetService.NotesToFile("房间正在刷新中");
                return;
            }

            Task.Factory.StartNew(() => {
                // The flag is set inside the task, not before `StartNew`.
                CommBusiness.RoomIsRefresh = true;
                try
                {
                    // Mode "0" always loads room page 0 and clears the hand-card check. Mode "2"
                    // always switches to hand cards. In mode "1" or an unknown mode, the skin's
                    // `DisplayPriorityType` 1 picks hand cards only on the first load; later calls
                    // load rooms.
                    if (CommBusiness.OperationMode == "0")
                    {
                        GetRoomListInfo(0);
                        HandCardIsChecked = false;
                    }
                    else if (CommBusiness.OperationMode == "2")
                    {
                        HandCardIsChecked = true;
                        ActionSwitchModeCommand("hand");
                    }
                    else if (initialize)
                    {
                        if (appearancesettingDto.DisplayPriorityType == 1)
                        {
                            HandCardIsChecked = true;
                            ActionSwitchModeCommand("hand");
                        }
                        else
                        {
                            RoomIsChecked = true;
                            GetRoomListInfo(0);
                        }
                    }
                    else
                    {
                        GetRoomListInfo(0);
                    }
                }
                finally
                {
                    // The flag is cleared at the end of the background task, also when it throws,
                    // not when RefreshData returns.
                    CommBusiness.RoomIsRefresh = false;
                }

            });

            // Runs on the calling thread as soon as the task is queued, without waiting for the
            // room list; it does not run when the call was dropped as busy.
            GetRightAboutList();
        }

        #endregion 主页面方法

        private ObservableCollection<t_room_infoDto> m_RoomList = new ObservableCollection<t_room_infoDto>();

        /// <summary>
        /// 房间紧张程度指标/房间状态提示/指定房间入口显示背景色
        /// </summary>
        private string m_ContentBackgroundColor = "";

        /// <summary>
        /// 选择排序
        /// </summary>
        private string m_FloorId = "0";

        /// <summary>
        /// "1" matches the `isorttype` of the first `SortList` entry.
        /// </summary>
        private string m_SortId = "1";

        private ObservableCollection<object> m_SortList = new ObservableCollection<object>();

        private ObservableCollection<object> m_FloorList = new ObservableCollection<object>();


        /// <summary>
        /// 房间类型
        /// </summary>
        private string m_RoomTypeId = "0";

        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();

        /// <summary>
        /// 底部关闭提示框
        /// </summary>
        private bool m_IsStaysOpen = true;

        /// <summary>
        /// 不开启下钟提示框
        /// </summary>
        private bool m_StaysOpen = true;

        private Visibility m_HandVisibility = Visibility.Collapsed;

        private string m_ConsumptionCount = "消费";

        private string m_ServiceCount = "服务";

        private string m_AboutCount = "预约/等待";


        /// <summary>
        /// 存储当前打开的房屏详细显示的数据库对象，目的记录以便刷新时候更新该对象数据
        /// 原理，把原对象的指针指向新对象，顾原对象的绑定的数据库对象（指针类型）会变化
        /// </summary>
        private t_room_infoDto m_SelectRoom;

        /// <summary>
        /// 指向名称
        /// </summary>
        private string m_RoomName;

        /// <summary>
        /// 指向0状态
        /// </summary>
        private string m_RoomStatus;

        /// <summary>
        /// 指向1状态
        /// </summary>
        private bool m_IsOpen;

        private bool m_HandCardIsOpen;

        private Visibility m_CompleteMaintenanceVisibility;

        private Visibility m_OpenCashBoxVisibility;

        private Visibility m_CleanFinishVisibility;

        private Visibility m_SetDirtyRoomVisibility;

        private Visibility m_SetMaintenanceVisibility;

        private Visibility m_OpenRoomVisibility;

        private Visibility m_AppointmentVisibility;

        private Visibility m_InGuestVisibility;

        private Visibility m_SeviceDistributionVisibitity;

        private Visibility m_TuanGouVisibility;

        /// <summary>
        /// 当前选中房间所使用的床位的编号
        /// </summary>
        private string m_SelectbedId;

        private ObservableCollection<object> m_SelectRoomBedList;

        private int m_TabSelectIndex;


        /// <summary>
        /// 小注、变大
        /// </summary>
        private Visibility m_RoomVisibility;

        /// <summary>
        /// 底部消息
        /// </summary>
        private t_about_masterDto m_SelectAboutMaster;

        /// <summary>
        /// 右边预约/等待提示框
        /// </summary>
        private bool m_RightPopup;
        private bool m_HandCardRightPopup;

        private Visibility m_BedManageVisibility;

        private int m_GridRow = 2;

        private int m_GridRowSPan;

        /// <summary>
        /// 右边预约/等待提示框显示高度
        /// </summary>
        private int m_HandCardPopupHeight = 385;
        /// <summary>
        /// The grid heights start 10 pixels above their popups: 395 against 385.
        /// </summary>
        private int m_RoomGridHeight = 395;
        private int m_ConfigGridHeight = 395;
        private int m_RoomPopupHeight = 385;
        private int m_HandCardGridHeight = 395;

        private Visibility m_UserControlVisibility = Visibility.Visible;


        private bool m_IsResizeable = true;


        /// <summary>
        /// 会员信息
        /// </summary>
        private t_vip_infoDto m_Member;

        /// <summary>
        /// 手牌模式
        /// </summary>
        private t_appearancesettingDto handcardappearancesettingDto;

        private ObservableCollection<object> m_HandCardTypeList = new ObservableCollection<object>();

        /// <summary>
        /// Starts at "0", like the floor and room-type selections.
        /// </summary>
        private string m_SelectHandCardTypeId = "0";


        private Visibility m_BedVisibility;

        private Visibility m_HandCardVisibility;

        private Visibility m_MixedModeVisibility;

        private ObservableCollection<t_about_masterDto> m_RightAboutMaster;

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        private string m_HandCardStatus = "";


        private string m_HandCardNo;

        private Visibility m_KPHandCardVisibility;

        private Visibility m_TYHandCardVisibility;

        private Visibility m_QYHandCardVisibility;

        private Visibility m_PGHandCardVisibility;

        private Visibility m_SecurityDepositVisibility = Visibility.Collapsed;

        private Visibility m_HandCardMemoVisibility;


        private Visibility m_WXHandCardVisibility;


        private Visibility m_WXWCHandCardVisibility;

        private Visibility m_QXDSHandCardVisibility;

        private Visibility m_JSHandCardVisibility;

        private Visibility m_DSHandCardVisibility;

        private Visibility m_SDHandCardVisibility;

        private Visibility m_SPHFHandCardVisibility;

        private Visibility m_SPHFJBHandCardVisibility = Visibility.Collapsed;

        /// <summary>
        /// The room view starts checked; the hand-card check starts false and is set by the
        /// constructor or `RefreshData` depending on mode.
        /// </summary>
        private bool m_RoomIsChecked = true;

        private string m_SPHFHandCardTest = "绑定房间";

        private t_handcard_infoDto m_SelectHandCard;

        private bool m_HandCardIsChecked;


        private Visibility m_OptionsVisibility = Visibility.Collapsed;

        private Visibility m_ProductOptionsVisibility = Visibility.Collapsed;

        private Visibility m_ProjectOptionsVisibility = Visibility.Collapsed;

        private RoomDetailsDto m_SelectRoomDetails;

        private t_sale_serviceDto m_SelectRoomService;

        private Visibility m_SZVisibility = Visibility.Collapsed;

        private Visibility m_XZVisibility = Visibility.Collapsed;

        private Visibility m_JZVisibility = Visibility.Collapsed;

        private Visibility m_TZVisibility = Visibility.Collapsed;

        private Visibility m_GSJVisibility = Visibility.Collapsed;

        private Visibility m_HXMVisibility = Visibility.Collapsed;

        private Visibility m_HSZFSVisibility = Visibility.Collapsed;

        private Visibility m_HJSVisibility = Visibility.Collapsed;

        private Visibility m_PSVisibility = Visibility.Collapsed;

        private Visibility m_TSPVisibility = Visibility.Collapsed;

        private Visibility m_TXMVisibility = Visibility.Collapsed;

        private Visibility m_DZVisibility = Visibility.Collapsed;

        private Visibility m_ZDVisibility = Visibility.Collapsed;

        private Visibility m_YCVisibility = Visibility.Collapsed;


        private Visibility m_AboutVisibility = Visibility.Collapsed;

        private Visibility m_BDSPVisibility = Visibility.Collapsed;

        private Visibility m_GHSPVisibility = Visibility.Collapsed;

        private Visibility m_BDCWVisibility = Visibility.Collapsed;

        private Visibility m_GHCWVisibility = Visibility.Collapsed;

        private int m_RoomAndTechnicianRightWidth = 500;

        private bool m_RoomAndTechnicianRightOpen = true;

        /// <summary>
        /// Assigned from outside. The minute timer calls its `RefreshData` when the room skin's
        /// `PageDisplayType` is 1.
        /// </summary>
        public TechnicianManageUserControlViewModel tvm { get; set; }

        private string m_JSXSContent;

        private string m_ReturnProjectText;

        private Visibility m_HTJRVisibility;

        private Visibility m_ProHTJRVisibility;

        private Visibility m_ServiceButtomVisibility;

        private ObservableCollection<RoomDetailsDto> m_SelectDetailsList;

        private List<t_sale_serviceDto> m_SourceRoomServiceList;

        private ObservableCollection<t_sale_serviceDto> m_ServiceList;

        private decimal m_RoomNameWidth;

        private decimal m_HandNameWidth;

        private int m_TechnicianHeight;

        private int m_HancardHeight;

        private int m_RoomHeight;

        private int m_WindowHeight;

        private int m_WindowWidth;

        private string m_TotalAmount;

        private int m_ddnum;

        private int m_zdnum;

        private int m_ldnum;

        private RoomListSumdata m_RoomSumdata;

        private string m_Servicestatus = "-1";

        /// <summary>
        /// Starts at 1 and is set to 1 again in the constructor; the page size it pages through
        /// comes from the hand-card grid arithmetic.
        /// </summary>
        public int currentPage { get; set; } = 1;

        /// <summary>
        /// Field initializers run before the constructor body. These business objects therefore
        /// already exist when the constructor reads parameters and skins with them.
        /// </summary>
        private IRoomBusines roomBusines = new RoomBusines();
        private IFloorBusiness floorBusiness = new FloorBusiness();
        private IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        private IOrderBusiness orderBusiness = new OrderBusiness();
        private IApiOrderBusiness apiorderBusiness = new ApiOrderBusiness();
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private IProductBusiness productBusiness = new ProductBusiness();
        private IServiceBusiness serviceBusiness = new ServiceBusiness();
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        private IApiAboutBusiness apiAboutBusiness = new ApiAboutBusiness();
        private IHandBusiness handBusiness = new HandBusiness();
        private IProjectBusiness projectBusiness = new ProjectBusiness();

        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        private IICardSkinBusiness iCardSkinBusiness = new ICardSkinBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();

        private IApiPromotionBusiness apiPromotionBusiness = new ApiPromotionBusiness();

        /// <summary>
        /// A `DispatcherTimer` ticks on the dispatcher of the thread that created it. When this
        /// view model is built on the UI thread, all three tick handlers can touch bound room cards
        /// directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer DateTimedispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer RefreshDateTimedispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer AutoReadCardTimer = new System.Windows.Threading.DispatcherTimer();

        private IApiDouYinPayBusiness apiDouYinPayBusiness = new ApiDouYinPayBusiness();

        private IDiscountBusiness discountBusiness = new DiscountBusiness();
    }
}
