/*
 * Code-behind for a member points-payment window. The member, room lines, member type, amount due
 * and total point amount are handed to MemberCreditPointsViewModel. When the window opens, the
 * pointAmt box is focused with its text selected.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// MemberCreditPointsView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCreditPointsView : BaseWindow
    {
        private MemberCreditPointsViewModel vm;
        public MemberCreditPointsView(t_vip_infoDto member, ObservableCollection<RoomDetailsDto> roomDetailsList, t_vip_typeDto membertype, decimal dueinamt, decimal totalPointAmt)
        {
            InitializeComponent();
            // The constructor arguments pass straight to the view model in the same order.
            this.DataContext = vm = new MemberCreditPointsViewModel(member, roomDetailsList, membertype, dueinamt, totalPointAmt);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;

            this.Loaded += this.MemberCreditPointsView_Loaded;
        }

        private void MemberCreditPointsView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing and selecting all on load means the first keystroke replaces the prefilled
            // amount instead of adding to it.
            this.pointAmt.Focus();
            this.pointAmt.SelectAll();
        }
    }
}
