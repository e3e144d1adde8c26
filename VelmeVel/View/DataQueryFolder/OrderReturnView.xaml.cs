/*
 * Return window for a whole sale order: OrderReturnViewModel holds the order and its item list,
 * both grids number rows from 1, and two checkbox handlers mark items for return. Ticking one row,
 * or selecting all through the header checkbox, fills in a zero return quantity with what is still
 * returnable, qty minus retqty. The header state is kept in a view field and flipped on each
 * click, so it stays in step with the items only while all changes come through that click.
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
    /// 单据返回
    /// </summary>
    public partial class OrderReturnView : BaseWindow
    {
        OrderReturnViewModel vm;
        public OrderReturnView(t_sale_masterDto master)
        {
            InitializeComponent();
            this.DataContext = vm = new OrderReturnViewModel(master);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 订单行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Starts false, so the first header click selects every item and the second clears them
        /// all.
        /// </summary>
        bool selectAll = false;

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used because Checked bubbles up from the checkbox inside the row;
            // anything that is not a checked CheckBox is ignored.
            var s = e.OriginalSource as CheckBox;
            if (s != null && s.IsChecked == true)
            {
                // Fills in the default for the ticked row's item. A nonzero quantity is kept,
                // and zero becomes what is still returnable, e.g. qty 5 with retqty 2 gives 3.
                var t_sale_projectDto = s.DataContext as t_sale_projectDto;
                if (t_sale_projectDto != null && t_sale_projectDto.currentrtnqty == 0)
                    t_sale_projectDto.currentrtnqty = t_sale_projectDto.qty - t_sale_projectDto.retqty;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Flips the stored state rather than reading the control, so each click alternates
            // between selecting and clearing.
            selectAll = !selectAll;
            foreach (var item in vm.SaleProjectList)
            {
                item.IsSelected = selectAll;
                // Clearing the selection only resets IsSelected and leaves any filled-in quantity
                // as it is; selecting keeps a quantity already entered, e.g. qty 6, retqty 0 and
                // currentrtnqty 2 stays 2.
                if (selectAll && item.currentrtnqty == 0)
                    item.currentrtnqty = item.qty - item.retqty;
            }
        }
    }
}
