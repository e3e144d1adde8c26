/*
 * Opens a member return dialog whose view model is given the member, the close delegates and this
 * window. It offers a type-ahead picker: typing filters the view model's UserList by name, code or
 * usercard into listBox. A pick copies the displayname back into the box and hides the list.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberReturnView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberReturnView : BaseWindow
    {
        //绑定数据模型
        private MemberReturnViewModel vm;

        public MemberReturnView(t_vip_infoDto member) : base()
        {
            InitializeComponent();
            DataContext = vm = new MemberReturnViewModel(member);
            // The view model calls these delegates to close the window itself.
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        private void dataGridCardNum_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void dataGridCardNum_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }


        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Text is set before hiding because setting it reruns the filter, which can show the
            // list again.
            FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            (sender as ListBox).Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Case-insensitive substring match, with null users and blank fields skipped. With
            // text "7", usercard "0071" matches. A null vm or UserList gives null, which the next
            // check treats as no match.
            var selectUserList = vm?.UserList?.Where(i => i != null && ((!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(FuzzyTextBox.Text.ToLower()))))?.ToList();
            if (selectUserList!=null && selectUserList.Count > 0)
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
            // Leaving the box always hides the list, whether or not anything was picked.
            listBox.Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Refilters with the current text so the list shows again when focus comes back.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox textbox)
            {
                // Queued at ContextIdle so SelectAll runs after focus processing ends.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    new Action(() => { FuzzyTextBox.SelectAll(); }));
            }
        }
    }
}
