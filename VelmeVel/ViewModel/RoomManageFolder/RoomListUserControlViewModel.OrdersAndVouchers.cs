/*
 * Handles the room-list screen's operator actions and holds the state the screen binds to. The
 * actions are changing a room's billing mode, opening the consumption order for a room or hand
 * card, opening the cash drawer, verifying group-buy vouchers, adding a room remark and refreshing
 * the selection. Each action opens a modal dialog, reads the dialog's view model after a
 * confirming result, and writes the outcome back onto SelectRoom or HandCardList before calling
 * the shared refresh or data-source helpers. The filter setters (floor, sort, room type, hand-card
 * type, and clearing the room name or card number) start a room-list search on assignment, so
 * setting several in a row runs several searches. The grid-height setters derive the popup heights
 * and save both to the account configuration.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.CommandWpf;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VelmeVel.View.TuanGou;
using GalaSoft.MvvmLight;
using System.Linq.Expressions;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间列表界面ViewModel
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region 更换计费
        /// <summary>
        /// 更换计费
        /// </summary>
        private void ActionReplacementChargeCommand()
        {
            // With no room selected the command does nothing, so the button needs no separate
            // enable check.
            if (SelectRoom == null)
                return; 
            // A pricingflag of 0 means billing is not enabled on the room, so there is no charge
            // to replace and the dialog is never opened.
            if (SelectRoom.pricingflag == 0)
            {
                CMessageBox.Show("没有启用计费，不能更换", 0);
                return;
            }
            // The dialog receives the selected room and is owned by the main window, so it stays
            // above it while shown modally.
            ReplacementChargeView replacementChargeView = new ReplacementChargeView(SelectRoom);
            replacementChargeView.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(replacementChargeView);
            bool? dialogResult = replacementChargeView.ShowDialog();
            // Only a true result applies the change; cancelling or closing the dialog leaves every
            // field of the room untouched.
            if (dialogResult == true)
            {
                // The dialog's choice is read from its DataContext after it closes; pricingmodeid
                // and PricingInfo are copied from SelectReplacementCharge as they stand.
                ReplacementChargeViewModel vm =  replacementChargeView.DataContext as ReplacementChargeViewModel;
                SelectRoom.pricingmodeid = vm.SelectReplacementCharge.pricingmodeid;
                // modetype is stored on the room as a string and is replaced only when the chosen
                // mode is between 0 and 4 inclusive. For example, 2 becomes "2", while 7 leaves
                // the previous string in place.
                SelectRoom.modetype = vm != null && vm.SelectReplacementCharge !=null && (vm.SelectReplacementCharge.modetype >=0 && vm.SelectReplacementCharge.modetype <=4) ? vm.SelectReplacementCharge.modetype.ToString() : SelectRoom.modetype;
                // mmin is kept only for mode 4 and is zeroed for every other mode, so a stale
                // value from an earlier mode-4 setup cannot feed the countdown below.
                SelectRoom.mmin = (vm != null && vm.SelectReplacementCharge != null && vm.SelectReplacementCharge.modetype == 4) ? vm.SelectReplacementCharge.mmin : 0;
                SelectRoom.PricingInfo = vm.SelectReplacementCharge;               
                // Mode 4 shows a live countdown; every other mode shows the running-charge buttons
                // and timing text instead.
                if (vm.SelectReplacementCharge.modetype == 4)
                {
                    SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                    SelectRoom.WxopenpricingVisibility = Visibility.Visible;
                    SelectRoom.FixedDurationVisibility = Visibility.Collapsed;
                    SelectRoom.RealTimeCountDownVisibility = Visibility.Visible;// 快速计费才显示 实时倒计时
                    SelectRoom.PeriodCountDownVisibility = Visibility.Collapsed;
                    // SystemDateTime is refreshed and pricingminss is recomputed from pricinglist
                    // before ChargingTime is set, because ChargingTime reads pricingminss and
                    // would otherwise use the previous mode's figure.
                    SelectRoom.SystemDateTime = CommBusiness.GetSystemDateTime();
                    SelectRoom.UpdatePricingminss(SelectRoom.pricinglist);
                    // The countdown starts at mmin times 60 minus what has already been used. For
                    // example, mmin 120 and pricingminss 1800 give 7200 − 1800 = 5400.
                    SelectRoom.ChargingTime = (int)SelectRoom.mmin * 60 - SelectRoom.pricingminss;
                }
                else
                {
                    // Outside mode 4, the quick-billing panel and start button are hidden, and
                    // pause, end and reminder are shown, because the charge is already running.
                    SelectRoom.WxopenpricingVisibility = Visibility.Collapsed;
                    SelectRoom.ChargeStartVisibility = Visibility.Collapsed;
                    SelectRoom.ChargePauseCommandVisibility = Visibility.Visible;
                    SelectRoom.ChargeEndCommandVisibility = Visibility.Visible;
                    SelectRoom.ReminderSettingsVisibility = Visibility.Visible;
                    SelectRoom.ChargeTextVisibility = Visibility.Visible;
                    SelectRoom.TimingConditionText = "（计时中）";
                    SelectRoom.SystemDateTime = CommBusiness.GetSystemDateTime();
                    SelectRoom.UpdatePricingminss(SelectRoom.pricinglist);
                    // Here ChargingTime takes pricingminss directly instead of a remaining amount,
                    // since no fixed length is subtracted.
                    SelectRoom.ChargingTime = SelectRoom.pricingminss;
                    // 非快速计费 不显示 实时倒计时
                    SelectRoom.RealTimeCountDownVisibility = Visibility.Collapsed;
                }
                // 刷新当前房间信息
                NewRefreshRoomInfo();
            }
        }
        #endregion

        #region 打开消费单
        /// <summary>
        /// 打开消费单
        /// </summary>
        private void ActionConsumptionOrderCommand()
        {
            // No room is passed, so CardConsumptionOrder starts with selectroom null and the
            // dialog works only from the current selection lists.
            CardConsumptionOrder();
        }
        #endregion

        #region 打开钱箱
        /// <summary>
        /// 打开钱箱
        /// </summary>
        private void ActionOpenCashBoxCommand()
        {
            // Every exception from opening the drawer, writing the log line or uploading the
            // operation log is caught and dropped. A failure in the drawer push therefore also
            // skips the log entries that follow it.
            try
            {
                ICashBoxBusiness cashBoxBusiness = new CashBoxBusiness();
                cashBoxBusiness.PushCashBoxHandle();
                Log4NetService.NotesToFile("主界面按钮开钱箱...");

                // 上传操作日志
                ClientSynBusiness.UpLoadOperLog(Constants.Menu_SystemOperate, "手动开钱箱");

            }
            catch
            {

            }
        }

        #endregion

        #region 卡模式下弹出消费单
        /// <summary>
        /// 卡模式下弹出消费单
        /// </summary>
        private void CardConsumptionOrder(t_room_infoDto selectroom = null)
        {
            // showtype and the detail list depend on the operation mode. "0" uses room details (1)
            // and "2" uses hand-card details (2). "1" follows whichever of RoomIsChecked or
            // HandCardIsChecked is set. Any other mode, or mode "1" with neither flag set, leaves
            // showtype 0 and a null list.
            int showtype = 0;
            ObservableCollection<RoomDetailsDto> roomdetailsdto = null;
            if (CommBusiness.OperationMode == "0")
            {
                showtype = 1;
                // The null-conditional read means a missing SelectRoom or SelectHandCard yields a
                // null detail list rather than an exception.
                roomdetailsdto = SelectRoom?.RoomDetailsList;
            }
            else if (CommBusiness.OperationMode == "2")
            {
                showtype = 2;
                roomdetailsdto = SelectHandCard?.RoomDetailsList;
            }
            else if (CommBusiness.OperationMode == "1")
            {
                if (RoomIsChecked)
                {
                    showtype = 1;
                    roomdetailsdto = SelectRoom?.RoomDetailsList;
                }
                else if (HandCardIsChecked)
                {
                    showtype = 2;
                    roomdetailsdto = SelectHandCard?.RoomDetailsList;
                    selectroom = null;   // 当前模式为手牌的情况下selectroom传null
                }
            }
            // The current SelectHandCard is always passed, even in room mode; selectroom is
            // whatever the caller gave, or null.
            CardModeConsumptionOrderView view = new CardModeConsumptionOrderView(showtype, roomdetailsdto, selectroom, SelectHandCard);
            BaseHelper.WindowTopmoust(view);
            bool? dialogResult = view.ShowDialog();
            // After a confirming result, the dialog's chosen room or card becomes the screen's
            // selection, and settlement may follow.
            if (dialogResult == true)
            {
                CardModeConsumptionOrderViewModel vm = view.DataContext as CardModeConsumptionOrderViewModel;

                // The branch follows RoomIsChecked and not the operation mode, so in pure
                // hand-card mode ("2") it falls to the hand-card path as long as RoomIsChecked is
                // false.
                if (RoomIsChecked)
                {
                    // The screen switches to room mode first. The room is then looked up by the
                    // dialog's SelectRoomId; an id not in RoomList gives null, and that null is
                    // passed to SelectRoomCommand.
                    ActionSwitchModeCommand("");
                    SelectRoom = RoomList.FirstOrDefault(i => i.roomid == vm.SelectRoomId);
                    SelectRoomCommand(SelectRoom, false);
                }
                else
                {
                    // "hand" switches the screen to hand-card mode before the card chosen in the
                    // dialog is selected.
                    ActionSwitchModeCommand("hand");
                    // When the dialog's card is already in the loaded list, the list is kept and
                    // the matching card from that list is selected.
                    if (HandCardList.Any(i => i.handcardid == vm.SelectHandcard?.handcardid))
                    {
                        ActionSelectedHandCardCommand(HandCardList.First(i => i.handcardid == vm.SelectHandcard?.handcardid));
                    }
                    else
                    {
                        // When the card is not in the loaded list, it is fetched by id from the
                        // web API and mapped to the list DTO. If the API data is not a
                        // GetHandCardListDto, the `as` yields null, the conversion result is
                        // checked below, and the method returns before any settlement.
                        t_handcard_infoDto selecthand12 = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(apiHandCardBusiness.GetHandCardByHandcardid(vm.SelectHandcard.handcardid).Data as GetHandCardListDto);
                        if (selecthand12 == null)
                        {
                            return;
                        }
                        // A fetched card does not carry the list's skin or display name, so both
                        // are filled in here to match cards loaded normally.
                        selecthand12.SelectHandCardSkin = handcardappearancesettingDto;
                        selecthand12.RoomName = selecthand12.roomname;
                        // The list is replaced by a new one that holds only the fetched card. The
                        // other cards drop out of view until the list is searched again.
                        HandCardList = new ObservableCollection<t_handcard_infoDto>();
                        HandCardList.Add(selecthand12);
                        ActionSelectedHandCardCommand(selecthand12);
                    }
                }
                // 点击了消费单的结算按钮进行结算
                if (vm.IsPay)
                {
                    // Settlement runs only after the room or card has been reselected above, and
                    // only when the dialog was closed through its pay button.
                    ActionPayCommand();
                }
            }
        }
        #endregion

        #region 团购券核销
        /// <summary>
        /// 团购券核销
        /// </summary>
        private void ActionTuanGouVoucherInspectionCommand()
        {
            // Voucher verification is a two-dialog flow: the first dialog reads the voucher into
            // douYinFavourableModel, and the second lets the operator pick products against it.
            PosTuanGoVerifyView posTuanGoVerifyView = new PosTuanGoVerifyView();
            BaseHelper.WindowTopmoust(posTuanGoVerifyView);
            bool? dialogResult = posTuanGoVerifyView.ShowDialog(OwnerWindow);
            // Only an explicit false stops here; a null result continues into the product dialog.
            if (dialogResult == false)
            {
                return;
            }
            var DouyinFavourableModel = posTuanGoVerifyView.vm.douYinFavourableModel;
            // The voucher model from the first dialog is handed to the product dialog and is later
            // passed unchanged to PrepositionVerify.
            PosTuanGoVerifyProductView posTuanGoVerifyProductView = new PosTuanGoVerifyProductView(DouyinFavourableModel);
            BaseHelper.WindowTopmoust(posTuanGoVerifyProductView);
            dialogResult = posTuanGoVerifyProductView.ShowDialog(OwnerWindow);
            if (dialogResult == false)
            {

                // 需要重新核销
                if (posTuanGoVerifyProductView.vm.ReVerifyFlag)
                {
                    // When the product dialog asks for re-verification, the whole flow restarts
                    // from the first dialog by calling itself, with one nested call per retry.
                    ActionTuanGouVoucherInspectionCommand();
                }
                return;
            }

            // A null or empty product list ends the flow without contacting the server, even
            // though the product dialog was confirmed.
            var TuanGouProductList = posTuanGoVerifyProductView.vm.TuanGouProductList;

            //团购验券
            if (TuanGouProductList == null || TuanGouProductList.Count() <= 0)
            {
                return;
            }

            // Verification sends the selected room, the current member, the voucher and the chosen
            // products. Only success is reported; a failed result shows nothing.
            var rs = apiDouYinPayBusiness.PrepositionVerify(SelectRoom, Member, DouyinFavourableModel, TuanGouProductList);
            if (rs.Success)
            {
                CMessageBox.Show("核销成功", 0);
                // The server result is applied through SetDataSource together with the current
                // bed, hand-card list and mode flag, so the room or card on screen reflects the
                // redeemed vouchers.
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, rs, HandCardList, HandCardIsChecked);
            }
        }
        #endregion

        #region 获取综合统计数据
        /// <summary>
        /// 获取综合统计数据
        /// </summary>
        private void GetRoomSumData()
        {
            // The totals are fetched on a background task and the method returns at once.
            // RoomSumdata is assigned from that worker thread, a failed call leaves the previous
            // totals, and a result of another type sets it to null.
            Task.Factory.StartNew(() =>
            {
                var rs = apiRoomBusiness.GetRoomListSumData();
                if (rs.Success)
                {
                    RoomSumdata = rs.Data as RoomListSumdata;
                }
            });
        }
        #endregion

        #region 备注命令操作
        /// <summary>
        /// 备注命令操作
        /// </summary>
        private void ActionRoomMemoCommand()
        {
            // On OK, the remark typed in the dialog is saved against SelectRoom.roomid. A
            // successful result is applied to the on-screen room, and a failure shows the server's
            // message.
            RoomMemoView roomMemoView = new RoomMemoView();
            BaseHelper.WindowTopmoust(roomMemoView);
            bool? dialogResult = roomMemoView.ShowDialog();
            if (dialogResult == true)
            {
                RoomMemoViewModel vm = roomMemoView.DataContext as RoomMemoViewModel;
                var rs = apiRoomBusiness.AddRemark(SelectRoom.roomid, vm.RoomMemo);
                if (rs.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, rs, HandCardList, HandCardIsChecked);
                }
                else
                {
                    CMessageBox.Show(rs.Message, 0);
                }
            }
        }
        #endregion

        #region 刷新
        /// <summary>
        /// 刷新
        /// </summary>
        private void ActionRefreshCommand()
        {
            // Refresh reloads only the selected room, through UpdateSelectRoomInfo, and does not
            // search the whole list again.
            UpdateSelectRoomInfo();
        }
        #endregion
        #region =====属性=====

        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get
            {
                return m_RoomList;
            }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }
        /// <summary>
        /// 选择的房间
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get
            {
                return m_SelectRoom;
            }
            set
            {
                // SelectRoomid follows the room only for non-null values; clearing the selection
                // keeps the previous room id.
                m_SelectRoom = value;
                if (value != null)
                    SelectRoomid = value.roomid;
                RaisePropertyChanged(() => SelectRoom);
            }
        }
        /// <summary>
        /// 选择的房间
        /// </summary>
        public string SelectRoomid { get; set; }
        /// <summary>
        /// 房间或手牌背景颜色
        /// </summary>
        public string ContentBackgroundColor
        {
            // This setter raises no change notification, so bindings do not see later assignments.
            get { return m_ContentBackgroundColor; }
            set { m_ContentBackgroundColor = value; }
        }
        /// <summary>
        /// 所在楼层
        /// </summary>
        public string FloorId
        {
            get
            {
                return m_FloorId;
            }
            set
            {
                m_FloorId = value;
                // Any non-null assignment, including a repeat of the current floor, notifies and
                // then reruns the room-list search; null only notifies.
                RaisePropertyChanged("FloorId");
                if (value != null)
                    ActionSearchRoomListCommand();
            }
        }
        /// <summary>
        /// 排序方式
        /// </summary>
        public string SortId
        {
            get
            {
                return m_SortId;
            }
            set
            {
                // Like FloorId, each non-null sort value triggers a new search after the
                // notification.
                m_SortId = value;
                RaisePropertyChanged("SortId");
                if (value != null)
                    ActionSearchRoomListCommand();
            }
        }
        /// <summary>
        /// 排序方式列表
        /// </summary>
        public ObservableCollection<Object> SortList
        {
            get
            {
                return m_SortList;
            }
            set
            {
                m_SortList = value;
                RaisePropertyChanged("SortList");
            }
        }
        /// <summary>
        /// 楼层列表
        /// </summary>
        public ObservableCollection<Object> FloorList
        {
            get
            {
                return m_FloorList;
            }
            set
            {
                m_FloorList = value;
                RaisePropertyChanged("FloorList");
            }
        }
        /// <summary>
        /// 房间类型选择
        /// </summary>
        public string RoomTypeId
        {
            get
            {
                return m_RoomTypeId;
            }
            set
            {
                // Each non-null room type reruns the search, so setting floor, sort and type
                // together searches three times.
                m_RoomTypeId = value;
                RaisePropertyChanged("RoomTypeId");
                if (value != null)
                    ActionSearchRoomListCommand();
            }
        }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get
            {
                return m_RoomName;
            }
            set
            {
                m_RoomName = value;
                // The search runs here only when the name is cleared to empty or whitespace, which
                // restores the full list. Typing a name does not search from this setter, and the
                // search runs before the notification is raised.
                if (string.IsNullOrWhiteSpace(value))
                {
                    ActionSearchRoomListCommand();
                }
                RaisePropertyChanged("RoomName");
            }
        }
        /// <summary>
        /// 房间状态
        /// </summary>
        public string RoomStatus
        {
            get
            {
                return m_RoomStatus;
            }
            set
            {
                m_RoomStatus = value;
                RaisePropertyChanged("RoomStatus");
            }
        }
        /// <summary>
        /// 打开筛选框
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
                // Opening this filter popup closes the popup on tvm so that only one is open at a
                // time; closing it leaves tvm alone.
                if (tvm != null && value == true)
                    tvm.IsOpen = false;
                RaisePropertyChanged("IsOpen");
            }
        }
        /// <summary>
        /// 打开筛选框
        /// </summary>
        public bool HandCardIsOpen
        {
            get
            {
                return m_HandCardIsOpen;
            }
            set
            {
                m_HandCardIsOpen = value;
                // The hand-card filter popup closes tvm's popup in the same way when it opens.
                if (tvm != null && value == true)
                    tvm.IsOpen = false;
                RaisePropertyChanged("HandCardIsOpen");
            }
        }

        /// <summary>
        /// 完成维护是否可见
        /// </summary>
        public Visibility CompleteMaintenanceVisibility
        {
            get
            {
                return m_CompleteMaintenanceVisibility;
            }
            set
            {
                m_CompleteMaintenanceVisibility = value;
                RaisePropertyChanged("CompleteMaintenanceVisibility");
            }
        }

        /// <summary>
        /// 打开钱箱是否可见
        /// </summary>
        public Visibility OpenCashBoxVisibility
        {
            get
            {
                return m_OpenCashBoxVisibility;
            }
            set
            {
                m_OpenCashBoxVisibility = value;
                RaisePropertyChanged("OpenCashBoxVisibility");
            }
        }
        /// <summary>
        /// 卫生完成是否可见
        /// </summary>
        public Visibility CleanFinishVisibility
        {
            get
            {
                return m_CleanFinishVisibility;
            }
            set
            {
                m_CleanFinishVisibility = value;
                RaisePropertyChanged("CleanFinishVisibility");
            }
        }
        /// <summary>
        /// 设置脏房是否可见
        /// </summary>
        public Visibility SetDirtyRoomVisibility
        {
            get
            {
                return m_SetDirtyRoomVisibility;
            }
            set
            {
                m_SetDirtyRoomVisibility = value;
                RaisePropertyChanged("SetDirtyRoomVisibility");
            }
        }
        /// <summary>
        /// 设置维护是否可见
        /// </summary>
        public Visibility SetMaintenanceVisibility
        {
            get
            {
                return m_SetMaintenanceVisibility;
            }
            set
            {
                m_SetMaintenanceVisibility = value;
                RaisePropertyChanged("SetMaintenanceVisibility");
            }
        }
        /// <summary>
        /// 开房是否可见
        /// </summary>
        public Visibility OpenRoomVisibility
        {
            get
            {
                return m_OpenRoomVisibility;
            }
            set
            {
                m_OpenRoomVisibility = value;
                RaisePropertyChanged("OpenRoomVisibility");
            }
        }
        /// <summary>
        /// 预约是否可见
        /// </summary>
        public Visibility AppointmentVisibility
        {
            get
            {
                return m_AppointmentVisibility;
            }
            set
            {
                m_AppointmentVisibility = value;
                RaisePropertyChanged("AppointmentVisibility");
            }
        }
        /// <summary>
        /// 转台是否可见
        /// </summary>
        public Visibility InGuestVisibility
        {
            get
            {
                return m_InGuestVisibility;
            }
            set
            {
                m_InGuestVisibility = value;
                RaisePropertyChanged("InGuestVisibility");
            }
        }
        /// <summary>
        /// 订座培训是否显示--新增培训单按钮
        /// </summary>
        public Visibility SeviceDistributionVisibitity
        {
            get
            {
                return m_SeviceDistributionVisibitity;
            }
            set
            {
                m_SeviceDistributionVisibitity = value;
                RaisePropertyChanged("SeviceDistributionVisibitity");
            }
        }
        /// <summary>
        /// 团购券核销是否显示--团购券核销按钮
        /// </summary>
        public Visibility TuanGouVisibility
        {
            get
            {
                return m_TuanGouVisibility;
            }
            set
            {
                m_TuanGouVisibility = value;
                RaisePropertyChanged("TuanGouVisibility");
            }
        }
        /// <summary>
        /// 房类列表
        /// </summary>
        public ObservableCollection<Object> RoomTypeList
        {
            get
            {
                return m_RoomTypeList;
            }
            set
            {
                m_RoomTypeList = value;
                RaisePropertyChanged("RoomTypeList");
            }
        }
        /// <summary>
        /// 床类型
        /// </summary>
        public string SelectbedId
        {
            get
            {
                return m_SelectbedId;
            }
            set
            {
                m_SelectbedId = value;
                // Every assignment, null included, reloads the room detail through
                // UpdateRoomDetail before the bed change is notified.
                UpdateRoomDetail();
                RaisePropertyChanged("SelectbedId");
            }
        }
        /// <summary>
        /// 选择房间的床列表
        /// </summary>
        public ObservableCollection<Object> SelectRoomBedList
        {
            get
            {
                return m_SelectRoomBedList;
            }
            set
            {
                m_SelectRoomBedList = value;
                RaisePropertyChanged("SelectRoomBedList");
            }
        }
        /// <summary>
        /// 当前模式是否设置为保持打开状态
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
        /// <summary>
        /// 是否强制保持打开
        /// </summary>
        public bool StaysOpen
        {
            get
            {
                return m_StaysOpen;
            }
            set
            {
                m_StaysOpen = value;
                RaisePropertyChanged("StaysOpen");
            }
        }
        /// <summary>
        /// 标签项
        /// </summary>
        public int TabSelectIndex
        {
            get
            {
                return m_TabSelectIndex;
            }
            set
            {
                m_TabSelectIndex = value;
                // Tab index 2 loads the frequently used list each time it is selected rather than
                // once, so the data is current on every visit.
                if (value == 2)// 常用移至此处加载暂时的常用数据
                {
                    GetAboutList();
                }
                RaisePropertyChanged("TabSelectIndex");
            }
        }
        /// <summary>
        /// 房间是否显示
        /// </summary>
        public Visibility RoomVisibility
        {
            get
            {
                return m_RoomVisibility;
            }
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
        }
        /// <summary>
        /// 手牌是否显示
        /// </summary>
        public Visibility HandVisibility
        {
            get
            {
                return m_HandVisibility;
            }
            set
            {
                m_HandVisibility = value;
                RaisePropertyChanged("HandVisibility");
            }
        }


        /// <summary>
        /// 选中的常用项
        /// </summary>
        public t_about_masterDto SelectAboutMaster
        {
            get
            {
                return m_SelectAboutMaster;
            }
            set
            {
                m_SelectAboutMaster = value;
                RaisePropertyChanged(() => SelectAboutMaster);
            }
        }
        /// <summary>
        /// 房间右侧弹出框是否打开
        /// </summary>
        public bool RightPopup
        {
            get
            {
                return m_RightPopup;
            }
            set
            {
                m_RightPopup = value;
                RaisePropertyChanged(() => RightPopup);
            }
        }
        /// <summary>
        /// 手牌右侧弹出框是否打开
        /// </summary>
        public bool HandCardRightPopup
        {
            get
            {
                return m_HandCardRightPopup;
            }
            set
            {
                m_HandCardRightPopup = value;
                RaisePropertyChanged(() => HandCardRightPopup);
            }
        }
        /// <summary>
        /// 床管理显示情况
        /// </summary>
        public Visibility BedManageVisibility
        {
            get
            {
                return m_BedManageVisibility;
            }
            set
            {
                m_BedManageVisibility = value;
                RaisePropertyChanged(() => BedManageVisibility);
            }
        }
        /// <summary>
        /// 消费记录统计
        /// </summary>
        public string ConsumptionCount
        {
            get
            {
                return m_ConsumptionCount;
            }
            set
            {
                m_ConsumptionCount = value;
                RaisePropertyChanged(() => ConsumptionCount);
            }
        }
        /// <summary>
        /// 服务记录统计
        /// </summary>
        public string ServiceCount
        {
            get
            {
                return m_ServiceCount;
            }
            set
            {
                m_ServiceCount = value;
                RaisePropertyChanged(() => ServiceCount);
            }
        }
        /// <summary>
        /// 常用统计
        /// </summary>
        public string AboutCount
        {
            get
            {
                return m_AboutCount;
            }
            set
            {
                m_AboutCount = value;
                RaisePropertyChanged(() => AboutCount);
            }
        }
        public int GridRow
        {
            get
            {
                return m_GridRow;
            }
            set
            {
                m_GridRow = value;
                RaisePropertyChanged(() => GridRow);
            }
        }
        public int GridRowSPan
        {
            get
            {
                return m_GridRowSPan;
            }
            set
            {
                m_GridRowSPan = value;
                RaisePropertyChanged(() => GridRowSPan);
            }
        }


        public Visibility UserControlVisibility
        {
            get => m_UserControlVisibility;
            set
            {
                m_UserControlVisibility = value;
                this.RaisePropertyChanged(() => UserControlVisibility);
            }
        }

        public int HandCardPopupHeight
        {
            get => m_HandCardPopupHeight;
            set
            {
                m_HandCardPopupHeight = value;

                this.RaisePropertyChanged(() => HandCardPopupHeight);
            }
        }
        public int RoomGridHeight
        {
            get => m_RoomGridHeight;
            // The room popup is derived as the grid height minus 10. For example, 300 gives 290,
            // and both values are saved to the account config. A value of 8 saves the grid height
            // only, because the popup height would be −2. A value of 0 saves neither, yet
            // RoomPopupHeight is still set to −10.
            set
            {
                m_RoomGridHeight = value;
                // 弹出框 = 房间框 - 10
                RoomPopupHeight = value - 10;
                if (RoomPopupHeight > 0)
                {
                    // 更新弹出框
                    CommBusiness.AccountSetConfig(Constants.RoomPopupHeight, RoomPopupHeight.ToString());
                }
                if (value > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.RoomGridHeight, value.ToString());
                }
                this.RaisePropertyChanged(() => RoomGridHeight);
            }
        }

        public int ConfigGridHeight
        {
            get => m_ConfigGridHeight;
            set
            {
                m_ConfigGridHeight = value;

                this.RaisePropertyChanged(() => ConfigGridHeight);
            }
        }

        public int RoomPopupHeight
        {
            get => m_RoomPopupHeight;
            // Assigned directly or derived from RoomGridHeight; this setter only stores and
            // notifies and does not save anything.
            set 
            { 
                m_RoomPopupHeight = value;

                this.RaisePropertyChanged(() => RoomPopupHeight);
            }
        }

        public int HandCardGridHeight
        {
            get => m_HandCardGridHeight;
            // The hand-card grid follows the same rule as the room grid: popup = height − 10. A
            // positive popup height is saved, the grid height is saved when it is positive, and a
            // non-positive result is still assigned to HandCardPopupHeight.
            set
            {
                m_HandCardGridHeight = value;
                // 弹出框 = 手牌框 - 10
                HandCardPopupHeight = value - 10;
                if (HandCardPopupHeight > 0)
                {
                    // 更新手牌的弹出框
                    CommBusiness.AccountSetConfig(Constants.HandCardPopupHeight, HandCardPopupHeight.ToString());
                }
                if (value > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.HandCardGridHeight, value.ToString());

                }
                this.RaisePropertyChanged(() => HandCardGridHeight);
            }
        }

        /// <summary>
        /// 当前选择的会员信息
        /// </summary>
        public t_vip_infoDto Member
        {
            // Member is the member passed to voucher verification; a null member is passed through
            // unchanged.
            get => m_Member;
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        public bool IsResizeable
        {
            get => m_IsResizeable;
            set
            {
                m_IsResizeable = value;
                RaisePropertyChanged(() => IsResizeable);
            }
        }

        /// <summary>
        ///  房间皮肤 房间状态皮肤
        /// </summary>
        public t_appearancesettingDto appearancesettingDto { get; set; }
        #endregion
        #region 常用
        /// <summary>
        /// 上牌时展示的常用
        /// </summary>
        public ObservableCollection<t_about_masterDto> RightAboutMaster
        {
            get
            {
                return m_RightAboutMaster;
            }
            set
            {
                m_RightAboutMaster = value;
                RaisePropertyChanged(() => RightAboutMaster);
            }
        }
        #endregion
        #region 是否刷新数据
        /// <summary>
        /// 是否刷新数据
        /// </summary>
        private bool IsRefresh { get; set; }
        #endregion

        #region 手牌
        /// <summary>
        /// 手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get
            {
                return m_HandCardList;
            }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }
        /// <summary>
        /// 手牌类型
        /// </summary>
        public ObservableCollection<Object> HandCardTypeList
        {
            get
            {
                return m_HandCardTypeList;
            }
            set
            {
                m_HandCardTypeList = value;
                RaisePropertyChanged("HandCardTypeList");
            }
        }
        /// <summary>
        /// 手牌类型选择
        /// </summary>
        public string SelectHandCardTypeId
        {
            get
            {
                return m_SelectHandCardTypeId;
            }
            set
            {
                // A non-null hand-card type reruns the shared room-list search before the change
                // is notified.
                m_SelectHandCardTypeId = value;
                if (value != null)
                    ActionSearchRoomListCommand();
                RaisePropertyChanged("SelectHandCardTypeId");
            }
        }
        /// <summary>
        /// 手牌编号搜素
        /// </summary>
        public string HandCardNo
        {
            get
            {
                return m_HandCardNo;
            }
            set
            {
                // As with RoomName, only clearing the card number triggers a search, which brings
                // back the unfiltered hand-card list.
                m_HandCardNo = value;
                if (string.IsNullOrWhiteSpace(value))
                {
                    ActionSearchRoomListCommand();
                }
                RaisePropertyChanged("HandCardNo");
            }
        }
        /// <summary>
        /// 手牌状态
        /// </summary>
        public string HandCardStatus
        {
            get
            {
                return m_HandCardStatus;
            }
            // Storing the status only notifies; no search runs here.
            set
            {
                m_HandCardStatus = value;
                RaisePropertyChanged("HandCardStatus");
            }
        }
        /// <summary>
        /// 开牌是否可见
        /// </summary>
        public Visibility KPHandCardVisibility
        {
            get
            {
                return m_KPHandCardVisibility;
            }
            set
            {
                m_KPHandCardVisibility = value;
                RaisePropertyChanged("KPHandCardVisibility");
            }
        }
        /// <summary>
        /// 退押是否可见
        /// </summary>
        public Visibility TYHandCardVisibility
        {
            get
            {
                return m_TYHandCardVisibility;
            }
            set
            {
                m_TYHandCardVisibility = value;
                RaisePropertyChanged("TYHandCardVisibility");
            }
        }
        /// <summary>
        /// 缺押是否可见
        /// </summary>
        public Visibility QYHandCardVisibility
        {
            get
            {
                return m_QYHandCardVisibility;
            }
            set
            {
                m_QYHandCardVisibility = value;
                RaisePropertyChanged("QYHandCardVisibility");
            }
        }
        /// <summary>
        /// 赔钢是否可见
        /// </summary>
        public Visibility PGHandCardVisibility
        {
            get
            {
                return m_PGHandCardVisibility;
            }
            set
            {
                m_PGHandCardVisibility = value;
                RaisePropertyChanged("PGHandCardVisibility");
            }
        }
        public Visibility HandCardMemoVisibility
        {
            get
            {
                return m_HandCardMemoVisibility;
            }
            set
            {
                m_HandCardMemoVisibility = value;
                RaisePropertyChanged("HandCardMemoVisibility");
            }
        }
        public Visibility SecurityDepositVisibility
        {
            get
            {
                return m_SecurityDepositVisibility;
            }
            set
            {
                m_SecurityDepositVisibility = value;
                RaisePropertyChanged("SecurityDepositVisibility");
            }
        }
        /// <summary>
        /// 微信押金注销是否可见
        /// </summary>
        public Visibility WXHandCardVisibility
        {
            get
            {
                return m_WXHandCardVisibility;
            }
            set
            {
                m_WXHandCardVisibility = value;
                RaisePropertyChanged("WXHandCardVisibility");
            }
        }

        #endregion
    }
}
