/*
 * Sends locally stored sale bills to a remote server and queries orders, order details, refunds,
 * payments and daily statements from it. Each method builds a string dictionary of form fields,
 * sends it to a path under Constants.SERVER_URL through the ClientSynBusiness request helpers,
 * parses the reply into a JObject and wraps the outcome in a BusinessResult. The query methods
 * follow one reply rule: retcode "0" means success with the payload under "data", otherwise a
 * present retmsg becomes the failure message, and with neither a default BusinessResult is
 * returned. Only the upload path touches local storage, through the shared orderBusiness field, to
 * read pending bills and write back their upload state.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiOrderBusiness : IApiOrderBusiness
    {
        #region 销售单上传
        /// <summary>
        /// Each ApiOrderBusiness creates its own OrderBusiness. Only UpLoadSaleInfo uses it, first
        /// to read the bills to send and then to write back which ids the server accepted or
        /// rejected.
        /// </summary>
        IOrderBusiness orderBusiness = new OrderBusiness();
        /// <summary>
        /// 上传本地销售单
        /// </summary>
        /// <param name="auto">true-自动处理(false-手动处理)</param>
        /// <returns></returns>
        public bool UpLoadSaleInfo(bool auto = true,string salebtnflag="",bool isloading=false)
        {
            //获取本地需要上传的单据
            List<UploadSaleBillModel> salelist = orderBusiness.GetUpLoadSaleInfo(auto);
            // An empty or null batch is logged and reported as success, so a caller polling for
            // uploads does not treat "nothing to do" as a failure.
            if (salelist == null || salelist.Count <= 0)
            {
                SeviceLayer.Log4NetService.NotesToFile("没有要上传的单据");
                return true;
            }
            // These two strings collect comma-separated ids from the per-bill replies. For
            // example, replies for bills A (ok), B (failed) and C (ok) give upsaleids "A,C" and
            // uploadfailids "B".
            string upsaleids = "";
            string uploadfailids = "";
            try
            {
                // The whole batch goes out as one JSON array in a single "data" field, so the
                // server answers for all bills in one reply.
                string strsaleinfo = JsonConvert.SerializeObject(salelist);

                Dictionary<string, string> paramSale = new Dictionary<string, string>();
                paramSale.Add("data", strsaleinfo);
                // The salebtnflag field is added only when the caller passes a non-blank value, so
                // a default call sends just "data".
                if (!string.IsNullOrWhiteSpace(salebtnflag))
                {
                    paramSale.Add("salebtnflag", salebtnflag);
                }
                
                string saleurl = Constants.SERVER_URL + "/sale/saleflow.do";
                // Payload and reply are logged only for batches of at most 10 bills, which keeps
                // large uploads from writing their full JSON to the log.
                if(salelist.Count<=10)
                {
                    SeviceLayer.Log4NetService.NotesToFile("上传单据开始:" + strsaleinfo);
                }
                string result = "";
                // isloading only chooses between the helper that shows the "uploading" message and
                // the plain one. Both receive the same URL, fields and the argument 60.
                if (isloading)
                {
                    result = ClientSynBusiness.ZMHttpRequestLoading(saleurl, paramSale,"单据上传中...",60);
                }
                else
                {
                    result = ClientSynBusiness.ZMHttpRequest(saleurl, paramSale,60);
                }
                if (salelist.Count <= 10)
                {
                    SeviceLayer.Log4NetService.NotesToFile("单据返回:" + result);
                }
                // A blank reply skips all parsing and falls through to the final return false,
                // leaving every bill's local state unchanged.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // The top-level reply is checked first. Only when it passes
                    // ClientSynBusiness.isSuccess are the per-bill results read.
                    JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result);
                    if (ClientSynBusiness.isSuccess(jsonRecords))
                    {
                        // "data" is expected to be an array of per-bill objects, each with its own
                        // status and the bill id under its own "data". Any other shape makes this
                        // cast throw, which the catch below turns into false.
                        JArray jsonSaleData = (JArray)jsonRecords["data"];
                        if (jsonSaleData != null)
                        {
                            foreach (JObject jo in jsonSaleData)
                            {
                                if (ClientSynBusiness.isSuccess(jo))
                                {
                                    // A bill counts as uploaded only when its own entry passes
                                    // isSuccess, even though the top-level reply already
                                    // succeeded.
                                    upsaleids += (upsaleids.Length == 0 ? "" : ",") + jo["data"].ToString();
                                }
                                else
                                {
                                    uploadfailids += (uploadfailids.Length == 0 ? "" : ",") + jo["data"].ToString();
                                }
                            }
                        }
                        //更新本地上传成功状态
                        if (upsaleids.Length > 0)
                        {
                            // Once at least one bill succeeded, the accepted ids are flagged as
                            // uploaded and any rejected ids are recorded through
                            // UpdateSaleMasterUpLoadNums. The method then returns true even for a
                            // partial result, e.g. 2 of 3 accepted.
                            orderBusiness.UpdateSaleMasterUpFlag(upsaleids);
                            if (uploadfailids.Length > 0)
                                orderBusiness.UpdateSaleMasterUpLoadNums(uploadfailids);
                            return true;
                        }
                        //更新本地上传失败状态
                        if (uploadfailids.Length > 0)
                        {
                            // Reached only when no bill succeeded, so the rejected ids are
                            // recorded and the call reports false.
                            orderBusiness.UpdateSaleMasterUpLoadNums(uploadfailids);
                            return false;
                        }
                    }
                    else
                    {
                        // A reply that parses but fails the top-level check is logged in full and
                        // no local state is changed.
                        SeviceLayer.Log4NetService.NotesToFile("上传单据失败 " + result);
                        return false;
                    }
                }
                // Also reached when the top-level reply succeeded but its array was missing or
                // empty, so no ids were collected on either side.
                return false;
            }
            catch (Exception ex)
            {
                // Any exception from serialization, the request helper, parsing or the local
                // updates ends here as false. Ids collected before the throw are not written back.
                SeviceLayer.Log4NetService.NotesToFile("上传单据异常 " + ex.Message);
                return false;
            }
        }
        #endregion

        #region 项目管理
        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="startdate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="roomno">房间号</param>
        /// <param name="billno">订单编号</param>
        /// <param name="cond">技师手牌</param>
        /// <param name="currentpage">页码</param>
        /// <param name="pagesize">单页数</param> 
        /// <returns></returns>
        public BusinessResult GetOnlineOderList(DateTime startdate, DateTime enddate, string roomno, string billno, string cond, int currentpage, int pagesize)
        {
            // Date bounds are sent in 24-hour form with seconds. Paging is always on (is_page
            // "1"), quick is fixed at "2", and results are always sorted by billdate descending.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("startdate", startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("roomno", roomno);
            param.Add("billno", billno);
            param.Add("cond", cond);
            param.Add("pagesize", pagesize.ToString());
            param.Add("page", currentpage.ToString());
            param.Add("is_page", "1");
            param.Add("quick", "2");
            param.Add("field", "billdate");
            param.Add("type", "desc");
            // This uses the plain request overload with no loading message and no explicit timeout
            // argument.
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/order/getMallOrderList", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            // Success needs retcode "0" and a non-null data.list. A reply whose "retcode" key is
            // absent fails here on the ToString call rather than falling through to retmsg.
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0" && jsonRecords["data"]["list"] != null)
            {
                issuccess = true;
                // The rows in data.list become the observable collection handed to the caller as
                // the result's first payload.
                ObservableCollection<t_sale_masterDto> salemasters = JsonConvert.DeserializeObject<ObservableCollection<t_sale_masterDto>>(jsonRecords["data"]["list"].ToString());
                // The same data object is deserialized a second time into t_salemasterdata, which
                // picks up the members stored next to list. It is passed as the second payload.
                t_salemasterdata salemasterdata = JsonConvert.DeserializeObject<t_salemasterdata>(jsonRecords["data"].ToString());
                return new BusinessResult(issuccess, "", salemasters, salemasterdata);
            }
            // When the success test fails, a retmsg from the server becomes the message with
            // issuccess still false.
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            // With no parsed reply or no retmsg, the caller gets BusinessResult's parameterless
            // form.
            return new BusinessResult();
        }

        /// <summary>
        /// 查询订单详细
        /// </summary>
        /// <param name="saleid">统一编码</param>
        /// <returns></returns>
        public BusinessResult GetOnlineOderDetails(string saleid)
        {
            // The details come from /order/getMallOrderDetailed. Only the four child lists are
            // filled onto a fresh t_sale_masterDto, and the master's own fields are not read from
            // the reply.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid", saleid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/order/getMallOrderDetailed", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0" && jsonRecords["data"] != null)
            {
                issuccess = true;
                t_sale_masterDto saleMaster = new t_sale_masterDto();
                // Each child list is optional. A missing key leaves that property at whatever the
                // new t_sale_masterDto starts with, so callers should expect an unfilled list for
                // absent sections.
                if (jsonRecords["data"]["productlist"] != null)
                {
                    List<t_sale_productDto> saleProducts = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jsonRecords["data"]["productlist"].ToString());
                    saleMaster.SaleProductDtos = saleProducts;
                }
                if (jsonRecords["data"]["projectlist"] != null)
                {
                    List<t_sale_projectDto> saleProject = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jsonRecords["data"]["projectlist"].ToString());
                    saleMaster.SaleProjectDtos = saleProject;
                }
                if (jsonRecords["data"]["paywaylist"] != null)
                {
                    List<t_sale_paywayDto> salePayways = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jsonRecords["data"]["paywaylist"].ToString());
                    saleMaster.SalePaywayDtos = salePayways;
                }
                if (jsonRecords["data"]["servicelist"] != null)
                {
                    List<t_sale_serviceDto> saleService = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jsonRecords["data"]["servicelist"].ToString());
                    saleMaster.SaleServiceDtos = saleService;
                }
                return new BusinessResult(issuccess, "", saleMaster);
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }
        #endregion

        public BusinessResult GetOderDetails(string saleid)
        {
            // This reads a sale from /sale/getSaleInfo, whose reply uses table-style keys
            // (t_sale_master, t_sale_product and so on) instead of the *list keys used by the
            // order-detail calls.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid", saleid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/getSaleInfo", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0"&&jsonRecords["data"]!=null)
            {
                issuccess = true;
                t_sale_masterDto saleMaster = new t_sale_masterDto();
                // The header is deserialized before the child lists are attached. If it were done
                // after, the lists would sit on the discarded empty object. Without a
                // t_sale_master key, the lists go onto an empty master.
                if (jsonRecords["data"]["t_sale_master"] != null)
                {
                    saleMaster = JsonConvert.DeserializeObject<t_sale_masterDto>(jsonRecords["data"]["t_sale_master"].ToString());
                }
                if (jsonRecords["data"]["t_sale_product"] != null)
                {
                    List<t_sale_productDto> saleProducts = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jsonRecords["data"]["t_sale_product"].ToString());
                    saleMaster.SaleProductDtos = saleProducts;
                }
                if (jsonRecords["data"]["t_sale_project"] != null)
                {
                    List<t_sale_projectDto> saleProject = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jsonRecords["data"]["t_sale_project"].ToString());
                    saleMaster.SaleProjectDtos = saleProject;
                }
                if (jsonRecords["data"]["t_sale_payway"] != null)
                {
                    List<t_sale_paywayDto> salePayways = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jsonRecords["data"]["t_sale_payway"].ToString());
                    saleMaster.SalePaywayDtos = salePayways;
                }
                if (jsonRecords["data"]["t_sale_service"] != null)
                {
                    List<t_sale_serviceDto> saleService = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jsonRecords["data"]["t_sale_service"].ToString());
                    saleMaster.SaleServiceDtos = saleService;
                }
                return new BusinessResult(issuccess, "", saleMaster);
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess,retmsg);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <param name="startdate">查询开始时间</param>
        /// <param name="enddate">查询结束时间</param>
        /// <param name="roomno">包厢编号</param>
        /// <param name="billno">单号</param>
        /// <param name="cond">关键字</param>
        /// <param name="currentpage">页数</param>
        /// <param name="pagesize">记录数</param>
        /// <param name="orderflag">是否查看所有订单标识(1为查看所有订单)</param>
        /// <param name="handcardno">手牌编号</param>
        /// <param name="payname">付款方式名称</param>
        /// <returns></returns>
        public BusinessResult GetOderList(DateTime startdate,DateTime enddate, string roomno,string billno, string cond, int currentpage, int pagesize,string orderflag,string handcardno,string payname)
        {
            
            // This builds the same paged, billdate-descending query as GetOnlineOderList, plus
            // filters for all-orders, payment name and hand card. It is sent to
            // /daysum/findBusinessStatementDetail instead.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("startdate",startdate.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("enddate", enddate.ToString("yyyy-MM-dd HH:mm:ss"));
            // Here the room value is sent under the key "roomname", whereas GetOnlineOderList
            // sends it as "roomno".
            param.Add("roomname", roomno);
            param.Add("billno", billno);
            param.Add("cond", cond);
            param.Add("quick", "2");
            //默认每一页显示多少条记录。
            param.Add("pagesize", pagesize.ToString());
            //page默认页数是1，pagesize默认每一页显示多少条记录。
            param.Add("page", currentpage.ToString());
            // is_page "1" keeps the server returning one page, so the page and pagesize fields
            // above take effect.
            param.Add("is_page", "1");
            //记录按照什么字段来排序(默认字段值是billdate 单据日期进行排序)。
            param.Add("field", "billdate");
            //记录按照什么字段来排序(desc是降序asc是升序)。
            param.Add("type", "desc");
            // orderflag, payname and handcardno are passed through as given, so a null argument is
            // added as a null field value.
            param.Add("getallorder", orderflag);
            param.Add("payname", payname);
            param.Add("handcardno", handcardno);
            // Unlike the other queries, this one shows a "querying bills" loading message and
            // passes 30 as the last argument.
            string result = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/daysum/findBusinessStatementDetail", param,"查询账单中",30);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            // The success test and the two deserializations below match GetOnlineOderList, so both
            // list queries return results of the same shape.
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0" && jsonRecords["data"]["list"] != null)
            {
                issuccess = true;
                ObservableCollection<t_sale_masterDto> salemasters = JsonConvert.DeserializeObject<ObservableCollection<t_sale_masterDto>>(jsonRecords["data"]["list"].ToString());
                t_salemasterdata salemasterdata= JsonConvert.DeserializeObject<t_salemasterdata>(jsonRecords["data"].ToString());
                return new BusinessResult(issuccess, "", salemasters,salemasterdata);
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }

        public BusinessResult GetOrderDetail(string saleid)
        {
            // This calls the same /order/getMallOrderDetailed endpoint with the same key mapping
            // as GetOnlineOderDetails. It returns a master carrying only the four child lists.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid",saleid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/order/getMallOrderDetailed", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0" && jsonRecords["data"] != null)
            {
                issuccess = true;
                t_sale_masterDto saleMaster = new t_sale_masterDto();
                if (jsonRecords["data"]["productlist"] != null)
                {
                    List<t_sale_productDto> saleProducts = JsonConvert.DeserializeObject<List<t_sale_productDto>>(jsonRecords["data"]["productlist"].ToString());
                    saleMaster.SaleProductDtos = saleProducts;
                }
                if (jsonRecords["data"]["projectlist"] != null)
                {
                    List<t_sale_projectDto> saleProject = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(jsonRecords["data"]["projectlist"].ToString());
                    saleMaster.SaleProjectDtos = saleProject;
                }
                if (jsonRecords["data"]["paywaylist"] != null)
                {
                    List<t_sale_paywayDto> salePayways = JsonConvert.DeserializeObject<List<t_sale_paywayDto>>(jsonRecords["data"]["paywaylist"].ToString());
                    saleMaster.SalePaywayDtos = salePayways;
                }
                if (jsonRecords["data"]["servicelist"] != null)
                {
                   List<t_sale_serviceDto> saleService = JsonConvert.DeserializeObject<List<t_sale_serviceDto>>(jsonRecords["data"]["servicelist"].ToString());
                    saleMaster.SaleServiceDtos = saleService;
                }
                return new BusinessResult(issuccess, "", saleMaster);
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }

        public BusinessResult OrderRetPay(string saleid)
        {
            // The refund call sends just the sale id to /sale/retPay. Success depends only on
            // retcode "0", and no payload from the reply is kept.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid", saleid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/retPay", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }

        public BusinessResult NewOrderRetPay(string saleid)
        {
            // Like OrderRetPay, but sent to /sale/newretPay. The reply handling is identical and
            // only retcode and retmsg are read.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid",saleid);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/newretPay", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }

        public BusinessResult OrderNewPay(string saleid, List<t_sale_paywayDto> salePaywayList,string changeamt,string payment)
        {
            // This re-pays a sale through /sale/newPay. changeamt and payment go out as the
            // caller's strings unchanged, so any number formatting is the caller's job.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("saleid", saleid);
            param.Add("changeamt", changeamt);
            param.Add("payment", payment);
            // The payment lines are embedded as a JSON array string inside the t_sale_payway form
            // field, not sent as separate fields.
            param.Add("t_sale_payway", JsonConvert.SerializeObject(salePaywayList));
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/sale/newPay", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0")
            {
                issuccess = true;
                return new BusinessResult(issuccess, "");
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }

        public BusinessResult GetDailyStatement(DateTime logintime, DateTime logouttime)
        {
            // This requests the cash reconciliation for one login-to-logout span, with both bounds
            // in the same 24-hour format as the order queries.
            bool issuccess = false;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("logintime",logintime.ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("logouttime", logouttime.ToString("yyyy-MM-dd HH:mm:ss"));
            // CommBusiness.MachNo is sent as machno, tying the statement to this machine's number.
            param.Add("machno", CommBusiness.MachNo);
            string result = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/cashrecon/dailyStatement", param);
            JObject jsonRecords = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
            // Only retcode is checked before reading data.list and data.sumdata. Both must then be
            // present, or the ToString calls below throw.
            if (jsonRecords != null && jsonRecords["retcode"].ToString() == "0")
            {
                issuccess = true;
                List<t_sale_obvinor_detailDto> details = JsonConvert.DeserializeObject<List<t_sale_obvinor_detailDto>>(jsonRecords["data"]["list"].ToString());
                // Each detail row's salecnt is filled from its billnum. For example, a billnum of
                // 12 gives salecnt 12. billnum must print as a plain integer, or int.Parse throws
                // out of this method.
                details.ForEach(i =>
                {
                    //处理salecnt
                    i.salecnt = int.Parse(i.billnum.ToString());
                });
                t_sale_obvinorDto sumdata = JsonConvert.DeserializeObject<t_sale_obvinorDto>(jsonRecords["data"]["sumdata"].ToString());
                // The payload order here is summary first and rows second, the reverse of the list
                // queries, which pass the collection first.
                return new BusinessResult(issuccess, "",sumdata, details);
            }
            if (jsonRecords != null && jsonRecords["retmsg"] != null)
            {
                string retmsg = jsonRecords["retmsg"].ToString();
                return new BusinessResult(issuccess, retmsg);
            }
            return new BusinessResult();
        }
    }
}
