/*
 * Transfer window for a given member, backed by a MemberTransferViewModel built from that member.
 * The view model can close the window either way and call TxtFocus to put focus back in the input
 * box. That same box takes focus when the window loads.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberTransferView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberTransferView : BaseWindow
    {
        MemberTransferViewModel vm;
        public MemberTransferView(t_vip_infoDto member)
        {
            InitializeComponent();

            this.DataContext = vm = new MemberTransferViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm._focusAction = TxtFocus;
            vm.OwnerWindow = this;

            this.Loaded += MemberTransferView_Loaded;
        }

        private void MemberTransferView_Loaded(object sender, RoutedEventArgs e)
        {
            txtInput.Focus();
        }

        private void TxtFocus()
        {
            txtInput.Focus();
        }

    }
}
