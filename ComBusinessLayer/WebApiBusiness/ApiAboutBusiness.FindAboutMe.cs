/*
 * Asks the server's /about/findAboutMe endpoint for one user's about content and wraps the reply
 * in a BusinessResult. A retcode of "0" counts as success, and a non-empty data field has its list
 * parsed into t_about_masterDto objects. Any other reply is logged, and its retmsg, when present,
 * becomes the failure message.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        /// <summary>
        /// 获取关于内容
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult GetFindAboutMe(string userid)
        {
            bool isSuccess = false;
           //组装查询参数
            Dictionary<string, string> strParas = new Dictionary<string, string>();
            strParas.Add("is_page", "0");
            strParas.Add("userid", userid);
            //解析
            dynamic fullData = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/about/findAboutMe", strParas, "", 0));

            if (fullData != null && fullData.retcode == "0")
            {
                isSuccess = true;
                // A missing or blank data field, or one equal to "{}", is treated as empty, so
                // success is returned without a parsed list.
                if (fullData["data"] != null && !string.IsNullOrWhiteSpace(fullData["data"].ToString()) && fullData["data"].ToString() != "{}")
                {
                    var tM_data = JsonConvert.DeserializeObject<List<t_about_masterDto>>(fullData["data"]["list"].ToString());

                    return new BusinessResult(isSuccess, "", fullData.data, tM_data);
                }
                return new BusinessResult(isSuccess, "", fullData.data);
            }

            // Reached on a null reply or any retcode other than "0".
            Log4NetService.NotesToFile("请求接口GetAboutMasterList返回:" + fullData);
            //提示信息
            if (fullData != null && fullData.retmsg != null)
            {
                string retmsg = fullData.retmsg;
                return new BusinessResult(isSuccess, retmsg);
            }
            // With no reply or no retmsg, the default BusinessResult is returned.
            return new BusinessResult();
        }
    }
}
