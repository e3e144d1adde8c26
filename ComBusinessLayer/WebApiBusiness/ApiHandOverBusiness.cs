/*
 * Fetches VIP card-swipe expense summaries for a date range from the server and wraps them in a
 * BusinessResult. Both dates go to ClientSynBusiness.ZMHttpRequest, the reply is parsed as a JSON
 * object, and its "data" field becomes a list only when ClientSynBusiness.isSuccess accepts the
 * reply; any exception becomes a failed result carrying its message.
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
    public class ApiHandOverBusiness : IApiHandOverBussiness
    {
        public BusinessResult GetVipBillSumBySid(DateTime startDate, DateTime endDate)
        {
            bool flagSucess = false;
            string msg = "";
            List<t_sale_obvinor_vipSwipingCardExpenseDto> reList = new List<t_sale_obvinor_vipSwipingCardExpenseDto>();
            try
            {
                //请求服务器获取数据
                Dictionary<string, string> parames = new Dictionary<string, string>();
                // Dates go out as 24-hour text with seconds, so five past two in the afternoon is
                // sent as 14:05:00.
                parames.Add("startdate", startDate.ToString("yyyy-MM-dd HH:mm:ss"));
                parames.Add("enddate", endDate.ToString("yyyy-MM-dd HH:mm:ss"));

                string ret = ClientSynBusiness.ZMHttpRequest(Constants.SERVER_URL + "/vipBill/getVipBillSumBySid", parames, 0);
                // An empty reply leaves flagSucess false, giving failure with an empty message and
                // list.
                if (!string.IsNullOrEmpty(ret))
                {
                    // A reply that is JSON but not an object, such as an array, makes this cast
                    // throw, which the catch reports as failure.
                    var reObject = (JObject)JsonConvert.DeserializeObject(ret, ClientSynBusiness.JsonSeriSetting);
                    if (ClientSynBusiness.isSuccess(reObject))
                    {
                        // Success is set before data is read, so missing or "{}" data still
                        // succeeds with an empty list, while a later parse error resets it through
                        // the catch.
                        flagSucess = true;
                        if (reObject["data"] != null)
                        {

                            string jsonData = reObject["data"].ToString();
                            if (!string.IsNullOrWhiteSpace(jsonData) && !jsonData.Equals("{}"))
                            {
                                reList = JsonConvert.DeserializeObject<List<t_sale_obvinor_vipSwipingCardExpenseDto>>(jsonData);                               
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
                flagSucess = false;
            }
            return new BusinessResult(flagSucess, msg, reList);
        }
        }
    }
