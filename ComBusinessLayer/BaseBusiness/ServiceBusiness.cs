/*
 * Handles the service catalog and the room service orders placed against it. Catalog queries
 * return DTOs mapped by DtoMapper, and InsertRoomOrderService turns a submitted order into
 * t_room_order_service rows. New rows start with servicestatus 0 and callbyappflag 1, which are
 * the values GetRoomOrderServices and GetNewRoomOrderServiceCount filter on.
 * UpdateRoomOrderServiceStatus moves a row to servicestatus 1, and DeleteRoomOrderService sets
 * status to 0 so the row drops out of both reads. Most calls use the shared DbHelper.DbContext,
 * while the count opens its own connection.
 */
using ComBusinessLayer.IBaseBusiness;
using Dapper;
using Models;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 服务业务
    /// </summary>
    public class ServiceBusiness : IServiceBusiness
    {
        /// <summary>
        /// 查询可选服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public List<t_service_infoDto> GetServiceList(string serviceName)
        {
            var predicate = ServiceHelper.PredicateBuilder.True<t_service_info>();
            // This assignment replaces the starting predicate with the base filter: current SID
            // and SPID, status 1 and stopflag 0.
            predicate = t => t.sid == CommBusiness.SID && t.spid == CommBusiness.SPID && t.status == 1 && t.stopflag == 0;
            // A null or blank serviceName adds no content filter, so every active service for the
            // store is returned.
            if (!string.IsNullOrWhiteSpace(serviceName))
            {
                predicate = ServiceHelper.PredicateBuilder.And(predicate, t => t.content.Contains(serviceName));
            }

            var list = DbHelper.DbContext.From<t_service_info>().Where(predicate).Select()?.ToList();
            if (list != null)
            {
                return DtoMapper.Convert<List<t_service_info>, List<t_service_infoDto>>(list);
            }
            return null;
        }

        public List<t_service_infoDto> GetServiceListByIds(IEnumerable<string> listserviceid)
        {
            // Matching is on serviceid alone, with no SID, SPID or status condition.
            var list = DbHelper.DbContext.From<t_service_info>().Where(t => listserviceid.Contains(t.serviceid)).Select()?.ToList();
            if (list != null)
            {
                return DtoMapper.Convert<List<t_service_info>, List<t_service_infoDto>>(list);
            }
            return null;
        }

        /// <summary>
        /// 插入客房商品点单
        /// </summary>
        /// <param name="serviceModel"></param>
        public bool InsertRoomOrderService(AddServiceDto serviceModel)
        {
            // A null or empty service list returns true without writing anything.
            if (serviceModel.servicelist == null || !serviceModel.servicelist.Any())
            {
                return true;
            }

            var lisModel = new List<t_room_order_service>();
            foreach (var item in serviceModel.servicelist)
            {
                // Each item becomes one row whose room comes from the order. servicestatus 0 marks
                // it as not yet delivered, and callbyappflag 1 makes it visible to
                // GetRoomOrderServices. It is counted as new only when item.status is 1.
                lisModel.Add(new t_room_order_service()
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
                    onlyid = item.onlyid,
                });
            }

            // Success means the insert reported more than zero affected rows.
            return DbHelper.DbContext.From<t_room_order_service>().Insert(lisModel) > 0;
        }

        /// <summary>
        /// 获取小程序点单
        /// </summary>
        /// <param name="cond"></param>
        public List<t_room_order_serviceDto> GetRoomOrderServices(queryConditionDto cond)
        {
            string sql = "select * from t_room_order_service where spid = @spid and sid = @sid and status = 1 and callbyappflag = 1 ";

            #region 时间范围
            // Both bounds are inclusive. They are passed as "yyyy-MM-dd HH:mm:ss" strings and
            // wrapped in SQLite datetime() for comparison.
            sql += " and createtime>= datetime(@startTime)";
            sql += " and createtime<= datetime(@endTime)";
            #endregion

            #region 条件
            // A type of -1 means any delivery state. Any other value filters on it, so type 0
            // returns only undelivered orders.
            if (cond.type != -1)
            {
                sql += " and servicestatus = @type";
            }
            #endregion
            var list = DbHelper.DbContext.Query<t_room_order_service>(sql, new
            {
                spid = CommBusiness.GetSPID(),
                sid = CommBusiness.GetSID(),
                startTime = cond.startTime.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = cond.endTime.ToString("yyyy-MM-dd HH:mm:ss"),
                type = cond.type
            }).ToList();
            if (list != null)
            {
                return DtoMapper.Convert<List<t_room_order_service>, List<t_room_order_serviceDto>>(list);
            }
            return null;
        }

        /// <summary>
        /// 标记送物
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool UpdateRoomOrderServiceStatus(int id)
        {
            // Marks an order as delivered by recording the current user as courier and the local
            // time as the courier time.
            return DbHelper.DbContext.ExecuteBool("update t_room_order_service set servicestatus=1, CourierID=@userid, CourierName=@username, CourierTime=@time where id=@id", new
            {
                userid = CommBusiness.systemParam.SysUserModel.userid,
                username = CommBusiness.systemParam.SysUserModel.name,
                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                id = id
            });
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteRoomOrderService(int id)
        {
            // The row is kept but set to status 0, which is a soft delete that also stamps the
            // updating user and time.
            return DbHelper.DbContext.ExecuteBool("update t_room_order_service set status=0, updateid=@userid, updatename=@username ,updatetime=@time where id=@id", new
            {
                userid = CommBusiness.systemParam.SysUserModel.userid,
                username = CommBusiness.systemParam.SysUserModel.name,
                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                id = id
            });

        }

        /// <summary>
        /// 获取新单数据
        /// </summary>
        /// <returns></returns>
        public int GetNewRoomOrderServiceCount()
        {
            // This method uses its own disposable connection instead of the shared
            // DbHelper.DbContext.
            using (var dbcontext = new DbContext(new DbContextBuilder
            {
                Connection = new SQLiteConnection(DbHelper.connectionString),
                DbContextType = DbContextType.SQLiteContext,
            }))
            {
                dbcontext.Open();
                // New orders are those with status 1 and servicestatus 0 for the current SID, with
                // no SPID condition. Matching rows are loaded and then counted, and a null result
                // yields 0.
                return dbcontext.From<t_room_order_service>().Where(t => t.status == 1 && t.servicestatus == 0 && t.sid == CommBusiness.SID).Select()?.Count() ?? 0;
            }
        }
    }
}
