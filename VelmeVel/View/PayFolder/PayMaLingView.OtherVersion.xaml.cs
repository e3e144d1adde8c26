/*
 * Hosts a PayMaLingViewModel built from the total amount and the receivable amount; the window
 * binds it as data context and then passes it Close, OkClose and itself as OwnerWindow.
 */
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.PayFolder;
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// PayMaLingView.xaml 的交互逻辑
    /// </summary>
    public partial class PayMaLingView : BaseWindow
    {
        private PayMaLingViewModel vm;
        public PayMaLingView(decimal totalAmount, decimal receivableAmount)
        {
            InitializeComponent();
            this.DataContext = vm = new PayMaLingViewModel(totalAmount, receivableAmount);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
