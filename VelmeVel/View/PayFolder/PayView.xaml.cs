/*
 * Payment window for room orders. Each constructor overload builds a PayViewModel from a different
 * mix of member, room, hand-card and order-detail inputs, then wires its close, confirm-close and
 * focus callbacks back to this window. On load, the order list is grouped by bed and room, the
 * window is fitted to the primary screen, payment shortcut keys are bound and the amount box takes
 * focus. Checkbox handlers keep row selection, set-meal members and whole groups in step before
 * asking the view model to recalculate. On close, the grouping is removed.
 */
using System.Windows;

namespace VelmeVel.View.PayFolder
{
    using VelmeVel.CommControls.CMessageBox;
    using VelmeVel.ViewModel.PayFolder;
    using StyleCommon.BaseControls;
    using ViewModelHelper;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media;
    using Models.DtoModels;
    using System.Windows.Data;
    using System;

    public partial class PayView : BaseWindow
    {
        /// <summary>
        /// Set by whichever constructor ran. Every handler below reads or drives this view model,
        /// and it is also the DataContext.
        /// </summary>
        private PayViewModel viewModel;

        #region 无卡自助点餐

        /// <summary>
        /// 构造
        /// 无卡自助点餐 
        /// </summary>
        /// <param name="vipinfo"></param>
        /// <param name="roomInfo"></param>
        /// <param name="action"></param>
        /// <param name="HandCardIsChecked"></param>
        public PayView(t_vip_infoDto vipinfo, t_room_infoDto roomInfo, Func<string, int, t_room_infoDto> action, bool HandCardIsChecked, bool isAggregate = false)
        {
            InitializeComponent();
            this.DataContext = viewModel = new PayViewModel(vipinfo, roomInfo, action, HandCardIsChecked, isAggregate);
            viewModel._OkcloseAction = this.OkClose;
            viewModel._closeAction = this.Close;
            // Among the constructors, only this single-room overload sets OwnerWindow on the view
            // model.
            viewModel.OwnerWindow = this;
            viewModel.FocusAction = PayAmtFocus;
        }

        #endregion

        /// <summary>
        /// Same wiring as the single-room overload but for a list of rooms; OwnerWindow is left
        /// unset.
        /// </summary>
        public PayView(t_vip_infoDto vipinfo, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> action, bool HandCardIsChecked, bool isAggregate = false)
        {
            InitializeComponent();
            this.DataContext = viewModel = new PayViewModel(vipinfo, roomInfolist, action, HandCardIsChecked, isAggregate);
            viewModel._OkcloseAction = this.OkClose;
            viewModel._closeAction = this.Close;
            viewModel.FocusAction = PayAmtFocus;
        }

        public PayView(t_vip_infoDto vipinfo, t_handcard_infoDto selectHandCard, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> action, bool HandCardIsChecked, bool isAggregate = false)
        {
            InitializeComponent();
            // Adds a preselected hand card to the multi-room inputs.
            this.DataContext = viewModel = new PayViewModel(vipinfo, selectHandCard, roomInfolist, action, HandCardIsChecked, isAggregate);
            viewModel._OkcloseAction = this.OkClose;
            viewModel._closeAction = this.Close;
            viewModel.FocusAction = PayAmtFocus;
        }

        #region 会员卡支付

        //会员卡
        public PayView(t_vip_infoDto vipinfo, ObservableCollection<t_handcard_infoDto> handCardList, t_handcard_infoDto selectHandCard, bool isAggregate = false)
        {
            InitializeComponent();
            // Member-card payment: the view model gets the member's hand-card list plus the
            // selected card, with no room inputs.
            this.DataContext = viewModel = new PayViewModel(vipinfo, handCardList, selectHandCard, isAggregate);
            viewModel._OkcloseAction = this.OkClose;
            viewModel._closeAction = this.Close;
            viewModel.FocusAction = PayAmtFocus;
        }

        #endregion

        public PayView(ObservableCollection<RoomDetailsDto> roomDetails)
        {
            InitializeComponent();
            this.DataContext = viewModel = new PayViewModel(roomDetails);
            // Assigned after the view model constructor has run, so it overrides whatever that
            // constructor set.
            viewModel.isRoomStay = false;

            viewModel._OkcloseAction = this.OkClose;
            viewModel._closeAction = this.Close;
            viewModel.FocusAction = PayAmtFocus;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an items source, the whole load routine is skipped, including grouping,
            // screen fitting, shortcut binding and amount focus.
            if (orderList.ItemsSource == null)
            {
                return;
            }
            var view = (CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(orderList.ItemsSource);
            // Groups rows by each item's bedidandroomid property. The default view belongs to the
            // collection rather than to this window, so BaseWindow_Closed clears it again.
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("bedidandroomid");
            view.GroupDescriptions.Add(groupDescription);

            // If the primary screen is shorter than the RowHeight row's designed height, the row
            // and the window both take the screen height. For example, a 768-pixel screen against
            // a 900-high row gives 768 for both.
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height < RowHeight.Height.Value)
            {
                this.RowHeight.Height = new GridLength(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                this.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            }


            // 绑定快捷键
            InitBingKeyCommend();

            //金额框获取焦点
            PayAmtFocus();
        }

        private void PayAmtFocus()
        {
            // Selecting all text after focusing lets typed digits replace the existing amount. The
            // view model also calls this method through FocusAction.
            payamt.Focus();
            payamt.SelectAll();
        }

        /// <summary>
        /// 多选框点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Once the sale master has any recorded payment, a message is shown and selection and
            // totals stay unchanged.
            if (viewModel.saleMaster!=null && viewModel.saleMaster.SalePaywayDtos!=null && viewModel.saleMaster.SalePaywayDtos.Count>0)
            {
                CMessageBox.Show("订单已有支付记录");
                return;
            }
            // Every CheckBox under orderList takes the clicked box's state, which makes this a
            // select-all toggle; totals are recalculated once afterwards.
            List<CheckBox> checkBoxs = BaseHelper.FindVisualChild<CheckBox>(this.orderList);
            var chk = sender as CheckBox;
            if (chk != null)
            {
                foreach (var item in checkBoxs)
                {
                    item.IsChecked = chk.IsChecked.Value;
                }
            }

            viewModel.Calculate();
        }

        /// <summary>
        /// 消费金额文本框按键按下事件的处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // In the DiscountRate box, both decimal-point keys are swallowed so only whole numbers
            // can be typed. Other keys fall through to the decimal filter.
            if (((TextBox)sender).Name == "DiscountRate")
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                    return;
                }
            }
            // A Tag, when present, is parsed as the upper limit for the filter, e.g. Tag "100"
            // allows 0 to 100. A non-numeric Tag makes decimal.Parse throw.
            if (((TextBox)sender).Tag == null)
            {
                ControlHelper.DecimalTextBox_KeyDown(sender, e);
            }
            else
            {
                ControlHelper.DecimalTextBox_KeyDown(sender, e, 0m, decimal.Parse(((TextBox)sender).Tag.ToString()));
            }
        }


        /// <summary>
        /// 消费金额文本框内容变化事件的处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var cs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(cs, 0);

            //光标位置
            int offset = cs[0].Offset;
            // Only the first change is examined, and only insertions are checked; deletions can
            // leave the box empty.
            if (cs[0].AddedLength > 0)
            {
                double num = 0.0;
                // If the full text no longer parses as a double, the inserted characters are
                // removed and the caret is put back. For example, typing "a" after "12" at offset
                // 2 removes one character at 2, leaving "12".
                if (!double.TryParse(textBox.Text, out num))
                {
                    //删除新加入的文本
                    textBox.Text = textBox.Text.Remove(offset, cs[0].AddedLength);
                    //光标移动到原始位置
                    textBox.Select(offset, 0);
                }
            }
        }


        /// <summary>
        /// 选中的明细计算价格及联动选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Selecting the row that contains the checkbox makes orderList.SelectedItem refer to
            // that row below.
            var selectitem = FindListViewItem(checkBox);
            if (selectitem != null)
            {
                selectitem.IsSelected = true;
            }


            if (this.orderList.SelectedItem == null)
            {
                return;
            }
            var roomDetailsDto = this.orderList.SelectedItem as RoomDetailsDto;
            // For a set-meal row (setmealflag 1 with a billid), every detail whose setmealbillid
            // equals that billid takes the same checked state.
            if (!string.IsNullOrWhiteSpace(roomDetailsDto.billid) && roomDetailsDto.setmealflag == 1)
            {
                foreach (var item in viewModel.RoomDetailsList)
                {
                    if (item.setmealbillid == roomDetailsDto.billid)
                    {
                        item.IsSelected = ((System.Windows.Controls.CheckBox)sender).IsChecked.Value;
                    }
                }
            }

            // Totals are recalculated before UpdateOrder is called.
            viewModel.Calculate();
            viewModel.UpdateOrder();
        }

        /// <summary>
        /// 向上查找
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private ListViewItem FindListViewItem(DependencyObject element)
        {
            // Walks visual parents recursively and returns null if it reaches the root without
            // finding a ListViewItem.
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            if (parent == null) return null;
            if (parent is ListViewItem)
            {
                return parent as ListViewItem;
            }
            else
            {
                return FindListViewItem(parent);
            }
        }

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // A group-header checkbox has the group as its DataContext, read dynamically. Its
            // Items are cast to a read-only collection whose entries are treated as
            // RoomDetailsDto, so one click sets or clears every row in that bed and room.
            dynamic group = checkBox.DataContext;
            foreach (RoomDetailsDto item in (System.Collections.ObjectModel.ReadOnlyObservableCollection<object>)group.Items)
            {
                item.IsSelected = checkBox.IsChecked.Value;
            }
            viewModel.Calculate();
        }

        /// <summary>
        /// Looks up Pay shortcut keys for the current SID, then falls back to those stored under 0.
        /// If none exist, it seeds them from PaymentList and reads again. Each payment way with a
        /// configured key gets a KeyBinding that runs PayCommand with the way's code.
        /// </summary>
        public void InitBingKeyCommend()
        {
            if (this.viewModel.PaymentList != null && this.viewModel.PaymentList.Count > 0)
            {
                ComBusinessLayer.IBaseBusiness.IShortCutKeyBusiness shortCutKeyService = new ComBusinessLayer.BaseBusiness.ShortCutKeyBusiness();
                var allShortCutKeyList = shortCutKeyService.GetShortCutKeyList<Models.DtoModels.t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.Pay, ComBusinessLayer.BaseBusiness.CommBusiness.SID, false);
                if (allShortCutKeyList == null || allShortCutKeyList.Count <= 0)
                {
                    allShortCutKeyList = shortCutKeyService.GetShortCutKeyList<Models.DtoModels.t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.Pay, 0, false);

                    if (allShortCutKeyList == null || allShortCutKeyList.Count == 0)
                    {
                        shortCutKeyService.insertPayShutkeyModel(this.viewModel.PaymentList);
                        allShortCutKeyList = shortCutKeyService.GetShortCutKeyList<Models.DtoModels.t_shortcutkeyDto>(ComBusinessLayer.ServiceHelper.ShortCutKeyType.Pay, 0, false);//重新初始化
                    }
                }

                if (allShortCutKeyList == null || allShortCutKeyList.Count == 0)
                {
                    return;
                }

                var commandPay = this.viewModel.PayCommand;
                foreach (var model in this.viewModel.PaymentList)
                {
                    // Display text is modifierskeyshow plus "+" followed by keyshow, e.g. "CTRL"
                    // and "F2" give "CTRL+F2". When no key matches the way's code, the text is
                    // empty and no binding is made.
                    model.ShortCutpaykeyboardName =
                        (allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault() != null ?
                        ((string.IsNullOrWhiteSpace(allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().modifierskeyshow) ?
                        "" : allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().modifierskeyshow + "+") +
                        allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().keyshow) : "");

                    if (!string.IsNullOrWhiteSpace(model.ShortCutpaykeyboardName))
                    {
                        KeyBinding keyBinding = new KeyBinding();
                        keyBinding.Command = commandPay;
                        keyBinding.CommandParameter = model.code;
                        // After trimming, the stored key must name a Key enum member; Enum.Parse
                        // runs outside the try block below.
                        keyBinding.Key = (Key)Enum.Parse(typeof(Key), allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().key.Trim());

                        try
                        {
                            // CTRL与SHIFT
                            if (!string.IsNullOrWhiteSpace(allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().modifierskeyshow))
                            {
                                // Only ALT, CTRL or SHIFT, matched without regard to case, set a
                                // modifier. Any other text leaves the binding with no modifier.
                                switch (allShortCutKeyList.Where(a => a.paywaycode == model.code).FirstOrDefault().modifierskeyshow.ToUpper().Trim())
                                {
                                    case "ALT":
                                        keyBinding.Modifiers = ModifierKeys.Alt;
                                        break;
                                    case "CTRL":
                                        keyBinding.Modifiers = ModifierKeys.Control;
                                        break;
                                    case "SHIFT":
                                        keyBinding.Modifiers = ModifierKeys.Shift;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is logged, and the binding is still added below with
                            // whatever modifier was set.
                            SeviceLayer.Log4NetService.NotesToFile("Pay界面BindShortCutKey 异常:" + model.code + "  " + ex.Message);
                        }
                        this.InputBindings.Add(keyBinding);
                    }
                }
            }
        }

        private void InnerTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).Focus();
        }

        /// <summary>
        /// Text longer than 8 characters in the amount box is treated as a scanned payment code.
        /// </summary>
        private const int BarcodeLengthThreshold = 8;
        /// <summary>
        /// 复写回车，当在付款码文本框扫描后直接按下回车，不执行相应默认回车执行（扫描器自动触发回车导致输入框失去焦点）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                TextBox x = null;
                try
                {
                    // If the event source is not a TextBox, the cast throws, the Enter is marked
                    // handled and the error is logged.
                    x = (TextBox)e.Source;
                }
                catch (Exception ex)
                {
                    e.Handled = true;
                    SeviceLayer.Log4NetService.NotesToFile("Pay界面BaseWindow_PreviewKeyDown 异常:" + ex.Message);
                }
                if (x != null && x.Text.Length > BarcodeLengthThreshold)
                {
                    //支付码长度超过阈值，认为是其他业务输入，不处理（不会出现手动输入支付码长度大于阈值情况）
                    if (x.Name == "payamt")
                    {
                        // Only the payamt box is affected; shorter text and other boxes keep
                        // normal Enter handling.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 窗体关闭时清空分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseWindow_Closed(object sender, EventArgs e)
        {
            // Removes the grouping added on load from the collection's default view.
            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(orderList.ItemsSource);
            if (view != null)
            {
                view.GroupDescriptions.Clear();
            }
        }
    }
}
