/*
 * Runs the hand-card and room commands of the room list view model: returning a hand card, linking
 * and unlinking cards and rooms, replacing cards, binding a card or bed to a room bill, deposits,
 * memos, status changes, paging and input from card swipes and card readers. Most commands follow
 * one pattern. They check the selection or permission, then show a modal dialog owned by
 * OwnerWindow and made topmost. They then call an API business object that returns a
 * BusinessResult. On success they rebuild the hand view through ActionSwitchModeCommand("hand")
 * and SelectHandCardAction(SelectHandCard); on failure they show the result's Message. When
 * CommBusiness.HandKey is above zero and auto-reading is on, AutoReadCardTimer is paused while a
 * dialog is open and restarted after it closes. CommBusiness.OperationMode decides routing: "0"
 * goes to rooms, "2" to hand cards, and "1" depends on HandCardIsChecked.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.Update;
using VelmeVel.View.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region 手牌-归还手牌
        /// <summary>
        /// 归还手牌
        /// </summary>
        private void ActionReturnHandCardCommand()
        {
            // A card must be selected; every later step reads SelectHandCard.
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择要退的手牌");
                return;
            }

            #region 验证押金

            // The deposit check runs before any device or server step. If the deposit records'
            // ktamt values sum above zero, the return is refused. For example, records of 50 and
            // -50 sum to 0 and the return goes on. If the call fails, or Data is not an
            // ObservableCollection, the check is skipped and the return continues.
            BusinessResult result = apiRoomBusiness.GetDepositList(SelectHandCard.handcardid);

            if (result.Success)
            {
                ObservableCollection<DepositInfo> depositsInfo = result.Data as ObservableCollection<DepositInfo>;
                if (depositsInfo != null && depositsInfo.Count > 0)
                {
                    decimal total = depositsInfo.Sum(i => i.ktamt);

                    if (total > 0)
                    {
                        CMessageBox.Show("该手牌已付押金，请先退押金");
                        return;
                    }
                }
            }

            #endregion

            // This block runs only when a card device is configured. The operator places the card,
            // and the ID read from the device is matched against the local card list.
            if (CommBusiness.HandKey > 0)
            {
                CMessageBox.Show("请放入" + SelectHandCard.handcardno + "的手牌！");
                // 获取房号
                IntPtr PtrLockID = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
                // ReadLock hands back a native pointer, which is read as an ANSI string to get the
                // card's lock ID.
                string LockID = Marshal.PtrToStringAnsi(PtrLockID);
                Log4NetService.NotesToFile("读到的卡号：" + LockID);
                // The read value may match either a card's lock number or its card number, so both
                // are tried.
                t_handcard_infoDto tHandCard = handBusiness.GetHandList().FirstOrDefault(i => i.locknum == LockID || i.handcardno == LockID);
                if (tHandCard?.handcardno == SelectHandCard.handcardno)
                {
                    string lockidzj = CommBusiness.GetLockNoByHandCardID(SelectHandCard.handcardid);
                    // The device is cleared with the lock number found for the selected card's ID,
                    // not with the raw value read. A nonzero status counts as failure, and the
                    // operator may still continue.
                    int iStatus = DelphiCallDll.ClearLock(CommBusiness.HandLockBand, lockidzj);
                    if (iStatus != 0)
                    {
                        if (CMessageBox.ShowAnswer("销卡失败，确定继续退手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                            return;
                    }
                }
                else
                {
                    if (CMessageBox.ShowAnswer("此卡不是" + SelectHandCard.handcardno + "的手牌卡，确定继续退手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        return;
                }
            }

            // The permission check comes after the card steps. A user without the return
            // permission gets an authorization dialog, and only an explicit false result aborts; a
            // null dialog result lets the return continue.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.手牌操作_退手牌权限))//退手牌权限
            {
                UI.UserAuth userAuth = new UI.UserAuth(EnumPermission.手牌操作_退手牌权限);
                bool? authResult = userAuth.ShowDialog();
                if (authResult == false)
                    return;
            }

            // The server performs the return here. On failure its message is shown and nothing
            // local changes.
            BusinessResult businessResult = apiRoomBusiness.ClockBill(2, "", SelectHandCard.handcardid);
            if (!businessResult.Success)
            {
                CMessageBox.Show(businessResult.Message);
                return;
            }

            #region 退款给会员
            // The loop walks the room detail records from the end. Each record with type 0 and
            // PayStatus 1 is passed to UpdateOrder, and every other record is left alone.
            for (int i = SelectHandCard.RoomDetailsList.Count() - 1; i >= 0; i--)
            {
                if (SelectHandCard.RoomDetailsList[i].type == 0 && SelectHandCard.RoomDetailsList[i].PayStatus == 1)//包房记录
                {
                    orderBusiness.UpdateOrder(SelectHandCard.RoomDetailsList[i]);
                }
            }
            #endregion

            // Reselecting the card reloads its details so the view reflects the return.
            SelectHandCardAction(SelectHandCard);
        }
        #endregion

        #region 手牌-操作-联牌
        /// <summary>
        /// 操作手牌-联牌
        /// </summary>
        private void ActionUsBrandCommand()
        {
            // The timer is stopped only under the same two conditions that restart it below, so
            // the start and stop calls stay paired.
            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Stop();
                }
            }

            // The merge dialog gets the selected card and the full card list so it can offer other
            // cards to link.
            Window view = new RoomHandCardMergeView(SelectHandCard, HandCardList);
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;

            bool? result = view.ShowDialog();
            if (result == true)
            {
                // Only a confirmed dialog rebuilds the hand view; a cancelled one just resumes the
                // timer.
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }

            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Start();
                }
            }
        }
        #endregion

        #region 手牌-操作-换牌
        /// <summary>
        /// 操作手牌-换牌
        /// </summary>
        private void ActionReplaceHandCardCommand()
        {
            // Replacing needs a selected card, whose ID and number are passed to the dialog and
            // the server.
            if (SelectHandCard == null)
            {
                CMessageBox.Show("请选择需要更换的手牌");
                return;
            }

            if (CommBusiness.HandKey > 0 && CommBusiness.systemParam?.bAutoReadCard == "1")
            {
                AutoReadCardTimer.Stop();
            }

            // The dialog is opened with the current card number; the operator picks the new card
            // inside it.
            RoomReplaceHandCardView roomReplaceHandCardView = new RoomReplaceHandCardView(SelectHandCard.handcardno);
            roomReplaceHandCardView.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(roomReplaceHandCardView);

            bool? result = roomReplaceHandCardView.ShowDialog();
            if (result == true)
            {
                // The new card is read from the dialog's view model after it closes.
                RoomReplaceHandCardViewModel dataContext = roomReplaceHandCardView.DataContext as RoomReplaceHandCardViewModel;
                if (dataContext.SelectHandCard == null)
                {
                    // This early return must restart the timer itself, because the restart at the
                    // end of the method is skipped.
                    if (CommBusiness.HandKey > 0 && CommBusiness.systemParam?.bAutoReadCard == "1")
                    {
                        AutoReadCardTimer.Start();
                    }
                    return;
                }

                // The server receives the old card ID and the new card's ID and number.
                BusinessResult businessResult = apiHandCardBusiness.UpdateHandCard(SelectHandCard.handcardid, dataContext.SelectHandCard.handcardid, dataContext.SelectHandCard.handcardno);
                if (businessResult.Success)
                {
                    // RefreshData runs before the hand view is rebuilt, so the rebuild works on
                    // reloaded data.
                    RefreshData();

                    ActionSwitchModeCommand("hand");
                    SelectHandCardAction(SelectHandCard);
                }
                else
                    CMessageBox.Show(businessResult.Message);
            }

            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Start();
                }
            }
        }
        #endregion

        #region 手牌-操作-删除联牌
        /// <summary>
        /// 操作手牌-删除联牌
        /// </summary>
        private void ActiomDeleteAlHandCardCommand(String handcardid)
        {
            // The link entry is looked up only to show its card number in the confirmation.
            AlHandCardDto handcardinfo = SelectHandCard.handcardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (CMessageBox.Show("确定与【" + handcardinfo.handcardno + "】手牌取消联牌状态？", "取消联牌", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // The link is removed from the selected card first, and the display list is pointed at
            // the edited list.
            SelectHandCard.handcardList.Remove(SelectHandCard.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
            SelectHandCard.DisplayHandcardList = SelectHandCard.handcardList;
            // The removed key's entry in HandCardList has its whole link list cleared.
            var list = HandCardList.FirstOrDefault(i => i.handcardid == handcardid);
            if (list != null)
            {
                list.handcardList.Clear();
                list.DisplayHandcardList = list.handcardList;
            }
            // This visibility is provisional; the check further down sets the final value.
            if (SelectHandCard.DisplayHandcardList == null)
            {
                SelectHandCard.AlHandCardVisibility = Visibility.Collapsed;
            }
            else if (SelectHandCard.DisplayHandcardList != null && SelectHandCard.DisplayHandcardList.Count < 1)
            {
                SelectHandCard.AlHandCardVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectHandCard.AlHandCardVisibility = Visibility.Visible;
            }
            // Every key that still lists the removed key drops that link, so the link is removed
            // from both sides.
            foreach (var item in HandCardList.Where(i => i.handcardList.Any(c => c.handcardid == handcardid)))
            {
                item.handcardList.Remove(item.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
                item.DisplayHandcardList = item.handcardList;
            }
            #region 更新本地手牌的联牌信息
            // Every card that still has at least one link has its local record rewritten as JSON
            // under the current SID and SPID. Cards left with no links, such as the removed card
            // just cleared, get no record written here.
            foreach (var item in HandCardList)
            {
                if (item.handcardList != null && item.handcardList.Count >= 1)
                {
                    handBusiness.UpdateLocalHandCard(new t_handcard_local_info() { handcardid = item.handcardid, sid = CommBusiness.SID, spid = CommBusiness.SPID, content = JsonConvert.SerializeObject(item) });
                }
            }
            #endregion

            // This check sets the final visibility. The link panel shows only when two or more
            // links remain. For example, a card left with one link is collapsed.
            if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
            {
                SelectHandCard.DisplayHandcardList = SelectHandCard.handcardList;
                SelectHandCard.AlHandCardVisibility = Visibility.Visible;
            }
            else
            {
                SelectHandCard.AlHandCardVisibility = Visibility.Collapsed;
            }

            // The remaining links are sent to the server as ID and number pairs. A failure only
            // shows the message; the local lists and records edited above stay changed.
            List<object> vs = new List<object>();
            foreach (var item in SelectHandCard.handcardList)
            {
                vs.Add(new { handcardid = item.handcardid, handcardno = item.handcardno });
            }
            BusinessResult nitedResult = apiHandCardBusiness.NitedHandcard(SelectHandCard.handcardid, vs);
            if (!nitedResult.Success)
                CMessageBox.Show(nitedResult.Message);

            // The hand view is rebuilt and the card reselected so the edited link lists are
            // redisplayed.
            ActionSwitchModeCommand("hand");
            SelectHandCardAction(SelectHandCard);
        }
        #endregion

        #region 包房-操作-删除房间
        /// <summary>
        /// 操作房间-删除房间
        /// </summary>
        private void ActiomDeleteAlRoomCommand(String roomid)
        {
            // The room's name is looked up only for the confirmation text, which is built from
            // localized strings.
            t_room_infoDto roominfo = RoomList.FirstOrDefault(i => i.roomid == roomid);
            if (CMessageBox.Show("确定与【" + roominfo.name + "】" + LangHelper.GetXmlLocalizedString(Constants.Main_Name) + LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg13) + "状态？", LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg13), CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // The link is removed from SelectRoom's list, and the rest of that list is sent to the
            // server as room ID and name pairs.
            SelectRoom.roomidlist.Remove(SelectRoom.roomidlist.FirstOrDefault(i => i.roomid == roomid));
            List<object> vs = new List<object>();
            foreach (var item in SelectRoom.roomidlist)
            {
                vs.Add(new { roomid = item.roomid, roomname = item.roomname });
            }
            // The server result is not read here; RefreshData reloads the rooms either way.
            apiRoomBusiness.NitedRoom(SelectRoom.roomid, vs);
            RefreshData();
        }
        #endregion

        #region 鼠标右击事件
        /// <summary>
        /// 鼠标右击手牌
        /// </summary>
        /// <param name="selectHandcard"></param>
        private void ActionHandCardMouseRightButtonDownCommand(t_handcard_infoDto selectHandcard)
        {
            // The card is selected before its menu opens. Setting the flag to false and then true
            // makes the popup close and reopen even if it was already open.
            SelectHandCardAction(selectHandcard);

            HandCardRightPopup = false;
            HandCardRightPopup = true;
        }
        /// <summary>
        /// 鼠标右击房间
        /// </summary>
        /// <param name="selectroom"></param>
        private void ActionMouseRightButtonDownCommand(t_room_infoDto selectroom)
        {
            // For rooms the popup is toggled first, and the room is selected after it.
            RightPopup = false;
            RightPopup = true;

            SelectRoomCommand(selectroom, true);
        }
        #endregion

        #region 包房-绑定手牌
        /// <summary>
        /// 包房-绑定手牌
        /// </summary>
        private void ActiomBindHandcardCommand()
        {
            // Binding needs a selected room detail record, whose card number starts the dialog.
            if (SelectRoomDetails == null) return;

            Window view = new RoomUpdateHandCardView(SelectRoomDetails.handcardno);//绑定手牌
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);

            // The view model is taken before the dialog opens, and the chosen card is read from it
            // after the dialog closes.
            RoomUpdateHandCardViewModel dataContext = view.DataContext as RoomUpdateHandCardViewModel;
            bool? result = view.ShowDialog();
            if (result == true)
            {
                // Both the detail record and the chosen card are checked again before calling the
                // server.
                if (SelectRoomDetails == null || dataContext.SelectHandCard == null) return;

                // 调用修改绑定手牌
                BusinessResult businessResult = apiHandCardBusiness.SetProHandcardid(SelectRoom?.roomid, SelectRoomDetails.onlyid, SelectRoomDetails.billid, dataContext.SelectHandCard.handcardid, dataContext.SelectHandCard.handcardno);
                if (businessResult.Success)
                {
                    // The server result is applied to the room and card lists. The hand view is
                    // then rebuilt in hand mode, or the room info is reloaded in room mode.
                    ViewModelHelper.RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                    if (HandCardIsChecked)
                    {
                        ActionSwitchModeCommand("hand");
                        SelectHandCardAction(SelectHandCard);

                    }
                    else
                    {
                        NewRefreshRoomInfo();
                    }
                }
                else
                    CMessageBox.Show(businessResult.Message);
            }
        }
        #endregion

        #region 包房-更换床位
        /// <summary>
        /// 包房-更换床位
        /// </summary>
        private void ActiomBindRoomBedCommand()
        {
            if (SelectRoomDetails == null) return;
            // The bed dialog gets the current bed and the room's bed list to choose from.
            Window view = new RoomUpdateBedView(SelectRoomDetails.bedid, SelectRoomDetails.bedname, SelectRoom.BedList);
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            RoomUpdateBedViewModel dataContext = view.DataContext as RoomUpdateBedViewModel;
            bool? result = view.ShowDialog();
            if (result == true)
            {
                if (SelectRoomDetails == null || dataContext.SelectBed == null) return;
                // The chosen bed is read by reflection through properties named "bedid" and
                // "name". Any object with those properties works, and a missing property yields
                // null.
                string bedid = dataContext.SelectBed?.GetType()?.GetProperty("bedid")?.GetValue(dataContext.SelectBed)?.ToString();
                string bedname = dataContext.SelectBed?.GetType()?.GetProperty("name")?.GetValue(dataContext.SelectBed)?.ToString();
                // On success the result is applied to the room and card lists just as it is for
                // card binding.
                BusinessResult businessResult = apiHandCardBusiness.UpdateBed(SelectRoom.roomid, SelectRoomDetails.onlyid, SelectRoomDetails.billid, bedid, bedname);
                if (businessResult.Success)
                {
                    ViewModelHelper.RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                }
            }
        }
        #endregion

        #region 刷卡-条码
        /// <summary>
        /// 安吉盒扫码驱动打开包房
        /// </summary>
        /// <param name="snnum"></param>
        public void BarCode_BarCodeEvent(string snnum)
        {
            //禁止刷卡功能:将主窗口调到最小化隐藏的时候禁止刷卡功能
            if (Program.MainViewModel.WindowState == WindowState.Minimized)
                return;

            // Swipes are ignored unless the list page is current (currentWindow 1) and no other
            // window is on top of ZMainWindow.
            Window topW = ViewModelHelper.DialogHelper.GetTopWindow();
            if (CommBusiness.currentWindow != 1)//不在该页面上
            {
                return;
            }

            if (topW != null && topW.Name != "ZMainWindow")//非最顶层窗口
            {
                return;
            }

            // In mode "0" every nonblank code is treated as a room code. A blank code in that mode
            // is dropped by the next check.
            if (CommBusiness.OperationMode == "0" && !string.IsNullOrWhiteSpace(snnum))//手牌不开放，伤处直接进房间
            {
                Log4NetService.NotesToFile("触发钩子获取房间snnum:" + snnum);
                SwipeCardOpenRoom(snnum);
                return;
            }
            if (CommBusiness.OperationMode == "0")
                return;

            // Hand-card codes shorter than 8 characters are ignored. For example, "1234567" does
            // nothing.
            if (HandCardIsChecked)//非房间管理界面
            {
                if (string.IsNullOrWhiteSpace(snnum) || snnum.Length < 8)
                {
                    return;
                }
                Log4NetService.NotesToFile("触发钩子获取手牌snnum:" + snnum);
                SwipeCardOpen(snnum);

            }
            else
            {
                if (string.IsNullOrWhiteSpace(snnum) || snnum.Length < 8)
                {
                    return;
                }

                // In room view the control first switches to hand mode and rebuilds it, then opens
                // the swiped card.
                HandCardIsChecked = true;
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
                SwipeCardOpen(snnum);
            }
        }
        /// <summary>
        /// 刷卡打开手牌
        /// </summary>
        /// <param name="handcardno"></param>
        private void SwipeCardOpen(String handcardno)
        {
            // Swipes never open hand cards in mode "0".
            if (CommBusiness.OperationMode == "0")
                return;
            // The swiped code is sent to the server as it stands to fetch the card.
            BusinessResult businessResult = apiHandCardBusiness.GetHandCardByHandcardid(handcardno);

            if (!businessResult.Success)
            {
                CMessageBox.Show("获取手牌信息失败" + businessResult.Message);
                return;
            }
            // The server DTO is mapped to the list type, and the current skin and room name are
            // copied onto it.
            t_handcard_infoDto dto = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(businessResult.Data as GetHandCardListDto);
            dto.SelectHandCardSkin = handcardappearancesettingDto;
            dto.RoomName = dto.roomname;
            // HandCardList is replaced by a new collection holding only the swiped card.
            HandCardList = new ObservableCollection<t_handcard_infoDto>();
            HandCardList.Add(dto);
            // A card with status 0 goes to the open-card command; any other status just selects
            // the card.
            if (dto != null && dto.handcardstatus == 0)//未开牌
            {
                SelectHandCard = dto;
                ActionHandCardOpenManageCommand();
                return;
            }
            SelectHandCard = dto;
            ActionSelectedHandCardCommand(SelectHandCard);
        }

        /// <summary>
        /// 刷卡打开包房
        /// </summary>
        /// <param name="roomsnnum"></param>
        private void SwipeCardOpenRoom(String roomsnnum)
        {
            // Room codes are matched only against the loaded RoomList by snnum, with no server
            // call. An unknown code does nothing.
            t_room_infoDto roomInfoDto = RoomList?.FirstOrDefault(i => i.snnum == roomsnnum);
            if (roomInfoDto == null) return;
            // A room with status 0 is opened; any other status selects the room.
            if (roomInfoDto != null && roomInfoDto.roomstatus == 0)//未开牌
            {
                SelectRoom = roomInfoDto;
                ActionOpenRoomCommmand();
                return;
            }
            SelectRoom = roomInfoDto;
            ActionSelectedRoomCommand(SelectRoom);
        }
        #endregion

        #region 刷卡-读卡器
        /// <summary>
        /// 读卡打开手牌
        /// </summary>
        /// <param name="handcardno"></param>
        private void ReadCardOpen(String handcardno)
        {
            // The read value is treated as a lock number and mapped to a local card. The card is
            // then fetched from the server by its ID.
            t_handcard_infoDto dto = handBusiness.GetHandCardCountByLocknum(handcardno);
            if (dto == null) return;
            BusinessResult businessResult = apiHandCardBusiness.GetHandCardByHandcardid(dto.handcardid);
            if (!businessResult.Success)
            {
                CMessageBox.Show("获取手牌信息失败" + businessResult.Message);
                return;
            }
            dto = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(businessResult.Data as GetHandCardListDto);
            dto.SelectHandCardSkin = handcardappearancesettingDto;
            dto.RoomName = dto.roomname;
            // As with swipes, the list is replaced by a new collection holding only this card.
            HandCardList = new ObservableCollection<t_handcard_infoDto>();
            HandCardList.Add(dto);

            if (dto == null) return;
            // Status 0 sends the card to the open-card command.
            if (dto != null && dto.handcardstatus == 0)//开牌
            {
                SelectHandCard = dto;
                ActionHandCardOpenManageCommand();
                return;
            }

            SelectHandCard = dto;
            // With auto register-and-settle on, a card with status 1 is selected and its lock is
            // cleared when a device is configured. Its number is added to HasClearCardList,
            // AllClearCardList is emptied, and payment starts. A nonzero clear status asks before
            // going on.
            if (CommBusiness.systemParam.bAutoRegAndSettle == "1")
            {
                if (dto != null && dto.handcardstatus == 1)//自动结单打开联排数据
                {
                    ActionSelectedHandCardCommand(SelectHandCard);
                    string lockid = CommBusiness.GetLockNoByHandCardID(dto.handcardid);
                    if (CommBusiness.HandKey > 0)
                    {
                        int iStatus = DelphiCallDll.ClearLock(CommBusiness.HandLockBand, lockid);
                        if (iStatus != 0)
                        {
                            if (CMessageBox.ShowAnswer("销卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                                return;
                        }
                    }
                    CommBusiness.HasClearCardList.Add(dto.handcardno);
                    CommBusiness.AllClearCardList.Clear();

                    ActionPayCommand();
                    return;
                }
                // Under auto-settle, other statuses are only selected. Without auto-settle, the
                // selection path through SelectHandCardAction is used instead.
                ActionSelectedHandCardCommand(SelectHandCard);
            }
            else
                SelectHandCardAction(SelectHandCard);
        }
        #endregion

        #region 备鞋功能
        /// <summary>
        /// 添加餐牌订单备鞋
        /// </summary>
        private void ActionTakeTheShoesOrderCommand()
        {
            // Users without the bind permission must pass an authorization dialog; only an
            // explicit false stops the command.
            if (!ViewModelHelper.BaseHelper.OnlyCheckPermission(EnumPermission.系统_餐牌_绑定手牌权限))
            {
                UI.UserAuth userAuth = new UI.UserAuth(EnumPermission.系统_餐牌_绑定手牌权限);
                bool? result = userAuth.ShowDialog();
                if (result == false)
                    return;
            }
            Window view = new RoomTakeTheShoesOrderView();
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            // The dialog's result is not read, and no refresh follows it.
            view.ShowDialog();
        }
        #endregion

        #region 操作-开手牌
        /// <summary>
        /// 开手牌
        /// </summary>
        private void ActonOpenHandCommand()
        {
            // The owner is set through the ShowDialog(OwnerWindow) overload instead of the Owner
            // property.
            RoomOpenHandView view = new RoomOpenHandView();
            ViewModelHelper.BaseHelper.WindowTopmoust(view);

            bool? result = view.ShowDialog(OwnerWindow);
            if (result == true)
            {
                // On success the room list is reloaded before the hand view is rebuilt, so the new
                // card appears.
                GetRoomListInfo();
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }
        #endregion

        #region 操作-押金缴退
        /// <summary>
        /// 押金缴退
        /// </summary>
        private void ActionSecurityDepositCommand()
        {
            // Mode "0" always uses the selected room and mode "2" always uses the selected card.
            // Mode "1" uses the card when HandCardIsChecked is true and the room otherwise. Any
            // other mode value does nothing.
            if (CommBusiness.OperationMode == "0")
            {
                if (SelectRoom == null)
                {
                    CMessageBox.Show("请选择" + LangHelper.GetXmlLocalizedString(Constants.Main_Name));
                    return;
                }
                // The room ID goes to the shared deposit dialog, and the room view is rebuilt
                // afterward with an empty mode string.
                SecurityDepositView(SelectRoom.roomid);
                ActionSwitchModeCommand("");
            }
            else if (CommBusiness.OperationMode == "1")//混合模式
            {
                if (HandCardIsChecked)
                {
                    if (SelectHandCard == null)
                    {
                        CMessageBox.Show("请选择手牌");
                        return;
                    }
                    // The hand-card ID goes to the same dialog. The hand view is then rebuilt and
                    // the card reselected to show the new deposit state.
                    SecurityDepositView(SelectHandCard.handcardid);
                    ActionSwitchModeCommand("hand");
                    SelectHandCardAction(SelectHandCard);
                }
                else
                {
                    if (SelectRoom == null)
                    {
                        CMessageBox.Show("请选择" + LangHelper.GetXmlLocalizedString(Constants.Main_Name));
                        return;
                    }
                    SecurityDepositView(SelectRoom.roomid);
                    ActionSwitchModeCommand("");
                }
            }
            else if (CommBusiness.OperationMode == "2")
            {
                if (SelectHandCard == null)
                {
                    CMessageBox.Show("请选择手牌");
                    return;
                }
                SecurityDepositView(SelectHandCard.handcardid);
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
        }
        /// <summary>
        /// 押金缴退
        /// </summary>
        /// <param name="roomidorhandcardid"></param>
        private void SecurityDepositView(String roomidorhandcardid)
        {
            // The dialog receives either a room ID or a card ID, and its result is not read.
            Window view = new HandCardSecurityDepositView(roomidorhandcardid);
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
        }
        #endregion

        #region 右击功能
        /// <summary>
        /// 修改手牌状态
        /// </summary>
        ///  <param name="handcardstatus"></param>
        private void ActionUpdateHandcardStatusCommand(String handcardstatus)
        {
            if (SelectHandCard == null) return;
            // The status string is passed to the server as given; the hand view is rebuilt only on
            // success.
            BusinessResult businessResult = apiHandCardBusiness.UpdateHandcardStatusOne(SelectHandCard.handcardid, handcardstatus);
            if (businessResult.Success)
            {
                ActionSwitchModeCommand("hand");
                SelectHandCardAction(SelectHandCard);
            }
            else
                CMessageBox.Show(businessResult.Message);
        }
        #endregion

        #region 上下箭头
        public void ActionUpCommand()
        {
            // The page is kept within 1 to pages, but the view is rebuilt even at the edge. For
            // example, with 3 pages, Down on page 3 stays on 3 and still refreshes.
            if (currentPage > 1)
            {
                currentPage--;
            }
            ActionSwitchModeCommand("hand");
        }
        public void ActionDownCommand()
        {
            if (currentPage < pages)
            {
                currentPage++;
            }
            ActionSwitchModeCommand("hand");
        }
        #endregion

        #region 手牌备注
        private void ActionHandCardMemoCommand()
        {
            Window view = new HandCardMemoView();
            view.Owner = OwnerWindow;
            ViewModelHelper.BaseHelper.WindowTopmoust(view);
            bool? result = view.ShowDialog();

            if (result == true)
            {
                HandCardMemoViewModel dataContext = view.DataContext as HandCardMemoViewModel;
                // The memo is saved on the server first. The local card's memo is updated only
                // after a successful save.
                BusinessResult businessResult = apiHandCardBusiness.AddHandcardRemark(SelectHandCard.handcardid, dataContext.HandcardMemo);
                if (!businessResult.Success)
                {
                    CMessageBox.Show(businessResult.Message);
                    return;
                }
                SelectHandCard.memo = dataContext.HandcardMemo;
            }
        }
        #endregion
    }
}
