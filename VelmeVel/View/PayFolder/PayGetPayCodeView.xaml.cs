/*
 * Code-behind for a pay-code window. The amount goes to PayGetPayCodeViewModel, and the fkmTextBox
 * box is focused on load so a payment code can be entered right away.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Windows;
    using System.Windows.Controls;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// PayGetPayCodeView.xaml 的交互逻辑
    /// </summary>
    public partial class PayGetPayCodeView : BaseWindow
    {
        private PayGetPayCodeViewModel vm;
        public PayGetPayCodeView(decimal payAmt)
        {
            InitializeComponent();
            this.DataContext = vm = new PayGetPayCodeViewModel(payAmt);

            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
            // The handler is attached in code here, not in XAML.
            this.Loaded += this.PayOnlineView_Loaded;
        }

        private void PayOnlineView_Loaded(object sender, RoutedEventArgs e)
        {
            this.fkmTextBox.Focus();
        }
    }
}
