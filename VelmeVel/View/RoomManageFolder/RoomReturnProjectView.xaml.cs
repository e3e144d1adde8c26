/*
 * Dialog code-behind that creates the same RoomReturnProcutViewModel type used by
 * RoomReturnProcutView, from room name, product name, hand card number and quantity. It then wires
 * the view model's close actions and owner window.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomReturnProjectView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomReturnProjectView : BaseWindow
    {
        private RoomReturnProcutViewModel vm;
        public RoomReturnProjectView(string roomName,string productName,string handCardNo,decimal qty)
        {
            InitializeComponent();
            DataContext = vm = new RoomReturnProcutViewModel(roomName, productName, handCardNo, qty);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
