/*
 * Window wrapping a RoomDownClockViewModel built from the selected room detail. The view model
 * gets this window as its owner, and the window's Close and OkClose methods as the two ways to end
 * it.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomDownClockView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomDownClockView : BaseWindow
    {
        RoomDownClockViewModel vm;
        public RoomDownClockView(RoomDetailsDto selectroomDetailsDto)
        {
            InitializeComponent();
            DataContext = vm = new RoomDownClockViewModel(selectroomDetailsDto);
            vm._closeAction = new Action(this.Close);
            vm._OkcloseAction = new Action(this.OkClose);
            vm.OwnerWindow = this;
        }



    }
}
