/*
 * Window code-behind that creates a TechnicianLeaveManageViewModel and makes it the data context.
 * It hands the view model this view's Close and OkClose methods as actions, plus the view itself
 * as owner window.
 */
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.TechnicianManageFolder
{
    /// <summary>
    /// TechnicianLeaveManageView.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianLeaveManageView
    {
        private ViewModel.TechnicianManageFolder.TechnicianLeaveManageViewModel vm;

        public TechnicianLeaveManageView()
        {
            InitializeComponent();
            DataContext = vm = new ViewModel.TechnicianManageFolder.TechnicianLeaveManageViewModel();
            vm._closeAction = new Action(Close);
            vm._OkcloseAction = new Action(OkClose);
            vm.OwnerWindow = this;
        }
    }
}
