/*
 * Window that edits the local database address and port, acting as its own DataContext so the XAML
 * binds to its change-notifying properties. Both values start from the LocalDBIpAddr and
 * LocalDBPort appSettings entries. The test button validates the input and tries a live
 * connection, reporting the outcome through Tips. The save button writes both values and a
 * connection string for the current edition into the exe config, reloads appSettings and resets
 * the database helpers. Exit closes the window and then calls Program.Exit.
 */
using VelmeVel.ViewModel;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View
{
    /// <summary>
    /// LocalDBSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalDBSettingView : BaseWindow
    {
        public string Tips
        {
            get { return m_Tips; }
            set
            {
                m_Tips = value;
                RaisePropertyChanged("Tips");
            }
        }
        public virtual string LocalDBIpAddr
        {
            get { return m_LocalDBIpAddr; }
            set
            {
                m_LocalDBIpAddr = value;
                RaisePropertyChanged("LocalDBIpAddr");
            }
        }
        public virtual string LocalDBPort
        {
            get { return m_LocalDBPort; }
            set
            {
                m_LocalDBPort = value;
                RaisePropertyChanged("LocalDBPort");
            }
        }
        private string m_Tips = string.Empty;
        private string m_LocalDBIpAddr = "";
        private string m_LocalDBPort = "";
        public LocalDBSettingView()
        {
            InitializeComponent();
            DataContext = this;
            // A missing key yields null through ?. instead of throwing, which leaves the box
            // empty.
            LocalDBIpAddr = ConfigurationManager.AppSettings["LocalDBIpAddr"]?.ToString();
            LocalDBPort = ConfigurationManager.AppSettings["LocalDBPort"]?.ToString();
        }

        /// <summary>
        /// Returns 1 only when the IP and port are present, the IP passes IsValidIP and
        /// DbHelper.connectTestW succeeds. Every other path sets an error tip and returns -1. Tips
        /// is cleared first so an earlier message does not linger.
        /// </summary>
        private int CheckConnect()
        {
            Tips = "";
            if (string.IsNullOrWhiteSpace(LocalDBIpAddr))
            {
                Tips = "请输入IP地址!";
                return -1;
            }
            // The trimmed address is written back through the property, so the bound box shows it
            // before validation.
            LocalDBIpAddr = LocalDBIpAddr.Trim();
            if (!IsValidIP(LocalDBIpAddr))
            {
                Tips = "无效的IP地址!";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(LocalDBPort))
            {
                Tips = "请输入端口!";
                return -1;
            }
            if (DbHelper.connectTestW(LocalDBIpAddr, LocalDBPort))
                Tips = "连接成功!";
            else
            {
                Tips = "连接失败!";
                return -1;
            }
            return 1;
        }

        //正则表达式:验证IP格式    
        public bool IsValidIP(string strIP)
        {
            return Regex.IsMatch(strIP, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){2}((2[0-4]\d|25[0-5]|[01]?\d\d?|\*)\.)(2[0-4]\d|25[0-5]|[01]?\d\d?|\*)$");
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtIP.Focus();
        }

        private void btnConnectTest_Click(object sender, RoutedEventArgs e)
        {
            CheckConnect();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Edits go to the exe's own config file, while the checks below read the live
            // ConfigurationManager.AppSettings to choose between adding a key and updating the
            // existing one.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (ConfigurationManager.AppSettings["LocalDBIpAddr"] == null)
                cfa.AppSettings.Settings.Add("LocalDBIpAddr", LocalDBIpAddr);
            else
                cfa.AppSettings.Settings["LocalDBIpAddr"].Value = LocalDBIpAddr;

            if (ConfigurationManager.AppSettings["LocalDBPort"] == null)
                cfa.AppSettings.Settings.Add("LocalDBPort", LocalDBPort);
            else
                cfa.AppSettings.Settings["LocalDBPort"].Value = LocalDBPort;
            string dbName = "";
            // IsTestVersion selects both the database name and the key that receives the string
            // built from the entered address and port: connectionStringTest or connectionString.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.IsTestVersion)
            {
                dbName = "norsanorxxTest";
                string connectionString = "server=" + LocalDBIpAddr + "," + LocalDBPort + ";uid=sa;pwd=<db-password>;database=" + dbName + ";MultipleActiveResultSets=true";
                if (ConfigurationManager.AppSettings["connectionStringTest"] == null)
                    cfa.AppSettings.Settings.Add("connectionStringTest", connectionString);
                else
                    cfa.AppSettings.Settings["connectionStringTest"].Value = connectionString;
            }
            else
            {
                dbName = "norsanorxx";
                string connectionString = "server=" + LocalDBIpAddr + "," + LocalDBPort + ";uid=sa;pwd=<db-password>;database=" + dbName + ";MultipleActiveResultSets=true";
                if (ConfigurationManager.AppSettings["connectionString"] == null)
                    cfa.AppSettings.Settings.Add("connectionString", connectionString);
                else
                    cfa.AppSettings.Settings["connectionString"].Value = connectionString;
            }
            // Saving comes first, then RefreshSection so later AppSettings reads see the new
            // values, and only then are the database helpers reset and the model check run.
            cfa.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
            DbHelper.SetDbContextNull();
            new ComBusinessLayer.BaseBusiness.DBModelHelper().CheckModelUpdate();
            // A non-blank TEST_SERVER_URL switches the business layer to that server and marks the
            // build as a test version.
            string server_url = ConfigurationManager.AppSettings["TEST_SERVER_URL"];
            if (!string.IsNullOrWhiteSpace(server_url))
            {
                ComBusinessLayer.BaseBusiness.Constants.SERVER_URL = server_url;
                ComBusinessLayer.BaseBusiness.CommBusiness.IsTestVersion = true;
            }
            this.Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult becomes true only when the last connection check reported success.
            if (Tips == "连接成功!")
                DialogResult = true;
            this.Close();
            Program.Exit();
        }
    }
}
