/*
 * A product-delivery window for a set of detail rows labelled by room, bed and hand card number.
 * The constructor builds the view model and wires OkClose, Close and the owner window. vm.Load is
 * held back until the Loaded event, so it runs only after that wiring is complete and the window
 * is shown.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models;
using Models.DtoModels;
using Newtonsoft.Json;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 商品交付菜单
    /// </summary>
    public partial class RoomDeliveryProductView : BaseWindow
    {
        RoomDeliveryProductViewModel vm;
        public RoomDeliveryProductView(List<RoomDetailsDto> roomDetailsDtos, string roomname, string bedname, string handcardno)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomDeliveryProductViewModel(roomDetailsDtos, roomname, bedname, handcardno);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
            vm.OwnerWindow = this;
        }
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            vm.Load();
        }
    }
}
