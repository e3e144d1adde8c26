/*
 * Hosts a RoomReplaceHandCardViewModel for the given hand card number, binds it as data context
 * and passes it OkClose, Close and the window. The two delegates are set after construction, so
 * the constructor cannot call them.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.RoomManageFolder;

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
            this.DataContext = vm = new RoomReplaceHandCardViewModel(handcardno);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
