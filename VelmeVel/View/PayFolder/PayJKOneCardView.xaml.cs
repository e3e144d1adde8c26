/*
 * Opens the one-card payment window for a receivable amount, makes its view model public, and puts
 * keyboard focus in the input box once loaded.
 */
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    public partial class PayJKOneCardView : BaseWindow
    {
        /// <summary>
        /// This field is public, so code that holds the window can reach the view model.
        /// </summary>
        public ViewModel.MemberManageFolder.PayJKOneCardViewModel vm;

        public PayJKOneCardView(decimal ReceivableAmount)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.MemberManageFolder.PayJKOneCardViewModel(ReceivableAmount);
            vm._OkcloseAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.Loaded += PayJKOneCardView_Loaded;
        }
        /// <summary>
        /// Focus is set on Loaded because the text box cannot take focus before the window is
        /// shown.
        /// </summary>
        private void PayJKOneCardView_Loaded(object sender, RoutedEventArgs e)
        {
            txtInput.Focus();
        }
    }
}
