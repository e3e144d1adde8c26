/*
 * A room-change dialog's view model that lets the user pick a target room and then moves either
 * the current room's stay or one hand card into it. The caller's room list is kept unfiltered in
 * _roomList, while RoomList is the filtered copy bound to the view. SearchQueryCommand, and any
 * change of RoomTypeId, rebuild RoomList from _roomList by room type and name. OkCommand checks
 * the selection and free beds, calls the room or hand-card API chosen by _option, and then closes
 * the window through _OkcloseAction or _closeAction.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using SeviceLayer;
using GalaSoft.MvvmLight.Command;
using VelmeVel.ViewModelHelper;
namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomChangeViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// 0 moves the whole current room; any other value moves only the hand card in
        /// _handcardinfo, which must then be non-null when OK is pressed.
        /// </summary>
        private int _option;
        private t_handcard_infoDto _handcardinfo;
        /// <summary>
        /// Unfiltered source for every search, so narrowing a filter and then clearing it brings
        /// the hidden rooms back.
        /// </summary>
        private ObservableCollection<t_room_infoDto> _roomList;

        private ObservableCollection<t_room_infoDto> m_RoomList;
        /// <summary>
        /// 房间信息
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }
        private t_room_infoDto m_SelectRoom;
        /// <summary>
        /// 房间信息
        /// </summary>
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
        /// "0" means no room-type filter in ActionSearchQueryCommand.
        /// </summary>
        private string m_RoomTypeId = "0";
        ///// <summary>
        ///// 房间类型
        ///// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                // Runs the filter before notifying, so choosing a type applies it at once together
                // with the current RoomName; editing RoomName alone does not refilter until
                // SearchQueryCommand runs.
                ActionSearchQueryCommand();
                RaisePropertyChanged("RoomTypeId");
            }
        }
        private string m_RoomName;
        ///// <summary>
        ///// 房间名称
        ///// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged("RoomName");
            }
        }
        private string m_CurrentRoomName;
        ///// <summary>
        ///// 当前房号
        ///// </summary>
        public string CurrentRoomName
        {
            get { return m_CurrentRoomName; }
            set { m_CurrentRoomName = value; RaisePropertyChanged("CurrentRoomName"); }
        }
        private t_room_infoDto m_CurrentRoom;
        /// <summary>
        /// 当前房间实体
        /// </summary>
        public t_room_infoDto CurrentRoom
        {
            get { return m_CurrentRoom; }
            set { m_CurrentRoom = value; RaisePropertyChanged("CurrentRoom"); }
        }
        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 客房类型名称
        /// </summary>
        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set { m_RoomTypeList = value; RaisePropertyChanged("RoomTypeList"); }
        }
        #endregion
        #region Command
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        #endregion
        #region 方法
        IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        /// <summary>
        /// Preselecting currentRoom makes an OK with no new choice a no-op close rather than an
        /// error.
        /// </summary>
        public RoomChangeViewModel(t_room_infoDto currentRoom, ObservableCollection<t_room_infoDto> roomList, int option, t_handcard_infoDto handcardinfo = null)
        {
            _option = option;
            _handcardinfo = handcardinfo;
            // Option 0 uses the localized change-room title; every other option gets a fixed
            // hand-card title.
            if (option == 0)
            {
                WinTitle = LangHelper.GetXmlLocalizedString(Constants.Main_ChangeRoom);
            }
            else
            {
                WinTitle = "手牌换房";
            }
            // RoomList and _roomList start as the same instance; only filtering replaces RoomList
            // with a new collection.
            RoomList = roomList;
            _roomList = roomList;
            if (currentRoom != null)
            {
                CurrentRoomName = currentRoom.name;
                CurrentRoom = currentRoom;
                SelectRoom = currentRoom;
            }
            // Room types are loaded synchronously when the dialog is built.
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
        }
        /// <summary>
        /// Matching uses string.Contains, so it is a case-sensitive substring match, and roomtypeid
        /// is compared to RoomTypeId as a string; e.g. RoomTypeId "0" with RoomName "10" keeps
        /// rooms "101" and "210".
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            if (RoomTypeId == "0")
            {
                if (!string.IsNullOrWhiteSpace(RoomName))
                {
                    RoomList = _roomList.Where(i => i.name.Contains(RoomName)).ToObservableCollection();
                }
                else
                {
                    RoomList = _roomList;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(RoomName))
                {
                    RoomList = _roomList.Where(i => i.name.Contains(RoomName) && i.roomtypeid == RoomTypeId).ToObservableCollection();
                }
                else
                {
                    RoomList = _roomList.Where(i => i.roomtypeid == RoomTypeId).ToObservableCollection();
                }
            }
        }
        /// <summary>
        /// The order is: require a selection, check capacity, treat the same room as a plain close,
        /// then call the API.
        /// </summary>
        private void ActionOkCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg), CMessageBoxType.Confirm, "");
                return;
            }
            // The capacity check applies only when OperationMode is "0" and chescardflag is 0, and
            // only for another room. It blocks the move when the guests moved (the whole room, or
            // one for a wrist tag) exceed the target's free beds, e.g. bedqty 4 with guestqty 1
            // leaves 3, so moving 4 guests is refused.
            if (CommBusiness.OperationMode == "0" && CurrentRoom?.roomid != SelectRoom.roomid && (_option == 0 ? CurrentRoom.guestqty : 1) > ((decimal)SelectRoom.bedqty - SelectRoom.guestqty) && CommBusiness.systemParam.StoreInfo.chescardflag == 0)
            {
                CMessageBox.Show("当前房间入客数量大于所选房间可入客数量", CMessageBoxType.Confirm, "");
                return;
            }
            // Picking the current room closes via _closeAction with no API call; the capacity
            // check above has already let this case through because the ids match.
            if (CurrentRoom?.roomid == SelectRoom?.roomid)
            {
                _closeAction.Invoke();
                return;
            }
            BusinessResult result;
            if (_option == 0)
            {
                // The whole-room move sends the old room id with the new room's id and name.
                result = apiRoomBusiness.UpdateProjectRoomOrHandcardOrBed(CurrentRoom.roomid, SelectRoom.roomid, SelectRoom.name);
                if (result.Success)
                {
                    // On success, the lights are switched off in the old room and on in the new
                    // one, with each step logged.
                    Log4NetService.NotesToFile("房间：" + CurrentRoom.name + ",灯控编号：" + CurrentRoom.lampnum + ",换房执行关灯流程");
                    CommBusiness.OpenCloseLight(CurrentRoom.lampport, CurrentRoom.lampnum, 0, CurrentRoom.roomid);
                    // Blocks the calling thread for one second so the off and on light commands
                    // are spaced apart.
                    Thread.Sleep(1000);
                    Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",换房执行开灯流程");
                    CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, 1, SelectRoom.roomid);
                    // The success close uses _OkcloseAction, kept separate from the no-change
                    // _closeAction.
                    _OkcloseAction.Invoke();
                }
                else
                {
                    CMessageBox.Show(result.Message, CMessageBoxType.Confirm, "");
                }
            }
            else
            {
                // The hand-card move sends only the card id and the target room, with no light
                // switching; a failure shows the API message and leaves the dialog open.
                result = apiHandCardBusiness.UpdateHandCardUpdateRoom(_handcardinfo.handcardid, SelectRoom.roomid, SelectRoom.name);
                if (result.Success)
                {
                    _OkcloseAction.Invoke();
                }
                else
                {
                    CMessageBox.Show(result.Message, CMessageBoxType.Confirm, "");
                }
            }
        }
        #endregion
    }
}
