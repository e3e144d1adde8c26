/*
 * Message management window that keeps selection on the row objects through their IsSelected flag.
 * Each header check box sets IsSelected on every item of its list, CallServiceList or
 * SystemMsgList, to the box's own state. A mouse-up on the service grid flips IsSelected on that
 * grid's selected item.
 */
using VelmeVel.ViewModel.MainManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// MessageManageView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageManageView :BaseWindow
    {
        MessageManageViewModel vm;
        public MessageManageView()
        {
            InitializeComponent();
            this.DataContext = vm = new MessageManageViewModel();
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        public void DataGridOrder_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbers rows from 1 in the row header: GetIndex is zero-based, so the third row
            // shows 3.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if(checkbox != null)
            {
                foreach (var item in vm.CallServiceList)
                {
                    item.IsSelected = checkbox.IsChecked.Value;
                }
            }
        }

        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Does nothing when no row is selected; otherwise each mouse-up toggles the flag, so a
            // second click on the same row clears it again.
            if (service.SelectedItem != null)
            {
                var item = service.SelectedItem as t_room_order_serviceDto;
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
                else
                {
                    item.IsSelected = true;
                }
            }
        }

        private void CheckBox_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                foreach (var item in vm.SystemMsgList)
                {
                    item.IsSelected = checkbox.IsChecked.Value;
                }
            }
        }
    }
}
