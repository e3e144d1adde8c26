/*
 * Looks up a localized string by key, as an extension on string, in the XML document held by
 * CommBusiness.Provider.
 */
using SeviceLayer;
using System;
using System.Xml;

namespace ComBusinessLayer.BaseBusiness
{
    public static class LangHelper
    {
 
        public static string GetXmlLocalizedString(this string key, string defaultMessage = "")
        {
            try
            {
                if (CommBusiness.Provider == null || CommBusiness.Provider.Document == null)
                {
                    return defaultMessage;
                }
                // The key becomes the last XPath step under /language/resources. A missing node
                // leaves item null, and that error, like an invalid key, is caught, logged and
                // answered with defaultMessage.
                XmlNode item = CommBusiness.Provider.Document.SelectSingleNode("/language/resources/" + key);
                return item.InnerText;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("多版本不存在KEY"+key);
                Log4NetService.NotesToFile("多版本不存在KEY" + ex.Message);
                return defaultMessage;
            }
        }
    }
}
