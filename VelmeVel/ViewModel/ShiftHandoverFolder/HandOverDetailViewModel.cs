/*
 * Shows one shift-handover record in detail, with its header and its detail rows grouped by
 * payment way. The constructor stores the header DTO it receives and uses its flowid to query the
 * detail rows through the business object. It then converts those rows into an observable
 * collection for binding.
 */
using System.Collections.ObjectModel;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.CommandWpf;
using Models.DtoModels;

namespace VelmeVel.ViewModel.ShiftHandoverFolder
{
    public class HandOverDetailViewModel : BaseViewModel
    {
        public HandOverDetailViewModel(t_sale_obvinorDto info)
        {
            WinTitle = "交班记录详情";
            OBVINORInfo = info;      
            // If the query returns null, the null-conditional call leaves OBVINORFlowList null,
            // replacing the empty collection it was initialized with.
            OBVINORFlowList = handOverBusiness.QueryOBVINORDetailByPaywayList(info.flowid)?.ToObservableCollection();
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this instance is ready when the
        /// constructor calls it.
        /// </summary>
        IHandOverBusiness handOverBusiness = new HandOverBusiness();
        #region 属性
        /// <summary>
        /// 交班单头信息
        /// </summary>
        private t_sale_obvinorDto m_OBVINORInfo;

        public t_sale_obvinorDto OBVINORInfo
        {
            get { return m_OBVINORInfo; }
            set { m_OBVINORInfo = value; RaisePropertyChanged("OBVINORInfo"); }
        }

        /// <summary>
        /// 交班详情
        /// </summary>
        private ObservableCollection<t_sale_obvinor_detailDto> m_OBVINORFlowList=new ObservableCollection<t_sale_obvinor_detailDto>();

        public ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowList
        {
            get { return m_OBVINORFlowList; }
            set { m_OBVINORFlowList = value; RaisePropertyChanged("OBVINORFlowList"); }
        }
        #endregion
    }
}
