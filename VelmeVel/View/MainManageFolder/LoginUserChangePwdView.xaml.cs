/*
 * Password-change dialog for the logged-in user. Each of the three password boxes copies its text
 * into the matching view-model property on every change, so the view model always holds the
 * current entries. The view model gets delegates to close the window and to focus any one of the
 * three boxes, and the old-password box takes focus once the window loads.
 */
using VelmeVel.ViewModel.MainManageFolder;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// LoginUserChangePwdView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserChangePwdView : BaseWindow
    {
        public LoginUserChangePwdViewModel vm;
        public LoginUserChangePwdView()
        {
            InitializeComponent();
            vm = new LoginUserChangePwdViewModel();
            this.DataContext = vm;
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            // The three focus delegates let the view model send the user to a specific box without
            // holding references to controls.
            vm._oldPasswordFocus = () =>
            {
                    this.oldPass.Focus(); 
            };
            vm._newPasswordFocus = () =>
            {
                this.newPass.Focus();
            };
            vm._confirmPassworfFocus = () =>
            {
                this.confirmPass.Focus();
            };
            vm.OwnerWindow = this;
            this.Loaded += LoginUserChangePwdView_Loaded;
        }

        /// <summary>
        /// Copies the whole current text on each change, so clearing the box leaves an empty string
        /// in the view model.
        /// </summary>
        private void oldPass_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.OldPassword = oldPass.Password;
        }

        private void newPass_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.NewPassword = newPass.Password;
        }

        private void confirmPass_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.ConfirmPassword = confirmPass.Password;
        }

        /// <summary>
        /// 打开就对焦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginUserChangePwdView_Loaded(object sender, RoutedEventArgs e)
        {
            this.oldPass.Focus();
        }
    }
}
