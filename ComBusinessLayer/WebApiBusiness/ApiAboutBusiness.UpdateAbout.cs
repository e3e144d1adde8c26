/*
 * Builds a form from an appointment's fields and posts it to the server, using the update endpoint
 * when the appointment has a bill id and the insert endpoint otherwise. It parses the JSON reply
 * into a BusinessResult: a retcode of "0" gives success with the reply's data, and any other reply
 * is logged and returns its retmsg when one is present.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiAboutBusiness : IApiAboutBusiness
    {
        /// <summary>
        /// 更新预约
        /// </summary>
        /// <param name="aboutmaster">更新预约</param>
        /// <returns>更新结果</returns>
        public BusinessResult UpdateAbout(t_about_masterDto aboutmaster)
        {
            var IsSuccess = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("billid", aboutmaster.billid);
            dic.Add("name", aboutmaster.name);
            dic.Add("mobile", aboutmaster.mobile);
            dic.Add("custtype", aboutmaster.custtype.ToString());
            dic.Add("qty", aboutmaster.qty.ToString());
            dic.Add("refid", aboutmaster.refid);
            dic.Add("status", aboutmaster.status.ToString());
            // The store time is read through .Value, so a null store time throws before any
            // request is sent; it is sent as a 24-hour date-time string.
            dic.Add("tostoretime", aboutmaster.tostoretime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            dic.Add("reservemin", aboutmaster.reservemin.ToString());
            dic.Add("remark", aboutmaster.remark);
            // The detail lines travel as one JSON string inside a single form field.
            dic.Add("projectlist", JsonConvert.SerializeObject(aboutmaster.aboutdetail));

            string strUrl = string.Empty;
            // An empty or whitespace bill id marks a new appointment, so it is inserted.
            if (!string.IsNullOrWhiteSpace(aboutmaster.billid))
            {
                strUrl = Constants.SERVER_URL + "/about/update";
            }
            else
            {
                strUrl = Constants.SERVER_URL + "/about/insert";
            }            
            dynamic json = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(strUrl, dic, "", 0));

            // The return code is compared with the string "0".
            if (json != null && json.retcode == "0")
            {
                IsSuccess = true;

                // Both branches return json.data, so empty or "{}" data still counts as success.
                if (json["data"] != null && !string.IsNullOrWhiteSpace(json["data"].ToString()) && !json["data"].ToString().Equals("{}"))
                {
                    return new BusinessResult(IsSuccess, "", json.data);
                }
                else
                {
                    return new BusinessResult(IsSuccess, "", json.data);
                }
            }
            else
            {
                Log4NetService.NotesToFile("请求接口UpdateAbout返回:" + json);
                if (json != null && json.retmsg != null)
                {
                    return new BusinessResult(IsSuccess, (string)json.retmsg);
                }
                // Reached when there is no parsed reply or no retmsg, so the parameterless result
                // is returned.
                return new BusinessResult();
            }
        }
    }
}
