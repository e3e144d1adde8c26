/*
 * Wraps a set of server endpoints as synchronous calls. Each method packs its arguments into a
 * string dictionary of form fields, sends it through ClientSynBusiness.ZMHttpRequest to
 * Constants.SERVER_URL plus a fixed path, and parses the JSON reply. A retcode of "0" gives a
 * successful BusinessResult with an empty message, sometimes carrying deserialized DTOs; otherwise
 * a present retmsg becomes the failure message, and when neither applies the parameterless
 * BusinessResult is returned. The methods keep no shared state and can be called in any order, but
 * seven of them catch and log exceptions while the other five let them reach the caller.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Implements IApiHandCardBusiness with twelve stateless request methods; every per-call value
    /// lives in locals, so one instance can serve repeated calls.
    /// </summary>
    public class ApiHandCardBusiness : IApiHandCardBusiness
    {
        /// <summary>
        /// Sends the whole list as one JSON array string in the single "data" field, so the items
        /// of T must serialize as the server expects. A null or empty list still posts ("null" or
        /// "[]").
        /// </summary>
        public BusinessResult UpdateHandcardStatus<T>(IEnumerable<T> list)
        {
            try
            {
                // resFlag stays false unless the success branch runs, so every failure result
                // built below carries false.
                bool resFlag = false;
                // Serialized with default JsonConvert settings, unlike the later methods that pass
                // ClientSynBusiness.JsonSeriSetting when parsing.
                string liststr = JsonConvert.SerializeObject(list);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("data", liststr);
                string res = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/handcardinfo/updateHandcardStatus", dict);
                // jsonobj is dynamic here, so the retcode comparison below is bound at run time
                // rather than checked by the compiler; retmsg is cast to its text for the result.
                dynamic jsonobj = JsonConvert.DeserializeObject(res);
                if (jsonobj != null && jsonobj["retcode"] == "0")
                {
                    resFlag = true;
                    return new BusinessResult(resFlag, "");
                }
                else
                {
                    // The raw reply is logged only on the failure path here, whereas StopHandcard
                    // logs every reply before checking it.
                    Log4NetService.NotesToFile("请求接口UpdateHandcardStatus返回:" + jsonobj);
                    // A reply with a non-zero retcode and no retmsg skips this return and falls
                    // through to the parameterless result after the catch.
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        return new BusinessResult(resFlag, (string)jsonobj["retmsg"]);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the request, parsing or dynamic binding is logged and
                // swallowed, so the caller only sees the parameterless BusinessResult at the end.
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + e.ToString());
            }

            return new BusinessResult();
        }

        /// <summary>
        /// stopflag is sent as its decimal text, e.g. 1 becomes "1"; handcardid is passed through
        /// unchanged.
        /// </summary>
        public BusinessResult StopHandcard(string handcardid, int stopflag)
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("handcardid", handcardid);
                dict.Add("stopflag", stopflag.ToString());
                string res = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/salebill/stopHandcard", dict);
                Log4NetService.NotesToFile("请求接口StopHandcard返回:" + res);
                // Same dynamic parsing as UpdateHandcardStatus, so the retcode test and retmsg
                // cast are resolved at run time.
                dynamic jsonobj = JsonConvert.DeserializeObject(res);
                if (jsonobj != null && jsonobj["retcode"] == "0")
                {
                    resFlag = true;
                    return new BusinessResult(resFlag, "");
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                        return new BusinessResult(resFlag, (string)jsonobj["retmsg"]);
                }
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + e.ToString());
            }

            return new BusinessResult();
        }

        /// <summary>
        /// Requests one page of records with filters and returns the list plus paging and summary
        /// counts in the result's extra object array.
        /// </summary>
        public BusinessResult GetHandcardList(string cond, string handcardtypeid, string handcardstatus, int page, int pagesize, string snnum = "")
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("cond", cond);
                // A type id of "0" is sent as an empty string, e.g. "0" becomes "" while "5" stays
                // "5"; any other value, including null, is passed as is.
                if (handcardtypeid == "0")
                {
                    dict.Add("handcardtypeid", "");
                }
                else
                {
                    dict.Add("handcardtypeid", handcardtypeid);
                }
                dict.Add("handcardstatus", handcardstatus);
                dict.Add("snnum", snnum);
                // The sort columns and their directions are sent as two comma lists of equal
                // length, position by position: handcardno with asc, createtime with desc.
                dict.Add("field", "handcardno,createtime");
                dict.Add("type", "asc,desc");
                // is_page "1" asks for paged output; page and pagesize are sent as their decimal
                // text without range checks here.
                dict.Add("is_page", "1");
                dict.Add("pagesize", pagesize.ToString());
                dict.Add("page", page.ToString());
                string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getHandcardList", dict);
                Log4NetService.NotesToFile("请求接口GetHandcardList返回:" + res);
                // The reply is cast to JObject, so a top-level JSON array or other token type
                // throws InvalidCastException, which the catch below logs.
                JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
                if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
                {
                    resFlag = true;
                    // These paths are read without null checks; if data, list, pages, total or
                    // sumdata is missing, the indexer returns null and ToString throws, ending in
                    // the logged catch and the parameterless result.
                    string handcardlist = jsonobj["data"]["list"].ToString();
                    string pages = jsonobj["data"]["pages"].ToString();
                    string total = jsonobj["data"]["total"].ToString();
                    string ddnum = jsonobj["data"]["sumdata"]["ddnum"].ToString();
                    string zdnum = jsonobj["data"]["sumdata"]["zdnum"].ToString();
                    string ldnum = jsonobj["data"]["sumdata"]["ldnum"].ToString();
                    // 数据转换
                    List<GetHandCardListDto> handcardInfoList = JsonConvert.DeserializeObject<List<GetHandCardListDto>>(handcardlist);
                    // Callers must read the extra array by position: index 0 pages, 1 total, 2
                    // ddnum, 3 zdnum, 4 ldnum, all as strings, while the list itself is the
                    // result's data.
                    return new BusinessResult(resFlag, "", handcardInfoList, new object[] { pages, total, ddnum, zdnum, ldnum });
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        string errmsg = jsonobj["retmsg"].ToString();
                        return new BusinessResult(resFlag, errmsg);
                    }
                }
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + e.ToString());
            }

            return new BusinessResult();
        }

        /// <summary>
        /// Has no try/catch, so failures in the request, the JObject cast or a missing retcode
        /// propagate to the caller instead of being logged.
        /// </summary>
        public BusinessResult NitedHandcard(string handcardid, List<object> handcardlist)
        {
            bool resFlag = false;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("handcardid", handcardid);
            // The list is serialized to a JSON string for the form field; it is serialized a
            // second time for the log line below, so both show the same content.
            dict.Add("handcardlist", JsonConvert.SerializeObject(handcardlist));
            Log4NetService.NotesToFile("请求接口NitedRoom参数handcardid=" + handcardid + "handcardlist=" + JsonConvert.SerializeObject(handcardlist));
            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/nitedhandcard", dict);
            Log4NetService.NotesToFile("请求接口NitedRoom返回" + res);
            JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
            {
                resFlag = true;
                return new BusinessResult(resFlag, "");
            }
            else
            {
                if (jsonobj != null && jsonobj["retmsg"] != null)
                {
                    string errmsg = jsonobj["retmsg"].ToString();
                    return new BusinessResult(resFlag, errmsg);
                }
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Sends the old id, the new id and the new number together; the success result carries no
        /// data, so callers must refresh any cached values themselves. Exceptions are not caught.
        /// </summary>
        public BusinessResult UpdateHandCard(string oldhandcardid, string handcardid, string handcardno)
        {
            bool resFlag = false;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("oldhandcardid", oldhandcardid);
            dict.Add("handcardid", handcardid);
            dict.Add("handcardno", handcardno);
            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateHandCardNo", dict);
            JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
            {
                resFlag = true;
                return new BusinessResult(resFlag, "");
            }
            else
            {
                if (jsonobj != null && jsonobj["retmsg"] != null)
                {
                    string errmsg = jsonobj["retmsg"].ToString();
                    return new BusinessResult(resFlag, errmsg);
                }
            }

            return new BusinessResult();
        }


        /// <summary>
        /// Posts room, bill and card identifiers as five plain fields and, on success, returns the
        /// updated record from the reply. Exceptions are not caught.
        /// </summary>
        public BusinessResult SetProHandcardid(string roomid, string onlyid, string billid, string handcardid, string handcardno)
        {
            bool resFlag = false;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("roomid", roomid);
            dict.Add("onlyid", onlyid);
            dict.Add("billid", billid);
            dict.Add("handcardid", handcardid);
            dict.Add("handcardno", handcardno);
            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProHandcardid", dict);
            JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
            {
                resFlag = true;
                // data is deserialized as a single GetRoomListDto object rather than a list; a
                // reply whose data is an array would make this call throw.
                GetRoomListDto roomInfoList = JsonConvert.DeserializeObject<GetRoomListDto>(jsonobj["data"].ToString());
                return new BusinessResult(resFlag, "", roomInfoList);
            }
            else
            {
                if (jsonobj != null && jsonobj["retmsg"] != null)
                {
                    string errmsg = jsonobj["retmsg"].ToString();
                    return new BusinessResult(resFlag, errmsg);
                }
            }

            return new BusinessResult();
        }

        /// <summary>
        /// Mirrors SetProHandcardid with bed fields in place of card fields and returns the same
        /// single GetRoomListDto on success. Exceptions are not caught.
        /// </summary>
        public BusinessResult UpdateBed(string roomid, string onlyid, string billid, string bedid, string bedname)
        {
            bool resFlag = false;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("roomid", roomid);
            dict.Add("onlyid", onlyid);
            dict.Add("billid", billid);
            dict.Add("bedid", bedid);
            dict.Add("bedname", bedname);
            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateBed", dict);
            JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
            {
                resFlag = true;
                GetRoomListDto roomInfoList = JsonConvert.DeserializeObject<GetRoomListDto>(jsonobj["data"].ToString());
                return new BusinessResult(resFlag, "", roomInfoList);
            }
            else
            {
                if (jsonobj != null && jsonobj["retmsg"] != null)
                {
                    string errmsg = jsonobj["retmsg"].ToString();
                    return new BusinessResult(resFlag, errmsg);
                }
            }

            return new BusinessResult();
        }


        /// <summary>
        /// Sends the card id with the room id and name; success carries no data. Exceptions are not
        /// caught.
        /// </summary>
        public BusinessResult UpdateHandCardUpdateRoom(string handcardid, string roomid, string roomname)
        {
            bool resFlag = false;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("handcardid", handcardid);
            dict.Add("roomid", roomid);
            dict.Add("roomname", roomname);
            string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateHandCardUpdateRoom", dict);
            JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
            {
                resFlag = true;
                return new BusinessResult(resFlag, "");
            }
            else
            {
                if (jsonobj != null && jsonobj["retmsg"] != null)
                {
                    string errmsg = jsonobj["retmsg"].ToString();
                    return new BusinessResult(resFlag, errmsg);
                }
            }

            return new BusinessResult();
        }

        /// <summary>
        /// Fetches one record by id and returns it as a single GetHandCardListDto, the same type
        /// GetHandcardList uses for each list element.
        /// </summary>
        public BusinessResult GetHandCardByHandcardid(string handcardid)
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("handcardid", handcardid);
                string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getHandcardBill", dict);
                JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
                if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
                {
                    resFlag = true;
                    GetHandCardListDto handcardinfoDto = JsonConvert.DeserializeObject<GetHandCardListDto>(jsonobj["data"].ToString());
                    return new BusinessResult(resFlag, "", handcardinfoDto);
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        string errmsg = jsonobj["retmsg"].ToString();
                        return new BusinessResult(resFlag, errmsg);
                    }
                }

                // Reached when retcode is not "0" and retmsg is absent, giving the same
                // parameterless result as the catch path.
                return new BusinessResult();
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口GetHandCardByHandcardid异常:" + e.ToString());
            }

            return new BusinessResult();
        }

        /// <summary>
        /// The whole collection is serialized into the handcardlist field and groupflag is sent as
        /// its decimal text, so one request covers every item.
        /// </summary>
        public BusinessResult GroupOpenHandcard(ObservableCollection<t_handcard_infoDto> handcardlist,int groupflag)
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("groupflag", groupflag.ToString());
                dict.Add("handcardlist", JsonConvert.SerializeObject(handcardlist));
                string res = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/groupopenhandcard", dict);
                JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
                if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
                {
                    resFlag = true;
                    return new BusinessResult(resFlag, "");
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        string errmsg = jsonobj["retmsg"].ToString();
                        return new BusinessResult(resFlag, errmsg);
                    }
                }

                return new BusinessResult();
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口GroupOpenHandcard异常:" + e.ToString());
            }

            return new BusinessResult();
        }

        /// <summary>
        /// Changes the status of a single record, in contrast with UpdateHandcardStatus, which
        /// posts a serialized list.
        /// </summary>
        public BusinessResult UpdateHandcardStatusOne(string handcardid, string handcardstatus)
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("handcardid", handcardid);
                dict.Add("handcardstatus", handcardstatus);
                string res = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/handcardinfo/updateHandcardStatusOne", dict);
                JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
                if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
                {
                    resFlag = true;
                    return new BusinessResult(resFlag, "");
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        string errmsg = jsonobj["retmsg"].ToString();
                        return new BusinessResult(resFlag, errmsg);
                    }
                }
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatusOne异常:" + e.ToString());
                // Unlike most methods above, the catch returns an explicit failure carrying the
                // exception message, so callers can show why the call failed.
                return new BusinessResult(false, e.Message);
            }

            return new BusinessResult();
        }
        /// <summary>
        /// Posts memo text for one record to the addRemark endpoint; on an exception it returns
        /// false with the exception message, like UpdateHandcardStatusOne.
        /// </summary>
        public BusinessResult AddHandcardRemark(string handcardid,string memo)
        {
            try
            {
                bool resFlag = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("handcardid", handcardid);
                dict.Add("memo", memo);
                string res = ClientSynBusiness.ZMHttpRequest(BaseBusiness.Constants.SERVER_URL + "/salebill/addRemark", dict);
                JObject jsonobj = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
                if (jsonobj != null && jsonobj["retcode"].ToString() == "0")
                {
                    resFlag = true;
                    return new BusinessResult(resFlag, "");
                }
                else
                {
                    if (jsonobj != null && jsonobj["retmsg"] != null)
                    {
                        string errmsg = jsonobj["retmsg"].ToString();
                        return new BusinessResult(resFlag, errmsg);
                    }
                }
            }
            catch (Exception e)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatusOne异常:" + e.ToString());
                return new BusinessResult(false, e.Message);
            }
            return new BusinessResult();
        }
    }
}
