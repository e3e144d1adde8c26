/*
 * Sends a bill id and a status as form fields to the server's about/updateStatus endpoint, logs
 * the raw reply, and turns the JSON answer into a BusinessResult. A retcode of "0" means success;
 * otherwise the result is a failure that carries retmsg when the server sent one.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        /// <summary>
        /// 更新预约状态
        /// </summary>
        /// <param name="billid">单据id</param>
        /// <param name="status">状态</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult UpdateAboutStatus(string billid, string status)
        {
            bool isSuccess = false;
            var dict = new System.Collections.Generic.Dictionary<string, string>();
            dict.Add("billid", billid);
            dict.Add("status", status);
            string responseFromServer = ClientSynBusiness.ZMHttpRequestLoading(BaseBusiness.Constants.SERVER_URL + "/about/updateStatus", dict, "", 0);
            Log4NetService.NotesToFile("更新预约状态" + responseFromServer);
            // If the reply parses to null, the success check fails and the failure branch runs.
            var jObjectCheckCustPid = (JObject)JsonConvert.DeserializeObject(responseFromServer);
            // Comparing via ToString lets both a numeric 0 and the string "0" count as success.
            if (jObjectCheckCustPid != null && jObjectCheckCustPid["retcode"].ToString() == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                Log4NetService.NotesToFile("请求接口UpdateAboutStatus返回:" + jObjectCheckCustPid);
                if (jObjectCheckCustPid != null && jObjectCheckCustPid["retmsg"] != null)
                {
                    string msg = jObjectCheckCustPid["retmsg"].ToString();
                    return new BusinessResult(isSuccess, msg);
                }
                else
                {
                    // Used when there is no parsed reply or it has no retmsg, so no server message
                    // can be passed on.
                    return new BusinessResult();
                }
            }
        }
    }
}
