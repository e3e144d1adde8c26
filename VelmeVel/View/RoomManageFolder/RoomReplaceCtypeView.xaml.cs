/*
 * Opens a window over a RoomReplaceCtypeViewModel built from the given room details. The view
 * model gets a plain Close, the base window's OkClose and this window as its owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 更换客户
    /// </summary>
    public partial class RoomReplaceCtypeView : BaseWindow
    {
        private RoomReplaceCtypeViewModel vm;

        public RoomReplaceCtypeView(RoomDetailsDto roomDetailsDto)
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomReplaceCtypeViewModel(roomDetailsDto);
            this.vm._closeAction = this.Close;
            this.vm._OkcloseAction = base.OkClose;
            this.vm.OwnerWindow = this;
        }
    }
}
