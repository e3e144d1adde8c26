/*
 * Exposes face registration and face search as entry points that take a JSON string and return a
 * JSON string. Each one checks the input for the four required keys, then opens a MainWindow
 * dialog with the credentials, group and user, and waits for it to close. The outcome of the
 * dialog is turned into a reply with ret_code and ret_msg.
 */
using System.Collections.Generic;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DralaLio
{
    public class ByFaceService
    {

        public static string FaceRegister(string jsonData)
        {  
            // Empty or "null" input deserializes to null and is handled here. Malformed JSON
            // throws and reaches the caller.
            JObject parameters = JsonConvert.DeserializeObject<JObject>(jsonData);
            if (parameters == null) 
            {
                return ReturnMessage("-1", "参数转换失败");
            }
            // CheckData parses the same string again and reports only the first missing key,
            // checked in the order AppID, APIKey, SecretKey, GroupID. An empty return means all
            // four are present.
            string rvMessage = CheckData(jsonData);
            if (!string.IsNullOrWhiteSpace(rvMessage)) 
            {
                return rvMessage;
            }
            // Registration also requires UserID; FaceSearch treats it as optional.
            if (parameters["UserID"] == null || string.IsNullOrWhiteSpace(parameters["UserID"].ToString())) 
            {
                return ReturnMessage("-1", "未指定参数UserID");
            }
            string AppID = parameters["AppID"].ToString();
            string APIKey = parameters["APIKey"].ToString(); 
            string SecretKey = parameters["SecretKey"].ToString();
            string groupId = parameters["GroupID"].ToString();
            string userId = parameters["UserID"].ToString();
            // ShowDialog blocks until the window closes. The trailing true is the only argument
            // that differs from FaceSearch's call.
            MainWindow win = new MainWindow(AppID,APIKey,SecretKey,groupId,userId, true);
            bool? IsClickOK = win.ShowDialog();
            // A null result (window closed without a result) and false both lead to the failure
            // reply with an empty message.
            if (IsClickOK == true) 
            {
                return ReturnMessage("1", "人脸注册成功"); ;
            }
            return ReturnMessage("-1", "");
        }

        public static string FaceSearch(string jsonData)
        {
            JObject parameters = JsonConvert.DeserializeObject<JObject>(jsonData);
            if (parameters == null)
            {
                return ReturnMessage("-1", "参数转换失败");
            }
            string rvMessage = CheckData(jsonData);
            if (!string.IsNullOrWhiteSpace(rvMessage))
            {
                return rvMessage;
            }
            string AppID = parameters["AppID"].ToString();
            string APIKey = parameters["APIKey"].ToString();
            string SecretKey = parameters["SecretKey"].ToString();
            string groupId = parameters["GroupID"].ToString();
            // The null-conditional operator turns a missing UserID into null instead of throwing.
            string userId = parameters["UserID"]?.ToString();
            MainWindow win = new MainWindow(AppID, APIKey, SecretKey, groupId, userId, false);
            win.ShowDialog();
            // Success is judged only by ResultUserID being non-blank; the return value of
            // ShowDialog is ignored.
            if (!string.IsNullOrWhiteSpace(win.ResultUserID))
            {
                // Here ret_code is the number 1, while ReturnMessage sends codes as strings such
                // as "-1", so the JSON type of ret_code depends on the path taken.
                return JsonConvert.SerializeObject(new Dictionary<string, object> { { "ret_code", 1 }, { "ret_msg", "搜索成功" }, { "userid", win.ResultUserID } });
            }
            return ReturnMessage("-1", "搜索失败");
        }

        /// <summary>
        /// 验证传递的参数完整性
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static string CheckData(string jsonData)
        {
            // Assumes the string parses to a non-null object; both callers check that before
            // calling.
            JObject parameters = JsonConvert.DeserializeObject<JObject>(jsonData);
            if (parameters["AppID"] == null || string.IsNullOrWhiteSpace(parameters["AppID"].ToString()))
            {
                return ReturnMessage("-1", "未指定参数AppID");
            }
            if (parameters["APIKey"] == null || string.IsNullOrWhiteSpace(parameters["APIKey"].ToString()))
            {
                return ReturnMessage("-1", "未指定参数APIKey");
            }
            if (parameters["SecretKey"] == null || string.IsNullOrWhiteSpace(parameters["SecretKey"].ToString()))
            {
                return ReturnMessage("-1", "未指定参数SecretKey");
            }
            if (parameters["GroupID"] == null || string.IsNullOrWhiteSpace(parameters["GroupID"].ToString()))
            {
                return ReturnMessage("-1", "未指定参数GroupID");
            } 
            return "";
        }

        static string ReturnMessage(string ret_code, string ret_msg)
        {
            // ret_code is serialized as the string it was passed.
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { "ret_code", ret_code }, { "ret_msg", ret_msg } });
        } 
    }
}
