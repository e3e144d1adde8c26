/*
 * Wraps five server endpoints for promotions and set meals: gift-certificate lookup and
 * verification, the promotion query, set-meal listing and updating a sale bill's set meals. Each
 * method puts its arguments into a dictionary of string keys, appends a path to
 * Constants.SERVER_URL, sends it through ClientSynBusiness.ZMHttpRequestLoading and parses the
 * reply as a JObject. A retcode of "0" means success. A data field that is present and neither
 * blank nor "{}" is deserialized into the method's DTO and attached to the BusinessResult.
 * Otherwise retmsg becomes the failure message, and a reply without one falls back to the
 * parameterless BusinessResult. The class keeps no state, so the methods can be called in any
 * order.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 营销管理相关接口
    /// </summary>
    public class ApiPromotionBusiness: IApiPromotionBusiness
    {
        /// <summary>
        /// 获取礼券档案
        /// <para>2021-03-24</para>
        /// </summary>
        /// <param name="fno">券号</param>
        /// <returns></returns>
        public BusinessResult GetGiftCetificate(string fno)
        {
            // success stays false unless retcode is "0", and it is passed into each BusinessResult
            // built below.
            bool success = false;
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("fno", fno);
            string url = Constants.SERVER_URL + "/mppt/query";
            // The reply is first parsed without a type, so retcode, retmsg and data can be checked
            // before a DTO is chosen; the cast expects a JSON object at the top level.
            JObject res = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, keys));
            // Only a retcode that prints as "0" counts as success, so the string "0" and the
            // number 0 both pass.
            if (res != null && res["retcode"].ToString() == "0")
            {
                success = true;
                // A successful reply may carry no certificate. A missing, blank or empty-object
                // data field still gives success, but with no payload, so callers must check the
                // payload as well as the flag.
                if (res["data"] != null && !string.IsNullOrWhiteSpace(res["data"].ToString()) && !res["data"].ToString().Equals("{}"))
                {
                    // The whole data object maps onto one ApiGiftCertificateDto; fields it does
                    // not declare are ignored by the default Json.NET settings.
                    ApiGiftCertificateDto gift = JsonConvert.DeserializeObject<ApiGiftCertificateDto>(res["data"].ToString());
                    return new BusinessResult(success, "", gift);
                }
                else
                {
                    return new BusinessResult(success, "");
                }
            }
            else
            {
                // On failure the server text is passed through: retcode "1" with retmsg "x" gives
                // success false and message "x".
                if (res != null && res["retmsg"] != null)
                {
                    string message = res["retmsg"].ToString();
                    return new BusinessResult(success, message);
                }
                else
                {
                    // Reached when parsing gave null or the failed reply has no retmsg; the
                    // parameterless constructor decides what the result holds.
                    return new BusinessResult();
                }
            }
        }
        /// <summary>
        /// 检查券号是否可用
        /// <para>2021-03-24</para>
        /// </summary>
        /// <param name="fno">券号</param>
        /// <returns></returns>
        public BusinessResult VerifyGiftCetificate(string fno,  string vipid, string billno, decimal amt)
        {
            bool success = false;
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("fno", fno);
            keys.Add("vipid", vipid);
            keys.Add("billno", billno);
            // decimal.ToString keeps the value's scale and uses the current culture, so 12.50m is
            // sent as "12.50", not "12.5".
            keys.Add("amt", amt.ToString());
            string url = Constants.SERVER_URL + "/mppt/verify";
            JObject res = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, keys));
            if (res != null && res["retcode"].ToString() == "0")
            {
                success = true;
                // Verification returns no payload: the success flag alone carries the result, and
                // any data field in the reply is ignored.
                return new BusinessResult(success, "");
            }
            else
            {
                if (res != null && res["retmsg"] != null)
                {
                    string message = res["retmsg"].ToString();
                    return new BusinessResult(success, message);
                }
                else
                {
                    return new BusinessResult();
                }
            }
        }

        /// <summary>
        /// 活动查询--全集
        /// <para>2021-03-26</para>
        /// </summary>
        /// <param name="projectids"></param>
        /// <param name="productids"></param>
        /// <returns></returns>
        public BusinessResult GetValidFindList(List<string> projectids, List<string> productids)
        {
            bool success = false;
            Dictionary<string, string> keys = new Dictionary<string, string>();
            // Both lists are sent as comma-joined strings, so ["p1","p2"] becomes "p1,p2". An
            // empty list sends "", and a null list makes string.Join throw before any request is
            // made.
            keys.Add("projectids", string.Join(",", projectids));
            keys.Add("productids", string.Join(",", productids));
            string url = Constants.SERVER_URL + "/mppt/validFindList";
            JObject res = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, keys));
            if (res != null && res["retcode"].ToString() == "0")
            {
                success = true;
                if (res["data"] != null && !string.IsNullOrWhiteSpace(res["data"].ToString()) && !res["data"].ToString().Equals("{}"))
                {
                    // Unlike the other methods, this one reads the promotions from data.list, so
                    // data is expected to be an object that wraps the array.
                    List<PromotionDto> promotionDtos = JsonConvert.DeserializeObject<List<PromotionDto>>(res["data"]["list"].ToString());
                    return new BusinessResult(success, "", promotionDtos);
                }
                else
                {
                    return new BusinessResult(success, "");
                }
            }
            else
            {
                // Same failure handling as the certificate methods: retmsg if present, otherwise
                // the default result.
                if (res != null && res["retmsg"] != null)
                {
                    string message = res["retmsg"].ToString();
                    return new BusinessResult(success, message);
                }
                else
                {
                    return new BusinessResult();
                }
            }
        }
        /// <summary>
        /// 获取套餐列表
        /// <para>2021-03-26</para>
        /// </summary>
        /// <param name="roomid">房间ID</param>
        /// <param name="handcardid">会员卡ID</param>
        /// <returns></returns>
        public BusinessResult GetComboFindList(string roomid, string handcardid)
        {
            bool success = false;
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("roomid", roomid);
            keys.Add("handcardid", handcardid);
            // This and the next method call the salebill path rather than mppt, but they parse the
            // reply in the same way.
            string url = Constants.SERVER_URL + "/salebill/selectSetmealList";
            JObject res = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, keys));
            if (res != null && res["retcode"].ToString() == "0")
            {
                success = true;
                if (res["data"] != null && !string.IsNullOrWhiteSpace(res["data"].ToString()) && !res["data"].ToString().Equals("{}"))
                {
                    // Here data itself is the array. An empty array "[]" passes the check above
                    // and gives success with an empty list rather than no payload.
                    List<HXComboDto> HXComboDtos = JsonConvert.DeserializeObject<List<HXComboDto>>(res["data"].ToString());
                    return new BusinessResult(success, "", HXComboDtos);
                }
                else
                {
                    return new BusinessResult(success, "");
                }
            }
            else
            {
                if (res != null && res["retmsg"] != null)
                {
                    string message = res["retmsg"].ToString();
                    return new BusinessResult(success, message);
                }
                else
                {
                    return new BusinessResult();
                }
            }
        }
        /// <summary>
        /// 更新销售单中的套餐项目
        /// <para>2021-03-26</para>
        /// </summary>
        /// <param name="roomid">房间ID</param>
        /// <param name="handcardid">会员卡ID</param>
        /// <param name="billid">单据ID</param>
        /// <returns></returns>
        public BusinessResult UpdateBillSetmeal(string roomid, string handcardid, string billid)
        {
            bool success = false;
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("roomid", roomid);
            keys.Add("handcardid", handcardid);
            // The room, member card and bill ids are all sent together; Dictionary.Add would throw
            // only on a repeated key, and these three keys are distinct.
            keys.Add("billid", billid);
            string url = Constants.SERVER_URL + "/salebill/updateBillSetmeal";
            JObject res = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(url, keys));
            if (res != null && res["retcode"].ToString() == "0")
            {
                success = true;
                if (res["data"] != null && !string.IsNullOrWhiteSpace(res["data"].ToString()) && !res["data"].ToString().Equals("{}"))
                {
                    // The reply to the update is read as a GetRoomListDto and returned as the
                    // payload, not as a set-meal list.
                    GetRoomListDto getRoomListDto = JsonConvert.DeserializeObject<GetRoomListDto>(res["data"].ToString());
                    return new BusinessResult(success, "", getRoomListDto);
                }
                else
                {
                    return new BusinessResult(success, "");
                }
            }
            else
            {
                if (res != null && res["retmsg"] != null)
                {
                    string message = res["retmsg"].ToString();
                    return new BusinessResult(success, message);
                }
                else
                {
                    // As in the other methods, a missing reply or one without retmsg yields the
                    // parameterless BusinessResult.
                    return new BusinessResult();
                }
            }
        }
    }
}
