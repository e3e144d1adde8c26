/*
 * Code-behind for a window that adds points to a member. It builds its view model from the member,
 * gives it the window's close callbacks and owner window, and puts keyboard focus on the points
 * field once the window has loaded.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberAddPointView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberAddPointView : StyleCommon.BaseControls.BaseWindow
    {
        public MemberAddPointView(t_vip_infoDto member)
        {
            InitializeComponent();
            this.DataContext = vm = new MemberAddPointViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.Loaded += MemberAddPointView_Loaded;
        }

        private void MemberAddPointView_Loaded(object sender, RoutedEventArgs e)
        {
            tbAddPoint.Focus();
        }

        MemberAddPointViewModel vm;
    }
}
