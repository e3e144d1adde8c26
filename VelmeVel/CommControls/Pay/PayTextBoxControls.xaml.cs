/*
 * A window whose code-behind only loads its XAML-defined layout; any behaviour comes from the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VelmeVel.CommControls.Pay
{
    /// <summary>
    /// PayTextBoxControls.xaml 的交互逻辑
    /// </summary>
    public partial class PayTextBoxControls : Window
    {
        public PayTextBoxControls()
        {
            InitializeComponent();
        }
    }
}
