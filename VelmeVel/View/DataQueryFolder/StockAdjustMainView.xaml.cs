/*
 * Window for a stock adjustment, opened with an existing adjustment master or with none since
 * master defaults to null; StockAdjustMainViewModel receives the DataGridExport grid from the XAML
 * along with the close callbacks and the owner. Row headers count across pages from the view
 * model's paging state.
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
    /// 库存调整
    /// </summary>
    public partial class StockAdjustMainView : BaseWindow
    {
        StockAdjustMainViewModel vm;
        public StockAdjustMainView(t_kc_modify_masterDto master = null)
        {
            InitializeComponent();
            this.DataContext = vm = new StockAdjustMainViewModel(master);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            // The grid reference is given after the view model is built, so it cannot be used
            // inside the view model's constructor.
            vm.dgExport = DataGridExport;
            vm.OwnerWindow = this;
        }

        /// <summary>
        /// 行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Later pages add the rows before them, e.g. page 2 with PageSize 50 starts at 0 + 1 *
            // 50 + 1 = 51; the page-1 branch gives the same value as the formula.
            if(vm.CurrentPage == 1)
                e.Row.Header = e.Row.GetIndex() + 1;
            else
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
    }
}
