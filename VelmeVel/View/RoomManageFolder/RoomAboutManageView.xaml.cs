/*
 * A dialog that takes a room list and a tab index string and passes both straight to its view
 * model, which becomes the DataContext. The window gives the view model its own Close and OkClose
 * methods and a reference to itself, so the view model decides how and when the dialog ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAboutManageView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAboutManageView :StyleCommon.BaseControls.BaseWindow
    {
        ViewModel.RoomManageFolder.RoomAboutManageViewModel vm;
        public RoomAboutManageView(System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_room_infoDto> roomList, string selectTabIndex)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.RoomManageFolder.RoomAboutManageViewModel(roomList, selectTabIndex);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
