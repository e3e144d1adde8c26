/*
 * Code-behind for a consumption order window. It builds a RoomConsumptionOrderViewModel in one of
 * two ways: from a room, an optional hand card and a mode flag, or from nothing. In both cases the
 * view model gets okClose as its success exit. When the window loads, the view model's Load runs
 * and focus moves to the product box. A technician search box filters the view model's
 * RefereesList into a popup list on each text change. Picking an entry copies its display name
 * back into the box.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomConsumptionOrderView
    /// </summary>
    public partial class RoomConsumptionOrderView : BaseWindow
    {
        /// <summary>
        /// Set in the constructor; the search handler reads it through ?., so a missing view model
        /// yields no matches instead of an exception.
        /// </summary>
        private RoomConsumptionOrderViewModel viewModel = null;

        public RoomConsumptionOrderView(t_room_infoDto SelectRoom, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
        {
            this.InitializeComponent();
            this.DataContext = this.viewModel = new RoomConsumptionOrderViewModel(this.okClose, SelectRoom, handcardinfo, isHandCardMode);
            this.viewModel.OwnerWindow = this;
        }

        public RoomConsumptionOrderView()
        {
            this.InitializeComponent();
            this.DataContext = this.viewModel = new RoomConsumptionOrderViewModel(this.okClose);
            this.viewModel.OwnerWindow = this;
        }

        /// <summary>
        /// The view model calls this as its success exit: DialogResult is set to true before Close,
        /// so the caller of ShowDialog sees a confirmed result.
        /// </summary>
        private void okClose()
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 模糊查询Listbox_SelectionChanged（选中一行的时候）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting Text raises FuzzyTextBox_TextChanged, which can make the list visible again,
            // so the collapse on the next line has to come after it.
            FuzzyTextBox.Text = (((ListBox)sender).SelectedItem as t_technician_infoDto)?.displayname;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_TextChanged 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //根据输入弹出模糊查询结果
            string fuzzySearch = (FuzzyTextBox.Text ?? string.Empty).ToLower();

            //定义一个条件，过滤掉空字符串的项：
            List<t_technician_infoDto> refereesList = viewModel?.RefereesList?.Where(i =>
            {
                // An item matches when its lowercased name, code or usercard contains the
                // lowercased text; e.g. typing "ab" matches a code "AB01". Empty text matches
                // every item with any non-blank field, because Contains("") is true. displayname
                // is shown but not searched.
                if (i != null && (
                    (!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(fuzzySearch)) ||
                    (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(fuzzySearch)) ||
                    (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(fuzzySearch))
                    )
                ) return true;
                else return false;

            }).ToList();

            if (refereesList != null && refereesList.Count > 0)
            {
                this.listBox.ItemsSource = refereesList;
                this.listBox.Visibility = Visibility.Visible;
            }
            else
            {
                this.listBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_LosFocuse 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.listBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_GotFocus 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reruns the filter on focus so the matches reappear; the handler never reads its
            // arguments, so nulls are passed.
            this.FuzzyTextBox_TextChanged(null, null);

            if (sender is TextBox)
            {
                // ContextIdle is below input priority, so SelectAll runs only after pending input,
                // such as the focusing click, has been handled.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.FuzzyTextBox.SelectAll();
                }),
                System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.viewModel.Load();
            this.productTextBox.Focus();
        }
    }
}
