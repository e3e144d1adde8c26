/*
 * Carries out the hand-card and room commands of the room list view: it recomputes the selected
 * card's room, price and count, runs the return, merge, replace, unlink, bind, open, check-in and
 * shoe-order flows through modal dialogs and server calls, and reacts to barcode scans and card
 * reads. Most flows end by calling ActionSwitchModeCommand("hand") and then
 * SelectHandCardAction(SelectHandCard) to reload the hand-card view. They share SelectHandCard,
 * SelectRoom, HandCardList and RoomList. When HandKey is above zero and bAutoReadCard is "1",
 * AutoReadCardTimer is stopped before a dialog opens and started again afterwards.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModel.CheckoutFolder;
using VelmeVel.ViewModelHelper;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 更新手牌信息
        /// </summary>
        private void UpdateHandCardInfo()
        {
            // Only runs in hand-card mode with a card selected. Otherwise the room fields on the
            // card are left unchanged.
            if (!HandCardIsChecked)
            {
                return;
            }
            if (SelectHandCard == null)
                return;
            // Rooms whose detail rows belong to the selected card. The next query finds rooms
            // whose service rows belong to it. Both are lazy queries, evaluated only when
            // FirstOrDefault is called below.
            var isrfhandroom = RoomList.Where(i => i.SourceRoomDetailsList != null && i.SourceRoomDetailsList.Any(j => j.handcardid == SelectHandCard.handcardid));

            var handroomservice = RoomList.Where(i => i.SourceRoomServiceList != null && i.SourceRoomServiceList.Any(j => j.handcardid == SelectHandCard.handcardid));

            // A card with no detail rows is reset: price 0, empty room name, room id and count,
            // and the current room's detail list is cleared.
            if (SelectHandCard.SourceRoomDetailsList == null || SelectHandCard.SourceRoomDetailsList.Count() == 0)
            {
                SelectHandCard.ActualPrice = 0;
                SelectHandCard.RoomName = "";
                SelectRoom?.RoomDetailsList?.Clear();
                SelectHandCard.roomid = "";
                SelectHandCard.TotalCount = "";
            }
            else
            {
                var root = isrfhandroom.FirstOrDefault();
                // If no room in RoomList holds this card's details, the method returns here, so
                // the service-list step below is skipped too.
                if (root == null)
                    return;
                //控制用于显示外框名称，因手牌无名称，房间中存放名称
                SelectRoom = root;
                SelectRoom.vipno = SelectHandCard.vipno;
                SelectRoom.RoomDetailsList = SelectHandCard.SourceRoomDetailsList.ToObservableCollection();
                // For a linked group the totals cover only the details whose handcardid appears in
                // handcardList. Example: links A and B, rows A(50, count 1), B(30, count 2), C(20,
                // count 1) give ActualPrice 80 and TotalCount "3". Row C is left out.
                if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 0)
                {
                    decimal TotalAmount = 0;
                    decimal TotalCount = 0;
                    foreach (var hphandcard in SelectHandCard.handcardList)
                    {
                        TotalAmount += SelectHandCard.SourceRoomDetailsList.Where(i => i.handcardid == hphandcard.handcardid).Sum(i => i.ActualPrice);
                        TotalCount += SelectHandCard.SourceRoomDetailsList.Where(i => i.handcardid == hphandcard.handcardid).Sum(i => i.Count);
                    }
                    SelectHandCard.ActualPrice = TotalAmount;
                    SelectHandCard.TotalCount = TotalCount.ToString();
                }
                else
                {
                    // Without links, every detail row on the card is summed.
                    SelectHandCard.ActualPrice = SelectHandCard.SourceRoomDetailsList.Sum(i => i.ActualPrice);
                    SelectHandCard.TotalCount = SelectHandCard.SourceRoomDetailsList.Sum(i => i.Count).ToString();
                }
                SelectHandCard.RoomName = SelectRoom.name;
                SelectHandCard.roomid = SelectRoom.roomid;
            }
            // Services are handled after details. A service room found here replaces SelectRoom
            // and overwrites the roomid and RoomName set by the detail step.
            if (SelectHandCard.SourceRoomServiceList == null || SelectHandCard.SourceRoomServiceList.Count() == 0)
            {
                SelectRoom?.ServiceList?.Clear();
            }
            else
            {
                var rootpro = handroomservice.FirstOrDefault();
                if (rootpro == null)
                    return;
                SelectRoom = rootpro;
                SelectRoom.ServiceList = SelectHandCard.SourceRoomServiceList.ToObservableCollection();
                SelectHandCard.roomid = SelectRoom.roomid;
                SelectHandCard.RoomName = SelectRoom.name;
            }

        }

        /// <summary>
        /// 退手牌操作
        /// </summary>
        private void ActionReturnHandCardCommand()
        {
            // Returning a card needs a selection. With nothing selected a message is shown and
            // nothing else happens.
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择要退的手牌");
                return;
            }
            ////判断选择的是不是当前读着的手牌
            if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0)
            {
                CMessageBox.Show("请放入" + SelectHandCard.handcardno + "的手牌！");
                IntPtr intptr = ComBusinessLayer.BaseBusiness.DelphiCallDll.ReadLock(ComBusinessLayer.BaseBusiness.CommBusiness.HandLockBand);
                string stmpcardno = Marshal.PtrToStringAnsi(intptr);
                Log4NetService.NotesToFile("读到的卡号：" + stmpcardno);
                //和当前手牌比较：卡号
                var handinfo = handBusiness.GetHandList().FirstOrDefault(i => i.snnum == stmpcardno||i.handcardno== stmpcardno);
                if (handinfo?.handcardno == SelectHandCard.handcardno)
                {
                    // ClearLock returns 0 on success. Any other value lets the operator choose
                    // whether to go on with the return.
                    int hc = ComBusinessLayer.BaseBusiness.DelphiCallDll.ClearLock(ComBusinessLayer.BaseBusiness.CommBusiness.HandLockBand, SelectHandCard.handcardno);
                    if (hc != 0)
                    {
                        if (CMessageBox.ShowAnswer("销卡失败，确定继续退手牌吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                        {
                            return;
                        }

                    }
                }
                else
                {
                    // A card that does not belong to the selected hand card, or an unknown one,
                    // also needs the operator's confirmation before going on.
                    if (CMessageBox.ShowAnswer("此卡不是" + SelectHandCard.handcardno + "的手牌卡，确定继续退手牌吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            // Without the return permission, a UserAuth dialog must approve. Only an explicit
            // false result cancels.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.退手牌))
            {
                //如果没有权限需要弹框做权限校验，退手牌操作
                UserAuth userauth = new UserAuth(Models.DtoModels.EnumPermission.退手牌);
                if (userauth.ShowDialog() == false)
                {
                    return;
                }
            }
            // The return is sent to the server with the card id. A failed result shows its message
            // and skips the view refresh.
            var result = apiRoomBusiness.ClockBill(2, "", SelectHandCard.handcardid);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            ActionSwitchModeCommand("hand");
            SelectHandCardAction(SelectHandCard);
        }

        /// <summary>
        /// Opens the merge dialog for the selected card over the full HandCardList. Auto card
        /// reading is paused while the modal dialog is open, and on a true result the hand view is
        /// reloaded.
        /// </summary>
        private void ActionUsBrandCommand()
        {
            if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0)
            {
                if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Stop();
                }

            }
            Window win = new RoomHandCardMergeView(SelectHandCard, HandCardList);
            ViewModelHelper.BaseHelper.WindowTopmoust(win);
            win.Owner = OwnerWindow;
            var result = win.ShowDialog();
            if (result == true)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
            // The timer restarts whatever the dialog result was.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0)
            {
                if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Start();
                }
            }
        }

        /// <summary>
        /// 更换手牌操作
        /// </summary>
        private void ActionReplaceHandCardCommand()
        {
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择需要更换的手牌");
                return;
            }
            // Auto reading is paused before the replace dialog opens.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0 && ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
            {
                AutoReadCardTimer.Stop();
            }
            RoomReplaceHandCardView replacehandcard = new RoomReplaceHandCardView(SelectHandCard.handcardno);
            replacehandcard.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(replacehandcard);
            var result = replacehandcard.ShowDialog();
            if (result == true)
            {
                RoomReplaceHandCardViewModel replacehandcardmodel = replacehandcard.DataContext as RoomReplaceHandCardViewModel;
                // The dialog confirmed without choosing a new card. This early return must restart
                // the timer itself, because it skips the restart at the end of the method.
                if (replacehandcardmodel.SelectHandCard == null)
                {
                    if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0 && ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
                    {
                        AutoReadCardTimer.Start();
                    }
                    return;
                }
                // Moves the old card's data to the chosen card by id and number. On success the
                // data is reloaded without a full refresh and the hand view is rebuilt.
                var upresult = apiHandCardBusiness.UpdateHandCard(SelectHandCard.handcardid, replacehandcardmodel.SelectHandCard.handcardid, replacehandcardmodel.SelectHandCard.handcardno);
                if (upresult.Success)
                {
                    RefreshData(false);
                    ActionSwitchModeCommand("hand");
                    SelectHandCardAction(SelectHandCard);
                }
            }
            if (ComBusinessLayer.BaseBusiness.CommBusiness.HandKey > 0)
            {
                if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Start();
                }
            }
        }

        /// <summary>
        /// 取消手牌联牌操作
        /// </summary>
        /// <param name="handcardid"></param>
        private void ActiomDeleteAlHandCardCommand(string handcardid)
        {
            // Removes the link between the selected card and the card given by handcardid. The
            // update is applied locally first, then saved per card, then sent to the server.
            var root = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);

            if (CMessageBox.Show("确定与【" + root.handcardno + "】房间取消联牌状态？", "取消联牌", CMessageBoxButton.YesNO) != CommControls.CMessageBox.CMessageBoxResult.Yes)
            {
                return;
            }
            //取消联牌
            //自己的联牌自己删除
            SelectHandCard.handcardList.Remove(SelectHandCard.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
            SelectHandCard.DisplayHandcardList = SelectHandCard.handcardList;
            //联牌中的联牌都删除
            var AlHandCard = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (AlHandCard != null)
            {
                AlHandCard.handcardList.Clear();
                AlHandCard.DisplayHandcardList = AlHandCard.handcardList;
            }
            //如果联牌里面没有联牌或者少于一条就隐藏
            if (SelectHandCard.DisplayHandcardList == null)
            {
                SelectHandCard.AlHandCardVisibility = System.Windows.Visibility.Collapsed;
            }
            else if (SelectHandCard.DisplayHandcardList != null && SelectHandCard.DisplayHandcardList.Count < 1)
            {
                SelectHandCard.AlHandCardVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                SelectHandCard.AlHandCardVisibility = System.Windows.Visibility.Visible;
            }
            //别的房间里面联牌需要删除掉,1：删除以前联牌，重新赋值
            var isrfhandroom = HandCardList.Where(i => i.handcardList != null && i.handcardList.Any(j => j.handcardid == handcardid));
            foreach (var item in isrfhandroom)
            {
                item.handcardList.Remove(item.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
                item.DisplayHandcardList = item.handcardList;
            }
            // Each card that still has one or more links is saved as JSON to the local store under
            // the current SID and SPID. Cards whose list is now empty are not saved by this loop.
            foreach (var item in HandCardList)
            {
                if (item.handcardList != null && item.handcardList.Count >= 1)
                {
                    handBusiness.UpdateLocalHandCard(new t_handcard_local_info()
                    {
                        handcardid = item.handcardid,
                        sid = ComBusinessLayer.BaseBusiness.CommBusiness.SID,
                        spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                        content = Newtonsoft.Json.JsonConvert.SerializeObject(item)
                    });
                }
            }
            //2：重新赋值
            if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
            {
                SelectHandCard.DisplayHandcardList = SelectHandCard.handcardList;
                SelectHandCard.AlHandCardVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                SelectHandCard.AlHandCardVisibility = System.Windows.Visibility.Collapsed;
            }
            //调用刷新接口
            //取消和哪个房间联房
            var retnihand = new List<object>();
            foreach (var item in SelectHandCard.handcardList)
            {
                retnihand.Add(new { handcardid = item.handcardid, handcardno = item.handcardno });
            }
            var resnithand = apiHandCardBusiness.NitedHandcard(SelectHandCard.handcardid, retnihand);
            if (!resnithand.Success)
            {
                CMessageBox.Show(resnithand.Message);
            }
            ActionSwitchModeCommand("hand");
            SelectHandCardAction(SelectHandCard);
        }

        /// <summary>
        /// 取消联房操作
        /// </summary>
        /// <param name="roomid">房间ID</param>
        private void ActiomDeleteAlRoomCommand(string roomid)
        {
            // The chosen room is removed from the selected room's linked-room list, the remaining
            // id/name pairs are sent to the server, and the room data is reloaded.
            var root = RoomList.FirstOrDefault(i => i.roomid == roomid);

            if (CMessageBox.Show("确定与【" + root.name + "】房间取消联房状态？", "取消联房", CMessageBoxButton.YesNO) != CommControls.CMessageBox.CMessageBoxResult.Yes)
            {
                return;
            }
            //取消联房       
            SelectRoom.roomidlist.Remove(SelectRoom.roomidlist.FirstOrDefault(i => i.roomid == roomid));
            var retnihandroom = new List<object>();
            foreach (var item in SelectRoom.roomidlist)
            {
                retnihandroom.Add(new { roomid = item.roomid, roomname = item.roomname });
            }
            var result = apiRoomBusiness.NitedRoom(SelectRoom.roomid, retnihandroom);
            RefreshData(false);

        }

        /// <summary>
        /// 右键手牌操作
        /// </summary>
        /// <param name="selectHandcard"></param>
        private void ActionHandCardMouseRightButtonDownCommand(t_handcard_infoDto selectHandcard)
        {
            // Setting false first makes the next assignment a real change, even if the popup was
            // already open. The right-clicked card is then selected.
            HandCardRightPopup = false;
            HandCardRightPopup = true;
            SelectHandCardCommand(selectHandcard);
        }

        /// <summary>
        /// 右键操作
        /// </summary>
        /// <param name="selectroom"></param>
        private void ActionMouseRightButtonDownCommand(t_room_infoDto selectroom)
        {
            // Same reset-then-open step for the room popup, followed by selecting the
            // right-clicked room.
            RightPopup = false;
            RightPopup = true;
            SelectRoomCommand(selectroom, true);
        }

        /// <summary>
        /// 登记手牌
        /// </summary>
        private void ActiomBindHandcardCommand()
        {
            // Binding works on the selected detail row of the selected room. With no row selected
            // it does nothing.
            if (SelectRoom?.SelectRoomDetails == null)
            {
                return;
            }

            RoomUpdateHandCardView replacehandcard = new RoomUpdateHandCardView(SelectRoom.SelectRoomDetails.handcardno);
            replacehandcard.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(replacehandcard);
            // The dialog's view model is captured before ShowDialog so the chosen card can be read
            // after the dialog closes.
            RoomUpdateHandCardViewModel replacehandcardmodel = replacehandcard.DataContext as RoomUpdateHandCardViewModel;
            var result = replacehandcard.ShowDialog();
            if (result == true)
            {
                if (SelectRoom?.SelectRoomDetails == null || replacehandcardmodel.SelectHandCard == null)
                {
                    return;
                }
                // The detail row is found by room id, onlyid and billid, and the chosen card's id
                // and number are set on it.
                var upresult = apiHandCardBusiness.SetProHandcardid(SelectRoom.roomid, SelectRoom.SelectRoomDetails.onlyid, SelectRoom.SelectRoomDetails.billid, replacehandcardmodel.SelectHandCard.handcardid, replacehandcardmodel.SelectHandCard.handcardno);
                if (upresult.Success)
                {
                    // SetDataSource updates the room from the server result. The hand view is
                    // reloaded only when hand-card mode is active.
                    ViewModelHelper.RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, upresult, HandCardList, HandCardIsChecked);

                    if (HandCardIsChecked)
                    {
                        ActionSwitchModeCommand("hand");
                        SelectHandCardAction(SelectHandCard);
                    }



                }
            }

        }

        /// <summary>
        /// 登记床位
        /// </summary>
        private void ActiomBindRoomBedCommand()
        {
            // Same flow as card binding, but the dialog lists the room's beds and starts from the
            // row's current bed.
            if (SelectRoom?.SelectRoomDetails == null)
            {
                return;
            }
            RoomUpdateBedView replacehandcard = new RoomUpdateBedView(SelectRoom.SelectRoomDetails.bedid, SelectRoom.SelectRoomDetails.bedname, SelectRoom.BedList);
            replacehandcard.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(replacehandcard);
            RoomUpdateBedViewModel replacehandcardmodel = replacehandcard.DataContext as RoomUpdateBedViewModel;

            var result = replacehandcard.ShowDialog();
            if (result == true)
            {
                if (SelectRoom?.SelectRoomDetails == null || replacehandcardmodel.SelectBed == null)
                {
                    return;
                }
                // SelectBed is read through reflection. A missing "bedid" or "name" property gives
                // null instead of throwing.
                var bedid = replacehandcardmodel.SelectBed?.GetType()?.GetProperty("bedid")?.GetValue(replacehandcardmodel.SelectBed)?.ToString();
                var bedname = replacehandcardmodel.SelectBed?.GetType()?.GetProperty("name")?.GetValue(replacehandcardmodel.SelectBed)?.ToString();
                var upresult = apiHandCardBusiness.UpdateBed(SelectRoom.roomid, SelectRoom.SelectRoomDetails.onlyid, SelectRoom.SelectRoomDetails.billid, bedid, bedname);
                if (upresult.Success)
                {
                    ViewModelHelper.RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, upresult, HandCardList, HandCardIsChecked);
                }
            }
        }


        /// <summary>
        /// 条码枪扫码事件
        /// </summary>
        /// <param name="handcardno"></param>
        public void BarCode_BarCodeEvent(string handcardno)
        {
            //1：控制是否显示手牌
            if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "0")
                return;
            // Scans are ignored when OperationMode is "0", when the value is blank or shorter than
            // 8 characters (for example "1234567"), when currentWindow is not 1, and when a top
            // window other than ZMainWindow is open.
            if (string.IsNullOrWhiteSpace(handcardno) || handcardno.Length < 8)
            {
                //异常条码
                return;
            }
            Window win = DialogHelper.GetTopWindow();
            if (ComBusinessLayer.BaseBusiness.CommBusiness.currentWindow != 1)
                return;//如果不是退房就不响应
            if (win != null && win.Name != "ZMainWindow")
            {
                return;
            }
            Log4NetService.NotesToFile("触发钩子获取" + handcardno);
            // A scan outside hand-card mode switches to that mode and reloads it before the card
            // is handled.
            if (HandCardIsChecked)
            {
                SwipeCardOpen(handcardno);
            }
            else
            {
                HandCardIsChecked = true;
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
                SwipeCardOpen(handcardno);
            }
        }

        private void SwipeCardOpen(string handcardno)
        {
            // Scanned values are matched against snnum only, and an unknown value is ignored.
            // Status 0 opens the card through the open-card command; any other status just selects
            // it.
            var root = HandCardList?.FirstOrDefault(i => i.snnum == handcardno);
            if (root == null)
            {
                return;
            }

            if (root != null && root.handcardstatus == 0)
            {
                SelectHandCard = root;
                ActionHandCardOpenManageCommand();
            }
            else
            {
                SelectHandCard = root;
                SelectHandCardAction(SelectHandCard);
            }
        }



        /// <summary>
        /// 读卡后开手牌
        /// </summary>
        /// <param name="handcardno"></param>
        private void ReadCardOpen(string handcardno)
        {
            // Same lookup by snnum as for scans. Status 0 opens the card.
            var root = HandCardList?.FirstOrDefault(i => i.snnum == handcardno);
            if (root == null)
            {
                return;
            }

            if (root != null && root.handcardstatus == 0)
            {
                SelectHandCard = root;
                ActionHandCardOpenManageCommand();
            }
            else
            {
                SelectHandCard = root;
                // With bAutoRegAndSettle set to "1", a card with status 1 is selected, its lock is
                // cleared and settlement starts. Other statuses are only selected.
                if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.bAutoRegAndSettle == "1")
                {
                    //自动登记结算
                    //已经登记的
                    if (root != null && root.handcardstatus == 1)
                    {
                        SelectHandCardAction(SelectHandCard);
                        //销卡
                        int hc = ComBusinessLayer.BaseBusiness.DelphiCallDll.ClearLock(ComBusinessLayer.BaseBusiness.CommBusiness.HandLockBand, root.handcardno);
                        if (hc != 0)
                        {
                            if (CMessageBox.ShowAnswer("销卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                            {
                                return;
                            }

                        }
                        // The card number is added to HasClearCardList and AllClearCardList is
                        // emptied before ActionPayCommand runs.
                        ComBusinessLayer.BaseBusiness.CommBusiness.HasClearCardList.Add(root.handcardno);
                        ComBusinessLayer.BaseBusiness.CommBusiness.AllClearCardList.Clear();
                        ActionPayCommand();
                    }
                    else
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                }
                else
                {
                    SelectHandCardAction(SelectHandCard);
                }
            }
        }

        /// <summary>
        /// 排鞋操作
        /// </summary>
        private void ActionTakeTheShoesOrderCommand()
        {
            // Shows the shoe-order dialog modally. Nothing here is refreshed afterwards.
            Window win = new RoomTakeTheShoesOrderView();
            win.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(win);
            win.ShowDialog();
        }

        /// <summary>
        /// 开手牌操作
        /// </summary>
        private void ActonOpenHandCommand()
        {
            // ShowDialog takes the owner window as an argument here. A true result reloads the
            // room list and then the hand view.
            RoomOpenHandView win = new RoomOpenHandView();
            ViewModelHelper.BaseHelper.WindowTopmoust(win);

            var result = win.ShowDialog(OwnerWindow);
            if (result == true)
            {
                //刷新数据
                GetRoomListInfo();
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 入客操作
        /// </summary>
        private void ActionInGuestCommand()
        {
            //弹出权限校验
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.预约入客))
            {
                UserAuth userAuth = new UserAuth(Models.DtoModels.EnumPermission.预约入客);
                bool? dlgauth = userAuth.ShowDialog();
                if (dlgauth == false)
                {
                    return;
                }
            }
            //弹出操作界面
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }
            // An appointment with status 2 (cancelled) or status 3 (already checked in) is
            // rejected with a message.
            if (SelectAboutMaster.status == 2)
            {
                CMessageBox.Show("该预约已取消");
                return;
            }
            if (SelectAboutMaster.status == 3)
            {
                CMessageBox.Show("该预约已入客");
                return;
            }
            // Check-in needs the online mode. The appointment is fetched again by billid so the
            // dialog opens on current server data.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                //获取最新的预约消息
                BusinessResult model = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (model.Success && model.Data != null)
                {
                    t_about_masterDto about = model.Data as t_about_masterDto;
                    RoomAddAppointmentView win = new RoomAddAppointmentView(1, about, null);
                    win.Owner = OwnerWindow;
                    ViewModelHelper.BaseHelper.WindowTopmoust(win);
                    var result = win.ShowDialog();
                    if (result == true)
                    {
                        RoomAddAppointmentViewModel dialog = win.DataContext as RoomAddAppointmentViewModel;
                        // The dialog's details are added to the rooms. On success the local status
                        // is set to 3, so a repeated check-in is stopped by the status check
                        // above.
                        if (ViewModelHelper.RoomOperationHelper.AddAboutProject(SelectAboutMaster, dialog.Aboutdetail, RoomList))
                        {
                            SelectAboutMaster.status = 3;
                            CMessageBox.ShowSuccess("入客成功");
                            RefreshData(false);
                        }
                    }
                }
                else
                {
                    CMessageBox.Show("预约消息获取失败");
                    return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
            }
        }
    }
}
