/*
 * Code-behind for the technician leave window, built from the selected leave record and an
 * operation type; the view model receives the window's close callbacks and the window itself. A
 * text box filters the view model's DisPlayTechnicianList into a dropdown list box. Typing or
 * gaining focus refilters the list, losing focus hides it, and picking an item writes its
 * displayname into the box and hides the list. On focus, select-all is queued on the dispatcher at
 * ContextIdle, so it runs after the focus change has finished processing.
 */
using VelmeVel.ViewModel.TechnicianManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
namespace VelmeVel.View.TechnicianManageFolder
{
    /// <summary>
    /// TechnicianAskForLeave.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianAskForLeave : BaseWindow
    {
        #region 字段

        /// <summary>
        /// ViewModel
        /// </summary>
        TechnicianAskForLeaveViewModel vm;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="selectUserAskLeaveDto">选择的DTO</param>
        /// <param name="opertype">操作类型0请假，1销假</param>
        public TechnicianAskForLeave(UserAskLeaveDto selectUserAskLeaveDto, int opertype)
        {
            InitializeComponent();
            this.DataContext = vm = new TechnicianAskForLeaveViewModel(selectUserAskLeaveDto, opertype);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 模糊匹配选择事件
        /// </summary>
        /// <param name="sender">发起对象</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //选定的项通过选择框赋值
            FuzzyTextBox.Text = ((t_technician_infoDto)(sender as ListBox).SelectedItem)?.displayname;
            //隐藏列表
            (sender as ListBox).Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 选择框文本改变事件
        /// </summary>
        /// <param name="sender">发起对象</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //模糊匹配拼音简码和编码
            //这两个项比较精简方便代入匹配
            List<t_technician_infoDto> SelectTechite = vm.DisPlayTechnicianList.Where(i => i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())).ToList();
            // Matching is a case-insensitive substring test on name or code, so typing "li" lists
            // an entry whose code is "LI01". An empty box matches every entry, so focusing an
            // empty box shows the full list. The handler reads FuzzyTextBox and listBox directly,
            // which is why GotFocus can call it with null arguments. When nothing matches, the old
            // ItemsSource stays but is hidden.
            if (SelectTechite.Count > 0)
            {
                listBox.ItemsSource = SelectTechite;
                //显示列表
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                //隐藏列表
                listBox.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 选择框丢失焦点
        /// </summary>
        /// <param name="sender">发起对象</param>
        /// <param name="e">RoutedEventArgs</param>
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            //隐藏列表
            listBox.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 选择框获得焦点
        /// </summary>
        /// <param name="sender">发起对象</param>
        /// <param name="e">RoutedEventArgs</param>
        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //更新数据
            FuzzyTextBox_TextChanged(null, null);
            //全选文本
            if (sender is TextBox)
              Dispatcher.BeginInvoke(new Action(() => { FuzzyTextBox.SelectAll(); }), System.Windows.Threading.DispatcherPriority.ContextIdle);

        }

        #endregion

      
    }
}
