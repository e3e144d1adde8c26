/*
 * Sends a user's date range to the server's daysum/findMeByCommission endpoint and reads the JSON
 * reply into a BusinessResult. A zero retcode with data gives the RoyalySumDto list plus the
 * commission sum, and any other reply gives the server's message.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels.LDModelDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiLDServiceBusiness: IApiLDServiceBusiness
    {
        public BusinessResult FindMeByCommission(string userid, DateTime startdate, DateTime enddate)
        {
            bool b = false;
            // Both dates are sent as 24-hour text to the second.
            var dic = new Dictionary<string, string>
            {
                { "startdate",startdate.ToString("yyyy-MM-dd HH:mm:ss")},
                { "enddate",enddate.ToString("yyyy-MM-dd HH:mm:ss")},
                { "userid",userid},
            };

            var result = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/daysum/findMeByCommission", dic, "", 0);
            dynamic obj = JsonConvert.DeserializeObject(result);

            if (obj!=null && obj.retcode == "0")
            {
                b = true;

                // If data is null, blank or an empty "{}" object, the call still counts as a
                // success but returns no list.
                if (obj["data"] != null && !string.IsNullOrWhiteSpace(obj["data"].ToString()) && !obj["data"].ToString().Equals("{}"))
                {
                    var retdata = JsonConvert.DeserializeObject<ObservableCollection<RoyalySumDto>>(obj["data"]["list"].ToString());
                    var strCommission = obj["data"]["commissionsum"];
                    // decimal.Parse throws if commissionsum is not numeric text.
                    return new BusinessResult(b, "", retdata, decimal.Parse(strCommission.ToString()));
                }else
                {
                    return new BusinessResult(b, "");
                }
                 
            }
            else
            {
                // The reply is logged even when it is null.
                Log4NetService.NotesToFile("请求接口FindMeCommission返回:"+ obj);
                if (obj!=null && obj.retmsg != null)
                {
                    string retmsg = obj.retmsg;
                    return new BusinessResult(b, retmsg);
                }
                
            }

            // This is reached when the reply is null or has no retmsg.
            return new BusinessResult();
        }
    }
}
