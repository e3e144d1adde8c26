/*
 * Wraps a payment gateway's pay, query and refund HTTP endpoints and reports each outcome as a
 * PaymentResult. The terminal number and key are read lazily from
 * CommBusiness.systemParam.StoreInfo and cached in static fields, and every request sends them in
 * its JSON body. Replies are read as an outer result_code (or code, for Refund) and, for pay and
 * query, an inner biz_response with its own result_code and data. Pay also stores its generated
 * transaction number in shared static state, which GetClientSNNew returns. Errors raised by the
 * HTTP call or while reading the reply are caught and turned into result flags and messages.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;

namespace ComBusinessLayer.WebApiBusiness.PayBusiness
{
    /// <summary>
    /// 卖了个萌支付相关接口
    /// </summary>
    public class LANVOVEXPayBusiness
    {
        /// <summary>
        /// Cached terminal number. It is filled on the first call that finds a non-blank value in
        /// StoreInfo and is not re-read afterwards, so a later change to StoreInfo is not seen by
        /// this process.
        /// </summary>
        private static string TerminalSN = null;
        /// <summary>
        /// Cached terminal key. It follows the same lazy, fill-once rule as the terminal number.
        /// </summary>
        private static string TerminalKey = null;
        /// <summary>
        /// Transaction number built by the most recent Pay call in the whole process. It is shared
        /// by all callers, so two overlapping Pay calls overwrite each other's value.
        /// </summary>
        private static string ClientSNNew = null;

        /// <summary>
        /// 获取终端号
        /// </summary>
        /// <returns></returns>
        public static string GetTerminalSN()
        {
            // StoreInfo is consulted only while the cache is null, empty or whitespace. If
            // StoreInfo is still blank, the blank value is returned and the callers' guards reject
            // it.
            if (string.IsNullOrWhiteSpace(TerminalSN))
            {
                TerminalSN = CommBusiness.systemParam.StoreInfo.terminalsn;
            }

            return TerminalSN;
        }
        /// <summary>
        /// 获取终端密钥
        /// </summary>
        /// <returns></returns>
        public static string GetTerminalKey()
        {
            if (string.IsNullOrWhiteSpace(TerminalKey))
            {
                TerminalKey = CommBusiness.systemParam.StoreInfo.terminalkey;
            }

            return TerminalKey;
        }
        /// <summary>
        /// 下单
        /// </summary>
        /// <returns></returns>
        public static PaymentResult Pay(string client_sn, string total_amount, string dynamic_id,ObservableCollection<RoomDetailsDto> detailList)
        {
            // These locals hide the static fields of the same name, so nothing in this method
            // writes to the cache.
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";
            // Both credentials must be non-blank before anything is built or sent. Query has no
            // such guard.
            if (string.IsNullOrWhiteSpace(TerminalSN) || string.IsNullOrWhiteSpace(TerminalKey))
            {
                result.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
                return result;
            }

            string goods_detail = "";
            List<Dictionary<object, object>> goodsList = new List<Dictionary<object, object>>();
            // With a null or empty list, goods_detail stays "" and is still sent as an empty
            // string field.
            if (detailList != null && detailList.Count()>0)
            {
                foreach(var room in detailList)
                {
                    Dictionary<object, object> goodsItem = new Dictionary<object, object>();
                    goodsItem.Add("barcode", "");
                    goodsItem.Add("name", room.Name.Trim());
                    goodsItem.Add("qty", room.Count);
                    // Price is sent in integer cents: it is rounded to two decimals, multiplied by
                    // 100, then truncated by the cast. For example, 12.5 becomes 12.50 and then
                    // 1250.
                    goodsItem.Add("price", (int)(Math.Round(room.ActualPrice,2)*100));

                    goodsList.Add(goodsItem);
                }

                // goods_detail is kept as a serialized string, so the outer request carries the
                // goods list as an escaped JSON string, not as a nested array.
                goods_detail = JsonConvert.SerializeObject(goodsList);
            }

            // The caller's number is suffixed with the time of day as hours, minutes and seconds.
            // For example, "A100" at 14:30:05 becomes "A100_143005". Two calls with the same
            // client_sn in the same second therefore produce the same number.
            string clientSN = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");//交易号
            // Recorded before the request is sent, so GetClientSNNew returns this number even when
            // the call later fails.
            ClientSNNew = clientSN;

            Dictionary<object, object> dic = new Dictionary<object, object>();
            dic.Add("terminal_sn", TerminalSN);
            dic.Add("terminal_key", TerminalKey);
            dic.Add("client_sn", clientSN);
            // The amount must be an integer string and is sent as a JSON number. This conversion
            // runs before the try block, so non-numeric text throws to the caller instead of being
            // reported in the result.
            dic.Add("total_amount", Convert.ToInt32(total_amount));
            dic.Add("dynamic_id", dynamic_id);
            dic.Add("operator", operatorName);
            dic.Add("goods_detail", goods_detail);


            string url = Constants.LANVOVEXPay_URI + "/cpay/pay";
            // Unlike Query and Refund, this body is serialized by Json.NET from the dictionary, so
            // keys appear in insertion order and numbers stay unquoted.
            string data = JsonConvert.SerializeObject(dic);
            string validateStr = EncryptionUtils.Md5(data);

            try
            {
                Log4NetService.NotesToFile("调用MLYPayBusiness.Pay【URI="+url+","+ TerminalSN + "," + clientSN + "," + total_amount +"】");
                
                // The two empty string arguments mean the terminal number and key reach the
                // gateway only inside the body.
                string newStr = HttpUtils.httpPost(url, data,"","",30);
                Log4NetService.NotesToFile("调用MLYPayBusiness.Pay返回：" + newStr);
                // A blank reply is flagged like a network failure, so the caller treats the
                // payment outcome as unknown.
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    // If result_code is missing, the indexer yields null and ToString throws. The
                    // general catch then marks the result with IsException.
                    result.ResultCode = jsonDataMain["result_code"].ToString();
                    // The outer 200 marks the charge successful unless the inner biz_response code
                    // reports a failed or pending payment.
                    if ("200".Equals(result.ResultCode))
                    {
                        // biz_response is re-parsed from its own text before its fields are read.
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//下单
                        string bizCode = (string)biz_response["result_code"];
                        // A missing inner result_code counts as success, just like SUCCESS and
                        // PAY_SUCCESS. Every other inner value takes the failure branch.
                        if (bizCode == null || "SUCCESS".Equals(bizCode) || "PAY_SUCCESS".Equals(bizCode))
                        {
                            // Success is set only after trade_no and sn have been read.
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());
                            result.PaymentNo = jsonData["trade_no"].ToString();
                            result.OrderNo = jsonData["sn"].ToString();
                            result.ClientSN = clientSN;
                            result.Message = Constants.PaySuccessfully;
                            result.Success = true;
                        }
                        else
                        {
                            // The string casts give null for absent fields, and Message then falls
                            // back to "".
                            result.ErrorCode = (string)biz_response["error_code"];
                            result.Message = (string)biz_response["error_message"] ?? "";
                        }
                    }
                    else
                    {
                        // On an outer failure, ErrorCode repeats the outer result_code and the
                        // text comes from the top-level error_message.
                        result.ErrorCode = jsonDataMain["result_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
                else
                {
                    result.IsWebException=true;
                }
            }
            catch (WebException ex)
            {
                result.IsWebException = true;
                result.Message = ex.Message;
                // A connection failure is recognised by the English exception text alone. A
                // differently worded message leaves IsConnectServerFail false.
                if (result.Message.Contains("Unable to connect to the remote server"))
                {
                    result.IsConnectServerFail = true;
                }

                Log4NetService.NotesToFile("LANVOVEXPayBusiness.PayBarcode WebException " + ex.Status.ToString() + " " + ex.ToString());
            }
            catch (Exception ex)
            {
                // Any other exception sets IsException rather than IsWebException, which lets the
                // caller tell a parsing or logic error apart from a network error.
                result.IsException = true;
                result.Message = ex.Message;
                Log4NetService.NotesToFile("LANVOVEXPayBusiness.Pay " + ex.ToString());
            }

            // ClientSNCheck is set on every path through the try, including failures, whereas
            // ClientSN is filled only on success. It stays unset when the credential guard returns
            // early.
            result.ClientSNCheck = clientSN;

            return result;
        }

        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static PaymentResult Query(string sn,string client_sn)
        {
            // There is no credential guard here, so blank values are sent as empty strings.
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();
            
            // The body is assembled by hand. Each value goes through JsonValue for quoting and
            // escaping, so every field is a JSON string.
            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            jsonStringBuilder.Append(",\"terminal_key\":" + JsonValue(TerminalKey));
            // A non-blank sn wins. client_sn is sent only when sn is blank, and the two are never
            // sent together.
            if (!string.IsNullOrWhiteSpace(sn))
            {
                jsonStringBuilder.Append(",\"sn\":" + JsonValue(sn));
            }
            else
            {
                jsonStringBuilder.Append(",\"client_sn\":" + JsonValue(client_sn));
            }
            jsonStringBuilder.Append("}");

            string data = jsonStringBuilder.ToString();
            string validateStr = EncryptionUtils.Md5(data+ TerminalKey);

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            string url = Constants.LANVOVEXPay_URI + "/cpay/query";

            try
            {
                Log4NetService.NotesToFile("调用MLYPayBusiness.Query【URI="+ url + "," + sn + "," + client_sn + "】");
                
                // This uses the same call shape as Pay, with the credentials carried only in the
                // body.
                string newStr = HttpUtils.httpPost(url, data,"","",30);
                Log4NetService.NotesToFile("调用MLYPayBusiness.Query返回：" + newStr);
                // A blank reply leaves Success false and Message empty. Unlike Pay, it sets no
                // IsWebException flag.
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    result.ResultCode = jsonDataMain["result_code"].ToString();//查询成功与否
                    if ("200".Equals(result.ResultCode))
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//查询返回数据

                        // ResultCode is overwritten with the inner code, so the caller sees values
                        // such as "SUCCESS" instead of "200".
                        result.ResultCode = biz_response["result_code"].ToString();//交易是否成功
                        /*
                         *  SUCCESS/FAIL 成功／失败
                            USERPAYING 等待用户付款)
                            PAY_ERROR 支付失败(支付异常，如订单已过期或者银行返回失败等)
                            USER_CANCEL 用户取消
                            BLACKLIST_CANCEL 交易被拉入黑名单取消
                            REFUND 转入退款
                         */
                        if ("SUCCESS".Equals(result.ResultCode) || "PAY_SUCCESS".Equals(result.ResultCode))
                        {
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());

                            result.OrderNo = jsonData["sn"].ToString();
                            // Optional fields are null-checked, so a reply without them still
                            // succeeds. trade_no and sn are required, and their absence lands in
                            // the catch with Success still false.
                            if (jsonData["status"] != null && !string.IsNullOrWhiteSpace(jsonData["status"].ToString()))
                            {
                                result.Status = jsonData["status"].ToString();//支付成功的交易总状态
                            }
                            if (jsonData["order_status"] != null && !string.IsNullOrWhiteSpace(jsonData["order_status"].ToString()))
                            {
                                result.OrderStatus = jsonData["order_status"].ToString();//交易状态(SUCCESS成功 FAIL失败USERPAYING等待用户付款)
                            }
                            if (jsonData["client_sn"] != null && !string.IsNullOrWhiteSpace(jsonData["client_sn"].ToString()))
                            {
                                result.ClientSN = jsonData["client_sn"].ToString();//交易编号
                            }

                            result.PaymentNo = jsonData["trade_no"].ToString();//第三方返回的支付编号
                            result.Success = true;

                            // Error fields from biz_response are copied even on success, so
                            // Message can hold error text while Success is true.
                            if (biz_response["error_code"] != null && !string.IsNullOrWhiteSpace(biz_response["error_code"].ToString()))
                            {
                                result.ErrorCode = biz_response["error_code"].ToString();
                            }
                            if (biz_response["error_message"] != null && !string.IsNullOrWhiteSpace(biz_response["error_message"].ToString()))
                            {
                                result.Message = biz_response["error_message"].ToString();
                            }
                        }
                        else
                        {
                            // In this branch error_code and error_message are required. If either
                            // is missing, ToString throws and the catch puts the exception text in
                            // Message.
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        result.ErrorCode = jsonDataMain["result_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including network errors, lands here. No flags are set, so the
                // caller sees only Success false and the message.
                result.Message = ex.Message;
                Log4NetService.NotesToFile("LANVOVEXPayBusiness.Query " + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="total_amount"></param>
        /// <param name="payway"></param>
        /// <param name="original_total_fee"></param>
        /// <returns></returns>
        public static PaymentResult Refund(string sn,string total_amount, int payway, string original_total_fee)
        {
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            // Both credentials must be non-blank before a refund is attempted.
            if (string.IsNullOrWhiteSpace(TerminalSN) || string.IsNullOrWhiteSpace(TerminalKey))
            {
                result.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
                return result;
            }

            // A new refund number is generated on every call, so a retried refund is sent under a
            // different number.
            string refund_request_no = GetMerchantRefundId();//退款流水号
            
            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            jsonStringBuilder.Append(",\"terminal_key\":" + JsonValue(TerminalKey));
            jsonStringBuilder.Append(",\"out_trade_no\":" + JsonValue(sn));
            jsonStringBuilder.Append(",\"refund_order_id\":" + JsonValue(refund_request_no));
            // Amounts and payway are sent as quoted JSON strings here, whereas Pay sends
            // total_amount as a number.
            jsonStringBuilder.Append(",\"total_amount\":" + JsonValue(total_amount));
            jsonStringBuilder.Append(",\"original_total_fee\":" + JsonValue(original_total_fee));
            jsonStringBuilder.Append(",\"payway\":" + JsonValue(payway.ToString()));
            jsonStringBuilder.Append("}");

            string data = jsonStringBuilder.ToString();
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);
            
            string url = Constants.LANVOVEXPay_URI + "/cpay/refund";

            try
            {
                Log4NetService.NotesToFile("调用MLYPayBusiness.Refund【URI=" + url + "," + sn + "," + refund_request_no + "," + total_amount + "," + original_total_fee + "】");
                
                string newStr = HttpUtils.httpPost(url, data,"","",30);
                Log4NetService.NotesToFile("调用MLYPayBusiness.Refund返回：" + newStr);
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);
                    // The refund reply is read from "code" and "msg" rather than result_code and
                    // error_message. Success depends on code being "200" alone, with no inner
                    // response checked.
                    result.ResultCode = jsonDataMain["code"].ToString();

                    if ("200".Equals(result.ResultCode))
                    {
                        result.Success = true;
                        // Only a fixed message is returned; no payment or refund numbers are taken
                        // from the reply.
                        result.Message = "退款成功";
                        
                    }
                    else
                    {
                        result.ErrorCode = jsonDataMain["code"].ToString();
                        result.Message = jsonDataMain["msg"].ToString();
                    }
                }
            }
            catch (WebException ex)
            {
                // Network errors set IsWebException. A blank reply, by contrast, leaves every flag
                // unset and Success false.
                result.IsWebException = true;
                result.Message = ex.Message;
                Log4NetService.NotesToFile("LANVOVEXPayBusiness.Refund WebException " + ex.Status.ToString() + " " + ex.ToString());
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                Log4NetService.NotesToFile("LANVOVEXPayBusiness.Refund " + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns the number from the latest Pay call made from any caller, or null before the
        /// first Pay.
        /// </summary>
        public static string GetClientSNNew()
        {
            return ClientSNNew;
        }

        public static string GetMerchantRefundId()
        {
            // Built from the machine number, a 15-digit timestamp down to milliseconds, and 12
            // random characters from CommBusiness.
            return CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMddHHmmssfff") + CommBusiness.GetRandomString(12);
        }

        /// <summary>
        /// JsonConvert.ToString wraps the text in double quotes and escapes it as a JSON string
        /// literal. null becomes an empty quoted string, and a"b becomes "a\"b".
        /// </summary>
        private static string JsonValue(string value)
        {
            return JsonConvert.ToString(value ?? "");
        }
    }
}
