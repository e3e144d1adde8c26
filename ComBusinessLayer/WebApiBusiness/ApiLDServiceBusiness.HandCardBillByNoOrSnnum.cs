/*
 * Looks up hand-card bills by serial number or hand-card id. It posts both values to the server's
 * salebill endpoint and turns the JSON reply into a BusinessResult, which holds a
 * GetHandCardListDto on success or the server's retmsg on failure.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiLDServiceBusiness : IApiLDServiceBusiness
    {

        public BusinessResult GetHandCardBillByNoOrSnnum(string snnum, string handcardid = "")
        {
            Boolean bresult = false;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Both keys are always sent, and handcardid is an empty string when the caller omits
            // it.
            dic.Add("snnum", snnum);
            dic.Add("handcardid", handcardid);


            dynamic result = JsonConvert.DeserializeObject(
                ClientSynBusiness.ZMHttpRequestLoading(BaseBusiness.Constants.SERVER_URL
                + "/salebill/getHandCardBillByNoOrSnnum", dic));

            // Only a retcode of exactly "0" counts as success, and a null reply goes to the else
            // branch.
            if (result != null && result.retcode == "0")
            {
                bresult = true;

                // When data is absent, bresult is not returned and control falls through to the
                // parameterless BusinessResult at the end.
                if (result["data"] != null)
                {
                    var content = result["data"].ToString();

                    GetHandCardListDto dto = JsonConvert.DeserializeObject<GetHandCardListDto>(content);

                    return new BusinessResult(bresult, "", dto);
                }
            }
            else
            {
                // Logs the whole reply, even when it is null.
                Log4NetService.NotesToFile("请求接口FindMeCommission返回:" + result);
                if (result != null && result.retmsg != null)
                {
                    string retmsg = result.retmsg;

                    return new BusinessResult(bresult, retmsg);
                }
            }

            // Reached on success without data, or on failure without a retmsg.
            return new BusinessResult();
        }


    }
}
