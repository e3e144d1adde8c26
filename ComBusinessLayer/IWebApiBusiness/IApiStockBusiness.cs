using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Stock queries and adjustments. Paged lists take page and pagesize.
    /// </summary>
    public interface IApiStockBusiness
    {
        #region 库存

        //获取库存仓库
        BusinessResult GetContainerList();
        //获取总库存列表
        BusinessResult GetStockList(queryConditionDto queryModel, int page, int pagesize);

        /// <summary>
        /// Returns List&lt;object&gt; rather than BusinessResult, so there is no success flag to
        /// check.
        /// </summary>
        List<object> GetStockInTypeList();

        /// <summary>
        /// Has no withAll switch, unlike GetStockAdjustTypeList, which defaults withAll to true.
        /// </summary>
        List<object> GetStockOutTypeList();

        /// <summary>
        /// 入库详情
        /// </summary>
        /// <param name="productid"></param>
        /// <returns></returns>
        BusinessResult GetStockInDetailList(queryConditionDto queryModel, string productid, int page, int pagesize);

        /// <summary>
        /// 出库详情
        /// </summary>
        /// <returns></returns>
        BusinessResult GetStockOutDetailList(queryConditionDto queryModel, string productid, int page, int pagesize);
        /// <summary>
        /// 获取库存调整类型
        /// </summary>
        /// <returns></returns>
        List<object> GetStockAdjustTypeList(bool withAll = true);

        /// <summary>
        /// 获取库存调整单列表
        /// </summary>
        /// <returns></returns>
        BusinessResult GetStockAdjustList(queryConditionDto queryModel, int page, int pagesize);

        /// <summary>
        /// 获取库存调整详情
        /// </summary>
        /// <param name="master"></param>
        /// <returns></returns>
        BusinessResult GetStockAdjustDetail(t_kc_modify_masterDto master);

        /// <summary>
        /// 新增库存调整
        /// </summary>
        /// <param name="master"></param>
        /// <param name="detailList"></param>
        /// <returns></returns>
        BusinessResult StockAdjustNew(t_kc_modify_masterDto master, List<t_kc_modify_detailDto> detailList);

        /// <summary>
        /// 获取指定仓库的产品库存
        /// </summary>
        /// <param name="master"></param>
        /// <param name="prodlist"></param>
        /// <returns></returns>
        BusinessResult GetCounterTotalByProduct(t_kc_modify_masterDto master, List<t_bi_productDto> prodlist);

        /// <summary>
        /// 获取产品库存列表
        /// </summary>
        /// <param name="productid"></param>
        /// <returns></returns>
        BusinessResult GetProductStockList(string productid);
        #endregion
    }
}
