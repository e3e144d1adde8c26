/*
 * Sends HTTP requests through HttpWebRequest or the HttpClient type and returns the response
 * bodies as strings or an XML document. It also installs certificates into Windows certificate
 * stores. The POST builders make a body from a string dictionary: a "json" key is written raw, and
 * other keys become name=value pairs joined by '&'. The GET helpers append such pairs straight
 * onto the URL. The two httpPost overloads share per-thread state with CreatePostHttpResponse:
 * they set authorization first, the builder turns it into a header and keeps its request in
 * webRequest, and the caller aborts that request after reading the reply. Several methods
 * overwrite process-wide ServicePointManager settings, so whichever ran last decides them for
 * every later request in the process.
 */
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// http请求工具
    /// </summary>
    public class HttpUtils
    {
        /// <summary>
        /// 使用TLS 1.2。如果服务器支持TLS 1.2，就设置这个值，否则设置为0.
        /// </summary>
        public static int UseSecurityProtocolFlag = 0;

        /// <summary>
        /// User-Agent
        /// </summary>
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2;.NET CLR 1.0.3705;";
        /// <summary>
        /// Per-thread slot for the request CreatePostHttpResponse builds. ThreadStatic keeps
        /// concurrent threads from seeing each other's request, and the httpPost overloads abort
        /// and null it once the response is read.
        /// </summary>
        [ThreadStatic]
        private static HttpWebRequest webRequest = null;
        /// <summary>
        /// Per-thread value that CreatePostHttpResponse sends as the Authorization header, with
        /// blank meaning no header. The httpPost overloads assign it right before each call,
        /// because the builder reads it on the same thread.
        /// </summary>
        [ThreadStatic]
        private static string authorization = null;
        /// <summary>
        /// User-Agent used only by the WXFacePay request methods; its text equals DefaultUserAgent.
        /// </summary>
        private static readonly string UserAgentWXFacePay = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2;.NET CLR 1.0.3705;";

        /// <summary>
        /// htpp请求GET或POST方式
        /// </summary>
        /// <param name="url">请求url</param>
        /// <param name="param">参数名称</param>
        /// <param name="values">参数值</param>
        /// <returns></returns>
        public static string request(string url, string[] param, string[] values, int timeout = 100)
        {
            // Stays empty when an exception other than WebException is caught, so callers get ""
            // both for an empty reply and for such failures.
            string result = "";
            try
            {
                // A new HttpClient per call carries the URL, the timeout and the posting data, and
                // GetString fetches the reply.
                HttpClient http = new HttpClient(url);
                http.timeout = timeout;
                // Pairs are added only when both arrays exist and have equal length. A mismatch,
                // for example 3 names and 2 values, sends no parameters instead of failing.
                if (param != null && values != null && param.Length == values.Length)
                {
                    for (int i = 0; i < param.Length; i++)
                    {
                        // 添加 POST 参数
                        http.PostingData.Add(param[i], values[i]);
                    }
                }
                result = http.GetString();
                // An empty or whitespace reply is logged but still returned.
                if (string.IsNullOrWhiteSpace(result))
                    Log4NetService.NotesToFile("HttpClient请求返回了空值");
            }
            catch (WebException ex)
            {
                // WebException is logged and rethrown so callers can react to network and HTTP
                // failures. Any other exception is logged together with the URL and swallowed.
                Log4NetService.NotesToFile("HttpClient请求异常：" + ex.ToString());
                throw ex;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("HttpClient请求异常：" + url + "\r\n" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Sends body as the single posting item named "json" through HttpClient. Errors are
        /// handled as in request: WebException is logged and rethrown, and other exceptions are
        /// logged and give "".
        /// </summary>
        public static string postByJson(string url, string body, int timeout = 100)
        {
            string result = "";
            try
            {
                HttpClient http = new HttpClient(url);
                http.timeout = timeout;
                http.PostingData.Add("json", body);
                result = http.GetString();
                if (string.IsNullOrWhiteSpace(result))
                    Log4NetService.NotesToFile("HttpClient请求返回了空值");
            }
            catch (WebException ex)
            {
                Log4NetService.NotesToFile("HttpClient请求异常：" + ex.ToString());
                throw ex;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("HttpClient请求异常：" + url + "\r\n" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 证书验证回调
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Returns true only when validation reported no SslPolicyErrors. An untrusted chain or
            // a name mismatch therefore makes the request fail with a WebException.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 创建Post请求参数
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="parameters">POST体内参数（注意，根据官方技术文档，使用POST方式推送到客户服务器上的交易参数与GET方式返回浏览器是不一样的！）</param>
        /// <returns>响应对象</returns>
        public static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, Encoding charset, int timeout)
        {
            //8 月 1 日开始，支付宝支付服务器升级后只支持 TLS1.2，服务商要确保代码环境及 CA 证书底层支持 TLS1.2，如不支持则需要升级到index_tls_12.html.
            //1.如果服务器支持TLS 1.2，就设置SecurityProtocol.Tls12；否则设置SecurityProtocol.Ssl3 | SecurityProtocol.Tls
             ServicePointManager.DefaultConnectionLimit = 512;
             // Clears this thread's slot first, so a failure below never leaves an earlier request
             // in it for the httpPost overloads to abort.
             webRequest = null;
            // UseSecurityProtocolFlag picks the process-wide protocol set. Zero or a negative
            // value leaves it unchanged, 2 enables Ssl3 through Tls12, and any other positive
            // value, such as 1, enables only Ssl3 and Tls.
            if (UseSecurityProtocolFlag > 0)
            {
                if (UseSecurityProtocolFlag == 2)
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls
                        | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                else
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls;
            }

            // Replaces the process-wide validation callback on every call; the callback accepts
            // only certificates that have no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            GC.Collect();
            webRequest = WebRequest.Create(url) as HttpWebRequest;
            // timeout is in seconds here: the default 30 from httpPost becomes 30000 ms.
            webRequest.Timeout = timeout* 1000;
            // The connection is closed after each response instead of going back to the pool.
            webRequest.KeepAlive = false;
            webRequest.ProtocolVersion = HttpVersion.Version11;
            webRequest.Method = "POST";
            // A null proxy sends the request directly, bypassing any system proxy.
            webRequest.Proxy = null;
            // The content type follows the body format: a "json" key means the body is raw JSON
            // text, and anything else is form-encoded.
            if (parameters != null && parameters.ContainsKey("json"))
            {
                webRequest.ContentType = "application/json";
            }
            else
            {
                webRequest.ContentType = "application/x-www-form-urlencoded";
            }

            webRequest.UserAgent = DefaultUserAgent;
            // The header is added only when this thread's authorization holds text. This is why
            // httpPost(url, parameters) clears the field, so a value from an earlier call on the
            // same thread is not reused.
            if (!string.IsNullOrWhiteSpace(authorization))
                webRequest.Headers.Add("Authorization", authorization);

            // With null or empty parameters the request stream is never opened, and the POST goes
            // out with no body.
            if (parameters != null && parameters.Count != 0)
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                // Example: {"a":"1","b":"x y"} yields a=1&b=x+y, because HttpUtility.UrlEncode
                // turns a space into '+'. A "json" value is appended unencoded, and i still counts
                // it, so any key after it starts with '&'.
                foreach (string key in parameters.Keys)
                {
                    if (key == "json")
                    {
                        buffer.AppendFormat("{0}", parameters[key]);
                    }
                    else if (i > 0)
                    {
                        buffer.AppendFormat("&{0}={1}", System.Web.HttpUtility.UrlEncode(key),
                          System.Web.HttpUtility.UrlEncode(parameters[key]));
                    }
                    else
                    {
                        buffer.AppendFormat("{0}={1}", System.Web.HttpUtility.UrlEncode(key),
                          System.Web.HttpUtility.UrlEncode(parameters[key]));
                    }
                    i++;
                }
                // The charset argument decides the bytes sent; both httpPost overloads pass UTF-8.
                byte[] data = charset.GetBytes(buffer.ToString());
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            // GetResponse throws WebException for error status codes and timeouts, and nothing
            // here catches it. The as-cast yields null only if the response is not an HTTP
            // response.
            return webRequest.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Builds the signed JSON POST used by httpPostWXFacePay. The timestamp, nonce_str and sign
        /// values travel as request headers, and the timeout is fixed at 30 seconds. The body is
        /// built as in CreatePostHttpResponse, but keys and values are left unencoded.
        /// </summary>
        public static HttpWebResponse CreatePostHttpResponseWXFacePay(string url, IDictionary<string, string> parameters, Encoding charset, string ContentType, string stime, string nonce_str, string sign)
        {
            //8 月 1 日开始，支付宝支付服务器升级后只支持 TLS1.2，服务商要确保代码环境及 CA 证书底层支持 TLS1.2，如不支持则需要升级到index_tls_12.html.
            ServicePointManager.DefaultConnectionLimit = 200;

            // This local hides the thread-static field, so the request is never recorded for the
            // httpPost overloads to abort.
            HttpWebRequest webRequest = null;
            // Like CreatePostHttpResponse, this resets the process-wide callback to accept only
            // certificates that have no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            GC.Collect();
            webRequest = WebRequest.Create(url) as HttpWebRequest;
            webRequest.Timeout = 1000 * 30;

            webRequest.KeepAlive = false;
            webRequest.ProtocolVersion = HttpVersion.Version11;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";

            webRequest.UserAgent = UserAgentWXFacePay;

            //时间戳
            webRequest.Headers.Add("timestamp", stime);
            //随机字符串，不长于32位
            webRequest.Headers.Add("nonce_str", nonce_str);
            //签名
            webRequest.Headers.Add("sign", sign);

            // Example: {"json":"{\"k\":1}"} sends the JSON text unchanged. A plain pair whose
            // value is "x y" would go out with its space as is.
            if (parameters != null && parameters.Count != 0)
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (string key in parameters.Keys)
                {
                    if (key == "json")
                    {
                        buffer.AppendFormat("{0}", parameters[key]);
                    }
                    else if (i > 0)
                    {
                        buffer.AppendFormat("&{0}={1}", key, parameters[key]);
                    }
                    else
                    {
                        buffer.AppendFormat("{0}={1}", key, parameters[key]);
                    }
                    i++;
                }
                byte[] data = charset.GetBytes(buffer.ToString());
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            // Exceptions from the request, including WebException for error statuses, are not
            // caught and reach the caller.
            return webRequest.GetResponse() as HttpWebResponse;
        }


        /// <summary>
        /// Wraps body as the "json" entry so it is sent raw as UTF-8 JSON, then reads the whole
        /// reply as a string. Exceptions from the request propagate to the caller.
        /// </summary>
        public static string httpPostWXFacePay(string url, string body, string ContentType, string stime, string nonce_str, string sign)
        {
            Encoding charset = Encoding.GetEncoding("utf-8");
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("json", body);

            // Stores sign in this thread's authorization, which CreatePostHttpResponse reads; the
            // WXFacePay builder sends sign through its own header instead.
            authorization = sign;
            HttpWebResponse rsp = CreatePostHttpResponseWXFacePay(url, parameters, charset, ContentType, stime, nonce_str, sign);
            if (rsp != null)
            {
                // The reader decodes as UTF-8 by default. Encoding the text with the UTF-8 charset
                // and decoding it with UTF8 returns the same text.
                string query = new StreamReader(rsp.GetResponseStream()).ReadToEnd();
                byte[] bytes = charset.GetBytes(query);
                rsp.Close();
                rsp = null;

                return Encoding.UTF8.GetString(bytes);
            }
            return "";
        }

        /// <summary>
        /// Sends a GET whose query is body appended straight onto url, with the same three signing
        /// headers as the POST variant. Any failure is logged with its message, and an empty string
        /// is returned.
        /// </summary>
        public static string httpGetWXFacePay(string url, string body, string stime, string nonce_str, string sign)
        {
            string responseMsg = string.Empty;
            try
            {
                url += body;
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
                webrequest.Method = "GET";
                webrequest.ContentType = "application/json";
                webrequest.UserAgent = UserAgentWXFacePay;
                //时间戳
                webrequest.Headers.Add("timestamp", stime);
                //随机字符串，不长于32位
                webrequest.Headers.Add("nonce_str", nonce_str);
                //签名
                webrequest.Headers.Add("sign", sign);

                //获得返回的数据
                using (System.IO.Stream s = webrequest.GetResponse().GetResponseStream())
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
                    {
                        responseMsg = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("HttpUtils.httpGet请求异常：" + ex.Message);
            }
            return responseMsg;
        }

        /// <summary>
        /// 请求http协议（http post方式）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static string httpPost(string url, string body, string sn, string sign, int timeout = 30)
        {
            // Sends body as raw JSON with the header Authorization: sn sign; for example, sn "A1"
            // and sign "B2" give "A1 B2". timeout is in seconds.
            Encoding charset = Encoding.GetEncoding("utf-8");
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("json", body);
            
            // Must be set before CreatePostHttpResponse runs, because the builder reads it on this
            // same thread.
            authorization = sn + " " + sign;
            // Nothing here catches exceptions, so failures from the request, including
            // WebException for error status codes, reach the caller.
            HttpWebResponse rsp = CreatePostHttpResponse(url, parameters, charset, timeout);
            if (rsp != null)
            {
                var stea= rsp.GetResponseStream();
                string query = new StreamReader(stea).ReadToEnd();
                byte[] bytes = charset.GetBytes(query);
                // The stream and the response are closed before returning so the connection is
                // released.
                stea.Close();
                stea.Dispose();
                rsp.Close();
                rsp = null;
                // webRequest holds the request CreatePostHttpResponse just built on this thread.
                // Aborting and clearing it drops that reference once the body has been read.
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }

                return Encoding.UTF8.GetString(bytes);
            }
            return "";
        }

        /// <summary>
        /// 请求http协议（http post方式）
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string httpPost(string url, IDictionary<string, string> parameters, int timeout = 30)
        {
            Encoding charset = Encoding.GetEncoding("utf-8");
            // Clears this thread's authorization so the builder sends no Authorization header,
            // even if an earlier sn/sign call on this thread set one.
            authorization = "";
            // A "json" key in parameters makes the body raw JSON; otherwise the pairs are
            // URL-encoded as a form.
            HttpWebResponse rsp = CreatePostHttpResponse(url, parameters, charset,timeout);
            if (rsp != null)
            {
                var stea = rsp.GetResponseStream();
                string query = new StreamReader(stea).ReadToEnd();
                byte[] bytes = charset.GetBytes(query);
                stea.Close();
                stea.Dispose();
                rsp.Close();
                rsp = null;
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }

                return Encoding.UTF8.GetString(bytes);
            }
            return "";
        }

        /// <summary>
        /// 以JSON形式提交数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HttpPostRaw(string url, string data)
        {
            try
            {
                // Uses whatever protocol and certificate settings earlier calls left in
                // ServicePointManager, together with HttpWebRequest's default timeout.
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                var requestStream = request.GetRequestStream();
                // The body is always UTF-8; a null data throws and ends in the fixed reply below.
                var bytes = System.Text.Encoding.UTF8.GetBytes(data);
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Flush();
                requestStream.Close();
                var response = (HttpWebResponse)request.GetResponse();
                var result = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8).ReadToEnd();
                response.Close();
                return result;
            }
            catch (Exception)
            {
                // Every failure, including HTTP error statuses and timeouts, returns this fixed
                // text instead of throwing, so callers must compare the result against it to
                // detect a failure.
                return "接口无返回";
            }
        }
        /// <summary>
        /// Performs the same raw JSON POST as HttpPostRaw, but first limits the process to TLS 1.2
        /// and resets the validation callback. On failure it returns the fixed text followed by the
        /// exception message.
        /// </summary>
        public static string DorvoDorHttpPostRaw(string url, string data)
        {
            try
            {

                // This replaces the protocol set for the whole process. Later requests from any
                // method are limited to TLS 1.2 until another method sets it again.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                var requestStream = request.GetRequestStream();
                var bytes = System.Text.Encoding.UTF8.GetBytes(data);
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Flush();
                requestStream.Close();
                var response = (HttpWebResponse)request.GetResponse();
                var result = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8).ReadToEnd();
                response.Close();
                return result;
            }
            catch (Exception ex)
            {
                return "接口无返回" +ex.Message;
            }
        }
        /// <summary>
        /// Posts postData as a form body using a client certificate loaded from client.p12 in the
        /// DorvoDorCert folder under the current directory. Returns the reply decoded as UTF-8.
        /// </summary>
        public static string GetPage(string Url, string postData)
        {
            // Process-wide: every later request in the process may negotiate any protocol from
            // Ssl3 to Tls12.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls
                    | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (o, certificate, chain, errors) => errors == SslPolicyErrors.None;


            //证书密码，是你证书的导出密码
            X509Certificate2 cer = new X509Certificate2((System.Environment.CurrentDirectory+ "\\DorvoDorCert\\client.p12"),
               "YOUR_CERT_PASSWORD", X509KeyStorageFlags.MachineKeySet);

             string   responseData = ""; //返回参数　
            HttpWebResponse WebResp = null;
            HttpWebRequest webRequest = null;
            // The certificate is loaded before this try, so a missing file or a wrong password
            // throws to the caller. Failures from here on are returned as text instead.
            try
            {
               
                webRequest = WebRequest.Create(Url) as HttpWebRequest;
                // Presents the loaded certificate for client authentication during the TLS
                // handshake.
                webRequest.ClientCertificates.Add(cer);
                // 把参数数据写入请求数据流
                Encoding postencoding = Encoding.UTF8;
                // postData is sent exactly as given, so it must already be URL-encoded form text.
                byte[] postdatabyte = postencoding.GetBytes(postData);
                //CookieContainer类管理HttpWebRequest创建的HttpWebResponse返回的cookie。通过HttpWebRequest.CookieContainer属性可以将一个cookie自动加到请求。
                CookieContainer container = new CookieContainer();
                // A new container per call keeps cookies only across redirects within this one
                // request.
                webRequest.CookieContainer = container;//接收cookie
       webRequest.AllowAutoRedirect = true;//是否允许自动重定向,默认为true    
                webRequest.KeepAlive = false;//是否建立长链接
                webRequest.Timeout = 60000;          //超时时间60秒
                // Supplies the process's default Windows credentials if the server asks for
                // authentication.
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                //声明本次Http请求使用的协议版本
                webRequest.ProtocolVersion = HttpVersion.Version11;
                //开始设置httpwebrequest请求相关信息
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                //写入length 才算一次完整的请求
                webRequest.ContentLength = postdatabyte.Length;
                //把参数数据写入请求数据流
                Stream streamdata = webRequest.GetRequestStream();
                // The count written must equal the ContentLength set above, otherwise the request
                // fails.
                streamdata.Write(postdatabyte, 0, postdatabyte.Length);
                streamdata.Close();

                // 获得响应流 
                WebResp = webRequest.GetResponse() as HttpWebResponse;
                Stream s = WebResp.GetResponseStream();
                StreamReader sr = new StreamReader(s, postencoding);
                responseData = sr.ReadToEnd();

                WebResp.Close();
                // Aborting after closing the response releases anything still held by the request.
                webRequest.Abort();


                return responseData;
            }
            catch (Exception ex)
            {
                // The full exception text is returned in place of a reply, so the return type
                // alone cannot tell a caller that the request failed.
                return ex.ToString();
          
            }
        }

        /// <summary>
        /// 使用公钥及私钥证书请求数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="method"></param>
        /// <param name="content"></param>
        /// <param name="headers"></param>
        /// <param name="certificatePath">证书文件路径</param>
        /// <param name="certPassword">证书密码</param>
        /// <returns></returns>
        public static string HttpWebRequestWithCertificate(string url, string method, string content, Dictionary<string, string> headers, string certificatePath, string certPassword)
        {
            // Returns the trimmed reply body. It returns "" if the response has no stream, and the
            // exception message plus stack trace on any failure.
            string result = string.Empty;
            try
            {
                // Process-wide protocol set, shared with every other request in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls
                        | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                // Loads the certificate and its private key into the machine key set.
                // PersistKeySet keeps the imported key stored after this object is released.
                X509Certificate2 mCert = new X509Certificate2(certificatePath, certPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(content);
                //创建Post请求
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                //添加证书
                myReq.ClientCertificates.Add(mCert);
                myReq.ContentType = "text/json";
                myReq.Method = method;
                // The body is always written, even when content is empty and the length is 0.
                // method must therefore allow a body, such as POST or PUT, because HttpWebRequest
                // refuses a request stream for GET.
                myReq.ContentLength = postData.Length;

                if (headers != null && headers.Count > 0)
                {
                    foreach (KeyValuePair<string, string> keyValuePair in headers)
                    {
                        // Headers.Add throws for headers that HttpWebRequest exposes as
                        // properties, such as Content-Type, and that ends in the error-text
                        // return.
                        myReq.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
                using (System.IO.Stream reqStream = myReq.GetRequestStream())
                {
                    reqStream.Write(postData, 0, postData.Length);
                    reqStream.Close();
                }

                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse(); 
                Stream stream = HttpWResp.GetResponseStream();
                if (stream != null)
                {
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                    result = sr.ReadToEnd().Trim();
                    sr.Close();
                    stream.Close();
                    myReq.Abort();
                    HttpWResp.Close();
                }
            }
            catch (Exception ex)
            {
                return ex.Message + ex.StackTrace;
            }
            return result;
        }

        /// <summary>
        /// Adds the certificate in cerFileName to the local machine's Trusted Publishers store. Any
        /// failure, such as a missing file or no write access to that store, returns false.
        /// </summary>
        public static bool importCER(string cerFileName)
        {
            try
            {
                X509Certificate2 cer = new X509Certificate2(cerFileName);
                X509Store store = new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine);//获得本机存储区
                store.Open(OpenFlags.ReadWrite);//设置访问权限为读写
                store.Add(cer);//添加证书
                store.Close();//关闭证书库
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 安装p12文件
        /// </summary>
        /// <param name="certPath"></param>
        /// <param name="certPass"></param>
        /// <returns></returns>
        public static bool importP12(string certPath, string certPass)
        {
            // Loads the p12 with certPass and adds it to the same local machine Trusted Publishers
            // store as importCER; any failure returns false.
            try
            {
                X509Certificate2 cer = new X509Certificate2(certPath, certPass);
                X509Store store = new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine);//获得本机存储区
                store.Open(OpenFlags.ReadWrite);//设置访问权限为读写
                store.Add(cer);//添加证书
                store.Close();//关闭证书库
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 安装pfx文件
        /// </summary>
        /// <param name="certPath"></param>
        /// <param name="certPass"></param>
        /// <returns></returns>
        public static bool importPFX(string certPath, string certPass)
        {
            // Every certificate in the file is added, with its key persisted, to the store the
            // parameterless X509Store opens, which is the current user's personal store. If one
            // add fails, false is returned, but certificates already added stay in the store.
            X509Certificate2Collection collection = new X509Certificate2Collection();
            try
            {
                collection.Import(certPath, certPass, X509KeyStorageFlags.PersistKeySet);
                X509Certificate2Enumerator x509Certificate2Enumerator = collection.GetEnumerator();
                while (x509Certificate2Enumerator.MoveNext())
                {
                    X509Certificate2 c = x509Certificate2Enumerator.Current;
                    X509Store store = new X509Store();
                    // MaxAllowed opens the store with the highest access the process is granted.
                    store.Open(OpenFlags.MaxAllowed);
                    store.Add(c);
                    store.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 证书验证回调
        /// </summary>
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // Same rule as CheckValidationResult: returns true only when there are no policy
            // errors.
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Appends the parameters directly to url and sends a GET, returning the body. With null or
        /// empty parameters no request is made and "" is returned; errors are logged and also give
        /// "".
        /// </summary>
        public static string httpGet(string url, IDictionary<string, string> parameters)
        {
            string responseMsg = string.Empty;
            if (parameters != null && parameters.Count != 0)
            {
                try
                {
                    //构造参数
                    StringBuilder buffer = new StringBuilder();
                    int i = 0;
                    foreach (string key in parameters.Keys)
                    {
                        if (key == "json")
                        {
                            buffer.AppendFormat("{0}", parameters[key]);
                        }
                        else if (i > 0)
                        {
                            buffer.AppendFormat("&{0}={1}", key, parameters[key]);
                        }
                        else
                        {
                            buffer.AppendFormat("{0}={1}", key, parameters[key]);
                        }
                        i++;
                    }
                    url = url + buffer;

                    //发送get请求
                    HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
                    webrequest.Method = "GET";

                    //获得返回的数据
                    using (System.IO.Stream s = webrequest.GetResponse().GetResponseStream())
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
                        {
                            responseMsg = sr.ReadToEnd();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("HttpUtils.httpGet请求异常：" + ex.Message);
                }
            }
            return responseMsg;
        }

        /// <summary>
        /// 通过GET形式发送http请求，并获得XML形式的返回值
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static System.Xml.XmlDocument QueryGetWebService(string URL, IDictionary<string, string> parameters)
        {
            // Builds the same unescaped query as httpGet through GetParaString, so URL must
            // already contain the '?'. Exceptions from the request or from XML parsing reach the
            // caller.
            string para = GetParaString(parameters);
            HttpWebRequest requestMiucp = (HttpWebRequest)WebRequest.Create(URL + para);
            requestMiucp.Method = "GET";
            requestMiucp.ContentType = "application/x-www-form-urlencoded";
            // Applies the default credentials and a 10-second timeout.
            SetWebRequest(requestMiucp);
            return ReadXmlResponse(requestMiucp.GetResponse());
        }


        #region 私有辅助函数

        /// <summary>
        /// Joins the pairs as key=value with '&amp;' in dictionary order, without escaping and with
        /// no special "json" key; null or empty input gives "".
        /// </summary>
        private static string GetParaString(IDictionary<string, string> parameters)
        {
            if (parameters != null && parameters.Count != 0)
            {

                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (string key in parameters.Keys)
                {
                    if (i > 0)
                    {
                        buffer.AppendFormat("&{0}={1}", key, parameters[key]);
                    }
                    else
                    {
                        buffer.AppendFormat("{0}={1}", key, parameters[key]);
                    }
                    i++;
                }
                return buffer.ToString();
            }
            return "";
        }

        private static void SetWebRequest(HttpWebRequest request)
        {
            request.Credentials = CredentialCache.DefaultCredentials;
            // Given in milliseconds, so 10000 is 10 seconds, unlike the seconds-based timeout
            // argument of CreatePostHttpResponse.
            request.Timeout = 10000;
        }

        private static System.Xml.XmlDocument ReadXmlResponse(WebResponse response)
        {
            // Reads the whole response as UTF-8 text before parsing it.
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string xmlString = sr.ReadToEnd();
            sr.Close();
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities referenced by
            // the reply.
            xmlDoc.XmlResolver = null;
            // Malformed XML throws an XmlException to the caller.
            xmlDoc.LoadXml(xmlString);
            return xmlDoc;
        }
        #endregion
    }
}
