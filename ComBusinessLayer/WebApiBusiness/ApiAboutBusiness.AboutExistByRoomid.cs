/*
 * Asks the server whether a room has restaurant introduction or member content, and wraps the
 * answer in a BusinessResult. It posts the request through ClientSynBusiness.ZMHttpRequest, logs
 * the raw reply, and reads it as dynamic JSON. A retcode of "0" marks success.
 */
using System;
using System.Collections.Generic;
using ComBusinessLayer.BaseBusiness;
using Models;
using Models.ClientModels;

using Newtonsoft.Json;
using Models.DtoModels;
using SeviceLayer;
using ComBusinessLayer.IWebApiBusiness;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        /// <summary>
        /// 判断房间有无餐厅简介/成员内容
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetAboutExistByRoomid()
        {

            var IsSuccess = false;

            Dictionary<string, string> param = new Dictionary<string, string>();
            // The roomid key is always sent with an empty string value.
            param.Add("roomid", "");

            var responseRestult = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/about/getRoomAboutStatus", param, 0);
            if (string.IsNullOrWhiteSpace(responseRestult))
            {

                return new BusinessResult(IsSuccess, "接口返回空");

            }

            Log4NetService.NotesToFile("请求接口GetAboutExistByRoomid返回:" + responseRestult);


            dynamic responeData = JsonConvert.DeserializeObject(responseRestult);
            // The retcode is compared to the string "0". Any other code, or a reply that parses to
            // null, falls through to the failure path.
            if (responeData != null && responeData.retcode == "0")//调用接口成功
            {
                IsSuccess = true;

                //返回的数据不为空
                if (responeData["data"] != null && !string.IsNullOrWhiteSpace(responeData["data"].ToString()) && !responeData["data"].ToString().Equals("{}"))
                {
                    // Only data that is not null, not blank and not "{}" is turned into a list of
                    // ApiRoomAboutDto.
                    var roomAboutDto = JsonConvert.DeserializeObject<List<ApiRoomAboutDto>>(responeData["data"].ToString());

                    return new BusinessResult(IsSuccess, "", roomAboutDto);
                }

                // Empty data still counts as success, and the raw dynamic value is passed through
                // unchanged.
                return new BusinessResult(IsSuccess, "", responeData.data);

            }

            Log4NetService.NotesToFile("请求接口GetAboutExistByRoomid返回:" + responeData);

            // A failure with a retmsg returns that message with IsSuccess false.
            if (responeData.retmsg != null)
            {
                string retmsg = responeData.retmsg;
                return new BusinessResult(IsSuccess, retmsg);
            }

            // With no retmsg, a default BusinessResult is returned.
            return new BusinessResult();
        }

    }
}
