/*
 * Online upgrade control that, outside the designer, binds a new UpdateVersionUserControlViewModel
 * and swaps the logo when the store's chescardflag is 1.
 */
using VelmeVel.ViewModel.SetManageFolder;
using ComBusinessLayer.BaseBusiness;
using StyleCommon.BaseControls;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// UpdateVersionUserControl.xaml 的交互逻辑
    /// 在线升级
    /// </summary>
    public partial class UpdateVersionUserControl : BaseUserControl
    {
        public UpdateVersionUserControl()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.DataContext = new UpdateVersionUserControlViewModel();
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)//使用棋牌桌台
            {
                // The pack URI points to an image resource in the StyleCommon assembly; any other
                // chescardflag value keeps the logo set in the XAML.
                this.imglogo.Source = new BitmapImage(new Uri("/StyleCommon;component/Resource/Img/CommImg/chessandcard.png", UriKind.RelativeOrAbsolute));
            }
        }
    }
}
