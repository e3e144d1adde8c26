/*
 * Code-behind for a paged order grid. The constructor binds a new view model and passes it the
 * owner window. The row-loading handler uses that view model's CurrentPage and PageSize to number
 * rows continuously across pages.
 */
using VelmeVel.ViewModel.OnlineDataQueryFolder;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.OnlineDataQueryFolder
{
    /// <summary>
    /// OnlineDataListOrderUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineDataListOrderUserControl : BaseUserControl
    {
        OnlineDataListOrderUserControlViewModel vm;

        public OnlineDataListOrderUserControl(Window ownerWindow)
        {
            InitializeComponent();
            this.DataContext = vm = new OnlineDataListOrderUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }

        private void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (vm.CurrentPage == 1)
            {
                e.Row.Header = e.Row.GetIndex() + 1;
            }
            else
            {
                // On page 3 with PageSize 20, the first row (index 0) gets header 0 + 2 * 20 + 1 =
                // 41. On page 1 the result matches the branch above.
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
            }
        }
    }
}
