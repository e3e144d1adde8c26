/*
 * Code-behind for a topmost authorization dialog whose state lives in a UserAuthViewModel built
 * from the requested permission. The view model closes the window through two callbacks: okClose
 * sets DialogResult to true first, so a ShowDialog caller sees success, while the other just
 * closes.
 */
using VelmeVel.ViewModel.MainManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.UI
{
    /// <summary>
    /// UserAuth.xaml 的交互逻辑
    /// </summary>
    public partial class UserAuth : BaseWindow
    {
        UserAuthViewModel vm;
        public UserAuth(EnumPermission enumPermission)
        {
            InitializeComponent();
            this.Topmost = true;
            this.DataContext = vm = new UserAuthViewModel(enumPermission);
            vm._OkcloseAction = okClose;
            vm._closeAction = this.Close;
            vm.OwnerWindow = this;
        }

        private void UserAuth_Loaded(object sender, RoutedEventArgs e)
        {
            code.Focus();
        }

        private void pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so each change is copied to the view model by
            // hand.
            vm.Password = pwd.Password;
        }

        private void okClose()
        {
            DialogResult = true;
            this.Close();
        }
    }
}
