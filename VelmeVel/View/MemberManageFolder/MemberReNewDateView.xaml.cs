/*
 * Opens a date-renewal dialog for one member and puts focus on the date picker at load. It has the
 * same type-ahead picker as the other member dialogs: typing filters the view model's UserList
 * into listBox, and a pick copies displayname back.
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
    /// MemberReNewDateView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberReNewDateView : BaseWindow
    {
        //绑定数据模型
        private MemberReNewDateViewModel vm;

        public MemberReNewDateView(t_vip_infoDto member) : base()
        {
            InitializeComponent();
            DataContext = vm = new MemberReNewDateViewModel(member);
            // Close and OkClose are handed to the view model so its commands can end the dialog.
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
            Loaded += MemberReNewDateView_Loaded;
        }

        private void MemberReNewDateView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus waits until Loaded, when the element is in the visual tree and can accept it.
            dtValidDate.Focus();
        }

        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            (sender as ListBox).Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Lowercases both sides and tests name, code and usercard. Empty text is contained in
            // every string, so an empty box lists every user.
            var selectUserList = vm.UserList.Where(i => i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())|| i.usercard.ToLower().Contains(FuzzyTextBox.Text.ToLower())).ToList();
            if (selectUserList.Count > 0)
            {
                listBox.ItemsSource = selectUserList;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                // No match hides the list rather than showing an empty one.
                listBox.Visibility = Visibility.Hidden;
            }
        }

        private void FuzzyTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Shows the filtered list as soon as the box gains focus, before anything is typed.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox textbox)
            {
                // Runs later at ContextIdle so the selection stays after the focus change
                // finishes.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    new Action(() => { FuzzyTextBox.SelectAll(); }));
            }
        }
    }
}
