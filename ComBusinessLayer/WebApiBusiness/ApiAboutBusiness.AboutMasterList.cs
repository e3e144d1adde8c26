/*
 * Requests the paged list of appointments from the server's /about/findAbout endpoint and wraps
 * the JSON reply in a BusinessResult. The method builds a query dictionary from the filters, sends
 * it through ClientSynBusiness.ZMHttpRequestLoading, reads the reply as dynamic JSON, and on
 * success also deserializes the inner list into t_about_masterDto objects.
 */
using System;
using System.Collections.Generic;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using Models.ClientModels;
using ComBusinessLayer.IWebApiBusiness;
using Newtonsoft.Json;
using System.Windows;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        /// <summary>
        /// 获取约会
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetAboutMasterList(string roomname, string mobile,
             DateTime? startDateTime, DateTime? endDateTime, int pageindex,
            int pagesize, string onstatus = "", string roomid = "", string status = "", string aboutfalg = "", string iswait = "")
        {
            bool flag = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The string filters are added even when empty, so the server always receives these
            // keys.
            param.Add("page",pageindex.ToString());
            param.Add("pagesize", pagesize.ToString());
            param.Add("roomname", roomname);
            param.Add("mobile", mobile);
            // Dates are sent only when given; HH is a 24-hour format, so 2:05 PM becomes
            // "14:05:00".
            if (startDateTime != null)
            {
                param.Add("startdate",
                    ((DateTime)startDateTime).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (endDateTime != null)
            {
                param.Add("enddate",
                    ((DateTime)endDateTime).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            param.Add("onstatus", onstatus);
            param.Add("roomid", roomid);
            param.Add("status", status);
            param.Add("aboutfalg", aboutfalg);
            param.Add("iswait", iswait);
            dynamic re = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/about/findAbout",
                param, "", 0));
            // Success is a retcode equal to the string "0"; from here the result is marked
            // successful whatever data holds.
            if (re != null && re.retcode == "0")
            {
                flag = true;
                // Null, blank or "{}" data counts as empty and yields a success result without a
                // typed list.
                if (re["data"] != null && !string.IsNullOrWhiteSpace(re["data"].ToString()) && !re["data"].ToString().Equals("{}"))
                {
                    // Reads data.list, so the reply's data must contain a list array or this line
                    // throws.
                    var list = JsonConvert.DeserializeObject<List<t_about_masterDto>>(re["data"]["list"].ToString());
                    return new BusinessResult(flag, "", re.data, list);
                }
                return new BusinessResult(flag, "", re.data);
            }
            // Only failed replies are logged, together with the whole response.
            SeviceLayer.Log4NetService.NotesToFile("请求接口GetAboutMasterList返回:" + re);
            if (re != null && re.retmsg != null)
            {
                string retmsg = (string)(re.retmsg);
                return new BusinessResult(flag, retmsg);
            }
            // Reached when there is no reply or no retmsg; the result carries no message.
            return new BusinessResult();
        }
    }
}
