/*
 * Code-behind for a window that returns an online sale order. It builds its view model from the
 * given sale master record and gives it the window's close callbacks and owner window. Both grids
 * show one-based row numbers in their row headers.
 */
using VelmeVel.ViewModel.OnlineDataQueryFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.OnlineDataQueryFolder
{
    /// <summary>
    /// OnlineOrderReturnView.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineOrderReturnView : StyleCommon.BaseControls.BaseWindow
    {
        public OnlineOrderReturnView(t_sale_masterDto master)
        {
            InitializeComponent();
            DataContext = vm=new OnlineOrderReturnViewModel(master);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        OnlineOrderReturnViewModel vm;

        private void DataGrid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1. The header is set again each time
            // a row loads.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
