/*
 * Uploads locally stored sales records to the server and queries, refunds and re-pays orders
 * there. UpLoadSaleInfo reads pending records through the orderBusiness field and sends the whole
 * batch as one JSON form field. It then splits the per-record reply into accepted and rejected
 * value lists and writes both back through that same field. Every other method builds a form
 * dictionary, posts it to Constants.SERVER_URL plus an endpoint path through a ClientSynBusiness
 * helper, and maps the parsed reply onto a BusinessResult. Apart from orderBusiness, the methods
 * share no state, so they can be called in any order.
 */
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.BaseBusiness;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Wraps the head-office order endpoints. Each method posts form fields, parses the JSON reply
    /// and turns it into a BusinessResult. A reply with retcode "0" counts as success, and retmsg
    /// is passed on when it fails.
    /// </summary>
    public class ApiOrderBusiness : IApiOrderBusiness
    {
        /// <summary>
        /// Created inline for each ApiOrderBusiness instance. UpLoadSaleInfo uses this one object
        /// both to read the pending records and to write the upload results back, so both steps see
        /// the same OrderBusiness.
        /// </summary>
        private IOrderBusiness orderBusiness = new OrderBusiness();
        #region 流水单上传
        /// <summary>
        /// 流水单上传
        /// </summary>
        /// <param name="auto">是否自动，true是自动，false是手动</param>
        /// <returns></returns>
        public bool UpLoadSaleInfo(bool auto = true)
        {
            // The auto flag is passed straight through; which records count as pending for
            // automatic or manual upload is decided inside GetUpLoadSaleInfo.
            var upLoadSaleBillModels = orderBusiness.GetUpLoadSaleInfo(auto);
            // A null or empty batch is logged and returns true, so "nothing to upload" counts as
            // success and never as a failed upload.
            if (upLoadSaleBillModels == null || upLoadSaleBillModels.Count <= 0)
            {
                Log4NetService.NotesToFile("没有要上传的单据");
                return true;
            }
            // These are comma-separated accumulators. upFlagList collects the data value of each
            // accepted item and upNumsList that of each rejected item; for example, items 101 and
            // 102 accepted and 103 rejected give "101,102" and "103".
            string upFlagList = "";
            string upNumsList = "";
            try
            {
                // The whole batch is serialized once and sent as the single "data" form field, so
                // the server answers for every record in one reply.
                string upsalejson = JsonConvert.SerializeObject(upLoadSaleBillModels);
                Dictionary<string, string> pairs = new Dictionary<string, string>();
                pairs.Add("data", upsalejson);
                string url = Constants.SERVER_URL + "/sale/saleflow.do";

                // The flag is true when the batch has more than 10 records, and then both the
                // request body and the reply are left out of the log. With 10 or fewer records,
                // both are logged in full.
                var shouldLogVerbose = upLoadSaleBillModels.Count > 10;
                if (!shouldLogVerbose)
                    Log4NetService.NotesToFile("上传单据开始:" + upsalejson);

                // This is the only call in the class that passes Constants.UpdateDataTimeOut as a
                // third argument; the other requests use the two-argument overload or the loading
                // variant.
                string res = ClientSynBusiness.ZMHttpRequest(url, pairs, Constants.UpdateDataTimeOut);
                if (!shouldLogVerbose)
                    Log4NetService.NotesToFile("单据返回:" + res);
                // A blank or whitespace reply skips all parsing and reaches the final return
                // false, and nothing is written back.
                if (!string.IsNullOrWhiteSpace(res))
                {
                    var jobjRetCode = (JObject)JsonConvert.DeserializeObject(res);
                    if (ClientSynBusiness.isSuccess(jobjRetCode))
                    {
                        // The reply's data is read as an array of per-record result objects, each
                        // with its own status and a data value. That value is what gets collected
                        // into one of the two lists.
                        var listArray = (JArray)jobjRetCode["data"];
                        // When data is absent, both lists stay empty and the method falls through
                        // to return false without any write-back.
                        if (listArray != null)
                        {
                            foreach (var item in listArray)
                            {
                                var itemObject = (JObject)item;
                                // Each item's own status decides its list, independent of the
                                // batch-level status checked above.
                                if (ClientSynBusiness.isSuccess(itemObject))
                                {
                                    // The comma is added only once the list already has an entry:
                                    // "" becomes "101", then "101,102".
                                    upFlagList += (upFlagList.Length == 0 ? "" : ",") + itemObject["data"].ToString();
                                }
                                else
                                {
                                    upNumsList += (upNumsList.Length == 0 ? "" : ",") + itemObject["data"].ToString();
                                }
                            }
                        }

                        // If any record was accepted, the accepted list is stored, any rejected
                        // list is stored as well, and the method returns true.
                        if (upFlagList.Length > 0)
                        {
                            orderBusiness.UpdateSaleMasterUpFlag(upFlagList);
                            if (upNumsList.Length > 0)
                                orderBusiness.UpdateSaleMasterUpLoadNums(upNumsList);
                            return true;
                        }

                        // Reached only when nothing was accepted. Rejected values are still
                        // stored, but the upload is reported as failed.
                        if (upNumsList.Length > 0)
                        {
                            orderBusiness.UpdateSaleMasterUpLoadNums(upNumsList);
                            return false;
                        }

                    }
                    else
                    {
                        // The batch-level status was not a success, so the raw reply is logged and
                        // no record is updated.
                        Log4NetService.NotesToFile("上传单据失败 " + res);
                        return false;
                    }

                }
                // Reached when the reply is blank, or when a successful reply contains no
                // per-record entries at all.
                return false;
            }
            catch (Exception ex)
            {
                // Any exception from serialization, the request, parsing or the write-back is
                // logged with its message only and reported as false. Because the write-backs come
                // after the loop, an exception while reading items stores nothing.
                Log4NetService.NotesToFile("上传单据异常 " + ex.Message);
                return false;
            }

        }
        #endregion
        #region 获取线上订单列表
        /// <summary>
        /// 获取线上订单列表
        /// </summary>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <param name="roomno"></param>
        /// <param name="billno"></param>
        /// <param name="cond"></param>
        /// <param name="currentpage"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public BusinessResult GetOnlineOderList(DateTime startdate, DateTime enddate, string roomno, string billno, string cond, int currentpage, int pagesize)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            // Both dates are sent as text in "yyyy-MM-dd HH:mm:ss" form, so the time of day is
            // part of the range sent.
            pairs.Add("startdate", startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            pairs.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));
            pairs.Add("roomno", roomno);
            pairs.Add("billno", billno);
            pairs.Add("cond", cond);
            pairs.Add("pagesize", pagesize.ToString());
            pairs.Add("page", currentpage.ToString());
            // These fixed fields turn paging on and sort by billdate descending; quick is always
            // sent as "2".
            pairs.Add("is_page", "1");
            pairs.Add("quick", "2");
            pairs.Add("field", "billdate");
            pairs.Add("type", "desc");
            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/order/getMallOrderList", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            // Success needs retcode "0" and a non-null data.list. A "0" reply without a list drops
            // to the retmsg branch and comes back as a failure carrying the server message.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0" && jobjRetCode["data"]["list"] != null)
            {
                isSuccess = true;
                // The rows go into an ObservableCollection, so a caller can bind the result
                // directly and observe later changes.
                var saleMasterDtos = JsonConvert.DeserializeObject<ObservableCollection<t_sale_masterDto>>(jobjRetCode["data"]["list"].ToString());
                // The whole data object, not just list, is also deserialized into
                // t_salemasterdata. Any other data fields therefore reach the caller as the fourth
                // BusinessResult argument.
                var t_salemasterdata = JsonConvert.DeserializeObject<t_salemasterdata>(jobjRetCode["data"].ToString());

                return new BusinessResult(isSuccess, "", saleMasterDtos, t_salemasterdata);
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            // When the reply did not parse to an object, or it has no retmsg, the parameterless
            // BusinessResult is returned, and its values are whatever that constructor sets.
            return new BusinessResult();
        }
        #endregion

        #region 获取线上订单详情
        /// <summary>
        /// 获取线上订单详情
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        public BusinessResult GetOnlineOderDetails(string saleid)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("saleid", saleid);

            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/order/getMallOrderDetailed", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            // Only retcode "0" and a non-null data are required; each of the four child lists
            // below is optional.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0" && jobjRetCode["data"] != null)
            {
                isSuccess = true;
                // Only the child lists are filled on this new DTO, and its master fields keep
                // their defaults. A missing key leaves the matching list property unset.
                t_sale_masterDto t_sale_masterDto = new t_sale_masterDto();
                if (jobjRetCode["data"]["productlist"] != null)
                {
                    var saleProductDtos = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jobjRetCode["data"]["productlist"].ToString());
                    t_sale_masterDto.SaleProductDtos = saleProductDtos;
                }
                if (jobjRetCode["data"]["projectlist"] != null)
                {
                    var saleProjectDtos = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jobjRetCode["data"]["projectlist"].ToString());
                    t_sale_masterDto.SaleProjectDtos = saleProjectDtos;
                }
                if (jobjRetCode["data"]["paywaylist"] != null)
                {
                    var salePaywayDtos = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jobjRetCode["data"]["paywaylist"].ToString());
                    t_sale_masterDto.SalePaywayDtos = salePaywayDtos;
                }
                if (jobjRetCode["data"]["servicelist"] != null)
                {
                    var saleServiceDtos = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jobjRetCode["data"]["servicelist"].ToString());
                    t_sale_masterDto.SaleServiceDtos = saleServiceDtos;
                }

                return new BusinessResult(isSuccess, "", t_sale_masterDto);
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion

        #region 获取单条订单信息
        /// <summary>
        /// 获取单条订单信息
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        public BusinessResult GetOderDetails(string saleid)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("saleid", saleid);

            // This endpoint answers with keys named after the t_sale_* tables instead of
            // productlist and the like, so the key names below differ from the two detail methods
            // that call getMallOrderDetailed.
            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sale/getSaleInfo", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0" && jobjRetCode["data"] != null)
            {
                isSuccess = true;
                t_sale_masterDto t_sale_masterDto = new t_sale_masterDto();
                // The master record is deserialized first and replaces the blank DTO. The child
                // lists must be attached after this, or the replacement would discard them.
                if (jobjRetCode["data"]["t_sale_master"] != null)
                {
                    // If t_sale_master is absent, the blank DTO created above is kept, and the
                    // lists are attached to it with the master fields at their defaults.
                    t_sale_masterDto = JsonConvert.DeserializeObject<t_sale_masterDto>(jobjRetCode["data"]["t_sale_master"].ToString());
                }
                if (jobjRetCode["data"]["t_sale_product"] != null)
                {
                    var saleProductDtos = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jobjRetCode["data"]["t_sale_product"].ToString());
                    t_sale_masterDto.SaleProductDtos = saleProductDtos;
                }
                if (jobjRetCode["data"]["t_sale_project"] != null)
                {
                    var saleProjectDtos = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jobjRetCode["data"]["t_sale_project"].ToString());
                    t_sale_masterDto.SaleProjectDtos = saleProjectDtos;
                }
                if (jobjRetCode["data"]["t_sale_payway"] != null)
                {
                    var salePaywayDtos = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jobjRetCode["data"]["t_sale_payway"].ToString());
                    t_sale_masterDto.SalePaywayDtos = salePaywayDtos;
                }
                if (jobjRetCode["data"]["t_sale_service"] != null)
                {
                    var saleServiceDtos = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jobjRetCode["data"]["t_sale_service"].ToString());
                    t_sale_masterDto.SaleServiceDtos = saleServiceDtos;
                }

                return new BusinessResult(isSuccess, "", t_sale_masterDto);
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion

        #region 查询当日账单
        /// <summary>
        /// 查询当日账单
        /// </summary>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <param name="roomno"></param>
        /// <param name="billno"></param>
        /// <param name="cond"></param>
        /// <param name="currentpage"></param>
        /// <param name="pagesize"></param>
        /// <param name="orderflag">1为查询所有账单，其它不查</param>
        /// <returns></returns>
        public BusinessResult GetOderList(DateTime startdate, DateTime enddate, string roomno, string billno, string cond, int currentpage, int pagesize, string orderflag)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("startdate", startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            pairs.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));
            // The roomno argument is sent under the key "roomname" here, while GetOnlineOderList
            // sends it as "roomno".
            pairs.Add("roomname", roomno);
            pairs.Add("billno", billno);
            pairs.Add("cond", cond);
            pairs.Add("quick", "2");
            pairs.Add("pagesize", pagesize.ToString());
            pairs.Add("page", currentpage.ToString());
            pairs.Add("is_page", "1");
            pairs.Add("field", "billdate");
            pairs.Add("type", "desc");
            // orderflag is passed as given; by the parameter's doc, 1 asks for every bill.
            pairs.Add("getallorder", orderflag);
            // The machine number comes from CommBusiness.MachNo at call time, so the query is tied
            // to the current machine.
            pairs.Add("machno", CommBusiness.MachNo);

            // This call uses the loading variant with a message text and 30 as extra arguments,
            // unlike the plain requests elsewhere in this class.
            var res = ClientSynBusiness.ZMHttpRequestLoading(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/daysum/findBusinessStatementDetail", pairs, "查询账单中", 30);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            // Success checks and result shaping match GetOnlineOderList: the rows come from
            // data.list and the whole data object is returned as t_salemasterdata.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0" && jobjRetCode["data"]["list"] != null)
            {
                isSuccess = true;
                var saleMasterDtos = JsonConvert.DeserializeObject<ObservableCollection<t_sale_masterDto>>(jobjRetCode["data"]["list"].ToString());
                var t_salemasterdata = JsonConvert.DeserializeObject<t_salemasterdata>(jobjRetCode["data"].ToString());

                return new BusinessResult(isSuccess, "", saleMasterDtos, t_salemasterdata);
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion

        #region 订单详情（需要mac机号）
        /// <summary>
        /// 订单详情（需要mac机号）
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        public BusinessResult GetOrderDetail(string saleid)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("saleid", saleid);

            // Same endpoint, form and parsing as GetOnlineOderDetails, so both methods return
            // equivalent results for the same saleid.
            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/order/getMallOrderDetailed", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0" && jobjRetCode["data"] != null)
            {
                isSuccess = true;
                t_sale_masterDto t_sale_masterDto = new t_sale_masterDto();
                if (jobjRetCode["data"]["productlist"] != null)
                {
                    var saleProductDtos = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jobjRetCode["data"]["productlist"].ToString());
                    t_sale_masterDto.SaleProductDtos = saleProductDtos;
                }
                if (jobjRetCode["data"]["projectlist"] != null)
                {
                    var saleProjectDtos = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jobjRetCode["data"]["projectlist"].ToString());
                    t_sale_masterDto.SaleProjectDtos = saleProjectDtos;
                }
                if (jobjRetCode["data"]["paywaylist"] != null)
                {
                    var salePaywayDtos = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jobjRetCode["data"]["paywaylist"].ToString());
                    t_sale_masterDto.SalePaywayDtos = salePaywayDtos;
                }
                if (jobjRetCode["data"]["servicelist"] != null)
                {
                    var saleServiceDtos = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jobjRetCode["data"]["servicelist"].ToString());
                    t_sale_masterDto.SaleServiceDtos = saleServiceDtos;
                }

                return new BusinessResult(isSuccess, "", t_sale_masterDto);
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion

        #region 订单退款
        /// <summary>
        /// 订单退款
        /// </summary>
        /// <param name="saleid">销售ID</param>
        /// <returns></returns>
        public BusinessResult OrderRetPay(string saleid)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("saleid", saleid);

            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sale/retPay", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            // Only retcode is checked. Any data in the reply is ignored, and a success carries no
            // payload.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, ""); ;
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion

        #region 订单续刷卡
        /// <summary>
        /// 订单续刷卡
        /// </summary>
        /// <param name="saleid">销售ID</param>
        /// <param name="payment">付款方式代码</param>
        /// <returns></returns>
        public BusinessResult OrderNewPay(string saleid, List<t_sale_paywayDto> salePaywayList, string changeamt, string payment)
        {
            bool isSuccess = false;
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("saleid", saleid);
            // changeamt and payment are sent exactly as given; no formatting or validation happens
            // here.
            pairs.Add("changeamt", changeamt);
            pairs.Add("payment", payment);
            // The payment lines travel as one JSON string in the t_sale_payway form field, not as
            // separate fields.
            pairs.Add("t_sale_payway", JsonConvert.SerializeObject(salePaywayList));

            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/sale/newPay", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, ""); ;
            }
            else if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
            {
                var msg = jobjRetCode["retmsg"].ToString();
                return new BusinessResult(isSuccess, msg);
            }

            return new BusinessResult();
        }
        #endregion


        #region 查询日结
        /// <summary>
        /// 查询日结近期记录
        /// </summary>
        /// <param name="startdatetime"></param>
        /// <param name="enddatetime"></param>
        /// <returns></returns>
        public BusinessResult GetReport(string startdatetime, string enddatetime)
        {
            bool isSuccess = false;

            Dictionary<string, string> pairs = new Dictionary<string, string>();
            // The start and end strings are sent unchanged as logintime and logouttime. Unlike the
            // DateTime-based queries, no formatting is done here, so callers must supply the form
            // the server expects.
            pairs.Add("logintime", startdatetime);
            pairs.Add("logouttime", enddatetime);
            pairs.Add("machno", CommBusiness.MachNo);

            var res = ClientSynBusiness.ZMHttpRequest(ComBusinessLayer.BaseBusiness.Constants.SERVER_URL + "/cashrecon/dailyStatement", pairs);
            JObject jobjRetCode = (JObject)JsonConvert.DeserializeObject(res, ClientSynBusiness.JsonSeriSetting);
            // The reply's data is not read, so a caller learns only whether the request succeeded
            // or the server's message.
            if (jobjRetCode != null && jobjRetCode["retcode"].ToString() == "0")
            {
                isSuccess = true;
                return new BusinessResult(isSuccess, "");
            }
            else
            {
                if (jobjRetCode != null && jobjRetCode["retmsg"] != null)
                {
                    var msg = jobjRetCode["retmsg"].ToString();
                    return new BusinessResult(isSuccess, msg);
                }
            }

            return new BusinessResult();
        }
        #endregion

    }
}
