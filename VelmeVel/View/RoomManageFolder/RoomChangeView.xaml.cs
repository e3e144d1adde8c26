/*
 * A room-change window built from the current room, the room list, an option number and an
 * optional hand card, all passed to its view model. The window supplies Close, OkClose and itself
 * so the view model can finish the dialog.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomChangeView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomChangeView : BaseWindow
    {
        RoomChangeViewModel vm;
        public RoomChangeView(t_room_infoDto currentRoom, System.Collections.ObjectModel.ObservableCollection<t_room_infoDto> roomList, int option,t_handcard_infoDto handcardinfo = null)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomChangeViewModel(currentRoom, roomList, option, handcardinfo);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
