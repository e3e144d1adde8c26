/*
 * Code-behind for a window that adds a count-based card item to a member. Once loaded, it groups
 * the card list by typeid. The check box on each group acts as a single choice: ticking it clears
 * every other check box, collapses all groups, marks that group's items selected and expands the
 * group. A fuzzy-search box filters the view model's UserList into a dropdown. While that box has
 * focus, the view model's IsEnableKeyByEnterCommand flag is on.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberCardNumAdd.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardNumAddView : StyleCommon.BaseControls.BaseWindow
    {
        public MemberCardNumAddView(t_vip_infoDto member)
        {
            InitializeComponent();
            this.DataContext = vm = new MemberCardNumAddViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.Loaded += MemberCardNumAddView_Loaded;
        }

        private void MemberCardNumAddView_Loaded(object sender, RoutedEventArgs e)
        {
            txtInputQty.SelectAll();
            txtInputQty.Focus();
            // Grouping is applied to the default view of whatever ItemsSource the list has at load
            // time, and each distinct typeid value becomes one group.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(cardNumList.ItemsSource);
            PropertyGroupDescription groupDesc = new PropertyGroupDescription("typeid");
            collectionView.GroupDescriptions.Add(groupDesc);
        }

        MemberCardNumAddViewModel vm;

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            //查找集合
            var list = cardNumList.FindVisualChild<CheckBox>();
            if (list != null)
                foreach (var item in list)
                {
                    //设置选中不包括点击的单选
                    if (item != checkbox)
                        item.IsChecked = false;
                }
            var explist = cardNumList.FindVisualChild<Expander>();
            //查找集合
            if (explist != null)
                foreach (var item in explist)
                {
                    //折叠所有item
                    item.IsExpanded = false;
                }
            // Every item in CardNumSetList has its IsSelected cleared, not just the check boxes
            // found above, so afterwards only the clicked group can be marked.
            foreach (MemberCardNumDto member in vm.CardNumSetList)
            {
                member.IsSelected = false;
            }

            // The check box's DataContext is taken as a group with an Items collection. Each item
            // gets the box's state and becomes SelectedItem in turn, so for a group of three cards
            // SelectedItem ends on the third.
            dynamic group = checkbox.DataContext;
            foreach (var model in (Enumerable.Cast<MemberCardNumDto>(group.Items)))
            {
                model.IsSelected = checkbox.IsChecked.Value;
                vm.SelectedItem = model;
            }

            // Unticking a box clears SelectedItem and leaves the group collapsed, so nothing stays
            // selected.
            if (checkbox.IsChecked == false)            //有未选中元素时
            {
                vm.SelectedItem = null;
                return;
            }

            var expander = checkbox.FindVisualParent<Expander>();
            if (expander != null)
                expander.IsExpanded =true;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //文本赋值
            FuzzyTextBox.Text = (((ListBox)sender).SelectedItem as t_technician_infoDto)?.displayname;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This search also matches usercard, and it skips null users and blank fields. If vm
            // or UserList is null, the result is null and the dropdown is hidden.
            var searchList = vm?.UserList?.Where(i => i != null && ((string.IsNullOrWhiteSpace(i.name) == false && i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (string.IsNullOrWhiteSpace(i.code) == false && i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())) || (string.IsNullOrWhiteSpace(i.usercard) == false && i.usercard.ToLower().Contains(FuzzyTextBox.Text.ToLower()))))?.ToList();

            if (searchList != null && searchList.Count > 0)
            {
                listBox.ItemsSource = searchList;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Collapsed;
            }
        }

        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The flag is turned off here and back on in GotFocus, so it is on only while the
            // search box has focus.
            if (vm != null) vm.IsEnableKeyByEnterCommand = false;
            listBox.Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox)
            {
                Dispatcher.BeginInvoke(new Action(() => {
                    FuzzyTextBox.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            if (vm != null) vm.IsEnableKeyByEnterCommand = true;
        }
    }
}
