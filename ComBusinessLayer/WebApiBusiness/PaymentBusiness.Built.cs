/*
 * Routes payment operations such as barcode pay, QR precreate, query, cancel, refund and refund
 * query to whichever provider CommBusiness.PaymentPlat names. The platform is read again on every
 * call, so a change to it applies to the next operation. When a provider lacks an operation, a
 * failed PaymentResult with a message is built locally. An unrecognized platform fails with
 * Constants.PayFlatError. Pay-way codes move in two steps: CheckPayWay turns a scanned code's
 * prefix into the internal codes "03", "04" or Constants.PAY_UNIONPAY, and ConvertPayWay turns
 * those into provider-specific values before a QR precreate. GetClientSNNew supplies a client_sn
 * from the active provider, which is the identifier the other operations take.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.WebApiBusiness
{
    public class PaymentBusiness : IPaymentBusiness
    {
        /// <summary>
        /// 取消付款
        /// </summary>
        /// <param name="client_sn">支付请求订单号(商户客户端生成)</param>
        public PaymentResult Cancel(string sn, string client_sn)
        {
            // LeShua and BYPay close an order by client_sn alone, while ShouQianBa receives both
            // sn and client_sn.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.CloseOrder(client_sn);
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return PayBusiness.ShowQianBaBusiness.Cancel(sn, client_sn);
                    }
                // LANVOVEXPay fails with an empty message, unlike the ICBCJJXF branch, which gives
                // a reason text.
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = ""
                        };
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.CloseOrder(client_sn);
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }
        }

        /// <summary>
        /// Maps a scanned payment code to an internal pay-way code by its first two characters. For
        /// example, "134…" gives "03", "28…" or "18…" gives "04", and "62…" gives
        /// Constants.PAY_UNIONPAY. PayNum must not be null, because its Length is read first.
        /// </summary>
        public string CheckPayWay(string PayNum)
        {
            string paytype = "";
            // Codes shorter than two characters, and any unlisted prefix, leave paytype as "",
            // which is the value returned.
            if (PayNum.Length >= 2)
            {
                switch (PayNum.Substring(0, 2))
                {
                    //微信
                    case "10":
                    case "11":
                    case "12":
                    case "13":
                    case "14":
                    case "15":
                        paytype = "03";
                        break;
                    //支付宝
                    case "25":
                    case "26":
                    case "27":
                    case "28":
                    case "29":
                    case "30":
                    case "18":
                        paytype = "04";
                        break;
                    //银联扫码
                    case "62":
                        paytype = Constants.PAY_UNIONPAY;
                        break;
                    default:
                        break;
                }
            }
            return paytype;
        }

        /// <summary>
        /// Translates the internal codes from CheckPayWay into the active provider's values. For
        /// example, "04" becomes "ZFBZF" under LeShua or BYPay, but "1" under ShouQianBa. On these
        /// three platforms an unmatched code gives "" rather than the input.
        /// </summary>
        public string ConvertPayWay(string payway)
        {
            string paytype = "";
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                case EnumPaymentPlatForm.BYPay:
                    {
                        if (payway == "04")
                        {
                            paytype = "ZFBZF";
                        }
                        else if (payway == "03")
                        {
                            paytype = "WXZF";
                        }
                        else if (payway == Constants.PAY_UNIONPAY)
                        {
                            paytype = "UPSMZF";
                        }
                        break;
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        if (payway == "04")
                        {
                            paytype = "1";
                        }
                        else if (payway == "03")
                        {
                            paytype = "3";
                        }
                        else if (payway == Constants.PAY_UNIONPAY)
                        {
                            paytype = "17";
                        }
                        break;
                    }
                // LANVOVEXPay, ICBCJJXF and unknown platforms reach here, so they receive the internal
                // code as it came in.
                default:
                    { 
                        paytype = payway; 
                        break;
                    }
            }
            return paytype;
        }

        /// <summary>
        /// 获取新的支付请求订单号
        /// </summary>
        public string GetClientSNNew()
        {
            // Each provider generates its own client order number. An unrecognized platform
            // returns "", so callers get an empty client_sn rather than an exception.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.GetClientSNNew();
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return PayBusiness.ShowQianBaBusiness.GetClientSNNew();
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return PayBusiness.LANVOVEXPayBusiness.GetClientSNNew();
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.GetClientSNNew();
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        return PayBusiness.ICBCJJXFBusiness.GetClientSNNew();
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// Returns the same static setting that every switch in this class reads, so callers can
        /// tell which branch their calls will take.
        /// </summary>
        public EnumPaymentPlatForm GetEnumPaymentPlatForm()
        {
            return CommBusiness.PaymentPlat;
        }

        /// <summary>
        /// 被扫支付
        /// 
        /// </summary>
        /// <param name="client_sn">支付请求订单号(商户客户端生成)</param>
        /// <param name="total_amount">订单总金额</param>
        /// <param name="dynamic_id">二维码的动态ID或条码号或手机号</param>
        /// <param name="subject">号订单标题 UTF8编码 32位以内</param>
        /// <param name="payway">二维码渠道 WXZF/ZFBZF/QQZF/BDZF/JDZF/YLZF </param>
        /// <returns></returns>
        public PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, string subject,
            string payway, ObservableCollection<RoomDetailsDto> detailList = null)
        {
            // Unlike Precreate, payway is forwarded here without passing through ConvertPayWay.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        // Only LeShua, LANVOVEXPay and BYPay receive detailList. ShouQianBa receives
                        // subject instead, and ICBCJJXF receives neither.
                        return LeshuaBusiness.PayBarcode(client_sn, total_amount, dynamic_id, payway, detailList);
                    }

                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return PayBusiness.ShowQianBaBusiness.Pay(client_sn, total_amount, dynamic_id, subject, payway);
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return PayBusiness.LANVOVEXPayBusiness.Pay(client_sn, total_amount, dynamic_id, detailList);
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.PayBarcode(client_sn, total_amount, dynamic_id, payway, detailList);
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        // ICBCJJXF receives neither payway nor subject, only the order number,
                        // amount and scanned code.
                        return PayBusiness.ICBCJJXFBusiness.Pay(client_sn, total_amount, dynamic_id);
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }
        }

        /// <summary>
        /// 扫码付款
        /// </summary>
        /// <param name="client_sn">订单号</param>
        /// <param name="total_amount">订单金额</param>
        /// <param name="subject">商品名称</param>
        /// <param name="payway">支付方式</param>
        /// <returns></returns>
        public PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway)
        {
            // Conversion happens before dispatch, so providers receive their own codes. For
            // example, an input of "03" reaches LeShua as "WXZF" and ShouQianBa as "3". On
            // LANVOVEXPay and ICBCJJXF the converted value is never used, because both branches
            // fail.
            payway = ConvertPayWay(payway);

            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.PayQrcode(client_sn, total_amount, payway);
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return PayBusiness.ShowQianBaBusiness.Precreate(client_sn, total_amount, subject, payway);
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.PayQrcode(client_sn, total_amount, payway);
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }
        }

        /// <summary>
        /// 扫码支付
        /// </summary>
        /// <param name="client_sn">订单号</param>
        /// <param name="total_amount">订单金额</param>
        /// <param name="subject">商品名称</param>
        /// <param name="PayCode">微信/支付宝支付码</param>
        /// <returns></returns>
        public PaymentResult PrecreateByCode(string client_sn, string total_amount, string subject, string PayCode)
        {
            // PayCode takes the payway position and so goes through ConvertPayWay. On LeShua,
            // BYPay and ShouQianBa, any value other than "03", "04" or Constants.PAY_UNIONPAY
            // becomes "".
            return Precreate(client_sn, total_amount, subject, PayCode);
        }

        /// <summary>
        /// 微慧康（云闪付）查询：按当前支付平台查询交易，CheckType 不区分
        /// </summary>
        public PaymentResult VHKQuery(int CheckType, string sn, string client_sn)
        {
            // The call result is returned unchanged, so the outcome is whatever Query gives for
            // the current platform.
            return Query(sn, client_sn);
        }

        /// <summary>
        /// 微慧康（云闪付）撤单：按当前支付平台关闭订单，CheckType 不区分
        /// </summary>
        public PaymentResult VHKCancel(int CheckType, string sn, string client_sn)
        {
            // Cancelling here behaves exactly like Cancel, including the failure results for
            // platforms without a close operation.
            return Cancel(sn, client_sn);
        }

        /// <summary>
        /// 查询交易
        /// </summary>
        /// <param name="sn">支付网关生成的订单号 或 PAAS平台交易流水号</param>
        /// <param name="client_sn">支付请求订单号(商户客户端生成)</param>
        public PaymentResult Query(string sn, string client_sn)
        {
            // LeShua and BYPay query by client_sn only, while ShouQianBa and LANVOVEXPay also receive
            // sn.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.PayQuery(client_sn);
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return PayBusiness.ShowQianBaBusiness.Query(sn, client_sn);
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return PayBusiness.LANVOVEXPayBusiness.Query(sn, client_sn);
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.PayQuery(client_sn);
                    }
                // ICBCJJXF has no query operation, so this fails locally without contacting the
                // provider.
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }

        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sn">支付网关生成的订单号 或 PAAS平台交易流水号</param>
        /// <param name="client_sn">支付请求订单号(商户客户端生成)</param>
        /// <param name="refund_amount">退款金额（单位：元）</param>
        public PaymentResult Refund(string sn, string client_sn, string refund_amount, string paycode, string original_total_fee)
        {
            // Each provider needs different identifiers. LeShua and BYPay take client_sn before
            // sn, ShouQianBa and ICBCJJXF use sn only, and LANVOVEXPay also needs the original total.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.Refund(client_sn, sn, refund_amount);
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        // The refund identifier is local time to the second, 14 digits from year
                        // to second. Two ShouQianBa refunds started within the same second get the
                        // same value, and client_sn is not passed on.
                        var client_refund_sn = DateTime.Now.ToString("yyyyMMddHHmmss"); //唯一标识
                        return PayBusiness.ShowQianBaBusiness.Refund(sn, client_refund_sn, refund_amount);
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        // The LANVOVEXPay refund type depends only on whether paycode is "03". Every
                        // other paycode, including null, gives 1.
                        var refundtype = paycode == "03" ? 3 : 1;
                        return PayBusiness.LANVOVEXPayBusiness.Refund(sn, refund_amount, refundtype, original_total_fee);
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        // BYPay takes client_sn before sn, as LeShua does, but also needs
                        // original_total_fee.
                        return PayBusiness.BYPayBusiness.Refund(client_sn, sn, refund_amount, original_total_fee);
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        // ICBCJJXF refunds by the gateway sn and amount only.
                        return PayBusiness.ICBCJJXFBusiness.Refund(sn, refund_amount);
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }
        }

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="paymentno">原商户订单号</param>
        /// <param name="orderno">支付平台退款流水号 或 支付网关生成的订单号</param>
        /// <param name="queryResult">退款日期，格式为yyyyMMdd，如20160120</param>
        public PaymentResult RefundQuery(string paymentno, string orderno,PaymentResult queryResult)
        {
            // Only LeShua and BYPay run a refund query, and every other known platform fails
            // locally. queryResult is a PaymentResult that is forwarded unchanged to the provider
            // call.
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                    {
                        return LeshuaBusiness.RefundQuery(paymentno, orderno, queryResult);
                    }
                case EnumPaymentPlatForm.ShouQianBa:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                case EnumPaymentPlatForm.LANVOVEXPay:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                case EnumPaymentPlatForm.BYPay:
                    {
                        return PayBusiness.BYPayBusiness.RefundQuery(paymentno, orderno, queryResult);
                    }
                case EnumPaymentPlatForm.ICBCJJXF:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = "平台未开放此接口"
                        };
                    }
                default:
                    {
                        return new PaymentResult()
                        {
                            Success = false,
                            Message = Constants.PayFlatError
                        };
                    }
            }
        }
    }
}
