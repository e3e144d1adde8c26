/*
 * Wraps the server's hand card endpoints for the client. Each method puts its arguments into a
 * string-to-string dictionary of form fields. It sends them through
 * ClientSynBusiness.ZMHttpRequest to Constants.SERVER_URL plus an endpoint path, then parses the
 * JSON reply. A retcode of "0" yields a successful BusinessResult, sometimes with data
 * deserialized into a DTO. Otherwise the reply's retmsg becomes the message, or the parameterless
 * BusinessResult is returned. Some methods catch and log exceptions through Log4NetService, while
 * the rest let them reach the caller.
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
    /// Holds no fields, so every method is independent and can be called in any order; each result
    /// depends only on the arguments and the server's reply.
    /// </summary>
    public class ApiHandCardBusiness : IApiHandCardBusiness
    {
        /// <summary>
        ///  更新押金卡状态
        /// 
        /// </summary>
        public BusinessResult UpdateHandcardStatus<T>(IEnumerable<T> list)
        {
            try
            {
                bool issuccess = false;
                // The whole sequence is serialized to one JSON array and sent as the single form
                // field data; with an empty list the field is the text [] and the server decides
                // what that means.
                string data = JsonConvert.SerializeObject(list);
                Dictionary<string, string> dicParma = new Dictionary<string, string>();
                dicParma.Add("data", data);
                string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/handcardinfo/updateHandcardStatus", dicParma, 0);
                // Parsed without settings into a dynamic object, so retcode and retmsg are looked
                // up by name at run time; the check below compares retcode as text with "0".
                dynamic receiveobj = JsonConvert.DeserializeObject(resultList);
                if (receiveobj != null && receiveobj.retcode == "0")
                {
                    issuccess = true;
                    return new BusinessResult(issuccess, "");
                }
                // Only the non-success reply is logged here, after parsing, so successful calls
                // leave no log line.
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus返回:" + receiveobj);
                // When the reply has no retmsg, control falls past this block to the parameterless
                // BusinessResult at the end; an exception from the request or parsing is logged by
                // the catch and also ends at that result.
                if (receiveobj.retmsg != null)
                {
                    string retFlag = receiveobj.retmsg;
                    return new BusinessResult(issuccess, retFlag);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + ex.ToString());
            }
            // Shared fallback for exceptions and for replies with neither the success code nor a
            // message; callers get the parameterless result rather than a message.
            return new BusinessResult();
        }

        /// <summary>
        /// 手牌作废
        /// </summary>
        public BusinessResult StopHandcard(string handcardid, int stopflag)
        {
            try
            {
                bool issuccess = false;
                Dictionary<string, string> dicParma = new Dictionary<string, string>();
                dicParma.Add("handcardid", handcardid);
                // stopflag is sent as its decimal text, so 1 becomes "1"; its meaning is left to
                // the server.
                dicParma.Add("stopflag", stopflag.ToString());
                string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/stopHandcard", dicParma, 0);
                // Unlike the status update, the raw reply is logged on every call, whether it
                // succeeds or not.
                Log4NetService.NotesToFile("请求接口StopHandcard返回:" + resultList);
                dynamic receiveobj = JsonConvert.DeserializeObject(resultList);
                if (receiveobj != null && receiveobj.retcode == "0")
                {
                    issuccess = true;
                    return new BusinessResult(issuccess, "");
                }
                else if (receiveobj.retmsg != null)
                {
                    string retFlag = receiveobj.retmsg;
                    return new BusinessResult(issuccess, retFlag);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + ex.ToString());
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取手牌记录
        /// </summary>
        public BusinessResult GetHandcardList(string cond, string handcardtypeid, string handcardstatus, string snnum = "")
        {
            try
            {
                bool issuccess = false;
                Dictionary<string, string> dicParma = new Dictionary<string, string>();
                dicParma.Add("cond", cond);
                // A type id of "0" is sent as an empty string, so "0" gives an empty
                // handcardtypeid field while "3" passes through unchanged; the other filters,
                // including snnum which defaults to empty, are sent as given.
                dicParma.Add("handcardtypeid", handcardtypeid == "0" ? "" : handcardtypeid);
                dicParma.Add("handcardstatus", handcardstatus);
                dicParma.Add("snnum", snnum);
                string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getHandcardList", dicParma, 0);
                Log4NetService.NotesToFile("请求接口GetHandcardList返回:" + resultList);
                // From here on the JObject path is used: parsing goes through
                // ClientSynBusiness.JsonSeriSetting, and the cast needs the reply to be a JSON
                // object, so a top-level array makes the cast throw into the catch.
                JObject receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
                if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
                {
                    issuccess = true;
                    // The records sit two levels down at data.list; they are turned back into text
                    // and read into a list of GetHandCardListDto, which becomes the result's
                    // payload.
                    List<GetHandCardListDto> r = JsonConvert.DeserializeObject<List<GetHandCardListDto>>(receiveobj["data"]["list"].ToString());
                    return new BusinessResult(issuccess, "", r);
                }
                else if (receiveobj != null && receiveobj["retmsg"] != null)
                {
                    string retFlag = receiveobj["retmsg"].ToString();
                    return new BusinessResult(issuccess, retFlag);
                }
                else
                    return new BusinessResult();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口UpdateHandcardStatus异常:" + ex.ToString());
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 押金卡抛库
        /// </summary>
        public BusinessResult NitedHandcard(string handcardid, List<object> handcardlist)
        {
            // This method and the four after it have no try block, so request, parse or cast
            // exceptions reach the caller instead of being logged and turned into a default
            // result.
            bool issuccess = false;
            Dictionary<string, string> dicParma = new Dictionary<string, string>();
            dicParma.Add("handcardid", handcardid);
            // The list is serialized twice, once for this request field and once for the log line
            // below; both calls produce the same JSON text.
            dicParma.Add("handcardlist", JsonConvert.SerializeObject(handcardlist));
            Log4NetService.NotesToFile("请求接口NitedRoom参数handcardid=" + handcardid + "handcardlist=" + JsonConvert.SerializeObject(handcardlist));
            string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/nitedhandcard", dicParma, 0);
            Log4NetService.NotesToFile("请求接口NitedRoom返回" + resultList);
            var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
            if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            else if (receiveobj != null && receiveobj["retmsg"] != null)
            {
                string retFlag = receiveobj["retmsg"].ToString();
                return new BusinessResult(issuccess, retFlag);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Sends the previous card id together with the new id and number to updateHandCardNo;
        /// success returns an empty message and no payload.
        /// </summary>
        public BusinessResult UpdateHandCard(string oldhandcardid, string handcardid, string handcardno)
        {
            bool issuccess = false;
            Dictionary<string, string> dicParma = new Dictionary<string, string>();
            dicParma.Add("oldhandcardid", oldhandcardid);
            dicParma.Add("handcardid", handcardid);
            dicParma.Add("handcardno", handcardno);
            string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateHandCardNo", dicParma, 0);
            var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
            if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            else if (receiveobj != null && receiveobj["retmsg"] != null)
            {
                string retFlag = receiveobj["retmsg"].ToString();
                return new BusinessResult(issuccess, retFlag);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Binds a card id and number to a room, onlyid and bill; on success the reply's data
        /// object is read as a GetRoomListDto and returned as the payload.
        /// </summary>
        public BusinessResult SetProHandcardid(string roomid, string onlyid, string billid, string handcardid, string handcardno)
        {
            bool issuccess = false;
            Dictionary<string, string> dicParma = new Dictionary<string, string>();
            dicParma.Add("roomid", roomid);
            dicParma.Add("onlyid", onlyid);
            dicParma.Add("billid", billid);
            dicParma.Add("handcardid", handcardid);
            dicParma.Add("handcardno", handcardno);
            string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProHandcardid", dicParma, 0);
            var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
            if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
            {
                issuccess = true;
                // data is read here as a single object, not as a list the way GetHandcardList
                // reads data.list.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(receiveobj["data"].ToString());
                return new BusinessResult(issuccess, "", data);
            }
            else if (receiveobj != null && receiveobj["retmsg"] != null)
            {
                string retFlag = receiveobj["retmsg"].ToString();
                return new BusinessResult(issuccess, retFlag);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Same request shape as SetProHandcardid, but sends a bed id and bed name to updateBed and
        /// likewise returns the reply's data as a GetRoomListDto.
        /// </summary>
        public BusinessResult UpdateBed(string roomid, string onlyid, string billid, string bedid, string bedname)
        {
            bool issuccess = false;
            Dictionary<string, string> dicParma = new Dictionary<string, string>();
            dicParma.Add("roomid", roomid);
            dicParma.Add("onlyid", onlyid);
            dicParma.Add("billid", billid);
            dicParma.Add("bedid", bedid);
            dicParma.Add("bedname", bedname);
            string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateBed", dicParma, 0);
            var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
            if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
            {
                issuccess = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(receiveobj["data"].ToString());
                return new BusinessResult(issuccess, "", data);
            }
            else if (receiveobj != null && receiveobj["retmsg"] != null)
            {
                string retFlag = receiveobj["retmsg"].ToString();
                return new BusinessResult(issuccess, retFlag);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Sends the card id with a room id and room name; success returns an empty message and no
        /// payload.
        /// </summary>
        public BusinessResult UpdateHandCardUpdateRoom(string handcardid, string roomid, string roomname)
        {
            bool issuccess = false;
            Dictionary<string, string> dicParma = new Dictionary<string, string>();
            dicParma.Add("handcardid", handcardid);
            dicParma.Add("roomid", roomid);
            dicParma.Add("roomname", roomname);
            string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateHandCardUpdateRoom", dicParma, 0);
            var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
            if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            else if (receiveobj != null && receiveobj["retmsg"] != null)
            {
                string retFlag = receiveobj["retmsg"].ToString();
                return new BusinessResult(issuccess, retFlag);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Posts to getHandcardBill and reads the reply's data as one GetHandCardListDto, the item
        /// type that GetHandcardList returns in its list.
        /// </summary>
        public BusinessResult GetHandCardByHandcardid(string handcardid)
        {
            try
            {
                bool issuccess = false;
                Dictionary<string, string> dicParma = new Dictionary<string, string>();
                dicParma.Add("handcardid", handcardid);
                string resultList = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getHandcardBill", dicParma, 0);
                var receiveobj = (JObject)JsonConvert.DeserializeObject(resultList, ClientSynBusiness.JsonSeriSetting);
                if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
                {
                    issuccess = true;
                    var data = JsonConvert.DeserializeObject<GetHandCardListDto>(receiveobj["data"].ToString());
                    return new BusinessResult(issuccess, "", data);
                }
                else if (receiveobj != null && receiveobj["retmsg"] != null)
                {
                    string retFlag = receiveobj["retmsg"].ToString();
                    return new BusinessResult(issuccess, retFlag);
                }
                else
                    return new BusinessResult();
            }
            catch (Exception ex)
            {
                // Exceptions are logged under this method's name, and the parameterless result
                // after the catch is returned.
                Log4NetService.NotesToFile("请求接口GetHandCardByHandcardid异常:" + ex.ToString());
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 开卡
        /// </summary>
        public BusinessResult GroupOpenHandcard(ObservableCollection<t_handcard_infoDto> handcardlist, int groupflag)
        {
            try
            {
                bool issuccess = false;
                Dictionary<string, string> dicParma = new Dictionary<string, string>();
                // groupflag travels as decimal text, and the whole ObservableCollection is
                // serialized as one JSON array into handcardlist, so all cards go to the server in
                // a single request.
                dicParma.Add("groupflag", groupflag.ToString());
                dicParma.Add("handcardlist", JsonConvert.SerializeObject(handcardlist));
                // Request and parse are chained in one expression, so the reply text is never kept
                // or logged; only an exception reaches the log.
                var receiveobj = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/groupopenhandcard", dicParma, 0), ClientSynBusiness.JsonSeriSetting);
                if (receiveobj != null && receiveobj["retcode"].ToString() == "0")
                {
                    issuccess = true;
                    return new BusinessResult(issuccess, "");
                }
                else if (receiveobj != null && receiveobj["retmsg"] != null)
                {
                    string retFlag = receiveobj["retmsg"].ToString();
                    return new BusinessResult(issuccess, retFlag);
                }
                else
                    return new BusinessResult();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("请求接口GroupOpenHandcard异常:" + ex.ToString());
            }
            return new BusinessResult();
        }

    }
}
