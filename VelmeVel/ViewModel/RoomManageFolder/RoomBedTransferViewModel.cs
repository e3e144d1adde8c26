/*
 * Moves a bed from one room to a bed in another room. The constructor takes the source room id and
 * name plus the full room list, keeps that list in _roomList as the unfiltered source, and loads
 * the room types and the source room's beds. Changing RoomTypeId or running SearchQueryCommand
 * filters _roomList by type and by NewRoomName, and picking a room loads its beds into NewBedList.
 * OkCommand needs a checked bed on each side, then sends the source room and bed together with
 * SelectRoom's id and the target bed.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;




namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 床位转账页面的ViewModel层
    /// </summary>
    public class RoomBedTransferViewModel : BaseViewModel
    {
        #region 属性
        /// <summary>
        /// 原房间名称
        /// </summary>
        private string m_RoomName;

        public string RoomName
        {
            get { return m_RoomName; }
            set { m_RoomName = value; RaisePropertyChanged(() => RoomName); }
        }

        /// <summary>
        /// 当前房间名称
        /// </summary>
        private string m_NewRoomName;

        public string NewRoomName
        {
            get { return m_NewRoomName; }
            set { m_NewRoomName = value; RaisePropertyChanged(() => NewRoomName); }
        }

        /// <summary>
        /// 查询房间名称
        /// </summary>
        private string m_CondRoomName;
        public string CondRoomName
        {
            get { return m_CondRoomName; }
            set { m_CondRoomName = value; RaisePropertyChanged(() => CondRoomName); }
        }

        /// <summary>
        /// 房间类型
        /// </summary>
        private string m_RoomTypeId;

        /// <summary>
        /// The setter stores the value before calling ActionSearchQueryCommand, which reads
        /// RoomTypeId. This way each type selection refilters the room list using the new type.
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set { m_RoomTypeId = value; ActionSearchQueryCommand(); RaisePropertyChanged(() => RoomTypeId); }
        }

        /// <summary>
        /// 房间列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList;

        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set { m_RoomList = value; RaisePropertyChanged(() => RoomList); }
        }

        /// <summary>
        /// 房间类型的下拉列表
        /// </summary>
        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();

        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set { m_RoomTypeList = value; RaisePropertyChanged(() => RoomTypeList); }
        }

        /// <summary>
        /// 原床位列表
        /// </summary>
        private ObservableCollection<t_room_bedDto> m_BedList;

        public ObservableCollection<t_room_bedDto> BedList
        {
            get { return m_BedList; }
            set { m_BedList = value; RaisePropertyChanged(() => BedList); }
        }

        /// <summary>
        /// 现床位列表
        /// </summary>
        private ObservableCollection<t_room_bedDto> m_NewBedList;

        public ObservableCollection<t_room_bedDto> NewBedList
        {
            get { return m_NewBedList; }
            set { m_NewBedList = value; RaisePropertyChanged(() => NewBedList); }
        }

        /// <summary>
        /// 选中要切换的房间
        /// </summary>
        private t_room_infoDto m_SelectRoom;

        /// <summary>
        /// ActionOkCommand takes the target room id from this property, not from the room passed to
        /// SelectRoomCommand.
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set { m_SelectRoom = value; RaisePropertyChanged(() => SelectRoom); }
        }

        /// <summary>
        /// 全部房间列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> _roomList;

        /// <summary>
        /// 原房间ID
        /// </summary>
        private string _roomid;

        #endregion


        #region 命令

        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand, false); }
        }

        public ICommand SelectRoomCommand
        {
            get { return new RelayCommand<t_room_infoDto>(ActionSelectRoomCommand, false); }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand, false); }
        }

        #endregion

        #region 业务模块

        private IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        #endregion

        #region 构造
        /// <summary>
        /// 床位转账构造方法
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="roomname"></param>
        /// <param name="roomList"></param>
        public RoomBedTransferViewModel(string roomid,string roomname, ObservableCollection<t_room_infoDto> roomList)
        {
            // RoomList and _roomList start as the same collection. Filtering later replaces
            // RoomList with new collections and never changes _roomList, so each search starts
            // from every room passed in.
            RoomName = roomname;//原房间显示域

            RoomList = roomList;//房间列表

            _roomList = roomList;

            _roomid = roomid;

            WinTitle = "床位转账";

            //初始化下拉列表
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();

            var bedInfoDto = apiRoomBusiness.GetRoomBedInfo(roomid);//获取原房间床位信息

                if (bedInfoDto.Success)
                {
                    // If Data is not an ObservableCollection<t_room_bedDto>, the as cast leaves
                    // BedList null, and a failed call also leaves it null. In both cases
                    // ActionOkCommand then asks for a source bed.
                    BedList = bedInfoDto.Data as ObservableCollection<t_room_bedDto>;

                }
        }
        #endregion

        #region  方法

        /// <summary>
        /// 房间类型下拉框选择
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            //如果房间类型没有选中
            if (RoomTypeId == "0" || string.IsNullOrWhiteSpace(RoomTypeId))
            {
                //如果房间名称不为空则查询输入的房间名称
                if (!string.IsNullOrWhiteSpace(NewRoomName))
                {

                    // Name matching uses string.Contains, which is case-sensitive and matches any
                    // part of the name; e.g. NewRoomName "08" keeps rooms "808" and "1080". The
                    // text compared is NewRoomName, which ActionSelectRoomCommand also sets to the
                    // chosen room's name.
                    RoomList = _roomList.Where(i => i.name.Contains(NewRoomName)).ToObservableCollection();
                }
                else
                {
                    // With no type and no name, the full unfiltered collection itself is restored.
                    RoomList = _roomList;
                }
            }
            else
            {
                //如果房间类型已选中 则通过房间类型（及房间名称）查询房间
                if (!string.IsNullOrWhiteSpace(NewRoomName))
                {

                    // RoomTypeId "0" or blank means all types and is handled above. Any other
                    // value must equal roomtypeid exactly.
                    RoomList = _roomList.Where(i => i.name.Contains(NewRoomName) && i.roomtypeid == RoomTypeId).ToObservableCollection();
                }
                else
                {
                    RoomList = _roomList.Where(i =>  i.roomtypeid == RoomTypeId).ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// Expects a non-null room, since selectroom.roomid is read before any check.
        /// </summary>
        private void ActionSelectRoomCommand(t_room_infoDto selectroom)
        {
            // If this call fails, NewBedList is cleared, so no bed of the previously selected
            // room remains.
            var bedInfoDto = apiRoomBusiness.GetRoomBedInfo(selectroom.roomid);//获取现房间床位信息
            if (bedInfoDto.Success)
            {
                NewBedList = bedInfoDto.Data as ObservableCollection<t_room_bedDto>;

            }
            else
            {
                NewBedList = null;
            }

            // Setting NewRoomName also changes the filter text that the next search uses.
            NewRoomName = selectroom.name;
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void ActionOkCommand()
        {
            // Either list can be null when its bed request failed, so each check stops with a
            // message before anything is sent.
            if (BedList == null || BedList.Any(i => i.IsChecked) ==false)
            {
                CMessageBox.Show("请选择要换床位",0);
                return;
            }
            if (NewBedList==null || NewBedList.Any(i => i.IsChecked)==false)
            {
                CMessageBox.Show("请选择新床位", 0);
                return;
            }

            // Only the first checked bed in each list is used; e.g. with beds 1 and 3 checked in
            // the source list, bed 1 moves. On failure nothing is shown and the dialog stays open.
            BusinessResult result = apiRoomBusiness.UpdateRoomBedInfo(_roomid, BedList.FirstOrDefault(i => i.IsChecked).bedid, SelectRoom.roomid, NewBedList.FirstOrDefault(i => i.IsChecked).bedid);
            if (result.Success)
            {
                CMessageBox.Show("更换成功", 0);
                _OkcloseAction();
            }
        }
        #endregion
    }
}
