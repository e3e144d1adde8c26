/*
 * Sends room updates to the remote server and parses its JSON replies into BusinessResult values.
 * Both methods build a string dictionary, post it through ClientSynBusiness.ZMHttpRequest to a
 * path under Constants.SERVER_URL, and read the reply. A retcode of "0" counts as success;
 * otherwise the server's retmsg is returned when it is present. ReturnClock also maps the reply's
 * data member to a GetRoomListDto.
 */
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 客户端包房管理接口
    /// </summary>
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 更新包房状态【远程服务器】
        /// </summary>
        /// <returns></returns>
        public BusinessResult UpdateServerRoomStatus<T>(IEnumerable<T> list)
        {
            try
            {
                bool result = false;
                // The whole list becomes one JSON string sent as the single "data" field, so every
                // room status goes in one request.
                string costr = JsonConvert.SerializeObject(list);
                var dic = new Dictionary<string, string>();
                dic.Add("data", costr);
                var resBytes = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/updateRoomStatus", dic, 0);
                dynamic responJson = JsonConvert.DeserializeObject(resBytes);
                // Only a retcode of "0" succeeds; any other reply is logged and its retmsg, if
                // present, is passed back.
                if (responJson != null && responJson.retcode == "0")
                {
                    result = true;
                    return new BusinessResult(result, "");
                }
                Log4NetService.NotesToFile("请求接口UpdateServerRoomStatus返回:" + responJson);
                if (responJson.retmsg != null)
                {
                    return new BusinessResult(result, responJson.retmsg);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口UpdateServerRoomStatus异常:" + ex.ToString());
            }
            // Reached when the call throws or the reply has no retmsg, so a default result is
            // returned instead of server text.
            return new BusinessResult();
        }
        /// <summary>
        /// 反钟操作
        /// </summary>
        /// <returns></returns>
        public BusinessResult ReturnClock(string billid, string remark, string roomid, string handcardid, int jobeditflag = 0)
        {
            bool result = false;
            var dic = new Dictionary<string, string>();
            dic.Add("billid", billid);
            dic.Add("remark", remark);
            // The flag is sent as text, so the default 0 goes out as "0".
            dic.Add("jobeditflag", jobeditflag.ToString());
            dic.Add("roomid", roomid);
            dic.Add("handcardid", handcardid);
            // The reply is cast to JObject, so it must be a JSON object for the field lookups
            // below.
            JObject resData = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/returnClock", dic, 0), ClientSynBusiness.JsonSeriSetting);
            if (resData != null && resData["retcode"].ToString() == "0")
            {
                result = true;
                // The data member is written back to JSON text and read as a GetRoomListDto, which
                // becomes the result's data.
                GetRoomListDto roomInfo = JsonConvert.DeserializeObject<GetRoomListDto>(resData["data"].ToString());
                return new BusinessResult(result, "", data: roomInfo);
            }
            if (resData != null && resData["retmsg"] != null)
            {
                string msg = resData["retmsg"].ToString();
                return new BusinessResult(result, msg);
            }
            // Returned when the reply is null or carries no retmsg.
            return new BusinessResult();
        }
    }
}
