/*
 * Runs client-side stock queries and stock-adjustment submissions by posting a dictionary of
 * string form fields to paths under Constants.SERVER_URL through ClientSynBusiness, then unpacking
 * the JSON reply into a BusinessResult. Each remote method follows the same steps: build the field
 * dictionary, send it, parse the reply text into a JObject, let ClientSynBusiness.isSuccess decide
 * success, then read the payload under "data". Paged queries read "list", "total" and "sumdata"
 * inside "data", while the detail and counter-total lookups treat "data" itself as the array. The
 * three type-list methods make no request and return fixed id/name pairs, whose id 0 entry matches
 * the empty billtype sent by the filtered queries. The class holds no fields, so calls share no
 * state here and need no particular order.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Every call returns a BusinessResult and never throws. Any exception, including one raised
    /// after isSucceed was set true, resets isSucceed to false and puts ex.Message in the result.
    /// An empty or whitespace response leaves isSucceed false with an empty message.
    /// </summary>
    public class ApiStockBusiness : IApiStockBusiness
    {
        /// <summary>
        /// Fetches every container in one unpaged request ("is_page" set to "0") through plain
        /// ZMHttpRequest rather than the loading variant the other calls use. The result carries
        /// only the list, with no total or sum.
        /// </summary>
        public BusinessResult GetContainerList()
        {
            bool isSucceed = false;
            string result = "";
            // The list starts empty rather than null, so a success reply whose data is missing,
            // "{}" or has no list still hands the caller an empty list.
            List<t_bi_counterDto> list = new List<t_bi_counterDto>();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("is_page", "0");
                string jsonstr = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/container/findList", data);
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    // The untyped DeserializeObject returns a JArray or a primitive for a reply
                    // that is not a JSON object, and the cast then throws InvalidCastException,
                    // which the catch turns into a failed result.
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        // The "{}" test relies on JToken.ToString() rendering an empty object as
                        // exactly "{}"; an explicit JSON null renders as an empty string and is
                        // stopped by the whitespace check instead.
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            // The data token is turned back into text and parsed again with the
                            // shared settings, so "data" must be a JSON object here; an array
                            // throws on the cast.
                            JObject joDataObject = (JObject)JsonConvert.DeserializeObject(joObject["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (joDataObject["list"] != null && !string.IsNullOrWhiteSpace(joDataObject["list"].ToString()))
                            {
                                // The list is deserialized with Json.NET's default settings, not
                                // ClientSynBusiness.JsonSeriSetting, so any options in that shared
                                // setting do not apply to the items.
                                list = JsonConvert.DeserializeObject<List<t_bi_counterDto>>(joDataObject["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // A missing "retmsg" makes the indexer return null and ToString() throw
                        // NullReferenceException, so the caller then gets that exception's message
                        // instead of a server message.
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result, list);
        }
        /// <summary>
        /// Paged query of product stock per counter: queryModel.typeid goes out as "counterid" and
        /// queryModel.code as "cond", along with the page number and page size as given. The result
        /// carries the page of rows, the overall row count and the summary block.
        /// </summary>
        public BusinessResult GetStockList(queryConditionDto queryModel, int page, int pagesize)
        {
            bool isSucceed = false;
            string result = "";
            int total = 0;
            List<StockProductCounterDetailDto> list = new List<StockProductCounterDetailDto>();
            // A fresh SumModel is the default, so the caller gets a non-null object when the reply
            // has no "sumdata".
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("counterid", queryModel.typeid);
                data.Add("typecode", queryModel.typecode);
                data.Add("cond", queryModel.code);
                data.Add("is_page", "1");
                data.Add("page", page.ToString());
                data.Add("pagesize", pagesize.ToString());
                // The third argument is the text handed to ZMHttpRequestLoading alongside the
                // request; every later query passes its own text the same way.
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockproduct/getProductCounterDetail", data, "查询库存中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            JObject joDataObject = (JObject)JsonConvert.DeserializeObject(joObject["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (joDataObject["list"] != null && !string.IsNullOrWhiteSpace(joDataObject["list"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<StockProductCounterDetailDto>>(joDataObject["list"].ToString());
                            }
                            if (joDataObject["total"] != null && !string.IsNullOrWhiteSpace(joDataObject["total"].ToString()))
                            {
                                // Convert.ToInt32 works on the JValue: a JSON number 25 or a
                                // string "25" both give 25, while non-numeric text throws
                                // FormatException and fails the whole call, discarding the list
                                // already read.
                                total = Convert.ToInt32(joDataObject["total"]);
                            }
                            if (joDataObject["sumdata"] != null && !string.IsNullOrWhiteSpace(joDataObject["sumdata"].ToString()))
                            {
                                // "sumdata" is read only when present and non-blank; otherwise the
                                // default SumModel from above is returned.
                                sum = JsonConvert.DeserializeObject<SumModel>(joDataObject["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result, total, sum, list);
        }
        /// <summary>
        /// Builds a fixed list with no request. Each entry is an anonymous object with id and name
        /// properties; because the list is typed List&lt;object&gt;, those properties are reachable
        /// only by reflection, data binding or dynamic. The ids 0, 1, 5, 3 are returned in
        /// insertion order, not sorted.
        /// </summary>
        public List<object> GetStockInTypeList()
        {
            List<object> list = new List<object>();
            list.Add(new { id = 0, name = "全部类型" });
            list.Add(new { id = 1, name = "货柜调拔" });
            list.Add(new { id = 5, name = "采购入库" });
            list.Add(new { id = 3, name = "其它入库" });
            return list;
        }
        /// <summary>
        /// Same shape as the in-type list, with ids 0, 1, 2 and 4 in that order.
        /// </summary>
        public List<object> GetStockOutTypeList()
        {
            List<object> list = new List<object>();
            list.Add(new { id = 0, name = "全部类型" });
            list.Add(new { id = 1, name = "货柜调拔" });
            list.Add(new { id = 2, name = "报损出库" });
            list.Add(new { id = 4, name = "其它出库" });
            return list;
        }
        /// <summary>
        /// Returns ids 1 to 4, and with withAll true (the default) puts the id 0 entry first, so
        /// the order then matches the other two type lists.
        /// </summary>
        public List<object> GetStockAdjustTypeList(bool withAll=true)
        {
            List<object> list = new List<object>();
            list.Add(new { id = 1, name = "货柜调拨" });
            list.Add(new { id = 2, name = "报损出库" });
            list.Add(new { id = 3, name = "其它入库" });
            list.Add(new { id = 4, name = "其它出库" });
            if (withAll)
            {
                // Insert at index 0 rather than Add so the id 0 entry heads the list; withAll
                // false leaves just the four adjust types.
                list.Insert(0, new { id = 0, name = "全部类型" });
            }
            return list;
        }
        /// <summary>
        /// Paged query of receipt records for one product within the date range and bill type in
        /// queryModel. It shares the endpoint with GetStockOutDetailList and differs from it only
        /// by "outflag" and the loading text.
        /// </summary>
        public BusinessResult GetStockInDetailList(queryConditionDto queryModel, string productid, int page, int pagesize)
        {
            bool isSucceed = false;
            string result = "";
            int total = 0;
            List<StockInOutDetailDto> list = new List<StockInOutDetailDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("productid", productid);
                // "outflag" is the only field that tells the shared endpoint to return receipts
                // ("-1") rather than issues ("1").
                data.Add("outflag", "-1");
                // Type 0 is sent as an empty billtype, matching the id 0 entry of the type lists;
                // any other type goes as its number, so type 5 sends "5".
                data.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                // The hour, minute and second of startTime and endTime are ignored: the start is
                // fixed at 00:00:00 of its day and the end at 23:59:59 of its day, so both end
                // days are covered in full.
                data.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                data.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));
                data.Add("is_page", "1");
                data.Add("page", page.ToString());
                data.Add("pagesize", pagesize.ToString());
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockproduct/getInventoryIssueReceipt", data, "查询入库记录中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            JObject joDataObject = (JObject)JsonConvert.DeserializeObject(joObject["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (joDataObject["list"] != null && !string.IsNullOrWhiteSpace(joDataObject["list"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<StockInOutDetailDto>>(joDataObject["list"].ToString());
                            }
                            if (joDataObject["total"] != null && !string.IsNullOrWhiteSpace(joDataObject["total"].ToString()))
                            {
                                total = Convert.ToInt32(joDataObject["total"]);
                            }
                            if (joDataObject["sumdata"] != null && !string.IsNullOrWhiteSpace(joDataObject["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(joDataObject["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result, total, sum, list);
        }
        /// <summary>
        /// Paged query of issue records for one product, built exactly like GetStockInDetailList
        /// except that "outflag" is "1".
        /// </summary>
        public BusinessResult GetStockOutDetailList(queryConditionDto queryModel, string productid, int page, int pagesize)
        {
            bool isSucceed = false;
            string result = "";
            int total = 0;
            List<StockInOutDetailDto> list = new List<StockInOutDetailDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("productid", productid);
                data.Add("outflag", "1");
                data.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                data.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                data.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));
                data.Add("is_page", "1");
                data.Add("page", page.ToString());
                data.Add("pagesize", pagesize.ToString());
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockproduct/getInventoryIssueReceipt", data, "查询出库记录中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            JObject joDataObject = (JObject)JsonConvert.DeserializeObject(joObject["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (joDataObject["list"] != null && !string.IsNullOrWhiteSpace(joDataObject["list"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<StockInOutDetailDto>>(joDataObject["list"].ToString());
                            }
                            if (joDataObject["total"] != null && !string.IsNullOrWhiteSpace(joDataObject["total"].ToString()))
                            {
                                total = Convert.ToInt32(joDataObject["total"]);
                            }
                            if (joDataObject["sumdata"] != null && !string.IsNullOrWhiteSpace(joDataObject["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(joDataObject["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result, total, sum, list);
        }
        /// <summary>
        /// Paged query of stock-adjustment bills, filtered by queryModel.billNo, the bill type (0
        /// meaning no filter) and the whole-day date range from startTime to endTime. The rows come
        /// back as adjustment master records, together with the total count and summary.
        /// </summary>
        public BusinessResult GetStockAdjustList(queryConditionDto queryModel, int page, int pagesize)
        {
            bool isSucceed = false;
            string result = "";
            int total = 0;
            List<t_kc_modify_masterDto> list = new List<t_kc_modify_masterDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("billno", queryModel.billNo);
                data.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                data.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                data.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));
                data.Add("is_page", "1");
                data.Add("page", page.ToString());
                data.Add("pagesize", pagesize.ToString());
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockadjust/getStockAdjustList", data, "查询库存调整中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            JObject joDataObject = (JObject)JsonConvert.DeserializeObject(joObject["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (joDataObject["list"] != null && !string.IsNullOrWhiteSpace(joDataObject["list"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<t_kc_modify_masterDto>>(joDataObject["list"].ToString());
                            }
                            if (joDataObject["total"] != null && !string.IsNullOrWhiteSpace(joDataObject["total"].ToString()))
                            {
                                total = Convert.ToInt32(joDataObject["total"]);
                            }
                            if (joDataObject["sumdata"] != null && !string.IsNullOrWhiteSpace(joDataObject["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(joDataObject["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result, total, sum, list);
        }
        /// <summary>
        /// Loads the detail lines of one adjustment bill, identified by the bsid and billid of the
        /// given master. Unlike the paged queries, the reply's "data" is the array of lines itself,
        /// not an object holding a list.
        /// </summary>
        public BusinessResult GetStockAdjustDetail(t_kc_modify_masterDto master)
        {
            bool isSucceed = false;
            string result = "";
            List<t_kc_modify_detailDto> list = new List<t_kc_modify_detailDto>();

            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                // A null master throws NullReferenceException here, which the catch turns into a
                // failed result.
                data.Add("bsid", master.bsid.ToString());
                data.Add("billid", master.billid);
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockadjust/getBillnoInfoByBsid", data, "查询库存调整商品中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            // "data" is deserialized directly as a list; if it is a non-empty JSON
                            // object rather than an array, Json.NET throws and the call fails.
                            list = JsonConvert.DeserializeObject<List<t_kc_modify_detailDto>>(joObject["data"].ToString());
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }


            return new BusinessResult(isSucceed, result, list);
        }

        /// <summary>
        /// Submits a new stock adjustment: the master's header fields go as separate form fields
        /// and the detail lines as one JSON string. The result holds only the success flag and
        /// message, since nothing is read from the reply's "data".
        /// </summary>
        public BusinessResult StockAdjustNew(t_kc_modify_masterDto master, List<t_kc_modify_detailDto> detailList)
        {
            bool isSucceed = false;
            string result = "";
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("bsid", master.bsid.ToString());
                data.Add("billtype", master.billtype.ToString());

                data.Add("adjustcounterid", master.adjustcounterid);
                data.Add("adjustcountername", master.adjustcountername);
                data.Add("incounterid", master.incounterid);
                data.Add("incountername", master.incountername);
                data.Add("outcounterid", master.outcounterid);
                data.Add("outcountername", master.outcountername);

                data.Add("createid", master.createid);
                data.Add("createname", master.createname);
                data.Add("handlerid", master.handlerid);
                data.Add("handlername", master.handlername);

                data.Add("memo", master.memo);
                // detailList is serialized with Json.NET's default settings; a null list is sent
                // as the text "null" rather than throwing.
                data.Add("detaillist", JsonConvert.SerializeObject(detailList));
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockadjust/addStockAdjust", data, "新增库存调整中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }
            return new BusinessResult(isSucceed, result);
        }
        /// <summary>
        /// Asks for the current counter stock of several products at once for the counters named in
        /// master, returning one detail line per row the server sends.
        /// </summary>
        public BusinessResult GetCounterTotalByProduct(t_kc_modify_masterDto master, List<t_bi_productDto> prodlist)
        {
            bool isSucceed = false;
            string result = "";
            List<t_kc_modify_detailDto> list = new List<t_kc_modify_detailDto>();
            try
            {
                // The product ids are trimmed and joined with commas, so ids " A1 " and "B2" build
                // "A1,B2," and the trailing comma is cut next, leaving "A1,B2".
                string proids = "";
                foreach (t_bi_productDto model in prodlist)
                {
                    proids += model.productid.Trim() + ",";
                }
                // An empty prodlist leaves proids as "", so Substring gets length -1 and throws
                // ArgumentOutOfRangeException; the catch then returns failure with that
                // exception's message and no request is sent.
                proids = proids.Substring(0, proids.Length - 1);
                Dictionary<string, string> data = new Dictionary<string, string>();
                // This endpoint receives master.bsid under the key "storeid", not "bsid" as the
                // adjustment calls use.
                data.Add("storeid", master.bsid.ToString());
                data.Add("incounterid", master.incounterid);
                data.Add("outcounterid", master.outcounterid);
                data.Add("adjustcounterid", master.adjustcounterid);
                data.Add("proids", proids);
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "//stockproduct/getCounterTotalByProduct", data, "查询货柜库存中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            // Like GetStockAdjustDetail, "data" is the array itself and is read
                            // straight into detail lines.
                            list = JsonConvert.DeserializeObject<List<t_kc_modify_detailDto>>(joObject["data"].ToString());
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }


            return new BusinessResult(isSucceed, result, list);
        }

        /// <summary>
        /// Fetches one product's stock totals per counter; "data" is the array itself and is read
        /// straight into a counterDto list.
        /// </summary>
        public BusinessResult GetProductStockList(string productid)
        {
            bool isSucceed = false;
            string result = "";
            List<counterDto> list = new List<counterDto>();


            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("productid", productid);
                string jsonstr = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/stockproduct/getProductCounterTotal", data, "查询库存调整商品中，请稍后......");
                if (!string.IsNullOrWhiteSpace(jsonstr))
                {
                    JObject joObject = (JObject)JsonConvert.DeserializeObject(jsonstr, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(joObject))
                    {
                        isSucceed = true;
                        if (joObject["data"] != null && !string.IsNullOrWhiteSpace(joObject["data"].ToString())
                            && !joObject["data"].ToString().Equals("{}"))
                        {
                            list = JsonConvert.DeserializeObject<List<counterDto>>(joObject["data"].ToString());
                        }
                    }
                    else
                    {
                        result = joObject["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                isSucceed = false;
                result = ex.Message;
            }


            return new BusinessResult(isSucceed, result, list);
        }
    }
}
