/*
 * Handles the room-status screen's actions for services, gifts, search, pushed updates and room or
 * hand-card selection. Each command reads the selected room or hand card and the checked detail or
 * service rows, then calls apiRoomBusiness. It copies any returned list back onto the room or hand
 * card and reselects it, so the panels and tab counts reload. HandCardIsChecked chooses between
 * room mode and hand-card mode, and most methods branch on it to pick where results go and which
 * refresh runs. Room selection queues SelectRoomCommand and SetCount on the UI dispatcher with
 * isRequestPending raised, which makes SelectRoomCommand skip two of its extra loads.
 */
using ComBusinessLayer.BaseBusiness;
using Models;
using Newtonsoft.Json;
using SeviceLayer;
using VelmeVel.CommControls.CMessageBox;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VelmeVel.ViewModelHelper;
using System.Text.RegularExpressions;
using VelmeVel.UI;

namespace VelmeVel.ViewModel.RoomManageFolder
{
	/// <summary>
	/// 类 RoomListUserControlViewModel 的摘要说明  房态管理
	/// </summary>
	public partial class RoomListUserControlViewModel : BaseViewModel
	{
        /// <summary>
        /// 配送服务
        /// </summary>
        private void ActionServiceDistributionCommand()
        {
            // At least one service row must be checked. The check covers every selected row,
            // whatever its servicestatus.
            if (ServiceList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请选择要配送的服务", CMessageBoxIcon.Information);
                return;
            }
            List<string> list = new List<string>();
            // Only checked rows with servicestatus 0 are sent for distribution. Checked rows in
            // any other status are dropped silently, so the id list can be empty here.
            foreach (var item in ServiceList.Where(i => i.IsSelected && i.servicestatus == 0))
            {
                list.Add(item.onlyid);
            }
            // Both the room id and the hand card id are passed. Either one is null when nothing of
            // that kind is selected, because of the ?. operator.
            var result = apiRoomBusiness.ToService(SelectRoom?.roomid, list, SelectHandCard?.handcardid);
            if (result.Success)
            {
                if (result.Data != null)
                {
                    // The returned service list is stored on the hand card in hand-card mode and
                    // on the selected room otherwise.
                    if (HandCardIsChecked)
                    {
                        //手牌项目赠送后
                        SelectHandCard.SourceRoomServiceList = result.Data as List<t_sale_serviceDto>;
                        SelectHandCard.ServiceList = SourceRoomServiceList?.ToObservableCollection();
                    }
                    else
                    {
                        SelectRoom.SourceRoomServiceList = result.Data as List<t_sale_serviceDto>;
                        SelectRoom.ServiceList = SourceRoomServiceList?.ToObservableCollection();
                    }
                }
                CMessageBox.ShowSuccess("配送成功");
                // Other views holding message counts are told to refresh, if a handler is
                // attached.
                MsgBusiness.UpdateMsgCount?.Invoke();
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Information);
            }

            // The hand card or room is reselected whether or not the call succeeded, so the
            // service list and counts reload from the server either way.
            if (HandCardIsChecked)
            {
                ActionSelectedHandCardCommand(SelectHandCard);
            }
            else
            {
                ActionSelectedRoomCommand(SelectRoom);
            }
        }

        /// <summary>
        /// 取消服务
        /// </summary>
        private void ActionUndoCommand()
        {
            if (ServiceList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请选择要配送的服务", CMessageBoxIcon.Information);
                return;
            }
            List<string> list = new List<string>();
            // Cancelling takes only checked rows whose servicestatus is 1, the mirror of
            // distribution, which takes status 0.
            foreach (var item in ServiceList.Where(i => i.IsSelected && i.servicestatus == 1))
            {
                list.Add(item.onlyid);
            }

            // Every checked row may be in another status, so the filtered list can be empty even
            // after the selection check. In that case the server call is skipped and a message is
            // shown.
            if (list.Count == 0)
            {
                CMessageBox.Show("暂无服务可取消", CMessageBoxIcon.Information);
                return;
            }
            var result = apiRoomBusiness.DelService(SelectRoom?.roomid, list, SelectHandCard?.handcardid);
            if (result.Success)
            {
                if (result.Data != null)
                {
                    if (HandCardIsChecked)
                    {
                        SelectHandCard.SourceRoomServiceList = result.Data as List<t_sale_serviceDto>;
                        SelectHandCard.ServiceList = SourceRoomServiceList?.ToObservableCollection();
                    }
                    else
                    {
                        SelectRoom.SourceRoomServiceList = result.Data as List<t_sale_serviceDto>;
                        SelectRoom.ServiceList = SourceRoomServiceList?.ToObservableCollection();
                    }
                }
                //如果剩余的服务有数据，那么底部显示配送、取消按钮
                if (SourceRoomServiceList != null && SourceRoomServiceList.Count > 0)
                {
                    ServiceButtomVisibility = Visibility.Visible;
                }
                else
                {
                    ServiceButtomVisibility = Visibility.Collapsed;
                }
                // Counts are not refreshed when OperationMode is "2" or in hand-card mode.
                if (CommBusiness.OperationMode != "2" && !HandCardIsChecked)
                {
                    SetCount();
                }
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Information);
            }

            // The hand card or room is reselected on failure too.
            if (HandCardIsChecked)
            {
                ActionSelectedHandCardCommand(SelectHandCard);
            }
            else
            {
                ActionSelectedRoomCommand(SelectRoom);
            }
        }

        /// <summary>
        /// 赠送项目、商品
        /// </summary>
        private void ActionGivingCommand()
        {
            // When the operator lacks the give-room permission, a UserAuth dialog is shown. Only
            // an explicit false result from ShowDialog aborts the gift.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.S_Mobile_GiveRoom))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.S_Mobile_GiveRoom);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            //检查勾选项目
            if (!CheckRoomDetail())
            {
                return;
            }
            // This check and the confirmation below use SelectRoomDetails, the current row, not
            // the set of checked rows. A row of type 1 can be given only when its presentflag is
            // 1.
            if (this.SelectRoomDetails.presentflag != 1 && this.SelectRoomDetails.type == 1)
            {
                CMessageBox.Show("该商品无法赠送,请到后台设置", CMessageBoxIcon.Information);
                return;
            }
            // IsGiving only decides which confirmation text is shown. Both branches make the same
            // GiveProduct call, with no flag here telling giving from cancelling.
            if (!SelectRoomDetails.IsGiving)
            {
                if (CMessageBox.Show($"确认赠送【{SelectRoomDetails.Name}】？", "赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
            else
            {
                if (CMessageBox.Show($"确认取消赠送【{SelectRoomDetails.Name}】？", "取消赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
        }

        /// <summary>
        /// Calls the gift API for the current detail row and refreshes the affected totals. Returns
        /// true only when the call succeeds and returns data; a failed call shows the server
        /// message and returns false.
        /// </summary>
        private bool GiveProduct()
        {
            var result = apiRoomBusiness.GiveProductOrProject(this.SelectRoom?.roomid, this.SelectRoomDetails.onlyid, this.SelectRoomDetails.billid, this.SelectHandCard?.handcardid, 0);
            if (result.Success)
            {
                if (result.Data != null)
                {
                    // RoomOperationHelper.SetDataSource copies the result into the room or hand
                    // card, using the selected bed id and the current mode.
                    RoomOperationHelper.SetDataSource(this.SelectRoom, this.SelectbedId, result, this.HandCardList, this.HandCardIsChecked);
                    if (!HandCardIsChecked && SelectRoom != null)
                    {
                        NewRefreshRoomInfo();
                        //是拼房，需再次去刷新页面；
                        if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                        {
                            RefreshData();
                        }
                        else
                        {
                            SelectRoom.DActualPrice = SelectDetailsList.Sum(i => i.ActualPrice);
                        }
                        // TotalAmount is the sum of ActualPrice over every detail row of every
                        // room, formatted with two decimals; for example, rooms totalling 12.5 and
                        // 30 give "42.50". If RoomList is null, TotalAmount becomes null.
                        TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                    }
                    else if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(this.SelectHandCard);
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Information);
                return false;
            }

        }

        /// <summary>
        /// Validates the checked detail rows before a gift. Returns false with a message if none is
        /// checked. The loop stops at the first checked row with PayStatus 1, so only that row's
        /// name is reported.
        /// </summary>
        private bool CheckRoomDetail()
        {
            if (SelectDetailsList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请选择赠送的项目或者商品", CMessageBoxIcon.Information);
                return false;
            }

            foreach (var item in SelectDetailsList.Where(i => i.IsSelected).ToList())
            {
                if (item.PayStatus == 1)
                {
                    CMessageBox.Show("商品" + item.Name + "已经支付,无法操作", CMessageBoxIcon.Information);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 更新预约、等待中数量
        /// </summary>
        /// <param name="isopen"></param>
        private void UpdateStaysOpen(string isopen)
        {
            // The argument is compared as the exact string "true". Only in room mode does that
            // path also reselect the room, which reloads its counts. Otherwise the panel opens
            // with its second flag set only when a hand card is open in hand-card mode.
            if (isopen == "true" && RoomIsChecked)
            {
                OpenVisibility(true, false);
                ActionSelectedRoomCommand(SelectRoom);
            }
            else
            {
                if (HandCardIsChecked && HandCardIsOpen)
                {
                    OpenVisibility(true, true);
                }
                else
                {
                    OpenVisibility(true, false);
                }
            }
        }

        /// <summary>
        /// 选中页签
        /// </summary>
        /// <param name="index"></param>
        private void SelectTabMsgActio(int index)
        {
            TabSelectIndex = index;
        }

        private void ActionSearchRoomListCommand()
        {
            // While IsRefresh is set the search is ignored, so overlapping list reloads are not
            // started.
            if (IsRefresh)
            {
                return;
            }
            if (RoomVisibility == Visibility.Visible)
            {
                // The pattern accepts an optional minus, digits, dots, and up to three trailing
                // digits. Any such input longer than 8 characters clears RoomName and stops
                // without searching. For example, "123456789" matches and has length 9, so it is
                // cleared; "12345678" and "A101" both go on to RefreshData.
                Regex regex = new Regex("^(-?[0-9]*[.]*[0-9]{0,3})$");
                if (!string.IsNullOrWhiteSpace(RoomName) && regex.IsMatch(RoomName) && RoomName.Length > 8)
                {
                    RoomName = "";
                    return;
                }
                RefreshData();
            }
            else
            {
                // When the room list is hidden, the search applies to hand cards. The view
                // switches to hand mode, reselects the current card and marks it as not open.
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
                HandCardIsOpen = false;
            }

        }

        /// <summary>
        /// 不存在则查询数据库 ，存在则筛选
        /// </summary>
        private void ActionSearchCommand()
        {
            currentPage = 1;

            if (IsRefresh)
            {
                return;
            }
            if (RoomVisibility == Visibility.Visible)
            {
                Regex regex = new Regex("^(-?[0-9]*[.]*[0-9]{0,3})$");
                if (!string.IsNullOrWhiteSpace(RoomName) && regex.IsMatch(RoomName) && RoomName.Length > 8)
                {
                    RoomName = "";
                    return;
                }
                RefreshData();
            }
            else
            {
                ActionSwitchModeCommand("hand");
                // When the hand-card search leaves exactly one card, that card is selected
                // automatically. A card with handcardstatus 0 goes straight to the open-card flow;
                // any other status just opens the panel.
                if (HandCardList != null && HandCardList.Count == 1)
                {
                    SelectHandCard = HandCardList.FirstOrDefault();
                    if (HandCardList.FirstOrDefault().handcardstatus == 0)
                    {
                        ActionHandCardOpenManageCommand();
                    }
                    else
                    {
                        OpenVisibility(true, false);
                    }
                }
                ActionSelectedHandCardCommand(SelectHandCard);

                // Focusing and selecting all the search text lets the next typed or scanned value
                // replace the previous one.
                Searchtextbox?.Focus();
                Searchtextbox?.SelectAll();
            }
        }

        /// <summary>
        /// 更新房间信息
        /// </summary>
        private void RefreshRoomInfo(string msg)
        {
            // The list is reloaded before the message is read, so a bad or empty message still
            // refreshes the screen.
            RefreshData();
            if (!string.IsNullOrWhiteSpace(msg))
            {
                Log4NetService.NotesToFile("收到后台推送房间开关灯信息");
                try
                {
                    // The payload type is chosen by text: JSON containing "OperationMode" is read
                    // as a room record, and anything else as a light-control project. Only one of
                    // the two variables is filled, so each message also writes one of the two "not
                    // found" logs below for the other branch.
                    bool optionmode = msg.Contains("OperationMode");
                    t_sale_projectDto lightctrlitem = null;
                    t_room_infoDto roomItem = null;
                    GetRoomListDto receiveroomitem = null;  
                    if (optionmode)
                    {
                       receiveroomitem = JsonConvert.DeserializeObject<GetRoomListDto>(msg);
                    }
                    else
                    {
                        lightctrlitem = JsonConvert.DeserializeObject<t_sale_projectDto>(msg);
                    }
                    if (receiveroomitem != null)
                    {
                        // The room is looked up in a fresh room list from roomBusines with all
                        // four filters empty, not in the on-screen RoomList.
                        roomItem = roomBusines.GetRoomList("", "", "", "").FirstOrDefault(c => c.roomid == receiveroomitem.roomid);
                        if (roomItem != null)
                        {
                             // With no pricing entries, the light is switched off when the pricing
                             // mode type is 4. Otherwise it is switched off once the system time
                             // has reached yjendtime; with no yjendtime nothing is done.
                             if (receiveroomitem.pricinglist == null || (receiveroomitem.pricinglist != null && receiveroomitem.pricinglist.Count() == 0))
                             {
                                if(receiveroomitem.PricingInfo !=null && receiveroomitem.PricingInfo.modetype == 4)
                                {
                                    Log4NetService.NotesToFile($"房间：{roomItem.name},灯控编号：{roomItem.lampnum},推送房间执行关灯流程");
                                    CommBusiness.OpenCloseLight(roomItem.lampport, roomItem.lampnum, 0, roomItem.roomid);
                                }
                                else
                                {
                                    if(receiveroomitem.yjendtime != null)
                                    {
                                        if (CommBusiness.GetSystemDateTime() >= receiveroomitem.yjendtime.Value)
                                        {
                                            Log4NetService.NotesToFile($"房间：{roomItem.name},灯控编号：{roomItem.lampnum},推送房间执行关灯流程");
                                            CommBusiness.OpenCloseLight(roomItem.lampport, roomItem.lampnum, 0, roomItem.roomid);
                                        }
                                    }
                                    
                                }
                             }
                             else
                             {
                                if(receiveroomitem.projectlist != null)
                                {
                                    var datetime = CommBusiness.GetSystemDateTime();
                                    foreach (RoomProjectDto proitem in receiveroomitem.projectlist)
                                    {
                                        // With pricing entries, the light is switched on for the
                                        // first project whose jfflag is 1 and whose start-to-end
                                        // window contains the current system time. The loop stops
                                        // there, so the light is switched at most once per
                                        // message.
                                        if (proitem.jfflag == 1 && datetime >= proitem.starttime.Value && datetime <= proitem.endtime.Value)
                                        {
                                            Log4NetService.NotesToFile($"房间：{roomItem.name},灯控编号：{roomItem.lampnum},推送房间执行开灯流程");
                                            CommBusiness.OpenCloseLight(roomItem.lampport, roomItem.lampnum, 1, roomItem.roomid);
                                            break;
                                        }
                                    }
                                }
                                
                             }
                        }
                        else
                        {
                            Log4NetService.NotesToFile($"未找到相应的房间，灯光操作失败！");
                        }

                    }
                    else
                    {
                        Log4NetService.NotesToFile($"未找到相应的房间！");
                    }
                    
                    if (lightctrlitem != null)
                    {
                        // Light-control messages are matched against the in-memory RoomList, so a
                        // room missing from the current filtered list is only logged.
                        roomItem = RoomList.FirstOrDefault(c => c.roomid == lightctrlitem.roomid);

                        if (roomItem != null)
                        {
                            // An end time no later than two seconds from now counts as ended and
                            // switches the light off. For example, an end time one second ahead
                            // turns the light off, while one three seconds ahead turns it on.
                            if (lightctrlitem.endtime <= CommBusiness.GetSystemDateTime().AddSeconds(2))
                            {
                                Log4NetService.NotesToFile($"房间：{roomItem.name},灯控编号：{roomItem.lampnum},推送执行关灯流程");
                                CommBusiness.OpenCloseLight(roomItem.lampport, roomItem.lampnum, 0, roomItem.roomid);
                            }
                            else
                            {
                                Log4NetService.NotesToFile($"房间：{roomItem.name},灯控编号：{roomItem.lampnum},推送执行开灯流程");
                                CommBusiness.OpenCloseLight(roomItem.lampport, roomItem.lampnum, 1, roomItem.roomid);
                            }
                        }
                        else
                        {
                            Log4NetService.NotesToFile($"未找到相应的房间，灯光操作失败！");
                        }
                    }
                    else
                    {
                        Log4NetService.NotesToFile($"未找到相应的开灯项目！");
                    }
                }
                catch (Exception ex)
                {
                    // Any error in parsing or light control is only logged. The hand-card refresh
                    // below still runs.
                    Log4NetService.NotesToFile("转换为开灯推送信息异常:" + ex.Message);
                }
            }
            // In hand-card mode the view is switched back to hand mode after RefreshData and the
            // current card is reselected.
            if (HandCardIsChecked)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 修改手牌状态
        /// </summary>
        /// <param name="handcardid"></param>
        private void UpdateHandCardStatus(string handcardid)
        {
            if (HandCardList == null)
            {
                return;
            }
            // The matching card is reset to status 0 and its inner handcardList is cleared. In
            // hand-card mode the current card's panel is then redrawn.
            var item = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (item != null)
            {
                item.handcardstatus = 0;
            }
            item?.handcardList?.Clear();

            if (HandCardIsChecked)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// Sets the matching card to status 1 only. Unlike UpdateHandCardStatus, it clears nothing
        /// and does not refresh the view; an unknown id or a null list does nothing.
        /// </summary>
        private void UpdateHandCardStatusZY(string handcardid)
        {
            if (HandCardList == null)
            {
                return;
            }
            var item = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (item != null)
            {
                item.handcardstatus = 1;
            }
        }


        /// <summary>
        /// 房间状态条件选中
        /// </summary>
        /// <param name="status"></param>
        private void ActionRoomStatusSearchQueryCommand(string status)
        {
            // The filter is stored first so that the search that follows reads it. The current
            // page is not reset on this path.
            RoomStatus = status;
            ActionSearchRoomListCommand();
        }
        /// <summary>
        /// 手牌状态条件选中
        /// </summary>
        /// <param name="status"></param>
        private void ActionHandCardStatusSearchQueryCommand(string status)
        {
            HandCardStatus = status;
            ActionSearchRoomListCommand();
        }
        /// <summary>
        /// 选中房间列表
        /// </summary>
        /// <param name="selectRoom"></param>
        private void ActionSelectedRoomCommand(t_room_infoDto selectRoom)
        {
            // The panel opens at once, but the selection itself is queued: a pool task invokes it
            // on the UI dispatcher at Background priority. The method returns before
            // SelectRoomCommand and SetCount have run.
            OpenVisibility(true, true);
            Task.Factory.StartNew(() => { 
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // While isRequestPending is true, SelectRoomCommand skips reloading the about
                    // list and skips the about-status load for status-0 rooms. SetCount then fills
                    // the counts after selection.
                    isRequestPending = true;
                    SelectRoomCommand(selectRoom, true);
                    SetCount();
                    isRequestPending = false;
                }), System.Windows.Threading.DispatcherPriority.Background);
            
            });
        }

        /// <summary>
        /// 设置页面数量
        /// </summary>
        private void SetCount()
        {
            // SelectRoom must be set, because its roomid is read directly. Each counter label
            // shows its count in brackets only when the count is above zero; for example, xfcount
            // 3 gives the consumption label followed by "(3)", and 0 gives the bare label.
            var result = apiRoomBusiness.GetRoomNavigationCount(SelectRoom.roomid);
            if (result.Success)
            {
                // A successful call with no data leaves all three labels unchanged.
                if (result.Data == null)
                    return;
                var mode = result.Data as RoomNavigationDto;
                if (mode.xfcount > 0)
                {
                    ConsumptionCount = $"消费({mode.xfcount})";
                }
                else
                {
                    ConsumptionCount = $"消费";
                }

                if (mode.fwcount > 0)
                {
                    ServiceCount = $"服务({mode.fwcount})";
                }
                else
                {
                    ServiceCount = $"服务";
                }
   
                //预约/等待
                if (mode.yycount > 0)
                {
                    AboutCount = $"预约/等待({mode.yycount})";
                }
                else
                {
                    AboutCount = $"预约/等待";
                }
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// 拼房选择房间
        /// </summary>
        /// <param name="roomid"></param>
        private void ActionSelectedAlRoomCommand(string roomid)
        {
            // If the id is not in RoomList, null is passed and SelectRoomCommand hides the panel.
            t_room_infoDto selectRoom = RoomList.FirstOrDefault(i => i.roomid == roomid);

            SelectRoomCommand(selectRoom,true);
        }

        /// <summary>
        /// 选中房间
        /// </summary>
        /// <param name="selectRoom"></param>
        /// <param name="isRefresh"></param>
        private void SelectRoomCommand(t_room_infoDto selectRoom,bool isRefresh = false)
        {
            if (selectRoom == null)
            {
                OpenVisibility(false, false);
                return;
            }
            // Deposit and group-buy buttons are hidden first, because only status 4, or status 5
            // for group-buy, turns them back on. A roomstatus outside 0 to 5 keeps the other
            // button states from the previous selection.
            SecurityDepositVisibility = Visibility.Collapsed;
            TuanGouVisibility = Visibility.Collapsed;

            if (selectRoom.roomstatus == 0 || selectRoom.roomstatus == 3)
            {
                OpenRoomVisibility = Visibility.Visible;
                AppointmentVisibility = Visibility.Visible;//修改为普通房，都在预约显示
                SetDirtyRoomVisibility = Visibility.Visible;
                CleanFinishVisibility = Visibility.Collapsed;

                SetMaintenanceVisibility = Visibility.Visible;
                CompleteMaintenanceVisibility = Visibility.Collapsed;
                InGuestVisibility = Visibility.Collapsed;
            }
            else if (selectRoom.roomstatus == 1)
            {
                OpenRoomVisibility = Visibility.Collapsed;
                AppointmentVisibility = Visibility.Visible;
                SetDirtyRoomVisibility = Visibility.Collapsed;
                CleanFinishVisibility = Visibility.Visible;

                SetMaintenanceVisibility = Visibility.Visible;
                CompleteMaintenanceVisibility = Visibility.Collapsed;
                InGuestVisibility = Visibility.Collapsed;
            }
            else if (selectRoom.roomstatus == 2)
            {
                OpenRoomVisibility = Visibility.Collapsed;
                AppointmentVisibility = Visibility.Collapsed;
                SetDirtyRoomVisibility = Visibility.Visible;
                CleanFinishVisibility = Visibility.Collapsed;

                SetMaintenanceVisibility = Visibility.Collapsed;
                CompleteMaintenanceVisibility = Visibility.Visible;
                InGuestVisibility = Visibility.Collapsed;
            }
            else if (selectRoom.roomstatus == 4)
            {
                InGuestVisibility = Visibility.Visible;
                AppointmentVisibility = Visibility.Visible;
                // The deposit button appears for status 4 only when the store's chescardflag is 1.
                SecurityDepositVisibility = CommBusiness.systemParam.StoreInfo.chescardflag == 1 ? Visibility.Visible : Visibility.Collapsed;
                OpenRoomVisibility = Visibility.Collapsed;
                SetDirtyRoomVisibility = Visibility.Collapsed;
                CleanFinishVisibility = Visibility.Collapsed;

                SetMaintenanceVisibility = Visibility.Collapsed;
                CompleteMaintenanceVisibility = Visibility.Collapsed;
                TuanGouVisibility = Visibility.Visible;
            }
            else if (selectRoom.roomstatus == 5)
            {
                InGuestVisibility = Visibility.Visible;
                AppointmentVisibility = Visibility.Collapsed;
                OpenRoomVisibility = Visibility.Collapsed;
                SetDirtyRoomVisibility = Visibility.Collapsed;
                CleanFinishVisibility = Visibility.Collapsed;

                SetMaintenanceVisibility = Visibility.Collapsed;
                CompleteMaintenanceVisibility = Visibility.Collapsed;
                TuanGouVisibility = Visibility.Visible;
            }

            SelectRoom = selectRoom;
            //绑定床位信息
            if (selectRoom.BedList == null)
            {
                // The bed list is fetched on a worker and awaited, then stored on the room, so
                // later selections of this room take the cached path below.
                Task.Factory.StartNew(() =>
                {
                    var result = apiRoomBusiness.GetRoomBed(selectRoom.roomid);
                    if (result.Success)
                    {
                        selectRoom.BedList = (result.Data as List<t_room_bedDto>).ToObservableCollection();
                    }
                }).Wait();
                
                SelectRoomBedList = SelectRoom?.BedList.ToObservableCollection<object>();
                // The list holds objects so that an anonymous "all" entry with bedid "0" can sit
                // in front of the typed beds. Selecting bed id "0" makes that entry the default.
                SelectRoomBedList?.Insert(0, new { bedid = "0", name = "全部" });
                SelectbedId = "0";
            }
            else
            {
                SelectRoomBedList = SelectRoom?.BedList.ToObservableCollection<object>();
                // On the cached path the list is rebuilt from BedList, and each item's bedid
                // property is read through reflection to check for an existing "0" entry before
                // inserting another.
                if (SelectRoomBedList.FirstOrDefault(i => i.GetType().GetProperty("bedid").GetValue(i).ToString() == "0") == null)
                {
                    SelectRoomBedList?.Insert(0, new { bedid = "0", name = "全部" });
                }
                SelectbedId = "0";
            }
            OptionsVisibility = Visibility.Collapsed;//防止选房间时仍然打开开案的面板

            if (TabSelectIndex == 2 && !isRequestPending)
            {
                GetAboutList();
            }
            // Status-3 rooms always load their about status. Status-0 rooms do so only when the
            // selection is not coming from ActionSelectedRoomCommand.
            if (selectRoom.roomstatus == 3 || (selectRoom.roomstatus == 0 && !isRequestPending))
            {
                RoomAboutStatusMethods();
            }

            // A room whose roomidlist has more than one id is a shared room; its id list is shown
            // and its shared-room panel made visible.
            if (selectRoom.roomidlist != null && selectRoom.roomidlist.Count > 1)
            {
                selectRoom.DispalyRoomidlist = selectRoom.roomidlist;
                selectRoom.AlRoomVisibility = Visibility.Visible;
            }
            else
            {
                selectRoom.AlRoomVisibility = Visibility.Collapsed;
            }

            // Bed management is shown only in OperationMode "0" when chescardflag is 0.
            if (CommBusiness.OperationMode == "0" && CommBusiness.systemParam.StoreInfo.chescardflag == 0)
            {
                BedManageVisibility = Visibility.Visible;
            }
            else
            {
                BedManageVisibility = Visibility.Collapsed;
            }
            if (SourceRoomServiceList != null && SourceRoomServiceList.Count > 0)
            {
                ServiceButtomVisibility = Visibility.Visible;
            }
            else
            {
                ServiceButtomVisibility = Visibility.Collapsed;
            }
            SelectDetailsList = SelectRoom.RoomDetailsList;
            if (SelectDetailsList!=null)
            {
                SelectRoomDetails = SelectDetailsList.FirstOrDefault();
            }
            // With no services on the room, Servicestatus is set to "-1"; otherwise it keeps its
            // previous value.
            ServiceList = SelectRoom.ServiceList;
            if (ServiceList == null || ServiceList.Count == 0)
            {
                Servicestatus = "-1";
            }
        }

        /// <summary>
        /// 手牌点击事件
        /// </summary>
        /// <param name="selecthandcard"></param>
        private void ActionSelectedHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            // A null card is ignored. HandCardIsOpen is set before SelectHandCardAction runs. The
            // detail rows are then read from SelectHandCard as it stands after that call, and the
            // first row becomes the current one.
            if (selecthandcard == null)
            {
                return;
            }
            HandCardIsOpen = true;
            SelectHandCardAction(selecthandcard);
            SelectDetailsList = SelectHandCard.RoomDetailsList;
            if (SelectDetailsList != null)
            {
                SelectRoomDetails = SelectDetailsList.FirstOrDefault();
            }
        }
    }
}
