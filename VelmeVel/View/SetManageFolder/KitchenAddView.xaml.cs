/*
 * A window that adds or edits a kitchen entry. The constructor builds the view model from the
 * operation code and id and hands it the close callbacks and this window as owner. It then
 * pre-selects the product categories the view model already holds. Every later selection change
 * replaces the view model's category collection with the list's current selection.
 */
using StyleCommon.BaseControls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// KitchenAddView.xaml 的交互逻辑
    /// </summary>
    public partial class KitchenAddView : BaseWindow
    {
        ViewModel.SetManageFolder.KitchenAddViewModel vm;

        /// <summary>
        /// 厨打添加,编辑
        /// </summary>
        /// <param name="operation">1添加,2编辑</param>
        /// <param name="kitchenid">厨打ID</param>
        public KitchenAddView(int operation, int kitchenid)
        {
            InitializeComponent();
            // The operation code (1 add, 2 edit) and the id go to the view model, which decides
            // what to load.
            this.DataContext = vm = new ViewModel.SetManageFolder.KitchenAddViewModel(operation, kitchenid);
            // 绑定关闭方法
            vm._closeAction = new Action(this.Close);
            // OkClose is passed separately from Close, so the view model can end the window
            // through either path.
            vm._OkcloseAction = new Action(base.OkClose);
            //传入owner
            vm.OwnerWindow = this;
            //编辑时勾上已关联的商品类别
            if (vm.SelectedItems != null)
            {
                // Pre-selection happens only when the view model supplies categories, which the
                // doc comment ties to editing.
                foreach (var item in vm.SelectedItems)
                {
                    productTypeList.SelectedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// 商品类别多选，选中项写回 SelectedItems
        /// </summary>
        private void productTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Builds a new collection from the current selection each time, rather than editing
            // the old one. Each selected item must be a t_bi_typeDto, or Cast throws.
            vm.SelectedItems = new ObservableCollection<Models.DtoModels.t_bi_typeDto>(productTypeList.SelectedItems.Cast<Models.DtoModels.t_bi_typeDto>());
        }
    }
}
