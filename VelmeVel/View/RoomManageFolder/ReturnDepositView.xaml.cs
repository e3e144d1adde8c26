/*
 * Dialog code-behind that passes the given amount string to its view model and binds it. It then
 * gives the view model callbacks for a confirmed close or a plain close.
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
    public partial class ReturnDepositView : BaseWindow
    {
        private ReturnDepositViewModel vm;
        public ReturnDepositView(string payamt)
        {
            this.InitializeComponent();
            this.DataContext = vm = new ReturnDepositViewModel(payamt);
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
        }
    }
}
