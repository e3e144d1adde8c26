/*
 * Fetches one page of a user's commission records from the server's findMeCommission endpoint for
 * a date range and selection type, and wraps them in a BusinessResult. All parameters are sent as
 * strings and the JSON reply is read as a dynamic object. The list and its total count come back
 * only when retcode is "0" and data is non-empty.
 */
using Models.ClientModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiLDServiceBusiness : IWebApiBusiness.IApiLDServiceBusiness
    {

        public BusinessResult FindMeCommission(int page, int pagesize,string userid, DateTime startdate, DateTime enddate, int selecttype)
        {
            bool isErr = false;
            //参数准备
            var param = new Dictionary<string, string>();
            param.Add("page", page.ToString());
            param.Add("pagesize", pagesize.ToString());
            param.Add("userid", userid);
            // Both dates are sent in 24-hour form with seconds.
            param.Add("startdate", startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("selecttype", selecttype.ToString());
            //执行http请求，获取数据
            var strResult = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/daysum/findMeCommission", param, "", 0);
            dynamic result = JsonConvert.DeserializeObject(strResult);//将json字符串转换为动态对象
            if (result != null && result.retcode == "0")
            {
                // On retcode "0" the first BusinessResult argument is true.
                isErr = true;
                // Null, blank or "{}" data still counts as success, but gives a result with no
                // list.
                if (result["data"] != null && !string.IsNullOrWhiteSpace(result["data"].ToString()) && result["data"].ToString() != "{}") {                  
                    dynamic data = JsonConvert.DeserializeObject<ObservableCollection<RoyalyDetailDto>>(result["data"]["list"].ToString());
                    // int.Parse throws if total is missing or not an integer.
                    int total = int.Parse(result["data"]["total"].ToString());
                    return new BusinessResult(isErr, "",data, total);
                }                
               
                return new BusinessResult(isErr, "");
            }
            else
            {
                Log4NetService.NotesToFile("请求接口FindMeCommission返回:" + result);
                // Without a retmsg, control reaches the parameterless BusinessResult at the end.
                if (result != null && result.retmsg != null)
                {
                    string message = result.retmsg;
                    return new BusinessResult(isErr, message);
                }

            }
            return new BusinessResult();
        }

       
    }
}
