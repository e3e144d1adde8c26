/*
 * Code-behind for a dialog that builds a CreditAmountViewModel from the paid amount and gives it a
 * callback that closes the window with a true result. It also filters keystrokes in the
 * DiscountRate box, refusing any that would add a second decimal point or raise the value above
 * 10.
 */
namespace VelmeVel.View.PayFolder
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using StyleCommon.BaseControls;

    /// <summary>
    /// CreditAmountView.xaml 的交互逻辑
    /// </summary>
    public partial class CreditAmountView : BaseWindow
    {
        private CreditAmountViewModel vm;
        public CreditAmountView(decimal paidAmount)
        {
            InitializeComponent();

            // The view model gets okClose as its confirm callback, and the DataContext and vm
            // field point to the same instance.
            this.DataContext = this.vm = new CreditAmountViewModel(this.okClose, paidAmount);
            
            vm.OwnerWindow = this;
        }

        private void okClose()
        {
            // Setting DialogResult before Close is what makes ShowDialog return true to the
            // caller.
            this.DialogResult = true;
            this.Close();
        }

        private void DiscountRate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            decimal i;

            // A second decimal point is refused before any parsing is tried.
            if (DiscountRate.Text.Contains(".") && e.Text == ".")
            {
                e.Handled = true;
                return;
            }

            //e.Text 正在输入信息 DiscountRate.Text
            if (decimal.TryParse(DiscountRate.Text + e.Text, out i))
            {
                // "9" plus "5" gives 95 and is refused, and so is "10." plus "5"; "9.5" passes.
                if (i > 10)
                {
                    // The check appends the keystroke to the end of the current text, so marking
                    // it handled drops the key.
                    e.Handled = true;
                }
            }
        }
    }
}
