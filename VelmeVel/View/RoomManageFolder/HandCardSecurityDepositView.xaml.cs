/*
 * Dialog code-behind that builds its view model from a hand card id, binds it, and passes in the
 * window's two close routines. On load it focuses the deposit field, and its grid numbers each
 * row.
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
    /// <summary>
    /// HandCardSecurityDepositView.xaml 的交互逻辑
    /// </summary>
    public partial class HandCardSecurityDepositView : BaseWindow
    {
        private HandCardSecurityDepositViewModel vm;
        public HandCardSecurityDepositView(string handcardid)
        {
            this.InitializeComponent();
            this.DataContext = vm = new HandCardSecurityDepositViewModel(handcardid);
            // The view model ends the dialog through these callbacks: OkClose for a confirmed
            // close, Close for a cancel.
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
            this.Loaded += HandCardSecurityDepositView_Loaded;
        }

        private void HandCardSecurityDepositView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus waits for Loaded because the control cannot take focus before the window is
            // shown.
            this.deposit.Focus();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1, the second 2.
            e.Row.Header = e.Row.GetIndex()+1;
        }
    }
}
