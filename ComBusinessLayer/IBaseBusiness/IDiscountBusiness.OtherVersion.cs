/*
 * Declares listing the discount packages and fetching one package by its billid.
 */
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IDiscountBusiness
    {
        List<t_discount_masterDto> GetDiscountPackageList();

        t_discount_masterDto GetDiscountPackageByBillId(string billid);
    }
}
