/*
 * Hosts member management as a user control whose view model gets the owning window, and adds a
 * type-ahead picker. Text typed into FuzzyTextBox filters the view model's UserList into listBox,
 * picking an entry copies its displayname back, and leaving the box hides the list. Keyboard focus
 * on the box also turns the view model's Enter-key command on and off.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberManageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MemberManageUserControl : BaseUserControl
    {
        //绑定数据模型
        private MemberManageUserControlViewModel vm;

        public MemberManageUserControl(Window ownerWindow) : base()
        {
            InitializeComponent();
            // One instance serves as both the binding source and the handlers' vm, so bound state
            // and code-behind state stay the same.
            DataContext = vm = new MemberManageUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }
       
        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Setting Text raises TextChanged, which may show the list again, so the hide on the
            // next line has to come after it. If the selection is cleared, SelectedItem is null
            // and Text becomes null.
            FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            (sender as ListBox).Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Blank text leaves the list as it was.
            if (string.IsNullOrWhiteSpace(FuzzyTextBox.Text))
            {
                return;
            }

            // The match is a case-insensitive substring test on name, code or usercard. Null users
            // and blank fields are skipped, so "c0" matches code "C01". A null vm or UserList
            // yields null.
            var selectUserList = vm?.UserList?.Where(i => i != null && ((!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(FuzzyTextBox.Text.ToLower()))))?.ToList();
            if (selectUserList != null && selectUserList.Count > 0)
            {
                listBox.ItemsSource = selectUserList;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Hidden;
            }
        }

        private void FuzzyTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reruns the filter with null arguments, which the handler ignores because it reads
            // FuzzyTextBox.Text itself.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox textbox)
            {
                // SelectAll is queued at ContextIdle so it runs after the pending focus and input
                // work instead of being undone by it.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    new Action(() => { FuzzyTextBox.SelectAll(); }));
            }
        }

        private void FuzzyTextBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool value)
            {
                if (vm != null)
                {
                    // The flag is true only while the box holds keyboard focus.
                    vm.IsEnableKeyByEnterCommand = value;
                }
            }
        }
    }
}
