/*
 * Wraps the server's sale-bill, room-info and room-pricing endpoints for the client. Each public
 * method puts its arguments into a string dictionary of request parameters and posts it with
 * ClientSynBusiness.ZMHttpRequest to Constants.SERVER_URL plus an endpoint path. It then parses
 * the reply into a JObject and turns it into a BusinessResult: a retcode of "0" means success and
 * the "data" part is deserialized into DTOs, a failure carries the server's retmsg, and any other
 * reply yields a default BusinessResult. The methods share no state and need no call order, except
 * that GetRoomList keeps a retry counter in the instance field querycount.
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
using System.Text;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// Counts consecutive failed GetRoomList attempts on this instance and is shared by every
        /// GetRoomList call made on it. Only the limit branch in GetRoomList's catch block sets it
        /// back to zero. A successful query leaves it unchanged, so failures left over from an
        /// earlier call count toward the limit of a later one.
        /// </summary>
        int querycount = 0;
        /// <summary>
        /// 简单结账客户端调用webapi的方法
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult ToService(string roomid, List<string> onlyids, string handcardid)
        {
            // Stays false unless the retcode check below passes, so both the failure result and
            // the default result carry false.
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // Ids are sent as one comma-joined field, e.g. ["a1","b2"] becomes "a1,b2", and an
            // empty list sends an empty string. ToProduct sends its ids as a JSON array instead,
            // so the two formats must not be swapped.
            para.Add("onlyid", string.Join(",", onlyids));
            para.Add("handcardid", handcardid);
            // Blocks until the server replies. The same parse-and-branch pattern after this call
            // repeats in every method of this class.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/toService", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            // Success is judged only by retcode, read as text and compared with "0". A null
            // jsonObj skips both branches and falls through to the default result.
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The service rows sit one level deeper, under data.servicelist, not directly
                // under data.
                List<t_sale_serviceDto> data = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jsonObj["data"]["servicelist"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            // Reached when the reply did not parse to an object, or when it had a non-zero retcode
            // and no retmsg. The caller then gets whatever the parameterless BusinessResult
            // constructor sets.
            return new BusinessResult();
        }
        /// <summary>
        /// 设置房间商品列表
        /// </summary>
        /// <param name="setProductListDto"></param>
        /// <returns></returns>
        public BusinessResult SetProductList(SetProductListDto setProductListDto)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            // Every scalar field of the DTO is copied under a key that matches its property name,
            // so adding a field to the request means adding it both here and on the DTO.
            para.Add("roomid", setProductListDto.roomid);
            para.Add("roomname", setProductListDto.roomname);
            para.Add("handcardid", setProductListDto.handcardid);
            para.Add("handcardno", setProductListDto.handcardno);
            para.Add("bedid", setProductListDto.bedid);
            para.Add("bedname", setProductListDto.bedname);
            para.Add("refid", setProductListDto.refid);
            para.Add("refname", setProductListDto.refname);
            para.Add("refjobid", setProductListDto.refjobid);
            para.Add("reftlid", setProductListDto.reftlid);
            para.Add("remark", setProductListDto.remark);
            para.Add("batchid", setProductListDto.batchid);
            // The product list travels as a single JSON-text parameter, not as separate form
            // fields.
            para.Add("productlist", JsonConvert.SerializeObject(setProductListDto.productlist));
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProductList", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The whole data object is read as the refreshed room, and data.msg is then read
                // from the same object.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                // Unlike SetProjectList, this reads msg without a null-conditional, so the server
                // is expected to always include data.msg on success.
                string msg = jsonObj["data"]["msg"].ToString();
                // The server's msg becomes the result's message even on success, so callers may
                // display it.
                return new BusinessResult(isSucc, msg, data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 设置房间商品参照人员
        /// </summary>
        /// <param name="updateProductRefDto"></param>
        /// <returns></returns>
        public BusinessResult UpdateProductRef(UpdateProductRefDto updateProductRefDto)
        {
            bool isSucc = false;
            string onlyid = JsonConvert.SerializeObject(updateProductRefDto);
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", updateProductRefDto.roomid);
            // The item is identified by the onlyid property of the DTO. The serialized copy of the
            // DTO made just above is not sent.
            para.Add("onlyid", updateProductRefDto.onlyid);
            para.Add("refid", updateProductRefDto.refid);
            para.Add("refname", updateProductRefDto.refname);
            para.Add("refjobid", updateProductRefDto.refjobid);
            para.Add("reftlid", updateProductRefDto.reftlid);
            para.Add("handcardid", updateProductRefDto.handcardid);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProductRef", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Returns the refreshed room, not just the edited item.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 设置商品优惠
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="discount"></param>
        /// <returns></returns>
        public BusinessResult UpdateProductAmt(string roomid, string onlyid, string discount, string amt, string billid, string handcardid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            para.Add("onlyid", onlyid);
            // Discount and amount are passed through as strings without parsing, so their format
            // is set by the caller.
            para.Add("discount", discount);
            //3.0台位加时需要传入该字段
            para.Add("billid", billid);
            //品项金额
            para.Add("amt", amt);
            para.Add("handcardid", handcardid);
            // One endpoint handles both products and projects, so the reply carries both lists.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProductOrProjectAmt", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Both lists are read from data. Project list comes first and product list second
                // in the four-argument BusinessResult, and callers must unpack them in that order.
                List<RoomProjectDto> projectlist = JsonConvert.DeserializeObject<List<RoomProjectDto>>(jsonObj["data"]["projectlist"].ToString());
                List<RoomProductDto> productlist = JsonConvert.DeserializeObject<List<RoomProductDto>>(jsonObj["data"]["productlist"].ToString());
                return new BusinessResult(isSucc, "", projectlist, productlist);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 买断商品或项目
        /// </summary>
        /// <param name="billid">商品或项目明细编码</param>
        /// <param name="handcardid">移动客户端授权卡</param>
        /// <param name="jobeditflag">是否允许编辑参照人员标志</param>
        /// <returns></returns>
        public BusinessResult GiveProductOrProject(string roomid, string onlyid, string billid, string handcardid, int jobeditflag = 0)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            para.Add("onlyid", onlyid);
            para.Add("billid", billid);
            // The flag is sent as its decimal text, e.g. 1 becomes "1". The same value also
            // decides below which shape the reply is read into.
            para.Add("jobeditflag", jobeditflag.ToString());
            para.Add("handcardid", handcardid);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/giveProductOrProject", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // With jobeditflag 0 the reply is read as a whole room. Any other value reads a
                // single project row and converts it to RoomDetailsDto. Callers must cast the
                // result data according to the flag they passed.
                if (jobeditflag == 0)
                {
                    GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                    return new BusinessResult(isSucc, "", data);
                }
                else
                {
                    RoomProjectDto data = JsonConvert.DeserializeObject<RoomProjectDto>(jsonObj["data"].ToString());
                    // DtoMapper.Convert turns the project row into the RoomDetailsDto type that
                    // callers of the non-zero branch receive.
                    RoomDetailsDto result = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(data);
                    return new BusinessResult(isSucc, "", result);
                }
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 取消商品
        /// </summary>
        /// <param name="onlyid"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult DelProduct(string roomid, string onlyid, string remark, string handcardid, string qty)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            para.Add("onlyid", onlyid);
            para.Add("remark", remark);
            para.Add("handcardid", handcardid);
            // The quantity to cancel is passed as text, as the caller supplied it.
            para.Add("qty", qty);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/delProduct", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The refreshed room after cancellation is returned as the result data.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());

                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 销售商品，服务项转移商品
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyids"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        public BusinessResult ToProduct(string roomid, List<object> onlyids, string handcardid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // Ids are sent as a JSON array, e.g. ["a1","b2"] becomes ["a1","b2"] in JSON text.
            // Elements are typed object, so any serializable value ends up in the array as-is.
            para.Add("onlyids", JsonConvert.SerializeObject(onlyids));
            para.Add("handcardid", handcardid);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/toProduct", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The room as it stands after the move is returned for the caller to redraw.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 设置房间的服务项目列表
        /// </summary>
        /// <param name="setProjectListDto"></param>
        /// <returns></returns>
        public BusinessResult SetProjectList(SetProjectListDto setProjectListDto)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", setProjectListDto.roomid);
            para.Add("roomname", setProjectListDto.roomname);
            para.Add("handcardid", setProjectListDto.handcardid);
            para.Add("batchid", setProjectListDto.batchid);
            // The project list is sent as one JSON-text parameter, mirroring productlist in
            // SetProductList.
            para.Add("projectlist", JsonConvert.SerializeObject(setProjectListDto.projectlist));
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProjectList", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                // The null-conditional makes a missing data.msg give a null message instead of
                // failing.
                string msg = jsonObj["data"]["msg"]?.ToString();
                return new BusinessResult(isSucc, msg, data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 设置服务项目参照人员
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <param name="jobeditflag">是否允许编辑参照人员标志（2.4新增)</param>
        /// <returns></returns>
        public BusinessResult UpdateProjectRefid(string billid, string refid, string roomid, string handcardid, int jobeditflag = 0)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            // The project row is identified by billid, with no onlyid. roomid and handcardid are
            // sent alongside.
            para.Add("billid", billid);
            para.Add("refid", refid);
            para.Add("jobeditflag", jobeditflag.ToString());
            para.Add("roomid", roomid);
            para.Add("handcardid", handcardid);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectRefid", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Same branching as GiveProductOrProject: flag 0 reads the whole room, and any
                // other value reads one project row mapped to RoomDetailsDto.
                if (jobeditflag == 0)
                {
                    GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                    return new BusinessResult(isSucc, "", data);
                }
                else
                {
                    RoomProjectDto data = JsonConvert.DeserializeObject<RoomProjectDto>(jsonObj["data"].ToString());
                    RoomDetailsDto result = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(data);
                    return new BusinessResult(isSucc, "", result);
                }
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 加钟
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="projectid"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public BusinessResult AddClock(string billid, string projectid, decimal qty, int jobeditflag = 0)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("billid", billid);
            para.Add("projectid", projectid);
            // decimal.ToString() formats with the current culture, so the decimal separator sent
            // for a value such as 1.5 follows the machine's regional settings.
            para.Add("qty", qty.ToString());
            para.Add("jobeditflag", jobeditflag.ToString());
            // Unlike most calls here, no roomid or handcardid is sent; the bill line and project
            // id identify the clock addition.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/addClock", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Returns the refreshed room after the clock is added.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间信息
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="floorid"></param>
        /// <param name="roomtypeid"></param>
        /// <param name="roomstatus"></param>
        /// <returns></returns>
        public BusinessResult GetRoomList(string cond, string floorid, string roomtypeid, string roomstatus, string isorttype, int timeout = 0)
        {
            // The try covers building, sending and parsing. Any exception thrown in these steps,
            // including a JSON parse or cast error, leads to a retry in the catch block.
            try
            {
                bool isSucc = false;
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("cond", cond);
                // A filter value of "0" is sent as an empty string; any other value is sent
                // unchanged. The same rule applies to roomtypeid on the next line.
                para.Add("floorid", floorid == "0" ? "" : floorid);
                para.Add("roomtypeid", roomtypeid == "0" ? "" : roomtypeid);
                para.Add("roomstatus", roomstatus);
                para.Add("isorttype", isorttype);
                // Sort order is fixed here as field isort ascending; callers only choose
                // isorttype.
                para.Add("field", "isort");
                para.Add("type", "asc");
                string url = Constants.SERVER_URL + "/salebill/getRoomList";
                string response = string.Empty;
                // A timeout of 0 uses the plain request. Any other value uses the loading variant,
                // which also takes a waiting message and that timeout.
                if (timeout == 0)
                {
                    response = ClientSynBusiness.ZMHttpRequest(url, para);
                }
                else
                {
                    response = ClientSynBusiness.ZMHttpRequestLoading(url, para, "正在查询房间信息，请稍后", timeout); ;
                }
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
                if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
                {
                    isSucc = true;
                    // The room rows are under data.list and the totals under data.sumdata. Both go
                    // into the four-argument BusinessResult, rows first.
                    List<GetRoomListDto> data = JsonConvert.DeserializeObject<List<GetRoomListDto>>(jsonObj["data"]["list"].ToString());
                    RoomListSumdata sumdata = JsonConvert.DeserializeObject<RoomListSumdata>(jsonObj["data"]["sumdata"].ToString());
                    return new BusinessResult(isSucc, "", data, sumdata);
                }
                else if (jsonObj != null && jsonObj["retmsg"] != null)
                {
                    string message = jsonObj["retmsg"].ToString();
                    return new BusinessResult(isSucc, message);
                }
                return new BusinessResult();
            }
            catch (Exception ex)
            {
                // Trace: the first failure sees 0, sets the counter to 1 and retries, and so on up
                // to 5. The next failure sees 5, resets to 0 and returns a failure. That makes six
                // attempts in total when every attempt fails and the counter started at 0.
                if (querycount == 5)
                {
                    querycount = 0;
                    // The limit case is logged with the last exception's message before it is
                    // returned as the failure text.
                    Log4NetService.NotesToFile("多次查询房间信息失败" + ex.Message);
                    return new BusinessResult(false, "多次查询房间信息失败" + ex.Message);
                }
                else
                {
                    querycount++;
                    // The log line carries the attempt number, taken after the increment, so the
                    // first logged failure is number 1.
                    Log4NetService.NotesToFile("第" + querycount.ToString() + "次查询房间信息失败" + ex.Message);
                    // Retries recursively with the same arguments from inside the catch, so the
                    // stack grows by one frame per retry. A successful retry's result is returned
                    // as this call's result.
                    return GetRoomList(cond, floorid, roomtypeid, roomstatus, isorttype, timeout);
                }                
            }
           
        }
        /// <summary>
        /// 过夜房间
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="roomlist"></param>
        /// <returns></returns>
        public BusinessResult NitedRoom(string roomid, List<object> roomlist)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // The room list is sent as a JSON-text parameter, with elements serialized as given.
            para.Add("roomlist", JsonConvert.SerializeObject(roomlist));
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/nitedroom", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Success carries no data; the caller must reload the room if it needs fresh
                // state.
                return new BusinessResult(isSucc, "");
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间台位信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomBed(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // This endpoint is under roominfo, not salebill.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/getRoomBed", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // Here data is itself the array of bed rows, not an object holding a list.
                List<t_room_bedDto> data = JsonConvert.DeserializeObject<List<t_room_bedDto>>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间单据导航统计数量
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomNavigationCount(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // Reads the counts from the salebill getCount endpoint into a RoomNavigationDto.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getCount", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                RoomNavigationDto data = JsonConvert.DeserializeObject<RoomNavigationDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 修改台位状态
        /// </summary>
        /// <param name="bedid"></param>
        /// <param name="bedstatus"></param>
        /// <returns></returns>
        public BusinessResult UpdateBedStatus(string bedid, string bedstatus)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("bedid", bedid);
            para.Add("bedstatus", bedstatus);
            // The status is passed as text as given. Success returns no data, so the bed's new
            // state is not echoed back.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/updateBedStatus", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                return new BusinessResult(isSucc, "");
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 修改房间是否过夜病单
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="nightflag"></param>
        /// <returns></returns>
        public BusinessResult UpdateRoomNightflag(string roomid, int nightflag)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // nightflag is sent as its decimal text, e.g. 1 becomes "1".
            para.Add("nightflag", nightflag.ToString());
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/updateRoomNightflag", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The reply data is read as the updated room.
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 启动房间分段计价
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult StartPricing(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // Starts pricing through the roompricingmode endpoint group, and the reply data is
            // read as the updated room.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/startPricing", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 结束房间分段计价
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult EndPricing(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // Counterpart of StartPricing. It also returns the updated room as the result data.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/endPricing", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间计价列表
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetPricing(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/getPricing", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                // The data object is read as a GetPricingDto, unlike the room-shaped replies of
                // the other pricing calls.
                GetPricingDto data = JsonConvert.DeserializeObject<GetPricingDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间单据相关信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomInfo(string roomid)
        {
            bool isSucc = false;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("roomid", roomid);
            // The endpoint path is getRoomBill, and its data is read as a single GetRoomListDto.
            string response = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getRoomBill", para);
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(response, ClientSynBusiness.JsonSeriSetting);
            if (jsonObj != null && jsonObj["retcode"].ToString() == "0")
            {
                isSucc = true;
                GetRoomListDto data = JsonConvert.DeserializeObject<GetRoomListDto>(jsonObj["data"].ToString());
                return new BusinessResult(isSucc, "", data);
            }
            else if (jsonObj != null && jsonObj["retmsg"] != null)
            {
                string message = jsonObj["retmsg"].ToString();
                return new BusinessResult(isSucc, message);
            }
            return new BusinessResult();
        }

    }
}
