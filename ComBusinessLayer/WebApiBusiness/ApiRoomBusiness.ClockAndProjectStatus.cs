/*
 * Sends room clock and project status changes to the server and turns its JSON replies into
 * BusinessResult values. Each method builds a dictionary of string form fields and posts it
 * through ClientSynBusiness.ZMHttpRequest to a path under Constants.SERVER_URL. A retcode of "0"
 * counts as success. On failure the reply is logged, and the server's retmsg becomes the result
 * message when it is present. The two methods share no state and need no order of calls.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Text;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness: IApiRoomBusiness
    {
        /// <summary>
        /// Posts billid, status and jobeditflag to the server, and jobeditflag also decides how the
        /// data in the reply is read.
        /// </summary>
        public BusinessResult UpdateClockStatus(string billid, int status, int jobeditflag = 0)
        {
            bool success = false;

            Dictionary<string, string> requestDic = new Dictionary<string, string>();
            requestDic.Add("billid", billid);
            requestDic.Add("jobeditflag", jobeditflag.ToString());
            requestDic.Add("status", status.ToString());

            JObject result = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateclockstatus", requestDic, 0));

            if (result !=null  && result["retcode"].ToString() == "0")
            {
                success = true;
                // With the default flag 0 the data is read as a room list. Any other value, for
                // example 1, reads it as one RoomProjectDto and maps it to a RoomDetailsDto.
                if (jobeditflag == 0)
                {
                    GetRoomListDto getRoomListDtos = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                    return new BusinessResult(success, "", getRoomListDtos);
                }
                else
                {
                    RoomDetailsDto roomDetailsDto = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(JsonConvert.DeserializeObject<RoomProjectDto>(result["data"].ToString()));
                    return new BusinessResult(success, "", roomDetailsDto);
                }
            }
            else
            {
                // Logs the whole reply text, or only the prefix when the reply is null.
                Log4NetService.NotesToFile("请求接口UpdateClockStatus返回:" + result);
                if (result!=null && result["retmsg"]!=null)
                {
                    string retmsg = result["retmsg"].ToString();
                    return new BusinessResult(success, retmsg);
                }
            }
            // Reached when the reply is null or carries no retmsg, so the caller gets a
            // parameterless BusinessResult.
            return new BusinessResult();
        }

        /// <summary>
        /// Pushes one project line of a room to the server. On success it returns the billid found
        /// in the reply's data.
        /// </summary>
        public BusinessResult UpdateProjectStatus(RoomDetailsDto roomDetailsDto)
        {
            try
            {
                bool success = false;

                // The JSON text is used only for the log entry, and the request itself is built
                // from the separate fields below.
                string Json = JsonConvert.SerializeObject(roomDetailsDto);
                Log4NetService.NotesToFile("推送项目更新" + roomDetailsDto.Name + "项目信息" + Json);
                Dictionary<string, string> requestDic = new Dictionary<string, string>();
                requestDic.Add("roomid", roomDetailsDto.roomid);
                requestDic.Add("roomname", roomDetailsDto.roomname);
                requestDic.Add("handcardid", roomDetailsDto.handcardid);
                requestDic.Add("handcardno", roomDetailsDto.handcardno);
                requestDic.Add("bedid", roomDetailsDto.bedid);
                requestDic.Add("bedname", roomDetailsDto.bedname);
                requestDic.Add("tid", roomDetailsDto.tid);
                requestDic.Add("projectid", roomDetailsDto.projectId);
                requestDic.Add("projectname", roomDetailsDto.Name);
                requestDic.Add("ctype", roomDetailsDto.ctype);
                requestDic.Add("min", roomDetailsDto.Min.ToString());
                requestDic.Add("refid", roomDetailsDto.refid);
                requestDic.Add("refname", roomDetailsDto.refname);
                requestDic.Add("amt", roomDetailsDto.ActualPrice.ToString());
                // clockup is "1" only when ctype is "5", so any other ctype, including null, sends
                // "0".
                requestDic.Add("clockup", roomDetailsDto.ctype != "5" ? "0" : "1");
                // From this method workoverflag is always sent as "0".
                requestDic.Add("workoverflag", "0");
                requestDic.Add("qty", roomDetailsDto.Count.ToString());
                requestDic.Add("price", roomDetailsDto.SellPrice.ToString());//标准售价
                requestDic.Add("aboutbillid", roomDetailsDto.billid);
                requestDic.Add("refbillid", roomDetailsDto.refbillid);
                // The reply is read as dynamic, so retcode, retmsg and data.billid are looked up
                // by name at runtime.
                dynamic result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/noticeUserProject", requestDic, 0));
                if (result != null && result.retcode == "0")
                {
                    success = true;
                    return new BusinessResult(success, "", result.data.billid);
                }
                else
                {
                    Log4NetService.NotesToFile("请求接口UpdateProjectStatus返回:" + result);
                    if(result!=null && result.retmsg!=null)
                    {
                        string retmsg = result.retmsg;
                        return new BusinessResult(success, retmsg);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception while building, sending or reading is logged here, and control
                // falls through to the parameterless result, so the exception is not rethrown to
                // the caller.
                Log4NetService.NotesToFile("请求接口UpdateProjectStatus异常:" + ex);
 
            }
            return new BusinessResult();
        }
    }
}
