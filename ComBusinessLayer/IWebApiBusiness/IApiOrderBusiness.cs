using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 订单接口类
    /// </summary>
    public interface IApiOrderBusiness
    {
        /// <summary>
        /// 上传销售流水
        /// </summary>
        /// <param name="isTip">上传时显示等待提示（实现中的 isloading）</param>
        /// <returns></returns>
        bool UpLoadSaleInfo(bool auto = true,string salebtnflag="",bool isTip = false);

        //获取网络订单
        BusinessResult GetOnlineOderList(DateTime startdate, DateTime enddate, string roomno, 
        string billno, string cond, Int32 currentpage, Int32 pagesize);

        //获取网络订单详情
        BusinessResult GetOnlineOderDetails(string saleid);

        /// <summary>
        /// Has the same signature as GetOrderDetail and GetOnlineOderDetails. All take a saleid, so
        /// a swapped call compiles and must be caught by name.
        /// </summary>
        BusinessResult GetOderDetails(string saleid);


        /// <summary>
        /// 获取账单列表
        /// </summary>
        /// <returns></returns>
        BusinessResult GetOderList( DateTime startdate, DateTime enddate, string roomno,
            string billno, string cond, Int32 currentpage, Int32 pagesize,string orderFlag,string handcardno,string payname);

        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <returns></returns>
        BusinessResult GetOrderDetail(string saleid);

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult OrderRetPay(string saleid);

        /// <summary>
        /// 新增退款修改订单
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        BusinessResult NewOrderRetPay(string saleid);

        /// <summary>
        /// 新增修改订单
        /// </summary>
        /// <param name="saleid"></param>
        /// <param name="salePaywayList"></param>
        /// <param name="changeamt"></param>
        /// <param name="payment"></param>
        /// <returns></returns>
        BusinessResult OrderNewPay(string saleid, List<t_sale_paywayDto> salePaywayList, string changeamt, string payment);

        /// <summary>
        ///获取 日结数据
        /// </summary>
        /// <param name="logintime"></param>
        /// <param name="logouttime"></param>
        /// <returns></returns>
        BusinessResult GetDailyStatement(DateTime logintime, DateTime logouttime);
    }
}
