/*
 * Builds the member payment window around a view model made from the member, the receivable amount
 * and the pay id, and passes the typed password on to that view model.
 */
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.PayFolder
{
    public partial class MemberPayView : BaseWindow
    {
        private ViewModel.MemberManageFolder.MemberPayViewModel vm;

        public MemberPayView(Models.DtoModels.t_vip_infoDto member, decimal ReceivableAmount, string payid)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.MemberManageFolder.MemberPayViewModel(member, ReceivableAmount, payid);
            vm._OkcloseAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            // Focus waits for Loaded so that the password box is in the visual tree and the
            // cashier can type at once.
            this.Loaded += MemberPayView_Loaded;
        }

        private void MemberPayView_Loaded(object sender, RoutedEventArgs e)
        {
            passwordbox.Focus();
        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound in WPF, so each change is copied into the view
        /// model by hand.
        /// </summary>
        private void passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.MemberPwd = passwordbox.Password;
        }
    }
}
