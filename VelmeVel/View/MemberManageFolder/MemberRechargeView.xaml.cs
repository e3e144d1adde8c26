/*
 * Opens a recharge dialog, with or without a preselected member, and chooses the first field to
 * focus from that. It also offers a type-ahead picker that filters the view model's UserList by
 * name or code into listBox. Choosing an entry writes its displayname into FuzzyTextBox.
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
    /// MemberRechargeView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRechargeView : BaseWindow
    {
        //绑定数据模型
        private MemberRechargeViewModel vm;

        /// <summary>
        /// member defaults to null, so the dialog can open without anyone chosen.
        /// </summary>
        public MemberRechargeView(t_vip_infoDto member=null) : base()
        {
            InitializeComponent();
            DataContext = vm = new MemberRechargeViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
            Loaded += MemberRechargeView_Loaded;
        }

        private void MemberRechargeView_Loaded(object sender, RoutedEventArgs e)
        {
            // With no member, or a member whose vipid is blank, focus goes to txtInput so a member
            // can be entered first. Otherwise it jumps to txtInputAmt to enter the amount.
            if (vm.CurrentMember == null || string.IsNullOrWhiteSpace(vm.CurrentMember.vipid))
            {
                txtInput.Focus();
            }
            else
            {
                txtInputAmt.Focus();
            }
        }

        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            (sender as ListBox).Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Only name and code are searched here, case-insensitively. With text "a1", code "A12"
            // matches.
            var selectUserList = vm.UserList.Where(i => i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())).ToList();
            if (selectUserList.Count > 0)
            {
                listBox.ItemsSource = selectUserList;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                // Hides the list when nothing matches.
                listBox.Visibility = Visibility.Hidden;
            }
        }

        private void FuzzyTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Hidden;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Passes null arguments, which the filter does not read.
            FuzzyTextBox_TextChanged(null, null);
            if (sender is TextBox textbox)
            {
                // Deferred to ContextIdle so selecting all the text happens after focus handling.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, 
                    new Action(() =>{ FuzzyTextBox.SelectAll(); }));
            }
        }
    }
}
