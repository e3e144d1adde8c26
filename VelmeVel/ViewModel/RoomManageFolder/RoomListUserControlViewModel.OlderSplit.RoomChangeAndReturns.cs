/*
 * Handles the hand-card side of the room screen: switching between the hand-card list and the room
 * list, changing rooms, returning products and returning clocks, and reacting to app-side orders.
 * Most actions follow the same path: check permission, open a modal dialog, call the room API,
 * then update the shared SelectRoom, RoomList and HandCardList. In hand-card mode
 * (HandCardIsChecked), an action then rebuilds the hand-card list with
 * ActionSwitchModeCommand("hand") and reselects the card with SelectHandCardAction. That order
 * matters because rebuilding replaces every hand-card object, so the selection has to be looked up
 * again by id.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region 方法

        /// <summary>
        /// 手牌模式切换
        /// </summary>
        /// <param name="select"></param>
        private void ActionSwitchModeCommand(string select)
        {
            // Only the exact string "hand" opens the hand-card view, and the comparison is
            // case-sensitive. Any other value, including null, takes the room branch.
            if (select == "hand")
            {
                // The id is taken before HandCardList is replaced, so the selection can be found
                // again among the new objects afterwards. When no card is selected it is null and
                // nothing is reselected.
                var selecthandcardid = SelectHandCard?.handcardid;
                //刷新手牌列表
                var result = apiHandCardBusiness.GetHandcardList(HandCardNo, SelectHandCardTypeId, HandCardStatus);
                // On failure the message is shown and the method returns before any visibility
                // change, so the screen stays in its current mode. On success with null Data, the
                // old HandCardList is kept and the totals below are recomputed on it.
                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        //转换手牌列表
                        var handCardlist = result.Data as List<GetHandCardListDto>;
                        var list = new ObservableCollection<t_handcard_infoDto>();
                        foreach (var hallcarditem in handCardlist)
                        {
                           var item = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(hallcarditem);
                            // Project lines are mapped first and product lines are appended, so
                            // each card's detail list holds projects followed by products. If both
                            // lists are null, the card gets an empty list.
                            List<RoomDetailsDto> roomDetailsList = new List<RoomDetailsDto>();
                            if (hallcarditem.projectlist != null)
                            {
                                roomDetailsList = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(hallcarditem.projectlist);
                            }
                            if (hallcarditem.productlist != null)
                            {
                                var productlist = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(hallcarditem.productlist);
                                roomDetailsList.AddRange(productlist);
                            }
                            if (hallcarditem.servicelist != null)
                            {
                                item.SourceRoomServiceList = hallcarditem.servicelist;
                            }
                            item.SourceRoomDetailsList = BaseHelper.ToObservableCollection(roomDetailsList);
                            item.RoomDetailsList = BaseHelper.ToObservableCollection(item.SourceRoomDetailsList);
                            item.ServiceList = BaseHelper.ToObservableCollection(item?.SourceRoomServiceList);
                            //手牌只有一个柜台的可以自动选择
                            var counterlist = productBusiness.GetCounterList();
                            if (counterlist != null && counterlist.Count == 1)
                            {
                                foreach (var vm in item.SourceRoomDetailsList)
                                {
                                    vm.counterid = counterlist.FirstOrDefault().counterid;
                                    vm.countername = counterlist.FirstOrDefault().countername;
                                }
                            }
                            list.Add(item);
                        }
                        HandCardList = list;
                    }
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                //设置选中的房间
                if (SelectRoom == null)
                {
                    SelectRoom = RoomList.FirstOrDefault();
                }
                //计算应收应退
                foreach (var item in HandCardList)
                {
                    // A card with no linked handcardList, or with a single entry, is totalled from
                    // its own lines only. A card linked to several cards is totalled across the
                    // whole list.
                    if (item.handcardList == null || item.handcardList.Count <= 1)
                    {
                        item.ActualPrice = item.SourceRoomDetailsList.Sum(i => i.ActualPrice);
                        item.TotalCount = item.SourceRoomDetailsList.Sum(i => i.Count).ToString();
                        item.RoomName = item.roomname;
                    }
                    else
                    {
                        decimal actualamount = 0;
                        decimal totalcount = 0;
                        foreach (var itemhandcard in HandCardList)
                        {
                            // For a linked card, the totals include every line in every card whose
                            // handcardid appears in that card's handcardList. For example, if card
                            // A lists A and B, and A has lines priced 50 and 30 while B has one
                            // priced 20, then A gets ActualPrice 100. With counts 1, 1 and 2,
                            // TotalCount is "4".
                            actualamount += itemhandcard.SourceRoomDetailsList.Where(i => item.handcardList.Any(j => j.handcardid == i.handcardid)).Sum(i => i.ActualPrice);
                            totalcount += itemhandcard.SourceRoomDetailsList.Where(i => item.handcardList.Any(j => j.handcardid == i.handcardid)).Sum(i => i.Count);
                        }
                        item.ActualPrice = actualamount;
                        item.TotalCount = totalcount.ToString();
                        item.RoomName = item.roomname;
                    }
                    // Every card gets the same appearance setting object.
                    item.SelectHandCardSkin = handcardappearancesettingDto;
                }
                if (selecthandcardid != null)
                {
                    // If the previously selected card is no longer in the new list, FirstOrDefault
                    // yields null and SelectHandCardCommand is still called with that null.
                    SelectHandCard = HandCardList.FirstOrDefault(i => i.handcardid == selecthandcardid);
                    SelectHandCardCommand(SelectHandCard);
                }
                HandVisibility = Visibility.Visible;
                RoomVisibility = Visibility.Collapsed;
                // Entering hand mode shows the hand list, hides the room list and sets IsOpen to
                // false. The room branch below does the reverse and clears the card selection
                // before RefreshData reloads the rooms.
                IsOpen = false;
            }
            else
            {
                HandVisibility = Visibility.Collapsed;
                RoomVisibility = Visibility.Visible;
                HandCardIsOpen = false;
                SelectHandCard = null;
                RefreshData();
            }
        }

        /// <summary>
        /// 房间换房
        /// </summary>
        private void ActionRoomChangeCommand()
        {
            // Without the permission, an authorisation dialog is shown instead. Only a result
            // equal to false aborts, so any other result lets the room change continue.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.房间换房))
            {
                UI.UserAuth auth = new UI.UserAuth(Models.DtoModels.EnumPermission.房间换房);
                var auRersult = auth.ShowDialog();
                if (auRersult == false)
                {
                    return;
                }
            }
            if (this.SelectRoom == null)
            {
                CMessageBox.Show("请选择要换房的房间");
                return;
            }
            // The third argument is 0 here and 1 in ActionHandCardRoomChangeCommand, the only
            // difference between the two dialogs as opened from this class.
            var window = new View.RoomManageFolder.RoomChangeView(SelectRoom, RoomList, 0, SelectHandCard);
            window.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(window);
            var result = window.ShowDialog();
            if (result == true)
            {
                var vm = window.DataContext as RoomChangeViewModel;
                // The target room is found in RoomList by the id held in the dialog's view model,
                // then selected through SelectRoomCommand with its second argument true.
                SelectRoom = RoomList.FirstOrDefault(i => i.roomid == vm.SelectRoom.roomid);
                SelectRoomCommand(SelectRoom, true);
            }
        }

        /// <summary>
        /// 手牌房间换房
        /// </summary>
        private void ActionHandCardRoomChangeCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择要换房的房间");
                return;
            }
            // At least one line in the selected room must belong to the selected hand card. With
            // no card selected, the compared id is null, so only lines whose handcardid is null
            // match.
            if (SelectRoom.SourceRoomDetailsList.Where(i => i.handcardid == SelectHandCard?.handcardid) == null || SelectRoom.SourceRoomDetailsList.Where(i => i.handcardid == SelectHandCard?.handcardid).Count() == 0)
            {
                CMessageBox.Show("当前手牌没有订单");
                return;
            }
            var window = new View.RoomManageFolder.RoomChangeView(SelectRoom, RoomList, 1, SelectHandCard);
            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;
            var result = window.ShowDialog();
            // After a successful change, the room list is reloaded with false, the hand-card list
            // is rebuilt, and the same card is reselected in that order.
            if (result == true)
            {
                //刷新房间列表
                RefreshData(false);
                //切手牌列表
                ActionSwitchModeCommand("hand");
                //选中换房的手牌
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 退商品方法
        /// </summary>
        private void ActionReturnProductCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.退商品权限))
            {
                UI.UserAuth auth = new UI.UserAuth(Models.DtoModels.EnumPermission.退商品权限);
                var auRersult = auth.ShowDialog();
                if (auRersult == false)
                {
                    return;
                }
            }
            // Any exception inside this block is only written to the log with its message. The
            // user sees no error box.
            try
            {
                if (SelectRoom.SelectRoomDetails == null)
                {
                    CMessageBox.Show("请选择要退的商品");
                    return;
                }
                var window = new View.RoomManageFolder.RoomReturnProcutView(this.SelectRoom.name, this.SelectRoom.SelectRoomDetails.Name);
                BaseHelper.WindowTopmoust(window);
                // The ids are read before the modal dialog opens. onlyid is used later to find
                // which room held the returned line in mode "1".
                var roomid = SelectRoom.roomid;
                var bedid = SelectRoom.SelectRoomDetails.bedid;
                var handcardid = SelectRoom.SelectRoomDetails.handcardid;
                var onlyid = SelectRoom.SelectRoomDetails.onlyid;
                var result = window.ShowDialog(OwnerWindow);
                if (result == true)
                {
                    var vm = window.DataContext as RoomReturnProcutViewModel;
                    var businessResult = apiRoomBusiness.DelProduct(SelectRoom.roomid, SelectRoom.SelectRoomDetails.onlyid, vm.Cause);
                    if (businessResult.Success)
                    {
                        #region 更新数据
                        // OperationMode "0" updates the selected room directly and "1" also
                        // handles hand-card mode. Any other value leaves the local data unchanged
                        // even though the server call succeeded.
                        if (CommBusiness.OperationMode == "0")
                        {
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                            SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                        }
                        else
                        if (CommBusiness.OperationMode == "1")
                        {
                            // The room holding the returned line may differ from SelectRoom.
                            // SetDataSource is still applied to SelectRoom, and the found room's
                            // display name is refreshed from SelectRoom's detail list.
                            var currentroom = RoomList.FirstOrDefault(i => i.SourceRoomDetailsList.Any(j => j.onlyid == onlyid));
                            if (currentroom != null)
                            {
                                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                                currentroom.DisplayTName(SelectRoom.RoomDetailsList);
                            }
                            if (HandCardIsChecked)
                            {
                                //切手牌列表
                                ActionSwitchModeCommand("hand");
                                //选中换房的手牌
                                SelectHandCardAction(SelectHandCard);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        CMessageBox.Show(businessResult.Message);
                    }
                }
                // SetCount runs whenever hand-card mode is off. That includes a cancelled dialog
                // and a failed API call.
                if (!HandCardIsChecked)
                {
                    SetCount();
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("退商品错误信息" + ex.Message);
            }
        }

        /// <summary>
        /// 退钟方法
        /// </summary>
        private void ActionReturnClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.退钟权限))
            {
                UI.UserAuth auth = new UI.UserAuth(Models.DtoModels.EnumPermission.退钟权限);
                var auRersult = auth.ShowDialog();
                if (auRersult == false)
                {
                    return;
                }
            }
            try
            {
                if (SelectRoom.SelectRoomDetails == null)
                {
                    CMessageBox.Show("请选择要退钟的项目");
                    return;
                }
                string tip = "";
                // For a set-meal line (setmealflag 1), the dialog shows a warning when any line of
                // that set meal has State 1. Otherwise tip stays empty.
                if (SelectRoom.SelectRoomDetails.setmealflag == 1)
                {
                    var list = SelectRoom.RoomDetailsList.Where(i => i.setmealbillid == SelectRoom.SelectRoomDetails.setmealid && i.State == 1);
                    if (list != null && (list?.Count() ?? 0) > 0)
                    {
                        tip = "当前有服务中的项目，确定要退套餐吗？";
                    }
                }
                var window = new View.RoomManageFolder.RoomReturnClockView(this.SelectRoom.SelectRoomDetails,tip);
                BaseHelper.WindowTopmoust(window);
                window.Owner = OwnerWindow;
                var result = window.ShowDialog();
                if (result == true)
                {
                    var vm = window.DataContext as RoomReturnClockViewModel;
                    // The clock return is sent only when the system is online. Offline, just a
                    // notice is shown and local data is left untouched.
                    if (CommBusiness.systemParam.IsOnline)
                    {
                        var businessResult = apiRoomBusiness.ReturnClock(vm.billid, vm.Cause, SelectRoom.roomid, 0);
                        if (businessResult.Success)
                        {
                            //更新房间信息
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, businessResult, HandCardList, HandCardIsChecked);
                            // If SetDataSource leaves the room with no detail lines, the room info
                            // is cleared. Otherwise the display name is rebuilt from the remaining
                            // lines.
                            if (SelectRoom.RoomDetailsList.Count == 0)
                            {
                                ClearRoomInfo();
                            }
                            else
                            {
                                SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                            }
                            // In hand-card mode the room list is reloaded first, so the rebuilt
                            // hand-card list reflects the return.
                            if (HandCardIsChecked)
                            {
                                //刷新房间列表
                                GetRoomListInfo();
                                //切手牌列表
                                ActionSwitchModeCommand("hand");
                                //选中换房的手牌
                                SelectHandCardAction(SelectHandCard);
                            }
                        }
                        else
                        {
                            CMessageBox.Show(businessResult.Message);
                        }
                    }
                    else
                    {
                        CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
                    }
                }
                if (!HandCardIsChecked)
                {
                    SetCount();
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("退钟错误信息" + ex.Message);
            }
        }

        /// <summary>
        /// 退钟方法
        /// </summary>
        /// <param name="billid"></param>
        private void ReturnClock(string billid)
        {
            // SelectProject runs first, and SelectRoom is checked only after it. A null room logs
            // the bill id and stops.
            SelectProject(billid);
            if (SelectRoom == null)
            {
                Log4NetService.NotesToFile("未找到退钟项目id" + billid);
                return;
            }
            // If the bill is in the selected room, it is removed locally. If not, the method falls
            // back to searching other rooms for the same hand card.
            var select = SelectRoom.SourceRoomDetailsList.FirstOrDefault(i => i.billid == billid);
            if (select != null)
            {
                technicianBusiness.DeleteTechnicianOrder(select.billid);
                //移除全部转钟的关联
                foreach (var vm in SelectRoom.SourceRoomDetailsList)
                {
                    // Every other line drops this bill id from its jzbillids. A null jzbillids
                    // list is skipped.
                    vm.jzbillids?.Remove(billid);
                }
                var bed = SelectRoom.BedList.FirstOrDefault(i => i.bedid == select.bedid);
                if (bed != null)
                {
                    // The bed used by the removed line gets bedstatus 0.
                    bed.bedstatus = 0;
                }
                // ctype is read from the currently selected detail line before removal, not from
                // the removed line. Later it is passed through int.Parse, which throws if the
                // value is not numeric.
                var ctype = SelectRoom.SelectRoomDetails.ctype;
                SelectRoom.SourceRoomDetailsList.Remove(select);
                //移除关联的商品
                if (select.giftids != null && select.giftids?.Count() > 0)
                {
                    // Gift lines are found by productId in RoomDetailsList and removed from
                    // SourceRoomDetailsList. A gift id with no matching line is ignored.
                    foreach (var giftid in select.giftids)
                    {
                        var gift = SelectRoom.RoomDetailsList.FirstOrDefault(i => i.productId == giftid);
                        if (gift != null)
                        {
                            SelectRoom.SourceRoomDetailsList.Remove(gift);
                        }
                    }
                }
                // After this assignment RoomDetailsList refers to the same collection as
                // SourceRoomDetailsList.
                SelectRoom.RoomDetailsList = SelectRoom.SourceRoomDetailsList;
                SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                // The technician is set to state 0 and the dispatch is cancelled only when no room
                // in RoomList still has a line for this tid with State other than 2.
                var isExist = RoomList.Where(i => i.SourceRoomDetailsList.Any(j => j.tid == select.tid && j.State != 2));
                if (isExist == null || isExist.Count() == 0)//修改技师状态为空闲
                {
                    technicianBusiness.TechnicianChangeState(select.tid, 0);
                    technicianBusiness.TechnicianCancelPaiGong(CommBusiness.GetSID(), CommBusiness.GetSPID(), select.tid, int.Parse(ctype));
                }
                if (SelectRoom.RoomDetailsList.Count == 0)
                {
                    ClearRoomInfo();
                }
                else
                {
                    SelectRoom.DisplayTName(SelectRoom.RoomDetailsList);
                }
                // The success message is shown once the local removal has finished. No server
                // result is checked on this path.
                CMessageBox.ShowSuccess("退钟成功", 1);
            }
            else
            {
                Log4NetService.NotesToFile("未找到退钟项目id" + billid);
                //当前是手牌模式，同步删除手牌下其他房间的数据
                if (CommBusiness.OperationMode == "1"||(SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 0))
                {
                    foreach (var item in RoomList)
                    {
                        var removeitem = item.SourceRoomDetailsList.FirstOrDefault(i => i.billid == billid && i.handcardid != null && i.handcardid == SelectRoom.SelectRoomDetails.handcardid);
                        if (removeitem != null)
                        {
                            item.SourceRoomDetailsList.Remove(removeitem);
                            item.RoomDetailsList.Remove(removeitem);
                            item.DisplayTName(item.RoomDetailsList);
                            // ClearRoomInfo is called whenever any scanned room ends up with no
                            // lines.
                            if (!item.SourceRoomDetailsList.Any())
                            {
                                ClearRoomInfo();
                            }
                        }
                    }
                    if (HandCardIsChecked)
                    {
                        //切手牌列表
                        ActionSwitchModeCommand("hand");
                        //选中换房的手牌
                        SelectHandCardAction(SelectHandCard);
                    }
                }
            }
        }

        /// <summary>
        /// 退钟
        /// </summary>
        /// <param name="data"></param>
        private void ReturnClockMethods(UpdateProjectStatusDto data)
        {
            // Receives a status update and forwards only its billid to ReturnClock.
            ReturnClock(data.billid);
        }

        /// <summary>
        /// app服务下单
        /// </summary>
        /// <param name="data"></param>
        private void AddServiceMethods(AddServiceDto data)
        {
            Log4NetService.NotesToFile("app端项目：" + data.billid + "新增服务开始");
            // The tab index is set to 1 before the service is inserted. RefreshData(false) then
            // reloads the rooms so the new service appears.
            TabSelectIndex = 1;
            serviceBusiness.InsertRoomOrderService(data);
            RefreshData(false);
        }

        /// <summary>
        /// app购物下单
        /// </summary>
        /// <param name="data"></param>
        private void AddProdctMethods(AddProductDto data)
        {
            // Sets TabSelectIndex to 0, whereas AddServiceMethods sets it to 1. No other step uses
            // data here.
            TabSelectIndex = 0;
        }
        #endregion
    }
}
