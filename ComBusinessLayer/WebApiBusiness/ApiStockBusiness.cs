/*
 * Wraps the stock-related server endpoints for the client: counters, product stock, in/out
 * records, adjustment bills, and creating a new adjustment. Each query method builds a dictionary
 * of form fields, posts it through ClientSynBusiness to a path under Constants.SERVER_URL, and
 * parses the JSON reply with Json.NET. A reply is unwrapped as an envelope that
 * ClientSynBusiness.isSuccess judges, whose "data" holds either an object with list/total/sumdata
 * or a bare array. Every outcome, including exceptions, is folded into a BusinessResult rather
 * than thrown. The type-list methods build fixed id/name lists whose ids line up with the billtype
 * codes the queries send.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Holds no fields, so instances share no state and the methods can be called in any order.
    /// Each call builds its own dictionary and result variables.
    /// </summary>
    public class ApiStockBusiness : IApiStockBusiness
    {
        #region 库存
        /// <summary>
        /// 获取货柜列表
        /// </summary>
        /// <returns></returns>
        public BusinessResult GetContainerList()
        {
            // The result starts as false, so an empty reply or any exception ends as a failure
            // unless the success branch runs.
            bool result = false;
            string msg = "";

            // The list is created up front so callers get an empty list, not null, when the server
            // sends no data or the call fails.
            List<t_bi_counterDto> list = new List<t_bi_counterDto>();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Only this call sends is_page as "0" and sends no page or pagesize. It also uses
                // ZMHttpRequest instead of the ZMHttpRequestLoading variant the other queries use.
                dic.Add("is_page", "0");
                string input = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + @"/container/findList", dic);
                // A null or whitespace reply skips all parsing, so the method returns result false
                // with an empty message and an empty list.
                if (!string.IsNullOrWhiteSpace(input))
                {
                    // Malformed JSON throws inside Json.NET. Valid JSON that is not an object,
                    // such as an array, fails the JObject cast. Both cases land in the catch
                    // below.
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    // Success is decided by the envelope alone. The result becomes true even if
                    // the "data" part turns out to be absent or empty.
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        // Three cases leave the empty list in place while still reporting success:
                        // "data" missing, "data" rendering as blank text, or "data" being the
                        // literal empty object "{}".
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            // The "data" token is turned back into text and parsed again into a
                            // JObject. It is then expected to carry the rows under "list".
                            JObject retval = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (retval["list"] != null && !string.IsNullOrWhiteSpace(retval["list"].ToString()))
                            {
                                list = JsonConvert.DeserializeObject<List<t_bi_counterDto>>(retval["list"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // If the failure reply has no "retmsg", calling ToString on the null token
                        // throws. The catch then replaces the message with the exception text.
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the request, the HTTP call or parsing ends here. The
                // failure flag and the exception's message go back to the caller instead of
                // propagating.
                result = false;
                msg = ex.Message;
            }
            // This uses the three-argument BusinessResult form with no total or summary, because
            // this list is not paged.
            return new BusinessResult(result, msg, list);
        }

        /// <summary>
        /// 商品进销存
        /// </summary>
        /// <param name="queryModel">查询条件</param>
        /// <param name="page">页码</param>
        /// <param name="pagesize">页长</param>
        /// <returns></returns>
        public BusinessResult GetStockList(queryConditionDto queryModel, int page, int pagesize)
        {
            bool result = false;
            string msg = "";
            // total stays 0 and sum stays a default SumModel when the server omits them. A caller
            // therefore always gets non-null values.
            int total = 0;

            List<StockProductCounterDetailDto> list = new List<StockProductCounterDetailDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The query model's fields go out under different key names: typeid as
                // "counterid", typecode as "typecode", and code as "cond".
                dic.Add("counterid", queryModel.typeid);
                dic.Add("typecode", queryModel.typecode);
                dic.Add("cond", queryModel.code);
                // is_page "1" asks for paging. page and pagesize are sent as the caller passed
                // them, with no range check here.
                dic.Add("is_page", "1");
                dic.Add("page", page.ToString());
                dic.Add("pagesize", pagesize.ToString());

                // The third argument is the wait text ("querying stock, please wait") given to the
                // loading variant of the request.
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockproduct/getProductCounterDetail", dic, "查询库存中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            JObject retval = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (retval["list"] != null && !string.IsNullOrWhiteSpace(retval["list"].ToString()))
                            {
                                // list, total and sumdata are read independently, so a reply
                                // missing one of them still fills the others.
                                list = JsonConvert.DeserializeObject<List<StockProductCounterDetailDto>>(retval["list"].ToString());
                            }
                            if (retval["total"] != null && !string.IsNullOrWhiteSpace(retval["total"].ToString()))
                            {
                                // Convert.ToInt32 goes through the token's conversion. A
                                // non-numeric total throws, and the catch turns result to false
                                // while the list already assigned above is still returned.
                                total = Convert.ToInt32(retval["total"]);
                            }
                            if (retval["sumdata"] != null && !string.IsNullOrWhiteSpace(retval["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(retval["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }
            // The five-argument BusinessResult carries the page rows, the server's overall row
            // count and the summary totals together.
            return new BusinessResult(result, msg, total, sum, list);
        }

        /// <summary>
        /// 获取库存单据类型列表（入库）
        /// </summary>
        /// <returns></returns>
        public List<object> GetStockInTypeList()
        {
            // Builds anonymous id/name pairs for a selector. Id 0 stands for all types, and the
            // detail queries turn type 0 into an empty billtype.
            List<object> lst = new List<object>();
            lst.Add(new { id = 0, name = "全部类型" });
            // The entries are in display order, not id order: 0, 1, 5, 3. Id 1 appears in both the
            // in and out lists.
            lst.Add(new { id = 1, name = "货柜调拔" });
            lst.Add(new { id = 5, name = "采购入库" });
            lst.Add(new { id = 3, name = "其它入库" });

            return lst;
        }

        /// <summary>
        /// 获取库存单据类型列表（出库）
        /// </summary>
        /// <returns></returns>
        public List<object> GetStockOutTypeList()
        {
            List<object> lst = new List<object>();
            // The outbound list uses ids 0, 1, 2 and 4. Ids 2 and 4 also appear in the adjustment
            // list below.
            lst.Add(new { id = 0, name = "全部类型" });
            lst.Add(new { id = 1, name = "货柜调拔" });
            lst.Add(new { id = 2, name = "报损出库" });
            lst.Add(new { id = 4, name = "其它出库" });

            return lst;
        }

        /// <summary>
        /// 获取库存单据类型列表（调整）
        /// </summary>
        /// <returns></returns>
        public List<object> GetStockAdjustTypeList(bool withAll = true)
        {
            List<object> lst = new List<object>();
            // The four adjustment types are added first in id order 1 to 4, without the all-types
            // entry.
            lst.Add(new { id = 1, name = "货柜调拨" });
            lst.Add(new { id = 2, name = "报损出库" });
            lst.Add(new { id = 3, name = "其它入库" });
            lst.Add(new { id = 4, name = "其它出库" });
            // With withAll true, the id 0 entry is inserted at index 0, so it appears first and
            // the list has five entries. With false, only the four real types are returned.
            if(withAll)
                lst.Insert(0, new { id = 0, name = "全部类型" });
            return lst;
        }

        /// <summary>
        /// 获取库存商品明细（入库）
        /// </summary>
        /// <param name="queryModel">查询条件</param>
        /// <param name="productid">商品id</param>
        /// <param name="page">页码</param>
        /// <param name="pagesize">页长</param>
        /// <returns></returns>
        public BusinessResult GetStockInDetailList(queryConditionDto queryModel, string productid, int page, int pagesize)
        {
            bool result = false;
            string msg = "";
            int total = 0;

            List<StockInOutDetailDto> list = new List<StockInOutDetailDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // productid is sent as given. A null value is not checked here.
                dic.Add("productid", productid);
                // outflag "-1" marks this as the inbound query. The outbound method posts to the
                // same endpoint with outflag "1".
                dic.Add("outflag", "-1");
                // A type of 0 is sent as an empty string, not "0". Any other value is sent as its
                // number, so type 5 becomes "5".
                dic.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                // The formats keep only the date part and fix the times. A start at 15:30 on some
                // day becomes that day at 00:00:00, and the end becomes its day at 23:59:59, so
                // both whole days are covered.
                dic.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                dic.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));

                dic.Add("is_page", "1");
                dic.Add("page", page.ToString());
                dic.Add("pagesize", pagesize.ToString());

                // The endpoint is shared with GetStockOutDetailList. Only outflag and the wait
                // text differ between the two calls.
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockproduct/getInventoryIssueReceipt", dic, "查询入库记录中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            JObject retval = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (retval["list"] != null && !string.IsNullOrWhiteSpace(retval["list"].ToString()))
                            {
                                // Rows deserialize into StockInOutDetailDto, the same row type the
                                // outbound query uses.
                                list = JsonConvert.DeserializeObject<List<StockInOutDetailDto>>(retval["list"].ToString());
                            }
                            if (retval["total"] != null && !string.IsNullOrWhiteSpace(retval["total"].ToString()))
                            {
                                // As in GetStockList, a total that cannot be converted sends
                                // control to the catch, keeping any rows already assigned.
                                total = Convert.ToInt32(retval["total"]);
                            }
                            if (retval["sumdata"] != null && !string.IsNullOrWhiteSpace(retval["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(retval["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }
            // The result carries the page rows, the total row count and the summary, built the
            // same way as in GetStockList.
            return new BusinessResult(result, msg, total, sum, list);
        }

        /// <summary>
        /// 获取库存商品明细（出库）
        /// </summary>
        /// <param name="queryModel">查询条件</param>
        /// <param name="productid">商品id</param>
        /// <param name="page">页码</param>
        /// <param name="pagesize">页长</param>
        /// <returns></returns>
        public BusinessResult GetStockOutDetailList(queryConditionDto queryModel, string productid, int page, int pagesize)
        {
            bool result = false;
            string msg = "";
            int total = 0;

            List<StockInOutDetailDto> list = new List<StockInOutDetailDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("productid", productid);
                // outflag "1" selects outbound records on the shared endpoint. The inbound method
                // sends "-1".
                dic.Add("outflag", "1");
                // This uses the same rule as the inbound query: type 0 becomes an empty billtype,
                // and any other type is sent as its number.
                dic.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                dic.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                // The end date is pushed to 23:59:59 of its day, so records from the last selected
                // day are included.
                dic.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));
                dic.Add("is_page", "1");
                dic.Add("page", page.ToString());
                dic.Add("pagesize", pagesize.ToString());
                // The request goes to the same getInventoryIssueReceipt endpoint as the inbound
                // query.
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockproduct/getInventoryIssueReceipt", dic, "查询出库记录中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            JObject retval = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (retval["list"] != null && !string.IsNullOrWhiteSpace(retval["list"].ToString()))
                            {
                                // Rows deserialize into the same StockInOutDetailDto used for
                                // inbound records.
                                list = JsonConvert.DeserializeObject<List<StockInOutDetailDto>>(retval["list"].ToString());
                            }
                            if (retval["total"] != null && !string.IsNullOrWhiteSpace(retval["total"].ToString()))
                            {
                                total = Convert.ToInt32(retval["total"]);
                            }
                            if (retval["sumdata"] != null && !string.IsNullOrWhiteSpace(retval["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(retval["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }
            // The result has the same shape as the inbound query.
            return new BusinessResult(result, msg, total, sum, list);
        }

        /// <summary>
        /// 获取库存调拨单据列表
        /// </summary>
        /// <param name="queryModel">查询条件</param>
        /// <param name="page">页码</param>
        /// <param name="pagesize">页长</param>
        /// <returns></returns>
        public BusinessResult GetStockAdjustList(queryConditionDto queryModel, int page, int pagesize)
        {
            bool result = false;
            string msg = "";
            int total = 0;

            List<t_kc_modify_masterDto> list = new List<t_kc_modify_masterDto>();
            SumModel sum = new SumModel();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Adjustment bills are filtered by bill number, bill type and date range, with no
                // product or outflag field.
                dic.Add("billno", queryModel.billNo);
                // The billtype codes match the ids from GetStockAdjustTypeList. Id 0, the
                // all-types entry, is sent as an empty string.
                dic.Add("billtype", queryModel.type == 0 ? "" : queryModel.type.ToString());
                dic.Add("startdate", queryModel.startTime.ToString("yyyy-MM-dd 00:00:00"));
                dic.Add("enddate", queryModel.endTime.ToString("yyyy-MM-dd 23:59:59"));
                dic.Add("is_page", "1");
                dic.Add("page", page.ToString());
                dic.Add("pagesize", pagesize.ToString());
                // This list endpoint sits under /stockadjust, unlike the stock and in/out queries,
                // which sit under /stockproduct.
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockadjust/getStockAdjustList", dic, "查询库存调整中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            JObject retval = (JObject)JsonConvert.DeserializeObject(jsonObj["data"].ToString(), ClientSynBusiness.JsonSeriSetting);
                            if (retval["list"] != null && !string.IsNullOrWhiteSpace(retval["list"].ToString()))
                            {
                                // Each row is a bill master (t_kc_modify_masterDto). Such a row
                                // can be passed to GetStockAdjustDetail to load its lines.
                                list = JsonConvert.DeserializeObject<List<t_kc_modify_masterDto>>(retval["list"].ToString());
                            }
                            if (retval["total"] != null && !string.IsNullOrWhiteSpace(retval["total"].ToString()))
                            {
                                total = Convert.ToInt32(retval["total"]);
                            }
                            if (retval["sumdata"] != null && !string.IsNullOrWhiteSpace(retval["sumdata"].ToString()))
                            {
                                sum = JsonConvert.DeserializeObject<SumModel>(retval["sumdata"].ToString());
                            }
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }
            // The result has the same paged shape as the other paged queries: rows, total count
            // and summary.
            return new BusinessResult(result, msg, total, sum, list);
        }

        /// <summary>
        /// 获取库存调整明细
        /// </summary>
        /// <param name="master">库存调整单据</param>
        /// <returns></returns>
        public BusinessResult GetStockAdjustDetail(t_kc_modify_masterDto master)
        {
            bool result = false;
            string msg = "";
            List<t_kc_modify_detailDto> list = new List<t_kc_modify_detailDto>();

            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The bill is identified by its bsid (sent as text) together with its billid, both
                // read from the master row.
                dic.Add("bsid", master.bsid.ToString());
                dic.Add("billid", master.billid);
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockadjust/getBillnoInfoByBsid", dic, "查询库存调整商品中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            // Here "data" is the row array itself, not an object with "list".
                            // There is therefore no second parse and no total or summary.
                            list = JsonConvert.DeserializeObject<List<t_kc_modify_detailDto>>(jsonObj["data"].ToString());
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }

            // This uses the three-argument result, since bill lines are not paged.
            return new BusinessResult(result, msg, list);
        }

        /// <summary>
        /// 新增库存调拨
        /// </summary>
        /// <param name="master">库存调拨单据</param>
        /// <param name="detailList">库存调拨明细</param>
        /// <returns></returns>
        public BusinessResult StockAdjustNew(t_kc_modify_masterDto master, List<t_kc_modify_detailDto> detailList)
        {
            bool result = false;
            string msg = "";

            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Master fields are copied one by one into form fields. bsid and billtype are
                // numbers turned into text, and the rest are passed as they are.
                dic.Add("bsid", master.bsid.ToString());
                dic.Add("billtype", master.billtype.ToString());
                dic.Add("adjustcounterid", master.adjustcounterid);
                dic.Add("adjustcountername", master.adjustcountername);
                dic.Add("incounterid", master.incounterid);
                dic.Add("incountername", master.incountername);
                dic.Add("outcounterid", master.outcounterid);
                dic.Add("outcountername", master.outcountername);
                dic.Add("createid", master.createid);
                dic.Add("createname", master.createname);
                dic.Add("handlerid", master.handlerid);
                dic.Add("handlername", master.handlername);
                dic.Add("memo", master.memo);
                // All detail lines travel as a single field holding their JSON array text, not as
                // separate form fields.
                dic.Add("detaillist", JsonConvert.SerializeObject(detailList));

                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockadjust/addStockAdjust", dic,"新增库存调整中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    // Only the success flag matters here. Nothing from the reply's "data" is read.
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }
            // This uses the two-argument BusinessResult, with no payload, just success and
            // message.
            return new BusinessResult(result, msg);
        }

        /// <summary>
        /// 根据商品查询调拨单的相关货柜库存
        /// </summary>
        /// <param name="master">调拨单主表</param>
        /// <param name="prodlist">商品列表</param>
        /// <returns></returns>
        public BusinessResult GetCounterTotalByProduct(t_kc_modify_masterDto master, List<t_bi_productDto> prodlist)
        {
            bool result = false;
            string msg = "";
            List<t_kc_modify_detailDto> list = new List<t_kc_modify_detailDto>();

            try
            {
                // Builds one comma-separated string of product ids to send in a single request.
                string proids = "";
                foreach (t_bi_productDto prod in prodlist)
                {
                    // Each id is trimmed and followed by a comma. Products " A1 " and "B2" give
                    // "A1,B2," at this point.
                    proids += prod.productid.Trim() + ",";
                }
                // This drops the trailing comma, so "A1,B2," becomes "A1,B2". An empty prodlist
                // leaves "", and Substring(0, -1) throws, so the catch returns a failure before
                // any request is sent.
                proids = proids.Substring(0, proids.Length - 1);

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The master's bsid is sent under the key "storeid" here, while StockAdjustNew and
                // GetStockAdjustDetail send it as "bsid".
                dic.Add("storeid", master.bsid.ToString());
                dic.Add("incounterid", master.incounterid);
                dic.Add("outcounterid", master.outcounterid);
                // All three counter ids from the bill are sent, so the reply can cover the
                // inbound, outbound and adjusted counters together.
                dic.Add("adjustcounterid", master.adjustcounterid);
                dic.Add("proids", proids);
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"//stockproduct/getCounterTotalByProduct", dic, "查询货柜库存中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            // The reply's "data" array is read into the adjustment line type, so
                            // it can be merged into the bill's detail rows.
                            list = JsonConvert.DeserializeObject<List<t_kc_modify_detailDto>>(jsonObj["data"].ToString());                            
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }

            // This returns a list only, with no paging or totals.
            return new BusinessResult(result, msg, list);
        }

        /// <summary>
        /// 获取商品库存货柜列表
        /// </summary>
        /// <param name="productid">商品id</param>
        /// <returns></returns>
        public BusinessResult GetProductStockList(string productid)
        {
            bool result = false;
            string msg = "";
            List<counterDto> list = new List<counterDto>();

            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // productid is the only field sent, and there is no paging.
                dic.Add("productid", productid);
                string input = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + @"/stockproduct/getProductCounterTotal", dic, "查询库存调整商品中，请稍后......");
                if (!string.IsNullOrWhiteSpace(input))
                {
                    JObject jsonObj = (JObject)JsonConvert.DeserializeObject(input, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(jsonObj))
                    {
                        result = true;
                        if (jsonObj["data"] != null && !string.IsNullOrWhiteSpace(jsonObj["data"].ToString()) && !jsonObj["data"].ToString().Equals("{}"))
                        {
                            // "data" is the row array itself, read into counterDto entries, one
                            // per counter holding the product.
                            list = JsonConvert.DeserializeObject<List<counterDto>>(jsonObj["data"].ToString());
                        }
                    }
                    else
                    {
                        msg = jsonObj["retmsg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
            }

            // The three-argument result carries the counter list, or an empty list when there was
            // no data or the call failed.
            return new BusinessResult(result, msg, list);
        }
        #endregion
    }
}
