/*
 * Shows the logged-in user's information through a LoginUserInfoViewModel, exposed as the public
 * viewmodel field, which can close the window through its Close delegate and uses the window as
 * owner.
 */
using VelmeVel.ViewModel.MainManageFolder;
using StyleCommon.BaseControls;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// LoginUserInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserInfoView : BaseWindow
    {
        public LoginUserInfoViewModel viewmodel;
        public LoginUserInfoView()
        {
            InitializeComponent();
            viewmodel = new LoginUserInfoViewModel();
            this.DataContext = viewmodel;
            viewmodel._closeAction = this.Close;
            viewmodel.OwnerWindow = this;
        }
    }
}
