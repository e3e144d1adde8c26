/*
 * Reads the current store's room types from the local SQLite database and returns them after a
 * fixed placeholder entry.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Data.SQLite;


namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 房间类型
    /// </summary>
    public class RoomTypeBusiness : IRoomTypeBusiness
    {
        /// <summary>
        /// 获取房间类型
        /// </summary>
        /// <returns></returns>
        public List<t_bi_room_type> GetRoomTypeList()
        {
            // Opens a fresh SQLite context for the call and disposes it when the using block ends.
            using (var db = new DbContext(new DbContextBuilder()
            {
                Connection = new SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLite
            }))
            {
                db.Open();
                List<t_bi_room_type> typelist = new List<t_bi_room_type>();
                // The placeholder "房间类型" with id "0" is always first, so the list is never empty
                // even when the store has no types.
                typelist.Add(new t_bi_room_type() { name = "房间类型", roomtypeid = "0" });

                // Only rows whose sid and spid match CommBusiness.SID and CommBusiness.SPID are
                // returned.
                IEnumerable<t_bi_room_type> types = db.From<t_bi_room_type>()
                    .Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID, true).Select();
                if (types != null)
                    typelist.AddRange(types);

                return typelist;
            }

        }
    }
}
