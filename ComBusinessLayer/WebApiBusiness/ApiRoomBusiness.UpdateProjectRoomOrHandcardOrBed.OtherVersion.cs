/*
 * Sends the old room id, new room id and room name as form data to the server's updateProjectRoom
 * endpoint and turns the JSON reply into a BusinessResult. The result succeeds only when the
 * reply's retcode is "0"; otherwise it carries the server's retmsg when one exists.
 */
using BaseData;
using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.CSVDataModels;
using Models.WebApiModels;
using Newtonsoft.Json;
using ComBusinessLayer.IWebApiBusiness;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        public BusinessResult UpdateProjectRoomOrHandcardOrBed(string oldroomid, string roomid, string roomname)
        {
            bool result = false;

            string path = Constants.SERVER_URL + "/salebill/updateProjectRoom";
            System.Collections.Generic.Dictionary<string, string> datas = new Dictionary<string, string>
            {
                { "oldroomid", oldroomid }, { "roomid", roomid }, { "roomname", roomname }
            };

            string rsp = ClientSynBusiness.ZMHttpRequest(path, datas, 0);
            // The reply is parsed dynamically so retcode and retmsg can be read without a model
            // class.
            dynamic objValue = JsonConvert.DeserializeObject(rsp);
            // The null check runs first, so a reply that parses to null goes to the failure
            // branch.
            if (objValue != null && objValue.retcode == "0")
            {
                result = true;
                return new BusinessResult(result, "");
            }
            else
            {
                // Each failure writes the raw reply to the log before a message is chosen.
                SeviceLayer.Log4NetService.NotesToFile("请求接口UpdateProjectRoomOrHandcardOrBed返回:" + objValue);
                if (objValue != null && objValue.retmsg != null)
                {
                    // Assigning the dynamic retmsg to a string converts it before it reaches the
                    // constructor.
                    string retmsg = objValue.retmsg;
                    return new BusinessResult(result, retmsg);
                }
                else
                {
                    // With no parsed reply or no retmsg, the parameterless result is returned.
                    return new BusinessResult();
                }
            }
        }
    }
}
