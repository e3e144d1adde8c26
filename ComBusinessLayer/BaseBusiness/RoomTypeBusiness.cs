/*
 * Builds the room-type list for a picker, with a label-only placeholder row first and then the
 * room types stored for the current SID and SPID. Each call opens its own SQLite connection and
 * releases it when the query ends.
 */
using ComBusinessLayer.IBaseBusiness;
using Dapper;
using Models.DBModels;
using SeviceLayer;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 房型业务
    /// </summary>
   public class RoomTypeBusiness : IRoomTypeBusiness
    {
        /// <summary>
        /// 获取房型信息
        /// </summary>
        /// <returns></returns>
        public List<t_bi_room_type> GetRoomTypeList()
        {
            // A fresh connection is built from DbHelper.connectionString and disposed by the using
            // block, so no shared context state is involved.
            using (var dbcontext = new DbContext(new DbContextBuilder
            {
                Connection = new SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLiteContext,
            }))
            {
                dbcontext.Open();
                var list = new List<t_bi_room_type>();
                // The placeholder row always has roomtypeid "0". A chescardflag of 0 gives the
                // room label, and any other value gives the table label.
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    list.Add(new t_bi_room_type() { name = "房间类型", roomtypeid = "0" });
                }
                else
                {
                    list.Add(new t_bi_room_type() { name = "桌台类型", roomtypeid = "0" });
                }

                var list1 = dbcontext.From<t_bi_room_type>().Where(t => t.sid == CommBusiness.SID && t.spid == CommBusiness.SPID).Select();
                // Stored rows are appended after the placeholder, so the list is never empty; with
                // no stored rows only the placeholder is returned.
                if (list1 != null)
                {
                    list.AddRange(list1);
                }
                return list;
            }
        }
    }
}
