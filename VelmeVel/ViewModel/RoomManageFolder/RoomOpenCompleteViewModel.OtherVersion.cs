/*
 * Backs the window shown after a room or a hand card is opened, and offers three follow-up
 * actions: ordering products, calling services and assigning technicians. One constructor works
 * from a room; the other works from a hand card plus a function that resolves a room by id. Each
 * command opens a child dialog, invokes _closeAction once that dialog returns, and then reads the
 * child's view model to apply the choice. In OperationMode "1" the room's status is first set to 4
 * through apiRoomBusiness, then through roomBusines, before anything is saved. Results are
 * broadcast through Messenger so that other views refresh.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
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
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 开房完成
    /// </summary>
    public class RoomOpenCompleteViewModel : BaseViewModel
    {
        /// <summary>
        /// Room mode: _handcardinfo and _getRoomInfoFunc stay null and _isHandCardModel stays
        /// false, so every command works on the room passed in. handCardList and isCheckHandCard
        /// are only handed on to RoomOperationHelper.AddProductV1 and AddProject.
        /// </summary>
        public RoomOpenCompleteViewModel(t_room_infoDto room,ObservableCollection<t_handcard_infoDto> handCardList =null, bool isCheckHandCard = false)
        {
            OpenRoomMsg = room.name;
            // The title wraps the room name in 【】 and appends 开房; for a room named "A01" it reads
            // "【A01开房】".
            WinTitle = "【"+room.name + "开房】";
            SuccessText = ",开房成功";

            _roomName = room.name;
            _room = room;
            _handCardList = handCardList;
            _isCheckHandCard = isCheckHandCard;
        }
        /// <summary>
        /// Hand-card mode. This constructor does not set _room. In the order path it is fetched
        /// through getRoomInfoFunc with the room picked in the dialog, and only when
        /// OperationMode is "1". The service path fetches it that way in any OperationMode.
        /// </summary>
        public RoomOpenCompleteViewModel(Func<string, t_room_infoDto> getRoomInfoFunc, t_handcard_infoDto handcardinfo, bool isHandCardMode, ObservableCollection<t_handcard_infoDto> handCardList = null, bool isCheckHandCard = false)
        {
            OpenRoomMsg = handcardinfo.handcardno;
            WinTitle = "【" + handcardinfo.handcardno + "开牌】";
            SuccessText = ",开牌成功";

            // In this mode _roomName holds the hand card number rather than a room name.
            _roomName = handcardinfo.handcardno;
            _handcardinfo = handcardinfo;
            _isHandCardModel = isHandCardMode;
            _getRoomInfoFunc = getRoomInfoFunc;
            _handCardList = handCardList;
            _isCheckHandCard = isCheckHandCard;
        }
        private ObservableCollection<RoomDetailsDto> roomDetails = new ObservableCollection<RoomDetailsDto>();
        /// <summary>
        /// roomBusines is only called after apiRoomBusiness reports success, so the local record
        /// follows the API result.
        /// </summary>
        IRoomBusines roomBusines = new RoomBusines();       
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        private string m_OpenRoomMsg;
        public string OpenRoomMsg
        {
            get { return m_OpenRoomMsg; }
            set
            {
                m_OpenRoomMsg = value;
                this.RaisePropertyChanged(() => this.OpenRoomMsg);
            }
        }
        private string m_SuccessText;
        public string SuccessText
        {
            get { return m_SuccessText; }
            set
            {
                m_SuccessText = value;
                this.RaisePropertyChanged(() => this.SuccessText);
            }
        }
        private string _roomName;
        private t_room_infoDto _room;
        private t_handcard_infoDto _handcardinfo;
        private bool _isHandCardModel;
        private Func<string, t_room_infoDto> _getRoomInfoFunc;
        private ObservableCollection<t_handcard_infoDto> _handCardList;
        private bool _isCheckHandCard;

        #region
        /// <summary>
        /// 选择下单产品
        /// </summary>
        public ICommand SelectProductCommand
        {
            // A new RelayCommand is built on every get and has no CanExecute, so the button is
            // always enabled.
            get { return new RelayCommand(ActionSelectProductCommand); }
        }
        /// <summary>
        /// 呼叫服务
        /// </summary>
        public ICommand CallServiceCommand
        {
            get { return new RelayCommand(ActionCallServiceCommand); }
        }
        /// <summary>
        /// 布置技师
        /// </summary>
        public ICommand DeployTechniciansCommand
        {
            get { return new RelayCommand(ActionDeployTechniciansCommand); }
        }
        #endregion
        //选择商品下单
        private void ActionSelectProductCommand()
        {
            RoomConsumptionOrderView orderWin = null;
            // In hand-card mode _room is whatever the constructor left, so the dialog gets the
            // hand card as the context to work from.
            if (_isHandCardModel)
            {
                orderWin = new RoomConsumptionOrderView(_room, _handcardinfo, _isHandCardModel);
            }
            else
            {
                orderWin = new RoomConsumptionOrderView(_room, null, false);
            }
            orderWin.Owner = OwnerWindow;

            var result = orderWin.ShowDialog();
            // A false result still broadcasts UpdateStaysOpen and invokes _closeAction before
            // stopping, so the list refreshes even when nothing is ordered.
            if (result == false)
            {
                //刷新单据
                Messenger.Default.Send("true", "UpdateStaysOpen");
                _closeAction.Invoke();
                return;

            }
            // _closeAction is invoked on the confirm path as well; the order is then processed
            // from the child's view model.
            _closeAction.Invoke();

            var viewmodel = orderWin.DataContext as RoomConsumptionOrderViewModel;
            // Only products with purchaseqty above 0 are kept; the query is deferred and runs when
            // AddProductV1 enumerates it.
            var selectlist = viewmodel.ProductList.Where(i => i.purchaseqty > 0);

            // Room mode in OperationMode "1": the status change is skipped if the room is already
            // 4. If the API fails, its message is shown and nothing is ordered.
            if(CommBusiness.OperationMode == "1" && _isHandCardModel == false && _room.roomstatus != 4)
            {
                var apiresult = apiRoomBusiness.UpdateRooomStatus(_room.roomid, 4);
                if (apiresult.Success)
                {
                    _room.roomstatus = 4;
                    roomBusines.UpdateRoomStatus(_room);
                }
                else
                {
                    CMessageBox.Show(apiresult.Message);
                    return;
                }
            }
            else if (CommBusiness.OperationMode == "1" && _isHandCardModel == true)
            {
                var apiresult = apiRoomBusiness.UpdateRooomStatus(viewmodel.SelectRoomId, 4);
                if (apiresult.Success)
                {
                    _room = _getRoomInfoFunc(viewmodel.SelectRoomId);
                    _room.roomstatus = 4;
                    roomBusines.UpdateRoomStatus(_room);
                }
                else
                {
                    CMessageBox.Show(apiresult.Message);
                    return;
                }
            }

            var ret = RoomOperationHelper.AddProductV1(selectlist, _room, viewmodel.Selectbed, "0", viewmodel.SelectReferees, viewmodel.SelectHandCard, false,viewmodel.Remark, _handCardList,_isCheckHandCard);
            // If AddProductV1 returns false, the method stops without the UpdateStaysOpen
            // broadcast.
            if (ret == false)
            {
                return;
            }

            Messenger.Default.Send("true", "UpdateStaysOpen");
        }
        //呼叫服务
        private void ActionCallServiceCommand()
        {
            RoomCallServiceView orderWin = null;
            if (_isHandCardModel)
            {
                orderWin = new RoomCallServiceView(_room, _handcardinfo, _isHandCardModel);
            }
            else
            {
                orderWin = new RoomCallServiceView(_room, null, false);
            }
            orderWin.Owner = OwnerWindow;

            var result = orderWin.ShowDialog();
            if (result == false)
            {
                //刷新单据
                Messenger.Default.Send("true", "UpdateStaysOpen");
                _closeAction.Invoke();
                return;
            }
            _closeAction.Invoke();

            var viewmodel = orderWin.DataContext as RoomCallServiceViewModel;
            var selectlist = viewmodel.ServiceList.Where(i => i.purchaseqty > 0);
            SeviceLayer.Log4NetService.NotesToFile("服务选择开始");

            // Same status rule as ordering: room mode skips rooms already at 4, and an API failure
            // aborts with its message.
            if (CommBusiness.OperationMode == "1" && _isHandCardModel == false && _room.roomstatus != 4)
            {
                var apiresult = apiRoomBusiness.UpdateRooomStatus(_room.roomid, 4);
                if (apiresult.Success)
                {
                    _room.roomstatus = 4;
                    roomBusines.UpdateRoomStatus(_room);
                }
                else
                {
                    CMessageBox.Show(apiresult.Message);
                    return;
                }
            }
            else if (CommBusiness.OperationMode == "1" && _isHandCardModel == true)
            {
                var apiresult = apiRoomBusiness.UpdateRooomStatus(viewmodel.SelectRoomId, 4);
                if (apiresult.Success)
                {
                    _room = _getRoomInfoFunc(viewmodel.SelectRoomId);
                    _room.roomstatus = 4;
                    roomBusines.UpdateRoomStatus(_room);
                }
                else
                {
                    CMessageBox.Show(apiresult.Message);
                    return;
                }
            }
            else if (_isHandCardModel == true)
            {
                _room = _getRoomInfoFunc(viewmodel.SelectRoomId);
            }

            // Selectbed is read by reflection through the property names bedid and bedname, so the
            // object must expose both with non-null values; a null Selectbed leaves both fields
            // null.
            SetServiceListDto setServiceListDto = new SetServiceListDto()
            {
                bedid = viewmodel.Selectbed?.GetType().GetProperty("bedid").GetValue(viewmodel.Selectbed).ToString(),
                bedname = viewmodel.Selectbed?.GetType().GetProperty("bedname").GetValue(viewmodel.Selectbed).ToString(),
                handcardid = viewmodel.SelectHandCard?.handcardid,
                handcardno = viewmodel.SelectHandCard?.handcardno,
                roomid = _room.roomid,
                roomname = _room.name,
                remark = viewmodel.Remark,
                servicelist = selectlist?.Select(i => new ServiceInfoDto()
                {
                    serviceid = i.serviceid,
                    qty = i.purchaseqty,
                    servicename = i.content
                })?.ToList()
            };

            // The whole selection goes to the API in one call; a failure shows its message and
            // skips the local save and every broadcast.
            var setServiceResult = apiRoomBusiness.SetServiceList(setServiceListDto);
            if (setServiceResult.Success == true)
            {
                if (setServiceResult.Data != null)
                {
                   // If Data is not a List<t_sale_serviceDto>, the as cast stores null in
                   // SourceRoomServiceList.
                   _room.SourceRoomServiceList = setServiceResult.Data as List<t_sale_serviceDto>;
                }

                // A selected hand card not already at status 1 is set to 1 and saved through
                // HandBusiness.
                if (viewmodel.SelectHandCard != null && viewmodel.SelectHandCard.handcardstatus != 1)
                {
                    viewmodel.SelectHandCard.handcardstatus = 1;
                    //更新为在房手牌
                    IHandBusiness handBusiness = new HandBusiness();
                    handBusiness.UpdateHandCardStatus(viewmodel.SelectHandCard);
                }

                // The displayed ServiceList is rebuilt from the whole SourceRoomServiceList,
                // newest createtime first.
                _room.ServiceList = _room.SourceRoomServiceList.OrderByDescending(i => i.createtime).ToObservableCollection();
                _room.ServiceButtomVisibility = Visibility.Visible;
            }
            else
            {
                CMessageBox.Show(setServiceResult.Message);
                return;
            }

            // The entire room object is serialized to JSON and stored as the room order content,
            // keyed by roomid, SID and SPID.
            string json_str = JsonConvert.SerializeObject(_room);
            roomBusines.UpdateRoomOrder(new t_room_order { roomid = _room.roomid, sid = CommBusiness.SID,spid = CommBusiness.SPID, content = json_str });

            SeviceLayer.Log4NetService.NotesToFile("选择的服务" + JsonConvert.SerializeObject(selectlist));
            SeviceLayer.Log4NetService.NotesToFile("服务选择结束");

            // Besides refreshing bills, this path switches the tab to index 1, requests a guest
            // count update and, when a hand card was used, sends its handcardid.
            Messenger.Default.Send("true", "UpdateStaysOpen");
            Messenger.Default.Send(1, "SelectTabMsg");
            Messenger.Default.Send("", "UpdateGuestqtyMsg");

            if (viewmodel.SelectHandCard != null)
            {
                Messenger.Default.Send(viewmodel.SelectHandCard.handcardid, "UpdateHandCardStatusMsgZY");
            }
        }
        //布置技师
        private void ActionDeployTechniciansCommand()
        {
            RoomSendTechnicianView orderWin = null;
            if (_isHandCardModel)
            {
                orderWin = new RoomSendTechnicianView(_room, _handcardinfo, _isHandCardModel);
            }
            else
            {
                orderWin = new RoomSendTechnicianView(_room, null, false);
            }

            orderWin.Owner = OwnerWindow;

            var result = orderWin.ShowDialog();
            if (result == false)
            {
                //刷新单据
                Messenger.Default.Send("true", "UpdateStaysOpen");
                _closeAction.Invoke();
                return;

            }
            _closeAction.Invoke();
            // Nothing is applied unless the dialog returned at least one technician in
            // ProjectRelatedTechnicianList.
            var viewmodel = orderWin.DataContext as RoomSendTechnicianViewModel;
            var selectTechnician = viewmodel.ProjectRelatedTechnicianList;
            if (selectTechnician == null || !selectTechnician.Any())
            {
                return;
            }
            t_room_infoDto tempRoom;
            // In hand-card mode the room comes from the dialog's SelectRoom; the as cast yields
            // null if it is not a t_room_infoDto. This path changes no room status.
            if (_isHandCardModel)
            {
                tempRoom = viewmodel.SelectRoom as t_room_infoDto;
            }
            else
            {
                tempRoom = _room;
            }
          
            // The follow-up messages switch to tab 0 and request a room info refresh through the
            // UpdateRoonInfoMsg token.
            RoomOperationHelper.AddProject(selectTechnician, tempRoom, "0", false, _handCardList, _isCheckHandCard);
            Messenger.Default.Send("true", "UpdateStaysOpen");
            //切换到全部Tab
            Messenger.Default.Send(0, "SelectTabMsg");
            //刷新
            Messenger.Default.Send("", "UpdateRoonInfoMsg");
        }
    }
}
