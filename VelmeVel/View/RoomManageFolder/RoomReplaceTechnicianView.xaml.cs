/*
 * Code-behind for a technician replacement dialog with two search text boxes, each driving its own
 * drop-down list of matches. Typing filters the view model's DisplayTechnicianList and shows or
 * hides the matching list. Picking an entry writes its display name back into the box and hides
 * the list. Both pairs share the isfz flag, which keeps list selection changes from writing back
 * while the items are being swapped. Focusing a box reruns the filter and then selects its text.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomReplaceTechnicianView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomReplaceTechnicianView : BaseWindow
    {
        private RoomReplaceTechnicianViewModel vm;

        public RoomReplaceTechnicianView(RoomDetailsDto roomDetailsDto)
        {
            InitializeComponent();
            DataContext = vm = new RoomReplaceTechnicianViewModel(roomDetailsDto);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        /// <summary>
        /// False only while a TextChanged handler is replacing a list's ItemsSource. Swapping items
        /// can raise SelectionChanged, and that must not write back into a text box in the middle
        /// of filtering.
        /// </summary>
        private bool isfz = false;
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isfz)
            {
                // Setting Text raises FuzzyTextBox_TextChanged at once, which may show the list
                // again. Hiding it on the next line, afterwards, keeps the list closed once a pick
                // is made.
                FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
                (sender as ListBox).Visibility = Visibility.Hidden;
            }
        }

        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            isfz = false;
            // Case-insensitive substring match on name or code. For example, "a1" matches the
            // codes "A10" and "a15". An empty box matches every technician, so focusing an empty
            // box shows the whole list.
            var newDatas = vm.DisplayTechnicianList.Where(i => i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())).ToList();
            if (newDatas.Count > 0)
            {
                listBox.ItemsSource = newDatas;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Hidden;
            }
            isfz = true;
        }
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler ignores its arguments, so passing nulls just reruns the filter for the
            // current text.
            FuzzyTextBox_TextChanged(null, null);
            // 使用Dispatcher.BeginInvoke确保在UI线程上执行选择操作
            if (sender is TextBox textBox)
            {
                // Queued at ContextIdle so it runs after the pending focus and input work, which
                // could otherwise reset the selection.
                textBox.Dispatcher.BeginInvoke(new Action(() =>
                {
                    FuzzyTextBox.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isfz)
            {
                FuzzyTextBox1.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
                (sender as ListBox).Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same filter and flag handling as FuzzyTextBox_TextChanged, applied to the second box and
        /// listBox1.
        /// </summary>
        private void FuzzyTextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            isfz = false;
            var newDatas = vm.DisplayTechnicianList.Where(i => i.name.ToLower().Contains(FuzzyTextBox1.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox1.Text.ToLower())).ToList();
            if (newDatas.Count > 0)
            {
                listBox1.ItemsSource = newDatas;
                listBox1.Visibility = Visibility.Visible;
            }
            else
            {
                listBox1.Visibility = Visibility.Hidden;
            }
            isfz = true;
        }
        private void FuzzyTextBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            listBox1.Visibility = Visibility.Hidden;
        }
        private void FuzzyTextBox1_GotFocus(object sender, RoutedEventArgs e)
        {
            FuzzyTextBox1_TextChanged(null, null);
            // 使用Dispatcher.BeginInvoke确保在UI线程上执行选择操作
            if (sender is TextBox textBox)
            {
                textBox.Dispatcher.BeginInvoke(new Action(() =>
                {
                    FuzzyTextBox1.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
    }
}
