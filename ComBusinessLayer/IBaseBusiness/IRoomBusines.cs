using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 包间接口类
    /// </summary>
    public interface IRoomBusines
    {
        #region 12控件


        /// <summary>
        /// 查询包间列表
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="roomTypeId"></param>
        /// <param name="floorId"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        List<t_room_infoDto> GetRoomList(string roomName, string roomTypeId, string floorId, string roomstatus);

        /// <summary>
        /// 从接口获取的数据插入数据库
        /// </summary>
        /// <param name="listRoom"></param>
        /// <returns></returns>
        bool InsertRoomList(List<t_room_info> listRoom);

        /// <summary>
        /// 更新包间状态
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateRoomStatus(t_room_infoDto model);
        /// <summary>
        /// 根据后台接口来修改包间状态
        /// </summary>
        void UpdateServerRoomStatus();

        /// <summary>
        /// 更包房单号/时间
        /// </summary>
        /// <param name="roomOrder"></param>
        bool UpdateRoomOrder(t_room_order roomOrder);

        /// <summary>
        /// 根据包间ID查询包间单价/单号/时间
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        t_room_order GetRoomOrderByRoomId(string roomid);
        /// <summary>
        /// 获取床位
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        List<t_room_bedDto> GetRoomBedList(string roomid);

        /// <summary>
        /// 更新床位
        /// </summary>
        /// <param name="t_Room_BedDto"></param>
        /// <returns></returns>
        bool UpdateBed(t_room_bedDto t_Room_BedDto);

        /// <summary>
        /// 根据ID查找包间
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        t_room_infoDto GetRoomInfoByRoomId(string roomid);

        /// <summary>
        /// 更新定时预警
        /// </summary>
        /// <param name="roomtimingreminder"></param>
        /// <returns></returns>
        bool UpdateRoomKeepTimeWarn(t_room_timingreminderDto roomtimingreminder);
        /// <summary>
        /// 获取定时器
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        t_room_timingreminderDto GetRoomKeepTimeWarn(string roomid);
        /// <summary>
        /// 删除定时器
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        bool DeleteRoomKeepTimeWarn(string roomid);
        /// <summary>
        /// 获取包房定价方案
        /// </summary>
        /// <param name="pricingmodeid"></param>
        /// <returns></returns>
        List<t_room_pricingmode_timeDto> GetRoomPricigmodeById(string pricingmodeid);
        #endregion

    }
}
