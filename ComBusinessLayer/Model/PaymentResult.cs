namespace ComBusinessLayer.Model
{
    /// <summary>
    /// Result of a payment call. When Success is false, ErrorCode and Message carry the reason.
    /// ErrorCode and ClientSNCheck start as empty strings, while the other string fields start as
    /// null.
    /// </summary>
    public class PaymentResult
    {
        public bool Success;      // 返回值 true 成功；false 失败
        public string ErrorCode = ""; // 返回值为false时,记录错误代码
        public string PaymentNo;        // 返回收款单号
        public string OrderNo;          // 返回收款订单号
        public string Message;    // 返回值 Success 为 false 时，存错误信息。
        public string Status;     // 返回微信订单状态,支付时为：支付状态(1 -- 支付成功 0 -- 支付失败 2 -- 正在支付中)
        public string OrderStatus; //是否已作成功
        /// <summary>
        /// Unlike the string Status fields, this is an int code; its values are listed on the next
        /// line.
        /// </summary>
        public int LeShuaOrderStatus;//乐刷会员卡查询订单状态
        //(1 -- 未支付 2 -- 已支付 3 -- 退款 4 -- 已销单 5 -- 预授权 6 -- 加购);
        public string QrCode;     // 返回收款二维码
        public string PayWay;      // 返回支付方式
        public string ClientSN;
        public string ClientSNCheck = "";  // 客户交易凭证号校验用
        public string wx_transaction_id;
        public string wx_merchant_id;
        public string wx_sub_merchant_id;
        public string wx_openid;
        public string ResultCode;// 返回微信操作结果(SUCCESS/FAIL)
        public string Amount;
        public string RefundOrderNo; //退款单号
        public bool IsException;//是否异常订单
        public bool IsWebException;//web异常导致订单失败
        public bool IsConnectServerFail;//连接店酒通服务端异常
        public string MerchantRefundId;//京东退款返回单？
    }
}
