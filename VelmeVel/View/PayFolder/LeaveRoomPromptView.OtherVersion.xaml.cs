/*
 * Wraps a LeaveRoomPromptViewModel in a BaseWindow dialog: the window binds it as data context,
 * then hands it Close, OkClose and itself so the view model can end the dialog.
 */
using VelmeVel.ViewModel.PayFolder;
using StyleCommon.BaseControls;

namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// LeaveRoomPromptView.xaml 的交互逻辑
    /// </summary>
    public partial class LeaveRoomPromptView : BaseWindow
    {
        private LeaveRoomPromptViewModel vm;
        public LeaveRoomPromptView()
        {
            InitializeComponent();
            this.DataContext = vm = new LeaveRoomPromptViewModel();
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
