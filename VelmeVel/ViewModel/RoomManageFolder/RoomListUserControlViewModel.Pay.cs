/*
 * Drives checkout and aggregate ordering from the room list screen. Each entry point first
 * validates with PayOrderCheck. It then picks a branch from CommBusiness.OperationMode, whether
 * hand cards are checked, and whether one room, several rooms or a batch of hand cards is
 * selected, locks the matching bill through LockBill, and builds a PayView for that selection. In
 * PayOrder the window is shown modally and its result decides how the screen is refreshed, while
 * ActionAggregatePayCommand builds the window without showing it here and always refreshes. Both
 * share the auto-read card timer, which multi-room branches stop and which is started again
 * afterwards when a hand key is present and automatic reading is on.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using VelmeVel.View.PayFolder;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 聚合点单
        /// </summary>
        private void ActionAggregatePayCommand()
        {
            // When PayOrderCheck returns false nothing is locked, no window is built, and no
            // refresh or light step runs.
            if (PayOrderCheck())
            {
                // IsResult is never changed in this method, so the refresh block below runs
                // whenever a branch finishes without a failed lock.
                bool IsResult = true;
                if (CommBusiness.OperationMode == "0")
                {
                    // A roomidlist that is null, empty or holds one entry counts as a single-room
                    // order, so only SelectRoom.roomid is locked; two or more entries take the
                    // multi-room branch.
                    if (SelectRoom == null || SelectRoom?.roomidlist == null || SelectRoom?.roomidlist?.Count == 0 || SelectRoom?.roomidlist?.Count == 1)
                    {
                        // The window is created only after the lock succeeds; here it is neither
                        // given an owner nor shown with ShowDialog, unlike in PayOrder.
                        if (!LockBill(SelectRoom.roomid)) { return; }
                        //单房间聚合点单
                        PayView payView = new PayView(Member, SelectRoom, GetRoomInfoAction, HandCardIsChecked, true);
                    }
                    else
                    {
                        //多房间聚合点单
                        if (CommBusiness.HandKey > 0)
                        {
                            // The timer is stopped only when a hand key is configured and
                            // bAutoReadCard is "1"; the same two checks guard the restart further
                            // down, so a stop is always matched by a start.
                            if (CommBusiness.systemParam?.bAutoReadCard == "1")
                            {
                                //如果启用自动读卡
                                //停止自动读卡
                                AutoReadCardTimer.Stop();
                            }
                        }
                        // Only rooms present in RoomList are kept, matched by roomid, and the lock
                        // ids below are taken from this filtered list, so a selected id with no
                        // loaded room is neither locked nor passed on.
                        var lockRoomList = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                        //多房间开单多次结账或打印
                        var roomids = lockRoomList.Select(i => i.roomid);
                        // For example rooms 101 and 102 become "101,102", which is sent as one
                        // lock request.
                        string roomidlist = string.Join(",", roomids);
                        if (!LockBill(roomidlist)) { return; }
                        PayView payView = new PayView(Member, lockRoomList, GetRoomInfoAction, HandCardIsChecked, true);
                    }
                }

                // This is a separate if rather than an else: mode "0" never enters it, and every
                // other mode does.
                if (CommBusiness.OperationMode != "0")
                {
                    // With hand cards checked, the window is built from HandCardList and
                    // SelectHandCard, and no bill is locked in this branch.
                    if (HandCardIsChecked)
                    {
                        //如果手牌是开启状态
                        PayView payView = new PayView(Member, HandCardList, SelectHandCard, true);
                    }
                    else
                    {
                        // Only mode "1" has room and batch paths here; any other non-zero mode
                        // with hand cards unchecked builds no window but still reaches the timer
                        // restart, the refresh and the light step.
                        if (CommBusiness.OperationMode == "1")
                        {
                            // A non-empty handcardList means a batch; the rooms passed to the
                            // window are those whose SourceRoomDetailsList holds any selected hand
                            // card, while the lock itself covers the hand card ids only.
                            if (SelectHandCard != null && SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
                            {
                                //批量手牌聚合点单
                                var lockRoomList = RoomList.Where(i => i.SourceRoomDetailsList.Any(j => SelectHandCard.handcardList.Any(k => k.handcardid == j.handcardid))).ToObservableCollection();
                                var handcardids = SelectHandCard.handcardList.Select(i => i.handcardid);
                                string handcardidlist = string.Join(",", handcardids);
                                // The empty room string makes LockBill send the hand card list
                                // instead.
                                if (!LockBill("", handcardidlist)) { return; }
                                PayView payView = new PayView(Member, SelectHandCard, lockRoomList, GetRoomInfoAction, HandCardIsChecked, true);
                            }
                            else
                            {
                                if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                                {
                                    //多房间聚合点单
                                    var lockRoomList = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                                    // Unlike the mode "0" branch, ids come straight from
                                    // SelectRoom.roomidlist, so an id without a loaded room is
                                    // still locked even though lockRoomList leaves it out.
                                    var roomids = SelectRoom.roomidlist.Select(i => i.roomid);
                                    string roomidlist = string.Join(",", roomids);
                                    if (!LockBill(roomidlist)) { return; }
                                    PayView payView = new PayView(Member, lockRoomList, GetRoomInfoAction, HandCardIsChecked, true);
                                }
                                else
                                {
                                    //单房间聚合点单
                                    if (SelectRoom == null || SelectHandCard == null)
                                    {
                                        // Both branches of this check lock SelectRoom.roomid and
                                        // build the same single-room window.
                                        if (!LockBill(SelectRoom.roomid)) { return; }
                                        PayView payView = new PayView(Member, SelectRoom, GetRoomInfoAction, HandCardIsChecked, true);
                                    }
                                    else
                                    {
                                        if (!LockBill(SelectRoom.roomid)) { return; }
                                        PayView payView = new PayView(Member, SelectRoom, GetRoomInfoAction, HandCardIsChecked, true);
                                    }

                                }
                            }
                        }
                    }
                }
                // This restart runs whether or not a lock succeeded; a failed lock has already
                // restarted the timer in LockBill and returned early.
                if (CommBusiness.HandKey > 0)
                {
                    // Runs after every branch that completed, including those that never stopped
                    // the timer.
                    if (CommBusiness.systemParam?.bAutoReadCard == "1")
                    {
                        //如果启用自动读卡
                        //启用自动读卡
                        AutoReadCardTimer.Start();
                    }
                }
                // With hand cards checked, the card number is cleared, the list reloaded, the view
                // switched to "hand" mode and the card reselected; otherwise only the selected
                // room is refreshed.
                if (IsResult)
                {
                    if (HandCardIsChecked)
                    {
                        //清空卡号
                        HandCardNo = "";
                        GetRoomListInfo();
                        ActionSwitchModeCommand("hand");
                        SelectHandCardAction(SelectHandCard);
                    }
                    else
                    {
                        //如果在房间页面修改为手牌页面
                        UpdateSelectRoomInfo();
                    }
                }
                if (SelectRoom != null)
                {
                    // This step runs whenever a room is selected, including after a hand card
                    // branch; the room name and lamp number are logged before OpenCloseLight
                    // receives the lamp port, lamp number, 0 and the room id.
                    var logText = "房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",结账执行关灯流程";
                    Log4NetService.NotesToFile(logText);
                    CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 0, SelectRoom.roomid);
                }
            }
        }

        /// <summary>
        /// 点单命令
        /// </summary>
        public void ActionPayCommand()
        {
            // Public entry point; all of the work happens in PayOrder.
            PayOrder();
        }
        /// <summary>
        /// 结账
        /// </summary>
        private void PayOrder()
        {
            if (PayOrderCheck())
            {
                // IsResult is set only from ShowDialog, so an operation mode that matches none of
                // the branches ends in the not-paid refresh with Member cleared.
                bool IsResult = false;
                //正常开单结账
                if (CommBusiness.OperationMode == "0")
                {
                    if (SelectRoom == null || SelectRoom?.roomidlist == null || SelectRoom?.roomidlist?.Count == 0 || SelectRoom?.roomidlist?.Count == 1)
                    {
                        if (!LockBill(SelectRoom.roomid)) { return; }
                        PayView payView = new PayView(Member, SelectRoom, GetRoomInfoAction, HandCardIsChecked, false);
                        BaseHelper.WindowTopmoust(payView);
                        payView.Owner = OwnerWindow;
                        // The dialog's nullable result is cast to bool; true leads to the paid
                        // refresh below, false to the reselect and Member reset.
                        IsResult = (bool)payView.ShowDialog();
                    }
                    else
                    {
                        if (CommBusiness.HandKey > 0)
                        {
                            if (CommBusiness.systemParam?.bAutoReadCard == "1")
                            {
                                //如果启用自动读卡
                                //停止自动读卡
                                AutoReadCardTimer.Stop();
                            }
                        }
                        //多房间开单多次结账或打印
                        var lockRoomList = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                        // Lock ids come from SelectRoom.roomidlist itself, not from the filtered
                        // lockRoomList.
                        var roomids = SelectRoom.roomidlist.Select(i => i.roomid);
                        string roomidlist = string.Join(",", roomids);
                        if (!LockBill(roomidlist)) { return; }
                        PayView payView = new PayView(Member, lockRoomList, GetRoomInfoAction, HandCardIsChecked, false);
                        BaseHelper.WindowTopmoust(payView);
                        payView.Owner = OwnerWindow;
                        IsResult = (bool)payView.ShowDialog();
                    }
                }
                else if (CommBusiness.OperationMode == "1" && HandCardIsChecked)
                {
                    //批量手牌聚合点单
                    if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
                    {
                        // A batch sends all selected hand card ids joined by commas; otherwise
                        // only SelectHandCard.handcardid is locked.
                        var handcardids = SelectHandCard.handcardList.Select(i => i.handcardid);
                        string handcardidlist = string.Join(",", handcardids);
                        if (!LockBill("", handcardidlist)) { return; }
                    }
                    else
                    {
                        if (!LockBill("", SelectHandCard.handcardid)) { return; }
                    }
                    // One window built from HandCardList and SelectHandCard serves both the batch
                    // and the single hand card case; the owner is set in the initializer before
                    // WindowTopmoust.
                    PayView payView1 = new PayView(Member, HandCardList, SelectHandCard, false) { Owner = OwnerWindow };
                    BaseHelper.WindowTopmoust(payView1);
                    IsResult = (bool)payView1.ShowDialog();
                }
                else if (CommBusiness.OperationMode == "1")
                {
                    // Reached only with hand cards unchecked, since mode "1" with checked hand
                    // cards took the branch above.
                    if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                    {
                        //多房间开单多次结账或打印
                        var lockRoomList = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                        var roomids = SelectRoom.roomidlist.Select(i => i.roomid);
                        string roomidlist = string.Join(",", roomids);
                        if (!LockBill(roomidlist)) { return; }
                        PayView payView = new PayView(Member, lockRoomList, GetRoomInfoAction, HandCardIsChecked, false);
                        BaseHelper.WindowTopmoust(payView);
                        payView.Owner = OwnerWindow;
                        IsResult = (bool)payView.ShowDialog();
                    }
                    else
                    {
                        //单次开单结账
                        if (SelectRoom == null || SelectHandCard == null || !HandCardIsChecked)
                        {
                            // Because HandCardIsChecked is always false here, the condition above
                            // always holds; the lock uses the room when one is selected and falls
                            // back to the hand card otherwise.
                            if (SelectRoom != null)
                            {
                                if (!LockBill(SelectRoom.roomid)) { return; }
                            }
                            else if (SelectHandCard != null)
                            {
                                if (!LockBill("", SelectHandCard.handcardid)) { return; }
                            }
                            PayView payView = new PayView(Member, SelectRoom, GetRoomInfoAction, HandCardIsChecked, false);
                            BaseHelper.WindowTopmoust(payView);
                            payView.Owner = OwnerWindow;
                            IsResult = (bool)payView.ShowDialog();
                        }
                    }
                }
                else if (CommBusiness.OperationMode == "2")
                {
                    // Mode "2" takes the hand card path whether or not HandCardIsChecked is set,
                    // with the same batch and single rules as mode "1".
                    if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
                    {
                        var handcardids = SelectHandCard.handcardList.Select(i => i.handcardid);
                        string handcardidlist = string.Join(",", handcardids);
                        if (!LockBill("", handcardidlist)) { return; }
                    }
                    else
                    {
                        if (!LockBill("", SelectHandCard.handcardid)) { return; }
                    }
                    PayView payView = new PayView(Member, HandCardList, SelectHandCard, false) { Owner = OwnerWindow };
                    BaseHelper.WindowTopmoust(payView);
                    IsResult = (bool)payView.ShowDialog();
                }
                // Restarted after every branch, paired with the stops in the multi-room branches.
                if (CommBusiness.HandKey > 0)
                {
                    if (CommBusiness.systemParam?.bAutoReadCard == "1")
                    {
                        //如果启用自动读卡
                        //启用自动读卡
                        AutoReadCardTimer.Start();
                    }
                }
                if (IsResult)
                {
                    // After a successful payment with hand cards checked, only the card number is
                    // cleared here, with no list reload or reselect.
                    if (HandCardIsChecked)
                    {
                        //清空卡号
                        HandCardNo = "";
                    }
                    else
                    {
                        //如果在房间页面修改为手牌页面
                        UpdateSelectRoomInfo();
                    }
                    // Technician data is refreshed only after the window reports success.
                    RefreshTechnicianData();
                    // The total sums ActualPrice over every detail of every room; "#0.00" turns
                    // 1234.5 into "1234.50" and 0 into "0.00", and a null RoomList makes the whole
                    // expression null.
                    TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                }
                else
                {
                    if (HandCardIsChecked)
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                    else
                    {
                        UpdateSelectRoomInfo();
                    }
                    // Member is cleared only when payment was not confirmed, so the member stays
                    // set after a successful payment.
                    Member = null;
                    TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                }
            }
        }

        /// <summary>
        /// 更新当前选中房间的信息
        /// </summary>
        private void UpdateSelectRoomInfo()
        {
            //更新当前选中房间的信息
            if (SelectRoom == null)
            {
                // With nothing selected the whole list is reloaded; SelectRoom is tested again
                // afterwards, and nothing more is done if it is still null.
                GetRoomListInfo();
            }
            if (SelectRoom != null)
            {
                // Multi-room selections are refreshed by reloading the whole list, since the bill
                // query below takes a single room id.
                if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                {
                    GetRoomListInfo();
                    return;
                }
                // The bill is fetched for the selected room only.
                BusinessResult result = apiRoomBusiness.GetRoomBill(SelectRoom.roomid);
                if (result.Success)
                {
                    // On success only roomstatus and returnbillflag are copied onto SelectRoom;
                    // its other fields keep their current values.
                    var roomItem = DtoMapper.Convert<GetRoomListDto, t_room_infoDto>(result.Data as GetRoomListDto);
                    SelectRoom.roomstatus = roomItem.roomstatus;
                    SelectRoom.returnbillflag = roomItem.returnbillflag;
                }
                // SetDataSource receives the result even when Success is false, and the display is
                // then updated from SelectRoom.
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                SetDisplayRoominfo(SelectRoom);
            }
        }

        /// <summary>
        /// 锁定账单
        /// </summary>
        /// <param name="roomids"></param>
        /// <param name="handcardids"></param>
        private bool LockBill(string roomids, string handcardids = "")
        {
            BusinessResult result = null;
            // Room ids take precedence, and the hand card list is sent only when the room list is
            // blank. On failure the server message is shown and false is returned, so the caller
            // returns before any payment window is created; the auto-read timer that
            // PayOrderCheck stopped is started again first.
            if (!string.IsNullOrWhiteSpace(roomids))//房间点单
            {
                // The hand card argument is sent as an empty string, so a room lock never carries
                // hand card ids.
                result = apiRoomBusiness.LockBill(roomids,"");
            }
            else if (!string.IsNullOrWhiteSpace(handcardids))//手牌结账
            {
                result = apiRoomBusiness.LockBill("", handcardids);
            }
            if (!result.Success)//锁定失败
            {
                // The message text comes from the server result and is shown as it is.
                CMessageBox.Show(result.Message, CMessageBoxType.Message);
                if (CommBusiness.HandKey > 0 && CommBusiness.systemParam?.bAutoReadCard == "1") { AutoReadCardTimer.Start(); }
                return false;
            }
            return true;
        }
    }
}
