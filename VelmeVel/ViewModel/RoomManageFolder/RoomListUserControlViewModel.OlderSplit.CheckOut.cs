/*
 * Runs the room list's checkout, promotion, member, cleaning and hand-card actions, as one part of
 * a partial class whose selected room, selected hand card, room list and business services are
 * shared with its other parts. Most actions follow the same order: a permission check that can
 * fall back to a UserAuth dialog, a guard on the current selection, a call to an API business
 * object, then on success an update of the selected room or hand card and a refresh, while a
 * failure shows the returned message. CheckOrder chains validations that stop at the first broken
 * rule with a message box, and it can end a running timed bill before it returns true. Selection
 * helpers, a panel visibility toggle and a key-code dispatcher connect these actions to the view.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.Model;
using VelmeVel.Model.WebApiModel;
using VelmeVel.UI;
using VelmeVel.View.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using log4net;
using Models.DtoModels;
using Models.ClientModels;
using Models.WebApiDto;
using SeviceLayer;
using StyleCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using static StyleCommon.Win32Messages;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.RedisBusness;
using VelmeVel.ViewModel.Promotion;
using VelmeVel.View.MemberAffiliated.SaleAffiliated;
using VelmeVel.View.MemberManageFolder;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间列表界面
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 获取结账订单
        /// </summary>
        /// <returns></returns>
        private bool CheckOrder()
        {
            // Returns false without a message when no room is selected, so the caller cannot
            // proceed to payment.
            if (SelectRoom == null)
                return false;
            //含房费或过夜费商品提示自选
            if (SelectRoom.SourceRoomDetailsList.Any(i => i.projectId == "00000000000000000001" || i.projectId == "00000000000000000002"))
            {
                // When the room holds either of the two fixed project ids, every source detail
                // must be selected, e.g. 3 source details with only 2 selected rows blocks
                // checkout.
                if (SelectRoom.SourceRoomDetailsList.Count != SelectRoom.RoomDetailsList.Where(i => i.IsSelected).Count())
                {
                    CommControls.CMessageBox.CMessageBox.Show("包含房间费或者过夜费房间必须一致性结账", 0);
                    return false;
                }
            }

            //联合开房验证信息
            if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
            {
                // Joint-open rooms: each listed room id is looked up in RoomList, and ids not
                // found there are skipped without error.
                foreach (var item in SelectRoom.roomidlist)
                {
                    var ure = RoomList.FirstOrDefault(i => i.roomid == item.roomid);
                    if (ure != null)
                    {
                        // Only selected, unpaid details of the joint room are checked, so lines
                        // already paid never block payment.
                        foreach (var item2 in ure.RoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                        {
                            //验证商品必须存在货柜托盘
                            if (CommBusiness.ProductPs == "0" && item2.productId != null && string.IsNullOrWhiteSpace(item2.counterid))
                            {
                                CommControls.CMessageBox.CMessageBox.Show("请选择配送货柜后支付", 0);
                                return false;
                            }
                        }
                        //验证服务必须配送成功
                        if (ure.ServiceList != null)
                        foreach (var item2 in ure.ServiceList.Where(i => i.IsSelected))
                        {
                            // With ServicePs set to "0", any selected service whose servicestatus
                            // is not 1 blocks payment.
                            if (CommBusiness.ServicePs == "0" && item2.servicestatus != 1)
                            {
                                CommControls.CMessageBox.CMessageBox.Show("请配送服务后支付", 0);
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                //验证商品必须存在货柜托盘
                foreach (var item in SelectRoom.RoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                {
                    // With ProductPs set to "0", a selected unpaid detail that has a productId but
                    // a blank counterid blocks payment; details without a productId pass.
                    if (CommBusiness.ProductPs == "0" && item.productId != null && string.IsNullOrWhiteSpace(item.counterid))
                    {
                        CommControls.CMessageBox.CMessageBox.Show("请选择配送货柜后支付", 0);
                        return false;
                    }
                }
                //验证服务必须配送成功
                if (SelectRoom.ServiceList != null)
                {
                    // The same service rule as for joint rooms, applied to the selected room's own
                    // services.
                    foreach (var item in SelectRoom?.ServiceList?.Where(i => i.IsSelected))
                    {
                        if (CommBusiness.ServicePs == "0" && item.servicestatus != 1)
                        {
                            CommControls.CMessageBox.CMessageBox.Show("请配送服务后支付", 0);
                            return false;
                        }
                    }
                }
            }
            //共用开房验证信息
            if (SelectHandCard != null && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
            {
                // Shared hand-card check runs after the room check, so both sets of rules must
                // pass.
                foreach (var item in SelectHandCard.handcardList)
                {
                    // Finds the first room whose source details carry this hand card; a card with
                    // no matching room is skipped.
                    var ure = RoomList.FirstOrDefault(i => i.SourceRoomDetailsList.Any(j => j.handcardid == item.handcardid));
                    if (ure != null)
                    {
                        // Only unpaid details of this hand card are checked, whether or not they
                        // are selected.
                        foreach (var item2 in ure.SourceRoomDetailsList.Where(i => i.handcardid == item.handcardid && i.PayStatus == 0))
                        {
                            if (CommBusiness.ProductPs == "0")
                            {
                                if (item.handcardid == item2.handcardid && item2.productId != null && string.IsNullOrWhiteSpace(item2.counterid))
                                {
                                    CommControls.CMessageBox.CMessageBox.Show("请选择配送货柜后支付", 0);
                                    return false;
                                }
                            }
                        }
                        // Services here come from the selected room's source service list and are
                        // matched to the current hand card by handcardid.
                        if (SelectRoom.SourceRoomServiceList != null)
                        {
                            foreach (var service in SelectRoom.SourceRoomServiceList.Where(i => i.IsSelected))
                            {
                                if (CommBusiness.ServicePs == "0")
                                {
                                    if (service.handcardid == item.handcardid && service.servicestatus != 1)
                                    {
                                        CommControls.CMessageBox.CMessageBox.Show("请配送服务后支付", 0);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //验证商品必须存在货柜托盘
                foreach (var item in SelectRoom.RoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                {
                    if (CommBusiness.ProductPs == "0" && item.productId != null && string.IsNullOrWhiteSpace(item.counterid))
                    {
                        CommControls.CMessageBox.CMessageBox.Show("请选择配送货柜后支付", 0);
                        return false;
                    }
                }
                //验证服务必须配送成功
                if (SelectRoom.ServiceList != null)
                {
                    foreach (var item in SelectRoom.ServiceList.Where(i => i.IsSelected))
                    {
                        if (CommBusiness.ServicePs == "0" && item.servicestatus != 1)
                        {
                            CommControls.CMessageBox.CMessageBox.Show("请配送服务后支付", 0);
                            return false;
                        }
                    }
                }
            }
            // Timed billing: reached only when the room has pricing entries and no detail row
            // named 计费房间 yet.
            if (SelectRoom.pricinglist != null
                && SelectRoom.pricinglist.Count > 0)
            {
                // A 计费房间 row means timing has already been ended and billed, so the prompt and the
                // end call are skipped.
                if (!SelectRoom.RoomDetailsList.Any(i => i.Name == "计费房间"))
                {
                    // Fetches the current usage so the operator can see the time and fee before
                    // ending the timer.
                    var data11 = apiRoomBusiness.GetPricing(SelectRoom.roomid);
                    if (!data11.Success)
                    {
                        CommControls.CMessageBox.CMessageBox.Show(data11.Message, 0);
                        return false;
                    }
                    var data1 = data11.Data as GetPricingDto;
                    // Example: hour 1, mm 30, roomfeeamt 58 shows 使用时长1小时30分钟 and 费用￥58; any
                    // answer other than Yes cancels checkout with timing still running.
                    if (CommControls.CMessageBox.CMessageBox.Show("房间【" + SelectRoom.name + "-" + SelectRoom.roomtypename + "】" + Environment.NewLine + "使用时长" + data1.hour + "小时" + data1.mm + "分钟" + Environment.NewLine + "费用￥" + data1.roomfeeamt + Environment.NewLine + "是否结束计时？", "计费提示", CommControls.CMessageBox.CMessageBoxButton.YesNO) != CommControls.CMessageBox.CMessageBoxResult.Yes)
                        return false;

                    // Ends timing on the server; on success the returned data is merged into the
                    // selected room and its keep-time warning is removed.
                    var data = apiRoomBusiness.EndPricing(SelectRoom.roomid);
                    if (data.Success)
                    {
                        RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, data,
                            HandCardList, HandCardIsChecked);
                        roomBusines.DeleteRoomKeepTimeWarn(SelectRoom.roomid);
                    }
                    else
                    {
                        CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
                        return false;
                    }
                    // Resets the charge controls to their idle state: only the start control stays
                    // visible, the timer text is cleared and the local timer is paused.
                    SelectRoom.ChargeStartVisibility = Visibility.Visible;
                    SelectRoom.ChargePauseCommandVisibility = Visibility.Collapsed;
                    SelectRoom.ChargeEndCommandVisibility = Visibility.Collapsed;
                    SelectRoom.ChargeTextVisibility = Visibility.Collapsed;
                    SelectRoom.ChargeProceedCommandVisibility = Visibility.Collapsed;
                    SelectRoom.TimingConditionText = "";
                    SelectRoom.ChargingTime = 0;
                    SelectRoom.PauseTiming();
                }

            }
            // Collects the names of selected timed items, those with upclocktype 1 whose State is
            // not 2.
            string str = "";
            foreach (var item2 in SelectRoom.RoomDetailsList.Where(i => i.IsSelected))
            {
                if (item2.upclocktype == 1 && item2.State != 2)
                {
                    // Each name is followed by a comma, e.g. items A and B give "A,B," appended to
                    // the message.
                    str += item2.Name + ",";
                }
            }
            // Any unfinished timed item blocks checkout; an empty string means all are done.
            if (!string.IsNullOrWhiteSpace(str))
            {
                CommControls.CMessageBox.CMessageBox.Show("计时项目未完成，请完成后结算" + str, 0);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 点击退房按钮
        /// </summary>
        private void ActionCheckOutCommand()
        {
            BusinessResult data = null;
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.退房开关))
            {
                // Without the 退房开关 permission an authorization dialog is shown, and a false result
                // cancels the checkout.
                UserAuth userauth = new UserAuth(EnumPermission.退房开关);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }

            if (SelectRoom == null)
            {
                return;
            }
            // Rooms with detail rows need at least one selected row; a room with no rows goes
            // straight to the server call.
            if (SelectRoom.RoomDetailsList.Count > 0 && !SelectRoom.RoomDetailsList.Any(i => i.IsSelected))
            {
                CommControls.CMessageBox.CMessageBox.Show("请选择要退房的项目", 0);
                return;
            }

            // Server-side checkout of the selected room; on failure only the message is shown and
            // nothing local changes.
            data = apiRoomBusiness.ClockBill(1, SelectRoom.roomid);
            if (!data.Success)
            {
                CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
            }
            else
            {
                // Snapshot of the selected rows, walked from last to first.
                var selectedDetails = SelectRoom.RoomDetailsList.Where(j => j.IsSelected).ToList();
                for (int i = selectedDetails.Count - 1; i >= 0; i--)
                {
                    //强制设置可退状态
                    if (selectedDetails[i].type == 0 && selectedDetails[i].PayStatus == 1)
                    {
                        // Only rows of type 0 that have PayStatus 1 are written back through
                        // orderBusiness.
                        orderBusiness.UpdateOrder(selectedDetails[i]);
                    }
                }
                //手牌模式下退房
                if (HandCardIsChecked)
                {
                    // In hand-card mode the hand card view is rebuilt; otherwise the whole room
                    // list is reloaded.
                    SelectHandCardAction(SelectHandCard);
                }
                else
                {
                    RefreshData();
                }
                CommControls.CMessageBox.CMessageBox.ShowSuccess("退房成功", 1);
                // Counts are refreshed last, after the list reload, so they reflect the
                // post-checkout data.
                SetCount();
            }
        }

        /// <summary>
        /// 更新所有房间信息
        /// </summary>
        private void UpdateAllRoomInfo()
        {
            // Reloads the complete room list through RefreshData.
            RefreshData();
        }

        /// <summary>
        /// 清空房间信息
        /// </summary>
        private void ClearRoomInfo()
        {
            // Clears the displayed summary of the selected room; SelectRoom must not be null here.
            SelectRoom.TechnicianName = "";
            SelectRoom.OpenRoomDateTime = null;
            SelectRoom.ActualPrice = "";
            SelectRoom.TotalCount = "";
            SelectRoom.RoomInfoDetailsDtoList.Clear();
        }
        /// <summary>
        /// 促销赠送
        /// </summary>
        public void Promotion()
        {
            // No room selected means no promotion lookup.
            if (SelectRoom == null)
                return;
            //构建请求正价列表
            var productids = SelectRoom.RoomDetailsList.Where(i => i.type == 1 && !i.IsGiving && i.setmealinflag==0).Select(j => j.productId).ToList();
            //构建请求正价列表
            var SKUids = SelectRoom.RoomDetailsList.Where(i => i.type == 0 && !i.IsGiving && i.setmealinflag == 0).Select(j => j.projectId).ToList();
            // Product ids come from type 1 rows and project ids from type 0 rows, each skipping
            // gifted rows and rows with a non-zero setmealinflag.
            var data = apiPromotionBusiness.GetValidFindList(SKUids, productids);
            if (!data.Success)
            {
                // A failed lookup is only logged to file; the method then goes on and checks Data
                // below.
                Log4NetService.NotesToFile("获取促销失败" + data.Message);
            }
            // Promotions are applied only when Data is a non-empty PromotionDto list.
            var prlist = data.Data as List<PromotionDto>;
            if (prlist != null && prlist.Count > 0)
            {
                // GetPresent returns the new detail list and, through the out parameter, the
                // member to keep, so both are replaced together.
                SelectRoom.RoomDetailsList = PromotionService.GetPresent(Member, SelectRoom.RoomDetailsList, prlist, out t_vip_infoDto mem);
                Member = mem;
            }
        }

        /// <summary>
        /// 会员开卡
        /// </summary>
        private void ActionMemberOperCardCommand()
        {
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.会员开卡))
            {
                // Without the 会员开卡 permission an authorization dialog is shown, and a false result
                // cancels.
                UserAuth userauth = new UserAuth(EnumPermission.会员开卡);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }
            // Member card opening requires online mode; offline it only shows the warning.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CommControls.CMessageBox.CMessageBox.Show(Constants.OfflineExecutionWaning, 0);
                return;
            }

            // Opens the card dialog modally over the owner window, with a null argument and the
            // top-most helper applied.
            Window win = new MamberOpenCardView(null);
            BaseHelper.WindowTopmoust(win);
            win.Owner = OwnerWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        private void ActionMemberRechargeCommand()
        {
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.会员充值))
            {
                // Same permission fallback as card opening, for the 会员充值 permission.
                UserAuth userauth = new UserAuth(EnumPermission.会员充值);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }

            if (!CommBusiness.systemParam.IsOnline)
            {
                CommControls.CMessageBox.CMessageBox.Show(Constants.OfflineExecutionWaning, 0);
                return;
            }
            // Opens the recharge dialog modally over the owner window with a null argument.
            Window win = new MemberRechargeView(null);
            BaseHelper.WindowTopmoust(win);
            win.Owner = OwnerWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Opens or closes the side panel and shows the room user control only while the panel is
        /// closed.
        /// </summary>
        private void OpenVisibility(bool isOpen, bool isselect = false)
        {

            // An open request is honored only when it comes from a selection (isselect true);
            // close requests always pass.
            if (!isselect && isOpen)
            {
                return;
            }
            // Nothing changes while the main window is minimized.
            if (CommBusiness.windowState == WindowState.Minimized)
            {
                return;
            }
            // OperationMode "0", or "1" with RoomIsChecked, drives the room panel flag IsOpen;
            // every other case drives HandCardIsOpen.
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
            // The user control visibility is always the opposite of the requested panel state.
            if (isOpen)
            {
                UserControlVisibility = Visibility.Collapsed;
            }
            else
            {
                UserControlVisibility = Visibility.Visible;
            }
        }
        #region 房间项目全选按钮命令事件
        /// <summary>
        /// Select-all for the room detail rows; a null isCheck leaves every row as it was.
        /// </summary>
        public void CheckedRoomDetailCommand(bool? isCheck)
        {
            if (SelectRoom == null)
            {
                return;
            }
            foreach (var item in SelectRoom.RoomDetailsList)
            {
                if (isCheck != null)
                {
                    item.IsSelected = (bool)isCheck;
                }
            }
        }
        #endregion
        #region 房间服务全选按钮命令事件
        /// <summary>
        /// Select-all for the room services; a null isCheck leaves every service as it was.
        /// </summary>
        public void CheckedServiceCommand(bool? isCheck)
        {
            if (SelectRoom == null)
            {
                return;
            }
            foreach (var item in SelectRoom.ServiceList)
            {
                if (isCheck != null)
                {
                    item.IsSelected = (bool)isCheck;
                }
            }
        }
        #endregion
        #region 清扫
        private void ActionRestCommand()
        {
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.清扫房间))
            {
                // Without the 清扫房间 permission an authorization dialog is shown, and a false result
                // cancels.
                UserAuth userauth = new UserAuth(EnumPermission.清扫房间);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }
            // Toggles the flag: 0 becomes 1, and any other value becomes 0.
            int nightflag;
            if (SelectRoom.nightflag == 0)
            {
                nightflag = 1;
            }
            else
            {
                nightflag = 0;
            }
            // The new flag is sent to the server first and written to the room only on success, so
            // a failed call leaves the room unchanged.
            BusinessResult data = apiRoomBusiness.UpdateRoomNightflag(SelectRoom.roomid, nightflag);
            if (data.Success)
            {
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, data,
                    HandCardList, HandCardIsChecked);
                SelectRoom.nightflag = nightflag;
            }
            else
            {
                CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
            }
            
        }
        #endregion
        #region 显示/暂时隐藏 房间列表用户信息
        private void DisplayUserInfo(bool isdisplay)
        {
        }
        #endregion
        public void ActionKeyBindingCommand(string code)
        {
            // Maps a key-binding code to its action; unknown codes do nothing.
            switch (code)
            {
                case "KeyHandCardOpen":
                    ActionHandCardOpenManageCommand();
                    break;
                case "KeyRoomOpen":
                    ActionOpenRoomCommmand();
                    break;
                case "KeyMemberOpen":
                    ActionMemberOperCardCommand();
                    break;
                case "KeyMemberRecharge":
                    ActionMemberRechargeCommand();
                    break;

            }
        }

        /// <summary>
        /// 手牌开牌
        /// </summary>
        private void ActionHandCardOpenManageCommand()
        {
            // Opening needs a selected hand card before the permission check.
            if (SelectHandCard == null)
            {
                VelmeVel.CommControls.CMessageBox.CMessageBox.Show("请选择手牌", 0);
                return;
            }
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.手牌开牌管理))
            {
                UserAuth userauth = new UserAuth(EnumPermission.手牌开牌管理);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }
            // When HandKey is above zero a lock is written for the card number, and a non-zero
            // return counts as failure.
            if (CommBusiness.HandKey > 0)
            {
                if (DelphiCallDll.WriteLock(CommBusiness.HandLockBand, SelectHandCard.handcardno) != 0)
                {
                    // After a lock failure the operator may still continue; any answer but Yes
                    // stops before the bill is opened.
                    if (CommControls.CMessageBox.CMessageBox.ShowAnswer("手牌锁发卡失败，确定继续开牌吗？", WinTitle, CommControls.CMessageBox.CMessageBoxButton.YesNO, 15) != CommControls.CMessageBox.CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            // Opens the bill for the selected hand card; on failure the card state is left
            // unchanged.
            BusinessResult data = apiRoomBusiness.OpenBill(2, "", 1, SelectHandCard.handcardid);
            if (!data.Success)
            {
                CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
                return;
            }
            else
            {
                SelectHandCard.handcardstatus = 1;
                if (data.Data != null)
                {
                    // The open time is read from Data2, but only when Data is present.
                    SelectHandCard.OpenRoomDateTime = Convert.ToDateTime(data.Data2);
                }
                //更新房间信息
                var dtod = data.Data as GetRoomListDto;
                // SelectRoom becomes the room matching the returned room id, or null when Data is
                // not a GetRoomListDto or no room matches.
                SelectRoom = dtod == null ? null : RoomList.FirstOrDefault(i => i.roomid == dtod.roomid);
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, data,
                    HandCardList, HandCardIsChecked);
                // Shows the completion dialog modally; the hand card view is rebuilt and the card
                // status saved only after it closes.
                Window win = new RoomOpenCompleteView(GetRoomInfoByRoomIdAction, SelectHandCard, true);
                BaseHelper.WindowTopmoust(win);
                win.Owner = OwnerWindow;
                win.ShowDialog();
                // Rebuilds the hand card view first, then persists the card status through
                // handBusiness.
                SelectHandCardAction(SelectHandCard);
                handBusiness.UpdateHandCardStatus(SelectHandCard);
            }
        }

        /// <summary>
        /// 手牌启用
        /// </summary>
        private void ActionHandCardInvokeCommand()
        {
            if (SelectHandCard == null)
            {
                VelmeVel.CommControls.CMessageBox.CMessageBox.Show("请选择手牌", 0);
                return;
            }
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.手牌停用启用))
            {
                UserAuth userauth = new UserAuth(EnumPermission.手牌停用启用);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }
            // Enabling asks for confirmation, showing the card number; any answer but Yes cancels.
            if (CommControls.CMessageBox.CMessageBox.Show("确定把【" + SelectHandCard.handcardno + "】启用？", "设置确认", CommControls.CMessageBox.CMessageBoxButton.YesNO) != CommControls.CMessageBox.CMessageBoxResult.Yes)
            {
                return;
            }
            // A second argument of 0 enables the card; on success both handcardstatus and stopflag
            // are reset to 0 and the status is saved locally.
            var data = apiHandCardBusiness.StopHandcard(SelectHandCard.handcardid, 0);
            if (data.Success)
            {
                SelectHandCard.handcardstatus = 0;
                SelectHandCard.stopflag = 0;
                handBusiness.UpdateHandCardStatus(SelectHandCard);
            }
            else
            {
                CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
            }

        }

        /// <summary>
        /// 手牌停用
        /// </summary>
        private void ActionHandCardDisableCommand()
        {
            if (SelectHandCard == null)
            {
                VelmeVel.CommControls.CMessageBox.CMessageBox.Show("请选择手牌", 0);
                return;
            }
            //权限验证
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.手牌停用启用))
            {
                UserAuth userauth = new UserAuth(EnumPermission.手牌停用启用);
                bool? result = userauth.ShowDialog();
                if (result == false)
                    return;
            }
            // Disabling asks for confirmation in the same way; any answer but Yes cancels.
            if (CommControls.CMessageBox.CMessageBox.Show("确定把【" + SelectHandCard.handcardno + "】停用？", "设置确认", CommControls.CMessageBox.CMessageBoxButton.YesNO) != CommControls.CMessageBox.CMessageBoxResult.Yes)
            {
                return;
            }
            // A second argument of 1 disables the card; on success only stopflag is set to 1,
            // handcardstatus is left as it was, and the status is saved locally.
            var data = apiHandCardBusiness.StopHandcard(SelectHandCard.handcardid, 1);
            if (data.Success)
            {
                SelectHandCard.stopflag = 1;
                handBusiness.UpdateHandCardStatus(SelectHandCard);
            }
            else
            {
                CommControls.CMessageBox.CMessageBox.Show(data.Message, 0);
            }
        }
    }
}
