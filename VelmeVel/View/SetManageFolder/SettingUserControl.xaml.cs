/*
 * Settings control that, outside the designer, binds a new SettingUserControlViewModel and gives
 * it the owner window passed in by the caller, since a user control does not supply one to its
 * view model itself.
 */
using VelmeVel.ViewModel.SetManageFolder;
using StyleCommon.BaseControls;
using System.ComponentModel;
using System.Windows;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// SettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingUserControl : BaseUserControl
    {
        SettingUserControlViewModel vm;
        public SettingUserControl(Window ownerWindow)
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.DataContext = vm = new SettingUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }
    }
}
