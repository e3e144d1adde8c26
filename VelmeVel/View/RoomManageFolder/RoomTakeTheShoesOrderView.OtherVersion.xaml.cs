/*
 * Hosts a RoomTakeTheShoesOrderViewModel that takes no arguments. The window binds it as data
 * context, then passes it OkClose, Close and itself as OwnerWindow so the view model can end the
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.RoomManageFolder;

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
            this.DataContext = vm = new RoomTakeTheShoesOrderViewModel();
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
