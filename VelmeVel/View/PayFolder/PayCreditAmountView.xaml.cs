/*
 * A plain window with no view model or data context set.
 */
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    public partial class PayCreditAmountView : Window
    {
        public PayCreditAmountView()
        {
            InitializeComponent();
        }
    }
}
