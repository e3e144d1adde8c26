/*
 * Drives a dialog that joins the current room with other rooms. The constructor builds a browsable
 * list of the other rooms, plus a selection list seeded from the current room's existing links.
 * The select, search and delete commands then edit the selection, while the type and name filters
 * rebuild only the browsable list. Deleting also edits the link lists held in the caller's room
 * collection straight away. OK sends the selected ids and names to the room API and closes the
 * dialog only when that call succeeds.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 包房作用联viewmodel
    /// </summary>
    public class RoomMergeViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="roomList"></param>
        /// <param name="selectRoom"></param>
        public RoomMergeViewModel(ObservableCollection<t_room_infoDto> roomList, t_room_infoDto selectRoom)
        {
            // Both fields keep the caller's own collection and object, so later edits to link
            // lists (see delete) show up in the caller's data.
            _roomList = roomList;
            _selectRoom = selectRoom;
            // The current room is left out of the browsable list here; of the later filters, only
            // the unfiltered branch of the type search leaves it out again.
            DisplayRoomList = roomList.Where(i => i.roomid != selectRoom.roomid).ToObservableCollection();
            // roomTypeBusiness is set by its field initializer, which runs before this body, so it
            // can be used here.
            RoomTypeList = roomTypeBusiness.GetRoomTypeList().ToObservableCollection<object>();
            // With no links yet, the selection starts with just the current room; with links, it
            // starts with each linked room that can be found in the passed list.
            if (selectRoom.roomidlist == null || selectRoom.roomidlist.Count == 0)
            {
                // The entry is a new object with only id, link list and name copied, not the
                // caller's own room object.
                RoomList = new ObservableCollection<t_room_infoDto>()
                {
                    new t_room_infoDto()
                    {
                         roomid= selectRoom.roomid,
                         roomidlist=selectRoom.roomidlist,
                         name=selectRoom.name
                    }
                };
            }
            else
            {
                RoomList = new ObservableCollection<t_room_infoDto>();
                foreach (var item in selectRoom.roomidlist)
                {
                    // Link ids not found in the passed list are skipped, so the selection can be
                    // shorter than roomidlist, or even empty.
                    t_room_infoDto selectRoomdta = _roomList.FirstOrDefault(i => i.roomid == item.roomid);
                    if (selectRoomdta != null)
                    {
                        RoomList.Add(new t_room_infoDto()
                        {
                            roomid = selectRoomdta.roomid,
                            roomidlist = selectRoomdta.roomidlist,
                            name = selectRoomdta.name
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Rooms offered for picking; ActionSearchQueryCommand replaces the whole collection rather
        /// than editing it in place.
        /// </summary>
        public ObservableCollection<t_room_infoDto> DisplayRoomList
        {
            get { return m_DisplayRoomList; }
            set { m_DisplayRoomList = value; RaisePropertyChanged(() => DisplayRoomList); }
        }

        private ObservableCollection<t_room_infoDto> m_DisplayRoomList;

        /// <summary>
        /// 包房列表
        /// </summary>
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


        /// <summary>
        /// 包房名称
        /// </summary>
        public string RoomName
        {
            get
            {
                return m_RoomName;
            }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }

        /// <summary>
        /// 检索包房名称
        /// </summary>
        public string SearchRoomName
        {
            get
            {
                return m_SearchRoomName;
            }
            set
            {
                m_SearchRoomName = value;
                RaisePropertyChanged(() => SearchRoomName);
            }
        }

        /// <summary>
        /// 包房类型id
        /// </summary>
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                // Setting the type refilters at once, using the current SearchRoomName; setting
                // SearchRoomName alone does not refilter until SearchQueryCommand runs.
                ActionSearchQueryCommand();
                RaisePropertyChanged(() => RoomTypeId);
            }
        }

        /// <summary>
        /// 房间类型列表
        /// </summary>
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
        /// 选择的包房列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList = new ObservableCollection<t_room_infoDto>();
        /// <summary>
        /// 选择的包房
        /// </summary>
        public ICommand SelectRoomCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand.
                return new RelayCommand<t_room_infoDto>(ActionSelectRoomCommand);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand(ActionSearchCommand);
            }
        }

        /// <summary>
        /// 选择包房类型
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }

        /// <summary>
        /// 删除列表
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand<string>(ActionDeleteCommand);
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

        /// <summary>
        /// Picking a room with no links adds that room object itself, once per roomid. Picking a
        /// room that has links adds each linked room found in the passed list instead, skipping
        /// ones already chosen; the picked room is added only if its own id is in its link list.
        /// Example: picking room B with links {A, B} while A is already chosen adds only B.
        /// </summary>
        private void ActionSelectRoomCommand(t_room_infoDto selectroom)
        {
            if (selectroom.roomidlist == null || selectroom.roomidlist.Count == 0)
            {
                if (RoomList.FirstOrDefault(i => i.roomid == selectroom.roomid) != null) return;
                RoomList.Add(selectroom);
            }
            else
            {
                foreach (var item in selectroom.roomidlist)
                {
                    t_room_infoDto select = _roomList.FirstOrDefault(i => i.roomid == item.roomid);
                    if (select != null)
                    {
                        if (!RoomList.Any(i => i.roomid == select.roomid))
                        {
                            RoomList.Add(select);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Takes the room out of the selection, then unlinks it in the caller's data at once: its
        /// own link list is emptied and its id is dropped from every other room's link list. These
        /// edits stay in place even if OK is never pressed or the API call fails.
        /// </summary>
        private void ActionDeleteCommand(string roomid)
        {
            RoomList.Remove(RoomList.FirstOrDefault(i => i.roomid == roomid));
            t_room_infoDto t_Room_ = _roomList.FirstOrDefault(i => i.roomid == roomid);
            if (t_Room_ != null)
            {
                if (t_Room_.roomidlist != null)
                {
                    t_Room_.roomidlist.Clear();
                }
            }
            foreach (var item in _roomList)
            {
                if (item.roomidlist != null)
                {
                    if (item.roomidlist.Any(i => i.roomid == roomid))
                    {
                        // Only the first entry with that id is removed from each list.
                        item.roomidlist.Remove(item.roomidlist.FirstOrDefault(i => i.roomid == roomid));
                    }
                }
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void ActionSearchCommand()
        {
            // Matching is on the exact full name. A name already chosen returns silently, before
            // the lookup and without a message.
            if (RoomList.Any(i => i.name == RoomName)) return;
            t_room_infoDto t_Room = _roomList.FirstOrDefault(i => i.name == RoomName);
            if (t_Room == null)
            {
                CMessageBox.Show($"该房间不存在，请重新查询", 0, "");
                return;
            }
            // Adds the room object from the passed list directly, without pulling in its linked
            // rooms as a pick from the list would.
            RoomList.Add(t_Room);
        }

        /// <summary>
        /// 查询根据房间类型
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // A type id of "0" or blank means no type filter. With no type and no search text,
            // every room but the selected one is shown again.
            if (RoomTypeId != "0" && !string.IsNullOrWhiteSpace(RoomTypeId))
            {
                // Contains is case-sensitive here. These filtered results can include the current
                // room, since only the final fallback excludes it. Example: type "0" and search
                // "A" lists every room whose name contains "A", the current one too.
                if (!string.IsNullOrWhiteSpace(SearchRoomName))
                {
                    DisplayRoomList = _roomList.Where(i => i.name.Contains(SearchRoomName) && i.roomtypeid == RoomTypeId).ToObservableCollection();
                }
                else DisplayRoomList = _roomList.Where(i => i.roomtypeid == RoomTypeId).ToObservableCollection();
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(SearchRoomName))
                {
                    DisplayRoomList = _roomList.Where(i => i.name.Contains(SearchRoomName)).ToObservableCollection();
                }
                else DisplayRoomList = _roomList.Where(i => i.roomid != _selectRoom.roomid).ToObservableCollection();
            }

        }

        /// <summary>
        /// 确定方法
        /// </summary>
        private void ActionOkCommand()
        {
            // Deleting can empty the selection, and the constructor leaves it empty when none of
            // the linked ids is found.
            if (RoomList == null || RoomList.Count == 0)
            {
                CMessageBox.Show("请选择要联的房间", 0, "");
                return;
            }
            IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
            List<object> roomlist = new List<object>();
            foreach (var item in RoomList)
            {
                // Each selected room goes to the API as an anonymous object with roomid and
                // roomname, in RoomList order.
                roomlist.Add(new
                {
                    roomid = item.roomid,
                    roomname = item.name,
                });
            }
            // The current room's id is sent separately; whether it also appears in roomlist
            // depends on how the selection was built.
            var result = apiRoomBusiness.NitedRoom(_selectRoom.roomid, roomlist);
            if (result.Success)
            {
                // The dialog closes only on success; on failure it stays open with the same
                // selection and shows the server's message.
                _OkcloseAction();
            }
            else
            {
                CMessageBox.Show(result.Message, 0, "");
            }
        }

        #region 成员变量
        /// <summary>
        /// 包房类型业务对象
        /// </summary>
        private IRoomTypeBusiness roomTypeBusiness = new RoomTypeBusiness();

        /// <summary>
        /// 包房列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> _roomList;

        /// <summary>
        /// 当前操作的包房
        /// </summary>
        private t_room_infoDto _selectRoom;

        /// <summary>
        /// Exact name used by SearchCommand; separate from SearchRoomName, which the filters use
        /// for partial matches.
        /// </summary>
        private string m_RoomName;
        /// <summary>
        /// 包房名称搜索
        /// </summary>
        private string m_SearchRoomName;

        /// <summary>
        /// 包房类型id
        /// </summary>
        private string m_RoomTypeId = "0";

        /// <summary>
        /// 包房类型列表
        /// </summary>
        private ObservableCollection<object> m_RoomTypeList = new ObservableCollection<object>();


        #endregion

    }
}
