/*
 * Code-behind that builds the view and, outside the designer, attaches a new
 * AllUpdateVersionLogUserControlViewModel as its data context.
 */
using VelmeVel.ViewModel.SetManageFolder;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// AllUpdateVersionLogUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AllUpdateVersionLogUserControl
    {
        public AllUpdateVersionLogUserControl()
        {
            InitializeComponent();
            // In design mode the constructor returns early, so DataContext stays unset.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            DataContext = new AllUpdateVersionLogUserControlViewModel();
        }
    }
}
