/*
 * Code-behind for a window that edits the on-clock details of one selected room line, passed to
 * RoomUpdateOnClockViewModel.
 */
namespace VelmeVel.View.RoomManageFolder
{
    using VelmeVel.ViewModel.RoomManageFolder;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// RoomUpdateOnClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomUpdateOnClockView : BaseWindow
    {
        private RoomUpdateOnClockViewModel vm;
        public RoomUpdateOnClockView(RoomDetailsDto selectroomDetailsDto)
        {
            InitializeComponent();

            // The selected room line goes to the view model, which works on it through its own
            // members.
            this.DataContext = this.vm = new RoomUpdateOnClockViewModel(selectroomDetailsDto);

            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
    }
}
