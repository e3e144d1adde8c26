using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Rooms, beds, room orders and freshness reminders, plus pushing room states to the cloud.
    /// </summary>
    public interface IRoomBusines
    {
        /// <summary>
        /// 查询房间状态
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="RoomTypeId"></param>
        /// <param name="floorId"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        List<t_room_infoDto> GetRoomList(string roomName, string roomTypeId, string floorId,string roomstatus);

        /// <summary>
        /// 测试菜单连接插入房间数据
        /// </summary>
        /// <returns></returns>
        bool InsertRoomList(List<t_room_info> listRoom);

		/// <summary>
		/// False when no matching room row was changed.
		/// </summary>
		bool UpdateRoomStatus(t_room_infoDto model);
		/// <summary>
		/// 更新服务端的房间状态
		/// </summary>
		void UpdateServerRoomStatus();
		/// <summary>
		/// Updates the room's order, or inserts it if missing.
		/// </summary>
		bool UpdateRoomOrder(t_room_order roomOrder);

        /// <summary>
        /// Returns the order held for one room.
        /// </summary>
        t_room_order GetRoomOrderByRoomId(string roomid);

        /// <summary>
        /// 获取某一房间的床位列表
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        List<t_room_bedDto> GetRoomBedList(string roomid);

		/// <summary>
		/// 更新床位信息
		/// </summary>
		/// <param name="t_Room_BedDto"></param>
		 bool UpdateBed(t_room_bedDto t_Room_BedDto);

        /// <summary>
        /// 根据roomid查询一个房间
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        t_room_infoDto GetRoomInfoByRoomId(string roomid);

        /// <summary>
        /// 保存房间保鲜时间提醒
        /// </summary>
        /// <param name="roomtimingreminder"></param>
        /// <returns></returns>
        bool UpdateRoomKeepTimeWarn(t_room_timingreminderDto roomtimingreminder);

        /// <summary>
        /// 查询房间保鲜时间超时提醒
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        t_room_timingreminderDto GetRoomKeepTimeWarn(string roomid);
        /// <summary>
        /// 删除房间保鲜时间超时提醒
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        bool DeleteRoomKeepTimeWarn(string roomid);

    }
}
