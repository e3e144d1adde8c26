/*
 * Sends form parameters to server sale-bill endpoints through ClientSynBusiness.ZMHttpRequest and
 * turns the JSON reply into a BusinessResult. UpdateReferees sends a bill id and referee id and
 * reads the reply dynamically. OpenBill sends the open type, room, quantity and hand card, and on
 * success returns the parsed room data along with its open time. Both methods treat a retcode of
 * "0" as success and otherwise pass back the server's retmsg. When there is neither a success code
 * nor a retmsg, they return the parameterless BusinessResult.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Utility;
using Microsoft.SqlServer.Server;
using Models.ClientModels;
using Models.EntityModels;
using Models.SynModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.Record;
using NPOI.SS.Formula.Functions;
using SeviceLayer;
using System.Collections.Generic;
using System.Management.Instrumentation;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 退款申请修改售货员单据
        /// </summary>
        /// <returns></returns>
        public BusinessResult UpdateReferees(string billid, string refid)
        {
            bool ZMIsSucess = false;
            Dictionary<string, string> paramList = new Dictionary<string, string>();

            paramList.Add("billid", billid);
            paramList.Add("refid", refid);
            var response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectRefid", paramList, 0);
            dynamic responseObj = JsonConvert.DeserializeObject(response);
            // A null reply, or any retcode other than "0", falls through to the logging and
            // failure path below.
            if (responseObj != null && responseObj.retcode == "0")
            {
                ZMIsSucess = true;
                return new BusinessResult(ZMIsSucess, "");
            }
            // This log line is reached only on failure, so successful updates leave no log entry.
            Log4NetService.NotesToFile("请求接口UpdateReferees返回:" + responseObj);
            if (responseObj != null && responseObj.retmsg != null)
            {
                string retmsg = responseObj.retmsg;
                return new BusinessResult(ZMIsSucess, retmsg);
            }
            else
            {
                return new BusinessResult();
            }
        }

        /// <summary>
        /// 开台
        /// </summary>
        /// <returns></returns>
        public BusinessResult OpenBill(int opentype, string roomid, decimal qty, string handcardid)
        {
            bool ZMIsSucess = false;
            Dictionary<string, string> paramList = new Dictionary<string, string>();

            paramList.Add("opentype", opentype.ToString());
            paramList.Add("roomid", roomid);
            paramList.Add("qty", qty.ToString());
            paramList.Add("handcardid", handcardid);
            var response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/openBill", paramList, 0);
            // The reply is cast to JObject, so the server must answer with a JSON object rather
            // than an array or a bare value.
            JObject responseObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (responseObj != null && responseObj["retcode"].ToString() == "0")
            {
                ZMIsSucess = true;
                // The open time is read out as text on its own, and the same data node is also
                // deserialized whole into GetRoomListDto; both values are passed into the result.
                string openTime = responseObj["data"]["opentime"].ToString();
                GetRoomListDto getRoomsResult = JsonConvert.DeserializeObject<GetRoomListDto>(responseObj["data"].ToString());
                return new BusinessResult(ZMIsSucess, "", getRoomsResult, openTime);
            }
            else if (responseObj != null && responseObj["retmsg"] != null)
            {
                string retmsg = responseObj["retmsg"].ToString();
                return new BusinessResult(ZMIsSucess, retmsg);
            }
            else
            {
                return new BusinessResult();
            }
        }
    }
}
