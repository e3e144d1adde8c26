/*
 * Code-behind for the technician batch-operation window. It creates the view model, hands it the
 * window's Close and OkClose methods and the window itself, and forwards checkbox clicks as the
 * nullable IsChecked value to CheckedCommand.
 */
using VelmeVel.ViewModel.TechnicianManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.View.TechnicianManageFolder
{
    /// <summary>
    /// TechincianBatchOperation.xaml 的交互逻辑
    /// </summary>
    public partial class TechincianBatchOperationView : BaseWindow
    {
        #region 字段

        /// <summary>
        /// ViewModel
        /// </summary>
        TechincianBatchOperationViewModel vm;

        #endregion

        #region 构造函数
        public TechincianBatchOperationView()
        {
            InitializeComponent();
            this.DataContext = vm = new TechincianBatchOperationViewModel();
            this.DataContext = vm;
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;

        }
        #endregion

        #region 事件

        /// <summary>
        /// 复选框选中时的事件
        /// </summary>
        /// <param name="sender">发起对象</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            vm.CheckedCommand(checkBox.IsChecked);
        }

        private void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the row at index 0 is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;//行号
        }
        #endregion
    }
}
