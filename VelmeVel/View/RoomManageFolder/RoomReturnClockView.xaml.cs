/*
 * Code-behind for a return-clock dialog. It passes the room details and an optional message (empty
 * by default) to its view model and hands it the window's Close and OkClose actions.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomReturnClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomReturnClockView : BaseWindow
    {
        private RoomReturnClockViewModel vm;
        public RoomReturnClockView(RoomDetailsDto roomDetailsDto,string msg="")
        {
            InitializeComponent();
            DataContext = vm = new RoomReturnClockViewModel(roomDetailsDto, msg);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
