using Models.DtoModels;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// t_sale_master 销售主表业务层
    /// </summary>
    public interface IMasterDBBusiness
    {
        /// <summary>
        /// 刷新应收金额和支付列表
        /// </summary>
        /// <param name="Master"></param>
        /// <param name="SalePaywaylist"></param>
        void RefreshHandleAmount(t_sale_masterDto Master, ObservableCollection<t_sale_paywayDto> SalePaywaylist);

        /// <summary>
        /// 获取销售流水单号
        /// master的billno和salepayway的payid通用
        /// </summary>
        /// <returns></returns>
        int GetMaxMasterBillNoCounter(int sid);

    }
}
