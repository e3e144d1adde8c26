using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Refunds: full via ReturnMoney, partial via NewPartReturnMaster and then SavePartReturnBill.
    /// </summary>
    public interface IReturnBusiness
    {
        /// <summary>
        /// 退费
        /// </summary>
        /// <param name="salePaywaylist">退费的支付列表</param>
        /// <param name="billno">订单编号</param>
        /// <returns></returns>
        object[] ReturnMoney(List<t_sale_paywayDto> salePaywaylist, string billno);

        /// <summary>
        /// 创建部分退款单
        /// </summary>
        /// <param name="oldMaster"></param>
        /// <param name="returnAmt"></param>
        /// <returns></returns>
        t_sale_masterDto NewPartReturnMaster(t_sale_masterDto oldMaster, decimal returnAmt);


        /// <summary>
        /// 保存新单
        /// </summary>
        /// <param name="master"></param>
        /// <param name="detailList"></param>
        /// <param name="salePayList"></param>
        /// <returns></returns>
        BusinessResult SavePartReturnBill(t_sale_masterDto master,List<t_sale_projectDto> detailList, 
            List<t_sale_paywayDto> salePayList);


        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <param name="salemaster"></param>
        /// <returns></returns>
        BusinessResult GetOrderDetail(t_sale_masterDto salemaster);
    }
}
