/*
 * Shows an online payment window bound to a view model built from the payway, receivable amount,
 * sale master and title. The view model is given this window's Close and OkClose delegates and the
 * window itself, so it can end the dialog either way. Loading puts the cursor in the code box.
 */
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.View.PayFolder
{
    public partial class OnlinePayView : BaseWindow
    {
        private ViewModel.PayFolder.OnlinePayViewModel vm;

        public OnlinePayView(Models.DtoModels.t_bi_paywayDto pay, decimal ReceivableAmount, Models.DtoModels.t_sale_masterDto saleMasterDto, string title = "")
        {
            InitializeComponent();
            // One instance serves both as the binding source and as the field used below to wire
            // up the callbacks.
            this.DataContext = vm = new ViewModel.PayFolder.OnlinePayViewModel(pay, ReceivableAmount, saleMasterDto, title);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        private void BaseWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the whole text lets a newly typed or scanned payment code replace whatever
            // the box already holds.
            fkmTextBox.Focus();
            fkmTextBox.SelectAll();
        }
    }
}
