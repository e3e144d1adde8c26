using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Discount packages, plus checks for applicable combo and promotion discounts. The checks take
    /// no arguments, so they work from state held outside the call.
    /// </summary>
    public interface IDiscountBusiness
    {
        /// <summary>
        /// 优惠套餐
        /// </summary>
        /// <returns></returns>
        List<t_discount_masterDto> GetDiscountPackageList();

        /// <summary>
        /// 通过id获取优惠套餐
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        t_discount_masterDto GetDiscountPackageByBillId(string billid);

        /// <summary>
        /// 检测是否有可以执行的优惠
        /// 组合优惠
        /// </summary>
        /// <returns></returns>
        bool CheckCombo();

        /// <summary>
        /// 检测是否有可以执行的优惠
        /// 促销优惠
        /// </summary>
        /// <returns></returns>
        bool CheckPromotion();
    }
}
