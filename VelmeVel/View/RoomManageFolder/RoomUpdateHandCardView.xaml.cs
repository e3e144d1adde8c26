/*
 * Builds a RoomUpdateHandCardViewModel from a hand card number. It gives the view model the
 * window's OkClose and Close actions and the window itself as owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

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
            DataContext = vm = new RoomUpdateHandCardViewModel(handcardno);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
