/*
 * Reads and writes store settings kept as rows of t_bi_parameter, keyed by sid and code and
 * grouped by a type column. Settings objects (SystemParam, PrinterParamDto) are saved by
 * reflecting over their public properties into rows written with REPLACE INTO. They are loaded by
 * matching each row's code to the property of the same name. Single MemoryParam flags are read
 * with a "0" fallback and written by counting rows, then inserting or updating. InitParameter
 * creates the shared CommBusiness.systemParam and sysPrnParam objects when null and fills both
 * from the database.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Dapper;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 参数管理
    /// </summary>
    public class ParamBusiness : IParamBusiness
    {
        /// <summary> 获取指定门店系统参数 </summary>
        public t_bi_parameter GetParameter(int sid, string code, string defaultvalue = "")
        {
            // Builds its own SQLite connection from DbHelper.connectionString instead of using the
            // shared DbHelper.DbContext; the using block below disposes it when the lookup ends.
            DbContextBuilder builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(SeviceLayer.DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var db = new DbContext(builder))
            {
                db.Open();
                // The code treats a null result as "no row for this sid and code", which leads to
                // the fallback below.
                var model = db.From<t_bi_parameter>().Where(i => i.sid == sid && i.code == code).Single();
                if (model == null)
                {
                    // The fallback is only returned, never saved; it takes its ids from
                    // CommBusiness.GetSID and GetSPID and carries defaultvalue as its value.
                    model = new t_bi_parameter(CommBusiness.GetSID(), CommBusiness.GetSPID(), code, defaultvalue);
                }
                return model;
            }
        }

        public string GetMemoryParameter()
        {
            // Looks only at the PayPrintflag row of type MemoryParam for the current
            // CommBusiness.SID; when the query yields null (for example, no row yet) the method
            // returns "0".
            string query = "select value from t_bi_parameter where code='PayPrintflag' and type='MemoryParam' and sid=" + CommBusiness.SID.ToString();
            object valueObj = DbHelper.DbContext.ExecuteScalar<object>(query, null);
            if (valueObj != null)
            {
                return valueObj.ToString();
            }
            return "0";
        }

        /// <summary>
        /// 更新内存参数,收银小票是否允许打印
        /// </summary>
        /// <param name="PayPrintflag"></param>
        public void UpdateMemoryParameter(string PayPrintflag)
        {
            DbContextBuilder builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var db = new DbContext(builder))
            {
                db.Open();
                // Counts first so the method knows whether to insert or update, because the update
                // below would change nothing when no row exists.
                string countString = "select count(*) from t_bi_parameter where code='PayPrintflag' and type='MemoryParam'and sid= " + CommBusiness.SID.ToString();
                object countObj = db.ExecuteScalar<object>(countString, null, null, null, true);
                // A null, blank or zero count all mean "no row". Example: the first call with "1"
                // finds 0 and inserts a row; a later call with "0" finds 1 and updates that row to
                // "0".
                if (countObj == null || (countObj != null && string.IsNullOrWhiteSpace(countObj.ToString())) || (countObj != null && Convert.ToInt32(countObj) == 0))
                {
                    //规则表未数据，插入一条数据
                    string InsertString = string.Format("insert into t_bi_parameter (sid,spid,code,value,type) values ({0},{1},'{2}',@value,'{3}')",
                                                        CommBusiness.SID, CommBusiness.SPID, "PayPrintflag", "MemoryParam");
                    // The flag value is bound as @value while sid, spid, code and type are
                    // formatted into the SQL text. The return ends the method so the update below
                    // does not also run.
                    db.ExecuteScalar<object>(InsertString, new { value = PayPrintflag }, null, null, true);
                    return;
                }
                // Updates every PayPrintflag MemoryParam row of the current store, so duplicate
                // rows would all get the same value.
                string updateString = "update t_bi_parameter set value=@value where code='PayPrintflag'and type='MemoryParam' and sid=" + CommBusiness.SID.ToString();
                db.ExecuteScalar<object>(updateString, new { value = PayPrintflag }, null, null, true);
            }
        }

        public string GetShoeParameter()
        {
            string query = "select value from t_bi_parameter where code='ShoePrintflag' and type='MemoryParam' and sid=" + CommBusiness.SID.ToString();
            // Same lookup as GetMemoryParameter but for the ShoePrintflag code, with the same "0"
            // fallback.
            object valueObj = DbHelper.DbContext.ExecuteScalar<object>(query, null);
            if (valueObj != null)
            {
                return valueObj.ToString();
            }
            return "0";
        }

        /// <summary>
        /// 获取指定编码的内存参数
        /// </summary>
        /// <param name="code"></param>
        public string GetParameter(string code)
        {
            // Generic form of the two flag getters: code is bound as a parameter and the type is
            // fixed to MemoryParam, so codes of other types are never found here and give "0".
            string query = "select value from t_bi_parameter where code=@code and type='MemoryParam' and sid=" + CommBusiness.SID.ToString();
            object valueObj = DbHelper.DbContext.ExecuteScalar<object>(query, new { code = code });
            if (valueObj != null)
            {
                return valueObj.ToString();
            }
            return "0";
        }

        /// <summary>
        /// 更新内存参数,鞋套机是否允许打印
        /// </summary>
        /// <param name="ShoePrintflag"></param>
        public void UpdateShoeParameter(string ShoePrintflag)
        {
            DbContextBuilder builder = new DbContextBuilder();
            builder.Connection = new SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.SQLite;
            using (var db = new DbContext(builder))
            {
                db.Open();
                string countString = "select count(*) from t_bi_parameter where code='ShoePrintflag' and type='MemoryParam'and sid= " + CommBusiness.SID.ToString();
                // Same insert-or-update sequence as UpdateMemoryParameter, applied to the
                // ShoePrintflag row of the current store.
                object countObj = db.ExecuteScalar<object>(countString, null, null, null, true);
                if (countObj == null || (countObj != null && string.IsNullOrWhiteSpace(countObj.ToString())) || (countObj != null && Convert.ToInt32(countObj) == 0))
                {
                    //规则表未数据，插入一条数据
                    string InsertString = string.Format("insert into t_bi_parameter (sid,spid,code,value,type) values ({0},{1},'{2}',@value,'{3}')",
                                                        CommBusiness.SID, CommBusiness.SPID, "ShoePrintflag", "MemoryParam");
                    db.ExecuteScalar<object>(InsertString, new { value = ShoePrintflag }, null, null, true);
                    return;
                }
                string updateString = "update t_bi_parameter set value=@value where code='ShoePrintflag'and type='MemoryParam' and sid=" + CommBusiness.SID.ToString();
                db.ExecuteScalar<object>(updateString, new { value = ShoePrintflag }, null, null, true);
            }
        }

        /// <summary>
        /// 单笔
        /// </summary>
        /// <param name="model"></param>
        public void UpdateParameter(t_bi_parameter model)
        {
            // A null model is ignored with no write and no log entry.
            if (model == null) { return; }
            // SQLite REPLACE INTO inserts the row; if it collides with a unique or primary key of
            // the table, the existing row is deleted first, so columns not supplied end up with
            // their defaults rather than their old values.
            string sql = @"replace into t_bi_parameter ( sid,spid,code,value,createtime,updatetime,operid,opername,type) values ( @sid,@spid,@code,@value,@createtime,@updatetime,@operid,@opername,@type)";
            SQLiteParameter[] param = new SQLiteParameter[]{
                   new SQLiteParameter("@sid", model.sid),    
                   new SQLiteParameter("@spid", model.spid),    
                   new SQLiteParameter("@code",model.code),
                   new SQLiteParameter("@value", model.value),
                   new SQLiteParameter("@createtime", model.createtime),
                   new SQLiteParameter("@updatetime", model.updatetime),
                   new SQLiteParameter("@operid", model.operid),
                   new SQLiteParameter("@opername", model.opername),
                   new SQLiteParameter("@type", model.type)
                };
            // Runs on the shared DbHelper.DbContext with no try block, so a database error reaches
            // the caller.
            DbHelper.DbContext.Execute(sql, param);
        }
        /// <summary>
        /// 批量
        /// </summary>
        /// <param name="list"></param>
        public void UpdateParameter(List<t_bi_parameter> list)
        {
            // Null or empty input does nothing.
            if (list == null || list.Count <= 0) { return; }
            try
            {
                string sql = @"replace into t_bi_parameter ( sid,spid,code,value,createtime,updatetime,operid,opername,type) values ( @sid,@spid,@code,@value,@createtime,@updatetime,@operid,@opername,@type)";
                List<SQLiteParameter[]> paramList = new List<SQLiteParameter[]>();
                foreach (var model in list)
                {
                    // Rows coded StoreInfo or SysUserModel are never written here, so
                    // SaveParameter cannot persist those two properties through this path.
                    if (model.code == "StoreInfo" || model.code == "SysUserModel")
                    {
                        continue;
                    }
                    SQLiteParameter[] param = new SQLiteParameter[]{
                   new SQLiteParameter("@sid", model.sid),    
                   new SQLiteParameter("@spid", model.spid),    
                   new SQLiteParameter("@code",model.code),
                   new SQLiteParameter("@value", model.value),
                   new SQLiteParameter("@createtime", model.createtime),
                   new SQLiteParameter("@updatetime", model.updatetime),
                   new SQLiteParameter("@operid", model.operid),
                   new SQLiteParameter("@opername", model.opername),
                   new SQLiteParameter("@type", model.type)
                };
                    paramList.Add(param);
                }
                // One statement executed with a list of parameter sets, one per kept row; if every
                // row was skipped the list is empty.
                DbHelper.DbContext.Execute(sql, paramList);
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so callers such as SaveParameter get no
                // sign that the save failed.
                Log4NetService.NotesToFile("ParamBusiness.UpdateParameter.异常:" + ex.Message);
            }

        }

        /// <summary>
        /// 批量更新打印参数
        /// </summary>
        /// <param name="list"></param>
        public void UpdatePrnParameter(List<t_bi_parameter> list)
        {
            // An empty list returns without touching the database.
            if (list.Count <= 0) { return; }

            string sql = @"replace into t_bi_parameter ( sid,spid,code,value,createtime,updatetime,operid,opername,type) values ( @sid,@spid,@code,@value,@createtime,@updatetime,@operid,@opername,@type)";
            List<SQLiteParameter[]> paramList = new List<SQLiteParameter[]>();
            foreach (var model in list)
            {
                // Unlike the other batch writer, no codes are skipped, and @type is always
                // Constants.SYS_PRNPARAM whatever model.type holds.
                SQLiteParameter[] param = new SQLiteParameter[]{
                   new SQLiteParameter("@sid", model.sid),    
                   new SQLiteParameter("@spid", model.spid),    
                   new SQLiteParameter("@code",model.code),
                   new SQLiteParameter("@value", model.value),
                   new SQLiteParameter("@createtime", model.createtime),
                   new SQLiteParameter("@updatetime", model.updatetime),
                   new SQLiteParameter("@operid", model.operid),
                   new SQLiteParameter("@opername", model.opername),
                   new SQLiteParameter("@type", Constants.SYS_PRNPARAM)
                };
                paramList.Add(param);
            }
            // No try block here, so a failed write throws to the caller (SavePrnParameter).
            DbHelper.DbContext.Execute(sql, paramList);
        }

        /// <summary> 获取参数 </summary>
        public void LoadParameter(SystemParam Param)
        {
            // Selects only rows of the current store with type Constants.SYS_PARAMETER;
            // MemoryParam and printer rows are left out.
            var sql = string.Format("Select * from t_bi_parameter where sid = {0} and type = '{1}'", CommBusiness.GetSID(), Constants.SYS_PARAMETER);
            try
            {
                var paramList = DbHelper.DbContext.Query<t_bi_parameter>(sql).ToList();
                if (paramList == null || paramList.Count <= 0) { return; }
                foreach (t_bi_parameter param in paramList)
                {
                    // Each row's code is matched by exact, case-sensitive property name on the
                    // target object; rows with no matching property are silently ignored.
                    PropertyInfo property = Param.GetType().GetProperty(param.code);
                    // StoreInfo, SysUserModel and IsOnline are never overwritten from the
                    // database, so those values on the object stay as they were.
                    if (param.code == "StoreInfo" || param.code == "SysUserModel" || param.code == "IsOnline") continue;
                    if (property != null)
                    {
                        try
                        {
                            // A non-blank string is converted to the property type, using the
                            // underlying type when the property is Nullable. Example: value "1" on
                            // the string AutoLockScreen property sets it to "1".
                            if (param.value != null && !string.IsNullOrWhiteSpace(param.value))
                            {
                                property.SetValue(Param, Convert.ChangeType(param.value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
                            }
                            else if (param.value == "")
                            {
                                // An empty string is also applied: for a string property this sets
                                // "", while for a numeric property ChangeType throws and the catch
                                // below logs it. A whitespace-only value such as " " matches
                                // neither branch and leaves the property unchanged.
                                property.SetValue(Param, Convert.ChangeType(param.value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A conversion failure affects only this row; the loop goes on with
                            // the next one.
                            Log4NetService.NotesToFile("ParamBusiness.LoadSystemParameter.SetValue异常:" + ex.Message);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ParamBusiness.LoadParameter.异常:" + ex.Message);
            }
        }


        /// <summary> 获取系统参数 </summary>
        public void LoadPrnParameter(PrinterParamDto Param)
        {
            // Same mapping as LoadParameter, but for rows of type Constants.SYS_PRNPARAM and with
            // no excluded codes.
            var sql = string.Format("Select * from t_bi_parameter where sid = {0} and type = '{1}'", CommBusiness.GetSID(), Constants.SYS_PRNPARAM);
            try
            {
                var paramList = DbHelper.DbContext.Query<t_bi_parameter>(sql).ToList();
                if (paramList == null || paramList.Count <= 0) { return; }
                foreach (t_bi_parameter param in paramList)
                {
                    // Every printer property whose name appears as a row code can be set,
                    // including any that LoadParameter would skip.
                    PropertyInfo property = Param.GetType().GetProperty(param.code);
                    if (property != null)
                    {
                        try
                        {
                            if (param.value != null && !string.IsNullOrWhiteSpace(param.value))
                            {
                                property.SetValue(Param, Convert.ChangeType(param.value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
                            }
                            else if (param.value == "")
                            {
                                property.SetValue(Param, Convert.ChangeType(param.value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log4NetService.NotesToFile("ParamBusiness.LoadPrnParameter.SetValue异常:" + ex.Message);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ParamBusiness.LoadPrnParameter.异常:" + ex.Message);
            }
        }


        /// <summary>
        /// 保存打印参数
        /// </summary>
        /// <param name="CurrPrnParam"></param>
        public void SavePrnParameter(PrinterParamDto CurrPrnParam)
        {
            List<t_bi_parameter> paramList = new List<t_bi_parameter>();
            var prnParamInfo = CurrPrnParam.GetType();
            // Takes every public property of the DTO; each becomes a row whose code is the
            // property name and whose value is its ToString text.
            foreach (PropertyInfo pi in prnParamInfo.GetProperties())
            {

                string prn_key = pi.Name;
                string prn_value = "";
                var value = pi.GetValue(CurrPrnParam, null);
                // Only null-valued properties are skipped, so their stored rows stay as they are.
                // Boxed value types are never null and are always written.
                if (value != null)
                {
                    prn_value = value.ToString();
                    t_bi_parameter prnmodel = new t_bi_parameter();
                    prnmodel.sid = CommBusiness.GetSID();
                    prnmodel.spid = CommBusiness.GetSPID();
                    prnmodel.code = prn_key;
                    prnmodel.value = prn_value;
                    // createtime, updatetime, operid and opername are left at their defaults, and
                    // the REPLACE in UpdatePrnParameter writes those defaults.
                    prnmodel.type = Constants.SYS_PRNPARAM;
                    paramList.Add(prnmodel);
                }

            }
            // Exceptions from the write are not caught here or in UpdatePrnParameter.
            UpdatePrnParameter(paramList);
        }
        /// <summary>
        /// 保存系统参数
        /// </summary>
        /// <param name="CurrSystemParam"></param>
        public void SaveParameter(SystemParam CurrSystemParam)
        {
            List<t_bi_parameter> paramList = new List<t_bi_parameter>();
            //上传服务器参数列表
            List<t_bi_parameter> UpLoadSystemParamList = new List<t_bi_parameter>();

            //格式化枚举类参数
            Array UpLoadSystemParamListStr = Enum.GetValues(typeof(EnumServerParam));

            var syspInfo = CurrSystemParam.GetType();
            // Every non-null public property is turned into a local row. Those whose name matches
            // an EnumServerParam member name are also queued for upload.
            foreach (PropertyInfo pi in syspInfo.GetProperties())
            {

                string param_key = pi.Name;
                string param_value = "";
                var value = pi.GetValue(CurrSystemParam, null);
                if (value != null)
                {
                    param_value = value.ToString();
                    t_bi_parameter param = new t_bi_parameter();
                    param.sid = CommBusiness.GetSID();
                    param.spid = CommBusiness.GetSPID();
                    param.code = param_key;
                    param.value = param_value;
                    param.type = Constants.SYS_PARAMETER;
                    paramList.Add(param);

                    //修改的值是否属于服务器相关参数，如果是则进行上传
                    foreach (var str in UpLoadSystemParamListStr)
                    {
                        // Matching is by enum member name against property name. Example: a
                        // property named like an EnumServerParam member goes into both lists; any
                        // other property goes only into paramList.
                        if (param_key == str.ToString())
                        {
                            t_bi_parameter UpLoadSystemParam = new t_bi_parameter();
                            UpLoadSystemParam.sid = CommBusiness.GetSID();
                            UpLoadSystemParam.spid = CommBusiness.GetSPID();
                            UpLoadSystemParam.code = param_key;
                            UpLoadSystemParam.value = param_value;
                            UpLoadSystemParamList.Add(UpLoadSystemParam);
                        }
                    }
                }

            }
            // Saved locally before any upload starts; UpdateParameter logs and swallows its own
            // errors, so the code below runs even if this save failed.
            UpdateParameter(paramList);

            //如果是线上则上传修改的参数
            if (CommBusiness.systemParam.IsOnline)
            {
                try
                {
                    // The upload runs on a background STA thread so the caller does not wait. The
                    // catch below only covers creating and starting the thread, not errors raised
                    // inside UpdateServerParam. The online check above reads the shared
                    // CommBusiness.systemParam, not the object being saved.
                    Thread syncThread = new Thread(new ThreadStart(
                      () =>
                      {
                          ClientSynBusiness.UpdateServerParam(UpLoadSystemParamList);
                      }));
                    syncThread.SetApartmentState(ApartmentState.STA);
                    syncThread.IsBackground = true;
                    syncThread.Start();
                }
                catch (System.Exception ex)
                {
                    Log4NetService.NotesToFile("上传服务器参数异常：" + ex.Message);
                }
            }

            //是否自动锁屏，如果参数已经修改  重置锁屏时间
            if (CurrSystemParam.AutoLockScreen == "1")
            {
                // The lock settings are copied into the shared CommBusiness.systemParam only when
                // AutoLockScreen is "1"; with any other value the shared object is not changed
                // here.
                CommBusiness.systemParam.AutoLockScreenSecond = CurrSystemParam.AutoLockScreenSecond;
                CommBusiness.systemParam.AutoLockScreen = CurrSystemParam.AutoLockScreen;
                // Broadcasts an empty string with the AutomaticLockScreenMsg token on the MVVM
                // Light default messenger, so receivers registered for that token can restart the
                // lock timer.
                Messenger.Default.Send("", "AutomaticLockScreenMsg");
            }
        }

        /// <summary>
        /// 初始化系统参数
        /// </summary>
        /// <param name="store"></param>
        /// <param name="user"></param>
        public void InitParameter(sys_store store, sys_user user)
        {
            // The shared parameter objects are created only when null; existing instances are
            // reused and refilled in place.
            if (CommBusiness.systemParam == null)
            {
                CommBusiness.systemParam = new SystemParam();
            }
            if (CommBusiness.sysPrnParam == null)
            {
                CommBusiness.sysPrnParam = new PrinterParamDto();
            }

            // Both loaders swallow and log their own errors, so a failed load leaves defaults or
            // earlier values in place.
            LoadParameter(CommBusiness.systemParam);
            LoadPrnParameter(CommBusiness.sysPrnParam);

            // Called only after both parameter objects have been loaded.
            LeshuaBusiness.InitServeType();
        }


        #region 技师参数
        /// <summary>
        /// 获取技师相关参数
        /// </summary>
        /// <param name="code"></param>
        public string GetTechnicianParameter(string code)
        {
            // Unlike the MemoryParam getters, this filters by code and current SID only, with no
            // type condition.
            var sql = "select value from t_bi_parameter where code=@code" + "   and sid=" + CommBusiness.SID.ToString();
            object valueObj = DbHelper.DbContext.ExecuteScalar<object>(sql, new { code = code });
            if (valueObj != null)
            {
                return valueObj.ToString();
            }
            // Returns an empty string, not "0", when nothing is found.
            return "";
        }

        /// <summary>
        /// 修改技师相关参数  ~单笔
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        public void UpdateTechnicianParamter(string code, string value)
        {
            // Only code, sid, spid and value are set, so type, createtime and the operator fields
            // go in as their defaults.
            t_bi_parameter model = new t_bi_parameter
            {
                code = code,
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                value = value
            };
            // Goes through the single-row REPLACE, so a stored row that collides on the table's
            // key is replaced as a whole.
            UpdateParameter(model);
        }
        #endregion


    }
}
