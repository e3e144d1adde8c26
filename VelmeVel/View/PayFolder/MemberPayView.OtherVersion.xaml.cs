/*
 * Hosts a MemberPayViewModel built from the member DTO, the receivable amount and the pay id; the
 * window binds it as data context, then gives it OkClose and itself as OwnerWindow.
 */
using StyleCommon.BaseControls;
using Models.DtoModels;
using VelmeVel.ViewModel.MemberManageFolder;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// MemberPayView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPayView : BaseWindow
    {
        private MemberPayViewModel vm;
        public MemberPayView(t_vip_infoDto member, decimal ReceivableAmount, string payid)
        {
            InitializeComponent();
            this.DataContext = vm = new MemberPayViewModel(member, ReceivableAmount, payid);
            vm._OkcloseAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
