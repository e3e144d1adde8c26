/*
 * Sends room checkout, room-status and service-item requests to a remote server over HTTP and
 * turns its JSON replies into BusinessResult values. Each method packs its arguments into a
 * dictionary of string form fields and sends it to a path under Constants.SERVER_URL through
 * ClientSynBusiness.ZMHttpRequest. It then reads the reply's retcode, where "0" means success, and
 * otherwise its retmsg, which becomes the error text. The two service-item methods also return the
 * server's updated service list on success.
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
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 检查是否可以执行结账操作
        /// </summary>
        /// <param name="opentype"></param>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        public BusinessResult ClockBill(int opentype, string roomid, string handcardid)
        {
            bool issuccess = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Every field goes out as text, so the numeric opentype is sent in its decimal string
            // form.
            dic.Add("opentype", opentype.ToString());
            dic.Add("roomid", roomid);
            dic.Add("handcardid", handcardid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/clockBill", dic, 0);
            dynamic dyresult = Newtonsoft.Json.JsonConvert.DeserializeObject(result);

            // Success requires a parsed reply whose retcode equals "0"; anything else falls
            // through to the error handling below.
            if (dyresult != null && dyresult.retcode == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }

            // On failure the server's retmsg is passed back as the message, with issuccess still
            // false.
            if (dyresult != null && dyresult.retmsg != null)
            {
                string errormsg = (string)dyresult.retmsg;
                return new BusinessResult(issuccess, errormsg);
            }
            else
            {
                // Reached when the reply could not be parsed into an object or carries no retmsg;
                // what this result holds is decided by BusinessResult's parameterless constructor.
                return new BusinessResult();
            }
        }

        /// <summary>
        /// 更改房间的状态
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        public BusinessResult UpdateRooomStatus(string roomid, int roomstatus)
        {
            bool issuccess = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("roomstatus", roomstatus.ToString());
            // The status code travels as decimal text, for example 2 becomes "2".
            dic.Add("roomid", roomid);

            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateRooomStatus", dic, 0);
            dynamic dyresult = Newtonsoft.Json.JsonConvert.DeserializeObject(result);

            if (dyresult != null && dyresult.retcode == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }

            if (dyresult != null && dyresult.retmsg != null)
            {
                string errormsg = (string)dyresult.retmsg;
                return new BusinessResult(issuccess, errormsg);
            }
            else
            {
                return new BusinessResult();
            }
        }

        /// <summary>
        /// 设置消费项目
        /// </summary>
        /// <param name="setServiceListDto"></param>
        /// <returns></returns>
        public BusinessResult SetServiceList(SetServiceListDto setServiceListDto)
        {
            bool issuccess = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("roomid", setServiceListDto.roomid);
            dic.Add("roomname", setServiceListDto.roomname);
            dic.Add("handcardid", setServiceListDto.handcardid);
            dic.Add("handcardno", setServiceListDto.handcardno);
            dic.Add("bedid", setServiceListDto.bedid);
            dic.Add("bedname", setServiceListDto.bedname);
            dic.Add("remark", setServiceListDto.remark);
            // The service list is serialized to a JSON string so the whole collection travels as
            // one form field beside the plain string fields.
            dic.Add("servicelist", Newtonsoft.Json.JsonConvert.SerializeObject(setServiceListDto.servicelist));

            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setServiceList", dic, 0);
            // The reply is parsed with ClientSynBusiness.JsonSeriSetting and cast to JObject, so
            // the lookups below use the JSON indexer rather than dynamic members.
            JObject jbresult = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);

            if (jbresult != null && jbresult["retcode"].ToString() == "0")
            {
                issuccess = true;
                // The updated list is read from data.servicelist, turned back into JSON text and
                // deserialized into t_sale_serviceDto items, which become the result's payload.
                List<t_sale_serviceDto> servicelist = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jbresult["data"]["servicelist"].ToString());
                return new BusinessResult(issuccess, "", servicelist);
            }

            // On a failed call the retmsg token's text is used as the error message.
            if (jbresult != null && jbresult["retmsg"] != null)
            {
                string errormsg = jbresult["retmsg"].ToString();
                return new BusinessResult(issuccess, errormsg);
            }
            else
            {
                return new BusinessResult();
            }
        }


        /// <summary>
        /// 删除消费
        /// </summary>
        /// <param name="roomid">客房id</param>
        /// <param name="onlyids">老消费项目清单</param>
        /// <returns></returns>
        public BusinessResult DelService(string roomid, List<string> onlyids)
        {
            bool issuccess = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("roomid", roomid);
            // The ids are sent as one comma-separated field; for example ["a","b"] becomes "a,b",
            // and an empty list sends an empty string.
            dic.Add("onlyid", string.Join(",", onlyids));

            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/delService", dic, 0);
            JObject jbresult = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);

            if (jbresult != null && jbresult["retcode"].ToString() == "0")
            {
                issuccess = true;
                // As in SetServiceList, the reply's data.servicelist holds the room's list as the
                // server returns it after the deletion, and it becomes the result's payload.
                List<t_sale_serviceDto> servicelist = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jbresult["data"]["servicelist"].ToString());
                return new BusinessResult(issuccess, "", servicelist);
            }

            if (jbresult != null && jbresult["retmsg"] != null)
            {
                string errormsg = jbresult["retmsg"].ToString();
                return new BusinessResult(issuccess, errormsg);
            }
            else
            {
                // Reached when the reply is null or has no retmsg, giving the default
                // BusinessResult.
                return new BusinessResult();
            }
        }
    }
}
