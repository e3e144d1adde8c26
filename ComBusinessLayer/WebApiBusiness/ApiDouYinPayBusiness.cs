/*
 * Wraps the server's coupon endpoints for the point-of-sale client, covering lookup,
 * pre-verification, cancelling a pre-verification, and pre-verification made at booking time. Each
 * method follows the same pattern. It builds a string dictionary of form fields, posts it to a
 * path under Constants.SERVER_URL through ClientSynBusiness, and parses the reply as a JObject. It
 * then checks it with ClientSynBusiness.isSuccess and wraps the outcome in a BusinessResult. A
 * DouYinFavourableModel returned by Query or QueryTuanGouCoupun supplies the token, order,
 * certificate and price fields that Verify and PrepositionVerify send back. Verify's summary
 * describes the intended order: it runs after selection, and the trade is confirmed after
 * stock-out. UnVerify is the reverse call, keyed by the sale id.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
    public class ApiDouYinPayBusiness : IApiDouYinPayBusiness
    {
        /// <summary>
        /// Created with each instance of this class and used only by PrepositionVerify, to store
        /// the sale order the server sends back.
        /// </summary>
        IPayBusiness payBusiness = new BaseBusiness.PayBusiness();
        /// <summary>
        /// Looks up a coupon code. On success it returns the server's "data" object, deserialized
        /// into a DouYinFavourableModel, as the result payload. Otherwise the payload is null and
        /// the message comes from the reply's "retmsg" or from the caught exception. An empty or
        /// whitespace-only reply leaves the result false with an empty message.
        /// </summary>
        public BusinessResult Query(string code, bool showLoading = true,int businesstype = 0)
        {
            bool result = false;
            string retmsg = "";
            string message = "";
            string busName = "";
            DouYinFavourableModel douYinFavourableModel = null;
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("code", code);
                dic.Add("businesstype", businesstype.ToString());
                // Picks only the display label for the progress text. For example, businesstype 1
                // and 3 each get their own label, while 0, 2 or any other value falls to the
                // default label. The numeric value itself is what the server receives.
                switch (businesstype)
                {
                    case 1:
                        busName = "美团券";
                        break;
                    case 3:
                        busName = "快手券";
                        break;
                    default:
                        busName = "抖音券";
                        break;
                }
                message = busName + "查询中，请稍后......";
                var urlHead = Constants.SERVER_URL + "/douyin/getDyCoupunInfo";
                string resultJson = "";
                // With showLoading false the plain request is used, so no progress message is
                // passed.
                if (showLoading)
                {
                    resultJson = ClientSynBusiness.ZMHttpRequestLoading(urlHead, dic, message);
                }
                else
                {
                    resultJson = ClientSynBusiness.ZMHttpRequest(urlHead, dic);
                }
                
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    // A reply that is JSON but not an object makes this cast throw, and the catch
                    // block turns that into a failed result carrying the exception text.
                    JObject deserializeJObject = (JObject)JsonConvert.DeserializeObject(resultJson);
                    if (ClientSynBusiness.isSuccess(deserializeJObject))
                    {
                        result = true;
                        douYinFavourableModel = JsonConvert.DeserializeObject<DouYinFavourableModel>(deserializeJObject["data"].ToString());
                        
                    }
                    else
                    {
                        // If the reply has no "retmsg" field, the indexer yields null and ToString
                        // throws; the catch then reports the exception message instead.
                        retmsg = deserializeJObject["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("DouYinPayBusiness Query异常:" + ex.Message);
                retmsg = ex.Message;
            }
            return new BusinessResult(result, retmsg, douYinFavourableModel);
        }

        /// <summary>
        /// 在select选择后调用，预交易，待应用stockout后确认交易
        /// </summary>
        /// <param name="billno">UA单据编号</param>
        /// <param name="saleid">UA交易ID</param>
        /// <param name="douYinFavourableModel">抖音、美团优惠券信息</param>
        public BusinessResult Verify(string billno, string saleid, DouYinFavourableModel douYinFavourableModel)
        {
            bool result = false;
            string retmsg = "";
            string message = "";
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Every field is read from the model, so a null model throws here. That exception
                // lands in the catch, whose log line also dereferences the model.
                dic.Add("verify_token", douYinFavourableModel.verify_token);
                dic.Add("order_id", douYinFavourableModel.order_id);
                // Only the first certificate is sent, matching the fixed count of "1" below; an
                // empty certificates array throws and is caught.
                dic.Add("certificates", douYinFavourableModel.certificates[0]);
                dic.Add("marketcode", douYinFavourableModel.code);
                dic.Add("marketname", douYinFavourableModel.name);
                dic.Add("dytype", douYinFavourableModel.dytype.ToString());
                dic.Add("productprice", douYinFavourableModel.productprice.ToString());
                dic.Add("billno", billno);
                dic.Add("saleid", saleid);
                dic.Add("businesstype", douYinFavourableModel.businesstype.ToString());
                dic.Add("count", "1");
                var urlHead = Constants.SERVER_URL + "/douyin/prepare";
                message = douYinFavourableModel.businesstypeName + "核销中，请稍后......";
                Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + " 开始...");
                // Verify always uses the loading variant, with the model's businesstypeName in the
                // progress text.
                string resultJson = ClientSynBusiness.ZMHttpRequestLoading(urlHead, dic, message);
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    JObject deserializeJObject = (JObject)JsonConvert.DeserializeObject(resultJson);
                    if (ClientSynBusiness.isSuccess(deserializeJObject))
                    {
                        result = true;
                        Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  成功！");
                    }
                    else
                    {
                        retmsg = deserializeJObject["retmsg"].ToString();
                        Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  失败,原因：" + retmsg);
                    }
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  异常:" + ex.Message);
            }
            return new BusinessResult(result, retmsg);
        }
        /// <summary>
        /// Cancels a prepared verification identified by saleid. The current cashier's id and name
        /// are sent from CommBusiness.systemParam.SysUserModel, so a user must be loaded before
        /// calling. The businesstype switch below only selects the label used in the progress text
        /// and log lines.
        /// </summary>
        public BusinessResult UnVerify(string saleid, int businesstype = 0)
        {
            bool result = false;
            string retmsg = "";
            string message = "";
            string busName = "";
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("saleid", saleid);
                // Reading the cashier fields throws if the system parameters or user model are not
                // set; the exception is caught and logged, and the result is false.
                dic.Add("cashid", CommBusiness.systemParam.SysUserModel.userid);
                dic.Add("cashname", CommBusiness.systemParam.SysUserModel.name);
                dic.Add("businesstype", businesstype.ToString());
                var urlHead = Constants.SERVER_URL + "/douyin/cancelPrepare";
                switch (businesstype)
                {
                    case 1:
                        busName = "美团券";
                        break;
                    case 3:
                        busName = "快手券";
                        break;
                    default:
                        busName = "抖音券";
                        break;
                }
                message = busName + "撤销核销中，请稍后......";
                Log4NetService.NotesToFile("退回 "+busName+" 开始...");
                // Log lines before and after this call bracket the request, so the log shows a
                // start entry even when the request throws.
                string resultJson = ClientSynBusiness.ZMHttpRequestLoading(urlHead, dic, message);
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    JObject deserializeJObject = (JObject)JsonConvert.DeserializeObject(resultJson);
                    if (ClientSynBusiness.isSuccess(deserializeJObject))
                    {
                        result = true;
                        Log4NetService.NotesToFile("退回 " + busName + " 成功！");
                    }
                    else
                    {
                        retmsg = deserializeJObject["retmsg"].ToString();
                        Log4NetService.NotesToFile("退回 " + busName + "  失败,原因：" + retmsg);
                    }
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("退回 " + busName + " 异常:" + ex.Message);
            }
            return new BusinessResult(result, retmsg);
        }
        /// <summary>
        /// 输入团购券核销方式时使用
        /// </summary>
        public BusinessResult QueryTuanGouCoupun(string code)
        {
            bool result = false;
            string retmsg = "";
            string message = "";
            string busName = "";
            DouYinFavourableModel douYinFavourableModel = null;
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("code", code);
                // busName is never assigned in this method, so the progress text is the bare
                // suffix.
                message = busName + "查询中，请稍后......";
                string resultJson = ClientSynBusiness.ZMHttpRequestLoading(Constants.SERVER_URL + "/douyin/getTuanGouCoupunInfo", dic, message);
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    JObject deserializeJObject = (JObject)JsonConvert.DeserializeObject(resultJson);
                    if (ClientSynBusiness.isSuccess(deserializeJObject))
                    {
                        result = true;
                        douYinFavourableModel = JsonConvert.DeserializeObject<DouYinFavourableModel>(deserializeJObject["data"].ToString());
                    }
                    else
                    {
                        retmsg = deserializeJObject["retmsg"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("DouYinPayBusiness QueryTuanGouCoupun异常:" + ex.Message);
                retmsg = ex.Message;
            }
            return new BusinessResult(result, retmsg, douYinFavourableModel);
        }
        /// <summary>
        /// 预订时用（需在UI端开台，后才能调用本方法）
        /// </summary>
        public BusinessResult PrepositionVerify(t_room_infoDto rooninfo, t_vip_infoDto vipinfo, DouYinFavourableModel douYinFavourableModel, List<DouYinProdInfoSignDetailModel> douYinProdInfoSignDetailModels)
        {
            // Sends the same coupon fields as Verify, plus room, member, deal price and item
            // details. It omits billno and saleid, because the order is opened from this request.
            // On success the method returns the deserialized GetRoomListDto directly. Otherwise it
            // falls through to the final return with the reply's message.
            bool result = false;
            string retmsg = "";
            string message = "";
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("verify_token", douYinFavourableModel.verify_token);
                dic.Add("order_id", douYinFavourableModel.order_id);
                dic.Add("certificates", douYinFavourableModel.certificates[0]);
                dic.Add("marketcode", douYinFavourableModel.code);
                dic.Add("marketname", douYinFavourableModel.name);
                dic.Add("dytype", douYinFavourableModel.dytype.ToString());
                dic.Add("productprice", douYinFavourableModel.productprice.ToString());
                dic.Add("businesstype", douYinFavourableModel.businesstype.ToString());
                dic.Add("count", "1");
                // opentype and advancefalg are fixed at "1" for this booking path. The key
                // spelling "advancefalg" is kept as it stands.
                dic.Add("opentype", "1");
                dic.Add("advancefalg", "1");
                // The null-conditional reads let either rooninfo or vipinfo be null. The
                // dictionary then holds null values for those keys, and no exception is thrown.
                dic.Add("roomid", rooninfo?.roomid);
                dic.Add("roomname", rooninfo?.name);
                dic.Add("vipid", vipinfo?.vipid);
                dic.Add("vipno", vipinfo?.vipno);
                dic.Add("vipmobile", vipinfo?.mobile);
                dic.Add("dealprice", douYinFavourableModel.dealprice.ToString());
                // Copies each item's selected memo data into memodatalist before serializing, so
                // the detaillist field carries the chosen values. This mutates the caller's list
                // items, and a null list throws here and is caught.
                foreach (DouYinProdInfoSignDetailModel douYinProdInfoSignDetailModel in douYinProdInfoSignDetailModels)
                {
                    douYinProdInfoSignDetailModel.memodatalist = douYinProdInfoSignDetailModel.selectmemodatalist;
                }
                dic.Add("detaillist", JsonConvert.SerializeObject(douYinProdInfoSignDetailModels));
                var urlHead = Constants.SERVER_URL + "/douyin/prepare";
                message = douYinFavourableModel.businesstypeName + "核销中，请稍后......";
                Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + " 开始...");
                string resultJson = ClientSynBusiness.ZMHttpRequestLoading(urlHead, dic, message);
                if (!string.IsNullOrWhiteSpace(resultJson))
                {
                    JObject deserializeJObject = (JObject)JsonConvert.DeserializeObject(resultJson);
                    if (ClientSynBusiness.isSuccess(deserializeJObject))
                    {
                        result = true;
                        GetRoomListDto getRoomListDto = JsonConvert.DeserializeObject<GetRoomListDto>(deserializeJObject["data"].ToString());
                        // "otherdata" is optional. When present it holds a sale master, and
                        // optionally a single payway, a product list and a project list, which are
                        // assembled here into one t_sale_masterDto.
                        if (deserializeJObject["otherdata"] != null)
                        {
                            // 保存订单数据
                            t_sale_masterDto t_sale_masterDto = JsonConvert.DeserializeObject<t_sale_masterDto>(deserializeJObject["otherdata"].ToString());
                            if (deserializeJObject["otherdata"]["payway"] != null)
                            {
                                t_sale_paywayDto t_sale_paywayDto = JsonConvert.DeserializeObject<t_sale_paywayDto>(deserializeJObject["otherdata"]["payway"].ToString());
                                // Because only one payway object is expected, a fresh list is
                                // created with just that entry, replacing whatever the
                                // deserialized master held.
                                t_sale_masterDto.SalePaywayDtos = new List<t_sale_paywayDto>();
                                t_sale_masterDto.SalePaywayDtos.Add(t_sale_paywayDto);
                            }
                            if (deserializeJObject["otherdata"]["productlist"] != null)
                            {
                                t_sale_masterDto.SaleProductDtos = JsonConvert.DeserializeObject<List<t_sale_productDto>>(deserializeJObject["otherdata"]["productlist"].ToString());
                            }
                            if (deserializeJObject["otherdata"]["projectlist"] != null)
                            {
                                t_sale_masterDto.SaleProjectDtos = JsonConvert.DeserializeObject<List<t_sale_projectDto>>(deserializeJObject["otherdata"]["projectlist"].ToString());
                            }
                            t_sale_masterDto.upflag = 1;//1-已上传
                            // If CreateOrder throws, the catch below logs it. The method then
                            // returns result true with an empty message and no room payload,
                            // because result was already set.
                            payBusiness.CreateOrder(t_sale_masterDto);
                        }
                        Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  成功！");
                        // This early return is the only path that yields the room list; the final
                        // return below never carries a payload.
                        return new BusinessResult(result, "", getRoomListDto);
                    }
                    else
                    {
                        retmsg = deserializeJObject["retmsg"].ToString();
                        Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  失败,原因：" + retmsg);
                    }
                }

            }
            catch (Exception ex)
            {
                // As in Verify, a failure here is only logged and retmsg keeps any value set
                // before the exception.
                Log4NetService.NotesToFile("核销" + douYinFavourableModel.businesstypeName + "  异常:" + ex.Message);
            }
            return new BusinessResult(result, retmsg);
        }
    }
}
