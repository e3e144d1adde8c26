using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using GalaSoft.MvvmLight.Messaging;
using SeviceLayer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VelmeVel.View.DataQueryFolder;
using VelmeVel.View.MainManageFolder;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.View.OnlineDataQueryFolder;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.View.SetManageFolder;
using VelmeVel.View.ShiftHandoverFolder;
using VelmeVel.View.TechnicianManageFolder;
using VelmeVel.ViewModel.MainManageFolder;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel
{
    /// <summary>
    /// 主界面：菜单切换页面、锁屏（含自动锁屏）、开钱箱、个人信息、退出
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        #region 变量
        private readonly Frame PageContext;
        /// <summary>
        /// 房台页（常驻，房台看板、刷卡、快捷键都用它）
        /// </summary>
        private readonly RoomAndTechnicianView roomView;
        private bool isLocked;
        private DateTime lastInputTime = DateTime.Now;
        private readonly DispatcherTimer autoLockTimer = new DispatcherTimer();
        #endregion

        #region 属性
        /// <summary>
        /// 房台页的 ViewModel
        /// </summary>
        public RoomListUserControlViewModel roomViewModel { get; private set; }

        /// <summary>
        /// 技师页（第一次打开后常驻）
        /// </summary>
        public TechnicianManageUserControl TechnicianManageView { get; private set; }

        private string m_VersionText;
        /// <summary>
        /// 版本/程序名称
        /// </summary>
        public string VersionText
        {
            get { return m_VersionText; }
            set { m_VersionText = value; RaisePropertyChanged(() => VersionText); }
        }

        private string m_MsgCount;
        /// <summary>
        /// 未读消息数（消息按钮上显示）
        /// </summary>
        public string MsgCount
        {
            get { return m_MsgCount; }
            set { m_MsgCount = value; RaisePropertyChanged(() => MsgCount); }
        }

        private WindowState m_WindowState = WindowState.Maximized;
        /// <summary>
        /// 主窗口状态，同步到 CommBusiness.windowState
        /// </summary>
        public WindowState WindowState
        {
            get { return m_WindowState; }
            set
            {
                m_WindowState = value;
                CommBusiness.windowState = value;
                RaisePropertyChanged(() => WindowState);
            }
        }
        #endregion

        #region 命令
        public ICommand MenuCommand
        {
            get { return new RelayCommand<string>(ActionMenuCommand); }
        }
        public ICommand LockScreenCommand
        {
            get { return new RelayCommand<string>(ActionLockScreenCommand); }
        }
        public ICommand UserInfoCommand
        {
            get { return new RelayCommand(ActionUserInfoCommand); }
        }
        public ICommand ChangePwdCommand
        {
            get { return new RelayCommand(ActionChangePwdCommand); }
        }
        public ICommand ExitCommand
        {
            get { return new RelayCommand(() => MinimizedActionExitCommand()); }
        }
        #endregion

        #region 构造函数
        public MainViewModel(Frame PageContext, Window owner)
        {
            this.PageContext = PageContext;
            OwnerWindow = owner;
            VersionText = CommBusiness.CurrentVersion;
            // 页面切换不保留后退记录，旧页面可以释放
            PageContext.Navigated += (s, e) =>
            {
                while (PageContext.CanGoBack)
                {
                    PageContext.RemoveBackEntry();
                }
            };

            roomView = new RoomAndTechnicianView(owner);
            roomViewModel = roomView.DataContext as RoomListUserControlViewModel;
            ActionMenuCommand("RoomManageParameter");

            // 交班页无权限时发回 "RoomManageParameter"；参数修改后重置自动锁屏时间
            Messenger.Default.Register<string>(this, "ActionShiftUserMsg", ActionMenuCommand);
            Messenger.Default.Register<string>(this, "AutomaticLockScreenMsg", AutomaticLockScreen);

            // 自动锁屏：键盘、鼠标无操作超过设定秒数
            InputManager.Current.PreProcessInput += (s, e) => lastInputTime = DateTime.Now;
            autoLockTimer.Interval = TimeSpan.FromSeconds(1);
            autoLockTimer.Tick += AutoLockTimer_Tick;
            autoLockTimer.Start();

            //登录后开启消息服务，推送消息时刷新通知按钮值
            MsgBusiness.UpdateMsgCount = RefreshMsgCount;
            RefreshMsgCount();
            CommViewModel.RabbitUpdate(true);
        }

        /// <summary>
        /// 刷新未读消息数
        /// </summary>
        private void RefreshMsgCount()
        {
            BusinessResult result = new ApiServiceBusiness().GetMsgCount();
            if (result.Success)
            {
                Application.Current.Dispatcher.Invoke(() => MsgCount = result.Data as string);
            }
        }
        #endregion

        #region 菜单
        /// <summary>
        /// 切换主界面页面
        /// </summary>
        public void ActionMenuCommand(string parameter)
        {
            Log4NetService.NotesToFile("菜单:" + parameter);
            switch (parameter)
            {
                case "RoomManageParameter":  //房台
                    CommBusiness.currentWindow = 1;
                    PageContext.Navigate(roomView);
                    break;
                case "TechnicianManageParameter":  //技师
                    CommBusiness.currentWindow = 0;
                    if (TechnicianManageView == null)
                    {
                        TechnicianManageView = new TechnicianManageUserControl(OwnerWindow);
                    }
                    PageContext.Navigate(TechnicianManageView);
                    break;
                case "MemberManageParameter":  //会员
                    CommBusiness.currentWindow = 0;
                    PageContext.Navigate(new MemberManageUserControl(OwnerWindow));
                    break;
                case "OrderListParameter":  //数据查询
                    CommBusiness.currentWindow = 0;
                    PageContext.Navigate(new OrderListUserControl(OwnerWindow));
                    break;
                case "OnlineOrderParameter":  //线上订单
                    CommBusiness.currentWindow = 0;
                    PageContext.Navigate(new OnlineDataListOrderUserControl(OwnerWindow));
                    break;
                case "ShiftUserParameter":  //交班
                    CommBusiness.currentWindow = 0;
                    PageContext.Navigate(new ShiftUserControl(OwnerWindow));
                    break;
                case "SettingParameter":  //设置
                    CommBusiness.currentWindow = 0;
                    PageContext.Navigate(new SettingUserControl(OwnerWindow));
                    break;
                case "MessageManageParameter":  //消息中心
                    new MessageManageView { Owner = OwnerWindow }.ShowDialog();
                    break;
                case "DataExchangeParameter":  //数据交换
                    new DataExchangeView { Owner = OwnerWindow }.ShowDialog();
                    break;
            }
        }
        #endregion

        #region 锁屏
        /// <summary>
        /// 锁屏，解锁后返回
        /// </summary>
        public void ActionLockScreenCommand(string obj)
        {
            if (isLocked)
                return;
            isLocked = true;
            try
            {
                LockScreenView view = new LockScreenView();
                view.WindowTopmoust();
                view.ShowDialog();
            }
            finally
            {
                isLocked = false;
                lastInputTime = DateTime.Now;
            }
        }

        /// <summary>
        /// 自动锁屏参数已修改，重新计时
        /// </summary>
        private void AutomaticLockScreen(string msg)
        {
            lastInputTime = DateTime.Now;
        }

        private void AutoLockTimer_Tick(object sender, EventArgs e)
        {
            if (isLocked || CommBusiness.systemParam == null || CommBusiness.systemParam.AutoLockScreen != "1")
                return;
            int seconds;
            if (!int.TryParse(CommBusiness.systemParam.AutoLockScreenSecond, out seconds) || seconds <= 0)
                return;
            if ((DateTime.Now - lastInputTime).TotalSeconds >= seconds)
            {
                Log4NetService.NotesToFile("自动锁屏");
                ActionLockScreenCommand("");
            }
        }
        #endregion

        #region 开钱箱
        public void ActionOpenCashBoxCommand(string obj)
        {
            try
            {
                ICashBoxBusiness cashBoxBusiness = new CashBoxBusiness();
                cashBoxBusiness.PushCashBoxHandle();
                Log4NetService.NotesToFile("快捷键开钱箱...");

                // 上传操作日志
                ClientSynBusiness.UpLoadOperLog(Constants.Menu_SystemOperate, "快捷键开钱箱");
            }
            catch
            {

            }
        }
        #endregion

        #region 个人信息、修改密码
        private void ActionUserInfoCommand()
        {
            new LoginUserInfoView { Owner = OwnerWindow }.ShowDialog();
        }

        private void ActionChangePwdCommand()
        {
            new LoginUserChangePwdView { Owner = OwnerWindow }.ShowDialog();
        }
        #endregion

        #region 退出
        /// <summary>
        /// 退出提示：关机、注销、退出系统时程序随之结束或重启；点【返回】得到 false，主窗口不关闭
        /// </summary>
        public bool MinimizedActionExitCommand()
        {
            ExitSystemView view = new ExitSystemView(EnumExitSystemType.General) { Owner = OwnerWindow };
            return view.ShowDialog() == true;
        }
        #endregion
    }
}
