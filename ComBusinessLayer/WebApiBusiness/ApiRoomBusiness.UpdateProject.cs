/*
 * Sends a room's project change to the server's /sale/updateProject endpoint as a key/value map
 * built from a RoomDetailsDto, then turns the JSON reply into a BusinessResult. A retcode of "0"
 * gives a success result carrying the reply's data parsed as GetRoomListDto. Any other reply is
 * logged, and its retmsg, when present, becomes the failure message.
 */
using ComBusinessLayer.BaseBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.Collections.Generic;
using System.Web;
using System.Windows;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IWebApiBusiness.IApiRoomBusiness
    {
        public BusinessResult UpdateProject(RoomDetailsDto roomDetailsDto)
        {
            bool isSuccess = false;

              // Keys are the field names sent to the endpoint; each is a distinct literal, so Add
              // never meets a duplicate key.
              Dictionary<string, string> map = new Dictionary<string, string>();
              map.Add("billid", roomDetailsDto.billid);
              map.Add("roomid", roomDetailsDto.roomid);
              map.Add("roomname", roomDetailsDto.roomname);
              map.Add("handcardid", roomDetailsDto.handcardid);
              map.Add("handcardno", roomDetailsDto.handcardno);
              map.Add("bedid", roomDetailsDto.bedid);
              map.Add("bedname", roomDetailsDto.bedname);
              map.Add("projectid", roomDetailsDto.projectId);
              map.Add("projectname", roomDetailsDto.Name);
              map.Add("min", roomDetailsDto.Min.ToString());
              map.Add("refid", roomDetailsDto.refid);
              map.Add("refname", roomDetailsDto.refname);
              map.Add("refjobid", roomDetailsDto.refjobid);

            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/updateProject", map, 0);
            // Parsed as dynamic so retcode, retmsg and data can be read without a fixed reply
            // type.
            dynamic resObj = JsonConvert.DeserializeObject(res);
            if ((resObj != null && resObj.retcode == "0"))
            {
                 isSuccess = true;

                var retObj = JsonConvert.DeserializeObject<GetRoomListDto>(resObj["data"].ToString());


                return new BusinessResult(isSuccess, "", retObj);
             }
             else
             {
                Log4NetService.NotesToFile("请求接口ReturnProduct返回:" + resObj);

                if (resObj != null && resObj.retmsg != null) { 

                    string msg = resObj.retmsg;
                    return new BusinessResult(isSuccess, msg);          
                }
            }
            // Reached when the reply is null or has no retmsg, giving the default result.
            return new BusinessResult();
        }
    }
}
