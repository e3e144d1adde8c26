/*
 * Sends a login request to the server's /yxxlogin endpoint and returns the response text.
 * LoginSystem logs in by account, user code and password, and MobileLoginSystem logs in by mobile
 * number and password. Both build a parameter dictionary and pass it to
 * ClientSynBusiness.ZMHttpRequest. Any exception is logged and turned into an empty string.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ComBusinessLayer.WebApiBusiness
{
    public class LoginBusiness : ILoginBusiness
    {

        public string LoginSystem(string account, string user, string pwd)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The user argument is sent under the key "code", not "user".
                parameters.Add("code", user);
                parameters.Add("pwd", pwd);
                parameters.Add("account", account);
                // The server reply is passed back unparsed, so callers must interpret it.
                return ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/yxxlogin", parameters, 10);
            }
            catch (Exception e)
            {
                SeviceLayer.Log4NetService.NotesToFile("请求接口LoginSystem异常:" + e.ToString());
            }
            // Reached only after an exception, so callers get "" instead of an error.
            return "";
        }
        /// <summary>
        /// 登录系统
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="pwd"></param>
        public string MobileLoginSystem(string mobile, string pwd)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("mobile", mobile);
                parameters.Add("pwd", pwd);
                // Unlike LoginSystem, this sends only mobile and pwd to the same URL.
                return ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/yxxlogin", parameters, 10);
            }
            catch (Exception e)
            {
                SeviceLayer.Log4NetService.NotesToFile("请求接口LoginSystem异常:" + e.ToString());
            }
            return "";
        }

    }
}
