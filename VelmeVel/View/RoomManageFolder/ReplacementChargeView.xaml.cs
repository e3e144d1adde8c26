/*
 * Dialog code-behind that builds its view model from the given room record and binds it. The view
 * model closes the window through the confirmed-close or plain-close callback.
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
    public partial class ReplacementChargeView : BaseWindow
    {
        private ReplacementChargeViewModel vm;
        public ReplacementChargeView(t_room_infoDto room)
        {
            this.InitializeComponent();
            this.DataContext = vm = new ReplacementChargeViewModel(room);
            vm._closeAction = this.Close;
            vm._OkcloseAction = base.OkClose;
        }
    }
}
