/*
 * Hosts a RoomUpdateHandCardViewModel for the given hand card number. The window binds it as data
 * context, then passes it OkClose, Close and itself as OwnerWindow, so none of these is available
 * inside the view model's constructor.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.RoomManageFolder;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomUpdateHandCardView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomUpdateHandCardView : BaseWindow
    {
        private RoomUpdateHandCardViewModel vm;
        public RoomUpdateHandCardView(string handcardno)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomUpdateHandCardViewModel(handcardno);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
