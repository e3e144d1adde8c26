/*
 * Declares DetailCalc on one project line, and InsertDetail, which takes a sale master with its
 * payway and project lists.
 */
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IDetailBusiness
    {
        t_sale_projectDto DetailCalc(t_sale_projectDto Model);

        bool InsertDetail(t_sale_masterDto salemaster, List<t_sale_paywayDto> salepaywayDto, List<t_sale_projectDto> saleprojectList);
    }
}
