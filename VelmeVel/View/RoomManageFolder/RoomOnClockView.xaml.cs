/*
 * Opens a window over a RoomOnClockViewModel built from the selected room details. The view model
 * gets this window, a plain Close and the base window's OkClose, and ends the dialog through one
 * of them.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomOnClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomOnClockView : BaseWindow
    {
        private RoomOnClockViewModel vm;

        public RoomOnClockView(RoomDetailsDto selectroomDetailsDto)
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomOnClockViewModel(selectroomDetailsDto);
            this.vm._closeAction = this.Close;
            this.vm._OkcloseAction = base.OkClose;
            this.vm.OwnerWindow = this;
        }
    }
}
