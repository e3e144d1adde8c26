/*
 * Shows a grid of print entries with per-row selection flags. Releasing the mouse over the grid
 * flips the flag of the selected row. A checkbox sets every entry's flag to its own state.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// KitchenSettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class KitchenSettingUserControl : UserControl
    {
        ViewModel.SetManageFolder.KitchenSettingUserControlViewModel vm;
        public KitchenSettingUserControl()
        {
            InitializeComponent();
            //这里写没用，显示设计器不再异常(前提在xaml中绑定了属性)
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // Skipped in design mode, so vm stays null there.
            this.DataContext = vm = new ViewModel.SetManageFolder.KitchenSettingUserControlViewModel();
        }

        /// <summary>
        /// 能打印list修改列勾选状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // With no selected row, for example on the first click before any selection, nothing
            // changes.
            if (kitchen.SelectedItem != null)
            {
                var info = kitchen.SelectedItem as Models.DtoModels.t_bi_print_infoDto;
                // The flag flips on every mouse-up, so releasing twice over the same selected row
                // restores its original state.
                if (info.IsSelected)
                {
                    info.IsSelected = false;
                }
                else {
                    info.IsSelected = true;
                }
            }
            
        }

        private void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }
        /// <summary>
        /// 全选与不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            //更改明细打印状态
            var checkBox = sender as CheckBox;
            // The entries are updated only when the event comes from a CheckBox.
            if(checkBox!=null)
            {
                foreach (var item in vm.PrintInfolList)
                {
                    // IsChecked is read as a plain bool, and every entry in PrintInfolList
                    // receives the same value.
                    item.IsSelected = checkBox.IsChecked.Value;
                }
            }
        }
    }
}
