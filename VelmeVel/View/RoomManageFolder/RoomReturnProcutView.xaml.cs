/*
 * Code-behind for a product return dialog. It builds its view model from the room name, product
 * name, hand card number and quantity, and lets that view model close the window through OkClose
 * or Close.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomReturnProcutView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomReturnProcutView : BaseWindow
    {
        private RoomReturnProcutViewModel vm;
        public RoomReturnProcutView(string roomName,string productName,string handCardNo,decimal qty)
        {
            InitializeComponent();
            DataContext = vm = new RoomReturnProcutViewModel(roomName, productName, handCardNo, qty);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
