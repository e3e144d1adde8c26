/*
 * Wraps a payment gateway's upay v2 endpoints (scan-to-pay, refund, query, cancel and QR-code
 * precreate) and reports each outcome as a PaymentResult. Terminal number and key are read lazily
 * from CommBusiness.systemParam.StoreInfo into static fields. Each method hand-builds a JSON body,
 * signs it with MD5 over the body followed by the key, and passes terminal number and signature to
 * HttpUtils.httpPost with the body. Replies are read as an outer result_code that must be "200",
 * then biz_response.result_code and its data. Pay records its generated transaction number in a
 * shared static field returned by GetClientSNNew.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Text;

namespace ComBusinessLayer.WebApiBusiness.PayBusiness
{
    /// <summary>
    /// 收钱吧支付相关接口
    /// </summary>
    public class ShowQianBaBusiness
    {
        /// <summary>
        /// Cached terminal number, filled on the first non-blank read of StoreInfo and then kept
        /// for the life of the process.
        /// </summary>
        private static string TerminalSN = null;
        /// <summary>
        /// Cached terminal key. It is never placed in a request body and is used only to compute
        /// the MD5 signature.
        /// </summary>
        private static string TerminalKey = null;
        /// <summary>
        /// Transaction number from the most recent Pay call. It is shared process-wide, and
        /// Precreate does not update it.
        /// </summary>
        private static string ClientSNNew = null;

        /// <summary>
        /// 获取终端号
        /// </summary>
        /// <returns></returns>
        public static string GetTerminalSN()
        {
            // StoreInfo is re-read only while the cache is blank. A blank result is returned as is
            // and rejected by the callers' guards.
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
            // Follows the same fill-once rule as GetTerminalSN.
            if (string.IsNullOrWhiteSpace(TerminalKey))
            {
                TerminalKey = CommBusiness.systemParam.StoreInfo.terminalkey;
            }

            return TerminalKey;
        }       
        /// <summary>
        /// 收钱吧扫码下单
        /// </summary>
        /// <returns></returns>
        public static PaymentResult Pay(string client_sn, string total_amount, string dynamic_id,string subject,string payway)
        {
            // These locals hide the static fields of the same name, so the cache is never written
            // here.
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            // The key is required even though it is not sent, because without it no signature can
            // be made.
            if (string.IsNullOrWhiteSpace(TerminalSN) || string.IsNullOrWhiteSpace(TerminalKey))
            {
                result.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
                return result;
            }

            // Only a null or empty subject gets the default. A whitespace-only subject is sent as
            // is.
            if (string.IsNullOrEmpty(subject))
            {
                subject = "商品POS订单";
            }

            // For a code starting with "62", the caller's payway is replaced by "", which
            // JsonValue sends as an empty string field rather than leaving the field out.
            if (dynamic_id.StartsWith("62"))
            {
                payway = "";//支付方式。 支付宝传1，微信传2，京东钱包传8，银联传9，默认6,支持这只则不传值
            }

            // The caller's number gets the time of day as hours, minutes and seconds appended. For
            // example, "A100" at 09:05:07 becomes "A100_090507". Calls made within the same second
            // with the same client_sn collide.
            string clientSN = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");//交易号
            // Stored before sending, so the number is available through GetClientSNNew even if the
            // request fails.
            ClientSNNew = clientSN;

            // Every value, including total_amount, is written as a JSON string.
            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            jsonStringBuilder.Append(",\"client_sn\":" + JsonValue(clientSN));
            jsonStringBuilder.Append(",\"total_amount\":" + JsonValue(total_amount));
            jsonStringBuilder.Append(",\"dynamic_id\":" + JsonValue(dynamic_id));
            jsonStringBuilder.Append(",\"subject\":" + JsonValue(subject));
            jsonStringBuilder.Append(",\"operator\":" + JsonValue(operatorName));
            jsonStringBuilder.Append(",\"payway\":" + JsonValue(payway));
            jsonStringBuilder.Append("}");

            string url = Constants.ShouQianBa_URI + "/upay/v2/pay";
            string data = jsonStringBuilder.ToString();
            // The signature covers exactly this body followed by the key. Any change to data after
            // this line would make it disagree with what is sent.
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);
            
            try
            {
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Pay【URI=" + url + " " + data + "】");
                
                // Unlike the other gateway class, the terminal number and signature are passed as
                // the two extra arguments instead of empty strings.
                string newStr = HttpUtils.httpPost(url, data, TerminalSN, validateStr,30);
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Pay返回：" + newStr);
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    result.ResultCode = jsonDataMain["result_code"].ToString();//返回结果码

                    if ("200".Equals(result.ResultCode))//如果返回成功
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//返回数据
                        // ResultCode is overwritten with the inner code, so on failure the caller
                        // sees the gateway's business code rather than "200".
                        result.ResultCode = biz_response["result_code"].ToString();//返回数据数据结果码
                        // Only PAY_SUCCESS counts. Any other inner code is returned as a failure
                        // carrying that code's error_code and error_message; one without an
                        // error_code leaves the outcome unknown.
                        if ("PAY_SUCCESS".Equals(result.ResultCode)) //如果支付成功
                        {
                            result.Success = true;
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());
                            result.Message = Constants.PaySuccessfully;
                            result.PaymentNo = jsonData["trade_no"].ToString();//第三方返回的支付编号
                            result.OrderNo = jsonData["sn"].ToString();//收钱吧返回的订单号
                            result.ClientSN = jsonData["client_sn"].ToString();//交易号
                        }
                        else if (biz_response["error_code"] == null)
                        {
                            // Flagged like a network failure, so the caller queries the outcome.
                            result.IsWebException = true;
                        }
                        else//如果返回值异常，则根据返回的错误代码，进行相应处理
                        {
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        // On an outer failure, ErrorCode comes from the top-level error_code
                        // field, not from result_code.
                        result.ErrorCode = jsonDataMain["error_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
                else
                {
                    // A blank reply is flagged like a network failure, so the caller treats the
                    // outcome as unknown.
                    result.IsWebException = true;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The message for a network error is the exception text.
                result.IsWebException = true;
                result.Message = ex.Message;
                Log4NetService.NotesToFile("ShowQianBaBusiness.Pay WebException " + ex.ToString());
            }
            catch (Exception ex)
            {
                // Other exceptions only set Message. There is no IsException flag here, so such a
                // failure looks like an ordinary decline with Success false.
                result.Message = ex.Message;
                Log4NetService.NotesToFile("ShowQianBaBusiness.Pay " + ex.ToString());
            }

            // ClientSNCheck holds the number that was sent on every path after the guards, even
            // when the reply gave no client_sn.
            result.ClientSNCheck = clientSN;

            return result;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="refund_request_no"></param>
        /// <param name="refund_amount"></param>
        /// <returns></returns>
        public static PaymentResult Refund(string sn,string refund_request_no,string refund_amount)
        {
            // The refund request number comes from the caller, so a retry with the same number
            // refers to the same refund on the gateway side.
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            // Both credentials must be non-blank, since the key is needed for the signature.
            if (string.IsNullOrWhiteSpace(TerminalSN) || string.IsNullOrWhiteSpace(TerminalKey))
            {
                result.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
                return result;
            }

            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            jsonStringBuilder.Append(",\"sn\":" + JsonValue(sn));
            jsonStringBuilder.Append(",\"refund_request_no\":" + JsonValue(refund_request_no));
            jsonStringBuilder.Append(",\"refund_amount\":" + JsonValue(refund_amount));
            jsonStringBuilder.Append(",\"operator\":" + JsonValue(operatorName));
            jsonStringBuilder.Append("}");

            string data = jsonStringBuilder.ToString();
            // This is signed the same way as Pay: MD5 over the body text followed by the key.
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);

            string url = Constants.ShouQianBa_URI + "/upay/v2/refund";

            try
            {
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Refund【URI=" + url + " " + data + "】");
                
                string newStr = HttpUtils.httpPost(url, data, TerminalSN, validateStr, 30);
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Refund返回：" + newStr);
                // A blank reply leaves Success false without any network flag, unlike Pay.
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    result.ResultCode = jsonDataMain["result_code"].ToString();//返回结果码
                    if ("200".Equals(result.ResultCode))//如果返回成功
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//返回数据
                        result.ResultCode = biz_response["result_code"].ToString();//返回数据结果码
                        // A refund still in progress also counts as success. The caller can tell
                        // the two cases apart by ResultCode, which now holds the inner code.
                        if ("REFUND_SUCCESS".Equals(result.ResultCode) || "REFUND_IN_PROGRESS".Equals(result.ResultCode)) //如果返回退款成功
                        {
                            result.Success = true;
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());

                            result.Message = "退款成功";
                            result.PaymentNo = jsonData["trade_no"].ToString();//第三方返回的支付编号
                            result.OrderNo = jsonData["sn"].ToString();
                            // The refund channel is taken from the reply's payway field.
                            result.PayWay = jsonData["payway"].ToString();//退款渠道
                            // RefundOrderNo and PaymentNo are both filled from the same trade_no
                            // field.
                            result.RefundOrderNo = jsonData["trade_no"].ToString();//退款方退款流水号
                        }
                        else//如果返回值异常，则根据返回的错误代码，进行相应处理
                        {
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        result.ErrorCode = jsonDataMain["error_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // All exceptions, network errors included, end here and only set Message.
                result.Message = ex.Message;
                Log4NetService.NotesToFile("ShowQianBaBusiness.Refund " + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="client_sn"></param>
        /// <returns></returns>
        public static PaymentResult Query(string sn,string client_sn)
        {
            // There is no credential guard, so a blank key yields a signature over the body alone
            // and a blank terminal number is sent as "".
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();


            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            // A non-blank sn wins, and client_sn is used only when sn is blank.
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
            // The signature covers whichever identifier was chosen, so the body must stay exactly
            // as built.
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            string url = Constants.ShouQianBa_URI + "/upay/v2/query";

            try
            {
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Query【URI=" + url + " " + data + "】");
                
                string newStr = HttpUtils.httpPost(url, data, TerminalSN, validateStr, 30);
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Query返回：" + newStr);
                // A blank reply leaves Success false with an empty Message.
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    result.ResultCode = jsonDataMain["result_code"].ToString();//返回结果码
                    if ("200".Equals(result.ResultCode))//如果返回成功
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//返回数据
                        // ResultCode now holds the inner code, which for a query says whether the
                        // lookup worked.
                        result.ResultCode = biz_response["result_code"].ToString();//返回数据结果码
                        // Only an exact "SUCCESS" is accepted, not PAY_SUCCESS. The payment's own
                        // state is left in Status and OrderStatus for the caller to judge.
                        if ("SUCCESS".Equals(result.ResultCode))//如果返回成功
                        {
                            result.Success = true;
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());

                            result.OrderNo = jsonData["sn"].ToString();
                            result.Status = jsonData["status"].ToString();
                            result.OrderStatus = jsonData["order_status"].ToString();//SUCCESS成功
                                                                                     /*PAID 已支付 服务端会依据支付平台返回结果推出该状态，商户应用端可以依据此状态判定为可提供服务。 
                                                                                      * REFUNDING 退款中 调用了退款接口且未撤销成功，商户应用端可以依据此状态继续调撤销，直到该状态变为已退款。
                                                                                      * FULLY_REFUNDED 已退款
                                                                                      */
                            result.ClientSN = jsonData["client_sn"].ToString();
                            // Error fields are copied even on success, so Message can carry
                            // gateway text while Success is true.
                            if (biz_response["error_code"] != null && !string.IsNullOrWhiteSpace(biz_response["error_code"].ToString()))
                            {
                                result.ErrorCode = biz_response["error_code"].ToString();
                            }
                            if (biz_response["error_message"] != null && !string.IsNullOrWhiteSpace(biz_response["error_message"].ToString()))
                            {
                                result.Message = biz_response["error_message"].ToString();
                            }
                        }
                        else//如果返回支付失败，则根据返回的错误代码，进行相应处理
                        {
                            // Here error_code and error_message must both be present. If either is
                            // absent, ToString throws and the catch reports the exception text.
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        result.ErrorCode = jsonDataMain["error_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions of every kind only set Message, with no flags.
                result.Message = ex.Message;
                Log4NetService.NotesToFile("ShowQianBaBusiness.Query " + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// 支付撤销交易 服务端接口 /upay/{service_version}/cancel
        /// 在交易处理发生异常，进入未知状态 REQUEST_INVOKE_ERROR的时候。
        /// 服务器没有收到回调，同时没及时主动查询结果的，客户端无法查询交易结果时，需要主动调用撤销接口。
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="client_sn"></param>
        /// <returns></returns>
        public static PaymentResult Cancel(string sn, string client_sn)
        {
            // As in Query, no credential guard runs before the request is signed and sent.
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();


            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            // The order is identified by sn when it is given, otherwise by the caller's client_sn.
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
            // The signature uses the same body-plus-key MD5 scheme as the other calls.
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            string url = Constants.ShouQianBa_URI + "/upay/v2/cancel";


            try
            {
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Cancel【URI=" + url + " " + data + "】");
                
                string newStr = HttpUtils.httpPost(url, data, TerminalSN, validateStr, 30);
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Cancel返回：" + newStr);
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    result.ResultCode = jsonDataMain["result_code"].ToString();//返回结果码
                    if ("200".Equals(result.ResultCode))//如果返回成功
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//返回数据
                        result.ResultCode = biz_response["result_code"].ToString();//返回数据结果码
                        // This is a substring test, so "SUCCESS" and any inner code that contains
                        // it count as a successful cancel.
                        if (result.ResultCode.Contains("SUCCESS"))//如果返回成功
                        {
                            result.Success = true;
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());

                            // On success the order number and its current status are returned so
                            // the caller can confirm the cancel.
                            result.Message = "自动撤单成功";
                            result.OrderNo = jsonData["sn"].ToString();
                            result.OrderStatus = jsonData["order_status"].ToString();
                        }
                        else//如果返回值异常，则根据返回的错误代码，进行相应处理
                        {
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        // An outer failure takes its code and text from the top-level error
                        // fields.
                        result.ErrorCode = jsonDataMain["error_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // All exceptions only set Message.
                result.Message = ex.Message;
                Log4NetService.NotesToFile("ShowQianBaBusiness.Cancel " + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// 资金类交易-预下单
        ///该接口用于创建商户订单，获取二维码图片，商户生成二维码后，需要用户扫描二维码进行支付。
        /// </summary>
        /// <returns></returns>
        public static PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway)
        {
            // The URL is built before the guard, but nothing is sent when the credentials are
            // blank.
            string url = Constants.ShouQianBa_URI + "/upay/v2/precreate";
            string TerminalSN = GetTerminalSN();
            string TerminalKey = GetTerminalKey();
            string operatorName = CommBusiness.GetLoginUserCode();

            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            // Both credentials must be non-blank, since the key signs the request.
            if (string.IsNullOrWhiteSpace(TerminalSN) || string.IsNullOrWhiteSpace(TerminalKey))
            {
                result.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
                return result;
            }

            // Only a null or empty subject gets the default text.
            if (string.IsNullOrEmpty(subject))
            {
                subject = "商品POS订单";
            }

            // The number uses the same time-of-day suffix as Pay, but it is not stored in
            // ClientSNNew. The caller gets it back from the reply as ClientSN.
            string clientSN = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");

            StringBuilder jsonStringBuilder = new StringBuilder();
            jsonStringBuilder.Append("{");
            jsonStringBuilder.Append("\"terminal_sn\":" + JsonValue(TerminalSN));
            jsonStringBuilder.Append(",\"client_sn\":" + JsonValue(clientSN));
            jsonStringBuilder.Append(",\"total_amount\":" + JsonValue(total_amount));
            jsonStringBuilder.Append(",\"subject\":" + JsonValue(subject));
            jsonStringBuilder.Append(",\"operator\":" + JsonValue(operatorName));
            // payway is sent exactly as given, since there is no dynamic code to override it.
            jsonStringBuilder.Append(",\"payway\":" + JsonValue(payway));
            jsonStringBuilder.Append("}");
            
            string data = jsonStringBuilder.ToString();
            string validateStr = EncryptionUtils.Md5(data + TerminalKey);

            try
            {
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Precreate【URI=" + url + " " + data + "】");
                
                string newStr = HttpUtils.httpPost(url, data, TerminalSN, validateStr, 30);
                Log4NetService.NotesToFile("调用ShowQianBaBusiness.Precreate返回：" + newStr);
                if (!string.IsNullOrWhiteSpace(newStr))
                {
                    JObject jsonDataMain = (JObject)JsonConvert.DeserializeObject(newStr);

                    // ResultCode first holds the outer code and is replaced by the inner one when
                    // the outer code is "200".
                    result.ResultCode = jsonDataMain["result_code"].ToString();//返回结果码

                    if ("200".Equals(result.ResultCode))//如果返回成功
                    {
                        JObject biz_response = (JObject)JsonConvert.DeserializeObject(jsonDataMain["biz_response"].ToString());//返回数据
                        result.ResultCode = biz_response["result_code"].ToString();//返回数据数据结果码
                        // This is a substring test on the inner code: any code containing
                        // "SUCCESS" is treated as a created order.
                        if (result.ResultCode.Contains("SUCCESS"))//如果SUCCESS，表示调用接口成功
                        {
                            result.Success = true;
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(biz_response["data"].ToString());

                            result.Message = "预下单成功";
                            result.PaymentNo = jsonData["trade_no"].ToString();//第三方返回的支付编号
                            result.OrderNo = jsonData["sn"].ToString();//收钱吧返回的订单号
                            result.OrderStatus = jsonData["order_status"].ToString();//订单状态PAYING、PAID、REFUNDING、PART_REFUNDED、FULLY_REFUNDED、PAY_FAILED。
                                                                                     //PAYING 支付中 服务端会依据第三方支付平台返回结果推出该状态，商户应用端可以暂时不关心支付中的状态。 
                                                                                     //PAID 已支付 服务端会依据支付平台返回结果推出该状态，商户应用端可以依据此状态判定为可提供服务。 
                                                                                     //REFUNDING 退款中 调用了退款接口且未撤销成功，商户应用端可以依据此状态继续调撤销，直到该状态变为已退款。 
                                                                                     //PART_REFUNDED 部分退款 商户应用端可以依据此状态判定为已退款 
                                                                                     //FULLY_REFUNDED 已退款 商户应用端可以依据此状态判定为已退款 
                                                                                     //PAY_FAILED 支付失败 商户应用端可以依据此状态判定为支付失败
                            result.QrCode = jsonData["qr_code"].ToString();//二维码内容
                            result.PayWay = jsonData["payway"].ToString();
                            result.ClientSN = jsonData["client_sn"].ToString();//交易号
                        }
                        else
                        {
                            result.ErrorCode = biz_response["error_code"].ToString();
                            result.Message = biz_response["error_message"].ToString();
                        }
                    }
                    else
                    {
                        result.ErrorCode = jsonDataMain["error_code"].ToString();
                        result.Message = jsonDataMain["error_message"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. Message stays "", so the caller sees a failure with
                // no text.
                Log4NetService.NotesToFile("ShowQianBaBusiness.Precreate " + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns the number from the latest Pay call, or null if Pay has not run in this process.
        /// </summary>
        public static string GetClientSNNew()
        {
            return ClientSNNew;
        }

        /// <summary>
        /// Produces a quoted, escaped JSON string literal, with null sent as an empty string. This
        /// keeps the hand-built bodies valid when a value contains quotes or backslashes.
        /// </summary>
        private static string JsonValue(string value)
        {
            return JsonConvert.ToString(value ?? "");
        }
    }
}
