/*
 * Transfer dialog built either from a room list and selected room or from a hand card list and
 * selected hand card. Each form also takes an option number, which the view model keeps as
 * _option. Checkbox clicks pass their checked state to the view model's room or hand detail
 * commands. Clicking a room detail line spreads its selection across every line of the same suite
 * bill. It then shows or hides the return-room or return-hand switch, depending on whether every
 * line is now selected.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomTransferView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTransferView : StyleCommon.BaseControls.BaseWindow
    {
        private RoomTransferViewModel vm;
        public RoomTransferView(ObservableCollection<t_room_infoDto> roomList, t_room_infoDto selectroom,int option)
        {
            InitializeComponent();
            DataContext = vm = new RoomTransferViewModel(roomList,selectroom, option);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
        }
        public RoomTransferView(ObservableCollection<t_handcard_infoDto> handList, t_handcard_infoDto selecthand, int option)
        {
            InitializeComponent();
            DataContext = vm =new RoomTransferViewModel(handList, selecthand, option);
            vm._OkcloseAction = OkClose;
            vm._closeAction = Close;
        }
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var check = sender as CheckBox;
            // IsChecked is passed as a nullable bool, so a three-state box can pass null.
            vm.CheckedRoomDetailCommand(check.IsChecked);

        }

        /// <summary>
        /// Acts on the list's selected row, not on the row that owns the clicked checkbox. With no
        /// selected row, nothing changes.
        /// </summary>
        private void roomdetailClick(object sender, RoutedEventArgs e)
        {
            // 变更房台里的总开关
            if (roomdetail.SelectedItem == null)
            {
                return;
            }
            var thisitem = roomdetail.SelectedItem as RoomDetailsDto;
            if (!string.IsNullOrWhiteSpace(thisitem.billid))
            {
                // For a suite line, every detail whose setmealbillid equals this line's billid
                // takes the checkbox's state. For example, checking a line with billid B7 sets
                // IsSelected on each line whose setmealbillid is B7.
                if (thisitem.setmealflag == 1)//是套房
                {
                    foreach (var item in vm.SelectRoom.RoomDetailsList)
                    {
                        if (item.setmealbillid == thisitem.billid)
                        {
                            item.IsSelected = (sender as CheckBox).IsChecked.Value;
                        }

                    }

                }

            }
            // If some lines are unselected (for example, 2 of 3), option 0 hides and clears the
            // return-room switch, and any other option hides and clears the return-hand switch. If
            // every line is selected, option 0 shows and sets return-room, and any other option
            // shows and sets return-hand. An empty list counts as all selected, because 0 equals
            // 0.
            int count = vm.SelectRoom.RoomDetailsList.Where(i=>i.IsSelected).Count();
            if (count != vm.SelectRoom.RoomDetailsList.Count)
            {
                if (vm._option == 0)
                {
                    vm.IsReturnRoomVisibility = Visibility.Collapsed;
                    vm.IsReturnRoom = false;
                }
                else
                {
                    vm.IsReturnHandVisibility = Visibility.Collapsed;
                    vm.IsReturnHand = false;
                }
            }
            else
            {
                if (vm._option == 0)
                {
                    vm.IsReturnRoomVisibility = Visibility.Visible;
                    vm.IsReturnRoom = true;
                }
                else
                {
                    vm.IsReturnHandVisibility = Visibility.Visible;
                    vm.IsReturnHand = true;
                }
            }
        }

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            var check = sender as CheckBox;
            // Hand card counterpart of CheckBox_Click, forwarding the checked state to the hand
            // detail command.
            vm.CheckedHandDetailCommand(check.IsChecked);
        }
    }
}
