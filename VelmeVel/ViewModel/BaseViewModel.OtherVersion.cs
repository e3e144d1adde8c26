/*
 * Shared base for view models, with change notification for a window title and for a
 * payment-plugin visibility flag. The constructor sets that flag once, and it is visible only when
 * GetPayPluginSetup returns "1". The two close methods first record the outcome in
 * winDialogResult. They then queue the action that the view assigned on the application
 * dispatcher. Callers can therefore read the outcome after ShowDialog returns.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using Models.ClientModels;
using ClientModels = Models.DtoModels;
using Models.DtoModels;
using Models.StatusCode;
using SeviceLayer;
using System;
using System.Windows;

namespace VelmeVel.ViewModel
{
    public class BaseViewModel : ViewModelBase
    {
        private string m_WinTitle;
        private Visibility m_basePayPlugInSetupVisibility;
        public string WinTitle
        {
            get { return m_WinTitle; }
            set
            {
                m_WinTitle = value;
                RaisePropertyChanged(() => WinTitle);
            }
        }

        public Visibility basePayPlugInSetupVisibility
        {
            get { return m_basePayPlugInSetupVisibility; }
            set
            {
                m_basePayPlugInSetupVisibility = value;
                RaisePropertyChanged("basePayPlugInSetupVisibility");
            }
        }

        /// <summary>
        /// Assigned by the owning view. While it is null, BaseClose only clears winDialogResult.
        /// </summary>
        public Action _closeAction { get; set; }

        public Action _OkcloseAction { get; set; }

        public Window OwnerWindow { get; set; }

        /// <summary>
        /// False after BaseClose and true after BaseOKClose. CommWechatPay reads it after
        /// ShowDialog to tell a confirmed close from a cancel.
        /// </summary>
        public bool winDialogResult = false;
        /// <summary>
        /// 构造
        /// </summary>
        public BaseViewModel()
        {
            if (CommBusiness.GetPayPluginSetup() == "1")
            {
                basePayPlugInSetupVisibility = Visibility.Visible;
            }
            else
            {
                basePayPlugInSetupVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void BaseClose()
        {
            winDialogResult = false;
            // BeginInvoke queues the close instead of running it inline, so it runs after the
            // current handler returns, and winDialogResult is already set by then.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_closeAction != null)
                {
                    _closeAction();
                }
            }));
        }
        
        /// <summary>
        /// OK关闭窗口
        /// </summary>
        public void BaseOKClose()
        {
            winDialogResult = true;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_OkcloseAction != null)
                {
                    _OkcloseAction();
                }
            }));
        }
    }
}
