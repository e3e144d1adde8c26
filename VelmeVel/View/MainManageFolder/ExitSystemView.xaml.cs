/*
 * Shows the exit dialog by passing the exit type, General unless given, to a new
 * ExitSystemViewModel and giving it the window's Close, the base OkClose and the window itself as
 * owner.
 */
using VelmeVel.ViewModel.MainManageFolder;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// ExitSystemView.xaml 的交互逻辑
    /// </summary>
    public partial class ExitSystemView : BaseWindow
    {
        ExitSystemViewModel vm;
        public ExitSystemView(EnumExitSystemType type = EnumExitSystemType.General)
        {
            InitializeComponent();
            vm = new ExitSystemViewModel(type);
            this.DataContext = vm;
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
