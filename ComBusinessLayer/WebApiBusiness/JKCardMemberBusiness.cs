/*
 * Wraps the server's card-member endpoints: a charge, a reversal that posts to the same pay
 * endpoint with a negated amount, and two member lookups that differ in search type and result
 * shape. Each method builds a dictionary of form fields, sends it through ClientSynBusiness,
 * parses the reply as a JObject, and turns the result into a BusinessResult. That result carries
 * success plus either the server's retmsg or an exception message. The charge is tied to the
 * reversal. When the charge reply is blank or anything throws, it starts a background thread that
 * calls OneCardMemberUnPay with the same member, payment and bill values. It still returns the
 * failure to its caller.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Web;
using System;
using System.Windows;
using Models.DtoModels;
using Models.ClientModels;

namespace ComBusinessLayer.WebApiBusiness
{
    public class JKCardMemberBusiness : IJKCardMemberBusiness
    {
        /// <summary>
        /// 一卡通会员消费付款接口
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult OneCardMemberPay(string vipid, string vipno, string payid,string payname,decimal payamt,string billno, string remark = "")
        {
            bool isSuccess = false;
            string retmsg = "";
            // Marks the charge outcome as unknown (no reply, or an exception). An explicit refusal
            // from the server leaves this false and triggers no reversal.
            bool isEmptyResult = false;
            try
            {
                // TimeSpan custom format of the time of day: 14:05:09.123 gives "140509123". It is
                // appended to the memo so charges made at different moments carry different memos.
                string formatTag = DateTime.Now.TimeOfDay.ToString("hhmmssfff");
                // Dictionary.Add throws on a repeated key. Inside this try, that would be caught
                // and would also trigger the reversal.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("vipid", vipid);
                dic.Add("vipno", vipno);
                dic.Add("payid", payid);
                dic.Add("payname", payname);
                // Operator fields come from the shared CommBusiness.systemParam. If SysUserModel
                // or StoreInfo is null here, the exception lands in the catch and counts as an
                // unknown outcome.
                dic.Add("saleid", CommBusiness.systemParam.SysUserModel.userid);
                dic.Add("salename", CommBusiness.systemParam.SysUserModel.name);
                dic.Add("billno", billno);
                dic.Add("payamt", payamt.ToString());
                // Example: store name " Shop1 " and remark "x" give "Shop1消费140509123,x"; with a
                // blank remark there is no comma part.
                string memo = CommBusiness.systemParam.StoreInfo.name.Trim() + "消费" + formatTag;
                if (!string.IsNullOrWhiteSpace(remark))
                {
                    memo = memo + "," + remark;
                }
                dic.Add("memo", memo);
                // Only the charge sends these two query-result fields; the reversal below omits
                // them.
                dic.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dic.Add("queryresulttims", "10");
                string responseBody = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/jk-card/pay.do", dic, "聚客一卡通会员扣款中，请耐心等待......", 0);
                if (!string.IsNullOrWhiteSpace(responseBody))
                {
                    // A reply that is not JSON, or is JSON but not an object, makes this throw.
                    // The catch then treats it as an unknown outcome and reverses.
                    JObject respJson = (JObject)JsonConvert.DeserializeObject(responseBody, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(respJson))
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        // If the refusal has no retmsg, indexing gives null and ToString throws.
                        // That case is also caught and reversed.
                        retmsg = respJson["retmsg"].ToString();
                    }
                }
                else
                {
                    isEmptyResult=true;
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
                // Any exception, even one raised after the request was sent, is treated as an
                // unknown outcome so a reversal is attempted.
                isEmptyResult = true;
            }
            if (isEmptyResult)
            {
                Log4NetService.NotesToFile("聚客一卡通会员付款接口返回空或异常，自动取消会员付款");
                // The reversal runs on its own thread, so this method returns without waiting. The
                // reversal's result is only logged inside OneCardMemberUnPay, and the closure
                // captures the original arguments.
                Thread thrPrint = new Thread(delegate ()
                {
                    OneCardMemberUnPay(vipid, vipno, payid, payname,payamt,billno);
                });
                thrPrint.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process alive on exit, so a pending
                // reversal can be cut off if the application closes.
                thrPrint.IsBackground = true;
                thrPrint.Start();
            }
            // An empty reply returns failure with a blank message, since retmsg is only set on a
            // refusal or an exception.
            return new BusinessResult(isSuccess, retmsg);
        }

        /// <summary>
        /// 一卡通会员取消消费付款接口
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult OneCardMemberUnPay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno)
        {
            bool isSuccess = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("vipid", vipid);
                dic.Add("vipno", vipno);
                dic.Add("payid", payid);
                dic.Add("payname", payname);
                dic.Add("saleid", CommBusiness.systemParam.SysUserModel.userid);
                dic.Add("salename", CommBusiness.systemParam.SysUserModel.name);
                // The amount is forced non-positive whatever sign the caller passes: 25.50 and
                // -25.50 both send "-25.50", and 0 sends "0".
                dic.Add("payamt", (Math.Abs(payamt) * (-1)).ToString());
                dic.Add("billno", billno);
                // Unlike the charge memo, this one has no time tag and no remark.
                string memo = CommBusiness.systemParam.StoreInfo.name.Trim() + "退款";
                dic.Add("memo", memo);
                string responseBody = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/jk-card/pay.do", dic, "聚客一卡通会员反结算中，请耐心等待......", 0);
                // An empty reply leaves isSuccess false with a blank retmsg; there is no retry.
                if (!string.IsNullOrWhiteSpace(responseBody))
                {
                    JObject respJson = (JObject)JsonConvert.DeserializeObject(responseBody, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(respJson))
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        retmsg = respJson["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            // The outcome is only logged, keyed by bill number and member number; callers get the
            // same result.
            if (isSuccess)
            {
                Log4NetService.NotesToFile(billno + "聚客一卡通会员[" + vipno + "]取消付款 成功 ");
            }
            else
            {
                Log4NetService.NotesToFile(billno + "聚客一卡通会员[" + vipno + "]取消付款 失败 " + retmsg);
            }
            return new BusinessResult(isSuccess, retmsg);
        }

        /// <summary>
        /// 获取一卡通会员列表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public BusinessResult GetOneCardMemberList(string code)
        {
            bool isSuccess = false;
            string retmsg = "";
            List<t_vip_infoDto> vipInfos = new List<t_vip_infoDto>();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("cond", code);
                // Sends the input as cond with searchtype "2"; GetOneCardMemberInfo sends "1".
                dic.Add("searchtype", "2");
                string responseBody = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/jk-card/getVipInfo.do", dic, "聚客一卡通会员查询中，请耐心等待......", 0);
                if (!string.IsNullOrWhiteSpace(responseBody))
                {
                    JObject respJson = (JObject)JsonConvert.DeserializeObject(responseBody, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(respJson))
                    {
                        // Success is set before the data check, so an absent or blank data field
                        // returns success with an empty list.
                        isSuccess = true;
                        if (respJson["data"] != null && !string.IsNullOrWhiteSpace(respJson["data"].ToString()))
                        {
                            vipInfos = JsonConvert.DeserializeObject<List<t_vip_infoDto>>(respJson["data"].ToString());
                        }
                    }
                    else
                    {
                        retmsg = respJson["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(isSuccess, retmsg, vipInfos);
        }

        /// <summary>
        /// 获取一卡通会员信息
        /// </summary>
        /// <param name="vipid"></param>
        /// <returns></returns>
        public BusinessResult GetOneCardMemberInfo(string vipid)
        {
            bool isSuccess = false;
            string retmsg = "";
            t_vip_infoDto vipInfos = null;
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("cond", vipid);
                dic.Add("searchtype", "1");
                // Uses ZMHttpRequest without the loading-message argument, unlike the other
                // methods here.
                string responseBody = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/jk-card/getVipInfo.do", dic, 0);
                if (!string.IsNullOrWhiteSpace(responseBody))
                {
                    JObject respJson = (JObject)JsonConvert.DeserializeObject(responseBody, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(respJson))
                    {
                        if (respJson["data"] != null && !string.IsNullOrWhiteSpace(respJson["data"].ToString()))
                        {
                            List<t_vip_infoDto> vipInfoList = JsonConvert.DeserializeObject<List<t_vip_infoDto>>(respJson["data"].ToString());
                            // Exactly one record is required. Zero or several leave isSuccess
                            // false with a blank retmsg and null data, even though the server
                            // reported success.
                            if (vipInfoList!=null && vipInfoList.Count() == 1)
                            {
                                isSuccess = true;
                                vipInfos = vipInfoList[0];
                            }
                        }
                    }
                    else
                    {
                        retmsg = respJson["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(isSuccess, retmsg,vipInfos);
        }

    }
}
