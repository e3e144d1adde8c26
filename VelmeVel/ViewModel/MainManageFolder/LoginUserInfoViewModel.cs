/*
 * Shows the logged-in user's profile by exposing the cached user model from
 * CommBusiness.systemParam and turning its numeric sex code into display text.
 */
using Models.DBModels;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight;
using ComBusinessLayer.IBaseBusiness;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class LoginUserInfoViewModel : BaseViewModel
    {

        private sys_user m_userInfo;

        public sys_user userInfo
        {
            get { return m_userInfo; }
            set { m_userInfo = value; RaisePropertyChanged(() => userInfo); }
        }

        private string m_sexText = "";

        public string sexText
        {
            get { return m_sexText; }
            set { m_sexText = value; RaisePropertyChanged(() => sexText); }
        }


        public LoginUserInfoViewModel()
        {
            this.WinTitle = "个人信息";
            this.userInfo = CommBusiness.systemParam.SysUserModel;
            // A sex value of 1 maps to male and 0 maps to female; any other value leaves sexText
            // as an empty string.
            if(this.userInfo.sex == 1)
            {
                this.sexText = "男";
            }else if(this.userInfo.sex == 0)
            {
                this.sexText = "女";
            }

        }
    }


}
