/*
 * Runs a room list's call-service, technician dispatch, bed filtering, room lookup and checkout
 * flows against the shared SelectRoom, SelectHandCard, HandCardIsChecked, SelectbedId, RoomList
 * and Member state. Each user action first checks a permission, falling back to a UserAuth dialog.
 * It then opens a modal view owned by OwnerWindow. Unless that dialog returns false, it reads the
 * view's DataContext view model and applies the choices through apiRoomBusiness or local helpers.
 * GetRoomInfoAction is handed to PayView as a lookup delegate. Checkout pauses AutoReadCardTimer
 * while the pay dialog is open and restarts it afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.VipMemberFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Model.MiddleModels;
using Models.ClientModels;
using Models.ClientModels.Param;
using Models.DtoModels;
using Models.Enum;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.VipMemberFolder;
using VelmeVel.ViewModelHelper;
using VelmeVel.View.RoomManageFolder;
using System.Windows.Threading;
using VelmeVel.UI.Other;
using Newtonsoft.Json.Serialization;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 顾客呼叫服务
        /// </summary>
        private void ActionCallServiceCommand()
        {

            if (!BaseHelper.OnlyCheckPermission(EnumPermission.顾客呼叫))
            {
                // Without the permission, an authorization dialog decides whether the action may
                // go on.
                var userAuth = new UserAuth(EnumPermission.顾客呼叫);
                var result = userAuth.ShowDialog();
                // Only an explicit false stops the action; a null dialog result lets it continue.
                if (result != null && !result.Value) return;
            }

            RoomCallServiceView roomCallServiceView = null;

            // In hand-card mode the view gets the selected hand card and the flag true; otherwise
            // it gets only the room.
            if (HandCardIsChecked)
            {
                roomCallServiceView = new RoomCallServiceView(SelectRoom, SelectHandCard, true);
            }
            else
            {
                roomCallServiceView = new RoomCallServiceView(SelectRoom, null, false);
            }
            // The window is made topmost and given its owner before the blocking ShowDialog call.
            BaseHelper.WindowTopmoust(roomCallServiceView);
            roomCallServiceView.Owner = OwnerWindow;
            var ret = roomCallServiceView.ShowDialog();

            // Same cancel rule as the permission check: only an explicit false returns.
            if (ret != null && !ret.Value) return;
            TabSelectIndex = 1;

            var roomCallServiceViewModel = roomCallServiceView.DataContext as RoomCallServiceViewModel;
            // Keeps only services with a purchase quantity above zero; the query is lazy and is
            // evaluated again by Count below and by the serializer in the closing log line.
            var list = roomCallServiceViewModel.ServiceList.Where(i => i.purchaseqty > 0);

            //记录选择的项日志
            SeviceLayer.Log4NetService.NotesToFile("服务选择开始");

            //选择的房间有可能改变
            if (HandCardIsChecked) SelectRoom = RoomList.FirstOrDefault(i => i.roomid == roomCallServiceViewModel.SelectRoomId);



            // When nothing was chosen, no request is sent and only the log lines run.
            if (list != null && list.Count() > 0)
            {
                // Bed id and name are read by reflection from properties named bedid and name on
                // Selectbed; when no bed is selected both stay null.
                var setServiceListDto = new SetServiceListDto()
                {
                    bedid = roomCallServiceViewModel?.Selectbed?.GetType().GetProperty("bedid").GetValue(roomCallServiceViewModel.Selectbed).ToString(),
                    bedname = roomCallServiceViewModel?.Selectbed?.GetType().GetProperty("name").GetValue(roomCallServiceViewModel.Selectbed).ToString(),
                    handcardid = roomCallServiceViewModel?.SelectHandCard?.handcardid,
                    handcardno = roomCallServiceViewModel?.SelectHandCard?.handcardno,
                    roomid = SelectRoom.roomid,
                    roomname = SelectRoom.name,
                    remark=roomCallServiceViewModel.Remark,
                    servicelist = list.Select(i => new ServiceInfoDto { serviceid = i.serviceid, qty = i.purchaseqty, servicename = i.content }).ToList()
                };
                // The server call stores the chosen services; on success its Data replaces both
                // the source list and the displayed list of the room.
                var result = apiRoomBusiness.SetServiceList(setServiceListDto);
                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        // If Data is not a List<t_sale_serviceDto>, the cast gives null and
                        // ServiceList is set to null through the null-conditional.
                        SelectRoom.SourceRoomServiceList = result.Data as List<t_sale_serviceDto>;
                        SelectRoom.ServiceList = SelectRoom.SourceRoomServiceList?.ToObservableCollection();
                    }
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        // Reloads the hand card's view so the new services show up for it.
                        SelectHandCardCommand(SelectHandCard);
                    }
                    SelectRoom.ServiceButtomVisibility = Visibility.Visible;
                }
                else
                {
                    // On failure the message is shown and the method returns, so the closing log
                    // lines are not written.
                    CMessageBox.Show(result.Message);
                    return;
                }
            }
            SeviceLayer.Log4NetService.NotesToFile($"选择的服务"+ JsonConvert.SerializeObject(list));
            SeviceLayer.Log4NetService.NotesToFile("服务选择结束");

        }


        /// <summary>
        /// 派工
        /// </summary>
        private void ActionDeployTechniciansCommand()
        {

            // Same permission fallback as the call-service flow, for the dispatch permission.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.派工))
            {
                var userAuth = new UserAuth(EnumPermission.派工);
                var result = userAuth.ShowDialog();
                if (result != null && !result.Value) return;
            }
            RoomSendTechnicianView sendTechnicianView = null;


            // Hand-card mode passes no room and lets the dialog pick one; room mode passes no hand
            // card.
            if (HandCardIsChecked)
            {
                sendTechnicianView = new RoomSendTechnicianView(null, SelectHandCard, true);
            }
            else
            {
                sendTechnicianView = new RoomSendTechnicianView(SelectRoom, null, false);
            }

            BaseHelper.WindowTopmoust(sendTechnicianView);
            sendTechnicianView.Owner = OwnerWindow;
            var ret = sendTechnicianView.ShowDialog();
            if (ret != null && !ret.Value) return;
            TabSelectIndex = 0;
            var viewModel = sendTechnicianView.DataContext as RoomSendTechnicianViewModel;
            var projectRelatedTechnicianList = viewModel.ProjectRelatedTechnicianList;
            // Nothing more happens if the dialog produced no project-to-technician pairs.
            if (projectRelatedTechnicianList == null || projectRelatedTechnicianList.Any() == false) return;



            //记录选择的项日志
            SeviceLayer.Log4NetService.NotesToFile("服务选择开始");

            //选择的房间有可能改变
            if (HandCardIsChecked)
            {
                // The room is resolved again from the dialog's SelectRoomId; the local roomstatus
                // becomes 4 only after the server accepts the status change.
                SelectRoom = RoomList.FirstOrDefault(i => i.roomid == viewModel.SelectRoomId);
                if (SelectRoom != null && this.apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid,(int)EnumRoomStatus.工作).Success)
                {
                    SelectRoom.roomstatus = 4;
                }
            }
            // Adds the chosen projects to the room for the current bed, passing the hand card list
            // and the current mode.
            RoomOperationHelper.AddProject(projectRelatedTechnicianList, SelectRoom, SelectbedId, false, HandCardList, HandCardIsChecked);
            // Room mode recounts the technicians' clock counts; hand-card mode reloads the
            // selected hand card instead.
            if (!HandCardIsChecked)
            {
                //计算技师打钟数
                SetCount();
            }
            else
            {
                SelectHandCardCommand(SelectHandCard);
            }
            RefreshRoomInfo(SelectRoom);
            SeviceLayer.Log4NetService.NotesToFile($"选择的服务" + JsonConvert.SerializeObject(projectRelatedTechnicianList));
            SeviceLayer.Log4NetService.NotesToFile("服务选择结束");
        }
        /// <summary>
        /// 根据床位处理数据
        /// </summary>
        private void UpdateRoomDetail()
        {
            // With no room selected, the displayed lists are left as they are.
            if (SelectRoom == null) return;
            // A bed id of "0" shows the details of every bed, newest first by currenttimemillis,
            // and all services.
            if (SelectbedId == ("0"))
            {
                SelectRoom.RoomDetailsList = SelectRoom.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                SelectRoom.ServiceList = SelectRoom.SourceRoomServiceList?.ToObservableCollection();
            }
            else
            {
                // Any other bed id keeps only the detail rows and services whose bedid matches,
                // with details still sorted newest first.
                SelectRoom.RoomDetailsList = SelectRoom.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).Where(i => i.bedid == SelectbedId).ToObservableCollection();
                SelectRoom.ServiceList = SelectRoom.SourceRoomServiceList?.Where(i => i.bedid == SelectbedId).ToObservableCollection();
            }
        }
        /// <summary>
        /// 根据房号或者手牌查找选中的项目
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type">0客人卡 1手牌</param>
        /// <returns></returns>
        private t_room_infoDto GetRoomInfoAction(string value, int type)
        {
            // Type 0 searches by room name; any other value searches by hand card number.
            if (type == 0)
            {
                var item = RoomList.Where(i => i.name == value).FirstOrDefault();
                // An unknown room name shows a message and returns null.
                if (item == null)
                {
                    CMessageBox.Show("该房间不存在，请重新查询");
                    return item;
                }
                // The room must have at least one detail still waiting for payment; otherwise a
                // message is shown and null is returned.
                if (item.SourceRoomDetailsList.Any(i => i.PayStatus == (int)EnumPayStatus.待结账) == false)
                {
                    CMessageBox.Show("该房间不存在账单");
                    return null;
                }
                return item;
            }

            // Example: value "A12" with type 1 returns the first room whose details include a
            // pending row with handcardno "A12", or null with no message.
            return RoomList.FirstOrDefault(i => i.RoomDetailsList != null && i.SourceRoomDetailsList.Any(j => j.handcardno == value && j.PayStatus == (int)EnumPayStatus.待结账));
        }

        /// <summary>
        /// 根据房号id获取房间信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        private t_room_infoDto GetRoomInfoByRoomIdAction(string roomid)
        {
            // Returns the first room with that id, or null.
            return RoomList.FirstOrDefault(i => i.roomid == roomid);
        }

        /// <summary>
        /// 结账
        /// </summary>
        public void ActionPayCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择房间结账");
                return;
            }


            if (!BaseHelper.OnlyCheckPermission(EnumPermission.收银))
            {
                var userAuth = new UserAuth(EnumPermission.收银);
                var result = userAuth.ShowDialog();
                if (result != null && !result.Value) return;
            }

            // CheckOrder is a further gate before any checkout work.
            if (CheckOrder() == false) return;
            if (SelectRoom.RoomDetailsList != null)
            {
                //如果该房间项目已经全部结完，询问是否退房
                if (SelectRoom.RoomDetailsList.Count == SelectRoom.RoomDetailsList.Where(i => i.PayStatus == (int)EnumPayStatus.完成).Count())
                {
                    // Only a room already in checkout status is offered a check-out here; any
                    // other status falls through to the normal payment dialog.
                    if (SelectRoom?.roomstatus == (int)EnumRoomStatus.结帐)
                    {
                        if (CMessageBox.Show($"当前没有项目需要结账{Environment.NewLine}是否退房", "提示", CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
                        {
                            // Closes the room's bill on the server; a failure shows its message
                            // and stops before any local order is touched.
                            var result = apiRoomBusiness.ClockBill((int)EnumPayStatus.完成, SelectRoom.roomid, "");
                            if (result.Success == false)
                            {
                                CMessageBox.Show(result.Message);
                                return;
                            }
                            // Walks the details from last to first and writes every completed type
                            // 0 row back through orderBusiness.
                            for (int i = SelectRoom.RoomDetailsList.Count - 1; i >= 0; i--)
                            {
                                if (SelectRoom.RoomDetailsList[i].type == 0 && SelectRoom.RoomDetailsList[i].PayStatus == (int)EnumPayStatus.完成)
                                {
                                    this.orderBusiness.UpdateOrder(SelectRoom.RoomDetailsList[i]);
                                }
                            }

                            // Refreshes either the selected hand card or the whole room data,
                            // depending on the mode.
                            if (HandCardIsChecked)
                            {
                                SelectHandCardAction(SelectHandCard);
                            }
                            else
                            {
                                RefreshData(false);
                            }
                            CMessageBox.ShowSuccess("退房成功");
                            SetCount();
                        }
                        // Returns whether or not the user confirmed, so the payment dialog is not
                        // opened.
                        return;
                    }
                }
            }

            IsStaysOpen = false;
            var res = false;

            //会员提点操作
            this.Promotion();

            // While the pay dialog is open the card reader timer is stopped, but only when a hand
            // key exists and automatic card reading is "1"; the same condition restarts it after
            // the dialog.
            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Stop();
                }
            }

            // With operation mode "0", a room list holding more than one entry opens a multi-room
            // payment for the matching rooms of RoomList; otherwise the selected room is paid
            // alone.
            if(CommBusiness.OperationMode== "0")
            {
                if(SelectRoom != null && SelectRoom?.roomidlist!=null&& !(SelectRoom?.roomidlist?.Count == 0 || SelectRoom?.roomidlist?.Count == 1))
                {
                    // Repeats the timer stop done above, under the same condition.
                    if (CommBusiness.HandKey > 0)
                    {
                        if (CommBusiness.systemParam?.bAutoReadCard == "1")
                        {
                            AutoReadCardTimer.Stop();
                        }
                    }
                    ObservableCollection<t_room_infoDto> roomlist = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                    var payView = new PayView(Member, roomlist, GetRoomInfoAction);
                    BaseHelper.WindowTopmoust(payView);
                    payView.Owner = OwnerWindow;
                    var r = payView.ShowDialog();
                    // The dialog result decides below whether data is reloaded or pending
                    // discounts are rolled back.
                    res = r.Value;
                }
                else
                {
                    var payView = new PayView(Member, SelectRoom, GetRoomInfoAction);
                    BaseHelper.WindowTopmoust(payView);
                    payView.Owner = OwnerWindow;
                    var r = payView.ShowDialog();
                    res = r.Value;
                }

                
            }
            else if (SelectHandCard?.handcardList!=null&&SelectHandCard.handcardList.Count>0)
            {
                //结账checked状态
                ObservableCollection<t_room_infoDto> roomlist = RoomList.Where(i => i.SourceRoomDetailsList.Any(j => SelectHandCard.handcardList.Any(k => k.handcardid == j.handcardid))).ToObservableCollection();
                // Pays every room whose source details contain any of the selected hand card's
                // cards.
                var payView = new PayView(Member, SelectHandCard, roomlist, GetRoomInfoAction);
                BaseHelper.WindowTopmoust(payView);
                payView.Owner = OwnerWindow;
                var r = payView.ShowDialog();
                res = r.Value;
            }
            else if (SelectRoom.roomidlist != null&& SelectRoom.roomidlist.Count > 1)
            {
                //checked状态为false
                ObservableCollection<t_room_infoDto> roomlist = RoomList.Where(i => SelectRoom.roomidlist.Any(j => j.roomid == i.roomid)).ToObservableCollection();
                // Outside mode "0" without hand cards, a room list holding more than one entry
                // again opens the multi-room payment.
                var payView = new PayView(Member, roomlist, GetRoomInfoAction) { Owner = OwnerWindow };
                BaseHelper.WindowTopmoust(payView);
                var r = payView.ShowDialog();
                res = r.Value;
            }
            else if(SelectRoom==null || SelectHandCard==null)
            {
                // This branch and the last one both open the single-room payment for SelectRoom.
                var payView = new PayView(Member, SelectRoom, GetRoomInfoAction) { Owner = OwnerWindow };
                BaseHelper.WindowTopmoust(payView);
                var r = payView.ShowDialog();
                res = r.Value;
            }
            else
            {
                var payView = new PayView(Member, SelectRoom, GetRoomInfoAction) { Owner = OwnerWindow };
                BaseHelper.WindowTopmoust(payView);
                var r = payView.ShowDialog();
                res = r.Value;
            }

            if (CommBusiness.HandKey > 0)
            {
                if (CommBusiness.systemParam?.bAutoReadCard == "1")
                {
                    AutoReadCardTimer.Start();
                }
            }

            // After a successful payment all room data is reloaded; hand-card mode also switches
            // back to the hand view and reselects the card.
            if (res == true)
            {
                if (HandCardIsChecked)
                {
                    UpdateAllRoomInfo();
                    ActionSwitchModeCommand("hand");
                    SelectHandCardAction(SelectHandCard);
                }
                else
                {
                    UpdateAllRoomInfo();
                    return;
                }
            }
            else
            {
                // On a cancelled payment the room's display names are rebuilt and the member is
                // cleared.
                if (SelectRoom != null)
                {
                    SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                    foreach (var item in SelectRoom.RoomDetailsList.Where(i => i.IsSelected))
                    {
                        // Example: a selected row with mpptflag 1 and SellPrice 200 gets Price
                        // 200, ActualPrice set back to OriginalPrice, Discount 100, DiscountPrice
                        // 0 and mpptflag 0.
                        if (item.mpptflag == 1)
                        {
                            item.Price = item.SellPrice;
                            item.ActualPrice = item.OriginalPrice;
                            item.Discount = 100;
                            item.DiscountPrice = 0;
                            item.mpptflag = 0;
                        }
                    }
                    Member = null;
                }
            }
        }

    }
}
