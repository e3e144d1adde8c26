/*
 * Code-behind for the shortcut key settings page, where the view model's selected row gets a
 * modifier and a key. One text box accepts only Ctrl, Shift or Alt (reported as Key.System) and
 * stores it in selectModel.modifierskey. The other accepts a single non-modifier key and rejects
 * reserved, screen-specific and already used keys with a message. On success it stores the key
 * name and sets openflag to 1. Escape in either box clears what that box sets.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// ShortcutKeySettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutKeySettingControl : BaseUserControl
    {
        private ViewModel.SetManageFolder.ShortcutKeySettingControlViewModel vm;

        public ShortcutKeySettingControl()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }
            DataContext = vm = new ViewModel.SetManageFolder.ShortcutKeySettingControlViewModel();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs. Those events are marked
            // handled so only the TabControl's own change travels upward. The test compares the
            // exact type, so a TabControl subclass counts as another source.
            if (e.Source.GetType() != typeof(System.Windows.Controls.TabControl))
                e.Handled = true;
        }

        private void DetailDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header is the 1-based row number, so row index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 组合键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape clears only the modifier and keeps the key already chosen.
                vm.selectModel.modifierskey = string.Empty;
                e.Handled = true;
                return;
            }
            string inputKey = string.Empty;
            switch (e.Key)
            {
                // Right Ctrl and right Shift are stored under the left names, so both sides save
                // the same value; for example, RightShift becomes LeftShift.
                case Key.LeftCtrl: inputKey = "LeftCtrl"; break;
                case Key.RightCtrl: inputKey = "LeftCtrl"; break;
                case Key.LeftShift: inputKey = "LeftShift"; break;
                case Key.RightShift: inputKey = "LeftShift"; break;
                case Key.System: inputKey = "System"; break;
            }
            if (string.IsNullOrWhiteSpace(inputKey))
            {
                // Any other key is refused and marked handled so it is not typed into the box.
                CMessageBox.Show(Constants.ComboxKeyWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            vm.selectModel.modifierskey = inputKey;
        }

        /// <summary>
        /// 单个按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                (sender as TextBox).Text = string.Empty;
                vm.selectModel.key = string.Empty;
                vm.selectModel.openflag = 0;
                e.Handled = true;
                return;
            }
            string inputKey = string.Empty;
            switch (e.Key)
            {
                // Modifier keys get a name here only so the test below can refuse them in the
                // single-key box.
                case Key.LeftCtrl: inputKey = e.Key.ToString(); break;
                case Key.RightCtrl: inputKey = e.Key.ToString(); break;
                case Key.LeftShift: inputKey = e.Key.ToString(); break;
                case Key.RightShift: inputKey = e.Key.ToString(); break;
                case Key.System: inputKey = e.Key.ToString(); break;
            }

            //判定键是组合键
            if (!string.IsNullOrWhiteSpace(inputKey))
            {
                CMessageBox.Show(Constants.IsComboxKey, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            //报表类  -没有组合键的情况下不允许快捷字母键或数字键
            if ((int)e.Key >= (int)Key.A && (int)e.Key <= (int)Key.Z && string.IsNullOrWhiteSpace(vm.selectModel.modifierskey) && vm.shortcutkeyType == 0)
            {
                // When shortcutkeyType is 0, letters need a modifier first. Key.A to Key.Z are
                // consecutive in the enum, so the range covers all 26 letters.
                CMessageBox.Show(Constants.AZSetComboxFirst, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }

            // Backspace, Enter, both Windows keys and the up and down arrows are refused for every
            // shortcut type.
            if (e.Key == Key.Back || e.Key == Key.Return || e.Key == Key.LWin || e.Key == Key.RWin || e.Key == Key.Up || e.Key == Key.Down)
            {
                CMessageBox.Show(Constants.SystemHotKeyWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.F1)
            {
                CMessageBox.Show(Constants.F1KeySettingWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.F10)
            {
                CMessageBox.Show(Constants.F10KeySettingWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }

            //收银界面设置F8为会员流失，H为会员合并 2022-06-24 增加限制
            if ((e.Key == Key.F8 && vm.shortcutkeyType == (int)Models.EnumModels.ShortcutKeyTypeEnum.收银界面) ||
                 (e.Key == Key.H && vm.shortcutkeyType == (int)Models.EnumModels.ShortcutKeyTypeEnum.收银界面))
            {
                // For the 收银界面 shortcut type, F8 and H are refused as well, with the same hot key
                // message.
                CMessageBox.Show(Constants.SystemHotKeyWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }

            // A key already used by any row in shortcutkeylist is refused. Only the key name is
            // compared, so F5 counts as taken even if the other row pairs it with a different
            // modifier.
            if (vm.shortcutkeylist.Where(a => a.key == e.Key.ToString()).Count() > 0)
            {
                CMessageBox.Show(Constants.ShortCutKeyIsSetted, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }

            // Store the key name (for example "F5") and switch the row on. The event is marked
            // handled so the box does not also type the character.
            vm.selectModel.key = e.Key.ToString();
            vm.selectModel.openflag = 1;
            e.Handled = true;
        }
    }
}
