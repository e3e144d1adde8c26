/*
 * Opens the add-clock window for one room: it builds the view model from the room details and
 * gives it this window's two close methods and the window itself as owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using Models.EnumModels;
using StyleCommon.BaseControls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAddClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddClockView : BaseWindow
    {
        private RoomAddClockViewModel vm;

        public RoomAddClockView(RoomDetailsDto roomDetailsDto)
        {
            InitializeComponent();
            DataContext = vm = new RoomAddClockViewModel(roomDetailsDto);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
    }
}
