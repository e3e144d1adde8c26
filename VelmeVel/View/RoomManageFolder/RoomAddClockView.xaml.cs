/*
 * Dialog code-behind that builds its view model from the room details and binds it. It gives the
 * view model close callbacks and this window as owner, so the view model can end the dialog and
 * parent other windows.
 */
using Models.DtoModels;
using VelmeVel.ViewModel.RoomManageFolder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{ 
    public partial class RoomAddClockView : BaseWindow
    {
        private RoomAddClockViewModel vm;
        public RoomAddClockView(RoomDetailsDto roomDetailsDto)
        {
            this.InitializeComponent();
            this.DataContext = vm = new RoomAddClockViewModel(roomDetailsDto);
            vm._closeAction = this.Close;
            vm._OkcloseAction = base.OkClose;
            vm.OwnerWindow = this;
        }
    }
}
