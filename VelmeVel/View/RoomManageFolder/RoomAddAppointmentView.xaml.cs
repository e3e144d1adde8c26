/*
 * Appointment dialog code-behind that builds its view model from an operation code, an optional
 * appointment record and an optional room. It passes in close callbacks and itself as owner, and
 * prefills the referee boxes for some operations. Each of two text boxes drives its own pop-up
 * list that filters the view model's RefereesList as the user types. Picking an entry writes the
 * chosen display name into both boxes.
 */
using Models.DtoModels;
using VelmeVel.ViewModel.RoomManageFolder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StyleCommon.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAddAppointmentView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddAppointmentView : BaseWindow
    {
        private RoomAddAppointmentViewModel vm;
        /// <param name="selectroom">房间反射的主数据</param>
        public RoomAddAppointmentView(int operation,t_about_masterDto aboutmaster=null,t_room_infoDto selectroom =null)
        {
            this.InitializeComponent();
            this.DataContext = vm = new RoomAddAppointmentViewModel(operation,aboutmaster, selectroom);
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
            // The view model gets this window as its owner, which it can use for any child dialogs
            // it opens.
            vm.OwnerWindow = this;

            switch (operation)
            {
                // For operation codes 1, 2 and 4, both boxes show the display name of the referee
                // whose userid matches aboutmaster.refid. These codes expect aboutmaster to be
                // supplied, since the lookup reads its refid. If RefereesList is null or nothing
                // matches, the boxes get null text.
                case 2:
                case 4:
                case 1:
                    this.FuzzyTextBox.Text = this.FuzzyTextBox1.Text = vm.RefereesList?.FirstOrDefault(i=>i.userid == aboutmaster.refid)?.displayname;
                    break;
                default:
                    break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both boxes get the same name. Setting Text raises TextChanged, which can show the
            // list again, so the list is collapsed only after the text is set.
            FuzzyTextBox.Text = ((sender as ListBox).SelectedItem as t_technician_infoDto)?.displayname;
            FuzzyTextBox1.Text = ((sender as ListBox).SelectedItem as t_technician_infoDto)?.displayname; 
            (sender as ListBox).Visibility = Visibility.Collapsed;
        }

        #region 推钟
        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matching is case-insensitive substring search on name, code or usercard, skipping
            // blank fields. For example, typed "ab" matches name "Abby". Empty text matches every
            // entry that has any non-blank field.
            var items = vm?.RefereesList?.Where(i => i != null && ((!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(FuzzyTextBox.Text.ToLower())))).ToList();
            // The list is shown only when something matches; a null view model or list, or no
            // match, hides it.
            if (items != null && items.Count > 0)
            {
                listBox.ItemsSource = items;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Collapsed;
            }
        }
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler ignores its arguments, so calling it with nulls just reruns the filter
            // and shows matches as soon as the box gets focus.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox)
            {
                (sender as TextBox).Dispatcher.BeginInvoke(new Action(() => {
                    // SelectAll is deferred to ContextIdle so it runs after the mouse click that
                    // gave focus has placed the caret; done at once, that click would clear the
                    // selection.
                    FuzzyTextBox.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
        #endregion


        #region 续钟
        /// <summary>
        /// Same filter as the first box, but it reads FuzzyTextBox1 and fills listBox1.
        /// </summary>
        private void FuzzyTextBox_TextChanged1(object sender, TextChangedEventArgs e)
        {
            var items = vm?.RefereesList?.Where(i => i != null && ((!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(FuzzyTextBox1.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(FuzzyTextBox1.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(FuzzyTextBox1.Text.ToLower())))).ToList();
            if (items != null && items.Count > 0)
            {
                listBox1.ItemsSource = items;
                listBox1.Visibility = Visibility.Visible;
            }
            else
            {
                listBox1.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Focus leaving the second box hides its list, the same way as for the first box.
        /// </summary>
        private void FuzzyTextBox_LostFocus1(object sender, RoutedEventArgs e)
        {
            listBox1.Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_GotFocus1(object sender, RoutedEventArgs e)
        {
            // As with the first box, this reruns the filter on focus, then selects the text after
            // pending input is handled.
            FuzzyTextBox_TextChanged1(null, null);
            if (sender is TextBox)
            {
                (sender as TextBox).Dispatcher.BeginInvoke(new Action(() => {
                    FuzzyTextBox1.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
        #endregion
    }
}
