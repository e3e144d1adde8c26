/*
 * Sends room and bill updates to the sale server and turns the JSON replies into BusinessResult
 * objects. Each method builds a dictionary of string form fields, posts it through
 * ClientSynBusiness.ZMHttpRequest to a path under Constants.SERVER_URL, and parses the reply. A
 * retcode of "0" counts as success, and the reply's data becomes the result payload. On any other
 * reply the raw response is logged and the result carries retmsg if present, otherwise it is a
 * default BusinessResult.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Text;
using ComBusinessLayer.BaseBusiness;

namespace ComBusinessLayer.WebApiBusiness
{
   public class ApiRoomBusiness:IApiRoomBusiness
    {
        private int querycount ;

        /// <summary>
        /// jobeditflag changes both the request and the shape of the reply's data: 0 yields a
        /// GetRoomListDto, while any other value yields a RoomProjectDto that is mapped to a
        /// RoomDetailsDto.
        /// </summary>
        public BusinessResult UpdateClockStatus(string billid, int status, int jobeditflag = 0)
        {
            bool isSuccess = false;


            
            Dictionary<string, string> value = new Dictionary<string, string>();
            value.Add("billid", billid);
            value.Add("jobeditflag",jobeditflag.ToString());
            value.Add("status", status.ToString());

            JObject jObject = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + @"/salebill/updateclockstatus", value, 0));
            // retcode is compared as a string, so only the text "0" is success; a null parse
            // result goes to the failure branch through the short-circuit.
            if (jObject != null && jObject["retcode"].ToString()=="0")
            {
                isSuccess = true;

                // For example, jobeditflag 0 returns the refreshed room list, while jobeditflag 1
                // returns the details of one room project.
                if (jobeditflag==0)
                {
                    GetRoomListDto roomListDto = JsonConvert.DeserializeObject<GetRoomListDto>(jObject["data"].ToString());
                    return new BusinessResult(isSuccess, "", roomListDto);

                }
                else
                {
                    RoomProjectDto roomProjectDto = JsonConvert.DeserializeObject<RoomProjectDto>(jObject["data"].ToString());
                    RoomDetailsDto roomDetailsDto= DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(roomProjectDto);
                    return new BusinessResult(isSuccess, "", roomDetailsDto);
                }
            }
            else
            {
                // The whole reply is logged before retmsg is read, so failures with no message
                // still leave a trace.
                Log4NetService.NotesToFile("请求接口UpdateClockStatus返回:" + jObject);
                if (jObject!=null&&jObject["retmsg"]!=null)
                {
                    string retmsg = jObject["retmsg"].ToString();
                    return new BusinessResult(isSuccess, retmsg);
                }
                return new BusinessResult();
            }

        }

        /// <summary>
        /// 更新账单项目信息
        /// </summary>
        /// <returns></returns>
        public BusinessResult UpdateProjectStatus(RoomDetailsDto roomDetailsDto)
        {
            // Every path inside the try returns, so the final return after the catch is reached
            // only when an exception was logged.
            try
            {
                
                bool isSuccess = false;
                // The serialized DTO is used only in the log line.
                string mmm = JsonConvert.SerializeObject(roomDetailsDto);
                Log4NetService.NotesToFile("推送项目更新" + roomDetailsDto.Name + "项目信息" + mmm);
                Dictionary<string, string> value = new Dictionary<string, string>();
                value.Add("roomid", roomDetailsDto.roomid);
                value.Add("roomname", roomDetailsDto.roomname);
                value.Add("handcardid", roomDetailsDto.handcardid);
                value.Add("handcardno", roomDetailsDto.handcardno);
                value.Add("bedid", roomDetailsDto.bedid);
                value.Add("bedname", roomDetailsDto.bedname);
                value.Add("tid", roomDetailsDto.tid);
                value.Add("projectid", roomDetailsDto.projectId);
                value.Add("projectname", roomDetailsDto.Name);
                value.Add("ctype", roomDetailsDto.ctype);
                value.Add("min", roomDetailsDto.Min.ToString());
                value.Add("refid", roomDetailsDto.refid);
                value.Add("refname", roomDetailsDto.refname);

                // The amount is sent from ActualPrice, and price is sent from SellPrice, so the
                // two can differ for one line.
                value.Add("amt", roomDetailsDto.ActualPrice.ToString());
                // clockup is "1" only when ctype is "5"; ctype "3", for instance, sends "0".
                value.Add("clockup", roomDetailsDto.ctype == "5" ? "1" : "0");
                // workoverflag is always sent as "0" from here.
                value.Add("workoverflag", "0");
                value.Add("qty", roomDetailsDto.Count.ToString());
                value.Add("price", roomDetailsDto.SellPrice.ToString());
                value.Add("aboutbillid", roomDetailsDto.billid);
                value.Add("refbillid", roomDetailsDto.refbillid);
                // The reply is parsed as dynamic, so retcode, data.billid and retmsg are resolved
                // at runtime.
                dynamic restr = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + @"/sale/noticeUserProject", value, 0));


                if (restr != null && restr.retcode == "0")
                {
                    isSuccess = true;

                    // The success payload is the billid from the reply's data, not the DTO that
                    // was sent.
                    return new BusinessResult(isSuccess, "", restr.data.billid);
                }
                else
                {
                    Log4NetService.NotesToFile("请求接口UpdateProjectStatus返回:" + restr);
                    if (restr.retmsg!=null)
                    {
                        string retmsg = restr.retmsg;
                        return new BusinessResult(isSuccess, retmsg);
                    }
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口UpdateProjectStatus异常:" + ex.ToString());
            }
            return new BusinessResult();

        }


    }
}
