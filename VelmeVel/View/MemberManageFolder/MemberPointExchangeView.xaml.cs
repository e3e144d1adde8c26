/*
 * Opens a point-exchange dialog for one member. The view model receives Close and OkClose
 * delegates, so it can shut the window itself, and it also receives the window as its owner.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberPointExchangeView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPointExchangeView : BaseWindow
    {
        //绑定数据模型
        private MemberPointExchangeViewModel vm;

        public MemberPointExchangeView(t_vip_infoDto member) : base()
        {
            InitializeComponent();
            DataContext = vm = new MemberPointExchangeViewModel(member);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
            Loaded += MemberPointExchangeView_Loaded;
        }

        /// <summary>
        /// Registered in the constructor but does nothing yet.
        /// </summary>
        private void MemberPointExchangeView_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
