/*
 * Room memo window that binds a new RoomMemoViewModel and gives it the window's OK-close and close
 * methods and the window as owner, so the view model can end the dialog.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomMemoView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomMemoView : BaseWindow
    {
        RoomMemoViewModel vm;

        public RoomMemoView()
        {
            InitializeComponent();
            this.DataContext = vm = new RoomMemoViewModel();
            //这样可以使每个界面的操做一致。？
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
            vm.OwnerWindow = this;
        }
    }
}
