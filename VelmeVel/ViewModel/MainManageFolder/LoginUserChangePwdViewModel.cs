/*
 * Validates an old, new and confirmed password typed into a dialog, sends the change to the user
 * web API, and then either restarts the application or updates the cached login password and
 * closes the dialog. ActionOKCommand runs CheckPassword first, then asks for confirmation, then
 * calls UpdatePwd, and on success offers a new login. The cached user model in
 * CommBusiness.systemParam serves both as the reference for the old-password check and as the
 * record updated after a change. The focus delegates let validation move input focus to the field
 * that failed.
 */
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DBModels;
using System;
using System.Windows;
using System.Windows.Input;
using SeviceLayer;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using System.Windows.Forms;
using System.Diagnostics;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class LoginUserChangePwdViewModel : BaseViewModel
    {
        /// <summary>
        /// CheckPassword calls these focus callbacks with no null check, so all three must be
        /// assigned before the OK command runs.
        /// </summary>
        public Action _oldPasswordFocus;
        public Action _newPasswordFocus;
        public Action _confirmPassworfFocus; 

        private string m_OldPassword;

        public string OldPassword
        {
            get { return m_OldPassword; }
            set { m_OldPassword = value; RaisePropertyChanged(() => OldPassword); }
        }

        private string m_NewPassword;

        public string NewPassword
        {
            get { return m_NewPassword; }
            set { m_NewPassword = value; RaisePropertyChanged(() => NewPassword); }
        }

        private string m_ConfirmPassword;

        public string ConfirmPassword
        {
            get { return m_ConfirmPassword; }
            set { m_ConfirmPassword = value; RaisePropertyChanged(() => ConfirmPassword); }
        }

        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        public LoginUserChangePwdViewModel()
        {
            this.WinTitle = "修改登录密码";
        }

        #region 命令
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<string>(ActionOKCommand);
            }
        }
        #endregion

        #region 命令Action
        /// <summary>
        /// 确认修改登录密码
        /// </summary>
        /// <param name="obj"></param>
        private void ActionOKCommand(string obj)
        {

            // A negative result means validation has already shown a message or moved focus, so
            // nothing is sent.
            if (CheckPassword() < 0)
            {
                return;
            }
            if (CMessageBox.Show("请确认是否修改密码？", "修改密码", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // The user id comes from the shared login model, so the request always targets the
            // user who is currently logged in.
            var result = apiUserBusiness.UpdatePwd(CommBusiness.systemParam.SysUserModel.userid, OldPassword, NewPassword, ConfirmPassword);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            Log4NetService.NotesToFile("修改登录密码成功");

            if (CMessageBox.Show("修改登录密码成功,是否重新登录", "提示", CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
            {
                // Application.Restart starts a new instance of the program, and the final Kill
                // ends the current process even if the exit calls left it running.
                System.Windows.Forms.Application.ExitThread();
                System.Windows.Forms.Application.Exit();
                System.Windows.Forms.Application.Restart();
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            else
            {
                // Storing the new password in the cached model keeps later old-password checks in
                // this session in step with the changed password.
                CommBusiness.systemParam.SysUserModel.pwd = NewPassword;
                BaseOKClose();
            }
            
        }
        #endregion



        #region 自定义方法
        /// <summary>
        /// 检验数据完整性
        /// </summary>
        /// <returns></returns>
        private int CheckPassword()
        {

            //校验旧密码
            if (!string.IsNullOrWhiteSpace(OldPassword) && !OldPassword.Equals(CommBusiness.systemParam.SysUserModel.pwd))
            {
                // This branch runs only for a non-blank old password that differs from the cached
                // one; a blank old password passes on to the next checks.
                CMessageBox.Show("旧密码输入有误，请重新输入！");
                _oldPasswordFocus();
                return -1;
            }


            //如果输入的新密码为空时，提示输入新密码
            if (string.IsNullOrWhiteSpace(NewPassword))
            {
                _newPasswordFocus();
                return -1;
            }


            //如果输入的确认密码为空时，提示输入确认密码
            if (string.IsNullOrWhiteSpace(ConfirmPassword) && !string.IsNullOrWhiteSpace(NewPassword))
            {
                _confirmPassworfFocus();
                return -1;
            }

            // Trimming happens after the blank checks, so "abc " and "abc" count as equal, and the
            // trimmed values written back here are the ones UpdatePwd sends.
            NewPassword = NewPassword.Trim();
            ConfirmPassword = ConfirmPassword.Trim();

            //校验2次密码是否一致
            if (!ConfirmPassword.Equals(NewPassword))
            {
                CMessageBox.Show("2次密码不一致，请重新输入！");
                // Only the confirmation is cleared, so the user retypes just the second entry.
                ConfirmPassword = "";
                _confirmPassworfFocus();
                return -1;
            }

            return 1;
        }
        #endregion
    }
}
