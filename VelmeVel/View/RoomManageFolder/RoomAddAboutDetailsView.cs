/*
 * Code-behind for a booking detail window. The selected tab index, booking master, detail line and
 * guest flag go to RoomAddAboutDetailsViewModel. The view model closes the window through the
 * Close or OkClose callbacks.
 */
namespace VelmeVel.View.RoomManageFolder
{
    using System.Windows.Controls;
    using VelmeVel.ViewModel.RoomManageFolder;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// RoomAddAboutDetailsView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddAboutDetailsView : BaseWindow
    {
        private RoomAddAboutDetailsViewModel vm;
        public RoomAddAboutDetailsView(int selectIndex, t_about_masterDto aboutMaster, t_about_detailDto detailDto, bool isguest)
        {
            InitializeComponent();

            // selectIndex passes straight to the view model; this class does not use it itself.
            this.DataContext = this.vm = new RoomAddAboutDetailsViewModel(selectIndex, aboutMaster, detailDto, isguest);

            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            // The window is given to the view model as owner, for example so it can parent its own
            // dialogs.
            vm.OwnerWindow = this;
        }

        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
