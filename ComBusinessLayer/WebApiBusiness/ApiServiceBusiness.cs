/*
 * Wraps four server calls (service list, message list, marking a message read and a message count)
 * that are all built the same way. A string dictionary of parameters is sent to
 * Constants.SERVER_URL plus a path through ClientSynBusiness.ZMHttpRequestLoading, the reply is
 * parsed into a JObject, and a retcode of "0" counts as success. On success the payload from data,
 * or from data.list, is wrapped in a BusinessResult. Otherwise the raw reply is written through
 * Log4NetService.NotesToFile and retmsg, when present, becomes the result message. No state is
 * kept between calls, so the methods need no particular order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiServiceBusiness : IApiServiceBusiness
    {
        /// <summary>
        /// Fetches service records between startdate and enddate, read from data.list rather than
        /// data itself. A servicestatus of -1 drops that filter by sending an empty value, so 2 is
        /// sent as "2" and -1 as "".
        /// </summary>
        public BusinessResult GetServiceList(string startdate, string enddate,int servicestatus)
        {
            bool IsSucceed = false;
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("is_page", "0");
            Params.Add("startdate", startdate);
            Params.Add("enddate", enddate);
            Params.Add("servicestatus", servicestatus == -1?"":servicestatus.ToString());
            //公共API接口
            string url = Constants.SERVER_URL + "/salebill/getServiceList";
            // The response is parsed untyped and cast to JObject, and retcode is compared by its
            // string form, so both a numeric 0 and a string "0" pass.
            JObject jo = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, Params, ""));
            if (jo != null && jo["retcode"].ToString() == "0")
            {
                IsSucceed = true;
                // A success reply without data still yields a successful result, only with no
                // object attached.
                if (jo["data"] != null)
                {
                    ObservableCollection<t_room_order_serviceDto> services = JsonConvert.DeserializeObject<ObservableCollection<t_room_order_serviceDto>>(jo["data"]["list"].ToString());
                    return new BusinessResult(IsSucceed, "", services);
                }
                else
                {
                    return new BusinessResult(IsSucceed, "");
                }
            }
            else
            {
                // The whole reply is logged before a message is chosen; when jo is null or has no
                // retmsg, the parameterless BusinessResult is returned instead.
                Log4NetService.NotesToFile("请求接口GetServiceList返回:" + jo);
                if (jo != null && jo["retmsg"] != null)
                {
                    string RetMsg = jo["retmsg"].ToString();
                    return new BusinessResult(IsSucceed, RetMsg);
                }
                return new BusinessResult();
            }
        }
        /// <summary>
        /// Same flow as GetServiceList with two optional filters: msgtype and readflag each become
        /// an empty value at -1, so msgtype 3 with readflag -1 sends "3" and "".
        /// </summary>
        public BusinessResult GetMsgList(string startdate, string enddate, int msgtype,int readflag)
        {
            bool IsSucceed = false;
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("is_page", "0");
            Params.Add("startdate", startdate);
            Params.Add("enddate", enddate);
            Params.Add("msgtype", msgtype == -1 ? "" : msgtype.ToString());
            Params.Add("readflag", readflag == -1 ? "" : readflag.ToString());
            //公共API接口
            string url = Constants.SERVER_URL + "/sys/message/findList";
            JObject jo = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, Params, ""));
            if (jo != null && jo["retcode"].ToString() == "0")
            {
                IsSucceed = true;
                if (jo["data"] != null)
                {
                    ObservableCollection<t_msginfoDto> msgList = JsonConvert.DeserializeObject<ObservableCollection<t_msginfoDto>>(jo["data"]["list"].ToString());
                    return new BusinessResult(IsSucceed, "", msgList);
                }
                else
                {
                    return new BusinessResult(IsSucceed, "");
                }
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetMsgList返回:" + jo);
                if (jo != null && jo["retmsg"] != null)
                {
                    string RetMsg = jo["retmsg"].ToString();
                    return new BusinessResult(IsSucceed, RetMsg);
                }
                return new BusinessResult();
            }
        }
        /// <summary>
        /// Sends only messageid and returns no payload; success is judged by retcode alone.
        /// </summary>
        public BusinessResult SetMsgToread(string messageid)
        {
            bool IsSucceed = false;
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("messageid", messageid);
            //公共API接口
            string url = Constants.SERVER_URL + "/sys/message/readMessage";
            JObject jo = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, Params, ""));
            if (jo != null && jo["retcode"].ToString() == "0")
            {
                IsSucceed = true;
                return new BusinessResult(IsSucceed, "");
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetAboutByBillId返回:" + jo);
                if (jo != null && jo["retmsg"] != null)
                {
                    string RetMsg = jo["retmsg"].ToString();
                    return new BusinessResult(IsSucceed, RetMsg);
                }
                return new BusinessResult();
            }
        }
        /// <summary>
        /// Sends an empty parameter set and returns data as its string form. When retcode is "0"
        /// but data is absent, neither inner return runs and control reaches the parameterless
        /// BusinessResult at the end, the same value as a failure without retmsg.
        /// </summary>
        public BusinessResult GetMsgCount()
        {
            bool IsSucceed = false;
            Dictionary<string, string> Params = new Dictionary<string, string>();
            //公共API接口
            string url = Constants.SERVER_URL + "/sys/message/readMessage";
            JObject jo = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, Params, ""));
            if (jo != null && jo["retcode"].ToString() == "0")
            {
                IsSucceed = true;
                if (jo["data"] != null)
                {
                    string MsgCount = jo["data"].ToString();
                    return new BusinessResult(IsSucceed, "", MsgCount);
                }
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetAboutByBillId返回:" + jo);
                if (jo != null && jo["retmsg"] != null)
                {
                    string RetMsg = jo["retmsg"].ToString();
                    return new BusinessResult(IsSucceed, RetMsg);
                }
            }
            return new BusinessResult();
        }
    }
}
