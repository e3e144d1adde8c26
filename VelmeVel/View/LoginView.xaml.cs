/*
 * Login window code-behind. A LoginViewModel handles the login and closes the window through a
 * callback, while the view copies both password boxes to and from it by hand. On load it publishes
 * the window size, shows a version string and starts a background STA thread that asks the
 * business layer for an update. If an update with a download address comes back, the UI thread
 * shows UpdateMessageView modally, unless the update is optional and the saved updatecue setting
 * postpones it.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Windows;

namespace VelmeVel.View
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : BaseWindow
    {
        public System.Threading.Thread thread;
        public versioninfo version;
        private ViewModel.LoginViewModel vm;
        string ver = string.Empty;
        public LoginView()
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.LoginViewModel(() => { this.Close();});
            vm.OwnerWindow = this;
            // 记住的密码显示在密码框中
            pwd.Password = vm.Password ?? "";
            mobilePwd.Password = vm.MobilePassword ?? "";
        }

        private void pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.Password = pwd.Password;
        }

        private void mobilePwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.MobilePassword = mobilePwd.Password;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        private void BaseWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // ActualWidth and ActualHeight are read in Loaded, after layout has sized the window,
            // and stored as decimals in CommViewModel statics.
            ViewModel.CommViewModel.MainWidth = (decimal)this.ActualWidth;
            ViewModel.CommViewModel.MainHeight = (decimal)this.ActualHeight;
            account.Focus();
            account.SelectAll();
            ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Test builds prefer the text from CommBusiness.GetCurrentVersion and fall back to the
            // assembly-derived string when it is blank.
            if (CommBusiness.IsTestVersion)
            {
                string tbversion = CommBusiness.GetCurrentVersion();
                if (string.IsNullOrWhiteSpace(tbversion))
                    vm.Version = "V" + ver.Substring(0, ver.Length - 4);
                else
                    vm.Version = tbversion;
            }
            else
                vm.Version = "V" + ver.Substring(0, ver.Length - 4);
            CommBusiness.CurrentVersion = vm.Version;
            try
            {
                // ver must be set above before this thread starts, because InitBootService reads
                // that field and rewrites it.
                thread = new System.Threading.Thread(InitBootService);
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("LoginWindow_Loaded异常:\r\n" + ex.Message);
            }
        }

        void InitBootService()
        {
            Log4NetService.NotesToFile("当前使用版本：" + ver);
            ver = ver.Replace(".", "");
            version = CommBusiness.CheckUpdate(ver,"1");
            if (version != null)
            {
                string updateInfo = "";
                if (!string.IsNullOrWhiteSpace(version.updateinfo))
                {
                    // Each ';'-separated part gets its own line, so "a;b" becomes a line break
                    // before a and another before b.
                    foreach (string item in version.updateinfo.Split(';'))
                        updateInfo += "\r\n" + item;
                }
                // Invoke runs this on the window's dispatcher and blocks the background thread
                // until the dialog closes.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!string.IsNullOrWhiteSpace(version.updateaddress))
                    {
                        // A forced update (forceupdate 1) skips the postponement checks, so the
                        // dialog is shown whenever an address is present.
                        if (version.forceupdate != 1)
                        {
                            string updatecue = SettingsHelper.ReadSetting("updatecue");
                            try
                            {
                                // Blank or "0" means show the dialog now. "1" returns without one.
                                // Any other value is parsed as a date, and the dialog stays
                                // suppressed until that date has passed.
                                if (!(updatecue == "0" || string.IsNullOrWhiteSpace(updatecue)))
                                {
                                    //永久不更新
                                    if (updatecue == "1")
                                        return;
                                    //在updatecue日期前不更新
                                    if (DateTime.Now < Convert.ToDateTime(updatecue))
                                        return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An unparsable updatecue is only logged, so control falls through
                                // and the dialog is shown.
                                Log4NetService.NotesToFile("指定不更新条件异常(updatecue:" + updatecue + "):\r\n" + ex.Message);
                            }
                        }
                        UpdateMessageView umv = new UpdateMessageView(version.vname, updateInfo, version);
                        umv.ShowDialog();
                    }
                }));

            }
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void BaseWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

        }
    }
}
