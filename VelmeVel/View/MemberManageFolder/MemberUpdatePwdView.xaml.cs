/*
 * Window for changing a given member's password, backed by a MemberUpdatePwdViewModel built from
 * that member. The window gives the view model both close delegates and itself as owner, and puts
 * focus in the old-password box once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberUpdatePwdView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberUpdatePwdView : BaseWindow
    {
        MemberUpdatePwdViewModel vm;
        public MemberUpdatePwdView(t_vip_infoDto member)
        {
            InitializeComponent();

            this.DataContext = vm = new MemberUpdatePwdViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
            this.Loaded += MemberUpdatePwdView_Loaded;
        }

        private void MemberUpdatePwdView_Loaded(object sender, RoutedEventArgs e)
        {
            this.oldPass.Focus();
        }
    }
}
