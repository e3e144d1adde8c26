/*
 * User control that lists rooms and hand cards with their detail grids. The constructor wires the
 * view model to this control's text boxes and focus callbacks, and loads the shortcut keys for the
 * store. On load it focuses the room box or the hand-card box according to the operation mode, and
 * it hooks F1 on the host window so that key triggers payment. It also restores the column layout
 * of both grids from XML files in the application folder and writes each layout back when mouse
 * capture inside that grid changes. Clicking a detail row recomputes which bind and change buttons
 * the view model shows.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomListUserControl : BaseUserControl
    {
        RoomListUserControlViewModel vm;
        /// <summary>
        /// Shortcut keys of type 预约收银, loaded in the constructor.
        /// </summary>
        List<t_shortcutkeyDto> shortCutList;
        /// <summary>
        /// Column layout helpers for the room grid and the hand grid. They are created in Loaded,
        /// so the capture-changed handlers depend on Loaded having run first.
        /// </summary>
        DataGridColumnHelper roomdataGridColumnHelper;
        DataGridColumnHelper handdataGridColumnHelper;
        /// <summary>
        /// Paths of the XML files that hold each grid's columns, for example BaseDirectory + "room"
        /// + "RoomListUserControl" + ".xml".
        /// </summary>
        string roominstallPath;
        string handinstallPath;
        public RoomListUserControl(Window ownerWindow)
        {
            InitializeComponent();
            DataContext = vm = new RoomListUserControlViewModel();
            // The view model gets the host window as its owner and the hand-card text box. It
            // calls HandCardSelect or RoomSelect back when it wants the focus moved.
            vm.OwnerWindow = ownerWindow;
            vm.Searchtextbox = handTextBox;
            vm.HandcardTextAtion = new Action(HandCardSelect);
            vm.RoomTextAction = new Action(RoomSelect);
            ComBusinessLayer.IBaseBusiness.IShortCutKeyBusiness shortCutKeyBusiness = new ComBusinessLayer.BaseBusiness.ShortCutKeyBusiness();
            // The list for the current store, keyed by CommBusiness.SID, is asked for first. If
            // that returns null or an empty list, the call is repeated with 0 in place of SID.
            shortCutList = shortCutKeyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.预约收银, CommBusiness.SID);
            if (shortCutList == null || shortCutList.Count <= 0)
            {
                shortCutList = shortCutKeyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.预约收银, 0);
            }
        }

        /// <summary>
        /// Passes the checkbox state to the room-detail check handler. The state is a nullable
        /// bool, so a three-state box can pass null.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            vm.CheckedRoomDetailCommand(cb.IsChecked);
        }

        /// <summary>
        /// Same as CheckBox_Click, but it goes to the service check handler.
        /// </summary>
        private void ServiceCheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            vm.CheckedServiceCommand(cb.IsChecked);
        }
        /// <summary>
        /// 切换房间单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roomdetail_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The view model first sets the button visibility for the selected detail. The
            // branches below then override single flags.
            vm.ButtonVisibility(vm.SelectRoomDetails);
            // When the mode is not "2" and both a room and a detail are selected, the room path
            // runs. Otherwise the hand-card path runs.
            if (CommBusiness.OperationMode != "2" && vm.SelectRoom != null && vm.SelectRoomDetails != null)
            {
                // In mode "0" with chescardflag 0, the BDCW flag shows when the detail has no
                // bedid, and the GHCW flag shows when it has one.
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
                    // In other modes with chescardflag 0, handcardid picks BDSP or GHSP in the
                    // same way. Any other chescardflag hides both.
                    if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                    {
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
                    }
                    else
                    {
                        vm.BDSPVisibility = Visibility.Collapsed;
                        vm.GHSPVisibility = Visibility.Collapsed;
                    }

                    // PayStatus 1 overrides the choices above and hides all four bind and change
                    // flags.
                    if (vm.SelectRoomDetails.PayStatus == 1)
                    {
                        vm.BDSPVisibility = Visibility.Collapsed;
                        vm.GHSPVisibility = Visibility.Collapsed;
                        vm.BDCWVisibility = Visibility.Collapsed;
                        vm.GHCWVisibility = Visibility.Collapsed;
                    }
                }
                // tsflag 0 hides GSJ. Any other value leaves that flag as the view model set it.
                if (vm.SelectRoomDetails.tsflag == 0)
                {
                    vm.GSJVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                // This is the hand-card path, which runs in mode "2" or when no room or detail is
                // selected. It needs a selected hand card and a detail; handcardid picks BDSP or
                // GHSP, and PayStatus 1 hides all four flags.
                if (vm.SelectHandCard != null && vm.SelectRoomDetails != null)
                {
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
                        vm.BDSPVisibility = Visibility.Collapsed;
                        vm.GHSPVisibility = Visibility.Collapsed;
                        vm.BDCWVisibility = Visibility.Collapsed;
                        vm.GHCWVisibility = Visibility.Collapsed;
                    }
                }
            }
        }
        /// <summary>
        /// 加载窗体时获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The file names use the runtime type name under the application base directory.
            roominstallPath = AppDomain.CurrentDomain.BaseDirectory + "room" + this.GetType().Name + ".xml";
            handinstallPath = AppDomain.CurrentDomain.BaseDirectory + "hand" + this.GetType().Name + ".xml";

            // Mode "2" starts the cursor in the hand-card box. Any other mode starts it in the
            // room box.
            if (CommBusiness.OperationMode != "2")
            {
                room.Focus();
                room.SelectAll();
            }
            else
            {
                handTextBox.Focus();
                handTextBox.SelectAll();
            }
            Window win = Window.GetWindow(this);
            // Removing the handler before adding it keeps a single F1 handler when Loaded fires
            // again, for example after the control is re-added to the visual tree.
            win.PreviewKeyUp -= new KeyEventHandler(HandleKeyPress);
            win.PreviewKeyUp += new KeyEventHandler(HandleKeyPress);
            this.Background = new SolidColorBrush(Colors.White);

            //工单列设置
            roomdataGridColumnHelper = new DataGridColumnHelper(roomdetail, roominstallPath);
            // Each helper is bound to its grid and file path, and then reads that file.
            roomdataGridColumnHelper.readXML(roominstallPath);
            handdataGridColumnHelper = new DataGridColumnHelper(handdetail, handinstallPath);
            handdataGridColumnHelper.readXML(handinstallPath);
        }

        /// <summary>
        /// Saves the room grid's columns to its XML file whenever mouse capture inside the grid
        /// changes, such as when a column drag or resize begins or ends.
        /// </summary>
        private void DatagridDetail_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            roomdataGridColumnHelper.writeXML(roominstallPath);
        }

        /// <summary>
        /// Hand grid counterpart of the room grid save.
        /// </summary>
        private void handdetail_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            handdataGridColumnHelper.writeXML(handinstallPath);
        }

        /// <summary>
        /// F1 runs the view model's pay command, but only while CommBusiness.currentWindow is 1.
        /// </summary>
        private void HandleKeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                if (CommBusiness.currentWindow == 1)
                {
                    vm.ActionPayCommand();
                }
            }

        }


        /// <summary>
        /// 手牌单选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HanddetailClick(object sender, RoutedEventArgs e)
        {
            // Without a selected row there is nothing to sync.
            if (handdetail.SelectedItem == null)
            {
                return;
            }
            RoomDetailsDto roomDetailDto = handdetail.SelectedItem as RoomDetailsDto;
            // When the selected row has a billid and setmealflag 1, each detail of the selected
            // hand card whose setmealbillid equals that billid takes the clicked checkbox's state,
            // so the linked rows are checked or cleared together.
            if (!string.IsNullOrWhiteSpace(roomDetailDto.billid) && roomDetailDto.setmealflag == 1)
            {
                foreach (RoomDetailsDto r in vm.SelectHandCard.RoomDetailsList)
                {
                    if (r.setmealbillid == roomDetailDto.billid)
                    {
                        r.IsSelected = (sender as CheckBox).IsChecked.Value;
                    }

                }

            }

        }
        /// <summary>
        /// 房间单选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roomdetailClick(object sender, RoutedEventArgs e)
        {
            if (roomdetail.SelectedItem == null)
            {
                return;
            }
            RoomDetailsDto roomDetailDto = roomdetail.SelectedItem as RoomDetailsDto;
            // Same linked-row sync as HanddetailClick, applied to the selected room's details.
            if (!string.IsNullOrWhiteSpace(roomDetailDto.billid) && roomDetailDto.setmealflag == 1)
            {
                foreach (RoomDetailsDto r in vm.SelectRoom.RoomDetailsList)
                {
                    if (r.setmealbillid == roomDetailDto.billid)
                    {
                        r.IsSelected = (sender as CheckBox).IsChecked.Value;
                    }

                }

            }
        }

        /// <summary>
        /// 选择手牌单选按钮焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs through the application dispatcher, so the focus change and the selection
            // happen on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                handTextBox.Focus();
                handTextBox.SelectAll();
            });
        }
        /// <summary>
        /// 选择手牌达到焦点
        /// </summary>
        public void HandCardSelect()
        {
            // Called back by the view model through HandcardTextAtion. Dispatcher.Invoke lets it
            // be called from a non-UI thread, and it waits until the hand-card box has focus and
            // its text is selected.
            Application.Current.Dispatcher.Invoke(() =>
            {
                handTextBox.Focus();
                handTextBox.SelectAll();
            });
        }
        /// <summary>
        /// Room counterpart of HandCardSelect, hooked up as RoomTextAction.
        /// </summary>
        public void RoomSelect()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                room.Focus();
                room.SelectAll();
            });
        }

        /// <summary>
        /// Headers are 1-based: the row at index 0 shows 1, and the row at index 4 shows 5.
        /// </summary>
        private void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // 设置每行的Header为行号
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
