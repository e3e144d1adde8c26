/*
 * Opens a hand-card window over a RoomOpenHandViewModel that gets a plain Close and OkClose as its
 * exits; no OwnerWindow is set here. Once the window loads, focus goes to NewHandcard.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using StyleCommon.BaseControls;
using System.Windows;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomOpenHandView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomOpenHandView : BaseWindow
    {
        private RoomOpenHandViewModel vm;

        public RoomOpenHandView()
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomOpenHandViewModel();
            this.vm._OkcloseAction = base.OkClose;
            this.vm._closeAction = this.Close;
            this.Loaded += RoomOpenHandView_Loaded;
        }

        /// <summary>
        /// Focus is set here, after the visual tree exists, instead of in the constructor.
        /// </summary>
        private void RoomOpenHandView_Loaded(object sender, RoutedEventArgs e)
        {
            this.NewHandcard.Focus();
        }
    }
}
