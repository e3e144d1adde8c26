using StyleCommon.BaseControls;
using VelmeVel.ViewModel.PayFolder;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// CreditAmountView.xaml 的交互逻辑
    /// </summary>
    public partial class CreditAmountView : BaseWindow
    {
        private CreditAmountViewModel vm;
        public CreditAmountView(decimal paidAmount)
        {
            InitializeComponent();
            this.DataContext = vm = new CreditAmountViewModel(okClose, paidAmount);
            vm.OwnerWindow = this;
        }
        private void okClose()
        {
            this.DialogResult = true;
            this.Close();
        }

        private void DiscountRate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // At most one decimal point is allowed.
            if (DiscountRate.Text.Contains(".") && e.Text == ".")
            {
                e.Handled = true;
                return;
            }
            // Checks the text as it would read with the new input appended: "1" then "1" gives 11,
            // which is rejected, while "10" passes; "10.5" is rejected too.
            decimal n = 0;
            if (decimal.TryParse(DiscountRate.Text + e.Text, out n) && n > 10)
            {
                e.Handled = true;
            }
        }
    }
}
