/*
 * Sends room-bill requests to the server through ClientSynBusiness.ZMHttpRequest and turns each
 * JSON reply into a BusinessResult. UpdateReferees sets a bill's referee id, and OpenBill opens a
 * bill for a room. Both treat a retcode of "0" as success. Otherwise they return retmsg as the
 * error text, or an empty BusinessResult when the reply is null or carries no retmsg.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// Posts billid and refid to /salebill/updateProjectRefid; a success carries no data, only
        /// an empty message.
        /// </summary>
        public BusinessResult UpdateReferees(string billid, string refid)
        {
            bool isSuccess = false;
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("billid", billid);
            dicParam.Add("refid", refid);
            dynamic result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/salebill/updateProjectRefid", dicParam, 0));
            // result is dynamic, so retcode is compared at runtime; a null parse skips straight to
            // the fallbacks.
            if (result != null && result.retcode == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, "");

            }
            // Logging happens only on the failure path, before the error message is chosen.
            Log4NetService.NotesToFile("请求接口UpdateReferees返回:" + result);
            if (result != null && result.retmsg != null)
            {
                string errMsg = result.retmsg;
                return new BusinessResult(isSuccess, errMsg);
            }
            return new BusinessResult() { };
        }
        /// <summary>
        /// qty defaults to 1 and the card ids to empty strings; all of them are always sent, even
        /// when not given.
        /// </summary>
        public BusinessResult OpenBill(int opentype, string roomid, decimal qty = 1, string handcardid = "", string roomhandcardid = "", string handcardroomid = "")
        {
            bool isSuccess = false;
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("opentype", opentype.ToString());
            dicParam.Add("roomid", roomid);
            dicParam.Add("qty", qty.ToString());
            dicParam.Add("handcardid", handcardid);
            dicParam.Add("roomhandcardid", roomhandcardid);
            dicParam.Add("handcardroomid", handcardroomid);
            var res = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/salebill/openBill", dicParam, 0);
            // Parsed into a JObject with the shared JsonSeriSetting so fields can be read by name.
            JObject result = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (result!=null&&result["retcode"].ToString() == "0")
            {
                isSuccess = true;
                // opentime is taken from the same data object that is then mapped to
                // GetRoomListDto, and both are returned together.
                string opentime = result["data"]["opentime"].ToString();
                GetRoomListDto getRoomListData = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(isSuccess, "", getRoomListData, opentime); ;
            }
            if (result != null&& result["retmsg"]!=null)
            {
                var errMsg = result["retmsg"].ToString();
                return new BusinessResult(isSuccess, errMsg);
            }
            // Reached only when the reply is null or lacks retmsg.
            return new BusinessResult() { };
        }
    }
}
