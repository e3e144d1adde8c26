/*
 * Acts as a client for the server's HTTP endpoints for passwords, user status, leave, clock-in,
 * technician dispatch, permission checks and hand-over lists. Each public method puts its
 * arguments into a string-to-string dictionary, posts it through ClientSynBusiness.ZMHttpRequest
 * (or ZMHttpRequestLoading) to a path under Constants.SERVER_URL, parses the JSON reply into a
 * JObject and wraps the outcome in a BusinessResult. There are two reply styles. The first five
 * methods skip blank replies and ask ClientSynBusiness.isSuccess. The later ones compare retcode
 * with "0" and return as soon as they find a payload or a retmsg. On failure the result message is
 * the server's retmsg or the message of an exception caught around the request and parsing. Apart
 * from the userBusiness field, the methods share no state, and none needs another to be called
 * first.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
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
using System.Text;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Apart from userBusiness, every method builds its own dictionary and reply objects, so calls
    /// on one instance do not affect each other.
    /// </summary>
    public class ApiUserBusiness : IApiUserBusiness
    {
        /// <summary>
        /// Local user lookup, used only by userLeaveInsert to fill in the applicant's name and
        /// branch; it is created with the instance and never reassigned.
        /// </summary>
        UserBusiness userBusiness = new UserBusiness();

        #region 放在登录页面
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
            // Stays false unless the reply passes isSuccess, so a blank reply, a rejected reply
            // and an exception all report failure.
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                dicdata.Add("pwd", pwd);
                dicdata.Add("newpwd", newpwd);
                dicdata.Add("newpwd2", newpwd2);

                // The old password and the new one twice are sent exactly as passed; nothing here
                // compares newpwd with newpwd2 before the request.
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/updatepwd", dicdata);
                // A null or whitespace reply skips parsing entirely, leaving a failure result with
                // an empty message.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    // The cast assumes the reply's top level is a JSON object; an array or a
                    // scalar makes the cast throw, and the catch below turns that into the
                    // message.
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;
                    }
                    else
                    {
                        // A failed reply without retmsg makes the indexer return null, and
                        // ToString on it throws, so the message becomes the exception text
                        // instead.
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // isSu can only still be false here, because it is set just after a passed check
                // and nothing after that can throw.
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 修改用户状态
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="status">1：正常 0：停用</param>
        /// <returns></returns>
        public BusinessResult UpdateUserStatus(string userid, string status)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                dicdata.Add("status", status);
                // Same request-and-check sequence as UpdatePwd, posting the id and the status text
                // unchanged; no check here limits status to the documented values.
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/updateUserStatus", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;

                    }
                    else
                    {
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // No payload is attached; callers learn only success or the failure text.
            return new BusinessResult(isSu, msg);
        }

        #endregion

        #region 请假

        /// <summary>
        /// 获取请假列表
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="leavetype"></param>
		/// <param name="status"></param>
        /// <returns></returns>
        public BusinessResult LeaveUsergetList(string cond, DateTime starttime, DateTime endtime, string leavetype,
            string status)
        {
            bool isSu = false;
            string msg = "";
            // Starts empty, so callers receive an empty list rather than null on failure, on an
            // empty data block or after an exception.
            List<UserAskLeaveDto> list = new List<UserAskLeaveDto>();
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // is_page is fixed to "0" for every call of this method.
                dicdata.Add("is_page", "0");
                // A blank leavetype or status is left out of the request entirely rather than sent
                // as an empty value, so no filter on that field reaches the server.
                if (!string.IsNullOrWhiteSpace(leavetype))
                {
                    dicdata.Add("leavetype", leavetype);
                }
                if (!string.IsNullOrWhiteSpace(status))
                {
                    dicdata.Add("status", status);
                }
                // cond is added even when null or empty; Dictionary accepts null values, so what
                // goes out then depends on ZMHttpRequest.
                dicdata.Add("cond", cond);
                // Both bounds become zero-padded 24-hour text with seconds, so 3 pm is sent as
                // 15:00:00; the DateTime kind is not converted.
                dicdata.Add("starttime", starttime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicdata.Add("endtime", endtime.ToString("yyyy-MM-dd HH:mm:ss"));

                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/getList", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;
                        // data must exist, must not be blank and must not be the literal empty
                        // object {}; failing any of these still counts as success but leaves the
                        // list empty.
                        if (such["data"] != null && !string.IsNullOrWhiteSpace(such["data"].ToString()) && !such["data"].ToString().Equals("{}"))
                        {
                            // data is turned back into text and parsed a second time into its own
                            // JObject, from which only the list property is read; its other
                            // properties are ignored.
                            JObject innner = (JObject)JsonConvert.DeserializeObject(such["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (innner["list"] != null && !string.IsNullOrWhiteSpace(innner["list"].ToString()))
                            {
                                // Deserialised without JsonSeriSetting, so Json.NET's default
                                // settings apply to the UserAskLeaveDto items.
                                list = JsonConvert.DeserializeObject<List<UserAskLeaveDto>>(innner["list"].ToString());
                            }
                        }

                    }
                    else
                    {
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the flag is reset here, so an exception raised while
                // reading data after isSu was set still reports failure.
                isSu = false;
                msg = ex.Message;
            }
            // The list is the payload in every outcome, and it stays empty unless a list was
            // parsed.
            return new BusinessResult(isSu, msg, list);
        }

        /// <summary>
        /// 保存请假
        /// </summary>
        /// <param name="tmpLeaveDto"></param>
        /// <returns></returns>
        public BusinessResult userLeaveInsert(UserAskLeaveDto tmpLeaveDto)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                // The new sys_user is replaced at once by the lookup result, which may be null.
                sys_user sysuser = new sys_user();
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", tmpLeaveDto.userid);
                // The lookup must happen before name and branchname are added below, because those
                // keys read the DTO after it may have been overwritten.
                sysuser = userBusiness.GetTechByUserId(tmpLeaveDto.userid);
                if (sysuser != null)
                {
                    // These assignments write into the caller's own DTO, so the passed object
                    // keeps the looked-up name and branch even if the request later fails; when no
                    // user is found, the caller's values are sent.
                    tmpLeaveDto.name = sysuser.name;
                    tmpLeaveDto.branchname = sysuser.branchname;
                }
                dicdata.Add("leavetypeid", tmpLeaveDto.leavetypeid);
                dicdata.Add("leavetypename", tmpLeaveDto.leavetypename);
                // Times use the same text format as LeaveUsergetList uses for its bounds.
                dicdata.Add("starttime", tmpLeaveDto.starttime.ToString("yyyy-MM-dd HH:mm:ss"));
                dicdata.Add("endtime", tmpLeaveDto.endtime.ToString("yyyy-MM-dd HH:mm:ss"));
                // hours goes out through its own ToString with no explicit format, unlike the two
                // times above.
                dicdata.Add("hours", tmpLeaveDto.hours.ToString());
                dicdata.Add("remark", tmpLeaveDto.remark);
                dicdata.Add("name", tmpLeaveDto.name);
                dicdata.Add("branchname", tmpLeaveDto.branchname);

                // Success carries no payload; nothing from a successful reply is read back.
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/insert", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;
                    }
                    else
                    {
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 撤销请假
        /// </summary>
        /// <param name="tmpLeaveDto"></param>
        /// <returns></returns>
        public BusinessResult CanceluserLeaveInsert(UserAskLeaveDto tmpLeaveDto)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // The leave is identified by billid together with userid; the DTO's remark is sent
                // as the cancel text under the key cencelremark.
                dicdata.Add("billid", tmpLeaveDto.billid);
                dicdata.Add("userid", tmpLeaveDto.userid);
                dicdata.Add("cencelremark", tmpLeaveDto.remark);
                // Status is fixed to "0" and posted to the general status-update endpoint; that
                // fixed value is what makes this call a cancellation rather than some other status
                // change.
                dicdata.Add("status", "0");
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/updatestatus", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;
                    }
                    else
                    {
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 工作打卡
        /// <summary>
        /// 上下班打卡
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult Userpunchin(string userid, string clockname = "")
        {
            bool isSucceed = false;
            string strMessage = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                // The punch time is the client's local clock at the moment of the call, formatted
                // like the leave times, not a time taken from the reply.
                dicdata.Add("clockintime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The location is always the fixed text 公司 whatever the caller passes; clockname
                // is sent as an empty string when omitted.
                dicdata.Add("adr", "公司");
                dicdata.Add("clockname", clockname);
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/place/punchin", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSucceed = true;
                    }
                    else
                    {
                        strMessage = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                strMessage = ex.Message;
            }
            return new BusinessResult(isSucceed, strMessage);
        }
        /// <summary>
        /// 清除技师状态
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BusinessResult ClearStateTechnician(string userid)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                // Only the user id is sent to /sale/clearErrBill; the result reports success or
                // the server's text, with no data.
                string data = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/clearErrBill", dicdata);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    JObject such = (JObject)JsonConvert.DeserializeObject(data, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(such))
                    {
                        isSu = true;
                    }
                    else
                    {
                        msg = such["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 服务台点击技师头像弹框修改项目
        /// <summary>
        /// 修改坐钟
        /// </summary>
        /// <param name="billid">单号</param>
        /// <param name="tid">技师id</param>
        /// <param name="tname">技师姓名</param>
        /// <param name="price">标准钟价格</param>
        /// <param name="amt">金额</param>
        /// <param name="qty">时长</param>
        /// <param name="ctype">优惠类别 1:小时，2：次，3：折，4：免单，5：固定金额</param>
        /// <param name="tcode">工号</param>
        /// <param name="jobeditflag">是否修改项目（”0“：修改项目，1：修改坐钟）</param>
        /// <param name="tlid"></param>
        /// <param name="sex"></param>
        /// <returns>成功返回的结果集（jobedit=0，返回GetRoomListDto，jobedit=1，返回RoomDetailsDto</returns>
        public BusinessResult UpdateTid(string billid, string tid, string tname, decimal price, decimal amt, decimal qty, string ctype, string tcode, int jobeditflag = 0, string tlid = "", string sex = "")
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("billid", billid);
                dicdata.Add("tid", tid);
                dicdata.Add("tname", tname);
                // price goes out under the key prict. All three decimals use decimal.ToString with
                // the current culture, so a culture with a comma separator would send 12,5 rather
                // than 12.5.
                dicdata.Add("prict", price.ToString());
                dicdata.Add("amt", amt.ToString());
                dicdata.Add("qty", qty.ToString());
                dicdata.Add("ctype", ctype);
                dicdata.Add("tcode", tcode);
                // The flag is sent as its integer text, and the same value decides below which DTO
                // type the reply is read as.
                dicdata.Add("jobeditflag", jobeditflag.ToString());
                dicdata.Add("tlid", tlid);
                dicdata.Add("sex", sex);
                // Request and parse are one expression, so there is no blank-reply check here; if
                // parsing yields null, both such != null tests fail and the final else returns a
                // parameterless BusinessResult.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateTid", dicdata), ClientSynBusiness.JsonSeriSetting);
                // Success here means retcode text equal to "0", not isSuccess; a reply without
                // retcode makes ToString throw and ends in the catch.
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    // Only 0 gives a GetRoomListDto; every other value, not just 1, takes the
                    // RoomProjectDto branch.
                    if (jobeditflag == 0)
                    {
                        GetRoomListDto roomlist = JsonConvert.DeserializeObject<GetRoomListDto>(such["data"].ToString());
                        return new BusinessResult(isSu, "", roomlist);
                    }
                    else
                    {
                        RoomProjectDto obj = JsonConvert.DeserializeObject<RoomProjectDto>(such["data"].ToString());
                        // The server's RoomProjectDto is mapped through DtoMapper into the
                        // RoomDetailsDto the caller receives; the unmapped object is not returned.
                        RoomDetailsDto objResult = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(obj);
                        return new BusinessResult(isSu, "", objResult);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    // Neither success nor a retmsg: the parameterless constructor decides what
                    // this result holds.
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Reached only from the catch, because every branch of the try returns; isSu may
            // already be true if the data failed to deserialize after the retcode check.
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 技师调配
        /// <summary>
        /// 获取技师调配列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetArtificerList(string code, string jobid, string statuid, string shiftid, string tstatus)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("code", code);
                dicdata.Add("jobid", jobid);
                // A "-1" state or status is sent as an empty string instead of the literal -1; any
                // other value passes through unchanged.
                dicdata.Add("statuid", statuid == "-1" ? "" : statuid);
                dicdata.Add("shiftid", shiftid);
                dicdata.Add("tstatus", tstatus == "-1" ? "" : tstatus);
                // Only this method calls ZMHttpRequestLoading, passing the extra text argument
                // 正在查询技师信息 with the request.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/artificer/getArtificerList", dicdata, "正在查询技师信息"), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    // data must be a JSON array of UserJobDto; a missing data key makes ToString
                    // throw, and the catch reports it.
                    List<UserJobDto> list = JsonConvert.DeserializeObject<List<UserJobDto>>(such["data"].ToString());
                    return new BusinessResult(isSu, "", list);
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        /// <summary>
        /// 获取技师调配详情
        /// </summary>
        /// <param name="userInfoDto"></param>
        /// <param name="page">页数（从0开始）</param>
        /// <param name="pagesize">每页数量（不分页传0）</param>
        /// <returns></returns>
        public BusinessResult GetArtificerInfo(UserInfoDto userInfoDto, int page, int pagesize)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // The whole UserInfoDto is serialised to one JSON string under info, so all of its
                // filters travel as nested JSON inside a single dictionary value.
                dicdata.Add("info", JsonConvert.SerializeObject(userInfoDto));
                dicdata.Add("page", page.ToString());
                dicdata.Add("pagesize", pagesize.ToString());
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerInfo", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // The top level of data becomes the UserInfoDto. The paging numbers and
                        // the row list are then read separately from data.detail, so one reply
                        // fills both the header and the page.
                        UserInfoDto obj = JsonConvert.DeserializeObject<UserInfoDto>(such["data"].ToString());
                        if (obj != null)
                        {
                            //分页
                            obj.pageindex = int.Parse(such["data"]["detail"]["pageNum"].ToString());
                            // Each paging field goes through int.Parse. A missing or non-numeric
                            // value throws after isSu is set, so the catch returns success with
                            // the exception text.
                            obj.total = int.Parse(such["data"]["detail"]["total"].ToString());
                            obj.pages = int.Parse(such["data"]["detail"]["pages"].ToString());
                            obj.pagesize = int.Parse(such["data"]["detail"]["pageSize"].ToString());

                            // Rows arrive as RoomProjectDto and are mapped into an
                            // ObservableCollection of RoomDetailsDto, which replaces whatever list
                            // the parsed header held.
                            List<RoomProjectDto> list = JsonConvert.DeserializeObject<List<RoomProjectDto>>(such["data"]["detail"]["list"].ToString());
                            obj.list = DtoMapper.Convert<List<RoomProjectDto>, ObservableCollection<RoomDetailsDto>>(list);
                        }
                        // If deserialization yields null, paging is skipped and success is still
                        // returned with a null payload.
                        return new BusinessResult(isSu, "", obj);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Also reached when retcode is "0" but data is absent, giving success with an empty
            // message and no payload.
            return new BusinessResult(isSu, msg);
        }
        /// <summary>
        /// 获取调配技师列表(技师换房间调用 <传计划位置备注>)
        /// </summary>
        /// <param name="jobid"></param>
        /// <param name="shiftid"></param>
        /// <returns></returns>
        public BusinessResult GetArtificerChangeList(string jobid, string shiftid, string code, string projectid = "", string tlid = "", string sex = "", string ctype = "", string daycsflag = "0")
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("jobid", jobid);
                dicdata.Add("shiftid", shiftid);
                dicdata.Add("code", code);
                dicdata.Add("projectid", projectid);
                // tlid and sex treat "-1" as no value, as GetArtificerList does. projectid and
                // ctype default to empty and daycsflag to "0", and every key is sent even when
                // empty.
                dicdata.Add("tlid", tlid == "-1" ? "" : tlid);
                dicdata.Add("sex", sex == "-1" ? "" : sex);
                dicdata.Add("ctype", ctype);
                dicdata.Add("daycsflag", daycsflag);
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerChangeList", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // The reply is read straight into an ObservableCollection of
                        // ArtificerChangeDto, the same type GetArtificerListBat returns.
                        ObservableCollection<ArtificerChangeDto> list = JsonConvert.DeserializeObject<ObservableCollection<ArtificerChangeDto>>(such["data"].ToString());
                        return new BusinessResult(isSu, "", list);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Reached from the catch, or after a "0" retcode with no data, which gives success
            // with no payload.
            return new BusinessResult(isSu, msg);
        }
        /// <summary>
        /// 获取调配技师列表(只查询岗位、班次下的技师，剔除状态为小休、请假及机动的技师)
        /// </summary>
        /// <param name="jobid"></param>
        /// <param name="shiftid"></param>
        /// <returns></returns>
        public BusinessResult GetArtificerListBat(string jobid, string shiftid, string code)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("jobid", jobid);
                dicdata.Add("shiftid", shiftid);
                dicdata.Add("code", code);
                // Sends the same three keys as GetArtificerChangeList without its optional filters
                // and reads the reply the same way into ArtificerChangeDto items.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerListBat", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        ObservableCollection<ArtificerChangeDto> list = JsonConvert.DeserializeObject<ObservableCollection<ArtificerChangeDto>>(such["data"].ToString());
                        return new BusinessResult(isSu, "", list);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 调配页面交换技师时调用，保存备注
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public BusinessResult ChangeSort(List<object> list)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // The whole list is serialised as one JSON array string under detaillist; since
                // the element type is object, the entries' shape is whatever the caller supplies.
                dicdata.Add("detaillist", JsonConvert.SerializeObject(list));
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/changeSort", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // data is returned as its raw text and not parsed, so the payload here is
                        // a string.
                        string islist = such["data"].ToString();
                        return new BusinessResult(isSu, "", islist);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 获取技师最近的销售信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public BusinessResult GetArtificerSaleDetailList(string userid, int pageindex, int pagesize, string bedid)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                // pageindex is sent under the key page, and status is fixed to "2" for every call.
                dicdata.Add("page", pageindex.ToString());
                dicdata.Add("pagesize", pagesize.ToString());
                dicdata.Add("bedid", bedid);
                dicdata.Add("status", "2");
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/artificer/getArtificerSaleDetailList", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        UserInfoDto obj = JsonConvert.DeserializeObject<UserInfoDto>(such["data"].ToString());
                        if (obj != null)
                        {
                            //分页
                            obj.pageindex = int.Parse(such["data"]["pageNum"].ToString());
                            // Paging fields sit directly under data here, not under data.detail as
                            // in GetArtificerInfo; int.Parse throws if any is missing.
                            obj.total = int.Parse(such["data"]["total"].ToString());
                            obj.pages = int.Parse(such["data"]["pages"].ToString());
                            obj.pagesize = int.Parse(such["data"]["pageSize"].ToString());

                            // The rows come from data.list and are mapped to RoomDetailsDto the
                            // same way GetArtificerInfo maps them.
                            List<RoomProjectDto> list = JsonConvert.DeserializeObject<List<RoomProjectDto>>(such["data"]["list"].ToString());
                            obj.list = DtoMapper.Convert<List<RoomProjectDto>, ObservableCollection<RoomDetailsDto>>(list);
                        }
                        return new BusinessResult(isSu, "", obj);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 按钟修改
        /// <summary>
        /// 按钟记时修改时技师下拉列表及历史技师列表
        /// </summary>
        /// <param name="projectid"></param>
        /// <param name="qjflag">0:班次查询 1：请假查询</param>
        /// <returns></returns>
        public BusinessResult GetUserList(string projectid, int qjflag = 1)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("projectid", projectid);
                // qjflag is sent as its integer text and defaults to 1 when omitted.
                dicdata.Add("qjflag", qjflag.ToString());
                // Posted to getTidListNoQj; the technicians are read from data.list, so a data
                // object without list makes ToString throw into the catch.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getTidListNoQj", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        List<t_technician_infoDto> list = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(such["data"]["list"].ToString());
                        return new BusinessResult(isSu, "", list);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 坐钟技师列表
        /// <summary>
        /// 坐钟技师列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetLeaveInfo(string userid)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                dicdata.Add("status", "3");
                // Uses the same /leave/getList endpoint as LeaveUsergetList but sends only userid
                // and a fixed status of "3", with no is_page, filters or time range.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/leave/getList", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // Items here are read as t_technician_infoDto, not as UserAskLeaveDto as
                        // LeaveUsergetList reads the same endpoint.
                        List<t_technician_infoDto> list = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(such["data"]["list"].ToString());
                        return new BusinessResult(isSu, "", list);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 校验权限
        /// <summary>
        /// 校验权限
        /// </summary>
        /// <returns></returns>
        public BusinessResult CheckAuth(string code, string pwd, string menuid)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("code", code);
                dicdata.Add("pwd", pwd);
                dicdata.Add("menuid", menuid);
                // code, pwd and menuid are sent as given; the reply's data is never read, so the
                // outcome is only success or a retmsg.
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/checkAuth", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    return new BusinessResult(isSu, "");
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        #endregion

        #region 技师转交
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetUserInfo(string userid)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("userid", userid);
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/getUserInfo", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // data is read as a single t_technician_infoDto object, not a list.
                        t_technician_infoDto technician_InfoDto = JsonConvert.DeserializeObject<t_technician_infoDto>(such["data"].ToString());
                        return new BusinessResult(isSu, "", technician_InfoDto);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 批量操作
        /// </summary>
        /// <param name="userids"></param>
        /// <param name="clockflag"></param>
        /// <returns></returns>
        public BusinessResult UserBatchPunchIn(List<string> userids, string clockflag)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // The ids go out as one JSON array string under tlist, so an empty list is sent as
                // [] and a null list as the text null; clockflag passes through unchanged.
                dicdata.Add("tlist", JsonConvert.SerializeObject(userids));
                dicdata.Add("clockflag", clockflag);
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/batchPunch", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    // One result covers the whole batch; the reply is not read per user.
                    return new BusinessResult(isSu, "");
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }

        /// <summary>
        /// 批量操作状态
        /// </summary>
        /// <param name="userids"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public BusinessResult UserBatchstatus(List<string> userids, string status)
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // Uses the same tlist encoding as UserBatchPunchIn, with status in place of
                // clockflag, posted to batchupdateUserStatus.
                dicdata.Add("tlist", JsonConvert.SerializeObject(userids));
                dicdata.Add("status", status);
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sysuser/batchupdateUserStatus", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    return new BusinessResult(isSu, "");
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
		/// <summary>
		/// Reads the handoveruser list from /plugins/get and keeps only each entry's user id.
		/// </summary>
		public BusinessResult GetRoleUserList()
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                // plugins is this fixed bracketed text rather than output of JsonConvert, and type
                // is fixed to "2".
                dicdata.Add("plugins", "['handoveruser']");
                dicdata.Add("type", "2");
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/plugins/get", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    // isSu is set only inside this check. A "0" retcode whose data lacks
                    // handoveruser therefore falls through to the final return as failure with an
                    // empty message, unlike the methods above that set success first.
                    if (such["data"] != null&&such["data"]["handoveruser"]!= null)
                    {
                        List<t_technician_infoDto> roleUserList = JsonConvert.DeserializeObject<List<t_technician_infoDto>>(such["data"]["handoveruser"].ToString());
                        isSu = true;
                        // Each entry's userid is projected into a List<string>; the ?. leaves the
                        // payload null if deserialization returns null.
                        return new BusinessResult(isSu, "",roleUserList?.Select(i=>i.userid).ToList());
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return new BusinessResult(isSu, msg);
        }
        /// <summary>
        /// Overload of GetUserList that posts is_page "0" to /salebill/getTidList instead of
        /// getTidListNoQj and returns an ObservableCollection rather than a List.
        /// </summary>
        public BusinessResult GetUserList()
        {
            bool isSu = false;
            string msg = "";
            try
            {
                Dictionary<string, string> dicdata = new Dictionary<string, string>();
                dicdata.Add("is_page", "0");
                JObject such = (JObject)JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getTidList", dicdata), ClientSynBusiness.JsonSeriSetting);
                if (such != null && such["retcode"].ToString() == "0")
                {
                    isSu = true;
                    if (such["data"] != null)
                    {
                        // The technicians come from data.list, so a data object without list makes
                        // ToString throw into the catch.
                        ObservableCollection<t_technician_infoDto> list = JsonConvert.DeserializeObject<ObservableCollection<t_technician_infoDto>>(such["data"]["list"].ToString());
                        return new BusinessResult(isSu, "", list);
                    }
                }
                else if (such != null && such["retmsg"] != null)
                {
                    string smg = such["retmsg"].ToString();
                    return new BusinessResult(isSu, smg);
                }
                else
                {
                    return new BusinessResult();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Reached from the catch, or after a "0" retcode with no data, which yields success
            // with no payload.
            return new BusinessResult(isSu, msg);
        }
        #endregion
    }
}
