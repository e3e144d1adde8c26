/*
 * Loads the member's usable coupons and gift vouchers for the current sale when it is built, so
 * both web calls run in the constructor before the dialog is shown. Vouchers already chosen
 * earlier are passed in; for each loaded voucher with the same id, the earlier quantity is
 * subtracted from the available qty and the voucher is marked selected. OK closes with no checks,
 * leaving SelectMemberCouPons and the IsSelected flags on this instance.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayMemberCouponsViewModel : BaseViewModel
    {
        public PayMemberCouponsViewModel(string vipid, t_sale_masterDto saleMaster, List<t_sale_projectDto> listProject, List<t_sale_productDto> productlist, List<VipGiftCertificateDto> vipGiftCertificateDtoList)
        {
            // This runs after field initialisers, so apiMemberBusiness, declared further down, is
            // already set. saleMaster is sent only with the coupon query and productlist only with
            // the voucher query.
            var WebResutl = apiMemberBusiness.GetMemeberAvailableCouponsList(vipid, saleMaster, listProject);
            if (WebResutl.Success)
            {
                // On a failed call the list stays null, and Data of another type also makes it
                // null through the as cast.
                this.VipMemberCouPonsList = WebResutl.Data as ObservableCollection<VipMemberCouponsDto>;
                
            }
            var result = apiMemberBusiness.GetVipGiftCertificate(vipid, listProject, productlist);
            if (result.Success)
            {
                this.VipGiftCertificateDtoList = result.Data as ObservableCollection<VipGiftCertificateDto>;
                if(vipGiftCertificateDtoList!=null&&vipGiftCertificateDtoList.Count>0)
                {
                    
                    foreach (var item in this.VipGiftCertificateDtoList)
                    {
                      var data=  vipGiftCertificateDtoList.FirstOrDefault(i => i.id == item.id);
                        if(data!=null)
                        {
                            // For example, a loaded qty of 3 with 1 already chosen shows 2 left; a
                            // loaded voucher with no earlier match keeps its qty and selection.
                            item.qty = item.qty - data.qty;
                            item.IsSelected = true;
                        }
                       

                    }
                }
                
            }
        }
        #region 字段 和 属性
        /// <summary>
        /// 优惠券
        /// </summary>
        private ObservableCollection<VipMemberCouponsDto> m_VipMemberCouPonsList;
        public ObservableCollection<VipMemberCouponsDto> VipMemberCouPonsList
        {
            get { return m_VipMemberCouPonsList; }
            set
            {
                m_VipMemberCouPonsList = value;
                RaisePropertyChanged("VipMemberCouPonsList");
            }
        }

        /// <summary>
        /// 礼券
        /// </summary>
        private ObservableCollection<VipGiftCertificateDto> m_VipGiftCertificateDtoList;
        public ObservableCollection<VipGiftCertificateDto> VipGiftCertificateDtoList
        {
            get { return m_VipGiftCertificateDtoList; }
            set
            {
                m_VipGiftCertificateDtoList = value;
                RaisePropertyChanged("VipGiftCertificateDtoList");
            }
        }

        private VipMemberCouponsDto m_SelectMemberCouPons;
        public VipMemberCouponsDto SelectMemberCouPons
        {
            get { return m_SelectMemberCouPons; }
            set
            {
                m_SelectMemberCouPons = value;
                RaisePropertyChanged("SelectMemberCouPons");
            }
        }
        #endregion

        #region 命令
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        #endregion
        #region 服务
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        #endregion

        #region 命令方法

        /// <summary>
        /// Nothing is validated: no coupon or voucher has to be chosen before closing.
        /// </summary>
        private void ActionOKCommand()
        {



            this._OkcloseAction();
        }




        #endregion
    }
}
