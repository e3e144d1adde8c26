/*
 * Checks a member's password change against the member record and, after the user confirms, sends
 * it through the member API. The same window can also reset the password after a confirmation. The
 * window binds the three text properties, and ActionOKCommand trims them and writes the trimmed
 * text back. Both commands end the same way: a failed BusinessResult shows its message and keeps
 * the window open, and a success replaces Member with the returned record and calls BaseOKClose.
 */
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.BaseBusiness;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 修改密码 - VIewModel
    /// </summary>
    public class MemberUpdatePwdViewModel : BaseViewModel
    {
        /// <summary>
        /// Created with the view model and used by both command actions, for the ChangePwd and
        /// InitPwd calls.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        /// <summary>
        /// Replaced by the constructor argument and then by the record each successful call
        /// returns. ActionOKCommand compares OrgPassword with its password field.
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get
            {
                return m_Member;
            }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged(() => Member);
            }
        }

        private string m_OrgPassword = "";
        public string OrgPassword
        {
            get
            {
                return m_OrgPassword;
            }
            set
            {
                m_OrgPassword = value;
                RaisePropertyChanged("OrgPassword");
            }
        }

        private string m_NewPassword = "";
        public string NewPassword
        {
            get
            {
                return m_NewPassword;
            }
            set
            {
                m_NewPassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }

        private string m_ReNewPassword = "";
        public string ReNewPassword
        {
            get
            {
                return m_ReNewPassword;
            }
            set
            {
                m_ReNewPassword = value;
                RaisePropertyChanged("ReNewPassword");
            }
        }

        #region 命令
        /// <summary>
        /// Each read builds a new RelayCommand around ActionOKCommand, with no can-execute
        /// condition.
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }

        public ICommand InitPwdCommand
        {
            get { return new RelayCommand(ActionInitPwdCommand); }
        }
        #endregion

        #region 构造方法
        public MemberUpdatePwdViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "修改密码";

            Member = member;
        }
        #endregion

        #region 实现命令
        private void ActionOKCommand()
        {
            // Trimming comes first, so every check below sees trimmed text. Leading and trailing
            // spaces are dropped rather than rejected, and only interior whitespace reaches the
            // whitespace check further down.
            OrgPassword = OrgPassword.Trim();
            NewPassword = NewPassword.Trim();
            ReNewPassword = ReNewPassword.Trim();

            // The original password is checked before anything else. On a mismatch only that box
            // is cleared, and the new entries are kept.
            if (OrgPassword != Member.password)
            {
                CMessageBox.Show("原密码输入有误，请重新输入");
                OrgPassword = "";
                return;
            }

            if (string.IsNullOrWhiteSpace(NewPassword))
            {
                CMessageBox.Show("请输入新密码");
                return;
            }

            // The comparison runs after trimming, so " abc" against "abc" counts as the same
            // password and clears the new entry.
            if (NewPassword.Equals(OrgPassword))
            {
                CMessageBox.Show("新密码与旧密码相同，请重新输入新密码");
                NewPassword = "";
                return;
            }

            //判断是否存在中文
            if (System.Text.RegularExpressions.Regex.Matches(NewPassword, "[\\u4e00-\\u9fa5]").Count > 0)
            {
                CMessageBox.Show("密码不允许有中文");
                return;
            }

            //匹配任何空白字符，包括空格、制表符、换页符等等
            if (System.Text.RegularExpressions.Regex.Matches(NewPassword, "[\\s]").Count > 0)
            {
                CMessageBox.Show("密码不允许有空白字符");
                return;
            }

            // The confirmation is checked only after the new password has passed every rule, so
            // its messages never appear while the new password is still invalid.
            if (string.IsNullOrWhiteSpace(ReNewPassword))
            {
                CMessageBox.Show("请输入确认密码");
                return;
            }

            if (!ReNewPassword.Equals(NewPassword))
            {
                CMessageBox.Show("2次密码不一致，请重新输入");
                return;
            }

            // Any answer other than Yes leaves every entry as typed and sends nothing.
            if (CMessageBox.Show("请确认是否修改密码？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult result = apiMemberBusiness.ChangePwd(this.Member, this.NewPassword);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }

            // The cast expects Data to carry the updated member record.
            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.SaveSuccessfully, WinTitle);
            BaseOKClose();
        }

        /// <summary>
        /// Reads none of the typed entries. After the confirmation it sends the current Member to
        /// InitPwd and closes on success.
        /// </summary>
        private void ActionInitPwdCommand()
        {
            if (CMessageBox.Show("请确认是否初始化密码？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult result = apiMemberBusiness.InitPwd(this.Member);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }

            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.SaveSuccessfully, "初始化");
            BaseOKClose();
        }
        #endregion
    }
}
