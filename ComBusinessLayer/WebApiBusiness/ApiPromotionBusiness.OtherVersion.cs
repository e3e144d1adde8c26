/*
 * Queries a gift certificate, verifies its use against a bill, and lists the promotions valid for
 * given projects and products. Each method posts a form through
 * ClientSynBusiness.ZMHttpRequestLoading with an empty message text. It parses the reply with the
 * default JSON settings, not ClientSynBusiness.JsonSeriSetting, and treats retcode "0" as success.
 * On failure it returns retmsg when present, and otherwise the parameterless BusinessResult.
 */
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiPromotionBusiness : IApiPromotionBusiness
    {
        #region  查询礼品券
        /// <summary>
        /// 查询礼品券
        /// </summary>
        /// <param name="fno"></param>
        /// <returns></returns>
        public BusinessResult GetGiftCetificate(string fno)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("fno", fno);

            // The empty third argument gives the loading request no message text.
            var res = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/mppt/query", pairs, "");
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res);
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                // An absent, blank or "{}" data still returns success, but with no certificate.
                // Callers must check for the payload before using it.
                if ((jobjRetCode["data"] != null) && (!String.IsNullOrWhiteSpace(jobjRetCode["data"].ToString())) && (!jobjRetCode["data"].ToString().Equals("{}")))
                {
                    var giftCertificateDto = JsonConvert.DeserializeObject<ApiGiftCertificateDto>(jobjRetCode["data"].ToString());

                    return new BusinessResult(isSuccess, "", giftCertificateDto);
                }

                // This success result carries no data object, which separates "found nothing" from
                // a failed request only by the payload being absent.
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
                {
                    var msg = jobjRetCode["retmsg"].ToString();

                    return new BusinessResult(isSuccess, msg);
                }
            }
            return new BusinessResult();
        }
        #endregion

        #region 验证礼品券使用
        /// <summary>
        /// 验证礼品券使用
        /// </summary>
        /// <param name="fno"></param>
        /// <param name="vipid"></param>
        /// <param name="billno"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        public BusinessResult VerifyGiftCetificate(string fno, string vipid, string billno, decimal amt)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("fno", fno);
            pairs.Add("vipid", vipid);
            pairs.Add("billno", billno);
            // amt.ToString() without a format uses the current culture, so the decimal separator
            // sent follows the machine's culture settings.
            pairs.Add("amt", amt.ToString());

            var res = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/mppt/verify", pairs, "");
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res);
            // Only retcode matters for verification; any data in the reply is ignored.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
                {
                    var msg = jobjRetCode["retmsg"].ToString();

                    return new BusinessResult(isSuccess, msg);
                }
            }
            return new BusinessResult();
        }
        #endregion

        #region  IApiPromotionBusiness 成员

        /// <summary>
        /// Sends the project and product ids as two comma-joined strings and returns the promotions
        /// the server reports as valid for them.
        /// </summary>
        public BusinessResult GetValidFindList(List<string> projectids, List<string> productids)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            // String.Join turns ["p1","p2"] into "p1,p2", and an empty list into "". A null list
            // throws ArgumentNullException before any request is made.
            pairs.Add("projectids", String.Join(",", projectids));
            pairs.Add("productids", String.Join(",", productids));

            var res = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/mppt/validFindList", pairs, "");
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res);
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                // The guard checks only data; the rows are then read from data.list.
                if ((jobjRetCode["data"] != null) && (!String.IsNullOrWhiteSpace(jobjRetCode["data"].ToString())) && (!jobjRetCode["data"].ToString().Equals("{}")))
                {
                    var promotions = JsonConvert.DeserializeObject<List<PromotionDto>>(jobjRetCode["data"]["list"].ToString());

                    return new BusinessResult(isSuccess, "", promotions);
                }

                // With empty or "{}" data, the result is a success without a promotion list.
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
                {
                    var msg = jobjRetCode["retmsg"].ToString();

                    return new BusinessResult(isSuccess, msg);
                }
            }
            return new BusinessResult();
        }
        #endregion
    }
}
