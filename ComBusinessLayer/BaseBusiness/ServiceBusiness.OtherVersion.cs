/*
 * Reads the service catalog and manages room service orders in SQLite. Catalog queries list active
 * services for the current store, optionally filtered by content text, or fetch services by id.
 * Orders are inserted from an AddServiceDto, listed by time range and status, and marked served
 * with the current user as courier. They are soft-deleted by setting status 0. New orders are
 * counted on a separate connection. Most methods share DbHelper.DbContext and take the store scope
 * from CommBusiness.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Data.SQLite;

namespace ComBusinessLayer.BaseBusiness
{
    public class ServiceBusiness : IServiceBusiness
    {
        public List<t_service_infoDto> GetServiceList(string serviceName)
        {
            var predicate = PredicateBuilder.True<t_service_info>();
            // Active means status 1 and stopflag 0. A non-blank serviceName adds a substring match
            // on content; a null or blank name returns all active services.
            predicate = i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1 && i.stopflag == 0;
            if (!string.IsNullOrWhiteSpace(serviceName))
            {
                predicate = predicate.And(i => i.content.Contains(serviceName));
            }
            // A null query result gives null; otherwise the entities are mapped to DTOs.
            var services = DbHelper.DbContext.From<t_service_info>().Where(predicate, true).Select()?.ToList();
            if (services != null)
                return DtoMapper.Convert<List<t_service_info>, List<t_service_infoDto>>(services);
            return null;
        }

        public List<t_service_infoDto> GetServiceListByIds(IEnumerable<string> listserviceid)
        {
            // Matches on serviceid only, with no sid or spid filter.
            var services = DbHelper.DbContext.From<t_service_info>().Where(i => listserviceid.Contains(i.serviceid), true).Select()?.ToList();
            if (services != null)
                return DtoMapper.Convert<List<t_service_info>, List<t_service_infoDto>>(services);
            return null;
        }

        public bool InsertRoomOrderService(AddServiceDto serviceModel)
        {
            // A null or empty service list counts as success without touching the database.
            if (serviceModel.servicelist == null || !serviceModel.servicelist.Any())
                return true;
            var service = new List<t_room_order_service>();
            foreach (var item in serviceModel.servicelist)
            {
                // Store ids come from CommBusiness and roomid from the parent model; content is
                // stored as servicename. New orders start with servicestatus 0 and callbyappflag
                // 1.
                service.Add(new t_room_order_service()
                {
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    bedid = item.bedid,
                    bedname = item.bedname,
                    roomid = serviceModel.roomid,
                    serviceid = item.serviceid,
                    servicename = item.content,
                    qty = item.qty,
                    createid = item.createid,
                    createname = item.createname,
                    createtime = item.createtime,
                    remark = item.remark,
                    servicestatus = 0,
                    callbyappflag = 1,
                    roomname = item.roomname,
                    status = item.status,
                    onlyid = item.onlyid
                });
            }
            // True when at least one row was inserted.
            return DbHelper.DbContext.From<t_room_order_service>().Insert(service) > 0;
        }

        public List<t_room_order_serviceDto> GetRoomOrderServices(queryConditionDto cond)
        {
            // The base filter is the current store, status 1 and callbyappflag 1. The time bounds
            // are added as datetime literals in yyyy-MM-dd HH:mm:ss form. A type of -1 means any
            // servicestatus; otherwise, for example, 0 adds "and servicestatus = 0".
            string sql = string.Format("select * from t_room_order_service where spid = {0} and sid = {1} and status = 1 and callbyappflag = 1 ", CommBusiness.GetSPID(), CommBusiness.GetSID());
            if (cond.startTime != null)
                sql += " and createtime>= datetime('" + cond.startTime.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            if (cond.endTime != null)
                sql += " and createtime<= datetime('" + cond.endTime.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            if (cond.type != -1)
                sql += " and servicestatus = " + cond.type.ToString();
            List<t_room_order_service> orderItems = DbHelper.DbContext.Query<t_room_order_service>(sql).ToList();
            if (orderItems != null)
                return DtoMapper.Convert<List<t_room_order_service>, List<t_room_order_serviceDto>>(orderItems);
            return null;
        }

        public bool UpdateRoomOrderServiceStatus(int id)
        {
            // Sets servicestatus to 1 and fills the courier fields from the current user and local
            // time, matching one row by id, with bound parameters.
            string sql = "update t_room_order_service set servicestatus=1, CourierID=@userid, CourierName=@username, CourierTime=@optime " +
                        "where id=@id";
            return DbHelper.DbContext.ExecuteBool(sql, new
            {
                userid = CommBusiness.systemParam.SysUserModel.userid,
                username = CommBusiness.systemParam.SysUserModel.name,
                optime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                id = id
            });
        }

        public bool DeleteRoomOrderService(int id)
        {
            // A soft delete. Setting status to 0 drops the row from GetRoomOrderServices and
            // GetNewRoomOrderServiceCount, which both require status 1.
            string sql = "update t_room_order_service set status=0, updateid=@userid, updatename=@username ,updatetime=@optime " +
                         "where id=@id";
            return DbHelper.DbContext.ExecuteBool(sql, new
            {
                userid = CommBusiness.systemParam.SysUserModel.userid,
                username = CommBusiness.systemParam.SysUserModel.name,
                optime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                id = id
            });
        }

        public int GetNewRoomOrderServiceCount()
        {
            // Uses its own connection and counts rows with status 1 and servicestatus 0 for the
            // current sid only; a null result gives 0.
            using (var db = new DbContext(new DbContextBuilder()
            {
                Connection = new SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLite
            }))
            {
                db.Open();
                int? count = db.From<t_room_order_service>()
                    .Where(i => i.status == 1 && i.servicestatus == 0 && i.sid == CommBusiness.SID, true).Select()?.Count();
                if (count != null)
                    return (int)count;
                return 0;
            }
        }
    }
}
