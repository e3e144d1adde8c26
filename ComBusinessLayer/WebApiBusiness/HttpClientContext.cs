/*
 * Holds a cookie collection and a referer string as two plain get/set properties, with no logic of
 * its own.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using System.Net;

namespace ComBusinessLayer.WebApiBusiness
{
    public class HttpClientContext
    {
        private CookieCollection cookies;

        private string referer;

        public CookieCollection Cookies
        {
            get { return cookies; }
            set { cookies = value; }
        }

        /// <summary>
        /// 请求服务器地址
        /// </summary>
        public string Referer
        {
            get { return referer; }
            set { referer = value; }
        }
    }
}
