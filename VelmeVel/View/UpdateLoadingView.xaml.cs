/*
 * Code-behind for the update-progress window. IFWinFull is cleared before InitializeComponent. The
 * view model is built from the optional version info, which is null when the caller passes none,
 * and it receives the window's close methods and the window itself.
 */
using SeviceLayer;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using StyleCommon.BaseControls;
using Models.DtoModels;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModel;

namespace VelmeVel.View
{
    /// <summary>
    /// UpdateLoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateLoadingView : BaseWindow
    {
        #region 字段
        UpdateLoadingViewModel vm;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateLoadingView(versioninfo updateVersion = null)
        {
            this.IFWinFull = false;
            InitializeComponent();
            this.DataContext = vm = new UpdateLoadingViewModel(updateVersion);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

    }
}
