/*
 * Asks for an account and password to authorize one permission, checks them through the user web
 * API, and closes the dialog on success. The permission passed to the constructor both titles the
 * window and forms the code sent with the check.
 */
using VelmeVel;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class UserAuthViewModel : BaseViewModel
    {
        private string m_Account;

        public string Account
        {
            get { return m_Account; }
            set { m_Account = value; RaisePropertyChanged("Account"); }
        }
        private string m_Password;

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; RaisePropertyChanged("Password"); }
        }


        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        EnumPermission _enumPermission;
        public UserAuthViewModel(EnumPermission enumPermission)
        {
            this.WinTitle = "用户授权 - " + EnumHelper.GetEnumDesc(enumPermission);
            _enumPermission = enumPermission;
        }

        #region 动作
        private void ActionOkCommand()
        {
            // The code is "0" followed by the enum's integer value, so a value of 5 becomes "05"
            // and a value of 12 becomes "012".
            string paycode = "0" + (int)_enumPermission;
            BusinessResult result = apiUserBusiness.CheckAuth(this.Account, this.Password, paycode);

            if (result.Success)
            {
                // The dialog is closed through the base class's OK close action only when the
                // check succeeds; a failure leaves it open and shows the server message.
                this._OkcloseAction();
            }
            else
            {
                CMessageBox.Show(result.Message);
            }

        }
        #endregion
    }
}
