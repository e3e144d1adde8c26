/*
 * Code-behind for a password prompt whose title and expected password go to
 * InputPasswordViewModel. The PasswordBox text is copied into the view model on every change. The
 * view model can call txtFocus to return focus to the box.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using VelmeVel.ViewModel.PayFolder;
    using StyleCommon.BaseControls;

    /// <summary>
    /// InputPasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class InputPasswordView : BaseWindow
    {
        private InputPasswordViewModel vm;
        public InputPasswordView(string wintitile, string pwd)
        {
            InitializeComponent();

            this.DataContext = this.vm = new InputPasswordViewModel(wintitile, pwd);
            vm._OkcloseAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            // Lets the view model put the cursor back in the box, for example after a wrong entry.
            vm._focusAction = this.txtFocus;
            vm.OwnerWindow = this;

            // Focuses the box once the window opens, so typing can start at once.
            this.Loaded += this.InputPasswordView_Loaded;
        }

        private void InputPasswordView_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtFocus();
        }

        public void txtFocus()
        {
            txtInput.Focus();
        }

        private void txtInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so each
            // change is pushed here by hand.
            vm.InputPWD = txtInput.Password;
        }
    }
}
