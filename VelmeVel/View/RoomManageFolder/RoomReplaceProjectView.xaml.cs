/*
 * Opens a window over a RoomReplaceProjectViewModel built from the selected room details. The view
 * model gets a plain Close, the base window's OkClose and this window as its owner, and ends the
 * dialog through them.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 更换项目
    /// </summary>
    public partial class RoomReplaceProjectView : BaseWindow
    {
        private RoomReplaceProjectViewModel vm;

        public RoomReplaceProjectView(RoomDetailsDto selectroomDetailsDto)
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomReplaceProjectViewModel(selectroomDetailsDto);
            this.vm._closeAction = this.Close;
            this.vm._OkcloseAction = base.OkClose;
            this.vm.OwnerWindow = this;
        }
    }
}
