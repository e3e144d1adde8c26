/*
 * Handles pay, refund, query, cancel and QR-code precreate calls against the gateway at
 * Constants.ShouQianBa_URI, each returning a PaymentResult. Each method builds its JSON body by
 * hand with JsonString and signs it as MD5(body + terminal key). It then sends the terminal serial
 * number and that signature as the header arguments of HttpUtils.httpPost, so the key itself never
 * appears in a request. Replies are read in two levels: first the outer result_code must be "200",
 * then the nested biz_response.result_code decides success, and each method accepts its own
 * success codes. The terminal credentials and the last client serial number from Pay are kept in
 * static fields shared by all callers.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Net;
using System.Text;
namespace ComBusinessLayer.WebApiBusiness.PayBusiness
{
	public class ShowQianBaBusiness
	{
		/// <summary>
		/// Read once from the store settings and cached; the settings are read again only while the
		/// value is blank.
		/// </summary>
		private static string TerminalSN;
		private static string TerminalKey;
		/// <summary>
		/// Set only by Pay; Precreate builds its own client serial number but never stores it here.
		/// </summary>
		private static string ClientSNNew;
		public static string GetTerminalSN()
		{
			if (string.IsNullOrWhiteSpace(ShowQianBaBusiness.TerminalSN))
			{
				StoreInfoDto storeInfo = CommBusiness.systemParam.StoreInfo;
				ShowQianBaBusiness.TerminalSN = storeInfo.terminalsn;
			}
			return ShowQianBaBusiness.TerminalSN;
		}
		public static string GetTerminalKey()
		{
			if (string.IsNullOrWhiteSpace(ShowQianBaBusiness.TerminalKey))
			{
				StoreInfoDto storeInfo = CommBusiness.systemParam.StoreInfo;
				ShowQianBaBusiness.TerminalKey = storeInfo.terminalkey;
			}
			return ShowQianBaBusiness.TerminalKey;
		}
		/// <summary>
		/// Only PAY_SUCCESS counts as paid. An empty reply, a web error, or a business code that is
		/// not PAY_SUCCESS and has no error_code all set IsWebException, which tells the caller to
		/// check the order with Query.
		/// </summary>
		public static PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, string subject, string payway)
		{
			string terminalSN = ShowQianBaBusiness.GetTerminalSN();
			string terminalKey = ShowQianBaBusiness.GetTerminalKey();
			string loginUserCode = CommBusiness.GetLoginUserCode();
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			if (string.IsNullOrWhiteSpace(terminalSN) || string.IsNullOrWhiteSpace(terminalKey))
			{
				paymentResult.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
				return paymentResult;
			}
			if (string.IsNullOrEmpty(subject))
			{
				subject = "商品POS订单";
			}
			// Any dynamic_id that starts with "62" is sent with an empty payway. A null dynamic_id
			// throws here, before the try block, so the exception reaches the caller.
			if (dynamic_id.StartsWith("62"))
			{
				payway = "";
			}
			// "A001" at 09:30:15 gives "A001_093015". The value is stored for GetClientSNNew and
			// returned in ClientSNCheck.
			string newClientSn = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");
			ShowQianBaBusiness.ClientSNNew = newClientSn;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
			stringBuilder.Append(",\"client_sn\":" + JsonString(newClientSn));
			// Unlike the other gateway's Pay, the amount is passed through as a JSON string with
			// no numeric conversion.
			stringBuilder.Append(",\"total_amount\":" + JsonString(total_amount));
			stringBuilder.Append(",\"dynamic_id\":" + JsonString(dynamic_id));
			stringBuilder.Append(",\"subject\":" + JsonString(subject));
			stringBuilder.Append(",\"operator\":" + JsonString(loginUserCode));
			stringBuilder.Append(",\"payway\":" + JsonString(payway));
			stringBuilder.Append("}");
			string uri = Constants.ShouQianBa_URI + "/upay/v2/pay";
			string body = stringBuilder.ToString();
			// The signature covers the exact serialized text, so the body must not be changed
			// after this line, or the server will reject it.
			string authorization = EncryptionUtils.Md5(body + terminalKey);
			try
			{
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Pay【URI=" + uri + " " + body + "】");
				string response = HttpUtils.httpPost(uri, body, terminalSN, authorization, 30);
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Pay返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						// Only PAY_SUCCESS counts as paid. Any other business code goes to the
						// else branch; one without an error_code leaves the outcome unknown.
						if ("PAY_SUCCESS".Equals(paymentResult.ResultCode))
						{
							paymentResult.Success = true;
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.Message = Constants.PaySuccessfully;
							paymentResult.PaymentNo = data["trade_no"].ToString();
							paymentResult.OrderNo = data["sn"].ToString();
							paymentResult.ClientSN = data["client_sn"].ToString();
						}
						else if (bizResponse["error_code"] == null)
						{
							// Flagged like a network failure, so the caller queries the outcome.
							paymentResult.IsWebException = true;
						}
						else
						{
							paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							paymentResult.Message = bizResponse["error_message"].ToString();
						}
					}
					else
					{
						// At this outer level the error is read from error_code. If that field is
						// missing, ToString throws, and the general catch turns it into the
						// message.
						paymentResult.ErrorCode = result["error_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
				else
				{
					paymentResult.IsWebException = true;
				}
			}
			catch (WebException webEx)
			{
				paymentResult.IsWebException = true;
				paymentResult.Message = webEx.Message;
				Log4NetService.NotesToFile("ShowQianBaBusiness.Pay WebException " + webEx.ToString());
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("ShowQianBaBusiness.Pay " + ex.ToString());
			}
			paymentResult.ClientSNCheck = newClientSn;
			return paymentResult;
		}
		/// <summary>
		/// Success covers both REFUND_SUCCESS and REFUND_IN_PROGRESS, so a Success result does not
		/// mean the money has already been returned. A web error goes to the general catch, so
		/// IsWebException stays false, and an empty reply leaves Success false with an empty
		/// Message.
		/// </summary>
		public static PaymentResult Refund(string sn, string refund_request_no, string refund_amount)
		{
			string terminalSN = ShowQianBaBusiness.GetTerminalSN();
			string terminalKey = ShowQianBaBusiness.GetTerminalKey();
			string loginUserCode = CommBusiness.GetLoginUserCode();
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			if (string.IsNullOrWhiteSpace(terminalSN) || string.IsNullOrWhiteSpace(terminalKey))
			{
				paymentResult.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
				return paymentResult;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
			stringBuilder.Append(",\"sn\":" + JsonString(sn));
			stringBuilder.Append(",\"refund_request_no\":" + JsonString(refund_request_no));
			stringBuilder.Append(",\"refund_amount\":" + JsonString(refund_amount));
			stringBuilder.Append(",\"operator\":" + JsonString(loginUserCode));
			stringBuilder.Append("}");
			string body = stringBuilder.ToString();
			// The operator is part of the signed body, so it must be read before signing.
			string authorization = EncryptionUtils.Md5(body + terminalKey);
			string uri = Constants.ShouQianBa_URI + "/upay/v2/refund";
			try
			{
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Refund【URI=" + uri + " " + body + "】");
				string response = HttpUtils.httpPost(uri, body, terminalSN, authorization, 30);
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Refund返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						if ("REFUND_SUCCESS".Equals(paymentResult.ResultCode) || "REFUND_IN_PROGRESS".Equals(paymentResult.ResultCode))
						{
							paymentResult.Success = true;
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.Message = "退款成功";
							paymentResult.PaymentNo = data["trade_no"].ToString();
							paymentResult.OrderNo = data["sn"].ToString();
							paymentResult.PayWay = data["payway"].ToString();
							// PaymentNo and RefundOrderNo are both taken from the same
							// data.trade_no field.
							paymentResult.RefundOrderNo = data["trade_no"].ToString();
						}
						else
						{
							paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							paymentResult.Message = bizResponse["error_message"].ToString();
						}
					}
					else
					{
						paymentResult.ErrorCode = result["error_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("ShowQianBaBusiness.Refund " + ex.ToString());
			}
			return paymentResult;
		}
		/// <summary>
		/// Uses sn when it is not blank, and otherwise client_sn, such as ClientSNCheck from Pay.
		/// Only the business code "SUCCESS" reads the order fields.
		/// </summary>
		public static PaymentResult Query(string sn, string client_sn)
		{
			string terminalSN = ShowQianBaBusiness.GetTerminalSN();
			string terminalKey = ShowQianBaBusiness.GetTerminalKey();
			CommBusiness.GetLoginUserCode();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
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
			string authorization = EncryptionUtils.Md5(body + terminalKey);
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			string uri = Constants.ShouQianBa_URI + "/upay/v2/query";
			try
			{
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Query【URI=" + uri + " " + body + "】");
				string response = HttpUtils.httpPost(uri, body, terminalSN, authorization, 30);
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Query返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						// In this branch the query call itself succeeded, so Success does not mean
						// the order is paid. The caller must look at Status and OrderStatus for
						// that.
						if ("SUCCESS".Equals(paymentResult.ResultCode))
						{
							paymentResult.Success = true;
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.OrderNo = data["sn"].ToString();
							// Unlike LANVOVEXPayBusiness.Query, these fields are read without a
							// presence check. A missing field throws, is caught below, and its
							// error text replaces Message.
							paymentResult.Status = data["status"].ToString();
							paymentResult.OrderStatus = data["order_status"].ToString();
							paymentResult.ClientSN = data["client_sn"].ToString();
							// An error code or message can come back next to SUCCESS, and they are
							// copied through so the caller can show them.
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
						paymentResult.ErrorCode = result["error_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("ShowQianBaBusiness.Query " + ex.ToString());
			}
			return paymentResult;
		}
		/// <summary>
		/// Cancels an order by sn, or by client_sn when sn is blank, and takes the same signed path
		/// as Query.
		/// </summary>
		public static PaymentResult Cancel(string sn, string client_sn)
		{
			string terminalSN = ShowQianBaBusiness.GetTerminalSN();
			string terminalKey = ShowQianBaBusiness.GetTerminalKey();
			CommBusiness.GetLoginUserCode();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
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
			string authorization = EncryptionUtils.Md5(body + terminalKey);
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			string uri = Constants.ShouQianBa_URI + "/upay/v2/cancel";
			try
			{
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Cancel【URI=" + uri + " " + body + "】");
				string response = HttpUtils.httpPost(uri, body, terminalSN, authorization, 30);
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Cancel返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						// This is a substring test, so any business code that contains "SUCCESS"
						// counts as a successful cancel.
						if (paymentResult.ResultCode.Contains("SUCCESS"))
						{
							paymentResult.Success = true;
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.Message = "自动撤单成功";
							paymentResult.OrderNo = data["sn"].ToString();
							paymentResult.OrderStatus = data["order_status"].ToString();
						}
						else
						{
							paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							paymentResult.Message = bizResponse["error_message"].ToString();
						}
					}
					else
					{
						paymentResult.ErrorCode = result["error_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				paymentResult.Message = ex.Message;
				Log4NetService.NotesToFile("ShowQianBaBusiness.Cancel " + ex.ToString());
			}
			return paymentResult;
		}
		/// <summary>
		/// Asks the gateway to create an order and return a QR code for the customer to scan,
		/// without a dynamic_id. The client serial number is built the same way as in Pay, but it
		/// is neither stored in ClientSNNew nor returned in ClientSNCheck. The caller gets the
		/// gateway's copy in ClientSN.
		/// </summary>
		public static PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway)
		{
			string uri = Constants.ShouQianBa_URI + "/upay/v2/precreate";
			string terminalSN = ShowQianBaBusiness.GetTerminalSN();
			string terminalKey = ShowQianBaBusiness.GetTerminalKey();
			string loginUserCode = CommBusiness.GetLoginUserCode();
			PaymentResult paymentResult = new PaymentResult();
			paymentResult.Success = false;
			paymentResult.Message = "";
			if (string.IsNullOrWhiteSpace(terminalSN) || string.IsNullOrWhiteSpace(terminalKey))
			{
				paymentResult.Message = "终端号或终端密钥无效,请在后台激活支付接口！";
				return paymentResult;
			}
			if (string.IsNullOrEmpty(subject))
			{
				subject = "商品POS订单";
			}
			string newClientSn = client_sn + "_" + DateTime.Now.TimeOfDay.ToString("hhmmss");
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			stringBuilder.Append("\"terminal_sn\":" + JsonString(terminalSN));
			stringBuilder.Append(",\"client_sn\":" + JsonString(newClientSn));
			stringBuilder.Append(",\"total_amount\":" + JsonString(total_amount));
			stringBuilder.Append(",\"subject\":" + JsonString(subject));
			stringBuilder.Append(",\"operator\":" + JsonString(loginUserCode));
			stringBuilder.Append(",\"payway\":" + JsonString(payway));
			stringBuilder.Append("}");
			string body = stringBuilder.ToString();
			string authorization = EncryptionUtils.Md5(body + terminalKey);
			try
			{
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Precreate【URI=" + uri + " " + body + "】");
				string response = HttpUtils.httpPost(uri, body, terminalSN, authorization, 30);
				Log4NetService.NotesToFile("调用ShowQianBaBusiness.Precreate返回：" + response);
				if (!string.IsNullOrWhiteSpace(response))
				{
					JObject result = (JObject)JsonConvert.DeserializeObject(response);
					paymentResult.ResultCode = result["result_code"].ToString();
					if ("200".Equals(paymentResult.ResultCode))
					{
						JObject bizResponse = (JObject)JsonConvert.DeserializeObject(result["biz_response"].ToString());
						paymentResult.ResultCode = bizResponse["result_code"].ToString();
						// As in Cancel, any business code that contains "SUCCESS" counts as a
						// success.
						if (paymentResult.ResultCode.Contains("SUCCESS"))
						{
							paymentResult.Success = true;
							JObject data = (JObject)JsonConvert.DeserializeObject(bizResponse["data"].ToString());
							paymentResult.Message = "预下单成功";
							paymentResult.PaymentNo = data["trade_no"].ToString();
							paymentResult.OrderNo = data["sn"].ToString();
							paymentResult.OrderStatus = data["order_status"].ToString();
							// QrCode carries the gateway's qr_code value for the customer to scan.
							paymentResult.QrCode = data["qr_code"].ToString();
							paymentResult.PayWay = data["payway"].ToString();
							paymentResult.ClientSN = data["client_sn"].ToString();
						}
						else
						{
							paymentResult.ErrorCode = bizResponse["error_code"].ToString();
							paymentResult.Message = bizResponse["error_message"].ToString();
						}
					}
					else
					{
						paymentResult.ErrorCode = result["error_code"].ToString();
						paymentResult.Message = result["error_message"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike the other methods, an exception here is only logged; Message stays empty
				// and Success stays false.
				Log4NetService.NotesToFile("ShowQianBaBusiness.Precreate " + ex.ToString());
			}
			return paymentResult;
		}
		/// <summary>
		/// Returns the serial number from the most recent Pay call in the process, whichever caller
		/// made it, or null if Pay has not run.
		/// </summary>
		public static string GetClientSNNew()
		{
			return ShowQianBaBusiness.ClientSNNew;
		}
		/// <summary>
		/// Wraps the value as a quoted, escaped JSON string. null is sent as an empty string so the
		/// signed body stays valid JSON.
		/// </summary>
		private static string JsonString(string value)
		{
			return JsonConvert.ToString(value ?? "");
		}
	}
}
