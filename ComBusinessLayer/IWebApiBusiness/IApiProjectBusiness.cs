using Models.ClientModels;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 项目接口类
    /// </summary>
   public interface IApiProjectBusiness
    {
        /// <summary>
        /// 获取项目套餐
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        BusinessResult GetSetmealList(string cond = "");

        /// <summary>
        /// 获取项目套餐详情
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        BusinessResult GetSetmealDetails(string billid);


        /// <summary>
        /// 查询技师
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        BusinessResult getTList(string projectid);

    }
}
