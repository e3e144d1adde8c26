/*
 * Window code-behind for returning a member card. On load it focuses the amount box and groups the
 * card list by card number. A group-header checkbox acts as a single choice. It unchecks every
 * other CheckBox in the list, collapses all groups, and clears IsSelected on every item in the
 * view model's CardNumList. It then marks the clicked group's items and stores one of them as the
 * view model's SelectedItem. A text box filters the view model's UserList and shows matches in a
 * drop-down ListBox; picking a match writes its displayname into the box. Focus on the box turns
 * the view model's Enter-key flag on and off.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberCardReturnView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardReturnView : BaseWindow
    {
        #region # 字段...
        private MemberCardReturnViewModel vm; //页面vm
        #endregion

        #region # 构造函数 —— MemberCardReturnView()
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="member">会员主信息</param>
        public MemberCardReturnView(t_vip_infoDto member)
        {
            this.InitializeComponent();
            // The view model gets the cancel and confirm close actions and the window itself, as
            // in the other card windows.
            this.DataContext = this.vm = new MemberCardReturnViewModel(member); //实例化ViewModel（MemberCardReturnViewModel）
            this.vm._closeAction = this.Close; //委托事件（取消）
            this.vm._OkcloseAction = base.OkClose; //委托事件（确定）
            this.vm.OwnerWindow = this; //把当前view的实例传给ViewModel

            this.Loaded += MemberCardReturnView_Loaded;
        }
        #endregion

        #region # 页面初次载入时触发
        private void MemberCardReturnView_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting before focusing lets the user type a new amount over the old one.
            this.txtInputAmt.SelectAll();
            this.txtInputAmt.Focus();

            // Groups the displayed list by cardno, so each card is one header that the
            // single-choice handler below works on.
            CollectionView cardAgioList = (CollectionView)CollectionViewSource.GetDefaultView(this.cardNumList.ItemsSource); //绑定集合
            PropertyGroupDescription agioggregateByGrouping = new PropertyGroupDescription(nameof(MemberCardNumDto.cardno)); //根据某个属性分组
            cardAgioList.GroupDescriptions.Add(agioggregateByGrouping);
        }
        #endregion

        #region # 选中会员卡（单选）
        /// <summary>
        /// 选中会员卡（单选）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;

            //1.实现单选行为（把其他同级的Item设置为“未选中”状态）
            List<CheckBox> list1 = ViewModelHelper.BaseHelper.FindVisualChild<CheckBox>(this.cardNumList); //在指定范围内找CheckBox
            if (list1 != null)
                foreach (CheckBox item in list1)
                {
                    if (item != chk)
                        item.IsChecked = false;
                }
            //2.把所有分组折叠
            List<Expander> list2 = ViewModelHelper.BaseHelper.FindVisualChild<Expander>(this.cardNumList); //在指定范围内找Expander
            // All groups are collapsed first, so only the clicked group is opened again below.
            if (list2 != null)
                foreach (Expander exp in list2)
                    exp.IsExpanded = false;

            //3.【准备数据】
            foreach (MemberCardNumDto item in this.vm.CardNumList) //设置为未选中状态
                item.IsSelected = false;

            // The header's DataContext is the group; its Items are the rows of the clicked card.
            var items = (ReadOnlyObservableCollection<object>)((dynamic)chk.DataContext).Items; //ReadOnlyObservableCollection<object>
            foreach (MemberCardNumDto item in items.Cast<MemberCardNumDto>())
            {
                item.IsSelected = chk.IsChecked.Value; //选中/未选中
                // SelectedItem is overwritten on each pass, so it ends as the group's last row:
                // with rows A then B under one card, it is B.
                vm.SelectedItem = item; //设置选中项
            }

            // Unchecking undoes the loop's assignment, so an unchecked card leaves nothing
            // selected.
            if (chk.IsChecked == false) //未选中时清空选中项
            {
                this.vm.SelectedItem = null; //选中项设置为null
            }
            else
            {
                // Only the checked card's group is expanded; every other group was collapsed
                // above.
                Expander child = BaseHelper.FindVisualParent<Expander>(chk);
                if (child != null)
                    child.IsExpanded = true; //选中子级时展开
            }
        }
        #endregion

        #region # ListBox选择变化时触发
        /// <summary>
        /// ListBox选择变化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting Text raises TextChanged, which can show the list again, so the list is
            // collapsed after the text is set. SelectedItem is null when ItemsSource is replaced,
            // and the text is then left as it is.
            if (((ListBox)sender).SelectedItem == null)
                return;
            // The ListBox items come from the filtered UserList set in FuzzyTextBox_TextChanged,
            // and are read here as t_technician_infoDto.
            this.FuzzyTextBox.Text = ((t_technician_infoDto)((ListBox)sender).SelectedItem)?.displayname;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }
        #endregion

        #region # TextBox获得焦点时触发
        /// <summary>
        /// TextBox获得焦点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The filter reads only FuzzyTextBox.Text, so the null arguments are harmless;
            // focusing the box reopens the list filtered by its current text.
            this.FuzzyTextBox_TextChanged(null, null); //显示技师列表

            if (sender is TextBox)
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.FuzzyTextBox.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null); //异步全选文本

            if (this.vm != null)
            {
                // The Enter-key flag is on only while this box has focus; LostFocus turns it off
                // again.
                this.vm.IsEnableKeyByEnterCommand = true; //激活回车事件
            }
        }
        #endregion

        #region # TextBox失去焦点时触发
        /// <summary>
        /// TextBox失去焦点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.vm != null)
            {
                this.vm.IsEnableKeyByEnterCommand = false; //禁用回车事件
            }

            // Hides the suggestions whenever the box loses focus.
            this.listBox.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region # TextBox文本内容发生更改时触发
        /// <summary>
        /// TextBox文本内容发生更改时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Lower-casing both the keyword and each field makes the match case-insensitive; null
            // text counts as empty.
            string keyword = (this.FuzzyTextBox.Text ?? string.Empty).ToLower();

            //按姓名、编号、卡号模糊筛选技师列表
            var matchedUsers = this.vm?.UserList?.Where(i =>
            {
                bool suc = false;
                if (i == null)
                    return false;

                // A user matches when any non-blank field among name, code and usercard contains
                // the keyword. An empty keyword therefore matches every user with at least one
                // such field.
                if (!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(keyword))
                    suc = true;
                if (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(keyword))
                    suc = true;
                if (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(keyword))
                    suc = true;

                return suc;
            }).ToList();

            //赋值listBox
            if (matchedUsers != null && matchedUsers.Count > 0)
            {
                // A new list is bound on each change of the text.
                this.listBox.ItemsSource = matchedUsers;
                this.listBox.Visibility = Visibility.Visible;
            }
            else
            {
                // With no matches the drop-down is hidden rather than shown empty.
                this.listBox.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
