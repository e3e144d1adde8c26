/*
 * Runs the appointment workflows (check-in, edit, cancel, create and loading lists) and the
 * billing workflows (start, pause, end, resume, choose a fixed duration) for the currently
 * selected room. Each appointment command checks a permission, then the status of
 * SelectAboutMaster, then online mode, and reads or writes the appointment through
 * apiAboutBusiness. RoomAddAppointmentView is opened in a different mode for each command: 0 to
 * create, 1 to check in, 2 to edit. Each billing command calls apiRoomBusiness for
 * SelectRoom.roomid and copies the reply into the room with RoomOperationHelper.SetDataSource. It
 * then switches the room's light with OpenCloseLight, swaps which buttons are visible and drives
 * the room's timer. Shared state is SelectRoom, SelectbedId, HandCardList and HandCardIsChecked;
 * when PageDisplayType is 1 the tvm status view is refreshed as well.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region ---------------预约操作---------------

        /// <summary>
        /// 入客操作
        /// </summary>
        private void ActionInGuestCommand()
        {
            // If the current user lacks this permission, a UserAuth dialog asks for it; only a
            // dialog result of false returns here.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.预约入客权限))
            {
                var sl = new UI.UserAuth(EnumPermission.预约入客权限);
                var resSl = sl.ShowDialog();
                if (resSl == false)
                    return;
            }

            // A selected appointment is needed before any status check.
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }
            // Cancelled and already checked-in appointments are rejected; any other status goes on
            // to check-in.
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("该预约已取消");
                return;
            }
            else if (SelectAboutMaster.status == ParameterModel.AboutStatus.InGuest)
            {
                CMessageBox.Show("该预约已入客");
                return;
            }
            // Check-in works only online; offline, the user is told to connect and nothing
            // changes.
            if (CommBusiness.systemParam.IsOnline)
            {
                // Fetches the appointment again by bill id, so the dialog is filled with the
                // server copy and not the row from the list.
                var res = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (res.Success && res.Data != null)
                {
                    var item = res.Data as t_about_masterDto;
                    //入客过程再打开一次预约页面，根据预约号填充预约页面数据
                    var win = new View.RoomManageFolder.RoomAddAppointmentView(1, item);
                    win.Owner = OwnerWindow;
                    BaseHelper.WindowTopmoust(win);
                    if (win.ShowDialog() == true)
                    {
                        // The dialog's Aboutdetail, SelectAboutMaster and RoomList go to
                        // AddAboutProject, and its return value decides whether check-in counts as
                        // done.
                        var model = win.DataContext as RoomAddAppointmentViewModel;
                        bool isSuccess = RoomOperationHelper.AddAboutProject(SelectAboutMaster, model.Aboutdetail, RoomList);
                        if (isSuccess)
                        {
                            //修改预约状态为已入客
                            SelectAboutMaster.status = ParameterModel.AboutStatus.InGuest;
                            CMessageBox.ShowSuccess("入客成功");
                            // Only when the store's chescardflag is 1 is the server status also
                            // updated with code "4". A failure there only shows its message,
                            // because check-in has already been reported as successful.
                            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
                            {
                                var photoRes = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, "4");
                                if (!photoRes.Success)
                                {
                                    CMessageBox.Show(photoRes.Message);
                                }
                            }
                            //刷新数据
                            RefreshData(false);
                            // Reloads the right-hand appointment list after RefreshData has
                            // reloaded the rooms.
                            GetRightAboutList();
                            //如果页面显示模式为技师床位状态
                            if (appearancesettingDto.PageDisplayType == 1)
                            {
                                tvm.RefreshData();
                            }
                        }
                    }
                }
                else
                {
                    // Covers both a failed fetch and a successful one that returned no data.
                    CMessageBox.Show("预约消息获取失败");
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
                return;
            }
        }

        /// <summary>
        /// 修改预约操作
        /// </summary>
        private void ActionUpdateAboutCommand()
        {
            // Editing uses the same permission as check-in.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.预约入客权限))
            {
                var sl = new UI.UserAuth(EnumPermission.预约入客权限);
                var resSl = sl.ShowDialog();
                if (resSl == false)
                    return;
            }

            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }
            // Only an appointment whose status equals 0 can be edited.
            if (SelectAboutMaster.status != 0)
            {
                CMessageBox.Show("该预约不能修改");
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                var res = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (res.Success && res.Data != null)
                {
                    var item = res.Data as t_about_masterDto;

                    // Mode 2 opens the dialog for editing; the dialog saves the change itself, and
                    // a true result only triggers the message and a reload.
                    var win = new View.RoomManageFolder.RoomAddAppointmentView(2, item);

                    win.Owner = OwnerWindow;
                    BaseHelper.WindowTopmoust(win);
                    if (win.ShowDialog() == true)
                    {
                        CMessageBox.ShowSuccess("修改预约成功");
                        // GetAboutList checks its own permission and needs SelectRoom; without a
                        // selected room it shows a message and does not reload.
                        GetAboutList();
                    }
                }
                else
                {
                    CMessageBox.Show(res.Message);
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
            }
            // The tvm view is refreshed whatever the outcome above, including offline or a
            // cancelled dialog.
            if (appearancesettingDto.PageDisplayType == 1)
            {
                tvm.RefreshData();
            }
        }

        /// <summary>
        /// 取消预约操作
        /// </summary>
        private void ActionCancelCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.预约入客权限))
            {
                var sl = new UI.UserAuth(EnumPermission.预约入客权限);
                var resSl = sl.ShowDialog();
                if (resSl == false)
                    return;
            }

            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的预约");
                return;
            }
            // Statuses are compared by order: anything above Cancel counts as checked in and
            // cannot be cancelled, while anything below Cancel may be cancelled.
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("预约已经取消,请勿重复操作");
                return;
            }
            else if (SelectAboutMaster.status > ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("预约已经入客,不能取消");
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // Cancelling only sends the status code "2" for the bill id; no dialog is
                // involved.
                var res = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, "2");
                if (res.Success)
                {
                    CMessageBox.ShowSuccess("取消预约成功");
                    GetAboutList();
                }
                else
                {
                    CMessageBox.Show(res.Message);
                    // Failures are also written to the log file with the server's message.
                    Log4NetService.NotesToFile("取消预约失败" + res.Message);
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
            // Both the right-hand list and the tvm view are refreshed even when offline or after a
            // failure.
            GetRightAboutList();
            if (appearancesettingDto.PageDisplayType == 1)
            {
                tvm.RefreshData();   //取消预约后刷新技师床位状态图
            }
        }

        /// <summary>
        /// 创建预约操作
        /// </summary>
        private void ActionCreateAboutCommand()
        {
            // Creating an appointment checks a different permission, 新增预约权限.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.新增预约权限))
            {
                var sl = new UI.UserAuth(EnumPermission.新增预约权限);
                var resSl = sl.ShowDialog();
                if (resSl == false)
                    return;
            }


            // Mode 0 with no appointment record; SelectRoom is passed so the dialog can start from
            // the current room, and it may be null.
            var win = new View.RoomManageFolder.RoomAddAppointmentView(0, null, SelectRoom);

            win.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(win);
            if (win.ShowDialog() == true)
            {
                CMessageBox.ShowSuccess("新增预约成功");
            }
            // The room's list is reloaded even when the dialog was cancelled; GetAboutList may
            // then show its own permission prompt or a no-room message.
            GetAboutList();
            GetRightAboutList();
            if (appearancesettingDto.PageDisplayType == 1)
            {
                tvm.RefreshData();   //新增预约后刷新技师床位状态图
            }
        }

        /// <summary>
        /// 获取右侧预约列表
        /// </summary>
        public void GetRightAboutList()
        {
            // Only the technician/bed view (PageDisplayType 1) shows the right-hand list, so other
            // display types skip the request.
            if (appearancesettingDto.PageDisplayType == 1)
            {
                // The method returns at once. The background task only hands the work to the UI
                // dispatcher, so the API call and the assignment of RightAboutMaster both run on
                // the UI thread.
                Task.Factory.StartNew(() =>
                {
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        // Uses the same arguments as GetAboutList except for an empty room id, so
                        // the query is not limited to one room.
                        var result = apiAboutBusiness.GetAboutMasterList("", "", null, null, 1, 9999, "1", "");
                        if (!result.Success)
                        {
                            // On failure the previous RightAboutMaster stays in place and no
                            // message is shown.
                            return;
                        }
                        RightAboutMaster = (result.Data2 as List<t_about_masterDto>).ToObservableCollection();
                    });
                });
            }
        }

        /// <summary>
        /// 选定房间查询预约
        /// </summary>
        public void GetAboutList()
        {
            // This check also runs when GetAboutList is called as a refresh from the other
            // commands.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.新增预约权限))
            {
                var sl = new UI.UserAuth(EnumPermission.新增预约权限);
                var resSl = sl.ShowDialog();
                if (resSl == false)
                    return;
            }
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg14));
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                // The room id argument limits the query to appointments of SelectRoom.
                var res = apiAboutBusiness.GetAboutMasterList("", "", null, null, 1, 9999, "1", SelectRoom.roomid);
                if (!res.Success)
                {
                    CMessageBox.Show(res.Message);
                    return;
                }
                // If Data2 is null, the room's AboutMasterList keeps its previous contents.
                if (res.Data2 != null)
                {
                    SelectRoom.AboutMasterList = (res.Data2 as List<t_about_masterDto>).ToObservableCollection();
                    // With at least one appointment, the first becomes selected and the panel is
                    // shown; with none, SelectAboutMaster and AboutVisibility keep their earlier
                    // values.
                    if (SelectRoom?.AboutMasterList?.Count > 0)
                    {
                        SelectAboutMaster = SelectRoom.AboutMasterList.FirstOrDefault();
                        AboutVisibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
        }
        #endregion

        #region ---------------修改房间详情列表排序位置---------------

        /// <summary>
        /// 排列房间顺序
        /// </summary>
        /// <param name="room"></param>
        private void TheSortingList(t_room_infoDto room)
        {
            // SelectbedId "0" shows every bed's details, newest OrderDateTime first. Any other
            // value keeps only the details with a matching bedid; for example, "3" keeps rows
            // whose bedid is "3". SourceRoomDetailsList itself is never changed, so the list can
            // be rebuilt for another bed.
            if (SelectbedId == "0") //全部
            {
                room.RoomDetailsList = room.SourceRoomDetailsList.
                    OrderByDescending(i => i.OrderDateTime).
                    ToObservableCollection();
            }
            else
            {
                room.RoomDetailsList = room.SourceRoomDetailsList.Where(i => i.bedid == SelectbedId).
                    OrderByDescending(i => i.OrderDateTime).ToObservableCollection();
            }
        }
        #endregion

        #region ------------------------与USB相关------------------------
        /// <summary>
        /// 提示数据删除警告并重启程序
        /// </summary>
        private void ClearData()
        {
            // The warning is shown and logged before shutdown. After Exit and Restart, Kill ends
            // the current process at once, so no code after this call runs.
            CMessageBox.Show(Constants.RabbitDeleteAllDataWarning);
            Log4NetService.NotesToFile(Constants.RabbitDeleteAllDataWarning);
            System.Windows.Forms.Application.ExitThread();
            System.Windows.Forms.Application.Exit();
            System.Windows.Forms.Application.Restart();
            Process.GetCurrentProcess().Kill();
        }
        #endregion

        /// <summary>
        /// 弹窗大小初始化
        /// </summary>
        private void InitPopup()
        {
            // Each of the four sizes follows the same rule. A blank setting leaves the property
            // unchanged, a value above the floor is used as is, and anything else is raised to the
            // floor. For example, "250" gives RoomGridHeight 300, while "450" gives 450. A
            // non-numeric value makes int.Parse throw FormatException.
            var roomGridHeight = CommBusiness.GetConfigValue(Constants.RoomGridHeight);
            if (!string.IsNullOrWhiteSpace(roomGridHeight))
            {
                if (int.Parse(roomGridHeight) > 300)
                {
                    RoomGridHeight = int.Parse(roomGridHeight);
                    // Only a configured grid height above the floor is copied into
                    // ConfigGridHeight; the floor value is not.
                    ConfigGridHeight = RoomGridHeight;
                }
                else RoomGridHeight = 300;
            }

            // The popup heights use a floor of 290 instead of 300.
            var roomPopupHeight = CommBusiness.GetConfigValue(Constants.RoomPopupHeight);
            if (!string.IsNullOrWhiteSpace(roomPopupHeight))
            {
                if (int.Parse(roomPopupHeight) > 290)
                {
                    RoomPopupHeight = int.Parse(roomPopupHeight);
                }
                else RoomPopupHeight = 290;
            }

            // The hand-card grid uses the same floor of 300 as the room grid, but nothing is
            // copied into ConfigGridHeight.
            var handCardGridHeight = CommBusiness.GetConfigValue(Constants.HandCardGridHeight);
            if (!string.IsNullOrWhiteSpace(handCardGridHeight))
            {
                if (int.Parse(handCardGridHeight) > 300)
                {
                    HandCardGridHeight = int.Parse(handCardGridHeight);
                }
                else HandCardGridHeight = 300;
            }

            // The hand-card popup uses the same floor of 290 as the room popup.
            var handCardPopupHeight = CommBusiness.GetConfigValue(Constants.HandCardPopupHeight);
            if (!string.IsNullOrWhiteSpace(handCardPopupHeight))
            {
                if (int.Parse(handCardPopupHeight) > 290)
                {
                    HandCardPopupHeight = int.Parse(handCardPopupHeight);
                }
                else HandCardPopupHeight = 290;
            }

        }
        /// <summary>
        /// 操作完成后，立刻刷新界面
        /// </summary>
        private void NewRefreshRoomInfo()
        {
            // Re-selects the room, refreshes its left-hand details, and then updates the displayed
            // names from SelectDetailsList; the last step is skipped when SelectRoom is null.
            SelectRoomCommand(SelectRoom, false);

            //刷新选择左侧详情
            RefreshRoomInfo(SelectRoom, false);
            SelectRoom?.DisplayTName(SelectDetailsList);
        }


        #region ---------------计费、停止计费---------------

        /// <summary>
        /// 开始计费
        /// </summary>
        private void ActionChargeProceedCommand()
        {

            // Without a selected room the command does nothing and shows no message.
            if (SelectRoom == null)
            {
                return;
            }

            //根据房间id开始计费
            var startPricingObj = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            // On failure the command returns after the message, so the light, buttons and timer
            // stay as they were.
            if (startPricingObj.Success)
            {
                //把返回数据赋值
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, startPricingObj, HandCardList, HandCardIsChecked);
                NewRefreshRoomInfo();
            }
            else
            {
                CMessageBox.Show(startPricingObj.Message);
                return;
            }
            //找到灯控编号
            Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",开始计时执行开灯流程");
            // The light is switched on (1) only after the server has accepted the start; pause and
            // end pass 0.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1, SelectRoom.roomid);
            //操作按钮显示
            SelectRoom.ChargePauseCommandVisibility = Visibility.Visible;
            SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
            SelectRoom.TimingConditionText = "（计时中）";

            #region 计费中

            //开始计费
            SelectRoom.ProceedTiming();
            #endregion
        }

        /// <summary>
        /// 暂停计费
        /// </summary>
        private void ActionChargePauseCommand()
        {

            if (SelectRoom == null)
            {
                return;
            }
            // Rooms with modetype "4" cannot be paused; as the message says, they must be ended
            // instead.
            if (!string.IsNullOrWhiteSpace(SelectRoom.modetype) && SelectRoom.modetype.Equals("4"))
            {
                CMessageBox.Show("当前房间设置的按固定时长计费，只能处理一个时间段，请选择结束计费。");
                return;
            }
            //根据房间id开始计费
            var startPricingObj = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            if (startPricingObj.Success)
            {
                //把返回数据赋值
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, startPricingObj, HandCardList, HandCardIsChecked);
                NewRefreshRoomInfo();
            }
            else
            {
                CMessageBox.Show(startPricingObj.Message);
                return;
            }
            // When DingPauseNoFlag is 1, the light stays on during a pause and only a log line is
            // written.
            if (CommBusiness.DingPauseNoFlag == 1)
            {
                Log4NetService.NotesToFile("开启暂停不关灯参数，不触发关灯操作");
            }
            else
            {
                //找到灯控编号
                Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",暂停计时执行关灯流程");
                CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 0, SelectRoom.roomid);
            }
            //操作按钮显示
            SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
            SelectRoom.ChargeProceedCommandVisibility = Visibility.Visible;
            SelectRoom.ChargeStartVisibility = Visibility.Collapsed;
            SelectRoom.TimingConditionText = "（暂停中）";

            #region 暂停计费

            //暂停计费
            SelectRoom.PauseTiming();

            #endregion
        }

        /// <summary>
        /// 结束计费（计费结束后弹出消费窗口 进行结账操作）
        /// </summary>
        private void ActionChargeEndCommand()
        {

            if (SelectRoom == null)
            {
                return;
            }
            //根据房间id计算费用
            var getpricingObj = apiRoomBusiness.GetPricing(SelectRoom.roomid);
            if (!getpricingObj.Success)
            {
                CMessageBox.Show(getpricingObj.Message);
                return;
            }

            //总时长
            GetPricingDto getpricing = getpricingObj.Data as GetPricingDto;
            // For example, hour 1 and mm 25 give "1时25分". This text is put on the room display
            // before the user confirms, so it stays there even when the answer is No.
            var time = getpricing.hour + "时" + getpricing.mm + "分";
            SetDisplayRoominfo(SelectRoom, time);

            // Any answer other than Yes returns, and billing keeps running.
            if (CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_Name) +
                "【" + SelectRoom.name + "-" + SelectRoom.roomtypename + "】" + Environment.NewLine +
                "使用时长" + getpricing.hour + "小时" + getpricing.mm + "分钟" + Environment.NewLine +
                "费用￥" + getpricing.roomfeeamt + Environment.NewLine + "是否结束计时？",
               "计费提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            // For pricingmodeflag 1 with modetype "3", the duration selection is shown before the
            // end request is sent; ActionChargeStartCommand hides it again.
            if (SelectRoom.pricingmodeflag == 1 &&
                !string.IsNullOrWhiteSpace(SelectRoom.modetype) &&
                SelectRoom.modetype.Equals("3"))
            {
                SelectRoom.FixedDurationVisibility = Visibility.Visible;
            }

            //根据房间id结束计费并结账
            var endPricingObj = apiRoomBusiness.EndPricing(SelectRoom.roomid);

            if (endPricingObj.Success)
            {
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, endPricingObj, HandCardList, HandCardIsChecked);
                // Also removes the room's local keep-time warning; a log line is written only when
                // the removal returns true.
                if (roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid))
                {
                    Log4NetService.NotesToFile("删除房间" + SelectRoom.name + ":房间id" + SelectRoom.id + "成功");
                }
                NewRefreshRoomInfo();
            }
            else
            {
                CMessageBox.Show(endPricingObj.Message);
                return;
            }

            //找到灯控编号
            Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",结束计时执行关灯流程");
            // The light is switched off (0) only after the server has accepted the end.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 0, SelectRoom.roomid);

            // For modetype "4", ChargingTime, TimingConditionText, IsTimerExpired and the Proceed
            // button are left as they were, and the WeChat-pricing button is hidden. In other
            // modes the timer text is cleared, ChargingTime is set to 0 and IsTimerExpired to
            // false.
            if (!string.IsNullOrWhiteSpace(SelectRoom.modetype) && SelectRoom.modetype.Equals("4"))
            {
                SelectRoom.ChargeStartVisibility = Visibility.Visible;
                SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
                SelectRoom.ChargeEndCommandVisibility = SelectRoom.ReminderSettingsVisibility = Visibility.Collapsed;
                SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                SelectRoom.WxopenpricingVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectRoom.ChargeStartVisibility = Visibility.Visible;
                SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
                SelectRoom.ChargeEndCommandVisibility = SelectRoom.ReminderSettingsVisibility = Visibility.Collapsed;
                SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
                SelectRoom.TimingConditionText = "";
                SelectRoom.ChargingTime = 0;
                SelectRoom.IsTimerExpired = false;
            }


            #region 结束计费

            // Ending stops the local timer with the same PauseTiming call used by pause.
            SelectRoom.PauseTiming();
            #endregion


        }

        /// <summary>
        /// 继续计费（常用于暂停计费）
        /// </summary>
        private void ActionChargeStartCommand()
        {

            if (SelectRoom == null)
            {
                return;
            }
            if (SelectRoom.pricingmodeflag == 1 &&
                !string.IsNullOrWhiteSpace(SelectRoom.modetype) &&
                SelectRoom.modetype.Equals("3"))
            {
                //隐藏的时候让倒计时结束
                SelectRoom.FixedDurationVisibility = Visibility.Collapsed;

            }

            //根据房间id开始计费
            var startPricingObj = apiRoomBusiness.StartPricing(SelectRoom.roomid);
            if (startPricingObj.Success)
            {
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, startPricingObj, HandCardList, HandCardIsChecked);
            }
            else
            {
                CMessageBox.Show(startPricingObj.Message);
                return;
            }
            //找到灯控编号
            Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",继续计时执行开灯流程");
            // The light is switched back on (1) after the server has accepted the resume.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1, SelectRoom.roomid);

            //操作按钮显示

            if (!string.IsNullOrWhiteSpace(SelectRoom.modetype) && SelectRoom.modetype.Equals("4"))
            {
                SelectRoom.PeriodCountDownVisibility = Visibility.Collapsed;
                SelectRoom.ChargeStartVisibility = Visibility.Collapsed;
                SelectRoom.ChargePauseCommandVisibility = SelectRoom.ChargeEndCommandVisibility = Visibility.Visible;
                SelectRoom.ReminderSettingsVisibility = Visibility.Collapsed;
                SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                SelectRoom.WxopenpricingVisibility = Visibility.Visible;
                SelectRoom.RealTimeCountDownVisibility = Visibility.Visible;
            }
            else
            {
                SelectRoom.ChargeStartVisibility = Visibility.Collapsed;
                SelectRoom.ChargePauseCommandVisibility = SelectRoom.ChargeEndCommandVisibility = Visibility.Visible;
                SelectRoom.ReminderSettingsVisibility = Visibility.Visible;
                SelectRoom.ChargeTextVisibility = Visibility.Visible;
                SelectRoom.RealTimeCountDownVisibility = Visibility.Collapsed;
                SelectRoom.TimingConditionText = "（计时中）";
            }

            //续费
            SelectRoom.StartTiming();

            // For modetype "4", ChargingTime is set in seconds from the room's PricingInfo.mmin;
            // for example, mmin 30 gives 1800. The int cast drops any fraction.
            if (!string.IsNullOrWhiteSpace(SelectRoom.modetype) && SelectRoom.modetype.Equals("4"))
            {
                SelectRoom.mmin = SelectRoom.PricingInfo.mmin;
                SelectRoom.ChargingTime = (int)SelectRoom.mmin * 60;
            }

            #region 续费

            // Refreshing last lets the room display pick up the new timer and button state.
            NewRefreshRoomInfo();
            #endregion
        }
        #endregion

        /// <summary>
        /// 固定金额，选择时长
        /// </summary>
        private void ActionFixedDurationCommand()
        {
            // && binds tighter than ||, so the command runs for pricingmodeflag 1 when modetype is
            // "3" or null. A missing room, any other flag, or any other non-null modetype returns
            // silently.
            if (SelectRoom == null || SelectRoom.pricingmodeflag != 1 ||
                SelectRoom.modetype != null && !SelectRoom.modetype.Equals("3"))
            {
                return;
            }

            // Loads the duration and amount options the user can choose from for this room.
            var res = apiRoomBusiness.getPricingRoomAmt(SelectRoom.roomid);
            if (res.Success)
            {
                List<PricingRoomAmtDto> pricingRoomAmts = res.Data as List<PricingRoomAmtDto>;
                // If Data is not a list of PricingRoomAmtDto, execution falls through to the
                // message at the end, which shows res.Message.
                if (pricingRoomAmts != null)
                {
                    var win = new View.RoomManageFolder.RoomBillingModelDurationSelectView(pricingRoomAmts)
                    {
                        Owner = OwnerWindow
                    };
                    BaseHelper.WindowTopmoust(win);
                    if (win.ShowDialog() == true)
                    {
                        var model = win.DataContext as RoomBillingModelDurationSelectViewModel;
                        // Closing with true but no selected option returns without any change.
                        if (model == null || model.SelectPricingRoomAmt == null)
                        {
                            return;
                        }
                        // The chosen option is stored on the room, and its min value is sent as
                        // text to setProjectRoomFee. A failure returns silently, so the light is
                        // not switched on.
                        SelectRoom.SelectPricingRoomAnt = model.SelectPricingRoomAmt;
                        var res1 = apiRoomBusiness.setProjectRoomFee(SelectRoom.roomid, SelectRoom.SelectPricingRoomAnt.min.ToString());
                        if (!res1.Success)
                        {
                            return;
                        }

                        Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",ActionFixed执行开灯流程");
                        CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1, SelectRoom.roomid);

                        // After the fee is set, the light is switched on and the room list is
                        // reloaded with GetRoomListInfo(0).
                        GetRoomListInfo(0);
                    }
                    // Once the dialog has been shown, the method returns whatever its result; the
                    // message below is reached only for a failed fetch or a reply that is not the
                    // expected list.
                    return;
                }
            }
            CMessageBox.Show(res.Message);
        }
    }
}
