/*
 * Window for merging rooms. The view model is built from the room list and the selected room, and
 * gets this window as its owner plus its Close and OkClose methods as exits.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomMergeView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomMergeView : BaseWindow
    {
        RoomMergeViewModel vm;
        public RoomMergeView(ObservableCollection<t_room_infoDto> roomList, t_room_infoDto selectRoom)
        {
            InitializeComponent();
            DataContext = vm = new RoomMergeViewModel(roomList, selectRoom);
            vm._closeAction = new Action(this.Close);
            vm._OkcloseAction = new Action(this.OkClose);
            vm.OwnerWindow = this;
        }
    }
}
