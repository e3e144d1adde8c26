/*
 * Creates the PayMaLing window from the total and receivable amounts, and wires the view model's
 * close and confirm actions and owner to it.
 */
using StyleCommon.BaseControls;

namespace VelmeVel.View.PayFolder
{
    public partial class PayMaLingView : BaseWindow
    {
        private ViewModel.PayFolder.PayMaLingViewModel vm;

        public PayMaLingView(decimal totalAmount, decimal receivableAmount)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.PayFolder.PayMaLingViewModel(totalAmount, receivableAmount);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
    }
}
