/*
 * Builds the floor list for the current site from the local SQLite database, with an all-floors
 * entry first.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using ComBusinessLayer.IBaseBusiness;
using Dapper;
using Models.DBModels;
using SeviceLayer;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 楼层业务类
    /// </summary>
    public class FloorBusiness : IFloorBusiness
    {
        public List<t_bi_floor> GetFloorList()
        {
            // Opens its own SQLite context for this call and disposes of it afterwards, instead of
            // using the shared DbHelper.DbContext.
            var builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var context = new DbContext(builder))
            {
                context.Open();
                var floorlist = new List<t_bi_floor>();
                // The entry with floorid "0" stands for all floors, so the list is never empty
                // even when no floors match.
                floorlist.Add(new t_bi_floor() { name = "全部楼层", floorid = "0" });
                var flist = context.From<t_bi_floor>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID).Select();
                if (flist != null)
                {
                    floorlist.AddRange(flist);
                }
                return floorlist;
            }
        }
    }
}
