/*
 * Creates a RoomTakeTheShoesOrderViewModel with no arguments. It gives the view model the window's
 * OkClose and Close actions and the window itself as owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomTakeTheShoesOrder.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTakeTheShoesOrderView : BaseWindow
    {
        private RoomTakeTheShoesOrderViewModel vm;

        public RoomTakeTheShoesOrderView()
        {
            InitializeComponent();
            DataContext = vm = new RoomTakeTheShoesOrderViewModel();
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
