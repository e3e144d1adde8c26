/*
 * Calls the head server's package and technician endpoints through ClientSynBusiness.ZMHttpRequest
 * on Constants.SERVER_URL, parses each JSON reply into a JObject and wraps the outcome in a
 * BusinessResult. The two package queries follow one pattern: they judge the reply with
 * ClientSynBusiness.isSuccess, parse the data node a second time from its text and deserialize an
 * items array into t_project_infoDto. The technician query instead checks retcode itself and
 * returns early from inside the try block. No state is shared between calls, so the methods can be
 * called in any order.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Package and technician queries against the head server. Exceptions are caught and returned
    /// as a failed BusinessResult carrying the exception message.
    /// </summary>
    public class ApiProjectBusiness : IApiProjectBusiness
    {
        #region 套餐管理
        /// <summary>
        /// 获取套餐列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetSetmealList(string cond = "")
        {
            // The flag and message start as failure with an empty text, and these defaults come
            // back unchanged when the server reply is blank.
            bool issuccess = false;
            string resultmsg = "";
            // The list starts empty rather than null, so a failure, a blank data node or an
            // exception still hands the caller an empty list.
            List<t_project_infoDto> projects = new List<t_project_infoDto>();
            try
            {
                Dictionary<string, string> paramIn = new Dictionary<string, string>();
                // is_page "0" asks for the full list without paging.
                paramIn.Add("is_page", "0");
                // When no cond is given, the empty string is sent as the parameter value.
                paramIn.Add("cond", cond);
                // stopflag "0" is sent as a fixed filter on every call.
                paramIn.Add("stopflag", "0");
                string resultJson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/projectsetmeal/getList", paramIn);
                // A blank reply returns failure with an empty message and an empty list.
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    // If the reply's top level is a JSON array, this cast throws
                    // InvalidCastException, and the catch below turns it into a failed result.
                    JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(resultJson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonRecords))
                    {
                        issuccess = true;
                        // A data value that is blank or "{}" still counts as success and yields an
                        // empty list, not a failure.
                        if (jsonRecords["data"] != null && !string.IsNullOrWhiteSpace((jsonRecords["data"]).ToString()) && !(jsonRecords["data"]).ToString().Equals("{}"))
                        {
                            // data is parsed again from its text so that "list" can be looked up
                            // on it as an object. A data value that is an array makes this cast
                            // throw.
                            JObject jsonData= (JObject)JsonConvert.DeserializeObject((jsonRecords["data"]).ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonData["list"] != null && !string.IsNullOrWhiteSpace((jsonData["list"]).ToString()))
                            {
                                // The items are deserialized with Json.NET's default settings, not
                                // with ClientSynBusiness.JsonSeriSetting.
                                projects =JsonConvert.DeserializeObject<List<t_project_infoDto>>((jsonData["list"]).ToString());
                            }
                        }
                    }
                    else
                    {
                        // If retmsg is absent, ToString throws, and the catch below returns that
                        // exception's message instead.
                        resultmsg = ((jsonRecords)["retmsg"]).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                issuccess = false;
                resultmsg = ex.Message;
            }
            return new BusinessResult(issuccess, resultmsg, projects);
        }

        /// <summary>
        /// 获取套餐详情
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetSetmealDetails(string billid)
        {
            bool issuccess = false;
            string resultmsg = "";
            // As in GetSetmealList, the list starts empty, so every return path carries a non-null
            // list.
            List<t_project_infoDto> projects = new List<t_project_infoDto>();
            try
            {
                Dictionary<string, string> paramIn = new Dictionary<string, string>();
                // billid is passed through unchanged. Dictionary.Add accepts a null value here.
                paramIn.Add("billid",billid);
                string resultJson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/projectsetmeal/getInfo", paramIn);
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(resultJson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonRecords))
                    {
                        issuccess = true;
                        if (jsonRecords["data"] != null && !string.IsNullOrWhiteSpace((jsonRecords["data"]).ToString()) && !(jsonRecords["data"]).ToString().Equals("{}"))
                        {
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject((jsonRecords["data"]).ToString(), ClientSynBusiness.JsonSeriSetting);
                            // The details reply nests the items under projectlist, not under list
                            // as GetSetmealList reads them.
                            if (jsonData["projectlist"] != null && !string.IsNullOrWhiteSpace((jsonData["projectlist"]).ToString()))
                            {
                                projects = JsonConvert.DeserializeObject<List<t_project_infoDto>>((jsonData["projectlist"]).ToString());
                            }
                        }
                    }
                    else
                    {
                        // If retmsg is absent, ToString throws here too, and the catch returns
                        // that exception's message instead.
                        resultmsg = ((jsonRecords)["retmsg"]).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                issuccess = false;
                resultmsg = ex.Message;
            }
            return new BusinessResult(issuccess, resultmsg, projects);
        }

        /// <summary>
        /// 根据项目获取技师列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult getTList(string projectid)
        {
            bool issuccess = false;
            // errinfo is set only by the catch block. The server's retmsg is returned through its
            // own early return.
            string errinfo = "";
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("projectid", projectid);
                // stopflag "0" is sent as a fixed filter, as in the package list query.
                param.Add("stopflag","0"); 
                string resultdata = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/getList", param);
                if (!string.IsNullOrWhiteSpace(resultdata))
                {
                    JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(resultdata, ClientSynBusiness.JsonSeriSetting);
                    // retcode is compared with "0" directly instead of going through isSuccess. A
                    // reply without retcode makes ToString throw, which ends in the catch.
                    if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0" )
                    {
                        issuccess = true;
                        // When data is missing despite retcode "0", the code falls through to the
                        // default BusinessResult below.
                        if (jsonRecords["data"] != null)
                        {
                            // data["list"] is indexed without re-parsing data as the package
                            // queries do. If list is missing, ToString throws and the method
                            // returns the exception message.
                            List<t_technician_infoDto> list = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(jsonRecords["data"]["list"].ToString());
                            return new BusinessResult(issuccess, "",list);
                        }
                    }
                    else if (jsonRecords != null && jsonRecords["retmsg"] != null)
                    {
                        string retmsg = jsonRecords["retmsg"].ToString();
                        // This failure result carries only the server message and no list.
                        return new BusinessResult(issuccess, retmsg);
                    }
                    // A reply whose retcode is not "0" and that has no retmsg also ends here.
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                // The flag is reset because an exception thrown at the list deserialization comes
                // after issuccess was already set to true.
                issuccess = false;
                errinfo = ex.Message;
            }
            // A blank reply also ends here, as a failure with an empty message.
            return new BusinessResult(issuccess, errinfo);
        }
        #endregion
    }
}
