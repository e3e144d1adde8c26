/*
 * Reads and updates booking records for the current store, kept as a master table with detail
 * rows. The store is chosen by CommBusiness.SID and CommBusiness.SPID. GetAboutList builds one SQL
 * string and runs it through DbContext. UpdateAboutStatus sets a booking's status column to 3.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using static SeviceLayer.DbHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    public class AboutBusiness : IAboutBusiness
    {
        public List<t_about_masterDto> GetAboutList(string roomName, string mobile, DateTime startDateTime, DateTime endDateTime)
        {
            string sql = "select b.createname,b.createtime,*from t_about_detail a "+ 
              string.Format("left join t_about_master  b  on a.billid=b.billid  where b.sid={0} and b.spid={1} and tostoretime<='{2}' and tostoretime>='{3}'", CommBusiness.SID, CommBusiness.SPID, endDateTime, startDateTime);

            // Each filter is added to the SQL only when its argument has text. Both wildcard
            // parameters are still passed either way, wrapped in % so they match as substrings. A
            // blank argument just leaves its placeholder out of the query.
            if (!string.IsNullOrWhiteSpace(roomName))
            {
                sql = sql + " and a.roomname like @roomName";
            }
            if (!string.IsNullOrWhiteSpace(mobile))
            {
                sql = sql + " and b.mobile like @mobile";
            }

            return DbContext.Query<t_about_masterDto>(sql, new { roomName = "%" + roomName + "%", mobile = "%" + mobile + "%" }).ToList();
        }

        public bool SaveAboutMaster(t_about_masterDto masterDto)
        {
            return true;
        }

        public bool UpdateAboutStatus(string billid)
        {
            return DbContext.ExecuteBool("update t_about_master set status=3" +
                                         " where billid=@billid", new { billid });
        }
    }
}
