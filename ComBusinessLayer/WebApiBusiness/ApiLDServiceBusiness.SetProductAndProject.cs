/*
 * Sends an order's hand-card, reference, room and batch fields to the server's
 * setProductAndProjectList endpoint as a flat string map, with the project and product lists
 * embedded as JSON text. It then reads the JSON reply and turns it into a BusinessResult. A
 * successful reply may carry a GetHandCardListDto, and a failed reply carries the server's
 * message.
 */
using System.Collections.Generic;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;


namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiLDServiceBusiness : IApiLDServiceBusiness
    {
        #region 绿电应用接口

        //上架下架产品
        public BusinessResult SetProductAndProject(LDProductAndProjectOrderDto order)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("handcardid", order.handcardid);
            pairs.Add("handcardno", order.handcardno);
            pairs.Add("refid", order.refid);
            pairs.Add("refname", order.refname);
            pairs.Add("refjobid", order.refjobid);
            pairs.Add("reftlid", order.reftlid);
            pairs.Add("remark", order.remark);
            pairs.Add("roomid", order.roomid);
            pairs.Add("batchid", order.batchid);
            // The map holds only strings, so the nested lists travel as serialized JSON text
            // inside it.
            pairs.Add("projectlist", JsonConvert.SerializeObject(order.projectlist));
            pairs.Add("productlist", JsonConvert.SerializeObject(order.productlist));
            JObject result1 = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProductAndProjectList", pairs, 0), ClientSynBusiness.JsonSeriSetting);
            // Only a retcode of "0" counts as success, and any other code falls through to the
            // retmsg branch.
            if (result1 != null && result1["retcode"].ToString() == "0")
            {
                isSuccess = true;
                if (result1["data"] != null)
                {
                    // The data node is turned back into JSON text and parsed into
                    // GetHandCardListDto, which is returned as the result payload.
                    GetHandCardListDto resultData = JsonConvert.DeserializeObject<GetHandCardListDto>(result1["data"].ToString());
                    return new BusinessResult(isSuccess, "", resultData);
                }
                else
                {
                    return new BusinessResult(isSuccess, "");
                }
            }
            else if (result1 != null && result1["retmsg"] != null)
            {
                // On failure the server's retmsg text is passed through as the result message,
                // with isSuccess still false.
                string msg = result1["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }
            // Reached when the reply is null, or when it failed without a retmsg, and it returns
            // the parameterless BusinessResult.
            return new BusinessResult();
        }        
        
        #endregion
    }
}
