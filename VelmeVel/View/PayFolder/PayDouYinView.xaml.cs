/*
 * Code-behind for a group-purchase payment window. The purchase type, sale master, room lines and
 * total go to PayDouYinViewModel, and the fno box gets focus when the window loads.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// PayDouYinView.xaml 的交互逻辑
    /// </summary>
    public partial class PayDouYinView : BaseWindow
    {
        private PayDouYinViewModel vm;
        public PayDouYinView(EnumTuanGoType type, t_sale_masterDto saleMasterDto, ObservableCollection<RoomDetailsDto> roomDetailsList, decimal totalAmount)
        {
            InitializeComponent();
            // The view model receives the room list collection itself, not a copy made here.
            this.DataContext = this.vm = new PayDouYinViewModel(type, saleMasterDto, roomDetailsList, totalAmount);
            this.vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses fno so a scanned or typed code lands there without a click.
            this.fno.Focus();
        }
    }
}
