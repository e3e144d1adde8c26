/*
 * Window code-behind that only loads its XAML-defined content; no data context is set here.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.TechnicianManageFolder
{
    /// <summary>
    /// TechnicianPunchInView.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianPunchInView 
    {
        public TechnicianPunchInView()
        {
            InitializeComponent();
        }
    }
}
