/*
 * A user control that shows a room list beside a technician panel and keeps both driven by one
 * RoomListUserControlViewModel. The constructor wires the view model to the window, its search
 * boxes and focus callbacks, loads R-type shortcut keys, and links a shared technician view model
 * back to the room view model. On Loaded it focuses the room box, hooks F1 on the host window, and
 * restores the widths of the two grids' columns from XML files beside the executable. Changes in
 * mouse capture write those widths back. Mouse-up and checkbox handlers adjust button visibility
 * and set-meal selection.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Models.DtoModels;
using StyleCommon.BaseControls;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAndTechnicianView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAndTechnicianView : BaseUserControl
    {
        RoomListUserControlViewModel vm;
        List<Models.DtoModels.t_shortcutkeyDto> shortCutList;
        DataGridColumnHelper roomdataGridColumnHelper;
        DataGridColumnHelper handdataGridColumnHelper;
        string roominstallPath;
        string handinstallPath;
        public RoomAndTechnicianView(Window ownerWindow)
        {
            InitializeComponent();
            this.DataContext = vm = new RoomListUserControlViewModel();
            // In the designer the constructor stops here, so the shortcut lookup and the view
            // model wiring never run at design time.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            vm.OwnerWindow = ownerWindow;
            vm.Searchtextbox = handTextBox;
            vm.HandcardTextAtion = HandCardSelect;
            vm.RoomTextAction=RoomSelect;
            IShortCutKeyBusiness shortCutKeyBusiness = new ShortCutKeyBusiness();
            // The store's own keys are read for CommBusiness.SID. When that gives null or an empty
            // list, the keys stored under id 0 are read instead.
            shortCutList = shortCutKeyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.R, CommBusiness.SID, false);
            if (shortCutList == null || shortCutList.Count <= 0)
            {
                shortCutList = shortCutKeyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.R, 0, false);
            }
            // One technician view model instance serves as the DataContext of both technician
            // panels, so they always show the same state.
            this.techician.DataContext = vm.tvm = new ViewModel.TechnicianManageFolder.TechnicianManageUserControlViewModel(); 
            this.techicianright.DataContext = vm.tvm;
            vm.InitWindowSize();
            vm.tvm.roomListUserControlViewModel = vm;
            Loaded += BaseUserControl_Loaded;
        }

        /// <summary>
        /// box.IsChecked is a nullable bool, so a three-state checkbox can pass null to the view
        /// model.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            vm.CheckedRoomDetailCommand(box.IsChecked);
        }
        private void ServiceCheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            vm.CheckedServiceCommand(box.IsChecked);
        }

        /// <summary>
        /// vm.ButtonVisibility sets the defaults first, and the branches below then override single
        /// buttons. When the mode is not "2" and both a room and a detail row are selected, the
        /// room path runs. Mode "0" with chescardflag 0 switches the BDCW/GHCW pair by bedid. Any
        /// other mode switches the BDSP/GHSP pair by handcardid and hides all four when PayStatus
        /// is 1.
        /// </summary>
        private void roomdetail_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            vm.ButtonVisibility(vm.SelectRoomDetails);
            if (CommBusiness.OperationMode != "2" && vm.SelectRoom != null && vm.SelectRoomDetails != null)//散台
            {
                if (CommBusiness.OperationMode == "0" && CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    if (string.IsNullOrWhiteSpace(vm.SelectRoomDetails.bedid))
                    {
                        vm.BDCWVisibility = Visibility.Visible;
                        vm.GHCWVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        vm.BDCWVisibility = Visibility.Collapsed;
                        vm.GHCWVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Example: in mode "1" with an empty handcardid and PayStatus 0, BDSP is shown
                    // and GHSP is hidden.
                    if (string.IsNullOrWhiteSpace(vm.SelectRoomDetails.handcardid))
                    {
                        vm.BDSPVisibility = Visibility.Visible;
                        vm.GHSPVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        vm.BDSPVisibility = Visibility.Collapsed;
                        vm.GHSPVisibility = Visibility.Visible;
                    }
                    if(vm.SelectRoomDetails.PayStatus == 1)
                    {
                        //支付成功就隐藏
                        vm.BDSPVisibility = Visibility.Collapsed;
                        vm.GHSPVisibility = Visibility.Collapsed;
                        vm.BDCWVisibility = Visibility.Collapsed; 
                        vm.GHCWVisibility = Visibility.Collapsed;
                    }
                }

                // Only a tsflag of 0 changes GSJVisibility here. Any other value keeps whatever
                // ButtonVisibility set.
                if(vm.SelectRoomDetails.tsflag == 0)
                {
                    vm.GSJVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                // This path is taken in mode "2", and also in any mode when no room or detail is
                // selected. It needs a selected hand card and a detail row, otherwise the defaults
                // from ButtonVisibility stay.
                if (vm.SelectHandCard == null || vm.SelectRoomDetails == null)
                    return;
                if (string.IsNullOrWhiteSpace(vm.SelectRoomDetails.handcardid))
                {
                    vm.BDSPVisibility = Visibility.Visible;
                    vm.GHSPVisibility = Visibility.Collapsed;
                }
                else
                {
                    vm.BDSPVisibility = Visibility.Collapsed;
                    vm.GHSPVisibility = Visibility.Visible;
                }
                if (vm.SelectRoomDetails.PayStatus == 1)
                {
                    //支付成功就隐藏
                    vm.BDSPVisibility = Visibility.Collapsed;
                    vm.GHSPVisibility = Visibility.Collapsed;
                    vm.BDCWVisibility = Visibility.Collapsed;
                    vm.GHCWVisibility = Visibility.Collapsed;
                }
            }
        }
        private void BaseUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The file name contains the runtime type name, so the room grid reads and writes
            // BaseDirectory + "roomRoomAndTechnicianView.xml" and the hand grid uses a matching
            // "hand" file.
            roominstallPath = AppDomain.CurrentDomain.BaseDirectory + "room"+this.GetType().Name + ".xml";
            handinstallPath = AppDomain.CurrentDomain.BaseDirectory + "hand" + this.GetType().Name + ".xml";
            #region 设置焦点
            this.room.Focus();
            Window window = Window.GetWindow(this);
            // The handler is removed before it is added, so a second Loaded event, for example
            // when the control is re-parented, does not attach F1 twice.
            window.PreviewKeyUp -= HandleKeyPress;
            window.PreviewKeyUp += HandleKeyPress;
            this.Background = new SolidColorBrush(Colors.White);
            #endregion

            #region  窗体栏位宽度
            // The helpers are created only here, so the capture-changed handlers below expect
            // Loaded to have run before any column is dragged.
            roomdataGridColumnHelper = new DataGridColumnHelper(roomdetail, roominstallPath);
            roomdataGridColumnHelper.readXML(roominstallPath);

            handdataGridColumnHelper = new DataGridColumnHelper(handdetail, handinstallPath);
            handdataGridColumnHelper.readXML(handinstallPath);
            #endregion
        }

        /// <summary>
        /// Mouse capture changes when a column resize drag starts or ends, so each resize saves the
        /// current widths.
        /// </summary>
        private void DatagridDetail_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            roomdataGridColumnHelper.writeXML(roominstallPath);
        }
        private void handdetail_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            handdataGridColumnHelper.writeXML(handinstallPath);
        }

        private void HandleKeyPress(object sender, KeyEventArgs e)
        {
            // The handler listens on the whole window, so F1 only acts while
            // CommBusiness.currentWindow is 1.
            if (e.Key == Key.F1 && CommBusiness.currentWindow == 1)
            {
                vm.ActionPayCommand();
            }
        }
        private void HanddetailClick(object sender, RoutedEventArgs e)
        {
            if (handdetail.SelectedItem == null)
                return;
            RoomDetailsDto selctdtos = handdetail.SelectedItem as RoomDetailsDto;
            // A set-meal parent row has setmealflag 1 and a billid. Checking it copies the
            // checkbox state to every row in the hand card's list whose setmealbillid matches. For
            // example, checking parent "B1" selects all rows with setmealbillid "B1".
            if (!string.IsNullOrWhiteSpace(selctdtos.billid) && selctdtos.setmealflag == 1)
            {
                foreach (RoomDetailsDto item in vm.SelectHandCard.RoomDetailsList)
                {
                    if (item.setmealbillid == selctdtos.billid)
                    {
                        // IsChecked.Value assumes a two-state checkbox, where IsChecked is never
                        // null.
                        item.IsSelected = (sender as CheckBox).IsChecked.Value;
                    }
                }
            }
        }

        private void roomdetailClick(object sender, RoutedEventArgs e)
        {
            if (roomdetail.SelectedItem == null)
                return;
            RoomDetailsDto selctdtos = roomdetail.SelectedItem as RoomDetailsDto;
            // The same set-meal propagation as for the hand grid, applied to the selected room's
            // detail list.
            if (!string.IsNullOrWhiteSpace(selctdtos.billid) && selctdtos.setmealflag == 1)
            {
                foreach (RoomDetailsDto item in vm.SelectRoom.RoomDetailsList)
                {
                    if (item.setmealbillid == selctdtos.billid)
                    {
                        item.IsSelected = (sender as CheckBox).IsChecked.Value;
                    }
                }
            }
        }

        private void roomdetail_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            roomdataGridColumnHelper.writeXML(roominstallPath);
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets the header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (sender is System.Windows.Controls.Primitives.Thumb)
            {
                // A drag only takes effect while the new height stays above WindowHeight - 61.
                // With WindowHeight 700, a drag to 639 or below is ignored.
                double newHeight = border.ActualHeight + e.VerticalChange;
                if (newHeight > vm.WindowHeight-61)
                {
                    border.Height = newHeight;
                }
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider can raise ValueChanged while XAML is still loading, before border is
            // assigned.
            if (border != null)
            {
                border.Height = e.NewValue;
            }
        }

        public void HandCardSelect()
        {
            // The work is sent to the UI dispatcher, so the view model may call this callback from
            // another thread. RoomSelect has no such dispatch and must be called on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.handTextBox.Focus();
                this.handTextBox.SelectAll();
            }));
        }

        public void RoomSelect()
        {
            this.room.Focus();
            this.room.SelectAll();
        }
    }
}
