/*
 * Reads and writes the local SQLite room data for the current store: room lists and details joined
 * with room type names, room and bed status, room orders, keep-time reminders and timed pricing
 * segments. Most queries filter on CommBusiness.SID, and many also on CommBusiness.SPID. Some
 * methods open their own SQLite connection from DbHelper.connectionString and dispose it when the
 * call ends; the others go through the shared DbHelper.DbContext. UpdateServerRoomStatus links
 * local and server state: rooms whose isupflag is 0 are sent through the API layer, and they are
 * marked as uploaded only after a successful reply.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Dapper;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public class RoomBusines : IRoomBusines
    {
        /// <summary>
        /// API client created with each instance; UpdateServerRoomStatus uses it to push room
        /// statuses to the server.
        /// </summary>
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        public List<t_room_infoDto> GetRoomList(string roomName, string roomTypeId, string floorId, string roomstatus)
        {
            using (var db = new DbContext(new DbContextBuilder
            {
                Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLite
            }))
            {
                db.Open();

                // The left join keeps rooms that have no matching type, leaving roomtypename null,
                // and it matches the type on spid as well as roomtypeid. Only rows with status=1
                // and stopflag=0 are listed.
                string sql = $@"select b.name as roomtypename,a.* from t_room_info a left join t_bi_room_type b on a.roomtypeid=b.roomtypeid and a.spid=b.spid 
                            where a.sid={CommBusiness.SID} and a.status=1  and stopflag=0";

                // Starts empty, so if every filter is blank the query returns all active,
                // non-stopped rooms of the store.
                string whereSql = string.Empty;

                if (!string.IsNullOrWhiteSpace(roomName))
                {
                    // Substring match: the bound value is wrapped in %, so a roomName of "8"
                    // becomes "%8%" and matches "808" as well as "A18".
                    whereSql += " and a.name like @roomName ";
                }

                // "0" is treated like an empty value, meaning all room types, so no type filter is
                // added for it.
                if (roomTypeId != "0" && !string.IsNullOrWhiteSpace(roomTypeId))
                {
                    whereSql += " and a.roomtypeid=@roomTypeId ";
                }

                if (floorId != "0" && !string.IsNullOrWhiteSpace(floorId))
                {
                    whereSql += " and a.floorid=@floorId ";
                }

                // Unlike the type and floor filters, any non-blank status is applied, including
                // "0".
                if (!string.IsNullOrWhiteSpace(roomstatus))
                {
                    whereSql += " and a.roomstatus=@roomstatus";
                }
                sql = sql + whereSql;
                // All four values are always passed; Dapper binds only the ones the built SQL
                // refers to, so unused filters are harmless.
                return db.Query<t_room_infoDto>(sql, new { roomName = "%" + roomName + "%", roomTypeId, floorId, roomstatus }).ToList();
            }
        }

        /// <summary>
        /// 更新房间状态
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateRoomStatus(t_room_infoDto model)
        {
            // The DTO is converted to the table model, and only the row with this store's sid,
            // spid and roomid is targeted. The method returns true when at least one row changed.
            var dbmodel = model.Convert<t_room_infoDto, t_room_info>();
            return
                DbHelper.DbContext.From<t_room_info>().
                Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID
                && i.roomid == dbmodel.roomid)
                .Update(dbmodel) > 0;
        }

        /// <summary>
        /// 批量更新房间状态到服务端
        /// </summary>
        public void UpdateServerRoomStatus()
        {
            try
            {
                // In offline mode nothing is sent and the upload flags are left untouched, so the
                // rooms stay pending for a later online run.
                if (!CommBusiness.systemParam.IsOnline)
                {
                    return;
                }
                using (var db = new DbContext(new DbContextBuilder
                {
                    Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString),
                    DbContextType = DbContextType.SQLite
                }))
                {
                    db.Open();
                    //查询出未上传给服务端的房间
                    var roomList = db.From<t_room_info>().
                     Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID
                     && i.isupflag == 0).Select();
                    // Only roomstatus and roomid go to the server. The null-conditional and the
                    // Any check below stop the call when no room is pending.
                    var roomListModel = roomList?.Select(i => new { i.roomstatus, i.roomid });
                    if (roomListModel == null || !roomListModel.Any())
                    {
                        return;
                    }

                    /*
                     * 由于房间状态是传给服务端的, 
                     * 要等待处理结果,
                     * 需要阻塞直至获取到服务端返回的结果
                     * */
                    var result = this.apiRoomBusiness.UpdateServerRoomStatus(roomListModel);
                    // On failure the rooms keep isupflag 0, so the next call sends them again.
                    if (result.Success)
                    {
                        /*
                         * 只更这几个房间的状态  
                         * 下次继续上传其余未上传的房间
                         * */
                        var roomids = roomList.Select(i => i.roomid);

                        // The flag is set only for the room ids read above, scoped to this store's
                        // sid and spid.
                        db.From<t_room_info>().Set(i => i.isupflag, 1).Where(i => i.sid == CommBusiness.SID
                        && i.spid == CommBusiness.SPID
                        && roomids.Contains(i.roomid)

                        ).Update();

                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception, from the query or the API call, is logged and swallowed, so
                // callers get no failure signal.
                Log4NetService.NotesToFile("批量更新房间信息失败" + ex.Message);
            }
        }

        /// <summary>
        /// 插入 房间
        /// </summary>
        /// <param name="listRoom"></param>
        /// <returns></returns>
        public bool InsertRoomList(List<t_room_info> listRoom)
        {

            listRoom = new List<t_room_info>();

            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间1",
                roomid = "1"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间2",
                roomid = "2"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间3",
                roomid = "3"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间4",
                roomid = "4"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间5",
                roomid = "5"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2,
                name = "房间6",
                roomid = "6"
            });
            return DbHelper.DbContext.From<t_room_info>().Insert(listRoom) > 0;
        }

        /// <summary>
        /// 更改 房间订单状态
        /// </summary>
        /// <param name="roomOrder"></param>
        /// <returns></returns>
        public bool UpdateRoomOrder(t_room_order roomOrder)
        {
            // A null order is rejected before touching the database.
            if (roomOrder == null)
            {
                return false;
            }
            bool result = false;

            // Upsert: the existence check matches on roomid plus this store's sid and spid; an
            // existing row is updated, otherwise a new one is inserted. Either branch returns true
            // only if a row was affected.
            if (DbHelper.DbContext.From<t_room_order>().Exists(i => i.roomid == roomOrder.roomid
            && i.sid == CommBusiness.SID
            && i.spid == CommBusiness.SPID))
            {
                result = DbHelper.DbContext.From<t_room_order>().Update(roomOrder) > 0;
            }
            else
            {
                result = DbHelper.DbContext.From<t_room_order>().Insert(roomOrder) > 0;
            }

            return result;
        }

        /// <summary>
        /// 获取 房间订单
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public t_room_order GetRoomOrderByRoomId(string roomid)
        {
            using (var db = new DbContext(new DbContextBuilder
            {
                Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLite
            }))
            {
                db.Open();
                // Looks up the single order for the room within this store's sid and spid.
                return db.From<t_room_order>().Where(i => i.roomid == roomid && i.spid == CommBusiness.SPID && i.sid == CommBusiness.SID).Single();

            }
        }

        /// <summary>
        /// 获取 房间床位列表
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public List<t_room_bedDto> GetRoomBedList(string roomid)
        {
            // Reads the room's beds for this store, then converts the whole list to DTOs.
            return DbHelper.DbContext.From<t_room_bed>()
                .Where(i => i.roomid == roomid && i.spid == CommBusiness.SPID && i.sid == CommBusiness.SID).Select().ToList()
                .Convert<t_room_bed, t_room_bedDto>();
        }

        /// <summary>
        ///  更新床位
        /// </summary>
        /// <param name="t_Room_BedDto"></param>
        /// <returns></returns>
        public bool UpdateBed(t_room_bedDto t_Room_BedDto)
        {
            // Converted to the table model before updating; the result is true when the update
            // affected at least one row.
            var dbmodel = t_Room_BedDto.Convert<t_room_bedDto, t_room_bed>();
            return DbHelper.DbContext.From<t_room_bed>().Update(dbmodel) > 0;
        }

        /// <summary>
        /// 更据房间ID查询  房间详情
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public t_room_infoDto GetRoomInfoByRoomId(string roomid)
        {

            // Uses the same join and active, non-stopped filter as GetRoomList, narrowed to a
            // single roomid.
            string sql = $@"select b.name as roomtypename,a.* from t_room_info a left join t_bi_room_type b on a.roomtypeid=b.roomtypeid and a.spid=b.spid 
                          where a.sid={CommBusiness.SID} and a.status=1 and a.stopflag=0 and a.roomid=@roomid ";

            var result = DbHelper.DbContext.Query<t_room_infoDto>(sql, new { roomid });

            // Returns the first matching row, or null when the query yields nothing.
            if (result != null)
            {
                return result.FirstOrDefault();
            }

            return null;
        }

        #region 包厢相关

        /// <summary>
        /// 更新保留时间报警
        /// </summary>
        /// <param name="roomtimingreminder"></param>
        /// <returns></returns>
        public bool UpdateRoomKeepTimeWarn(t_room_timingreminderDto roomtimingreminder)
        {
            // Upsert keyed on roomid alone: the reminder row is updated if one exists for the
            // room, otherwise it is inserted.
            var model = roomtimingreminder.Convert<t_room_timingreminderDto, t_room_timingreminder>();
            if (DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Exists())
            {
                return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Update(model) > 0;
            }
            else
            {
                return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Insert(model) > 0;
            }
        }

        /// <summary>
        /// 获取包厢保留时间报警
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public t_room_timingreminderDto GetRoomKeepTimeWarn(string roomid)
        {
            // Unlike the save path, the read filters on sid as well as roomid.
            return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomid && i.sid == CommBusiness.SID).Single().Convert<t_room_timingreminder, t_room_timingreminderDto>();
        }

        /// <summary>
        /// 删除保留时间报警
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public bool DeleteRoomKeepTimeWarn(string roomid)
        {
            // Returns true only when at least one reminder row was removed for the room in this
            // store.
            return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomid && i.sid == CommBusiness.SID).Delete() > 0;
        }

        /// <summary>
        /// 根据包厢计价方案ID 查询包厢计价方案
        /// </summary>
        /// <param name="pricingmodeid"></param>
        /// <returns></returns>
        public List<t_room_pricingmode_timeDto> GetRoomPricigmodeById(string pricingmodeid)
        {
            // Segments come back latest start time first; with starts at 08:00 and 18:00, the
            // 18:00 segment is first in the list.
            return DbHelper.DbContext.From<t_room_pricingmode_time>()
                .Where(i => i.pricingmodeid == pricingmodeid && i.sid == CommBusiness.SID)
                .OrderByDescending(i => i.starttime)
                .Select().ToList().Convert<t_room_pricingmode_time, t_room_pricingmode_timeDto>();
        }
        #endregion
    }
}
