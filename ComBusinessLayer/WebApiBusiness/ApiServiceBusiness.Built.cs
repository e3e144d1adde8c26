/*
 * Wraps server endpoints for the service order list, message list, mark-as-read and unread-count
 * calls, returning each outcome as a BusinessResult. Every method follows the same path. It fills
 * a string dictionary of parameters, sends it through ClientSynBusiness.ZMHttpRequestLoading to
 * Constants.SERVER_URL plus an endpoint path, and parses the reply as a JObject. A retcode of "0"
 * counts as success, and any payload is read from the data node. Any other reply is written raw to
 * the log, and the server's retmsg is returned when present.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiServiceBusiness : IApiServiceBusiness
    {
        /// <summary>
        /// 获取服务调单列表
        /// </summary>
        /// <param name="servicestatus">服务状态，为-1时上载全部</param>
        /// <param name="startdate">开始日期，为空时按照7天前</param>
        /// <param name="enddate">结束时间，为空时间表昨天</param>
        public BusinessResult GetServiceList(string startdate, string enddate, int servicestatus)
        {
            // Stays false on every failure path and becomes true only after retcode is seen as
            // "0", so the BusinessResult flag reflects the server's answer.
            bool flag = false;
            Dictionary<string, string> parms = new Dictionary<string, string>();
            // Both list calls send is_page as "0" along with the date range, which goes out
            // exactly as given.
            parms.Add("is_page", "0");
            parms.Add("startdate", startdate);
            parms.Add("enddate", enddate);
            if (servicestatus == -1)
                parms.Add("servicestatus", "");
            else
                parms.Add("servicestatus", servicestatus.ToString());

            // The reply text is parsed as untyped JSON and cast to JObject. The same "" and 0
            // trailing arguments are passed in every method here.
            JObject joResult = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/salebill/getServiceList", parms, "", 0));
            // Success needs a parsed reply whose retcode text is exactly "0". Any other code, or a
            // null parse, takes the logging branch.
            if (joResult != null && joResult["retcode"].ToString() == "0")
            {
                flag = true;
                if (joResult["data"] != null)
                {
                    // The rows sit under data.list rather than directly under data. They are
                    // deserialized into an ObservableCollection of t_room_order_serviceDto and
                    // become the result payload.
                    ObservableCollection<t_room_order_serviceDto> lstSever = JsonConvert.DeserializeObject<ObservableCollection<t_room_order_serviceDto>>(joResult["data"]["list"].ToString());
                    return new BusinessResult(flag, "", lstSever);
                }
                else
                {
                    // A success reply with no data node still returns flag true, but with no
                    // payload.
                    return new BusinessResult(flag, "");
                }
            }
            else
            {
                // The whole JObject is appended to the log text. When the parse gave null, only
                // the prefix is logged.
                Log4NetService.NotesToFile("请求接口GetServiceList返回:" + joResult);
                if (joResult != null && joResult["retmsg"] != null)
                {
                    string resultmsg = joResult["retmsg"].ToString();
                    return new BusinessResult(flag, resultmsg);
                }
                else
                {
                    // Neither a parsed response nor a retmsg is available, so this returns
                    // BusinessResult's parameterless default.
                    return new BusinessResult();
                }
            }
        }

        #region --WEB消息状态

        /// <summary>
        /// 获取通知消息列表
        /// </summary>
        /// <param name="startdate">开始日期，为空时按照7天前</param>
        /// <param name="enddate">结束时间，为空时间表昨天</param>
        /// <returns></returns>
        public BusinessResult GetMsgList(string startdate, string enddate, int msgtype, int readflag)
        {
            bool flag = false;
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("is_page", "0");
            parms.Add("startdate", startdate);
            parms.Add("enddate", enddate);
            // As with servicestatus, -1 for msgtype or readflag sends an empty value instead of
            // the number.
            if (msgtype == -1)
                parms.Add("msgtype", "");
            else
                parms.Add("msgtype", msgtype.ToString());
            if (readflag == -1)
                parms.Add("readflag", "");
            else
                parms.Add("readflag", readflag.ToString());

            JObject joResult = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/sys/message/findList", parms, "", 0));
            if (joResult != null && joResult["retcode"].ToString() == "0")
            {
                flag = true;
                if (joResult["data"] != null)
                {
                    // Message rows are read from data.list in the same way and returned as an
                    // ObservableCollection of t_msginfoDto.
                    ObservableCollection<t_msginfoDto> lstSever = JsonConvert.DeserializeObject<ObservableCollection<t_msginfoDto>>(joResult["data"]["list"].ToString());
                    return new BusinessResult(flag, "", lstSever);
                }
                else
                {
                    return new BusinessResult(flag, "");
                }
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetMsgList返回:" + joResult);
                if (joResult != null && joResult["retmsg"] != null)
                {
                    string resultmsg = joResult["retmsg"].ToString();
                    return new BusinessResult(flag, resultmsg);
                }
                else 
                {
                    return new BusinessResult();
                }
                
            }

        }

        /// <summary>
        /// 设置通知消息已读
        /// </summary>
        /// <param name="messageid">消息ID</param>
        /// <returns></returns>
        public BusinessResult SetMsgToread(string messageid)
        {
            bool flag = false;
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("messageid", messageid);

            // Only retcode is checked here. Any data in the reply is ignored and success carries
            // no payload.
            JObject joResult = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/sys/message/readMessage", parms, "", 0));
            if (joResult != null && joResult["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else
            {
              Log4NetService.NotesToFile("请求接口GetAboutByBillId返回:" + joResult);
                if (joResult != null && joResult["retmsg"] != null)
                {
                    string resultmsg = joResult["retmsg"].ToString();
                    return new BusinessResult(flag, resultmsg);
                }
                else
                {
                    return new BusinessResult();
                }
               
            }
        }

        /// <summary>
        /// 获取未读消息计数
        /// </summary>
        public BusinessResult GetMsgCount()
        {
            bool flag = false;
            // No parameters are sent for the count request.
            Dictionary<string, string> parms = new Dictionary<string, string>();

            JObject joResult = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/sys/message/readMessage", parms, "", 0));
            if (joResult != null && joResult["retcode"].ToString() == "0")
            {
                flag = true;
                if (joResult["data"] != null)
                {
                    // The count is returned as the string form of the data node and is not parsed
                    // into a number.
                    string count = joResult["data"].ToString();
                    return new BusinessResult(flag, "", count);
                }
            }
            else
            {
                Log4NetService.NotesToFile("请求接口GetAboutByBillId返回:" + joResult);
                if (joResult != null && joResult["retmsg"] != null)
                {
                    string resultmsg = joResult["retmsg"].ToString();
                    return new BusinessResult(flag, resultmsg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            // Reached only when retcode is "0" but data is null, so that success still yields the
            // parameterless default result.
            return new BusinessResult();
        }

        #endregion
    }
}
