/*
 * Fetches one page of a user's commission summary for a date range from the remote server, sorted
 * by quantity descending, and wraps it in a BusinessResult. Request parameters are gathered into a
 * dictionary and sent through ClientSynBusiness.ZMHttpRequestLoading, then the JSON reply is read
 * dynamically, where a retcode of "0" means success.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiLDServiceBusiness : IApiLDServiceBusiness
    {
        public BusinessResult GetMeByCommissionSum(int page, int pagesize, string userid, DateTime startdate, DateTime enddate)
        {

            bool flag = false;

            Dictionary<string, string> Dic = new Dictionary<string, string>();

            Dic.Add("page", page.ToString());
            Dic.Add("pagesize", pagesize.ToString());
            Dic.Add("userid", userid);
            Dic.Add("field", "qty");
            Dic.Add("type", "desc");
            // Both dates go out with second precision on a 24-hour clock.
            Dic.Add("startdate", startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            Dic.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));

            string url = Constants.SERVER_URL + "/daysum/findMeByCommissionSum";

            var Posts = ClientSynBusiness.ZMHttpRequestLoading(url, Dic, string.Empty, 0);


            dynamic retdata = JsonConvert.DeserializeObject(Posts);   //将JSON字符串数据转换对象
            if (retdata != null && retdata.retcode == "0")
            {

                flag = true;

                dynamic data = retdata["data"];

                // A successful reply whose data is null, blank or "{}" still returns success, but
                // with no list and no total.
                if (data != null && (!string.IsNullOrWhiteSpace(data.ToString()) && !data.ToString().Equals("{}")))
                {
                    var list = JsonConvert.DeserializeObject<ObservableCollection<RoyalyDetailDto>>(data["list"].ToString());

                    // The total is parsed with int.Parse, so a missing or non-numeric total throws
                    // instead of returning a result.
                    return new BusinessResult(flag, "", list, int.Parse(data["total"].ToString()));
                }

                return new BusinessResult(flag, "");
            }
            else
            {
                // On failure the raw reply is logged first, then retmsg is returned if present,
                // otherwise a default BusinessResult.
                Log4NetService.NotesToFile("请求接口FindMeCommission返回:" + retdata);

                if (retdata != null && retdata.retmsg != null)
                {
                    return new BusinessResult(flag, (string)retdata.retmsg);
                }

                return new BusinessResult();
            }




        }
    }
}
