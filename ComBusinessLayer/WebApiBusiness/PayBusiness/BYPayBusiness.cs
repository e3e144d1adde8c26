/*
 * Builds signed requests for the payment gateway at BYPayURI and turns its XML replies into
 * PaymentResult objects. It covers QR code creation, scanned-code payment, payment query, refund,
 * refund query and order close. Each public call follows the same path: read the merchant id and
 * shop id from cached store settings, fill a parameter dictionary, sign it with GetSign before
 * adding the sign entry, reorder it with SortDic, post it, then read resp_code and result_code
 * from the reply's first node. Credentials and the shop id are cached in static fields, and
 * PayBarcode leaves its generated order number in a static field that GetClientSNNew returns.
 * Every error message passes through ErrorMsgWithTerminalSN before it is returned.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

namespace ComBusinessLayer.WebApiBusiness.PayBusiness
{
    /// <summary>
    /// 全时 支付接口
    /// </summary>
    public class BYPayBusiness
    {
        /// <summary>
        /// URI
        /// </summary>
        public static string BYPayURI = "https://pay.payhost.example/pay-gateway";
        /// <summary>
        /// Callback address sent as notify_url by PayQrcode and PayBarcode; like BYPayURI it is a
        /// public mutable static, so a change applies to every later request.
        /// </summary>
        public static string notify_url = "http://pay.payhost.example/notify.do";
        /// <summary>
        /// 微信
        /// </summary>
        public static string WeiChat = "WXZF";
        /// <summary>
        /// 支付宝
        /// </summary>
        public static string Alipay = "ZFBZF";
        /// <summary>
        /// 终端号
        /// </summary>
        private static string TerminalSN = null;
        /// <summary>
        /// 终端密钥
        /// </summary>
        private static string TerminalKey = null;
        /// <summary>
        /// 本地客户端订单号，扫码枪付款时同一笔支付可能存在第一次支付失败后，重试生成不同的订单号重试的情况
        /// </summary>
        private static string ClientSNNew = null;
        /// <summary>
        /// 商铺平台ID
        /// </summary>
        private static string ShopID = null;
        /// <summary>
        /// 获取商户号
        /// </summary>
        /// <returns></returns>
        private static string GetMerchantID()
        {
            // The value is read from the store settings only while the cache is blank, so once a
            // non-blank terminal number is cached, later changes to StoreInfo are not seen until
            // the process restarts.
            if (string.IsNullOrWhiteSpace(TerminalSN))
            {
                TerminalSN = CommBusiness.systemParam.StoreInfo.terminalsn;
            }
            return TerminalSN;
        }
        /// <summary>
        /// 获取Key
        /// </summary>
        /// <returns></returns>
        private static string GetKey()
        {
            // Same lazy caching as GetMerchantID: the signing key is copied once from the store
            // settings and reused by every GetSign call afterwards.
            if (string.IsNullOrWhiteSpace(TerminalKey))
            {
                TerminalKey = CommBusiness.systemParam.StoreInfo.terminalkey;
            }
            return TerminalKey;
        }
        /// <summary>
        /// 获取商铺平台ID
        /// </summary>
        /// <returns></returns>
        private static string GetShopID()
        {
            if (string.IsNullOrWhiteSpace(ShopID))
            {
                // The explicit shopid wins when it is non-blank; otherwise the store's dbid is
                // used, so every request always carries some shop identifier.
                if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.StoreInfo.shopid))
                {
                    ShopID = CommBusiness.systemParam.StoreInfo.shopid.ToString();
                }
                else
                {
                    ShopID = CommBusiness.systemParam.StoreInfo.dbid.ToString();
                }
            }
            return ShopID;
        }
        /// <summary>
        /// 按照签名确定的排序规则对集合进行排序
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static Dictionary<string, string> SortDic(Dictionary<string, string> dic)
        {
            // Entries are re-inserted in ascending key order, using OrderBy with the default
            // string comparer, so the posted parameters follow the same order that GetSign used
            // when it built the signed string.
            return dic.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
        }
        /// <summary>
        /// 拼接签名前的原串
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string GetSourceParm(Dictionary<string, string> dic)
        {
            // Builds key=value pairs joined by '&' in the dictionary's own order and is used only
            // for log lines; for example a=1, b=2 gives "a=1&b=2", and an empty dictionary gives
            // "".
            StringBuilder sb = new StringBuilder();
            foreach (var objDic in dic)
            {
                sb.Append(objDic.Key + "=" + objDic.Value + "&");
            }
            return sb.ToString().TrimEnd('&');
        }
        /// <summary>
        /// 生成签名
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string GetSign(Dictionary<string, string> dic)
        {
            // Callers invoke this before adding the "sign" entry, so the signature never covers
            // itself. Empty values still contribute; for example user_name="" adds "user_name=&".
            var signDic = dic.OrderBy(objDic => objDic.Key);

            StringBuilder sb = new StringBuilder();
            foreach (var objDic in signDic)
            {
                sb.Append(objDic.Key + "=" + objDic.Value + "&");
            }
            string str = sb.ToString();
            // The secret is appended as a final key= pair after the trailing '&'. For example
            // {b:2, a:1} becomes "a=1&b=2&key=" followed by the terminal key, and the result of
            // the Md5 helper on that string is upper-cased.
            str = str + "key=" + GetKey();

            var md5Str = EncryptionUtils.Md5(str).ToUpper();
            return md5Str;
        }
        /// <summary>
        /// 支付方式 转换成通用的
        /// </summary>
        /// <param name="payway"></param>
        /// <returns></returns>
        private static string GetPayWay(string payway)
        {
            // Converts the two pay-way codes declared above to "1" and "3"; any other value,
            // including null, is returned unchanged.
            switch (payway)
            {
                case "WXZF":
                    return "1";
                case "ZFBZF":
                    return "3";
            }
            return payway;
        }
        /// <summary>
        /// 生成聚合码
        /// </summary>
        /// <param name="billno">订单号</param>
        /// <param name="amount">支付金额</param>
        /// <param name="payway">支付方式</param>
        /// <returns></returns>
        public static PaymentResult PayQrcode(string billno, string amount, string payway)
        {
            // The result starts as a failure with an empty message, so an empty gateway reply
            // leaves Success false and no message, because ErrorMsgWithTerminalSN does not tag an
            // empty string.
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();
                var nonceStr = CommBusiness.GetRandomString(32);

                //订单号处理，不能包含“-”
                billno = billno.Replace('-', 'Z');
                //增加后缀_时分秒，避免支付宝付款码支付中时重复提交订单会返回订单号与预下单时相同的问题
                billno = billno + "A" + DateTime.Now.TimeOfDay.ToString("hhmmss");
                // Unlike the other services, the parameters here are added one by one, and the
                // order of the Add calls does not matter because both GetSign and SortDic sort by
                // key.
                Dictionary<string, string> objDic = new Dictionary<string, string>();
                objDic.Add("service", "get_tdcode");
                objDic.Add("pay_way", payway);
                objDic.Add("merchant_id", merchant_id);
                objDic.Add("user_name", "");
                objDic.Add("third_order_id", billno);
                objDic.Add("amount", amount);
                objDic.Add("jspay_flag", "0");
                objDic.Add("notify_url", notify_url);
                var client_ip = CommBusiness.GetIPAddress();
                // client_ip is left out entirely when the IP helper reports "unknow", so it is
                // then absent from both the signature and the post.
                if (!client_ip.Equals("unknow"))
                {
                    objDic.Add("client_ip", client_ip);
                }
                objDic.Add("body", "二维码销售");
                objDic.Add("nonce_str", nonceStr);
                objDic.Add("t0", "0");
                objDic.Add("shopid", GetShopID());
                objDic.Add("machno", CommBusiness.GetMachNo());

                // The signature is taken before "sign" is added. The log line below uses objDic
                // after that point, so in this method the logged string includes the sign entry.
                string sign = GetSign(objDic);
                objDic.Add("sign", sign);
                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用LeshuaBuBYPayBusinesssiness.PayQrcode【BYPayURI=" + BYPayURI + GetSourceParm(objDic) + "】");
                string returnValue = HttpUtils.httpPost(BYPayURI, dic, 30);
                Log4NetService.NotesToFile("BYPayBusiness.PayQrcode返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // External entities are disabled by the null resolver set just above. Any
                    // malformed reply makes LoadXml throw, and the catch below turns that into the
                    // returned message.
                    xmlDoc.LoadXml(returnValue);

                    // The first child is treated as the reply element, and each field is looked up
                    // by child name. A missing node makes InnerText throw, which ends up in the
                    // catch below as the message.
                    XmlNode xn = xmlDoc.FirstChild;

                    // Success needs both codes to be "0": resp_code covers the request itself and
                    // result_code covers the business outcome, and each failure reads its own text
                    // node.
                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            // leshua_order_id is the gateway's order number, while third_order_id
                            // echoes the suffixed billno built above, for example "R-001" at
                            // 14:05:09 becoming "RZ001A140509".
                            payment.OrderNo = xn.SelectSingleNode("leshua_order_id").InnerText;
                            payment.QrCode = xn.SelectSingleNode("td_code").InnerText;
                            payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                            payment.PayWay = GetPayWay(payway);
                        }
                        else
                        {
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.PayQrcode " + ex.ToString());
            }
            // Runs after both the normal and the exception path, so every non-empty message
            // returned by this method carries the terminal number.
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);
            return payment;
        }
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="billno">订单标识</param>
        /// <param name="amount">支付金额</param>
        /// <param name="auth_code">条形码</param>
        /// <param name="payway">支付方式</param>
        /// <returns></returns>
        public static PaymentResult PayBarcode(string billno, string amount, string auth_code, string payway, ObservableCollection<RoomDetailsDto> detailList = null)
        {
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();

                var nonceStr = CommBusiness.GetRandomString(32);
                //订单号处理，不能包含“-”
                billno = billno.Replace('-', 'Z');
                //增加后缀_时分秒，避免支付宝付款码支付中时重复提交订单会返回订单号与预下单时相同的问题
                billno = billno + "A" + DateTime.Now.TimeOfDay.ToString("hhmmss");
                // The generated order number is stored before the request is sent, so
                // GetClientSNNew returns it even when the post fails or throws; each later
                // PayBarcode call overwrites it.
                ClientSNNew = billno;

                Dictionary<string, string> objDic = new Dictionary<string, string>();
                objDic.Add("service", "upload_authcode");
                objDic.Add("pay_way", payway);
                objDic.Add("merchant_id", merchant_id);
                objDic.Add("user_name", "");
                objDic.Add("third_order_id", billno);
                objDic.Add("amount", amount);
                objDic.Add("jspay_flag", "0");
                objDic.Add("notify_url", notify_url);
                var client_ip = CommBusiness.GetIPAddress();
                if (!client_ip.Equals("unknow"))
                {
                    objDic.Add("client_ip", client_ip);
                }
                objDic.Add("body", "授权码销售");
                objDic.Add("auth_code", auth_code);
                objDic.Add("nonce_str", nonceStr);
                objDic.Add("t0", "0");
                objDic.Add("shopid", GetShopID());
                objDic.Add("machno", CommBusiness.GetMachNo());

                // This copy is taken before "sign" is added and is used only for logging, so the
                // logged parameters leave out the signature.
                Dictionary<string, string> sourceObjDic = new Dictionary<string, string>(objDic);
                string sign = GetSign(objDic);
                objDic.Add("sign", sign);
                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用BYPayBusiness.PayBarcode【BYPayURI=" + BYPayURI + GetSourceParm(sourceObjDic) + "】");
                string returnValue = "";
                // The post goes through HttpRequestLoading, which can show a waiting window,
                // instead of calling HttpUtils directly. If the user closes that window, it
                // returns "" and the empty-reply branch below handles it.
                returnValue = HttpRequestLoading(BYPayURI, dic, Constants.AliPayingWarning, 30);
                Log4NetService.NotesToFile("BYPayBusiness.PayBarcode返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(returnValue);

                    XmlNode xn = xmlDoc.FirstChild;

                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            payment.OrderNo = xn.SelectSingleNode("leshua_order_id").InnerText;
                            payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                            payment.PayWay = GetPayWay(payway);
                            // The status node is optional here, and it is parsed only when it is
                            // present and not blank; a non-numeric value makes Convert.ToInt32
                            // throw into the general catch.
                            if (xn.SelectSingleNode("status") != null && !string.IsNullOrWhiteSpace(xn.SelectSingleNode("status").InnerText))
                            {
                                payment.LeShuaOrderStatus = Convert.ToInt32(xn.SelectSingleNode("status").InnerText);
                            }
                            payment.ClientSN = payment.PaymentNo;
                        }
                        else
                        {
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                            // Even on a business failure the echoed order number is kept, so the
                            // caller can still query or close that exact order.
                            payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                            payment.ClientSN = payment.PaymentNo;
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
                else
                {
                    //返回为空 未生成订单
                    payment.IsWebException = true;
                    // An empty reply is marked as a web exception, so the block at the end of the
                    // method treats it as an outcome that is not yet known.
                    payment.Message = "接口PayQrcode返回为空！";
                }
            }
            catch (WebException ex)
            {
                payment.IsWebException = true;
                payment.Message = ex.Message;
                // Only a failure to connect is told apart here, by matching text in the exception
                // message; timeouts and other web errors keep IsConnectServerFail false.
                if (payment.Message.Contains("Unable to connect to the remote server"))
                {
                    payment.IsConnectServerFail = true;
                }
                Log4NetService.NotesToFile("BYPayBusiness.PayBarcode WebException " + ex.Status + " " + ex.ToString());
            }
            catch (Exception ex)
            {
                payment.IsException = true;
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.PayBarcode " + ex.ToString());
            }
            // ClientSNCheck always gets the billno in effect at this point; if billno was null,
            // Replace threw and it stays null.
            payment.ClientSNCheck = billno;
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);

            // When a web error or empty reply did not come from a failed connection, the request
            // may have reached the gateway, so the result is reported as success with status 0 and
            // the generated order number. The caller can then follow up with PayQuery or
            // CloseOrder.
            if (payment.IsWebException && !payment.IsConnectServerFail)
            {
                payment.Success = true;
                payment.LeShuaOrderStatus = 0;
                payment.PaymentNo = billno;
                payment.ClientSN = billno;
            }
            return payment;
        }

        /// <summary>
        /// 查询支付结果
        /// </summary>
        /// <param name="third_order_id">订单标识</param>
        /// <returns></returns>
        public static PaymentResult PayQuery(string third_order_id)
        {
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();

                var nonceStr = CommBusiness.GetRandomString(32);

                // Only five fields are signed for a query; third_order_id must be the suffixed
                // number that the pay call returned, not the raw bill number.
                Dictionary<string, string> objDic = new Dictionary<string, string>() {
                    { "service", "query_status" },
                    { "merchant_id", merchant_id },
                    { "third_order_id", third_order_id },
                    { "nonce_str", nonceStr },
                    { "shopid", GetShopID() }
                };

                Dictionary<string, string> sourceObjDic = new Dictionary<string, string>(objDic);
                string sign = GetSign(objDic);
                objDic.Add("sign", sign);
                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用BYPayBusiness.PayQuery【BYPayURI=" + BYPayURI + GetSourceParm(sourceObjDic) + "】");
                string returnValue = HttpUtils.httpPost(BYPayURI, dic, 30);
                Log4NetService.NotesToFile("BYPayBusiness.PayQuery返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(returnValue);

                    XmlNode xn = xmlDoc.FirstChild;

                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            // On success the status, leshua_order_id, third_order_id, amount and
                            // pay_way nodes are all required; if any is absent, the lookup throws
                            // and the catch replaces the result with the exception message,
                            // although Success has already been set.
                            payment.LeShuaOrderStatus = Convert.ToInt32(xn.SelectSingleNode("status").InnerText);
                            payment.OrderNo = xn.SelectSingleNode("leshua_order_id").InnerText;
                            payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                            payment.Amount = xn.SelectSingleNode("amount").InnerText;
                            payment.PayWay = GetPayWay(xn.SelectSingleNode("pay_way").InnerText);
                            payment.ClientSN = payment.PaymentNo;

                            // A successful query can still carry an error_msg, which is then
                            // passed back as the message.
                            if (xn.SelectSingleNode("error_msg") != null)
                            {
                                payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                            }
                        }
                        else
                        {
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
                else
                {
                    payment.Message = "接口PayQuery返回为空！";
                }
            }
            catch (Exception ex)
            {
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.PayQuery " + ex.ToString());
            }
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);
            return payment;
        }
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="third_order_id"></param>
        /// <returns></returns>
        public static PaymentResult Refund(string third_order_id, string leshua_order_id, string refund_amount,string original_total_amount)
        {
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();
                var nonceStr = CommBusiness.GetRandomString(32);
                // A new refund id is made on every call, so calling Refund twice for the same
                // order sends two different merchant_refund_id values.
                var merchant_refund_id = GetMerchantRefundId();
                Dictionary<string, string> objDic = new Dictionary<string, string>() {
                    { "service", "refund" },
                    { "merchant_id", merchant_id },
                    { "third_order_id", third_order_id },
                    { "leshua_order_id", leshua_order_id },
                    { "refund_amount", refund_amount },
                    { "merchant_refund_id", merchant_refund_id },
                    { "original_total_amount", original_total_amount },
                    { "nonce_str", nonceStr },
                    { "shopid", GetShopID() }
                };

                Dictionary<string, string> sourceObjDic = new Dictionary<string, string>(objDic);
                string sign = GetSign(objDic);
                objDic.Add("sign", sign);

                // These identifiers, including the new refund id, are set before the post, so they
                // are returned even when the request fails; RefundQuery later reads
                // MerchantRefundId from this result.
                payment.OrderNo = leshua_order_id;
                payment.PaymentNo = third_order_id;
                payment.MerchantRefundId = merchant_refund_id;

                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用BYPayBusiness.Refund【BYPayURI=" + BYPayURI + GetSourceParm(sourceObjDic) + "】");
                string returnValue = HttpUtils.httpPost(BYPayURI, dic, 30);
                Log4NetService.NotesToFile("BYPayBusiness.Refund返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(returnValue);

                    XmlNode xn = xmlDoc.FirstChild;
                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            // The refund number is read from the reply's third_order_id node and
                            // stored as RefundOrderNo; RefundQuery sends it back as
                            // leshua_refund_id.
                            payment.RefundOrderNo = xn.SelectSingleNode("third_order_id").InnerText;

                            payment.OrderNo = leshua_order_id;
                            payment.PaymentNo = third_order_id;
                        }
                        else
                        {
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
                else
                {
                    payment.Message = "接口Refund返回为空！";
                }
            }
            catch (Exception ex)
            {
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.Refund返回 " + ex.ToString());
            }
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);
            return payment;
        }
        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="third_order_id"></param>
        /// <returns></returns>
        public static PaymentResult RefundQuery(string third_order_id, string leshua_order_id, PaymentResult queryResult)
        {
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();
                var nonceStr = CommBusiness.GetRandomString(32);

                Dictionary<string, string> objDic = new Dictionary<string, string>();
                objDic.Add("service", "query_refund");
                objDic.Add("merchant_id", merchant_id);
                objDic.Add("third_order_id", third_order_id);
                objDic.Add("leshua_order_id", leshua_order_id);
                // queryResult is expected to be the PaymentResult returned by Refund; a null
                // queryResult throws here and is reported through the outer catch.
                objDic.Add("merchant_refund_id", queryResult.MerchantRefundId);
                // leshua_refund_id is signed and sent only when the earlier refund produced a
                // refund number, so a refund that failed can still be queried using
                // merchant_refund_id alone.
                if (!string.IsNullOrWhiteSpace(queryResult.RefundOrderNo))
                {
                    objDic.Add("leshua_refund_id", queryResult.RefundOrderNo);
                }
                objDic.Add("nonce_str", nonceStr);
                objDic.Add("shopid", GetShopID());

                Dictionary<string, string> sourceObjDic = new Dictionary<string, string>(objDic);
                string sign = GetSign(objDic);
                objDic.Add("sign", sign);
                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用BYPayBusiness.RefundQuery【BYPayURI=" + BYPayURI + GetSourceParm(sourceObjDic) + "】");
                string returnValue = HttpUtils.httpPost(BYPayURI, dic, 30);
                Log4NetService.NotesToFile("BYPayBusiness.RefundQuery返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(returnValue);
                    XmlNode xn = xmlDoc.FirstChild;

                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            // Status is required, but the fields read inside the inner try are
                            // treated as optional: if reading them throws, the error is only
                            // logged, and Success and status remain set.
                            payment.LeShuaOrderStatus = Convert.ToInt32(xn.SelectSingleNode("status").InnerText);
                            try
                            {
                                if (xn.SelectSingleNode("refund_id") != null)
                                {
                                    payment.RefundOrderNo = xn.SelectSingleNode("refund_id").InnerText;
                                }
                                payment.OrderNo = xn.SelectSingleNode("leshua_order_id").InnerText;
                                payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                                if (xn.SelectSingleNode("amount") != null)
                                {
                                    payment.Amount = xn.SelectSingleNode("amount").InnerText;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log4NetService.NotesToFile("退款查询成功后获取数据失败" + ex.ToString());
                            }
                        }
                        else
                        {
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
                else
                {
                    payment.Message = "接口RefundQuery返回为空！";
                }
            }
            catch (Exception ex)
            {
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.RefundQuery返回" + ex.ToString());
            }
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);
            return payment;
        }
        /// <summary>
        /// 关单
        /// </summary>
        /// <param name="third_order_id"></param>
        /// <returns></returns>
        public static PaymentResult CloseOrder(string third_order_id)
        {
            PaymentResult payment = new PaymentResult();
            payment.Success = false;
            payment.Message = "";
            try
            {
                var merchant_id = GetMerchantID();
                var nonceStr = CommBusiness.GetRandomString(32);

                Dictionary<string, string> objDic = new Dictionary<string, string>();
                objDic.Add("service", "close_order");
                objDic.Add("merchant_id", merchant_id);
                objDic.Add("third_order_id", third_order_id);
                objDic.Add("nonce_str", nonceStr);
                objDic.Add("shopid", GetShopID());

                string sign = GetSign(objDic);
                objDic.Add("sign", sign);
                var dic = SortDic(objDic);

                Log4NetService.NotesToFile("调用BYPayBusiness.CloseOrder【BYPayURI=" + BYPayURI + GetSourceParm(objDic) + "】");
                string returnValue = HttpUtils.httpPost(BYPayURI, dic, 30);
                Log4NetService.NotesToFile("BYPayBusiness.CloseOrder返回【" + returnValue + "】");
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(returnValue);

                    XmlNode xn = xmlDoc.FirstChild;
                    // On success status, leshua_order_id, third_order_id and amount must all be
                    // present, while pay_way is optional.
                    if (xn.SelectSingleNode("resp_code").InnerText.Equals("0"))
                    {
                        if (xn.SelectSingleNode("result_code").InnerText.Equals("0"))
                        {
                            payment.Success = true;
                            payment.LeShuaOrderStatus = Convert.ToInt32(xn.SelectSingleNode("status").InnerText);
                            payment.OrderNo = xn.SelectSingleNode("leshua_order_id").InnerText;
                            payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                            payment.Amount = xn.SelectSingleNode("amount").InnerText;
                            if (xn.SelectSingleNode("pay_way") != null)
                            {
                                payment.PayWay = GetPayWay(xn.SelectSingleNode("pay_way").InnerText);
                            }
                            payment.ClientSN = payment.PaymentNo;
                        }
                        else
                        {
                            // Only close-order failures record error_code, so a caller can tell
                            // why the close failed; third_order_id is copied only if the reply
                            // includes it.
                            payment.ErrorCode = xn.SelectSingleNode("error_code").InnerText;
                            payment.Message = xn.SelectSingleNode("error_msg").InnerText;
                            if (xn.SelectSingleNode("third_order_id") != null)
                            {
                                payment.PaymentNo = xn.SelectSingleNode("third_order_id").InnerText;
                                payment.ClientSN = payment.PaymentNo;
                            }
                        }
                    }
                    else
                    {
                        payment.Message = xn.SelectSingleNode("resp_msg").InnerText;
                    }
                }
                else
                {
                    payment.Message = "接口CloseOrder返回为空！";
                }
            }
            catch (Exception ex)
            {
                payment.Message = ex.Message;
                Log4NetService.NotesToFile("BYPayBusiness.CloseOrder返回" + ex.ToString());
            }
            payment.Message = ErrorMsgWithTerminalSN(payment.Message);
            return payment;
        }
        /// <summary>
        /// 附加终端信息
        /// </summary>
        /// <returns></returns>
        private static string ErrorMsgWithTerminalSN(string msg)
        {
            // Blank or null messages come back unchanged. Otherwise the current terminal number
            // from the store settings is appended, for example "超时" becomes "超时(商户号:" plus the
            // number plus ")". This reads StoreInfo directly, not the cached TerminalSN.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                return msg + "(商户号:" + CommBusiness.systemParam.StoreInfo.terminalsn + ")";
            }
            return msg;
        }
        /// <summary>
        /// 获取使用时生成的订单号
        /// </summary>
        /// <returns></returns>
        public static string GetClientSNNew()
        {
            // Returns the order number generated by the most recent PayBarcode call in this
            // process, or null if there has been none.
            return ClientSNNew;
        }

        public static string GetMerchantRefundId()
        {
            // Machine number, then a 15-digit timestamp down to milliseconds, then 12 random
            // characters, so two refunds issued in the same millisecond on one machine differ only
            // by the random part.
            return CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMddHHmmssfff") + CommBusiness.GetRandomString(12);
        }

        /// <summary>
        /// 优化商品名称
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public static string ReplaceProductName(string productName)
        {
            var newName = productName;
            if (string.IsNullOrWhiteSpace(newName))
                return newName;
            // Each character is removed only when its first occurrence is after index 0, because
            // IndexOf returns 0 for a leading match. For example "a%b%" becomes "ab", but "%a%b"
            // is returned unchanged.
            if (newName.IndexOf("%") > 0)
                newName = newName.Replace("%", "");
            if (newName.IndexOf("+") > 0)
                newName = newName.Replace("+", "");
            if (newName.IndexOf("/") > 0)
                newName = newName.Replace("/", "");
            if (newName.IndexOf("?") > 0)
                newName = newName.Replace("?", "");
            if (newName.IndexOf("#") > 0)
                newName = newName.Replace("#", "");
            if (newName.IndexOf("&") > 0)
                newName = newName.Replace("&", "");
            if (newName.IndexOf("=") > 0)
                newName = newName.Replace("=", "");
            return newName;
        }
        /// <summary>
        /// 获取银联聚合码付款 商品详情 list to json
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string GetYLGoodsDetail(ObservableCollection<RoomDetailsDto> list)
        {
            return "";//暂时不用
        }

        public static string HttpRequestLoading(string url, Dictionary<string, string> dicParam, string loadingtext = "", int timeout = 0)
        {
            string ret = null;
            // A null or blank loading text is replaced with the default waiting message.
            if (string.IsNullOrWhiteSpace(loadingtext))
                loadingtext = "操作中，请耐心等待......";
            BusLoadingWait window = new BusLoadingWait(loadingtext);
            Exception error = null;
            // The post runs on the window's background worker; its result and any exception are
            // captured into ret and error through the closure and are read by this thread.
            window.BWAsyn.DoWork += (s, e) =>
            {
                try
                {
                    ret = HttpUtils.httpPost(url, dicParam, timeout);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            };
            window.RunBWAsyn();
            // The loop polls for up to the TimeOutService limit, so a quick reply or error returns
            // without the waiting window ever being shown.
            TimeOutService timeOut = new TimeOutService(500);
            while (!timeOut.isTimeOutByMilliseconds())
            {
                if (ret != null || error != null)
                {
                    break;
                }
            }
            // ret stays null until the post has finished, so null means the call is still running;
            // then the window is shown modally, and a false dialog result makes the method return
            // "" rather than the reply.
            if (ret == null && error == null)
            {
                var result = window.ShowDialog();
                if (result == false)
                {
                    return "";
                }
            }
            // An exception raised in the worker is rethrown on the calling thread, so PayBarcode's
            // catch blocks can tell a WebException from any other error.
            if (error != null)
            {
                throw error;
            }
            return ret;
        }

    }
}
