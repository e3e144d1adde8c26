/*
 * Sends login-related requests to the server through ClientSynBusiness. GetUserByCodeOrUsercard
 * parses the reply itself and returns a BusinessResult holding an LDUserInfoDto. LoginSystem and
 * MobileLoginSystem post credentials to the same login endpoint and hand back the raw response
 * text for the caller to parse; after logging any exception they return an empty string.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System;
using System.Windows;
using Models.DtoModels;
using Models.ClientModels;

namespace ComBusinessLayer.WebApiBusiness
{
    public class LoginBusiness : ILoginBusiness
    {
        /// <summary>
        /// 登录接口
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public BusinessResult GetUserByCodeOrUsercard(string code)
        {
            // There is no try/catch here, unlike the other methods, so request and parsing
            // exceptions reach the caller.
            bool isSuccess = false;
            Dictionary<string, string> parmDic = new Dictionary<string, string>();
            parmDic.Add("code", code);
            string responseBody = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/getUserByCodeOrUsercard", parmDic,0);
            // The null checks below cover a reply that parses to nothing.
            JObject respJson = (JObject)JsonConvert.DeserializeObject(responseBody, ClientSynBusiness.JsonSeriSetting);
            // Success requires retcode exactly "0" and a data field; retcode is read directly
            // rather than through ClientSynBusiness.isSuccess. A reply without retcode makes this
            // line throw.
            if (respJson != null && respJson["retcode"].ToString() == "0" && respJson["data"] != null)
            {
                isSuccess = true;
                LDUserInfoDto ldUserInfoDto = JsonConvert.DeserializeObject<LDUserInfoDto>(respJson["data"].ToString());
                return new BusinessResult(isSuccess, "", ldUserInfoDto);
            }
            else if (respJson != null && respJson["retmsg"] != null)
            {
                string retmsg = respJson["retmsg"].ToString();
                return new BusinessResult(isSuccess, retmsg);
            }
            // Reached when the reply is missing or has neither success data nor retmsg. The state
            // comes from BusinessResult's parameterless constructor.
            return new BusinessResult();
        }

        /// <summary>
        /// 登录接口
        /// </summary>
        /// <param name="account"></param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public string LoginSystem(string account,string user, string pwd)
        {
            try
            {
                Dictionary<string, string> parmDic = new Dictionary<string, string>();
                // The user argument is sent under the field name "code", and account under
                // "account".
                parmDic.Add("code", user);
                parmDic.Add("pwd", pwd);
                parmDic.Add("account", account);
                return ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/yxxlogin", parmDic, 10);//请求超时10s
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口LoginSystem异常:" + ex.ToString());
            }
            // An empty string is the failure signal; callers must check for it before parsing.
            return "";
        }

        /// <summary>
        /// Posts to the same login endpoint as LoginSystem but sends only mobile and pwd, with no
        /// account field. Its log text says LoginSystem, so logs do not tell the two apart.
        /// </summary>
        public string MobileLoginSystem(string mobile,string pwd)
        {
            try
            {
                Dictionary<string, string> parmDic = new Dictionary<string, string>();
                parmDic.Add("mobile", mobile);
                parmDic.Add("pwd", pwd);
                return ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/yxxlogin", parmDic, 10);//请求超时10s
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口LoginSystem异常:" + ex.ToString());
            }
            return "";
        }
    }
}
