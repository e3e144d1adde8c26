/*
 * Wraps a set of server endpoints for room, hand card, deposit, pricing-mode and bill-lock
 * operations, each as one blocking call that returns a BusinessResult. Every method follows one
 * pattern: copy its arguments into a string dictionary of form fields, send it through
 * ClientSynBusiness to a path under Constants.SERVER_URL, parse the reply as a JObject with the
 * shared JsonSeriSetting, and branch on retcode. A retcode of "0" yields a true result, sometimes
 * carrying deserialized data. A reply with retmsg yields a false result carrying that text, and
 * anything else falls back to the parameterless BusinessResult. The methods here read and write no
 * fields and need no particular call order.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public partial class ApiRoomBusiness : IApiRoomBusiness
    {
        /// <summary>
        /// 获取获赠数量
        /// </summary>
        /// <param name="ProjectList"></param>
        /// <returns></returns>
        public BusinessResult GetProjectSendInfo(List<ApiGetSendItemDto> ProjectList)
        {
            // flag stays false on every path except the success branch, so the error result built
            // further down always reports failure.
            bool flag = false;
            // Starts as an empty list but is replaced on success and only returned from the
            // success branch, so callers never receive this empty instance.
            List<ProjectSendItemDto> lstProjectSend = new List<ProjectSendItemDto>();
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // The whole list goes to the server as one JSON string under the single form field
            // projectlist, not as one field per item; an empty list is sent as "[]".
            global_params.Add("projectlist", Newtonsoft.Json.JsonConvert.SerializeObject(ProjectList));
            // The method blocks until the server replies, and the raw text in str is the only
            // input to the parsing below.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/projectinfo/findGiveProductByProjectid", global_params);
            // The cast requires the reply to parse as a JSON object; a null parse result skips
            // both branches below and reaches the fallback return.
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            // Reading retcode requires a non-null reply to carry that key; the test is on its
            // text, so a numeric 0 and a string "0" both match.
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                // Unlike the other list-returning methods here, data is not checked for null
                // first, so a successful reply is expected to include it.
                lstProjectSend = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProjectSendItemDto>>(json["data"].ToString());
                return new BusinessResult(flag, "", lstProjectSend);
            }
            else if (json != null && json["retmsg"] != null)
            {
                // The server's retmsg text is passed through unchanged as the failure message.
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            // Reached when the reply is null or is a failure without retmsg; what this result
            // reports depends on BusinessResult's parameterless constructor.
            return new BusinessResult();
        }

        /// <summary>
        /// 获取房型床信息
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult GetRoomBedInfo(string roomid)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomid", roomid);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/getRoomBedAmt", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                // If retcode is "0" but data is absent, this branch is skipped and the method
                // falls to the final default return, not a true result with an empty list.
                if (json["data"] != null)
                {
                    // ObservableCollection raises change notifications when items are later added
                    // or removed; the element type here is t_room_bedDto.
                    ObservableCollection<t_room_bedDto> _list = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<t_room_bedDto>>(json["data"].ToString());
                    return new BusinessResult(flag, "",_list);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 修改床位信息
        /// </summary>
        /// <param name="oldroomid"></param>
        /// <param name="oldbedid"></param>
        /// <param name="roomid"></param>
        /// <param name="bedid"></param>
        /// <returns></returns>
        public BusinessResult UpdateRoomBedInfo(string oldroomid, string oldbedid, string roomid, string bedid)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // The old and new room and bed ids go in one request, so the move is a single server
            // call; nothing here checks that the old and new ids differ.
            global_params.Add("oldroomid", oldroomid);
            global_params.Add("oldbedid", oldbedid);
            global_params.Add("roomid", roomid);
            global_params.Add("bedid", bedid);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateRoomBed", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                // Success carries no data, so any bed list already fetched with GetRoomBedInfo is
                // not updated by this call.
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }


        /// <summary>
        /// 转房
        /// </summary>
        /// <param name="oldroomid"></param>
        /// <param name="roomid"></param>
        /// <param name="roomname"></param>
        /// <param name="updatelist"></param>
        /// <returns></returns>
        public BusinessResult RoomTransfer(string oldroomid, string roomid, string roomname, string updatelist)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("oldroomid", oldroomid);
            global_params.Add("roomid", roomid);
            global_params.Add("roomname", roomname);
            // updatelist is forwarded as an already-formatted string; this method neither builds
            // nor validates it, so its content is up to the caller.
            global_params.Add("updatelist", updatelist);
            // HandTransfer has the same structure and posts the same updatelist field to a sibling
            // path, keyed by hand card ids instead of room ids.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectAndProductRoom", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }


        /// <summary>
        /// 手牌转移
        /// </summary>
        /// <param name="oldhandcardid"></param>
        /// <param name="handcardid"></param>
        /// <param name="updatelist"></param>
        /// <returns></returns>
        public BusinessResult HandTransfer(string oldhandcardid, string handcardid, string updatelist)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("oldhandcardid", oldhandcardid);
            global_params.Add("handcardid", handcardid);
            // The same updatelist string that RoomTransfer accepts is sent here unchanged; no
            // local parsing is done.
            global_params.Add("updatelist", updatelist);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateProjectAndProductHandCard", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 交押金
        /// </summary>
        /// <param name="depositDto"></param>
        /// <returns></returns>
        public BusinessResult PayDeposit(DepositDto depositDto)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // depositDto is read field by field, so it must not be null; each field goes in as a
            // string value, so amount formatting is fixed by whoever fills the DTO.
            global_params.Add("roomhandcardid", depositDto.roomhandcardid);
            global_params.Add("payid", depositDto.payid);
            global_params.Add("payname", depositDto.payname);
            global_params.Add("auth_code", depositDto.auth_code);
            global_params.Add("payamt", depositDto.payamt);
            global_params.Add("remark", depositDto.remark);
            // This is the only call here that uses ZMHttpRequestLoading, which takes an extra text
            // argument: a wait message about paying the deposit.
            string str = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/saledeposit/payDeposit", global_params, "正在交押金，请稍后");
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取押金明细
        /// </summary>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        public BusinessResult GetDepositList(string handcardid)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // The parameter is named handcardid but is sent under roomhandcardid, the same field
            // name PayDeposit, WriteoffDeposit, SignWriteoffDeposit and CancelledWriteoffDeposit
            // use.
            global_params.Add("roomhandcardid", handcardid);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/saledeposit/getDepositList", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                // As in GetRoomBedInfo, a success reply without data skips this block and ends in
                // the default result.
                if (json["data"] != null)
                {
                    // WriteoffDeposit returns the same DepositInfo collection type, so both
                    // results can be handled alike.
                    ObservableCollection<DepositInfo> _list = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<DepositInfo>>(json["data"].ToString());
                    return new BusinessResult(flag, "", _list);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 退押金
        /// </summary>
        /// <param name="rettype"></param>
        /// <param name="billid"></param>
        /// <param name="retamt"></param>
        /// <returns></returns>
        public BusinessResult ReturnDeposit(string rettype, string billid, string retamt)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // rettype, billid and retamt are all forwarded as strings without local parsing, so an
            // amount such as "50.00" reaches the server exactly as passed in.
            global_params.Add("rettype", rettype);
            global_params.Add("billid", billid);
            global_params.Add("retamt", retamt);
            // Unlike the other calls here, this one passes a third numeric argument, 30, to
            // ZMHttpRequest; its effect is defined by that overload.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/saledeposit/retpayDeposit", global_params,30);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 抵扣押金
        /// </summary>
        /// <param name="roomhandcardid"></param>
        /// <param name="writeamt"></param>
        /// <returns></returns>
        public BusinessResult WriteoffDeposit(string roomhandcardid,string writeamt)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomhandcardid", roomhandcardid);
            // writeamt is sent as text and not parsed here, so any check that it is numeric or
            // within the deposit happens outside this method.
            global_params.Add("writeamt", writeamt);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/saledeposit/writeoffDeposit", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                if (json["data"] != null)
                {
                    // On success the reply's data is read as DepositInfo records, the same shape
                    // GetDepositList returns.
                    ObservableCollection<DepositInfo> _list = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<DepositInfo>>(json["data"].ToString());
                    return new BusinessResult(flag, "", _list);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 押金签单
        /// </summary>
        /// <param name="roomhandcardid"></param>
        /// <param name="writeamt"></param>
        /// <returns></returns>
        public BusinessResult SignWriteoffDeposit(string roomhandcardid,string writeamt)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomhandcardid", roomhandcardid);
            global_params.Add("writeamt", writeamt);
            // Takes the same two fields as WriteoffDeposit but posts them to a different path, and
            // its reply is shaped differently.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/saledeposit/signWriteoffDeposit", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                if (json["data"] != null)
                {
                    // Here data is an object holding two arrays rather than an array itself, so
                    // retpaylist and depositlist are each read by their own key.
                    ObservableCollection<DepositInfo> retpaylist = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<DepositInfo>>(json["data"]["retpaylist"]?.ToString());
                    ObservableCollection<DepositInfo> depositlist = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<DepositInfo>>(json["data"]["depositlist"]?.ToString());
                    // Both collections go into the result through the four-argument BusinessResult
                    // constructor, retpaylist first and depositlist second.
                    return new BusinessResult(flag, "", retpaylist, depositlist);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 签单取消
        /// </summary>
        /// <param name="roomhandcardid"></param>
        /// <param name="retpaylist"></param>
        /// <returns></returns>
        public BusinessResult CancelledWriteoffDeposit(string roomhandcardid, string retpaylist)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomhandcardid", roomhandcardid);
            // retpaylist arrives as a string, under the same field name as the first list
            // SignWriteoffDeposit reads from its reply; its format is not checked here.
            global_params.Add("retpaylist", retpaylist);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/saledeposit/cancelledWriteoffDeposit", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 营销修改房号红名单
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public BusinessResult bzqYXXErrErr(string type)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("type", type);
            // The single type value goes to the endpoint of the same name under /roominfo; success
            // carries no data.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/bzqYXXErrErr", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 添加取消直销等
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="ctype"></param>
        /// <returns></returns>
        public BusinessResult updateCtype(string billid, string ctype)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("billid", billid);
            // ctype is passed through as given for the bill named by billid; no set of allowed
            // values is checked here.
            global_params.Add("ctype", ctype);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/updateCtype", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 获取单房价格模式费用
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public BusinessResult getPricingRoomAmt(string roomid)
        {
            bool flag = false;
            // The collection initializer calls Add for each pair, so the request fields are the
            // same as with the explicit Add calls used elsewhere.
            Dictionary<string, string> global_params = new Dictionary<string, string>()
            {
                { "roomid",roomid }
            };
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/getPricingRoomAmt", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            // Equals("0") on the retcode text behaves the same as the == "0" test used in the
            // other methods.
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                if (json["data"] != null)
                {
                    // data was checked just above, so the ?. here does not change the outcome;
                    // each entry becomes a PricingRoomAmtDto.
                    List<PricingRoomAmtDto> _list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PricingRoomAmtDto>>(json["data"]?.ToString());
                    return new BusinessResult(flag, "", _list);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 设置单房价格模式费用
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        public BusinessResult setProjectRoomFee(string roomid,string min)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>()
            {
                { "roomid",roomid },
                { "min",min }
            };
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/setProjectRoomFee", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 获取房费定价模式
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetRoomPricingmode(int currentPage,int pagesize,out int total,out int pages)
        {
            bool flag = false;
            // out parameters must be assigned on every path, so both start at 0 and keep that
            // value on failure or when data is absent.
            total = 0;
            pages = 0;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // is_page is fixed at "1", so this method always asks for a single page; with
            // currentPage 2 and pagesize 20 the fields sent are page=2 and pagesize=20.
            global_params.Add("is_page", "1");
            global_params.Add("page", currentPage.ToString());
            global_params.Add("pagesize", pagesize.ToString());
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/findList", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString() == "0")
            {
                flag = true;
                if (json["data"] != null)
                {
                    // Here data is a page object: list holds the rows, while total and pages hold
                    // the counts copied to the out parameters below.
                    List<ReplacementChargeDto> pricingmodelist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ReplacementChargeDto>>(json["data"]["list"]?.ToString());
                    // int.Parse requires total and pages to be present and numeric; both counts
                    // come from the server and are not recomputed from pagesize here.
                    total = int.Parse(json["data"]["total"].ToString());
                    pages= int.Parse(json["data"]["pages"].ToString());
                    return new BusinessResult(flag, "", pricingmodelist);
                }
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 修改房费模式
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="pricingmodeid"></param>
        /// <returns></returns>
        public BusinessResult UpdateRoomPricingmode(string roomid, string pricingmodeid)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomid", roomid);
            // The mode id is sent as given; nothing here checks it against the list that
            // GetRoomPricingmode returns.
            global_params.Add("pricingmodeid", pricingmodeid);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roompricingmode/updateRoomFeeType", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 红灯开灯关灯
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="openflag">0开灯1关灯</param>
        /// <returns></returns>
        public BusinessResult APIRoomOpenCloseLight(string roomid, string openflag)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomid", roomid);
            // openflag is forwarded as text without validation, so a value other than those in the
            // parameter doc reaches the server unchanged.
            global_params.Add("openflag", openflag);
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/roominfo/deng", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag,error);
            }
            return new BusinessResult();
        }
        /// <summary>
        /// 账单锁定
        /// </summary>
        /// <param name="roomids"></param>
        /// <param name="handcardids"></param>
        /// <returns></returns>
        public BusinessResult LockBill(string roomids, string handcardids)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            // roomids and handcardids are each a single string, so several ids must already be
            // joined by the caller in the form the server accepts.
            global_params.Add("roomids", roomids);
            global_params.Add("handcardids", handcardids);
            // NolockBill sends the same two fields to /salebill/nolockBill, so locking and
            // unlocking take their ids in the same form.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/lockBill", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 账单解锁
        /// </summary>
        /// <param name="roomids"></param>
        /// <param name="handcardids"></param>
        /// <returns></returns>
        public BusinessResult NolockBill(string roomids, string handcardids)
        {
            bool flag = false;
            Dictionary<string, string> global_params = new Dictionary<string, string>();
            global_params.Add("roomids", roomids);
            global_params.Add("handcardids", handcardids);
            // Mirrors LockBill exactly except for the path, so any change to one field name or
            // format needs the same change in LockBill.
            string str = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/salebill/nolockBill", global_params);
            JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str, ClientSynBusiness.JsonSeriSetting);
            if (json != null && json["retcode"].ToString().Equals("0"))
            {
                flag = true;
                return new BusinessResult(flag, "");
            }
            else if (json != null && json["retmsg"] != null)
            {
                string error = json["retmsg"].ToString();
                return new BusinessResult(flag, error);
            }
            // As in every method here, a null reply or a failure without retmsg ends in the
            // parameterless BusinessResult.
            return new BusinessResult();
        }
    }
}
