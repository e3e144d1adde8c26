/*
 * Reads and writes room, bed, room-order and timing-reminder rows in the local SQLite database,
 * with most queries filtered on CommBusiness.SID and usually CommBusiness.SPID. Some methods open
 * their own SQLite context through a DbContextBuilder inside a using block, and the rest go
 * through the shared DbHelper.DbContext. UpdateServerRoomStatus is the only path to the server: it
 * sends rows whose isupflag is 0 through the API object and sets the flag to 1 only after the
 * server succeeds. The boolean write methods return true when at least one row is affected.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Dapper;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using ComBusinessLayer.IBaseBusiness;

namespace ComBusinessLayer.BaseBusiness
{
    public class RoomBusines : IRoomBusines
    {
        /// <summary>
        /// API client created once per RoomBusines instance and used only by
        /// UpdateServerRoomStatus.
        /// </summary>
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        /// <summary>
        /// 查询在用房间
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="RoomTypeId"></param>
        /// <param name="floorId"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        public List<t_room_infoDto> GetRoomList(string roomName, string roomTypeId, string floorId, string roomstatus)
        {
            // Uses a dedicated SQLite context on DbHelper.connectionString instead of the shared
            // DbHelper.DbContext, and the using block disposes it when the query returns.
            DbContextBuilder builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var Context = new DbContext(builder))
            {
                Context.Open();
                // The SID value is formatted straight into the SQL, while the optional filters are
                // bound as named parameters. Only rows with status 1 and stopflag 0 are listed,
                // and roomtypename is null when no room type matches on roomtypeid and spid.
                string HQSql = string.Format("select b.name as roomtypename,a.*from t_room_info a left join t_bi_room_type b on a.roomtypeid=b.roomtypeid and a.spid=b.spid where a.sid={0} and a.status=1  and stopflag=0", CommBusiness.SID);
                string Filter = string.Empty;
                if (!string.IsNullOrWhiteSpace(roomName))
                {
                    // This is a substring match because roomName is wrapped in % when bound, so
                    // "A1" matches "A101" and "BA1".
                    Filter += " and a.name like @roomName ";
                }
                // A type or floor id of "0", an empty id or a whitespace id adds no filter on that
                // column.
                if (roomTypeId != "0" && !string.IsNullOrWhiteSpace(roomTypeId))
                {
                    Filter += " and a.roomtypeid=@roomTypeId ";
                }
                if (floorId != "0" && !string.IsNullOrWhiteSpace(floorId))
                {
                    Filter += " and a.floorid=@floorId ";
                }

                if (!string.IsNullOrWhiteSpace(roomstatus))
                {
                    // This fragment has no trailing space, so any clause appended after it must
                    // begin with a space.
                    Filter += " and a.roomstatus=@roomstatus";
                }

                HQSql += Filter;
                // All four values are bound even when their clause is absent. For example,
                // roomName "A1", roomTypeId "0", floorId "3" and roomstatus "" append " and a.name
                // like @roomName  and a.floorid=@floorId ", with @roomName bound to "%A1%".
                return Context.Query<t_room_infoDto>(HQSql, new { roomName = "%" + roomName + "%", roomTypeId, floorId, roomstatus }).ToList();
            }

        }
        public bool UpdateRoomStatus(t_room_infoDto model)
        {
            var dbmodel = DtoMapper.Convert<t_room_infoDto, t_room_info>(model);
            // Updates the row with this roomid under the current SID and SPID, and returns true
            // when at least one row changed.
            return DbHelper.DbContext.From<t_room_info>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.roomid == dbmodel.roomid).Update(dbmodel) > 0;
        }
        /// <summary>
        /// 更新服务端的房间状态
        /// </summary>
        public void UpdateServerRoomStatus()
        {
            try
            {
                // When the client is offline nothing is sent, and isupflag stays 0.
                if (!CommBusiness.systemParam.IsOnline)
                {
                    return;
                }
                DbContextBuilder builder = new DbContextBuilder();
                builder.Connection = new SQLiteConnection(DbHelper.connectionString);
                builder.DbContextType = DbContextType.SQLite;
                using (var Context = new DbContext(builder))
                {
                    Context.Open();
                    // Only rows not yet flagged as uploaded are picked, and they are reduced to
                    // pairs of roomstatus and roomid.
                    var roomInfols = Context.From<t_room_info>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.isupflag == 0).Select();
                    var upmodel = roomInfols?.Select(i => new { roomstatus = i.roomstatus, roomid = i.roomid });
                    if (upmodel!=null && upmodel.Any())
                    {
                        var upret= apiRoomBusiness.UpdateServerRoomStatus(upmodel);
                        // The flag is set to 1 only for the roomids that were sent, and only after
                        // the server reports success. On failure the rows keep isupflag 0 and are
                        // sent again on the next call.
                        if (upret.Success)
                        {
                            var roomids = roomInfols.Select(i => i.roomid);
                            Context.From<t_room_info>().Set(i=>i.isupflag,1).Where(i=>i.sid==CommBusiness.SID 
                            && i.spid==CommBusiness.SPID && roomids.Contains(i.roomid)).Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the query, the API call or the flag update is only logged, so
                // callers are never told the upload failed.
                Log4NetService.NotesToFile("批量更新房间信息失败" + ex.Message);
            }
        }

        /// <summary>
        /// 测试菜单连接插入房间数据
        /// </summary>
        /// <returns></returns>
        public bool InsertRoomList(List<t_room_info> listRoom)
        {
            listRoom = new List<t_room_info>();
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间1", roomid = "1"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间2", roomid = "2"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间3", roomid = "3"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间4", roomid = "4"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间5", roomid = "5"
            });
            listRoom.Add(new t_room_info()
            {
                bedqty = 2, name = "房间6", roomid = "6"
            });
            return DbHelper.DbContext.From<t_room_info>().Insert(listRoom) > 0;
        }

        public bool UpdateRoomOrder(t_room_order roomOrder)
        {
            if (roomOrder == null)
            {
                // A null order returns false without touching the database.
                return false;
            }
            // Acts as an upsert keyed on roomid under the current SID and SPID: an existing row is
            // updated, otherwise a new one is inserted.
            if (DbHelper.DbContext.From<t_room_order>().Exists(i => i.roomid == roomOrder.roomid && i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID))
            {
                return DbHelper.DbContext.From<t_room_order>().Update(roomOrder) > 0;
            }
            else
            {
                return DbHelper.DbContext.From<t_room_order>().Insert(roomOrder) > 0;
            }
        }

        public t_room_order GetRoomOrderByRoomId(string roomid)
        {
            DbContextBuilder builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var Context = new DbContext(builder))
            {
                Context.Open();
                // Reads through its own SQLite context, matching on roomid under the current SPID
                // and SID.
                return Context.From<t_room_order>().Where(i => i.roomid == roomid && i.spid == CommBusiness.SPID && i.sid
                == CommBusiness.SID).Single();
            }
        }

        /// <summary>
        /// 查询房间的床位列表
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public List<t_room_bedDto> GetRoomBedList(string roomid)
        {
            // Loads the bed rows of the room under the current SPID and SID and maps them to DTOs.
            return DtoMapper.Convert<t_room_bed, t_room_bedDto>(DbHelper.DbContext.From<t_room_bed>().Where(i => i.roomid == roomid && i.spid == CommBusiness.SPID && i.sid == CommBusiness.SID).Select().ToList());
        }
        /// <summary>
        /// 更新床位信息
        /// </summary>
        /// <param name="t_Room_BedDto"></param>
        public bool UpdateBed(t_room_bedDto t_Room_BedDto)
        {
            t_room_bed t_Room_Bed = DtoMapper.Convert<t_room_bedDto, t_room_bed>(t_Room_BedDto);
            return DbHelper.DbContext.From<t_room_bed>().Update(t_Room_Bed) > 0;

        }

        /// <summary>
        /// 根据房间ID查询单个房间信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public t_room_infoDto GetRoomInfoByRoomId(string roomid)
        {
            var sql = string.Format("select b.name as roomtypename,a.*from t_room_info a left join t_bi_room_type b on a.roomtypeid=b.roomtypeid and a.spid=b.spid where a.sid={0} and a.status=1 and a.stopflag=0 and a.roomid=@roomid ", CommBusiness.SID);
            IEnumerable<t_room_infoDto> list = DbHelper.DbContext.Query<t_room_infoDto>(sql, new { roomid });
            // Returns null for a missing, inactive (status not 1) or stopped room, because
            // FirstOrDefault gives null on an empty result.
            return list == null ? null : list.FirstOrDefault();
        }

        /// <summary>
        /// 更新房间保鲜时间和超时提醒时间
        /// </summary>
        /// <param name="roomtimingreminder"></param>
        /// <returns></returns>
        public bool UpdateRoomKeepTimeWarn(t_room_timingreminderDto roomtimingreminder)
        {
            t_room_timingreminder t = DtoMapper.Convert<t_room_timingreminderDto, t_room_timingreminder>(roomtimingreminder);
            // Existence is checked by roomid alone, whereas the get and delete methods below also
            // filter on CommBusiness.SID.
            if (DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Exists())
            {
                return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Update(t) > 0;
            }
            else
            {
                return DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomtimingreminder.roomid).Insert(t) > 0;
            }
        }

        /// <summary>
        /// 查询房间保鲜时间超时提醒
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public t_room_timingreminderDto GetRoomKeepTimeWarn(string roomid)
        {
            return  DtoMapper.Convert<t_room_timingreminder, t_room_timingreminderDto>(DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomid && i.sid == CommBusiness.SID).Single());            
        }

        /// <summary>
        /// 删除房间保鲜时间超时提醒
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public bool DeleteRoomKeepTimeWarn(string roomid)
        {
            // Returns false when this roomid has no reminder row under the current SID.
            return  DbHelper.DbContext.From<t_room_timingreminder>().Where(i => i.roomid == roomid && i.sid == CommBusiness.SID).Delete() > 0;
        }
    }
}
