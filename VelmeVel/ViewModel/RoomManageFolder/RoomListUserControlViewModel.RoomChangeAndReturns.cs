  /*
   * Switches the room-list screen between room mode and hand-card mode, and carries out room
   * changes, hand-card unbinding, product returns and clock (project) returns, along with handlers
   * for app-pushed return and add notifications. Hand mode loads a paged hand-card list from
   * apiHandCardBusiness, maps each card into a t_handcard_infoDto with merged detail rows, and
   * then computes the totals for each card. The return commands call apiRoomBusiness, apply the
   * result through RoomOperationHelper.SetDataSource and refresh according to
   * CommBusiness.OperationMode. Several actions finish by calling ActionSwitchModeCommand("hand")
   * and then SelectHandCardAction, so the hand-card list is rebuilt and the same card is selected
   * again. All of them share the selection state SelectRoom, SelectHandCard, SelectRoomDetails and
   * HandCardIsChecked with the rest of the class.
   */
  using VelmeVel.CommControls.CMessageBox;
  using VelmeVel.UI;
  using VelmeVel.View;
  using VelmeVel.View.RoomManageFolder;
  using ComBusinessLayer.BaseBusiness;
  using ComBusinessLayer.IBaseBusiness;
  using ComBusinessLayer.IWebApiBusiness;
  using GalaSoft.MvvmLight.Messaging;
  using Models.ClientModels;
  using Models.DtoModels;
  using Models.WebApiDto;
  using Newtonsoft.Json;
  using SeviceLayer;
  using VelmeVel.ViewModelHelper;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  
  namespace VelmeVel.ViewModel.RoomManageFolder
  {
      public partial class RoomListUserControlViewModel : BaseViewModel
      {
          #region 命令部分
          // <summary>
          /// 切换房间/手牌
          /// </summary>
          /// <param name="select">房间/手牌</param>
          private void ActionSwitchModeCommand(string select)
          {
              // Any value other than "hand", null included, takes the room branch.
              if (select == "hand")
              {
                  // The list is filtered by card number, card type id and status, and is paged by
                  // currentPage and pagesize, so only one page of cards is loaded.
                  BusinessResult result = apiHandCardBusiness.GetHandcardList(HandCardNo, SelectHandCardTypeId, HandCardStatus, currentPage, pagesize, "");
                  if (result.Success)
                  {
                      // Data2 must be an object array carrying at least five counters in this
                      // fixed order: page count, record count, then the three values stored in
                      // ddnum, zdnum and ldnum.
                      object[] bb = result.Data2 as object[];
                      pages = Convert.ToInt32(bb[0]);
                      pagecount = Convert.ToInt32(bb[1]);
                      ddnum = Convert.ToInt32(bb[2]);
                      zdnum = Convert.ToInt32(bb[3]);
                      ldnum = Convert.ToInt32(bb[4]);
  
                      // When Data is null, HandCardList keeps its previous cards, and the totals
                      // pass below still runs over them.
                      if (result.Data != null)
                      {
                          List<GetHandCardListDto> handCards = result.Data as List<GetHandCardListDto>;
  
                          // The cards are collected into a new collection, which replaces
                          // HandCardList in one assignment after the loop.
                          ObservableCollection<t_handcard_infoDto> list = new ObservableCollection<t_handcard_infoDto>();
                          foreach (var item in handCards)
                          {
                              t_handcard_infoDto handCard = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(item);
                              // Project rows come first and product rows are appended, then both
                              // lists are sorted by currenttimemillis descending, so the newest
                              // row leads whatever its kind.
                              List<RoomDetailsDto> info = new List<RoomDetailsDto>();
                              if (item.projectlist != null)
                              {
                                  info = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(item.projectlist);
                              }
                              if (item.productlist != null)
                              {
                                  List<RoomDetailsDto> productlist = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(item.productlist);
                                  info.AddRange(productlist);
                              }
                              if (item.servicelist != null)
                              {
                                  // SourceRoomServiceList is a single shared field, so after the
                                  // loop it holds the service list of the last card whose
                                  // servicelist was not null.
                                  SourceRoomServiceList = item.servicelist;
                              }
                              handCard.SourceRoomDetailsList = info.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                              // RoomDetailsList is a second collection holding the same row
                              // objects, so the counter fields stamped below through
                              // SourceRoomDetailsList also show through RoomDetailsList.
                              handCard.RoomDetailsList = handCard.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                              ServiceList = SourceRoomServiceList?.ToObservableCollection();
                              var counters = productBusiness.GetCounterList();
                              // GetCounterList is called once for each card; only when exactly one
                              // counter exists and ProductPs is "1" does every row of the card get
                              // that counter's id and name.
                              if (counters != null && counters.Count == 1 && CommBusiness.ProductPs == "1")
                              {
                                  foreach (var roomDetailsDto in handCard.SourceRoomDetailsList)
                                  {
                                      roomDetailsDto.counterid = counters.FirstOrDefault().counterid;
                                      roomDetailsDto.countername = counters.FirstOrDefault().countername;
                                  }
                              }
                              list.Add(handCard);
                          }
                          HandCardList = list;
                      }
                  }
                  else
                  {
                      CMessageBox.Show(result.Message);
                      return;
                  }
  
                  // SelectRoom falls back to the first room, or stays null when RoomList is empty.
                  if (SelectRoom == null)
                  {
                      SelectRoom = RoomList.FirstOrDefault();
                  }
  
                  foreach (var item in HandCardList)
                  {
  
                      // A card is totalled on its own rows when it has no group, has a group of
                      // one, or CombiningCardsShowAmt is 0; otherwise the totals for the whole
                      // group are used.
                      if (item.handcardList == null || item.handcardList.Count <= 1 || CommBusiness.CombiningCardsShowAmt == 0)
                      {
                          item.ActualPrice = item.SourceRoomDetailsList.Sum(i => i.ActualPrice);
                          item.TotalCount = item.SourceRoomDetailsList.Sum(i => i.Count).ToString();
                          item.RoomName = item.roomname;
                      }
                      else
                      {
  
                          // For a grouped card, the rows of every loaded card whose handcardid is
                          // in the group are summed; with cards A (rows 30 and 20) and B (row 50)
                          // grouped, both A and B show 100. Cards that are not on the current page
                          // add nothing.
                          decimal total = 0;
                          decimal qty = 0;
                          foreach (var item1 in HandCardList)
                          {
                              total += item1.SourceRoomDetailsList.Where(i => item.handcardList.Any(j => j.handcardid == i.handcardid)).Sum(i => i.ActualPrice);
                              qty += item1.SourceRoomDetailsList.Where(i => item.handcardList.Any(j => j.handcardid == i.handcardid)).Sum(i => i.Count);
                          }
                          item.ActualPrice = total;
                          item.TotalCount = qty.ToString();
                          item.RoomName = item.roomname;
                      }
                      item.SelectHandCardSkin = handcardappearancesettingDto;
                      // IsOpen is closed inside the loop, so it is changed only when the list has
                      // at least one card.
                      IsOpen = false;
                  }
  
                  // The selection is looked up again by id because HandCardList now holds new
                  // objects; if the id is not on this page, SelectHandCard becomes null and null
                  // is passed on.
                  if (SelectHandCardId != null)
                  {
                      SelectHandCard = HandCardList.FirstOrDefault(i => i.handcardid == SelectHandCardId);
                      SelectHandCardAction(SelectHandCard);
                  }
  
                  HandVisibility = Visibility.Visible;
                  RoomVisibility = Visibility.Collapsed;
                  HandcardTextAtion?.Invoke();
              }
              else
              {
                  // Room mode closes the hand-card popup, clears the card selection and reloads
                  // the rooms.
                  HandVisibility = Visibility.Collapsed;
                  RoomVisibility = Visibility.Visible;
                  HandCardIsOpen = false;
                  SelectHandCard = null;
                  RefreshData(false);
                  RoomTextAction?.Invoke();
              }
          }
          // <summary>
          /// 换房
          /// </summary>
          private void ActionRoomChangeCommand()
          {
              // A user without the 换房 permission must pass the UserAuth dialog; only an explicit
              // false result aborts, because ShowDialog returns a nullable bool.
              if (!BaseHelper.OnlyCheckPermission(EnumPermission.换房))
              {
                  UserAuth userAuth = new UserAuth(EnumPermission.换房);
                  if (userAuth.ShowDialog() == false) return;
              }
              if (SelectRoom == null)
              {
                  CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg, ""));
                  return;
              }
              // The third argument is 0 for a room-based change, while the hand-card variant
              // passes 1.
              RoomChangeView roomChangeView = new RoomChangeView(SelectRoom, RoomList, 0, SelectHandCard);
              roomChangeView.Owner = OwnerWindow;
              roomChangeView.WindowTopmoust();
              if (roomChangeView.ShowDialog() == true)
              {
                  // UpdateSelectRoomInfo runs once for the source room and again after reselecting
                  // the target room by the dialog view-model's room id; if no room matches,
                  // SelectRoom becomes null.
                  UpdateSelectRoomInfo();
                  RoomChangeViewModel vm = roomChangeView.DataContext as RoomChangeViewModel;
                  SelectRoom = RoomList.FirstOrDefault(i => i.roomid == vm.SelectRoom.roomid);
                  UpdateSelectRoomInfo();
              }
          }
  
          private void ActionHandCardRoomChangeCommand()
          {
              // SelectHandCard must already be set, and a card with no order rows is refused.
              if (!SelectHandCard.RoomDetailsList.Any())
              {
                  CMessageBox.Show("当前手牌没有订单");
                  return;
              }
              // The source room is found by the card's roomid and is null when the card is not
              // bound to a room.
              RoomChangeView roomChangeView = new RoomChangeView(RoomList.FirstOrDefault(i => i.roomid == SelectHandCard.roomid), RoomList, 1, SelectHandCard);
              roomChangeView.WindowTopmoust();
              roomChangeView.Owner = OwnerWindow;
              if (roomChangeView.ShowDialog() == true)
              {
                  // After a confirmed change, the hand-card list is rebuilt and the card is
                  // selected again.
                  ActionSwitchModeCommand("hand");
                  SelectHandCardAction(SelectHandCard);
              }
          }
          private void ActionHandCardRoomUnbindCommand()
          {
              // Empty room and bed ids detach the card from its room; on success the same
              // rebuild-and-reselect pair as a room change runs.
              BusinessResult result = apiHandCardBusiness.UpdateHandCardUpdateRoom(SelectHandCard.handcardid, "", "");
              if (result.Success)
              {
                  ActionSwitchModeCommand("hand");
                  SelectHandCardAction(SelectHandCard);
              }
              else
              {
                  CMessageBox.Show(result.Message);
              }
          }
  
          /// <summary>
          /// 退商品
          /// </summary>
          private void ActionReturnProductCommand()
          {
              // The 退商品 permission check works the same way: cancelling the UserAuth dialog with
              // false aborts the return.
              if (!BaseHelper.OnlyCheckPermission(EnumPermission.退商品))
              {
                  UserAuth userAuth = new UserAuth(EnumPermission.退商品);
  
                  if (userAuth.ShowDialog() == false) return;
              }
              try
              {
                  if (SelectRoomDetails == null)
                  {
                      CMessageBox.Show("请选择要退的商品");
                      return;
                  }
                  // The dialog is filled with the room name, product name, hand-card number and
                  // the row's current count; the room and card may be null.
                  RoomReturnProcutView roomReturnProcutView = new RoomReturnProcutView(SelectRoom?.name, SelectRoomDetails.Name, SelectHandCard?.handcardno, SelectRoomDetails.Count);
                  roomReturnProcutView.WindowTopmoust();
                  string roomid = SelectRoom?.roomid;
                  string bedid = SelectRoomDetails.bedid;
                  string handcardid = SelectRoomDetails.handcardid;
                  // onlyId is captured before the dialog and used afterwards to check whether any
                  // room still holds the returned row.
                  string onlyId = SelectRoomDetails.onlyid;

                  if (roomReturnProcutView.ShowDialog(OwnerWindow) == true)
                  {
                      RoomReturnProcutViewModel vm = roomReturnProcutView.DataContext as RoomReturnProcutViewModel;

                      // The reason and quantity come from the dialog view-model; the quantity is
                      // sent as a string.
                      BusinessResult result = apiRoomBusiness.DelProduct(SelectRoom?.roomid, SelectRoomDetails.onlyid, vm.Cause, SelectHandCard?.handcardid, vm.Qty.ToString());
                      if (result.Success)
                      {
                          if (SelectRoomDetails != null)
                          {
                              // A kitchen return ticket is printed for the returned row.
                              RoomOperationHelper.KitchenRetrumPrintTickInfo(SelectRoomDetails);
                          }
                          // In mode "0" the result is always applied and the room refreshed; in
                          // modes "1" and "2" this happens only when some room still holds the
                          // row; other modes only recompute TotalAmount.
                          if (CommBusiness.OperationMode == "0")
                          {
                              RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                              NewRefreshRoomInfo();
                          }
                          else if (CommBusiness.OperationMode == "1" || CommBusiness.OperationMode == "2")
                          {
                              if (RoomList.FirstOrDefault(i => i.SourceRoomDetailsList.Any(j => j.onlyid == onlyId)) != null)
                              {
                                  RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                                  // A room whose roomidlist has more than one entry triggers a
                                  // reload of the whole room list before the room info is
                                  // refreshed.
                                  if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                                  {
                                      RefreshData(false);
                                  }
                                  
                                  NewRefreshRoomInfo();
                              }
                              //以手牌编辑时退商品没有源数据不需要刷新页面，同步数据即可
                              if (HandCardIsChecked)//如果是房间手牌模式，退商品后台会通知，需再刷新手牌详情
                              {
                                  ActionSwitchModeCommand("hand");
                                  SelectHandCardAction(SelectHandCard);//刷新会选中、服务状态为未出牌，导致完美版退商品时状态无法转换
                              }
                          }
  
                          // TotalAmount is the sum of ActualPrice over the visible rows of every
                          // room, formatted to two decimals, for example 12.5 and 7 give "19.50".
                          TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                      }
                      else
                      {
                          CMessageBox.Show(result.Message);
                      }
                  }
                  // SetCount runs in room mode whether or not the dialog was confirmed.
                  if (!HandCardIsChecked)
                  {
                      SetCount();
                  }

            }
              catch (Exception er)
              {
                  // Any exception is only logged by its message and swallowed, and the user sees
                  // no prompt.
                  Log4NetService.NotesToFile("退商品错误信息" + er.Message);
              }
          }
          
          
  
          /// <summary>
          /// 退钟
          /// </summary>
          private void ActionReturnClockCommand()
          {
              if (!BaseHelper.OnlyCheckPermission(EnumPermission.退钟项目))
              {
                  UserAuth userAuth = new UserAuth(EnumPermission.退钟项目);
                  if (userAuth.ShowDialog() == false) return;
              }
              try
              {
                  if (SelectRoomDetails == null)
                  {
                      CMessageBox.Show("请选择要退钟的项目");
                      return;
                  }
                  string serverRule = "";
                  // For a set-meal row, the presence of rows in the same set meal that are in
                  // state 1 passes a confirmation text to the dialog; otherwise the text stays
                  // empty.
                  if (SelectRoomDetails.setmealflag == 1)
                  {
                      var details = SelectDetailsList.Where(i => i.setmealbillid == SelectRoomDetails.setmealid && i.State == 1);
                      if (details != null && details.Count() > 0)
                      {
                          serverRule = "当前有服务中的项目，确定要退套餐吗？";
                      }
                  }
                  RoomReturnClockView roomReturnClockView = new RoomReturnClockView(SelectRoomDetails, serverRule);
                  roomReturnClockView.WindowTopmoust();
                  roomReturnClockView.Owner = OwnerWindow;
                  if (roomReturnClockView.ShowDialog() == true)
                  {
                      RoomReturnClockViewModel vm = roomReturnClockView.DataContext as RoomReturnClockViewModel;
                      // The return needs the online flag; when offline only a message is shown,
                      // yet SetCount and RefreshRoomInfo below still run.
                      if (CommBusiness.systemParam.IsOnline)
                      {
                          BusinessResult result = apiRoomBusiness.ReturnClock(vm.billid, vm.Cause, SelectRoom?.roomid, SelectHandCard?.handcardid, 0);
                          if (result.Success)
                          {
                              RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                              // The printout uses the row that was selected before the dialog,
                              // with the flag set to true.
                              RoomOperationHelper.PrintProjectInfo(SelectRoomDetails,true);
                              // An empty detail list after applying the result clears the room;
                              // otherwise the room refreshes except in mode "2" or hand-card mode.
                              if (SelectDetailsList.Count == 0)
                              {
                                  ClearRoomInfo();
                              }
                              else
                              {
                                  if (CommBusiness.OperationMode != "2" && !HandCardIsChecked)
                                  {
                                      if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                                      {
                                          RefreshData(false);
                                          
                                      }
                                      NewRefreshRoomInfo();
                                  }
                              }
                              if (HandCardIsChecked)//如果是房间手牌模式，退商品后台会通知，需再刷新手牌详情
                              {
                                  ActionSwitchModeCommand("hand");
                                  SelectHandCardAction(SelectHandCard);//刷新会选中、服务状态为未出牌，导致完美版退商品时状态无法转换
                              }
  
                              // The technician list is refreshed after every successful return,
                              // followed by the overall total.
                              RefreshTechnicianData();
                              TotalAmount = RoomList?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");
                          }
                          else
                          {
                              CMessageBox.Show(result.Message);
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
                  // RefreshRoomInfo runs on every path that reaches here, including a cancelled
                  // dialog.
                  RefreshRoomInfo(SelectRoom, false);
              }
              catch (Exception er)
              {
                  Log4NetService.NotesToFile("退钟错误信息" + er.Message);
              }
  
          }
          /// <summary>
          /// 退钟方法
          /// </summary>
          /// <param name="billid"></param>
          private void ReturnClock(string billid)
          {
              // SelectProject is called first, and the rest of the method relies on it leaving
              // SelectRoom set; a null room is logged and ignored.
              SelectProject(billid);
              if (SelectRoom == null)
              {
                  Log4NetService.NotesToFile("未找到退钟项目id" + billid);
                  return;
              }
              var roomdetailsDto = SelectRoom.SourceRoomDetailsList.FirstOrDefault(i => i.billid == billid);
              if (roomdetailsDto != null)
              {
                  // The technician order for the bill is deleted before the rows are changed
                  // locally.
                  technicianBusiness.DeleteTechnicianOrder(roomdetailsDto.billid);
                  foreach (var item in SelectRoom.SourceRoomDetailsList)
                  {
                      // The bill id is also taken out of every row's jzbillids list, so no other
                      // row still refers to it.
                      if (item.jzbillids != null)
                      {
                          item.jzbillids.Remove(billid);
                      }
                  }
                  var bed = SelectRoom.BedList.FirstOrDefault(i => i.bedid == roomdetailsDto.bedid);
                  if (bed != null)
                  {
                      // The bed the row occupied goes back to status 0.
                      bed.bedstatus = 0;
                  }
                  // ctype is read from SelectRoomDetails, not from the row being removed, and is
                  // later parsed as an int for cancelling the dispatch.
                  string ctype = SelectRoomDetails.ctype;
                  SelectRoom.SourceRoomDetailsList.Remove(roomdetailsDto);
                  //赠品
                  if (roomdetailsDto.giftids != null && roomdetailsDto.giftids.Count() > 0)
                  {
                      // For each gift product id, the first matching row in SelectDetailsList is
                      // also removed from the room.
                      foreach (var productid in roomdetailsDto.giftids)
                      {
                          var product = SelectDetailsList.FirstOrDefault(i => i.productId == productid);
                          if (product != null)
                          {
                              SelectRoom.SourceRoomDetailsList.Remove(product);
                          }
                      }
                  }
                  // SelectDetailsList now refers to the same collection as the room's source rows.
                  SelectDetailsList = SelectRoom.SourceRoomDetailsList;
                  SelectRoom.DisplayTName(SelectDetailsList);
                  // The technician is set idle and the dispatch cancelled only when no room has a
                  // row for that technician whose state differs from 已结齐钟.
                  var sum = RoomList.Where(i => i.SourceRoomDetailsList.Any(j => j.tid == roomdetailsDto.tid && j.State != (int)RoomState.已结齐钟));
                  if (sum == null || sum.Count() == 0)
                  {
                      technicianBusiness.TechnicianChangeState(roomdetailsDto.tid, (int)TechnicianWorkStatus.空闲);
                      technicianBusiness.TechnicianCancelPaiGong(CommBusiness.GetSID(), CommBusiness.GetSPID(), roomdetailsDto.tid, int.Parse(ctype));
                  }
                  if (SelectDetailsList.Count == 0)
                  {
                      ClearRoomInfo();
                  }
                  else
                  {
                      SelectRoom.DisplayTName(SelectDetailsList);
                  }
                  // A success prompt is shown once the local removal finishes.
                  CMessageBox.ShowSuccess("退钟成功",1);
              }
              else
              {
                  Log4NetService.NotesToFile("未找到退钟项目id" + billid);
                  // && binds tighter than ||, so the fallback runs in mode "1", or whenever
                  // SelectRoom has a non-null roomidlist with at least one entry.
                  if (CommBusiness.OperationMode == "1" || SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 0)
                  {
                      foreach (var item in RoomList)
                      {
                          // Only rows with the same bill id and a non-null handcardid equal to the
                          // selected row's card are removed, and that is checked in every room.
                          var detail = item.SourceRoomDetailsList.FirstOrDefault(i => i.billid == billid && i.handcardid != null && i.handcardid== SelectRoomDetails.handcardid);
                          if (detail != null)
                          {
                              item.SourceRoomDetailsList.Remove(detail);
                              item.RoomDetailsList.Remove(detail);
                              item.DisplayTName(item.RoomDetailsList);
                              // ClearRoomInfo runs whenever a room loses its last row, even if
                              // that room is not SelectRoom.
                              if (!item.SourceRoomDetailsList.Any())
                              {
                                  ClearRoomInfo();
                              }
                          }
                      }
                      if (HandCardIsChecked)//如果是房间手牌模式，退商品后台会通知，需再刷新手牌详情
                      {
                          ActionSwitchModeCommand("hand");
                          SelectHandCardAction(SelectHandCard);//刷新会选中、服务状态为未出牌，导致完美版退商品时状态无法转换
                      }
                  }
              }
          }
  
          /// <summary>
          /// 退钟方法
          /// </summary>
          /// <param name="data"></param>
          private void ReturnClockMethods(ComBusinessLayer.BaseBusiness.UpdateProjectStatusDto data)
          {
              // Unwraps the notification DTO and returns the clock by its bill id.
              ReturnClock(data.billid);
          }
          /// <summary>
          /// 新增服务方法
          /// </summary>
          /// <param name="data"></param>
          private void AddServiceMethods(ComBusinessLayer.BaseBusiness.AddServiceDto data)
          {
              // The add is logged, the view switches to tab 1, the service is inserted, and then
              // the rooms are reloaded.
              Log4NetService.NotesToFile("app端项目：" + data.billid + "新增服务开始");
              TabSelectIndex = 1;
              serviceBusiness.InsertRoomOrderService(data);
              RefreshData(false);
          }
          /// <summary>
          /// 新增商品方法
          /// </summary>
          /// <param name="data"></param>
          private void AddProdctMethods(ComBusinessLayer.BaseBusiness.AddProductDto data)
          {
              // Only tab 0 is selected; no data is inserted or reloaded here.
              TabSelectIndex = 0;
          }
          #endregion
      }
  }
