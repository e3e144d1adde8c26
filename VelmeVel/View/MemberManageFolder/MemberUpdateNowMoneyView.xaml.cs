/*
 * Window for changing a member's current money. The member passed in seeds a
 * MemberUpdateNowMoneyViewModel, which gets the window's Close, the base OkClose and the window as
 * owner. The amount box tbMoney takes focus on load so the user can type at once.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberUpdateNowMoneyView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberUpdateNowMoneyView : BaseWindow
    {
        MemberUpdateNowMoneyViewModel vm;
        public MemberUpdateNowMoneyView(t_vip_infoDto member)
        {
            InitializeComponent();

            this.DataContext = vm = new MemberUpdateNowMoneyViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;

            this.Loaded += MemberUpdateNowMoneyView_Loaded;
        }

        private void MemberUpdateNowMoneyView_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbMoney.Focus();
        }
    }
}
