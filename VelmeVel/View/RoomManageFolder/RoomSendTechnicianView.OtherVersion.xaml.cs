/*
 * A plain Window that hands its own OkClose to the RoomSendTechnicianViewModel constructor, along
 * with the room, an optional hand card (null by default) and a hand-card-mode flag (false by
 * default).
 */
using System.Windows;
using System.Windows.Controls;
using Models.DtoModels;
using VelmeVel.ViewModel.RoomManageFolder;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomSendTechnicianView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomSendTechnicianView : Window
    {
        RoomSendTechnicianViewModel viewModel;
        public RoomSendTechnicianView(t_room_infoDto SelectRoom, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
        {
            InitializeComponent();
            DataContext = viewModel = new RoomSendTechnicianViewModel(OkClose, SelectRoom, handcardinfo, isHandCardMode);
            viewModel.OwnerWindow = this;
        }
        /// <summary>
        /// Setting DialogResult requires that the window was opened with ShowDialog; otherwise WPF
        /// throws InvalidOperationException.
        /// </summary>
        private void OkClose()
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
