/*
 * Guest dialog code-behind that passes Close to its view model as the callback, along with the
 * selected room.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomTheGuestView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTheGuestView : BaseWindow
    {
        RoomTheGuestViewModel viewModel;
        public RoomTheGuestView(t_room_infoDto selectRoomInfo)
        {
            InitializeComponent();
            DataContext = viewModel = new RoomTheGuestViewModel(Close, selectRoomInfo);
            viewModel.OwnerWindow = this;
        }

        /// <summary>
        /// On load, focuses the guest box and selects its contents so that typing replaces the
        /// current value straight away.
        /// </summary>
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            guest.Focus();
            guest.SelectAll();
        }
    }
}
