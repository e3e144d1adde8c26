/*
 * Handles every call to the cloud server. ZMHttpRequest copies the caller's form fields, adds
 * store, machine and token fields, posts, and turns any failure into an empty string.
 * ZMHttpRequestLoading runs the same request behind a modal wait window on the UI thread. Callers
 * parse the reply as a JObject and check it with isSuccess, while fire-and-forget uploads go
 * through PostAndLog, which only logs failures. The CommBusiness values (SID, SPID, machine
 * number, token, report dates) must be set before any request.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 云端接口请求公共类。每个请求都是表单 POST（Constants.SERVER_URL + 路径），返回报文为
    /// {retcode, retmsg, data}，retcode 为 "0" 表示成功。
    /// </summary>
    public static class ClientSynBusiness
    {
        /// <summary>
        /// 解析返回报文的公共设置（空值不参与序列化）
        /// </summary>
        public static JsonSerializerSettings JsonSeriSetting = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        #region 请求
        /// <summary>
        /// 发送请求。每个请求都带上门店、机器和登录令牌（调用方已给出的字段不覆盖）。
        /// timeoutSec 为 0 时取 Constants.HttpTimeOut。请求失败或超时返回空串。
        /// </summary>
        public static string ZMHttpRequest(string url, Dictionary<string, string> data, int timeoutSec = 0)
        {
            // A zero or negative timeoutSec uses Constants.HttpTimeOut.
            if (timeoutSec <= 0)
            {
                timeoutSec = Constants.HttpTimeOut;
            }
            // The caller's dictionary is copied, so the common fields never end up in it and it
            // can be reused for another request.
            Dictionary<string, string> param = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
            // Keys the caller already gave win, e.g. a dic with its own "token" keeps it, and a
            // null value such as a missing store account is sent as an empty string.
            AddCommonParam(param, "sid", CommBusiness.SID.ToString());
            AddCommonParam(param, "spid", CommBusiness.SPID.ToString());
            AddCommonParam(param, "account", CommBusiness.systemParam?.StoreInfo?.account);
            AddCommonParam(param, "machno", CommBusiness.MachNo);
            AddCommonParam(param, "token", CommBusiness.stoken);
            try
            {
                // Exceptions from the post are logged with the URL and turned into "", so callers
                // must treat an empty reply as failure.
                return HttpUtils.httpPost(url, param, timeoutSec);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口" + url + "异常:" + ex.Message);
            }
            return "";
        }

        private static void AddCommonParam(Dictionary<string, string> param, string key, string value)
        {
            if (!param.ContainsKey(key))
            {
                param.Add(key, value ?? "");
            }
        }

        /// <summary>
        /// 显示等待窗口并发送请求。半秒内返回时不显示窗口；用户取消等待时返回空串。
        /// </summary>
        public static string ZMHttpRequestLoading(string url, Dictionary<string, string> data, string loadingText = "", int timeoutSec = 0)
        {
            // When called off the UI thread, the method calls itself again through
            // Dispatcher.Invoke and blocks until the UI thread has finished the whole request and
            // dialog.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => ZMHttpRequestLoading(url, data, loadingText, timeoutSec));
            }

            if (string.IsNullOrWhiteSpace(loadingText))
            {
                loadingText = "操作中，请耐心等待......";
            }
            // ret stays null until the DoWork handler stores the reply, so null here means the
            // request is still running.
            string ret = null;
            BusLoadingWait window = new BusLoadingWait(loadingText);
            window.BWAsyn.DoWork += (s, e) =>
            {
                ret = ZMHttpRequest(url, data, timeoutSec);
            };
            window.RunBWAsyn();
            //这个处理只为了使加载框能及早显示（大约1秒钟之内）
            TimeOutService timeOut = new TimeOutService(500);
            // Polls ret for up to 500 ms on the UI thread, so a quick reply returns without the
            // window ever showing.
            while (!timeOut.isTimeOutByMilliseconds())
            {
                if (ret != null)
                {
                    break;
                }
            }
            if (ret == null)
            {
                // The dialog is owned by whichever other window is active, or by none if no window
                // is active.
                window.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != window);
                var result = window.ShowDialog();
                // A false dialog result is the cancel case: it returns "" even if the request
                // finishes later, and that reply is then thrown away.
                if (result == false)
                {
                    return "";
                }
            }
            // A null ret after the dialog closes also becomes "".
            return ret ?? "";
        }

        /// <summary>
        /// 返回报文是否成功：retcode 为 "0"
        /// </summary>
        public static bool isSuccess(JObject json)
        {
            // retcode is compared as text, so both the string "0" and the number 0 count as
            // success; a null object or a missing retcode counts as failure.
            return json != null && json["retcode"] != null && json["retcode"].ToString() == "0";
        }

        /// <summary>
        /// 新的查询结果ID（queryresultid），服务端凭它查询同一请求的处理结果
        /// </summary>
        public static string GetSynQueryResultID()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 心跳测试
        /// </summary>
        public static bool IsHttpOnline()
        {
            return new UpdateDataBusiness().IsHttpOnline();
        }
        #endregion

        #region 数据上传
        /// <summary>
        /// 上传未上传的交班单（头和款项），成功后置 upflag
        /// </summary>
        public static void UploadHandOver()
        {
            try
            {
                IHandOverBusiness handOverBusiness = new HandOverBusiness();
                // Only the records GetUploadHandOver returns are sent, and an empty list ends the
                // call without a request.
                List<t_sale_obvinor> handOverList = handOverBusiness.GetUploadHandOver();
                if (handOverList == null || handOverList.Count <= 0)
                {
                    return;
                }
                // Flow ids are single-quoted and joined with commas, e.g. 'A1','A2', before
                // GetUploadHandOverFlow reads the matching detail rows.
                string flowids = string.Join(",", handOverList.Select(i => "'" + i.flowid + "'"));
                List<t_sale_obvinor_detail> flowList = handOverBusiness.GetUploadHandOverFlow(flowids);

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("data", JsonConvert.SerializeObject(handOverList));
                dic.Add("detaildata", JsonConvert.SerializeObject(flowList));
                // Headers go in data and details in detaildata, and they are posted with
                // Constants.UpdateDataTimeOut instead of the normal timeout.
                string result = ZMHttpRequest(Constants.SERVER_URL + "/cashrecon/uploadHandOver", dic, Constants.UpdateDataTimeOut);
                // An empty reply gets no further log here and leaves upflag unset, so the same
                // records are sent again on the next call.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                    if (isSuccess(json))
                    {
                        // upflag is set only after a success reply, using the unquoted ids of the
                        // uploaded headers, e.g. 5,6.
                        handOverBusiness.UpdateHandOverUpflag(string.Join(",", handOverList.Select(i => i.id)));
                    }
                    else
                    {
                        Log4NetService.NotesToFile("上传交班单失败:" + result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("上传交班单异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 上传操作日志
        /// </summary>
        public static void UpLoadOperLog(string menu, string text)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("menu", menu);
            dic.Add("content", text);
            dic.Add("operid", CommBusiness.GetLoginUserId());
            // opertime is the local clock, formatted to the second.
            dic.Add("opertime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            PostAndLog("/sys/operlog/insert", dic, "上传操作日志");
        }

        /// <summary>
        /// 上传修改过的服务器相关参数
        /// </summary>
        public static void UpdateServerParam(List<t_bi_parameter> paramList)
        {
            if (paramList == null || paramList.Count <= 0)
            {
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Only code and value are sent, e.g. [{"code":"X","value":"1"}].
            dic.Add("data", JsonConvert.SerializeObject(paramList.Select(i => new { i.code, i.value })));
            PostAndLog("/sys/parameter/update", dic, "上传服务器参数");
        }

        /// <summary>
        /// 日志上传完成后，回报服务器的上传请求id
        /// </summary>
        public static void UpdateServerUpLoadFlag(string id)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", id);
            PostAndLog("/sys/uploadlog/updateFlag", dic, "更新日志上传标志");
        }

        /// <summary>
        /// 发送请求，不看返回数据；返回不成功或出错时记日志（what + "失败"/"异常"）
        /// </summary>
        private static void PostAndLog(string path, Dictionary<string, string> dic, string what)
        {
            try
            {
                string result = ZMHttpRequest(Constants.SERVER_URL + path, dic);
                // An empty or unparsable reply, or one that is not a JSON object, is logged rather
                // than thrown, and callers get no result either way.
                JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                if (!isSuccess(json))
                {
                    Log4NetService.NotesToFile(what + "失败:" + result);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile(what + "异常:" + ex.Message);
            }
        }
        #endregion

        #region 下载
        /// <summary>
        /// OEMID 大于 0 时，下载 t_oem 中本 OEM 的记录并存入本地
        /// </summary>
        public static void CheckOEM()
        {
            if (OEMService.OEMID <= 0)
            {
                return;
            }
            try
            {
                // The t_oem list from CheckTableDown is searched for the record whose id equals
                // OEMID; if none matches, nothing is updated or reloaded.
                List<t_oem> list = new UpdateDataBusiness().CheckTableDown<t_oem>(false, "t_oem");
                t_oem model = list?.FirstOrDefault(i => i.id == OEMService.OEMID);
                if (model != null)
                {
                    OEMService.UpdateOEM(model);
                    OEMService.LoadOEM();
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("CheckOEM异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 读取服务器下发的支付插件等设置，交 CommBusiness.SetRegistByInfo 保存
        /// </summary>
        public static void UpdateRegistByInfo()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // plugins is one string holding a single-quoted list of setting names, and the
                // reply's data object is passed whole to SetRegistByInfo.
                dic.Add("plugins", "['payPlugin','payPlugin_taskkill','payPlugin_signature','payPlugin_setup','lepospayurl1','lepospayurl2','lepospayurl3','iPreventComgetdata','iUseHookEx','istopwxpay']");
                string result = ZMHttpRequest(Constants.SERVER_URL + "/plugins/get", dic);
                JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                // A data field that is missing or is not an object is ignored without a log entry.
                if (isSuccess(json) && json["data"] is JObject data)
                {
                    CommBusiness.SetRegistByInfo(data);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("UpdateRegistByInfo异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 数据总览
        /// </summary>
        public static BusinessResult getReport1()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("startdate", CommBusiness.startdate.ToString("yyyy-MM-dd HH:mm:ss"));
                dic.Add("enddate", CommBusiness.enddate.ToString("yyyy-MM-dd HH:mm:ss"));
                // Uses the wait-window request, so a cancelled wait gives an empty reply, which
                // ends in the default result below.
                string result = ZMHttpRequestLoading(Constants.SERVER_URL + "/daysum/firstPageData", dic);
                JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                if (isSuccess(json) && json["data"] != null)
                {
                    FirstPageDataViewDto dto = JsonConvert.DeserializeObject<FirstPageDataViewDto>(json["data"].ToString(), JsonSeriSetting);
                    return new BusinessResult(true, "", dto);
                }
                // A failure reply with retmsg passes that message on; anything else, exceptions
                // included, ends in the parameterless BusinessResult.
                if (json != null && json["retmsg"] != null)
                {
                    return new BusinessResult(false, json["retmsg"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("getReport1异常:" + ex.Message);
            }
            return new BusinessResult();
        }
        #endregion

        #region 版本
        /// <summary>
        /// 查询比 version 新的版本；没有可更新的版本时返回 null
        /// </summary>
        public static versioninfo CheckVersion(string version, string appid, string clienttype)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("vcode", version);
                dic.Add("appid", appid);
                dic.Add("clienttype", clienttype);
                string result = ZMHttpRequest(Constants.SERVER_URL + "/version/checkVersion", dic);
                JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                // HasValues is false for an empty object or array, so an empty data means no newer
                // version and null is returned.
                if (isSuccess(json) && json["data"] != null && json["data"].HasValues)
                {
                    return JsonConvert.DeserializeObject<versioninfo>(json["data"].ToString(), JsonSeriSetting);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("CheckVersion异常:" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// 全部版本更新记录：ArrayData[0] 正式版（isrelease 为 1），ArrayData[1] 体验版
        /// </summary>
        public static BusinessResult getAllVersion(string version, string appid)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("vcode", version);
                dic.Add("appid", appid);
                string result = ZMHttpRequest(Constants.SERVER_URL + "/version/getAllVersion", dic);
                JObject json = (JObject)JsonConvert.DeserializeObject(result, JsonSeriSetting);
                if (isSuccess(json))
                {
                    // A success reply with no data still succeeds, with two empty lists.
                    List<sys_version_Model> list = json["data"] == null || !json["data"].HasValues ? new List<sys_version_Model>()
                        : JsonConvert.DeserializeObject<List<sys_version_Model>>(json["data"].ToString(), JsonSeriSetting);
                    List<sys_version_Model> formalList = list.Where(i => i.isrelease == 1).ToList();
                    // Anything whose isrelease is not 1, such as 0 or 2, counts as a test build,
                    // e.g. isrelease values 1, 0, 1 give two formal entries and one test entry.
                    List<sys_version_Model> testList = list.Where(i => i.isrelease != 1).ToList();
                    return new BusinessResult(true, "", new object[] { formalList, testList });
                }
                if (json != null && json["retmsg"] != null)
                {
                    return new BusinessResult(false, json["retmsg"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("getAllVersion异常:" + ex.Message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 新版本下载完成后，登记本账号的版本
        /// </summary>
        public static void UpdateAccountVer(int vcode, string appid)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("vcode", vcode.ToString());
            dic.Add("appid", appid);
            // Failures are only logged, so the caller never learns that the registration failed.
            PostAndLog("/version/updateAccountVer", dic, "UpdateAccountVer");
        }
        #endregion
    }
}
