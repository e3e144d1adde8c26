/*
 * Validates a new login password for the member passed to the constructor and, after a Yes on the
 * confirmation, sends it with ChangePwd. InitPwdCommand resets the password instead.
 * ActionOKCommand trims the three bound entries, writes them back, and checks them in a fixed
 * order, stopping at the first failure with a message. On a successful call the returned record
 * becomes Member and the window closes through BaseOKClose. On a failure the call's message is
 * shown and the window stays open.
 */
using System;
using System.Linq;using System.Collections.ObjectModel;
using System.Windows.Input;
using Models.DtoModels;
using Models.ClientModels;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel.DataAnnotations;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 会员修改密码ViewModel
    /// </summary>
    public class MemberUpdatePwdViewModel : BaseViewModel
    {
        /// <summary>
        /// Only sets the title and the member. Nothing is loaded from the API until a command runs.
        /// </summary>
        public MemberUpdatePwdViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "修改密码";
            this.Member = member;
        }

        private t_vip_infoDto m_Member = new t_vip_infoDto();
        /// <summary>
        /// 会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged(() => Member);
            }
        }

        private string m_OrgPassword = "";
        /// <summary>
        /// 原登录密码
        /// </summary>
        public string OrgPassword
        {
            get { return m_OrgPassword; }
            set
            {
                m_OrgPassword = value;
                this.RaisePropertyChanged("OrgPassword");
            }
        }

        private string m_NewPassword = "";
        /// <summary>
        /// 新登录密码
        /// </summary>
        public string NewPassword
        {
            get { return m_NewPassword; }
            set
            {
                m_NewPassword = value;
                this.RaisePropertyChanged("NewPassword");
            }
        }

        private string m_ReNewPassword = "";
        /// <summary>
        /// 确认登录密码
        /// </summary>
        public string ReNewPassword
        {
            get { return m_ReNewPassword; }
            set
            {
                m_ReNewPassword = value;
                this.RaisePropertyChanged("ReNewPassword");
            }
        }
        /// <summary>
        /// Shared by both command actions. As a field initializer it is created before the
        /// constructor body runs, even though it is declared after the properties.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();


        #region Command
        /// <summary>
        /// A new RelayCommand is returned on each read, with no can-execute condition.
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }

        public ICommand InitPwdCommand
        {
            get { return new RelayCommand(ActionInitPwdCommand); }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void ActionOKCommand()
        {
            // The trimmed text is written back through the setters, so the boxes show what was
            // checked. A password made only of spaces becomes empty.
            this.OrgPassword = this.OrgPassword.Trim();
            this.NewPassword = this.NewPassword.Trim();
            this.ReNewPassword = this.ReNewPassword.Trim();

            // Plain string comparison against the member record. A mismatch clears only the
            // original-password box.
            if (this.OrgPassword != this.Member.password)
            {
                CMessageBox.Show("原密码输入有误，请重新输入");
                this.OrgPassword = "";
                return;
            }

            if (string.IsNullOrWhiteSpace(this.NewPassword))
            {
                CMessageBox.Show("请输入新密码");
                return;
            }

            // Runs after trimming and the empty check. A new password equal to the old one is
            // cleared so the user retypes it.
            if (this.NewPassword.Equals(this.OrgPassword))
            {
                CMessageBox.Show("新密码与旧密码相同，请重新输入新密码");
                this.NewPassword = "";
                return;
            }

            if (System.Text.RegularExpressions.Regex.Matches(this.NewPassword, @"[\u4e00-\u9fa5]").Count > 0)
            {
                CMessageBox.Show("密码不允许有中文");
                return;
            }

            // NewPassword is already trimmed, so this pattern can only match whitespace inside the
            // password, such as "ab cd".
            if (System.Text.RegularExpressions.Regex.Matches(this.NewPassword, @"[\s]").Count > 0)
            {
                CMessageBox.Show("密码不允许有空白字符");
                return;
            }

            if (string.IsNullOrWhiteSpace(this.ReNewPassword))
            {
                CMessageBox.Show("请输入确认密码");
                return;
            }

            // Ordinal, case-sensitive comparison, so "Abc1" and "abc1" count as different.
            if (!this.ReNewPassword.Equals(this.NewPassword))
            {
                CMessageBox.Show("2次密码不一致，请重新输入");
                return;
            }

            // Any answer other than Yes returns with the entries unchanged.
            if (CMessageBox.Show("请确认是否修改密码？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult result = apiMemberBusiness.ChangePwd(this.Member, this.NewPassword);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            else
            {
                // Data is cast to the member type, and the updated record replaces the one passed
                // in.
                this.Member = (t_vip_infoDto)result.Data;
            }

            CMessageBox.ShowOK(Constants.SaveSuccessfully, this.WinTitle);
            this.BaseOKClose();
        }

        /// <summary>
        /// 初始化密码
        /// </summary>
        private void ActionInitPwdCommand()
        {
            // The confirmation is this path's only guard. The three password boxes are not read.
            if (CMessageBox.Show("请确认是否初始化密码？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult result = apiMemberBusiness.InitPwd(this.Member);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            else
            {
                this.Member = (t_vip_infoDto)result.Data;
            }

            // Unlike the change path, this message adds a second line to
            // Constants.SaveSuccessfully and passes an extra argument to ShowOK.
            CMessageBox.ShowOK(Constants.SaveSuccessfully + Environment.NewLine + "会员卡初始密码为 1", "初始化", 3);
            this.BaseOKClose();
        }
        #endregion
    }

}
