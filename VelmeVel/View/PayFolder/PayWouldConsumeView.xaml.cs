/*
 * Window that only loads its XAML layout and adds no behaviour or state of its own.
 */
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// PayWouldConsumeView.xaml 的交互逻辑
    /// </summary>
    public partial class PayWouldConsumeView : Window
    {
        public PayWouldConsumeView()
        {
            InitializeComponent();
        }
    }
}
