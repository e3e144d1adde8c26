/*
 * Writes the URL, parameters and query id of a failed server request to the file log via
 * Log4NetService.
 */
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 服务器异常处理类
    /// </summary>
    public class OnLineExceptionBusiness : IOnLineExceptionBusiness
    {
        private string _parameters
        {
            set;
            get;
        }
        private string _type
        {
            set;
            get;
        }
        private string queryid
        {
            set;
            get;
        }
        /// <summary>
        /// Only url, parameters and queryid go into the log line; the type argument is not written,
        /// and nothing is stored or sent.
        /// </summary>
        public void AddException(string type, string url, string parameters, string queryid)
        {
            Log4NetService.NotesToFile("增加异常请求记录, url=" + url + ", parameters=" + parameters + ", queryid=" + queryid);
        }
    }
}
