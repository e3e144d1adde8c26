/*
 * Lock screen window whose view model holds the typed password, copied from the password box on
 * every PasswordChanged event. The view model can close the window or put focus back in the
 * password box through delegates set here.
 */
using StyleCommon.BaseControls;
using System.Windows;
using VelmeVel.ViewModel.MainManageFolder;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// LockScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreenView : BaseWindow
    {
        LockScreenViewModel vm;
        public LockScreenView()
        {
            InitializeComponent();
            this.DataContext = vm = new LockScreenViewModel();
            vm._closeAction = this.Close;
            // Lets the view model refocus the password box whenever it needs to.
            vm._focus = () => 
            {
                this.pass.Focus();
            };

            vm.OwnerWindow = this;

            // Focus is set on Loaded because a control cannot take keyboard focus before the
            // window is shown.
            this.Loaded += LockScreenView_Loaded;
        }

        private void LockScreenView_Loaded(object sender, RoutedEventArgs e)
        {
            this.pass.Focus();
        }
        private void pass_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.password = pass.Password;
        }
        //点击最小化按钮
        private void Button_Click_Min(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }
    }
}
