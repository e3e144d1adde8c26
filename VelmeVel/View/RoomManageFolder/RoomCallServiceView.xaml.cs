/*
 * A call-service dialog for a room, optionally tied to a hand card and flagged for hand-card mode.
 * The view model gets okClose in its constructor and becomes the DataContext. Loading is deferred
 * to the Loaded event.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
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
    /// 呼叫服务
    /// </summary>
    public partial class RoomCallServiceView : BaseWindow
    {
        RoomCallServiceViewModel vm;
        public RoomCallServiceView(t_room_infoDto selectroom, t_handcard_infoDto handcardinfo = null, bool isHandCardMode=false)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomCallServiceViewModel(okClose, selectroom, handcardinfo, isHandCardMode);
            vm.OwnerWindow = this;
        }
        /// <summary>
        /// DialogResult is set to true before Close, so the caller's ShowDialog returns true only
        /// on this path.
        /// </summary>
        private void okClose()
        {
            this.DialogResult = true;
            this.Close();
        }
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            vm.Load();
        }
    }
}
