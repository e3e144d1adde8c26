/*
 * Hosts an OnlinePayViewModel built from the pay DTO, the receivable amount and the sale master,
 * and binds it as data context. The window then passes it Close, OkClose and itself, and on load
 * puts the cursor in fkmTextBox.
 */
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Models.DtoModels;
using VelmeVel.ViewModel.PayFolder;
namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// OnlinePayView.xaml 的交互逻辑
    /// </summary>
    public partial class OnlinePayView : BaseWindow
    {
        private OnlinePayViewModel vm;
        public OnlinePayView(t_bi_paywayDto pay, decimal ReceivableAmount, t_sale_masterDto saleMasterDto)
        {
            InitializeComponent();
            this.DataContext = vm = new OnlinePayViewModel(pay, ReceivableAmount, saleMasterDto);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        private void BaseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // SelectAll after Focus lets new typing replace the existing text rather than add to
            // it.
            fkmTextBox.Focus();
            fkmTextBox.SelectAll();
        }
    }
}
