/*
 * Fetches the project set-meal list and a single set meal's project lines from the server. Both
 * methods post a form and, when ClientSynBusiness.isSuccess accepts the reply, re-parse its data
 * and deserialize one array into t_project_infoDto objects. Exceptions are caught into the
 * message, so every outcome comes back as a BusinessResult carrying the list.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiProjectBusiness : IApiProjectBusiness
    {
        /// <summary>
        /// 查询项目套餐列表
        /// </summary>
        /// <param name="cond">项目套餐名称或编码</param>
        /// <returns></returns>
        public BusinessResult GetSetmealList(string cond)
        {
            bool isSuccess = false;
            string msg = "";
            // Starting with an empty list means a blank reply, a failure, or a reply without list
            // still returns an empty list rather than null.
            List<t_project_infoDto> list = new List<t_project_infoDto>();
            try
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                // is_page "0" asks for the whole list without paging; stopflag is always sent as
                // "0".
                p.Add("is_page", "0");
                p.Add("cond", cond);
                p.Add("stopflag", "0");
                var ret = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/projectsetmeal/getList", p);
                // A blank reply leaves isSuccess false and msg empty, so the caller gets a failure
                // with no message.
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(ret, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jobjRetCode))
                    {
                        isSuccess = true;
                        // An absent, blank or "{}" data still counts as success, and the list is
                        // then returned empty.
                        if ((jobjRetCode["data"] != null) && (!String.IsNullOrWhiteSpace(jobjRetCode["data"].ToString())) && (!jobjRetCode["data"].ToString().Equals("{}")))
                        {
                            // data is re-parsed from its string form into a separate JObject
                            // before the list is read from it.
                            JObject jobjData = (JObject)JsonConvert.DeserializeObject(jobjRetCode["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if ((jobjData["list"] != null) && (!String.IsNullOrWhiteSpace(jobjData["list"].ToString())))
                            {
                                list = JsonConvert.DeserializeObject<List<t_project_infoDto>>(jobjData["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // On a failed status, the server's retmsg becomes the result message.
                        msg = jobjRetCode["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception turns the result into a failure with the exception message; the
                // list keeps whatever value it held when the exception occurred.
                isSuccess = false;
                msg = ex.Message;
            }
            return new BusinessResult(isSuccess, msg, list);
        }
        /// <summary>
        /// 查询项目套餐详情
        /// </summary>
        /// <param name="billid">项目套餐单据ID</param>
        /// <returns></returns>
        public BusinessResult GetSetmealDetails(String billid)
        {
            bool isSuccess = false;
            string msg = "";
            List<t_project_infoDto> list = new List<t_project_infoDto>();
            try
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("billid", billid);
                var ret = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/projectsetmeal/getInfo", p);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(ret, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jobjRetCode))
                    {
                        isSuccess = true;
                        if ((jobjRetCode["data"] != null) && (!String.IsNullOrWhiteSpace(jobjRetCode["data"].ToString())) && (!jobjRetCode["data"].ToString().Equals("{}")))
                        {
                            JObject jobjData = (JObject)JsonConvert.DeserializeObject(jobjRetCode["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            // Details read the "projectlist" array rather than "list", but into
                            // the same t_project_infoDto type, so callers handle both results
                            // alike.
                            if (jobjData["projectlist"] != null && !string.IsNullOrWhiteSpace(jobjData["projectlist"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<t_project_infoDto>>(jobjData["projectlist"].ToString());
                            }
                        }
                    }
                    else
                    {
                        msg = jobjRetCode["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                msg = ex.Message;
            }
            return new BusinessResult(isSuccess, msg, list);
        }
    }
}
