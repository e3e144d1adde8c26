/*
 * Code-behind for the appointment window: it builds the view model from the operation, the
 * existing appointment and the selected room, gives it the window's close methods and the window
 * itself as owner, and adds a type-ahead picker for the referee. Typing in FuzzyTextBox filters
 * the view model's RefereesList into listBox, and choosing an item writes its display name back.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Models.EnumModels;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAddAppointmentView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddAppointmentView : BaseWindow
    {
        private RoomAddAppointmentViewModel vm;

        public RoomAddAppointmentView(int operation, t_about_masterDto aboutmaster = null, t_room_infoDto selectroom = null)
        {
            InitializeComponent();
            DataContext = vm = new RoomAddAppointmentViewModel(operation, aboutmaster, selectroom);
            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
            vm.OwnerWindow = this;
            // When editing, the box starts with the display name of the referee whose userid
            // matches the appointment's refid. It stays empty if the list is null or nothing
            // matches.
            if (operation == (int)AboutOperationEnum.修改 || operation == (int)AboutOperationEnum.编辑)
            {
                this.FuzzyTextBox.Text = vm.RefereesList?.FirstOrDefault(i => i.userid == aboutmaster.refid)?.displayname;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting Text here fires FuzzyTextBox_TextChanged, which can make the list visible
            // again, so the collapse must come after it.
            this.FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            (sender as ListBox).Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This is a case-insensitive substring match on name or code. Empty text matches every
            // referee, so an empty box shows the whole list.
            var list = vm.RefereesList.Where(i => i.name.ToLower().Contains(this.FuzzyTextBox.Text.ToLower()) ||
            i.code.ToLower().Contains(this.FuzzyTextBox.Text.ToLower())).ToList();
            if (list.Count > 0)
            {
                this.listBox.ItemsSource = list;
                this.listBox.Visibility = Visibility.Visible;
            }
            else
            {
                this.listBox.Visibility = Visibility.Collapsed;
            }
        }

        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.listBox.Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The filter is reused so the list reopens on focus; the handler ignores both
            // arguments, so the nulls are harmless.
            FuzzyTextBox_TextChanged(null, null);
            // SelectAll is queued at ContextIdle so it runs after the current focus handling has
            // finished rather than inside it.
            if (sender is TextBox)
                this.Dispatcher.BeginInvoke(new Action(() => { (this.FuzzyTextBox as TextBox).SelectAll(); }), DispatcherPriority.ContextIdle, null);
        }
    }
}
