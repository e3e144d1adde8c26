/*
 * Downloads an update package on a background thread, shows progress, unpacks it into the Zip
 * folder and then restarts the application. The constructor chooses the source. Without an
 * argument it uses the version on Program.LoginView. With a versioninfo it uses that object, and
 * also reports the version through ClientSynBusiness before installing. DownLoadSoft streams the
 * package into the Download folder while updating MaxValue, NowValue and Tips. InstallUpdater runs
 * only after a complete download. It unzips the package, records the current version, waits three
 * seconds and runs the restart script unless the login command already did so. The Close command
 * aborts the download thread.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.Update;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel
{
    public class UpdateLoadingViewModel : BaseViewModel
    {
        /// <summary>
        /// Ends with a backslash so a file name can be appended directly; DownLoadSoft strips that
        /// last character when it needs the folder path itself.
        /// </summary>
        static readonly string DownloadPath = AppDomain.CurrentDomain.BaseDirectory + "Download" + "\\";
        /// <summary>
        /// Target folder for unpacking; InstallUpdater deletes and recreates it before every
        /// extraction.
        /// </summary>
        static readonly string ZipPath = AppDomain.CurrentDomain.BaseDirectory + "Zip";
        private double m_MaxValue = 0;
        public virtual double MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
                RaisePropertyChanged(() => MaxValue);
            }
        }
        private double m_NowValue = 0;

        public virtual double NowValue
        {
            get
            {
                return m_NowValue;
            }
            set
            {
                m_NowValue = value;
                RaisePropertyChanged(() => NowValue);
            }
        }

        private string m_Tips = string.Empty;

        public virtual string Tips
        {
            get
            {
                return m_Tips;
            }
            set
            {
                m_Tips = value;
                RaisePropertyChanged(() => Tips);
            }
        }

        private Visibility  _loginVisibility = Visibility.Collapsed;

        public Visibility  LoginVisibility
        {
            get { return _loginVisibility; }
            set
            {
                _loginVisibility = value;
                RaisePropertyChanged(() => LoginVisibility);
            }
        }

        private Visibility _closeVisibility;
        public Visibility CloseVisibility
        {
            get { return _closeVisibility; }
            set
            {
                _closeVisibility = value;
                RaisePropertyChanged(() => CloseVisibility);
            }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(ActionCloseCommand); }
        }

        /// <summary>
        /// Kept so the Close command can stop the download or install work that the constructor
        /// started.
        /// </summary>
        private System.Threading.Thread downloadThread;

        public UpdateLoadingViewModel(versioninfo version = null)
        {
            Tips = Constants.PleaseHoldingTips;
            if (version == null)
            {
                downloadThread = new System.Threading.Thread(new System.Threading.ThreadStart(DownloadSoft));
                downloadThread.SetApartmentState(System.Threading.ApartmentState.STA);
                // As a background thread it does not keep the process alive after the main window
                // exits.
                downloadThread.IsBackground = true;
                downloadThread.Start();
            }
            else
            {
                // updateVersion is assigned before the thread starts, because DownloadVersionSoft
                // reads it on that thread.
                updateVersion = version;
                downloadThread = new System.Threading.Thread(new System.Threading.ThreadStart(DownloadVersionSoft));
                downloadThread.SetApartmentState(System.Threading.ApartmentState.STA);
                downloadThread.IsBackground = true;
                downloadThread.Start();
            }
        }

        /// <summary>
        /// 更新界面检测到新版本后 自动更新
        /// </summary>
        void DownloadSoft()
        {
            // The local file name is the version code, an underscore and the last six characters
            // of the update address. For example, vcode 12 with an address ending in "pkg01.zip"
            // gives "12_01.zip".
            string fileName = Program.LoginView.version.vcode + "_" + Program.LoginView.version.updateaddress.Substring(Program.LoginView.version.updateaddress.Length - 6);
            string url = Program.LoginView.version.updateaddress;
            string Version = Program.LoginView.version.vcode + "";
            if (DownLoadSoft(Version, url, fileName))
            {
                InstallUpdater(fileName);
            }
        }

       /// <summary>
       /// 下载新版本
       /// </summary>
        void DownloadVersionSoft()
        {
            versioninfo soft = updateVersion;
            // Builds the file name by the same rule as DownloadSoft, but from the version passed
            // to the constructor.
            string fileName = updateVersion.vcode + "_" + updateVersion.updateaddress.Substring(updateVersion.updateaddress.Length - 6);
            string url = soft.updateaddress;
            string Version = soft.vcode + "";
            if (DownLoadSoft(Version, url, fileName))
            {
                // The version is reported only after a download counted as complete, and before
                // unpacking starts.
                ClientSynBusiness.UpdateAccountVer(updateVersion.vcode, "10000");
                InstallUpdater(fileName);
            }
        }

        /// <summary>
        /// 下载安装包
        /// </summary>
        /// <param name="Version"></param>
        /// <param name="FullFilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private bool DownLoadSoft(string Version, string FullFilePath, string FileName)
        {
            // The folder path without its trailing backslash is used for the existence check and
            // for creation.
            string filepath = DownloadPath.Remove(DownloadPath.Length - 1);
            bool isDown = false;
            try
            {
                if (!Directory.Exists(filepath))//检查并且创建文件夹
                {
                    Directory.CreateDirectory(filepath);
                }
                //创建本地文件写入流
                using (FileStream fs = new FileStream(DownloadPath + FileName, FileMode.Create, FileAccess.Write))
                {
                    // There are three try levels: this one covers the request and response, the
                    // inner one covers reading and writing, and the outer one covers folder and
                    // file creation. Every failure sets Tips and leaves isDown false.
                    try
                    {
                        Tips = "连接服务器...";
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(FullFilePath);
                        HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        // The response length becomes MaxValue, so NowValue below advances the
                        // progress bar in bytes.
                        long totalLength = httpWebResponse.ContentLength;//文件长度
                        MaxValue = totalLength;
                        long currentLength = 0;
                        Stream stream = httpWebResponse.GetResponseStream();//网络响应的流
                        byte[] bty = new byte[10000];
                        int length = -1;
                        try
                        {
                            Tips = "下载更新包";
                            // The stream is read in 10000-byte chunks, and each chunk is written
                            // to the file as soon as it arrives.
                            while ((length = stream.Read(bty, 0, bty.Length)) > 0)
                            {
                                fs.Write(bty, 0, length);
                                currentLength += length;
                                NowValue = currentLength;
                                // Shows kilobytes so far and a percentage rounded to three
                                // decimals before scaling. For example, 512000 of 1024000 bytes
                                // gives "500KB" and 0.5 × 100 = 50%.
                                Tips = "已下载:" + (currentLength / 1024) + "KB,进度:" + (Math.Round((float)currentLength / (float)totalLength, 3) * 100) + "%";
                            }
                            // The download counts as complete only when the written file is at
                            // least as long as the reported content length.
                            if (fs.Length >= totalLength)
                            {
                                isDown = true;
                                Tips = "下载完成";
                            }
                            fs.Flush();
                            fs.Close();
                        }
                        catch (Exception)
                        {
                            Tips = "下载更新包失败";
                        }
                    }
                    catch (Exception ex)
                    {
                        Tips = "连接服务器失败";
                        Log4NetService.NotesToFile("更新失败" + ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                Tips = "连接服务器失败";
                Log4NetService.NotesToFile("更新失败" + ex.Message);
            }
            return isDown;
        }


        /// <summary>
        /// 更新本体
        /// </summary>
        /// <param name="FileName"></param>
        public void InstallUpdater(string FileName)
        {
            string fileTarget = DownloadPath + FileName;
            Tips = "正在解压更新包中......";
            // If the downloaded file is missing, nothing is unpacked and no restart happens.
            if (System.IO.File.Exists(fileTarget))
            {
                if (System.IO.Directory.Exists(ZipPath))
                {
                    try
                    {
                        // A failed delete of the old folder is ignored, and extraction then goes
                        // into the existing folder.
                        Directory.Delete(ZipPath, true);
                    }
                    catch
                    {

                    }

                }
                System.IO.Directory.CreateDirectory(ZipPath);
                try
                {
                    string strTargetDir = fileTarget;
                    string saveToPath = ZipPath;
                    // Extracts the downloaded archive into ZipPath; any exception from here
                    // through the restart leaves the failure message in Tips and is logged.
                    ZipHelper.UnZip(strTargetDir, saveToPath);

                    // Stores vname from Program.LoginView.version as the current version in the
                    // account settings.
                    CommBusiness.AccountSetConfig(Constants.CurrentVersion, Program.LoginView.version.vname);
                    Tips = "版本更新完成，3s后自动进入登录界面!";
                    LoginVisibility = Visibility.Visible;
                    CloseVisibility = Visibility.Collapsed;
                    // This runs on the download thread, so the three-second pause leaves the login
                    // button (made visible just above) available to the user.
                    System.Threading.Thread.Sleep(3000);
                    Tips = "自动登录中,请稍后";
                    LoginVisibility = Visibility.Collapsed;
                    // The isLogin check keeps the restart from running twice when the login
                    // command already started it during the pause.
                    if (!isLogin)
                    {
                        LoginMethod();
                    }
                }
                catch (Exception ex)
                {
                    Tips = "解压更新包失败";
                    Log4NetService.NotesToFile("解压文件异常：" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 重新启动自动登录
        /// </summary>
        private static void LoginMethod()
        {
            // The restart is done by the exe.bat script in the application folder, run without a
            // window.
            string appFullPath = AppDomain.CurrentDomain.BaseDirectory + "exe.bat";
            Process Processlogin = new Process();
            Processlogin.StartInfo.FileName = appFullPath;
            Processlogin.StartInfo.CreateNoWindow = true;
            Processlogin.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Processlogin.Start();
            // Waits for the script to finish before exiting. The exit is posted to the UI
            // dispatcher so it runs on the application's main thread.
            Processlogin.WaitForExit();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Environment.Exit(Environment.ExitCode);
            }));
        }

        private versioninfo updateVersion;

        private void ActionCloseCommand()
        {
            if (downloadThread != null)
                downloadThread.Abort();//强制停止线程
            BaseClose();
        }

        private bool isLogin;
        private void ActionLoginCommand()
        {
            // Setting the flag before starting the restart stops InstallUpdater from launching it
            // again after its pause.
            isLogin = true;
            LoginMethod();
        }

        public ICommand  LoginCommand
        {
            get { return new RelayCommand(ActionLoginCommand); }
        }
    }
}
