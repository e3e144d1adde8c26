using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Sales queries. The master list is filtered by date range and optional bed, member and bill
    /// numbers. Each detail list is keyed by one saleid. QuerySalePPList and QuerySaleProjectList
    /// both return t_sale_projectDto lists.
    /// </summary>
    public interface IDataQueryBusiness
    {
        /// <summary>
        /// 查询销售消费主表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="bedno"></param>
        /// <param name="vipno"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        List<t_sale_masterDto> QuerySaleMasterList(DateTime start, DateTime end, string bedno, string vipno, string billno);
        /// <summary>
        /// 查询支付
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_paywayDto> QuerySalePaywayList(string saleid);
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_projectDto> QuerySalePPList(string saleid);


        /// <summary>
        ///包房
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_roomDto> QuerySaleRoomList(string saleid);

        /// <summary>
        /// 床位
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_bedDto> QuerySaleBedList(string saleid);

        /// <summary>
        ///手牌
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_handcardDto> QuerySaleHandcardList(string saleid);
        /// <summary>
        /// 服务--明细
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_serviceDto> QuerySaleServiceList(string saleid);
        /// <summary>
        /// 商品--明细
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_productDto> QuerySaleProdctList(string saleid);
        /// <summary>
        /// 项目卡消费
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        List<t_sale_projectDto> QuerySaleProjectList(string saleid);
    }
}
