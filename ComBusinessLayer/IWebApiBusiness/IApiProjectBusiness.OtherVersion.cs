using Models.ClientModels;
using Models.DtoModels;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Set meal lookups. Both calls return a BusinessResult.
    /// </summary>
    public interface IApiProjectBusiness
    {
        /// <summary>
        /// 获取套餐信息
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        BusinessResult GetSetmealList(string cond);
        /// <summary>
        /// 获取获取套餐详情
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        BusinessResult GetSetmealDetails(string billid);
    }
}
