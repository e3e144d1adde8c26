/*
 * Runs the room-list screen's operations on rooms and their items: ordering products, adding
 * clocks, starting and ending clocks, reacting to pushed status updates, re-dispatching, deleting
 * items, reminder settings and reloading stored room state. The product and clock commands first
 * check a permission and fall back to a UserAuth dialog. They then open a modal view owned by
 * OwnerWindow and, on confirmation, call apiRoomBusiness only when
 * CommBusiness.systemParam.IsOnline is true. A successful server result goes to
 * RoomOperationHelper.SetDataSource, after which the item is reselected by billid and the
 * hand-card view or the counts are refreshed. Pushed messages find their room through
 * SelectProject, which sets the shared SelectRoom and SelectRoomDetails that the callers then
 * read.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight.CommandWpf;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VelmeVel.View.RoomManageFolder;
using SeviceLayer;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using Models.ClientModels;
using VelmeVel.View.CheckoutFolder;
using VelmeVel.ViewModel.CheckoutFolder;
using Newtonsoft.Json;
using System.Windows;
using ComBusinessLayer.ClientBusiness;
using System.Windows.Controls;
using System.Threading.Tasks;
using VelmeVel.View.ReservationFolder;
using VelmeVel.PeripheralsHelper;
using VelmeVel.UI;
using VelmeVel.View;
using VelmeVel.ViewModel.CommViewModel;
using System.Text;
using ComBusinessLayer.TransmitBusiness;
using SeviceLayer.AutoMapper;
using VelmeVel.CommControls;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Opens the consumption dialog for the selected room or hand card, adds the chosen
        /// products, then updates hand-card state and counts to match.
        /// </summary>
        private void ActionSelectProductCommand()
        {
            // If the current user lacks the permission, a UserAuth dialog can authorize the
            // action; cancelling it ends the method with nothing changed.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.消费))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.消费);
                if (!userAuth.ShowDialog().Value)
                {
                    return;
                }
            }
            // The selected hand card and true are passed only in hand-card mode; room mode passes
            // no card and false.
            RoomConsumptionOrderView consumptionOrderView = null;
            if (HandCardIsChecked)
            {
                consumptionOrderView = new RoomConsumptionOrderView(SelectRoom, SelectHandCard, true);
            }
            else
            {
                consumptionOrderView = new RoomConsumptionOrderView(SelectRoom, null, false);
            }
            BaseHelper.WindowTopmoust(consumptionOrderView);
            consumptionOrderView.Owner = OwnerWindow;
            // ShowDialog returns bool?, and .Value expects the dialog to have set a result; false
            // means the user cancelled and nothing is added.
            if (!consumptionOrderView.ShowDialog().Value)
            {
                return;
            }
            TabSelectIndex = 0;
            RoomConsumptionOrderViewModel viewModel = consumptionOrderView.DataContext as RoomConsumptionOrderViewModel;
            // Only products with purchaseqty above zero are used. The Where query is deferred, so
            // it is evaluated again each time it is enumerated, both in AddProductV1 and in the
            // closing log entry.
            IEnumerable<t_bi_productDto> list = viewModel.ProductList.Where(i => i.purchaseqty > 0);
            Log4NetService.NotesToFile("商品选择开始");
           
            if (HandCardIsChecked)
            {
                // In hand-card mode the room comes from the dialog's SelectRoomId, not the earlier
                // selection. It is sent to UpdateRooomStatus with 0, and the local roomstatus
                // becomes 4 only if that call succeeds; on failure the message is shown and no
                // products are added.
                SelectRoom = RoomList.FirstOrDefault(i => i.roomid == viewModel.SelectRoomId);
                var result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 0);
                if (result.Success)
                {
                    SelectRoom.roomstatus = 4;
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            ////列表中展示
            if (!RoomOperationHelper.AddProductV1(list,SelectRoom,viewModel.Selectbed,SelectbedId,viewModel.SelectReferees,viewModel.SelectHandCard,false,viewModel.Remark,HandCardList,HandCardIsChecked))
            {
                // When AddProductV1 reports failure, the method stops here and skips the hand-card
                // bookkeeping, the count refresh and the closing log entries.
                return;
            }
            ////这个手牌开房操作是v1版本独有的
            if (viewModel.SelectHandCard != null)
            {
                // If HandCardList has not been loaded yet, it is fetched using the current
                // HandCardNo, SelectHandCardTypeId and HandCardStatus filters and mapped with
                // DtoMapper. A failed or empty result leaves it null, so the lookup below finds
                // nothing and no card is updated.
                if (HandCardList == null)
                {
                    var resultHandCardList = apiHandCardBusiness.GetHandcardList(HandCardNo, SelectHandCardTypeId, HandCardStatus, string.Empty);
                    if (resultHandCardList.Success && resultHandCardList.Data != null)
                    {
                        var handcardList = DtoMapper.Convert<List<GetHandCardListDto>, ObservableCollection<t_handcard_infoDto>>(resultHandCardList.Data as List<GetHandCardListDto>);
                        HandCardList = handcardList;
                    }
                }
                var handCard = HandCardList?.FirstOrDefault(i => i.handcardid == viewModel.SelectHandCard.handcardid);
                if (handCard != null)
                {
                    // Copies the dialog card's status onto the matching list entry.
                    // OpenRoomDateTime is set only when it has no value, so reopening a card keeps
                    // its first opening time.
                    handCard.handcardstatus = viewModel.SelectHandCard.handcardstatus;
                    if (!handCard.OpenRoomDateTime.HasValue)
                    {
                        handCard.OpenRoomDateTime = DateTime.Now;
                    }
                }
            }
            /////这个手牌开房操作是v2版本独有的
            if (HandCardIsChecked && SelectHandCard != null && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
            {
                // A selected hand card that groups further cards in handcardList switches the view
                // to "hand" mode and reselects it; a single card only gets UpdateHandCardInfo.
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
            else if (HandCardIsChecked && SelectHandCard != null)
            {
                UpdateHandCardInfo();
            }

            // SetCount runs only in room mode; the hand-card branches above refresh their own
            // view.
            if (!HandCardIsChecked)
            {
                SetCount();
            }
          
            // Serializing list re-runs the Where query over viewModel.ProductList.
            Log4NetService.NotesToFile("选择的商品" + JsonConvert.SerializeObject(list));
            Log4NetService.NotesToFile("商品选择结束");
        }

        /// <summary>
        /// 加钟
        /// </summary>
        /// <param name="data"></param>
        private void AddClockMethods(AddClockDto data)
        {
            // Dispatcher.Invoke runs the whole body synchronously on the UI thread, so the bound
            // room collections and message boxes are touched there whatever thread calls this
            // method.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Log4NetService.NotesToFile("app端项目：" + data.billid + "加钟开始");
                // SelectProject points SelectRoom and SelectRoomDetails at the item with
                // data.billid. If no item has that billid, SelectRoomDetails ends up null and the
                // check below skips all work.
                SelectProject(data.billid);
                if (SelectRoom.SelectRoomDetails != null)
                {
                    if (CommBusiness.systemParam.IsOnline)
                    {
                        // The billid is captured first so the same item can be reselected from
                        // RoomDetailsList after SetDataSource has run with the server result.
                        string selectbillid = SelectRoom.SelectRoomDetails.billid;
                        // Sends clock status 1 for the item, the same value that
                        // ActionOnClockCommand sends.
                        var result = apiRoomBusiness.UpdateClockStatus(SelectRoom.SelectRoomDetails.billid, 1);
                        if (result.Success)
                        {
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            SelectRoom.SelectRoomDetails = SelectRoom.RoomDetailsList.FirstOrDefault(i => i.billid == selectbillid);
                            if (HandCardIsChecked && SelectHandCard != null)
                            {
                                SelectHandCardCommand(SelectHandCard);
                            }
                        }
                        else
                        {
                            CMessageBox.Show(result.Message);
                            return;
                        }
                    }
                    else
                    {
                        // When offline, only a warning is shown; the local item is left unchanged.
                        CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 3);
                        Log4NetService.NotesToFile("当前断网无法通知加钟消息");                  
                    }
                    Log4NetService.NotesToFile("app端项目：" + SelectRoom.SelectRoomDetails.Name + "加钟结束");
                    TabSelectIndex = 0;
                }
                
            }));
        }

        /// <summary>
        /// 加钟操作
        /// </summary>
        private void AcitonAddClockCommand()
        {
            // Same permission gate as the other clock commands, for the 加钟 permission.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.加钟))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.加钟);
                if (!userAuth.ShowDialog().Value)
                {
                    return;
                }
            }
            if (SelectRoom == null)
            {
                return;
            }
            // The item row is captured before the dialog opens, so the closing log entry can still
            // name it after the selection changes.
            Log4NetService.NotesToFile("项目：" + SelectRoom.SelectRoomDetails.Name + "加钟开始");
            var row = SelectRoom.SourceRoomDetailsList.FirstOrDefault(i => i.billid == SelectRoom.SelectRoomDetails.billid);
            RoomAddClockView addClockView = new RoomAddClockView(SelectRoom.SelectRoomDetails);
            BaseHelper.WindowTopmoust(addClockView);
            addClockView.Owner = OwnerWindow;
            addClockView.ShowDialog();
            if (!addClockView.DialogResult.Value)
            {
                return;
            }
            RoomAddClockViewModel viewModel = addClockView.DataContext as RoomAddClockViewModel;
            if (CommBusiness.systemParam.IsOnline)
            {
                // Sends the item's billid with the project and quantity chosen in the dialog.
                var result = apiRoomBusiness.AddClock(SelectRoom.SelectRoomDetails.billid,viewModel.SelectProject.projectid,viewModel.Qty);
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    // After success the selection moves to the first item in RoomDetailsList, not
                    // necessarily the item that got the clock.
                    SelectRoom.SelectRoomDetails = SelectRoom.RoomDetailsList.FirstOrDefault();
                    SelectRoom.Visibility(SelectRoom.SelectRoomDetails);
                    // In room mode the counts are refreshed; in hand-card mode the current hand
                    // card is reselected instead.
                    if (!HandCardIsChecked)
                    {
                        SetCount();
                    }
                    else
                    {
                        SelectHandCardCommand(SelectHandCard);
                    }
                    RefreshRoomInfo(SelectRoom);
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            else            
            {
                // Offline, nothing is sent and no local data changes; only the warning appears.
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 3);
            }         
            Log4NetService.NotesToFile("项目：" + row.Name + "加钟结束");
        }

        /// <summary>
        /// 项目操作上钟
        /// </summary>
        private void ActionOnClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.上钟))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.上钟);
                if (!userAuth.ShowDialog().Value)
                {
                    return;
                }
            }
            // Requires both a room and a selected item, because the dialog and every later step
            // read SelectRoomDetails.
            if (SelectRoom == null || SelectRoom.SelectRoomDetails == null)
            {
                return;
            }
            Log4NetService.NotesToFile("项目：" + SelectRoom.SelectRoomDetails.Name + "开始上钟");
            var onclockView = new RoomOnClockView(SelectRoom.SelectRoomDetails);
            onclockView.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(onclockView);
            onclockView.ShowDialog();
            if (!onclockView.DialogResult.Value)
            {
                return;
            }
            if (CommBusiness.systemParam.IsOnline)
            {
                string selectbillid = SelectRoom.SelectRoomDetails.billid;
                // Clock status 1 is sent for the selected item; local state changes only after the
                // server confirms.
                var result = apiRoomBusiness.UpdateClockStatus(SelectRoom.SelectRoomDetails.billid, 1);
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    SelectRoom.SelectRoomDetails = SelectRoom.RoomDetailsList.FirstOrDefault(i => i.billid == selectbillid);
                    SelectRoom.Visibility(SelectRoom.SelectRoomDetails);
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardCommand(SelectHandCard);
                    }
                    RefreshRoomInfo(SelectRoom);
                    if (HandCardIsChecked)
                    {
                        SelectHandCardCommand(SelectHandCard);
                    }
                    // Walks RoomDetailsList from the end and passes each item that is selected,
                    // has type 0 and PayStatus 1 to orderBusiness.UpdateOrder. For example, with
                    // three items where only the second matches all three tests, UpdateOrder is
                    // called once.
                    int count = SelectRoom.RoomDetailsList.Count;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (SelectRoom.RoomDetailsList[i].IsSelected == true && SelectRoom.RoomDetailsList[i].type == 0 && SelectRoom.RoomDetailsList[i].PayStatus == 1)
                        {
                            orderBusiness.UpdateOrder(SelectRoom.RoomDetailsList[i]);
                        }
                    }
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            else             
            {
                // Offline, the item's state is not changed locally here, unlike the offline branch
                // of ActionDownClockCommand.
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 3);
                Log4NetService.NotesToFile("当前断网无法通知app开始上钟消息" + SelectRoom.SelectRoomDetails.billid);
            }
            Log4NetService.NotesToFile("项目：" + SelectRoom.SelectRoomDetails.Name + "开始上钟结束");
        }
        /// <summary>
        /// 加钟下钟
        /// </summary>
        private void AddClockDown(List<DownAddClockDto> downAddClockDtos)
        {
            // A null or empty list returns at once.
            if (downAddClockDtos == null || downAddClockDtos.Count == 0)
            {
                return;
            }
            // For each entry, every room is scanned and not just the first match. Any item with
            // the same billid gets times parsed by DateTime.Parse, which throws FormatException on
            // text it cannot read.
            foreach (var item in downAddClockDtos)
            {              
                foreach (var i in RoomList)
                {
                    var roomDetails = i?.RoomDetailsList?.FirstOrDefault(j => j.billid == item.billid);
                    if (roomDetails!=null)
                    {
                        roomDetails.StartDateTime = DateTime.Parse(item.starttime);
                        roomDetails.EndDateTime = DateTime.Parse(item.endtime);
                        roomDetails.State = item.status;
                        // The whole room is serialized and saved as its order content, which is
                        // the same content GetRoomInfo later deserializes back into
                        // t_room_infoDto.
                        var data = JsonConvert.SerializeObject(i);
                        roomBusines.UpdateRoomOrder(new t_room_order()
                        {
                            roomid = i.roomid,
                            sid = CommBusiness.SID,
                            spid = CommBusiness.SPID,
                            content = data,
                        });
                        // isupflag is reset to 0 before UpdateRoomStatus saves the room.
                        i.isupflag = 0;
                        roomBusines.UpdateRoomStatus(i);
                    }                   
                }
            }
        }

        /// <summary>
        /// 操作下钟
        /// </summary>
        private void ActionDownClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.下钟))
            {
                UserAuth userAuth = new UserAuth(EnumPermission.下钟);
                if (!userAuth.ShowDialog().Value)
                {
                    return;
                }
            }
            if (SelectRoom == null || SelectRoom.SelectRoomDetails == null)
            {
                return;
            }
            Log4NetService.NotesToFile("项目：" + SelectRoom.SelectRoomDetails.Name + "开始下钟");
            var downclcokView = new RoomDownClockView(SelectRoom.SelectRoomDetails);
            BaseHelper.WindowTopmoust(downclcokView);
            downclcokView.Owner = OwnerWindow;
            downclcokView.ShowDialog();
            if (!downclcokView.DialogResult.Value)
            {
                return;
            }
            // The dialog's view model is read before the online check because the offline branch
            // uses its EndDateTime.
            var viewModel = downclcokView.DataContext as RoomDownClockViewModel;
            if (CommBusiness.systemParam.IsOnline)
            {
                string selectbillid = SelectRoom.SelectRoomDetails.billid;
                // Clock status 2 is sent; on success the item is reselected by the saved billid,
                // as in the other clock paths.
                var result = apiRoomBusiness.UpdateClockStatus(SelectRoom.SelectRoomDetails.billid, 2);
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    SelectRoom.SelectRoomDetails = SelectRoom.RoomDetailsList.FirstOrDefault(i => i.billid == selectbillid);
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardCommand(SelectHandCard);
                    }
                    RefreshRoomInfo(SelectRoom);
                    int count = SelectRoom.RoomDetailsList.Count;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (SelectRoom.RoomDetailsList[i].IsSelected == true && SelectRoom.RoomDetailsList[i].type == 0 && SelectRoom.RoomDetailsList[i].PayStatus == 1)
                        {
                            orderBusiness.UpdateOrder(SelectRoom.RoomDetailsList[i]);
                        }
                    }                   
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            else            
            {
                // Offline, the end time from the dialog and State 2 are applied locally and the
                // item's visibility is refreshed, even though the server was not told.
                SelectRoom.SelectRoomDetails.EndDateTime = viewModel.EndDateTime;
                SelectRoom.SelectRoomDetails.State = 2;
                SelectRoom.Visibility(SelectRoom.SelectRoomDetails);
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", 3);
                Log4NetService.NotesToFile("当前断网无法通知app开始上钟消息" + SelectRoom.SelectRoomDetails.billid);
            }
        }

        /// <summary>
        /// Applies a pushed project status to the matching item and, for status 1 and 2, updates
        /// the technician records through technicianBusiness.
        /// </summary>
        private void UpdateProjectStatusMethods(UpdateProjectStatusDto data)
        {
            SelectProject(data.billid);
            if (SelectRoom != null && SelectRoom.SelectRoomDetails != null)
            {
                // Status 1 takes the start time from createtime, sets the technician's state to 6
                // and saves that start time for the bill.
                if (data.status == 1)
                {
                    Log4NetService.NotesToFile("单据号" + data.billid + "开始上钟,时间" + data.createtime);
                    SelectRoom.SelectRoomDetails.StartDateTime = data.createtime;                                      
                    technicianBusiness.TechnicianChangeState(SelectRoom.SelectRoomDetails.tid, 6);
                    technicianBusiness.UpdateTechnicianStartClocktime(SelectRoom.SelectRoomDetails.billid, SelectRoom.SelectRoomDetails.StartDateTime.Value);
                }
                else if (data.status == 2)
                {
                    // For status 2, ctype 5 updates the items listed in otherlist through
                    // AddClockDown. Any other ctype sets the selected item's end time, sets the
                    // technician's state to 0 and deletes the technician's order.
                    if (data.ctype == 5)
                    {
                        AddClockDown(data.otherlist);
                    }
                    else
                    {
                        Log4NetService.NotesToFile("单据号"+data.billid+"下钟,时间"+data.endtime);
                        SelectRoom.SelectRoomDetails.EndDateTime = data.endtime;
                        technicianBusiness.TechnicianChangeState(SelectRoom.SelectRoomDetails.tid, 0);
                        technicianBusiness.DeleteTechnicianOrder(SelectRoom.SelectRoomDetails.billid);
                    }
                }
                // State is set to data.status for every status, so values other than 1 and 2 only
                // change State and visibility.
                SelectRoom.SelectRoomDetails.State = data.status;
                SelectRoom.Visibility(SelectRoom.SelectRoomDetails);
                TabSelectIndex = 0;
            }
        }
        /// <summary>
        /// Searches the rooms in order for the first one whose RoomDetailsList holds the billid,
        /// then selects the room whose roomid equals the item's own roomid. If nothing matches,
        /// SelectRoom keeps its earlier value and SelectRoomDetails becomes null.
        /// </summary>
        private void SelectProject(string billid)
        {
            RoomDetailsDto selectdetails = null;
            foreach (var i in RoomList)
            {
                selectdetails = i.RoomDetailsList?.FirstOrDefault(j => j.billid == billid);
                if (selectdetails != null)
                {
                    SelectRoom = RoomList.FirstOrDefault(j => j.roomid == selectdetails.roomid);
                    break;
                }
            }
            if (SelectRoom == null)
            {
                Log4NetService.NotesToFile("未找到单据billid" + billid);
                return;
            }
            SelectRoom.SelectRoomDetails = selectdetails;
            if (SelectRoom.SelectRoomDetails == null)
            {
                Log4NetService.NotesToFile("未找到单据billid" + billid);
                return;
            }
        }
        /// <summary>
        /// Sends the selected item to UpdateProjectStatus again. On success, the item's billid is
        /// replaced by the returned Data as a string and its State is reset to 0.
        /// </summary>
        private void ActionDispatchCommand()
        {
            if (SelectRoom == null || SelectRoom.SelectRoomDetails == null)
            {
                return;
            }
            try
            {
                var result = apiRoomBusiness.UpdateProjectStatus(SelectRoom.SelectRoomDetails);
                if (result.Success)
                {
                    // If Data is null, billid becomes null.
                    SelectRoom.SelectRoomDetails.billid = result.Data?.ToString();
                    SelectRoom.SelectRoomDetails.State = 0;
                    SelectRoom.Visibility(SelectRoom.SelectRoomDetails);
                    CMessageBox.Show("重新派工成功");
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and shown, and State is set to -1; a plain unsuccessful
                // result shows nothing.
                Log4NetService.NotesToFile("派工失败" + ex.Message);
                CMessageBox.Show(ex.Message);
                SelectRoom.SelectRoomDetails.State = -1;
            }
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        private void ActionDeleteCommand()
        {
            // Removes the selected item from the room locally after the user confirms; no
            // permission check or server call is made here.
            if (SelectRoom == null || SelectRoom.SelectRoomDetails == null)
            {
                return;
            }
            var result = CMessageBox.Show("确认删除项目？", "删除", CMessageBoxButton.YesNO);
            if (result == CMessageBoxResult.Yes)
            {
                Log4NetService.NotesToFile("手动删除了项目");
                // The item's technician state is set to 0 before the item is removed.
                technicianBusiness.TechnicianChangeState(SelectRoom.SelectRoomDetails.tid, 0);
                SelectRoom.SourceRoomDetailsList.Remove(SelectRoom.SelectRoomDetails);
                // RoomDetailsList is pointed at the same collection as SourceRoomDetailsList, so
                // both refer to one list after the removal.
                SelectRoom.RoomDetailsList = SelectRoom.SourceRoomDetailsList;
                SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                // Once the room has no items left, ClearRoomInfo clears the displayed room
                // information.
                if (SelectRoom.RoomDetailsList.Count == 0)
                {
                    ClearRoomInfo();
                }
                CMessageBox.ShowSuccess("删除成功", 1);
            }           
        }

        /// <summary>
        /// Edits the selected room's timing reminder; a null dialog result counts as cancel. On
        /// confirmation Duration, LeadTime and TimingReminderFlag are copied onto the room.
        /// </summary>
        private void ActionReminderSettingCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间设置");
                return;
            }
            RoomKeepTimeWarnView roomKeepTimeWarnView = new RoomKeepTimeWarnView(SelectRoom.roomid);
            bool? result = roomKeepTimeWarnView.ShowDialog(OwnerWindow);
            if (result ?? false)
            {
                RoomKeepTimeWarnViewModel viewModel = roomKeepTimeWarnView.DataContext as RoomKeepTimeWarnViewModel;
                SelectRoom.Duration = viewModel.Duration;
                SelectRoom.LeadTime = viewModel.LeadTime;
                SelectRoom.TimingReminderFlag = viewModel.TimingReminderFlag;
            }
        }

        public void RoomKeepTime()
        {
            // Plays the wav file for PlayVoice.WeiZhiFuBillStatus.剩余10分钟提醒.
            PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.剩余10分钟提醒);
        }
        /// <summary>
        /// 获取房间信息
        /// </summary>
        private void GetRoomInfo()
        {
            // Does nothing when RoomList is null.
            if (RoomList != null)
            {
                // The task only hands the work to Dispatcher.Invoke, so the API call and every
                // list change run on the UI thread; the task itself just frees the caller from
                // waiting.
                Task.Factory.StartNew(new Action(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The server list is fetched once and reused for every room.
                        var result = apiAboutBusiness.GetAboutExistByRoomid();
                        for (int i = 0; i < RoomList.Count; i++)
                        {
                            // Reconciles each room's status with the server list. A room with
                            // status 0 whose id is in the list becomes 3, and a room with status 3
                            // whose id is missing becomes 0; each change is saved. If the call
                            // fails, no status changes. For example, with rooms 1 and 2 both at 0
                            // and only room 1 in the list, only room 1 becomes 3.
                            if (RoomList[i].roomstatus == 0 && result.Success)
                            {
                                if ((result.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == RoomList[i].roomid))
                                {
                                    RoomList[i].roomstatus = 3;
                                    roomBusines.UpdateRoomStatus(RoomList[i]);
                                }
                            }
                            else if (RoomList[i].roomstatus == 3 && result.Success && !(result.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == RoomList[i].roomid))
                            {
                                RoomList[i].roomstatus = 0;
                                roomBusines.UpdateRoomStatus(RoomList[i]);
                            }
                           // A stored room order replaces the list entry with its deserialized
                           // content, keeping only the live entry's name.
                           t_room_order roomOrder = roomBusines.GetRoomOrderByRoomId(RoomList[i].roomid);
                            if (roomOrder != null)
                            {
                                t_room_infoDto roomInfo = JsonConvert.DeserializeObject<t_room_infoDto>(roomOrder.content);
                                roomInfo.name = RoomList[i].name;
                                RoomList[i] = roomInfo;
                                RoomList[i].DisplayTName(RoomList[i].SourceRoomDetailsList);
                                // When the replaced room is the selected one, SelectRoom is
                                // pointed at the new object so the selection and the list refer to
                                // the same instance.
                                if (SelectRoom != null && SelectRoom.roomid == roomInfo.roomid)
                                {
                                    //切換完成以後立即更新左上方各種狀態
                                    SelectRoom = roomInfo;
                                    SelectRoom.SelectRoomDetails = SelectRoom.SelectRoomDetails;
                                }
                                // The reconciliation runs again because the replacement carries
                                // its stored roomstatus, which can differ from the value just
                                // fixed.
                                if (RoomList[i].roomstatus == 0 && result.Success)
                                {
                                    if ((result.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == RoomList[i].roomid))
                                    {
                                        RoomList[i].roomstatus = 3;
                                        roomBusines.UpdateRoomStatus(RoomList[i]);
                                    }
                                }
                                else if (RoomList[i].roomstatus == 3 && result.Success && !(result.Data as List<ApiRoomAboutDto>).Any(j => j.roomid == RoomList[i].roomid))
                                {
                                    RoomList[i].roomstatus = 0;
                                    roomBusines.UpdateRoomStatus(RoomList[i]);
                                }
                            }
                        }
                        // In hand-card mode the view is switched back to "hand" mode and the
                        // current card is reselected so it shows the reloaded rooms.
                        if (HandCardIsChecked)
                        {
                            //調用一次手牌換客事件
                            ActionSwitchModeCommand("hand");
                            SelectHandCardAction(SelectHandCard);
                        }
                    }));
                }));
            }
        }
    }
}
