/*
 * Code-behind for a WPF window that shows stock-out details for one record. It builds the view
 * model from that record and links the model's close and OK-close actions to this window's Close
 * and OkClose. It also numbers grid rows continuously across pages.
 */
using StyleCommon.BaseControls;
using VelmeVel.ViewModel;
using VelmeVel.ViewModel.DataQueryFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.StatusCode;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// StockOutDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class StockOutDetailView : BaseWindow
    {
        #region 构造
        private StockOutDetailViewModel vm = null;
        public StockOutDetailView(StockProductCounterDetailDto model)
        {
            InitializeComponent();
            this.DataContext = vm = new StockOutDetailViewModel(model);
            // BaseClose and BaseOKClose run these actions through the dispatcher, so the window
            // closes only if both actions are assigned here.
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        #endregion

        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (vm.CurrentPage == 1)
            {
                e.Row.Header = e.Row.GetIndex() + 1;
            }
            else
            {
                // Example: on page 2 with PageSize 50, index 4 shows 4 + 50 + 1 = 55.
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
            }
        }
    }
}
