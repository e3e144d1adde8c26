/*
 * Supplies the room list view's bindable state and its command entry points. Property setters
 * store into backing fields and raise change notifications, and two of them also start a room list
 * search. Command properties wrap the class's Action handler methods in MvvmLight RelayCommands. A
 * commandless parameter is passed on as a string, a t_room_infoDto or a t_handcard_infoDto. The
 * predicates at the end test a room against the current multi-room selection in SelectRoom or the
 * current multi-card selection in SelectHandCard.
 */
using AutoMapper;
using VelmeVel.Utility;
using VelmeVel.Update;
using VelmeVel.View.RoomManage;
using VelmeVel.Model;
using VelmeVel.View.HomePage;
using ComBusinessLayer;
using VelmeVel.View.System;
using Newtonsoft.Json;
using log4net;
using SeviceLayer;
using VelmeVel.Utility.Extention;
using Models.DtoModels;
using Models.RequestInfo;
using Models.WebApiDto;
using Models.WinFromApi;
using VelmeVel.View.Product;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VelmeVel.View.Reporting;
using Models.Enum;
using GalaSoft.MvvmLight.Messaging;
using VelmeVel.Utility.Helper;
using System.Windows.Controls;
using StyleCommon;
using VelmeVel.View.Properties;
using GalaSoft.MvvmLight.Command;
using System.Windows.Threading;
using Models.Response;
using System.Windows.Media.Animation;
using StyleCommon.Bootstrap;
using VelmeVel.View.Login;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Selected hand card type filter. Choosing a type refreshes the room list right away,
        /// while clearing it to null only stores and notifies.
        /// </summary>
        public string SelectHandCardTypeId
        {
            get { return m_SelectHandCardTypeId; }
            set
            {
                // The field is written before the search runs, so ActionSearchRoomListCommand
                // reads the new type id.
                m_SelectHandCardTypeId = value;
                if (value != null)
                {
                    // The search runs before RaisePropertyChanged, so listeners are told of the
                    // new value only after the list has been refreshed.
                    ActionSearchRoomListCommand();
                }
                RaisePropertyChanged("SelectHandCardTypeId");
            }
        }
        /// <summary>
        /// Hand card number filter. A refresh happens only when the text becomes null, empty or
        /// whitespace. For example, "" or "   " re-runs the search, so clearing the box restores
        /// the list. A value like "A12" is just stored, so a search for a typed number has to be
        /// started some other way.
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                if (string.IsNullOrWhiteSpace(value))
                {
                    // This branch runs only for blank input. A non-blank number never reaches
                    // ActionSearchRoomListCommand from this setter.
                    ActionSearchRoomListCommand();
                }
                RaisePropertyChanged("HandCardNo");
            }
        }
        /// <summary>
        /// Stores the status and notifies only. Unlike the two filters above, changing it does not
        /// start a search.
        /// </summary>
        public string HandCardStatus
        {
            get { return m_HandCardStatus; }
            set
            {
                m_HandCardStatus = value;
                RaisePropertyChanged("HandCardStatus");
            }
        }
        /// <summary>
        /// The Visibility properties notify by string literal, so renaming one of them also needs
        /// the literal changed. Otherwise bound elements stop refreshing without any compile error.
        /// </summary>
        public Visibility KPHandCardVisibility { get { return m_KPHandCardVisibility; } set { m_KPHandCardVisibility = value; RaisePropertyChanged("KPHandCardVisibility"); } }
        public Visibility TYHandCardVisibility { get { return m_TYHandCardVisibility; } set { m_TYHandCardVisibility = value; RaisePropertyChanged("TYHandCardVisibility"); } }
        public Visibility QYHandCardVisibility { get { return m_QYHandCardVisibility; } set { m_QYHandCardVisibility = value; RaisePropertyChanged("QYHandCardVisibility"); } }
        public Visibility PGHandCardVisibility { get { return m_PGHandCardVisibility; } set { m_PGHandCardVisibility = value; RaisePropertyChanged("PGHandCardVisibility"); } }
        public Visibility BedVisibility { get { return m_BedVisibility; } set { m_BedVisibility = value; RaisePropertyChanged("BedVisibility"); } }
        public Visibility HandCardVisibility { get { return m_HandCardVisibility; } set { m_HandCardVisibility = value; RaisePropertyChanged("HandCardVisibility"); } }
        /// <summary>
        /// This property and the two flags after it notify through a lambda expression, so the
        /// notified name follows a rename at compile time.
        /// </summary>
        public t_handcard_infoDto SelectHandCard { get { return m_SelectHandCard; } set { m_SelectHandCard = value; RaisePropertyChanged(() => SelectHandCard); } }
        /// <summary>
        /// RoomIsChecked and HandCardIsChecked are plain bound flags. Setting one does not change
        /// the other here.
        /// </summary>
        public bool RoomIsChecked { get { return m_RoomIsChecked; } set { m_RoomIsChecked = value; RaisePropertyChanged(() => RoomIsChecked); } }
        public bool HandCardIsChecked { get { return m_HandCardIsChecked; } set { m_HandCardIsChecked = value; RaisePropertyChanged(() => HandCardIsChecked); } }
        /// <summary>
        /// Each read of a command property builds a new RelayCommand instance, with nothing cached.
        /// These commands get no canExecute delegate, so MvvmLight treats them as always
        /// executable.
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchCommand); }
        }
        /// <summary>
        /// The generic RelayCommand&lt;string&gt; passes the binding's CommandParameter through as
        /// a string to the handler.
        /// </summary>
        public ICommand RoomStatusSearchQueryCommand
        {
            get { return new RelayCommand<string>(ActionRoomStatusSearchQueryCommand); }
        }
        /// <summary>
        /// The handler receives the t_room_infoDto given as the command parameter, typically the
        /// clicked room item.
        /// </summary>
        public ICommand SelectedRoomCommand
        {
            get { return new RelayCommand<t_room_infoDto>(ActionSelectedRoomCommand); }
        }
        /// <summary>
        /// The selection parameter arrives as a string, not as a room object.
        /// </summary>
        public ICommand SelectedAlRoomCommand
        {
            get { return new RelayCommand<string>(ActionSelectedAlRoomCommand); }
        }
        public ICommand PapupCloseCommand
        {
            get { return new RelayCommand(ActionPapupCloseCommand); }
        }
        public ICommand HandCardPapupCloseCommand
        {
            get { return new RelayCommand(ActionHandCardPapupCloseCommand); }
        }
        public ICommand SetDirtyRoomCommand
        {
            get { return new RelayCommand(ActionSetDirtyRoomCommand); }
        }
        public ICommand SetMaintenanceCommand
        {
            get { return new RelayCommand(ActionSetMaintenanceCommand); }
        }
        public ICommand SetTovacantCommand
        {
            get { return new RelayCommand(ActionSetTovacantCommand); }
        }
        public ICommand OpenRoomCommmand
        {
            get { return new RelayCommand(ActionOpenRoomCommmand); }
        }
        public ICommand SelectProductCommand
        {
            get { return new RelayCommand(ActionSelectProductCommand); }
        }
        public ICommand CallServiceCommand
        {
            get { return new RelayCommand(ActionCallServiceCommand); }
        }
        public ICommand DeployTechniciansCommand
        {
            get { return new RelayCommand(ActionDeployTechniciansCommand); }
        }
        public ICommand PayCommand
        {
            get { return new RelayCommand(ActionPayCommand); }
        }
        public ICommand CheckOutCommand
        {
            get { return new RelayCommand(ActionCheckOutCommand); }
        }
        public ICommand GivingCommand
        {
            get { return new RelayCommand(ActionGivingCommand); }
        }
        public ICommand DistributionCommand
        {
            get { return new RelayCommand(ActionDistributionCommand); }
        }
        public ICommand ServiceDistributionCommand
        {
            get { return new RelayCommand(ActionServiceDistributionCommand); }
        }
        public ICommand UndoCommand
        {
            get { return new RelayCommand(ActionUndoCommand); }
        }
        /// <summary>
        /// Like DiscountCommand, this passes its string command parameter to the handler, while
        /// most other commands in this block take none.
        /// </summary>
        public ICommand ReplaceRefereesCommand
        {
            get { return new RelayCommand<string>(ActionReplaceRefereesCommand); }
        }
        public ICommand DiscountCommand
        {
            get { return new RelayCommand<string>(ActionDiscountCommand); }
        }
        public ICommand ReplaceTechnicianCommand
        {
            get { return new RelayCommand(ActionReplaceTechnicianCommand); }
        }
        public ICommand ReplaceProjectCommand
        {
            get { return new RelayCommand(ActionReplaceProjectCommand); }
        }
        public ICommand OnClockCommand
        {
            get { return new RelayCommand(ActionOnClockCommand); }
        }
        public ICommand DownClockCommand
        {
            get { return new RelayCommand(ActionDownClockCommand); }
        }
        public ICommand UpdateOnClockCommand
        {
            get { return new RelayCommand(ActionUpdateOnClockCommand); }
        }
        public ICommand RoomBedManageCommand
        {
            get { return new RelayCommand(ActionRoomBedManageCommand); }
        }
        public ICommand AddClockCommand
        {
            get { return new RelayCommand(AcitonAddClockCommand); }
        }
        public ICommand AlRoomCommand
        {
            get { return new RelayCommand(AcitonAlRoomCommand); }
        }
        public ICommand OpenLightCommand
        {
            get { return new RelayCommand(AcitonOpenLightCommand); }
        }
        public ICommand CloseLightCommand
        {
            get { return new RelayCommand(AcitonCloseLightCommand); }
        }
        public ICommand AboutCommand
        {
            get { return new RelayCommand<string>(ActionAboutCommand); }
        }
        public ICommand MemberOperCardCommand
        {
            get { return new RelayCommand(ActionMemberOperCardCommand); }
        }
        public ICommand MemberRechargeCommand
        {
            get { return new RelayCommand(ActionMemberRechargeCommand); }
        }
        public ICommand ReturnClockCommand
        {
            get { return new RelayCommand(ActionReturnClockCommand); }
        }
        public ICommand ReturnProductCommand
        {
            get { return new RelayCommand(ActionReturnProductCommand); }
        }
        public ICommand RoomChangeCommand
        {
            get { return new RelayCommand(ActionRoomChangeCommand); }
        }
        public ICommand CreateAboutCommand
        {
            get { return new RelayCommand(ActionCreateAboutCommand); }
        }
        /// <summary>
        /// The string parameter tells ActionSwitchModeCommand which mode is requested.
        /// </summary>
        public ICommand SwitchModeCommand
        {
            get { return new RelayCommand<string>(ActionSwitchModeCommand); }
        }
        public ICommand DeleteCommand
        {
            get { return new RelayCommand(ActionDeleteCommand); }
        }
        public ICommand DispatchCommand
        {
            get { return new RelayCommand(ActionDispatchCommand); }
        }
        public ICommand InGuestCommand
        {
            get { return new RelayCommand(ActionInGuestCommand); }
        }
        public ICommand UpdateAboutCommand
        {
            get { return new RelayCommand(ActionUpdateAboutCommand); }
        }
        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancelCommand); }
        }
        /// <summary>
        /// Takes the t_room_infoDto passed as the command parameter, so the handler works on that
        /// room and not on a stored selection.
        /// </summary>
        public ICommand MouseRightButtonDownCommand
        {
            get { return new RelayCommand<t_room_infoDto>(ActionMouseRightButtonDownCommand); }
        }
        /// <summary>
        /// This is the hand card counterpart of MouseRightButtonDownCommand. The parameter is a
        /// t_handcard_infoDto.
        /// </summary>
        public ICommand HandCardMouseRightButtonDownCommand
        {
            get { return new RelayCommand<t_handcard_infoDto>(ActionHandCardMouseRightButtonDownCommand); }
        }
        /// <summary>
        /// This one and DeleteAlHandCardCommand pass a string parameter to the Actiom handlers. The
        /// handler names are used as they stand.
        /// </summary>
        public ICommand DeleteAlRoomCommand
        {
            get { return new RelayCommand<string>(ActiomDeleteAlRoomCommand); }
        }
        public ICommand DeleteAlHandCardCommand
        {
            get { return new RelayCommand<string>(ActiomDeleteAlHandCardCommand); }
        }
        public ICommand BindHandcardCommand
        {
            get { return new RelayCommand(ActiomBindHandcardCommand); }
        }
        public ICommand BindRoomBedCommand
        {
            get { return new RelayCommand(ActiomBindRoomBedCommand); }
        }
        /// <summary>
        /// ChargeStartCommand, ChargePauseCommand, ChargeProceedCommand and ChargeEndCommand each
        /// map to their own handler. No ordering between them is enforced here.
        /// </summary>
        public ICommand ChargeStartCommand
        {
            get { return new RelayCommand(ActionChargeStartCommand); }
        }
        public ICommand ChargePauseCommand
        {
            get { return new RelayCommand(ActionChargePauseCommand); }
        }
        public ICommand ChargeProceedCommand
        {
            get { return new RelayCommand(ActionChargeProceedCommand); }
        }
        public ICommand ChargeEndCommand
        {
            get { return new RelayCommand(ActionChargeEndCommand); }
        }
        public ICommand RestCommand
        {
            get { return new RelayCommand(ActionRestCommand); }
        }
        /// <summary>
        /// A single command receives a string parameter, so several key gestures can share it and
        /// differ only by that string.
        /// </summary>
        public ICommand KeyBindingCommand
        {
            get { return new RelayCommand<string>(ActionKeyBindingCommand); }
        }
        public ICommand TakeTheShoesOrderCommand
        {
            get { return new RelayCommand(ActionTakeTheShoesOrderCommand); }
        }
        public ICommand ReminderSettingCommand
        {
            get { return new RelayCommand(ActionReminderSettingCommand); }
        }
        #region 房牌
        /// <summary>
        /// Commands for hand cards, the counterparts of the room commands above. The search and
        /// selection commands take a string or a t_handcard_infoDto parameter. The rest take none.
        /// </summary>
        public ICommand HandCardStatusSearchQueryCommand
        {
            get { return new RelayCommand<string>(ActionHandCardStatusSearchQueryCommand); }
        }
        public ICommand SelectedHandCardCommand
        {
            get { return new RelayCommand<t_handcard_infoDto>(ActionSelectedHandCardCommand); }
        }
        public ICommand SelectedAlHandCardCommand
        {
            get { return new RelayCommand<string>(ActionSelectedAlHandCardCommand); }
        }
        public ICommand HandCardDisableCommand
        {
            get { return new RelayCommand(ActionHandCardDisableCommand); }
        }
        public ICommand HandCardInvokeCommand
        {
            get { return new RelayCommand(ActionHandCardInvokeCommand); }
        }
        public ICommand HandCardOpenManageCommand
        {
            get { return new RelayCommand(ActionHandCardOpenManageCommand); }
        }
        public ICommand ReplaceHandCardCommand
        {
            get { return new RelayCommand(ActionReplaceHandCardCommand); }
        }
        public ICommand UsBrandCommand
        {
            get { return new RelayCommand(ActionUsBrandCommand); }
        }
        public ICommand ReturnHandCardCommand
        {
            get { return new RelayCommand(ActionReturnHandCardCommand); }
        }
        public ICommand HandCardRoomChangeCommand
        {
            get { return new RelayCommand(ActionHandCardRoomChangeCommand); }
        }
        public ICommand OpenHandCommand
        {
            get { return new RelayCommand(ActonOpenHandCommand); }
        }
        #endregion 房牌
        #region 判断多房功能显示
        /// <summary>
        /// Returns true when some entry in SelectRoom.roomidlist has the same roomid as i. For
        /// example, with selected roomids {3, 7}, a room with roomid 7 gives true and roomid 5
        /// gives false. An empty list gives false. SelectRoom and its roomidlist must not be null,
        /// since Any throws ArgumentNullException on a null source.
        /// </summary>
        private bool IsInSelectedRoomList(t_room_infoDto i) { return SelectRoom.roomidlist.Any((AlRoomDto j) => (j.roomid == i.roomid)); }
        /// <summary>
        /// Returns true when at least one detail row of room i carries a handcardid that is also in
        /// SelectHandCard.handcardList. Each detail is checked against the whole card list, so the
        /// cost grows with details times cards. For example, details with card ids {10, 11} and
        /// selected cards {11} give true. An empty detail list or an empty card list gives false.
        /// Neither list may be null.
        /// </summary>
        private bool HasSelectedHandCardDetail(t_room_infoDto i) { return i.SourceRoomDetailsList.Any((RoomDetailsDto j) => SelectHandCard.handcardList.Any((AlHandCardDto k) => (k.handcardid == j.handcardid))); }
        /// <summary>
        /// Applies the same roomid match against SelectRoom.roomidlist as IsInSelectedRoomList, so
        /// both return the same result for any room.
        /// </summary>
        private bool IsInSelectedAlRoomList(t_room_infoDto i) { return SelectRoom.roomidlist.Any((AlRoomDto j) => (j.roomid == i.roomid)); }
        #endregion 判断多房功能显示
    }
}
