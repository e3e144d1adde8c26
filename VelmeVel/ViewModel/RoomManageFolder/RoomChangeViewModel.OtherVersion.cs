/*
 * Drives a room-change dialog that moves either a whole room's guests or a single hand card to
 * another room. The caller supplies the current room and the full candidate list, which is kept in
 * _roomList and filtered into RoomList by room type and name. OkCommand checks free capacity when
 * OperationMode is "0", treats choosing the current room as a plain close, and otherwise calls the
 * room or hand card change API, closing only on success.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomChangeViewModel : BaseViewModel
    {
        IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private ObservableCollection<t_room_infoDto> m_RoomList;
        private t_room_infoDto m_SelectRoom;
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                this.RaisePropertyChanged(() => RoomList);
            }
        }
        /// <summary>
        /// 选择房间
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set
            {
                m_SelectRoom = value;
                this.RaisePropertyChanged(() => SelectRoom);
            }
        }

        /// <summary>
        /// "0" stands for all room types. Setting any value refilters RoomList at once with the
        /// current RoomName, while changing RoomName alone waits for SearchQueryCommand.
        /// </summary>
        private string m_RoomTypeId = "0";
        /// <summary>
        /// 房型Id
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                ActionSearchQueryCommand();
                this.RaisePropertyChanged("RoomTypeId");
            }
        }
        private string m_RoomName;
        /// <summary>
        /// 房间名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                this.RaisePropertyChanged("RoomName");
            }
        }
        private string m_CurrentRoomName;
        /// <summary>
        /// 当前房间
        /// </summary>
        public string CurrentRoomName
        {
            get { return m_CurrentRoomName; }
            set
            {
                m_CurrentRoomName = value;
                this.RaisePropertyChanged("CurrentRoomName");

            }
        }
        private t_room_infoDto m_CurrentRoom;
        /// <summary>
        /// 当前房间
        /// </summary>
        public t_room_infoDto CurrentRoom
        {
            get { return m_CurrentRoom; }
            set
            {
                m_CurrentRoom = value;
                this.RaisePropertyChanged("CurrentRoom");

            }
        }

        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 房型列表
        /// </summary>
        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set
            {
                m_RoomTypeList = value;
                this.RaisePropertyChanged("RoomTypeList");
            }
        }

        /// <summary>
        /// 0换房 1手牌换房
        /// </summary>
        private int _option = 0;
        private t_handcard_infoDto _handcardinfo;
        private ObservableCollection<t_room_infoDto> _roomList;

        /// <summary>
        /// Any option other than 0 is handled as a hand card change, and OkCommand then needs
        /// handcardinfo for its id. SelectRoom starts as the current room, so confirming without a
        /// new choice just closes.
        /// </summary>
        public RoomChangeViewModel(t_room_infoDto currentRoom, ObservableCollection<t_room_infoDto> roomList,int option, t_handcard_infoDto handcardinfo = null)
        {
            _option = option;
            _handcardinfo = handcardinfo;
            if (option == 0)
            {
                WinTitle = "换房";

            }
            else
            {
                WinTitle = "手牌换房";
            }
            //房间列表
            RoomList = roomList;
            // Kept apart from RoomList so every search filters the full original list, not the
            // result of the previous search.
            _roomList = roomList;
            //用于展示当前房间
            CurrentRoomName = currentRoom.name;
            CurrentRoom = currentRoom;
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
            SelectRoom = currentRoom;
        }

        /// <summary>
        /// 查询客人房间
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }

        private void ActionSearchQueryCommand()
        {
            // A blank RoomName skips the name filter, so clearing the name and searching shows
            // every room of the chosen type. Name matching is a case-sensitive substring test on
            // name.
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
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        private void ActionOkCommand()
        {
            if (SelectRoom == null)
            {
                CMessageBox.Show("请选择要换的房间");
                return;
            }
            // Applies only in OperationMode "0" and only when moving to another room: a room
            // change moves guestqty guests, a hand card change moves one. Free places are bedqty
            // minus guestqty, so 3 guests into a room with 4 beds and 2 guests gives 3 > 2 and is
            // refused, while a single hand card fits.
            if (CommBusiness.OperationMode == "0" && CurrentRoom.roomid != SelectRoom.roomid && (_option == 0 ? CurrentRoom.guestqty : 1) > (SelectRoom.bedqty - SelectRoom.guestqty))
            {
                CMessageBox.Show("当前房间入客数量大于所选房间可入客数量");
                return;
            }
            //点击当前房间不换房
            if (CurrentRoom.roomid == SelectRoom.roomid)
            {
                _closeAction.Invoke();
                return;
            }
            if (_option == 0)
            {
                //调用接口换房
                var result = apiRoomBusiness.UpdateProjectRoomOrHandcardOrBed(CurrentRoom.roomid, SelectRoom.roomid,
                                                                              SelectRoom.name);

                if (result.Success)
                {
                    _OkcloseAction.Invoke();
                }
                else
                {
                    CMessageBox.Show(result.Message);
                }
            }
            else
            {
                //调用接口换房
                var result = apiHandCardBusiness.UpdateHandCardUpdateRoom(_handcardinfo.handcardid, SelectRoom.roomid,
                                                                              SelectRoom.name);
                if (result.Success)
                {
                    _OkcloseAction.Invoke();
                }
                else
                {
                    CMessageBox.Show(result.Message);
                }
            }
        }
    }
}
