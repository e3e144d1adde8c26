using Models.ClientModels;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 一卡通会员接口类
    /// </summary>
    public interface IJKCardMemberBusiness
    {
        /// <summary>
        /// 一卡通会员消费付款
        /// </summary>
        BusinessResult OneCardMemberPay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno, string remark = "");

        /// <summary>
        /// 一卡通会员消费退款
        /// </summary>
        BusinessResult OneCardMemberUnPay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno);

        /// <summary>
        /// 获取一卡通会员列表
        /// </summary>
        BusinessResult GetOneCardMemberList(string code);
    }
}
