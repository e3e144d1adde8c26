/*
 * Sends the old room id, new room id and room name to the server's updateProjectRoom endpoint and
 * reads the JSON reply: a retcode of "0" counts as success, and anything else is logged and
 * returned as a failure carrying the server's retmsg when there is one.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Newtonsoft.Json;
using SeviceLayer;
using System.Collections.Generic;
using System.Speech.Synthesis;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 房间交互
    /// </summary>
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 更新项目房间
        /// </summary>
        /// <param name="oldroomid"></param>
        /// <param name="roomid"></param>
        /// <param name="roomname"></param>
        /// <returns></returns>
        public BusinessResult UpdateProjectRoomOrHandcardOrBed(string oldroomid, string roomid, string roomname)
        {
            bool flag = false;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("oldroomid", oldroomid);
            dictionary.Add("roomid", roomid);
            dictionary.Add("roomname", roomname);
            // The reply is parsed as dynamic JSON, so retcode and retmsg are looked up by name at
            // run time.
            dynamic obj = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectRoom", dictionary, 0));
            if (obj != null && (obj.retcode == "0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else
            {
                // The raw reply is logged before any failure result is built, including when
                // parsing gave null.
                Log4NetService.NotesToFile("请求接口UpdateProjectRoomOrHandcardOrBed返回:" + obj);
                if (obj != null && obj.retmsg != null)
                {
                    string msg = obj.retmsg;
                    // Here flag is still false, so this reports failure with the server's message.
                    return new BusinessResult(flag, msg);
                }
            }
            // Reached when the reply is null or has no retmsg.
            return new BusinessResult();
        }
    }
}
