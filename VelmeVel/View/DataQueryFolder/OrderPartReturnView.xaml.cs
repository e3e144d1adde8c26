/*
 * Window for a partial return that passes the refund amount and the sale's payment lines to
 * OrderPartReturnViewModel, recalculates the total whenever the return quantity text changes, and
 * numbers the detail rows from 1.
 */
using VelmeVel.View.DataQueryFolder;
using VelmeVel.View.MainManageFolder;
using VelmeVel.ViewModel.DataQueryFolder;
using VelmeVel.ViewModel.MainManageFolder;
using GalaSoft.MvvmLight.CommandWpf;
using Models.DtoModels;
using Newtonsoft.Json;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// 单据返回
    /// </summary>
    public partial class OrderPartReturnView : BaseWindow
    {
        OrderPartReturnViewModel vm;
        public OrderPartReturnView(decimal rtnamt,List<t_sale_paywayDto> billSalePayList)
        {
            InitializeComponent();
            this.DataContext = vm = new OrderPartReturnViewModel(rtnamt, billSalePayList);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        /// <summary>
        /// 退货数
        /// </summary>
        private void txtInputQty_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change, so CalcTotalAmt is called per keystroke, including for
            // intermediate text such as an empty box.
            vm.CalcTotalAmt();
        }
        /// <summary>
        /// 行加载
        /// </summary>
        private void DetailDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Zero-based index plus one, so headers run 1, 2, 3 regardless of the quantities in
            // each row.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
