/*
 * A plain WPF Window that only runs its generated InitializeComponent; it sets no data context and
 * wires no close callbacks.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// PayCreditAmountView.xaml 的交互逻辑
    /// </summary>
    public partial class PayCreditAmountView : Window
    {
        public PayCreditAmountView()
        {
            InitializeComponent();
        }
    }
}
