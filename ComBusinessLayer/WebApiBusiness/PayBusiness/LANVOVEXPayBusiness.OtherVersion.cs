/*
 * Sends scan-to-pay, query and refund requests to a payment gateway whose base address is
 * Constants.LANVOVEXPay_URI, and turns each JSON reply into a PaymentResult. The terminal serial
 * number and key are read from the store settings on first use and cached in static fields. Every
 * call puts both credentials in the JSON body and passes empty header arguments to
 * HttpUtils.httpPost. Pay also stores the client serial number it generated in shared static
 * state, so a caller can read it back through GetClientSNNew and later call Query with it.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
namespace ComBusinessLayer.WebApiBusiness.PayBusiness
{
	public class LANVOVEXPayBusiness
	{
		/// <summary>
		/// Filled from the store settings on first use; while the value is blank, each getter reads
		/// the settings again.
		/// </summary>
		private static string TerminalSN;
		private static string TerminalKey;
		/// <summary>
		/// Holds the client serial number from the most recent Pay call, even if that call failed.
		/// It is shared by all callers.
		/// </summary>
		private static string ClientSNNew;
		public static string GetTerminalSN()
		{
			if (string.IsNullOrWhiteSpace(TerminalSN))
			{
				StoreInfoDto storeInfo = CommBusiness.systemParam.StoreInfo;
				TerminalSN = storeInfo.terminalsn;
			}
			return TerminalSN;
		}
		public static string GetTerminalKey()
		{
			if (string.IsNullOrWhiteSpace(TerminalKey))
			{
				StoreInfoDto storeInfo = CommBusiness.systemParam.StoreInfo;
				TerminalKey = storeInfo.terminalkey;
			}
			return TerminalKey;
		}
		/// <summary>
		/// Checks the credentials, builds the goods list and the request, posts it, then reads the
		/// outer result_code and the nested biz_response. Network errors, an empty reply and other
		/// exceptions are caught and reported through flags on the result rather than thrown.
		/// </summary>
		public static PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, ObservableCollection<RoomDetailsDto> detailList)
		{
			string terminalSN = LANVOVEXPayBusiness.GetTerminalSN();
			string terminalKey = LANVOVEXPayBusiness.GetTerminalKey();
			string loginUserCode = CommBusiness.GetLoginUserCode();
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			if (string.IsNullOrWhiteSpace(terminalSN) || string.IsNullOrWhiteSpace(terminalKey))
			{
				paymentResult.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
				return paymentResult;
			}
			// Stays an empty string when there are no detail rows, so goods_detail is then sent as
			// "" and not as an empty array.
			string goodsDetail = "";
			List<Dictionary<object, object>> goodsList = new List<Dictionary<object, object>>();
			if (detailList != null && detailList.Count() > 0)
			{
				foreach (RoomDetailsDto detail in detailList)
				{
					Dictionary<object, object> goods = new Dictionary<object, object>();
					goods.Add("barcode", "");
					goods.Add("name", detail.Name.Trim());
					goods.Add("qty", detail.Count);
					// Prices are sent as integer cents: an ActualPrice of 12.5 becomes 12.50 × 100
					// = 1250.
					goods.Add("price", (int)(Math.Round(detail.ActualPrice, 2) * 100M));
					goodsList.Add(goods);
				}
				goodsDetail = JsonConvert.SerializeObject(goodsList);
			}
			// Adds the time of day to the caller's serial number: "A001" at 14:05:09 becomes
			// "A001_140509". The value changes only once per second.
			string newClientSn = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");
			LANVOVEXPayBusiness.ClientSNNew = newClientSn;
			Dictionary<object, object> request = new Dictionary<object, object>();
			request.Add("terminal_sn", terminalSN);
			request.Add("terminal_key", terminalKey);
			request.Add("client_sn", newClientSn);
			// This runs outside the try block, so a non-numeric amount throws to the caller before
			// any request is sent.
			request.Add("total_amount", Convert.ToInt32(total_amount));
			request.Add("dynamic_id", dynamic_id);
			request.Add("operator", loginUserCode);
			request.Add("goods_detail", goodsDetail);
			string uri = Constants.LANVOVEXPay_URI + "/cpay/pay";
			string body = JsonConvert.SerializeObject(request);
			EncryptionUtils.Md5(body);
			try
			{
				Log4NetService.NotesToFile("调用MLYPayBusiness.Pay【URI=" + uri + "," + terminalSN + "," + newClientSn + "," + total_amount + "】");
				// The two empty strings are the header arguments. This gateway authenticates
				// through the terminal_key field in the body.
				string response = HttpUtils.httpPost(uri, body, "", "", 30);
				Log4NetService.NotesToFile("调用MLYPayBusiness.Pay返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					// Success here needs the outer result_code and readable trade_no and sn, and no
					// failed or pending result_code inside biz_response.
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						string bizCode = (string)bizResponse["result_code"];
						if (bizCode == null || "SUCCESS".Equals(bizCode) || "PAY_SUCCESS".Equals(bizCode))
						{
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.PaymentNo = data["trade_no"].ToString();
							paymentResult.OrderNo = data["sn"].ToString();
							paymentResult.Success = true;
							paymentResult.Message = Constants.PaySuccessfully;
							paymentResult.ClientSN = newClientSn;
						}
						else
						{
							paymentResult.ErrorCode = (string)bizResponse["error_code"];
							paymentResult.Message = (string)bizResponse["error_message"] ?? "";
						}
					}
					else
					{
						paymentResult.ErrorCode = result["result_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
				else
				{
					// An empty reply counts as a network failure, because the payment may or may
					// not have gone through.
					paymentResult.IsWebException = true;
				}
			}
			catch (WebException webEx)
			{
				paymentResult.IsWebException = true;
				paymentResult.Message = webEx.Message;
				// Only this English text of the connection error sets IsConnectServerFail, so the
				// caller can tell "never reached the server" apart from other web errors.
				if (paymentResult.Message.Contains("Unable to connect to the remote server"))
				{
					paymentResult.IsConnectServerFail = true;
				}
				Log4NetService.NotesToFile("LANVOVEXPayBusiness.PayBarcode WebException " + webEx.Status.ToString() + " " + webEx.ToString());
			}
			catch (Exception ex)
			{
				paymentResult.IsException = true;
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("LANVOVEXPayBusiness.Pay " + ex.ToString());
			}
			// Set on every path after the request is built, including failures, so the caller
			// always has an id to pass to Query.
			paymentResult.ClientSNCheck = newClientSn;
			return paymentResult;
		}
		/// <summary>
		/// Looks up a payment by the gateway serial number when it is not blank, and otherwise by
		/// the client serial number. Unlike Pay, it has no credential check, no WebException branch
		/// and no flag for an empty reply. Failures show only as Success false and a Message.
		/// </summary>
		public static PaymentResult Query(string sn, string client_sn)
		{
			string terminalSN = LANVOVEXPayBusiness.GetTerminalSN();
			string terminalKey = LANVOVEXPayBusiness.GetTerminalKey();
			CommBusiness.GetLoginUserCode();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
			stringBuilder.Append(",\"terminal_key\":" + JsonString(terminalKey));
			if (!string.IsNullOrWhiteSpace(sn))
			{
				stringBuilder.Append(",\"sn\":" + JsonString(sn));
			}
			else
			{
				stringBuilder.Append(",\"client_sn\":" + JsonString(client_sn));
			}
			stringBuilder.Append("}");
			string body = stringBuilder.ToString();
			EncryptionUtils.Md5(body + terminalKey);
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			string uri = Constants.LANVOVEXPay_URI + "/cpay/query";
			try
			{
				Log4NetService.NotesToFile("调用MLYPayBusiness.Query【URI=" + uri + "," + sn + "," + client_sn + "】");
				string response = HttpUtils.httpPost(uri, body, "", "", 30);
				Log4NetService.NotesToFile("调用MLYPayBusiness.Query返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						// ResultCode is overwritten with the business code, so callers see
						// "SUCCESS" or "PAY_SUCCESS" and not "200".
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						if ("SUCCESS".Equals(paymentResult.ResultCode) || "PAY_SUCCESS".Equals(paymentResult.ResultCode))
						{
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.OrderNo = data["sn"].ToString();
							// Status, order status and client serial number are copied only when
							// present and not blank. A missing field keeps the default value
							// instead of throwing.
							if (data["status"] != null && !string.IsNullOrWhiteSpace(data["status"].ToString()))
							{
								paymentResult.Status = data["status"].ToString();
							}
							if (data["order_status"] != null && !string.IsNullOrWhiteSpace(data["order_status"].ToString()))
							{
								paymentResult.OrderStatus = data["order_status"].ToString();
							}
							if (data["client_sn"] != null && !string.IsNullOrWhiteSpace(data["client_sn"].ToString()))
							{
								paymentResult.ClientSN = data["client_sn"].ToString();
							}
							paymentResult.PaymentNo = data["trade_no"].ToString();
							paymentResult.Success = true;
							if (bizResponse["error_code"] != null && !string.IsNullOrWhiteSpace(bizResponse["error_code"].ToString()))
							{
								paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							}
							if (bizResponse["error_message"] != null && !string.IsNullOrWhiteSpace(bizResponse["error_message"].ToString()))
							{
								paymentResult.Message = bizResponse["error_message"].ToString();
							}
						}
						else
						{
							paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							paymentResult.Message = bizResponse["error_message"].ToString();
						}
					}
					else
					{
						paymentResult.ErrorCode = result["result_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("LANVOVEXPayBusiness.Query " + ex.ToString());
			}
			return paymentResult;
		}
		/// <summary>
		/// Refunds the trade identified by sn using a newly generated refund id. Amounts and payway
		/// are all sent as JSON strings.
		/// </summary>
		public static PaymentResult Refund(string sn, string total_amount, int payway, string original_total_fee)
		{
			string terminalSN = LANVOVEXPayBusiness.GetTerminalSN();
			string terminalKey = LANVOVEXPayBusiness.GetTerminalKey();
			CommBusiness.GetLoginUserCode();
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			if (string.IsNullOrWhiteSpace(terminalSN) || string.IsNullOrWhiteSpace(terminalKey))
			{
				paymentResult.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
				return paymentResult;
			}
			string merchantRefundId = LANVOVEXPayBusiness.GetMerchantRefundId();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
			stringBuilder.Append(",\"terminal_key\":" + JsonString(terminalKey));
			stringBuilder.Append(",\"out_trade_no\":" + JsonString(sn));
			stringBuilder.Append(",\"refund_order_id\":" + JsonString(merchantRefundId));
			stringBuilder.Append(",\"total_amount\":" + JsonString(total_amount));
			stringBuilder.Append(",\"original_total_fee\":" + JsonString(original_total_fee));
			stringBuilder.Append(",\"payway\":" + JsonString(payway.ToString()));
			stringBuilder.Append("}");
			string body = stringBuilder.ToString();
			EncryptionUtils.Md5(body + terminalKey);
			string uri = Constants.LANVOVEXPay_URI + "/cpay/refund";
			try
			{
				// Concat is called on an array of the parts, which gives the same text as joining
				// them with "+".
				Log4NetService.NotesToFile(string.Concat(new string[]
				{
					"调用MLYPayBusiness.Refund【URI=",
					uri,
					",",
					sn,
					",",
					merchantRefundId,
					",",
					total_amount,
					",",
					original_total_fee,
					"】"
				}));
				string response = HttpUtils.httpPost(uri, body, "", "", 30);
				Log4NetService.NotesToFile("调用MLYPayBusiness.Refund返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					// This endpoint replies with "code" and "msg" fields, not the result_code and
					// biz_response shape used by Pay and Query. Only "200" is treated as a refund
					// success.
					paymentResult.ResultCode = result["code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						paymentResult.Success = true;
						paymentResult.Message = "退款成功";
					}
					else
					{
						paymentResult.ErrorCode = result["code"].ToString();
						paymentResult.Message = result["msg"].ToString();
					}
				}
			}
			catch (WebException webEx)
			{
				paymentResult.IsWebException = true;
				paymentResult.Message = webEx.Message;
				Log4NetService.NotesToFile("LANVOVEXPayBusiness.Refund WebException " + webEx.Status.ToString() + " " + webEx.ToString());
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("LANVOVEXPayBusiness.Refund " + ex.ToString());
			}
			return paymentResult;
		}
		public static string GetClientSNNew()
		{
			return LANVOVEXPayBusiness.ClientSNNew;
		}
		/// <summary>
		/// Builds the id from the machine number, a 15-digit timestamp down to milliseconds, and 12
		/// random characters.
		/// </summary>
		public static string GetMerchantRefundId()
		{
			return CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMddHHmmssfff") + CommBusiness.GetRandomString(12);
		}
		/// <summary>
		/// Turns a value into a quoted, escaped JSON string for the hand-built bodies. null becomes
		/// "" (two quote marks), and a"b becomes "a\"b".
		/// </summary>
		private static string JsonString(string value)
		{
			return JsonConvert.ToString(value ?? "");
		}
	}
}
