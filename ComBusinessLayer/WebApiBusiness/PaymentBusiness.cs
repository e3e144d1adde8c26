/*
 * Routes each payment operation (barcode pay, QR precreate, query, cancel, refund, refund query
 * and serial creation) to the provider class selected by the shared CommBusiness.PaymentPlat
 * value. Each method is a switch over EnumPaymentPlatForm. Providers without an operation get a
 * failed PaymentResult with a fixed message, and values outside the listed cases fall to
 * Constants.PayFlatError. Pay-way codes are handled in two steps: CheckPayWay derives an internal
 * code from the payer's scanned number, and ConvertPayWay turns that code into the provider's own
 * value before QR precreation.
 */
using System.Collections.ObjectModel;
using Models.ClientModels;
using Models.DtoModels;
using Models.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using SeviceLayer;
using ComBusinessLayer.Model;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness.PayBusiness;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Keeps no state of its own and reads CommBusiness.PaymentPlat on every call, so a query,
    /// cancel or refund goes to whichever platform is set at that moment, not necessarily the one
    /// that took the payment.
    /// </summary>
    public class PaymentBusiness : IPaymentBusiness
    {
    
        /// <summary>
        /// LeShua and BYPay close an order by client_sn alone, while ShouQianBa receives both the
        /// platform sn and client_sn.
        /// </summary>
        public PaymentResult Cancel(string sn,string client_sn)
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.CloseOrder(client_sn);
                case EnumPaymentPlatForm.ShouQianBa:
                    return ShowQianBaBusiness.Cancel(sn, client_sn);
                case EnumPaymentPlatForm.LANVOVEXPay:
                    // LANVOVEXPay fails with an empty message, unlike the other unsupported cases.
                    return new PaymentResult() { Success = false, Message = "" };
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.CloseOrder(client_sn);
                case EnumPaymentPlatForm.ICBCJJXF:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
        /// <summary>
        /// Classifies a payment code by its first two characters only: "134..." yields "03",
        /// "28..." yields "04" and "62..." yields Constants.PAY_UNIONPAY. Codes shorter than two
        /// characters, or with any other prefix such as "16", return an empty string.
        /// </summary>
        public string CheckPayWay(string PayNum)
        {
            string payway = "";
            //输入两位支付码，如果是10-15开头的，就是微信支付；如果是18，25，26，27，28，29，30这7个开头 就是支付宝支付；
            if(PayNum.Length >= 2)
            {
                string paynum = PayNum.Substring(0, 2);
                switch (paynum)
                {
                    case "10":
                    case "11":
                    case "12":
                    case "13":
                    case "14":
                    case "15":
                        payway = "03";
                        break;
                    case "18":
                    case "25":
                    case "26":
                    case "27":
                    case "28":
                    case "29":
                    case "30":
                        payway = "04";
                        break;
                    case "62":
                        payway = Constants.PAY_UNIONPAY;
                        break;
                }
            }
            return payway;
        }
        /// <summary>
        /// Maps the internal codes "03", "04" and Constants.PAY_UNIONPAY to each provider's value:
        /// LeShua and BYPay share text codes, while ShouQianBa uses numeric strings. On those three
        /// platforms an unrecognised code becomes "", so "05" on ShouQianBa returns "". Every other
        /// platform gets the input unchanged, so LANVOVEXPay and ICBCJJXF see the internal code.
        /// </summary>
        public string ConvertPayWay(string payway)
        {
            string payWayBZ = "";
            switch(CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                case EnumPaymentPlatForm.BYPay:
                    if (payway == "04")
                        payWayBZ = "ZFBZF";
                    else if (payway == "03")
                        payWayBZ = "WXZF";
                    else if (payway == Constants.PAY_UNIONPAY)
                        payWayBZ = "UPSMZF";
                    break;
                case EnumPaymentPlatForm.ShouQianBa:
                    if (payway == "04")
                        payWayBZ = "1";
                    else if (payway == "03")
                        payWayBZ = "3";
                    else if (payway == Constants.PAY_UNIONPAY)
                        payWayBZ = "17";
                    break;
                default:
                    payWayBZ = payway;
                    break;
             }
             return payWayBZ;
        }
        /// <summary>
        /// Delegates serial creation to the current provider; an unrecognised platform yields an
        /// empty string rather than a failure result.
        /// </summary>
        public string GetClientSNNew()
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.GetClientSNNew();
                case EnumPaymentPlatForm.ShouQianBa:
                    return ShowQianBaBusiness.GetClientSNNew();
                case EnumPaymentPlatForm.LANVOVEXPay:
                    return LANVOVEXPayBusiness.GetClientSNNew();
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.GetClientSNNew();
                case EnumPaymentPlatForm.ICBCJJXF:
                    return ICBCJJXFBusiness.GetClientSNNew();
                default:
                    return "";
            }
        }
        public EnumPaymentPlatForm GetEnumPaymentPlatForm()
        {
            return CommBusiness.PaymentPlat;
        }
        /// <summary>
        /// payway is forwarded as given, without ConvertPayWay. detailList reaches only LeShua,
        /// LANVOVEXPay and BYPay, and subject reaches only ShouQianBa.
        /// </summary>
        public PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, string subject, string payway, ObservableCollection<RoomDetailsDto> detailList=null)
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.PayBarcode(client_sn, total_amount, dynamic_id, payway, detailList);
                case EnumPaymentPlatForm.ShouQianBa:
                    return ShowQianBaBusiness.Pay(client_sn, total_amount, dynamic_id, subject, payway);
                case EnumPaymentPlatForm.LANVOVEXPay:
                    return LANVOVEXPayBusiness.Pay(client_sn, total_amount, dynamic_id, detailList);
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.PayBarcode(client_sn, total_amount, dynamic_id, payway, detailList);
                case EnumPaymentPlatForm.ICBCJJXF:
                    // LANVOVEXPay and ICBCJJXF receive no payway at all, and ICBCJJXF gets only
                    // the serial, amount and scanned code.
                    return ICBCJJXFBusiness.Pay(client_sn, total_amount, dynamic_id);
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
        public PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway)
        {
            // Conversion happens here, so callers pass the internal code. An already converted
            // value such as "ZFBZF" on LeShua would become "" because ConvertPayWay does not
            // recognise it.
            payway = ConvertPayWay(payway);
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.PayQrcode(client_sn, total_amount, payway);
                case EnumPaymentPlatForm.ShouQianBa:
                    return ShowQianBaBusiness.Precreate(client_sn, total_amount, subject, payway);
                case EnumPaymentPlatForm.LANVOVEXPay:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.PayQrcode(client_sn, total_amount, payway);
                case EnumPaymentPlatForm.ICBCJJXF:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
        /// <summary>
        /// Forwards PayCode into Precreate's payway slot, so it passes through ConvertPayWay like
        /// any other pay-way code; no CheckPayWay step runs here.
        /// </summary>
        public PaymentResult PrecreateByCode(string client_sn, string total_amount, string subject, string PayCode)
        {
            return Precreate( client_sn,  total_amount,  subject, PayCode);
        }
        /// <summary>
        /// LeShua and BYPay look the payment up by client_sn only, while ShouQianBa and LANVOVEXPay
        /// receive both identifiers.
        /// </summary>
        public PaymentResult Query(string sn, string client_sn)
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.PayQuery(client_sn);
                case EnumPaymentPlatForm.ShouQianBa:
                    return ShowQianBaBusiness.Query(sn, client_sn);
                case EnumPaymentPlatForm.LANVOVEXPay:
                    return LANVOVEXPayBusiness.Query(sn, client_sn);
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.PayQuery(client_sn);
                case EnumPaymentPlatForm.ICBCJJXF:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
        /// <summary>
        /// Argument order differs per provider: LeShua and BYPay take client_sn before sn, and only
        /// LANVOVEXPay and BYPay use original_total_fee.
        /// </summary>
        public PaymentResult Refund(string sn, string client_sn, string refund_amount,string paycode,string original_total_fee)
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.Refund(client_sn, sn, refund_amount);
                case EnumPaymentPlatForm.ShouQianBa:
                    // ShouQianBa gets a refund number built from the local clock at one-second
                    // resolution.
                    string out_refund_no = DateTime.Now.ToString("yyyyMMddHHmmss");
                    return ShowQianBaBusiness.Refund(sn, out_refund_no, refund_amount);
                case EnumPaymentPlatForm.LANVOVEXPay:
                    // A paycode of "03" maps to 3, and every other value, including "04" or empty,
                    // maps to 1.
                    int payway = paycode == "03"?3:1;
                    return LANVOVEXPayBusiness.Refund(sn, refund_amount, payway, original_total_fee);
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.Refund(client_sn, sn, refund_amount, original_total_fee);
                case EnumPaymentPlatForm.ICBCJJXF:
                    return ICBCJJXFBusiness.Refund(sn, refund_amount);
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
        /// <summary>
        /// queryResult is passed through only to LeShua and BYPay; the other platforms ignore it
        /// and return a failure.
        /// </summary>
        public PaymentResult RefundQuery(string paymentno, string orderno, PaymentResult queryResult)
        {
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    return LeshuaBusiness.RefundQuery(paymentno, orderno, queryResult);
                case EnumPaymentPlatForm.ShouQianBa:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                case EnumPaymentPlatForm.LANVOVEXPay:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                case EnumPaymentPlatForm.BYPay:
                    return BYPayBusiness.RefundQuery(paymentno, orderno, queryResult);
                case EnumPaymentPlatForm.ICBCJJXF:
                    return new PaymentResult() { Success = false, Message = "平台未开放此接口" };
                default:
                    return new PaymentResult() { Success = false, Message = Constants.PayFlatError };
            }
        }
    }
}
