/*
 * Handles a room's reservations and timed charging, and exposes the bindable state for the room
 * list and hand-card panels. The reservation commands (edit, cancel, create) share one pattern:
 * check the reservation-management permission and prompt for authorization if the user lacks it,
 * check online mode, call apiAboutBusiness, then reload the room's reservations through
 * GetAboutList. The charging commands send the room id to apiRoomBusiness, pass a successful
 * result to RoomOperationHelper.SetDataSource along with the bed id and hand-card list, and then
 * switch the room's button visibility and its timer. SelectRoom, SelectAboutMaster and SelectbedId
 * are shared by all of these. Several property setters start a room search, reload reservations or
 * save heights to configuration.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.DevicesManage;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using Microsoft.Win32;
using Models.DtoModels;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using SeviceLayer.EventHubHander;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using VelmeVel.View.Account;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.View.UserInfoFolder;
using AutoMapper;
using Models.ClientModels;
using SeviceLayer;
using System.Windows.Forms;
using Models;
using VelmeVel.Update.UpdateMannage;
using System.Data;
using ComBusinessLayer.BaseBusiness;
using System.Diagnostics;
using System.IO;
using Application = System.Windows.Application;
using System.Windows.Threading;
using Path = System.IO.Path;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房态图和预约
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        //修改预约
        private void ActionUpdateAboutCommand()
        {
            // The user needs reservation-management permission or an authorization from the
            // UserAuth dialog. The command stops only when ShowDialog returns false; because it
            // returns bool?, a null result is not equal to false and the edit goes ahead.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.预约管理权限))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.预约管理权限);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }

            // Only a reservation whose status equals the 预约中 enum value can be edited; every other
            // status stops here with a message.
            if (SelectAboutMaster.status != (int)EnumAboutMasterStatus.预约中)
            {
                CMessageBox.Show("该预约不能修改");
                return;
            }
            // Editing requires online mode. Offline, the user sees a prompt and nothing else
            // happens.
            if (CommBusiness.systemParam.IsOnline)
            {
                // The reservation is fetched again by billid, so the dialog edits the server's
                // current record and not the row cached in AboutMasterList.
                var result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (result.Success && result.Data != null)
                {
                    t_about_masterDto mst = result.Data as t_about_masterDto;
                    // The edit dialog is built with 2, the fetched record and no room.
                    // ActionCreateAboutCommand uses 0, no record and SelectRoom.
                    var i = new RoomAddAppointmentView(2, mst, null);
                    i.Owner = OwnerWindow;
                    i.WindowTopmoust();
                    // Success is reported and the list reloaded only when the dialog returns true.
                    // A cancelled dialog leaves the list as it was.
                    if (i.ShowDialog() == true)
                    {
                        CMessageBox.ShowSuccess("修改预约成功");
                        GetAboutList();
                    }
                }
                else
                {
                    // The fetch failed or returned no data, so the server message is shown and the
                    // edit stops.
                    CMessageBox.Show(result.Message);
                    return;
                }
        }
            else
            {
                CMessageBox.Show("请联网操作");
            }
        }
        /// <summary>
        /// 取消预约
        /// </summary>
        private void ActionCancelCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.预约管理权限))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.预约管理权限);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的预约");
                return;
            }
            // The status codes are ordered. 2 is what this method sends to cancel, so a status of
            // 2 is already cancelled, and anything above 2 is refused as checked in. For example,
            // status 1 passes both checks and gets cancelled.
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("预约已经取消,请勿重复操作");
                return;
            }
            if (SelectAboutMaster.status > 2)
            {
                CMessageBox.Show("预约已经入客,不能取消");
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // The new status goes to the server as the string "2", keyed by the reservation's
                // billid.
                var result = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, "2");
                if (result.Success)
                {
                    CMessageBox.ShowSuccess("取消预约成功");
                    GetAboutList();
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    // Failures are shown to the user and also written to the log file, with the
                    // server message appended.
                    Log4NetService.NotesToFile("取消预约失败" + result.Message);
                }
            }
            else CMessageBox.Show("请联网后操作");
        }
        //主动预约
        //改用独占式窗口
        private void ActionCreateAboutCommand()
        {
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.预约管理权限))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.预约管理权限);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // A new reservation starts from the selected room, which may be null here because this
            // command does not check SelectRoom.
            var i = new RoomAddAppointmentView(0, null, SelectRoom);
            i.Owner = OwnerWindow;
            i.WindowTopmoust();
            if (i.ShowDialog() == true)
            {
                CMessageBox.ShowSuccess("新增预约成功");
            }
            // The list reloads whether or not the dialog succeeded. When SelectRoom is null,
            // GetAboutList shows its own prompt.
            GetAboutList();
        }
        /// <summary>
        /// 获取最近预约的信息
        /// </summary>
        public void GetAboutList()
        {
            // Called after each reservation command and whenever TabSelectIndex becomes 2, so a
            // user without the permission can be prompted for authorization each time.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.预约管理权限))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.预约管理权限);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择要预约的房间");
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // Asks for page 1 with a page size of 9999, so one call returns effectively every
                // reservation for the selected room's id, with the fixed "1" filter.
                var result = apiAboutBusiness.GetAboutMasterList(string.Empty, string.Empty,null, null, 1, 9999, "1", SelectRoom.roomid, "", "");
                if (!result.Success)
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                if (result.Data2 != null)
                {
                    // The room's list is replaced with the returned list. When Data2 is null, the
                    // previous list is kept.
                    SelectRoom.AboutMasterList = (result.Data2 as List<t_about_masterDto>).ToObservableCollection();
                    // A reservation is selected and the panel shown only when the list has
                    // entries. An empty result leaves SelectAboutMaster and AboutVisibility
                    // unchanged.
                    if (SelectRoom?.AboutMasterList?.Count > 0)
                    {
                        SelectAboutMaster = SelectRoom.AboutMasterList.FirstOrDefault();
                        SelectRoom.AboutVisibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
        }
        /// <summary>
        /// 根据床位Id进行排序
        /// </summary>
        private void TheSortingList(t_room_infoDto room)
        {
            // A bed id of "0" means all beds, so the details are only sorted. For example, "3"
            // keeps the details whose bedid is "3", newest OrderDateTime first.
            if (SelectbedId == "0")
            {
                room.RoomDetailsList = room.SourceRoomDetailsList.OrderByDescending(i => i.OrderDateTime).ToObservableCollection();
            }
            else
            {
                room.RoomDetailsList = room.SourceRoomDetailsList.Where(i => i.bedid == SelectbedId).OrderByDescending(i => i.OrderDateTime).ToObservableCollection();//床位筛选,入住时间降序
            }
        }
        /// <summary>
        /// 公共方法，此方法被清除缓存操作调用
        /// 退出后重新启动
        /// </summary>
        private void ClearData()
        {
            // The warning is shown and logged before shutdown, because nothing runs after the
            // process is killed.
            CMessageBox.Show(Constants.RabbitDeleteAllDataWarning);
            Log4NetService.NotesToFile(Constants.RabbitDeleteAllDataWarning);
            //释放所有资源
            System.Windows.Forms.Application.ExitThread();
            // Message loops are stopped first and a new instance is then requested with Restart.
            // Kill then ends the current process, so nothing continues running in it after the new
            // instance starts.
            System.Windows.Forms.Application.Exit();
            //重启应用程序
            System.Windows.Forms.Application.Restart();
            //杀掉当前任务进程
            Process.GetCurrentProcess().Kill();
        }
        /// <summary>
        /// Loads four saved heights. A blank setting leaves its property untouched, and a value
        /// that is not an integer makes int.Parse throw. Grid heights have a floor of 300 and popup
        /// heights a floor of 290.
        /// </summary>
        private void InitPopup()
        {
            //预约与房间列表高度
            string RoomGridHeight = CommBusiness.GetConfigValue(Constants.RoomGridHeight);
            if (!string.IsNullOrWhiteSpace(RoomGridHeight))
            {
                // Example: a saved "450" sets RoomGridHeight and ConfigGridHeight to 450, and the
                // setter derives RoomPopupHeight 440 and saves both. A saved "200" sets 300 and
                // derives 290, and ConfigGridHeight is not changed.
                if (int.Parse(RoomGridHeight) > 300)
                {
                    this.RoomGridHeight = int.Parse(RoomGridHeight);
                    this.ConfigGridHeight = this.RoomGridHeight;
                }
                else
                {
                    this.RoomGridHeight = 300;
                }
            }
            // This runs after the grid height, so a saved popup height overrides the value the
            // grid setter derived. For example, grid "450" gives 440, and a saved "500" then sets
            // 500, while a saved "280" is raised to 290.
            string RoomPopupHeight = CommBusiness.GetConfigValue(Constants.RoomPopupHeight);
            if (!string.IsNullOrWhiteSpace(RoomPopupHeight))
            {
                if (int.Parse(RoomPopupHeight) > 290)
                {
                    this.RoomPopupHeight = int.Parse(RoomPopupHeight);
                }
                else
                {
                    this.RoomPopupHeight = 290;
                }
            }
            //艾高房卡高度  > Popup实际高度10像素
            string HandCardGridHeight = CommBusiness.GetConfigValue(Constants.HandCardGridHeight);
            // Works the same way as the room grid. The HandCardGridHeight setter derives
            // HandCardPopupHeight as the value minus 10 and saves both.
            if (!string.IsNullOrWhiteSpace(HandCardGridHeight))
            {
                if (int.Parse(HandCardGridHeight) > 300)
                {
                    this.HandCardGridHeight = int.Parse(HandCardGridHeight);
                }
                else
                {
                    this.HandCardGridHeight = 300;
                }
            }
            // Overrides the popup height the HandCardGridHeight setter derived, with 290 as the
            // floor, in the same order as the room popup.
            string HandCardPopupHeight = CommBusiness.GetConfigValue(Constants.HandCardPopupHeight);
            if (!string.IsNullOrWhiteSpace(HandCardPopupHeight))
            {
                if (int.Parse(HandCardPopupHeight) > 290)
                {
                    this.HandCardPopupHeight = int.Parse(HandCardPopupHeight);
                }
                else
                {
                    this.HandCardPopupHeight = 290;
                }
            }
        }
        //继续计时
        private void ActionChargeProceedCommand()
        {
            //此委托命令从上个页面绑定过来，SelectRoom可能为null
            if (SelectRoom == null) return;

            // The server is asked to start pricing. On failure the message is shown, and the
            // buttons and timer keep their current state.
            var result = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            if (result.Success)
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
            else
            {
                CMessageBox.Show(result.Message);
                return;
            }
            // Once resumed, only the pause button is offered, the status text reads as timing, and
            // the room's timer continues.
            SelectRoom.ChargePauseCommandVisibility = Visibility.Visible;
            SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
            SelectRoom.TimingConditionText = "（计时中）";
            SelectRoom.ProceedTiming();
        }
        /// <summary>
        /// 计费暂停单击事件
        /// </summary>
        private void ActionChargePauseCommand()
        {
            //此委托命令从上个页面绑定过来，SelectRoom可能为null
            if (SelectRoom == null) return;

            // This sends the same StartPricing call as start and proceed. Only the UI changes that
            // follow differ: the proceed button becomes visible and the timer is paused.
            var result = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            if (result.Success)
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
            else
            {
                CMessageBox.Show(result.Message);
                return;
            }
            SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
            SelectRoom.ChargeProceedCommandVisibility = Visibility.Visible;
            SelectRoom.TimingConditionText = "（暂停中）";
            SelectRoom.PauseTiming();
        }
        /// <summary>
        /// 结束计时按钮单击事件
        /// </summary>
        private void ActionChargeEndCommand()
        {
            //此委托命令从上个页面绑定过来，SelectRoom可能为null
            if (SelectRoom == null) return;
            // The current duration and fee are read before anything changes, so the user can
            // confirm the amount.
            var reule = apiRoomBusiness.GetPricing(SelectRoom.roomid);
            if (!reule.Success)
            {
                CMessageBox.Show(reule.Message);
                return;
            }
            {
                var priceInfo = reule.Data as GetPricingDto;
                // Any answer other than Yes, including closing the box, returns before EndPricing
                // is sent.
                if (CMessageBox.Show("房间【" + SelectRoom.name + "-" + SelectRoom.roomtypename + "】" + System.Environment.NewLine + "使用时长" + priceInfo.hour + "小时" + priceInfo.mm + "分钟" + System.Environment.NewLine + "费用￥" + priceInfo.roomfeeamt + System.Environment.NewLine + "是否结束计时？", "计费提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }

            // After the server ends pricing, the room's data is refreshed and its stored keep-time
            // warning is deleted through roomBusines.
            var result = apiRoomBusiness.EndPricing(SelectRoom.roomid);
            if (result.Success)
            {
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid);
            }
            else
            {
                CMessageBox.Show(result.Message);
                return;
            }
            // Every charging control is reset: only the start button stays visible, the elapsed
            // ChargingTime goes back to 0, and the timer is halted with PauseTiming.
            SelectRoom.ChargeStartVisibility = Visibility.Visible;
            SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
            SelectRoom.ChargeEndCommandVisibility = Visibility.Collapsed;
            SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
            SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
            SelectRoom.TimingConditionText = "";
            SelectRoom.ChargingTime = 0;
            SelectRoom.PauseTiming();
        }
        /// <summary>
        /// 开始计费按钮单击事件
        /// </summary>
        private void ActionChargeStartCommand()
        {
            //此委托命令从上个页面绑定过来，SelectRoom可能为null
            if (SelectRoom == null) return;
            // Start checks no current state. It only needs the server call to succeed before the
            // UI switches.
            var result = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            if (result.Success)
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
            else
            {
                CMessageBox.Show(result.Message);
                return;
            }
            // The pause and end buttons and the timing text are shown. The proceed button's
            // visibility is not touched here.
            SelectRoom.ChargeStartVisibility = Visibility.Collapsed;
            SelectRoom.ChargePauseCommandVisibility = Visibility.Visible;
            SelectRoom.ChargeEndCommandVisibility = Visibility.Visible;
            SelectRoom.ChargeTextVisibility = Visibility.Visible;
            SelectRoom.TimingConditionText = "（计时中）";
            SelectRoom.StartTiming();
        }
        #region 属性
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
        /// 选中的房间
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get
            {
                return m_SelectRoom;
            }
            set
            {
                // Setting the room raises notification only. Its reservations are loaded
                // separately, by GetAboutList.
                m_SelectRoom = value;
                RaisePropertyChanged(() => SelectRoom);
            }
        }
        /// <summary>
        /// 内容背景色
        /// </summary>
        public string ContentBackgroundColor
        {
            get { return m_ContentBackgroundColor; }
            set
            {
                m_ContentBackgroundColor = value;
            }
        }
        /// <summary>
        /// 楼层Id
        /// </summary>
        public string FloorId
        {
            get { return m_FloorId; }
            set
            {
                m_FloorId = value;
                RaisePropertyChanged("FloorId");
                // Every non-null floor selection starts a new room search. Setting null only
                // notifies, so clearing the selection does not search.
                if (value != null)
                {
                    ActionSearchRoomListCommand();
                }
            }
        }
        /// <summary>
        /// 排序Id
        /// </summary>
        public string SortId
        {
            get { return m_SortId; }
            set
            {
                m_SortId = value;
                RaisePropertyChanged("SortId");
                // A non-null sort choice starts a room search right away, the same as floor and
                // room type.
                if (value != null)
                {
                    ActionSearchRoomListCommand();
                }
            }
        }
        /// <summary>
        /// 排序集合
        /// </summary>
        public ObservableCollection<object> SortList
        {
            get { return m_SortList; }
            set
            {
                m_SortList = value;
                RaisePropertyChanged("SortList");
            }
        }
        /// <summary>
        /// 楼层集合
        /// </summary>
        public ObservableCollection<object> FloorList
        {
            get { return m_FloorList; }
            set
            {
                m_FloorList = value;
                RaisePropertyChanged("FloorList");
            }
        }
       
        /// <summary>
        /// 房间类型Id
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                RaisePropertyChanged("RoomTypeId");
                // A non-null room type starts a room search. Null does not.
                if (value != null)
                {
                    ActionSearchRoomListCommand();
                }
            }
        }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                // A search runs only when the name is cleared, and before the change is raised.
                // Non-blank text is only stored here.
                if (string.IsNullOrWhiteSpace(value))
                {
                    ActionSearchRoomListCommand();
                }
                RaisePropertyChanged("RoomName");
            }
        }
        /// <summary>
        /// 房间状态（EnumRoomStatus）
        /// </summary>
        public string RoomStatus
        {
            get { return m_RoomStatus; }
            set
            {
                m_RoomStatus = value;
                RaisePropertyChanged("RoomStatus");
            }
        }
        /// <summary>
        /// 开门按钮是否可见
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }
        /// <summary>
        /// 艾高房卡按钮是否可见
        /// </summary>
        public bool HandCardIsOpen
        {
            get { return m_HandCardIsOpen; }
            set
            {
                m_HandCardIsOpen = value;
                RaisePropertyChanged("HandCardIsOpen");
            }
        }
        /// <summary>
        /// 完成维修按钮Visibility
        /// </summary>
        public Visibility CompleteMaintenanceVisibility
        {
            get { return m_CompleteMaintenanceVisibility; }
            set
            {
                m_CompleteMaintenanceVisibility = value;
                RaisePropertyChanged("CompleteMaintenanceVisibility");
            }
        }
        /// <summary>
        /// 完成清扫按钮Visibility
        /// </summary>
        public Visibility CleanFinishVisibility
        {
            get { return m_CleanFinishVisibility; }
            set
            {
                m_CleanFinishVisibility = value;
                RaisePropertyChanged("CleanFinishVisibility");
            }
        }
        /// <summary>
        /// 设置为脏房按钮Visibility
        /// </summary>
        public Visibility SetDirtyRoomVisibility
        {
            get { return m_SetDirtyRoomVisibility; }
            set
            {
                m_SetDirtyRoomVisibility = value;
                RaisePropertyChanged("SetDirtyRoomVisibility");
            }
        }
        /// <summary>
        /// 设置为维修按钮Visibility
        /// </summary>
        public Visibility SetMaintenanceVisibility
        {
            get { return m_SetMaintenanceVisibility; }
            set
            {
                m_SetMaintenanceVisibility = value;
                RaisePropertyChanged("SetMaintenanceVisibility");
            }
        }
        /// <summary>
        /// 开门按钮Visibility
        /// </summary>
        public Visibility OpenRoomVisibility
        {
            get { return m_OpenRoomVisibility; }
            set
            {
                m_OpenRoomVisibility = value;
                RaisePropertyChanged("OpenRoomVisibility");
            }
        }
        /// <summary>
        /// 预约按钮Visibility
        /// </summary>
        public Visibility AppointmentVisibility
        {
            get { return m_AppointmentVisibility; }
            set
            {
                m_AppointmentVisibility = value;
                RaisePropertyChanged("AppointmentVisibility");
            }
        }
        /// <summary>
        /// 入住按钮Visibility
        /// </summary>
        public Visibility InGuestVisibility
        {
            get { return m_InGuestVisibility; }
            set
            {
                m_InGuestVisibility = value;
                RaisePropertyChanged("InGuestVisibility");
            }
        }
        /// <summary>
        /// 房间类型集合
        /// </summary>
        public ObservableCollection<object> RoomTypeList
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
        /// 床位Id
        /// </summary>
        public string SelectbedId
        {
            get
            {
                return m_SelectbedId;
            }
            set
            {
                // UpdateRoomDetail runs before the change is raised, so bindings see the refreshed
                // details. "0" stands for all beds in TheSortingList.
                m_SelectbedId = value;
                UpdateRoomDetail();
                RaisePropertyChanged("SelectbedId");
            }
        }
        public ObservableCollection<object> SelectRoomBedList
        {
            get { return m_SelectRoomBedList; }
            set
            {
                m_SelectRoomBedList = value;
                RaisePropertyChanged("SelectRoomBedList");
            }
        }
        /// <summary>
        /// 是否锁定popup
        /// </summary>
        public bool IsStaysOpen
        {
            get { return m_IsStaysOpen; }
            set
            {
                m_IsStaysOpen = value;
                RaisePropertyChanged("IsStaysOpen");
            }
        }
        /// <summary>
        /// 是否显示popup
        /// </summary>
        public bool StaysOpen
        {
            get { return m_StaysOpen; }
            set
            {
                m_StaysOpen = value;
                RaisePropertyChanged("StaysOpen");
            }
        }
        /// <summary>
        /// tab选择下标
        /// </summary>
        public int TabSelectIndex
        {
            get { return m_TabSelectIndex; }
            set
            {
                m_TabSelectIndex = value;
                // Switching to tab index 2 loads the reservations, which can bring up the
                // authorization dialog.
                if (value == 2)
                {
                    GetAboutList();
                }
                RaisePropertyChanged("TabSelectIndex");
            }
        }
        /// <summary>
        /// 房间Visibility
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
        /// 艾高房卡Visibility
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
        /// GetAboutList sets this to the first reservation. The edit and cancel commands read it
        /// and refuse to act while it is null.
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
        /// 房间列表操作Popup是否打开
        /// </summary>
        public bool RightPopup
        {
            get { return m_RightPopup; }
            set { m_RightPopup = value; RaisePropertyChanged(() => RightPopup); }
        }
        /// <summary>
        /// 艾高房卡列表操作Popup是否打开
        /// </summary>
        public bool HandCardRightPopup
        {
            get { return m_HandCardRightPopup; }
            set { m_HandCardRightPopup = value; RaisePropertyChanged(() => HandCardRightPopup); }
        }
        /// <summary>
        /// 床位管理按钮是否可见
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
        /// 消费数量
        /// </summary>
        public string ConsumptionCount
        {
            get { return m_ConsumptionCount; }
            set { m_ConsumptionCount = value; RaisePropertyChanged(() => ConsumptionCount); }
        }
        /// <summary>
        /// 服务数量
        /// </summary>
        public string ServiceCount
        {
            get { return m_ServiceCount; }
            set { m_ServiceCount = value; RaisePropertyChanged(() => ServiceCount); }
        }
        /// <summary>
        /// 生成预约数量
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
        /// <summary>
        /// 特殊按键栏目开始行数
        /// </summary>
        public int GridRow
        {
            get { return m_GridRow; }
            set { m_GridRow = value; RaisePropertyChanged(() => GridRow); }
        }
        /// <summary>
        ///特殊按键栏目行长
        /// </summary>
        public int GridRowSPan
        {
            get { return m_GridRowSPan; }
            set { m_GridRowSPan = value; RaisePropertyChanged(() => GridRowSPan); }
        }
        /// <summary>
        /// 控件状态
        /// </summary>
        public Visibility UserControlVisibility
        {
            get { return m_UserControlVisibility; }
            set { m_UserControlVisibility = value; RaisePropertyChanged(() => UserControlVisibility); }
        }
        //房卡高度
        public int HandCardPopupHeight
        {
            get { return m_HandCardPopupHeight; }
            set
            {
                m_HandCardPopupHeight = value;
                RaisePropertyChanged(() => HandCardPopupHeight);
            }
        }
        //房间面板高度
        public int RoomGridHeight
        {
            get { return m_RoomGridHeight; }
            set
            {
                // The room popup is kept 10 below the grid. For example, 300 gives 290. Each
                // height is saved only when positive, and ConfigGridHeight is not changed here.
                m_RoomGridHeight = value;
                //操作面板比房间面板小10
                RoomPopupHeight = value - 10;
                if (RoomPopupHeight > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.RoomPopupHeight, RoomPopupHeight.ToString());
                }
                if (value > 0)
                    CommBusiness.AccountSetConfig(Constants.RoomGridHeight, value.ToString());
                RaisePropertyChanged(() => RoomGridHeight);
            }
        }
        //配置面板
        public int ConfigGridHeight
        {
            // Within this code, InitPopup sets this only when the saved grid height is above 300.
            get { return m_ConfigGridHeight; }
            set
            {
                m_ConfigGridHeight = value;
                RaisePropertyChanged(() => ConfigGridHeight);
            }
        }
        /// <summary>
        /// This setter only notifies and saves nothing. The popup height is saved only through the
        /// RoomGridHeight setter.
        /// </summary>
        public int RoomPopupHeight
        {
            get { return m_RoomPopupHeight; }
            set
            {
                m_RoomPopupHeight = value;
                RaisePropertyChanged(() => RoomPopupHeight);
            }
        }
        public int HandCardGridHeight
        {
            get { return m_HandCardGridHeight; }
            set
            {
                m_HandCardGridHeight = value;
                // Like RoomGridHeight, the popup height is derived as the value minus 10. For
                // example, 300 gives 290. Both heights are saved only when positive.
                HandCardPopupHeight = value - 10;
                if (HandCardPopupHeight > 0)
                {
                    CommBusiness.AccountSetConfig(Constants.HandCardPopupHeight, HandCardPopupHeight.ToString());
                }
                if (value > 0)
                    CommBusiness.AccountSetConfig(Constants.HandCardGridHeight, value.ToString());
                RaisePropertyChanged(() => HandCardGridHeight);
            }
        }
        /// <summary>
        /// 房间界面中的会员信息
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }
        /// <summary>
        /// 是否可拖动高度
        /// </summary>
        public bool IsResizeable
        {
            get { return m_IsResizeable; }
            set { m_IsResizeable = value; RaisePropertyChanged(() => IsResizeable); }
        }
        /// <summary>
        /// 是否可刷新页面
        /// </summary>
        bool IsRefresh
        {
            get;
            set;
        }
        #region 艾高房卡
        /// <summary>
        /// 房卡列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            // The charging commands pass this list, together with HandCardIsChecked, to
            // RoomOperationHelper.SetDataSource.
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
        /// 卡类型下拉列表
        /// </summary>
        public ObservableCollection<object> HandCardTypeList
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
        #endregion
        #endregion
    }
}
