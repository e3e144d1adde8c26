/*
 * Declares sale lookups. QuerySaleMasterList searches masters by a date range plus bed, member and
 * bill numbers. Every other method returns one kind of sale line for a single saleid, and
 * QuerySalePPList and QuerySaleProjectList both return t_sale_projectDto lists.
 */
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IDataQueryBusiness
    {
        List<t_sale_masterDto> QuerySaleMasterList(DateTime start, DateTime end, string bedno, string vipno, string billno);

        List<t_sale_paywayDto> QuerySalePaywayList(string saleid);

        List<t_sale_projectDto> QuerySalePPList(string saleid);

        List<t_sale_roomDto> QuerySaleRoomList(string saleid);

        List<t_sale_bedDto> QuerySaleBedList(string saleid);

        List<t_sale_handcardDto> QuerySaleHandcardList(string saleid);

        List<t_sale_serviceDto> QuerySaleServiceList(string saleid);

        List<t_sale_productDto> QuerySaleProdctList(string saleid);

        List<t_sale_projectDto> QuerySaleProjectList(string saleid);

    }
}
