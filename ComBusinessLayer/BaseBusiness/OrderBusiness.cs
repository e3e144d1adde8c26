/*
 * Reads and edits the local SQLite sale tables behind IOrderBusiness. It checks bill numbers,
 * gathers unsent sales with their child rows for upload, marks uploads, sums a cashier's shift,
 * sets project times and adjusts orders during refunds. Most methods go through the shared
 * DbHelper.DbContext, while GetUpLoadSaleInfo opens its own connection. Status 1 marks an active
 * sale throughout: CheckOrderNoIsExist, GetUpLoadSaleInfo, GetOBVINORSaleData and
 * UpdateOrderPayAfterStatus filter on it, and UpdateOrderPayAfterStatus sets it to 0. Setting
 * upflag to 1 through UpdateSaleMasterUpFlag is what removes a sale from later upload batches.
 */
using ComBusinessLayer.IBaseBusiness;
using Dapper;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace ComBusinessLayer.BaseBusiness
{
    public class OrderBusiness : IOrderBusiness
    {
        public bool CheckOrderNoIsExist(string billno)
        {
            // Only active rows of the current SID and SPID count, so the same billno in another
            // store, or in a row with status 0, does not register as existing.
            return DbHelper.DbContext.From<t_sale_master>().Exists(i => i.billno == billno && i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1);
        }

        public List<UploadSaleBillModel> GetUpLoadSaleInfo(bool auto)
        {
            try
            {
                // This is a private context on a new connection, disposed by the using block, so
                // the read does not run on the shared DbHelper.DbContext.
                var builder = new DbContextBuilder();
                builder.Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString);
                builder.DbContextType = DbContextType.SQLite;

                using (var context = new DbContext(builder))
                {
                    context.Open();
                    // Picks active sales not yet uploaded whose paystatus is 1 or 2, newest first.
                    // Here sid comes from CommBusiness.GetSID rather than the SID field used
                    // elsewhere.
                    string sql = @"select * from t_sale_master where status = 1 and upflag = 0 and (paystatus=1 or paystatus=2) and sid = " + CommBusiness.GetSID();
                    sql += " order by createtime desc ";
                    List<t_sale_master> master1 = context.Query<t_sale_master>(sql).ToList(); //销售单              

                    // Both cases, no pending sales and any exception, yield null rather than an
                    // empty list.
                    if (master1 == null || master1.Count <= 0)
                        return null;

                    List<UploadSaleBillModel> upbill = new List<UploadSaleBillModel>();

                    foreach (var item in master1)
                    {
                        // Each master costs seven further queries, one per child table, all keyed
                        // by its saleid.
                        var _t_sale_product = context.From<t_sale_product>().Where(i => i.saleid == item.saleid, true).Select().ToList();         //商品
                        var _t_sale_project = context.From<t_sale_project>().Where(i => i.saleid == item.saleid, true).Select().ToList();          //项目
                        var _t_sale_payway = context.From<t_sale_payway>().Where(i => i.saleid == item.saleid, true).Select().ToList();            //支付              
                        var _t_sale_room = context.From<t_sale_room>().Where(i => i.saleid == item.saleid, true).Select().ToList();                 //房间   
                        var _t_sale_handcard = context.From<t_sale_handcard>().Where(i => i.saleid == item.saleid, true).Select().ToList();        //手牌   
                        var _t_sale_bed = context.From<t_sale_bed>().Where(i => i.saleid == item.saleid, true).Select().ToList();                  //床位  
                        var _t_sale_service = context.From<t_sale_service>().Where(i => i.saleid == item.saleid, true).Select().ToList();          //服务   
                        // The upload model holds the master as a list, so the single row is
                        // wrapped in a one-element list.
                        var master = new List<t_sale_master>();
                        master.Add(item);
                        upbill.Add(new UploadSaleBillModel
                        {
                            id = item.id,
                            t_sale_bed = _t_sale_bed,
                            t_sale_handcard = _t_sale_handcard,
                            t_sale_master = master,
                            t_sale_payway = _t_sale_payway,
                            t_sale_product = _t_sale_product,
                            t_sale_project = _t_sale_project,
                            t_sale_room = _t_sale_room,
                            t_sale_service = _t_sale_service
                        });

                    }


                    return upbill;
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("获取要上传订单失败" + ex.Message);
                return null;
            }
        }

        public bool UpdateOrderStatus(string saleid)
        {
            var cmdText = @"update t_sale_master set paystatus = 1 where saleid=@saleid";
            return DbHelper.DbContext.ExecuteBool(cmdText, new SQLiteParameter[] { new SQLiteParameter("@saleid", saleid ?? "") });
        }

        /// <summary>
        /// 更新上传标记位
        /// </summary>
        /// <param name="ids"></param>
        public void UpdateSaleMasterUpFlag(string ids)
        {
            // ids is pasted verbatim into the IN list, so it must already be comma-separated row
            // ids like UploadSaleBillModel.id. For example, "3,7" marks rows 3 and 7 as uploaded.
            var cmdText = string.Format(@"update t_sale_master set upflag = 1 where id in ({0} )", ids);
            DbHelper.DbContext.Execute(cmdText);
        }
        /// <summary>
        /// 更新上传次数
        /// </summary>
        /// <param name="list"></param>
        public void UpdateSaleMasterUpLoadNums(string list)
        {
            // Adds one to each listed row on every call, counting uploads independently of upflag.
            // list takes the same comma-separated form as in UpdateSaleMasterUpFlag.
            var cmdText = string.Format(@"update t_sale_master set UpLoadNums = UpLoadNums + 1 where id in ({0} )", list);
            DbHelper.DbContext.Execute(cmdText);
        }

        public List<t_sale_masterDto> GetOBVINORSaleData(t_sale_obvinorDto info)
        {
            // Selects active, unrefunded sales of one cashier whose billdate lies in the
            // login-to-logout window, both ends included. The comparison relies on billdate being
            // stored in the same yyyy-MM-dd HH:mm:ss text format, which sorts in time order.
            var sql = @"select discountamt,amt,billflag,saletype,retailamt,roundamt from t_sale_master  where status = 1 and returnpay=0 and sid = " + info.sid + " and cashid = @operid" +
                "        and billdate >= '" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "'  and billdate <= '" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            return DbHelper.DbContext.Query<t_sale_masterDto>(sql, new SQLiteParameter[] { new SQLiteParameter("@operid", info.operid ?? "") }).ToList();
        }

        public bool UpdateOrder(RoomDetailsDto roomDetailsDto)
        {
            try
            {
                // Only type 0 updates anything; any other type goes straight to returning true.
                if (roomDetailsDto.type == 0)
                {
                    // A null time becomes an empty string and its update is skipped, so the stored
                    // value is kept and either end can change alone.
                    var starttime = roomDetailsDto.StartDateTime == null ? "" : roomDetailsDto.StartDateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    var endtime = roomDetailsDto.EndDateTime == null ? "" : roomDetailsDto.EndDateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (!string.IsNullOrWhiteSpace(starttime))
                    {
                        var sql = @"update t_sale_project set starttime='" + starttime + "' where billid=@billid";
                        DbHelper.DbContext.ExecuteBool(sql, new SQLiteParameter[] { new SQLiteParameter("@billid", roomDetailsDto.billid ?? "") });
                    }

                    if (!string.IsNullOrWhiteSpace(endtime))
                    {
                        var sql = @"update t_sale_project set endtime='" + endtime + "' where billid=@billid";
                        DbHelper.DbContext.ExecuteBool(sql, new SQLiteParameter[] { new SQLiteParameter("@billid", roomDetailsDto.billid ?? "") });
                    }
                }
                // True only means no exception occurred. The ExecuteBool results are discarded, so
                // a billid matching no rows still returns true.
                return true;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("更新订单信息失败" + ex.Message);
                return false;
            }
        }

        #region 退款支付方式修改
        public bool UpdateSalePayway(string saleMasterId, List<t_sale_paywayDto> paywayDtos)
        {
            try
            {
                var list = DtoMapper.Convert<t_sale_paywayDto, t_sale_payway>(paywayDtos);
                // This method only inserts. Payway rows already stored for the sale remain unless
                // DeleteSalePayway removed them first, and success means at least one row was
                // inserted.
                if (DbHelper.DbContext.From<t_sale_payway>().Insert(list) > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("UpdateSalePayway出错咯" + ex.Message);
                return false;
            }
        }
       
        /// <summary>
        /// 删除单据支付方式
        /// </summary>
        public bool DeleteSalePayway(string saleMasterId)
        {
            // Product and project lines are kept but moved to sid -1, while payway rows are
            // deleted outright.
            DbHelper.DbContext.From<t_sale_product>().Set(j => j.sid, -1, true).Where(i=>i.saleid == saleMasterId, true).Update();
            DbHelper.DbContext.From<t_sale_project>().Set(j => j.sid, -1, true).Where(i => i.saleid == saleMasterId, true).Update();
            // The result reflects only the payway delete, so a sale without payway rows returns
            // false even though the two updates above ran.
            return DbHelper.DbContext.From<t_sale_payway>().Where(i => i.saleid == saleMasterId, true).Delete() > 0;
        }
        #endregion

        #region 退款修改主单标记
        public void UpdateOderReturnpay(string saleid, int state)
        {
            // Any nonzero state drops the order from GetOBVINORSaleData, which keeps only returnpay 0.
            var cmdText = string.Format(@"update t_sale_master set returnpay = {0} where saleid=@saleid", state);
            // Because state is an int, formatting it into the SQL inlines only a number. A null
            // saleid becomes an empty string.
            DbHelper.DbContext.ExecuteBool(cmdText, new SQLiteParameter[] { new SQLiteParameter("@saleid", saleid ?? "") });
        }
        #endregion

        #region 退款用修改原单状态
        public void UpdateOrderPayAfterStatus(string saleid)
        {
            // A sale that is missing, already inactive, or under another SID or SPID is left
            // untouched, and nothing is logged.
            if (DbHelper.DbContext.From<t_sale_master>().Exists(i => i.saleid == saleid && i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1))
            {
                // Setting status 0 also drops the sale from the upload batch, the shift summary
                // and the billno check, since all of them require status 1.
                var cmdText = @"update t_sale_master set status = 0 where saleid=@saleid";
                if (DbHelper.DbContext.ExecuteBool(cmdText, new SQLiteParameter[] { new SQLiteParameter("@saleid", saleid ?? "") }))
                {
                    Log4NetService.NotesToFile("退款后修改原单saleid" + saleid + "成功");
                }
                else
                {
                    Log4NetService.NotesToFile("退款后修改原单saleid" + saleid + "失败");
                }
            }
        }
        #endregion
    }
}
