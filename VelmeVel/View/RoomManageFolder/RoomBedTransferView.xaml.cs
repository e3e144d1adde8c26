/*
 * A bed-transfer window built from a room id, a room name and the room list, all passed to its
 * view model as the DataContext. The view model receives only the two close callbacks, OkClose and
 * Close, to end the dialog.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models.DtoModels;
using Models.WebApiDto;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomBedTransferView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomBedTransferView : BaseWindow
    {
        RoomBedTransferViewModel vm;
        public RoomBedTransferView(string roomid, string roomname, System.Collections.ObjectModel.ObservableCollection<t_room_infoDto> roomList)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomBedTransferViewModel(roomid, roomname, roomList);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
        }
    }
}
