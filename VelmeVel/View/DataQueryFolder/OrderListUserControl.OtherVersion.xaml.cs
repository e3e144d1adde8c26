/*
 * Code-behind for a WPF user control that creates its view model, hands it the owning window, and
 * numbers the grid rows. A row header is the row's 1-based position across all pages. On page one,
 * or when TabSelectedIndex is 0, the header is just the index within the grid. Otherwise the rows
 * on earlier pages are added.
 */
using StyleCommon.BaseControls;
using VelmeVel.CommControls;
using VelmeVel.ViewModel;
using VelmeVel.ViewModel.DataQueryFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.StatusCode;
using SeviceLayer;
using SeviceLayer.Model;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// OrderListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class OrderListUserControl : BaseUserControl
    {
        #region 构造
        private OrderListUserControlViewModel vm = null;
        public OrderListUserControl(Window ownerWindow)
        {
            InitializeComponent();
            this.DataContext = vm = new OrderListUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }

        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (vm.CurrentPage == 1 || vm.TabSelectedIndex == 0)
            {
                e.Row.Header = e.Row.GetIndex() + 1;
            }
            else
            {
                // Example: on page 3 with PageSize 20, the first row (index 0) gets 0 + 2 * 20 + 1
                // = 41.
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
            }
        }
        #endregion
    }
}
