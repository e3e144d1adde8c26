/*
 * Hosts a RoomUpdateOnClockViewModel built from the selected room details DTO and binds it as data
 * context. Only after construction does the window pass it Close, OkClose and itself as
 * OwnerWindow, so the constructor cannot reach them.
 */
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using Models.DtoModels;
using VelmeVel.ViewModel.RoomManageFolder;
namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomUpdateOnClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomUpdateOnClockView : BaseWindow
    {
        RoomUpdateOnClockViewModel vm;
        public RoomUpdateOnClockView(RoomDetailsDto selectroomDetailsDto)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomUpdateOnClockViewModel(selectroomDetailsDto);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
