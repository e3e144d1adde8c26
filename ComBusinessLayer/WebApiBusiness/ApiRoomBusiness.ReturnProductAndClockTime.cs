/*
 * Each method sends a set of string parameters through ClientSynBusiness.ZMHttpRequest to an
 * endpoint under Constants.SERVER_URL, parses the JSON reply and wraps the outcome in a
 * BusinessResult. ReturnProdcut sends one dish's product, room, hand card and bed details with a
 * remark, and UpdateClockTime sends a bill id and a new start time. A retcode of "0" counts as
 * success, a present retmsg becomes the failure message, and anything else yields a default
 * BusinessResult.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="roomDetailsDto"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult ReturnProdcut(RoomDetailsDto roomDetailsDto, string remark)
        {
            bool resultFlag = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("productid", roomDetailsDto.productId);
            param.Add("productname", roomDetailsDto.Name);
            param.Add("price", roomDetailsDto.Price.ToString());
            param.Add("qty", roomDetailsDto.Count.ToString());
            param.Add("roomid", roomDetailsDto.roomid);
            param.Add("roomname", roomDetailsDto.roomname);
            param.Add("handcardid", roomDetailsDto.handcardid);
            param.Add("handcardno", roomDetailsDto.handcardno);
            param.Add("bedid", roomDetailsDto.bedid);
            param.Add("bedname", roomDetailsDto.bedname);
            // The order time is formatted with the current culture's default DateTime format, so
            // the server must accept that format.
            param.Add("createtime", roomDetailsDto.OrderDateTime.ToString());
            param.Add("remark", remark);
            dynamic resultData = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/returnProduct", param));
            if (resultData != null && resultData.retcode == "0")
            {
                resultFlag = true;
                return new BusinessResult(resultFlag, "");
            }
            // Only failed replies reach this log line; the raw parsed reply is appended to the
            // text.
            Log4NetService.NotesToFile("请求接口ReturnProduct返回:" + resultData);
            if (resultData != null && resultData.retmsg != null)
            {
                // Assigning the dynamic retmsg to a string converts it before it becomes the
                // failure message.
                string resultMsg = resultData.retmsg;
                return new BusinessResult(resultFlag, resultMsg);
            }
            else
            {
                return new BusinessResult();
            }
        }

        public Models.ClientModels.BusinessResult UpdateClockTime(string billid, DateTime starttime, int jobeditflag = 0)
        {
            bool resultFlag = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("billid", billid);
            // As with the order time, the start time is sent in the current culture's default
            // format.
            param.Add("starttime", starttime.ToString());
            // The reply must be a JSON object, or this cast throws instead of returning a result.
            JObject resultData = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateClockTime", param), ClientSynBusiness.JsonSeriSetting);
            if (resultData != null && resultData["retcode"].ToString() == "0")
            {
                resultFlag = true;
                // On success the "data" node is turned back into JSON text and read as a
                // GetRoomListDto, which is returned as the result's payload.
                var room = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.WebApiDto.GetRoomListDto>(resultData["data"].ToString());
                return new BusinessResult(resultFlag, "", room);
            }
            else if (resultData != null && resultData["retmsg"] != null)
            {
                string resultMsg = resultData["retmsg"].ToString();
                return new BusinessResult(resultFlag, resultMsg);
            }
            else
            {
                return new BusinessResult();
            }
        }
    }
}
