using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Orders and reports. UpLoadSaleInfo returns a bool; every other method returns
    /// BusinessResult.
    /// </summary>
    public interface IApiOrderBusiness
    {
        /// <summary>
        /// 上传单据
        /// </summary>
        /// <param name="auto"></param>
        /// <returns></returns>
        bool UpLoadSaleInfo(bool auto = true);
        /// <summary>
        /// 获取在线订单列表
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="currentpage"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        BusinessResult GetOnlineOderList(DateTime startdate, DateTime enddate, string roomno, string billno, string cond, int currentpage, int pagesize);
        /// <summary>
        /// 获取在线订单详情
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult GetOnlineOderDetails(string saleid);
        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult GetOderDetails(string saleid);
        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="currentpage"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        BusinessResult GetOderList(DateTime startdate, DateTime enddate, string roomno, string billno, string cond, int currentpage, int pagesize, string orderFlag);

        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult GetOrderDetail(string saleid);

        /// <summary>
        /// 订单退款接口
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult OrderRetPay(string saleid);
        /// <summary>
        /// 订单重新结账
        /// </summary>
        /// <param name="saleid"></param>
        /// <param name="salePaywayList"></param>
        /// <param name="changeamt"></param>
        /// <param name="payment"></param>
        /// <returns></returns>
        BusinessResult OrderNewPay(string saleid, List<t_sale_paywayDto> salePaywayList, string changeamt, string payment);

        /// <summary>
        /// 获取销售报表
        /// </summary>
        /// <param name="startdatetime"></param>
        /// <param name="enddatetime"></param>
        /// <returns></returns>
        BusinessResult GetReport(string startdatetime, string enddatetime);
    }
}
