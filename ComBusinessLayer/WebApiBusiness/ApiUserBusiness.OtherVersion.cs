/*
 * Wraps the server's user, technician, leave, clock-in and shift endpoints for the client. Each
 * method builds a dictionary of string parameters, sends it through ClientSynBusiness to a path
 * under Constants.SERVER_URL, parses the reply into a JObject and returns a BusinessResult holding
 * a flag, a message and, for queries, typed data read from the reply's data field. Two reply
 * checks are used: UpdatePwd through ClearStateTechnician skip blank replies and ask
 * ClientSynBusiness.isSuccess, while UpdateTid onward compare retcode with the string "0" and fall
 * back to a parameterless BusinessResult when neither success nor retmsg applies. Only
 * userLeaveInsert uses the UserBusiness field, to fill in names before sending, and apart from
 * that field the class keeps no state between calls.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Each method sends one request through ClientSynBusiness to Constants.SERVER_URL and wraps
    /// the outcome in a BusinessResult. Every method catches Exception and returns a false flag
    /// with the exception message instead of rethrowing.
    /// </summary>
    public class ApiUserBusiness: IApiUserBusiness
    {
        /// <summary>
        /// Created with the instance and used only by userLeaveInsert, to look up the requesting
        /// user's name and branch before the leave request is sent.
        /// </summary>
        UserBusiness userBusiness = new UserBusiness();
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pwd"></param>
        /// <param name="newpwd"></param>
        /// <param name="newpwd2"></param>
        /// <returns></returns>
        public BusinessResult UpdatePwd(string userid, string pwd, string newpwd, string newpwd2)
        {
            // Stays false unless the reply passes ClientSynBusiness.isSuccess; a blank reply
            // leaves rn and rnmsg at these defaults, so the caller sees false with an empty
            // message.
            bool rn = false;
            string rnmsg = "";
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                Para.Add("pwd", pwd);
                Para.Add("newpwd", newpwd);
                // Both copies of the new password are sent as given; nothing here compares newpwd
                // with newpwd2 before sending.
                Para.Add("newpwd2", newpwd2);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/updatepwd", Para);
                // A null, empty or whitespace reply skips parsing entirely instead of reaching the
                // JSON parser.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // The cast to JObject throws if the reply is a JSON array or scalar; that
                    // exception, like one from malformed JSON, lands in the catch and becomes
                    // rnmsg.
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        // If a failing reply has no retmsg, the indexer returns null and ToString
                        // throws, so the catch replaces the message with the exception text.
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                // rn is still false here, because no statement after it is set to true can throw.
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 启用/停用用户
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="status">1启用</param>
        /// <returns></returns>
        public BusinessResult UpdateUserStatus(string userid,string status)
        {
            bool rn = false;
            string rnmsg = "";
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                // status goes out as given, with no local check of its value.
                Para.Add("status", status);
                // Same reply handling as UpdatePwd: a blank reply gives false with an empty
                // message, a failing reply gives its retmsg.
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/updateUserStatus", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 查询请假数据
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        public BusinessResult LeaveUsergetList(string cond, DateTime starttime, DateTime endtime, string leavetype, string status)
        {
            bool rn = false;
            string rnmsg = "";
            // Starts as an empty list, so callers get a non-null list as data even on failure or
            // when the reply carries no list.
            List<UserAskLeaveDto> tlist = new List<UserAskLeaveDto>();
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // is_page "0" is sent on every call, and cond is added even when null or blank,
                // unlike leavetype and status.
                Para.Add("is_page", "0");
                // Blank leavetype or status filters are left out of the request entirely rather
                // than sent as empty strings.
                if (!string.IsNullOrWhiteSpace(leavetype))
                {
                    Para.Add("leavetype", leavetype);
                 }
                if (!string.IsNullOrWhiteSpace(status))
                {
                    Para.Add("status", status);
                }
                Para.Add("cond", cond);
                // Both bounds use a 24-hour pattern, so a time of 2:07:05 PM is written as
                // 14:07:05 after the date part.
                Para.Add("starttime", starttime.ToString("yyyy-MM-dd HH:mm:ss"));
                Para.Add("endtime", endtime.ToString("yyyy-MM-dd HH:mm:ss"));
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/getList", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        // The flag is set before the data is read, but the catch below resets it,
                        // so a failure while parsing data still returns false.
                        rn = true;
                        // A missing data field, a blank one, or the literal "{}" all leave tlist
                        // empty while rn stays true.
                        if (jsonObj["data"] != null && (!(string.IsNullOrWhiteSpace(jsonObj["data"].ToString())))
                              && (!jsonObj["data"].ToString().Equals("{}")))
                        {
                            // The data token is turned back into text and parsed again; a data
                            // value that is an array rather than an object fails the JObject cast
                            // and is caught.
                            JObject jsondataObj = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);

                            if (jsondataObj["list"] != null && !string.IsNullOrWhiteSpace(jsondataObj["list"].ToString()))
                            {
                                // Uses Json.NET's default settings rather than
                                // ClientSynBusiness.JsonSeriSetting, so options in that setting do
                                // not apply to the list items.
                                tlist = JsonConvert.DeserializeObject<List<UserAskLeaveDto>>(jsondataObj["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                // Explicit reset: without it an exception thrown after rn = true above would
                // return a true flag with an error message.
                rn = false;
                rnmsg = ex.Message;
            }
            // tlist is returned as data in every outcome, failures included.
            return new BusinessResult(rn,rnmsg, tlist);
        }

        /// <summary>
        /// 用户请假
        /// </summary>
        /// <param name="tmpLeaveDto"></param>
        /// <returns></returns>
        public BusinessResult userLeaveInsert(UserAskLeaveDto tmpLeaveDto)
        {
            // Because rn is set to true as the last step in the try, the catch in this method
            // returns false.
            bool rn = false;
            string rnmsg = "";
            try
            {
                // This new sys_user is replaced as soon as GetTechByUserId returns; only the
                // looked-up value is tested.
                sys_user tmpuserDto = new sys_user();
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", tmpLeaveDto.userid);
                // Looks up the user through the shared UserBusiness field before name and branch
                // are added to the request.
                tmpuserDto = userBusiness.GetTechByUserId(tmpLeaveDto.userid);
                // When the lookup finds the user, the caller's DTO itself is overwritten with the
                // stored name and branch name; when it returns null, whatever name and branchname
                // the DTO already held are sent.
                if (tmpuserDto!=null)
                {
                    tmpLeaveDto.name = tmpuserDto.name;
                    tmpLeaveDto.branchname = tmpuserDto.branchname;
                }
                Para.Add("leavetypeid", tmpLeaveDto.leavetypeid);
                Para.Add("leavetypename", tmpLeaveDto.leavetypename);
                // Start and end times use the same 24-hour text pattern as LeaveUsergetList.
                Para.Add("starttime", tmpLeaveDto.starttime.ToString("yyyy-MM-dd HH:mm:ss"));
                Para.Add("endtime", tmpLeaveDto.endtime.ToString("yyyy-MM-dd HH:mm:ss"));
                Para.Add("hours", tmpLeaveDto.hours.ToString());
                Para.Add("remark", tmpLeaveDto.remark);
                // These two entries read the DTO after the lookup above, so moving the lookup
                // below them would send the caller's original values.
                Para.Add("name", tmpLeaveDto.name);
                Para.Add("branchname", tmpLeaveDto.branchname);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/insert", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }


        /// <summary>
        /// 取消请假
        /// </summary>
        /// <param name="tmpLeaveDto"></param>
        /// <returns></returns>
        public BusinessResult CanceluserLeaveInsert(UserAskLeaveDto tmpLeaveDto)
        {
            bool rn = false;
            string rnmsg = "";
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // Cancellation reuses the leave DTO: billid and userid identify the request, and
                // its remark field is sent under the key "cencelremark".
                Para.Add("billid", tmpLeaveDto.billid);
                Para.Add("userid", tmpLeaveDto.userid);
                Para.Add("cencelremark", tmpLeaveDto.remark);
                // Cancelling is sent as a status update to "0" on /leave/updatestatus.
                Para.Add("status", "0");
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/updatestatus", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 打卡
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult Userpunchin(string userid, string clockname = "")
        {
            bool rn = false;
            string rnmsg = "";
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                // The clock-in time is taken on this machine at call time with DateTime.Now, in
                // local time, not supplied by the caller.
                Para.Add("clockintime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The address entry is a fixed text, the same on every call.
                Para.Add("adr", "公司");
                // clockname defaults to an empty string, which is still sent as an entry.
                Para.Add("clockname", clockname);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/place/punchin", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 清除技师异常状态
        /// </summary>
        /// <returns></returns>
        public BusinessResult ClearStateTechnician(string userid)
        {
            // Follows the UpdatePwd reply pattern: a blank reply gives false and no message.
            bool rn = false;
            string rnmsg = "";
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                // Only the user id is sent to /sale/clearErrBill, and success returns no data.
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/clearErrBill", Para);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        rn = true;

                    }
                    else
                    {
                        rnmsg = jsonObj["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 单品修改技师
        /// </summary>
        /// <returns></returns>
        public BusinessResult UpdateTid(string billid, string tid, string tname, decimal price, decimal amt,decimal qty, string ctype, string tcode,int jobeditflag=0)
        {
            bool rn = false;
            string rnmsg = "";
           
            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("billid", billid);
                Para.Add("tid", tid);
                Para.Add("tname", tname);
                // The price travels under the key "prict"; price, amt and qty all use
                // decimal.ToString, which follows the current culture's number format.
                Para.Add("prict", price.ToString());
                Para.Add("amt", amt.ToString());
                Para.Add("qty", qty.ToString());
                Para.Add("ctype", ctype);
                Para.Add("tcode", tcode);
                // jobeditflag is sent to the server and also picks which DTO the reply data is
                // read into below.
                Para.Add("jobeditflag", jobeditflag.ToString());
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateTid", Para);
                // There is no blank check from here on: an empty reply parses to null and ends in
                // the parameterless BusinessResult, while a null reply makes the parser throw into
                // the catch.
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                // Success is decided only by retcode being the string "0"; a missing retcode makes
                // ToString throw, which is caught.
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    // With the default flag 0 the data is read as a GetRoomListDto; any other
                    // value reads a RoomProjectDto and maps it to RoomDetailsDto, so callers must
                    // cast the result's data according to the flag they passed.
                    if (jobeditflag == 0)
                    {
                        // A failure in this deserialization reaches the catch with rn already
                        // true, so the result then carries a true flag together with the exception
                        // message.
                        GetRoomListDto roomDetailsDto = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                        return new BusinessResult(rn, "",roomDetailsDto);
                    }
                    else
                    {
                        RoomProjectDto roomDetailsDto = JsonConvert.DeserializeObject<RoomProjectDto>(jsonObj["data"].ToString());
                        RoomDetailsDto room= DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(roomDetailsDto);
                        return new BusinessResult(rn, "", room);
                    }
                      
                  
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                else
                {
                    // Neither success nor a retmsg: the parameterless BusinessResult is returned,
                    // with whatever values that constructor sets.
                    return new BusinessResult();
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }


        /// <summary>
        /// 获取技师信息
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetArtificerList(string code, string jobid, string statuid, string shiftid, string tstatus)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("code", code);
                Para.Add("jobid", jobid);
                // A "-1" statuid or tstatus is sent as an empty string; any other value, null
                // included, passes through unchanged, so "-1" and "2" go out as "" and "2".
                Para.Add("statuid", statuid == "-1" ? "" : statuid);
                Para.Add("shiftid", shiftid);
                Para.Add("tstatus", tstatus == "-1" ? "" : tstatus);
                    // Unlike the other methods, this request goes through ZMHttpRequestLoading,
                    // which takes an extra text argument.
                    var result = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/artificer/getArtificerList", Para, "正在查询技师信息");
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    // The whole data value is read as a list; data that is missing or not an array
                    // throws and is caught.
                    List<UserJobDto> roomDetailsDto = JsonConvert.DeserializeObject<List<UserJobDto>>(jsonObj["data"].ToString());
                    return new BusinessResult(rn, "", roomDetailsDto);
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                else
                {
                    return new BusinessResult();
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 获取单个技师详情
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetArtificerInfo(UserInfoDto userInfoDto,int page,int pagesize)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // The query DTO is serialized to JSON text and sent as a single "info" entry next
                // to the paging numbers.
                Para.Add("info", JsonConvert.SerializeObject(userInfoDto));
                Para.Add("page",page.ToString());
                Para.Add("pagesize", pagesize.ToString());
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerInfo", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    // A success reply without data falls through to the parameterless
                    // BusinessResult below, so the true flag is not returned.
                    if (jsonObj["data"] != null)
                    {
                        // The same data object is read twice: once as the UserInfoDto itself and
                        // again below for its nested detail page.
                        UserInfoDto userInfo = JsonConvert.DeserializeObject<UserInfoDto>(jsonObj["data"].ToString());
                        if (userInfo != null)
                        {
                            // Paging numbers come from data.detail, not data; detail {pageNum: 2,
                            // total: 35, pages: 4, pageSize: 10} gives pageindex 2, total 35,
                            // pages 4 and pagesize 10. A missing or non-integer field makes
                            // int.Parse throw into the catch.
                            userInfo.pageindex = int.Parse(jsonObj["data"]["detail"]["pageNum"].ToString());
                            userInfo.total = int.Parse(jsonObj["data"]["detail"]["total"].ToString());
                            userInfo.pages = int.Parse(jsonObj["data"]["detail"]["pages"].ToString());
                            userInfo.pagesize = int.Parse(jsonObj["data"]["detail"]["pageSize"].ToString());
                            List<RoomProjectDto> roomDetailsDto = JsonConvert.DeserializeObject<List<RoomProjectDto>>(jsonObj["data"]["detail"]["list"].ToString());
                            // DtoMapper converts the parsed rows into the observable collection
                            // that UserInfoDto holds in list.
                            userInfo.list = DtoMapper.Convert<List<RoomProjectDto>, ObservableCollection<RoomDetailsDto>>(roomDetailsDto);
                        }
                        // When data deserializes to null, userInfo is null here, so the caller
                        // receives a true flag with null data.
                        return new BusinessResult(rn, "", userInfo);
                    }
                   
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                // Also reached after a success reply whose data is null, so that case does not
                // carry rn.
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 获取调班技师列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetArtificerChangeList(string jobid, string shiftid,string code)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("jobid", jobid);
                Para.Add("shiftid", shiftid);
                Para.Add("code", code);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerChangeList", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        // The rows are returned as an ObservableCollection rather than a List.
                        ObservableCollection<ArtificerChangeDto> taskLines = JsonConvert.DeserializeObject<ObservableCollection<ArtificerChangeDto>>(jsonObj["data"].ToString());
                        return new BusinessResult(rn, "", taskLines);
                    }
                    
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }




        /// <summary>
        /// 获取批量调班技师列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetArtificerListBat(string jobid, string shiftid, string code)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("jobid", jobid);
                Para.Add("shiftid", shiftid);
                Para.Add("code", code);
                // Same request fields and reply handling as GetArtificerChangeList; only the
                // endpoint path differs.
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerListBat", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        ObservableCollection<ArtificerChangeDto> taskLines = JsonConvert.DeserializeObject<ObservableCollection<ArtificerChangeDto>>(jsonObj["data"].ToString());
                        return new BusinessResult(rn, "", taskLines);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 调班
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public BusinessResult ChangeSort(List<object> list)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // All items go into one JSON text under detaillist; a list holding one object with
                // a = 1 is sent as [{"a":1}].
                Para.Add("detaillist", JsonConvert.SerializeObject(list));
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/changeSort", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        // On success the data value is returned unparsed, as text in the data
                        // slot, with an empty message.
                        string msg = jsonObj["data"].ToString();
                        return new BusinessResult(rn, "", msg);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 获取技师业绩
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult GetArtificerSaleDetailList(string userid,int pageindex, int pagesize, string bedid)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                Para.Add("page", pageindex.ToString());
                Para.Add("pagesize", pagesize.ToString());
                // bedid is added even when null or empty.
                Para.Add("bedid", bedid); 
                // status is fixed at "2" for this query and cannot be changed by the caller.
                Para.Add("status", "2");
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerSaleDetailList", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        UserInfoDto userInfo = JsonConvert.DeserializeObject<UserInfoDto>(jsonObj["data"].ToString());
                        if (userInfo != null)
                        {
                            // Unlike GetArtificerInfo, the paging numbers and list sit directly
                            // under data; data {pageNum: 1, total: 8, pages: 1, pageSize: 20} sets
                            // pageindex 1, total 8, pages 1 and pagesize 20.
                            userInfo.pageindex = int.Parse(jsonObj["data"]["pageNum"].ToString());
                            userInfo.total = int.Parse(jsonObj["data"]["total"].ToString());
                            userInfo.pages = int.Parse(jsonObj["data"]["pages"].ToString());
                            userInfo.pagesize = int.Parse(jsonObj["data"]["pageSize"].ToString());
                            List<RoomProjectDto> roomDetailsDto = JsonConvert.DeserializeObject<List<RoomProjectDto>>(jsonObj["data"]["list"].ToString());
                            userInfo.list = DtoMapper.Convert<List<RoomProjectDto>, ObservableCollection<RoomDetailsDto>>(roomDetailsDto);
                        }
                        return new BusinessResult(rn, "", userInfo);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public BusinessResult GetUserList( string projectid,int qjflag=1)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("projectid", projectid);
                // qjflag defaults to 1 and is sent as its decimal text.
                Para.Add("qjflag", qjflag.ToString());
                // This overload calls getTidListNoQj and returns a List, while the parameterless
                // GetUserList calls getTidList and returns an ObservableCollection.
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getTidListNoQj", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        // Reads data.list, not data itself; a data object without list makes
                        // ToString throw, and the catch returns the message.
                        List<t_technician_infoDto> tmpRoomlist = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(jsonObj["data"]["list"].ToString());
                        return new BusinessResult(rn, "", tmpRoomlist);
                    }
                    
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 获取请假人数
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult GetLeaveInfo(string userid)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                // Same /leave/getList endpoint as LeaveUsergetList, but with status fixed at "3",
                // no is_page or time bounds, and the rows read as t_technician_infoDto instead of
                // UserAskLeaveDto.
                Para.Add("status", "3");
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/getList", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        List<t_technician_infoDto> tmpRoomlist = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(jsonObj["data"]["list"].ToString());
                        return new BusinessResult(rn, "", tmpRoomlist);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }


        /// <summary>
        /// 查询鉴权
        /// </summary>
        /// <param name="code"></param>
        /// <param name="pwd"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public BusinessResult CheckAuth(string code,string pwd,string menuid)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("code",code);
                Para.Add("pwd", pwd);
                Para.Add("menuid", menuid);
                // code, pwd and menuid are sent unchanged; success returns no data, only the true
                // flag and an empty message.
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/checkAuth", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    return new BusinessResult(rn, "");
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                else
                {
                    return new BusinessResult();
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 查询技师信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult GetUserInfo(string userid)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                Para.Add("userid", userid);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/getUserInfo", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if (jsonObj["data"] != null)
                    {
                        // data is read as a single t_technician_infoDto, not a list.
                        t_technician_infoDto tmproomDto = JsonConvert.DeserializeObject<t_technician_infoDto> (jsonObj["data"].ToString());
                        return new BusinessResult(rn, "", tmproomDto);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }

        /// <summary>
        /// 批量打卡
        /// </summary>
        /// <returns></returns>
        public BusinessResult UserBatchPunchIn(List<string> userids, string clockflag)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // The ids become one JSON array text under tlist; ids "7" and "9" are sent as
                // ["7","9"].
                Para.Add("tlist", JsonConvert.SerializeObject(userids));
                // clockflag is sent as given, as one value for the whole list.
                Para.Add("clockflag", clockflag);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/batchPunch", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    return new BusinessResult(rn, "");
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                else
                {
                    return new BusinessResult();
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 批量启用/停用
        /// </summary>
        /// <returns></returns>
        public BusinessResult UserBatchstatus(List<string> userids,string status)
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // Same tlist encoding as UserBatchPunchIn, with one status value sent for the
                // whole list.
                Para.Add("tlist", JsonConvert.SerializeObject(userids));
                Para.Add("status", status);
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/batchupdateUserStatus", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    return new BusinessResult(rn, "");
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                else
                {
                    return new BusinessResult();
                }

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }
        /// <summary>
        /// 查询交接班权限
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetRoleUserList()
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // The plugins value is a literal text using single quotes, not output of the JSON
                // serializer.
                Para.Add("plugins", "['handoveruser']");
                Para.Add("type", "2");
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/plugins/get", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    // Unlike the other methods, rn becomes true only once data.handoveruser is
                    // found, so a success reply without it returns the parameterless
                    // BusinessResult.
                    if (jsonObj["data"] != null && jsonObj["data"]["handoveruser"] != null)
                    {
                        List<t_technician_infoDto> handoveruserlist = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(jsonObj["data"]["handoveruser"].ToString());
                        rn = true;
                        // Only each entry's userid is returned, as a list; if the deserialized
                        // list is null, the ?. operator yields null data with a true flag.
                        return new BusinessResult(rn, "", handoveruserlist?.Select(i => i.userid).ToList());
                    }
                    
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }


        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetUserList()
        {
            bool rn = false;
            string rnmsg = "";

            try
            {
                Dictionary<string, string> Para = new Dictionary<string, string>();
                // is_page "0" is sent as in LeaveUsergetList, and the rows are read from data.list
                // into an ObservableCollection.
                Para.Add("is_page", "0");
                var result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getTidList", Para);
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    rn = true;
                    if(jsonObj["data"] != null)
                    {
                        ObservableCollection<t_technician_infoDto> tmpRoomlist = JsonConvert.DeserializeObject<ObservableCollection<t_technician_infoDto>>(jsonObj["data"]["list"].ToString());
                        return new BusinessResult(rn, "", tmpRoomlist);
                    }

                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string msg = jsonObj["retmsg"].ToString();
                    return new BusinessResult(rn, msg);
                }
                return new BusinessResult();

            }
            catch (Exception ex)
            {
                rnmsg = ex.Message;
            }
            return new BusinessResult(rn, rnmsg);
        }


    }


}
