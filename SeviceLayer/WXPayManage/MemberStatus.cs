namespace SeviceLayer.WXPayManage
{
    /// <summary>
    /// 会员卡状态（t_vip_info.cardstatus）：0 停用、1 正常、2 挂失、3 作废
    /// </summary>
    public enum MemberStatus
    {
        Deny = 0,
        Normal = 1,
        Loss = 2,
        Remove = 3
    }

    /// <summary>
    /// 消费明细的促销标记（RoomDetailsDto.bxxpxxflag）：PromotionService 按单价促销写 1，满减分摊写 3
    /// </summary>
    public enum BoosType
    {
        FANNEW = 1,
        ROOM = 3
    }
}
