/*
 * Requests the record for a bill id from the server's /about/getInfo endpoint and maps the JSON
 * reply to a BusinessResult. A retcode of "0" marks success, and a non-empty "data" node becomes a
 * master record whose detail list comes from "projectlist". Any other reply is logged and returned
 * as a failure, carrying the server's retmsg when one is present.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        public BusinessResult GetAboutByBillId(string billid)
        {
            bool aIsSucceed = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("billid", billid);
            string s1 = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/about/getInfo", dic, "", 0);

            Log4NetService.NotesToFile("获取预约消息" + s1);
            JObject obj = (JObject)JsonConvert.DeserializeObject(s1);
            if (obj != null && obj["retcode"].ToString() == "0")
            {
                aIsSucceed = true;
                // On success, data that is missing, blank or "{}" still yields succeeded true but
                // no record.
                if (obj["data"] != null && !string.IsNullOrWhiteSpace(obj["data"].ToString()) && !obj["data"].ToString().Equals("{}"))
                {
                    t_about_masterDto info = JsonConvert.DeserializeObject<t_about_masterDto>(obj["data"].ToString());
                    // The details are read separately from data.projectlist and replace whatever
                    // the master deserialization put in aboutdetail.
                    info.aboutdetail = JsonConvert.DeserializeObject<List<t_about_detailDto>>(obj["data"]["projectlist"].ToString());
                    return new BusinessResult(aIsSucceed, "", info);
                }
                else
                    return new BusinessResult(aIsSucceed, "");
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetAboutByBillId返回:" + obj);
                if (obj != null && obj["retmsg"] != null)
                {
                    string msg = obj["retmsg"].ToString();
                    return new BusinessResult(aIsSucceed, msg);
                }
                else
                    return new BusinessResult();
            }
        }

    }
}
