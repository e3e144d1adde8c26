namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 会员类型 saleamtflag：消费赠送方式
    /// </summary>
    public enum SaleAmtFlag
    {
        /// <summary>
        /// 按消费金额计算赠送
        /// </summary>
        JY = 1
    }

    /// <summary>
    /// 会员类型 salelimitflag：会员卡可支付的范围
    /// </summary>
    public enum SaleLimitFlag
    {
        /// <summary>
        /// 全场均可以使用
        /// </summary>
        ALL = 0,

        /// <summary>
        /// 仅打折项目可以使用会员卡
        /// </summary>
        JY = 1,

        /// <summary>
        /// 仅非优惠项目可以使用会员卡
        /// </summary>
        NotFilter = 2
    }

    /// <summary>
    /// 会员类型 saleroomfree：会员卡是否可支付计时项目
    /// </summary>
    public enum SaleRoomFree
    {
        /// <summary>
        /// 允许支付计时项目
        /// </summary>
        AllowFree = 1
    }

    /// <summary>
    /// 会员类型 saleruleflag：赠送规则（取值 1、2）
    /// </summary>
    public enum MemberGivenRule
    {
        /// <summary>
        /// 按金额：消费满 salebaseamt 赠送 saleuseamt
        /// </summary>
        Amount = 1,

        /// <summary>
        /// 按比例：消费满 salebaseamt 按 saleuseamt% 计算
        /// </summary>
        Discount = 2
    }

    /// <summary>
    /// 会员类型 saleruledoubleflag：阶梯赠送
    /// </summary>
    public enum SaleRuleDouBleFlag
    {
        /// <summary>
        /// 正常规则：赠送一次
        /// </summary>
        NormalRule = 0,

        /// <summary>
        /// 消费叠加：每满 salebaseamt 赠送一次
        /// </summary>
        UsedTime = 1
    }
}
