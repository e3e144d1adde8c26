/*
 * Window code-behind for choosing how many uses to take from each member card. It builds its view
 * model from the member, and optionally from allowed project ids and counts already on a bill. It
 * hands the view model the window's close actions and the window itself. On load it groups the
 * card-count list by card number. Header and list-wide checkboxes set selection. Per-row minus and
 * plus buttons keep inputnum between 0 and surplusNum: a count above zero ticks the row, and a
 * count of zero unticks it.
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
    /// MemberCardNumSalesView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardNumSalesView : BaseWindow
    {
        #region # 字段...
        private MemberCardNumSalesViewModel vm; //页面vm
        #endregion

        #region # 构造函数 —— MemberCardNumSalesView()
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="member">会员主信息</param>
        public MemberCardNumSalesView(t_vip_infoDto member)
        {
            this.InitializeComponent();
            // Both constructors wire the view model the same way; only the arguments given to the
            // view model differ.
            this.DataContext = this.vm = new MemberCardNumSalesViewModel(member); //实例化ViewModel（MemberCardNumSalesViewModel）
            this.vm._closeAction = this.Close; //委托事件（取消）
            this.vm._OkcloseAction = base.OkClose; //委托事件（确定）
            this.vm.OwnerWindow = this; //把当前view的实例传给ViewModel

            this.Loaded += MemberCardNumSalesView_Loaded;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="member">会员主信息</param>
        /// <param name="projectids">可用的项目ID</param>
        /// <param name="cardNumList">初始单据上的储值</param>
        public MemberCardNumSalesView(t_vip_infoDto member, List<string> projectids, ObservableCollection<MemberCardNumDto> cardNumList = null)
        {
            this.InitializeComponent();
            // cardNumList defaults to null and is passed on unchanged, so the view model decides
            // what a missing list means.
            this.DataContext = this.vm = new MemberCardNumSalesViewModel(member, projectids, cardNumList); //实例化ViewModel（MemberCardNumSalesViewModel）
            this.vm._closeAction = this.Close; //委托事件（取消）
            this.vm._OkcloseAction = base.OkClose; //委托事件（确定）
            this.vm.OwnerWindow = this; //把当前view的实例传给ViewModel

            this.Loaded += MemberCardNumSalesView_Loaded;
        }
        #endregion

        #region # 页面初次载入时触发
        private void MemberCardNumSalesView_Loaded(object sender, RoutedEventArgs e)
        {
            // Groups the displayed list by cardno, so each card becomes one header with its rows
            // beneath it.
            CollectionView cardAgioList = (CollectionView)CollectionViewSource.GetDefaultView(this.cardNumList.ItemsSource); //绑定集合
            PropertyGroupDescription agioggregateByGrouping = new PropertyGroupDescription(nameof(MemberCardNumDto.cardno)); //根据某个属性分组
            cardAgioList.GroupDescriptions.Add(agioggregateByGrouping);
        }
        #endregion

        #region # 全选/反选
        /// <summary>
        /// 全选/反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            // The header's DataContext is the group, whose Items are that card's MemberCardNumDto
            // rows.
            var items = (ReadOnlyObservableCollection<object>)((dynamic)chk.DataContext).Items; //分组内的项

            foreach (MemberCardNumDto item in items.Cast<MemberCardNumDto>())
                item.IsSelected = chk.IsChecked.Value;

            // Opens the enclosing group so the rows whose selection just changed are visible.
            Expander child = BaseHelper.FindVisualParent<Expander>(chk);
            if (child != null && !child.IsExpanded)
                child.IsExpanded = true; //选中子级时展开
        }
        #endregion

        #region # 全选/反选（所有）
        /// <summary>
        /// 全选/反选（所有）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Every CheckBox under the list, header and row alike, takes the sender's state.
            // Setting IsChecked in code raises no Click, so the group handler is not rerun.
            List<CheckBox> chk = BaseHelper.FindVisualChild<CheckBox>(this.cardNumList);
            CheckBox checkBox = sender as CheckBox;

            if (checkBox != null)
                foreach (CheckBox item in chk)
                    item.IsChecked = checkBox.IsChecked.Value;
        }
        #endregion

        #region # 减
        /// <summary>
        /// 减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // Each row's buttons share the row's MemberCardNumDto as DataContext.
            MemberCardNumDto item = btn.DataContext as MemberCardNumDto;

            // Decrements only while above zero, so the count never goes negative: 1 becomes 0, and
            // 0 stays 0.
            if (item != null && item.inputnum > 0)
                item.inputnum--;

            // Reaching zero unticks the row, so a count of 1 followed by a minus click leaves the
            // row both empty and unselected.
            if (item.inputnum <= 0 && item.IsSelected)
                item.IsSelected = false;
        }
        #endregion

        #region # 加
        /// <summary>
        /// 加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            MemberCardNumDto item = btn.DataContext as MemberCardNumDto;

            if (item != null)
            {
                // Caps the count at the card's remaining uses: with surplusNum 3, clicks go
                // 0→1→2→3, and further clicks leave it at 3.
                if (item.inputnum < item.surplusNum) //输入数量未超过剩余数量时才增加
                    item.inputnum++;

                // Any positive count ticks the row, so the first plus click both sets 1 and
                // selects it; with surplusNum 0 the count stays 0 and the row is left as it was.
                if (item.inputnum > 0 && !item.IsSelected)
                    item.IsSelected = true;
            }
        }
        #endregion
    }
}
