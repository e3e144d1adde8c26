/*
 * Wraps the room-billing endpoints of the remote server: selling lines, service conversion,
 * technician refs, clocks, room lists, beds, night flags and timed pricing. Each method follows
 * the same steps. It builds a string-keyed dictionary of parameters and passes it to
 * ClientSynBusiness.ZMHttpRequest with a URL made of Constants.SERVER_URL plus an endpoint path.
 * It then parses the reply text with the shared ClientSynBusiness.JsonSeriSetting and turns it
 * into a BusinessResult. A reply whose retcode is "0" gives a successful result with typed data, a
 * reply with a retmsg gives a failed result carrying that text, and anything else gives the
 * parameterless BusinessResult. The methods read no instance fields, so each result depends only
 * on its arguments and the server reply.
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
using System.Text;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 点击转销售 在选择套餐或者做法点击确认之后
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyids"></param>
        /// <returns></returns>
        public BusinessResult ToService(string roomid, List<string> onlyids)
        {
            // status starts false and becomes true only on the retcode "0" branch, so the retmsg
            // branch always returns false together with the server's message.
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "onlyid", string.Join(",", onlyids) }
            };
            // The `as JObject` cast turns any reply that parses to something other than a JSON
            // object, such as an array or a bare value, into null, which sends it to the final
            // fallback return.
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/toService", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            // Success is decided only by the string form of retcode equalling "0", so a numeric 0
            // and a string "0" are treated the same. The reply object must contain a retcode
            // member, because its value is converted to a string before anything else is checked.
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The servicelist token under data is written back to JSON text by ToString and
                // parsed again into typed service rows. A successful reply must therefore contain
                // data.servicelist.
                var servicelist = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(result["data"]["servicelist"].ToString());
                return new BusinessResult(status, "", servicelist);
            }
            else if (result != null && result["retmsg"] != null)
            {
                // Any retmsg member that is present selects this branch, even an empty string. Its
                // text becomes the message of a result whose status is false.
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            // This is reached when the reply is not a JSON object, or when it failed without a
            // retmsg. The caller gets the parameterless BusinessResult and no server message.
            return new BusinessResult();
        }

        /// <summary>
        /// 商品列表提交
        /// </summary>
        /// <param name="setProductListDto"></param>
        /// <returns></returns>
        public BusinessResult SetProductList(SetProductListDto setProductListDto)
        {
            var status = false;
            // setProductListDto must not be null, since its members are read here. The scalar
            // members are copied as they are, nulls included. productlist is serialized into a
            // single JSON string, so the server receives all line items in one text field.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", setProductListDto.roomid },
                { "roomname", setProductListDto.roomname },
                { "handcardid", setProductListDto.handcardid },
                { "handcardno", setProductListDto.handcardno },
                { "bedid", setProductListDto.bedid },
                { "bedname", setProductListDto.bedname },
                { "refid", setProductListDto.refid },
                { "refname", setProductListDto.refname },
                { "refjobid", setProductListDto.refjobid },
                { "reftlid", setProductListDto.reftlid },
                { "remark", setProductListDto.remark },
                { "productlist", JsonConvert.SerializeObject(setProductListDto.productlist) }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProductList", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // On success, data is parsed as one GetRoomListDto holding the room's updated
                // state. DelProduct, ToProduct, SetProjectList and several room calls below return
                // the same shape.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 更新条目折扣 与折扣额
        /// </summary>
        /// <param name="updateProductRefDto"></param>
        /// <returns></returns>
        public BusinessResult UpdateProductRef(UpdateProductRefDto updateProductRefDto)
        {
            var status = false;
            var str = JsonConvert.SerializeObject(updateProductRefDto);
            // Only the room id, the line's onlyid and the four ref fields are put into the
            // request. No other member of updateProductRefDto reaches the server.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", updateProductRefDto.roomid },
                { "onlyid", updateProductRefDto.onlyid },
                { "refid", updateProductRefDto.refid },
                { "refname", updateProductRefDto.refname },
                { "refjobid", updateProductRefDto.refjobid},
                { "reftlid", updateProductRefDto.reftlid }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProductRef", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The updated room comes back as a single GetRoomListDto parsed from data, in the
                // same way as SetProductList.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 更新条目转销售金额 余额
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="discount"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        public BusinessResult UpdateProductAmt(string roomid, string onlyid, string discount, string amt,string billid)
        {
            var status = false;
            // discount and amt arrive as strings and are forwarded without any parsing or range
            // check in this method. Their format is therefore set entirely by the caller.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "onlyid", onlyid },
                { "discount", discount },
                { "billid", billid },
                { "amt", amt }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProductOrProjectAmt", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var projectlist = JsonConvert.DeserializeObject<List<RoomProjectDto>>(result["data"]["projectlist"].ToString());//加钟项目
                var productlist = JsonConvert.DeserializeObject<List<RoomProductDto>>(result["data"]["productlist"].ToString());//条目
                // The two lists are handed to BusinessResult by position, with projectlist first
                // and productlist second, and readers of the result rely on that order. A
                // successful reply must contain both data.projectlist and data.productlist.
                return new BusinessResult(status, "", projectlist, productlist);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 上菜
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="billid"></param>
        /// <param name="jobeditflag">1为轻点钟,不刷新当前房间</param>
        /// <returns></returns>
        public BusinessResult GiveProductOrProject(string roomid, string onlyid, string billid, int jobeditflag = 0)
        {
            var status = false;
            // jobeditflag is sent as its decimal text, for example "0" for the default or "1" for
            // the documented light-clock mode.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "onlyid", onlyid },
                { "billid", billid },
                { "jobeditflag",jobeditflag.ToString()}
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/giveProductOrProject", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // Only a jobeditflag of exactly 0 takes this branch. Any other value, not only the
                // documented 1, goes to the else branch and expects data to be a single project
                // record rather than a room.
                if (jobeditflag == 0)
                {
                    var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                    return new BusinessResult(status, "", data);
                }
                else
                {//计时的话返回的是加钟信息
                    // In this mode data is parsed as one RoomProjectDto and copied into a new
                    // RoomDetailsDto by DtoMapper.Convert. The result then carries a
                    // RoomDetailsDto instead of a GetRoomListDto, so callers must handle both
                    // types depending on the flag they passed.
                    RoomDetailsDto returnmodel = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(JsonConvert.DeserializeObject<RoomProjectDto>(result["data"].ToString()));
                    return new BusinessResult(status, "", returnmodel);
                }
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 删除项目
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public BusinessResult DelProduct(string roomid, string onlyid, string remark)
        {
            var status = false;
            // remark is forwarded exactly as given, null or empty included, next to the room id
            // and the line's onlyid.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "onlyid", onlyid },
                { "remark", remark }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/delProduct", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The room state after the deletion is returned as a GetRoomListDto, which callers
                // can use in place of their current copy.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 把当前菜变成套餐
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyids"></param>
        /// <returns></returns>
        public BusinessResult ToProduct(string roomid, List<object> onlyids)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "onlyids", JsonConvert.SerializeObject(onlyids) },
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/toProduct", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 项目列表提交
        /// </summary>
        /// <param name="setProjectListDto"></param>
        /// <returns></returns>
        public BusinessResult SetProjectList(SetProjectListDto setProjectListDto)
        {
            var status = false;
            // Only the room id, the room name and the serialized projectlist are sent. The
            // handcard, bed and ref fields that SetProductList includes are not part of this
            // request.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", setProjectListDto.roomid },
                { "roomname", setProjectListDto.roomname },
                { "projectlist", JsonConvert.SerializeObject(setProjectListDto.projectlist) }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/setProjectList", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 更新加钟项目的技师号
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <returns></returns>
        public BusinessResult UpdateProjectRefid(string billid, string refid, int jobeditflag = 0)
        {
            var status = false;
            // No room id is sent. The project line is identified by billid alone, and refid
            // replaces its technician reference.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "billid", billid },
                { "refid", refid },
                { "jobeditflag",jobeditflag.ToString()},
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectRefid", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The branching is the same as in GiveProductOrProject: exactly 0 returns the
                // whole room, while any other flag returns a RoomDetailsDto mapped from the single
                // project record in data.
                if (jobeditflag == 0)
                {
                    var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                    return new BusinessResult(status, "", data);
                }
                else
                {//计时
                    RoomDetailsDto returnmodel = DtoMapper.Convert<RoomProjectDto, RoomDetailsDto>(JsonConvert.DeserializeObject<RoomProjectDto>(result["data"].ToString()));
                    return new BusinessResult(status, "", returnmodel);
                }
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 加钟
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="projectid"></param>
        /// <param name="qty"></param>
        /// <param name="jobeditflag">1为轻点钟,不刷新当前房间</param>
        /// <returns></returns>
        public BusinessResult AddClock(string billid, string projectid, decimal qty, int jobeditflag = 0)
        {
            var status = false;
            // qty is formatted with decimal.ToString(), which follows the current thread culture.
            // For example, 1.5m becomes "1.5" under a dot-separator culture and "1,5" under a
            // comma-separator culture.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "billid", billid },
                { "projectid", projectid },
                { "qty", qty.ToString() },
                { "jobeditflag",jobeditflag.ToString()},
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/addClock", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // jobeditflag is only forwarded to the server here. Unlike GiveProductOrProject
                // and UpdateProjectRefid, the reply is always parsed as a GetRoomListDto whatever
                // the flag is.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间列表
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="floorid"></param>
        /// <param name="roomtypeid"></param>
        /// <param name="roomstatus"></param>
        /// <param name="isorttype">0经理界面  1餐厅收银界面</param>
        /// <returns></returns>
        public BusinessResult GetRoomList(string cond, string floorid, string roomtypeid, string roomstatus, string isorttype)
        {
            var status = false;
            // A floorid or roomtypeid of exactly "0" is replaced by an empty string before
            // sending, and every other value, null included, is passed through unchanged. For
            // example, floorid "0" with roomtypeid "12" is sent as "" and "12". cond and
            // roomstatus are never remapped.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "cond", cond },
                { "floorid", floorid == "0"? "" : floorid },
                { "roomtypeid", roomtypeid == "0"? "" : roomtypeid },
                { "roomstatus", roomstatus },
                { "isorttype", isorttype } //0经理界面  1餐厅收银界面
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getRoomList", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The rooms are nested under data.list, not directly under data, and each element
                // is parsed into a GetRoomListDto.
                var list = JsonConvert.DeserializeObject<List<GetRoomListDto>>(result["data"]["list"].ToString());
                return new BusinessResult(status, "", list);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 拼房接口
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="roomlist"></param>
        /// <returns></returns>
        public BusinessResult NitedRoom(string roomid, List<object> roomlist)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "roomlist", JsonConvert.SerializeObject(roomlist) }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/nitedroom", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // A successful merge carries only status true and an empty message. No room data
                // is parsed from the reply.
                return new BusinessResult(status, "");
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 获取房间钟种
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomBed(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid }
            };
            // This call goes to the roominfo path instead of salebill, and its only parameter is
            // the room id.
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/getRoomBed", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // Here data is the array of bed rows itself, with no list member around it as in
                // GetRoomList. It is parsed into t_room_bedDto items.
                var list = JsonConvert.DeserializeObject<List<t_room_bedDto>>(result["data"].ToString());
                return new BusinessResult(status, "", list);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 获取房间导航数量
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomNavigationCount(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getCount", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // data is parsed into one RoomNavigationDto. The second ToString is called on a
                // string and returns it unchanged.
                var data = JsonConvert.DeserializeObject<RoomNavigationDto>(result["data"].ToString().ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 预约
        /// </summary>
        /// <param name="bedid"></param>
        /// <param name="bedstatus"></param>
        /// <returns></returns>
        public BusinessResult UpdateBedStatus(string bedid, string bedstatus)
        {
            var status = false;
            // bedstatus is forwarded as the caller's string without any mapping, and bedid alone
            // identifies the bed.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "bedid", bedid },
                { "bedstatus", bedstatus }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/updateBedStatus", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // A successful status update returns status true with an empty message and no
                // data.
                return new BusinessResult(status, "");
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 过夜或退夜
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="nightflag"></param>
        /// <returns></returns>
        public BusinessResult UpdateRoomNightflag(string roomid, int nightflag)
        {
            var status = false;
            // nightflag is sent as its decimal text, for example 1 becomes "1" and 0 becomes "0";
            // no other value is checked or mapped here.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
                { "nightflag", nightflag.ToString() }
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/updateRoomNightflag", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // The room is returned as a GetRoomListDto after the night flag change, with the
                // same shape as the other room-returning calls.
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 开始计时
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult StartPricing(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
            };
            // Timing is started through the roompricingmode path, and only the room id is sent. On
            // success the updated room comes back as a GetRoomListDto.
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/startPricing", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 结束计时
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult EndPricing(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
            };
            // This mirrors StartPricing with the endPricing endpoint and also returns the updated
            // room as a GetRoomListDto.
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/endPricing", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取消费
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetPricing(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/getPricing", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // Unlike the start and end calls, success parses data into a GetPricingDto rather
                // than a room record.
                var data = JsonConvert.DeserializeObject<GetPricingDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房间重单信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomInfo(string roomid)
        {
            var status = false;
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "roomid", roomid },
            };
            // The server endpoint is getRoomBill, even though the method is named GetRoomInfo. Its
            // data is parsed into the same GetRoomListDto shape as the other room calls.
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getRoomBill", dic), ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                var data = JsonConvert.DeserializeObject<GetRoomListDto>(result["data"].ToString());
                return new BusinessResult(status, "", data);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Sends the given items as one JSON array under projectlist to the projectinfo
        /// findGiveProductByProjectid endpoint. On success it returns the parsed
        /// List&lt;ProjectSendItemDto&gt;. Failures follow the same retmsg and fallback rules as
        /// the other calls.
        /// </summary>
        public BusinessResult GetProjectSendInfo(List<ApiGetSendItemDto> ProjectList)
        {
            var status = false;
            // conts starts as an empty list, but only the list parsed on success is ever returned.
            // The failure branches return results that do not include it.
            List<ProjectSendItemDto> conts = new List<ProjectSendItemDto>();
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "projectlist", JsonConvert.SerializeObject(ProjectList) },
            };
            var result = JsonConvert.DeserializeObject(ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/projectinfo/findGiveProductByProjectid", dic),
                ClientSynBusiness.JsonSeriSetting) as JObject;
            if (result != null && result["retcode"].ToString() == "0")
            {
                status = true;
                // data is the array itself here, not wrapped in a named member, and it replaces
                // the initial empty list.
                conts = JsonConvert.DeserializeObject<List<ProjectSendItemDto>>(result["data"].ToString());
                return new BusinessResult(status, "", conts);
            }
            else if (result != null && result["retmsg"] != null)
            {
                var retmsg = result["retmsg"].ToString();
                return new BusinessResult(status, retmsg);
            }
            return new BusinessResult();
        }
    }
}
