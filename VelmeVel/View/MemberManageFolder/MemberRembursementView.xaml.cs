/*
 * Opens a reimbursement dialog for one member and an amount, both passed straight to its view
 * model. The view model also gets the close delegates and the window as owner.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberRembursementView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRembursementView : BaseWindow
    {
        //绑定数据模型
        private MemberRembursementViewModel vm;

        public MemberRembursementView(t_vip_infoDto vipInfo,decimal rebursementAmt) : base()
        {
            InitializeComponent();
            // vipInfo and rebursementAmt are given to the view model unchanged.
            DataContext = vm =new MemberRembursementViewModel(vipInfo, rebursementAmt);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
    }
}
