using StyleCommon.BaseControls;
using System;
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
            // The view model is built before its close actions and owner are assigned, so its own
            // constructor cannot call them.
            this.DataContext = vm = new ViewModel.SetManageFolder.KitchenAddViewModel(operation, kitchenid);
            // 绑定关闭方法
            vm._closeAction = new Action(this.Close);
            vm._OkcloseAction = new Action(base.OkClose);
            //传入owner
            vm.OwnerWindow = this;
        }
    }
}
