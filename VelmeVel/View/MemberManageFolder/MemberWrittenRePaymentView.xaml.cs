/*
 * Repayment window for one member, backed by a MemberWrittenRePaymentViewModel created from that
 * member. The view model receives the window's Close, the base OkClose and the window as owner.
 * Focus goes to txtInput only once the window has loaded, since a control cannot take focus before
 * then.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberWrittenRePaymentView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberWrittenRePaymentView : BaseWindow
    {
        MemberWrittenRePaymentViewModel vm;
        public MemberWrittenRePaymentView(t_vip_infoDto member)
        {
            InitializeComponent();

            this.DataContext = vm = new MemberWrittenRePaymentViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;

            this.Loaded += MemberWrittenRePaymentView_Loaded;
        }

        private void MemberWrittenRePaymentView_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtInput.Focus();
        }
    }
}
