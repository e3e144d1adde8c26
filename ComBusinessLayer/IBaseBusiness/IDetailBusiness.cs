/*
 * Contract for sale-project detail work: recalculating one project line, and saving a sale master
 * together with its payment lines and project lines.
 */
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IDetailBusiness
    {
        t_sale_projectDto DetailCalc(t_sale_projectDto Model);
        bool InsertDetail(t_sale_masterDto salemaster,List<t_sale_paywayDto> salepaywayDto, List<t_sale_projectDto> saleprojectList);
    }
}
