/*
 * Exposes the room-list view's operations as bindable ICommand properties and supplies selection
 * tests over the shared SelectRoom and SelectHandCard state. Each property getter wraps a handler
 * method of this partial class in an MvvmLight RelayCommand, so a control that invokes the command
 * calls straight into that handler. Commands typed with string, t_room_infoDto or
 * t_handcard_infoDto pass the binding's CommandParameter to their handler. No getter supplies a
 * canExecute delegate, so any enable or disable rule has to live inside the handlers. The private
 * predicates at the end match rooms by roomid and hand cards by handcardid against the current
 * multi-selection lists.
 */
using VelmeVel.View.RoomManageFolder;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        #region 服务派工
        /// <summary>
        /// 服务派工
        /// </summary>
        public ICommand ServiceDistributionCommand
        {
            // Each read of this property builds a new RelayCommand. A WPF binding normally reads
            // it once when it resolves, so the button keeps that first instance, and later reads
            // from code get different objects.
            get
            {
                // The parameterless form ignores any CommandParameter set in XAML, and
                // ActionServiceDistributionCommand runs with no arguments.
                return new RelayCommand(
                  new Action(ActionServiceDistributionCommand));
            }
        }
        #endregion

        #region 撤销按钮
        /// <summary>
        /// 撤销按钮
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                // Without a canExecute argument, MvvmLight's RelayCommand reports CanExecute as
                // true, so the undo control stays enabled; whether there is anything to undo is
                // decided inside ActionUndoCommand.
                return new RelayCommand(
                  new Action(ActionUndoCommand));
            }
        }
        #endregion

        #region 替换请牌
        /// <summary>
        /// 替换请牌
        /// </summary>
        public ICommand ReplaceRefereesCommand
        {
            get
            {
                // As a RelayCommand<string>, it passes the view's CommandParameter to
                // ActionReplaceRefereesCommand as its string argument.
                return new RelayCommand<string>(
                  new Action<string>(ActionReplaceRefereesCommand));
            }
        }
        #endregion

        #region 提成打折替换客人折扣
        /// <summary>
        /// 提成打折替换客人折扣
        /// </summary>
        public ICommand DiscountCommand
        {
            get
            {
                // ActionDiscountCommand receives the bound CommandParameter as a string, so the
                // XAML determines which value arrives.
                return new RelayCommand<string>(
                  new Action<string>(ActionDiscountCommand));
            }
        }
        #endregion

        #region 替换技师
        /// <summary>
        /// 替换技师
        /// </summary>
        public ICommand ReplaceTechnicianCommand
        {
            get
            {
                // The handler is given as a method group, which is resolved at compile time, so
                // renaming ActionReplaceTechnicianCommand breaks the build here instead of failing
                // at run time.
                return new RelayCommand(
                  new Action(ActionReplaceTechnicianCommand));
            }
        }
        #endregion

        #region 替换项目
        /// <summary>
        /// 替换项目
        /// </summary>
        public ICommand ReplaceProjectCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReplaceProjectCommand));
            }
        }
        #endregion

        #region 点钟
        /// <summary>
        /// 点钟
        /// </summary>
        public ICommand OnClockCommand
        {
            get
            {
                // WPF command sources call Execute on the UI thread, so ActionOnClockCommand can
                // update bound properties directly, but the UI does not respond while it runs.
                return new RelayCommand(
                  new Action(ActionOnClockCommand));
            }
        }
        #endregion

        #region 下钟
        /// <summary>
        /// 下钟
        /// </summary>
        public ICommand DownClockCommand
        {
            get
            {
                // No parameter reaches ActionDownClockCommand, so the room or hand card it acts on
                // must come from view-model state rather than from the call.
                return new RelayCommand(
                  new Action(ActionDownClockCommand));
            }
        }
        #endregion

        #region 修改钟至
        /// <summary>
        /// 修改钟至
        /// </summary>
        public ICommand UpdateOnClockCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionUpdateOnClockCommand));
            }
        }
        #endregion

        #region 按床位码管理
        /// <summary>
        /// 按床位码管理
        /// </summary>
        public ICommand RoomBedManageCommand
        {
            get
            {
                // The handler runs only when a control bound to RoomBedManageCommand invokes it;
                // reading the property alone executes nothing.
                return new RelayCommand(
                  new Action(ActionRoomBedManageCommand));
            }
        }
        #endregion

        #region 加钟
        /// <summary>
        /// 加钟
        /// </summary>
        public ICommand AddClockCommand
        {
            get
            {
                // The handler is bound by the name AcitonAddClockCommand exactly as declared, and
                // it must match the method in this class for the code to compile.
                return new RelayCommand(
                  new Action(AcitonAddClockCommand));
            }
        }
        #endregion

        #region 合并包厢
        /// <summary>
        /// 合并包厢
        /// </summary>
        public ICommand AlRoomCommand
        {
            get
            {
                // AcitonAlRoomCommand receives no argument, so the rooms it acts on have to come
                // from state such as SelectRoom.roomidlist rather than from the command call.
                return new RelayCommand(
                  new Action(AcitonAlRoomCommand));
            }
        }
        #endregion

        #region 打开灯光
        /// <summary>
        /// 打开灯光
        /// </summary>

        public ICommand OpenLightCommand
        {
            get
            {
                // Because CanExecute always reports true, the open-light control stays enabled
                // regardless of room state.
                return new RelayCommand(
                  new Action(AcitonOpenLightCommand));
            }
        }
        #endregion

        #region 关闭灯光
        /// <summary>
        /// 关闭灯光
        /// </summary>

        public ICommand CloseLightCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(AcitonCloseLightCommand));
            }
        }
        #endregion

        #region 预约
        /// <summary>
        /// 预约
        /// </summary>

        public ICommand AboutCommand
        {
            get
            {
                // ActionAboutCommand receives whatever string the bound control supplies, which is
                // null when no CommandParameter is set.
                return new RelayCommand<string>(
                  new Action<string>(ActionAboutCommand));
            }
        }
        #endregion

        #region 会员操卡
        /// <summary>
        /// 会员操卡
        /// </summary>

        public ICommand MemberOperCardCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionMemberOperCardCommand));
            }
        }
        #endregion

        #region 会员充值
        /// <summary>
        /// 会员充值
        /// </summary>

        public ICommand MemberRechargeCommand
        {
            get
            {
                // This is a plain parameterless command like most in this class; only the
                // string-typed and item-typed commands carry data from the view.
                return new RelayCommand(
                  new Action(ActionMemberRechargeCommand));
            }
        }
        #endregion

        #region 还钟
        /// <summary>
        /// 还钟
        /// </summary>
        public ICommand ReturnClockCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReturnClockCommand));
            }
        }
        #endregion

        #region 客房还酒
        /// <summary>
        /// 客房还酒
        /// </summary>
        public ICommand ReturnProductCommand
        {
            get
            {
                // Because the getter creates a new instance on each read, there is no shared
                // command object whose CanExecuteChanged would need raising.
                return new RelayCommand(
                  new Action(ActionReturnProductCommand));
            }
        }
        #endregion

        #region 换房
        /// <summary>
        /// 换房
        /// </summary>
        public ICommand RoomChangeCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionRoomChangeCommand));
            }
        }
        #endregion

        #region 创建预约
        /// <summary>
        /// 创建预约
        /// </summary>
        public ICommand CreateAboutCommand
        {
            get
            {
                // ActionCreateAboutCommand takes no argument, unlike AboutCommand, which forwards
                // a string.
                return new RelayCommand(
                  new Action(ActionCreateAboutCommand));
            }
        }
        #endregion

        #region 开启关闭
        /// <summary>
        /// 开启关闭
        /// </summary>
        public ICommand SwitchModeCommand
        {
            get
            {
                // The string CommandParameter is the only input ActionSwitchModeCommand gets from
                // the view through this command.
                return new RelayCommand<string>(
                  new Action<string>(ActionSwitchModeCommand));
            }
        }
        #endregion

        #region 删除包厢
        /// <summary>
        /// 删除包厢
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // Nothing in the command layer asks for confirmation; any prompt before deletion
                // has to come from ActionDeleteCommand itself.
                return new RelayCommand(
                  new Action(ActionDeleteCommand));
            }
        }
        #endregion

        #region 派工技师
        /// <summary>
        /// 派工技师
        /// </summary>
        public ICommand DispatchCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionDispatchCommand));
            }
        }
        #endregion

        #region 来客确认
        /// <summary>
        /// 来客确认
        /// </summary>
        public ICommand InGuestCommand
        {
            get
            {
                // ActionInGuestCommand runs without parameters, so the reservation it confirms has
                // to come from view-model state rather than from the command call.
                return new RelayCommand(
                  new Action(ActionInGuestCommand));
            }
        }
        #endregion

        #region 修改预约
        /// <summary>
        /// 修改预约
        /// </summary>
        public ICommand UpdateAboutCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionUpdateAboutCommand));
            }
        }
        #endregion

        #region 注销
        /// <summary>
        /// 注销
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // CancelCommand is always executable at the command level; any checks happen in
                // ActionCancelCommand.
                return new RelayCommand(
                  new Action(ActionCancelCommand));
            }
        }
        #endregion

        #region 方法区

      

        #region 鼠标右击选中
        /// <summary>
        /// 鼠标右击选中
        /// </summary>
        public ICommand MouseRightButtonDownCommand
        {
            get
            {
                // Typed to t_room_infoDto, so the XAML must pass the right-clicked room item
                // itself as CommandParameter, not its id, for ActionMouseRightButtonDownCommand to
                // receive the room.
                return new RelayCommand<t_room_infoDto>(
                  new Action<t_room_infoDto>(ActionMouseRightButtonDownCommand));
            }
        }
        #endregion

        #region 手牌鼠标右击选中
        /// <summary>
        /// 手牌鼠标右击选中
        /// </summary>
        public ICommand HandCardMouseRightButtonDownCommand
        {
            get
            {
                // The hand-card counterpart of the room right-click command expects the
                // t_handcard_infoDto item as its parameter.
                return new RelayCommand<t_handcard_infoDto>(
                  new Action<t_handcard_infoDto>(ActionHandCardMouseRightButtonDownCommand));
            }
        }
        #endregion

        #region 取消选中包厢
        /// <summary>
        /// 取消选中包厢
        /// </summary>
        public ICommand DeleteAlRoomCommand
        {
            get
            {
                // Deselection is driven by a string parameter here, not by a room object, so
                // ActiomDeleteAlRoomCommand has to locate the room from that text.
                return new RelayCommand<string>(
                  new Action<string>(ActiomDeleteAlRoomCommand));
            }
        }
        #endregion

        #region 取消选中手牌
        /// <summary>
        /// 取消选中手牌
        /// </summary>
        public ICommand DeleteAlHandCardCommand
        {
            get
            {
                // As with rooms, a string identifies the hand card that
                // ActiomDeleteAlHandCardCommand is to deselect.
                return new RelayCommand<string>(
                  new Action<string>(ActiomDeleteAlHandCardCommand));
            }
        }
        #endregion

        #region 绑定手牌
        /// <summary>
        /// 绑定手牌
        /// </summary>
        public ICommand BindHandcardCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActiomBindHandcardCommand));
            }
        }
        #endregion

        #region 绑定床位码
        /// <summary>
        /// 绑定床位码
        /// </summary>
        public ICommand BindRoomBedCommand
        {
            get
            {
                // The blank line that follows inside the getter has no effect; the getter returns
                // the new command directly.
                return new RelayCommand(
                  new Action(ActiomBindRoomBedCommand));

            }
        }
        #endregion

        #region 充值开始
        /// <summary>
        /// 充值开始
        /// </summary>
        public ICommand ChargeStartCommand
        {
            get
            {
                // The charging commands (start, pause, proceed, end) are independent parameterless
                // commands, so nothing at this layer enforces their order.
                return new RelayCommand(
                  new Action(ActionChargeStartCommand));
            }
        }
        #endregion

        #region 固定时长
        /// <summary>
        /// 固定时长
        /// </summary>
        public ICommand FixedDurationCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionFixedDurationCommand));
            }
        }
        #endregion

        #region 充值暂停
        /// <summary>
        /// 充值暂停
        /// </summary>
        public ICommand ChargePauseCommand
        {
            get
            {
                // Pausing can be invoked even if charging was never started, because there is no
                // CanExecute check; ActionChargePauseCommand has to handle that case.
                return new RelayCommand(
                  new Action(ActionChargePauseCommand));
            }
        }
        #endregion

        #region 充值继续
        /// <summary>
        /// 充值继续
        /// </summary>
        public ICommand ChargeProceedCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionChargeProceedCommand));
            }
        }
        #endregion

        #region 充值结束
        /// <summary>
        /// 充值结束
        /// </summary>
        public ICommand ChargeEndCommand
        {
            get
            {
                // ActionChargeEndCommand is likewise always invocable from the view.
                return new RelayCommand(
                  new Action(ActionChargeEndCommand));
            }
        }
        #endregion

        #region 休息
        /// <summary>
        /// 休息
        /// </summary>
        public ICommand RestCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionRestCommand));
            }
        }
        #endregion

        #region 键位绑定
        /// <summary>
        /// 键位绑定
        /// </summary>
        public ICommand KeyBindingCommand
        {
            get
            {
                // ActionKeyBindingCommand gets only the string CommandParameter; no key event data
                // reaches it through this command.
                return new RelayCommand<string>(
                  new Action<string>(ActionKeyBindingCommand));
            }
        }
        #endregion

        #region 取鞋
        /// <summary>
        /// 取鞋
        /// </summary>
        public ICommand TakeTheShoesOrderCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionTakeTheShoesOrderCommand));
            }
        }
        #endregion

        #region 到期提醒
        /// <summary>
        /// 到期提醒
        /// </summary>
        public ICommand ReminderSettingCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReminderSettingCommand));
            }
        }
        #endregion

        #region 聚合支付
        /// <summary>
        /// 聚合支付
        /// </summary>
        public ICommand AggregatePayCommand
        {
            get
            {
                // ActionAggregatePayCommand is a parameterless entry point, so the amount and
                // target must come from view-model state.
                return new RelayCommand(
                  new Action(ActionAggregatePayCommand));
            }
        }
        #endregion

        #region 床位转台
        /// <summary>
        /// 床位转台
        /// </summary>
        public ICommand RoomBedTransferCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionRoomBedTransferCommand));
            }
        }
        #endregion

        #region 包厢转台
        /// <summary>
        /// 包厢转台
        /// </summary>
        public ICommand RoomTransferCommand
        {
            get
            {
                // Room transfer, bed transfer and hand-card transfer each have their own
                // parameterless command and handler.
                return new RelayCommand(
                  new Action(ActionRoomTransferCommand));
            }
        }
        #endregion

        #region 手牌转台
        /// <summary>
        /// 手牌转台
        /// </summary>
        public ICommand HandTransferCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionHandTransferCommand));
            }
        }
        #endregion

        #region 替换项目类型
        /// <summary>
        /// 替换项目类型
        /// </summary>
        public ICommand ReplaceCtypeCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReplaceCtypeCommand));
            }
        }
        #endregion

        #region 房技开牌
        /// <summary>
        /// 房技开牌
        /// </summary>
        public ICommand RoomAndTechnicianRightOpenCommand
        {
            get
            {
                // ActionRoomAndTechnicianRightOpenCommand is reached only through this property;
                // reading the property never triggers it.
                return new RelayCommand(
                  new Action(ActionRoomAndTechnicianRightOpenCommand));
            }
        }
        #endregion

        #region 替钟
        /// <summary>
        /// 替钟
        /// </summary>
        public ICommand ReplacementChargeCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReplacementChargeCommand));
            }
        }
        #endregion

        #region 消费点单
        /// <summary>
        /// 消费点单
        /// </summary>
        public ICommand ConsumptionOrderCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionConsumptionOrderCommand));
            }
        }
        #endregion

        #region 开启钱柜
        /// <summary>
        /// 开启钱柜
        /// </summary>
        public ICommand OpenCashBoxCommand
        {
            get
            {
                // The cash-box command stays enabled at all times at the command level.
                return new RelayCommand(
                  new Action(ActionOpenCashBoxCommand));
            }
        }
        #endregion

        #region 团购券验券
        /// <summary>
        /// 团购券验券
        /// </summary>
        public ICommand TuanGouVoucherInspectionCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionTuanGouVoucherInspectionCommand));
            }
        }
        #endregion

        #region 房间备忘
        /// <summary>
        /// 房间备忘
        /// </summary>
        public ICommand RoomMemoCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionRoomMemoCommand));
            }
        }
        #endregion

        #region 刷新页面
        /// <summary>
        /// 刷新页面
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Refreshing is triggered only when a control invokes the command; the getter
                // itself loads nothing.
                return new RelayCommand(
                  new Action(ActionRefreshCommand));
            }
        }
        #endregion

        #region 手牌状态查询
        /// <summary>
        /// 手牌状态查询
        /// </summary>
        public ICommand HandCardStatusSearchQueryCommand
        {
            get
            {
                // ActionHandCardStatusSearchQueryCommand receives the search input as a string,
                // which may be null or empty when the view sends nothing.
                return new RelayCommand<string>(
                  new Action<string>(ActionHandCardStatusSearchQueryCommand));
            }
        }
        #endregion

        #region 选中手牌
        /// <summary>
        /// 选中手牌
        /// </summary>
        public ICommand SelectedHandCardCommand
        {
            get
            {
                // Typed to t_handcard_infoDto, so the selected item from the view arrives as the
                // object itself, ready to be compared by handcardid.
                return new RelayCommand<t_handcard_infoDto>(
                  new Action<t_handcard_infoDto>(ActionSelectedHandCardCommand));
            }
        }
        #endregion

        #region 移除手牌
        /// <summary>
        /// 移除手牌
        /// </summary>
        public ICommand SelectedAlHandCardCommand
        {
            get
            {
                // Despite its name, SelectedAlHandCardCommand takes a string, not a hand-card
                // object.
                return new RelayCommand<string>(
                  new Action<string>(ActionSelectedAlHandCardCommand));
            }
        }
        #endregion

        #region 手牌失能
        /// <summary>
        /// 手牌失能
        /// </summary>
        public ICommand HandCardDisableCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionHandCardDisableCommand));
            }
        }
        #endregion

        #region 手牌激活
        /// <summary>
        /// 手牌激活
        /// </summary>
        public ICommand HandCardInvokeCommand
        {
            get
            {
                // Disable and activate are separate commands, each always executable, so the
                // current card state is checked only in their handlers, if at all.
                return new RelayCommand(
                  new Action(ActionHandCardInvokeCommand));
            }
        }
        #endregion

        #region 手牌发牌
        /// <summary>
        /// 手牌发牌
        /// </summary>
        public ICommand HandCardOpenManageCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionHandCardOpenManageCommand));
            }
        }
        #endregion

        #region 替换手牌
        /// <summary>
        /// 替换手牌
        /// </summary>
        public ICommand ReplaceHandCardCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionReplaceHandCardCommand));
            }
        }
        #endregion

        #region 品牌
        /// <summary>
        /// 品牌
        /// </summary>
        public ICommand UsBrandCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionUsBrandCommand));
            }
        }
        #endregion

        #region 手牌还牌
        /// <summary>
        /// 手牌还牌
        /// </summary>
        public ICommand ReturnHandCardCommand
        {
            get
            {
                // ActionReturnHandCardCommand runs with no argument, so the cards it returns must
                // come from selection state such as SelectHandCard.
                return new RelayCommand(
                  new Action(ActionReturnHandCardCommand));
            }
        }
        #endregion

        #region 手牌换房
        /// <summary>
        /// 手牌换房
        /// </summary>
        public ICommand HandCardRoomChangeCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionHandCardRoomChangeCommand));
            }
        }
        #endregion

        #region 手牌解除包房
        /// <summary>
        /// 手牌解除包房
        /// </summary>
        public ICommand HandCardRoomUnbindCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionHandCardRoomUnbindCommand));
            }
        }
        #endregion

        #region 手牌开钟
        /// <summary>
        /// 手牌开钟
        /// </summary>
        public ICommand OpenHandCommand
        {
            get
            {
                // The handler is bound by the name ActonOpenHandCommand exactly as declared.
                return new RelayCommand(
                  new Action(ActonOpenHandCommand));
            }
        }
        #endregion

        #region 押金管理
        /// <summary>
        /// 押金管理
        /// </summary>
        public ICommand SecurityDepositCommand
        {
            get
            {
                return new RelayCommand(
                  new Action(ActionSecurityDepositCommand));
            }
        }
        #endregion

        #region 更新手牌状态
        /// <summary>
        /// 更新手牌状态
        /// </summary>
        public ICommand UpdateHandcardStatusCommand
        {
            get
            {
                // ActionUpdateHandcardStatusCommand receives the target status as the string
                // CommandParameter.
                return new RelayCommand<string>(
                  new Action<string>(ActionUpdateHandcardStatusCommand));
            }
        }
        #endregion

        #region 切换上一个包厢
        /// <summary>
        /// 切换上一个包厢
        /// </summary>
        public ICommand UpCommand
        {
            get
            {
                // ActionUpCommand gets no parameter, so the room it moves from has to be known
                // from view-model state.
                return new RelayCommand(
                  new Action(ActionUpCommand));
            }
        }
        #endregion

        #region 切换下一个包厢
        /// <summary>
        /// 切换下一个包厢
        /// </summary>
        public ICommand DownCommand
        {
            get
            {
                // DownCommand mirrors UpCommand with its own handler; the two share nothing at the
                // command level.
                return new RelayCommand(
                  new Action(ActionDownCommand));
            }
        }
        #endregion

        #region 手牌备忘
        /// <summary>
        /// 手牌备忘
        /// </summary>
        public ICommand HandCardMemoCommand
        {
            get
            {
                // HandCardMemoCommand closes the command list; the selection predicates follow.
                return new RelayCommand(
                  new Action(ActionHandCardMemoCommand));
            }
        }
        #endregion


        #endregion

        /// <summary>
        /// 判断包厢是否正在被选台
        /// </summary>
        bool IsRoomSelected(t_room_infoDto i)
        { 
            // Returns true when SelectRoom.roomidlist holds an entry with this room's roomid. The
            // match is by id only, so a different t_room_infoDto instance for the same room still
            // counts. An empty list gives false, and SelectRoom and its roomidlist must be
            // non-null or the call throws.
            return SelectRoom.roomidlist.Any(j => j.roomid == i.roomid);
        }

        /// <summary>
        /// 判断包厢是否包含已选中的手牌
        /// </summary>
        bool HasSelectedHandCard(t_room_infoDto i)
        { 
            // Returns true when any detail row of the room has a handcardid that is in
            // SelectHandCard.handcardList. For example, details with handcardids 5 and 7 and a
            // selection holding 7 give true; an empty detail list or an empty selection gives
            // false. The nested Any scans the selection once per detail row.
            return i.SourceRoomDetailsList.Any(j=> SelectHandCard.handcardList.Any(k=>k.handcardid==j.handcardid));
        }

        /// <summary>
        /// 判断包厢是否正在被选台
        /// </summary>
        bool IsRoomInSelection(t_room_infoDto i)
        {
            // Uses the same roomid test against SelectRoom.roomidlist as IsRoomSelected. A room
            // counts as selected whether or not it is the current SelectRoom itself.
            return SelectRoom.roomidlist.Any(j => j.roomid == i.roomid);
        }

        /// <summary>
        /// 判断包厢是否正在被选台
        /// </summary>
        bool IsRoomInSelectedList(t_room_infoDto i)
        {
            // This is also a plain roomid lookup in SelectRoom.roomidlist; an id that appears
            // twice in the list still just yields true.
            return SelectRoom.roomidlist.Any(j => j.roomid == i.roomid);
        }

        /// <summary>
        /// 判断包厢是否正在被选台
        /// </summary>
        bool IsRoomChecked(t_room_infoDto i)
        {
            // Like the other membership tests, it only reads the list, so calling it changes no
            // selection state.
            return SelectRoom.roomidlist.Any(j => j.roomid == i.roomid);
        }

        /// <summary>
        /// 判断是否为当前包厢之外的已选包厢
        /// </summary>
        bool IsOtherSelectedRoom(t_room_infoDto j)
        {
            // Excludes the current room before checking the list. For example, with
            // SelectRoom.roomid 3 and roomidlist holding 3 and 4, room 3 gives false, room 4 gives
            // true and room 5 gives false. Because the id comparison runs first, the current room
            // never triggers a list scan.
            return j.roomid != SelectRoom.roomid && SelectRoom.roomidlist.Any(i => i.roomid == j.roomid);
        }

        /// <summary>
        /// 判断是否为当前手牌之外的已选手牌
        /// </summary>
        bool IsOtherSelectedHandCard(t_handcard_infoDto j)
        {
            // Applies the same rule to hand cards. With SelectHandCard.handcardid 10 and
            // handcardList holding 10 and 12, card 10 gives false, card 12 gives true and card 15
            // gives false. An empty handcardList makes every card false.
            return j.handcardid != SelectHandCard.handcardid && SelectHandCard.handcardList.Any(i => i.handcardid == j.handcardid);
        }
    }
}
