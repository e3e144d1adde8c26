/*
 * Hosts the main shell window. It picks the room-property XML that feeds the XmlDataProvider from
 * the store type, may start the light-control program, builds the MainViewModel and publishes it
 * through Program. Once the native window exists, it hooks window messages so that the room and
 * technician popups close when the whole application loses activation. On every PreviewKeyDown it
 * reloads the shortcut keys, matches them against the pressed key and modifier, and routes the
 * match to view model commands. Closing is vetoed when the view model's exit prompt returns false.
 */
using Models.DtoModels;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VelmeVel.ViewModel;
using VelmeVel.ViewModel.TechnicianManageFolder;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.BaseBusiness;

namespace VelmeVel.View
{
    /// <summary>
    /// MainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        #region 变量

        private MainViewModel viewModel;
        /// <summary>
        /// Win32 message sent when activation moves to or from another application; wParam is zero
        /// when this application is being deactivated.
        /// </summary>
        private const int WM_ACTIVATEAPP = 0x001C;
        /// <summary>
        /// Refilled on every key press in BaseWindow_PreviewKeyDown, so edited shortcut settings
        /// take effect without restarting the window.
        /// </summary>
        private List<t_shortcutkeyDto> shortCutList; //快捷键
        private IShortCutKeyBusiness keyBusiness = new ShortCutKeyBusiness();

        #endregion

        #region 构造函数
        public MainWindow()
        {
            InitializeComponent();
            // The provider is the XAML resource "VersionAttribute"; setting Source below swaps
            // which room-property file feeds its bindings, and when chescardflag is neither 0 nor
            // 1 the source declared in the resource is kept.
            CommBusiness.Provider = TryFindResource("VersionAttribute") as XmlDataProvider;
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)  //0=台球，1=棋牌
            {
                CommBusiness.Provider.Source = new Uri(@"VersionDistinction/ChessAndCardsRoomProperty.xml", UriKind.Relative);
            }
            else if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
            {
                CommBusiness.Provider.Source = new Uri(@"VersionDistinction/RoomProperty.xml", UriKind.Relative);
            }
            if (CommBusiness.systemParam.bStartLightCtrlExe == "1")
            {
                CommBusiness.StartLightCtrlExe();
            }
            // Refresh reloads data from the newly chosen Source; without it bindings keep serving
            // the earlier document.
            CommBusiness.Provider.Refresh();
            // The same view model instance is the DataContext, the field the handlers below use,
            // and the static Program.MainViewModel reference.
            DataContext = viewModel = new MainViewModel(PageContext, this);
            Program.MainViewModel = viewModel;
            // The hook is added in SourceInitialized because the native window handle does not
            // exist before then.
            this.SourceInitialized += Window_SourceInitialized;
        }
        #endregion

        #region 监听窗口失去焦点
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            System.IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_ACTIVATEAPP)
            {
                if (wParam == IntPtr.Zero)
                {
                    // Popups are closed only when a different window is now in the foreground, not
                    // merely on the deactivation message itself.
                    IntPtr ptr = GetForegroundWindow();
                    if (ptr != hwnd)
                    {//判断是否为System.IntPtr.Zero = 0 失去焦点
                        if (viewModel != null)
                        {
                            if (viewModel.roomViewModel != null)
                            {
                                // Each operation mode closes only the popups it uses: "0" the game
                                // popup, "2" the hand-card popup, "1" both; any other mode leaves
                                // them open.
                                if (CommBusiness.OperationMode == "0")
                                { //游戏计费模式
                                    viewModel.roomViewModel.IsOpen = false;
                                }
                                else if (CommBusiness.OperationMode == "2")
                                {  //手牌计数模式
                                    viewModel.roomViewModel.HandCardIsOpen = false;
                                }
                                else if (CommBusiness.OperationMode == "1")
                                {  //游戏计费+手牌计数模式
                                    viewModel.roomViewModel.IsOpen = viewModel.roomViewModel.HandCardIsOpen = false;
                                }
                            }
                            if (viewModel.TechnicianManageView != null)
                            {
                                // The cast yields null when the technician view's DataContext is
                                // some other type, and that case is skipped.
                                TechnicianManageUserControlViewModel vm = viewModel.TechnicianManageView.DataContext as TechnicianManageUserControlViewModel;
                                if (vm != null)
                                {
                                    vm.IsOpen = false;
                                }
                            }

                        }
                    }
                }
            }
            // handled is never set here, so every message still continues to WPF's own processing.
            return IntPtr.Zero;
        }
        #endregion

        #region 右上角最小化按钮
        private void Button_Click_Min(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("false", "UpdateStaysOpen");
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("false", "UpdateTechnicianInfoStaysOpen");
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 右上角设置
        private void Button_Click_UserInfo(object sender, RoutedEventArgs e)
        {
            // FindResource throws when the key is missing; the menu is re-anchored below the
            // clicked button each time it opens.
            ContextMenu c = this.FindResource("cmUserInfo") as ContextMenu;
            c.PlacementTarget = sender as Button;
            c.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            c.IsOpen = true;
        }
        #endregion

        #region 关闭窗口
        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing proceeds only when MinimizedActionExitCommand returns true; false cancels it
            // and the window stays open.
            if (!viewModel.MinimizedActionExitCommand())
            {
                //点击弹窗中【最小化】按钮
                e.Cancel = true;
            }
        }
        #endregion

        #region 加载LOGO
        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // OEM branding applies when OEMID is positive and a logo path is set: the image loads
            // only if that file exists, yet VersionText takes the OEM application name either way.
            // Otherwise the built-in logo follows the store type, and every flag other than 1 gets
            // the default image.
            if (OEMService.OEMID > 0 && !string.IsNullOrWhiteSpace(OEMService.LogoPic))
            {
                if (System.IO.File.Exists(OEMService.LogoPic))
                {
                    this.imgLogo.Source = new BitmapImage(new Uri(OEMService.LogoPic, UriKind.RelativeOrAbsolute));

                }
                viewModel.VersionText = OEMService.ApplicationName;
            }
            else
            {
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 1) //1=棋牌房
                {
                    this.imgLogo.Source = new BitmapImage(new Uri("/StyleCommon;component/Resource/Img/CommImg/qpleft.png", UriKind.RelativeOrAbsolute));

                }
                else
                {
                    this.imgLogo.Source = new BitmapImage(new Uri("/StyleCommon;component/Resource/Img/CommImg/newleft.png", UriKind.RelativeOrAbsolute));
                }
            }
        }
        #endregion

        #region 快捷键操作
        private void BaseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The list is queried first for the current SID; when that returns null or no items,
            // it is queried again with 0 in place of the SID.
            shortCutList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.Room, CommBusiness.SID, false);
            if (shortCutList == null || shortCutList.Count <= 0)
            {
                shortCutList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.Room, 0, false);
            }
            if (shortCutList == null || shortCutList.Count == 0)
            {
                Log4NetService.NotesToFile("Program.main.shortCutList快捷键无效");
            }
            try
            {
                // A shortcut matches when its trimmed key name parses to the pressed Key and its
                // modifier equals the exact current modifier set; key "F5" with "ctrl" matches
                // Ctrl+F5 but not Ctrl+Shift+F5. A key name Enum.Parse rejects, or a null list,
                // throws and is logged by the catch.
                t_shortcutkeyDto keyDto = shortCutList.FirstOrDefault(kb =>
                    (Key)Enum.Parse(typeof(Key), (kb.key).Trim()) == e.Key //当前按键是否为设置的快捷键
                    &&
                    (StrModifierskeyToModifierKeys(kb.modifierskeyshow) == e.KeyboardDevice.Modifiers)
                    );
                if (keyDto != null)
                {
                    // Marking the event handled stops the key from reaching controls further along
                    // the route.
                    e.Handled = true;
                    switch (keyDto.code)
                    {
                        case "KeyShiftTurnover":  //快捷键交班
                            viewModel.ActionMenuCommand("ShiftUserParameter");
                            break;
                        case "KeyLockScreen":  //快捷键锁屏
                            viewModel.ActionLockScreenCommand("");
                            break;
                        case "KeyOpenCashBox":  //快捷键开钱箱
                            viewModel.ActionOpenCashBoxCommand("");
                            break;
                    }
                    // Every matched code, including the three handled above, is also passed to the
                    // room view model.
                    viewModel.roomViewModel.ActionKeyBindingCommand(keyDto.code);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("主界面快捷键异常:" + ex.ToString());
            }

        }

        /// <summary>
        /// Only a single modifier name is recognised, case-insensitively after trimming: " ctrl "
        /// gives Control, while anything else, such as "Ctrl+Shift" or an empty string, gives None,
        /// which matches only keypresses with no modifier held.
        /// </summary>
        private ModifierKeys StrModifierskeyToModifierKeys(string modifierskeyshow)
        {
            ModifierKeys modifierKeys = ModifierKeys.None;
            switch (modifierskeyshow.ToUpper().Trim())
            {
                case "ALT":
                    modifierKeys = ModifierKeys.Alt;
                    break;
                case "CTRL":
                    modifierKeys = ModifierKeys.Control;
                    break;
                case "SHIFT":
                    modifierKeys = ModifierKeys.Shift;
                    break;

            }
            return modifierKeys;
        }


        #endregion

    }
}
