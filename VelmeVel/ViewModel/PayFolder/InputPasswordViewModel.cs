/*
 * Asks for a password and compares it with the password given to the constructor, calling
 * _OkcloseAction only on an exact match. If the entry is empty or wrong it shows a message and
 * calls _focusAction. A wrong entry is also cleared. The view must set _focusAction before OK can
 * run.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 功能描述    ：输入密码界面(通用界面)ViewModel
    /// </summary>
    public class InputPasswordViewModel : BaseViewModel
    {
        #region 属性
        private string m_InputPWD;
        /// <summary>
        /// 输入的密码
        /// </summary>
        public string InputPWD
        {
            get { return m_InputPWD; }
            set
            {
                m_InputPWD = value;
                RaisePropertyChanged("InputPWD");
            }
        }

        /// <summary>
        /// Called after each failed attempt with no null check, so the view has to assign it first.
        /// </summary>
        public Action _focusAction { get; set; }

        #endregion


        #region 命令

        /// <summary>
        /// 确定
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        #endregion

        /// <summary>
        /// 会员密码
        /// </summary>
        private string MemberPwd = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="title"></param>
        /// <param name="memberPWD"></param>
        public InputPasswordViewModel(string title,string memberPWD)
        {
            WinTitle = title;
            MemberPwd = memberPWD;
        }

        private void ActionOkCommand()
        {
            // Null and empty input are both treated as no entry.
            if (string.IsNullOrEmpty(InputPWD))
            {
                CMessageBox.Show("请输入聚客一卡通密码", Button: CMessageBoxButton.OK);
                _focusAction();
                return;
            }
            else
            {
                // string.Equals compares ordinally and is case-sensitive; a mismatch clears the
                // typed text before the message is shown.
                if (!InputPWD.Equals(MemberPwd))
                {
                    InputPWD = "";
                    CMessageBox.Show("密码不正确，请重新输入", Button: CMessageBoxButton.OK);
                    _focusAction();
                    return;
                }
            }
            // Reached only when the entry matches the stored password.
            _OkcloseAction();

        }
    }
}
