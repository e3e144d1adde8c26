/*
 * Handles operator actions on the room and hand-card lists. These actions are toggling a room's
 * night flag, keyboard shortcuts, room, bed and hand-card transfers, replacing a detail's pricing,
 * opening a bill on a hand card, enabling or disabling a hand card, sizing the layout from the
 * primary screen, and recomputing the selected hand card's totals. Most actions follow the same
 * path: check a permission, falling back to a UserAuth dialog, then show a modal window owned by
 * OwnerWindow, then call apiRoomBusiness or apiHandCardBusiness. On success they update SelectRoom
 * or SelectHandCard in place and refresh through SelectHandCardAction, RefreshData or
 * UpdateSelectRoomInfo, depending on HandCardIsChecked. CommBusiness settings such as
 * OperationMode choose between branches.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间开牌
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region 函数
        /// <summary>
        /// 休息
        /// </summary>
        private void ActionRestCommand()
        {
            // If the operator lacks the permission, a UserAuth dialog can grant it. Only an
            // explicit false result cancels, so a null dialog result lets the action continue.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.RoomRest))
            {
                var userAuth = new UserAuth(EnumPermission.RoomRest);
                bool? result = userAuth.ShowDialog();
                if (result == false)
                    return;
            }
            // The value is flipped: a nightflag of 0 becomes 1, and any other value becomes 0. It
            // is sent to the server as the room's new night flag.
            int pricingflag = SelectRoom.nightflag == 0 ? 1 : 0;
            BusinessResult ret = apiRoomBusiness.UpdateRoomNightflag(SelectRoom.roomid, pricingflag);
            // The local nightflag changes only after the server accepts it, and only after
            // SetDataSource has applied the returned bill data. A failure leaves the room as it
            // was and shows the server message.
            if (ret.Success)
            {
                //设置账单信息         
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, ret, HandCardList, HandCardIsChecked);
                SelectRoom.nightflag = pricingflag;
            }
            else
            {
                CMessageBox.Show(ret.Message);
            }
        }

        /// <summary>
        /// 显示信息
        /// </summary>
        private void DisplayUserInfo(bool isdisplay)
        {
            // Only a true argument does anything. It closes the hand-card popup in hand-card mode
            // and the room popup otherwise, so false leaves both open.
            if (isdisplay)
            {
                if (HandCardIsChecked)
                {
                    HandCardIsOpen = false;
                }
                else
                {
                    IsOpen = false;
                }
            }
        }

        /// <summary>
        /// 快捷操作
        /// </summary>
        public void ActionKeyBindingCommand(string code)
        {
            // Maps shortcut codes to the same actions the buttons run. Unrecognised codes are
            // ignored without a message.
            switch (code)
            {
                case "KeyHandCardOpen"://手牌开牌
                    ActionHandCardOpenManageCommand();
                    break;
                case "KeyRoomOpen"://房间开牌
                    ActionOpenRoomCommmand();
                    break;
                case "KeyMemberOpen"://会员开单
                    ActionMemberOperCardCommand();
                    break;
                case "KeyMemberRecharge"://会员充值
                    ActionMemberRechargeCommand();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 房间床位转账
        /// </summary>
        private void ActionRoomBedTransferCommand()
        {
            // Without a selected room a localized message is shown. The room action below returns
            // silently in the same case.
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(ComBusinessLayer.BaseBusiness.Constants.Main_RoomMsg));
                return;
            }
            // The dialog receives the room id and name plus the whole RoomList. Its result is
            // ignored and nothing is refreshed here.
            var window = new View.RoomManageFolder.RoomBedTransferView(SelectRoom.roomid, SelectRoom.name, RoomList);
            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// 房间转账
        /// </summary>
        private void ActionRoomTransferCommand()
        {
            // No selected room means nothing happens and no message is shown.
            if (SelectRoom == null)
                return;
            // A pricingflag of 1 marks a room that is being billed. The operator must confirm, and
            // ActionChargeEndCommand runs before the transfer window opens; cancelling leaves
            // billing untouched.
            if (SelectRoom.pricingflag == 1)
            {
                var result = CMessageBox.Show("当前计费中，是否停止计费进行转账", "提示", CMessageBoxButton.OKCancel);
                if (result != CMessageBoxResult.OK)
                    return;
                ActionChargeEndCommand();
            }
            // The final argument 0 selects room transfer mode; the hand-card transfer below passes
            // 1 with the hand-card list.
            var window = new View.RoomManageFolder.RoomTransferView(RoomList, SelectRoom, 0);
            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;
            bool? result1 = window.ShowDialog();
            if (result1 == true)
            {
                ViewModel.RoomManageFolder.RoomTransferViewModel vm = (ViewModel.RoomManageFolder.RoomTransferViewModel)window.DataContext;
                // The transferred lines come from this view model's SelectDetailsList, not from
                // the dialog. Each selected line becomes an object with billid and onlyid, so two
                // selected lines serialize to a JSON array of two such objects, and no selection
                // gives an empty array.
                var selectdetails = SelectDetailsList.Where(i => i.IsSelected).Select(j => new { j.billid, j.onlyid });
                string details = JsonConvert.SerializeObject(selectdetails);
                // The source room id, the room chosen in the dialog and the dialog's room name are
                // sent with the detail JSON.
                var result = apiRoomBusiness.RoomTransfer(SelectRoom.roomid, vm.SelectNewRoom.roomid, vm.SelectRoom.name, details);
                if (result.Success)
                {
                    CMessageBox.Show(LangHelper.GetXmlLocalizedString(ComBusinessLayer.BaseBusiness.Constants.Main_RoomMsg12));
                    // The bill is clocked and the view refreshed only when the dialog's
                    // IsReturnRoom is set. Otherwise the success message is the only visible
                    // change.
                    if (vm.IsReturnRoom)
                    {
                        // ClockBill is given the room transfer operation type and the room id,
                        // with an empty hand-card id. Its failure shows the message and stops
                        // before any refresh.
                        BusinessResult result3 = apiRoomBusiness.ClockBill((int)EnumOperationType.RoomTransfer, SelectRoom.roomid, "");
                        if (!result3.Success)
                        {
                            CMessageBox.Show(result3.Message, 0, "");
                            return;
                        }

                        // In hand-card mode the current hand card is reselected to reload its
                        // details; otherwise the room data is reloaded. SetCount then updates the
                        // counters.
                        if (HandCardIsChecked)
                        {
                            SelectHandCardAction(SelectHandCard);
                        }
                        else
                        {
                            RefreshData(false);
                        }
                        SetCount();
                    }
                }
            }
        }

        /// <summary>
        /// 替换计费
        /// </summary>
        private void ActionReplaceCtypeCommand()
        {
            // A room detail line must be selected, because the replacement dialog works on that
            // single line.
            if (SelectRoomDetails == null)
            {
                CMessageBox.Show("请选择详情");
                return;
            }
            var window = new View.RoomManageFolder.RoomReplaceCtypeView(SelectRoomDetails);//替换计费单价
            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;
            bool? result1 = window.ShowDialog();
            // Refresh happens only when the dialog returns true. Hand-card mode reselects the hand
            // card, while room mode reloads only the selected room.
            if (result1 == true)
            {
                if (HandCardIsChecked)
                {
                    SelectHandCardAction(SelectHandCard);
                }
                else
                {
                    UpdateSelectRoomInfo();
                }
            }
        }

        /// <summary>
        /// 手牌转账
        /// </summary>
        private void ActionHandTransferCommand()
        {
            // No selected hand card means the action returns without a message.
            if (SelectHandCard == null)
                return;
            var window = new View.RoomManageFolder.RoomTransferView(HandCardList, SelectHandCard, 1);
            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;
            bool? result1 = window.ShowDialog();
            if (result1 == true)
            {
                ViewModel.RoomManageFolder.RoomTransferViewModel vm = (ViewModel.RoomManageFolder.RoomTransferViewModel)window.DataContext;
                // Unlike the room transfer, the selected lines are read from the dialog's
                // SelectHand details rather than from this view model.
                var selectdetails = vm.SelectHand.RoomDetailsList.Where(i => i.IsSelected).Select(j => new { j.billid, j.onlyid });
                string details = JsonConvert.SerializeObject(selectdetails);
                // The transfer goes from the current hand card to the hand card picked in the
                // dialog; the same billid/onlyid JSON shape is used.
                var result = apiRoomBusiness.HandTransfer(SelectHandCard.handcardid, vm.SelectNewHand.handcardid, details);
                if (result.Success)
                {
                    CMessageBox.Show("手牌转账成功");
                    if (vm.IsReturnHand)
                    {
                        // ClockBill receives the hand-transfer operation type with an empty room
                        // id and the hand-card id, the mirror of the room transfer call.
                        BusinessResult result3 = apiRoomBusiness.ClockBill((int)EnumOperationType.HandTransfer, "", SelectHandCard.handcardid);
                        if (!result3.Success)
                        {
                            CMessageBox.Show(result3.Message);
                            return;
                        }
                        if (HandCardIsChecked)
                        {
                            SelectHandCardAction(SelectHandCard);
                        }
                        else
                        {
                            RefreshData(false);
                        }
                        SetCount();
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the right-hand panel between width 0 and 500. On screens narrower than 1920,
        /// opening it shows the Min button and hides Max, and closing it does the reverse. Wider
        /// screens leave both buttons as they are.
        /// </summary>
        private void ActionRoomAndTechnicianRightOpenCommand()
        {
            if (RoomAndTechnicianRightOpen)
            {
                RoomAndTechnicianRightOpen = false;
                RoomAndTechnicianRightWidth = 0;
                if (WindowWidth < 1920)
                {
                    tvm.MinRatioQueryVisibility = Visibility.Collapsed;
                    tvm.MaxRatioQueryVisibility = Visibility.Visible;
                }
            }
            else
            {
                RoomAndTechnicianRightOpen = true;
                RoomAndTechnicianRightWidth = 500;
                if (WindowWidth < 1920)
                {
                    tvm.MinRatioQueryVisibility = Visibility.Visible;
                    tvm.MaxRatioQueryVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 初始化宽高
        /// </summary>
        public void InitWindowSize()
        {
            // isinit is true only while the sizes below are assigned and is reset at the end. A
            // non-numeric config height makes int.Parse throw before the reset.
            isinit = true;
            WindowWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            WindowHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // The fixed columns add up to 1410, so a 1920-pixel-wide screen gives the room name
            // column 510 pixels.
            RoomNameWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - (45 + 80 + 100 + 80 + 50 + 50 + 80 + 200 + 120 + 120 + 120 + 80 + 80 + 80 + 100 + 25);
            // The hand-card name column uses the same 1410-pixel deduction as the room name
            // column.
            HandNameWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - (45 + 80 + 100 + 80 + 50 + 50 + 80 + 200 + 120 + 120 + 120 + 80 + 80 + 80 + 100 + 25);
            string roomheight = CommBusiness.GetConfigValue(ComBusinessLayer.BaseBusiness.Constants.RoomHeight);
            string technicianheight = CommBusiness.GetConfigValue(ComBusinessLayer.BaseBusiness.Constants.TechnicianHeight);
            // Without a configured room height, the room and hand-card lists each get half of the
            // screen height minus 61; a 1080-high screen gives 509 each. A configured value such
            // as 600 gives both 539.
            if (string.IsNullOrWhiteSpace(roomheight))
            {
                RoomHeight = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 61) / 2;
                HancardHeight = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 61) / 2;
            }
            else
            {
                RoomHeight = int.Parse(roomheight) - 61;
                // The hand-card list height is taken from the room height setting, not a setting
                // of its own.
                HancardHeight = int.Parse(roomheight) - 61;
            }
            if (string.IsNullOrWhiteSpace(technicianheight))
            {
                TechnicianHeight = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 61) / 2;
            }
            else
            {
                // The technician height adds 61 to the configured value instead of subtracting it,
                // so 400 becomes 461. Without a setting it gets the same half-screen value as the
                // lists.
                TechnicianHeight = int.Parse(technicianheight) + 61;
            }
            //最大化最小化按钮显示
            if (WindowWidth < 1920)
            {
                // This sets the same Min/Max button pairing as the panel toggle: below 1920 the
                // Min button starts visible.
                tvm.MinRatioQueryVisibility = Visibility.Visible;
                tvm.MaxRatioQueryVisibility = Visibility.Collapsed;
            }
            else
            {
                tvm.MinRatioQueryVisibility = Visibility.Collapsed;
                tvm.MaxRatioQueryVisibility = Visibility.Visible;
            }
            isinit = false;
        }

        /// <summary>
        /// 手牌开牌
        /// </summary>
        private void ActionHandCardOpenManageCommand()
        {
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            // OperationMode "0" returns without any message.
            if (CommBusiness.OperationMode == "0")//先服务后计费不能开牌
                return;
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.HandCardOpen))
            {
                var userAuth = new UserAuth(EnumPermission.HandCardOpen);
                bool? result = userAuth.ShowDialog();
                if (result == false)
                    return;
            }
            // When a hand-card lock is configured, the lock number for this card is written
            // through DelphiCallDll.WriteLock. A nonzero return counts as failure, and the
            // operator must answer Yes to continue opening anyway.
            if (CommBusiness.HandKey > 0)
            {
                string lockno = CommBusiness.GetLockNoByHandCardID(SelectHandCard.handcardid);
                int success = DelphiCallDll.WriteLock(CommBusiness.HandLockBand, lockno);
                if (success != 0)
                {
                    if (CMessageBox.ShowAnswer("手牌锁发卡失败，确定继续开牌吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                        return;
                }
            }
            // SkipOpenOption "1" chooses among three paths that open the bill without the
            // completion window afterwards. Any other value opens the bill first and shows the
            // window after it.
            if (CommBusiness.systemParam.SkipOpenOption == "1")
            {
                // In mode "1" with OpenCardBindingRoom set to "0", the bill is opened at once with
                // no room, and the method returns after handling the result.
                if (CommBusiness.OperationMode == "1" && CommBusiness.systemParam != null && !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom.Equals("0"))
                {   //开牌执行自动绑定和解绑，不打开房间完成窗口                   
                    BusinessResult ret = apiRoomBusiness.OpenBill(2, "", 1, SelectHandCard.handcardid, "", "");//创建记录
                    if (ret.Success)
                    {
                        // SelectHandCard is checked again because it can change while the server
                        // call runs.
                        if (SelectHandCard == null)
                            return;
                        // The card is marked status 1 locally. Its open time is read from Data2,
                        // but only when Data is non-null.
                        SelectHandCard.handcardstatus = 1;
                        if (ret.Data != null)
                        {
                            SelectHandCard.OpenRoomDateTime = Convert.ToDateTime(ret.Data2);
                        }
                        // If Data is not a GetRoomListDto, or its room id is not in RoomList,
                        // SelectRoom becomes null before SetDataSource runs.
                        GetRoomListDto rombaseout = ret.Data as GetRoomListDto;
                        SelectRoom = rombaseout == null ? null : RoomList.FirstOrDefault(i => i.roomid == rombaseout.roomid);

                        //设置账单信息         
                        RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, ret, HandCardList, HandCardIsChecked);
                        SelectHandCardAction(SelectHandCard);//手台选择操作
                    }
                    else
                    {
                        CMessageBox.Show(ret.Message);
                    }
                    // This return keeps the auto-bind path from falling through to the
                    // window-based paths below.
                    return;
                }
                // In any mode other than "2", the operator picks a room in RoomOpenCompleteView
                // before the bill is opened. Cancelling opens nothing, and a dialog with no
                // selected room passes a null room id.
                if (CommBusiness.OperationMode != "2")
                {
                    var window = new View.RoomManageFolder.RoomOpenCompleteView(GetRoomInfoByRoomIdAction, SelectHandCard, true);
                    BaseHelper.WindowTopmoust(window);
                    window.Owner = OwnerWindow;
                    bool? result1 = window.ShowDialog();
                    if (result1 == true)
                    {
                        RoomOpenCompleteViewModel svm = (RoomOpenCompleteViewModel)window.DataContext;
                        BusinessResult result = apiRoomBusiness.OpenBill(2, "", 1, SelectHandCard.handcardid, "", svm.SelectRoom?.roomid);
                        if (result.Success)
                        {
                            if (SelectHandCard == null)
                                return;
                            SelectHandCard.handcardstatus = 1;
                            if (result.Data != null)
                            {
                                SelectHandCard.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                            }
                            GetRoomListDto rombaseout = result.Data as GetRoomListDto;
                            SelectRoom = rombaseout == null ? null : RoomList.FirstOrDefault(i => i.roomid == rombaseout.roomid);
                            //设置账单信息         
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            SelectHandCardAction(SelectHandCard);//手台选择操作
                        }
                        else
                        {
                            CMessageBox.Show(result.Message);
                        }
                    }
                }
                else
                {
                    {
                        // Mode "2" opens the bill with an empty room id and no dialog; it then
                        // applies the result the same way as the other branches.
                        BusinessResult result = apiRoomBusiness.OpenBill(2, "", 1, SelectHandCard.handcardid, "", "");
                        if (result.Success)
                        {
                            if (SelectHandCard == null)
                                return;
                            SelectHandCard.handcardstatus = 1;
                            if (result.Data != null)
                            {
                                SelectHandCard.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                            }
                            GetRoomListDto rombaseout = result.Data as GetRoomListDto;
                            SelectRoom = rombaseout == null ? null : RoomList.FirstOrDefault(i => i.roomid == rombaseout.roomid);

                            //设置账单信息         
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            SelectHandCardAction(SelectHandCard);//手台选择操作
                        }
                        else
                        {
                            CMessageBox.Show(result.Message);
                        }
                    }
                }
            }
            else
            {
                // With the skip option off, the bill is opened first with no room.
                // RoomOpenCompleteView is then shown, its result is ignored, and the card is
                // reselected after it closes.
                BusinessResult result = apiRoomBusiness.OpenBill(2, "", 1, SelectHandCard.handcardid, "", "");
                if (result.Success)
                {
                    if (SelectHandCard == null)
                        return;
                    SelectHandCard.handcardstatus = 1;
                    if (result.Data != null)
                    {
                        SelectHandCard.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
                    }
                    GetRoomListDto rombaseout = result.Data as GetRoomListDto;
                    SelectRoom = rombaseout == null ? null : RoomList.FirstOrDefault(i => i.roomid == rombaseout.roomid);

                    //设置账单信息         
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    var window = new View.RoomManageFolder.RoomOpenCompleteView(GetRoomInfoByRoomIdAction, SelectHandCard, true);
                    BaseHelper.WindowTopmoust(window);
                    window.Owner = OwnerWindow;
                    window.ShowDialog();
                    SelectHandCardAction(SelectHandCard);//手台选择操作
                }
                else
                {
                    CMessageBox.Show(result.Message);
                }
            }
        }

        /// <summary>
        /// 手牌启用
        /// </summary>
        private void ActionHandCardInvokeCommand()
        {
            // Enabling needs a selected card and the HandCardSet permission, and the operator must
            // confirm.
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.HandCardSet))
            {
                var userAuth = new UserAuth(EnumPermission.HandCardSet);
                bool? result = userAuth.ShowDialog();
                if (result == false)
                    return;
            }
            if (CMessageBox.Show("确定把【" + SelectHandCard.handcardno + "】启用？", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                return;

            // On success the card's status is reset to 0 and its stop flag set before
            // handBusiness.UpdateHandCardStatus receives the updated card.
            var result2 = apiHandCardBusiness.StopHandcard(SelectHandCard.handcardid, (int)EnumDisable.Invoke);
            if (result2.Success)
            {
                SelectHandCard.handcardstatus = 0;
                SelectHandCard.stopflag = (int)EnumDisable.Invoke;
                handBusiness.UpdateHandCardStatus(SelectHandCard);
            }
            else
            {
                CMessageBox.Show(result2.Message);
            }

        }

        /// <summary>
        /// 手台停用
        /// </summary>
        private void ActionHandCardDisableCommand()
        {
            // Disabling passes the same checks as enabling but sends the Disable value.
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.HandCardSet))
            {
                var userAuth = new UserAuth(EnumPermission.HandCardSet);
                bool? result = userAuth.ShowDialog();
                if (result == false)
                    return;
            }
            if (CMessageBox.Show("确定把【" + SelectHandCard.handcardno + "】停用？", "设置确认", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                return;
            var result2 = apiHandCardBusiness.StopHandcard(SelectHandCard.handcardid, (int)EnumDisable.Disable);
            if (result2.Success)
            {
                // Unlike enabling, handcardstatus is left unchanged; only the stop flag is updated
                // before UpdateHandCardStatus.
                SelectHandCard.stopflag = (int)EnumDisable.Disable;
                handBusiness.UpdateHandCardStatus(SelectHandCard);
            }
            else
            {
                CMessageBox.Show(result2.Message);
            }

        }

        /// <summary>
        /// 更新选中手牌信息
        /// </summary>
        private void UpdateHandCardInfo()
        {
            // Runs only in hand-card mode with a card selected; otherwise nothing changes.
            if (!HandCardIsChecked)
                return;
            if (SelectHandCard == null)
                return;

            // The query is lazy, so it runs at FirstOrDefault further down and matches rooms with
            // a detail line for the card selected at that moment.
            IEnumerable<t_room_infoDto> filterRooms = RoomList.Where(i => i.SourceRoomDetailsList != null && i.SourceRoomDetailsList.Any(j => j.handcardid == SelectHandCard.handcardid));//筛选房间数据

            // Modes "2" and "1" always recompute the card's amount and count from its detail
            // lines.
            if (CommBusiness.OperationMode == "2" || (CommBusiness.OperationMode == "1" && HandCardIsChecked))//先开房后服务和先开房计费后服务
            {
                // For a combined card with CombiningCardsShowAmt 1, each card in handcardList adds
                // its own lines from SourceRoomDetailsList. For example, cards with lines
                // totalling 100 and 50 give an ActualPrice of 150.
                if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0 && CommBusiness.CombiningCardsShowAmt == 1)
                {
                    decimal totalPrice = 0;
                    decimal totalCount = 0;
                    foreach (AlHandCardDto hphandcard in SelectHandCard.handcardList)
                    {
                        totalPrice += SelectHandCard.SourceRoomDetailsList.Where(i => i.handcardid == hphandcard.handcardid).Sum(i => i.ActualPrice);
                        totalCount += SelectHandCard.SourceRoomDetailsList.Where(i => i.handcardid == hphandcard.handcardid).Sum(i => i.Count);
                    }
                    SelectHandCard.ActualPrice = totalPrice;
                    SelectHandCard.TotalCount = totalCount.ToString();
                }
                else
                {
                    // Otherwise only the card's own RoomDetailsList is summed. The count is stored
                    // as text, so no lines gives "0".
                    SelectHandCard.ActualPrice = SelectHandCard.RoomDetailsList.Sum(i => i.ActualPrice);
                    SelectHandCard.TotalCount = SelectHandCard.RoomDetailsList.Sum(i => i.Count).ToString();
                }
            }
            else//其它情况区分开房和计费操作
            {
                // In other modes nothing is recomputed. A card with no source lines has its
                // amount, room link and count cleared, and the selected room's detail list is
                // emptied.
                if (SelectHandCard.SourceRoomDetailsList == null || SelectHandCard.SourceRoomDetailsList.Count() == 0)
                {
                    SelectHandCard.ActualPrice = 0;
                    SelectHandCard.RoomName = "";
                    SelectRoom?.RoomDetailsList?.Clear();
                    SelectHandCard.roomid = "";
                    SelectHandCard.TotalCount = "";
                }
            }
            // With no room services loaded, ServiceList is emptied and the room binding below is
            // skipped.
            if (SourceRoomServiceList == null || SourceRoomServiceList.Count() == 0)
            {
                ServiceList?.Clear();
            }
            else
            {
                t_room_infoDto model = filterRooms.FirstOrDefault();
                // If no room holds a line for this card, the method stops, leaving SelectRoom and
                // ServiceList as they were.
                if (model == null)
                    return;
                SelectRoom = model;
                // The first matching room becomes the selected room and ServiceList is rebuilt
                // from SourceRoomServiceList. The card then takes that room's id and name.
                ServiceList = BaseHelper.ToObservableCollection(SourceRoomServiceList);
                SelectHandCard.roomid = SelectRoom.roomid;
                SelectHandCard.RoomName = SelectRoom.name;
            }
        }
        #endregion
    }
}
