/*
 * Hosts a PayMemberCouponsViewModel built from the vip id, the sale master and its project list.
 * The window binds it, then passes it Close, OkClose and itself, so these are still unset while
 * the view model's constructor runs.
 */
using VelmeVel.ViewModel.PayFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.Generic;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// PayMemberCouponsView.xaml 的交互逻辑
    /// </summary>
    public partial class PayMemberCouponsView : BaseWindow
    {

        private PayMemberCouponsViewModel vm;
        public PayMemberCouponsView(string vipid, t_sale_masterDto saleMaster, List<t_sale_projectDto> listProject)
        {
            InitializeComponent();
            this.DataContext = vm = new PayMemberCouponsViewModel(vipid, saleMaster, listProject);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
