/*
 * Queries t_about_detail rows joined to their t_about_master row for the current CommBusiness.SID
 * and SPID, with optional room and mobile filters. It can also set a master bill's status column
 * to 3.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    public class AboutBusiness : IAboutBusiness
    {
        public List<t_about_masterDto> GetAboutList(string roomName, string mobile, DateTime startDateTime, DateTime endDateTime)
        {
            // Both date bounds are inclusive. They are written into the SQL text with DateTime's
            // current-culture ToString, so the database must accept that format. The master's
            // createname and createtime come ahead of the * columns.
            string sql = "select b.createname,b.createtime,*from t_about_detail a " +
            $"left join t_about_master  b  on a.billid=b.billid  where b.sid={CommBusiness.SID} and b.spid={CommBusiness.SPID} and tostoretime<='{endDateTime}' and tostoretime>='{startDateTime}'";
            if (string.IsNullOrWhiteSpace(roomName) == false)
            {
                sql += " and a.roomname like @roomName";
            }
            if (string.IsNullOrWhiteSpace(mobile) == false)
            {
                sql += " and b.mobile like @mobile";
            }
            // Both LIKE parameters are always passed, wrapped as %value% for substring matching.
            // When a filter is blank, the SQL does not reference its parameter.
            var list = DbHelper.DbContext.Query<t_about_masterDto>(sql, new { roomName = "%" + roomName + "%", mobile = "%" + mobile + "%" });
            return list.ToList();
        }

        public bool SaveAboutMaster(t_about_masterDto masterDto)
        {

            return true;
        }

        public bool UpdateAboutStatus(string billid)
        {

            // Returns ExecuteBool's result for the update, which sets status 3 on every master row
            // with that billid.
            return DbHelper.DbContext.ExecuteBool("update t_about_master set status=3 where billid=@billid", new { billid });
        }
    }
}
