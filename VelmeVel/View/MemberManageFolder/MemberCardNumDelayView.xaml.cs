/*
 * Window code-behind that builds its view model from the given member and lets that view model
 * close the window through two delegates. It also passes the window itself to the view model. On
 * load it focuses the input box and groups the card-count list by card number. Two checkbox
 * handlers drive selection. A checkbox in a group header sets IsSelected on every item of its
 * group and expands the group. The other checkbox copies its checked state to every CheckBox found
 * under the list.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberCardNumDelayView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardNumDelayView : BaseWindow
    {
        #region # 字段...
        private MemberCardNumDelayViewModel vm; //页面vm
        #endregion

        #region # 构造函数 —— MemberCardNumDelayView()
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="member">会员主信息</param>
        public MemberCardNumDelayView(t_vip_infoDto member)
        {
            this.InitializeComponent();
            this.DataContext = this.vm = new MemberCardNumDelayViewModel(member); //实例化ViewModel（MemberCardNumDelayViewModel）
            // Cancel runs Close and confirm runs the base window's OkClose; the view model holds
            // only these delegates to end the dialog.
            this.vm._closeAction = this.Close; //委托事件（取消）
            this.vm._OkcloseAction = base.OkClose; //委托事件（确定）
            this.vm.OwnerWindow = this; //把当前view的实例传给ViewModel

            this.Loaded += MemberCardNumDelayView_Loaded;
        }
        #endregion

        #region # 页面初次载入时触发
        private void MemberCardNumDelayView_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the text before focusing lets the user type straight over the current
            // value.
            this.txtInput.SelectAll();
            this.txtInput.Focus();

            // GetDefaultView returns the view the list displays, so the group description added
            // here changes what is shown: items that share a cardno fall under one group header.
            CollectionView cardAgioList = (CollectionView)CollectionViewSource.GetDefaultView(this.cardNumList.ItemsSource); //绑定集合
            PropertyGroupDescription agioggregateByGrouping = new PropertyGroupDescription(nameof(MemberCardNumDto.cardno)); //根据某个属性分组
            cardAgioList.GroupDescriptions.Add(agioggregateByGrouping);
        }
        #endregion

        #region # 全选...2
        /// <summary>
        /// 全选/反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            // Inside a group header the DataContext is the group, and its Items holds that group's
            // members; dynamic reaches Items without naming the group type.
            var items = (ReadOnlyObservableCollection<object>)((dynamic)chk.DataContext).Items; //分组内的项

            foreach (MemberCardNumDto item in items.Cast<MemberCardNumDto>())
                item.IsSelected = chk.IsChecked.Value;

            // Walks up the visual tree from the header checkbox to its Expander, so the group
            // opens to show the items just changed.
            Expander child = BaseHelper.FindVisualParent<Expander>(chk);
            if (child != null && !child.IsExpanded)
                child.IsExpanded = true; //选中子级时展开
        }
        #endregion

        #region # 全选/反选（单选）
        /// <summary>
        /// 全选/反选（单选）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Collects every CheckBox under the list. Setting IsChecked in code raises no Click,
            // so CheckBox_Click_1 does not run for the boxes changed here.
            List<CheckBox> chk = BaseHelper.FindVisualChild<CheckBox>(this.cardNumList);
            CheckBox checkBox = sender as CheckBox;

            if (checkBox != null)
                foreach (CheckBox item in chk)
                    item.IsChecked = checkBox.IsChecked.Value;
        }
        #endregion
    }
}
