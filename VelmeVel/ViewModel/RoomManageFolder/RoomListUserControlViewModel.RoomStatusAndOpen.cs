/*
 * Loads a selected hand card's full record from the web API, copies it onto the bound item, builds
 * its detail and service lists and totals its deposits. It then sets which hand-card actions are
 * visible from the card's stop flag and status. The room actions mark the selected room dirty
 * (status 1), maintenance (2) or vacant (0) on the server first. Only after the server succeeds do
 * they update local storage, the summary counts and the room selection. Opening a room takes one
 * of three paths, chosen by OperationMode, the store's chescardflag and SkipOpenOption, and every
 * run past the null and permission checks reaches RefreshRoomInfo. These methods share SelectRoom,
 * SelectHandCard, SelectDetailsList, SourceRoomServiceList, TotalAmount and the visibility
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using Models.DtoModels;
using Models.WebApiDto;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using SeviceLayer;
using VelmeVel.ViewModelHelper;
using VelmeVel.View.RoomManageFolder;
using Models.ClientModels;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Refreshes the given hand card object in place from the server copy instead of swapping
        /// in a new object. A null card or a failed fetch leaves it untouched.
        /// </summary>
        private void SelectHandCardAction(t_handcard_infoDto selecthandcard)
        {
            // The elapsed time is logged only at the end. It therefore covers both API calls and
            // SelectHandCardCommand, and the early returns log nothing.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            if (selecthandcard == null)
            {
                return;
            }
            // The card is re-read by its id. On failure the server message is appended to the
            // prompt, and nothing on the card has been changed yet.
            var handcardInfo = apiHandCardBusiness.GetHandCardByHandcardid(selecthandcard.handcardid);
            if (!handcardInfo.Success)
            {
                CMessageBox.Show("获取手牌信息失败" + handcardInfo.Message);
                return;
            }

            var handCard = handcardInfo.Data as GetHandCardListDto;
            // The server record is mapped to the same DTO type so its fields can be copied one by
            // one onto the existing item.
            var handCardInfo = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(handCard);
            selecthandcard.handcardroomid = handCardInfo.handcardroomid;
            selecthandcard.handcardstatus = handCardInfo.handcardstatus;
            selecthandcard.depositAmt = handCardInfo.depositAmt;
            selecthandcard.dpnolock = handCardInfo.dpnolock;
            selecthandcard.handcardid = handCardInfo.handcardid;
            selecthandcard.handcardList = handCardInfo.handcardList;
            selecthandcard.handcardno = handCardInfo.handcardno;
            selecthandcard.handcardroomid = handCardInfo.handcardroomid;
            selecthandcard.handcardtypeid = handCardInfo.handcardtypeid;
            selecthandcard.handcardtypename = handCardInfo.handcardtypename;
            selecthandcard.isupflag = handCardInfo.isupflag;
            selecthandcard.locknum = handCardInfo.locknum;
            selecthandcard.remark = handCardInfo.remark;
            selecthandcard.returnbillflag = handCardInfo.returnbillflag;
            selecthandcard.roomid = handCardInfo.roomid;
            selecthandcard.roomname = handCardInfo.roomname;
            // RoomName and roomname both receive the same server roomname value.
            selecthandcard.RoomName = handCardInfo.roomname;
            selecthandcard.snnum = handCardInfo.snnum;
            selecthandcard.startamt = handCardInfo.startamt;
            selecthandcard.status = handCardInfo.status;
            selecthandcard.stopflag = handCardInfo.stopflag;
            selecthandcard.typename = handCardInfo.typename;

            // Project rows come first and product rows are appended. A null list is skipped, so
            // with both null the detail list stays empty.
            List<RoomDetailsDto> roomDetailsList = new List<RoomDetailsDto>();
            if (handCard.projectlist != null)
            {
                roomDetailsList = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(handCard.projectlist);
            }
            if (handCard.productlist != null)
            {
                var products = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(handCard.productlist);
                roomDetailsList.AddRange(products);
            }

            // Assigning null when the server sends no services clears the previous card's services
            // instead of leaving them in place.
            if (handCard.servicelist != null)
            {
                SourceRoomServiceList = handCard.servicelist;
            }
            else
            {
                SourceRoomServiceList = null;
            }
            // SourceRoomDetailsList keeps every row, newest currenttimemillis first.
            // RoomDetailsList keeps only rows whose handcardid equals this card's id. For example,
            // with rows from cards A and B and card A selected, SelectDetailsList shows only A's
            // rows, still newest first.
            selecthandcard.SourceRoomDetailsList = BaseHelper.ToObservableCollection(roomDetailsList.OrderByDescending(i=>i.currenttimemillis));
            selecthandcard.RoomDetailsList = BaseHelper.ToObservableCollection(selecthandcard.SourceRoomDetailsList.Where(i=>i.handcardid==selecthandcard.handcardid)
                .OrderByDescending(i=>i.currenttimemillis));
            SelectDetailsList = selecthandcard.RoomDetailsList;
            // ServiceList follows SourceRoomServiceList: null stays null, otherwise it gets a new
            // observable collection of the same items.
            ServiceList = SourceRoomServiceList == null ? null : BaseHelper.ToObservableCollection(SourceRoomServiceList);
            // depositAmt is replaced by the sum of ktamt only when the call succeeds and returns
            // at least one entry. For example, deposits of 100 and 50 give 150. Otherwise the
            // value copied from the server card stays.
            var result=apiRoomBusiness.GetDepositList(selecthandcard.handcardid);
            if (result.Success)
            {
                 var depositinfos= result.Data as ObservableCollection<DepositInfo>;
                 if (depositinfos != null && depositinfos.Count>0)
                 {
                     selecthandcard.depositAmt=depositinfos.Sum(i=>i.ktamt);
                 }
            }
            // Runs last so the visibility rules and SelectHandCard see the refreshed status, lists
            // and deposit.
            SelectHandCardCommand(selecthandcard);
            Log4NetService.NotesToFile("获取手牌耗时" + stopwatch.Elapsed.TotalSeconds);
        }

        private void ActionSelectedAlHandCardCommand(string handcardid)
        {
            // If no card in HandCardList has this id, FirstOrDefault yields null and
            // SelectHandCardAction returns without doing anything.
            var selecthandcard = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            SelectHandCardAction(selecthandcard);
        }
        /// <summary>
        /// Shows only the actions that fit the card's state. A null card changes nothing.
        /// </summary>
        private void SelectHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            if (selecthandcard == null)
            {
                return;
            }
            // This group is collapsed first so each branch below reopens only what applies. PG, KP
            // and TY are not reset here. A status outside 0, 1, 3, 4 and 5 (for example 2) sets
            // none of them, so they keep the values left by the previously selected card.
            WXWCHandCardVisibility = Visibility.Collapsed;
            QXDSHandCardVisibility = Visibility.Collapsed;
            JSHandCardVisibility = Visibility.Collapsed;
            WXHandCardVisibility = Visibility.Collapsed;
            DSHandCardVisibility = Visibility.Collapsed;
            SDHandCardVisibility  = Visibility.Collapsed;
            QYHandCardVisibility = Visibility.Collapsed;
            SPHFHandCardVisibility = Visibility.Collapsed;
            SecurityDepositVisibility = Visibility.Collapsed;
            HandCardMemoVisibility = Visibility.Collapsed;
            SPHFJBHandCardVisibility = Visibility.Collapsed;
            // A disabled card overrides its status: QY is the only one of these actions shown, and
            // PG, KP and TY are hidden.
            if (selecthandcard.stopflag == (int)EnumDisable.Disable)
            {
                PGHandCardVisibility = Visibility.Collapsed;
                KPHandCardVisibility = Visibility.Collapsed;
                TYHandCardVisibility = Visibility.Collapsed;
                QYHandCardVisibility = Visibility.Visible;
            }
            else
            {
                if (selecthandcard.handcardstatus == 0)
                {
                    // Status 0 shows KP, TY, WX and DS, and hides QY and PG.
                    KPHandCardVisibility = Visibility.Visible;
                    TYHandCardVisibility = Visibility.Visible;
                    QYHandCardVisibility = Visibility.Collapsed;
                    PGHandCardVisibility = Visibility.Collapsed;
                    WXHandCardVisibility = Visibility.Visible;
                    DSHandCardVisibility = Visibility.Visible;
                }
                else if (selecthandcard.handcardstatus == 1)
                {
                    // Status 1 shows the deposit, PG, SD, SPHF and memo items and sets
                    // HandCardIsChecked to true. Nothing in this method sets HandCardIsChecked
                    // back to false.
                    SecurityDepositVisibility = Visibility.Visible;
                    PGHandCardVisibility = Visibility.Visible;
                    HandCardIsChecked = true;
                    KPHandCardVisibility = Visibility.Collapsed;
                    TYHandCardVisibility = Visibility.Collapsed;
                    QYHandCardVisibility = Visibility.Collapsed;
                    SDHandCardVisibility = Visibility.Visible;
                    SPHFHandCardVisibility = Visibility.Visible;
                    HandCardMemoVisibility = Visibility.Visible;
                    // The SPHF button text depends on roomid. An empty or whitespace roomid gives
                    // "绑定房间". Otherwise the text is "手牌换房" and the SPHFJB item is also shown.
                    if (string.IsNullOrWhiteSpace(selecthandcard.roomid))
                    {
                        SPHFHandCardTest = "绑定房间";
                    }
                    else
                    {
                        SPHFHandCardTest = "手牌换房";
                        SPHFJBHandCardVisibility = Visibility.Visible;
                    }
                }
                else if (selecthandcard.handcardstatus == 3)
                {
                    // Statuses 3, 4 and 5 each show a single item (WXWC, QXDS and JS respectively)
                    // and hide PG, KP and TY. QY stays collapsed from the reset above.
                    WXWCHandCardVisibility = Visibility.Visible;
                    PGHandCardVisibility = Visibility.Collapsed;
                    KPHandCardVisibility = Visibility.Collapsed;
                    TYHandCardVisibility = Visibility.Collapsed;
                }
                else if (selecthandcard.handcardstatus == 4)
                {
                    QXDSHandCardVisibility = Visibility.Visible;
                    PGHandCardVisibility = Visibility.Collapsed;
                    KPHandCardVisibility = Visibility.Collapsed;
                    TYHandCardVisibility = Visibility.Collapsed;
                }
                else if (selecthandcard.handcardstatus == 5)
                {
                    JSHandCardVisibility = Visibility.Visible;
                    PGHandCardVisibility = Visibility.Collapsed;
                    KPHandCardVisibility = Visibility.Collapsed;
                    TYHandCardVisibility = Visibility.Collapsed;
                }
            }

            // SelectHandCard is assigned only after every visibility for the card has been set.
            SelectHandCard = selecthandcard;
            // The related-card list appears only when handcardList holds more than one card.
            // Otherwise it is Hidden, which keeps its layout space, rather than Collapsed.
            // DisplayHandcardList is not cleared in that case.
            if (selecthandcard.handcardList != null && selecthandcard.handcardList.Count > 1)
            {
                selecthandcard.DisplayHandcardList =selecthandcard.handcardList;
                selecthandcard.AlHandCardVisibility=Visibility.Visible;
            }
            else
            {
                selecthandcard.AlHandCardVisibility = Visibility.Hidden;
            }

            // Dispatcher.Invoke runs UpdateHandCardInfo synchronously on the UI thread and blocks
            // until it finishes.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                UpdateHandCardInfo();
            }));

        }
        private void ActionPapupCloseCommand()
        {
            // Closes the popup by passing false for both OpenVisibility arguments.
            OpenVisibility(false,false);
        }

        private void ActionHandCardPapupCloseCommand()
        {
            HandCardIsOpen = false;
        }

        /// <summary>
        /// The user first needs Action_SetDirtyRoom or must pass a UserAuth dialog. Only a false
        /// dialog result aborts.
        /// </summary>
        private void ActionSetDirtyRoomCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.Action_SetDirtyRoom))
            {
                var userAuth = new UserAuth(EnumPermission.Action_SetDirtyRoom);
                if (userAuth.ShowDialog()==false)
                {
                    return;
                }
            }
            // The permission check comes before this null check, so the auth dialog can appear
            // even when no room is selected.
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg, ""));
                return;
            }
            // Any answer other than Yes cancels before anything is sent to the server.
            if (CMessageBox.Show($"确定把【{SelectRoom.name}】{LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg3, "")}", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                return;

            // The server is updated first. The local roomstatus, local storage, summary counts and
            // room selection change only on success; otherwise the server message is shown.
            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 1);
            if (result.Success)
            {
                SelectRoom.roomstatus = 1;
                roomBusines.UpdateRoomStatus(SelectRoom);

                GetRoomSumData();
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }

        /// <summary>
        /// Follows the same order as setting a room dirty, but uses the Action_SetFix permission,
        /// status 2 and the Appointment_AddAppointmentMsg2 text for the no-room prompt.
        /// </summary>
        private void ActionSetMaintenanceCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.Action_SetFix))
            {
                var userAuth = new UserAuth(EnumPermission.Action_SetFix);
                if (userAuth.ShowDialog()==false)
                {
                    return;
                }
            }
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg2, ""));
                return;
            }
            if (CMessageBox.Show($"确定把【{SelectRoom.name}】{LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg4, "")}", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                return;

            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 2);
            if (result.Success)
            {
                SelectRoom.roomstatus = 2;
                roomBusines.UpdateRoomStatus(SelectRoom);

                GetRoomSumData();
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }
        /// <summary>
        /// Sets status 0 with no permission check and no confirmation. Otherwise it follows the
        /// same server-then-local order as the other status actions.
        /// </summary>
        private void ActionSetTovacantCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg, ""));
                return;
            }
            BusinessResult result = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 0);
            if (result.Success)
            {
                SelectRoom.roomstatus = 0;
                roomBusines.UpdateRoomStatus(SelectRoom);

                GetRoomSumData();
                SelectRoomCommand(SelectRoom);
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }

        /// <summary>
        /// Unlike the status actions, this method checks for a selected room before checking
        /// permission.
        /// </summary>
        private void ActionOpenRoomCommmand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg, ""));
                return;
            }

            if (!BaseHelper.OnlyCheckPermission(EnumPermission.Action_RoomShortcutOpenRoom))
            {
                var userAuth = new UserAuth(EnumPermission.Action_RoomShortcutOpenRoom);
                if (userAuth.ShowDialog()==false)
                {
                    return;
                }
            }
            //老式前台，没有手牌
            if (CommBusiness.OperationMode == "0"&&CommBusiness.systemParam.StoreInfo.chescardflag==0)
            {
                // The bill is opened without a hand card id. On success the room is filled from
                // the result, then its price total, open time (from Data2), open status and item
                // count are set before it is saved locally.
                var result = apiRoomBusiness.OpenBill(1, SelectRoom.roomid, 1, "", "", "");
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, "", result);//更新房间所有信息
                    // This path sums the room's own RoomDetailsList, while the other two paths sum
                    // SelectDetailsList.
                    SelectRoom.DActualPrice = SelectRoom.RoomDetailsList.Sum(i => i.ActualPrice);
                    SelectRoom.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                    SelectRoom.roomstatus = (int) EnumStatus.OPEN;

                    SelectRoom.TotalCount = SelectRoom.RoomDetailsList.Sum(i => i.Count).ToString();
                    roomBusines.UpdateRoomStatus(SelectRoom);

                    // The completion dialog is shown after opening unless SkipOpenOption is "1".
                    if (CommBusiness.systemParam.SkipOpenOption!="1")
                    {

                        var openView = new RoomOpenCompleteView(SelectRoom);
                        openView.Owner = OwnerWindow;
                        BaseHelper.WindowTopmoust(openView);
                        openView.ShowDialog();
                    }

                    // The light turns on when bAutoOpenLight is "1" or the room's pricing has
                    // automaticflag 1. A null PricingInfo makes the second test false, so only the
                    // global setting counts.
                    if (CommBusiness.systemParam.bAutoOpenLight == "1" || SelectRoom.PricingInfo?.automaticflag == 1)
                    {
                        Log4NetService.NotesToFile($"房间：{SelectRoom.name},灯控编号：{SelectRoom.lampnum},开房执行开灯流程");
                        CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1,
                            SelectRoom.roomid);
                    }

                    // After opening, the room's keep-time warning is removed, then the selected
                    // room and summary are refreshed.
                    roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid);
                    UpdateSelectRoomInfo();
                    GetRoomSumData();
                    // TotalAmount sums ActualPrice across every room's details with two decimals,
                    // for example 120.5 becomes "120.50". If RoomList is null, TotalAmount is
                    // null.
                    TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                }
                else
                {
                    CMessageBox.Show(result.Message);
                }
            }
            else
            {
                // In this mode with SkipOpenOption "1", the dialog comes first. The bill is opened
                // only when the dialog returns true, using the hand card chosen in the dialog's
                // view model; a missing view model or card passes a null id.
                if (CommBusiness.systemParam.SkipOpenOption=="1")
                {
                    var openView = new RoomOpenCompleteView(SelectRoom);
                    // Both popups are closed before the modal dialog opens.
                    IsStaysOpen = false;
                    HandCardIsOpen = false;

                    BaseHelper.WindowTopmoust(openView);
                    openView.Owner = OwnerWindow;
                    var result=openView.ShowDialog();
                    if (result == true)
                    {
                        var dataContext = openView.DataContext as RoomOpenCompleteViewModel;
                        var reSult = apiRoomBusiness.OpenBill(1, SelectRoom.roomid, 1, "", dataContext?.SelectHandCard?.handcardid, "");
                        if (reSult.Success)
                        {
                            // These paths also pass the bed id, HandCardList and HandCardIsChecked
                            // so SetDataSource can attach the hand card state.
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, reSult, HandCardList, HandCardIsChecked);
                            if (CommBusiness.systemParam.bAutoOpenLight == "1" || SelectRoom?.PricingInfo?.automaticflag == 1)
                            {
                                Log4NetService.NotesToFile($"房间：{SelectRoom.name},灯控编号：{SelectRoom.lampnum},开房自动执行开灯流程");
                                CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1,
                                    SelectRoom.roomid);
                            }
                            // When roomidlist has more than one entry, RefreshData reloads the
                            // data instead of recomputing only this room's price. This path does
                            // not set roomstatus, save it locally or call GetRoomSumData here.
                            if (SelectRoom.roomidlist!=null && SelectRoom.roomidlist.Count>1)
                            {
                                RefreshData();
                            }
                            else
                            {
                                SelectRoom.DActualPrice = SelectDetailsList.Sum(i => i.ActualPrice);
                            }
                            TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                            SelectRoom.OpenRoomDateTime = Convert.ToDateTime(reSult.Data2);
                            roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid);
                            UpdateSelectRoomInfo();
                        }
                        else
                        {
                            CMessageBox.Show(reSult.Message);
                        }
                    }
                }
                else
                {
                    // Otherwise the bill is opened first with no hand card id. The completion
                    // dialog is shown after success, and its result is not checked.
                    var result = apiRoomBusiness.OpenBill(1, SelectRoom.roomid, 1, "", "", "");
                    if (result.Success)
                    {
                        RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                        if (CommBusiness.systemParam.bAutoOpenLight == "1" || SelectRoom?.PricingInfo?.automaticflag == 1)
                        {
                            Log4NetService.NotesToFile($"房间：{SelectRoom.name},灯控编号：{SelectRoom.lampnum},开房自动执行开灯流程");
                            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1,
                                SelectRoom.roomid);
                        }

                        SelectRoom.DActualPrice = SelectDetailsList.Sum(i => i.ActualPrice);
                        TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                        SelectRoom.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                        // Open status and the local save happen before GetRoomSumData so the
                        // summary counts include this room.
                        SelectRoom.roomstatus = (int) EnumStatus.OPEN;
                        roomBusines.UpdateRoomStatus(SelectRoom);

                        GetRoomSumData();
                        var openView = new RoomOpenCompleteView(SelectRoom);
                        IsStaysOpen = false;
                        HandCardIsOpen = false;
                        BaseHelper.WindowTopmoust(openView);
                        openView.Owner = OwnerWindow;
                        openView.ShowDialog();
                        UpdateSelectRoomInfo();
                        // TotalAmount is recomputed after the dialog closes so that changes made
                        // while it was open are included.
                        TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");

                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                    }
                }

            }

            //更新选中房间信息
            RefreshRoomInfo(SelectRoom, false);
        }
    }
}
