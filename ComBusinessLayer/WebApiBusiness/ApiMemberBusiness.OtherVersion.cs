/*
 * Wraps the member endpoints of the server. Each public method packs its arguments into a
 * string-keyed form dictionary and sends it with ClientSynBusiness.ZMHttpRequestLoading or
 * ZMHttpRequest to a path under Constants.SERVER_URL, then parses the JSON reply. A reply counts
 * as success only when ClientSynBusiness.isSuccess accepts it; otherwise its retmsg becomes the
 * message. An exception is caught and its text becomes the message, so callers always get a
 * BusinessResult back. Methods that change a member mostly turn the reply's data into a
 * t_vip_infoDto and store it with MemberBusiness.UpdateVipInfo, and money operations then call
 * InsertVipMoney, in that order.
 */
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Holds no fields, so calls share no state. Every method builds its request only from its
    /// arguments and the static members of Constants, ClientSynBusiness and CommBusiness, and each
    /// one that writes locally creates its own MemberBusiness.
    /// </summary>
    public class ApiMemberBusiness : IApiMemberBusiness
    {
        /// <summary>
        /// 精确查询会员信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="searchType"></param>
        /// <param name="vipid"></param>
        /// <param name="opertype"></param>
        /// <returns></returns>
        public BusinessResult GetMemberInfoAccurately(string code, int searchType, string vipid = "", string opertype = "")
        {
            // result starts false and the list starts empty, so an empty or whitespace reply
            // returns failure with an empty message and no rows, and never a null list.
            bool result = false;
            string message = "";
            List<t_vip_infoDto> dataList = new List<t_vip_infoDto>();
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("searchtype", searchType.ToString());
                // The key goes under vipid only when searchType is 2 and vipid has text; every
                // other case sends code as cond. For example, searchType 2 with a blank vipid
                // sends cond=code, and searchType 1 with a vipid still sends cond=code.
                if (searchType == 2 && !string.IsNullOrWhiteSpace(vipid))
                {
                    dicPar.Add("vipid", vipid);
                }
                else
                {
                    dicPar.Add("cond", code);
                }
                // opertype is always sent, as an empty string when the caller leaves the default,
                // so the dictionary keys are the same for every call apart from vipid/cond.
                dicPar.Add("opertype", opertype);
                // The empty third argument is the slot where other methods in this class pass a
                // wait text; the final 0 is passed the same way by every call here.
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/getVipInfoList.do", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    // The cast requires the reply to be a JSON object. An array or scalar reply
                    // throws InvalidCastException, which the catch turns into a failed result.
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        // A successful reply whose data is missing, blank or the literal {} still
                        // returns true with an empty list, so callers have to check the row count
                        // as well as the flag.
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            dataList = JsonConvert.DeserializeObject<List<t_vip_infoDto>>(jsonObj["data"].ToString());
                            // Zero or several hits leave the local store untouched; only a single
                            // hit is written back with UpdateVipInfo.
                            if (dataList.Count() == 1)//如果是查到单个会员就更新本地资料
                            {
                                t_vip_infoDto fetchMemeber = dataList[0];
                                IMemberBusiness memberBusiness = new MemberBusiness();
                                memberBusiness.UpdateVipInfo(fetchMemeber);
                            }
                        }
                        // retmsg is read on success too, so the server's text reaches the caller
                        // either way. A reply without retmsg throws NullReferenceException here,
                        // and the catch below then reports failure even though the server accepted
                        // the request.
                        message = jsonObj["retmsg"].ToString();
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // This is the only catch in the class that sets result back to false. An exception
                // anywhere in the try, including one from UpdateVipInfo, reports failure here,
                // while in the other methods result keeps whatever value it had reached.
                result = false;
                message = ex.Message;
            }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 修改会员
        /// </summary>
        /// <param name="model">修改的会员数据(必须是会员查询里面获取得model后修改得值，如果从商家端获取的model进行修改会员值，那么可能会有不可预知的错误发生  如果需要对查询得model进行更值并且去执行修改操作  请通过JsonConvert设置设置NullValueHandling=ignore参数，以防止会员表数据丢失)</param>
        /// <returns></returns>
        public BusinessResult Update(t_vip_infoDto model)
        {
            bool result = false;
            string message = "";
            // A null model returns at once with the fixed invalid-member text and a null data
            // object, before any request is built.
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                // NullValueHandling.Include writes every null property as an explicit JSON null. A
                // field left null on model therefore travels as null and is not left out, and
                // indented formatting only adds whitespace to the vipinfo text.
                JsonSerializerSettings jsSetting = new JsonSerializerSettings();
                jsSetting.NullValueHandling = NullValueHandling.Include;
                string jsonData = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, jsSetting);
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipinfo", jsonData);
                // GetSynQueryResultID is called afresh for each request, and queryresulttims goes
                // as the fixed string "5". Other write methods in this class add the same pair as
                // their last two parameters.
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/update", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        // result is set before the local write. The catch does not clear it, so if
                        // deserializing or UpdateVipInfo throws, the caller sees true together
                        // with the exception text in message.
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // On success with data, model is replaced by the server's copy and
                            // that copy is stored locally. The returned object is then the
                            // server's member; without data, or on failure, it is the caller's own
                            // model.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 办理会员
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult Add(t_vip_infoDto model, t_vip_typeDto memberType, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string billno)
        {
            // Opens a membership by posting the full member JSON to /vipInfo/add together with
            // payment, sales and bill fields. Only model is required: a null payway or user turns
            // its fields into empty strings.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                JsonSerializerSettings jsSetting = new JsonSerializerSettings();
                jsSetting.NullValueHandling = NullValueHandling.Include;
                string jsonData = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, jsSetting);
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipinfo", jsonData);
                dicPar.Add("billno", billno);
                dicPar.Add("payid", payway == null ? "" : payway.payid);
                dicPar.Add("payname", payway == null ? "" : payway.name);
                // decimal.ToString follows the current culture, so an amount such as 12.5 is sent
                // as "12,5" under a culture with a comma separator. The same holds for every
                // amount formatted this way below.
                dicPar.Add("payamt", payamt.ToString());
                dicPar.Add("saleid", user == null ? "" : user.userid);
                dicPar.Add("salename", user == null ? "" : user.name);
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/add", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // Both local calls use the server's copy of the member. UpdateVipInfo
                            // runs first and InsertVipMoney second, with code 2, payamt and a 0 in
                            // the last position, which receives sendamt or givemoney in other
                            // methods. Without reply data neither runs, so no local money record
                            // is written.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                            memberBusiness.InsertVipMoney(model, payway, 2, payamt, 0);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="sendamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult Recharge(t_vip_infoDto model, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, decimal sendamt, string billno, string remark)
        {
            // Recharges through /vipInfo/changeMoney with opertype "1". UpdateNowMoney posts to
            // the same endpoint with opertype "2", empty sales fields and a different
            // InsertVipMoney code, and otherwise follows the same steps.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                // payway is read without a null check here. A null payway throws inside the try
                // and comes back as a failed result that carries the exception text and the
                // caller's model.
                dicPar.Add("payid", payway.payid);
                dicPar.Add("payname", payway.name);
                // The paid amount goes as amt and sendamt as giveamt. Both use culture-dependent
                // decimal text, and the method puts no bound on either value.
                dicPar.Add("amt", payamt.ToString());
                dicPar.Add("giveamt", sendamt.ToString());
                dicPar.Add("memo", remark);
                dicPar.Add("saleid", user == null ? "" : user.userid);
                dicPar.Add("salename", user == null ? "" : user.name);
                dicPar.Add("billno", billno);
                dicPar.Add("opertype", "1");//参数teachtype废弃，改为调用opertype
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");

                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/changeMoney", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // After the server copy is stored, InsertVipMoney records code 1 with
                            // payamt and sendamt. The local money record therefore takes the
                            // caller's amounts, not amounts from the reply, and is skipped when
                            // the reply has no data.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                            memberBusiness.InsertVipMoney(model, payway, 1, payamt, sendamt);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 挂失解挂会员
        /// </summary>
        /// <param name="model"></param>
        /// <param name="operType"></param>
        /// <returns></returns>
        public BusinessResult UpdateCardStatus(t_vip_infoDto model, int operType)
        {
            // Sends operType unchanged as cardstatus, as its decimal text, so 1 becomes "1". Its
            // range is not checked, and any integer the caller passes is forwarded.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("cardstatus", operType.ToString());
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/updateCardStatus", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // A successful reply with data refreshes both the returned model and
                            // the local record; a success without data returns the caller's model
                            // untouched.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 换卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="newMember"></param>
        /// <returns></returns>
        public BusinessResult ChangeCard(t_vip_infoDto model, t_vip_infoDto newMember)
        {
            // Only model is null-checked. newMember supplies the new card number, rfcode and
            // password, so a null newMember throws inside the try and returns failure with the old
            // model.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                // The old identity comes from model (vipid, vipno) and the replacement values come
                // from newMember. Passing the two members in the wrong order sends the old number
                // as the new one.
                dicPar.Add("newvipno", newMember.vipno);
                dicPar.Add("rfcode", newMember.rfcode);
                dicPar.Add("password", newMember.password);
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/vipReplacement", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // Reassigning model does not change the caller's object. The refreshed
                            // member, which the server returns after the card swap, is only
                            // visible through the result's data.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 会员修改密码
        /// </summary>
        /// <param name="model"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public BusinessResult ChangePwd(t_vip_infoDto model, string password)
        {
            // The current password is taken from model.password, so model must still hold the
            // value it was loaded with, and password is the new one. changetype "0" is sent here;
            // InitPwd posts to the same endpoint with changetype "1".
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                // Both passwords go as plain strings in the form dictionary. Nothing here checks
                // length, content or whether they differ.
                dicPar.Add("password", password);
                dicPar.Add("oldpassword", model.password);
                dicPar.Add("changetype", "0");
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/changePwd", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 初始化（重置）会员密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult InitPwd(t_vip_infoDto model)
        {
            // Reuses /vipInfo/changePwd with changetype "1" and the fixed new password "1". The
            // old password again comes from model.password, so a model with a stale password field
            // sends that stale value.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                dicPar.Add("oldpassword", model.password);
                dicPar.Add("password", "1");
                dicPar.Add("changetype", "1");
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/changePwd", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 增扣积分
        /// </summary>
        /// <param name="model"></param>
        /// <param name="point"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult AddPoint(t_vip_infoDto model, decimal point, string remark, string billno)
        {
            // Adds or deducts points through /vipInfo/point. point is sent as culture-dependent
            // decimal text with its sign, and no bound is applied. Only the member record is
            // refreshed afterward; no money record is written.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                dicPar.Add("point", point.ToString());
                // remark and billno are forwarded as given, nulls included, since the dictionary
                // accepts null values.
                dicPar.Add("memo", remark);
                dicPar.Add("billno", billno);
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/point", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 会员续期
        /// </summary>
        /// <param name="model">会员信息</param>
        /// <param name="payway">支付方式</param>
        /// <param name="newdate">新有效期</param>
        /// <param name="user">经办信息</param>
        /// <param name="payamt">续期金额</param>
        /// <param name="billno">流水号</param>
        /// <returns></returns>
        public BusinessResult ReNewDate(t_vip_infoDto model, t_bi_paywayDto payway, DateTime newdate, t_technician_infoDto user, decimal payamt, string billno)
        {
            // Extends a member's validity through /vipInfo/renewDate. Besides the date it sends
            // payment and bill fields, and a null payway or user becomes empty strings.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                // The format keeps only year, month and day joined by hyphens, so any time of day
                // on newdate is dropped before sending.
                dicPar.Add("date", newdate.ToString("yyyy-MM-dd"));
                dicPar.Add("payid", payway == null ? "" : payway.payid);
                dicPar.Add("payname", payway == null ? "" : payway.name);
                dicPar.Add("payamt", payamt.ToString());
                // The operator's userid goes under the key jscardid and no operator name is sent,
                // unlike Add and Recharge, which send saleid and salename.
                dicPar.Add("jscardid", user == null ? "" : user.userid);
                dicPar.Add("billno", billno);
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");

                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/renewDate", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // Both local writes depend on the reply carrying data. InsertVipMoney
                            // gets code 7 with payamt and 0, using the server copy of the member.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                            memberBusiness.InsertVipMoney(model, payway, 7, payamt, 0);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 会员转值，调用接口和充值一样
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <param name="givemoney"></param>
        /// <returns></returns>
        public BusinessResult UpdateNowMoney(t_vip_infoDto model, t_bi_paywayDto payway, decimal payamt, string billno, string remark, decimal givemoney)
        {
            // Posts to the same /vipInfo/changeMoney endpoint as Recharge, but with opertype "2".
            // saleid and salename are always empty here, and payway is dereferenced without a
            // check.
            bool result = false;
            string message = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                dicPar.Add("payid", payway.payid);
                dicPar.Add("payname", payway.name);
                // payamt goes as amt and givemoney as giveamt, matching the keys Recharge uses for
                // its paid and sent amounts.
                dicPar.Add("amt", payamt.ToString());
                dicPar.Add("giveamt", givemoney.ToString());
                dicPar.Add("memo", remark);
                dicPar.Add("saleid", "");
                dicPar.Add("salename", "");
                dicPar.Add("billno", billno);
                dicPar.Add("opertype", "2");//参数teachtype废弃，改为调用opertype
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");

                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/changeMoney", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // The local money record uses code 8 with the caller's payamt and
                            // givemoney, after the server copy has been stored with UpdateVipInfo.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                            memberBusiness.InsertVipMoney(model, payway, 8, payamt, givemoney);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 签单列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult GetWrittenList(t_vip_infoDto model)
        {
            // Lists the member's written bills with a single request for page 1 with page size
            // 500. No later page is fetched, so at most what the server puts on that first page is
            // returned. A null model returns failure with an empty list rather than null.
            bool result = false;
            string message = "";
            List<MemberWrittenDto> dataList = new List<MemberWrittenDto>();
            if (model == null) { return new BusinessResult(false, "会员信息无效", dataList); }
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("page", "1");
                dicPar.Add("pagesize", "500");
                // This is one of the calls that pass a wait text as the third argument, where the
                // read-only calls above pass an empty string.
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/getVipWrittenList", dicPar, "获取签单列表中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // data is a nested object. Its text is parsed again as a JObject and
                            // only its list property is read; a bare array in data would fail the
                            // cast and land in the catch.
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonData["list"] != null && !string.IsNullOrWhiteSpace(jsonData["list"].ToString()))
                            {
                                dataList = JsonConvert.DeserializeObject<List<MemberWrittenDto>>(jsonData["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 签单还款
        /// </summary>
        /// <param name="model"></param>
        /// <param name="writtenInfo"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult WrittenRePayment(t_vip_infoDto model, MemberWrittenDto writtenInfo, t_bi_paywayDto payway, decimal payamt, string billno, string remark)
        {
            // Repays one written bill. Unlike most methods here there is no null check on model,
            // so a null model or payway throws in the try and returns failure, with the caller's
            // model, null in that case, as data.
            bool result = false;
            string message = "";
            try
            {
                // writtenInfo is wrapped in a one-element list and serialized with nulls kept. The
                // server therefore always receives an array under datalist, even for a single
                // bill.
                List<MemberWrittenDto> dataList = new List<MemberWrittenDto>();
                dataList.Add(writtenInfo);

                JsonSerializerSettings jsSetting = new JsonSerializerSettings();
                jsSetting.NullValueHandling = NullValueHandling.Include;
                string jsonData = JsonConvert.SerializeObject(dataList, Newtonsoft.Json.Formatting.Indented, jsSetting);

                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", model.vipid);
                dicPar.Add("vipno", model.vipno);
                dicPar.Add("payid", payway.payid);
                dicPar.Add("payname", payway.name);
                dicPar.Add("saleid", "");
                dicPar.Add("salename", "");
                // amt is the repayment total chosen by the caller and is not compared with the
                // amount in writtenInfo.
                dicPar.Add("amt", payamt.ToString());
                dicPar.Add("remark", remark);
                dicPar.Add("billno", billno);
                dicPar.Add("datalist", jsonData);
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/vipWritten", dicPar, "会员还款中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // The server copy replaces model and is stored, then InsertVipMoney
                            // records code 6 with payamt and 0. Without reply data neither local
                            // write happens.
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(model);
                            memberBusiness.InsertVipMoney(model, payway, 6, payamt, 0);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, model);
        }

        /// <summary>
        /// 会员扣款
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        public BusinessResult Pay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno, string memo)
        {
            // Charges a member's balance through /vipInfo/pay using plain ids instead of a dto.
            // The result carries only the flag and message, although a successful reply with data
            // still refreshes the local member record.
            bool result = false;
            string message = "";
            try
            {
                // TimeOfDay is a TimeSpan, so the custom format hhmmssfff gives two-digit hours (0
                // to 23), minutes, seconds and milliseconds without separators. For example,
                // 14:05:09.123 gives "140509123". The value depends only on the clock time of the
                // call, not the date.
                string paysuffix = DateTime.Now.TimeOfDay.ToString("hhmmssfff");
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", vipid);
                dicPar.Add("vipno", vipno);
                dicPar.Add("payid", payid);
                dicPar.Add("payname", payname);
                dicPar.Add("saleid", "");
                dicPar.Add("salename", "");
                dicPar.Add("amt", payamt.ToString());
                dicPar.Add("billno", billno);
                // A memo with text gets an underscore and the suffix appended, so memo "A1" at the
                // time above becomes "A1_140509123". A blank or null memo is replaced by the
                // suffix alone.
                if (!string.IsNullOrWhiteSpace(memo))
                {
                    dicPar.Add("memo", memo + "_" + paysuffix);//小于16时，后台会把前面补0，需要把时间放在后面，才能防止重复支付报错
                }
                else
                {
                    dicPar.Add("memo", paysuffix);
                }
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                // The two payment calls send "10" here, while the other write methods that include
                // the key send "5".
                dicPar.Add("queryresulttims", "10");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/pay", dicPar, "会员扣款中，请耐心等待......", 0);
                // The raw reply is logged before parsing, so it is kept even when the reply is
                // empty or the parse below throws.
                Log4NetService.NotesToFile("会员支付返回" + returnjson);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if(jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            t_vip_infoDto memberInfo = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(memberInfo);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 会员签单
        /// </summary>
        /// <param name="vipid">会员id</param>
        /// <param name="vipno">会员卡号</param>
        /// <param name="payamt">签单金额</param>
        /// <param name="billid">单号</param>
        /// <param name="billno">单据号</param>
        /// <param name="rooms">房间号</param>
        /// <param name="memo">备注</param>
        /// <returns></returns>
        public BusinessResult WrittenPay(string vipid, string vipno, decimal payamt, string billid, string billno, string rooms, string memo)
        {
            // Charges to the member's written account through /vipInfo/vipWrittenPay. It sends
            // billid and rooms besides billno but no payment type, and it builds memo with the
            // same time-of-day suffix as Pay.
            bool result = false;
            string message = "";
            try
            {
                string paysuffix = DateTime.Now.TimeOfDay.ToString("hhmmssfff");
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", vipid);
                dicPar.Add("vipno", vipno);
                dicPar.Add("saleid", "");
                dicPar.Add("salename", "");
                dicPar.Add("amt", payamt.ToString());
                // billid and billno are separate keys, and both are forwarded as given without
                // checks, nulls included.
                dicPar.Add("billid", billid);
                dicPar.Add("billno", billno);
                dicPar.Add("rooms", rooms);
                if (!string.IsNullOrWhiteSpace(memo)) 
                {
                    dicPar.Add("memo", memo + "_" + paysuffix);//小于16时，后台会把前面补0，需要把时间放在后面，才能防止重复支付报错
                }
                else 
                {
                    dicPar.Add("memo", paysuffix);
                }
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "10");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/vipWrittenPay", dicPar, "会员签单支付中，请耐心等待......", 0);
                Log4NetService.NotesToFile("会员签单返回" + returnjson);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // The refreshed member is stored locally but not returned; the result
                            // carries only the flag and message.
                            t_vip_infoDto memberInfo = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(memberInfo);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 会员转账
        /// </summary>
        /// <param name="member"></param>
        /// <param name="inMember"></param>
        /// <param name="capitalmoney"></param>
        /// <param name="givemoney"></param>
        /// <param name="password"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult Transfer(t_vip_infoDto member, t_vip_infoDto inMember, decimal capitalmoney, decimal givemoney, string password, string remark)
        {
            // Moves balance from member to inMember through /vipInfo/transfer, sending the capital
            // and gift parts as separate amounts along with the outgoing member's password.
            // Neither member is null-checked, so a null for either throws in the try and returns
            // failure with the original member.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("password", password);
                dicPar.Add("invipid", inMember.vipid);
                dicPar.Add("invipno", inMember.vipno);
                dicPar.Add("capitalmoney", capitalmoney.ToString());//本金
                dicPar.Add("givemoney", givemoney.ToString());//赠送
                dicPar.Add("memo", remark);//备注
                dicPar.Add("queryresultid", ClientSynBusiness.GetSynQueryResultID());
                dicPar.Add("queryresulttims", "5");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/transfer", dicPar, "会员转账中，请耐心等待......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // Only the member in the reply's data is stored locally and returned.
                            // No local record for inMember is written here.
                            member = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                            IMemberBusiness memberBusiness = new MemberBusiness();
                            memberBusiness.UpdateVipInfo(member);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, member);
        }

        /// <summary>
        /// 查询本金余额明细
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public BusinessResult QueryNowMoneyList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize)
        {
            // Fetches one page of balance history from /vipFundDetail/getList, newest createtime
            // first. It returns the flag, message, total row count, a sumdata summary and the page
            // rows; when the reply lacks them, total stays 0, sumdata an empty instance and the
            // rows an empty list.
            bool result = false;
            string message = "";
            List<queryNowMoneysDto> dataList = new List<queryNowMoneysDto>();
            int total = 0;
            queryNowMoneysDto sumdata = new queryNowMoneysDto();
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                // member and queryCond are read without null checks. A null for either throws in
                // the try and returns failure with the default total, summary and empty list.
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                // is_page, quick and the sort fields are fixed strings, and cond is always empty,
                // so the caller filters only through the time range, store, member type and
                // operation type below.
                dicPar.Add("is_page", "1");
                dicPar.Add("quick", "2");
                dicPar.Add("page", currentPage.ToString());
                dicPar.Add("pagesize", pageSize.ToString());
                dicPar.Add("field", "createtime");
                dicPar.Add("type", "desc");
                dicPar.Add("cond", "");
                // Both times are formatted to the second in 24-hour form. A sid or type of 0 is
                // sent as an empty string, so 0 never goes out as a filter value.
                dicPar.Add("starttime", queryCond.startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicPar.Add("endtime", queryCond.endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicPar.Add("sids", queryCond.sid == 0 ? "" : queryCond.sid.ToString());
                dicPar.Add("typeid", member.typeid);
                dicPar.Add("opertype", queryCond.type == 0 ? "" : queryCond.type.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipFundDetail/getList", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // data is reparsed from its text into a JObject so that list, total
                            // and sumdata can be read by name. Each one is read only when present
                            // and non-blank, independently of the others.
                            JObject jsonRetData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonRetData["list"] != null && !string.IsNullOrWhiteSpace(jsonRetData["list"].ToString()))
                            {
                                dataList = JsonConvert.DeserializeObject<List<queryNowMoneysDto>>(jsonRetData["list"].ToString());
                            }
                            if (jsonRetData["total"] != null && !string.IsNullOrWhiteSpace(jsonRetData["total"].ToString()))
                            {
                                // Convert.ToInt32 works on the JValue through IConvertible. A
                                // non-numeric total throws, and because result is already true,
                                // the caller gets true with the exception text and the rows parsed
                                // so far.
                                total = Convert.ToInt32(jsonRetData["total"]);
                            }
                            if (jsonRetData["sumdata"] != null && !string.IsNullOrWhiteSpace(jsonRetData["sumdata"].ToString()))
                            {
                                sumdata = JsonConvert.DeserializeObject<queryNowMoneysDto>(jsonRetData["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, total, sumdata, dataList);
        }

        /// <summary>
        /// 查询积分明细
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public BusinessResult QueryNowPointList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize)
        {
            // Uses the same request shape and reply handling as QueryNowMoneyList, against
            // /vipPoint/getList, with queryNowPointsDto rows and summary. The same defaults apply
            // when list, total or sumdata are missing.
            bool result = false;
            string message = "";
            List<queryNowPointsDto> dataList = new List<queryNowPointsDto>();
            int total = 0;
            queryNowPointsDto sumdata = new queryNowPointsDto();
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("is_page", "1");
                dicPar.Add("quick", "2");
                dicPar.Add("page", currentPage.ToString());
                dicPar.Add("pagesize", pageSize.ToString());
                dicPar.Add("field", "createtime");
                dicPar.Add("type", "desc");
                dicPar.Add("cond", "");
                dicPar.Add("starttime", queryCond.startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicPar.Add("endtime", queryCond.endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicPar.Add("sids", queryCond.sid == 0 ? "" : queryCond.sid.ToString());
                dicPar.Add("typeid", member.typeid);
                // As in the balance query, a type of 0 becomes an empty opertype, and sid 0 an
                // empty sids.
                dicPar.Add("opertype", queryCond.type == 0 ? "" : queryCond.type.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipPoint/getList", dicPar, "", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            JObject jsonRetData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonRetData["list"] != null && !string.IsNullOrWhiteSpace(jsonRetData["list"].ToString()))
                            {
                                dataList = JsonConvert.DeserializeObject<List<queryNowPointsDto>>(jsonRetData["list"].ToString());
                            }
                            if (jsonRetData["total"] != null && !string.IsNullOrWhiteSpace(jsonRetData["total"].ToString()))
                            {
                                total = Convert.ToInt32(jsonRetData["total"]);
                            }
                            if (jsonRetData["sumdata"] != null && !string.IsNullOrWhiteSpace(jsonRetData["sumdata"].ToString()))
                            {
                                sumdata = JsonConvert.DeserializeObject<queryNowPointsDto>(jsonRetData["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, total, sumdata, dataList);
        }

        /// <summary>
        /// 获取积分兑换列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetExchangeGiftList(t_vip_infoDto member)
        {
            // Lists the gifts the member can take for points. vipid and typeid come from member,
            // which is not null-checked, and sids depends on how CommBusiness.SID compares with
            // CommBusiness.SPID.
            bool result = false;
            string message = "";
            List<MemberExchangeGiftDto> dataList = new List<MemberExchangeGiftDto>();
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("typeid", member.typeid);
                //连锁店跟单店请求参数不一样，连锁店sids传0，单店sids为当前店面的sid
                if (CommBusiness.SID == CommBusiness.SPID)//连锁店
                {
                    // When SID equals SPID the string "0" goes out; otherwise SID's own text does,
                    // so SID 12 with SPID 3 sends "12".
                    dicPar.Add("sids", "0");
                }
                else//单店
                {
                    dicPar.Add("sids", CommBusiness.SID.ToString());
                }
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipExchange/getList", dicPar, "获取积分兑换列表中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // The rows sit under data.list, as in GetWrittenList. A successful
                            // reply without them returns true with an empty list.
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonData["list"] != null && !string.IsNullOrWhiteSpace(jsonData["list"].ToString()))
                            {
                                dataList = JsonConvert.DeserializeObject<List<MemberExchangeGiftDto>>(jsonData["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 积分兑换
        /// </summary>
        /// <param name="member"></param>
        /// <param name="giftModel"></param>
        /// <param name="qty"></param>
        /// <param name="point"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult PointExchange(t_vip_infoDto member, MemberExchangeGiftDto giftModel, int qty, decimal point, string billno)
        {
            // Exchanges points for one gift line through /vipInfo/pointExchange. giftModel and
            // member are read without null checks, so a null for either ends in the catch.
            bool result = false;
            string message = "";
            try
            {
                // A Dictionary<object,object> lets qty and point keep their numeric types, so they
                // serialize as JSON numbers and not strings: qty 2 and point 150 give
                // "qty":2,"point":150. The one-entry list is then sent as detailList text.
                Dictionary<object, object> dicData = new Dictionary<object, object>();
                dicData.Add("id", giftModel.id);
                dicData.Add("giftname", giftModel.giftname);
                dicData.Add("qty", qty);
                dicData.Add("point", point);
                List<Dictionary<object, object>> dataList = new List<Dictionary<object, object>>();
                dataList.Add(dicData);
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("billno", billno);
                dicPar.Add("detailList", JsonConvert.SerializeObject(dataList));
                dicPar.Add("gifttype", giftModel.gifttype.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/pointExchange", dicPar, "积分兑换中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        // Success is the whole outcome here. The reply's data is not read and the
                        // local member record is not refreshed, so a changed point balance shows
                        // locally only after the member is fetched again.
                        result = true;
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 会员卡次卡查询列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetCardNumList(t_vip_infoDto member)
        {
            // Fetches the member's times-card detail rows by vipno alone, with is_page "2", no
            // page or pagesize, and billno descending. The rows come from data.list.
            bool result = false;
            string message = "";
            List<MemberCardNumDto> dataList = new List<MemberCardNumDto>();
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("is_page", "2");
                dicPar.Add("quick", "2");
                dicPar.Add("field", "billno");
                dicPar.Add("type", "desc");
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipOnceCardQuery/getVipTimesCardDetailList", dicPar, "获取会员次卡列表中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonData["list"] != null && !string.IsNullOrWhiteSpace(jsonData["list"].ToString()))
                            {
                                dataList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jsonData["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 获取次卡设置
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetCardNumSetList()
        {
            bool result = false;
            string message = "";
            List<MemberCardNumDto> dataList = new List<MemberCardNumDto>();
            try
            {
                // The parameter dictionary stays empty, so the request carries only what
                // ZMHttpRequestLoading adds itself. Unlike GetCardNumList, the rows are data
                // itself rather than data.list, though both yield MemberCardNumDto items.
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipOnceCardSet/getItemList", dicPar, "获取次卡信息中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            dataList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jsonObj["data"].ToString());
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 会员次卡增加
        /// </summary>
        /// <returns></returns>
        public BusinessResult CardNumAdd(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> cardNumModelList, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno, int qty)
        {
            // Buys times cards through /vipInfo/byVipCardTimes. cardNumModelList is serialized as
            // it is into detailList, while salemoney and qty are sent separately; the method does
            // not compare them with the list.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("payid", payway == null ? "" : payway.payid);
                dicPar.Add("payname", payway == null ? "" : payway.name);
                dicPar.Add("saleid", user == null ? "" : user.userid);
                dicPar.Add("salename", user == null ? "" : user.name);
                dicPar.Add("billno", billno);
                dicPar.Add("typeid", typeModel.typeid);
                // With default serializer settings, the values in each dictionary keep their own
                // JSON types, and a null list serializes as null.
                dicPar.Add("detailList", JsonConvert.SerializeObject(cardNumModelList));
                dicPar.Add("salemoney", payamt.ToString());
                dicPar.Add("qty", qty.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/byVipCardTimes", dicPar, "购买次卡中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        // The reply is not parsed, so the money record uses the member passed in,
                        // with code 4, payamt and 0. If InsertVipMoney throws, result stays true
                        // with the exception text as message.
                        IMemberBusiness memberBusiness = new MemberBusiness();
                        memberBusiness.InsertVipMoney(member, payway, 4, payamt, 0);
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 次卡延期
        /// </summary>
        /// <param name="member"></param>
        /// <param name="delaysList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult CardNumDelay(t_vip_infoDto member, List<Dictionary<string, string>> delaysList, string remark, string billno)
        {
            // Sends the delay rows as detailList JSON along with remark and billno. Only the
            // success flag is read back, and nothing is stored locally.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("billno", billno);
                dicPar.Add("remark", remark);
                dicPar.Add("detailList", JsonConvert.SerializeObject(delaysList));
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/vipCardTimesRenew", dicPar, "次卡延期中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 退次卡列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetCardNumRefundList(t_vip_infoDto member, string validetaflag = "")
        {
            bool result = false;
            string message = "";
            List<MemberCardNumDto> dataList = new List<MemberCardNumDto>();
            try
            {
                // Only vipid is sent to /vipOnceCardSet/getReturnItemList, and the rows are read
                // directly from data, as GetCardNumSetList does.
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipOnceCardSet/getReturnItemList", dicPar, "获取会员次卡中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            dataList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jsonObj["data"].ToString());
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, dataList);
        }

        /// <summary>
        /// 会员退次卡
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="returnList"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult CardNumReturn(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> returnList, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno)
        {
            // Handles returns the same way CardNumAdd handles purchases: same payment and staff
            // fields, with null payway or user sent as empty strings, plus remark, salemoney,
            // typeid and detailList from returnList.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("payid", payway == null ? "" : payway.payid);
                dicPar.Add("payname", payway == null ? "" : payway.name);
                dicPar.Add("saleid", user == null ? "" : user.userid);
                dicPar.Add("salename", user == null ? "" : user.name);
                dicPar.Add("billno", billno);
                dicPar.Add("remark", remark);
                dicPar.Add("salemoney", payamt.ToString());
                dicPar.Add("typeid", typeModel.typeid);
                dicPar.Add("detailList", JsonConvert.SerializeObject(returnList));
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/backVipCardTimes", dicPar, "退次卡中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        // After success, a local money record with code 5 is written for the
                        // member passed in. No member data is read from the reply.
                        IMemberBusiness memberBusiness = new MemberBusiness();
                        memberBusiness.InsertVipMoney(member, payway, 5, payamt, 0);
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }

        /// <summary>
        /// 会员次卡销售
        /// </summary>
        /// <param name="member"></param>
        /// <param name="salesList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <param name="saletype"></param>
        /// <returns></returns>
        public BusinessResult CardNumSales(t_vip_infoDto member, List<Dictionary<object, object>> salesList, string remark, string billno, string saletype = "1")
        {
            // Consumes times cards with saletype "1" unless another value is given. Nothing is
            // written to the local store; the updated member and its cards are only returned.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("billno", billno);
                dicPar.Add("remark", remark);
                dicPar.Add("saletype", saletype);
                dicPar.Add("detailList", JsonConvert.SerializeObject(salesList));
                string returnjson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/vipInfo/saleVipCardTimes", dicPar, "消费次卡中, 请稍后......", 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // On success with data, member is replaced by the server's copy, so
                            // the returned object is no longer the caller's.
                            member = JsonConvert.DeserializeObject<t_vip_infoDto>(jsonObj["data"].ToString());
                        }
                        // otherdata is applied even when data was absent. In that case CardNumList
                        // is set on the caller's own member object, since member still refers to
                        // it.
                        if (jsonObj["otherdata"] != null && !string.IsNullOrWhiteSpace(jsonObj["otherdata"].ToString()))
                        {
                            member.CardNumList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jsonObj["otherdata"].ToString());
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, member);
        }

        /// <summary>
        /// 获取会员储值规则
        /// </summary>
        /// <param name="member"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        public BusinessResult GetRechargeRule(t_vip_infoDto member, decimal amt)
        {
            // Asks /vipInfo/getVipRechargeRule what applies to a recharge of amt for this member's
            // type. It returns giftamt from data.amt and modpreamtflag from data.modpreamtflag as
            // two extra values, both 0 when absent.
            bool result = false;
            string message = "";
            decimal giftamt = 0;
            int modpreamtflag = 0;
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("typeid", member.typeid);
                dicPar.Add("vipid", member.vipid);
                dicPar.Add("vipno", member.vipno);
                dicPar.Add("amt", amt.ToString());
                // ZMHttpRequest takes no text argument, unlike ZMHttpRequestLoading; this and the
                // later calls in this class use it.
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipInfo/getVipRechargeRule", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            JObject jsonData = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jsonData["amt"] != null && !string.IsNullOrWhiteSpace(jsonData["amt"].ToString()))
                            {
                                // Convert.ToDecimal reads the JValue directly, so a reply amt of
                                // 20 gives giftamt 20. A non-numeric value throws after result is
                                // set, returning true with the exception text and zero values.
                                giftamt = Convert.ToDecimal(jsonData["amt"]);
                            }
                            if (jsonData["modpreamtflag"] != null && !string.IsNullOrWhiteSpace(jsonData["modpreamtflag"].ToString()))
                            {
                                modpreamtflag = Convert.ToInt32(jsonData["modpreamtflag"]);
                            }
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, giftamt, modpreamtflag);
        }

        #region 电商线上
        /// <summary>
        /// 获取会员卡号
        /// </summary>
        /// <returns></returns>
        public BusinessResult GenerateVipCode()
        {
            // Requests a new card number without parameters. A string data value comes back as its
            // raw text without quotes, while an object would come back as its formatted JSON.
            bool result = false;
            string message = "";
            string retVipCode = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipInfo/generateVipCode", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            retVipCode = jsonObj["data"].ToString();
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, retVipCode);
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smstype"></param>
        /// <returns></returns>
        public BusinessResult GetCode(string phone, int smstype = 6)
        {
            // Requests an SMS code for phone with smstype 6 unless another value is given. Any
            // data text is returned as the payload, and an empty string when absent.
            bool result = false;
            string message = "";
            string retCodeInfo = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("phone", phone);
                dicPar.Add("smstype", smstype.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/getcode", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            retCodeInfo = jsonObj["data"].ToString();
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, retCodeInfo);
        }

        /// <summary>
        /// 验证短信验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <param name="smstype"></param>
        /// <returns></returns>
        public BusinessResult AuthMsmCode(string phone, string code, int smstype = 6)
        {
            // Checks a code for the number. The number goes under the key mobile here, while
            // GetCode sends it under phone. Any data text is returned as the payload.
            bool result = false;
            string message = "";
            string retCodeInfo = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("mobile", phone);
                dicPar.Add("code", code);
                dicPar.Add("smstype", smstype.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/accountInfo/authMsmCode", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            retCodeInfo = jsonObj["data"].ToString();
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, retCodeInfo);
        }

        /// <summary>
        /// 获取会员优惠券列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetMemberCouponsList(string vipid, string useflag, string usageflag, int pageindex, int pagesize)
        {
            // Pages through the member's coupons with the given flags. On success with data it
            // returns early with an ObservableCollection and the total; every other outcome falls
            // through and returns the empty retCodeInfo string as the payload, so the payload type
            // depends on the outcome.
            bool result = false;
            string message = "";
            string retCodeInfo = "";
            try
            {
                ObservableCollection<VipMemberCouponsDto> outlist;
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", vipid);
                dicPar.Add("useflag", useflag);
                dicPar.Add("usageflag", usageflag);
                dicPar.Add("page", pageindex.ToString());
                dicPar.Add("pagesize", pagesize.ToString());
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipInfo/getVipFavList", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        int totalnumber = 0;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            // data.list is indexed directly. If data holds no list, ToString on
                            // the null token throws after result was set, and the caller gets
                            // true, the exception text and the empty string.
                            outlist = JsonConvert.DeserializeObject<ObservableCollection<VipMemberCouponsDto>>(jsonObj["data"]["list"].ToString());
                            if (jsonObj["data"]["total"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"]["total"].ToString()))
                            {
                                // total stays 0 when the reply has no total, and the rows are
                                // still returned.
                                totalnumber = Convert.ToInt32(jsonObj["data"]["total"]);
                            }

                            return new BusinessResult(result, message, outlist,totalnumber);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, retCodeInfo);
        }

        /// <summary>
        /// 获取会员可用优惠券列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetMemeberAvailableCouponsList(string vipid, t_sale_masterDto master, List<t_sale_projectDto> projectlist)
        {
            // Sends the sale master and its project lines serialized with default settings, which
            // keep null properties as nulls. data.list is read into an ObservableCollection and
            // returned early, as GetMemberCouponsList does; other outcomes return the empty string
            // as the payload.
            bool result = false;
            string message = "";
            string retCodeInfo = "";
            try
            {
                ObservableCollection<VipMemberCouponsDto> outlist;
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", vipid);
                dicPar.Add("master", JsonConvert.SerializeObject(master));
                dicPar.Add("projectlist", JsonConvert.SerializeObject(projectlist));
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipInfo/searchVipFavList", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()))
                        {
                            outlist = JsonConvert.DeserializeObject<ObservableCollection<VipMemberCouponsDto>>(jsonObj["data"]["list"].ToString());
                            return new BusinessResult(result, message, outlist);
                        }
                    }
                    else
                    {
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message, retCodeInfo);
        }
        #endregion 电商线上

        #region 独立登录
        /// <summary>
        /// 会员独立登录退单
        /// </summary>
        /// <param name="vipid">会员id</param>
        /// <param name="vipno">会员卡号</param>
        /// <param name="saleid"></param>
        /// <param name="salename"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="amt"></param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public BusinessResult MmberReturn(string vipid, string vipno, string saleid, string salename, string payid, string payname, string amt, string remark)
        {
            // Refunds through /vipInfo/refund, with every value, amt included, passed in as a
            // ready string, so the caller formats the amount. Success returns at once with no
            // payload, and nothing is stored locally.
            bool result = false;
            string message = "";
            try
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                dicPar.Add("vipid", vipid);
                dicPar.Add("vipno", vipno);
                dicPar.Add("saleid", saleid);
                dicPar.Add("salename", salename);
                dicPar.Add("payid", payid);
                dicPar.Add("payname", payname);
                dicPar.Add("amt", amt);
                dicPar.Add("remark", remark);
                string returnjson = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipInfo/refund", dicPar, 0);
                if (!string.IsNullOrWhiteSpace(returnjson))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(returnjson, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        return new BusinessResult(result, message);
                    }
                    else
                    {
                        // A rejected reply leaves result false and falls through to the final
                        // return, which carries the server's retmsg text.
                        message = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex) { message = ex.Message; }
            return new BusinessResult(result, message);
        }
        #endregion 独立登录
    }
}
