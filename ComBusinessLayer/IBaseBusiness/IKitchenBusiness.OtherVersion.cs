using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Kitchen print setups are keyed by an int id, unlike most records here, which use string ids.
    /// </summary>
    public interface IKitchenBusiness
    {
        /// <summary>
        /// 厨打新增编辑
        /// </summary>
        /// <returns></returns>
        bool OperationKitchen(t_bi_print_infoDto printinfo);

        /// <summary>
        /// 删除厨房
        /// </summary>
        /// <returns></returns>
        bool DeleteKitchen(List<int> kitchenids);

        /// <summary>
        /// 厨打详情
        /// </summary>
        /// <param name="kitchenid"></param>
        /// <returns></returns>
        t_bi_print_infoDto GetKitchen(int kitchenid);

        /// <summary>
        /// 厨打列表
        /// </summary>
        /// <returns></returns>
        List<t_bi_print_infoDto> GetKitchenList();

        /// <summary>
        /// Kitchen setups as they relate to products.
        /// </summary>
        List<t_bi_print_infoDto> GetKitchenListByProduct();

        
    }
}
