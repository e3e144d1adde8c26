/*
 * Code-behind for a gift certificate payment window. The room lines and total go to
 * PayGiftCertificateViewModel, and the fno box gets focus on load.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using VelmeVel.ViewModel.PayFolder;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// PayGiftCertificateView.xaml 的交互逻辑
    /// </summary>
    public partial class PayGiftCertificateView : BaseWindow
    {
        private PayGiftCertificateViewModel vm;
        public PayGiftCertificateView(ObservableCollection<RoomDetailsDto> roomDetailsList, decimal totalAmount)
        {
            InitializeComponent();
            // The same instance serves as DataContext and as the field used to wire the callbacks
            // below.
            this.DataContext = this.vm = new PayGiftCertificateViewModel(roomDetailsList, totalAmount);
            this.vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to fno so the certificate number can be entered without clicking.
            this.fno.Focus();
        }
    }
}
