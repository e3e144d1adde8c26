/*
 * Shows stock-out details for one product counter record through StockOutDetailViewModel, which
 * gets the close callbacks and the owner window; the grid numbers its rows continuously across
 * pages using the view model's CurrentPage and PageSize.
 */
using VelmeVel.View.DataQueryFolder;
using VelmeVel.View.MainManageFolder;
using VelmeVel.ViewModel.DataQueryFolder;
using VelmeVel.ViewModel.MainManageFolder;
using GalaSoft.MvvmLight.CommandWpf;
using Models.DtoModels;
using Newtonsoft.Json;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// 出库明细
    /// </summary>
    public partial class StockOutDetailView : BaseWindow
    {
        StockOutDetailViewModel vm;
        public StockOutDetailView(StockProductCounterDetailDto model)
        {
            InitializeComponent();
            this.DataContext = vm = new StockOutDetailViewModel(model);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        /// <summary>
        /// 行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row numbers continue from earlier pages: on page 2 with PageSize 30 the first row is
            // 0 + 1 * 30 + 1 = 31, and the last of a full page is 60.
            if (vm.CurrentPage == 1)
                e.Row.Header = e.Row.GetIndex() + 1;
            else
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
        }
    }
}
