/*
 * Shows a plain window with only its XAML content and no view model set.
 */
using System.Windows;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberSelectProductView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSelectProductView : Window
    {
        public MemberSelectProductView()
        {
            InitializeComponent();
        }
    }
}
