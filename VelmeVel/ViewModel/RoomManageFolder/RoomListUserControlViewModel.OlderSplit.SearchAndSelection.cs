/*
 * Drives the room-status and hand-card panels of the room list: it searches and filters, selects a
 * room or hand card, and runs actions on the selection such as removing services, giving items,
 * changing a room's status and opening a room. Selection flows from the Action...Command handlers
 * into SelectRoomCommand or SelectHandCardAction, which load details through the web API business
 * objects and then set the Visibility properties that decide which action buttons show. Actions
 * that change server data write the returned lists or status back into SelectRoom, and the status
 * actions also write to the local room store, before selection, counts or room info are refreshed.
 * The isRequestPending flag is shared by ActionSelectedRoomCommand, SelectRoomCommand and SetCount
 * so that secondary requests are skipped while a room selection is being applied. Failed API
 * results are shown to the user in a message box.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.BillingProfilelFolder;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using VelmeVel.UI;
using System.Text.RegularExpressions;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 点击撤销
        /// </summary>
        private void ActionUndoCommand()
        {
            // Only service rows the user has ticked are removed; with none ticked the user is told
            // to pick one and nothing is sent.
            var list = SelectRoom.ServiceList.Where(i => i.IsSelected == true);
            if (list.Count() == 0)
            {
                CMessageBox.Show("请选择要配送的服务", CMessageBoxButton.OK);
                return;
            }
            // The server identifies each service row by its onlyid, so the selection is reduced to
            // a list of those ids for one DelService call.
            List<string> onlyid = new List<string>();
            foreach (var item in list)
            {
                onlyid.Add(item.onlyid);
            }
            var bResult = apiRoomBusiness.DelService(SelectRoom.roomid, onlyid);
            if (bResult.Success == true)
            {
                // On success the server returns the room's remaining services; the source list is
                // replaced and the displayed ServiceList is rebuilt from it. If Data is not a List
                // of t_sale_serviceDto, the cast yields null and the displayed list becomes null
                // too.
                if (bResult.Data != null)
                {
                    SelectRoom.SourceRoomServiceList = bResult.Data as List<t_sale_serviceDto>;
                    SelectRoom.ServiceList = SelectRoom.SourceRoomServiceList?.ToObservableCollection();
                }
                // The service action buttons stay visible only while at least one service remains,
                // so removing the last one hides them.
                if (SelectRoom.SourceRoomServiceList != null && SelectRoom.SourceRoomServiceList.Count > 0)
                {
                    SelectRoom.ServiceButtomVisibility = Visibility.Visible;
                }
                else
                {
                    SelectRoom.ServiceButtomVisibility = Visibility.Collapsed;
                }
                // Refreshes the tab labels that show consumption, service and appointment counts
                // for the room.
                SetCount();
            }
            else
            {
                CMessageBox.Show(bResult.Message, CMessageBoxButton.OK);
            }
        }


        /// <summary>
        /// 点击赠送
        /// </summary>
        private void ActionGivingCommand()
        {
            // Without the ReceiveGIveUp permission, another user can authorise the action in the
            // UserAuth dialog; only a dialog result of false cancels.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.ReceiveGIveUp))
            {
                UserAuth UserAuth = new UserAuth(Models.DtoModels.EnumPermission.ReceiveGIveUp);
                var IsReturn = UserAuth.ShowDialog();
                if (IsReturn == false)
                {
                    return;
                }
            }
            
            if (!CheckRoomDetail())
            {
                return;
            }
            // A detail of type 1 can be given only when its presentflag is 1; any other
            // presentflag blocks giving it.
            if (SelectRoom.SelectRoomDetails.presentflag != 1 && SelectRoom.SelectRoomDetails.type == 1)
            {
                CMessageBox.Show("该商品无法赠送,请到后台设置", CMessageBoxButton.OK);
                return;
            }
            // IsGiving selects only which confirmation prompt is shown; both branches then make
            // the same GiveProduct call.
            if (SelectRoom.SelectRoomDetails.IsGiving == false)
            {
                if (CMessageBox.Show($"确认赠送【{SelectRoom.SelectRoomDetails.Name}】？", "赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
            else
            {
                if (CMessageBox.Show($"确认取消赠送【{SelectRoom.SelectRoomDetails.Name}】？", "取消赠单", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                GiveProduct();
            }
        }

        /// <summary>
        /// 操作赠送
        /// </summary>
        private bool GiveProduct()
        {
            // Sends the room, the selected detail's onlyid and its billid, with a fixed last
            // argument of 0, to the give endpoint.
            var bResult = apiRoomBusiness.GiveProductOrProject(SelectRoom.roomid, SelectRoom.SelectRoomDetails.onlyid, SelectRoom.SelectRoomDetails.billid, 0);
            if (bResult.Success == true)
            {
                if (bResult.Data != null)
                {
                    // SetDataSource rebuilds the room's detail lists from the returned result,
                    // filtered by the current bed selection, and the total is then recomputed from
                    // the new rows.
                    SelectRoom.SetDataSource(SelectbedId, bResult, HandCardList, HandCardIsChecked);
                    // The total is the sum of the rows' ActualPrice formatted to two decimals; for
                    // example rows of 12.5 and 3 give "15.50".
                    SelectRoom.ActualPrice = SelectRoom.RoomDetailsList.Sum(i => i.ActualPrice).ToString("#0.00");

                    // In hand-card mode the selected hand card is reselected so its buttons and
                    // info reflect the changed bill.
                    if (HandCardIsChecked == true && SelectHandCard != null)
                    {
                        SelectHandCardCommand(SelectHandCard);
                    }
                    // Returns true only when the call succeeds and returns data; success with null
                    // Data returns false and shows no message, while failure shows the server
                    // message.
                    return true;
                }
                return false;
            }
            else
            {
                CMessageBox.Show(bResult.Message, CMessageBoxButton.OK);
                return false;
            }
        }


        /// <summary>
        /// 检查房间详情选中数据是否合规
        /// </summary>
        private bool CheckRoomDetail()
        {
            // Requires at least one selected row before anything else is checked.
            if (SelectRoom.RoomDetailsList.Where(i => i.IsSelected == true).Count() == 0)
            {
                CMessageBox.Show("请选择赠送的项目或者商品", CMessageBoxButton.OK);
                return false;
            }
            // Every row in RoomDetailsList, selected or not, is checked; the first one with
            // PayStatus 1 stops the action with its name in the message.
            foreach (var prodetailItem in SelectRoom.RoomDetailsList)
            {
                if (prodetailItem.PayStatus == 1)
                {
                    CMessageBox.Show("商品" + prodetailItem.Name + "已经支付,无法操作", CMessageBoxButton.OK);
                    return false;
                }
            }
            return true;
        }

        private void UpdateStaysOpen(string isopen)
        {
            // The popup is reopened and the room reselected only when the string is exactly "true"
            // and the room view is active; any other value closes the popup.
            if (isopen == "true" && RoomIsChecked == true)
            {
                OpenVisibility(true, false);
                ActionSelectedRoomCommand(SelectRoom);
            }
            else
            {
                OpenVisibility(false, false);
            }
        }


        private void SelectTabMsgActio(int index)
        {
            TabSelectIndex = index;
        }

        /// <summary>
        /// 开牌点击查询按钮
        /// </summary>
        private void ActionSearchRoomListCommand()
        {
            // While a refresh is already running, searches are ignored.
            if (IsRefresh == true)
            {
                return;
            }
            if (RoomVisibility == Visibility.Visible)
            {
                // The pattern accepts an optional minus sign, digits, dots, and at most three
                // digits at the end, so it matches number-like input.
                Regex r = new Regex("^(-?[0-9]*[.]*[0-9]{0,3})$");
                if (!string.IsNullOrWhiteSpace(RoomName))
                {
                    // Number-like input longer than eight characters is cleared and the search is
                    // skipped; for example "123456789" matches and has nine characters, so it is
                    // cleared, while "A101" fails the pattern and goes on to RefreshData.
                    if (r.IsMatch(RoomName) && RoomName.Length > 8)
                    {
                        RoomName = "";
                        return;
                    }
                }
                RefreshData(false);
            }
            else
            {
                // In hand-card view the search switches to hand mode and reloads the currently
                // selected hand card from the server.
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        private void ActionSearchCommand()
        {
            if (IsRefresh == true)
            {
                return;
            }
            if (RoomVisibility == Visibility.Visible)
            {
                Regex r = new Regex("^(-?[0-9]*[.]*[0-9]{0,3})$");
                if (!string.IsNullOrWhiteSpace(RoomName))
                {
                    if (r.IsMatch(RoomName) && RoomName.Length > 8)
                    {
                        RoomName = "";
                        return;
                    }
                }
                RefreshData(false);
            }
            else
            {
                ActionSwitchModeCommand("hand");
                // When the hand-card search leaves exactly one card, it is selected automatically:
                // a card with status 0 goes straight to the open-card flow, and any other status
                // opens the popup.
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
                // Runs even when no card was auto-selected; SelectHandCardAction returns at once
                // for a null selection.
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 刷新房态信息
        /// </summary>
        private void RefreshRoomInfo(string msg)
        {
            // The room data is always refreshed; the hand-card reload follows only when hand mode
            // is active.
            RefreshData(false);
            if (HandCardIsChecked == true)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 销毁开牌机 变成冷房
        /// </summary>
        private void UpdateHandCardStatus(string handcardid)
        {
            if (HandCardList == null)
            {
                return;
            }
            // An unknown id leaves every card unchanged; a known card gets status 0 and its
            // related hand-card list is emptied.
            var item = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (item != null)
            {
                item.handcardstatus = 0;
            }
            item?.handcardList?.Clear();
            // Reloads the panels only in hand mode, so the room view is not switched away.
            if (HandCardIsChecked == true)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 支付完成之后变成忙状态
        /// </summary>
        private void UpdateHandCardStatusZY(string handcardid)
        {
            if (HandCardList == null)
            {
                return;
            }
            // Only the matching card's status is set to 1; unlike UpdateHandCardStatus there is no
            // reload, so the buttons change at the next selection.
            var item = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (item != null)
            {
                item.handcardstatus = 1;
            }
        }

        /// <summary>
        /// 房态的托管机台状态选中事件
        /// </summary>
        private void ActionHandCardStatusSearchQueryCommand(string status)
        {
            // The filter is stored first because the search reads HandCardStatus; the mode switch
            // afterwards keeps the hand view active after the search.
            HandCardStatus = status;
            ActionSearchRoomListCommand();
            ActionSwitchModeCommand("hand");
        }

        private void ActionRoomStatusSearchQueryCommand(string status)
        {
            // The status filter is stored before the search so that RefreshData uses it.
            RoomStatus = status;
            ActionSearchRoomListCommand();
        }


        /// <summary>
        /// 选中房间 房态列表
        /// </summary>
        private void ActionSelectedRoomCommand(t_room_infoDto selectRoom)
        {
            // The popup is shown before the room data is loaded so it appears at once.
            OpenVisibility(true, true);
            // 创建一个任务来处理数据
            Task.Factory.StartNew(() =>
            {
                // The work runs on the UI thread because it sets bound properties; Background
                // priority lets pending layout and rendering, including the newly opened popup,
                // run first.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // While the flag is set, SelectRoomCommand skips the appointment list and the
                    // free-room appointment check, and SetCount returns without a request.
                    isRequestPending = true; // 请求开始
                    SelectRoomCommand(selectRoom, true);
                    SetCount();
                    isRequestPending = false; // 请求完成
                }, DispatcherPriority.Background); // 设置优先级
            });
        }

        private void SetCount()
        {
            // 如果有请求正在进行，则忽略新的请求
            if (isRequestPending)
            {
                return;
            }
            var result = apiRoomBusiness.GetRoomNavigationCount(SelectRoom.roomid);
            // The flag is checked again because the request above may have taken time.
            if (result.Success == true && !isRequestPending)
            {
                if (result.Data == null)
                {
                    return;
                }
                var data = result.Data as RoomNavigationDto;
                // Each tab label gets its count in parentheses when the count is above zero, for
                // example a consumption count of 3 adds "(3)"; zero or a negative count leaves the
                // bare label.
                if (data.xfcount > 0)
                {
                    ConsumptionCount = string.Format("消费({0})", data.xfcount);
                }
                else
                {
                    ConsumptionCount = "消费";
                }

                if (data.fwcount > 0)
                {
                    ServiceCount = string.Format("服务({0})", data.fwcount);
                }
                else
                {
                    ServiceCount = "服务";
                }

                if (data.yycount > 0)
                {
                    AboutCount = string.Format("预约/等待({0})", data.yycount);
                }
                else
                {
                    AboutCount = ("预约/等待");
                }
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxButton.OK);
            }
        }


        /// <summary>
        /// 选择关联的房间
        /// </summary>
        private void ActionSelectedAlRoomCommand(string roomid)
        {
            // An id missing from RoomList gives null, and SelectRoomCommand then closes the popup.
            t_room_infoDto roomInfo = RoomList.FirstOrDefault(i => i.roomid == roomid);
            SelectRoomCommand(roomInfo, true);
        }

        private void SelectRoomCommand(t_room_infoDto selectRoom, bool isRefresh = false)
        {
            // A null room closes the popup and leaves the current SelectRoom as it was.
            if (selectRoom == null)
            {
                OpenVisibility(false, false);
                return;
            }
            // The status decides which action buttons appear. A status not listed here leaves
            // every button as it was set for the previously selected room.
            switch (selectRoom.roomstatus)
            {
                case 0://空闲
                case 3://预约
                    OpenRoomVisibility = Visibility.Visible;
                    AppointmentVisibility = Visibility.Visible;
                    SetDirtyRoomVisibility = Visibility.Visible;
                    CleanFinishVisibility = Visibility.Collapsed;
                    SetMaintenanceVisibility = Visibility.Visible;
                    CompleteMaintenanceVisibility = Visibility.Collapsed;
                    InGuestVisibility = Visibility.Collapsed;
                    break;
                case 1://脏房
                    OpenRoomVisibility = Visibility.Collapsed;
                    AppointmentVisibility = Visibility.Visible;
                    SetDirtyRoomVisibility = Visibility.Collapsed;
                    CleanFinishVisibility = Visibility.Visible;
                    SetMaintenanceVisibility = Visibility.Visible;
                    CompleteMaintenanceVisibility = Visibility.Collapsed;
                    InGuestVisibility = Visibility.Collapsed;
                    break;
                case 2://维修
                    OpenRoomVisibility = Visibility.Collapsed;
                    AppointmentVisibility = Visibility.Collapsed;
                    SetDirtyRoomVisibility = Visibility.Visible;
                    CleanFinishVisibility = Visibility.Collapsed;
                    SetMaintenanceVisibility = Visibility.Collapsed;
                    CompleteMaintenanceVisibility = Visibility.Visible;
                    InGuestVisibility = Visibility.Collapsed;
                    break;
                case 4://开房
                    InGuestVisibility = Visibility.Visible;
                    AppointmentVisibility = Visibility.Visible;
                    OpenRoomVisibility = Visibility.Collapsed;
                    SetDirtyRoomVisibility = Visibility.Collapsed;
                    CleanFinishVisibility = Visibility.Collapsed;
                    SetMaintenanceVisibility = Visibility.Collapsed;
                    CompleteMaintenanceVisibility = Visibility.Collapsed;
                    break;
                // Status 5 shows the in-guest buttons like status 4, but without the appointment
                // button.
                case 5:
                    InGuestVisibility = Visibility.Visible;
                    AppointmentVisibility = Visibility.Collapsed;
                    OpenRoomVisibility = Visibility.Collapsed;
                    SetDirtyRoomVisibility = Visibility.Collapsed;
                    CleanFinishVisibility = Visibility.Collapsed;
                    SetMaintenanceVisibility = Visibility.Collapsed;
                    CompleteMaintenanceVisibility = Visibility.Collapsed;
                    break;
            }
            // SelectRoom is assigned only after the buttons are set, and before the bed and
            // appointment steps, which read it.
            this.SelectRoom = selectRoom;
            // Beds are fetched once per room and cached on the room; if the request fails, BedList
            // stays null and only the "全部" entry is listed.
            if (selectRoom.BedList == null)
            {
                var result = apiRoomBusiness.GetRoomBed(selectRoom.roomid);
                if (result.Success == true)
                {
                    selectRoom.BedList = (result.Data as List<t_room_bedDto>).ToObservableCollection();
                }
                SelectRoomBedList = (selectRoom.BedList ?? Enumerable.Empty<t_room_bedDto>()).ToObservableCollection<object>();
                // The list holds objects so that an anonymous entry with bedid "0" can sit first
                // as the all-beds choice next to the bed DTOs.
                SelectRoomBedList.Insert(0, new { bedid = "0", name = "全部" });
                SelectbedId = "0";
            }
            else
            {
                SelectRoomBedList = selectRoom.BedList.ToObservableCollection<object>();
                // The cached path checks by reflection for an entry with bedid "0" so that the
                // all-beds entry is not inserted twice; every entry must have a bedid property
                // with a non-null value for this check to work.
                if (SelectRoomBedList.FirstOrDefault(i => i.GetType().GetProperty("bedid").GetValue(i).ToString() == "0") == null)
                {
                    SelectRoomBedList.Insert(0, new { bedid = "0", name = "全部" });
                }
                // Both paths reset the bed filter to "0", so a newly selected room always starts
                // showing all beds.
                SelectbedId = "0";
            }

            selectRoom.OptionsVisibility = Visibility.Collapsed;
            // Tab index 2 shows appointments; the list is loaded only when this call is not part
            // of a pending selection.
            if (TabSelectIndex == 2 && isRequestPending == false)
            {
                GetAboutList();
            }

            // Status 3 always runs the appointment check, while status 0 runs it only outside a
            // pending selection.
            if (selectRoom.roomstatus == 3 || (selectRoom.roomstatus == 0 && isRequestPending == false))
            {
                RoomAboutStatusMethods();
            }
            // The related-rooms strip appears only when the room is linked to more than one room
            // id.
            if (selectRoom.roomidlist != null && selectRoom.roomidlist.Count > 1)
            {
                selectRoom.DispalyRoomidlist = selectRoom.roomidlist;
                selectRoom.AlRoomVisibility = Visibility.Visible;
            }
            else
            {
                selectRoom.AlRoomVisibility = Visibility.Collapsed;
            }

            // Bed management is offered only in operation mode "0", the same mode in which opening
            // a room uses RoomTheGuestView.
            if (CommBusiness.OperationMode == "0")
            {
                BedManageVisibility = Visibility.Visible;
            }
            else
            {
                BedManageVisibility = Visibility.Collapsed;
            }

            // Service buttons follow whether the room already has cached services; this is the
            // same rule used after removing services.
            if (selectRoom.SourceRoomServiceList != null && selectRoom.SourceRoomServiceList.Count > 0)
            {
                selectRoom.ServiceButtomVisibility = Visibility.Visible;
            }
            else
            {
                selectRoom.ServiceButtomVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 选中开牌机状态列表
        /// </summary>
        /// <param name="selecthandcard"></param>
        private void ActionSelectedHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            if (selecthandcard == null)
            {
                return;
            }
            // The hand-card popup is opened before the data loads; with a null card it stays
            // closed.
            HandCardIsOpen = true;
            SelectHandCardAction(selecthandcard);

        }

        /// <summary>
        /// 选择开牌机行 usb刷扫描 接口
        /// </summary>
        private void SelectHandCardAction(t_handcard_infoDto selecthandcard)
        {
            if (selecthandcard == null)
            {
                return;
            }
            // Fresh data is fetched from the server for each selection; if Data is missing or of
            // another type, the method returns and the previous selection stays.
            var handResult = apiHandCardBusiness.GetHandCardByHandcardid(selecthandcard.handcardid);
            GetHandCardListDto handCard = handResult.Data as GetHandCardListDto;
            if (handCard == null)
            {
                return;
            }
            var handCardDto = DtoMapper.Convert<Models.WebApiDto.GetHandCardListDto, t_handcard_infoDto>(handCard);
            List<RoomDetailsDto> roomDetailsList = new List<RoomDetailsDto>();
            // Rows are ordered projects first, then products, because products are appended after
            // the mapped project list.
            if (handCard.projectlist != null)
            {
                roomDetailsList = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(handCard.projectlist);
            }
            if (handCard.productlist != null)
            {
                var productList = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(handCard.productlist);
                roomDetailsList.AddRange(productList);
            }

            // The service list is replaced only when the server sends one, so a null servicelist
            // keeps the card's earlier services.
            if (handCard.servicelist != null)
            {
                selecthandcard.SourceRoomServiceList = handCard.servicelist;
            }


            // The source list keeps every row and RoomDetailsList is built from it for display,
            // matching how room details use SourceRoomDetailsList and RoomDetailsList.
            selecthandcard.SourceRoomDetailsList = roomDetailsList.ToObservableCollection();
            selecthandcard.RoomDetailsList = selecthandcard.SourceRoomDetailsList.ToObservableCollection();
            selecthandcard.ServiceList = selecthandcard?.SourceRoomServiceList?.ToObservableCollection();


            // Applies the freshly loaded card to the buttons and shared selection.
            SelectHandCardCommand(selecthandcard);
        }


        /// <summary>
        /// 选择关联的开牌机
        /// </summary>
        private void ActionSelectedAlHandCardCommand(string handcardid)
        {
            // The card must already be in HandCardList; an id that is not found gives null, and
            // the call below then does nothing.
            t_handcard_infoDto handcardInfo = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            SelectHandCardCommand(handcardInfo);
        }
        /// <summary>
        ///  选中开牌机并更新操作按钮
        /// </summary>
        private void SelectHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            if (selecthandcard == null)
            {
                return;
            }
            // A stopped card (stopflag 1) shows only the QY button, whatever its status.
            if (selecthandcard.stopflag == 1)
            {
                PGHandCardVisibility = Visibility.Collapsed;
                KPHandCardVisibility = Visibility.Collapsed;
                TYHandCardVisibility = Visibility.Collapsed;
                QYHandCardVisibility = Visibility.Visible;
            }
            else
            {
                // Status 0 shows the KP and TY buttons and status 1 shows only PG; any other
                // status leaves the buttons as they were.
                if (selecthandcard.handcardstatus == 0)
                {
                    KPHandCardVisibility = Visibility.Visible;
                    TYHandCardVisibility = Visibility.Visible;
                    QYHandCardVisibility = Visibility.Collapsed;
                    PGHandCardVisibility = Visibility.Collapsed;
                }
                else if (selecthandcard.handcardstatus == 1)
                {
                    PGHandCardVisibility = Visibility.Visible;
                    KPHandCardVisibility = Visibility.Collapsed;
                    TYHandCardVisibility = Visibility.Collapsed;
                    QYHandCardVisibility = Visibility.Collapsed;
                }
            }
            SelectHandCard = selecthandcard;
            // The related-cards strip appears only when more than one linked hand card exists.
            if (selecthandcard.handcardList != null && selecthandcard.handcardList.Count > 1)
            {
                selecthandcard.DisplayHandcardList = selecthandcard.handcardList;
                selecthandcard.AlHandCardVisibility = Visibility.Visible;
            }
            else
            {
                selecthandcard.AlHandCardVisibility = Visibility.Collapsed;
            }
            // Runs after SelectHandCard is assigned.
            UpdateHandCardInfo();
        }

        private void ActionPapupCloseCommand()
        {
            OpenVisibility(false, false);
        }
        private void ActionHandCardPapupCloseCommand()
        {
            HandCardIsOpen = false;
        }

        /// <summary>
        /// 设为脏房
        /// </summary>
        private void ActionSetDirtyRoomCommand()
        {
            // The permission check runs before the room check, so authorisation may be asked for
            // even when no room is selected.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.SetRoomStatus))
            {
                UserAuth UserAuth = new UserAuth(Models.DtoModels.EnumPermission.SetRoomStatus);
                var IsReturn = UserAuth.ShowDialog();
                if (IsReturn == false)
                {
                    return;
                }
            }

            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间", CMessageBoxButton.OK);
                return;
            }
            if (CMessageBox.Show("确定把【" + SelectRoom.name + "】房间设置为脏房状态？", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // Status 1 is the dirty state; the local model and store are updated only after the
            // server accepts the change.
            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 1);
            if (result.Success)
            {
                SelectRoom.roomstatus = 1;
                roomBusines.UpdateRoomStatus(SelectRoom);
                // Reselecting rebuilds the buttons for status 1, which shows the clean-finished
                // button.
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 设为维修
        /// </summary>
        private void ActionSetMaintenanceCommand()
        {
            // Same flow as the dirty-room action, with the SetRoomMaintenance permission and
            // status 2.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.SetRoomMaintenance))
            {
                UserAuth UserAuth = new UserAuth(Models.DtoModels.EnumPermission.SetRoomMaintenance);
                var IsReturn = UserAuth.ShowDialog();
                if (IsReturn == false)
                {
                    return;
                }
            }
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间", CMessageBoxButton.OK);
                return;
            }
            if (CMessageBox.Show("确定把【" + SelectRoom.name + "】房间设置为维修状态？", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 2);
            if (result.Success)
            {
                SelectRoom.roomstatus = 2;
                roomBusines.UpdateRoomStatus(SelectRoom);
                // Reselecting under status 2 shows the complete-maintenance button and hides
                // opening and appointments.
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 设为空房
        /// </summary>
        private void ActionSetTovacantCommand()
        {
            // Unlike the dirty and maintenance actions, this asks for neither a permission nor a
            // confirmation.
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间", CMessageBoxButton.OK);
                return;
            }
            // Status 0 is the free state; after success the reselection shows the open-room,
            // appointment, dirty and maintenance buttons.
            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 0);
            if (result.Success)
            {
                SelectRoom.roomstatus = 0;
                roomBusines.UpdateRoomStatus(SelectRoom);
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message, CMessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 点击开房
        /// </summary>
        private void ActionOpenRoomCommmand()
        {
            // The room check comes before the permission check here, the reverse of the status
            // actions.
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间", CMessageBoxButton.OK);
                return;
            }

            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.HouseOpening))
            {
                UserAuth UserAuth = new UserAuth(Models.DtoModels.EnumPermission.HouseOpening);
                var IsReturn = UserAuth.ShowDialog();
                if (IsReturn == false)
                {
                    return;
                }
            }

            // Operation mode "0" opens the room through the RoomTheGuestView dialog; any other
            // mode opens a bill directly with a quantity of 1.
            if (CommBusiness.OperationMode == "0")
            {
                Window roomTheGuestView = new RoomTheGuestView(SelectRoom);
                // IsStaysOpen is cleared before the modal dialog so the room popup does not stay
                // over it.
                IsStaysOpen = false;
                roomTheGuestView.Owner = OwnerWindow;
                BaseHelper.WindowTopmoust(roomTheGuestView);
                roomTheGuestView.ShowDialog();
            }
            else
            {
                decimal qty = 1;
                // The fixed first argument 1 and the empty last string are passed as they stand.
                BusinessResult result = apiRoomBusiness.OpenBill(1, SelectRoom.roomid, qty,"");
                if (result.Success)
                {
                    SelectRoom.SetDataSource(SelectbedId, result, HandCardList, HandCardIsChecked);
                    SelectRoom.ActualPrice = SelectRoom.RoomDetailsList.Sum(i => i.ActualPrice).ToString("#0.00");
                    // The bill's opening time comes back in Data2 and is stored on the room as a
                    // DateTime.
                    SelectRoom.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                    // Status 4 marks the room as in use, both in memory and in the local store, so
                    // the next selection shows the in-guest buttons.
                    SelectRoom.roomstatus = 4;
                    roomBusines.UpdateRoomStatus(SelectRoom);

                    //开台后 弹出开台窗口
                    Window roomOpenCompleteView = new RoomOpenCompleteView(SelectRoom);
                    // Both popups are closed before the completion dialog is shown modally over
                    // the owner window.
                    IsStaysOpen = false;
                    HandCardIsOpen = false;
                    BaseHelper.WindowTopmoust(roomOpenCompleteView);
                    roomOpenCompleteView.Owner = OwnerWindow;
                    roomOpenCompleteView.ShowDialog();
                }
                else
                {
                    CMessageBox.Show(result.Message, CMessageBoxButton.OK);
                }
            }
            // Runs after either branch, and also after a failed open, so the room info is always
            // reloaded.
            RefreshRoomInfo(SelectRoom);
        }
    }
}
