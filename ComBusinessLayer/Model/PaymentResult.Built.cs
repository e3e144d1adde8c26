namespace ComBusinessLayer.Model
{
    /// <summary>
    /// Outcome of one payment call. Success, ErrorCode and the three exception flags tell the
    /// caller how to react. ErrorCode and ClientSNCheck start as "" so they can be compared without
    /// a null check. The other strings start null.
    /// </summary>
    public class PaymentResult
    {
        /// <summary>
        /// 错误码,用做业务相关之处理机制,如:9001--需提示操作员做重复交易处理,9002--交易超时[此交易订单失效，请重新下单支付],31001--支付超时,5001--请扫码者重试当前付款码...
        /// </summary>
        public string ErrorCode = "";
        /// <summary>
        /// 是否支付成功
        /// </summary>
        public bool Success;

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PaymentNo;

        /// <summary>
        /// 流水号
        /// </summary>
        public string OrderNo;
        /// <summary>
        /// 信息
        /// </summary>
        public string Message;

        /// <summary>
        /// 返回状态码
        /// </summary>
        public string Status;

        /// <summary>
        /// 订单状态
        /// </summary>
        public string OrderStatus;

        /// <summary>
        /// 乐刷-订单状态
        /// </summary>
        public int LeShuaOrderStatus;

        /// <summary>
        /// 二维码
        /// </summary>
        public string QrCode;

        /// <summary>
        /// 支付类型
        /// </summary>
        public string PayWay;
        /// <summary>
        /// 调用PaymentInterface的ClientSN
        /// </summary>
        public string ClientSN;
        /// <summary>
        /// 来自PaymentInterface的ResultCode
        /// </summary>
        public string ResultCode;
        /// <summary>
        /// 核验ClientSN[防止未响应掉扣,而产生不会被交易返回函数返回的问题之情况]
        /// </summary>
        public string ClientSNCheck = "";
        /// <summary>
        /// 实付金额,eg. 2000.21
        /// </summary>
        public string Amount;

        /// <summary>
        /// 取消订单，退款单号
        /// </summary>
        public string RefundOrderNo;
        /// <summary>
        /// 支付接口调用异常,如:返回值为空或返回文本不符合json格式
        /// </summary>
        public bool IsException;
        /// <summary>
        /// 是否WEB异常[如支付接口无响应]
        /// </summary>
        public bool IsWebException;

        /// <summary>
        /// 连接服务器失败[可以继续下单进行扫付款码]
        /// </summary>
        public bool IsConnectServerFail;

        /// <summary>
        /// 电银退款Id
        /// </summary>
        public string MerchantRefundId;

        /// <summary>
        /// These fields stay null unless the payment call fills them.
        /// </summary>
        public string wx_transaction_id;
        public string wx_merchant_id;
        public string wx_sub_merchant_id;
        public string wx_openid;

    }
}
