/*
 * Code-behind for a dialog that builds its view model from a hand card number. It gives the view
 * model the window's OkClose and Close actions so that view model commands can close the dialog.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomReplaceHandCardView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomReplaceHandCardView : BaseWindow
    {
        private RoomReplaceHandCardViewModel vm;

        public RoomReplaceHandCardView(string handcardno)
        {
            InitializeComponent();
            DataContext = vm = new RoomReplaceHandCardViewModel(handcardno);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
