using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Refund contract. ReturnMoney returns an untyped object[], so callers must know its layout.
    /// The other members return DTOs or BusinessResult.
    /// </summary>
    public interface IReturnBusiness
    {
        /// <summary>
        /// 退款处理
        /// </summary>
        /// <param name="salePaywaylist"></param>
        /// <param name="billno"></param>
        object[] ReturnMoney(List<t_sale_paywayDto> salePaywaylist, string billno);


        /// <summary>
        /// 创建部分退单sale_master对象
        /// </summary>
        /// <param name="oldMaster"></param>
        /// <returns></returns>
        t_sale_masterDto NewPartReturnMaster(t_sale_masterDto oldMaster, decimal returnAmt);

        /// <summary>
        /// 保存部分退账单
        /// </summary>
        /// <param name="master"></param>
        /// <param name="detailList"></param>
        /// <param name="salePayList"></param>
        /// <returns></returns>
        BusinessResult SavePartReturnBill(t_sale_masterDto master, List<t_sale_projectDto> detailList, List<t_sale_paywayDto> salePayList);

        /// <summary>
        /// 获取订单详情（退款）
        /// </summary>
        /// <param name="salemaster"></param>
        /// <returns></returns>
        BusinessResult GetOrderDetail(t_sale_masterDto salemaster);
    }
}
