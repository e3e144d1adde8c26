/*
 * Opens a dialog over a collection of member royalty entries, which is passed straight to its view
 * model. The view model gets the OK and plain close delegates, but unlike the sibling dialogs it
 * is given no owner window.
 */
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.ObjectModel;
using System.Security.Principal;
using System.Windows;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberRoyaltyMultipleReferencesView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRoyaltyMultipleReferencesView : BaseWindow
    {
        //绑定数据模型
        private MemberRoyaltyMultipleReferencesViewModel vm;

        public MemberRoyaltyMultipleReferencesView(ObservableCollection<MemberRoyalyModelDto> memberRoyalyModelList) : base()
        {
            InitializeComponent();
            DataContext = vm= new MemberRoyaltyMultipleReferencesViewModel(memberRoyalyModelList);
            // OkClose and Close let the view model end the dialog either way.
            vm._OkcloseAction = OkClose;
            vm._closeAction = this.Close;
        }
    }
}
