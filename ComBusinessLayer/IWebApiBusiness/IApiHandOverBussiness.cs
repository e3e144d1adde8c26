using Models.ClientModels;
using System;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 交接接口类
    /// </summary>
    public interface IApiHandOverBussiness
    {
        /// <summary>
        /// 获取开牌数、退单数、实际营业额的数据
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        BusinessResult GetVipBillSumBySid(DateTime startDate, DateTime endDate);


    }
}
