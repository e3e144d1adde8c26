/*
 * Window code-behind that builds its view model, makes it the data context, and gives it the
 * window's two close actions and the window as owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using SeviceLayer;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// HandCardMemoView.xaml 的交互逻辑
    /// </summary>
    public partial class HandCardMemoView : BaseWindow
    {
        HandCardMemoViewModel vm;

        public HandCardMemoView()
        {
            InitializeComponent();
            // The view model's constructor cannot call these callbacks, because they are set only
            // after it runs.
            this.DataContext = vm = new HandCardMemoViewModel();
            //这样可以使每个界面的操做一致。？
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
            vm.OwnerWindow = this;
        }
    }
}
