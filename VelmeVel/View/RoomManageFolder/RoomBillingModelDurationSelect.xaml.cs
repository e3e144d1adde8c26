/*
 * A window listing room pricing plans. The parameterless constructor creates the view model, makes
 * it the DataContext and gives it the window and both close callbacks. The list overload depends
 * on that setup.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models;
using Models.DtoModels;
using Models.WebApiDto;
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
    /// 房间方案列表
    /// </summary>
    public partial class RoomBillingModelDurationSelectView : StyleCommon.BaseControls.BaseWindow
    {
        ViewModel.RoomManageFolder.RoomBillingModelDurationSelectViewModel vm;
        public RoomBillingModelDurationSelectView()
        {
            InitializeComponent();
            vm = new ViewModel.RoomManageFolder.RoomBillingModelDurationSelectViewModel();
            base.DataContext = vm;
            vm.OwnerWindow = this;
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
        }
        /// <summary>
        /// Chaining to this() makes sure vm exists before the given list and
        /// vm.PricingRoomAmtDtoList are passed to BaseHelper.ToObservableCollection.
        /// </summary>
        public RoomBillingModelDurationSelectView(List<PricingRoomAmtDto> list) : this()
        {
            BaseHelper.ToObservableCollection(list, vm.PricingRoomAmtDtoList);
        }
    }
}
