/*
 * A bed-management window for one selected room. It builds its view model from that room, makes it
 * the DataContext, and hands it OkClose, Close and the window itself, so the view model ends the
 * dialog.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.ServiceHelper;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomBedManageView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomBedManageView : BaseWindow
    {
        RoomBedManageViewModel vm;
        public RoomBedManageView(t_room_infoDto selecroominfo)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomBedManageViewModel(selecroominfo);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }

    }
}
