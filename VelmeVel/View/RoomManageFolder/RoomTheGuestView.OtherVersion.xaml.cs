/*
 * Hosts a RoomTheGuestViewModel that receives the window's Close through its constructor along
 * with the selected room; only Close is passed, with no OkClose. Once loaded, the guest field gets
 * focus.
 */
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomTheGuestView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTheGuestView : BaseWindow
    {
        private RoomTheGuestViewModel viewModel;
        public RoomTheGuestView(t_room_infoDto selectRoomInfo)
        {
            InitializeComponent();
            this.DataContext = viewModel = new RoomTheGuestViewModel(Close, selectRoomInfo);
            viewModel.OwnerWindow = this;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus comes first so that SelectAll leaves the current text selected and ready to be
            // typed over.
            this.guest.Focus();
            this.guest.SelectAll();
        }
    }
}
