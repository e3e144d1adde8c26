/*
 * Shows the details of one sale order through OrderDetailViewModel, which gets the window's close
 * callbacks and the window as owner, while the grid numbers its rows from 1.
 */
using VelmeVel.View.DataQueryFolder;
using VelmeVel.View.MainManageFolder;
using VelmeVel.ViewModel.DataQueryFolder;
using VelmeVel.ViewModel.MainManageFolder;
using GalaSoft.MvvmLight.CommandWpf;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// 单据详情
    /// </summary>
    public partial class OrderDetailView : BaseWindow
    {
        OrderDetailViewModel vm;
        public OrderDetailView(t_sale_masterDto master)
        {
            InitializeComponent();
            this.DataContext = vm = new OrderDetailViewModel(master);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        /// <summary>
        /// 行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets 1 and the tenth gets 10; LoadingRow
            // also fires when a virtualized row container is reused, so the header is recomputed
            // from the current index each time.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
