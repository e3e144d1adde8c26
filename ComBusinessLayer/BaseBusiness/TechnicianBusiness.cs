/*
 * Technician data access for the current store on SQLite: every shown query reads or writes tables
 * scoped by CommBusiness.SID and SPID, and most results are mapped to DTOs through DtoMapper. Read
 * methods cover levels, categories, shifts, leave types, project assignments and today's schedule.
 * The table t_sort_technician holds a daily ranking plus per-type counters. TechnicianAutoOrder
 * rebuilds it, TechnicianPaiGong picks or charges a technician by raising a counter, and
 * TechnicianCancelPaiGong lowers it again. A technician without a row there is never touched by
 * the counter updates, so the rebuild must run first. Most calls share DbHelper.DbContext; the two
 * detail queries open their own SQLite connection.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Dapper;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ComBusinessLayer.ServiceHelper;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Has no state of its own besides the field below. Each method builds its SQL on every call
    /// and runs it at once. The getters that map to DTOs return null instead of an empty list when
    /// the query result itself is null.
    /// </summary>
    public class TechnicianBusiness : ITechnicianBusiness
    {
        private IApiUserBusiness apiTechnicianBusiness = new ApiUserBusiness();
        /// <summary>
        /// 获取技师等级
        /// </summary>
        /// <returns></returns>
        public List<t_technician_levelDto> GetTechnicianLevelList()
        {
            // The starting predicate is replaced on the next line, so the query only keeps active
            // levels (status 1) of the current SID/SPID.
            var where = PredicateBuilder.True<t_technician_level>();
            where = i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1;
            var queryResult = DbHelper.DbContext.From<t_technician_level>().Where(where).Select()?.ToList();

            // The result is null only when Select() yields null; an empty table gives an empty
            // list, not null.
            if (queryResult != null)
            {
                return DtoMapper.Convert<List<t_technician_level>, List<t_technician_levelDto>>(queryResult);
            }

            return null;
        }

        /// <summary>
        /// 获取项目技师
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public List<t_technician_infoDto> GetTechnicianList(string projectId)
        {
            // Finds users whose leave is active right now: status 1 and the current time falls
            // between starttime and endtime, both ends included. The projection is lazy, so Any()
            // below is what runs the query.
            var leaveIds = DbHelper.DbContext.From<t_leave_detail>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1 && i.starttime <= DateTime.Now && i.endtime >= DateTime.Now).Select()?.Select(i => i.userid);
            // When someone is on leave, the project's technicians are read with those users left
            // out; otherwise the shorter path after this block is taken.
            if (leaveIds != null && leaveIds.Any())
            {
                // The leaveIds collection is bound as the values of the not-in list, so every user
                // on leave is dropped from the project's tid list.
                string sql = "select tid from t_project_technician where projectid=@projectId and tid not in @leaveIds";
                var tIds = DbHelper.DbContext.Query<t_project_technician>(sql, new { projectId, leaveIds }).Select(i => i.tid);

                // Keeps only active users who are clocked in (clockflag 1). With tIds empty, no
                // row matches and the list comes back empty.
                var queryResult2 = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 " +
                    " and clockflag=1 and userid in @tIds", new { tIds });

                if (queryResult2 != null)
                {
                    return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult2.ToList());
                }

                return null;
            }

            // No one is on leave, so every technician assigned to the project is a candidate
            // before the clocked-in filter.
            var tlIds = DbHelper.DbContext.From<t_project_technician>().Where(i => i.projectid == projectId).Select(i => i.tid).ToList();

            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 " +
                " and clockflag=1 and userid in @tlIds", new { tlIds });

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;
        }

        /// <summary>
        /// 获取项目技师
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public List<t_technician_infoDto> GetAllTechnicianList(string projectId)
        {
            // Unlike GetTechnicianList(projectId), leave and clockflag are not checked here. Every
            // active user assigned to the project is returned.
            var tlIds = DbHelper.DbContext.From<t_project_technician>().Where(i => i.projectid == projectId).Select(i => i.tid).ToList();

            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 " +
                " and userid in @tlIds", new { tlIds });

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;


        }

        /// <summary>
        /// 根据id获取技师
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public t_technician_infoDto GetTechnicianByUserID(string userid)
        {
            // userid is a bound parameter, while SID and SPID are written into the text. Only
            // active users (status 1) are found, so a disabled user gives null.
            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 and userid = @userid ", new { userid });

            var user = queryResult?.FirstOrDefault();

            if (user != null)
            {
                return DtoMapper.Convert<sys_user, t_technician_infoDto>(user);
            }

            return null;
        }

        public List<t_technician_orderDto> GetTechnicianSaleList(string userid)
        {
            // Returns every order row of the technician in this store, with no status or date
            // filter.
            var queryResult = DbHelper.DbContext.Query<t_technician_order>($"select * from t_technician_order where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and  userid = @userid", new { userid });

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<t_technician_order>, List<t_technician_orderDto>>(queryResult.ToList());
            }

            return null;

        }

        public List<t_sale_projectDto> GetTechnicianSettleSaleList(string userid)
        {
            // Cuts the current time down to midnight of today. In the query, date() turns both
            // sides into a plain yyyy-MM-dd value, so only rows created today match.
            DateTime dtSaleDay = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            string sSQL = "";
            sSQL = "select * from t_sale_project  ";
            // Sales are matched on the tid column, fed with the userid argument.
            sSQL += $" where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and  tid = @userid  and date(createtime) = date('{dtSaleDay.ToString("yyyy-MM-dd HH:mm:ss")}') ";

            var queryResult = DbHelper.DbContext.Query<t_sale_project>(sSQL, new { userid });

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<t_sale_project>, List<t_sale_projectDto>>(queryResult.ToList());
            }

            return null;

        }

        public List<t_technician_infoDto> GetTechnicianList()
        {
            // Active users with tstatus 0. TechnicianChangeState writes that column, and
            // TechnicianPaiGong only picks from tstatus 0.
            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 and tstatus = 0");

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;
        }

        public List<t_technician_infoDto> GetAllTechnicianList()
        {
            // Same as the method above but without the tstatus filter, so busy technicians are
            // included.
            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 ");

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;
        }

        public List<t_bi_leavetypeDto> GetLeaveTypeList()
        {
            var queryResult = DbHelper.DbContext.Query<t_bi_leavetype>($"select * from t_bi_leavetype where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1");

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<t_bi_leavetype>, List<t_bi_leavetypeDto>>(queryResult.ToList());
            }

            return null;
        }



        /// <summary>
        /// Detail grid of technicians scheduled for today. Each filter argument turns off with a
        /// sentinel: empty or blank TechCode, "-1" for WorkID, TechTypeID and StatuID, and -1 for
        /// tStatus. StatuID is compared with clockflag, whose values GetWorkStatuList lists.
        /// </summary>
        public List<TechnicianListDetailDto> GetTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus)
        {

            // Opens a separate SQLite connection on DbHelper.connectionString instead of the
            // shared context. The using block disposes it after the query.
            DbContextBuilder build = new DbContextBuilder();
            build.Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString);
            build.DbContextType = DbContextType.SQLite;
            using (var context = new DbContext(build))
            {
                context.Open();
                // The one query runs inside a transaction that is committed right after it. No
                // statement here writes.
                context.BeginTransaction();

                string sSql = "";
                // Aliases such as isort, lunzhongnums, statuid, roomno and calmin must match
                // property names of TechnicianListDetailDto for the columns to fill. b.code || '-'
                // || b.name is SQLite string concatenation, e.g. code 07 and name Li give "07-Li".
                sSql = "Select b.sid,b.spid,d.sort as isort,d.iTodayLzNums as lunzhongnums,c.shiftid,b.code,b.name, b.code || '-' || b.name as codeandname,c.name as workname,b.jobid,b.sex,b.userid,b.servicetype, a.datetime as workdate, c.workshift,c.closingtime,b.tstatus,b.clockflag as statuid,b.addwork,b.imgurl, e.roomname as roomno, e.name as serveritemname,e.startdatetime as startservicetime,g.name as jobname,e.min as calmin ";
                // Starts from today's schedule rows. Because t_technician_order is joined on
                // userid, a technician with several order rows appears once per order row. The
                // where clause tests b columns, so schedule rows with no matching sys_user drop
                // out.
                sSql += $"from t_user_scheduling a " +
                    $" left join sys_user b on a.sid = b.sid and " +
                    $" a.userid = b.userid " +
                    $" left join t_shift c on a.sid = c.sid and " +
                    $" a.shiftid = c.shiftid " +
                    $"left join t_sort_technician d " +
                    $" on a.userid = d.tid " +
                    $"left join t_technician_order e " +
                    $"on a.userid = e.userid " +
                    $"left join t_technician_level f  on " +
                    $"b.tlid = f.tlid " +
                    $"left join sys_job g on b.jobid = g.jobid " +
                    $"where b.sid = {CommBusiness.SID} and b.spid = {CommBusiness.SPID} and a.status = 1 and b.tflag = 1 and b.status = 1 " +
                    $"and date(a.datetime) = date('{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}') ";

                if (!string.IsNullOrWhiteSpace(TechCode))
                {
                    sSql += " and b.code = @TechCode ";
                }

                if (WorkID != "-1")
                {
                    sSql += " and a.shiftid = @WorkID ";
                }

                if (TechTypeID != "-1")
                {
                    sSql += " and b.jobid = @TechTypeID ";
                }

                if (StatuID != "-1")
                {
                    sSql += " and  b.clockflag = @StatuID ";
                }
                if (tStatus != -1)
                {
                    // tStatus is an int and is written straight into the text; the other filters
                    // are bound parameters.
                    sSql += $" and  b.tstatus = {tStatus} ";
                }

                // Only parameters whose placeholders were appended are used by the SQL; the rest
                // of the anonymous object is unused by it.
                var queryResult = context.Query<TechnicianListDetailDto>(sSql, new { TechCode, WorkID, TechTypeID, StatuID })?.ToList();

                context.CommitTransaction();

                if (queryResult != null)
                {
                    return queryResult;
                }
                return null;
            }
        }



        /// <summary>
        /// Same grid as GetTechnicianListDetail but for every active technician (tflag 1),
        /// scheduled or not. The WorkID argument is not applied because no shift is joined.
        /// </summary>
        public List<TechnicianListDetailDto> GetAllTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus)
        {
            DbContextBuilder build = new DbContextBuilder();
            build.Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString);
            build.DbContextType = DbContextType.SQLite;
            using (var context = new DbContext(build))
            {
                context.Open();
                context.BeginTransaction();

                string sSql = "";
                // The schedule and shift columns are selected as null so the rows still fit
                // TechnicianListDetailDto with the same column names as the scheduled query.
                sSql = "Select b.sid,b.spid,d.sort as isort,d.iTodayLzNums as lunzhongnums,null as shiftid,b.code,b.name, b.code || '-' || b.name as codeandname,null as workname,b.jobid,b.sex,b.userid,b.servicetype, null as workdate, null as workshift,null as closingtime,b.tstatus,b.clockflag as statuid,b.addwork,b.imgurl, e.roomname as roomno, e.name as serveritemname,e.startdatetime as startservicetime,g.name as jobname,e.min as calmin ";
                // Starts from sys_user, so each technician appears even without a sort row or
                // order. Order rows still multiply a technician's rows.
                sSql += $"from sys_user b " +
                    $"left join t_sort_technician d " +
                    $" on b.userid = d.tid " +
                    $"left join t_technician_order e " +
                    $"on b.userid = e.userid " +
                    $"left join t_technician_level f  on " +
                    $"b.tlid = f.tlid " +
                    $"left join sys_job g on b.jobid = g.jobid " +
                    $"where b.sid = {CommBusiness.SID} and b.spid = {CommBusiness.SPID} and b.tflag = 1 and b.status = 1 ";

                if (!string.IsNullOrWhiteSpace(TechCode))
                {
                    sSql += " and b.code = @TechCode ";
                }

                if (TechTypeID != "-1")
                {
                    sSql += " and b.jobid = @TechTypeID ";
                }

                if (StatuID != "-1")
                {
                    sSql += " and  b.clockflag = @StatuID ";
                }
                if (tStatus != -1)
                {
                    sSql += $" and  b.tstatus = {tStatus} ";
                }

                var queryResult = context.Query<TechnicianListDetailDto>(sSql, new { TechCode, TechTypeID, StatuID })?.ToList();

                context.CommitTransaction();

                if (queryResult != null)
                {
                    return queryResult;
                }
                return null;
            }
        }

        /// <summary>
        /// 根据类型获取技师
        /// </summary>
        /// <returns></returns>
        public List<t_technician_infoDto> GetTechnicianListByType(string sjobid)
        {
            // Technicians (tflag 1, status 1) of one category, where sjobid is matched with
            // sys_user.jobid.
            var queryResult = DbHelper.DbContext.Query<sys_user>($"select * from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 and tflag = 1 and jobid = @sjobid ", new { sjobid });

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;
        }

        /// <summary>
        /// 获取技师类型或分类
        /// </summary>
        /// <returns></returns>
        public List<sys_jobDto> GetTechnicianType(bool bAll = false, string sTypeid = "")
        {
            string sql = "";
            // A blank sTypeid lists every active technician category. A value narrows the list to
            // that one jobid.
            if (string.IsNullOrWhiteSpace(sTypeid))
            {
                sql = $"Select * from sys_job where  sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 and tflag = 1";
            }
            else
            {
                sql = $"Select * from sys_job where  sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and jobid = @sTypeid and status = 1 and tflag = 1";
            }
            
           
            // sTypeid is always passed; the first SQL form simply has no placeholder for it.
            var queryResult = DbHelper.DbContext.Query<sys_job>(sql, new { sTypeid });

            if (queryResult != null)
            {
                List<sys_jobDto> tmpList = DtoMapper.Convert<List<sys_job>, List<sys_jobDto>>(queryResult.ToList());
                // With bAll, a placeholder meaning "all categories" with an empty jobid is put at
                // index 0 for selection lists. Nothing is inserted when the query result is null.
                if (bAll)
                {
                    sys_jobDto tmpDto = new sys_jobDto();
                    tmpDto.name = "全部分类";
                    tmpDto.jobid = "";
                    tmpList.Insert(0, tmpDto);
                }
                return tmpList;
            }

            return null;
        }

        public bool IsExistTechnicianByProject(string tid, string projectid)
        {
            // True when the technician is assigned to the project in t_project_technician. No
            // SID/SPID filter is applied.
            return DbHelper.DbContext.From<t_project_technician>().Where(i => i.projectid == projectid && i.tid == tid).Exists();
        }

        /// <summary>
        /// Fixed choices for the on-duty filter: -1 for all, 0 for not on duty, 1 for on duty. 0
        /// and 1 are the clockflag values written by TechnicianChangeWorkState, and -1 is the
        /// sentinel GetTechnicianListDetail skips.
        /// </summary>
        public List<WorkStatuDto> GetWorkStatuList()
        {
            List<WorkStatuDto> tmpList = new List<WorkStatuDto>();
            WorkStatuDto tmpDto = new WorkStatuDto();
            tmpDto.StatuID = -1;
            tmpDto.StatuName = "全部状态";
            tmpList.Add(tmpDto);

            tmpDto = new WorkStatuDto();
            tmpDto.StatuID = 0;
            tmpDto.StatuName = "未上班";
            tmpList.Add(tmpDto);

            tmpDto = new WorkStatuDto();
            tmpDto.StatuID = 1;
            tmpDto.StatuName = "上班";
            tmpList.Add(tmpDto);

            return tmpList;
        }

        public List<t_shiftDto> GetWorkList(bool bAll)
        {
            // Active shifts of the store. With bAll, an "all shifts" entry with an empty shiftid
            // is put first.
            var queryResult = DbHelper.DbContext.Query<t_shift>($"Select * from t_shift where  sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and status = 1 ");

            if (queryResult != null)
            {
                List<t_shiftDto> tmpList = DtoMapper.Convert<List<t_shift>, List<t_shiftDto>>(queryResult.ToList());
                if (bAll)
                {
                    t_shiftDto tmpDto = new t_shiftDto();
                    tmpDto.name = "全部班次";
                    tmpDto.shiftid = "";
                    tmpList.Insert(0, tmpDto);
                }
                return tmpList;
            }

            return null;
        }

        public void TechnicianChangeState(string suserid, int istate)
        {
            // istate is written into the text as an integer. Rows are matched only by userid,
            // without SID/SPID.
            string sSql = $"update  sys_user set tstatus = {istate} where userid = @suserid";
            DbHelper.DbContext.Execute(sSql, new { suserid });
        }

        public void TechnicianChangeWorkState(string suserid, int istate)
        {
            // Sets clockflag, the on-duty flag that dispatch and GetTechnicianList(projectId)
            // require to be 1.
            string sSql = $"update  sys_user set clockflag = {istate} where userid = @suserid";
            DbHelper.DbContext.Execute(sSql, new { suserid });
        }

        /// <summary>
        /// Rebuilds the daily ranking. It clears t_sort_technician, numbers today's schedule rows,
        /// then writes one sort row per technician, with numbering restarted inside each category.
        /// Any exception is only written to the log and not rethrown. Statements already executed
        /// before the failure are not undone here.
        /// </summary>
        public void TechnicianAutoOrder()
        {
            try {
                int icount = 0;
                int iTecOrder = 1;
                string sSql = "";
                List<TechnicianProcDto> listTecOrder = new List<TechnicianProcDto>();

                // Removes every row with no SID/SPID filter, so all counters (iToday*Nums) go back
                // to nothing before the rows are re-created with zeros below.
                sSql = "delete from t_sort_technician";
                DbHelper.DbContext.Execute(sSql);

                // Today's schedule rows for technicians; the date is compared as yyyy-MM-dd text
                // against date(a.datetime).
                sSql = $"Select a.id,a.userid,b.jobid from t_user_scheduling a " +
                        $"left join sys_user b on a.userid = b.userid " +
                        $" where a.sid = {CommBusiness.SID} and a.spid = {CommBusiness.SPID} " +
                        $" and b.tflag = 1 " +
                        $"and date(a.datetime) = '{DateTime.Now.ToString("yyyy-MM-dd")}' ";
                var queryResult = DbHelper.DbContext.Query<TechnicianProcDto>(sSql);
                listTecOrder = queryResult?.ToList();

                if(listTecOrder != null)
                {
                    sSql = "";
                    iTecOrder = 1;
                    // Numbers the rows 1, 2, 3... in the order the query returned them. All
                    // updates are joined with semicolons and sent as one batch.
                    foreach(var item in listTecOrder)
                    {
                        sSql += $"update t_user_scheduling set iSort = {iTecOrder} where id = {item.id};";
                        iTecOrder += 1;
                    }
                    DbHelper.DbContext.Execute(sSql);
                }



                listTecOrder = new List<TechnicianProcDto>();
                // One pass per active technician category (tflag 1, status 1); each row holds
                // jobid and name.
                sSql = $"Select jobid,name from sys_job where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and tflag = 1 and status = 1";
                queryResult = DbHelper.DbContext.Query<TechnicianProcDto>(sSql);
                listTecOrder = queryResult?.ToList();
                if (listTecOrder != null)
                {
                    sSql = "";
                    foreach(var item in listTecOrder)
                    {
                        // Active technicians of this category. The anonymous member item.jobid
                        // binds the @jobid placeholder.
                        sSql = $"Select userid, jobid, name, code, tlid, sex  from sys_user where sid = {CommBusiness.SID} and spid = {CommBusiness.SPID} and jobid = @jobid and tflag = 1 and status = 1";
                        List<TechnicianProcDto> listTecOrders = DbHelper.DbContext.Query<TechnicianProcDto>(sSql, new { item.jobid })?.ToList();
                        if( listTecOrders != null)
                        {
                            // The sort number restarts for each category. For example, category A
                            // with users u1 and u2 gives sort 1 and 2, and category B with u3
                            // gives u3 sort 1.
                            iTecOrder = 1;
                            foreach(var items in listTecOrders)
                            {
                                sSql = "Select count (*) as icount from t_sort_technician where tid =@userid ";

                                // Counts existing sort rows for this technician. After the
                                // clearing above, this only finds rows inserted earlier in this
                                // same run.
                                var executeResult = DbHelper.DbContext.ExecuteScalar<object>(sSql, new { items.userid });

                                if (executeResult != null)
                                {
                                    icount = Convert.ToInt32(executeResult);
                                }

                                if (icount > 0)
                                {
                                    // An existing row only gets its name, code, level and sex
                                    // refreshed; its sort and counters are kept.
                                    sSql = "update t_sort_technician set techname = @name, code = @code, tlid = @tlid, sex = @sex where tid = @userid ";
                                    DbHelper.DbContext.Execute(sSql, new { items.name, items.code, items.tlid, items.sex, items.userid });
                                }
                                else
                                {
                                    // A new row takes the technician's position in the category as
                                    // its sort, the current time as Ddate, and all daily counters
                                    // at 0. The names of the anonymous members bind the @
                                    // placeholders, so items.name fills @name and item.jobid fills
                                    // @jobid.
                                    sSql = $"insert into t_sort_technician (techname,code,tlid,sex,spid,sid,tid,Ddate,sort,jobid,iSubSort,iTodayLzNums,iTodayDzNums,iTodayAddNums,iTodayCzNums,iTodayXzNums) " +
                                        $"values (@name, @code,  @tlid, @sex, {CommBusiness.SPID}, {CommBusiness.SID},  @userid, datetime('now'), {iTecOrder}, @jobid, 0, 0, 0, 0, 0, 0)";
                                    DbHelper.DbContext.Execute(sSql, new { items.name, items.code, items.tlid, items.sex, items.userid, item.jobid });
                                }
                                iTecOrder += 1;
                            }
                        }
                    }
                }
            }catch(Exception ex)
            {
                Log4NetService.NotesToFile("技师自动排序异常：" + ex.Message);
            }



        }

        /// <summary>
        /// 缓存项目订单
        /// </summary>
        /// <param name="listtechnicianorderList"></param>
        /// <returns></returns>
        public bool CacheTechnicianProject(List<t_technician_orderDto> listtechnicianorderList)
        {
            // Converts the DTOs to entities and bulk inserts them; the return value is whatever
            // BulkInsertList reports.
            var tmpList = DtoMapper.Convert<List<t_technician_orderDto>, List<t_technician_order>>(listtechnicianorderList);

            return DbHelper.DbContext.From<t_technician_order>().BulkInsertList(tmpList);
        }

        public bool UpdateTechnicianOrder(t_technician_order technicianOrder)
        {
            // A null order gives false without touching the database.
            if (technicianOrder == null)
            {
                return false;
            }
            // Upsert keyed by billid: an existing bill is updated, otherwise inserted. Either way,
            // success means at least one affected row.
            if (DbHelper.DbContext.From<t_technician_order>().Exists(i => i.billid == technicianOrder.billid))
            {
                return DbHelper.DbContext.From<t_technician_order>().Update(technicianOrder) > 0;
            }
            else
            {
                return DbHelper.DbContext.From<t_technician_order>().Insert(technicianOrder) > 0;
            }
        }

        public void SaveTechnicianChangeList(List<TechnicianListDetailDto> tmpList)
        {
            // Stores the sort order edited in the grid. It runs one update per item with no
            // transaction, so a failure part way leaves the earlier items saved.
            string sSql = "update  t_sort_technician set sort = @isort where tid = @userid;";
            foreach (TechnicianListDetailDto item in tmpList)
            {

                DbHelper.DbContext.Execute(sSql, new { item.isort, item.userid });
            }
        }

        /// <summary>
        /// Dispatch. A real stechid charges that technician by raising the counter for iszType 2 to
        /// 5. With stechid "-1" and type 1, the next free technician is picked automatically and
        /// their iTodayLzNums is raised. The chosen t_sort_technician row is returned; if none is
        /// chosen, one row with tid '-1' and the reasons in sPlayMemo is returned.
        /// </summary>
        public List<t_sort_technicianDto> TechnicianPaiGong(string stechid, string sprojectid, int iTechSex, string sTechLevel, int iszType)
        {
            int iType = 1;
            string sNewtid = "";
            string sSql = "";
            string sReturnMsg= "";
            string sTemp = "";
            List<TechnicianProcDto> listTemp = new List<TechnicianProcDto>();
            // Shared parameters for the level and project placeholders in the pick query and in
            // the count queries.
            var queryParam = new { tlid = sTechLevel, projectid = sprojectid };


            iType = iszType;

            sNewtid = "-1";
            // "-1" means no technician was named; any other value is taken as the technician to
            // charge.
            if (stechid != "-1")
            {
                sNewtid = stechid;
            }
            List<t_sort_technicianDto> listReturn;
            if (sNewtid != "-1")
            {
                // Picks the counter by type: 2 raises iTodayXzNums, 3 iTodayDzNums, 4
                // iTodayCzNums, 5 iTodayAddNums. Type 1 has no case here, so naming a technician
                // with type 1 changes no counter.
                switch (iType)
                {
                    case 2:
                        // ifnull treats a missing counter as 0, so null becomes 1.
                        sTemp = $"update t_sort_technician set iTodayXzNums = ifnull(iTodayXzNums, 0) + 1 where tid = @tid and sid = {CommBusiness.SID}";
                        break;
                    case 3:
                        sTemp = $"update t_sort_technician set iTodayDzNums = ifnull(iTodayDzNums, 0) + 1 where tid = @tid and sid = {CommBusiness.SID}";
                        break;
                    case 4:
                        sTemp = $"update t_sort_technician set iTodayCzNums = ifnull(iTodayCzNums, 0) + 1 where tid = @tid and sid = {CommBusiness.SID}";
                        break;
                    case 5:
                        sTemp = $"update t_sort_technician set iTodayAddNums = ifnull(iTodayAddNums, 0) + 1 where tid = @tid and sid = {CommBusiness.SID}";
                        break;
                }

                if (!string.IsNullOrWhiteSpace(sTemp))
                {
                    DbHelper.DbContext.Execute(sTemp, new { tid = sNewtid });
                }

            }
            else
            {
                sReturnMsg = "";
                // Automatic picking only runs for type 1. For other types with no technician
                // named, the method falls through to the '-1' reply with an empty memo.
                if (iType == 1)
                {
                    string sSql2 = "";
                    DateTime dtDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
                    int iQianDai = 0;
                    // Candidates are today's scheduled technicians who are on duty (clockflag 1),
                    // free (tstatus 0), active and marked tflag 1. Level and sex are tested on the
                    // sort row d, and the project on assignment e.
                    sSql = "Select  a.userid,a.shiftid from t_user_scheduling a " +
                        "  left join sys_user b on a.sid = b.sid and " +
                        " a.userid = b.userid " +
                        " left join t_shift c on a.sid = c.sid and " +
                        " a.shiftid = c.shiftid " +
                        " left join t_sort_technician d on a.userid = d.tid " +
                        " left join t_project_technician e on a.sid = e.sid and a.userid = e.tid " +
                        $" where b.clockflag = 1 and b.tstatus = 0 " +
                        $" and b.sid ={CommBusiness.SID} and b.spid = {CommBusiness.SPID} " +
                        $" and b.status = 1 and a.status = 1 and b.tflag = 1 " +
                        $" and date(a.datetime) =  date('" + dtDate.ToString("yyyy-MM-dd HH:mm:ss") + "') ";

                    // The level filter narrows the candidates. A separate count over the whole
                    // sort table adds the "no technician of this level" note when nobody at all
                    // has that level.
                    if (sTechLevel != "-1")
                    {
                        sSql = sSql + " and  d.tlid = @tlid ";
                        sSql2 = "Select count (*) as iCount from t_sort_technician where tlid = @tlid ";
                        var executeResult = DbHelper.DbContext.ExecuteScalar<object>(sSql2, queryParam);
                        if (executeResult != null)
                        {
                            iQianDai = Convert.ToInt32(executeResult);
                        }
                        if (iQianDai <= 0)
                        {
                            sReturnMsg = sReturnMsg + "没有符合等级条件的技师；";
                        }
                    }

                    // iTechSex is an int written into the text, and -1 turns the filter off. The
                    // count checks whether any sort row has that sex at all.
                    if (iTechSex != -1)
                    {
                        sSql += $" and  d.sex = {iTechSex} ";
                        sSql2 = $"Select count (*) as iCount from t_sort_technician where sex = {iTechSex} ";
                        var executeResult = DbHelper.DbContext.ExecuteScalar<object>(sSql2);
                        if (executeResult != null)
                        {
                            iQianDai = Convert.ToInt32(executeResult);
                        }
                        if (iQianDai <= 0)
                        {
                            sReturnMsg = sReturnMsg + "没有符合性别条件的技师；";
                        }
                    }

                    // Requires an assignment to the project. The count checks whether the project
                    // has any technicians before the other filters apply.
                    if (sprojectid != "-1")
                    {
                        sSql = sSql + " and e.projectid = @projectid ";
                        sSql2 = "Select count (*) as iCount from t_project_technician where projectid = @projectid ";
                        var executeResult = DbHelper.DbContext.ExecuteScalar<object>(sSql2, queryParam);
                        if (executeResult != null)
                        {
                            iQianDai = Convert.ToInt32(executeResult);
                        }
                        if (iQianDai <= 0)
                        {
                            sReturnMsg = sReturnMsg + "没有符合项目条件的技师；";
                        }
                    }

                    // Takes the candidate with the fewest iTodayLzNums, with ties broken by sort.
                    // For example, A with 2 and sort 1 against B with 1 and sort 5 picks B.
                    sSql = sSql + " order by d.iTodayLzNums,d.sort limit 1 ";
                    var queryResult = DbHelper.DbContext.Query<TechnicianProcDto>(sSql, queryParam)?.ToList();
                    listTemp = queryResult;
                    if (listTemp != null)
                    {
                        if (listTemp.Count > 0)
                        {
                            sNewtid = listTemp[0].userid;
                            // Raises the chosen technician's count so the next automatic pick
                            // moves on to someone else. With B above going to 2, A's lower sort
                            // wins the following tie.
                            sTemp = " update t_sort_technician set iTodayLzNums = ifnull(iTodayLzNums, 0) + 1 where tid = @tid ";
                            DbHelper.DbContext.Execute(sTemp, new { tid = sNewtid });
                        }
                        else
                        {
                            // Every candidate was filtered out, so the reply carries the collected
                            // notes plus "no free technician matches".
                            sNewtid = "-1";
                            sReturnMsg = sReturnMsg + "没有符合条件的空闲技师；";
                        }
                    }
                    else
                    {
                        sNewtid = "-1";
                        sReturnMsg = sReturnMsg + "没有符合条件的空闲技师；";
                    }
                }
            }

            if (sNewtid != "-1")
            {
                sTemp = "Select * from t_sort_technician where tid = @tid ";
            }
            else
            {
                // Builds the failure reply from constant columns. It reads from t_sort_technician
                // only to get one row, so an empty table gives an empty list. The messages are
                // written into the SQL text.
                sTemp = "Select '-1' as tid, '" + sReturnMsg + "' as sPlayMemo from t_sort_technician limit 1 ";
            }
            var queryResult2 = DbHelper.DbContext.Query<t_sort_technicianDto>(sTemp, new { tid = sNewtid })?.ToList();
            listReturn = queryResult2;

            if (listReturn != null)
            {
                return listReturn;
            }
            return null;
        }

        /// <summary>
        /// Undoes a dispatch by lowering the counter for iszType 1 to 5: 1 iTodayLzNums, 2
        /// iTodayXzNums, 3 iTodayDzNums, 4 iTodayCzNums, 5 iTodayAddNums. Any other type runs
        /// nothing. The store filter comes from CommBusiness.SID, not from the sid and spid
        /// arguments.
        /// </summary>
        public void TechnicianCancelPaiGong(int sid, int spid, string stechid, int iszType)
        {
            int iType = 0;
            string sTechID = "";
            string sSql = "";

            iType = iszType;
            sTechID = stechid;
            sSql = "";
            switch (iType)
            {
                case 1:
                    // After the decrement, the second statement resets negatives to 0 on every row
                    // of the table. For example, a counter at 0 becomes -1 and is then set back to
                    // 0.
                    sSql = $"update t_sort_technician set iTodayLzNums = ifnull(iTodayLzNums, 0) - 1 where tid = @tid and sid = {CommBusiness.SID};";
                    sSql += "update t_sort_technician set iTodayLzNums = 0 where ifnull(iTodayLzNums,0) < 0;";
                    break;
                case 2:
                    sSql = $"update t_sort_technician set iTodayXzNums = ifnull(iTodayXzNums, 0) - 1 where tid = @tid and sid = {CommBusiness.SID};";
                    sSql += "update t_sort_technician set iTodayXzNums = 0 where ifnull(iTodayXzNums,0) < 0;";
                    break;
                case 3:
                    sSql = $"update t_sort_technician set iTodayDzNums = ifnull(iTodayDzNums, 0) - 1 where tid = @tid and sid = {CommBusiness.SID};";
                    sSql += "update t_sort_technician set iTodayDzNums = 0 where ifnull(iTodayDzNums,0) < 0;";
                    break;
                case 4:
                    sSql = $"update t_sort_technician set iTodayCzNums = ifnull(iTodayCzNums, 0) - 1 where tid = @tid and sid = {CommBusiness.SID};";
                    sSql += "update t_sort_technician set iTodayCzNums = 0 where ifnull(iTodayCzNums,0) < 0;";
                    break;
                case 5:
                    sSql = $"update t_sort_technician set iTodayAddNums = ifnull(iTodayAddNums, 0) - 1 where tid = @tid and sid = {CommBusiness.SID};";
                    sSql += "update t_sort_technician set iTodayAddNums = 0 where ifnull(iTodayAddNums,0) < 0;";
                    break;
            }

            if (!string.IsNullOrWhiteSpace(sSql))
            {
                DbHelper.DbContext.Execute(sSql, new { tid = sTechID });
            }
        }

        public List<t_technician_infoDto> GetTJList()
        {
            
            // Active users whose stopflag is not 1. In SQL a null stopflag does not satisfy != 1,
            // so those rows are left out.
            string sSql = "select * from sys_user where sid = " + CommBusiness.SID + " and spid = " + CommBusiness.SPID + " and status = 1 and stopflag!=1";
            var queryResult = DbHelper.DbContext.Query<sys_user>(sSql);

            if (queryResult != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(queryResult.ToList());
            }

            return null;
        }

        public void UpdateTechnicianStartClocktime(string billid,DateTime dateTime)
        {
            // The DateTime is put into the text with its default ToString, so the stored value
            // follows the current culture's date format.
            DbHelper.DbContext.ExecuteBool($"update t_technician_order set StartDateTime='{dateTime}' where billid=@billid", new { billid });
        }

        public void UpdateTechnicianRoom(string billid,string roomid)
        {
            // Both values are bound parameters; a billid with no order changes nothing.
            DbHelper.DbContext.ExecuteBool("update t_technician_order set roomid=@roomid where billid=@billid", new { roomid, billid });
        }

        public void DeleteTechnicianOrder(string billid)
        {
            // Removes every order row with this billid; the boolean reply of ExecuteBool is not
            // used.
            DbHelper.DbContext.ExecuteBool("delete  from t_technician_order where billid=@billid", new { billid });
        }
    }
}
