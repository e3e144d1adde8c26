/*
 * Wraps the server's member-account endpoints under Constants.SERVER_URL. Each public method packs
 * its arguments into a string dictionary, posts it through ClientSynBusiness.ZMHttpRequest or
 * ZMHttpRequestLoading, parses the reply as a JObject and returns a BusinessResult. A reply counts
 * as accepted only when ClientSynBusiness.isSuccess says so; otherwise the server's retmsg becomes
 * the message, and an empty reply leaves the flag false with an empty message. On acceptance many
 * write calls deserialize the returned data into a t_vip_infoDto, mirror it locally through
 * MemberBusiness.UpdateVipInfo and, for money movements, add a ledger row with InsertVipMoney, so
 * local writes only follow server acceptance. No state is kept between calls.
 */
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;
using System.Collections.ObjectModel;
using Models;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Holds no fields: every method builds its own parameter dictionary and, when it must write
    /// locally, its own MemberBusiness instance, so calls do not depend on each other's order.
    /// Every method catches exceptions and turns them into a BusinessResult message instead of
    /// letting them reach the caller.
    /// </summary>
    public class ApiMemberBusiness : IApiMemberBusiness
    {
        #region 会员接口处理

        /// <summary>
        /// Looks up members on the server by search text or, for balance lookups, by member id, and
        /// returns the matching list. The local copy is refreshed only when the search yields
        /// exactly one member. Unlike the other methods here, the catch block also forces the flag
        /// back to false, so any exception, including one thrown after the server accepted the
        /// call, is reported as a failure.
        /// </summary>
        public BusinessResult GetMemberInfoAccurately(string code, int searchType, string vipid = "", string opertype = "", bool showLoading = true)
        {
            bool resultbool = false;
            string retmsg = "";
            List<t_vip_infoDto> memberList = new List<t_vip_infoDto>();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("searchtype", searchType.ToString());
                // Example: searchType 2 with vipid "V1" sends vipid=V1 and no cond; searchType 2
                // with a blank vipid, or any other searchType, sends cond=code instead. Exactly
                // one of the two keys is present in the request.
                if (searchType == 2 && !string.IsNullOrWhiteSpace(vipid))
                {
                    //通过此参数查询卡余额
                    parm.Add("vipid", vipid);
                }
                else
                {
                    parm.Add("cond", code);
                }
                // opertype is always sent, as the empty string when the caller gives none, so the
                // server sees the key even when unused.
                parm.Add("opertype", opertype);

                string url = Constants.SERVER_URL + "/vipInfo/getVipInfoList.do";
                string responseContent = "";
                // showLoading only selects which ClientSynBusiness request helper is used; the
                // parameters, URL and parsing are the same on both paths.
                if (showLoading)
                {
                    responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                }
                else
                {
                    responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                }

                // A null or whitespace reply skips all parsing, leaving the flag false, the
                // message empty and memberList as the empty list created above, so callers cannot
                // tell a silent reply from a failure by the message alone.
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    // The cast assumes the reply is a JSON object; a JSON array or primitive makes
                    // the cast throw, and the catch block then reports the exception message with
                    // a false flag.
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        // data is treated as empty when the key is absent, blank, or exactly "{}";
                        // in any of those cases memberList stays empty while the flag is still
                        // true, which is how a successful search with no hits is returned.
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()) && !jbody["data"].ToString().Equals("{}"))//返回会员信息不为空
                        {
                            // data must be a JSON array of member objects here; a single object
                            // rather than an array would throw during deserialization and the
                            // whole call would become a failure through the catch.
                            memberList = JsonConvert.DeserializeObject<List<t_vip_infoDto>>(jbody["data"].ToString());
                            //存在会员信息，更新
                            if (memberList.Count() == 1)
                            {
                                // With zero or several hits the local store is left as it is and
                                // only the list is returned; the caller must pick a member before
                                // any local refresh happens for multi-hit searches.
                                var memberInfo = memberList[0];
                                IMemberBusiness _memberBiz = new MemberBusiness();
                                _memberBiz.UpdateVipInfo(memberInfo);
                            }
                        }
                        // retmsg is read on the success path too, so a reply that passes isSuccess
                        // but lacks retmsg throws on ToString, and the catch turns it into a false
                        // result even if the local update above already ran.
                        retmsg = jbody["retmsg"].ToString();
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Resetting the flag here is what makes an exception after the success flag was
                // set still count as a failure for this method.
                resultbool = false;
                retmsg = ex.Message;
            }
            // The payload is always a List of t_vip_infoDto, never null, even when the request
            // failed.
            return new BusinessResult(resultbool, retmsg, memberList);
        }

        /// <summary>
        /// Sends the whole member record to the server as JSON and, if the server echoes a record
        /// back, replaces model with that copy and writes it locally. A null model returns at once
        /// with a fixed message and no request. Callers should use the returned model rather than
        /// the one they passed, since the server copy may differ.
        /// </summary>
        public BusinessResult Update(t_vip_infoDto model)
        {
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                // Including nulls makes every property of the DTO appear in the JSON, so a field
                // the user cleared is sent as null instead of being dropped from the payload.
                var setting = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include };
                var memberJson = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, setting);
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipinfo", memberJson);
                // A fresh id is taken for every call and sent with queryresulttims, as in the
                // other mutating calls of this class; most use "5", while Pay and WrittenPay send
                // "10".
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/update";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        // When data is absent or blank the flag is still true but model is
                        // returned unchanged and nothing is written locally.
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch does not clear resultbool, so the flag reflects only whether the
                // isSuccess branch was reached before the exception; an exception thrown after
                // that still returns true with the exception text as message.
                retmsg = ex.Message;
            }
            // Returns the server copy when one came back, otherwise the caller's own object.
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员档案保存
        /// </summary>
        /// <param name="model"></param>
        /// <param name="memberType"></param>
        /// <returns></returns>
        public BusinessResult Add(t_vip_infoDto model, t_vip_typeDto memberType, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string billno, List<Object> rdata, string addMoneyFlag, Object addMoney)
        {
            // Creates a new member on the server together with the opening payment, and optionally
            // a top-up described by addMoney. After acceptance it stores the returned member
            // locally, records the opening payment with ledger code 2 and, when addMoneyFlag is
            // "1", records the top-up with code 1, the code Recharge also uses. A null model
            // returns at once without any request. Ledger rows are written only when the server
            // returned member data.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                var setting = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include };
                var memberJson = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, setting);
                // addMoney is serialized once here and the same JSON text is parsed again after
                // success, so the amounts recorded locally are exactly the ones sent to the
                // server.
                var giveJson = JsonConvert.SerializeObject(addMoney, Newtonsoft.Json.Formatting.Indented, setting);

                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipinfo", memberJson);
                parm.Add("billno", billno);
                // A null payway or user sends empty strings for the id and name keys rather than
                // skipping them; the server always receives all four keys.
                parm.Add("payid", payway == null ? "" : payway.payid);
                parm.Add("payname", payway == null ? "" : payway.name);
                parm.Add("payamt", payamt.ToString());
                parm.Add("saleid", user == null ? "" : user.userid);
                parm.Add("salename", user == null ? "" : user.name);

                parm.Add("addmoneyflag", addMoneyFlag);//是否充值标识
                // The addmoney JSON is sent whatever the flag is; a null addMoney serializes to
                // the text null.
                parm.Add("addmoney", giveJson);

                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                // The data key is only added when rdata is not null; an empty list still sends
                // "[]".
                if (rdata != null)
                {
                    parm.Add("data", JsonConvert.SerializeObject(rdata));
                }
                string url = Constants.SERVER_URL + "/vipInfo/add";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // The opening payment goes to the ledger with code 2, the full payamt
                            // and zero bonus, using the server's member copy rather than the
                            // caller's object.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                            //会员新增流水记录
                            _memberBiz.InsertVipMoney(model, payway, 2, payamt, 0);
                            // Only the exact string "1" triggers the top-up ledger row; "01", " 1"
                            // or true do not. In that case addMoney must serialize to a JSON
                            // object, because the amt and giveamt lookups below index into it.
                            if (!string.IsNullOrWhiteSpace(addMoneyFlag) && addMoneyFlag.Equals("1"))
                            {
                                //充值送金额流水
                                JObject jGive = (JObject)JsonConvert.DeserializeObject(giveJson, ClientSynBusiness.JsonSeriSetting);
                                // Example: addMoney serialized as {"amt":500,"giveamt":50} gives
                                // amt 500 and giveM 50; a value that does not parse, such as
                                // "abc", leaves the matching amount at 0 since TryParse writes 0
                                // on failure.
                                decimal amt = 0;
                                if (jGive["amt"] != null && !string.IsNullOrWhiteSpace(jGive["amt"].ToString()))
                                {
                                    decimal.TryParse(jGive["amt"].ToString(), out amt);
                                }
                                decimal giveM = 0;
                                if (jGive["giveamt"] != null && !string.IsNullOrWhiteSpace(jGive["giveamt"].ToString()))
                                {
                                    decimal.TryParse(jGive["giveamt"].ToString(), out giveM);
                                }
                                // When both amounts are 0 no top-up row is written, so a flag of
                                // "1" with an empty addMoney object only records the opening
                                // payment.
                                if (amt != 0 || giveM != 0)
                                {
                                    _memberBiz.InsertVipMoney(model, payway, 1, amt, giveM);
                                }
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            // Returns the server copy when data came back, otherwise the model passed in, so the
            // caller's object is never modified in place here.
            return new BusinessResult(resultbool, retmsg, model);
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
        public BusinessResult Recharge(t_vip_infoDto model, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, decimal sendamt, string billno, string remark, List<Object> rdata)
        {
            // Tops up a member account through the changeMoney endpoint with opertype 1, sending
            // paid amount and bonus amount separately. After acceptance it mirrors the returned
            // member locally and writes one ledger row with code 1 holding both amounts. A null
            // model returns at once; payway must not be null because its fields are read directly.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                // A null payway throws here, before any request is sent; the catch turns that into
                // a false result with the exception message.
                parm.Add("payid", payway.payid);
                parm.Add("payname", payway.name);
                // Amounts are sent with decimal.ToString, which follows the current culture, so
                // the decimal separator in the request depends on the machine's culture settings.
                parm.Add("amt", payamt.ToString());
                parm.Add("giveamt", sendamt.ToString());
                parm.Add("memo", remark);
                parm.Add("saleid", user == null ? "" : user.userid);
                parm.Add("salename", user == null ? "" : user.name);
                parm.Add("billno", billno);
                parm.Add("opertype", "1");//操作类型：1充值，2资金调整
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                // rdata is optional; when given it is sent as JSON under data, the same key Add
                // and ReNewDate use.
                if (rdata != null)
                {
                    parm.Add("data", JsonConvert.SerializeObject(rdata));
                }
                string url = Constants.SERVER_URL + "/vipInfo/changeMoney";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // Example: payamt 1000 and sendamt 100 produce one ledger row with
                            // code 1, amount 1000 and bonus 100, written against the server's
                            // member copy.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                            //会员充值新增流水记录
                            _memberBiz.InsertVipMoney(model, payway, 1, payamt, sendamt);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员卡更换、挂失、补卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="operType"></param>
        public BusinessResult UpdateCardStatus(t_vip_infoDto model, int operType)
        {
            // Changes the card status of a member on the server, then stores the returned member
            // locally. operType is passed through as the cardstatus value without any checking, so
            // its allowed values are fixed by the server. A null model returns at once without a
            // request.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                // operType is sent as its decimal text, e.g. 3 becomes "3".
                parm.Add("cardstatus", operType.ToString());
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/updateCardStatus";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员卡换卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="newMember"></param>
        /// <returns></returns>
        public BusinessResult ChangeCard(t_vip_infoDto model, t_vip_infoDto newMember)
        {
            // Moves a member to a new card number, sending the old vipid and vipno together with
            // the new number, RF code and password taken from newMember. The server's returned
            // member replaces model and is written locally. Only model is checked for null.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                // newMember must not be null; reading vipno from a null newMember throws and the
                // catch reports the exception message.
                parm.Add("newvipno", newMember.vipno);
                parm.Add("rfcode", newMember.rfcode);
                parm.Add("password", newMember.password);
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/vipReplacement";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员改密
        /// </summary>
        /// <param name="model"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public BusinessResult ChangePwd(t_vip_infoDto model, string password)
        {
            // Changes a member's password with changetype 0, sending the new password and the one
            // held in model. After acceptance the server's member copy replaces model and is
            // written locally, so the local record carries whatever password the server now
            // returns.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                parm.Add("password", password);
                // The old password comes from the model's own password field, so model must hold
                // the current value, as loaded by a prior lookup, for the server check to pass.
                parm.Add("oldpassword", model.password);
                parm.Add("changetype", "0");//0改密，1初化密码
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/changePwd";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员初始化密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult InitPwd(t_vip_infoDto model)
        {
            // Resets a member's password through the same changePwd endpoint as ChangePwd, but
            // with changetype 1. It also stores the returned member locally and returns it.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                parm.Add("oldpassword", model.password);
                // The new password is the literal "1" for every reset; the caller cannot choose
                // it.
                parm.Add("password", "1");
                parm.Add("changetype", "1");//0改密，1初化密码
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/changePwd";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员调整积分
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult AddPoint(t_vip_infoDto model, decimal point, string remark, string billno)
        {
            // Adjusts a member's points by the given amount with a memo and bill number, then
            // stores the returned member locally. No ledger row is written, unlike the money
            // operations.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                // The sign is passed through unchanged, so a negative point value such as -20 is
                // sent as "-20"; whether that deducts is up to the server.
                parm.Add("point", point.ToString());
                parm.Add("memo", remark);
                parm.Add("billno", billno);
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/point";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员续期
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="newdate"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult ReNewDate(t_vip_infoDto model, t_bi_paywayDto payway, DateTime newdate, t_technician_infoDto user, decimal payamt, string billno, List<Object> rdata)
        {
            // Extends a member's validity to newdate, possibly with a payment, then stores the
            // returned member locally and records the payment with ledger code 7. payway and user
            // may be null and then send empty strings.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                // Only the date part is sent, as four-digit year, month and day joined by dashes;
                // the time of newdate is dropped.
                parm.Add("date", newdate.ToString("yyyy-MM-dd"));
                parm.Add("payid", payway == null ? "" : payway.payid);
                parm.Add("payname", payway == null ? "" : payway.name);
                parm.Add("payamt", payamt.ToString());
                // The user's userid is sent under the key jscardid, not saleid as in the other
                // calls.
                parm.Add("jscardid", user == null ? "" : user.userid);
                parm.Add("billno", billno);
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                if (rdata != null)
                {
                    parm.Add("data", JsonConvert.SerializeObject(rdata));
                }
                string url = Constants.SERVER_URL + "/vipInfo/renewDate";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // The ledger row uses code 7 with payamt and zero bonus, and is
                            // written even when payamt is 0.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                            //会员新增流水记录
                            _memberBiz.InsertVipMoney(model, payway, 7, payamt, 0);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员资金调整
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult UpdateNowMoney(t_vip_infoDto model, t_bi_paywayDto payway, decimal payamt, string billno, string remark, decimal givemoney)
        {
            // Adjusts a member's balance through the changeMoney endpoint with opertype 2, sending
            // principal and bonus separately. After acceptance it stores the returned member
            // locally and writes a ledger row with code 8. payway must not be null; model is
            // checked.
            bool resultbool = false;
            string retmsg = "";
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", model);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                parm.Add("payid", payway.payid);
                parm.Add("payname", payway.name);
                parm.Add("amt", payamt.ToString());
                parm.Add("giveamt", givemoney.ToString());
                parm.Add("memo", remark);
                // No seller is attached to an adjustment; both seller keys are always empty
                // strings.
                parm.Add("saleid", "");
                parm.Add("salename", "");
                parm.Add("billno", billno);
                parm.Add("opertype", "2");//操作类型：1充值，2资金调整
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/changeMoney";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // Both payamt and givemoney go to the ledger, so an adjustment of 0
                            // principal and 20 bonus still records a row with those values.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                            //会员新增流水记录
                            _memberBiz.InsertVipMoney(model, payway, 8, payamt, givemoney);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员账户签单查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public BusinessResult GetWrittenList(t_vip_infoDto model)
        {
            // Fetches a member's open credit-sale entries. Only the first page is requested, so at
            // most 500 entries come back. A null model returns at once with an empty list, and the
            // payload is always a list, never null.
            bool resultbool = false;
            string retmsg = "";
            List<MemberWrittenDto> writtenList = new List<MemberWrittenDto>();
            if (model == null)
            {
                return new BusinessResult(false, "会员信息无效", writtenList);
            }
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                // The page size is fixed at 500 with no later pages requested; entries beyond that
                // are never fetched.
                parm.Add("page", "1");
                parm.Add("pagesize", "500");
                string url = Constants.SERVER_URL + "/vipInfo/getVipWrittenList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "获取签单列表中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // Here data is itself an object whose list property holds the entries,
                            // unlike GetCardNumSetList where data is the array.
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["list"] != null && !string.IsNullOrWhiteSpace(jdata["list"].ToString()))
                            {
                                writtenList = JsonConvert.DeserializeObject<List<MemberWrittenDto>>(jdata["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, writtenList);
        }

        /// <summary>
        /// 会员签单还款
        /// </summary>
        /// <param name="model"></param>
        /// <param name="writtenList"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult WrittenRePayment(t_vip_infoDto model, List<MemberWrittenDto> writtenList, t_bi_paywayDto payway, decimal payamt, string billno, string remark)
        {
            // Pays back selected credit-sale entries for a member. The chosen entries are sent as
            // JSON under datalist, and after acceptance the returned member is stored locally and
            // the repayment is recorded with ledger code 6. model and payway are read without a
            // null check, so both must be set.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                var setting = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include };
                // Nulls are kept in the JSON so each entry reaches the server with every property
                // present.
                var writeJson = JsonConvert.SerializeObject(writtenList, Newtonsoft.Json.Formatting.Indented, setting);
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", model.vipid);
                parm.Add("vipno", model.vipno);
                parm.Add("payid", payway.payid);
                parm.Add("payname", payway.name);
                parm.Add("saleid", "");
                parm.Add("salename", "");
                parm.Add("amt", payamt.ToString());
                parm.Add("remark", remark);
                parm.Add("billno", billno);
                parm.Add("datalist", writeJson);
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/vipWritten";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "会员还款中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            model = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // The ledger row uses code 6 with the repaid amount and zero bonus.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(model);
                            //会员新增流水记录
                            _memberBiz.InsertVipMoney(model, payway, 6, payamt, 0);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, model);
        }

        /// <summary>
        /// 会员账户扣款
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="memo"></param>
        /// <param name="temp"></param>
        /// <param name="amt">本金消费金额</param>
        /// <param name="giveamt">赠送消费金额</param>
        /// <returns></returns>
        public BusinessResult Pay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno, string memo, int temp = 0, decimal amt = 0, decimal giveamt = 0, decimal pccapitalmoney = 0, decimal pcgivemoney = 0)
        {
            // Deducts a payment from a member account. It sends payamt as amt, or the separate amt
            // argument when temp is 1, plus bonus, principal and bonus figures, and a memo
            // carrying a time stamp. The raw reply is logged before parsing. After acceptance the
            // returned member is written locally, but the result carries only the flag and
            // message, never member data.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                //加上时间避免重复消费
                var datetime = DateTime.Now.TimeOfDay.ToString("hhmmssfff");
                // datetime is the time of day written as hours, minutes, seconds and milliseconds
                // with no separators, e.g. 14:05:09.123 becomes "140509123". It is appended to the
                // memo so two otherwise identical deductions carry different memos.
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("vipno", vipno);
                parm.Add("payid", payid);
                parm.Add("payname", payname);
                parm.Add("saleid", "");
                parm.Add("salename", "");
                parm.Add("amt", payamt.ToString());
                parm.Add("billno", billno);
                parm.Add("temp", temp.ToString());
                parm.Add("pccapitalmoney", pccapitalmoney.ToString());
                parm.Add("pcgivemoney", pcgivemoney.ToString());
                // The indexer overwrites the amt value set above; Add would throw because the key
                // already exists. Example: payamt 100, temp 1, amt 80 sends amt=80; with temp 0 it
                // sends amt=100 and the amt argument is ignored.
                if (temp == 1)
                {
                    parm["amt"] = amt.ToString();
                }
                // giveamt is always sent, 0 when not given.
                parm.Add("giveamt", giveamt.ToString());
                // Example: memo "table 3" becomes "table 3_140509123"; a blank memo sends just
                // "140509123".
                if (!string.IsNullOrWhiteSpace(memo))
                {
                    parm.Add("memo", memo + "_" + datetime);
                }
                else
                {
                    parm.Add("memo", datetime);
                }
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                // Deductions send 10 here, where most other mutating calls send 5.
                parm.Add("queryresulttims", "10");
                string url = Constants.SERVER_URL + "/vipInfo/pay";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "会员扣款中，请耐心等待......");
                // The reply is logged before it is checked, so an empty reply is logged as the
                // bare prefix.
                SeviceLayer.Log4NetService.NotesToFile("会员支付返回" + responseContent);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            t_vip_infoDto member = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            // The returned member only refreshes the local record; it is held in a
                            // local variable and not handed back to the caller.
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(member);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            // No payload: callers that need the new balance must look the member up again.
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 会员账户签单支付
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payamt"></param>
        /// <param name="billid"></param>
        /// <param name="billno"></param>
        /// <param name="rooms"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        public BusinessResult WrittenPay(string vipid, string vipno, decimal payamt, string billid, string billno, string rooms, string memo)
        {
            // Charges a sale to a member's credit account for the given bill and rooms. Like Pay,
            // it adds a time stamp to the memo, uses "10" for queryresulttims, logs the raw reply
            // and writes the returned member locally without returning it.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                //加上时间避免重复消费
                var datetime = DateTime.Now.TimeOfDay.ToString("hhmmssfff");
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("vipno", vipno);
                parm.Add("saleid", "");
                parm.Add("salename", "");
                parm.Add("amt", payamt.ToString());
                // billid and billno are both sent, with rooms passed through as given text.
                parm.Add("billid", billid);
                parm.Add("billno", billno);
                parm.Add("rooms", rooms);
                // The memo gets the same hours-minutes-seconds-milliseconds stamp as in Pay, e.g.
                // "_140509123" after a non-blank memo.
                if (!string.IsNullOrWhiteSpace(memo))
                {
                    parm.Add("memo", memo + "_" + datetime);
                }
                else
                {
                    parm.Add("memo", datetime);
                }
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "10");
                string url = Constants.SERVER_URL + "/vipInfo/vipWrittenPay";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "会员签单支付中，请耐心等待......");
                // Logged with its own prefix so credit-sale replies can be told apart from Pay
                // replies in the log.
                SeviceLayer.Log4NetService.NotesToFile("会员签单返回" + responseContent);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            t_vip_infoDto member = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(member);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 会员账户转账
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
            // Moves principal and bonus money from member to inMember, sending the given password
            // and memo. After acceptance the returned member data replaces member and is written
            // locally; inMember is not updated locally here. Neither member is null-checked, so
            // both must be set.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                // The password argument is sent as given; the stored password on member is not
                // used.
                parm.Add("password", password);
                parm.Add("invipid", inMember.vipid);
                parm.Add("invipno", inMember.vipno);
                parm.Add("capitalmoney", capitalmoney.ToString());
                parm.Add("givemoney", givemoney.ToString());
                parm.Add("memo", remark);
                var queryresultid = ClientSynBusiness.GetSynQueryResultID();
                parm.Add("queryresultid", queryresultid);
                parm.Add("queryresulttims", "5");
                string url = Constants.SERVER_URL + "/vipInfo/transfer";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "会员转账中，请耐心等待......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            member = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                            IMemberBusiness _memberBiz = new MemberBusiness();
                            _memberBiz.UpdateVipInfo(member);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, member);
        }

        /// <summary>
        /// 资金查询
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public BusinessResult QueryNowMoneyList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize)
        {
            // Queries a page of a member's fund records between two times, optionally filtered by
            // store and operation type. It returns the total row count, a summary row and the
            // page's list. Defaults stand for an empty page: total 0, a fresh summary object and
            // an empty list.
            bool resultbool = false;
            string retmsg = "";
            List<queryNowMoneysDto> nowMoneyList = new List<queryNowMoneysDto>();
            int total = 0;
            queryNowMoneysDto nowMoneySum = new queryNowMoneysDto();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                // Paging is always on, sorted by createtime descending, with an empty search text;
                // only page and pagesize come from the caller.
                parm.Add("is_page", "1");
                parm.Add("quick", "2");
                parm.Add("page", currentPage.ToString());
                parm.Add("pagesize", pageSize.ToString());
                parm.Add("field", "createtime");
                parm.Add("type", "desc");
                parm.Add("cond", "");
                // Times are sent as four-digit year through seconds with a 24-hour HH, so 2 PM is
                // written 14.
                parm.Add("starttime", queryCond.startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                parm.Add("endtime", queryCond.endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                // A store id or type of 0 is sent as an empty string, e.g. sid 0 sends sids=""
                // while sid 12 sends "12", so 0 works as no filter.
                parm.Add("sids", queryCond.sid == 0 ? "" : queryCond.sid.ToString());
                parm.Add("typeid", member.typeid);
                parm.Add("opertype", queryCond.type == 0 ? "" : queryCond.type.ToString());
                string url = Constants.SERVER_URL + "/vipFundDetail/getList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // data is re-parsed as an object with list, total and sumdata
                            // properties; each is read only when present and non-blank, so a
                            // partial reply keeps the defaults for the others.
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["list"] != null && !string.IsNullOrWhiteSpace(jdata["list"].ToString()))
                            {
                                nowMoneyList = JsonConvert.DeserializeObject<List<queryNowMoneysDto>>(jdata["list"].ToString());
                            }
                            if (jdata["total"] != null && !string.IsNullOrWhiteSpace(jdata["total"].ToString()))
                            {
                                // Convert.ToInt32 reads the JSON value; a non-numeric total throws
                                // and the catch returns the exception message with the flag
                                // already set to true.
                                total = Convert.ToInt32(jdata["total"]);
                            }
                            if (jdata["sumdata"] != null && !string.IsNullOrWhiteSpace(jdata["sumdata"].ToString()))
                            {
                                nowMoneySum = JsonConvert.DeserializeObject<queryNowMoneysDto>(jdata["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            // The payload order is total, summary, list; callers must read it in that order.
            return new BusinessResult(resultbool, retmsg, total, nowMoneySum, nowMoneyList);
        }

        /// <summary>
        /// Same request shape and parsing as QueryNowMoneyList, but for point records: returns
        /// total rows, a summary row and the page list, with the same defaults when parts are
        /// absent.
        /// </summary>
        public BusinessResult QueryNowPointList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize)
        {
            bool resultbool = false;
            string retmsg = "";
            List<queryNowPointsDto> pointList = new List<queryNowPointsDto>();
            int total = 0;
            queryNowPointsDto pointSum = new queryNowPointsDto();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("is_page", "1");
                parm.Add("quick", "2");
                parm.Add("page", currentPage.ToString());
                parm.Add("pagesize", pageSize.ToString());
                parm.Add("field", "createtime");
                parm.Add("type", "desc");
                parm.Add("cond", "");
                parm.Add("starttime", queryCond.startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                parm.Add("endtime", queryCond.endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                parm.Add("sids", queryCond.sid == 0 ? "" : queryCond.sid.ToString());
                parm.Add("typeid", member.typeid);
                parm.Add("opertype", queryCond.type == 0 ? "" : queryCond.type.ToString());
                // Only the endpoint and the result types differ from the fund query; the filter
                // and paging keys are identical.
                string url = Constants.SERVER_URL + "/vipPoint/getList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["list"] != null && !string.IsNullOrWhiteSpace(jdata["list"].ToString()))
                            {
                                pointList = JsonConvert.DeserializeObject<List<queryNowPointsDto>>(jdata["list"].ToString());
                            }
                            if (jdata["total"] != null && !string.IsNullOrWhiteSpace(jdata["total"].ToString()))
                            {
                                total = Convert.ToInt32(jdata["total"]);
                            }
                            if (jdata["sumdata"] != null && !string.IsNullOrWhiteSpace(jdata["sumdata"].ToString()))
                            {
                                pointSum = JsonConvert.DeserializeObject<queryNowPointsDto>(jdata["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, total, pointSum, pointList);
        }

        /// <summary>
        /// 获取积分兑换列表
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public BusinessResult GetExchangeGiftList(t_vip_infoDto member)
        {
            // Lists the gifts a member can exchange points for, filtered by member type and by
            // store. No paging is requested, and the payload is always a list, empty when data or
            // its list is absent.
            bool resultbool = false;
            string retmsg = "";
            List<MemberExchangeGiftDto> exchangeGiftList = new List<MemberExchangeGiftDto>();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                // member must not be null; its vipid and typeid are read directly.
                parm.Add("vipid", member.vipid);
                parm.Add("typeid", member.typeid);
                //总部返回所有，否则只返回本门店的
                if (CommBusiness.SID == CommBusiness.SPID)
                {
                    parm.Add("sids", "0");
                }
                else
                {
                    parm.Add("sids", CommBusiness.SID.ToString());
                }
                string url = Constants.SERVER_URL + "/vipExchange/getList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "获取积分兑换列表中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["list"] != null && !string.IsNullOrWhiteSpace(jdata["list"].ToString()))
                            {
                                exchangeGiftList = JsonConvert.DeserializeObject<List<MemberExchangeGiftDto>>(jdata["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, exchangeGiftList);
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
            // Exchanges points for one gift in the given quantity. The gift is wrapped in a
            // one-item list of dictionaries and sent as detailList. Only the flag and message come
            // back: no member data is returned and nothing is written locally.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                // Example: a gift with id 7 named Mug, qty 2, point 300 and giftamt 15 becomes
                // detailList=[{"id":7,"giftname":"Mug","qty":2,"point":300,"giftamt":15}]. The
                // point total comes from the caller and is not derived from qty here.
                Dictionary<object, object> GiftDict = new Dictionary<object, object>();
                GiftDict.Add("id", giftModel.id);
                GiftDict.Add("giftname", giftModel.giftname);
                GiftDict.Add("qty", qty);
                GiftDict.Add("point", point);
                GiftDict.Add("giftamt", giftModel.giftamt);

                List<Dictionary<object, object>> GiftLists = new List<Dictionary<object, object>>();
                GiftLists.Add(GiftDict);

                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("billno", billno);
                parm.Add("detailList", JsonConvert.SerializeObject(GiftLists));
                // gifttype comes from giftModel, not from the caller.
                parm.Add("gifttype", giftModel.gifttype.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/pointExchange";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "积分兑换中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        // The local member record is not refreshed here, so callers must look the
                        // member up again to see the new point balance.
                        resultbool = true;
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 会员次卡查询
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public BusinessResult GetCardNumList(t_vip_infoDto member)
        {
            // Lists a member's count-card entries by member number, sorted by billno descending.
            // The paging flag is "2" here where the fund queries send "1", and no page or size is
            // sent. The payload is always a list.
            bool resultbool = false;
            string retmsg = "";
            List<MemberCardNumDto> cardNumList = new List<MemberCardNumDto>();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipno", member.vipno);
                parm.Add("is_page", "2");
                parm.Add("quick", "2");
                parm.Add("field", "billno");
                parm.Add("type", "desc");
                string url = Constants.SERVER_URL + "/vipOnceCardQuery/getVipTimesCardDetailList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "获取会员次卡列表中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["list"] != null && !string.IsNullOrWhiteSpace(jdata["list"].ToString()))
                            {
                                cardNumList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jdata["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, cardNumList);
        }

        /// <summary>
        /// 次卡类型列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetCardNumSetList()
        {
            // Fetches the count-card types on offer, with no parameters. The payload is always a
            // list, empty when nothing comes back.
            bool resultbool = false;
            string retmsg = "";
            List<MemberCardNumDto> cardNumSetList = new List<MemberCardNumDto>();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                string url = Constants.SERVER_URL + "/vipOnceCardSet/getItemList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "获取次卡信息中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // Here data is the array itself rather than an object holding a list.
                            cardNumSetList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jbody["data"].ToString());
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, cardNumSetList);
        }

        /// <summary>
        /// 会员次卡购买
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="cardNumModelList"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult CardNumAdd(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> cardNumModelList, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno, int qty)
        {
            // Buys count-card items for a member. The chosen items are serialized as detailList
            // with the total sale amount and quantity. After acceptance a ledger row with code 4
            // is written; no member data is read back from the reply.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("payid", payway == null ? "" : payway.payid);
                parm.Add("payname", payway == null ? "" : payway.name);
                parm.Add("saleid", user == null ? "" : user.userid);
                parm.Add("salename", user == null ? "" : user.name);
                parm.Add("billno", billno);
                parm.Add("typeid", typeModel.typeid);
                parm.Add("detailList", JsonConvert.SerializeObject(cardNumModelList));
                parm.Add("salemoney", payamt.ToString());
                parm.Add("qty", qty.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/byVipCardTimes";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "购买次卡中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        //会员新增流水记录
                        IMemberBusiness _memberBiz = new MemberBusiness();
                        // The ledger row uses the member object the caller passed, since this
                        // endpoint's reply is not parsed for member data.
                        _memberBiz.InsertVipMoney(member, payway, 4, payamt, 0);
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        public BusinessResult CardNumDelay(t_vip_infoDto member, List<Dictionary<string, string>> delaysList, string remark, string billno)
        {
            // Extends the validity of count-card items listed in delaysList. Only the flag and
            // message are returned and nothing is written locally.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("billno", billno);
                parm.Add("remark", remark);
                parm.Add("detailList", JsonConvert.SerializeObject(delaysList));
                string url = Constants.SERVER_URL + "/vipInfo/vipCardTimesRenew";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "次卡延期中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 会员次卡退卡列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetCardNumRefundList(t_vip_infoDto member, string validetaflag = "")
        {
            // Lists a member's count-card items that can be returned. Only vipid is sent. The
            // payload is always a list, read from data directly.
            bool resultbool = false;
            string retmsg = "";
            List<MemberCardNumDto> cardNumRefundList = new List<MemberCardNumDto>();
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                string url = Constants.SERVER_URL + "/vipOnceCardSet/getReturnItemList";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "获取会员次卡中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            cardNumRefundList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jbody["data"].ToString());
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, cardNumRefundList);
        }

        /// <summary>
        /// 会员次卡退卡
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
            // Returns count-card items listed in returnList and refunds salemoney. After
            // acceptance a ledger row with code 5 is written against the member passed in; the
            // reply is not parsed for member data.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("payid", payway == null ? "" : payway.payid);
                parm.Add("payname", payway == null ? "" : payway.name);
                parm.Add("saleid", user == null ? "" : user.userid);
                parm.Add("salename", user == null ? "" : user.name);
                parm.Add("billno", billno);
                parm.Add("remark", remark);
                parm.Add("salemoney", payamt.ToString());
                parm.Add("typeid", typeModel.typeid);
                parm.Add("detailList", JsonConvert.SerializeObject(returnList));
                string url = Constants.SERVER_URL + "/vipInfo/backVipCardTimes";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "退次卡中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        //会员新增流水记录
                        IMemberBusiness _memberBiz = new MemberBusiness();
                        // Ledger code 5 with the refund amount and zero bonus.
                        _memberBiz.InsertVipMoney(member, payway, 5, payamt, 0);
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 次卡消费
        /// </summary>
        /// <param name="member"></param>
        /// <param name="salesList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public BusinessResult CardNumSales(t_vip_infoDto member, List<Dictionary<object, object>> salesList, string remark, string billno, string saletype = "1")
        {
            // Consumes count-card items listed in salesList. It returns the member, refreshed from
            // data when present, with its CardNumList filled from otherdata. Nothing is written
            // locally.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("billno", billno);
                parm.Add("remark", remark);
                parm.Add("saletype", saletype);
                parm.Add("detailList", JsonConvert.SerializeObject(salesList));
                string url = Constants.SERVER_URL + "/vipInfo/saleVipCardTimes";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm, "消费次卡中, 请稍后......");
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            //会员信息不为空，更新本地数据
                            member = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                        }
                        //次卡信息
                        if (jbody["otherdata"] != null && !string.IsNullOrWhiteSpace(jbody["otherdata"].ToString()))
                        {
                            // data is read first so the card list lands on the refreshed member.
                            // Reading otherdata first would attach it to an object that is then
                            // replaced. When data is absent the list is set on the caller's own
                            // member object.
                            member.CardNumList = JsonConvert.DeserializeObject<List<MemberCardNumDto>>(jbody["otherdata"].ToString());
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, member);
        }

        /// <summary>
        /// 获取充值赠送金额
        /// </summary>
        /// <param name="member"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        public BusinessResult GetRechargeRule(t_vip_infoDto member, decimal amt)
        {
            // Asks the server what bonus applies when this member tops up amt, and whether the
            // entered amount may be changed. Both values default to 0 when absent.
            bool resultbool = false;
            string retmsg = "";
            decimal giveamt = 0;
            int modpreamtflag = 0;
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("typeid", member.typeid);
                parm.Add("vipid", member.vipid);
                parm.Add("vipno", member.vipno);
                parm.Add("amt", amt.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/getVipRechargeRule";
                string responseContent = ClientSynBusiness.ZMHttpRequestLoading(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            JObject jdata = (JObject)JsonConvert.DeserializeObject(jbody["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (jdata["amt"] != null && !string.IsNullOrWhiteSpace(jdata["amt"].ToString()))
                            {
                                // Example: data {"amt":50,"modpreamtflag":1} for a top-up of 500
                                // gives giveamt 50 and modpreamtflag 1. The bonus is read from
                                // data's amt key, not from a key named giveamt.
                                giveamt = Convert.ToDecimal(jdata["amt"]);
                            }
                            if (jdata["modpreamtflag"] != null && !string.IsNullOrWhiteSpace(jdata["modpreamtflag"].ToString()))
                            {
                                modpreamtflag = Convert.ToInt32(jdata["modpreamtflag"]);
                            }
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            // Payload order is the bonus, then the flag.
            return new BusinessResult(resultbool, retmsg, giveamt, modpreamtflag);
        }

        /// <summary>
        /// 生成唯一会员编号
        /// </summary>
        /// <returns></returns>
        public BusinessResult GenerateVipCode()
        {
            // Asks the server for a new member number and returns it as a string payload, empty
            // when data is blank.
            bool resultbool = false;
            string retmsg = "";
            string retdata = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                string url = Constants.SERVER_URL + "/vipInfo/generateVipCode";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // data is taken as text, so a numeric reply is returned in its JSON
                            // text form.
                            retdata = jbody["data"].ToString();
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdata);
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smstype">短信类型：3，视频销售记录平台登录，4充值记录，5消耗记录，6会员操作验证码</param>
        /// <returns></returns>
        public BusinessResult GetCode(string phone, int smstype = 6)
        {
            // Asks the server to send a verification code to phone for the given smstype. Returns
            // any data text as a string payload.
            bool resultbool = false;
            string retmsg = "";
            string retdata = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("phone", phone);
                parm.Add("smstype", smstype.ToString());
                string url = Constants.SERVER_URL + "/getcode";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            retdata = jbody["data"].ToString();
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdata);
        }

        /// <summary>
        /// 校验验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <param name="smstype"></param>
        /// <returns></returns>
        public BusinessResult AuthMsmCode(string phone, string code, int smstype = 6)
        {
            // Checks a verification code for phone and smstype. It returns the flag, message and
            // any data text; isSuccess alone decides whether the code passed.
            bool resultbool = false;
            string retmsg = "";
            string retdata = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                // This endpoint takes the phone number under mobile, whereas GetCode sends it as
                // phone, so the keys cannot be shared between the two requests.
                parm.Add("mobile", phone);
                parm.Add("code", code);
                parm.Add("smstype", smstype.ToString());//短信类型：3，视频销售记录平台登录，4充值记录，5消耗记录，6会员操作验证码
                string url = Constants.SERVER_URL + "/accountInfo/authMsmCode";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            retdata = jbody["data"].ToString();
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdata);
        }

        /// <summary>
        /// 会员优惠券记录查询
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="useflag">使用标识：0未使用，1已使用</param>
        /// <param name="usageflag">适用范围：0全部，1全店通用，2项目适用，5产品适用</param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public BusinessResult GetMemberCouponsList(string vipid, string useflag, string usageflag, int pageindex, int pagesize)
        {
            // Fetches a page of a member's coupons filtered by use state and scope. The payload
            // type depends on the path taken: the collection plus total on the early return, or
            // the empty string otherwise.
            bool resultbool = false;
            string retmsg = "";
            string retdatalist = "";
            try
            {
                ObservableCollection<VipMemberCouponsDto> couponsList;
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("useflag", useflag);
                parm.Add("usageflag", usageflag);
                parm.Add("page", pageindex.ToString());
                parm.Add("pagesize", pagesize.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/getVipFavList";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        int total = 0;//总行数
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // data must hold a list property; when data is non-empty but has no
                            // list, ToString on null throws and the catch returns the exception
                            // message with the flag true.
                            couponsList = JsonConvert.DeserializeObject<ObservableCollection<VipMemberCouponsDto>>(jbody["data"]["list"].ToString());
                            if (jbody["data"]["total"] != null && !string.IsNullOrWhiteSpace(jbody["data"]["total"].ToString()))
                            {
                                total = Convert.ToInt32(jbody["data"]["total"]);
                            }
                            // The early return carries the collection and the total row count; all
                            // other paths fall through to a result whose payload is the empty
                            // string, so callers need to check the payload type.
                            return new BusinessResult(resultbool, retmsg, couponsList, total);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdatalist);
        }

        /// <summary>
        /// 获取会员可用优惠券
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="master"></param>
        /// <param name="projectlist"></param>
        public BusinessResult GetMemeberAvailableCouponsList(string vipid, t_sale_masterDto master, List<t_sale_projectDto> projectlist)
        {
            // Asks which of the member's coupons apply to a sale, sending the sale master and
            // project lines as JSON. It returns the collection on success with data; otherwise the
            // payload is the empty string.
            bool resultbool = false;
            string retmsg = "";
            string retdatalist = "";
            try
            {
                ObservableCollection<VipMemberCouponsDto> couponsList;
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                // Both objects are serialized with default settings, so their null properties are
                // included as nulls.
                parm.Add("master", Newtonsoft.Json.JsonConvert.SerializeObject(master));
                parm.Add("projectlist", Newtonsoft.Json.JsonConvert.SerializeObject(projectlist));
                string url = Constants.SERVER_URL + "/vipInfo/searchVipFavList";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            couponsList = JsonConvert.DeserializeObject<ObservableCollection<VipMemberCouponsDto>>(jbody["data"]["list"].ToString());
                            return new BusinessResult(resultbool, retmsg, couponsList);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdatalist);
        }

        /// <summary>
        /// 会员退款
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="saleid"></param>
        /// <param name="salename"></param>
        /// <param name="payway"></param>
        /// <param name="amt"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult MmberReturn(string vipid, string vipno, string saleid, string salename, t_bi_paywayDto payway, decimal amt, string remark)
        {
            // Refunds money from a member account with the given seller and payway. After
            // acceptance the returned member is written locally and a ledger row with code 3 is
            // added. payway must not be null.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("vipno", vipno);
                parm.Add("saleid", saleid);
                parm.Add("salename", salename);
                parm.Add("payid", payway.payid);
                parm.Add("payname", payway.name);
                parm.Add("amt", amt.ToString());
                parm.Add("remark", remark);
                string url = Constants.SERVER_URL + "/vipInfo/refund";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        // No emptiness check precedes this read, so an accepted reply must carry
                        // member data; without it, ToString on null throws and the catch returns
                        // the exception message with the flag true and no local writes.
                        t_vip_infoDto member = JsonConvert.DeserializeObject<t_vip_infoDto>(jbody["data"].ToString());
                        IMemberBusiness _memberBiz = new MemberBusiness();
                        _memberBiz.UpdateVipInfo(member);
                        //会员退款流水
                        _memberBiz.InsertVipMoney(member, payway, 3, amt, 0);
                        // Returns early with no payload.
                        return new BusinessResult(resultbool, retmsg);
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 减积分
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="voucherPoint"></param>
        /// <returns></returns>
        public BusinessResult VipReducePoint(string vipid, string vipno, decimal voucherPoint)
        {
            // Deducts voucherPoint points from a member. Only the flag and message are returned;
            // the local record is not refreshed.
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("vipno", vipno);
                // The key is sent as voucherPoint in camel case, unlike the lower-case keys
                // elsewhere.
                parm.Add("voucherPoint", voucherPoint.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/vipReducePoint";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        return new BusinessResult(resultbool, retmsg);
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }

        /// <summary>
        /// 获取会员赠送卡列表
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="projectlist"></param>
        /// <param name="productlist"></param>
        public BusinessResult GetVipGiftCertificate(string vipid, List<t_sale_projectDto> projectlist, List<t_sale_productDto> productlist)
        {
            // Finds the member's gift cards that apply to the given project and product lines.
            // Returns the collection on success with data; otherwise the payload is the empty
            // string.
            bool resultbool = false;
            string retmsg = "";
            string retdatalist = "";
            try
            {
                ObservableCollection<VipGiftCertificateDto> giftCertificateList;
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("projectlist", Newtonsoft.Json.JsonConvert.SerializeObject(projectlist));
                parm.Add("productlist", Newtonsoft.Json.JsonConvert.SerializeObject(productlist));
                string url = Constants.SERVER_URL + "/vipInfo/searchVipGiftList";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            giftCertificateList = JsonConvert.DeserializeObject<ObservableCollection<VipGiftCertificateDto>>(jbody["data"]["list"].ToString());
                            return new BusinessResult(resultbool, retmsg, giftCertificateList);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdatalist);
        }

        /// <summary>
        /// 赠送卡核销
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="giftlist"></param>
        public BusinessResult GiftWriteOff(string vipid, List<GiftWriteOffParmDto> giftlist)
        {
            // Redeems the given gift cards for a member. Type is always sent as "1". On success
            // with data it returns the remaining gift-card collection from data.list; otherwise
            // the payload is the empty string.
            bool resultbool = false;
            string retmsg = "";
            string retdatalist = "";
            try
            {
                ObservableCollection<VipGiftCertificateDto> giftCertificateList;
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("type", "1");//1项目赠送电子卡，2产品赠送电子卡
                parm.Add("giftlist", Newtonsoft.Json.JsonConvert.SerializeObject(giftlist));
                string url = Constants.SERVER_URL + "/vipInfo/giftWriteOff";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            // The reply's list is returned to the caller; nothing is written
                            // locally.
                            giftCertificateList = JsonConvert.DeserializeObject<ObservableCollection<VipGiftCertificateDto>>(jbody["data"]["list"].ToString());
                            return new BusinessResult(resultbool, retmsg, giftCertificateList);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdatalist);
        }

        /// <summary>
        /// 获取会员礼券列表
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="opertype"></param>
        /// <param name="sendflag"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public BusinessResult GetMemberGiftList(string vipid, string opertype, string sendflag, int pageindex, int pagesize)
        {
            // Fetches a page of a member's gift vouchers filtered by opertype and sendflag. Like
            // GetMemberCouponsList it returns the collection and total on the early return, and
            // the empty string as payload on every other path.
            bool resultbool = false;
            string retmsg = "";
            string retdatalist = "";
            try
            {
                ObservableCollection<VipMemberGiftDto> giftList;
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("opertype", opertype);
                parm.Add("sendflag", sendflag);
                parm.Add("page", pageindex.ToString());
                parm.Add("pagesize", pagesize.ToString());
                string url = Constants.SERVER_URL + "/vipInfo/getVipGiftList";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        int total = 0;//总行数
                        if (jbody["data"] != null && !string.IsNullOrWhiteSpace(jbody["data"].ToString()))
                        {
                            giftList = JsonConvert.DeserializeObject<ObservableCollection<VipMemberGiftDto>>(jbody["data"]["list"].ToString());
                            if (jbody["data"]["total"] != null && !string.IsNullOrWhiteSpace(jbody["data"]["total"].ToString()))
                            {
                                total = Convert.ToInt32(jbody["data"]["total"]);
                            }
                            // total stays 0 when the reply omits it, so a page can come back with
                            // items and a zero total.
                            return new BusinessResult(resultbool, retmsg, giftList, total);
                        }
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg, retdatalist);
        }

        /// <summary>
        /// Saves a member's image URL on the server and, after acceptance, stores the same URL
        /// locally by vipid. Only the flag and message are returned.
        /// </summary>
        public BusinessResult UpdateImageURl(string vipid, string vipno, string imageurl)
        {
            bool resultbool = false;
            string retmsg = "";
            try
            {
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("vipid", vipid);
                parm.Add("vipno", vipno);
                parm.Add("url", imageurl);
                string url = Constants.SERVER_URL + "/vipInfo/updateurl.do";
                string responseContent = ClientSynBusiness.ZMHttpRequest(url, parm);
                if (!string.IsNullOrWhiteSpace(responseContent))
                {
                    JObject jbody = (JObject)JsonConvert.DeserializeObject(responseContent, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jbody))
                    {
                        resultbool = true;
                        //图片URL路径保存本地
                        IMemberBusiness _memberBiz = new MemberBusiness();
                        // The local row is found by vipid alone; vipno is only sent to the server.
                        _memberBiz.UpdateMemberImageURL(vipid, imageurl);
                    }
                    else
                    {
                        retmsg = jbody["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                retmsg = ex.Message;
            }
            return new BusinessResult(resultbool, retmsg);
        }
        #endregion
    }
}
