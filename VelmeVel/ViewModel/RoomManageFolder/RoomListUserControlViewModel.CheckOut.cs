/*
 * Validates and runs checkout for the room list view model, and also hosts the member card
 * dialogs, promotion lookup, panel visibility and bulk selection helpers. CheckOrder gates payment
 * by checking that selected product lines have a delivery counter and selected services are
 * delivered, in room, multi-room and hand card groupings. It can also end timed billing for the
 * selected room and, when auto clock-down is on, clock down in-use project lines through
 * BatchClock. ActionCheckOutCommand separately checks permission, selection and pricing state,
 * asks the server to close the bill, turns the room light off and writes paid selected project
 * lines back. All of these share SelectRoom, SelectDetailsList, SelectHandCard, ServiceList,
 * RoomList and HandCardList.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.ViewModel.Promotion;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 先下钟项目，在结账
        /// 项目先统一下钟，在执行结账
        /// 在执行结灯操作
        /// </summary>
        private bool CheckOrder()
        {
            // In operation mode "0" a missing room rejects silently; other modes continue, so
            // later checks in this method must cope with SelectRoom being null.
            if (SelectRoom == null && CommBusiness.OperationMode == "0")
            {
                return false;
            }
            #region 判断当前订单是否需要指定货柜

            //多房间
            if (CommBusiness.OperationMode != "2" && SelectRoom != null && SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
            {
                // Multi-room branch: each room in the joined group is looked up in RoomList by id,
                // and rooms not found there are skipped without error.
                foreach (var room in SelectRoom.roomidlist)
                {
                    var sourceRoomInfo = RoomList.FirstOrDefault(i => i.roomid == room.roomid);
                    if (sourceRoomInfo != null)
                    {
                        // Only selected lines that are still unpaid (PayStatus 0) are checked;
                        // paid lines need no counter.
                        var details = sourceRoomInfo.RoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0);
                        foreach (var detail in details)
                        {
                            // When ProductPs is "0", every product line needs a counter id; the
                            // first line without one stops the whole check with a message and
                            // returns false.
                            if (CommBusiness.ProductPs == "0" && detail.productId != null && string.IsNullOrWhiteSpace(detail.counterid))
                            {
                                CMessageBox.Show("请选择配送货柜后支付");
                                return false;
                            }
                        }
                        if (sourceRoomInfo.ServiceList != null)
                        {
                            var serviceItems = sourceRoomInfo?.ServiceList?.Where(i => i.IsSelected);
                            foreach (var serviceItem in serviceItems)
                            {
                                // When ServicePs is "0", a selected service must have
                                // servicestatus 1 before payment can go on.
                                if (CommBusiness.ServicePs == "0" && serviceItem.servicestatus != 1)
                                {
                                    CMessageBox.Show("请配送服务后支付");
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            else //单房间
            {
                // Single-room path, also taken whenever OperationMode is "2": uses the view
                // model's own SelectDetailsList and ServiceList instead of per-room lists.
                foreach (var detail in SelectDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                {
                    if (CommBusiness.ProductPs == "0" && detail.productId != null && string.IsNullOrWhiteSpace(detail.counterid))
                    {
                        CMessageBox.Show("请选择配送货柜后支付");
                        return false;
                    }
                }
                if (ServiceList != null)
                {
                    var serviceItems = ServiceList?.Where(i => i.IsSelected);
                    foreach (var serviceItem in serviceItems)
                    {
                        if (CommBusiness.ServicePs == "0" && serviceItem.servicestatus != 1)
                        {
                            CMessageBox.Show("请配送服务后支付");
                            return false;
                        }
                    }
                }
            }



            //技师多房间
            if (SelectHandCard != null && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
            {
                // Hand card group: for each card, unpaid lines in SourceRoomDetailsList are
                // matched by handcardid, with no IsSelected filter, unlike the room path.
                foreach (var item in SelectHandCard.handcardList)
                {
                    foreach (var detail in SelectHandCard.SourceRoomDetailsList.Where(i => i.handcardid == item.handcardid && i.PayStatus == 0))
                    {
                        if (CommBusiness.ProductPs == "0" && item.handcardid == detail.handcardid && detail.productId != null && string.IsNullOrWhiteSpace(detail.counterid))
                        {
                            CMessageBox.Show("请选择配送货柜后支付");
                            return false;
                        }
                    }
                    if (SourceRoomServiceList != null)
                    {
                        var serviceItems = SourceRoomServiceList?.Where(i => i.IsSelected);
                        foreach (var serviceItem in serviceItems)
                        {
                            // Services are tied to the current card through handcardid, so each
                            // card only answers for its own services.
                            if (CommBusiness.ServicePs == "0" && serviceItem.handcardid == item.handcardid && serviceItem.servicestatus != 1)
                            {
                                CMessageBox.Show("请配送服务后支付");
                                return false;
                            }
                        }
                    }
                }
            }
            else //技师单房间
            {
                // Runs the same counter and service checks as the single-room block whenever the
                // selected hand card has no group of more than one card.
                foreach (var detail in SelectDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                {
                    if (CommBusiness.ProductPs == "0" && detail.productId != null && string.IsNullOrWhiteSpace(detail.counterid))
                    {
                        CMessageBox.Show("请选择配送货柜后支付");
                        return false;
                    }
                }
                if (ServiceList != null)
                {
                    var serviceItems = ServiceList?.Where(i => i.IsSelected);
                    foreach (var serviceItem in serviceItems)
                    {
                        if (CommBusiness.ServicePs == "0" && serviceItem.servicestatus != 1)
                        {
                            CMessageBox.Show("请配送服务后支付");
                            return false;
                        }
                    }
                }
            }
            #endregion

            #region 计时下钟

            //如果是计费房，需要获取当前房间的计时时长,下钟
            if (RoomIsChecked == true && CommBusiness.OperationMode != "2" && SelectRoom != null && SelectRoom.pricinglist != null && SelectRoom.pricinglist.Count > 0)
            {
                //如果当前单子上没有费用，那么就执行下钟，计费流程
                if (!SelectDetailsList.Any(i => i.Name == "计费房间") || !SelectDetailsList.Any(i => i.Name == "计时费用"))
                {
                    // Reached only for a checked room outside mode "2" that has pricing entries
                    // and whose list lacks the "计费房间" line or the "计时费用" line; GetPricing fetches
                    // the elapsed time and fee, and a failure aborts checkout.
                    var getPricingResult = apiRoomBusiness.GetPricing(SelectRoom.roomid);
                    if (!getPricingResult.Success)
                    {
                        CMessageBox.Show(getPricingResult.Message);
                        return false;
                    }
                    var getPricingDto = getPricingResult.Data as GetPricingDto;
                    //回显左边计时信息
                    string content = $"{getPricingDto.hour}时{getPricingDto.mm}分";
                    // Shows the elapsed time in the side panel before asking, e.g. hour 1 and mm
                    // 25 display as "1时25分".
                    SetDisplayRoominfo(SelectRoom, content, false);
                    // Answering No leaves the timer running and checkout continues into the
                    // clock-down step below.
                    if (CMessageBox.Show(string.Concat(new string[]
                    {
                        $"{LangHelper.GetXmlLocalizedString(Constants.Main_Name)}【{SelectRoom.name}-{SelectRoom.roomtypename}】",
                        $"{Environment.NewLine}使用时长{getPricingDto.hour}小时{getPricingDto.mm}分钟{Environment.NewLine}费用￥{getPricingDto.roomfeeamt}{Environment.NewLine}是否结束计时？"
                    }), "计费提示", CMessageBoxButton.YesNO)
                        == CMessageBoxResult.Yes)
                    {
                        // Ending pricing refreshes the room's data source, removes its keep-time
                        // warning and reloads room info; a failure shows the server message and
                        // rejects checkout.
                        var result = apiRoomBusiness.EndPricing(SelectRoom.roomid);
                        if (result.Success)
                        {
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid);
                            NewRefreshRoomInfo();
                        }
                        else
                        {
                            CMessageBox.Show(result.Message);
                            return false;
                        }
                        Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",CheckOrder执行关灯流程");
                        // State 0 is the call the log line labels as switching the room's light
                        // off once timing ends.
                        CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 0, SelectRoom.roomid);
                        // Resets the room tile to its idle timing state: only the start command
                        // stays visible, the pause, end, reminder and timer text controls are
                        // hidden, the counters are cleared and the timer is paused.
                        SelectRoom.ChargeStartVisibility = Visibility.Visible;
                        //整个计费命令控件
                        SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
                        SelectRoom.ChargeEndCommandVisibility = Visibility.Collapsed;
                        SelectRoom.ReminderSettingsVisibility = Visibility.Collapsed;
                        //计时相关提示
                        SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                        SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
                        SelectRoom.TimingConditionText = string.Empty;
                        SelectRoom.ChargingTime = 0;
                        SelectRoom.IsTimerExpired = false;
                        SelectRoom.PauseTiming();
                    }
                }
            }
            #endregion

            #region 支付尝试下钟
            // With PayAutoDown set to 1, any selected project line (type 0) still in Using state
            // triggers a confirmation, and declining cancels checkout.
            if (CommBusiness.PayAutoDown == 1 && SelectDetailsList.Any(i => i.IsSelected && i.type == 0 && i.State == (int)RoomState.Using))
            {
                if (CMessageBox.Show($"确定项目下钟后结账", $"提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return false;
                }
                // The main list is clocked down first, and any failure there rejects checkout.
                if (!BatchClock(SelectDetailsList, SelectRoom?.roomid))
                {
                    return false;
                }
                // Assumes SelectRoom is set when RoomIsChecked; the other rooms in the group are
                // then clocked down, and their results are ignored.
                if (RoomIsChecked && SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                {
                    foreach (var room in RoomList.Where(j => j.roomid != SelectRoom.roomid && SelectRoom.roomidlist.Any(i => i.roomid == j.roomid)))
                    {
                        BatchClock(room.RoomDetailsList, room.roomid);
                    }
                }
                else if (HandCardIsChecked && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
                {
                    // The other cards in the selected card's group, excluding the selected card
                    // itself.
                    var otherAl = HandCardList.Where(j => j.handcardid != SelectHandCard.handcardid && SelectHandCard.handcardList.Any(i => i.handcardid == j.handcardid));
                    foreach (var item in otherAl)
                    {
                        // Each card is reloaded from the server; a failed or empty result shows
                        // the message and skips that card while the loop goes on.
                        var result = apiHandCardBusiness.GetHandCardByHandcardid(item.handcardid);
                        if (!result.Success || result.Data == null)
                        {
                            CMessageBox.Show(result.Message);
                            continue;
                        }
                        var data = result.Data as GetHandCardListDto;
                        var handCardInfoDto = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(data);
                        handCardInfoDto.RoomName = handCardInfoDto.roomname;
                        var roomDetailsDto = new List<RoomDetailsDto>();
                        if (data.projectlist != null)
                        {
                            // Project lines form the base list and product lines are appended, so
                            // RoomDetailsList holds both kinds, and only type 0 lines are clocked
                            // down.
                            roomDetailsDto = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(data.projectlist);
                        }
                        if (data.productlist != null)
                        {
                            var products = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(data.productlist);
                            roomDetailsDto.AddRange(products);
                        }
                        item.RoomDetailsList = roomDetailsDto?.ToObservableCollection();

                        if (item.RoomDetailsList != null && item.RoomDetailsList.Count > 0)
                        {
                            // An empty roomid keeps BatchClock from treating these lines as the
                            // selected room's.
                            BatchClock(item.RoomDetailsList, "");
                        }
                    }
                }
            }
            #endregion
            // True means every delivery check passed and any requested timing end and clock-down
            // finished.
            return true;
        }

        /// <summary>
        /// Clocks down each selected in-use project line with UpdateClockStatus(billid, 2, 0). On
        /// the first API failure it shows the message and returns false, while lines already
        /// clocked down stay done.
        /// </summary>
        private bool BatchClock(System.Collections.ObjectModel.ObservableCollection<RoomDetailsDto> selectDetailsList, string roomid)
        {
            var clocks = selectDetailsList.Where(i => i.IsSelected && i.type == 0 && i.State == (int)RoomState.Using);
            foreach (var item in clocks)
            {
                //执行下钟
                var result = apiRoomBusiness.UpdateClockStatus(item.billid, 2, 0);
                if (result.Success)
                {
                    // Only when the lines belong to the selected room are its data source
                    // refreshed and the clocked line reselected.
                    if (SelectRoom != null && roomid == SelectRoom.roomid)
                    {
                        RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                        SelectRoomDetails = selectDetailsList.FirstOrDefault(i => i.billid == item.billid);
                    }
                    // This scan runs after every successful clock-down, so selected paid project
                    // lines are passed to UpdateOrder once per clocked line.
                    for (int i = selectDetailsList.Count - 1; i >= 0; i--)
                    {
                        if (selectDetailsList[i].IsSelected && selectDetailsList[i].type == 0 && selectDetailsList[i].PayStatus == 1)
                        {
                            //单房间
                            orderBusiness.UpdateOrder(selectDetailsList[i]);
                        }
                    }
                    // The view is refreshed after each line, from the hand card when one is active
                    // and from room info otherwise.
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
                    CMessageBox.Show(result.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 结账
        /// </summary>
        private void ActionCheckOutCommand()
        {
            // Without the checkout permission, a UserAuth dialog asks for authorization, and a
            // false dialog result abandons checkout.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.结账))
            {
                var view = new UserAuth(EnumPermission.结账);
                bool? result = view.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            #region 保存前检查是否为空
            // An empty list passes this check; a non-empty list needs at least one selected line.
            if (SelectDetailsList.Count > 0)
            {
                if (!SelectDetailsList.Any(i => i.IsSelected))
                {
                    CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg10));
                    return;
                }
            }
            #endregion

            //计时房间未结束计时路部使用订单结算
            if (SelectRoom == null)
            {
                return;
            }
            // A pricingflag of 1 blocks checkout with a message asking for payment first.
            if (SelectRoom.pricingflag == 1)
            {
                CMessageBox.Show($"订单尚未支付，请先支付");
                return;
            }
            //次卡消费时 预约到期提醒
            if (SelectRoom != null)
                if (SelectRoom.pricingmodeflag == 1 &&
                    !string.IsNullOrWhiteSpace(SelectRoom.modetype) &&
                    SelectRoom.modetype.Equals("3"))
                {
                    // For mode type "3" under pricing mode 1, the remaining minutes are the open
                    // time plus the allowed minutes minus now; e.g. opened 10:00 with 90 minutes,
                    // at 11:00 that leaves 30.
                    if (SelectRoom.wxopenpricingmin != null)
                    {
                        if (SelectRoom.wxopenpricingtime != null)
                        {
                            var duration = (SelectRoom.wxopenpricingtime ?? DateTime.Now).AddMinutes(SelectRoom.wxopenpricingmin ?? 0) - DateTime.Now;

                            // The cast truncates, so 0.9 minutes left counts as 0 and no prompt
                            // appears; a positive value asks for confirmation, and any answer but
                            // OK cancels.
                            if ((int)duration.TotalMinutes > 0)
                            {
                                var result = CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg9) ?? "", CMessageBoxButton.OKCancel);
                                if (result != CMessageBoxResult.OK)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

            //判断房间是否下钟
            var result2 = apiRoomBusiness.ClockBill(1, SelectRoom.roomid, "");
            // ClockBill(1, roomid, "") must succeed before anything changes locally; a failure
            // shows the message and nothing further runs.
            if (!result2.Success)
            {
                CMessageBox.Show(result2.Message);
                return;
            }
            //如果是计费房，且计时未结束时结账，后台执行关灯
            Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",CheckOut执行关灯流程");
            // The light is switched off here whether or not timing was ended earlier.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 0, SelectRoom.roomid);
            //按选中结账
            for (int i = SelectDetailsList.Count - 1; i >= 0; i--)
            {
                // Only selected paid project lines (type 0, PayStatus 1) are written back through
                // orderBusiness.
                if (SelectDetailsList[i].IsSelected && SelectDetailsList[i].type == 0 && SelectDetailsList[i].PayStatus == 1)
                {
                    //单房间
                    orderBusiness.UpdateOrder(SelectDetailsList[i]);
                }
            }
            // The refresh follows the active mode: the selected hand card when HandCardIsChecked,
            // otherwise the selected room, before the success message and SetCount.
            if (HandCardIsChecked)
            {
                SelectHandCardAction(SelectHandCard);
            }
            else
            {
                UpdateSelectRoomInfo();
            }
            CMessageBox.ShowSuccess(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg11));
            SetCount();
        }

        /// <summary>
        /// 全部更新房间数据
        /// </summary>
        private void UpdateAllRoomInfo()
        {
            RefreshData(false);
        }

        /// <summary>
        /// Clears the selected room's displayed charges and the total, and expects SelectRoom to be
        /// non-null.
        /// </summary>
        private void ClearRoomInfo()
        {
            SelectRoom.TechnicianName = "";
            SelectRoom.OpenRoomDateTime = null;
            SelectRoom.ActualPrice = "";
            SelectRoom.TotalCount = "";
            SelectRoom.RoomInfoDetailsDtoList.Clear();
            TotalAmount = "";
        }

        /// <summary>
        /// 促销活动
        /// </summary>
        public void Promotion()
        {
            // Product ids come from type 1 lines and project ids from type 0 lines, leaving out
            // gift lines and lines whose setmealinflag is not 0.
            var listProId = SelectDetailsList.Where(i => i.type == 1 && !i.IsGiving && i.setmealinflag == 0).Select(j => j.productId).ToList(); //赠送查询条件
            var listPruId = SelectDetailsList.Where(i => i.type == 0 && !i.IsGiving && i.setmealinflag == 0).Select(j => j.projectId).ToList();

            var result = apiPromotionBusiness.GetValidFindList(listPruId, listProId);
            // A failed lookup is only logged; the list check below decides whether any promotion
            // is applied.
            if (!result.Success)
            {
                SeviceLayer.Log4NetService.NotesToFile("获取促销失败" + result.Message);
            }

            var getPromotionDto = result.Data as List<PromotionDto>;

            if (getPromotionDto != null && getPromotionDto.Count > 0)
            {
                // GetPresent returns a new details list and, through its out argument, the member,
                // and both replace the current values.
                SelectDetailsList = PromotionService.GetPresent(Member, SelectDetailsList, getPromotionDto, out t_vip_infoDto cc);
                Member = cc;
            }
        }

        /// <summary>
        /// 开卡
        /// </summary>
        private void ActionMemberOperCardCommand()
        {
            // Opening a card requires the permission or a passing authorization dialog, plus
            // online mode; the window is then shown modally on top of OwnerWindow.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.会员开卡))
            {
                var view = new UserAuth(EnumPermission.会员开卡);
                bool? result = view.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            var win = new MamberOpenCardView(null);
            BaseHelper.WindowTopmoust(win);
            win.Owner = this.OwnerWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        private void ActionMemberRechargeCommand()
        {

            // Follows the same permission, online and modal window steps as card opening, but for
            // recharge.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.会员充值))
            {
                var view = new UserAuth(EnumPermission.会员充值);
                bool? result = view.ShowDialog();

                if (result == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            var win = new MemberRechargeView(null);
            BaseHelper.WindowTopmoust(win);
            win.Owner = this.OwnerWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// 控制显示显藏
        /// </summary>
        /// <param name="isOpen"></param>
        private void OpenVisibility(bool isOpen, bool isselect = false)
        {
            //show()是非阻塞的,只有到code执行到了赋false指令了,这之后用户再关闭窗口的话才会执行指令改变IsOpen的结果为false;如果code没执行到改变IsOPen的指令isOpen就不会有改变.
            if (!isselect)
            {
                // Without isselect, a request to open is ignored and only closing goes through;
                // with isselect both directions apply.
                if (isOpen)
                {
                    return;
                }
            }
            
            // Nothing changes while the main window is minimized.
            if (CommBusiness.windowState == WindowState.Minimized)
            {
                return;
            }
            // Mode "0", or mode "1" with a room checked, drives IsOpen; every other case drives
            // HandCardIsOpen.
            if (CommBusiness.OperationMode == "0")
            {
                IsOpen = isOpen;
            }
            else if (CommBusiness.OperationMode == "1" && RoomIsChecked)
            {
                IsOpen = isOpen;
            }
            else
            {
                HandCardIsOpen = isOpen;
            }

            // The user control is hidden while the panel is open and shown again once it closes.
            if (isOpen)
            {
                UserControlVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                UserControlVisibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// A null isCheck leaves every line as it is; the SelectRoom guard applies even though only
        /// SelectDetailsList is changed.
        /// </summary>
        public void CheckedRoomDetailCommand(bool? isCheck)
        {
            if (SelectRoom == null)
            {
                return;
            }
            foreach (var item in SelectDetailsList)
            {
                if (isCheck != null)
                {
                    item.IsSelected = isCheck.Value;
                }
            }
        }


        public void CheckedServiceCommand(bool? isCheck)
        {
            if (SelectRoom == null)
            {
                return;
            }
            // Toggles the selected room's own ServiceList, not the view model's ServiceList that
            // CheckOrder reads.
            foreach (var item in SelectRoom.ServiceList)
            {
                if (isCheck != null)
                {
                    item.IsSelected = isCheck.Value;
                }

            }
        }
    }
}
