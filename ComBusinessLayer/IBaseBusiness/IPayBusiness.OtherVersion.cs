/*
 * Declares payment operations: the full and member payway lists, a single payway by id, order
 * creation and status changes on a sale master, online payment by pay code, and recalculating a
 * master against its payway collection with a BusinessResult.
 */
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IPayBusiness
    {
        /// <summary>
        /// 获取支付方式
        /// </summary>
        List<t_bi_paywayDto> GetPaywayList();

        bool CreateOrder(t_sale_masterDto saleMaster);

        /// <summary>
        /// The saleid parameter is a whole t_sale_masterDto, not an id string, and it comes with an
        /// int status.
        /// </summary>
        bool UpdateOrderStatus(t_sale_masterDto saleid, int status);
        /// <summary>
        /// This takes the same master DTO but no status value, so the resulting status is fixed by
        /// the implementation.
        /// </summary>
        bool UpdateReturnOrderStatus(t_sale_masterDto saleid);
        /// <summary>
        /// 在线支付
        /// </summary>
        /// <param name="payCode">0红外支付 8移动支付宝 40移动微信 90银联</param>
        /// <param name="dueinamt">应收金额</param>
        /// <param name="Master"></param>
        /// <returns></returns>
        ComBusinessLayer.Model.PaymentResult OnlinePay(string payCode, decimal dueinamt, t_sale_masterDto Master, ObservableCollection<RoomDetailsDto> detailList = null);
        /// <summary>
        /// Returns only the payways offered to members, while GetPaywayList above has no such
        /// restriction.
        /// </summary>
        List<t_bi_paywayDto> GetMemberPaywayList();
        t_bi_paywayDto GetPaywayByPayId(string payid);

        /// <summary>
        /// 主单重新计算
        /// </summary>
        /// <param name="master"></param>
        /// <param name="SalePaywaylist"></param>
        /// <returns></returns>
        BusinessResult MasterCalc(t_sale_masterDto master, ObservableCollection<t_sale_paywayDto> SalePaywaylist);


    }
}
