/*
 * Window for a room keep-time warning, built from a room id. Its view model gets OkClose and Close
 * as its exits, but unlike the sibling dialogs it is not given an owner window.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomKeepTimeWarnView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomKeepTimeWarnView : BaseWindow
    {
        RoomKeepTimeWarnViewModel vm;
        public RoomKeepTimeWarnView(string roomid)
        {
            InitializeComponent();
            DataContext = vm = new RoomKeepTimeWarnViewModel(roomid);
            vm._OkcloseAction = new Action(this.OkClose);
            vm._closeAction = new Action(this.Close);
        }

    }
}
