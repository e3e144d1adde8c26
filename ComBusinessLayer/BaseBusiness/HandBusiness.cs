/*
 * Queries and updates hand card records in the local database, and pushes card statuses that have
 * not yet been uploaded to the server through ApiHandCardBusiness. Queries are scoped by
 * CommBusiness.SID, and most are also scoped by SPID. The "0" entry from GetHandTypeList is the
 * typeid that GetHandList ignores, so choosing all types drops the type filter. The isupflag
 * column marks upload state: 0 means pending, and UpdateServeHandCardStatus sets it to 1 once the
 * server accepts the batch.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Dapper;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;

namespace ComBusinessLayer.BaseBusiness
{
    public class HandBusiness : IHandBusiness
    {
        /// <summary>
        /// Each HandBusiness instance creates its own API client, which only
        /// UpdateServeHandCardStatus uses.
        /// </summary>
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        public List<t_handcard_infoDto> GetHandList(string typeid, string handcardno, string status)
        {
            // SID is written into the SQL text, while the optional filters are added as named
            // parameters. The joined type table supplies b.name as typename.
            var sql = string.Format(@"select b.name as typename,* from t_handcard_info a left join t_bi_handcard_type 
            b on a.handcardtypeid=b.handcardtypeid and a.sid=b.sid where a.sid={0} and a.status=1 ", CommBusiness.SID);
            // A typeid of "0" is the all-types choice and adds no filter.
            if (!string.IsNullOrWhiteSpace(typeid) && typeid != "0")
            {
                sql += " and a.handcardtypeid=@typeid";
            }
            if (!string.IsNullOrWhiteSpace(handcardno))
            {
                sql += " and a.handcardno like @handcardno";
            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                // Status "2" selects settled cards by stopflag 1, whatever their handcardstatus.
                // Any other value matches handcardstatus among cards with stopflag 0.
                if (status == "2")//已结算
                {
                    sql += " and stopflag=1 ";
                }
                else
                {
                    sql += " and handcardstatus=@status and stopflag=0 ";
                }

            }
            // handcardno is wrapped in % for a substring match, so "12" matches "A120". Parameters
            // the SQL text does not name are passed along unused.
            return DbHelper.DbContext.Query<t_handcard_infoDto>(sql, new { typeid, handcardno = "%" + handcardno + "%", status }).ToList();
        }

        /// <summary>
        /// 获取本地手牌信息
        /// </summary>
        /// <returns></returns>
        public List<t_handcard_infoDto> GetHandList()
        {
            // Returns every card with status 1 and stopflag 0 for the site, with no SPID filter.
            return DbHelper.DbContext.From<t_handcard_info>().Where(i => i.status == 1 && i.stopflag == 0 && i.sid == CommBusiness.SID).
                                       Select().ToList().Convert<List<t_handcard_info>, List<t_handcard_infoDto>>();
        }

        /// <summary>
        /// 手牌类型列表
        /// </summary>
        /// <returns></returns>
        public List<t_bi_handcard_typeDto> GetHandTypeList()
        {
            var list = new List<t_bi_handcard_type>();
            // Puts a "0" all-types entry ahead of the real types before mapping to DTOs.
            list.Add(new t_bi_handcard_type { name = "全部类型", handcardtypeid = "0" });
            var typelist = DbHelper.DbContext.From<t_bi_handcard_type>().Where(i => i.sid == CommBusiness.SID).Select().ToList();
            if (typelist != null && typelist.Any())
            {
                list.AddRange(typelist);
            }
            return list.Convert<List<t_bi_handcard_type>, List<t_bi_handcard_typeDto>>();
        }

        /// <summary>
        /// 更新手牌状态
        /// </summary>
        /// <param name="handcardinfo"></param>
        /// <returns></returns>
        public bool UpdateHandCardStatus(t_handcard_infoDto handcardinfo)
        {
            var dbmodel = handcardinfo.Convert<t_handcard_infoDto, t_handcard_info>();
            // Updates the row that matches the DTO's handcardid within the current SID and SPID;
            // returns true when at least one row changed.
            return DbHelper.DbContext.From<t_handcard_info>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.handcardid == dbmodel.handcardid).Update(dbmodel) > 0;
        }
        /// <summary>
        /// 根据手牌ID修改状态
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool UpdateHandCardStatusById(string handcardid, int status)
        {
            // status is an int written into the SQL text, while handcardid goes in as a parameter.
            var sql = string.Format(@"update t_handcard_info set handcardstatus={0} where handcardid=@handcardid and sid={1}", status, CommBusiness.SID);
            return DbHelper.DbContext.ExecuteBool(sql, new { handcardid });
        }

        /// <summary>
        /// 操作本地手牌
        /// </summary>
        /// <param name="handcard"></param>
        /// <returns></returns>
        public bool UpdateLocalHandCard(t_handcard_local_info handcard)
        {
            if (handcard == null)
            {
                return false;
            }
            // Updates when a matching local row exists and inserts otherwise; both paths return
            // true only when a row was affected.
            if (DbHelper.DbContext.From<t_handcard_local_info>().Exists(i => i.handcardid == handcard.handcardid && CommBusiness.SID == handcard.sid && CommBusiness.SPID == handcard.spid))
            {
                return DbHelper.DbContext.From<t_handcard_local_info>().Update(handcard) > 0;
            }
            else
            {
                return DbHelper.DbContext.From<t_handcard_local_info>().Insert(handcard) > 0;
            }
        }
        public t_handcard_local_info GetHandCardByHandCardId(string handcardid)
        {
            // Uses its own SQLite context, which is closed when the method returns.
            var builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var context = new DbContext(builder))
            {
                context.Open();
                return context.From<t_handcard_local_info>().Where(i => i.handcardid == handcardid && i.spid == CommBusiness.SPID && i.sid == CommBusiness.SID).Single();
            }

        }
        /// <summary>
        /// 批量更新本地手牌到服务器
        /// </summary>
        public void UpdateServeHandCardStatus()
        {
            try
            {
                // In offline mode the upload is skipped entirely.
                if (!CommBusiness.systemParam.IsOnline)
                {
                    return;
                }
                var builder = new DbContextBuilder();
                builder.Connection = new SQLiteConnection(DbHelper.connectionString);
                builder.DbContextType = DbContextType.SQLite;
                using (var context = new DbContext(builder))
                {
                    context.Open();
                    // isupflag 0 marks rows whose status has not yet reached the server.
                    var list = context.From<t_handcard_info>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.isupflag == 0).Select();
                    var handcardlist = list?.Select(i => new { handcardstatus = i.handcardstatus, handcardid = i.handcardid });
                    if (handcardlist == null || !handcardlist.Any())
                    {
                        return;
                    }
                    // Only the status and id of each pending card are sent.
                    var res = apiHandCardBusiness.UpdateHandcardStatus(handcardlist);
                    if (res.Success)
                    {
                        // Once the server accepts the batch, the same ids are set to isupflag 1 so
                        // the next run skips them. On failure they stay at 0 and are picked up
                        // again next time.
                        var handcardids = list.Select(i => i.handcardid);
                        context.From<t_handcard_info>().Set(i => i.isupflag, 1).Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && handcardids.Contains(i.handcardid)).Update();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is logged and swallowed, so a failed sync never reaches the caller.
                Log4NetService.NotesToFile("批量更新手牌信息失败" + ex.Message);
            }
        }

        /// <summary>
        /// 获取手牌信息
        /// </summary>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        public t_handcard_infoDto GetLDHandCardCountById(string handcardid)
        {
            // Looks up one card with status 1 and stopflag 0 by handcardid and returns it as a
            // DTO.
            return DbHelper.DbContext.From<t_handcard_info>().Where(i => i.status == 1 && i.stopflag == 0 && i.sid == CommBusiness.SID && i.handcardid == handcardid).Single().Convert<t_handcard_info, t_handcard_infoDto>();
        }
        /// <summary>
        /// 获取手牌信息
        /// </summary>
        /// <param name="locknum"></param>
        /// <returns></returns>
        public t_handcard_infoDto GetHandCardCountByLocknum(string locknum)
        {
            // The same lookup, keyed by locknum instead of handcardid.
            return DbHelper.DbContext.From<t_handcard_info>().Where(i => i.status == 1 && i.stopflag == 0 && i.sid == CommBusiness.SID && i.locknum == locknum).Single().Convert<t_handcard_info, t_handcard_infoDto>();
        }
    }
}
