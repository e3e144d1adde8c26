/*
 * Loading window whose LoginLoadingViewModel closes it through callbacks. Once its content has
 * rendered, it starts a background STA thread that waits one second and then calls
 * FaceService.Init. This keeps that initialization off the UI thread and lets the process exit
 * without waiting for it.
 */
using VelmeVel.ViewModel;
using StyleCommon.BaseControls;
using System;
using System.Threading;
using System.Windows;

namespace VelmeVel.View
{
    /// <summary>
    /// 加载界面
    /// </summary>
    public partial class LoginLoadingView : BaseWindow
    {
        private ViewModel.LoginLoadingViewModel vm;

        public LoginLoadingView(int increment)
        {
            InitializeComponent();
            DataContext = vm = new ViewModel.LoginLoadingViewModel(true,increment);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
            this.ContentRendered += LoginLoadingView_ContentRendered;
        }

        private void LoginLoadingView_ContentRendered(object sender, EventArgs e)
        {
            Thread init = new Thread(() =>
            {
                Thread.Sleep(1000);
                ViewModelHelper.FaceService.Init();
            });
            init.SetApartmentState(ApartmentState.STA);
            init.IsBackground = true;
            init.Start();
        }
    }
}
