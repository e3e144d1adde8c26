/*
 * Shows the details of one online order and reprints its ticket. The constructor puts the given
 * order into SaleMasterList as a single row and fetches its full details from the order API by
 * saleid. The return business layer then turns those details into the project lines and payments
 * that the view binds. The line lists are also attached to the passed order object, which
 * ActionRetypeCommand later hands to the printer with the displayed payments and any member data.
 * If the fetch fails, a message box is shown and both lists stay empty.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.OnlineDataQueryFolder
{
    public class OnlineOrderDetailViewModel : BaseViewModel
    {
        private ObservableCollection<t_sale_masterDto> m_SaleMasterList = new ObservableCollection<t_sale_masterDto>();

        /// <summary>
        /// 绑定退单数据
        /// </summary>
        public ObservableCollection<t_sale_masterDto> SaleMasterList
        {
            get { return m_SaleMasterList; }
            set
            {
                m_SaleMasterList = value;
                RaisePropertyChanged(() => SaleMasterList);
            }
        }

        private ObservableCollection<t_sale_projectDto> m_SaleProjectList = new ObservableCollection<t_sale_projectDto>();
        /// <summary>
        /// 绑定明细数据
        /// </summary>
        public ObservableCollection<t_sale_projectDto> SaleProjectList
        {
            get { return m_SaleProjectList; }
            set
            {
                m_SaleProjectList = value;
                RaisePropertyChanged(() => SaleProjectList);
            }
        }

        private ObservableCollection<t_sale_paywayDto> m_SalePaywayList = new ObservableCollection<t_sale_paywayDto>();
        /// <summary>
        /// 绑定支付方式
        /// </summary>
        public ObservableCollection<t_sale_paywayDto> SalePaywayList
        {
            get { return m_SalePaywayList; }
            set
            {
                m_SalePaywayList = value;
                RaisePropertyChanged(() => SalePaywayList);
            }
        }
        /// <summary>
        /// Refers to the same object the caller passed in, not a copy, so line lists written to it
        /// below also appear on the caller's order.
        /// </summary>
        private t_sale_masterDto _masterDto { get; set; }

        /// <summary>
        /// Keep the product, project and service lines from the detail response, alongside the
        /// copies set on _masterDto.
        /// </summary>
        List<t_sale_productDto> saleProductlist;
        List<t_sale_projectDto> saleProjectlist;
        List<t_sale_serviceDto> saleServicelist;

        /// <summary>
        /// 重打印
        /// </summary>
        public ICommand RetypeCommand
        {
            get { return new RelayCommand(ActionRetypeCommand); }
        }
        IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        IReturnBusiness returnBusiness = new ReturnBusiness();
        public OnlineOrderDetailViewModel(t_sale_masterDto master)
        {
            WinTitle = "订单详情";
            SaleMasterList.Add(master);
            _masterDto = master;
            // Only saleid is sent from the passed order; the row shown in SaleMasterList is the
            // passed object itself.
            var bussresult = apiOrderBusiness.GetOnlineOderDetails(master.saleid);
            if (bussresult.Success)
            {
                t_sale_masterDto saledto = bussresult.Data as t_sale_masterDto;
                saleProjectlist = saledto.SaleProjectDtos;
                saleServicelist = saledto.SaleServiceDtos;
                saleProductlist = saledto.SaleProductDtos;
                // GetOrderDetail returns the project lines in Data and the payments in Data2, each
                // as a List that is converted for binding.
                BusinessResult businessResult = returnBusiness.GetOrderDetail(saledto);
                SaleProjectList = (businessResult.Data as List<t_sale_projectDto>).ToObservableCollection();
                SalePaywayList = (businessResult.Data2 as List<t_sale_paywayDto>).ToObservableCollection();
                _masterDto.SaleProductDtos = saledto.SaleProductDtos;
                _masterDto.SaleProjectDtos = saledto.SaleProjectDtos;
                _masterDto.SaleServiceDtos = saledto.SaleServiceDtos;
            }
            else
            {
                CMessageBox.Show(bussresult.Message, CMessageBoxType.MsgPromp);
            }
        }
        /// <summary>
        /// 重打印方法
        /// </summary>
        private void ActionRetypeCommand()
        {
            // When the order has no vipid, this empty member object is what the print call
            // receives.
            t_vip_infoDto vipDto = new t_vip_infoDto();
            PrnSendModelDto model = new PrnSendModelDto();
            // Asks for one printed copy, flagged as a reprint.
            model.PrnTicketNums = 1;
            model.TicketRePrint = true;
            // Payments are taken from the list currently bound to the view and stored on the order
            // before printing.
            _masterDto.SalePaywayDtos = SalePaywayList.ToList();
            #region (1)查询会员卡信息
            if (!string.IsNullOrWhiteSpace(_masterDto.vipid))
            {
                vipDto = memberBusiness.QueryPrnVIPByID(_masterDto.vipid);
            }
            #endregion

            prnModelBusiness.PrnTickInfoThread(_masterDto, null, vipDto, CommBusiness.sysPrnParam, model);
        }


    }
}
