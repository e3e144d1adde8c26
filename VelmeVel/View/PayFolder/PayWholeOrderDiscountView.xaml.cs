/*
 * Window with no code-behind logic; it only loads its XAML.
 */
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    public partial class PayWholeOrderDiscountView : Window
    {
        public PayWholeOrderDiscountView()
        {
            InitializeComponent();
        }
    }
}
