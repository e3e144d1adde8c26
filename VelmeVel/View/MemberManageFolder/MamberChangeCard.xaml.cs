/*
 * Code-behind for a window that changes a member's card. It builds its view model from the member
 * and a flag that defaults to true, gives the view model its close callbacks and owner window, and
 * focuses the new-number box once loaded.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MamberChangeCard.xaml 的交互逻辑
    /// </summary>
    public partial class MamberChangeCard : StyleCommon.BaseControls.BaseWindow
    {
        public MamberChangeCard(t_vip_infoDto member ,bool isChangedRfcode=true)
        {
            InitializeComponent();
            this.DataContext = vm = new MamberChangeCardViewModel(member,isChangedRfcode);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.Loaded += MamberChangeCard_Loaded;
        }

        private void MamberChangeCard_Loaded(object sender, RoutedEventArgs e)
        {
            tbNewVipno.Focus();
        }

        MamberChangeCardViewModel vm;
    }
}
