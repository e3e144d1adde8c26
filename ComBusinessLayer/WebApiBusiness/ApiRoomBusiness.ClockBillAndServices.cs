/*
 * Sends room and sale-bill changes to the server and turns each JSON reply into a BusinessResult.
 * Each method builds a string-to-string form body and posts it through
 * ClientSynBusiness.ZMHttpRequest to a path under Constants.SERVER_URL. It then reads the reply in
 * the same order: a retcode of "0" means success, a retmsg gives a failure with that message, and
 * anything else gives a default BusinessResult. The first two methods read the reply as dynamic.
 * The two service-list methods parse it as a JObject and, on success, return the server's updated
 * service list.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness: IApiRoomBusiness

    {
        /// <summary>
        /// 推送钟点房结账
        /// </summary>
        /// <param name="opentype"></param>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        public BusinessResult ClockBill(int opentype, string roomid, string handcardid)
        {
            // Stays false on every path except the retcode "0" branch, so each failure result
            // carries false.
            bool status = false;
            var body = new Dictionary<string, string>();
            // Every body value must be a string, so numeric codes such as opentype are sent in
            // their ToString form.
            body.Add("opentype",opentype.ToString());
            body.Add("roomid",roomid);
            body.Add("handcardid",handcardid);
            // The dynamic result lets retcode and retmsg be read as members without a typed reply
            // model.
            dynamic httpResult = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/clockBill", body, 0));
         
            if (httpResult != null && httpResult.retcode == "0")
            {
                status = true;
                return new BusinessResult(status, "");
            }

            if (httpResult != null && httpResult.retmsg != null)
            {
                string msg = (string)httpResult.retmsg;
                return new BusinessResult(status, msg);
            }
            // Reached when the reply parsed to null or carried neither a success code nor a
            // retmsg.
            return new BusinessResult();

        }

        /// <summary>
        /// 推送房间状态
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        public BusinessResult UpdateRooomStatus(string roomid, int roomstatus)
        {
            bool status = false;
            var body = new Dictionary<string, string>();
            body.Add("roomstatus", roomstatus.ToString());
            body.Add("roomid", roomid);
            // Same request-and-reply pattern as ClockBill, posted to a different path.
            dynamic httpResult = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateRooomStatus", body, 0));

            if (httpResult != null && httpResult.retcode == "0")
            {
                status = true;
                return new BusinessResult(status, "");
            }

            if (httpResult != null && httpResult.retmsg != null)
            {
                string msg = (string)httpResult.retmsg;
                return new BusinessResult(status, msg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 推送或者修改开房消费项目
        /// </summary>
        /// <returns></returns>
        public BusinessResult SetServiceList(SetServiceListDto setServiceListDto)
        {
            bool status = false;
            var body = new Dictionary<string, string>();
            body.Add("roomid", setServiceListDto.roomid);
            body.Add("roomname", setServiceListDto.roomname);       
            body.Add("handcardid", setServiceListDto.handcardid);
            body.Add("handcardno", setServiceListDto.handcardno);
            body.Add("bedid", setServiceListDto.bedid);
            body.Add("bedname", setServiceListDto.bedname);
            body.Add("remark", setServiceListDto.remark);
            // The body holds only strings, so the nested list goes as one JSON text field, for
            // example "[{...},{...}]".
            body.Add("servicelist", JsonConvert.SerializeObject(setServiceListDto.servicelist));
            // The cast to JObject allows indexer access by key, and
            // ClientSynBusiness.JsonSeriSetting governs how the reply is parsed.
            var httpResult =(JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setServiceList", body, 0), ClientSynBusiness.JsonSeriSetting);

            // Calling ToString on the token yields "0" both for the string "0" and for the number
            // 0, so either form counts as success.
            if (httpResult != null && httpResult["retcode"].ToString() == "0")
            {
                status = true;
                // The data.servicelist token is turned back into JSON text and then parsed into
                // typed DTOs, which are returned as the result payload.
                List<t_sale_serviceDto> servicelist= JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(httpResult["data"]["servicelist"].ToString());
                return new BusinessResult(status, "", servicelist);
            }

            // This is a plain reference test, which is true only when the key exists.
            if (httpResult != null && httpResult["retmsg"] != null)
            {
                var msg = httpResult["retmsg"].ToString();
                return new BusinessResult(status, msg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 删除开房消费项目
        /// </summary>
        /// <returns></returns>
        public BusinessResult DelService(string roomid, List<string> onlyids, string handcardid)
        {
            bool status = false;
            var body = new Dictionary<string, string>();
            body.Add("roomid", roomid);
            // The ids are sent as one comma-joined value, so ["a1","b2"] becomes "a1,b2" and an
            // empty list becomes "".
            body.Add("onlyid", string.Join(",", onlyids));
            body.Add("handcardid", handcardid);
            var httpResult = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/delService", body, 0), ClientSynBusiness.JsonSeriSetting);

            if (httpResult != null && httpResult["retcode"].ToString() == "0")
            {
                status = true;
                // As in SetServiceList, the success reply carries the room's service list after
                // the deletion, returned to the caller.
                List<t_sale_serviceDto> servicelist = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(httpResult["data"]["servicelist"].ToString());
                return new BusinessResult(status, "", servicelist);
            }

            if (httpResult != null && httpResult["retmsg"] != null)
            {
                var msg = httpResult["retmsg"].ToString();
                return new BusinessResult(status, msg);
            }
            // Reached when there is no parsed reply or no retmsg key, giving the default
            // BusinessResult.
            return new BusinessResult();
        }
    }
}
