/*
 * Backs the exit prompt. It offers four commands: power off the computer, sign out and restart,
 * close the prompt, or exit the program. The constructor records how the prompt was opened and
 * turns off the handover button when that was by handover. Each command simply calls static
 * helpers on Program or the service layer.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using SeviceLayer;
using System.Windows.Input;
using Models.SqlTable;
using Models.ClientModels;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class ExitSystemViewModel:BaseViewModel
    {
        /// <summary>
        /// Only read in the constructor, where it is compared against ByHandOver.
        /// </summary>
        private EnumExitSystemType enumType;

        private bool m_HandOverEnabled = true;
        /// <summary>
        /// 交班按钮是否可用，如果不是交班界面，交班按钮不可用
        /// </summary>
        public bool HandOverEnabled
        {
            get
            {
                return m_HandOverEnabled;
            }
            set
            {
                m_HandOverEnabled = value;
                // Raised on every set, even when the value is unchanged, so a bound button
                // refreshes its enabled state.
                RaisePropertyChanged("HandOverEnabled");
            }
        }

        #region 命令
        public ICommand PowerOffCommand
        {
            // Each get builds a new RelayCommand with no CanExecute, so the command is always
            // executable.
            get { return new RelayCommand<object>(ActionPowerOffCommand); }
        }

        public ICommand LogOffCommand
        {
            get { return new RelayCommand<object>(ActLogOffCommand); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<object>(ActCancelCommand); }
        }

        public ICommand ExitSystemCommand
        {
            get { return new RelayCommand<object>(ActExitSystemCommand); }
        }
        #endregion

        #region 构造方法
        public ExitSystemViewModel(EnumExitSystemType type)
        {
            this.WinTitle = "退出提示";

            this.enumType = type;

            // Only ByHandOver turns the flag off; every other type keeps the default true.
            if (enumType == EnumExitSystemType.ByHandOver)
            {
                HandOverEnabled = false;
            }
        }
        #endregion


        #region 实现命令
        public void ActionPowerOffCommand(object obj)
        {
            // Program.ExitYXX runs first, and the machine shutdown is requested only after it
            // returns.
            Program.ExitYXX();

            SeviceLayer.ComputerHelper.MyComputer.ShutDown();
        }

        /// <summary>
        /// Passes an empty string as the last login input code before restarting.
        /// </summary>
        public void ActLogOffCommand(object obj)
        {
            //在线签退，清除管理员编号
            CommBusiness.SetLastLoginInputCode("");
            //重启
            Program.ReStart();
        }
        public void ActCancelCommand(object obj)
        {
            // The log entry is written before the dialog closes.
            SeviceLayer.Log4NetService.NotesToFile("退出 - 返回");
            //返回
            this.BaseClose();
        }

        public void ActExitSystemCommand(object obj)
        {
            SeviceLayer.Log4NetService.NotesToFile("退出 - 退出系统");
            //退出系统
            Program.Exit();
        }
        #endregion
    }
}
