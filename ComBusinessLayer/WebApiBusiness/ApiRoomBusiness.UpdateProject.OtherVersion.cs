/*
 * Sends a room item's project change to the server's /sale/updateProject endpoint as named string
 * parameters and turns the JSON reply into a BusinessResult. On success the result carries the
 * reply's data parsed as GetRoomListDto; otherwise the raw reply is logged and its retmsg is
 * returned when present.
 */
using ComBusinessLayer.IWebApiBusiness;
using Models.DtoModels.LocalDto;
using Models.ClientModels;
using SeviceLayer;
using System.Collections.Generic;
using Models.SqlModels;
using ComBusinessLayer.BaseBusiness;
using Models.WebApiModels.RetModels;
using Newtonsoft.Json;
using Models.IUserControlModels;
using Models.EnumModels;
using Models.WebApiDto;
using Models.DtoModels;
using AutoMapper;
namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        public BusinessResult UpdateProject(RoomDetailsDto roomDetailsDto)
        {
            bool success = false;

            // Keys are the server's parameter names, each added once.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("billid", roomDetailsDto.billid);
            param.Add("roomid", roomDetailsDto.roomid);
            param.Add("roomname", roomDetailsDto.roomname);
            param.Add("handcardid", roomDetailsDto.handcardid);
            param.Add("handcardno", roomDetailsDto.handcardno);
            param.Add("bedid", roomDetailsDto.bedid);
            param.Add("bedname", roomDetailsDto.bedname);
            param.Add("projectid", roomDetailsDto.projectId);
            param.Add("projectname", roomDetailsDto.Name);
            param.Add("min", roomDetailsDto.Min.ToString());
            param.Add("refid", roomDetailsDto.refid);
            param.Add("refname", roomDetailsDto.refname);
            param.Add("refjobid", roomDetailsDto.refjobid);
            dynamic ret = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/updateProject", param, 0));
            // The reply is read as an untyped object; a null parse result goes to the failure
            // branch.
            if (ret != null && ret.retcode == "0")
            {
                success = true;
                return new BusinessResult(success, "", Newtonsoft.Json.JsonConvert.DeserializeObject<GetRoomListDto>(ret["data"].ToString()));
            }
            else
            {
                Log4NetService.NotesToFile("请求接口ReturnProduct返回:" + ret);
                if (ret != null && ret.retmsg != null)
                {
                    // retmsg becomes the error text, and success stays false.
                    return new BusinessResult(success, (string)ret.retmsg);
                }
              
            }
            // Reached when the reply is null or has no retmsg, giving a default-constructed
            // result.
            return new BusinessResult();
        }
    }
}
