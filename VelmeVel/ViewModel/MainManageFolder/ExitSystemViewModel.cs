/*
 * View model for the exit prompt, offering four actions through commands: power off the computer,
 * log off and restart, cancel back to the calling screen, or exit the program. Each command
 * property builds a new RelayCommand on every read, bound to one of the action methods below. The
 * constructor receives the exit type. A ByHandOver exit turns HandOverEnabled off, and the view
 * can bind to that flag.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MainManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using SeviceLayer;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class ExitSystemViewModel : BaseViewModel
    {
        /// <summary>
        /// Exit type given to the constructor, which is the only place this class reads it.
        /// </summary>
        private EnumExitSystemType enumType;

        private bool m_HandOverEnabled = true;
        /// <summary>
        /// 是否可切换
        /// </summary>
        public bool HandOverEnabled
        {
            get { return m_HandOverEnabled; }
            set
            {
                m_HandOverEnabled = value;
                RaisePropertyChanged("HandOverEnabled");
            }
        }
        public ICommand PowerOffCommand
        {
            get
            {
                return new RelayCommand<object>(ActionPowerOffCommand);
            }
        }
        public ICommand LogOffCommand
        {
            get
            {
                return new RelayCommand<object>(ActLogOffCommand);
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<object>(ActCancelCommand);
            }
        }

        public ICommand ExitSystemCommand
        {
            get
            {
                return new RelayCommand<object>(ActExitSystemCommand);
            }
        }

        public ExitSystemViewModel(EnumExitSystemType type)
        {
            WinTitle = "退出提示";
            enumType = type;
            // Only a ByHandOver exit disables switching; every other type keeps the default of
            // true.
            if (enumType == EnumExitSystemType.ByHandOver)
            {
                HandOverEnabled = false;
            }

        }

        /// <summary>
        /// 关机
        /// </summary>
        /// <param name="obj"></param>
        public void ActionPowerOffCommand(object obj)
        {
            // The program's own exit step runs before the machine is asked to shut down.
            Program.ExitYXX();
            //关闭本电脑
            ComputerHelper.MyComputer.ShutDown();
        }
        /// <summary>
        /// 注销登录
        /// </summary>
        /// <param name="obj"></param>
        public void ActLogOffCommand(object obj)
        {
            // The stored last login input code is cleared to an empty string before the restart.
            CommBusiness.SetLastLoginInputCode("");
            Program.ReStart();


        }
        /// <summary>
        /// 取消退出
        /// </summary>
        /// <param name="obj"></param>
        public void ActCancelCommand(object obj)
        {
            Log4NetService.NotesToFile("退出 - 返回");
            // Cancel logs the choice and closes just this dialog; no other state is touched.
            BaseClose();
        }
        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="obj"></param>
        public void ActExitSystemCommand(object obj)
        {
            Log4NetService.NotesToFile("退出 - 退出系统");
            // The log note is written before Program.Exit is called.
            Program.Exit();
        }
    }
}
