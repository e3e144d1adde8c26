/*
 * Hosts the settings panel: outside the designer it creates its view model as data context and
 * passes the given window to it as owner. In the designer the constructor stops after loading
 * XAML.
 */
using VelmeVel.ViewModel.SetManageFolder;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// SettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingUserControl : BaseUserControl
    {
        private SettingUserControlViewModel vm;

        public SettingUserControl(Window ownerWindow)
        {
            InitializeComponent();
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) { return; }
            DataContext = vm = new SettingUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }
    }
}
