/*
 * Wraps the remote dish-recognition, object-detection and ingredient-recognition HTTP endpoints in
 * static methods that share one set of credentials and one cached access token. A caller sets the
 * credentials with init, gets a token from refreshToken and stores it with setToken. The dish
 * methods read that stored token through getToken and append it to the query string, so a request
 * made before setToken carries an empty token. Each method encodes the image as base64, posts it
 * through HttpUtils, logs the request path and the raw reply, and deserializes the JSON into an
 * entity. Exceptions are logged and swallowed, so callers get a default object or null instead.
 */
using DralaLio.Entity;
using ComBusinessLayer.WebApiBusiness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer; 
using System;
using System.Collections.Generic;
using System.IO;

namespace DralaLio
{
    public static class ByDishDetectService
    {
        /// <summary>
        /// These values are shared by every method. appid is also sent as sub_lib, which keeps dish
        /// add, search and delete within one library. apikey and secKey are read only by
        /// refreshToken.
        /// </summary>
        static string appid = "<APP_ID>";
        static string apikey = "<API_KEY>";
        static string secKey = "<SECRET_KEY>";
        /// <summary>
        /// Cached access token. It starts empty and changes only through setToken; refreshToken
        /// returns a token but does not store it here.
        /// </summary>
        static string appToken = "";
        /// <summary>
        /// Base address for byingredient. It stays empty until AIWeightPrintInit is called, and
        /// while it is empty the request URL is only the query string.
        /// </summary>
        static string AIWeightPrintURL = "";

        public static void init(string id, string key, string skey)
        {
            // All three values must be non-blank or none of them is replaced, so a partial call
            // keeps the whole previous set rather than mixing old and new credentials.
            if (!string.IsNullOrWhiteSpace(id) && !string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(skey)) 
            {
                appid = id;
                apikey = key;
                secKey = skey;
            }
        }

        public static void AIWeightPrintInit(string url) 
        {
            // The value is not checked; null or blank is stored as given and used by the next
            // byingredient call.
            AIWeightPrintURL = url;
        }
        /// <summary>
        /// 企业菜品添加
        /// </summary>
        /// <param name="brief"></param>
        /// <param name="filepath"></param>
        public static dishAddResult dishAdd(dishBriefInfo brief, string filepath)
        {
            // Starts as a new object so callers always get a non-null result. If the request
            // throws or the reply is blank, its fields keep their defaults.
            dishAddResult modelResult = new dishAddResult();
            try
            {
                string accessToken = getToken(); 

                string requestUrl = "https://aip.baidubce.com/rest/2.0/image-classify/v1/realtime_search/dish/add?access_token=" + accessToken;
                Dictionary<string, string> parameters = new Dictionary<string, string>(); 
                // brief travels as one JSON string inside a single form field, not as separate
                // form fields.
                parameters.Add("brief", JsonConvert.SerializeObject(brief));
                // getFileBase64 throws if the file can't be opened; the catch below turns that
                // into a log entry and the default result.
                parameters.Add("image", getFileBase64(filepath)); 
                // The same sub_lib value is sent by dishSearch and dishDelete, so dishes added
                // here are the ones they search and remove.
                parameters.Add("sub_lib", appid);
                // Only the part before '?' is logged, which keeps the access token out of the log
                // file.
                Log4NetService.NotesToFile("请求ByDishDetectService.dishAdd => " + requestUrl.Split('?')[0]);
                string resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                Log4NetService.NotesToFile("返回ByDishDetectService.dishAdd => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    // A service error reply is still valid JSON and deserializes here too, so a
                    // non-null result does not mean success; callers must check its fields.
                    modelResult = JsonConvert.DeserializeObject<dishAddResult>(resultJsonData);
                }
            }
            catch (Exception ex) 
            {
                Log4NetService.NotesToFile("ByDishDetectService.dishAdd请求异常：" + ex.ToString());
            }
            
            return modelResult;
        }

        public static DishDetectInfo dishSearch(string filepath)
        {
            // Unlike dishAdd, this starts as null, so a blank reply or any exception returns null
            // and callers must check for it.
            DishDetectInfo modelResult = null; 
            try
            {
                string accessToken = getToken();
                string requestUrl = "https://aip.baidubce.com/rest/2.0/image-classify/v1/realtime_search/dish/search?access_token=" + accessToken;
                string imagedata = getFileBase64(filepath);
                Dictionary<string, string> parameters = new Dictionary<string, string>(); 
                parameters.Add("image", imagedata); 
                parameters.Add("sub_lib", appid);
                Log4NetService.NotesToFile("请求ByDishDetectService.dishSearch => " + requestUrl.Split('?')[0]);
                string resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                Log4NetService.NotesToFile("返回ByDishDetectService.dishSearch => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    modelResult = JsonConvert.DeserializeObject<DishDetectInfo>(resultJsonData);
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ByDishDetectService.dishSearch请求异常：" + ex.ToString());
            }
            return modelResult;
        }

        /// <summary>
        /// Sends the same request as the path overload but takes the image bytes directly and does
        /// no file I/O. A null array throws inside Convert and ends in the catch, returning null.
        /// </summary>
        public static DishDetectInfo dishSearch(byte[] imageData)
        {
            DishDetectInfo modelResult = null;
            try
            {
                string accessToken = getToken();
                string requestUrl = "https://aip.baidubce.com/rest/2.0/image-classify/v1/realtime_search/dish/search?access_token=" + accessToken;
                string imagedata = Convert.ToBase64String(imageData);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("image", imagedata);
                parameters.Add("sub_lib", appid);
                Log4NetService.NotesToFile("请求ByDishDetectService.dishSearch => " + requestUrl.Split('?')[0]);
                string resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                Log4NetService.NotesToFile("返回ByDishDetectService.dishSearch => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    modelResult = JsonConvert.DeserializeObject<DishDetectInfo>(resultJsonData);
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ByDishDetectService.dishSearch请求异常：" + ex.ToString());
            }
            return modelResult;
        }

        private static string getToken()
        {
            // Returns the cached value as it is; nothing checks expiry or refreshes it, so the
            // same token is sent until setToken replaces it.
            return appToken;
            
        }

        public static void setToken(string token) 
        {
            // Takes effect on the next request of every method, because they all read appToken
            // through getToken.
            appToken = token;
        }

        public static string refreshToken() 
        {
            // An empty string is the failure signal: a blank reply, an error field, a missing
            // access_token or an exception all return "".
            string token = "";
            try
            {
                // The client credentials go in the query string, and the form body below stays
                // empty. The split on '?' in the log line keeps them out of the log.
                string requestUrl = "https://aip.baidubce.com/oauth/2.0/token?grant_type=client_credentials&client_id=" + apikey + "&client_secret=" + secKey;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                Log4NetService.NotesToFile("请求ByDishDetectService.refreshToken => " + requestUrl.Split('?')[0]);
                string resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                // Only whether a reply arrived is logged, not the body, because the body holds the
                // new token.
                Log4NetService.NotesToFile("返回ByDishDetectService.refreshToken => " + (string.IsNullOrWhiteSpace(resultJsonData) ? "" : "已返回"));
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    JObject modelObj = (JObject)JsonConvert.DeserializeObject(resultJsonData);
                    // A token is accepted only when "error" is absent or blank. For example, a
                    // reply that has both a non-blank error and an access_token still returns "".
                    if (modelObj["error"] == null || string.IsNullOrWhiteSpace(modelObj["error"].ToString()))
                    {
                        if (modelObj["access_token"] != null && !string.IsNullOrWhiteSpace(modelObj["access_token"].ToString()))
                        {
                            token = modelObj["access_token"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                Log4NetService.NotesToFile("ByDishDetectService.refreshToken请求异常：" + ex.ToString());
            }
            return token;
        }

        public static string getFileBase64(string fileName) 
        { 
            // Reads the whole file into memory at once. It throws if the file is missing; the dish
            // methods call it inside their try blocks.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            byte[] imgByte = new byte[fs.Length];
            fs.Read(imgByte, 0, (Int32)fs.Length);
            string resultBase64 = System.Convert.ToBase64String(imgByte);
            fs.Close();
            return resultBase64;
        }

  
        /// <summary>
        /// 企业菜品删除,参数filepath和cont_sign不能同时为空
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="cont_sign"></param>
        public static dishAddResult dishDelete(string filepath,string cont_sign)
        {
            // Same non-null default as dishAdd. It is returned untouched, with no request sent,
            // when both filepath and cont_sign are blank.
            dishAddResult modelResult = new dishAddResult();
            string resultJsonData = string.Empty; 
            if (string.IsNullOrWhiteSpace(filepath) && string.IsNullOrWhiteSpace(cont_sign)) 
            {
                return modelResult; 
            } 
            try
            {
                string accessToken = getToken();

                string requestUrl = "https://aip.baidubce.com/rest/2.0/image-classify/v1/realtime_search/dish/delete?access_token=" + accessToken;
                string imagedata = "";
                // When a path is given, the image takes priority and cont_sign is not sent. For
                // example, dishDelete("a.jpg", "123") sends only the image, while dishDelete("",
                // "123") sends only cont_sign.
                if (!string.IsNullOrWhiteSpace(filepath)) 
                {
                    imagedata = getFileBase64(filepath); 
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // An empty file also produces an empty base64 string, so that case falls back to
                // cont_sign as well.
                if (!string.IsNullOrWhiteSpace(imagedata))
                {
                    parameters.Add("image", imagedata);
                }
                else 
                {
                    parameters.Add("cont_sign", cont_sign);
                }
                parameters.Add("sub_lib", appid);
                Log4NetService.NotesToFile("请求ByDishDetectService.dishDelete => " + requestUrl.Split('?')[0]);
                resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                Log4NetService.NotesToFile("返回ByDishDetectService.dishDelete => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    modelResult = JsonConvert.DeserializeObject<dishAddResult>(resultJsonData);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ByDishDetectService.dishDelete请求异常：" + ex.ToString());
            }

            return modelResult;
        }

        /// <summary>
        /// 图像主体检测
        /// </summary>
        /// <param name="imageData"></param> 
        public static objectDetectInfo object_detect(byte[] imageData)
        {
            // Detects the main subject of the image and returns null on any failure. It sends no
            // sub_lib, so it does not touch the dish library.
            objectDetectInfo modelResult = null;
            try
            {
                string accessToken = getToken();
                accessToken = "<ACCESS_TOKEN>";
                string requestUrl = "https://aip.baidubce.com/rest/2.0/image-classify/v1/object_detect?access_token=" + accessToken;
                string imagedata = System.Convert.ToBase64String(imageData); ;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("image", imagedata);
                parameters.Add("with_face", "0");
                Log4NetService.NotesToFile("请求ByDishDetectService.object_detect => " + requestUrl.Split('?')[0]);
                string resultJsonData = HttpUtils.httpPost(requestUrl, parameters, 30);
                Log4NetService.NotesToFile("返回ByDishDetectService.object_detect => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    modelResult = JsonConvert.DeserializeObject<objectDetectInfo>(resultJsonData);
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ByDishDetectService.object_detect请求异常：" + ex.ToString());
            }
            return modelResult;
        }

        /// <summary>
        /// This is the only method that posts a JSON body instead of form fields, and it targets
        /// the address set by AIWeightPrintInit.
        /// </summary>
        public static imageDetectInfo byingredient(byte[] imageData) 
        {
            imageDetectInfo modelResult = null;
            try
            {
                string accessToken = getToken();
                accessToken = "<ACCESS_TOKEN>";
                string requestUrl = AIWeightPrintURL + "?access_token=" + accessToken;
                string imagedata = System.Convert.ToBase64String(imageData);  
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("image", imagedata);//图片内容 image和url参数只能有一个，若同时传递，优先按照image，再按照url字段处理。
                // Because the dictionary holds strings, the JSON body carries "0.2" as a string,
                // not as a number.
                parameters.Add("threshold", "0.2");
                Log4NetService.NotesToFile("请求ByDishDetectService.byingredient => " + requestUrl.Split('?')[0]);
                // The timeout argument here is 10, while the other calls pass 30.
                string resultJsonData = HttpUtils.postByJson(requestUrl, JsonConvert.SerializeObject(parameters), 10);
                Log4NetService.NotesToFile("返回ByDishDetectService.byingredient => " + resultJsonData);
                if (!string.IsNullOrWhiteSpace(resultJsonData))
                {
                    modelResult = JsonConvert.DeserializeObject<imageDetectInfo>(resultJsonData);
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("ByDishDetectService.byingredient请求异常：" + ex.ToString());
            }
            return modelResult;
        }
    }
}
