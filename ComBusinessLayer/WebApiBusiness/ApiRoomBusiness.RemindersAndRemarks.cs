/*
 * Each of the three methods builds a dictionary of form fields, sends it to a server endpoint
 * through ClientSynBusiness, parses the JSON reply and turns it into a BusinessResult. A retcode
 * of "0" means success. Otherwise a non-null retmsg becomes the failure message, and a null reply
 * or one with no message yields a default BusinessResult. ReminderSettings parses the reply as
 * dynamic and logs failures. GetRoomListSumData and AddRemark parse with JsonSeriSetting and read
 * a typed payload from "data".
 */
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using SeviceLayer;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// Sends the room's reminder duration as tsmin and its auto-close-light flag as closeflag,
        /// each converted with ToString.
        /// </summary>
        public BusinessResult ReminderSettings(t_room_timingreminderDto roomset)
        {
            var isSuccess = false;
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("roomid", roomset.roomid);
            datas.Add("tsmin", roomset.Duration.ToString());
            datas.Add("closeflag", roomset.TimingAutoCloseLightFlag.ToString());

            dynamic result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/roompricingmode/reminderSettings", datas));
            // The dynamic retcode is compared with the string "0", and success returns with no
            // message or payload.
            if (result != null && result.retcode == "0") { isSuccess = true; return new BusinessResult(isSuccess); }
            // Only non-success replies reach this log, which records the whole parsed reply.
            Log4NetService.NotesToFile("请求接口reminderSettings返回:" + result);
            if (result != null && result.retmsg != null)
            {
                var msg = (string)result.retmsg;
                return new BusinessResult(isSuccess, msg);
            }
            // Reached when the reply is null or carries no retmsg.
            return new BusinessResult() ;
        }
        public BusinessResult GetRoomListSumData()
        {
            var isSuccess = false;
            Dictionary<string, string> datas = new Dictionary<string, string>();
            string method = Constants.SERVER_URL + "/roominfo/getRoomStatusSum";
            JObject jObject = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(method, datas), ClientSynBusiness.JsonSeriSetting);
            if ( jObject!=null && jObject["retcode"].ToString() == "0")
            {
                isSuccess = true;
                // The "data" token is turned back into JSON text and then deserialized into
                // RoomListSumdata.
                RoomListSumdata roomdata = JsonConvert.DeserializeObject<RoomListSumdata>(jObject["data"].ToString());
                return new BusinessResult(isSuccess, "", roomdata);
            }
            else if (jObject != null && jObject["retmsg"] != null)
            {
                // Concatenating with an empty string turns the retmsg token into a plain string.
                var msg = jObject["retmsg"] + ""; return new BusinessResult(isSuccess, msg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// Posts the memo against the room, and a successful reply's data is read as
        /// GetRoomListDto.
        /// </summary>
        public BusinessResult AddRemark(string  roomid, string memo)
        {
            var isSuccess = false;
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("roomid", roomid);
            datas.Add("memo", memo);
            string method = Constants.SERVER_URL + "/salebill/addRemark";
            JObject jObject = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(method, datas), ClientSynBusiness.JsonSeriSetting);
            if (jObject != null && jObject["retcode"].ToString() == "0")
            {
                isSuccess = true;
                GetRoomListDto roomdata = JsonConvert.DeserializeObject<GetRoomListDto>(jObject["data"].ToString());
                return new BusinessResult(isSuccess, "", roomdata);
            }
            else if (jObject != null && jObject["retmsg"] != null)
            {
                var msg = jObject["retmsg"] + ""; return new BusinessResult(isSuccess, msg);
            }
            return new BusinessResult();
        }
    }
}
