using ComBusinessLayer.Model;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 支付接口
    /// </summary>
    public interface IPayBusiness
    {
        /// <summary>
        /// 获取支付列表
        /// </summary>
        /// <returns></returns>
        List<t_bi_paywayDto> GetPaywayList();
        /// <summary>
        /// 创建订单
        /// </summary>
        /// <param name="saleMaster"></param>
        /// <returns></returns>
        bool CreateOrder(t_sale_masterDto saleMaster);
        /// <summary>
        /// 更新订单状态
        /// </summary>
        /// <param name="saleid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        bool UpdateOrderStatus(t_sale_masterDto saleid, int status);
        /// <summary>
        /// 退单时，手机扫码支付
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        bool UpdateReturnOrderStatus(t_sale_masterDto saleid);

        /// <summary>
        /// Pays dueinamt online using payCode for the given sale master. detailList is optional and
        /// defaults to null.
        /// </summary>
        PaymentResult OnlinePay(string payCode, decimal dueinamt, t_sale_masterDto Master, ObservableCollection<RoomDetailsDto> detailList = null);
        /// <summary>
        /// Payment methods offered to members. GetMemberInclueVipPaywayList and
        /// GetMemberWrittenPaywayList below give the member-type and written-card lists.
        /// </summary>
        List<t_bi_paywayDto> GetMemberPaywayList();
        /// <summary>
        /// 会员类型的支付方式
        /// </summary>
        /// <returns></returns>
        List<t_bi_paywayDto> GetMemberInclueVipPaywayList();
        /// <summary>
        /// 手写会员卡支付列表
        /// </summary>
        /// <returns></returns>
        List<t_bi_paywayDto> GetMemberWrittenPaywayList();
        /// <summary>
        /// 根据支付ID查询支付方式
        /// </summary>
        /// <param name="payid"></param>
        /// <returns></returns>
        t_bi_paywayDto GetPaywayByPayId(string payid);

        /// <summary>
        /// 包房消费计算
        /// </summary>
        /// <param name="master"></param>
        /// <param name="SalePaywaylist"></param>
        /// <returns></returns>
        BusinessResult MasterCalc(t_sale_masterDto master, ObservableCollection<t_sale_paywayDto> SalePaywaylist);

    }
}
