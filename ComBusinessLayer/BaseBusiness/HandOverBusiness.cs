/*
 * Builds, saves, uploads and prints a cashier's shift handover record. InitOBVINOR fills a header
 * from the session and the operator's t_sale_login row. SetOBVINORData then reads sale payments
 * and member money movements inside the logintime..logouttime window into per-type, per-payment
 * rows and header totals. SaveOBVINORInfo writes the header and then the rows, removes the header
 * again if the rows fail, and on success deletes the login row so that
 * CheckAfterHandOverFirstLoginTime starts a new window at the next login. The print methods turn a
 * header and its rows into fixed-width text lines, and they share the static column widths
 * namelength and amtlength, which each call overwrites.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Models.DBModels;
using Models.DtoModels;
using Models.Extensions;
using SeviceLayer;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Reads t_sale_login, t_sale_master, t_sale_payway, t_bi_payway, t_vip_money_detail_pc and
    /// t_halfdraw_flow, and writes t_sale_obvinor, t_sale_obvinor_detail and t_sale_login, always
    /// scoped to the current store id from CommBusiness.
    /// </summary>
    public class HandOverBusiness : IHandOverBusiness
    {
        /// <summary>
        /// Only SetOBVINORData uses this, to load the sale master rows behind the counts, discount
        /// and return totals.
        /// </summary>
        private IOrderBusiness orderBusiness = new OrderBusiness();
        /// <summary>
        /// Only GetOBVINORFlowSaleSQL reads this, for the return flag that decides whether returned
        /// bills get their own itype.
        /// </summary>
        private IParamBusiness paramBusiness = new ParamBusiness();

        //交班单信息
        public t_sale_obvinorDto InitOBVINOR()
        {
            t_sale_obvinorDto info = new t_sale_obvinorDto();
            // GetSaleLogin returns null when the operator has no login row. An empty DTO stands
            // in, so logintime is default(DateTime) and dutyamt is zero, and the logintime line
            // below handles that.
            t_sale_loginDto loginInfo = GetSaleLogin();
            if (loginInfo == null)
            {
                loginInfo = new t_sale_loginDto();
            }

            // The store, flow id and flow number set here are stamped onto every detail row later,
            // so they must be set before SetOBVINORData or SaveOBVINORInfo runs.
            info.sid = CommBusiness.GetSID();
            info.spid = CommBusiness.GetSPID();
            info.flowid = CommBusiness.GetVarcharPrimaryID();
            info.flowno = GetFLowNo();
            info.operid = CommBusiness.GetLoginUserId();
            info.opercode = CommBusiness.systemParam.SysUserModel.code;
            // When POSpcusercodeShow is 1 the operator code is stored as the display name. Any
            // other value stores the real name.
            if(CommBusiness.POSpcusercodeShow == 1)
            {
                info.opername = CommBusiness.systemParam.SysUserModel.code;
            }
            else
            {
                info.opername = CommBusiness.systemParam.SysUserModel.name;
            }

            // With no recorded login time the window starts at 2020-01-01 instead of year 1. The
            // flow queries still compare against a real date string and take in every bill since
            // then.
            info.logintime = loginInfo.logintime == default(DateTime) ? Convert.ToDateTime("2020-01-01") : loginInfo.logintime;
            // The window strings are formatted to whole seconds and compared with <=. One extra
            // second makes bills stamped in the current second fall inside the window.
            info.logouttime = CommBusiness.GetNow().AddSeconds(1);
            info.machno = CommBusiness.GetMachNo();

            // The float carried from login is added into payableamt later in SetOBVINORData.
            info.dutyamt = loginInfo.dutyamt;

            return info;
        }

        //根据登录信息
        public t_sale_loginDto GetSaleLogin()
        {
            // Matches the login row on store, sp id and the logged-in user id. It is mapped to a
            // DTO when found and yields null otherwise, and InitOBVINOR relies on that null.
            t_sale_login dbInfo = DbHelper.DbContext.From<t_sale_login>().Where(i => i.sid == CommBusiness.GetSID() && i.spid == CommBusiness.GetSPID() && i.operid == CommBusiness.systemParam.SysUserModel.userid).Single();
            if (dbInfo != null)
            {
                return DtoMapper.Convert<t_sale_login, t_sale_loginDto>(dbInfo);
            }
            else
            {
                return null;
            }
        }

        //生成交班流水单号
        public string GetFLowNo()
        {
            int flowno = 0;
            // Reads the last four characters of the newest flow number created today for this
            // store. The filter is on sid and date only, so the counter is shared by all machines
            // of the store.
            string sql = string.Format("select substr(flowno,-4) from t_sale_obvinor where sid = {0} and date(createtime) = '{1}' order by createtime desc limit 1", CommBusiness.GetSID(), DateTime.Now.ToString("yyyy-MM-dd"));
            object result = DbHelper.DbContext.ExecuteScalar<object>(sql);
            if (result != null)
            {
                // The four-character suffix is parsed as an integer, for example "0007" gives 7.
                // With no handover yet today the result is null and the counter stays 0.
                flowno = Convert.ToInt32(result);
            }
            // The next number is one past the last, so 7 becomes 8 and a first handover of the day
            // gets 1.
            flowno++;


            // The number is "CC", the trimmed store code, the machine number, the date as yyMMdd
            // and the counter padded to four digits. For example counter 8 on 5 March of year 25
            // ends in "2503050008".
            return "CC" + CommBusiness.systemParam.StoreInfo.code.Trim() + CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMdd") + flowno.ToString().PadLeft(4, '0');
        }

        //获取交班流水档统计  注意传入为上次班结束后的需要生成的交班汇总数据
        public List<t_sale_obvinor_detailDto> GetOBVINORFlowSummaryData(t_sale_obvinorDto info)
        {
            List<t_sale_obvinor_detailDto> list = new List<t_sale_obvinor_detailDto>();

            //消费流水
            string saleFlowStr = GetOBVINORFlowSaleSQL(info);
            //会员流水
            string vipFlowStr = GetOBVINORFlowVIPSQL(info);

            // Same union as GetOBVINORFlowData, but grouped without itype, so each payment method gets
            // one row across sales and member flows.
            string sqlstr = string.Format("select t.paywayid, t.payway, t.handoverflag as payflag,  cast(sum(t.saleamt) as double) as saleamt, cast(sum(t.giveamt) as double) as giveamt  from ({0} union all {1}) as t ", saleFlowStr, vipFlowStr);
            // HAVING drops any payment method whose total over the window is zero or negative, for
            // example one whose sales were fully refunded. The summary therefore lists only
            // methods with a positive net amount.
            sqlstr += " group by t.paywayid, t.payway, t.handoverflag HAVING  sum(t.saleamt)>0 ";
            sqlstr += " order by t.paywayid, t.payway, t.handoverflag ";
            return DbHelper.DbContext.Query<t_sale_obvinor_detailDto>(sqlstr).ToList();

        }

        //获取消费统计SQL
        private string GetOBVINORFlowSaleSQL(t_sale_obvinorDto info)
        {
            // With ReturnFlag "1", rows whose bill has billflag 1 get itype 10 and all other sale
            // rows get itype 1, so those bills form a separate group. With any other value every
            // sale row is itype 1.
            string returnFlag = paramBusiness.GetParameter(Constants.ReturnFlag);
            string billflagStr = "";
            if (returnFlag == "1")
            {
                billflagStr = "case billflag when 1 then 10 else 1 end ";
            }
            else
            {
                billflagStr = "1";
            }

            // Each payment line is converted as rramt divided by the payment method's rate,
            // rounded to two places. For example rramt 100 at rate 0.5 gives 200.00. Only masters
            // with status 1, active payment methods of this spid, this cashier and billdate inside
            // the inclusive window count, and saleid is carried so counts can be taken per bill.
            string sqlstr = "select  " + billflagStr + "  as itype, " +
              "              b.payid as paywayid, c.name as payway, c.handoverflag, round(b.rramt/c.rate , 2) as saleamt, 0 as giveamt, a.saleid from t_sale_master a, t_sale_payway b, t_bi_payway c where a.saleid = b.saleid and a.status = 1 and b.payid = c.payid and c.spid=" + info.spid.ToString() + " and c.status = 1" +
              "        and a.sid = " + info.sid.ToString() + " and a.cashid = '" + EscapeSqlText(info.operid) + "' " +
              "        and a.billdate >= '" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
              "  and a.billdate <= '" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "'";

            return sqlstr;
        }

        //获取会员统计SQL
        private string GetOBVINORFlowVIPSQL(t_sale_obvinorDto info)
        {
            // Member movement types are remapped 1→2, 2→3, 3→4, 4→5 and 5→4, and 6, 7, 8 and any
            // other value pass through unchanged, so source types 3 and 5 land in the same group
            // 4. Both amount and gift amount are divided by the rate, and each movement's own id
            // stands in as saleid, so every movement counts as one transaction.
            string sqlstr = " select (case a.itype when '1' then '2' when '2' then '3' when '3' then '4' when '4' then '5' when '5' then '4' when '6' then '6'  when '7' then '7' when '8' then '8' else a.itype end) as itype," +
              "               a.payid as paywayid, b.name as payway, b.handoverflag, round(a.rramt/b.rate , 2) as saleamt, round(a.giveamt/b.rate , 2) as giveamt, a.id as saleid from t_vip_money_detail_pc a, t_bi_payway b " +
              "  where a.payid = b.payid" +
              "        and a.sid = " + info.sid.ToString() + " and a.operid = '" + EscapeSqlText(info.operid) + "' " +
              "        and a.createtime >= '" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
              "  and a.createtime <= '" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "'";

            return sqlstr;
        }

        //设置交班数量及金额
        public void SetOBVINORData(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowList)
        {
            // Empties the caller's bound collection before refilling it, so repeated calls do not
            // duplicate rows.
            OBVINORFlowList?.Clear();

            // Rows come grouped by itype and payment method. Each is stamped with the header's
            // flow id, flow number, store and sp id so the rows can be saved as they are.
            List<t_sale_obvinor_detailDto> list = GetOBVINORFlowData(info);
            foreach (var item in list)
            {
                item.flowid = info.flowid;
                item.flowno = info.flowno;
                item.sid = info.sid;
                item.spid = info.spid;

                OBVINORFlowList.Add(item);
            }


            // The sale masters for the same shift are used only for counts and totals. Bills with
            // |billflag| equal to 1 are treated as returns and the rest as sales. For example
            // billflags 0, 1, -1, 0 give salecnt 2 and returncnt 2.
            List<t_sale_masterDto> lstDbInfo = orderBusiness.GetOBVINORSaleData(info);
            info.salecnt = lstDbInfo.FindAll(c => Math.Abs(c.billflag) != 1).Count();

            // Under AmountHandleType "0", rows whose payment method is PAY_REMOVEZERO are left out
            // of the received total. For example rows of 100.00 and 0.50, the second being
            // PAY_REMOVEZERO, give saleamt 100.00. Under any other type every row is summed.
            if (CommBusiness.systemParam.AmountHandleType == "0")
            {
                if (list.Where(c => c.paywayid == Constants.PAY_REMOVEZERO).Count() > 0)
                {
                    info.saleamt = list.FindAll(c => c.paywayid != Constants.PAY_REMOVEZERO).Sum(c => c.saleamt);
                }
                else
                {
                    info.saleamt = list.Sum(c => c.saleamt);
                }

            }
            else
            {
                info.saleamt = list.Sum(c => c.saleamt);
            }

            // The row payableamt values are summed as they stand on the DTOs, and info.halfdraw is
            // whatever the caller placed on the header. For example payable 500, halfdraw 200 and
            // dutyamt 100 give 400.
            info.payableamt = list.Sum(c => c.payableamt) - info.halfdraw + info.dutyamt;  //减去半日流水，加上班备用金


            // Discounts are summed over all masters in the window, returns included.
            info.discountamt = lstDbInfo.Sum(c => c.discountamt);


            info.returncnt = lstDbInfo.FindAll(c => Math.Abs(c.billflag) == 1).Count();
            // Return bill amounts are summed, rounded to two places and made positive, so -35.456
            // becomes -35.46 and is stored as 35.46.
            info.returnamt = Math.Abs(Math.Round(lstDbInfo.FindAll(c => Math.Abs(c.billflag) == 1).Sum(c => c.amt), 2));
        }


        //计算当前班的半日流水
        private decimal GetHalfDrawAmout(t_sale_obvinorDto info)
        {
            decimal drawamt = 0;

            // Sums t_halfdraw_flow amounts for this cashier and store inside the same inclusive
            // window the flow queries use.
            string sqlstr = "select sum(amt) from t_halfdraw_flow a where a.sid = " + info.sid.ToString() + " and a.cashid = '" + EscapeSqlText(info.operid) + "' " +
                  "        and a.createtime >= '" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                  "  and a.createtime <= '" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "'";


            // A null scalar leaves the result at 0.
            object result = DbHelper.DbContext.ExecuteScalar<object>(sqlstr);
            if (result != null)
            {
                drawamt = Convert.ToDecimal(result);
            }

            return drawamt;
        }

        //获取交班流水档统计
        private List<t_sale_obvinor_detailDto> GetOBVINORFlowData(t_sale_obvinorDto info)
        {
            List<t_sale_obvinor_detailDto> list = new List<t_sale_obvinor_detailDto>();

            //消费流水
            string saleFlowStr = GetOBVINORFlowSaleSQL(info);
            //会员流水
            string vipFlowStr = GetOBVINORFlowVIPSQL(info);

            // Unlike GetOBVINORFlowSummaryData, this groups by itype too and has no HAVING, so zero
            // and negative lines are kept. salecnt counts distinct bills per group.
            string sqlstr = string.Format("select t.itype, t.paywayid, t.payway, t.handoverflag as payflag, cast(sum(t.saleamt) as double) as saleamt, cast(sum(t.giveamt) as double) as giveamt, count(distinct saleid) as salecnt from ({0} union all {1}) t", saleFlowStr, vipFlowStr);

            // Rows are grouped per itype as well as per payment method, so one method used for
            // both sales and member top-ups yields separate rows. The order by itype then payment
            // id is the order in which the print code expects its groups.
            sqlstr += " group by t.itype, t.paywayid, t.payway, t.handoverflag ";
            sqlstr += " order by t.itype, t.paywayid, t.payway, t.handoverflag ";
            return DbHelper.DbContext.Query<t_sale_obvinor_detailDto>(sqlstr).ToList();
        }

        //保存交班单信息
        public BusinessResult SaveOBVINORInfo(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> flowList)
        {
            // Stamps the header keys again so rows the caller edited or built without
            // SetOBVINORData still carry this header's flow id.
            if (flowList != null && flowList.Any())
            {
                foreach (t_sale_obvinor_detailDto item in flowList)
                {
                    item.flowid = info.flowid;
                    item.flowno = info.flowno;
                    item.sid = info.sid;
                    item.spid = info.spid;
                }
            }

            // The header is written first. If that fails nothing else is touched and the login row
            // stays, so the same shift window can be handed over again.
            if (!SaveOBVINORMasterInfo(info))
            {
                return new BusinessResult(false, "交班单保存失败");
            }

            // If the rows fail, the header just written is deleted by flow id so no header is left
            // without its rows. The login row is kept in this case too.
            if (!SaveOBVINORDetailInfo(flowList))
            {
                DeleteOBVINORData(info.flowid);
                return new BusinessResult(false, "交班款项保存失败");
            }

            // The login row is deleted only after both inserts succeed. The next login then
            // records a new login time, which becomes the start of the next shift window.
            DeleteSaleLogin(info.operid);

            return new BusinessResult(true, "");
        }

        //保存交班单基本信息
        private bool SaveOBVINORMasterInfo(t_sale_obvinorDto info)
        {

            t_sale_obvinor dbInfo = DtoMapper.Convert<t_sale_obvinorDto, t_sale_obvinor>(info);
            // The DTO is mapped to the table entity and inserted. Success means at least one row
            // was reported as inserted.
            return DbHelper.DbContext.From<t_sale_obvinor>().Insert(dbInfo) > 0;
        }

        //保存交班款项信息
        private bool SaveOBVINORDetailInfo(ObservableCollection<t_sale_obvinor_detailDto> list)
        {

            // A null or empty row list counts as success, so a shift with no payments still saves
            // its header.
            if (list == null || list.Count <= 0)
            {
                return true;
            }

            // One parameterised insert statement is run with one parameter array per row.
            string sqlstr = "insert into t_sale_obvinor_detail (sid,spid,flowid,flowno,paywayid,payway,saleamt,payableamt,payamt,itype,remark,payflag,giveamt,salecnt,billnum)" +
                " values (@sid,@spid,@flowid,@flowno,@paywayid,@payway,@saleamt,@payableamt,@payamt,@itype,@remark,@payflag,@giveamt,@salecnt,@billnum)";

            List<System.Data.SQLite.SQLiteParameter[]> sqlpms = new List<System.Data.SQLite.SQLiteParameter[]>();

            foreach (t_sale_obvinor_detailDto item in list)
            {
                // Null remarks are written as empty strings, and billnum is given the same value
                // as salecnt.
                System.Data.SQLite.SQLiteParameter[] para = new System.Data.SQLite.SQLiteParameter[] {
                     new System.Data.SQLite.SQLiteParameter("@sid", item.sid ),
                     new System.Data.SQLite.SQLiteParameter("@spid", item.spid ),
                     new System.Data.SQLite.SQLiteParameter("@flowid", item.flowid ),
                     new System.Data.SQLite.SQLiteParameter("@flowno", item.flowno ),
                     new System.Data.SQLite.SQLiteParameter("@paywayid", item.paywayid ),
                     new System.Data.SQLite.SQLiteParameter("@payway", item.payway ),
                     new System.Data.SQLite.SQLiteParameter("@saleamt", item.saleamt ),
                     new System.Data.SQLite.SQLiteParameter("@payableamt", item.payableamt ),
                     new System.Data.SQLite.SQLiteParameter("@payamt", item.payamt ),
                     new System.Data.SQLite.SQLiteParameter("@itype", item.itype ),
                     new System.Data.SQLite.SQLiteParameter("@remark", item.remark == null ? "" : item.remark ),
                     new System.Data.SQLite.SQLiteParameter("@payflag", item.payflag ),
                     new System.Data.SQLite.SQLiteParameter("@giveamt", item.giveamt ),
                     new System.Data.SQLite.SQLiteParameter("@salecnt", item.salecnt ),
                     new System.Data.SQLite.SQLiteParameter("@billnum", item.salecnt )
            };

                sqlpms.Add(para);
            }

            return DbHelper.DbContext.Execute(sqlstr, sqlpms) > 0;
        }

        public void DeleteOBVINORData(string flowid)
        {
            List<System.Data.SQLite.SQLiteParameter[]> sqlpms = new List<System.Data.SQLite.SQLiteParameter[]>();
            sqlpms.Add(new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@flowid", flowid) });
            // Deletes the header with this flow id in the current store. Detail rows are not
            // touched here.
            DbHelper.DbContext.Execute(string.Format("delete from t_sale_obvinor where sid={0} and flowid = @flowid", CommBusiness.SID), sqlpms);
        }

        public void DeleteSaleLogin(string operid)
        {
            List<System.Data.SQLite.SQLiteParameter[]> sqlpms = new List<System.Data.SQLite.SQLiteParameter[]>();
            sqlpms.Add(new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@operid", operid) });
            // Removing the operator's login row in this store ends the shift window.
            // CheckAfterHandOverFirstLoginTime creates a new row on the next login.
            DbHelper.DbContext.Execute(string.Format("delete from t_sale_login where sid={0} and operid = @operid", CommBusiness.SID), sqlpms);
        }

        /// <summary>
        /// 获取需要上传的交班单头
        /// </summary>
        /// <returns></returns>
        public List<t_sale_obvinor> GetUploadHandOver()
        {
            // Headers of the current store whose upflag is still 0 are the ones not yet uploaded.
            string sql = string.Format(String.Format("select * from t_sale_obvinor where sid = {0} and upflag = 0", CommBusiness.GetSID()));
            return DbHelper.DbContext.Query<t_sale_obvinor>(sql).ToList();
        }

        /// <summary>
        /// 获取需要上传的交班单明细
        /// </summary>
        /// <returns></returns>
        public List<t_sale_obvinor_detail> GetUploadHandOverFlow(string flowidList)
        {
            // The flowidList string is pasted into IN (...) as it is. Flow ids are strings, so the
            // caller must supply them already quoted and comma-separated, for example 'a','b'.
            string sql = string.Format("select * from t_sale_obvinor_detail where flowid in (" + flowidList + ")");
            return DbHelper.DbContext.Query<t_sale_obvinor_detail>(sql).ToList();
        }

        public void UpdateHandOverUpflag(string list)
        {
            // list holds t_sale_obvinor.id values, not flowids, comma-separated.
            DbHelper.DbContext.Execute("update t_sale_obvinor set upflag = 1 where id in (" + list + ") ");
        }

        public int CheckAfterHandOverFirstLoginTime(sys_store loginStore, sys_user loginUser)
        {
            // Looks for an existing login row for this store, sp id and user. A row that survives
            // earlier logins keeps its original login time, so the shift window runs from the
            // first login after the last handover.
            var exists = DbHelper.DbContext.From<t_sale_login>().Exists(i => i.spid == loginStore.spid && i.sid == loginStore.id && i.operid == loginUser.userid);
            //不存在该用户的登录信息
            if (!exists)
            {
                // When no row exists, one is inserted with SQLite's local current time as the
                // login time. Text values pass through EscapeSqlText because they are embedded as
                // string literals.
                if (DbHelper.DbContext.Execute("insert into t_sale_login(sid,spid,operid,opername,logintime,opercode) values(" + loginStore.id + "," + loginStore.spid + ",'" + EscapeSqlText(loginUser.userid) + "','" + EscapeSqlText(loginUser.name) + "',datetime('now','localtime'),'" + EscapeSqlText(loginUser.code) + "') ") <= 0)
                {
                    return -1;
                }
            }
            // Returns 1 when a row already existed or was inserted, and -1 only when the insert
            // reports no affected row.
            return 1;
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so a value can sit inside a SQL string literal, for
            // example a'b becomes a''b. Null stays null, and concatenation then contributes an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询交班单列表
        /// </summary>
        /// <returns></returns>
        public List<t_sale_obvinorDto> QueryOBVINORListByUser(queryConditionDto cond)
        {
            // Lists the user's handovers in the current store with createtime inside the inclusive
            // range, newest first.
            string whereStr = string.Format("select * from t_sale_obvinor where sid = {0} and operid = '{1}' and createtime >= '{2}' and createtime <= '{3}' order by createtime desc", CommBusiness.SID, EscapeSqlText(cond.userid), cond.startTime.ToString("yyyy-MM-dd HH:mm:ss"), cond.endTime.ToString("yyyy-MM-dd HH:mm:ss"));
            return DbHelper.DbContext.Query<t_sale_obvinorDto>(whereStr).ToList();
        }

        //获取对应交班流水的明细
        public List<t_sale_obvinor_detailDto> QueryOBVINORDetailList(string flowid)
        {
            // Returns the saved rows of one handover in itype then payment-method order, the same
            // order the flow print expects.
            string whereStr = "select * From t_sale_obvinor_detail where flowid = '" + EscapeSqlText(flowid) + "' order by itype, paywayid";
            return DbHelper.DbContext.Query<t_sale_obvinor_detailDto>(whereStr).ToList();
        }

        //获取交班流水档统计按支付方式分组后的集合
        public List<t_sale_obvinor_detailDto> QueryOBVINORDetailByPaywayList(string flowid)
        {
            // Collapses the saved rows of one handover to one row per payment method across all
            // itypes. max() picks the name and flag within each group, and the amounts are cast to
            // REAL before summing.
            string sqlstr = "select max(payway) as payway, " +
                "   SUM(CAST(saleamt AS REAL)) AS saleamt," +
                "SUM(CAST(payableamt AS REAL)) AS payableamt, max(payflag) as payflag From t_sale_obvinor_detail where flowid = '" + EscapeSqlText(flowid) + "' group by paywayid order by paywayid";


            return DbHelper.DbContext.Query<t_sale_obvinor_detailDto>(sqlstr).ToList();

        }

        //获取交班打印内容
        public List<string> GetPrintInfo(t_sale_obvinorDto info, List<t_sale_obvinor_detailDto> list, List<t_sale_obvinor_orderDetailDto> orderdetailList,List<t_sale_obvinor_vipSwipingCardExpenseDto> vipSwipingCardExpenseDtos = null, string statisticalCurrencySummaryFlag = "")
        {
            List<string> listcontent = new List<string>();
            // The width comes from systemParam here, while the section builders read sysPrnParam.
            // int.Parse throws if the setting is not a number.
            int wordWidth = int.Parse(CommBusiness.systemParam.PrnWordWidth);

            // Records loaded back from the database have id > 0, and those are printed as history.
            // A header fresh from InitOBVINOR keeps id 0.
            bool historyFlag = (info != null && info.id > 0);

            //标题 门店名称
            string storeName = CommBusiness.systemParam.StoreInfo.name;

            listcontent.Add(storeName.SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");

            //单据部分输出
            List<string> masterList = GetDailyStatementMasterPrintInfo(info);
            // The header block used here is the daily-statement one, with start and end times but
            // no flow number, cashier or machine lines.
            listcontent.AddRange(masterList);

            //日结总金额显示
            decimal saleamt = info.saleamt;
            decimal payableamt = info.payableamt;

            //流水部分输出
            List<string> flowlist = GetFlowPrintInfo(list, historyFlag);
            // On history prints, GetFlowPrintInfo scales the amounts on the row objects of the
            // list it is given. The currency summary built below from the same list therefore
            // shows scaled figures.
            listcontent.AddRange(flowlist);

            //项目消费明细和会员类型消费

            List<string> orderdetailstring = GetOrderDetailInfoAndVipTypeExpenditure(orderdetailList);
            listcontent.AddRange(orderdetailstring);

            //历史流水需要考虑查看人的流水显示模式
            if (historyFlag)
            {
                // A viewing rate other than 0 or 100 scales both totals by rate/100, rounded to
                // two places. For example saleamt 1000 at rate 60 prints 600.00.
                decimal repamtrate = CommBusiness.systemParam.SysUserModel.viewrepamtrate;
                //有效比率
                if (repamtrate != 0 && repamtrate != 100)
                {
                    saleamt = Math.Round((saleamt * repamtrate / 100), 2);
                    payableamt = Math.Round((payableamt * repamtrate / 100), 2);
                }
            }

            //刷卡输出
            if (vipSwipingCardExpenseDtos != null && vipSwipingCardExpenseDtos.Count > 0)
            {
                List<string> vipSwipingCardExpenses = GetVipSwipingCardExpense(vipSwipingCardExpenseDtos);
                if (vipSwipingCardExpenses != null && vipSwipingCardExpenses.Count > 0)
                {
                    listcontent.AddRange(vipSwipingCardExpenses);
                }
            }

            //币种统计信息输出
            List<string> statisticalCurrencySummaryStrings = GetStatisticalCurrencySummaryPrintInfo(list, statisticalCurrencySummaryFlag);
            // Empty when the flag is not "1" or there are no rows, in which case nothing is
            // appended.
            if (statisticalCurrencySummaryStrings!=null && statisticalCurrencySummaryStrings.Count>0)
            {
                listcontent.AddRange(statisticalCurrencySummaryStrings);
            }


            listcontent.Add("\r\n");
            // Prints the totals taken from the header, possibly scaled above, and not a re-sum of
            // the printed rows.
            listcontent.Add("收款合计：" + saleamt.ToString("#0.00") + "\r\n");
            listcontent.Add("应交合计：" + payableamt.ToString("#0.00") + "\r\n");

            listcontent.Add("打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            listcontent.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            listcontent.Add("结束".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");

            // Narrow widths of 36 or less get three extra lines holding a single dot after the end
            // marker.
            if (wordWidth <= 36)
            {
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
            }

            return listcontent;
        }

        //获取日结单打印内容
        public List<string> GetDailyStatementPrintInfo(t_sale_obvinorDto info, List<t_sale_obvinor_detailDto> list)
        {
            List<string> listcontent = new List<string>();
            int wordWidth = int.Parse(CommBusiness.systemParam.PrnWordWidth);

            // Same layout as GetPrintInfo without the order detail, card swipe and currency
            // sections. History detection and amount scaling work the same way.
            bool historyFlag = (info != null && info.id > 0);

            //标题 门店名称
            string storeName = CommBusiness.systemParam.StoreInfo.name;

            listcontent.Add(storeName.SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");

            //单据部分输出
            List<string> masterList = GetDailyStatementMasterPrintInfo(info);
            // The flow section printed after this scales the row amounts in place on history
            // prints, just as in GetPrintInfo.
            listcontent.AddRange(masterList);

            //日结总金额显示
            decimal saleamt = info.saleamt;
            decimal payableamt = info.payableamt;

            //流水部分输出
            List<string> flowlist = GetFlowPrintInfo(list, historyFlag);
            listcontent.AddRange(flowlist);

            //历史流水需要考虑查看人的流水显示模式
            if (historyFlag)
            {
                decimal repamtrate = CommBusiness.systemParam.SysUserModel.viewrepamtrate;
                //有效比率
                if (repamtrate != 0 && repamtrate != 100)
                {
                    saleamt = Math.Round((saleamt * repamtrate / 100), 2);
                    payableamt = Math.Round((payableamt * repamtrate / 100), 2);
                }
            }

            listcontent.Add("\r\n");
            listcontent.Add("收款合计：" + saleamt.ToString("#0.00") + "\r\n");
            listcontent.Add("应交合计：" + payableamt.ToString("#0.00") + "\r\n");

            listcontent.Add("打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            listcontent.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            listcontent.Add("结束".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");

            if (wordWidth <= 36)
            {
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
                listcontent.Add(".".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
            }

            return listcontent;
        }

        /// <summary>
        /// These static widths are shared by every instance. GetFlowPrintInfo and
        /// GetStatisticalCurrencySummaryPrintInfo overwrite namelength and amtlength for the page
        /// type in use, and the values persist into later calls.
        /// </summary>
        private static int namelength = 20;
        private static int qtylength = 10;
        /// <summary>
        /// Both print methods declare a local qtylength of 6, which hides the static qtylength
        /// inside them.
        /// </summary>
        private static int amtlength = 10;

        public List<string> GetMasterPrintInfo(t_sale_obvinorDto info)
        {
            List<string> master = new List<string>();
            int wordWidth = int.Parse(CommBusiness.systemParam.PrnWordWidth);

            // A header with id 0 is a new handover and any other id is a saved one, so the title
            // differs between the two.
            if (info.id == 0)
            {
                master.Add("交班单".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");

            }
            else
            {
                //历史流水单
                master.Add("历史交班单".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
            }


            master.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            master.Add("交班流水：" + info.flowno + "\r\n");
            master.Add("收银员：" + info.formatopername + "\r\n");
            master.Add("收银机号：" + info.machno + "\r\n");
            master.Add("登录时间：" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            master.Add("交班时间：" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            master.Add("交易笔数：" + (info.salecnt).ToString() + "\r\n");
            master.Add("退货笔数：" + (info.returncnt).ToString() + "\r\n");
            master.Add("退货金额：" + (info.returnamt).ToString("#0.00") + "\r\n");

            // The discount line is printed only when the discount is zero or positive.
            if (info.discountamt >= 0)
            {
                master.Add("优惠金额：" + (info.discountamt).ToString("#0.00") + "\r\n");
            }

            master.Add("赠送笔数：" + (info.presentqty).ToString() + "\r\n");
            master.Add("赠送金额：" + (info.presentamt).ToString("#0.00") + "\r\n");

            return master;
        }

        public List<string> GetDailyStatementMasterPrintInfo(t_sale_obvinorDto info)
        {
            List<string> master = new List<string>();
            int wordWidth = int.Parse(CommBusiness.systemParam.PrnWordWidth);

            // Unlike GetMasterPrintInfo, this block has no flow number, cashier, machine or
            // login-time lines. Its times are labelled as start and end.
            master.Add("日结单".SubStringByCharCenter(wordWidth - 2, " ", 1) + "\r\n");
            master.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            master.Add("开始时间：" + info.logintime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            master.Add("结束时间：" + info.logouttime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
            master.Add("交易笔数：" + (info.salecnt).ToString() + "\r\n");
            master.Add("退货笔数：" + (info.returncnt).ToString() + "\r\n");
            master.Add("退货金额：" + (info.returnamt).ToString("#0.00") + "\r\n");

            if (info.discountamt >= 0)
            {
                master.Add("优惠金额：" + (info.discountamt).ToString("#0.00") + "\r\n");
            }

            master.Add("赠送笔数：" + (info.presentqty).ToString() + "\r\n");
            master.Add("赠送金额：" + (info.presentamt).ToString("#0.00") + "\r\n");

            return master;
        }

        /// <summary>
        /// 商品/项目汇总
        /// </summary>
        /// <param name="orderdetailList"></param>
        /// <returns></returns>
        public List<string> GetOrderDetailInfoAndVipTypeExpenditure(List<t_sale_obvinor_orderDetailDto> orderdetailList)
        {
            // The builder is chosen by sysPrnParam.PrnPageWidthType, "0" for narrow and anything
            // else for wide. Both builders emit the same columns: name at wordWidth - 20, quantity
            // in 5 and amount in 13.
            int wordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            //窄版
            if (CommBusiness.sysPrnParam.PrnPageWidthType == "0")
            {
                return GetNarrowVersionOrderDetail(orderdetailList,wordWidth);
            }
            else //宽版
            {
                return GetWideVersionOrderDetail(orderdetailList,wordWidth);
            }
        }


        /// <summary>
        /// 款项明细
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<string> GetFlowPrintInfo(List<t_sale_obvinor_detailDto> list, bool historyFlag)
        {
            List<string> body = new List<string>();

            // Sorting by itype then payment id keeps each itype contiguous. The heading and
            // subtotal logic below depend on that, since they compare each row with the previous
            // one.
            var ListTemp = list.OrderBy(c => c.itype).ThenBy(c => c.paywayid).ToList();

            if (historyFlag)
            {
                decimal repamtrate = CommBusiness.systemParam.SysUserModel.viewrepamtrate;
                //有效比率
                if (repamtrate != 0 && repamtrate != 100)
                {
                    // On history prints this overwrites saleamt and payableamt on the caller's row
                    // objects, because ListTemp holds the same references as the list passed in.
                    foreach (var item in ListTemp)
                    {
                        item.saleamt = Math.Round((item.saleamt * repamtrate / 100), 2);
                        item.payableamt = Math.Round((item.payableamt * repamtrate / 100), 2);
                    }
                }
            }
             
            int wordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            if (list.Count > 0)
            {

                t_sale_obvinor_detailDto flowPre = null;
                // namelength1 is computed from the static namelength as left by the previous call,
                // before either branch resets namelength. The wide branch does not recompute it.
                int qtylength = 6;
                int namelength1 = namelength - qtylength;

                // Narrow layout: amtlength becomes 11 and namelength becomes wordWidth - 22, so a
                // width of 32 gives a 10-column name and namelength1 4. The header line uses fixed
                // 9-column labels.
                if (CommBusiness.sysPrnParam.PrnPageWidthType == "0")
                {
                    amtlength = 11;
                    namelength = wordWidth - 22;
                    namelength1 = namelength - qtylength;
                    body.Add("款项".SubStringByCharRight(wordWidth - 27, " ") + "交易笔数".SubStringByCharLeft(9, " ") + "收款金额".SubStringByCharLeft(9, " ") + "应交金额".SubStringByCharLeft(9, " ") + "\r\n");
                    body.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                    foreach (t_sale_obvinor_detailDto flow in ListTemp)
                    {

                        // A new itype heading is printed when the type changes, with a blank line
                        // before every heading but the first.
                        if (flowPre == null || flowPre.itype != flow.itype)
                        {

                            if (flowPre != null)
                            {
                                body.Add("\r\n");
                            }

                            body.Add(flow.itypedesc + "：" + "\r\n");
                        }

                        // Each row prints the payment name, its transaction count padded to 3, the
                        // received amount in amtlength and the payable amount in amtlength - 1.
                        body.Add(flow.payway.SubStringByCharRight(wordWidth - 22, " ") + flow.salecnt.ToString().SubStringByCharLeft(3, " ") + flow.saleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + flow.payableamt.ToString("#0.00").SubStringByCharLeft(amtlength - 1, " ") + "\r\n");

                        //处理充值赠送和赠送调整类型的这一行
                        if (flow.giveamt > 0 && flow.itype == 2)
                        {
                            string s1giveName = flow.payway.Trim() + "(充值赠送)";
                            // The suffix (充值赠送) alone is six characters, so this test always
                            // passes and the name is cut to its first four characters plus （赠）.
                            // For example 现金 becomes 现金(充（赠）. The gift amount goes in the received
                            // column with 0.00 payable.
                            if (s1giveName.Length > 5)
                            {
                                s1giveName = s1giveName.Substring(0, 4) + "（赠）";

                            }
                            body.Add(s1giveName.SubStringByCharRight(13, " ") + flow.giveamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + 0.ToString("#0.00").SubStringByCharLeft(10, " ") + "\r\n");
                        }

                        //处理充值赠送和赠送调整类型的这一行
                        if (flow.giveamt != 0 && flow.itype == 8)
                        {
                            // Type 8 rows with a gift amount of either sign add an adjustment
                            // line. It uses namelength, not the narrow column width used by the
                            // other rows.
                            string s1giveName = "赠金调整";
                            body.Add(s1giveName.SubStringByCharRight(namelength, " ") + flow.giveamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + 0.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");
                        }
                        ////添加类型总计
                        if (flow == ListTemp.LastOrDefault(c => c.itype == flow.itype))
                        {
                            int salecnt = 0;
                            decimal saleamt = 0;
                            decimal payableamt = 0;

                            // The count is summed over every row of the group, PAY_REMOVEZERO rows
                            // included. For example cash with 3 bills and 300.00 plus a
                            // PAY_REMOVEZERO row with 3 bills and 0.40 subtotal to 6 bills and
                            // 300.00.
                            List<t_sale_obvinor_detailDto> itemList = ListTemp.FindAll(c => c.itype == flow.itype).ToList();
                            //收款数量
                            salecnt = itemList.Sum(c => c.salecnt);

                            // Same PAY_REMOVEZERO exclusion as SetOBVINORData, applied to both the
                            // received and the payable subtotals.
                            if (CommBusiness.systemParam.AmountHandleType == "0")
                            {
                                if (itemList.Where(c => c.paywayid == Constants.PAY_REMOVEZERO).Count() > 0)
                                {
                                    saleamt = itemList.FindAll(c => c.paywayid != Constants.PAY_REMOVEZERO).Sum(c => c.saleamt);
                                    payableamt = itemList.FindAll(c => c.paywayid != Constants.PAY_REMOVEZERO).Sum(c => c.payableamt);
                                }
                                else
                                {
                                    saleamt = itemList.Sum(c => c.saleamt);
                                    payableamt = itemList.Sum(c => c.payableamt);
                                }
                            }
                            else
                            {
                                saleamt = itemList.Sum(c => c.saleamt);
                                payableamt = itemList.Sum(c => c.payableamt);
                            }


                            

                            // The subtotal line uses the same column widths as the rows above it.
                            body.Add("合计：".SubStringByCharRight(wordWidth - 22, " ") + salecnt.ToString().SubStringByCharLeft(3, " ") + saleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + payableamt.ToString("#0.00").SubStringByCharLeft(amtlength - 1, " ") + "\r\n");
                        }

                        flowPre = flow;
                    }
                }
                else
                {
                    // Wide layout: widths reset to amtlength 10 and namelength 20. The rows use
                    // namelength1 and the local qtylength of 6 set before the branch.
                    amtlength = 10;
                    namelength = 20;

                    body.Add("款项".SubStringByCharRight(amtlength, " ") + "交易笔数".SubStringByCharLeft(amtlength, " ") + "收款金额".SubStringByCharLeft(amtlength, " ") + "应交金额".SubStringByCharLeft(amtlength, " ") + "\r\n");
                    body.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                    foreach (t_sale_obvinor_detailDto flow in ListTemp)
                    {

                        if (flowPre == null || flowPre.itype != flow.itype)
                        {

                            if (flowPre != null)
                            {
                                body.Add("\r\n");
                            }

                            body.Add(flow.itypedesc + "：" + "\r\n");
                        }

                        // Wide rows give the count a 6-column field and both amounts the same
                        // amtlength width.
                        body.Add(flow.payway.SubStringByCharRight(namelength1, " ") + flow.salecnt.ToString().SubStringByCharLeft(qtylength, " ") + flow.saleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + flow.payableamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");

                        //处理充值赠送和赠送调整类型的这一行
                        if (flow.giveamt > 0 && flow.itype == 2)
                        {
                            // In the wide layout the gift line keeps the full payment name and
                            // suffix without shortening.
                            string s1giveName = flow.payway.Trim() + "充值赠送";
                            body.Add(s1giveName.SubStringByCharRight(namelength, " ") + flow.giveamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + 0.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");
                        }

                        //处理充值赠送和赠送调整类型的这一行
                        if (flow.giveamt != 0 && flow.itype == 8)
                        {
                            string s1giveName = "赠金调整";
                            body.Add(s1giveName.SubStringByCharRight(namelength, " ") + flow.giveamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + 0.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");
                        }

                        //添加类型总计
                        if (flow == ListTemp.LastOrDefault(c => c.itype == flow.itype))
                        {
                            int salecnt = 0;
                            decimal saleamt = 0;
                            decimal payableamt = 0;

                            // Same subtotal rule as the narrow branch, including the
                            // PAY_REMOVEZERO exclusion under AmountHandleType "0".
                            List<t_sale_obvinor_detailDto> itemList = ListTemp.FindAll(c => c.itype == flow.itype).ToList();
                            //收款数量
                            salecnt = itemList.Sum(c => c.salecnt);

                            if (CommBusiness.systemParam.AmountHandleType == "0")
                            {
                                if (itemList.Where(c => c.paywayid == Constants.PAY_REMOVEZERO).Count() > 0)
                                {
                                    saleamt = itemList.FindAll(c => c.paywayid != Constants.PAY_REMOVEZERO).Sum(c => c.saleamt);
                                    payableamt = itemList.FindAll(c => c.paywayid != Constants.PAY_REMOVEZERO).Sum(c => c.payableamt);
                                }
                                else
                                {
                                    saleamt = itemList.Sum(c => c.saleamt);
                                    payableamt = itemList.Sum(c => c.payableamt);
                                }
                            }

                            else
                            {
                                saleamt = itemList.Sum(c => c.saleamt);
                                payableamt = itemList.Sum(c => c.payableamt);
                            }


                            

                            body.Add("合计：".SubStringByCharRight(namelength1, " ") + salecnt.ToString().SubStringByCharLeft(qtylength, " ") + saleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + payableamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");
                        }

                        flowPre = flow;
                    }
                }
            }

            // The closing rule is always added, so an empty list prints only this line with no
            // column header.
            body.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            return body;
        }

        /// <summary>
        /// 按币种汇总信息 输出
        /// </summary>
        /// <param name="list"></param>
        /// <param name="statisticalCurrencySummaryFlag"></param>
        /// <returns></returns>
        public List<string> GetStatisticalCurrencySummaryPrintInfo(List<t_sale_obvinor_detailDto> list, string statisticalCurrencySummaryFlag)
        {
            List<string> stringList = new List<string>();
            // Prints only when the flag is exactly "1" and there is at least one row. Otherwise an
            // empty list is returned.
            if (!string.IsNullOrWhiteSpace(statisticalCurrencySummaryFlag) && statisticalCurrencySummaryFlag.Equals("1") && list!=null && list.Count>0)
            {
                int wordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
                int qtylength = 6;
                int namelength1 = namelength - qtylength;
                stringList.Add("\r\n");
                stringList.Add("币种合计：" + "\r\n");

                // Rows are grouped by payment name alone, so one method appearing under several
                // itypes is merged into one line. Groups keep first-appearance order from the
                // list.
                var datas = list.GroupBy(f => f.payway).Select(k => new
                {
                    name = k.Key,
                    TotalSalecnt = k.Sum(f => f.salecnt),
                    TotalSaleamt = k.Sum(f => f.saleamt),
                    TotalPayableamt = k.Sum(f => f.payableamt)
                });
                
                // Sets the same static widths as GetFlowPrintInfo, so whichever of the two ran
                // last decides the widths that persist.
                if (CommBusiness.sysPrnParam.PrnPageWidthType == "0")
                {
                    amtlength = 11;
                    namelength = wordWidth - 22;
                    stringList.Add("款项".SubStringByCharRight(wordWidth - 27, " ") + "交易笔数".SubStringByCharLeft(9, " ") + "收款金额".SubStringByCharLeft(9, " ") + "应交金额".SubStringByCharLeft(9, " ") + "\r\n");
                    stringList.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");

                    foreach (var m in datas)
                    {
                        // In the narrow layout the count gets a 1-column field next to a name
                        // field of wordWidth - 22.
                        stringList.Add(m.name.SubStringByCharRight(wordWidth - 22, " ") + m.TotalSalecnt.ToString().SubStringByCharLeft(1, " ") + m.TotalSaleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + m.TotalPayableamt.ToString("#0.00").SubStringByCharLeft(amtlength - 1, " ") + "\r\n");
                    }
                }
                else
                {
                    // The wide branch resets the static widths. The rows use namelength1, computed
                    // above from the namelength in effect before this reset.
                    amtlength = 10;
                    namelength = 20;
                    stringList.Add("款项".SubStringByCharRight(amtlength, " ") + "交易笔数".SubStringByCharLeft(amtlength, " ") + "收款金额".SubStringByCharLeft(amtlength, " ") + "应交金额".SubStringByCharLeft(amtlength, " ") + "\r\n");
                    stringList.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");

                    foreach (var m in datas)
                    {
                        stringList.Add(m.name.SubStringByCharRight(namelength1, " ") + m.TotalSalecnt.ToString().SubStringByCharLeft(qtylength, " ") + m.TotalSaleamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + m.TotalPayableamt.ToString("#0.00").SubStringByCharLeft(amtlength, " ") + "\r\n");
                    }
                }
                stringList.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }
            return stringList;
        }

        /// <summary>
        /// 刷卡输出
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<string> GetVipSwipingCardExpense(List<t_sale_obvinor_vipSwipingCardExpenseDto> list)
        {
            List<string> vipSwipingCardExpenseString = new List<string>();
            if (list != null && list.Count > 0)
            {
                int wordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
                vipSwipingCardExpenseString.Add("\r\n");
                vipSwipingCardExpenseString.Add("各门店刷卡消费："+"\r\n");
                // Columns are the store name at wordWidth - 30, count in 15 and amount in 13. The
                // card section is skipped entirely when the list is empty.
                vipSwipingCardExpenseString.Add("门店名称".SubStringByCharRight(wordWidth - 30, " ") + "数量".SubStringByCharLeft(15, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                vipSwipingCardExpenseString.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_vipSwipingCardExpenseDto f in list)
                {
                    // BillCut is printed with two decimal places even though it sits in the count
                    // column.
                    vipSwipingCardExpenseString.Add(f.StoreName.SubStringByCharRight(wordWidth - 30, " ") + f.BillCut.ToString("#0.00").SubStringByCharLeft(15, " ") + f.Decmoney.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }
                vipSwipingCardExpenseString.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }

            return vipSwipingCardExpenseString;
        }

        /// <summary>
        /// 宽版项目汇总，商品汇总
        /// </summary>
        /// <param name="orderdetailList"></param>
        /// <param name="wordWidth"></param>
        /// <returns></returns>
        private List<string> GetWideVersionOrderDetail(List<t_sale_obvinor_orderDetailDto> orderdetailList,int wordWidth)
        {
            // Three sections are emitted in the fixed order type 1, type 0, then type 2, and each
            // only when it has rows. The list must not be null, and an empty list yields no lines.
            List<string> orderdetail = new List<string>();

            //项目
            if (orderdetailList.Count(i => i.type == 1) > 0)
            {
                orderdetail.Add("\r\n");
                orderdetail.Add("项目汇总：" + "\r\n");
                orderdetail.Add("项目名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 1))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }

            //商品
            if (orderdetailList.Count(i => i.type == 0) > 0)
            {
                // Type 0 rows come from the product query in GetSaleObvinorOrderDetaiList.
                orderdetail.Add("\r\n");
                orderdetail.Add("商品汇总：" + "\r\n");
                orderdetail.Add("商品名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 0))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }

            //VIP卡类型消费
            if (orderdetailList.Count(i => i.type == 2) > 0)
            {
                // Type 2 rows come from GetVipTypePayInfoList.
                orderdetail.Add("\r\n");
                orderdetail.Add("会员卡类型消费：" + "\r\n");
                orderdetail.Add("会员卡类型名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 2))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }
            return orderdetail;
        }

        /// <summary>
        /// 窄版项目汇总，商品汇总
        /// </summary>
        /// <param name="orderdetailList"></param>
        /// <param name="wordWidth"></param>
        /// <returns></returns>
        private List<string> GetNarrowVersionOrderDetail(List<t_sale_obvinor_orderDetailDto> orderdetailList, int wordWidth)
        {
            List<string> orderdetail = new List<string>();
            //项目
            if (orderdetailList.Count(i => i.type == 1) > 0)
            {
                orderdetail.Add("\r\n");
                orderdetail.Add("项目汇总：" + "\r\n");
                orderdetail.Add("项目名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 1))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }

            //商品
            if (orderdetailList.Count(i => i.type == 0) > 0)
            {
                orderdetail.Add("\r\n");
                orderdetail.Add("商品汇总：" + "\r\n");
                orderdetail.Add("商品名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 0))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }

            //VIP卡类型消费
            if (orderdetailList.Count(i => i.type == 2) > 0)
            {
                orderdetail.Add("\r\n");
                orderdetail.Add("会员卡类型消费：" + "\r\n");
                orderdetail.Add("会员卡类型名称".SubStringByCharRight(wordWidth - 20, " ") + "数量".SubStringByCharLeft(5, " ") + "金额".SubStringByCharLeft(13, " ") + "\r\n");
                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
                foreach (t_sale_obvinor_orderDetailDto item in orderdetailList.Where(i => i.type == 2))
                {
                    orderdetail.Add(item.name.SubStringByCharRight(wordWidth - 20, " ") + item.qty.ToString("#0.00").SubStringByCharLeft(5, " ") + item.amt.ToString("#0.00").SubStringByCharLeft(13, " ") + "\r\n");
                }

                orderdetail.Add(string.Empty.SubStringByCharRight(wordWidth - 2, "-") + "\r\n");
            }
            return orderdetail;
        }

        /// <summary>
        /// 商品与项目消费汇总
        /// </summary>
        /// <param name="info"></param>
        /// <param name="PrintProjectCollectFlag"></param>
        /// <param name="PrintProductCollectFlag"></param>
        /// <returns></returns>
        public List<t_sale_obvinor_orderDetailDto> GetSaleObvinorOrderDetaiList(t_sale_obvinorDto info, string PrintProjectCollectFlag, string PrintProductCollectFlag)
        {
            // Each flag must equal "1" to add its part. The type values 1 and 0 set in the SQL are
            // the ones the print builders filter on.
            List<t_sale_obvinor_orderDetailDto> saleObvinorOrderDetailList = new List<t_sale_obvinor_orderDetailDto>();
            string sqlstr = string.Empty;
            if (PrintProjectCollectFlag == "1")
            {
                // Groups project sales by projectid within the inclusive shift window for the
                // whole store. The rows are not limited to this cashier.
                sqlstr = string.Format(@"select projectname as name,cast(sum(qty) as double) as qty ,cast(sum(amt) as double) as amt,1 as type from t_sale_project where createtime>='{0}' and createtime<='{1}' and sid={2}  group by projectid", info.logintime.ToString("yyyy-MM-dd HH:mm:ss"), info.logouttime.ToString("yyyy-MM-dd HH:mm:ss"), CommBusiness.SID);
                List<t_sale_obvinor_orderDetailDto> projectSaleObvinorOrderDetailList = DbHelper.DbContext.Query<t_sale_obvinor_orderDetailDto>(sqlstr).ToList();
                saleObvinorOrderDetailList.AddRange(projectSaleObvinorOrderDetailList);
            }

            if (PrintProductCollectFlag == "1")
            {
                // Same grouping as the project query, by productid from the product sales table,
                // and also store-wide.
                sqlstr = string.Format(@"select productname as name,cast(sum(qty) as double) as qty ,cast(sum(amt) as double) as amt ,0 as type from t_sale_product where createtime>='{0}' and createtime<='{1}' and sid={2}   group by productid ", info.logintime.ToString("yyyy-MM-dd HH:mm:ss"), info.logouttime.ToString("yyyy-MM-dd HH:mm:ss"), CommBusiness.SID);
                List<t_sale_obvinor_orderDetailDto> productSaleObvinorOrderDetailList = DbHelper.DbContext.Query<t_sale_obvinor_orderDetailDto>(sqlstr).ToList();
                saleObvinorOrderDetailList.AddRange(productSaleObvinorOrderDetailList);
            }
            return saleObvinorOrderDetailList;
        }

        /// <summary>
        /// VIP卡消费类型
        /// </summary>
        /// <param name="info"></param>
        /// <param name="cardTypeFlag"></param>
        /// <returns></returns>
        public List<t_sale_obvinor_orderDetailDto> GetVipTypePayInfoList(t_sale_obvinorDto info, string cardTypeFlag)
        {
            List<t_sale_obvinor_orderDetailDto> saleObvinorOrderDetailList = new List<t_sale_obvinor_orderDetailDto>();
            string sqlstr = string.Empty;
            if (!string.IsNullOrWhiteSpace(cardTypeFlag) && cardTypeFlag.Equals("1"))
            {
                // Counts and sums payment lines with payid '02' per member type within the
                // inclusive window. Because of the left joins, lines with no matching member or
                // type fall into one group whose name is null. Rows are tagged type 2 for the
                // print section.
                sqlstr = string.Format(@"SELECT
                            t.name AS name,
                            CAST(COUNT(i.typeid) AS DOUBLE) AS qty,
                            SUM(CAST(p.rramt AS DOUBLE))AS amt,
                            2 AS type
                        FROM t_sale_payway p
                            LEFT JOIN t_vip_info i ON i.vipid = p.vipid
                            LEFT JOIN t_vip_type t ON t.typeid = i.typeid
                        WHERE p.payid = '02' AND p.sid={0} AND p.createtime BETWEEN '{1}' AND '{2}'
                        GROUP BY i.typeid", CommBusiness.SID, info.logintime.ToString("yyyy-MM-dd HH:mm:ss"), info.logouttime.ToString("yyyy-MM-dd HH:mm:ss"));
                // The amounts are summed from rramt as stored, with no rate conversion.
                List<t_sale_obvinor_orderDetailDto> vipSaleObvinorOrderDetailList = DbHelper.DbContext.Query<t_sale_obvinor_orderDetailDto>(sqlstr).ToList();
                saleObvinorOrderDetailList.AddRange(vipSaleObvinorOrderDetailList);
            }
                
            return saleObvinorOrderDetailList;
        }
    }
}
