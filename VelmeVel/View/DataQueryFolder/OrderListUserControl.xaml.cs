/*
 * User control that lists orders in tabs with paging; the view model gets the PanelHistoryView
 * element from the XAML and the window that owns the control. The row handler reads the view
 * model's page, page size and selected tab to number rows across pages, and touch scrolling past
 * the list's end is kept from moving the window.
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
using System.Windows.Input;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// 订单列表
    /// </summary>
    public partial class OrderListUserControl : BaseUserControl
    {
        OrderListUserControlViewModel vm;
        public OrderListUserControl(Window ownerWindow)
        {
            InitializeComponent();
            this.DataContext = vm = new OrderListUserControlViewModel(PanelHistoryView);
            vm.OwnerWindow = ownerWindow;
        }
        
        /// <summary>
        /// 订单行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Tab 0 and page 1 number from 1; otherwise the earlier pages are counted in, e.g.
            // page 3 with PageSize 20 gives the first row 0 + 2 * 20 + 1 = 41.
            if (vm.CurrentPage == 1 || vm.TabSelectedIndex == 0)
                e.Row.Header = e.Row.GetIndex() + 1;
            else
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
        }

        /// <summary>
        /// 高速滑动边界
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking boundary feedback as handled stops WPF from shifting the whole window when a
            // touch scroll overshoots the list.
            e.Handled = true;
        }

    }
}
