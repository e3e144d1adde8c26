/*
 * Creates the leave-room prompt window, builds its view model from the flag, and hands the view
 * model this window's Close, OkClose and the window itself as owner.
 */
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    public partial class LeaveRoomPromptView : BaseWindow
    {
        private ViewModel.PayFolder.LeaveRoomPromptViewModel vm;

        public LeaveRoomPromptView(bool ishandchardpay)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.PayFolder.LeaveRoomPromptViewModel(ishandchardpay);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
    }
}
