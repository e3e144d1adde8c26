/*
 * Shows the running program version and asks the update service whether a newer build exists. The
 * constructor does all the work: it fills CurrentVersion, calls CommBusiness.CheckUpdate, and
 * copies the returned log, name and size into bindable properties, while also sharing the same
 * result through Program.LoginView.version. OkCommand then asks the user to confirm and opens the
 * update loading window.
 */
using System.Windows;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IBaseBusiness;
using System;
using System.Collections.Generic;
using ComBusinessLayer.ServiceHelper;
using System.Windows.Threading;
using System.Reflection;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class UpdateVersionUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Result of the last CheckUpdate call, or null when neither query found an update.
        /// </summary>
        Models.DtoModels.versioninfo version;
        private string m_UpdateLog;

        public string UpdateLog
        {
            get { return m_UpdateLog; }
            set
            {
                m_UpdateLog = value;
                RaisePropertyChanged("UpdateLog");
            }
        }
        private string m_CName;

        public string CName
        {
            get { return m_CName; }
            set
            {
                m_CName = value;
                RaisePropertyChanged("CName");
            }
        }
        private string m_Size;
        public string Size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                RaisePropertyChanged("Size");
            }
        }
        private string m_CurrentVersion;
        public string CurrentVersion
        {
            get { return m_CurrentVersion; }
            set
            {
                m_CurrentVersion = value;
                RaisePropertyChanged("CurrentVersion");
            }
        }

        /// <summary>
        /// Set to Visible only when a version record came back, so the log, name and size appear
        /// only with data behind them.
        /// </summary>
        private Visibility m_UpdateMsgVisibility;

        public Visibility UpdateMsgVisibility
        {
            get { return m_UpdateMsgVisibility; }
            set
            {
                m_UpdateMsgVisibility = value;
                RaisePropertyChanged("UpdateMsgVisibility");
            }
        }
        List<sys_version_Model> testVersionList=new List<sys_version_Model>();
        List<sys_version_Model> formalVersionList=new List<sys_version_Model>();
        /// <summary>
        /// A new RelayCommand is built on every read of this property.
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        /// <summary>
        /// Shows the current version and asks the update service for a newer build.
        /// </summary>
        public UpdateVersionUserControlViewModel()
        {
            // Assembly version text in four parts, for example 1.0.0.0.
            string str = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (CommBusiness.IsTestVersion)
            {
                var versionStr = CommBusiness.GetCurrentVersion();
                if (string.IsNullOrWhiteSpace(versionStr))
                {
                    CurrentVersion = "V" + str.Substring(0, str.Length - 4);
                }
                else
                {
                    // In test builds the version reported by CommBusiness is preferred when it is
                    // not blank.
                    CurrentVersion = versionStr;
                }
            }
            else
            {
                CurrentVersion = "V" + str.Substring(0, str.Length - 4);
            }
            str = str.Replace(".", "");
            version = CommBusiness.CheckUpdate(str, "1");
            if (version != null)
            {
                // Set here only when the first query returns a record; the fallback branch below
                // assigns its result even when it is null.
                Program.LoginView.version = version;
                UpdateLog = version.updateinfo;
                CName = version.cname;
                Size = version.size;
                UpdateMsgVisibility = Visibility.Visible;
            }
            else
            {
               // If nothing is found for this build, it asks again with the fixed string "1000".
               // The result is also stored on Program.LoginView for the update window.
               version= CommBusiness.CheckUpdate("1000", "1");
                // Assigned before the null check, so a null result clears any earlier value on
                // Program.LoginView.
                Program.LoginView.version = version;
                if (Program.LoginView.version != null)
                {
                    UpdateLog = version.updateinfo;
                    CName = version.cname;
                    Size = version.size;
                    UpdateMsgVisibility = Visibility.Visible;
                }
                else
                {
                    // Hides the update details when both queries return null.
                    UpdateMsgVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the user answers Yes, and the loading view is created with null
        /// rather than with the version record held here.
        /// </summary>
        private void ActionOkCommand()
        {
            if (CMessageBox.Show("是否立即更新？", "更新", CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
            {
                // Queued on the UI dispatcher, so the update window opens after this command has
                // returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateLoadingView loadingView = new UpdateLoadingView(null);
                    loadingView.Show();
                }));
            }
        }
    }
}
