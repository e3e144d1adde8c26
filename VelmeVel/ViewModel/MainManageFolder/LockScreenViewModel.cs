/*
 * View model for the lock screen: it shows a clock with the current user and store, and unlocks
 * only when that same user re-enters a valid password. The constructor copies the user and store
 * from CommBusiness.systemParam and starts a 200 ms DispatcherTimer, whose tick refreshes the
 * time, date and weekday texts. LoginCommand checks the password offline through
 * localLoginBusiness, using the store account and the current user's code. On success it logs and
 * closes the window; on failure it shows the message, clears the password and calls the _focus
 * callback. ExitCommand opens the exit dialog as a modal child of the owner window.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MainManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class LockScreenViewModel : BaseViewModel
    {
        /// <summary>
        /// Performs the offline password check in ActionLoginCommand.
        /// </summary>
        private ILocalLoginBusiness localLoginBusiness = new LocalLoginBusiness();

        private string m_DateTimeShorttimeText;
        /// <summary>
        /// 当前时间的完整时间显示
        /// </summary>
        public string DateTimeShorttimeText
        {
            get
            {
                return m_DateTimeShorttimeText;
            }

            set
            {
                m_DateTimeShorttimeText = value;
                RaisePropertyChanged("DateTimeShorttimeText");
            }
        }

        private string m_DateTimeShortDateText;
        /// <summary>
        /// 当前时间的简短时间显示
        /// </summary>
        public string DateTimeShortDateText
        {
            get
            {
                return m_DateTimeShortDateText;
            }

            set
            {
                m_DateTimeShortDateText = value;
                RaisePropertyChanged("DateTimeShortDateText");
            }
        }

        private string m_DateTimeWeekText;
        /// <summary>
        /// 当前周几显示
        /// </summary>
        public string DateTimeWeekText
        {
            get
            {
                return m_DateTimeWeekText;
            }

            set
            {
                m_DateTimeWeekText = value;
                RaisePropertyChanged("DateTimeWeekText");
            }
        }

        /// <summary>
        /// Refreshes the three date and time texts every 200 ms once the constructor starts it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer DateTimedispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        private Models.DBModels.sys_user m_userInfo;
        /// <summary>
        /// 当前用户信息
        /// </summary>
        public Models.DBModels.sys_user userInfo
        {
            get { return m_userInfo; }
            set
            {
                m_userInfo = value;
                RaisePropertyChanged(() => userInfo);
            }
        }

        private string m_StoreName;
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string StoreName
        {
            get { return m_StoreName; }
            set
            {
                m_StoreName = value;
                RaisePropertyChanged(() => StoreName);
            }
        }

        private string m_password;
        /// <summary>
        /// 用户密码
        /// </summary>
        public string password
        {
            get { return m_password; }
            set
            {
                m_password = value;
                RaisePropertyChanged("password");
            }
        }

        /// <summary>
        /// 退出命令
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return new RelayCommand<string>(ActionExitCommand);
            }
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand<string>(ActionLoginCommand);
            }
        }

        /// <summary>
        /// Callback from the view that puts focus back on the password input; both failed-login
        /// paths invoke it without a null check, so the view must assign it before LoginCommand can
        /// run.
        /// </summary>
        public Action _focus;

        public LockScreenViewModel()
        {
            // StoreInfo in systemParam must already be set, because its name is read directly
            // here.
            userInfo = CommBusiness.systemParam.SysUserModel;
            StoreName = CommBusiness.systemParam.StoreInfo.name;
            DateTimedispatcherTimer.Tick += new EventHandler(DateTimedispatcherTimer_Tick);
            // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so each
            // tick comes 200 ms apart and the shown minute changes within a fifth of a second of
            // the real one.
            DateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            DateTimedispatcherTimer.Start();
        }

        private void DateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {

            // ToShortTimeString follows the current culture; the date uses the fixed "MM-dd"
            // pattern, so March 7 shows as 03-07.
            DateTimeShorttimeText = System.DateTime.Now.ToShortTimeString();
            DateTimeShortDateText = System.DateTime.Now.ToString("MM-dd");
            // DayOfWeek.ToString yields the English enum name, and the switch maps all seven to
            // Chinese labels, e.g. Wednesday becomes 星期三.
            string temp = System.DateTime.Now.DayOfWeek.ToString();

            switch (temp)
            {
                case "Monday":
                    temp = "星期一";
                    break;
                case "Tuesday":
                    temp = "星期二";
                    break;
                case "Wednesday":
                    temp = "星期三";
                    break;
                case "Thursday":
                    temp = "星期四";
                    break;
                case "Friday":
                    temp = "星期五";
                    break;
                case "Saturday":
                    temp = "星期六";
                    break;
                case "Sunday":
                    temp = "星期日";
                    break;
            }
            DateTimeWeekText = temp;
        }

        private void ActionExitCommand(string obj)
        {
            // The General type leaves switching enabled in the exit dialog; ShowDialog blocks
            // until that dialog closes.
            Window view = new ExitSystemView(EnumExitSystemType.General) { Owner = OwnerWindow };
            view.ShowDialog();
        }

        private void ActionLoginCommand(string obj)
        {
            // An empty or whitespace password is rejected before any login call is made.
            if (string.IsNullOrWhiteSpace(password))
            {
                CMessageBox.Show("请输入密码", "", CMessageBoxButton.OK, CMessageBoxImage.None);
                _focus();
                return;
            }
            // "CodeLogin" is checked against the store account and the code of the user who is
            // already logged in, so only that user's password unlocks the screen.
            var result = localLoginBusiness.OffLineLoginData("CodeLogin", CommBusiness.systemParam.StoreInfo.account, CommBusiness.systemParam.SysUserModel.code, password);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                // The wrong password is cleared so that the user types it again.
                password = "";
                _focus();
                return;
            }

            Log4NetService.NotesToFile("锁屏登录，验证成功");

            // The window closes only after a successful check has been logged.
            BaseClose();

        }
    }
}
