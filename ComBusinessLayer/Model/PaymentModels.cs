using Models.DtoModels;

namespace ComBusinessLayer.Model
{
    /// <summary>
    /// Values are not contiguous: 0, 2, 8, 10, 11 and 12. Map raw status numbers through the enum,
    /// never by position.
    /// </summary>
    public enum EnumLeShuaQStatus
    {
        /// <summary>
        /// 支付中
        /// </summary>
        Paying = 0,
        /// <summary>
        /// 支付成功
        /// </summary>
        PayOK = 2,
        /// <summary>
        /// 支付失败
        /// </summary>
        PayFail = 8,
        /// <summary>
        /// 退款中
        /// </summary>
        Refunding = 10,
        /// <summary>
        /// 退款成功
        /// </summary>
        RefundOK = 11,
        /// <summary>
        /// 退款失败
        /// </summary>
        RefundFail = 12,

    }
    
    
    /// <summary>
    /// Nothing = 0 is the enum's default value, so an unset field reads as no platform.
    /// </summary>
    public enum EnumPaymentPlatForm
    {
        //未支付
        Nothing=0,
        //收钱吧
        ShouQianBa = 1,
        //乐刷
        LeShua=2,
        //盟亮银
        LANVOVEXPay=3,
        /// <summary>
        /// 民的亚
        /// </summary>
         BYPay=4,
        //工行聚合
        ICBCJJXF=5,
        // 其它写法：未选择支付平台（同 Nothing）
        Null = Nothing,
        UnknowPayment = Nothing,
        notChoice = Nothing,
        LESHUA = LeShua,
        // 乐刷聚合支付即乐刷（LeshuaBusiness 返回的订单状态 2 已支付、8 失败）
        乐刷聚合支付 = LeShua,
        // 当前不会设置的支付平台（CommBusiness.SetPaymentPlat 只设上面五种），比较时总为假
        AliPay = 6,
        ALIPay = AliPay,
        WechatPay = 7,
        UnionPay = 8,
        DCPay = 9,
        DingdongPay = 10,
        ChaoAlPay = 11,
        CommonPay = 12,
        乐刷截屏支付 = 14,
        乐刷虚拟卡支付 = 15,
        好特卖支付 = 16,
        高宏聚合支付宝 = 17
    }

    



    
}
