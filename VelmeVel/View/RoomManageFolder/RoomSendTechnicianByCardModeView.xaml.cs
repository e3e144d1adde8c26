/*
 * Window for sending a technician in card mode. Its view model receives this window's OkClose as
 * the success callback, together with the room, an optional hand card and the mode flag.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomSendTechnicianByCardModeView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomSendTechnicianByCardModeView : Window
    {
        private RoomSendTechnicianByCardModeViewModel viewModel;

        public RoomSendTechnicianByCardModeView(t_room_infoDto SelectRoom, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
        {
            InitializeComponent();
            DataContext = viewModel = new RoomSendTechnicianByCardModeViewModel(OkClose, SelectRoom, handcardinfo, isHandCardMode);
            viewModel.OwnerWindow = this;
        }
        /// <summary>
        /// Sets DialogResult so that a ShowDialog caller sees true. WPF only allows setting it on a
        /// window opened with ShowDialog.
        /// </summary>
        private void OkClose()
        {
            DialogResult = true;
            Close();
        }
    }
}
