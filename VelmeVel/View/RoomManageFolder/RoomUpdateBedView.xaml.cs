/*
 * Bed change dialog that gives its view model the current bed id and name plus a collection of
 * beds. The view model can then close the window through OkClose or Close.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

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
            DataContext = vm = new RoomUpdateBedViewModel(bedid, bedname, bedDtos);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
    }
}
