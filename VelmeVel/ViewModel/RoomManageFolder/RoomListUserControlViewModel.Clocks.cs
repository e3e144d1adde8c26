/*
 * Handles the room list's product ordering and its technician clock actions: start clock, add
 * clock, end clock, re-dispatch, delete, timing reminders and light-off. Most user commands follow
 * the same sequence. A permission check falls back to a UserAuth dialog, then a modal dialog owned
 * by OwnerWindow collects input. When online, apiRoomBusiness is called, and a successful result
 * goes to SetDataSource before either the hand-card view or the room view is refreshed.
 * AddClockMethods and UpdateProjectStatusMethods apply pushed updates by billid through
 * SelectProject. All of these read and replace the shared SelectRoom, SelectRoomDetails,
 * SelectHandCard, HandCardIsChecked and TabSelectIndex state.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using static VelmeVel.ViewModelHelper.RoomOperationHelper;
using GalaSoft.MvvmLight.CommandWpf;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 选择商品
        /// </summary>
        private void ActionSelectProductCommand()
        {
            // Without the 卡项退卡 permission a UserAuth dialog is shown, and the method returns early
            // only when that dialog's result is false.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.卡项退卡))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.卡项退卡);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // When the system parameter ProductOrderStyle is exactly "1", the card-consumption
            // order flow runs instead of the dialog below, and none of the total or refresh steps
            // after it run on this path.
            if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.ProductOrderStyle) && CommBusiness.systemParam.ProductOrderStyle.Equals("1"))
            {
                CardConsumptionOrder(SelectRoom);
                return;
            }

            RoomConsumptionOrderView roomConsumptionOrderView = null;
            // Hand-card mode decides whether the order dialog is bound to SelectHandCard with
            // true; otherwise only the room is passed, with a null card and false.
            if (HandCardIsChecked)
            {
                roomConsumptionOrderView = new RoomConsumptionOrderView(SelectRoom, SelectHandCard, true);
            }
            else
            {
                roomConsumptionOrderView = new RoomConsumptionOrderView(SelectRoom, null, false);
            }
            BaseHelper.WindowTopmoust(roomConsumptionOrderView);
            roomConsumptionOrderView.Owner = OwnerWindow;
            // Cancelling leaves all state untouched; after confirmation the first tab is
            // reselected before the order is applied.
            if (roomConsumptionOrderView.ShowDialog() == false)
            {
                return;
            }

            this.TabSelectIndex = 0;

            // The dialog's view model is read after it closes to get the chosen products, room,
            // bed, referees, hand card and remark.
            RoomConsumptionOrderViewModel roomConsumptionOrderViewModel = roomConsumptionOrderView.DataContext as RoomConsumptionOrderViewModel;

            // Only products with a purchase quantity above zero go on; for example, quantities 2,
            // 0 and 1 leave two items.
            var selectList = roomConsumptionOrderViewModel.SelectProductList?.Where(i => i.purchaseqty > 0);

            Log4NetService.NotesToFile("商品选择开始");
            // Outside operation mode "2", a room picked inside the dialog replaces SelectRoom, so
            // AddProductV1 and the later refresh act on that room.
            if (CommBusiness.OperationMode != "2" && roomConsumptionOrderViewModel.SelectRoomId != null)
            {
                SelectRoom = this.RoomList.FirstOrDefault(i => i.roomid == roomConsumptionOrderViewModel.SelectRoomId);
            }
            // AddProductV1 runs only when at least one product remains, and a false result stops
            // here, leaving totals and hand-card state as they were.
            if (selectList.Any() && !AddProductV1(selectList, SelectRoom, roomConsumptionOrderViewModel.Selectbed, this.SelectbedId, roomConsumptionOrderViewModel.SelectReferees, roomConsumptionOrderViewModel.SelectHandCard, false, roomConsumptionOrderViewModel.Remark, HandCardList, HandCardIsChecked))
            {
                return;
            }
            // The total is the ActualPrice sum over every detail row of every room, formatted with
            // two decimals; for example, 120 and 35.5 give "155.50". It is null when RoomList is
            // null.
            TotalAmount = (RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)))?.ToString("#0.00");
            if (roomConsumptionOrderViewModel.SelectHandCard != null)
            {
                // If the hand-card list was never loaded, it is fetched from the web API with the
                // current filters and paging so the card's new status can be written into it.
                if (HandCardList == null)
                {
                    BusinessResult businessResult = apiHandCardBusiness.GetHandcardList(HandCardNo, SelectHandCardTypeId, HandCardStatus, currentPage, pagesize, "");

                    if (businessResult.Success && businessResult.Data != null)
                    {
                        ObservableCollection<t_handcard_infoDto> HandCardData = DtoMapper.Convert<List<GetHandCardListDto>, ObservableCollection<t_handcard_infoDto>>(businessResult.Data as List<GetHandCardListDto>);
                        this.HandCardList = HandCardData;
                    }
                }
                // The matching card takes the status from the dialog, and its open time is set to
                // now only when it has none, so a card already open keeps its first start time.
                t_handcard_infoDto findHandCard = HandCardList?.FirstOrDefault(i => i.handcardid == roomConsumptionOrderViewModel.SelectHandCard.handcardid);
                if (findHandCard != null)
                {
                    findHandCard.handcardstatus = roomConsumptionOrderViewModel.SelectHandCard.handcardstatus;
                    if (findHandCard.OpenRoomDateTime == null)
                    {
                        findHandCard.OpenRoomDateTime = DateTime.Now;
                    }
                }
                SelectHandCardAction(SelectHandCard);
            }
            // A hand card with a non-empty handcardList switches the view to "hand" mode before
            // being reselected; any other selected card only has its info updated.
            if (HandCardIsChecked && SelectHandCard != null && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
            else if (HandCardIsChecked && SelectHandCard != null)
            {
                UpdateHandCardInfo();
            }
            // In room mode the counts are recomputed, and the full data set is reloaded only when
            // the room groups more than one room id. The room is then reselected so its detail
            // rows are shown again.
            if (!HandCardIsChecked)
            {
                SetCount();
                if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                {
                    RefreshData(false);
                }
                SelectRoomCommand(SelectRoom, false);
            }

            Log4NetService.NotesToFile("选择的商品" + JsonConvert.SerializeObject(selectList));
            Log4NetService.NotesToFile("商品选择结束");
        }

        /// <summary>
        /// 加钟方法
        /// </summary>
        /// <param name="data"></param>
        private void AddClockMethods(AddClockDto data)
        {
            // Runs through the WPF dispatcher so the bound properties and collections it changes
            // are updated on the UI thread, whichever thread delivers the AddClockDto.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Log4NetService.NotesToFile("app端项目：" + data.billid + "加钟开始");
                // SelectProject sets SelectRoom and SelectRoomDetails from the billid, and
                // everything below runs only if a detail row is selected afterwards.
                SelectProject(data.billid);
                if (SelectRoomDetails != null)
                {
                    if (CommBusiness.systemParam.IsOnline)
                    {
                        // Clock status 1 is sent for the bill, the same call the start-clock
                        // command makes, and a successful result is handed to SetDataSource to
                        // rebuild the lists.
                        BusinessResult businessResult = apiRoomBusiness.UpdateClockStatus(SelectRoomDetails.billid, 1, 0);
                        if (businessResult.Success)
                        {
                            SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                            if (HandCardIsChecked && SelectHandCard != null)
                            {
                                SelectHandCardAction(SelectHandCard);
                            }
                            else
                            {
                                NewRefreshRoomInfo();
                            }
                        }
                        else
                        {
                            // On failure the server message is shown, and the closing log and tab
                            // reset are skipped.
                            CMessageBox.Show(businessResult.Message, iconKeys: "");
                            return;
                        }
                    }
                    else
                    {
                        // When offline, nothing is sent or changed locally: a warning is shown and
                        // logged, and the tab is still reset below.
                        CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", iconType: 3);
                        Log4NetService.NotesToFile("当前断网无法通知加钟消息");
                    }
                    Log4NetService.NotesToFile("app端项目：" + SelectRoomDetails.Name + "加钟结束");
                    TabSelectIndex = 0;
                }
            });
        }
        /// <summary>
        /// 设置加钟Command
        /// </summary>
        private void AcitonAddClockCommand()
        {
            //加钟权限判断
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.加钟))
            {
                // Without the 加钟 permission, a UserAuth dialog must return a non-false result
                // before the add-clock dialog opens.
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.加钟);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            Log4NetService.NotesToFile("项目：" + SelectRoomDetails.Name + "加钟开始");
            // The matching row is captured before the dialog, so the closing log names the
            // original item even after SelectRoomDetails is moved to the first row below.
            RoomDetailsDto roomDetailsDto = SelectDetailsList.FirstOrDefault(i => i.billid == SelectRoomDetails.billid);
            RoomAddClockView roomAddClockView = new RoomAddClockView(SelectRoomDetails);
            BaseHelper.WindowTopmoust(roomAddClockView);
            roomAddClockView.Owner = OwnerWindow;
            roomAddClockView.ShowDialog();
            if (roomAddClockView.DialogResult == false)
            {
                return;
            }
            RoomAddClockViewModel roomAddClockViewModel = roomAddClockView.DataContext as RoomAddClockViewModel;
            if (CommBusiness.systemParam.IsOnline)
            {
                // The project and quantity chosen in the dialog are sent against the current bill
                // id.
                BusinessResult businessResult = apiRoomBusiness.AddClock(SelectRoomDetails.billid, roomAddClockViewModel.SelectProject.projectid, roomAddClockViewModel.Qty, 0);
                if (businessResult.Success)
                {
                    SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                    // After the rebuild, the selection moves to the first detail row of the hand
                    // card or the room, and the button visibility follows that row.
                    if (HandCardIsChecked)
                    {
                        SelectRoomDetails = SelectHandCard.RoomDetailsList.FirstOrDefault();
                    }
                    else
                    {
                        SelectRoomDetails = SelectRoom.RoomDetailsList.FirstOrDefault();
                    }
                    ButtonVisibility(SelectRoomDetails);
                    TotalAmount = (RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)))?.ToString("#0.00");
                    //打印加钟单
                    PrintProjectInfo(SelectRoomDetails, false);
                    // Room mode recomputes counts and reloads room info, while hand-card mode
                    // reselects the card instead.
                    if (!HandCardIsChecked)
                    {
                        SetCount();
                        NewRefreshRoomInfo();
                    }
                    else
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                }
                else
                {
                    CMessageBox.Show(businessResult.Message, iconKeys: "");
                    return;
                }
            }
            else
            {
                // When offline, the dialog's choices are discarded: nothing is sent or stored,
                // only a warning is shown, and the closing log still runs.
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", iconType: 3);
            }
            Log4NetService.NotesToFile("项目：" + roomDetailsDto.Name + "加钟结束");
        }
        /// <summary>
        /// Starts the clock for the selected row. It needs the 上钟 permission, a technician code on
        /// the row and confirmation in RoomOnClockView. Online it reports status 1 and reloads,
        /// while offline it only warns.
        /// </summary>
        private void ActionOnClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.上钟))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.上钟);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            // The order of the two checks matters: a non-null row with a blank tcode gets a
            // localized message, and a null row then returns silently.
            if (SelectRoomDetails != null && string.IsNullOrWhiteSpace(SelectRoomDetails.tcode))
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg18, ""));
                return;
            }
            if (SelectRoomDetails == null)
            {
                return;
            }

            Log4NetService.NotesToFile("项目：" + SelectRoomDetails.Name + "开始上钟");
            Window roomOnClockView = new RoomOnClockView(SelectRoomDetails);
            roomOnClockView.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(roomOnClockView);
            roomOnClockView.ShowDialog();
            if (roomOnClockView.DialogResult == false)
            {
                return;
            }

            if (CommBusiness.systemParam.IsOnline)
            {
                // The bill id is kept because SetDataSource rebuilds the lists, and the row is
                // found again by this id in SelectDetailsList.
                var billid = SelectRoomDetails.billid;
                BusinessResult businessResult = apiRoomBusiness.UpdateClockStatus(SelectRoomDetails.billid, 1, 0);
                if (businessResult.Success)
                {
                    SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                    SelectRoomDetails = SelectDetailsList.FirstOrDefault(i => i.billid == billid);
                    ButtonVisibility(SelectRoomDetails);
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                    else
                    {
                        NewRefreshRoomInfo();
                    }
                    // Selected rows of type 0 with PayStatus 1 are saved back through orderBusiness
                    // once the server has accepted the start.
                    for (int i = SelectDetailsList.Count - 1; i >= 0; i--)
                    {
                        if (SelectDetailsList[i].IsSelected && SelectDetailsList[i].type == 0 && SelectDetailsList[i].PayStatus == 1)
                        {
                            orderBusiness.UpdateOrder(SelectDetailsList[i]);
                        }
                    }
                    // Technician data is reloaded only after the server accepted the start.
                    RefreshTechnicianData();
                }
                else
                {
                    CMessageBox.Show(businessResult.Message, iconKeys: "");
                    return;
                }
            }
            else
            {
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", iconType: 3);
                // When offline, the row's state and times stay as they were; only a warning and a
                // log entry with the bill id are produced.
                Log4NetService.NotesToFile("当前断网无法通知app开始上钟消息" + SelectRoomDetails.billid);
            }
            Log4NetService.NotesToFile("项目：" + SelectRoomDetails?.Name + "开始上钟结束");
        }
        /// <summary>
        /// Applies end-clock data for add-clock rows. Each entry is matched by billid in every
        /// room, its start and end times are parsed and its status copied. The whole room is then
        /// serialized to JSON and stored as the room order, and the room status is saved with
        /// isupflag 0.
        /// </summary>
        private void AddClockDown(List<DownAddClockDto> downAddClockDtos)
        {
            if (downAddClockDtos == null || downAddClockDtos.Count == 0)
            {
                return;
            }
            foreach (var item in downAddClockDtos)
            {
                // The search does not stop at the first match, so a billid found in several rooms
                // updates each of them.
                foreach (t_room_infoDto room in this.RoomList)
                {
                    RoomDetailsDto roomDetailsDto = room?.RoomDetailsList?.FirstOrDefault(i => i.billid == item.billid);
                    if (roomDetailsDto != null)
                    {
                        // DateTime.Parse throws on a missing or unparseable time string, which
                        // ends the loop and leaves the later entries unapplied.
                        roomDetailsDto.StartDateTime = DateTime.Parse(item.starttime);
                        roomDetailsDto.EndDateTime = DateTime.Parse(item.endtime);
                        roomDetailsDto.State = item.status;
                        // The room is serialized after its row was changed, so the stored content
                        // carries the new times and state.
                        var roomStr = JsonConvert.SerializeObject(room);
                        roomBusines.UpdateRoomOrder(new t_room_order
                        {
                            roomid = room.roomid,
                            sid = CommBusiness.SID,
                            spid = CommBusiness.SPID,
                            content = roomStr,
                        });
                        room.isupflag = 0;
                        roomBusines.UpdateRoomStatus(room);
                    }
                }
            }
            //操作数据库，也要显示数据
            GetRoomSumData();
        }
        /// <summary>
        /// Ends the clock for the selected row after the 下钟 permission and confirmation in
        /// RoomDownClockView. Online it reports status 2 and reselects the row by billid. Offline
        /// it writes the dialog's end time and state 2 into the row locally.
        /// </summary>
        private void ActionDownClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.下钟))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.下钟);
                if (userAuth.ShowDialog() == false)
                {
                    return;
                }
            }
            if (SelectRoomDetails == null)
            {
                return;
            }
            Log4NetService.NotesToFile("项目：" + SelectRoomDetails.Name + "开始下钟");
            var roomDownClockView = new RoomDownClockView(SelectRoomDetails);
            BaseHelper.WindowTopmoust(roomDownClockView);
            roomDownClockView.Owner = OwnerWindow;
            roomDownClockView.ShowDialog();
            if (roomDownClockView.DialogResult == false)
            {
                return;
            }
            RoomDownClockViewModel roomDownClockViewModel = roomDownClockView.DataContext as RoomDownClockViewModel;
            if (CommBusiness.systemParam.IsOnline)
            {
                var billid = SelectRoomDetails.billid;
                // Status 2 is sent for the bill, and the bill id saved above lets the row be found
                // again after SetDataSource rebuilds the lists.
                BusinessResult businessResult = apiRoomBusiness.UpdateClockStatus(SelectRoomDetails.billid, 2, 0);
                if (businessResult.Success)
                {
                    SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                    // The lookup depends on the mode. Mode "0" and plain room mode reload room
                    // info and search SelectDetailsList, while mode "2" and hand-card mode search
                    // SelectHandCard's rows. A row not found leaves SelectRoomDetails null.
                    if (CommBusiness.OperationMode == "0")
                    {
                        NewRefreshRoomInfo();
                        SelectRoomDetails = SelectDetailsList.FirstOrDefault(i => i.billid == billid);
                    }
                    else if (CommBusiness.OperationMode == "2")
                    {
                        SelectRoomDetails = SelectHandCard.RoomDetailsList.FirstOrDefault(i => i.billid == billid);
                    }
                    else if (HandCardIsChecked)
                    {
                        SelectRoomDetails = SelectHandCard.RoomDetailsList.FirstOrDefault(i => i.billid == billid);
                    }
                    else
                    {
                        NewRefreshRoomInfo();
                        SelectRoomDetails = SelectDetailsList.FirstOrDefault(i => i.billid == billid);
                    }
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                    RefreshTechnicianData();
                }
                else
                {
                    CMessageBox.Show(businessResult.Message, iconKeys: "");
                    return;
                }
            }
            else
            {
                // When offline the change stays local: the dialog's end time and state 2 are
                // written to the row and its buttons updated, whereas the start-clock command
                // changes nothing offline.
                SelectRoomDetails.EndDateTime = roomDownClockViewModel.EndDateTime;
                SelectRoomDetails.State = 2;
                ButtonVisibility(SelectRoomDetails);
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步", iconType: 3);
                Log4NetService.NotesToFile("当前断网无法通知app开始上钟消息" + SelectRoomDetails.billid);
            }
        }
        /// <summary>
        /// Applies a pushed status change to the row carrying the given billid, and does nothing
        /// unless SelectProject leaves both a room and a row selected.
        /// </summary>
        private void UpdateProjectStatusMethods(UpdateProjectStatusDto data)
        {
            SelectProject(data.billid);
            if (SelectRoom != null && SelectRoomDetails != null)
            {
                // Status 1 takes the pushed createtime as the start time, sets the technician to
                // state 6 and stores the start time against the bill.
                if (data.status == 1)
                {
                    Log4NetService.NotesToFile("单据号" + data.billid + "开始上钟,时间" + data.createtime.ToString());
                    SelectRoomDetails.StartDateTime = data.createtime;
                    technicianBusiness.TechnicianChangeState(SelectRoomDetails.tid, 6);
                    technicianBusiness.UpdateTechnicianStartClocktime(SelectRoomDetails.billid, SelectRoomDetails.StartDateTime.Value);
                }
                else if (data.status == 2)
                {
                    // With status 2, ctype 5 passes otherlist to AddClockDown, which updates rows
                    // by their own billids. Any other ctype sets this row's end time, resets the
                    // technician to state 0 and deletes the technician order.
                    if (data.ctype == 5)
                    {
                        AddClockDown(data.otherlist);
                    }
                    else
                    {
                        Log4NetService.NotesToFile("单据号" + data.billid + "下钟,时间" + data.endtime.ToString());
                        SelectRoomDetails.EndDateTime = data.endtime;
                        technicianBusiness.TechnicianChangeState(SelectRoomDetails.tid, 0);
                        technicianBusiness.DeleteTechnicianOrder(SelectRoomDetails.billid);
                    }
                }
                // The row takes the pushed status for any value, including values other than 1 and
                // 2, which skip both branches above.
                SelectRoomDetails.State = data.status;
                ButtonVisibility(SelectRoomDetails);
                TabSelectIndex = 0;
            }
        }
        /// <summary>
        /// Finds the first room whose detail rows contain the billid and makes that room and row
        /// the selection. If no room matches, SelectRoom keeps its old value. When that old value
        /// is non-null, SelectRoomDetails becomes null; when it is null, SelectRoomDetails is left
        /// unchanged.
        /// </summary>
        private void SelectProject(string billid)
        {
            RoomDetailsDto selectdetails = null;
            foreach (t_room_infoDto room in this.RoomList)
            {
                selectdetails = room.RoomDetailsList?.FirstOrDefault(i => i.billid == billid);
                if (selectdetails != null)
                {
                    // The room is looked up again by the row's roomid rather than taken from the
                    // loop variable, so the selection follows the row's own roomid.
                    SelectRoom = RoomList.FirstOrDefault(i => i.roomid == selectdetails.roomid);
                    break;
                }
            }
            if (SelectRoom == null)
            {
                Log4NetService.NotesToFile("未找到单据billid" + billid);
                return;
            }
            SelectRoomDetails = selectdetails;
            if (SelectRoomDetails == null)
            {
                Log4NetService.NotesToFile("未找到单据billid" + billid);
                return;
            }
        }




        /// <summary>
        /// Re-dispatches the selected row through the web API.
        /// </summary>
        private void ActionDispatchCommand()
        {
            if (SelectRoomDetails == null)
            {
                return;
            }
            try
            {
                // On success the row takes the bill id returned in Data, or null if Data is null,
                // and resets to state 0. A result with Success false shows nothing and leaves the
                // row unchanged.
                BusinessResult businessResult = apiRoomBusiness.UpdateProjectStatus(SelectRoomDetails);
                if (businessResult.Success)
                {
                    SelectRoomDetails.billid = businessResult.Data?.ToString();
                    SelectRoomDetails.State = 0;
                    ButtonVisibility(SelectRoomDetails);
                    CMessageBox.Show("重新派工成功", iconKeys: "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the call are shown and logged, and the row is marked with state
                // -1.
                Log4NetService.NotesToFile("派工失败" + ex.Message);
                CMessageBox.Show(ex.Message, iconKeys: "");
                SelectRoomDetails.State = -1;
            }
        }
        private void ActionDeleteCommand()
        {
            // Deletion needs both a selected room and a row, plus a Yes answer in the confirmation
            // box.
            if (SelectRoom == null || SelectRoomDetails == null)
            {
                return;
            }
            if (CMessageBox.Show("确认删除项目？", "删除", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            Log4NetService.NotesToFile("手动删除了项目");
            // The technician is reset to state 0 while the row, and so its tid, is still
            // available, and the row is then removed from SourceRoomDetailsList.
            technicianBusiness.TechnicianChangeState(SelectRoomDetails.tid, 0);
            SelectRoom.SourceRoomDetailsList.Remove(SelectRoomDetails);
            //通过选取前台显示的数据刷新
            SelectDetailsList = SelectRoom.SourceRoomDetailsList;
            // SelectDetailsList now points at the room's source list, and DisplayTName is given
            // the remaining rows.
            SelectRoom.DisplayTName(SelectDetailsList);
            //如果一个都没有则执行
            if (SelectDetailsList.Count == 0)
            {
                // Removing the last row clears the room's info.
                ClearRoomInfo();
            }
            CMessageBox.ShowSuccess("删除成功", 1);
        }
        /// <summary>
        /// 设置计时提示
        /// </summary>
        private void ActionReminderSettingCommand()
        {
            // With no room selected, a localized message is shown and no dialog opens.
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg2, ""));
                return;
            }
            // The reminder dialog is opened for the room id, and only a true result copies the
            // settings back.
            var roomKeepTimeWarnView = new RoomKeepTimeWarnView(SelectRoom.roomid);
            BaseHelper.WindowTopmoust(roomKeepTimeWarnView);
            var flag = roomKeepTimeWarnView.ShowDialog(OwnerWindow);
            if (flag == true)
            {
                RoomKeepTimeWarnViewModel roomKeepTimeWarnViewModel = roomKeepTimeWarnView.DataContext as RoomKeepTimeWarnViewModel;
                // The duration, lead time and both flags are copied onto the room, and
                // IsTimerExpired is cleared so the room counts as not yet expired under the new
                // settings.
                SelectRoom.Duration = roomKeepTimeWarnViewModel.Duration;
                SelectRoom.LeadTime = roomKeepTimeWarnViewModel.LeadTime;
                SelectRoom.TimingReminderFlag = roomKeepTimeWarnViewModel.TimingReminderFlag;
                SelectRoom.TimingAutoCloseLightFlag = roomKeepTimeWarnViewModel.TimingAutoCloseLightFlag;
                SelectRoom.IsTimerExpired = false;
            }
        }
        /// <summary>
        /// 计时提示
        /// </summary>
        public void RoomKeepTime()
        {
            // Only plays the 计时提示 wav file; this method makes no timing check of its own.
            PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.计时提示);
        }
        /// <summary>
        /// 到时间关灯
        /// </summary>
        /// <param name="room"></param>
        public void RoomCloseLight(t_room_infoDto room)
        {
            // The room name is logged, then the room's lampport, lampnum and roomid are passed to
            // OpenCloseLight with 0 as the state argument.
            Log4NetService.NotesToFile(room.name + "执行到时间自动关灯");
            CommBusiness.OpenCloseLight(room.lampport, room.lampnum, 0, room.roomid);
        }
    }
}
