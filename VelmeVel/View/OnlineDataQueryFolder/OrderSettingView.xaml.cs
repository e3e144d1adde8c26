/*
 * Code-behind for the order settings window. It creates a parameterless view model and gives it
 * the window's Close and OkClose methods as close callbacks, with the window itself as owner.
 */
using VelmeVel.ViewModel.OnlineDataQueryFolder;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.OnlineDataQueryFolder
{
    /// <summary>
    /// OrderSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSettingView : StyleCommon.BaseControls.BaseWindow
    {
        public OrderSettingView()
        {
            InitializeComponent();
            DataContext = vm = new OrderSettingViewModel();
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        OrderSettingViewModel vm;
    }
}
