/*
 * Downloads table data from the server and writes it into local SQLite tables, and also probes the
 * server for liveness and its clock. TableDown builds a paged request, either incremental or full.
 * CheckTableDown unwraps the JSON reply into a List<T>. UpdateALL or ReplaceData then writes that
 * list into a table. Every table name that is spliced into SQL text is first checked by
 * IsSafeTableName. Most network and parse failures are logged and turned into null, empty or false
 * results instead of exceptions.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;

using ComBusinessLayer.IWebApiBusiness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography;
using ComBusinessLayer.BaseBusiness;
using System.Reflection;
using ComBusinessLayer.IBaseBusiness;
using System.Data.SQLite;
using Models.ClientModels;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 数据更新公共类
    /// </summary>
    public class UpdateDataBusiness : IUpdateDataBusiness
    {
        /// <summary>
        /// One shared ParamBusiness instance serves both flag getters below, each reading the
        /// stored value under its own constant key.
        /// </summary>
        IParamBusiness paramBusiness = new ParamBusiness();

        public string GetRabbitServerStatusFlag()
        {
            return paramBusiness.GetParameter(0, Constants.RabbitServerStatusFlag, "1").value;
        }

        public string GetRabbitReceiveDate()
        {
            return paramBusiness.GetParameter(0, Constants.RabbitReceiveDate, "1").value;
        }

        /// <summary>
        /// BR-C-11101-003自动更新基础数据；从客户端本地取值，并下载新数据；之后，向客户端本地表中刷新数据
        /// </summary>
        /// <param name="increment">是否增量交换，否：全部交换</param>
        /// <param name="page">页</param>
        /// <param name="tablename"></param>
        /// <returns>下载的数据列表，失败返回null</returns>
        public List<T> CheckTableDown<T>(bool increment, string tablename, int page = 1)
        {
            // An empty list is returned when the reply succeeds but carries no rows, while null
            // marks a failure. This lets callers tell "nothing changed" from "request failed".
            List<T> list = new List<T>();
            try
            {
                #region 下载更新
                //短期增量交换
                string jsonData = TableDown(tablename, increment, page);
                if (!string.IsNullOrWhiteSpace(jsonData))
                {
                    
                    JObject json = (JObject)JsonConvert.DeserializeObject(jsonData, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(json))//请求成功
                    {
                        // A missing or blank "data" field leaves list empty rather than null.
                        string dataArray = json["data"] == null ? "" : json["data"].ToString();
                        if (!string.IsNullOrWhiteSpace(dataArray))
                        {
                            list = JsonConvert.DeserializeObject<List<T>>(dataArray).ToList();
                            if (list != null)
                            {
                                Log4NetService.NotesToFile(tablename + "本次共交换" + list.Count + "条数据");
                            }
                        }
                        
                        return list;
                    }
                    else {
                        Log4NetService.NotesToFile("CheckTableDown失败:" + json.ToString());
                        return null;
                    }
                }else {
                    return null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // After an exception the method returns null, the same as any other failure.
                Log4NetService.NotesToFile("请求接口CheckTableDown异常:" + ex.ToString());
            }
            return null;
        }

        public bool UpdateALL<T>(string table, List<T> updateList)
        {
            // The name is checked before any of the string-built DROP, CREATE or DELETE statements
            // below are run.
            if (!IsSafeTableName(table))
            {
                return false;
            }

            // For table "t_item" the staging table is "t_item_tmp".
            string tablename = table + "_tmp";
            //首先删除新表
            if (DbHelper.DbContext.TableExist(tablename))
            {
                DbHelper.DbContext.Execute($@"DROP TABLE {tablename} ");
            }

            // WHERE 1=2 copies the column layout with no rows. ReplaceData then fills the copy, so
            // the live table is untouched unless the whole download has been staged. An empty
            // updateList stages nothing, and the live table is then emptied.
            if (DbHelper.DbContext.ExecuteBool($@"CREATE TABLE {tablename} AS SELECT * FROM {table} WHERE 1=2") &&
                ReplaceData(tablename, "", updateList))
            {
                // The clear and the copy back run in one transaction, so a failed copy keeps the
                // live rows.
                DbHelper.DbContext.BeginTransaction();
                if (DbHelper.DbContext.ExecuteBool($@"DELETE FROM {table} "))
                {
                    // SELECT * works here because the staging table was built from SELECT * of
                    // this same table, so the column order matches.
                    if (DbHelper.DbContext.ExecuteBool($@"REPLACE INTO {table} SELECT * FROM {tablename} "))
                    {
                        DbHelper.DbContext.CommitTransaction();
                        DbHelper.DbContext.ExecuteBool($@"DROP TABLE {tablename} ");
                        return true;
                    }
                }
                // Reached when the DELETE or the copy fails, undoing the clear; the staging table
                // stays until the next call.
                DbHelper.DbContext.RollbackTransaction();
            }
           
            return false;
        }

        #region 公共方法
        /// <summary>
        /// 基础数据表下载接口
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="incrementUpdate"></param>
        /// <param name="page"></param>
        /// <returns>返回null多半是请求接口超时了</returns>
        public static string TableDown(string tablename, bool incrementUpdate, int page = 1)
        {
            string result = "";
            try
            {

                //增量交换时，由传入值确定
                string lastRequestTime = "";
                // Without incrementUpdate, lastRequestTime stays empty, which the server request
                // and the log below treat as a full exchange.
                if (incrementUpdate)
                {
                    // These three tables are always exchanged in full, even when an incremental
                    // update is asked for.
                    if (tablename == "t_project_technician" || tablename == "t_discount_detail_project" || tablename== "t_discount_detail_product")
                    {
                        //全部交换
                        lastRequestTime = "";
                    }
                    else
                    {
                        lastRequestTime = CommBusiness.GetLastRequestTime();
                    }
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("tablename", tablename);
                // Each page holds at most 5000 rows, and page selects which slice the server
                // returns.
                dic.Add("pagesize", "5000");
                dic.Add("page", page+"");
                dic.Add("updatetime", lastRequestTime);

                string urlStr = ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/update/tabledown.do";
                string simpleUrl = "";
                //截取  服务器ip:port  用于调试输出日志记录
                try
                {
                    simpleUrl = urlStr.Substring(0, urlStr.IndexOf('/', 8) + 1);
                }
                catch
                {
                }

                if (string.IsNullOrWhiteSpace(lastRequestTime))
                {
                    Log4NetService.NotesToFile("请求" + simpleUrl + "tabledown，" + tablename + "； 提交的请求方式：全部交换");
                }
                else
                {
                    Log4NetService.NotesToFile("请求" + simpleUrl + "tabledown，" + tablename + "； 提交的请求时间：" + lastRequestTime);
                }

                // A failure here leaves result as "", which CheckTableDown treats as a failed
                // request.
                result = ClientSynBusiness.ZMHttpRequest(urlStr, dic, Constants.UpdateDataTimeOut);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile(tablename + "请求接口TableDown异常:" + ex.Message);
            }


            return result;
        }

        /// <summary>
        /// 向客户端本地表刷新数据
        /// 除主键外相同会更新，表中其他值从接口返回存在的列开始向sqlite数据库刷新数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="data">httpRequestParams.data表示请求子系统接口的响应报文主体</param>
        /// <returns></returns>
        public bool ReplaceData<T>(string tablename, string data, List<T> listData = null)
        {
            // The name is checked because it is formatted straight into the SQL below.
            if (!IsSafeTableName(tablename))
            {
                Log4NetService.NotesToFile("自动更新表数据 " + tablename + "表的列集合无效，可能是不存在此表");
                return false;
            }

            // WHERE 1=2 returns no rows but does return the table's columns, which decide which
            // properties of T get written.
            string sql = string.Format("select * from {0} where 1=2 ", tablename);
            DataTable checkDt = DbHelper.DbContext.QueryDataTable(sql);
            if (checkDt==null || checkDt.Columns.Count <= 0) {
                Log4NetService.NotesToFile("自动更新表数据 " + tablename +"表的列集合无效，可能是不存在此表");
                return false;
            }

            

            // A list passed in takes precedence, and the JSON string is parsed only when no list
            // is given.
            if (listData == null)
            {
                //反序列化时，列数目不一致不影响
                listData = JsonConvert.DeserializeObject<List<T>>(data);
            }

            // Having nothing to write counts as success.
            if (listData == null || listData.Count <= 0)
            {
                return true;
            }

            int cutNum = 5000;
            // Batches hold 5000 rows. With 12000 rows, count is 3: rows 0–4999, 5000–9999 and
            // 10000–11999. With exactly 10000 rows the third pass finds no rows, leaves colStr
            // empty and executes nothing.
            int count = listData.Count / cutNum + 1;
            PropertyInfo[] propArr = typeof(T).GetProperties();

            for (int i = 0; i < count; i++)
            {
                string sqlHeader = "";
                string colStr = "";
                string colParam = "";

                List<SQLiteParameter[]> paramList = new List<SQLiteParameter[]>();

                for (int j = i * cutNum; j < (i + 1) * cutNum; j++)
                {
                    if (j >= listData.Count)
                    {
                        break;
                    }

                    List<SQLiteParameter> onelist = new List<SQLiteParameter>();
                    foreach (var prop in propArr)
                    {
                        string propName = prop.Name;
                        // Properties with no matching column are skipped. Because REPLACE deletes
                        // a conflicting row before inserting, table columns not listed here take
                        // their defaults instead of keeping old values.
                        if (checkDt.Columns.Contains(propName))
                        {
                            object val = prop.GetValue(listData[j], null);
                            //每批的第一条数据，拼接列名
                            if (j == i * cutNum)
                            {
                                colStr = colStr + (colStr.Length == 0 ? "" : ",") + propName;
                                colParam = colParam + (colParam.Length == 0 ? "@" : ",@") + propName;
                            }
                            SQLiteParameter dataParam = new SQLiteParameter();
                            dataParam.ParameterName = "@" + propName;
                            // A null property value is sent as DBNull so SQLite stores NULL.
                            dataParam.Value = val == null ? DBNull.Value : val;
                            onelist.Add(dataParam);
                        }
                    }

                    if (onelist.Count > 0)
                    {
                        SQLiteParameter[] arr = onelist.ToArray();
                        paramList.Add(arr);
                    }

                }

                if (!string.IsNullOrWhiteSpace(colStr))
                {
                    sqlHeader = string.Format("\n replace into {0}( {1} ) values( {2} )", tablename, colStr, colParam);
                    // One statement text is shared by all parameter arrays of the batch. The
                    // method returns false at the first failing batch and skips the batches after
                    // it.
                    if (!DbHelper.DbContext.ExecuteBool(sqlHeader, paramList))
                    {
                        return false;
                    }
                }


            }

            return true;
        }

        /// <summary>
        /// 表名只允许字母、数字和下划线
        /// </summary>
        private static bool IsSafeTableName(string tablename)
        {
            // The first character must be a letter or underscore, followed only by letters, digits
            // and underscores. "t_item" passes, while "1t", "t-item" and "t item;" fail.
            return !string.IsNullOrEmpty(tablename) && Regex.IsMatch(tablename, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        #endregion


        #region  心跳测试

        public bool IsHttpOnline()
        {
            // The result stays false unless the server reply parses and passes isSuccess.
            // Exceptions are logged and also yield false.
            bool flag = false;
            try {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string urlStr = ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sys/heartbeat";
                // Uses a timeout argument of 0, where table downloads pass
                // Constants.UpdateDataTimeOut.
                string result = ClientSynBusiness.ZMHttpRequest(urlStr, dic, 0);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(result);
                    if (ClientSynBusiness.isSuccess(json))
                    {
                        flag = true;
                    }
                    else {
                        Log4NetService.NotesToFile(urlStr + "--> " + json["retmsg"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {

                Log4NetService.NotesToFile("请求心跳接口异常:" + ex.Message);
            }
            return flag;
        }


        public BusinessResult CheckHttpOnline()
        {
            bool flag = false;
            string systemTime = "";
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string urlStr = ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sys/heartbeat";
                string result = ClientSynBusiness.ZMHttpRequest(urlStr, dic, 0);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(result);
                    if (ClientSynBusiness.isSuccess(json))
                    {
                        flag = true;

                        //获取服务器时间 以字符串方式返回
                        if (json["requesttime"] != null)
                        {
                            systemTime = json["requesttime"].ToString();
                        }
                    }
                    else
                    {
                        Log4NetService.NotesToFile(urlStr + "--> " + json["retmsg"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {

                Log4NetService.NotesToFile("请求心跳接口异常:" + ex.Message);
            }
            return new BusinessResult(flag, systemTime);
        }

        #endregion

        #region  获取系统时间
        //获取系统时间
        public BusinessResult GetSystemDateTime()
        {
            // On success with a "data" field, the time is returned in the third argument with an
            // empty message.
            bool flag = false;
            string time = string.Empty;
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string urlStr = ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sys/sysdatetime";
                string result = ClientSynBusiness.ZMHttpRequest(urlStr, dic, 0);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(result);
                    if (ClientSynBusiness.isSuccess(json))
                    {
                        flag = true;
                        //获取服务器时间 以字符串方式返回
                        if (json["data"] != null)
                        {
                            time = json["data"].ToString();
                            return new BusinessResult(flag, "", time);
                        }
                    }
                    else
                    {
                        Log4NetService.NotesToFile(urlStr + "--> " + json["retmsg"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("获取系统时间:" + ex.Message);
            }
            // Reached on failure, and also on a successful reply with no "data" field. In that
            // case flag is already true, although the message still reports failure.
            return new BusinessResult(flag, "获取时间失败");
        }
        #endregion

    }
}
