/*
 * Hosts a PayGiftCertificateViewModel built from the room details collection and the total amount,
 * binds it as data context, and moves focus to the fno field once loaded.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Models.DtoModels;
using StyleCommon.BaseControls;
using VelmeVel.ViewModel.PayFolder;
namespace VelmeVel.View.PayFolder
{
    /// <summary>
    /// PayGiftCertificateView.xaml 的交互逻辑
    /// </summary>
    public partial class PayGiftCertificateView : BaseWindow
    {
        private PayGiftCertificateViewModel vm;
        public PayGiftCertificateView(ObservableCollection<RoomDetailsDto> roomDetailsList, decimal totalAmount)
        {
            InitializeComponent();
            this.DataContext = vm = new PayGiftCertificateViewModel(roomDetailsList, totalAmount);
            // These delegates are assigned only after the view model is constructed, so its
            // constructor cannot call them.
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.fno.Focus();
        }
    }
}
