using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using SeviceLayer;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using VelmeVel.View;
using VelmeVel.ViewModel;

namespace VelmeVel
{
    /// <summary>
    /// 程序入口：读取配置，检查本地数据库，然后打开登录窗口
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 登录窗口（其 version 为检查到的新版本）
        /// </summary>
        public static LoginView LoginView;

        /// <summary>
        /// 主界面的 ViewModel（主窗口创建时赋值）
        /// </summary>
        public static MainViewModel MainViewModel;

        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            // 登录窗口出现前可能先弹数据库设置窗口，它关闭时程序不能随之结束
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            OEMService.LoadConfig();

            //测试服务器
            string server_url = ConfigurationManager.AppSettings["TEST_SERVER_URL"];
            if (!string.IsNullOrWhiteSpace(server_url))
            {
                Constants.SERVER_URL = server_url;
                Constants.SERVER_DOMAIN_NAME = server_url;
                Constants.SERVER_DOMAIN_PayNAME = server_url.TrimEnd('/') + "/";
                Constants.DownImgURI = server_url;
                //支付通道也指向测试服务器
                Constants.ShouQianBa_URI = server_url;
                Constants.LANVOVEXPay_URI = server_url;
                LeshuaBusiness.LeshaURI = LeshuaBusiness.LeshaURI_CT = LeshuaBusiness.LeshaURI_MOB = LeshuaBusiness.LeshaURI_CNC = server_url.TrimEnd('/') + "/cgi-bin/lepos_pay_gateway.cgi";
                ComBusinessLayer.WebApiBusiness.PayBusiness.BYPayBusiness.BYPayURI = server_url.TrimEnd('/') + "/pay-gateway";
                CommBusiness.IsTestVersion = true;
            }

            //日志上传的 FTP 服务器（host:port）
            string ftp_uri = ConfigurationManager.AppSettings["TEST_FTP_URI"];
            if (!string.IsNullOrWhiteSpace(ftp_uri))
            {
                Constants.UpLoadFtpServerURI = ftp_uri;
            }

            //配置了数据库服务器时先测试连接，连不上则打开数据库设置
            string ip = ConfigurationManager.AppSettings["LocalDBIpAddr"];
            string port = ConfigurationManager.AppSettings["LocalDBPort"];
            if (!string.IsNullOrWhiteSpace(ip) && !DbHelper.connectTestW(ip, port))
            {
                Log4NetService.NotesToFile("数据库连接失败:" + ip + "," + port);
                new LocalDBSettingView().ShowDialog();
            }

            //检查表结构
            new DBModelHelper().CheckModelUpdate();

            //对象映射
            ViewModelHelper.MapperProfile.InitMapperConfig();

            //本地没有快捷键时建总部默认快捷键
            new ShortCutKeyBusiness().InitDefaultShortcutkey();

            app.ShutdownMode = ShutdownMode.OnLastWindowClose;
            LoginView = new LoginView();
            app.Run(LoginView);
        }

        /// <summary>
        /// 停止消息服务和灯控程序
        /// </summary>
        private static void StopServices()
        {
            try
            {
                CommViewModel.RabbitUpdate(false);
                if (CommBusiness.systemParam?.bStartLightCtrlExe == "1")
                {
                    CommViewModel.KillExe("LightCtrl");
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("停止服务异常:" + ex.ToString());
            }
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        public static void Exit()
        {
            Log4NetService.NotesToFile("Program.Exit");
            StopServices();
            Environment.Exit(0);
        }

        /// <summary>
        /// 关机前退出：只停止服务，进程随系统关机结束
        /// </summary>
        public static void ExitYXX()
        {
            Log4NetService.NotesToFile("Program.ExitYXX");
            StopServices();
        }

        /// <summary>
        /// 注销：重新启动程序
        /// </summary>
        public static void ReStart()
        {
            Log4NetService.NotesToFile("Program.ReStart");
            StopServices();
            Process.Start(Assembly.GetEntryAssembly().Location);
            Environment.Exit(0);
        }
    }
}
