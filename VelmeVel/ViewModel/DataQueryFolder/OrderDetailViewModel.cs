/*
 * Shows the details of one sale order and lets the user reprint its ticket. The constructor takes
 * the order's master record, fetches the full order, fills the project and payment-way lists for
 * display, and copies the product, project and service collections onto that master. RetypeCommand
 * then sends this master to the ticket printer, together with the payment ways loaded at
 * construction and any member information. If the fetch fails, a message is shown, the lists stay
 * empty, and a reprint sends the bare master with no payment ways.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    public class OrderDetailViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// The constructor adds exactly one item, the master passed in.
        /// </summary>
        private ObservableCollection<t_sale_masterDto> m_SaleMasterList = new ObservableCollection<t_sale_masterDto>();

        public ObservableCollection<t_sale_masterDto> SaleMasterList
        {
            get { return m_SaleMasterList; }
            set { m_SaleMasterList = value; RaisePropertyChanged(() => SaleMasterList); }
        }
        private ObservableCollection<t_sale_projectDto> m_SaleProjectList = new ObservableCollection<t_sale_projectDto>();

        public ObservableCollection<t_sale_projectDto> SaleProjectList
        {
            get { return m_SaleProjectList; }
            set { m_SaleProjectList = value; RaisePropertyChanged(() => SaleProjectList); }
        }

        private ObservableCollection<t_sale_paywayDto> m_SalePaywayList = new ObservableCollection<t_sale_paywayDto>();

        public ObservableCollection<t_sale_paywayDto> SalePaywayList
        {
            get { return m_SalePaywayList; }
            set { m_SalePaywayList = value; RaisePropertyChanged(() => SalePaywayList); }
        }


        #endregion

        #region 字段

        IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        IReturnBusiness returnBusiness = new ReturnBusiness();
        /// <summary>
        /// This is the same object held in SaleMasterList, so the changes the constructor and
        /// reprint make to it also change the displayed row's object.
        /// </summary>
        private t_sale_masterDto _masterDto { get; set; }

        #endregion

        #region 命令

        public ICommand RetypeCommand
        {
            get
            {
                // Each read builds a new RelayCommand, so bindings do not share one command
                // instance.
                return new RelayCommand(ActionRetypeCommand);
            }
        }

        #endregion

        #region 初始化

        public OrderDetailViewModel(t_sale_masterDto master)
        {
            WinTitle = "订单详情";
            SaleMasterList.Add(master);
            _masterDto = master;
            
            // Only on success are the detail lists filled; on failure they keep their empty
            // initial collections.
            BusinessResult result = apiOrderBusiness.GetOderDetails(master.saleid);
            if (result.Success)
            {
                t_sale_masterDto saleMaster = result.Data as t_sale_masterDto;

                // The project lookup uses the fetched order, not the passed master. Data carries
                // projects and Data2 carries payment ways.
                BusinessResult projectResult = returnBusiness.GetOrderDetail(saleMaster);
                SaleProjectList = BaseHelper.ToObservableCollection<t_sale_projectDto>(projectResult.Data as List<t_sale_projectDto>);
                SalePaywayList = BaseHelper.ToObservableCollection<t_sale_paywayDto>(projectResult.Data2 as List<t_sale_paywayDto>);

                // Payment ways are not copied here; the reprint assigns them from SalePaywayList.
                _masterDto.SaleProductDtos = saleMaster.SaleProductDtos;
                _masterDto.SaleProjectDtos = saleMaster.SaleProjectDtos;
                _masterDto.SaleServiceDtos = saleMaster.SaleServiceDtos;
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }

        #endregion

        #region 方法

        private void ActionRetypeCommand()
        {
            t_vip_infoDto vipInfo = new t_vip_infoDto();
            PrnSendModelDto prnModel = new PrnSendModelDto();
            // Prints one copy, marked as a reprint.
            prnModel.PrnTicketNums = 1;
            prnModel.TicketRePrint = true;
            _masterDto.SalePaywayDtos = SalePaywayList.ToList<t_sale_paywayDto>();
            // Member info is queried only when vipid is non-blank; otherwise an empty
            // t_vip_infoDto is printed.
            if (!string.IsNullOrWhiteSpace(_masterDto.vipid))
            {
                vipInfo = memberBusiness.QueryPrnVIPByID(_masterDto.vipid);
            }
            // No member-card list is sent, so the cast to List<MemberCardNumDto> passes a typed
            // null.
            prnModelBusiness.PrnTickInfoThread(_masterDto, (List<MemberCardNumDto>)null,
                vipInfo, CommBusiness.sysPrnParam, prnModel);
        }

        #endregion
    }
}
