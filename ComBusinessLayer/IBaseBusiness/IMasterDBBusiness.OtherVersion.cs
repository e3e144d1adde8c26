/*
 * Declares refreshing a sale master from its payway collection and reading the highest bill number
 * counter for a given sid.
 */
using Models.DtoModels;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 主单信息操作
    /// </summary>
    public interface IMasterDBBusiness
    {
        void RefreshHandleAmount(t_sale_masterDto Master, ObservableCollection<t_sale_paywayDto> SalePaywaylist);

        int GetMaxMasterBillNoCounter(int sid);
        
    }
}
