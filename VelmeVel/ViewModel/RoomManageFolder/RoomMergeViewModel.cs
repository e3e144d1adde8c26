/*
 * Lets the user build a group of rooms to merge with one chosen room, then submits that group. The
 * constructor keeps the caller's full room list and the chosen room. It shows every other room for
 * picking and seeds RoomList with the chosen room's existing group, or with the chosen room alone.
 * Select, search and delete commands grow or shrink RoomList, while the type and name filters only
 * change DisplayRoomList. OkCommand sends the group for the chosen room to the room API and closes
 * on success.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 客房分房
    /// </summary>
    public class RoomMergeViewModel : BaseViewModel
    {
        /// <summary>
        /// Rooms offered for picking; each filter run replaces this collection as a whole instead
        /// of editing it.
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_DisplayRoomList;
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> DisplayRoomList
        {
            get { return m_DisplayRoomList; }
            set
            {
                m_DisplayRoomList = value;
                RaisePropertyChanged(() => this.DisplayRoomList);
            }
        }

        /// <summary>
        /// The group being assembled for the merge; the constructor always replaces this initial
        /// empty collection.
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList = new ObservableCollection<t_room_infoDto>();
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => this.RoomList);
            }
        }

        private string m_RoomName;
        /// <summary>
        /// 客房名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => this.RoomName);
            }
        }

        private string m_SearchRoomName;
        /// <summary>
        /// 客房名
        /// </summary>
        public string SearchRoomName
        {
            get { return m_SearchRoomName; }
            set
            {
                m_SearchRoomName = value;
                RaisePropertyChanged(() => this.SearchRoomName);
            }
        }

        /// <summary>
        /// "0" means no type filter in ActionSearchQueryCommand, so the first list is not narrowed
        /// by type.
        /// </summary>
        private string m_RoomTypeId = "0";
        /// <summary>
        /// 客房类型
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                // Filtering runs on every type change, before the change notification, using the
                // current SearchRoomName; changing SearchRoomName alone does not refilter until
                // SearchQueryCommand runs.
                this.ActionSearchQueryCommand();
                RaisePropertyChanged(() => this.RoomTypeId);
            }
        }

        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();
        public ObservableCollection<object> RoomTypeList
        {
            get { return m_RoomTypeList; }
            set
            {
                m_RoomTypeList = value;
                RaisePropertyChanged("RoomTypeList");
            }
        }

        /// <summary>
        /// 业务层接口
        /// </summary>
        private IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();

        public ICommand SelectRoomCommand
        {
            get { return new RelayCommand<t_room_infoDto>(this.ActionSelectRoomCommand); }
        }
        /// <summary>
        /// 查询客房
        /// </summary>
        public ICommand SearchCommand
        {
            get { return new RelayCommand(this.ActionSearchCommand); }
        }
        /// <summary>
        /// 搜索客房
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(this.ActionSearchQueryCommand); }
        }
        /// <summary>
        /// 删除客房
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return new RelayCommand<string>(this.ActionDeleteCommand); }
        }

        /// <summary>
        /// The caller's collection and chosen room are kept by reference: the filters search them
        /// and ActionDeleteCommand edits the roomidlist of rooms inside them.
        /// </summary>
        ObservableCollection<t_room_infoDto> _roomList;
        t_room_infoDto _selectRoom;

        public RoomMergeViewModel(ObservableCollection<t_room_infoDto> roomList, t_room_infoDto selectRoom)
        {
            _roomList = roomList;
            _selectRoom = selectRoom;
            // Leaves out the chosen room by roomid: with rooms A, B and C and B chosen, the list
            // shows A and C.
            this.DisplayRoomList = _roomList.Where(i => i.roomid != selectRoom.roomid).ToList().ToObservableCollection();
            this.RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
            // A non-empty roomidlist means the chosen room already has a group, so that group is
            // rebuilt from the full list; ids with no matching room are skipped.
            if (selectRoom.roomidlist != null && selectRoom.roomidlist.Count > 0)
            {
                RoomList = new ObservableCollection<t_room_infoDto>();
                foreach (var item in selectRoom.roomidlist)
                {
                    var room = _roomList.FirstOrDefault(i => i.roomid == item.roomid);
                    if (room != null)
                    {
                        // Copies carry only roomid, roomidlist and name, which is all the display
                        // and the OK request use.
                        RoomList.Add(new t_room_infoDto { roomid = room.roomid, roomidlist = room.roomidlist, name = room.name });
                    }

                }
            }
            else
            {
                RoomList = new ObservableCollection<t_room_infoDto>
                    {
                    new t_room_infoDto{roomid=selectRoom.roomid,roomidlist=selectRoom.roomidlist,name=selectRoom.name}
                    };

            }
        }

        /// <summary>
        /// Adds a picked room to the group; if it has a group, every member of that group found in
        /// the full list is added instead, and roomids already present are skipped, so no room
        /// appears twice.
        /// </summary>
        private void ActionSelectRoomCommand(t_room_infoDto selectroom)
        {
            if (selectroom.roomidlist != null && selectroom.roomidlist.Count > 0)
            {
                foreach (var item in selectroom.roomidlist)
                {
                    var select = _roomList.FirstOrDefault(i => i.roomid == item.roomid);
                    if (select != null)
                    {
                        if (!RoomList.Any(i => i.roomid == select.roomid))
                        {
                            // Adds the full-list object itself, not a copy as the constructor
                            // does.
                            RoomList.Add(select);
                        }
                    }
                }
            }
            else
            {
                if (RoomList.FirstOrDefault(i => i.roomid == selectroom.roomid) == null)
                {
                    RoomList.Add(selectroom);
                }
            }

        }

        /// <summary>
        /// Takes a room out of the group and unlinks it in the caller's list: its own roomidlist is
        /// emptied and its entry is removed from each other room's roomidlist, so these edits
        /// remain even if OK is never pressed.
        /// </summary>
        private void ActionDeleteCommand(string roomid)
        {
            // With no match, FirstOrDefault yields null and Remove leaves the collection
            // unchanged.
            this.RoomList.Remove(this.RoomList.FirstOrDefault(i => i.roomid == roomid));
            var deleteroom = _roomList.FirstOrDefault(i => i.roomid == roomid);
            if (deleteroom != null && deleteroom.roomidlist != null)
            {
                deleteroom.roomidlist.Clear();
            }
            foreach (var item in _roomList)
            {
                if (item.roomidlist != null)
                {
                    if (item.roomidlist.Any(i => i.roomid == roomid))
                    {
                        item.roomidlist.Remove(item.roomidlist.FirstOrDefault(i => i.roomid == roomid));
                    }
                }
            }

        }
        /// <summary>
        /// 搜索客房
        /// </summary>
        private void ActionSearchCommand()
        {
            // Matches by exact name; a room already in the group ends the search with no message.
            if (RoomList.Any(i => i.name == RoomName))
            {
                return;
            }
            // Unlike picking from the list, a room found by name is added alone, without its
            // group.
            t_room_infoDto selectroom = _roomList.FirstOrDefault(i => i.name == RoomName);
            if (selectroom == null)
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg5));
                return;
            }
            RoomList.Add(selectroom);
        }
        /// <summary>
        /// 搜索客房
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // Both type and name set filters on both; type alone filters on type; name alone
            // filters by case-sensitive substring; neither restores the full list. For example,
            // type "2" with name "10" keeps rooms of type "2" whose name contains "10".
            if (this.RoomTypeId != "0" && !string.IsNullOrWhiteSpace(this.RoomTypeId))
            {
                if (!string.IsNullOrWhiteSpace(this.SearchRoomName))
                {
                    this.DisplayRoomList = _roomList.Where(i => i.name.Contains(this.SearchRoomName) && i.roomtypeid == this.RoomTypeId).ToList().ToObservableCollection();
                }
                else
                {
                    this.DisplayRoomList = _roomList.Where(i => i.roomtypeid == this.RoomTypeId).ToList().ToObservableCollection();
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.SearchRoomName))
                {
                    this.DisplayRoomList = _roomList.Where(i => i.name.Contains(this.SearchRoomName)).ToList().ToObservableCollection();
                }
                else
                {
                    // Only this unfiltered case leaves out the chosen room; the filtered cases can
                    // include it.
                    this.DisplayRoomList = _roomList.Where(i => i.roomid != _selectRoom.roomid).ToList().ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(this.ActionOkCommand); }
        }

        private void ActionOkCommand()
        {
            // An empty group is refused with a message before any request is made.
            if (RoomList == null || RoomList.Count == 0)
            {

                CMessageBox.Show(ComBusinessLayer.BaseBusiness.LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg19));
                return;
            }
            IApiRoomBusiness roomapibll = new ApiRoomBusiness();
            List<object> roomlist = new List<object>();
            foreach (var item in RoomList)
            {
                // Only roomid and name go into the request, and the chosen room is sent only if it
                // is still in RoomList.
                roomlist.Add(new { roomid = item.roomid, name = item.name });
            }
            BusinessResult result = roomapibll.NitedRoom(_selectRoom.roomid, roomlist);
            if (result.Success)
            {
                // The view closes only on success; on failure it stays open and shows the returned
                // message.
                base._OkcloseAction();
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }
    }
}
