/*
 * Hosts a RoomUpdateBedViewModel given a bed id, a bed name and the caller's bed collection
 * instance, and binds it as data context. The window then passes it OkClose, Close and itself, so
 * these stay unset while its constructor runs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using StyleCommon.BaseControls;
using Models.DtoModels;
using VelmeVel.ViewModel.RoomManageFolder;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomUpdateBedView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomUpdateBedView : BaseWindow
    {
        private RoomUpdateBedViewModel vm;
        public RoomUpdateBedView(string bedid, string bedname,ObservableCollection<t_room_bedDto> bedDtos)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomUpdateBedViewModel(bedid, bedname, bedDtos);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
       
    }
}
