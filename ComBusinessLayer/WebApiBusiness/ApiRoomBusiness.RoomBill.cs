/*
 * Fetches one room's bill from the server by room id and returns it as a GetRoomListDto inside a
 * BusinessResult; on failure it logs the reply and passes on the server's message.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness:IApiRoomBusiness
    {
        public BusinessResult GetRoomBill(string roomid)
        {
            bool status = false;
           
            Dictionary<string, string> httpParams = new Dictionary<string, string>();
            httpParams.Add("roomid", roomid);
            // The reply is parsed untyped so retcode, retmsg and data can be read before picking a
            // typed conversion.
            dynamic data = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(BaseBusiness.Constants.SERVER_URL + "/salebill/getRoomBill", httpParams));

            if (data != null && data.retcode == "0")
            {
                status = true;
                if (data["data"] != null)
                {
                    // The data node is turned back into text and parsed again into the typed DTO.
                    var demandData = JsonConvert.DeserializeObject<GetRoomListDto>(data["data"].ToString());
                    return new BusinessResult(status, "", demandData);
                }
            }
            else
            {
                SeviceLayer.Log4NetService.NotesToFile(typeof(SeviceLayer.Log4NetService), "请求接口getRoomBill返回:" + data);
                if(data!=null&&data.retmsg!=null)
                {
                    string errorText = data.retmsg;
                    return new BusinessResult(status, errorText);
                }       
            }
            // Reached when a success reply has no data or a failed reply has no retmsg.
            return new BusinessResult();
        }
    }
}
