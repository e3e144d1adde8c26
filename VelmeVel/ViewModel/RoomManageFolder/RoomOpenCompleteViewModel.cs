/*
 * Runs the dialog shown after a room or a hand card has been opened. From it the operator goes on
 * to order products, call services or dispatch technicians, and in hand-card mode binds the card
 * to a room. The room constructor loads every hand card for typeahead lookup, and the hand-card
 * constructor loads the room list so a room can be picked. Each action command checks the same
 * binding rule, opens a child dialog and reads its view model back. It then updates room status
 * through the web API and the local store, hands the selection to RoomOperationHelper or the
 * service-order API, and broadcasts refresh messages through the MVVM Light Messenger.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{

    /// <summary>
    /// WinTitle, OwnerWindow, _closeAction and _OkcloseAction are not declared here, so they come
    /// from BaseViewModel; every command ends by invoking one of the two close actions.
    /// </summary>
    public class RoomOpenCompleteViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the room name in room mode or the hand card number in hand-card mode; each
        /// constructor sets it once.
        /// </summary>
        private string m_OpenRoomMsg;

        public string OpenRoomMsg
        {
            get { return m_OpenRoomMsg; }
            set
            {
                m_OpenRoomMsg = value;
                RaisePropertyChanged(() => OpenRoomMsg);
            }
        }

        /// <summary>
        /// Success suffix: the room constructor takes it from a localized resource, and the
        /// hand-card constructor uses fixed text.
        /// </summary>
        private string m_SuccessText;

        public string SuccessText
        {
            get { return m_SuccessText; }
            set
            {
                m_SuccessText = value;
                RaisePropertyChanged(() => SuccessText);
            }
        }

        /// <summary>
        /// The filtered subset of handCardList shown in the dropdown; both text handlers replace it
        /// with a new collection on each call.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get
            {
                return m_HandCardList;
            }
            set
            {
                m_HandCardList = value; RaisePropertyChanged(() => HandCardList);
            }
        }

        /// <summary>
        /// The full hand-card list, filled once by InitHandCardList and used as the source for both
        /// text filters; if the API call fails it stays empty, so every filter finds nothing.
        /// </summary>
        private List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();

        private t_handcard_infoDto m_SelectHandCard;

        /// <summary>
        /// Picking a card copies its number into NewHandCardNo and closes the dropdown. Setting
        /// null clears the selection but leaves NewHandCardNo as it was.
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get
            {
                return m_SelectHandCard;
            }
            set
            {
                m_SelectHandCard = value;
                if (value != null)
                {
                    this.NewHandCardNo = value.handcardno;
                    this.IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }

        private string m_NewHandCardNo;

        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set { m_NewHandCardNo = value; this.RaisePropertyChanged("NewHandCardNo"); }
        }

        /// <summary>
        /// Dropdown open state; the text handlers set it true only when the filter returns at least
        /// one card.
        /// </summary>
        private bool m_IsOpen;

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }

        private ObservableCollection<t_room_infoDto> m_RoomList;
        /// <summary>
        /// Local room business layer, used to load the room list and to store a room's new status
        /// after the web API accepts it.
        /// </summary>
        private IRoomBusines roomBusines = new RoomBusines();

        public ObservableCollection<t_room_infoDto> RoomList
        {
            get
            {
                return m_RoomList;
            }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }

        private ObservableCollection<RoomDetailsDto> roomDetails = new ObservableCollection<RoomDetailsDto>();

        /// <summary>
        /// Both selector visibilities are set only in the constructors, from
        /// CommBusiness.OperationMode.
        /// </summary>
        private Visibility m_SelectHandcardVisibility;

        public Visibility SelectHandcardVisibility
        {
            get { return m_SelectHandcardVisibility; }
            set
            {
                m_SelectHandcardVisibility = value;
                RaisePropertyChanged(() => SelectHandcardVisibility);
            }
        }

        private Visibility m_SelectRoomVisibility;

        public Visibility SelectRoomVisibility
        {
            get { return m_SelectRoomVisibility; }
            set
            {
                m_SelectRoomVisibility = value;
                RaisePropertyChanged(() => SelectRoomVisibility);
            }
        }

        /// <summary>
        /// In room mode this is the room being opened. In hand-card mode it is the room to bind,
        /// and after a successful status update it is replaced by the room _getRoomInfoFunc returns
        /// for the child dialog's room id.
        /// </summary>
        private t_room_infoDto m_SelectRoom;

        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set
            {
                m_SelectRoom = value;
                RaisePropertyChanged(() => SelectRoom);
            }
        }

        /// <summary>
        /// OpenNotSikpVisibility and OpenSikpVisibility are complementary: the constructors make
        /// exactly one visible, according to SkipOpenOption.
        /// </summary>
        private Visibility m_OpenNotSikpVisibility;

        public Visibility OpenNotSikpVisibility
        {
            get { return m_OpenNotSikpVisibility; }
            set
            {
                m_OpenNotSikpVisibility = value;
                RaisePropertyChanged(() => OpenNotSikpVisibility);
            }
        }

        private Visibility m_OpenSikpVisibility;

        public Visibility OpenSikpVisibility
        {
            get { return m_OpenSikpVisibility; }
            set
            {
                m_OpenSikpVisibility = value;
                RaisePropertyChanged(() => OpenSikpVisibility);
            }
        }

        private string m_ConfirmMsg;

        public string ConfirmMsg
        {
            get
            { return m_ConfirmMsg; }
            set
            {
                m_ConfirmMsg = value;
                RaisePropertyChanged(() => ConfirmMsg);
            }
        }

        /// <summary>
        /// 选择商品命令
        /// </summary>
        public ICommand SelectProductCommand
        {
            // Each read of a command property builds a new RelayCommand with no CanExecute
            // predicate, so the command is always enabled.
            get { return new RelayCommand(ActionSelectProductCommand); }
        }

        /// <summary>
        /// 呼叫服务命令
        /// </summary>
        public ICommand CallServiceCommand
        {
            get { return new RelayCommand(ActionCallServiceCommand); }
        }

        /// <summary>
        /// 派单技师命令
        /// </summary>
        public ICommand DeployTechniciansCommand
        {
            get { return new RelayCommand(ActionDeployTechniciansCommand); }
        }

        /// <summary>
        /// 文本框改变时发生
        /// </summary>
        public ICommand TextChangedCommand
        {
            // The command parameter is the TextBox itself, so the handler can read Focusable and
            // Text directly.
            get { return new RelayCommand<TextBox>(ActionTextChangedCommand); }
        }

        /// <summary>
        /// 文本框回车发生
        /// </summary>
        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextEnterCommand); }
        }

        /// <summary>
        /// 确认命令
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CloseCommand
        {
            get { return new RelayCommand(ActionCloseCommand); }
        }

        /// <summary>
        /// Web API client for room status updates and service orders; the local roomBusines only
        /// mirrors what this client has accepted.
        /// </summary>
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        /// <summary>
        /// Room mode: _isHandCardModel stays false and _getRoomInfoFunc stays null, so no command
        /// branch that needs them runs. InitHandCardList makes a blocking API call while the view
        /// model is being built.
        /// </summary>
        public RoomOpenCompleteViewModel(t_room_infoDto room, ObservableCollection<t_handcard_infoDto> handCardList = null, bool isCheckHandCard = false)
        {
            OpenRoomMsg = room.name;
            // For a room named A01 the title becomes "【A01", then the localized open text, then
            // "】".
            WinTitle = "【" + room.name + LangHelper.GetXmlLocalizedString(Constants.Main_Open) + "】";
            SuccessText = "," + LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg20);
            _roomName = room.name;
            SelectRoom = room;
            _handCardList = handCardList;
            _isCheckHandCard = isCheckHandCard;
            InitHandCardList();
            // OperationMode "0" hides both selectors; any other value shows the hand-card selector
            // and hides the room selector.
            if (CommBusiness.OperationMode == "0")
            {
                SelectRoomVisibility = Visibility.Collapsed;
                SelectHandcardVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectRoomVisibility = Visibility.Collapsed;
                SelectHandcardVisibility = Visibility.Visible;
            }
            if (CommBusiness.systemParam.SkipOpenOption == "1")//跳开台确认
            {
                OpenSikpVisibility = Visibility.Visible;
                OpenNotSikpVisibility = Visibility.Collapsed;
            }
            else
            {
                OpenSikpVisibility = Visibility.Collapsed;
                OpenNotSikpVisibility = Visibility.Visible;
            }
            ConfirmMsg = LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg21);
        }

        string _roomName;

        /// <summary>
        /// True only when the hand-card constructor is called with isHandCardMode true; every
        /// command uses it to choose its branch.
        /// </summary>
        bool _isHandCardModel = false;

        /// <summary>
        /// Maps a room id from a child dialog to a room object; the commands call it only in
        /// hand-card mode, after the status update succeeds.
        /// </summary>
        Func<string, t_room_infoDto> _getRoomInfoFunc;

        /// <summary>
        /// _handCardList and _isCheckHandCard are not read here; they are passed through to
        /// RoomOperationHelper.
        /// </summary>
        ObservableCollection<t_handcard_infoDto> _handCardList;

        bool _isCheckHandCard = false;

        /// <summary>
        /// The last text read by either text handler.
        /// </summary>
        string text;

        /// <summary>
        /// 开牌
        /// </summary>
        /// <param name="getRoomInfoFunc"></param>
        /// <param name="handcardinfo"></param>
        /// <param name="isHandCardMode"></param>
        /// <param name="handCardList"></param>
        /// <param name="isCheckHandCard"></param>
        public RoomOpenCompleteViewModel(Func<string, t_room_infoDto> getRoomInfoFunc, t_handcard_infoDto handcardinfo, bool isHandCardMode, ObservableCollection<t_handcard_infoDto> handCardList = null, bool isCheckHandCard = false)
        {
            // Hand-card mode: SelectHandCard is assigned through its setter, so NewHandCardNo also
            // receives the card number and the dropdown is closed.
            OpenRoomMsg = handcardinfo.handcardno;
            WinTitle = "【" + handcardinfo.handcardno + "开牌】";
            SuccessText = ",开牌成功";
            _roomName = handcardinfo.handcardno;
            SelectHandCard = handcardinfo;
            _isHandCardModel = isHandCardMode;
            _getRoomInfoFunc = getRoomInfoFunc;
            _handCardList = handCardList;
            _isCheckHandCard = isCheckHandCard;
            InitRoomList();
            // OperationMode "2" hides both selectors; any other value shows the room selector so a
            // room can be bound.
            if (CommBusiness.OperationMode == "2")
            {
                SelectRoomVisibility = Visibility.Collapsed;
                SelectHandcardVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectRoomVisibility = Visibility.Visible;
                SelectHandcardVisibility = Visibility.Collapsed;
            }
            if (CommBusiness.systemParam.SkipOpenOption == "1")//跳开台确认
            {
                OpenSikpVisibility = Visibility.Visible;
                OpenNotSikpVisibility = Visibility.Collapsed;
            }
            else
            {
                OpenSikpVisibility = Visibility.Collapsed;
                OpenNotSikpVisibility = Visibility.Visible;
            }
            ConfirmMsg = "确认开牌";
        }

        /// <summary>
        /// 初始化手牌列表
        /// </summary>
        private void InitHandCardList()
        {
            // Requests page 1 with a page size of 9999 and empty filters, so all cards up to that
            // count arrive in a single page.
            var result = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999);
            if (result.Success)
            {
                // If Data is not a List<GetHandCardListDto>, the as-cast gives null before
                // mapping.
                var handCardList = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(result.Data as List<GetHandCardListDto>);
                this.handCardList = handCardList;
            }
        }

        /// <summary>
        /// 获取房间信息
        /// </summary>
        private void InitRoomList()
        {
            // A null result from the room store leaves RoomList null, not empty.
            var roomList = roomBusines.GetRoomList("", "", "", "");
            RoomList = roomList != null ? roomList.ToObservableCollection() : null;
        }

        /// <summary>
        /// 选择产品命令执行
        /// </summary>
        private void ActionSelectProductCommand()
        {
            // The binding rule: hand-card mode, OperationMode "1" and OpenCardBindingRoom "1".
            // Under it no child dialog opens until a room is chosen.
            if (_isHandCardModel && !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode == "1" && CommBusiness.systemParam != null &&
                   !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom == "1" && this.SelectRoom == null)
            {
                CMessageBox.Show("请绑定房间");
                return;
            }

            RoomConsumptionOrderView v1 = null;
            if (_isHandCardModel)
            {
                if (SelectRoom != null)
                {
                    // Stamps the chosen room id onto the hand card before the product dialog
                    // receives it.
                    SelectHandCard.roomid = SelectRoom.roomid;
                }
                v1 = new RoomConsumptionOrderView(SelectRoom, SelectHandCard, _isHandCardModel);
            }
            else
            {
                v1 = new RoomConsumptionOrderView(SelectRoom, SelectHandCard);
            }

            v1.Owner = OwnerWindow;
            v1.WindowTopmoust();
            // ShowDialog returns bool?, so this branch runs only on an explicit false. Under the
            // binding rule this dialog stays open after a cancel, so the card can still be bound
            // through OK or Close.
            if (v1.ShowDialog() == false)
            {
                Messenger.Default.Send("true", "UpdateStaysOpen");
                if (!_isHandCardModel || string.IsNullOrWhiteSpace(CommBusiness.OperationMode) || CommBusiness.OperationMode != "1" || CommBusiness.systemParam == null ||
                  string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) || CommBusiness.systemParam.OpenCardBindingRoom != "1")
                {
                    _closeAction();
                }
                return;
            }
            // This dialog closes before the selection is processed, so a later failure shows a
            // message with this dialog already gone.
            _closeAction();

            RoomConsumptionOrderViewModel productView = v1.DataContext as RoomConsumptionOrderViewModel;
            //对选中的产品信息进行过滤
            var app = productView.SelectProductList?.Where(i => i.purchaseqty > 0);

            //此处仅更新房间状态，开台内容再更新，手牌除外
            if (SelectRoom != null && CommBusiness.OperationMode == "1" && !_isHandCardModel && SelectRoom.roomstatus != (int)EnumStatus.OPEN)
            {
                // Room mode with OperationMode "1": a room not yet open is first updated through
                // the API. On success the local copy is marked OPEN and stored; on failure nothing
                // is ordered.
                var updateResult = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 4);
                if (updateResult.Success)
                {
                    SelectRoom.roomstatus = (int)EnumStatus.OPEN;
                    roomBusines.UpdateRoomStatus(SelectRoom);
                }
                else
                {
                    CMessageBox.Show(updateResult.Message);
                    return;
                }
            }
            else if (SelectRoom != null && CommBusiness.OperationMode == "1" && _isHandCardModel)
            {
                // Hand-card mode uses the room id chosen inside the product dialog and then
                // reloads SelectRoom for it, so the order is placed against that room.
                var updateResult = apiRoomBusiness.UpdateRooomStatus(productView.SelectRoomId, 4);
                if (updateResult.Success)
                {
                    this.SelectRoom = _getRoomInfoFunc(productView.SelectRoomId);
                    SelectRoom.roomstatus = (int)EnumStatus.OPEN;
                    roomBusines.UpdateRoomStatus(SelectRoom);
                }
                else
                {
                    CMessageBox.Show(updateResult.Message);
                    return;
                }
            }

            // AddProductV1 returning false skips the UpdateStaysOpen broadcast.
            if (!RoomOperationHelper.AddProductV1(app, SelectRoom,
                productView.Selectbed, "0", productView.SelectReferees, productView.SelectHandCard, false, productView.Remark, _handCardList, _isCheckHandCard))
            {
                return;
            }
            Messenger.Default.Send("true", "UpdateStaysOpen");
        }

        /// <summary>
        /// 呼叫服务命令执行
        /// </summary>
        private void ActionCallServiceCommand()
        {

            // Same binding check as the product command, before the service dialog opens.
            if (_isHandCardModel && !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode == "1" && CommBusiness.systemParam != null &&
                  !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom == "1" && this.SelectRoom == null)
            {
                CMessageBox.Show("请绑定房间");
                return;
            }

            RoomCallServiceView roomCallServiceView = null;
            if (_isHandCardModel)
            {
                roomCallServiceView = new RoomCallServiceView(SelectRoom, SelectHandCard, _isHandCardModel);
            }
            else
            {
                roomCallServiceView = new RoomCallServiceView(SelectRoom, SelectHandCard);
            }
            roomCallServiceView.Owner = OwnerWindow;
            // On cancel, the same rule as the product command decides whether this dialog closes.
            if (roomCallServiceView.ShowDialog() == false)
            {
                Messenger.Default.Send("true", "UpdateStaysOpen");
                if (!_isHandCardModel || string.IsNullOrWhiteSpace(CommBusiness.OperationMode) || CommBusiness.OperationMode != "1" || CommBusiness.systemParam == null ||
                  string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) || CommBusiness.systemParam.OpenCardBindingRoom != "1")
                {
                    _closeAction();
                }
                return;
            }
            _closeAction();

            var viewModel = roomCallServiceView.DataContext as RoomCallServiceViewModel;
            //对选中的服务信息进行过滤
            var app = viewModel.ServiceList.Where(i => i.purchaseqty > 0);
            //服务列表日志
            Log4NetService.NotesToFile("服务选择开始");
            //此处仅更新房间状态，开台内容再更新，手牌除外
            if (CommBusiness.OperationMode == "1" && !_isHandCardModel && SelectRoom.roomstatus != (int)EnumStatus.OPEN)
            {
                var updateResult = apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 4);
                if (updateResult.Success)
                {
                    SelectRoom.roomstatus = (int)EnumStatus.OPEN;
                    roomBusines.UpdateRoomStatus(SelectRoom);
                }
                else
                {
                    CMessageBox.Show(updateResult.Message);
                    return;
                }
            }
            else if (CommBusiness.OperationMode == "1" && _isHandCardModel)
            {
                var updateResult = apiRoomBusiness.UpdateRooomStatus(viewModel.SelectRoomId, 4);
                if (updateResult.Success)
                {
                    this.SelectRoom = _getRoomInfoFunc(viewModel.SelectRoomId);
                    SelectRoom.roomstatus = (int)EnumStatus.OPEN;
                    roomBusines.UpdateRoomStatus(SelectRoom);
                }
                else
                {
                    CMessageBox.Show(updateResult.Message);
                    return;
                }
            }

            // Selectbed is read by reflection, so its type must expose bedid and bedname
            // properties. If Selectbed is null, both fields stay null.
            var addto = new SetServiceListDto()
            {
                bedid = viewModel.Selectbed?.GetType().GetProperty("bedid").GetValue(viewModel.Selectbed).ToString(),
                bedname = viewModel.Selectbed?.GetType().GetProperty("bedname").GetValue(viewModel.Selectbed).ToString(),
                handcardid = viewModel.SelectHandCard?.handcardid,
                handcardno = viewModel.SelectHandCard?.handcardno,
                roomid = SelectRoom?.roomid,
                roomname = SelectRoom?.name,
                remark = viewModel.Remark
            };
            //服务数据集合
            addto.servicelist = app?.Select(i => new ServiceInfoDto()
            {
                serviceid = i.serviceid,
                qty = i.purchaseqty,
                servicename = i.content
            })?.ToList();

            var result = apiRoomBusiness.SetServiceList(addto);//调用服务下单接口
            // After the order succeeds, a selected hand card not already occupied is marked
            // occupied and saved through HandBusiness.
            if (result.Success)
            {
                //修改手牌状态
                if (viewModel.SelectHandCard != null && viewModel.SelectHandCard.handcardstatus != (int)HandCardStatus.占用)
                {
                    viewModel.SelectHandCard.handcardstatus = (int)HandCardStatus.占用;
                    IHandBusiness handBusines = new HandBusiness();
                    handBusines.UpdateHandCardStatus(viewModel.SelectHandCard);
                }
            }
            else
            {
                CMessageBox.Show(result.Message);
                return;
            }
            // The selected services are logged as JSON between the start and end log markers.
            Log4NetService.NotesToFile("选择的服务" + JsonConvert.SerializeObject(app));
            Log4NetService.NotesToFile("服务选择结束");

            // These broadcasts select tab 1, refresh guest quantity and, if a card was used,
            // report its id as occupied.
            Messenger.Default.Send("true", "UpdateStaysOpen");
            Messenger.Default.Send(1, "SelectTabMsg");
            Messenger.Default.Send("", "UpdateGuestqtyMsg");
            if (viewModel.SelectHandCard != null)
            {
                Messenger.Default.Send(viewModel.SelectHandCard.handcardid, "UpdateHandCardStatusMsgZY");
            }
        }

        /// <summary>
        /// 派遣技师命令执行
        /// </summary>
        private void ActionDeployTechniciansCommand()
        {
            // Same binding check, before any technician dialog opens.
            if (_isHandCardModel && !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode == "1" && CommBusiness.systemParam != null &&
                   !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom == "1" && this.SelectRoom == null)
            {
                CMessageBox.Show("请绑定房间");
                return;
            }
            ObservableCollection<ProjectRelatedTechnicianDto> projectList = null;
            t_room_infoDto roomInfo = null;
            // AssignmentStyle "1" uses the card-mode dispatch view; any other value uses the
            // standard one. Both are read back as RoomSendTechnicianViewModel.
            if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.AssignmentStyle) && CommBusiness.systemParam.AssignmentStyle.Equals("1"))
            {
                RoomSendTechnicianByCardModeView v1 = null;
                if (_isHandCardModel)
                {
                    v1 = new RoomSendTechnicianByCardModeView(SelectRoom, SelectHandCard, _isHandCardModel);
                }
                else
                {
                    v1 = new RoomSendTechnicianByCardModeView(SelectRoom, SelectHandCard);
                }
                v1.Owner = OwnerWindow;
                v1.WindowTopmoust();
                if (v1.ShowDialog() == false)
                {
                    Messenger.Default.Send("true", "UpdateStaysOpen");
                    if (!_isHandCardModel || string.IsNullOrWhiteSpace(CommBusiness.OperationMode) || CommBusiness.OperationMode != "1" || CommBusiness.systemParam == null ||
                  string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) || CommBusiness.systemParam.OpenCardBindingRoom != "1")
                    {
                        _closeAction();
                    }
                    return;
                }
                _closeAction();
                // The card-mode view's DataContext is cast to the same
                // RoomSendTechnicianViewModel, so both branches read identical members.
                var viewMdel = v1.DataContext as RoomSendTechnicianViewModel;
                projectList = viewMdel.ProjectRelatedTechnicianList;
                if (_isHandCardModel)
                {
                    // In hand-card mode the room comes from the dispatch dialog's own selection;
                    // in room mode SelectRoom is used.
                    roomInfo = viewMdel.SelectRoom as t_room_infoDto;
                }
                else
                {
                    roomInfo = SelectRoom;
                }
            }
            else
            {
                RoomSendTechnicianView v1 = null;
                if (_isHandCardModel)
                {
                    v1 = new RoomSendTechnicianView(SelectRoom, SelectHandCard, _isHandCardModel);
                }
                else
                {
                    v1 = new RoomSendTechnicianView(SelectRoom, SelectHandCard);
                }
                v1.Owner = OwnerWindow;
                v1.WindowTopmoust();
                if (v1.ShowDialog() == false)
                {
                    Messenger.Default.Send("true", "UpdateStaysOpen");
                    if (!_isHandCardModel || string.IsNullOrWhiteSpace(CommBusiness.OperationMode) || CommBusiness.OperationMode != "1" || CommBusiness.systemParam == null ||
                 string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) || CommBusiness.systemParam.OpenCardBindingRoom != "1")
                    {
                        _closeAction();
                    }
                    return;
                }
                _closeAction();
                var viewModel = v1.DataContext as RoomSendTechnicianViewModel;
                projectList = viewModel.ProjectRelatedTechnicianList;
                if (_isHandCardModel)
                {
                    roomInfo = viewModel.SelectRoom as t_room_infoDto;
                }
                else
                {
                    roomInfo = SelectRoom;
                }
            }
            // A null or empty project list ends here without broadcasts, though this dialog has
            // already closed.
            if (projectList == null || !projectList.Any())
            {
                return;
            }
            // Projects are added through RoomOperationHelper, then tab 0 is selected and room info
            // is refreshed.
            RoomOperationHelper.AddProject(projectList, roomInfo, "0", false, _handCardList, _isCheckHandCard);
            Messenger.Default.Send("true", "UpdateStaysOpen");
            Messenger.Default.Send(0, "SelectTabMsg");
            Messenger.Default.Send("", "UpdateRoonInfoMsg");
        }

        /// <summary>
        /// 文本框改变
        /// </summary>
        private void ActionTextChangedCommand(TextBox textbox)
        {
            // Runs only for a focusable TextBox; blank text clears the selection and closes the
            // dropdown.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    this.IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                // Case-sensitive substring match on the card number, shortest first. For text
                // "12", cards "1203", "112" and "12" all match and come back as "12", "112",
                // "1203".
                HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length)
                   .ToObservableCollection();//过滤+排序处理
                if (HandCardList != null && HandCardList.Any())
                {
                    this.IsOpen = true;
                }
                else
                {
                    this.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// 文本框敲下回车时执行的命令
        /// </summary>
        private void ActionTextEnterCommand(TextBox textbox)
        {
            // Enter differs from typing: it matches snnum exactly rather than searching card
            // numbers, so a full serial value resolves to its card.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    this.IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length)
                   .ToObservableCollection();//过滤+排序处理
                if (HandCardList != null && HandCardList.Any())
                {
                    this.IsOpen = true;
                }
                else
                {
                    this.IsOpen = false;
                }
            }
        }


        /// <summary>
        /// 确认命令执行
        /// </summary>
        private void ActionOkCommand()
        {
            //开牌绑定房间选房间
            if (_isHandCardModel && !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode.Equals("1") && CommBusiness.systemParam != null &&
                !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom.Equals("1"))
            {
                if (this.SelectRoom == null)
                {
                    CMessageBox.Show("请绑定房间");
                    return;
                }
                // The binding call runs when the card id and room id are both set, or whenever the
                // room name is non-empty. If neither holds, control falls through to the plain OK
                // close.
                if ((this.SelectHandCard != null && !string.IsNullOrWhiteSpace(this.SelectHandCard.handcardid) && !string.IsNullOrWhiteSpace(this.SelectRoom.roomid)) || !string.IsNullOrWhiteSpace(this.SelectRoom.name))
                {
                    var result = apiHandCardBusiness.UpdateHandCardUpdateRoom(this.SelectHandCard.handcardid, this.SelectRoom.roomid, this.SelectRoom.name);
                    if (result.Success)
                    {
                        // The dialog closes through _OkcloseAction only after the server accepts
                        // the binding; a failure shows the message and keeps the dialog open.
                        _OkcloseAction();
                        Messenger.Default.Send("true", "UpdateStaysOpen");
                        Messenger.Default.Send(0, "SelectTabMsg");
                        Messenger.Default.Send("", "UpdateRoonInfoMsg");
                        return;
                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }
                }
            }
            // Outside the binding rule, OK just closes through _OkcloseAction.
            _OkcloseAction();
        }

        /// <summary>
        /// 关闭命令执行
        /// </summary>
        private void ActionCloseCommand()
        {
            //开牌绑定房间选房间
            if (_isHandCardModel && !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode == "1" && CommBusiness.systemParam != null &&
                !string.IsNullOrWhiteSpace(CommBusiness.systemParam.OpenCardBindingRoom) && CommBusiness.systemParam.OpenCardBindingRoom == "1")
            {
                // Close enforces the same binding as OK, so closing the dialog cannot skip binding
                // the card to a room.
                if (this.SelectRoom == null)
                {
                    CMessageBox.Show("请绑定房间");
                    return;
                }
                if ((this.SelectHandCard != null && !string.IsNullOrWhiteSpace(this.SelectHandCard.handcardid) && !string.IsNullOrWhiteSpace(this.SelectRoom.roomid)) || !string.IsNullOrWhiteSpace(this.SelectRoom.name))
                {
                    var result = apiHandCardBusiness.UpdateHandCardUpdateRoom(this.SelectHandCard.handcardid, this.SelectRoom.roomid, this.SelectRoom.name);
                    if (result.Success)
                    {
                        _OkcloseAction();
                        Messenger.Default.Send("true", "UpdateStaysOpen");
                        Messenger.Default.Send(0, "SelectTabMsg");
                        Messenger.Default.Send("", "UpdateRoonInfoMsg");
                        return;
                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }
                }
            }
            // Outside the binding rule, Close invokes _closeAction only if it is set.
            _closeAction?.Invoke();
        }
    }
}
