/*
 * Code-behind for a window that opens a member card, optionally starting from an existing member.
 * The constructor builds the view model and gives it its close callbacks and owner window. The
 * remaining handlers drive a fuzzy-search box. Typing filters the view model's UserList into a
 * dropdown list, and picking an entry copies its display name back into the box and hides the
 * list. Losing focus also hides the list, and gaining focus reruns the search.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MamberOpenCardView.xaml 的交互逻辑
    /// </summary>
    public partial class MamberOpenCardView : StyleCommon.BaseControls.BaseWindow
    {
        public MamberOpenCardView(t_vip_infoDto member = null)
        {
            InitializeComponent();
            this.DataContext = vm = new MamberOpenCardViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.Loaded += MamberOpenCardView_Loaded;
        }

        private void MamberOpenCardView_Loaded(object sender, RoutedEventArgs e)
        {
            tbVipName.Focus();
        }

        MamberOpenCardViewModel vm;

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //文本赋值
            FuzzyTextBox.Text = (((ListBox)sender).SelectedItem as t_technician_infoDto)?.displayname;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matches are case-insensitive substring matches on name or code, and users whose
            // field is null are skipped for that field.
            var searchList = vm.UserList.Where(i => (i.name != null && i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (i.code != null && i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower()))).ToList();
            if (searchList.Count > 0)
            {
                listBox.ItemsSource =searchList;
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
            // The handler never reads its arguments, so calling it with nulls just reruns the
            // filter and shows the dropdown again when the box gains focus.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox)
            {
                // The select-all is queued at ContextIdle priority, so it runs after the
                // dispatcher's pending higher-priority work for this focus change.
                Dispatcher.BeginInvoke(new Action(() => {
                    FuzzyTextBox.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
    }
}
