/*
 * Code-behind for the update-prompt window. It fills the view model with the trimmed release
 * notes, a labelled version string and the new version info. A forced update hides every way to
 * decline, and confirming closes this window and opens the update-progress window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModel;

namespace VelmeVel.View
{
    /// <summary>
    /// UpdateMessageWindows.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateMessageView : BaseWindow
    {
        #region 字段
        UpdateMessageViewModel vm;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateMessageView(string version, string info, versioninfo newVersion)
        {
            InitializeComponent();
            this.DataContext = vm = new UpdateMessageViewModel(newVersion);
            vm.OwnerWindow = this;
            this.IFWinFull = false;
            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
            vm.Message = info.Trim();
            vm.Version = "版本号：" + version;
            vm.versionName = version;
            vm.newVersionInfo = newVersion;
            // When forceupdate is 1, the decline button, the panel and the close button are
            // collapsed, leaving only the update path; any other value keeps them. newVersion is
            // dereferenced here, so it must not be null.
            if (newVersion.forceupdate == 1)
            {
                btnNoUpdate.Visibility = System.Windows.Visibility.Collapsed;
                panelShowUpdate.Visibility = System.Windows.Visibility.Collapsed;
                btClose.Visibility = System.Windows.Visibility.Collapsed;
            }

        }
        #endregion

        #region 按钮事件
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the new window, so it is shown after this handler returns and
            // this window has closed. It is created without version info, so its view model
            // receives null.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateLoadingView win = new UpdateLoadingView();
                win.Show();
            }));
            this.Close();
        }
        #endregion
    }

}
