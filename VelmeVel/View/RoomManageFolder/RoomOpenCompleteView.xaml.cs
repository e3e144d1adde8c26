/*
 * Shows the room-opened window. Its RoomOpenCompleteViewModel is built either from a known room or
 * from a function that resolves a room from a string, plus hand card data and a mode flag. Both
 * constructors give the view model the same close actions and owner window.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 开房成功的页面
    /// </summary>
    public partial class RoomOpenCompleteView : BaseWindow
    {
        /// <summary>
        /// Public, so code that holds the window can reach its view model after construction.
        /// </summary>
        public RoomOpenCompleteViewModel viewmodel;
        public RoomOpenCompleteView(t_room_infoDto room)
        {
            this.InitializeComponent();
            this.DataContext = this.viewmodel = new RoomOpenCompleteViewModel(room);
            this.viewmodel._closeAction = this.Close;
            this.viewmodel._OkcloseAction = base.OkClose;
            this.viewmodel.OwnerWindow = this;
        }

        public RoomOpenCompleteView(Func<string, t_room_infoDto> getRoomInfoFunc, t_handcard_infoDto handcardinfo, bool isHandCardMode)
        {
            this.InitializeComponent();
            this.DataContext = this.viewmodel = new RoomOpenCompleteViewModel(getRoomInfoFunc, handcardinfo, isHandCardMode);
            this.viewmodel._closeAction = this.Close;
            this.viewmodel._OkcloseAction = base.OkClose;
            this.viewmodel.OwnerWindow = this;
        }
    }
}
