/*
 * Window for sending a technician to a room, built the same way as the card-mode window. The view
 * model gets OkClose as its success callback, plus the room, an optional hand card and the mode
 * flag.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomSendTechnicianView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomSendTechnicianView : Window
    {
        private RoomSendTechnicianViewModel viewModel;

        public RoomSendTechnicianView(t_room_infoDto SelectRoom,t_handcard_infoDto handcardinfo=null,bool isHandCardMode=false)
        {
            InitializeComponent();
            DataContext = viewModel = new RoomSendTechnicianViewModel(OkClose, SelectRoom, handcardinfo,isHandCardMode);
            viewModel.OwnerWindow = this;
        }
        /// <summary>
        /// Reports success to the ShowDialog caller, then closes.
        /// </summary>
        private void OkClose()
        {
            DialogResult = true;
            Close();
        }
    }
}
