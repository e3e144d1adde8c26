/*
 * Sends two sale operations to a remote server and turns each reply into a BusinessResult.
 * ReturnProdcut posts a returned product's item, room, hand card and bed details to
 * "/sale/returnProduct". UpdateClockTime posts a bill id and a new start time to
 * "/salebill/updateClockTime" and, on success, returns the reply's data as a GetRoomListDto. Both
 * methods build a string dictionary of form fields and pass it, with the URL, to
 * ClientSynBusiness.ZMHttpRequest. A retcode of "0" counts as success; otherwise each method
 * returns retmsg when the reply has one, or else a parameterless BusinessResult.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.AutoMapperUtil;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Models.ClientModels.RequestArg;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 退货
        /// </summary>
        /// <param name="roomDetailsDto">商品、房间、手牌、床位及交易时间信息</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public BusinessResult ReturnProdcut(RoomDetailsDto roomDetailsDto, string remark)
        {
            var isSuccess = false;

            // Keys are the field names the endpoint reads, and Dictionary.Add throws on a
            // duplicate key, so each key may appear only once.
            Dictionary<string, string> dicNeed = new Dictionary<string, string>();
            dicNeed.Add("productid", roomDetailsDto.productId);
            dicNeed.Add("productname", roomDetailsDto.Name);
            dicNeed.Add("price", roomDetailsDto.Price.ToString());
            dicNeed.Add("qty", roomDetailsDto.Count.ToString());
            dicNeed.Add("roomid", roomDetailsDto.roomid);
            dicNeed.Add("roomname", roomDetailsDto.roomname);
            dicNeed.Add("handcardid", roomDetailsDto.handcardid);
            dicNeed.Add("handcardno", roomDetailsDto.handcardno);
            dicNeed.Add("bedid", roomDetailsDto.bedid);
            dicNeed.Add("bedname", roomDetailsDto.bedname);
            // DateTime.ToString() with no format uses the current culture, so the text sent
            // depends on the machine's regional settings.
            dicNeed.Add("createtime", roomDetailsDto.OrderDateTime.ToString());
            dicNeed.Add("remark", remark);

            // Deserializing without a target type yields a JObject, so json.retcode reads a JSON
            // property, and a missing property reads as null, which makes the comparison false.
            dynamic json = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/returnProduct", dicNeed));

            if (json != null && json.retcode == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                // Only the failure path is logged, with the whole response appended.
                SeviceLayer.Log4NetService.NotesToFile("请求接口ReturnProduct返回:" + json);
                if (json != null && json.retmsg != null)
                {
                    string retmsg = json.retmsg;
                    return new BusinessResult(isSuccess, retmsg);
                }
            }
            // Reached when the response is null or has no retmsg.
            return new BusinessResult();
        }


        /// <summary>
        /// smallbill 修改start time
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="starttime"></param>
        /// <param name="jobeditflag"></param>
        /// <returns></returns>
        public BusinessResult UpdateClockTime(string billid, DateTime starttime, int jobeditflag = 0)
        {
            bool isSuccess = false;
            Dictionary<string, string> dicNeed = new Dictionary<string, string>();
            dicNeed.Add("billid", billid);
            dicNeed.Add("starttime", starttime.ToString());
            // The explicit cast requires the reply to be a JSON object; a top-level array would
            // throw InvalidCastException.
            var json = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateClockTime", dicNeed), ClientSynBusiness.JsonSeriSetting);

            if (json != null && json["retcode"].ToString() == "0")
            {
                isSuccess = true;

                // The data property is turned back into text and parsed again as the room list
                // DTO, which becomes the result payload.
                GetRoomListDto getRoomListDto = JsonConvert.DeserializeObject<GetRoomListDto>(json["data"].ToString());

                return new BusinessResult(isSuccess, "", getRoomListDto);
            }
            else
            {
                if (json != null && json["retmsg"] != null)
                {
                    var returnMessage = json["retmsg"].ToString();
                    return new BusinessResult(isSuccess, returnMessage);
                }
            }

            return new BusinessResult();
        }

    }
}
