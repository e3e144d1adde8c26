/*
 * Builds signed form requests for a payment gateway (closing orders, QR-code and barcode payments,
 * order queries, refunds and refund queries) and turns the gateway's XML replies into
 * PaymentResult objects. Each request method follows the same path: gather the store's terminal
 * number and a 32-character nonce into a dictionary, sign it with GetSign using the cached
 * terminal key, add the sign, post to the currently selected LeshaURI, then read resp_code and
 * result_code from the reply. Endpoint, key, device id and the last barcode order number live in
 * static fields shared by all calls. InitServeType should run before any request, because until it
 * does every call goes to the default LeshaURI.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Xml;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Static gateway client: it keeps no per-instance state, and every member works through the
    /// shared static fields and CommBusiness.systemParam.
    /// </summary>
    public class LeshuaBusiness
    {
        /// <summary>
        /// 获取乐刷接口完整地址
        /// </summary>
        /// <returns></returns>
        public static string GetLePosPayURL1()
        {
            // Returns the cached URL once it is non-blank; otherwise it tries the stored parameter
            // and then the built-in LeshaURI_CT, so the parameter table is read only until a
            // usable value is found.
            if (String.IsNullOrWhiteSpace(lepospayurl1))
            {
                // Store id 0 and an empty third argument ask for the global parameter stored under
                // Constants.LePosPayURL1; a missing row leaves the cache blank for the fallback
                // below.
                t_bi_parameter parameter = paramBusiness.GetParameter(0, Constants.LePosPayURL1, "");
                if (parameter != null)
                {
                    lepospayurl1 = parameter.value;
                }
            }
            #region 获取线上地址
            // Also covers a parameter row whose value is empty or whitespace, so a blank setting
            // never becomes the endpoint.
            if (String.IsNullOrWhiteSpace(lepospayurl1))
            {
                lepospayurl1 = LeshaURI_CT;
            }
            #endregion
            return lepospayurl1;
        }

        /// <summary>
        /// 获取乐刷接口完整地址
        /// </summary>
        /// <returns></returns>
        public static string GetLePosPayURL2()
        {
            // Same lookup-then-fallback order as GetLePosPayURL1, but it uses
            // Constants.LePosPayURL2, caches the result in lepospayurl2 and falls back to
            // LeshaURI_MOB.
            if (String.IsNullOrWhiteSpace(lepospayurl2))
            {
                t_bi_parameter parameter = paramBusiness.GetParameter(0, Constants.LePosPayURL2, "");
                if (parameter != null)
                {
                    lepospayurl2 = parameter.value;
                }
            }
            #region 获取线上地址
            if (String.IsNullOrWhiteSpace(lepospayurl2))
            {
                lepospayurl2 = LeshaURI_MOB;
            }
            #endregion
            return lepospayurl2;
        }

        /// <summary>
        /// 获取乐刷接口完整地址
        /// </summary>
        /// <returns></returns>
        public static string GetLePosPayURL3()
        {
            // Same lookup-then-fallback order as GetLePosPayURL1, but it uses
            // Constants.LePosPayURL3, caches the result in lepospayurl3 and falls back to
            // LeshaURI_CNC.
            if (String.IsNullOrWhiteSpace(lepospayurl3))
            {
                t_bi_parameter parameter = paramBusiness.GetParameter(0, Constants.LePosPayURL3, "");
                if (parameter != null)
                {
                    lepospayurl3 = parameter.value;
                }
            }
            #region 获取线上地址
            if (String.IsNullOrWhiteSpace(lepospayurl3))
            {
                lepospayurl3 = LeshaURI_CNC;
            }
            #endregion
            return lepospayurl3;
        }

        /// <summary>
        /// Endpoint that every request method posts to; it starts equal to LeshaURI_CT and changes
        /// only when InitServeType selects another server type.
        /// </summary>
        public static string LeshaURI = "https://paygate.leshuazf.com/cgi-bin/lepos_pay_gateway.cgi";

        /// <summary>
        /// Built-in fallbacks for server types "1", "2" and "3"; they are used only when the
        /// matching parameter is missing or blank.
        /// </summary>
        public static string LeshaURI_CT = "https://paygate.leshuazf.com/cgi-bin/lepos_pay_gateway.cgi";
        public static string LeshaURI_MOB = "https://paygatemob.leshuazf.com/cgi-bin/lepos_pay_gateway.cgi";
        public static string LeshaURI_CNC = "https://paygatecnc.leshuazf.com/cgi-bin/lepos_pay_gateway.cgi";

        /// <summary>
        /// Sent as notify_url in both payment requests (PayQrcode and PayBarcode), so the gateway's
        /// asynchronous result goes to this fixed address whatever the store.
        /// </summary>
        public static string notify_url = "http://cloud.pos-vendor.example/LePos/common/notify.do";

        /// <summary>
        /// Pay-way codes the gateway expects in pay_way; GetPayWay turns these same two codes into
        /// the internal values "1" and "3".
        /// </summary>
        public static string WeiChat = "WXZF";

        public static string Alipay = "ZFBZF";

        /// <summary>
        /// Selects the endpoint from systemParam.LeShuaServerType; a blank or unknown type leaves
        /// LeshaURI unchanged, for example "4" keeps the default or a value set earlier.
        /// </summary>
        public static void InitServeType()
        { 
            if(!string.IsNullOrWhiteSpace(CommBusiness.systemParam.LeShuaServerType))
            {
                switch(CommBusiness.systemParam.LeShuaServerType)
                {
                    case "1":
                        LeshaURI = GetLePosPayURL1();
                        break;
                    case "2":
                        LeshaURI = GetLePosPayURL2();
                        break;
                    case "3":
                        LeshaURI = GetLePosPayURL3();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Holds the terminal number last read by GetMerchantID; it is overwritten on every call
        /// and never used as a cache.
        /// </summary>
        private static string TerminalSN = null;
        /// <summary>
        /// Signing key cached by GetKey on first use; once it is non-blank, later changes to
        /// StoreInfo.terminalkey are not picked up.
        /// </summary>
        private static string TerminalKey = null;
        /// <summary>
        /// Suffixed order number of the most recent PayBarcode call, exposed through
        /// GetClientSNNew; it is set before the request is sent, so it is present even when the
        /// request fails.
        /// </summary>
        private static string ClientSNNew = null;
        /// <summary>
        /// Device id cached by GetDeviceID and sent inside terminal_info; it is filled from
        /// StoreInfo or the database only while blank.
        /// </summary>
        private static string DeviceID = null;

        /// <summary>
        /// Created once for the type and shared by all threads; paramBusiness serves the URL
        /// lookups and storeBusiness serves the shopid fallback in GetDeviceID.
        /// </summary>
        private static IParamBusiness paramBusiness = new ParamBusiness();
        private static IStoreBusiness storeBusiness = new StoreBusiness();

        /// <summary>
        /// 获取终端号
        /// </summary>
        /// <returns></returns>
        private static string GetMerchantID()
        {
            // Read fresh on every call, so a change to the store's terminalsn takes effect on the
            // next request, while the signing key in GetKey stays cached.
            TerminalSN = CommBusiness.systemParam.StoreInfo.terminalsn;
            return TerminalSN;
        }

        /// <summary>
        /// 订单撤消
        /// </summary>
        /// <param name="third_order_id">交易订单号</param>
        /// <returns></returns>
        public static PaymentResult CloseOrder(string third_order_id)
        {
            // Every request method starts from a failed result with an empty message; only a reply
            // with resp_code and result_code both equal to "0" sets Success.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";
            try
            {
                #region 参数拼装
                // The nonce makes each signature unique even when the other fields repeat, for
                // example when the same order is closed twice.
                string merchant_id = GetMerchantID();
                string nonce_str = CommBusiness.GetRandomString(32);
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("service", "close_order");//必填	固定值，无需修改
                dic.Add("merchant_id", merchant_id);
                dic.Add("third_order_id", third_order_id);
                dic.Add("nonce_str", nonce_str);
                // The sign covers every field added so far and must be computed before "sign"
                // itself is added, because GetSign hashes all keys present in the dictionary.
                string sign = GetSign(dic);
                dic.Add("sign", sign);
                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dic);
                #endregion
                
                // This log line includes the sign, because dic already holds it here; PayBarcode,
                // PayQuery, Refund and RefundQuery log copies taken before signing.
                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaService.CloseOrder【LeshaURI=" + LeshaURI + GetSourceParm(dic) + "】");
                // Any network or HTTP failure raised here skips the XML parsing and is caught
                // below, where the exception message becomes result.Message.
                String respnoseData = HttpUtils.httpPost(LeshaURI, sortedDic, GetTimeOut());
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.CloseOrder返回【" + respnoseData + "】");
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    // The reply is treated as a single element whose children are the fields; a
                    // required child such as resp_code that is missing throws
                    // NullReferenceException, which ends up in the catch block.
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    // resp_code "0" means the gateway accepted the request; result_code "0" then
                    // means the operation itself succeeded. Any other resp_code reports its reason
                    // in resp_msg.
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            result.Success = true;
                            // A status that is not an integer throws FormatException here; the
                            // catch then sets Message, but Success stays true because it was
                            // already set above.
                            result.LeShuaOrderStatus = Convert.ToInt32(root.SelectSingleNode("status").InnerText);//订单状态：2成功，8失败,0或1初始化或用户手续中 
                            result.OrderNo = root.SelectSingleNode("leshua_order_id").InnerText;
                            result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                            result.Amount = root.SelectSingleNode("amount").InnerText;
                            // pay_way is optional in a close reply, so PayWay stays unset when the
                            // node is absent instead of throwing.
                            if (root.SelectSingleNode("pay_way") != null)
                            {
                                result.PayWay = GetPayWay(root.SelectSingleNode("pay_way").InnerText);
                            }
                            result.ClientSN = result.PaymentNo;//外部订单号重新赋值为真正的外部订单号，原因是逻辑上受漂红补牌号干扰
                        }
                        else
                        {
                            result.ErrorCode= root.SelectSingleNode("error_code").InnerText;
                            result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息

                            // Even on a business failure the echoed order number is copied when
                            // present, so callers can still match the reply to their order.
                            if (root.SelectSingleNode("third_order_id") != null)
                            {
                                result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                                result.ClientSN = result.PaymentNo;//外部订单号重新赋值为真正的外部订单号，原因是逻辑上受漂红补牌号干扰
                            }
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
                else
                {
                    result.Message = "接口CloseOrder返回为空！";
                }
            }
            catch (Exception ex)
            {
                // Both parse failures and network failures end here, and an exception thrown after
                // Success was set leaves Success true with the exception text as Message.
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.CloseOrder返回" + ex.ToString());
            }
            // Runs on every path, including success, but changes only a non-blank message, so a
            // clean success keeps an empty Message.
            result.Message = ErrorMsgWithTerminalSN(result.Message);
            return result;
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static PaymentResult PayQrcode(string billno, string amount, string payway)
        {
            // Requests a payment QR code for the order and returns its content in QrCode; no
            // status check or reply-sign check is done, because the code has only been issued and
            // not paid.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            try
            {
                #region 参数拼装
                string merchant_id = GetMerchantID();
                string nonce_str = CommBusiness.GetRandomString(32);

                // The order number is changed so that the same bill can be sent again with a new
                // number: dashes become 'Z', then "A" and the current time as hhmmss are added,
                // for example "B12-7" at 14:30:05 becomes "B12Z7AA143005".
                billno = billno.Replace('-', 'Z');
                billno = billno + "A" + DateTime.Now.TimeOfDay.ToString("hhmmss");
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("service", "get_tdcode");
                dic.Add("pay_way", payway);
                dic.Add("merchant_id", merchant_id);
                dic.Add("user_name", "");
                dic.Add("third_order_id", billno);
                dic.Add("amount", amount);
                dic.Add("jspay_flag", "0");
                dic.Add("notify_url", notify_url); 
                // The external IP lookup returns the literal "unknow" when it fails; client_ip is
                // then left out rather than sent with that placeholder, which also keeps it out of
                // the signed string.
                string client_ip = CommBusiness.GetExternalIPAddress(true);
                if (!client_ip.Equals("unknow"))
                {
                    dic.Add("client_ip", client_ip);
                }
                dic.Add("body", "二维码销售");
                dic.Add("nonce_str", nonce_str);
                dic.Add("t0", "0");//是否T+0实时到账，值为0表示取最近一次设置值
                // user_name is signed with an empty value, so the signed string contains
                // "user_name=&", and the gateway must see the same empty field to match.
                string sign = GetSign(dic);
                dic.Add("sign", sign);

                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dic);
                #endregion

                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaBusiness.PayQrcode【LeshaURI=" + LeshaURI + GetSourceParm(dic) + "】");
                String respnoseData = HttpUtils.httpPost(LeshaURI, sortedDic, GetTimeOut());
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayQrcode返回【" + respnoseData + "】");
                // An empty reply has no else branch here, so the result stays unsuccessful with an
                // empty Message, unlike the other methods, which report a "返回为空" text.
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            result.Success = true;
                            result.OrderNo = root.SelectSingleNode("leshua_order_id").InnerText;
                            result.QrCode = root.SelectSingleNode("td_code").InnerText;
                            result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                            // PayWay is mapped from the pay-way code the caller sent, not read
                            // back from the reply.
                            result.PayWay = GetPayWay(payway);
                        }
                        else
                        {
                            result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayQrcode " + ex.ToString());
            }
            result.Message = ErrorMsgWithTerminalSN(result.Message);
            return result;
        }

        /// <summary>
        /// 乐刷条码支付
        /// </summary>
        /// <param name="billno">内部交易号（非账单号）</param>
        /// <param name="amount">交易金额</param>
        /// <param name="auth_code">消费者主扫之后生成的条码</param>
        /// <param name="payway">支付方式，微信WXZF、支付宝ZFBZF</param>
        /// <returns></returns>
        public static PaymentResult PayBarcode(string billno, string amount, string auth_code, string payway, ObservableCollection<RoomDetailsDto> detailList)
        {
            // Sends the customer's scanned authorization code for an immediate charge; the request
            // runs behind a wait dialog and may return the final status, a pending status, or,
            // after a timeout, a placeholder that asks the caller to query later.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            try
            {
                #region 参数拼装
                string merchant_id = GetMerchantID();
                string nonce_str = CommBusiness.GetRandomString(32);

                // Same renumbering as PayQrcode; the suffixed number is the one the gateway knows,
                // so later PayQuery and CloseOrder calls must use the returned PaymentNo or
                // ClientSNCheck rather than the raw bill number.
                billno = billno.Replace('-', 'Z');
                billno = billno + "A" + DateTime.Now.TimeOfDay.ToString("hhmmss");

                // Stored before sending, so GetClientSNNew can tell a caller which number to query
                // even if this call throws or times out.
                ClientSNNew = billno;
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("service", "upload_authcode");
                dic.Add("pay_way", payway);
                dic.Add("merchant_id", merchant_id);
                dic.Add("user_name", "");
                dic.Add("third_order_id", billno);
                dic.Add("amount", amount);
                dic.Add("jspay_flag", "0");
                dic.Add("notify_url", notify_url);
                
                string client_ip = CommBusiness.GetExternalIPAddress(true);
                if(!client_ip.Equals("unknow"))
                {
                    dic.Add("client_ip", client_ip);
                }

                dic.Add("body", "授权码销售");
                dic.Add("auth_code", auth_code);
                dic.Add("nonce_str", nonce_str);
                dic.Add("t0", "0");//是否T+0实时到账，值为0表示取最近一次设置值

                // terminal_info is a JSON string built from the same client_ip and the device id;
                // as an ordinary field it is also part of the signature.
                dic.Add("terminal_info", GetTerminalInfo(client_ip));

                // Copy taken before signing, used only for the log line so the sign is not written
                // to the log.
                Dictionary<String, String> dicNoSign = new Dictionary<string, string>(dic);

                string sign = GetSign(dic);
                dic.Add("sign", sign);

                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dic);
                #endregion

                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaBusiness.PayBarcode【LeshaURI=" + LeshaURI + GetSourceParm(dicNoSign) + "】");
                String respnoseData = "";
                // Runs the post while a modal wait dialog is shown; exceptions from the post are
                // rethrown by HttpRequestLoading, so a network failure reaches the WebException
                // catch below.
                respnoseData = HttpRequestLoading(LeshaURI, sortedDic, Constants.AliPayingWarning, GetTimeOut());
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayBarcode返回【" + respnoseData + "】");
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            result.Success = true;
                            result.OrderNo = root.SelectSingleNode("leshua_order_id").InnerText;
                            result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                            result.PayWay = GetPayWay(payway);
                            result.ClientSN = result.PaymentNo;

                            // Status may be missing or blank in a barcode reply, for example while
                            // the customer is still confirming; the status is then left as it was
                            // and no sign check runs.
                            if (root.SelectSingleNode("status") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("status").InnerText))
                            {
                                result.LeShuaOrderStatus = Convert.ToInt32(root.SelectSingleNode("status").InnerText);
                                // The reply signature is checked only for status 2 (paid), so only
                                // a confirmed payment can be downgraded; on a mismatch Success
                                // becomes false and the shared flag in CommBusiness records the
                                // outcome for other code.
                                if (result.LeShuaOrderStatus == 2)
                                {
                                    //增加验签校验
                                    if (!CheckReturnSign(doc))
                                    {
                                        result.Success = false;
                                        result.Message = "返回数据签名校验失败";
                                        CommBusiness.WhechatPayCheckSignSuccess = false;
                                    }
                                    else
                                    {
                                        CommBusiness.WhechatPayCheckSignSuccess = true;
                                    }
                                }
                            }

                            // error_msg can come with a successful result, for example as a
                            // pending-payment note; it is copied without changing Success.
                            if (root.SelectSingleNode("error_msg") != null)
                            {
                                result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息
                            }

                            if (root.SelectSingleNode("out_transaction_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("out_transaction_id").InnerText))
                            {
                                result.wx_transaction_id = root.SelectSingleNode("out_transaction_id").InnerText;
                            }
                            if (root.SelectSingleNode("sub_merchant_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("sub_merchant_id").InnerText))
                            {
                                result.wx_sub_merchant_id = root.SelectSingleNode("sub_merchant_id").InnerText;
                            }
                            if (root.SelectSingleNode("merchant_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("merchant_id").InnerText))
                            {
                                result.wx_merchant_id = root.SelectSingleNode("merchant_id").InnerText;
                            }
                            // sub_openid is preferred; openid is used only when sub_openid is
                            // missing or blank.
                            if (root.SelectSingleNode("sub_openid") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("sub_openid").InnerText))
                            {
                                result.wx_openid = root.SelectSingleNode("sub_openid").InnerText;
                            }
                            else
                            {
                                if (root.SelectSingleNode("openid") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("openid").InnerText))
                                {
                                    result.wx_openid = root.SelectSingleNode("openid").InnerText;
                                }
                            }
                        }
                        else
                        {
                            // A business failure must echo error_msg and third_order_id; if either
                            // is missing, the NullReferenceException is caught below as a general
                            // exception.
                            result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息
                            result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                            result.ClientSN = result.PaymentNo;
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
                else
                {
                    // An empty reply is flagged like a network error, so the timeout auto-query
                    // rule at the end can treat it as an unknown outcome instead of a decline.
                    result.IsWebException = true;
                    result.Message = "接口PayQrcode返回为空！";
                }
            }
            catch (WebException webEx)
            {
                result.IsWebException = true;
                result.Message = webEx.Message;
                // Only DNS and connect failures count as "server not reached"; a timeout or a
                // broken reply after connecting leaves IsConnectServerFail false, since the charge
                // may already have gone through.
                if(webEx.Status == WebExceptionStatus.NameResolutionFailure || webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    result.IsConnectServerFail = true;
                }
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayBarcode WebException " + webEx.Status.ToString()+" "+ webEx.ToString());
            }
            catch (Exception ex)
            {
                // Non-network failures, such as XML parse errors or missing nodes, are marked
                // IsException and are never turned into a pending result.
                result.IsException = true;
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayBarcode " + ex.ToString());
            }
            // Holds the number actually sent (bill number plus suffix) on every path that got past
            // the renumbering, so callers can query the order even after a failure.
            result.ClientSNCheck = billno;
            result.Message = ErrorMsgWithTerminalSN(result.Message);

            // With WechatPayTimeOutAutoQuery set to "1", a web failure that did reach the server
            // is reported as pending (Success true, status 0, PaymentNo set to the sent number),
            // so the caller goes on to PayQuery instead of declaring the payment failed. The
            // Message built above is kept.
            if (CommBusiness.systemParam.WechatPayTimeOutAutoQuery == "1" && result.IsWebException && !result.IsConnectServerFail)
            {
                // These assignments overwrite anything parsed before the exception, including a
                // Success set to false by a failed sign check only if a WebException followed,
                // which cannot happen after parsing, so in practice they apply only to
                // network-level failures and empty replies.
                result.Success = true;
                result.LeShuaOrderStatus = 0;
                result.PaymentNo = billno;
                result.ClientSN = result.PaymentNo;
            }

            return result;
        }

        /// <summary>
        /// 乐刷订单查询
        /// </summary>
        /// <param name="third_order_id"></param>
        /// <returns></returns>
        public static PaymentResult PayQuery(string third_order_id)
        {
            // Asks the gateway for an order's current status; Success here means "an answer was
            // obtained", and the payment outcome is carried in LeShuaOrderStatus and OrderStatus.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";

            try
            {
                #region 参数拼装
                string merchant_id = GetMerchantID();

                string nonce_str = CommBusiness.GetRandomString(32);
                Dictionary<String, String> dicNoSign = new Dictionary<string, string>
                {
                    { "service", "query_status" },
                    { "merchant_id", merchant_id },
                    { "third_order_id", third_order_id },
                    { "nonce_str", nonce_str } 
                };

                // Unsigned copy kept only for logging, before "sign" is added to dicNoSign.
                var newdic = new Dictionary<string, string>(dicNoSign);

                string sign = GetSign(dicNoSign);
                dicNoSign.Add("sign", sign);

                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dicNoSign);
                #endregion

                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaBusiness.PayQuery【LeshaURI=" + LeshaURI + GetSourceParm(newdic) + "】");
                String respnoseData = HttpUtils.httpPost(LeshaURI, sortedDic, GetTimeOut());

                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayQuery返回【" + respnoseData + "】");
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            result.Success = true;
                            result.LeShuaOrderStatus = Convert.ToInt32(root.SelectSingleNode("status").InnerText);//订单状态：2成功，8失败,0或1初始化或用户手续中 
                            result.OrderNo = root.SelectSingleNode("leshua_order_id").InnerText;
                            result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                            result.Amount = root.SelectSingleNode("amount").InnerText;
                            result.PayWay = GetPayWay(root.SelectSingleNode("pay_way").InnerText);
                            result.ClientSN = result.PaymentNo;//外部订单号重新赋值为真正的外部订单号，原因是逻辑上受漂红补牌号干扰

                            if (root.SelectSingleNode("error_msg") != null)
                            {
                                result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息
                            }

                            // The reply sign is verified only for a paid status; on a mismatch the
                            // status is forced to 8 so callers treat the payment as failed instead
                            // of trusting an unverified "paid", and OrderStatus becomes "PAID"
                            // only after a good check.
                            if (result.LeShuaOrderStatus == 2)
                            {
                                //增加验签校验
                                if (!CheckReturnSign(doc))
                                {
                                    result.LeShuaOrderStatus = 8;
                                    result.Message = "返回数据签名校验失败";
                                    CommBusiness.WhechatPayCheckSignSuccess = false;
                                }
                                else
                                {
                                    CommBusiness.WhechatPayCheckSignSuccess = true;
                                    result.OrderStatus = "PAID";
                                }
                            }

                            if (root.SelectSingleNode("out_transaction_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("out_transaction_id").InnerText))
                            {
                                result.wx_transaction_id = root.SelectSingleNode("out_transaction_id").InnerText;
                            }
                            if (root.SelectSingleNode("sub_merchant_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("sub_merchant_id").InnerText))
                            {
                                result.wx_sub_merchant_id = root.SelectSingleNode("sub_merchant_id").InnerText;
                            }
                            if (root.SelectSingleNode("merchant_id") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("merchant_id").InnerText))
                            {
                                result.wx_merchant_id = root.SelectSingleNode("merchant_id").InnerText;
                            }
                            if (root.SelectSingleNode("sub_openid") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("sub_openid").InnerText))
                            {
                                result.wx_openid = root.SelectSingleNode("sub_openid").InnerText;
                            }
                            else
                            {
                                if (root.SelectSingleNode("openid") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("openid").InnerText))
                                {
                                    result.wx_openid = root.SelectSingleNode("openid").InnerText;
                                }
                            }
                        }
                        else
                        {
                            // A business failure that carries error_code is still reported as
                            // Success with status 8, meaning a definite failed answer; without
                            // error_code Success stays false and the caller cannot tell the
                            // order's state.
                            if(root.SelectSingleNode("error_code")!=null)
                            {
                                result.Success = true;
                                result.ErrorCode = root.SelectSingleNode("error_code").InnerText;
                                result.LeShuaOrderStatus = 8;
                            }

                            // error_msg is required here; if it is missing, the
                            // NullReferenceException is caught and replaces the message, although
                            // Success and status 8 may already have been set above.
                            result.Message = root.SelectSingleNode("error_msg").InnerText;//错误详细信息
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
                else
                {
                    result.Message = "接口PayQuery返回为空！";
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaBusiness.PayQuery " + ex.ToString());
            }
            result.Message = ErrorMsgWithTerminalSN(result.Message);
            return result;
        }

        public static string GetMerchantRefundId()
        {
            // Machine number, then a 15-digit timestamp from year to milliseconds, then 12 random
            // characters; the timestamp and random part keep two refunds from the same machine
            // from sharing an id.
            return CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMddHHmmssfff") + CommBusiness.GetRandomString(12);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="third_order_id"></param>
        /// <param name="leshua_order_id"></param>
        /// <param name="refund_amount"></param>
        /// <returns></returns>
        public static PaymentResult Refund(string third_order_id, string leshua_order_id, string refund_amount)
        {
            // Asks for a full or partial refund of a paid order, naming it by both the third-party
            // and the gateway order number; a successful reply means the refund was accepted, and
            // its final state is read later through RefundQuery.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";
            try
            {
                #region 参数拼装
                string merchant_id = GetMerchantID();
                string nonce_str = CommBusiness.GetRandomString(32);
                // Generated before the request and copied into the result right after signing, so
                // even a failed or timed-out refund returns the id needed for a later RefundQuery.
                string merchant_refund_id = GetMerchantRefundId();
                Dictionary<String, String> dicNoSign = new Dictionary<string, string>
                {
                    { "service", "unified_refund" },
                    { "merchant_id", merchant_id },
                    { "third_order_id", third_order_id},
                    { "leshua_order_id", leshua_order_id},
                    { "refund_amount", refund_amount},
                    { "merchant_refund_id", merchant_refund_id},
                    { "nonce_str", nonce_str} 
                };

                Dictionary<String, String> newdic = new Dictionary<string, string>(dicNoSign);

                string sign = GetSign(dicNoSign);
                dicNoSign.Add("sign", sign);
                // Set before sending, so these identifiers are returned whatever happens with the
                // request.
                result.OrderNo = leshua_order_id;
                result.PaymentNo = third_order_id;
                result.MerchantRefundId = merchant_refund_id;
                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dicNoSign);
                #endregion

                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaService.Refund【LeshaURI=" + LeshaURI + GetSourceParm(newdic) + "】");
                String respnoseData = HttpUtils.httpPost(LeshaURI, sortedDic, GetTimeOut());
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.Refund返回【" + respnoseData + "】");
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            result.Success = true;
                            // Starts with the echoed third_order_id, and is replaced by
                            // leshua_refund_id when the reply contains one.
                            result.RefundOrderNo = root.SelectSingleNode("third_order_id").InnerText;
                            result.OrderNo = leshua_order_id;
                            result.PaymentNo = third_order_id;
                            // The id echoed by the gateway wins over the locally generated one;
                            // both should match, but the reply is taken as the record.
                            if (root.SelectSingleNode("merchant_refund_id") != null)
                            {
                                result.MerchantRefundId = root.SelectSingleNode("merchant_refund_id").InnerText;
                            }
                            else
                            {
                                result.MerchantRefundId = merchant_refund_id;
                            }
                            if(root.SelectSingleNode("leshua_refund_id")!=null)
                            {
                                result.RefundOrderNo = root.SelectSingleNode("leshua_refund_id").InnerText;
                            }
                        }
                        else
                        {
                            result.Message = root.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
                else
                {
                    result.Message = "接口Refund返回为空！";
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.Refund返回 " + ex.ToString());
            }
            result.Message = ErrorMsgWithTerminalSN(result.Message);
            return result;
        }

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="third_order_id">交易时第三方订单号</param>
        /// <param name="leshua_order_id">交易时乐刷系统订单号</param>
        /// <returns></returns>
        public static PaymentResult RefundQuery(string third_order_id, string leshua_order_id, PaymentResult queryResult)
        {
            // Looks up the state of a refund started by Refund; queryResult must be the earlier
            // Refund result, because its MerchantRefundId (and RefundOrderNo when set) identifies
            // the refund, and a null queryResult throws into the catch block.
            PaymentResult result = new PaymentResult();
            result.Success = false;
            result.Message = "";
            try
            {
                #region 参数拼装
                string merchant_id = GetMerchantID();
                string nonce_str = CommBusiness.GetRandomString(32);
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("service", "unified_query_refund");
                dic.Add("merchant_id", merchant_id);
                dic.Add("third_order_id", third_order_id);
                dic.Add("leshua_order_id", leshua_order_id);
                dic.Add("merchant_refund_id", queryResult.MerchantRefundId);
                // leshua_refund_id is sent only when known; left out, it is neither posted nor
                // signed.
                if(!String.IsNullOrWhiteSpace(queryResult.RefundOrderNo))
                {
                    dic.Add("leshua_refund_id", queryResult.RefundOrderNo);
                }
                dic.Add("nonce_str", nonce_str);

                Dictionary<String, String> newdic = new Dictionary<string, string>(dic);

                string sign = GetSign(dic);
                dic.Add("sign", sign);

                //除了sign以外的参数，字符串被签名前需要按照字母表进行排序
                Dictionary<String, String> sortedDic = SortDic(dic);
                #endregion

                SeviceLayer.Log4NetService.NotesToFile("调用LeshuaService.RefundQuery【LeshaURI=" + LeshaURI + GetSourceParm(newdic) + "】");
                String respnoseData = HttpUtils.httpPost(LeshaURI, sortedDic, GetTimeOut());
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.RefundQuery返回【" + respnoseData + "】");
                if (!String.IsNullOrWhiteSpace(respnoseData))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(respnoseData);
                    XmlNode root = doc.FirstChild;
                    String resp_code = root.SelectSingleNode("resp_code").InnerText;
                    if (resp_code.Equals("0"))
                    {
                        String rresult_code = root.SelectSingleNode("result_code").InnerText;
                        if (rresult_code.Equals("0"))
                        {
                            // The inner try keeps Success true when a field fails to parse, such
                            // as a non-numeric status, so whatever was read before the failure is
                            // still returned.
                            try
                            {
                                result.Success = true;
                                if (root.SelectSingleNode("refund_id") != null)
                                {
                                    result.RefundOrderNo = root.SelectSingleNode("refund_id").InnerText;
                                }
                                // When both refund_id and leshua_refund_id are present,
                                // leshua_refund_id wins because it is assigned last.
                                if (root.SelectSingleNode("leshua_refund_id") != null)
                                {
                                    result.RefundOrderNo = root.SelectSingleNode("leshua_refund_id").InnerText;
                                }
                                if (root.SelectSingleNode("status") != null)
                                {
                                    result.LeShuaOrderStatus = Convert.ToInt32(root.SelectSingleNode("status").InnerText);//订单状态：2成功，8失败,0或1初始化或用户手续中
                                }
                                if (root.SelectSingleNode("leshua_order_id") != null)
                                {
                                    result.OrderNo = root.SelectSingleNode("leshua_order_id").InnerText;
                                }
                                if (root.SelectSingleNode("third_order_id") != null)
                                {
                                    result.PaymentNo = root.SelectSingleNode("third_order_id").InnerText;
                                }
                                if (root.SelectSingleNode("amount") != null)
                                {
                                    result.Amount = root.SelectSingleNode("amount").InnerText;
                                }
                                
                            }
                            catch (Exception exx)
                            {
                                // The failure is only logged; Message stays empty, so the caller
                                // sees a success with possibly incomplete fields.
                                SeviceLayer.Log4NetService.NotesToFile("退款查询成功后获取数据失败" + exx.ToString());
                            }
                        }
                        else
                        {
                            // error_code is optional here, unlike in PayQuery, and its presence
                            // does not set Success.
                            if (root.SelectSingleNode("error_code") != null)
                            {
                                result.ErrorCode = root.SelectSingleNode("error_code").InnerText;
                            }
                            result.Message = root.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        result.Message = root.SelectSingleNode("resp_msg").InnerText;//错误详细信息
                    }
                }
                else
                {
                    result.Message = "接口RefundQuery返回为空！";
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                SeviceLayer.Log4NetService.NotesToFile("LeshuaService.RefundQuery返回" + ex.ToString());
            }
            result.Message = ErrorMsgWithTerminalSN(result.Message);
            return result;
        }

        /// <summary>
        /// 错误信息结尾拼装终端号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static string ErrorMsgWithTerminalSN(string msg)
        {
            // Blank messages are left unchanged, so a successful call is not given a
            // terminal-number suffix; for example "超时" with terminal T1 becomes "超时(商户号:T1)".
            if (!String.IsNullOrWhiteSpace(msg))
            {
                msg = msg + "(商户号:" + CommBusiness.systemParam.StoreInfo.terminalsn + ")";
            }
            return msg;
        }

        private static int GetTimeOut()
        {
            // TryParse sets timeout to 0 when it fails, so the value must be reset to 10
            // afterwards; a setting that parses, including 0 or a negative number, is passed on
            // unchanged.
            int timeout = 10;
            if (!Int32.TryParse(CommBusiness.systemParam.WechatPayTimeOut, out timeout))
            {
                timeout = 10;
            }
            return timeout;
        }

        /// <summary>
        /// 校验乐刷返回的签名
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public static bool CheckReturnSign(XmlDocument xmlDoc)
        {
            // Recomputes the reply's signature with the same GetSign rule used for requests and
            // compares it with the returned sign; a missing or blank sign always fails.
            string mysign = "";
            XmlNode root = xmlDoc.FirstChild;
            if (root.SelectSingleNode("sign") != null && !String.IsNullOrWhiteSpace(root.SelectSingleNode("sign").InnerText))
            {
                mysign = root.SelectSingleNode("sign").InnerText;
            }
            if(String.IsNullOrWhiteSpace(mysign))
            {
                return false;
            }
            Dictionary<String, String> checkDic = new Dictionary<string, string>();
            // Builds the field set from the document element's children, so only the top-level
            // fields of the reply take part in the check.
            var nodeList = xmlDoc.DocumentElement.ChildNodes;
            foreach(XmlNode node in nodeList)
            {
                // sign, leshua and resp_code are left out of the recomputed string; every other
                // child, including empty ones, is hashed as name=value.
                if (node.Name.Equals("sign") || node.Name.Equals("leshua") || node.Name.Equals("resp_code"))
                {
                    continue;
                }
                // Two children with the same name make Add throw ArgumentException, which reaches
                // the caller's catch instead of returning false.
                checkDic.Add(node.Name, node.InnerText);
            }

            // The comparison is exact and case-sensitive; GetSign always returns upper case, so a
            // lower-case sign in the reply never matches.
            if(GetSign(checkDic).Equals(mysign))
            {
                return true;
            }
            return false;
        }

        //支付方式转换ZFBZF=支付宝,WXZF=微信,BJCZF=百捷,YLZF=银联在线,JDZF=京东,ALZF=惠银,BDZF=百度钱包
        private static string GetPayWay(string payway)
        {
            // Only the two supported codes are mapped, for example "WXZF" becomes "1"; any other
            // code, such as "YLZF", is returned unchanged.
            switch(payway)
            {
                case "WXZF": return "1";
                case "ZFBZF": return "3";
                default: return payway;
            }
        }

        /// <summary>
        /// Returns the suffixed order number from the latest PayBarcode call, or null if none has
        /// run yet; because the field is static, concurrent calls overwrite each other's values.
        /// </summary>
        public static string GetClientSNNew()
        {
            return ClientSNNew;
        }

        /// <summary>
        /// Runs an HTTP post on the wait dialog's background worker and returns the reply text, or
        /// "" when the dialog reports false; exceptions from the post are rethrown on the calling
        /// thread.
        /// </summary>
        public static string HttpRequestLoading(string url, Dictionary<String, String> dicParam
            , string loadingtext = "", int timeout = 0)
        {
            // Null means "no reply yet"; the worker sets it, and the polling loop and the dialog
            // step below both test it.
            string recwebJsonStr = null;

            if (String.IsNullOrWhiteSpace(loadingtext))
            {
                loadingtext = "操作中，请耐心等待......";
            }
            Exception exp = null;
            // The dialog is created before the worker starts, so it exists when DoWork runs; the
            // worker only stores the result or exception and never touches the UI.
            BusLoadingWait wait = new BusLoadingWait(loadingtext);
            // The delegate captures recwebJsonStr and exp, which is how the background result and
            // error reach this method.
            wait.BWAsyn.DoWork += delegate
            {
                try
                {
                    recwebJsonStr = HttpUtils.httpPost(url, dicParam, timeout);
                }
                catch (Exception ex)
                {
                    exp = ex;
                }
            };
            wait.RunBWAsyn();
            //这个处理只为了使加载框能及早显示（大约1秒钟之内）
            TimeOutService timeOutWeb = new TimeOutService(500);
            // Spins for up to 500 ms so that a fast reply returns without ever opening the dialog.
            while (!timeOutWeb.isTimeOutByMilliseconds())
            {
                if (recwebJsonStr != null)
                {
                    break;
                }
            }

            // An error raised within the first 500 ms is rethrown before any dialog is shown.
            if (exp != null)
            {
                throw exp;
            }

            // Only a request still running after the polling window opens the modal dialog; the
            // call blocks until the dialog closes.
            if (recwebJsonStr == null)
            {
                bool? ret = wait.ShowDialog();
                // Checked again after the dialog closes, because the worker may have failed while
                // the dialog was open.
                if (exp != null)
                {
                    throw exp;
                }
                // A false dialog result returns "" rather than null, which callers treat as an
                // empty reply; a true or null result returns whatever reply text has arrived.
                if (ret == false)
                {
                    return "";
                }
            }

            return recwebJsonStr;
        }

        private static string GetSourceParm(Dictionary<String, String> dic)
        {
            // Builds the "key=value&..." text for log lines in the dictionary's own order, without
            // sorting, and trims the final '&'.
            StringBuilder strSourceParm = new StringBuilder();
            foreach(var data in dic)
            {
                strSourceParm.Append(data.Key + "=" + data.Value + "&");
            }
            return strSourceParm.ToString().TrimEnd('&');
        }

        /// <summary>
        /// 按键名排序
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static Dictionary<String, String> SortDic(Dictionary<String, String> dic)
        {
            // Rebuilds the dictionary by inserting entries in ascending key order, "sign"
            // included, so the posted form follows the sorted keys; the sign value is not changed.
            return dic.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
        }

        private static String GetKey()
        {
            //第一次则取当前门店商户密匙
            if (String.IsNullOrWhiteSpace(TerminalKey))
            {
                // The key is read from the store once and then reused for every signature, both
                // outgoing and in CheckReturnSign.
                TerminalKey = CommBusiness.systemParam.StoreInfo.terminalkey;
            }
            return TerminalKey;
        }

        /// <summary>
        /// 得到签名
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static String GetSign(Dictionary<String, String> dic)
        {
            // Sign rule: sort keys, join them as "k=v&" including empty values, append "key=" plus
            // the terminal key, MD5-hash and upper-case the result. For example {service=a,
            // nonce_str=b} with key K hashes "nonce_str=b&service=a&key=K".
            List<KeyValuePair<String, String>> mapsList = dic.OrderBy(objDic => objDic.Key).ToList();
            StringBuilder stringSignTemp = new StringBuilder();
            foreach (KeyValuePair<String, String> map in mapsList)
            {
                stringSignTemp.Append(map.Key + "=" + map.Value + "&");
            }
            string stringSign = stringSignTemp.ToString();
            // A blank key is still appended as "key=", so the hash is computed either way.
            string key = GetKey();
            return EncryptionUtils.Md5(stringSign + "key=" + key).ToUpper();
        }

        /// <summary>
        /// 终端号
        /// </summary>
        /// <returns></returns>
        private static String GetDeviceID()
        {
            // Cached after the first non-blank value; while it stays blank, every call retries
            // both StoreInfo and the database.
            if(String.IsNullOrWhiteSpace(DeviceID))
            {
                DeviceID = CommBusiness.systemParam.StoreInfo.shopid;
                if(String.IsNullOrWhiteSpace(DeviceID))
                {
                    SeviceLayer.Log4NetService.NotesToFile("获取乐刷终端号StoreInfo.shopid为空，准备从db库存获取shopid");
                    // Fallback: the store row for the current store id supplies shopid, and it is
                    // written back into StoreInfo so later reads there find it too.
                    sys_store store = storeBusiness.GetStoreById(CommBusiness.GetSID().ToString());
                    if(store!=null)
                    {
                        DeviceID = store.shopid;
                        CommBusiness.systemParam.StoreInfo.shopid = store.shopid;
                        SeviceLayer.Log4NetService.NotesToFile("获取乐刷终端号shopid，"+ JsonConvert.SerializeObject(store));
                    }
                }
            }
            return DeviceID;
        }

        private static string GetTerminalInfo(string client_ip)
        {
            // Produces a small JSON object; with no IP and no device id it still carries
            // device_type alone, so terminal_info is never empty.
            Dictionary<String, String> dic = new Dictionary<String, String>();
            dic.Add("device_type", "11");//设备类型：1PC，2Web，3M网站，4Android，5IOS，6WindowsPhone，7WeChat，8APP，9H5，10Wap，11POS
            if (!client_ip.Equals("unknow"))
            {
                dic.Add("device_ip", client_ip);
            }
            string device_id = GetDeviceID();//业务请求所在设备ID可在系统内机型设置查看终端号
            // A blank device id is left out of the JSON rather than sent as an empty string.
            if(!String.IsNullOrWhiteSpace(device_id))
            {
                dic.Add("device_id", device_id);
            }
            return JsonConvert.SerializeObject(dic);
        }

        /// <summary>
        /// Caches for the three endpoint getters, filled on first non-blank lookup; they are
        /// public, so code elsewhere can set or clear them to force a new lookup.
        /// </summary>
        public static string lepospayurl1 = null;
        public static string lepospayurl2 = null;
        public static string lepospayurl3 = null;
    }
}
