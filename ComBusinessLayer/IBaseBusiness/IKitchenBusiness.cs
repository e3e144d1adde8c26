using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 厨房打印业务层接口
    /// </summary>
    public interface IKitchenBusiness
    {
        bool OperationKitchen(t_bi_print_infoDto printinfo);

        /// <summary>
        /// Removes several kitchen print entries by their int ids in one call.
        /// </summary>
        bool DeleteKitchen(List<int> kitchenids);

        t_bi_print_infoDto GetKitchen(int kitchenid);

        List<t_bi_print_infoDto> GetKitchenList();

        /// <summary>
        /// type: 0 商品厨打, 1 项目厨打 (CDPrintType); without it, the product printers.
        /// </summary>
        List<t_bi_print_infoDto> GetKitchenListByProduct(int type = 0);

    }
}
