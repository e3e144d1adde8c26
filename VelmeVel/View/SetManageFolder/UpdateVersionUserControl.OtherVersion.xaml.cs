/*
 * Hosts the update-version panel: outside the designer it only sets a new
 * UpdateVersionUserControlViewModel as the data context for the XAML bindings.
 */
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// UpdateVersionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateVersionUserControl : BaseUserControl
    {
        public UpdateVersionUserControl()
        {
            InitializeComponent();
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) { return; }
            DataContext = new ViewModel.SetManageFolder.UpdateVersionUserControlViewModel();
        }
    }
}
