/*
 * Drives the transfer dialog, which moves the charges of a source room or hand card onto another
 * room or hand card. One constructor takes a source room and the other a source hand card. The
 * option argument chooses the target kind: 0 shows the room picker and 1 the hand card picker.
 * Typing a name refilters the target list from an unfiltered source list while the dropdown is
 * open, and auto-selects a single exact match. Clearing the text restores the full list. Choosing
 * a target closes the dropdown and writes its name back into the text. The check handlers flip
 * IsSelected on every detail line and toggle the return option. OK only checks that a target has
 * been chosen for the current option and then closes through _OkcloseAction; it transfers nothing
 * itself.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using ComBusinessLayer.WebApiBusiness;
using Models.WebApiDto;
using VelmeVel.View.RoomManageFolder;
using SeviceLayer;
using System.Collections.ObjectModel;
using System.Linq;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IBaseBusiness;
using System.Windows.Input;
using System.Windows.Controls;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 转账VIEWMODEL
    /// </summary>
    public class RoomTransferViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by the hand card constructor, to load every hand card for the initial target
        /// list.
        /// </summary>
        IHandBusiness handBusiness = new HandBusiness();

        #region  属性
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsOpen
        {
            // Open state of the room dropdown; the NewRoomName setter also reads it to decide
            // whether typed text refilters the list.
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }
        private bool m_IsOpen;
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsHandOpen
        {
            // Open state of the hand card dropdown; NewHandName reads it the same way IsOpen is
            // read for rooms.
            get { return m_IsHandOpen; }
            set
            {
                m_IsHandOpen = value;
                RaisePropertyChanged("IsHandOpen");
            }
        }
        private bool m_IsHandOpen;

        /// <summary>
        /// 输入名称
        /// </summary>
        public string NewRoomName
        {
            get
            {
                return m_NewRoomName;
            }

            set
            {
                m_NewRoomName = value;

                // Filtering runs only while the dropdown is open, so writing the name of a room
                // just picked, which happens with the dropdown closed, does not rebuild the list.
                if (!string.IsNullOrWhiteSpace(m_NewRoomName) && IsOpen)
                {
                    // The list is rebuilt from sourseRoomList on every change, so filters never
                    // stack; the match is a case-sensitive substring of the room name.
                    this.RoomList = new ObservableCollection<t_room_infoDto>(sourseRoomList.Where(i => i.name.Contains(value)));
                    // A room is picked automatically only when exactly one room matches and its
                    // name equals the text; e.g. "A1" with rooms "A1" and "A10" matches two and
                    // picks nothing, while "A10" matches one and picks it.
                    if (this.RoomList != null && this.RoomList.Count == 1 && this.RoomList.Any(i => i.name == value))
                    {
                        // This sets IsOpen to false and writes the name back into this setter;
                        // with the dropdown closed and the text non-blank neither branch runs
                        // again, so the recursion stops there.
                        SelectNewRoom = this.RoomList.FirstOrDefault();
                    }
                }
                else if (string.IsNullOrWhiteSpace(m_NewRoomName))
                {
                    // Clearing the text shows every candidate room again, opens the dropdown and
                    // drops the chosen room.
                    this.RoomList = new ObservableCollection<t_room_infoDto>(sourseRoomList);
                    IsOpen = true;
                    this.SelectNewRoom = null;
                }
                RaisePropertyChanged("NewRoomName");
            }
        }
        private string m_NewRoomName;

        /// <summary>
        /// 输入名称
        /// </summary>
        public string NewHandName
        {
            get
            {
                return m_NewHandName;
            }

            set
            {
                m_NewHandName = value;
                if (!string.IsNullOrWhiteSpace(m_NewHandName) && IsHandOpen)
                {
                    // Same substring rebuild as for rooms, matched on handcardno and drawn from
                    // soursehandList.
                    this.HandList = new ObservableCollection<t_handcard_infoDto>(soursehandList.Where(i => i.handcardno.Contains(value)));
                    // A hand card is picked automatically only on a single match whose number
                    // equals the text exactly.
                    if (this.HandList != null && this.HandList.Count == 1 && this.HandList.Any(i => i.handcardno == value))
                    {
                        SelectNewHand = this.HandList.FirstOrDefault();
                    }
                }
                else if (string.IsNullOrWhiteSpace(m_NewHandName))
                {
                    // Clearing the text restores the full candidate list from soursehandList,
                    // opens the dropdown and clears the chosen card.
                    this.HandList = new ObservableCollection<t_handcard_infoDto>(soursehandList);
                    IsHandOpen = true;
                    this.SelectNewHand = null;
                }
                RaisePropertyChanged("NewHandName");
            }
        }
        private string m_NewHandName;

        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged("RoomList");
            }
        }
        private ObservableCollection<t_room_infoDto> m_RoomList;

        /// <summary>
        /// 房间明细列表
        /// </summary>
        public ObservableCollection<RoomDetailsDto> RoomDetailsList
        {
            get { return m_RoomDetailsList; }
            set
            {
                m_RoomDetailsList = value;
                RaisePropertyChanged("RoomDetailsList");
            }
        }
        private ObservableCollection<RoomDetailsDto> m_RoomDetailsList;

        /// <summary>
        /// 选择房间
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get { return m_SelectRoom; }
            set
            {
                m_SelectRoom = value;
                RaisePropertyChanged("SelectRoom");
            }
        }
        private t_room_infoDto m_SelectRoom;

        /// <summary>
        /// 手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandList
        {
            get { return m_HandList; }
            set
            {
                m_HandList = value;
                RaisePropertyChanged("HandList");
            }
        }
        private ObservableCollection<t_handcard_infoDto> m_HandList;

        /// <summary>
        /// 选择手牌
        /// </summary>
        public t_handcard_infoDto SelectHand
        {
            get { return m_SelectHand; }
            set
            {
                m_SelectHand = value;
                RaisePropertyChanged("SelectHand");
            }
        }
        private t_handcard_infoDto m_SelectHand;



        /// <summary>
        /// 选择新房间
        /// </summary>
        public t_room_infoDto SelectNewRoom
        {
            get
            {
                return m_SelectNewRoom;
            }

            set
            {
                m_SelectNewRoom = value;
                // A null value only clears the choice and leaves the typed name as it is.
                if (value != null)
                {
                    // The dropdown closes before the name is written, so the NewRoomName setter
                    // skips filtering for a name that has just been chosen.
                    IsOpen = false;
                    NewRoomName = value.name;
                }
                RaisePropertyChanged("SelectNewRoom");
            }
        }
        private t_room_infoDto m_SelectNewRoom;
        /// <summary>
        /// 选择新手牌
        /// </summary>
        public t_handcard_infoDto SelectNewHand
        {
            get
            {
                return m_SelectNewHand;
            }

            set
            {
                m_SelectNewHand = value;
                if (value != null)
                {
                    // Closing the hand dropdown first has the same purpose: NewHandName then
                    // leaves the list alone.
                    IsHandOpen = false;
                    NewHandName = value.handcardno;
                }
                RaisePropertyChanged("SelectNewHand");
            }
        }
        private t_handcard_infoDto m_SelectNewHand;


        /// <summary>
        /// 归房账。
        /// </summary>
        public bool IsReturnRoom
        {
            get { return m_IsReturnRoom; }
            set
            {
                m_IsReturnRoom = value;
                RaisePropertyChanged("IsReturnRoom");
            }
        }

        /// <summary>
        /// Starts true; the room constructor and CheckedRoomDetailCommand can change it.
        /// </summary>
        private bool m_IsReturnRoom = true;

        public bool IsReturnHand
        {
            get { return m_IsReturnHand; }
            set
            {
                m_IsReturnHand = value;
                RaisePropertyChanged("IsReturnHand");
            }
        }

        /// <summary>
        /// Starts true; the room constructor and CheckedHandDetailCommand can change it.
        /// </summary>
        private bool m_IsReturnHand = true;



        /// <summary>
        /// 归房账可见
        /// </summary>
        public Visibility IsReturnRoomVisibility
        {
            get
            {
                return m_IsReturnRoomVisibility;
            }

            set
            {
                m_IsReturnRoomVisibility = value;
                RaisePropertyChanged("IsReturnRoomVisibility");
            }
        }
        private Visibility m_IsReturnRoomVisibility;

        /// <summary>
        /// 归房账可见
        /// </summary>
        public Visibility RetrunVisibitity
        {
            // Only the room constructor sets this; it is collapsed when the source room has
            // pricing entries and visible otherwise.
            get
            {
                return m_RetrunVisibitity;
            }

            set
            {
                m_RetrunVisibitity = value;
                RaisePropertyChanged("RetrunVisibitity");
            }
        }
        private Visibility m_RetrunVisibitity;

        /// <summary>
        /// 归房账可见
        /// </summary>
        public Visibility IsReturnHandVisibility
        {
            get
            {
                return m_IsReturnHandVisibility;
            }

            set
            {
                m_IsReturnHandVisibility = value;
                RaisePropertyChanged("IsReturnHandVisibility");
            }
        }
        private Visibility m_IsReturnHandVisibility;

        /// <summary>
        /// 房间
        /// </summary>
        public Visibility RoomVisibility
        {
            get
            {
                return m_RoomVisibility;
            }

            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
        }
        private Visibility m_RoomVisibility;

        /// <summary>
        /// 手牌
        /// </summary>
        public Visibility HandVisibility
        {
            get
            {
                return m_HandVisibility;
            }

            set
            {
                m_HandVisibility = value;
                RaisePropertyChanged("HandVisibility");
            }
        }
        private Visibility m_HandVisibility;

        #endregion

        /// <summary>
        /// 输入框鼠标单击事件
        /// </summary>
        public ICommand UserTextChangedCommand
        {
            get
            {
                // Opens the dropdown that matches _option when the text box is clicked.
                return new RelayCommand(ActionUserTextChangedCommand);
            }
        }

        public ICommand UserTextChanged1Command
        {
            get
            {
                // Receives the control as an object and acts only when it is a TextBox.
                return new RelayCommand<object>(ActionUserTextChanged1Command);
            }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }


        /// <summary>
        /// 来源列表
        /// </summary>
        private ObservableCollection<t_room_infoDto> sourseRoomList;

        /// <summary>
        /// Unfiltered hand card candidates that NewHandName filters from; only the hand card
        /// constructor fills it.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> soursehandList;

        /// <summary>
        /// Target kind: 0 means room, 1 means hand card; any other value sets no title or
        /// visibilities, and OK then checks no target.
        /// </summary>
        public int _option;
        /// <summary>
        /// 构造
        /// </summary>
        public RoomTransferViewModel(ObservableCollection<t_room_infoDto> roomList, t_room_infoDto selectroom,int option)
        {
            SelectRoom = selectroom;
            // Shares the source room's detail collection rather than copying it, so ticking lines
            // here changes the room's own items.
            RoomDetailsList = selectroom.RoomDetailsList;
            // RoomList and sourseRoomList come from separate calls and are separate collections,
            // so filtering RoomList never alters the source list; both exclude the source room.
            this.RoomList = roomList.Where(i => i.roomid != selectroom.roomid)?.ToObservableCollection();
            sourseRoomList = roomList.Where(i => i.roomid != selectroom.roomid)?.ToObservableCollection();
            _option = option;//转账类型
            if (option == 0)
            {
                WinTitle = LangHelper.GetXmlLocalizedString(Constants.Main_RoomTransfer, "");
                RoomVisibility = System.Windows.Visibility.Visible;
                HandVisibility = System.Windows.Visibility.Collapsed;
                IsReturnHandVisibility = System.Windows.Visibility.Collapsed;
                IsReturnRoomVisibility = System.Windows.Visibility.Visible;
            }
            else if (option == 1)
            {
                WinTitle = "手牌转账";
                RoomVisibility = System.Windows.Visibility.Collapsed;
                HandVisibility = System.Windows.Visibility.Visible;
                IsReturnHandVisibility = System.Windows.Visibility.Visible;
                IsReturnRoomVisibility = System.Windows.Visibility.Collapsed;
            }
            // A source room with pricing entries hides the return option and starts both return
            // flags as false; a room without them shows the option with both flags true.
            if (selectroom.pricinglist != null && selectroom.pricinglist.Count > 0)
            {
                RetrunVisibitity = System.Windows.Visibility.Collapsed;
                IsReturnHand = false;
                IsReturnRoom = false;
            }
            else
            {
                RetrunVisibitity = System.Windows.Visibility.Visible;
                IsReturnHand = true;
                IsReturnRoom = true;
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public RoomTransferViewModel(ObservableCollection<t_handcard_infoDto> handList, t_handcard_infoDto selecthand,int option)
        {
            SelectHand = selecthand;
            RoomDetailsList = selecthand.RoomDetailsList;
            // The first target list comes from GetHandList, while later filtering and clearing
            // draw from soursehandList, which is built from the handList argument instead.
            var allhandlist = handBusiness.GetHandList("","","");
            this.HandList = allhandlist.Where(i => i.handcardid != selecthand.handcardid)?.ToObservableCollection();
            soursehandList = handList.Where(i => i.handcardid != selecthand.handcardid)?.ToObservableCollection();
            _option = option;
            if (option == 0)
            {
                WinTitle = LangHelper.GetXmlLocalizedString(Constants.Main_RoomTransfer, "");
                RoomVisibility = System.Windows.Visibility.Visible;
                HandVisibility = System.Windows.Visibility.Collapsed;
                IsReturnHandVisibility = System.Windows.Visibility.Collapsed;
                IsReturnRoomVisibility = System.Windows.Visibility.Visible;
            }
            else if (option == 1)
            {
                WinTitle = "手牌转账";
                RoomVisibility = System.Windows.Visibility.Collapsed;
                HandVisibility = System.Windows.Visibility.Visible;
                IsReturnHandVisibility = System.Windows.Visibility.Visible;
                IsReturnRoomVisibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 对房间明细的单选处理。
        /// </summary>
        /// <param name="isCheck"></param>
        public void CheckedRoomDetailCommand(bool? isCheck)
        {
            // Without a source room nothing changes, including the return option.
            if (SelectRoom == null)
                return;
            // Walks SelectRoom.RoomDetailsList, which for a room source is the same collection
            // bound as RoomDetailsList.
            foreach (var item in SelectRoom.RoomDetailsList)
            {
                // A null isCheck, the indeterminate state, leaves every line untouched, but the
                // else branch below still hides and clears the return option.
                if (isCheck != null)
                    item.IsSelected = (bool)isCheck;
            }
            if (isCheck == true)
            {
                IsReturnRoom = true;
                IsReturnRoomVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                IsReturnRoom = false;
                IsReturnRoomVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 对房间明细的单选处理。
        /// </summary>
        /// <param name="isCheck"></param>
        public void CheckedHandDetailCommand(bool? isCheck)
        {
            if (SelectHand == null)
                return;
            // Same all-lines toggle for a hand card source; a null isCheck leaves lines alone and
            // falls into the hiding branch.
            foreach (var item in SelectHand.RoomDetailsList)
            {
                if (isCheck != null)
                    item.IsSelected = (bool)isCheck;
            }
            if (isCheck == true)
            {
                IsReturnHand = true;
                IsReturnHandVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                IsReturnHand = false;
                IsReturnHandVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        private void ActionOkCommand()
        {
            //判断是否选择房间
            if (SelectNewRoom == null && _option == 0)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg, ""));
                return;
            }
            // With option 1 a target hand card is required; the room check above applies only with
            // option 0.
            if (SelectNewHand == null && _option == 1)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            // Reached once the target for the current option is set; the other kind of target is
            // not checked.
            this._OkcloseAction();
        }

        /// <summary>
        /// 输入框鼠标单击触发
        /// </summary>
        private void ActionUserTextChangedCommand()
        {
            // Any _option other than 0 opens the hand card dropdown.
            if (_option == 0)
            {
                IsOpen = true;
            }
            else
                IsHandOpen = true;
        }

        private void ActionUserTextChanged1Command(object obj)
        {
            if (obj is TextBox)
            {
                // BeginInvoke at ContextIdle runs SelectAll after higher-priority dispatcher work,
                // including input handling, has finished, so the same click's caret placement does
                // not replace the selection.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    (obj as TextBox).SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
    }
}
