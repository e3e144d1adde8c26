/*
 * Shortcut key settings control that binds its view model and records key presses from two text
 * boxes into vm.selectModel. The first box accepts only Shift, Ctrl or Alt as the modifier; the
 * second takes the main key after rejecting modifiers, reserved keys and keys already present in
 * vm.shortcutkeylist, and it sets openflag to 1 when a key is accepted. Escape clears the box's
 * part of the selected entry. Grid rows are numbered from 1, and selection events that bubble up
 * from inner controls are stopped at the tab control.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModel.SetManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using StyleCommon.BaseControls;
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
        ShortcutKeySettingControlViewModel vm;
        public ShortcutKeySettingControl()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.DataContext = vm = new ShortcutKeySettingControlViewModel();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from grids or combo boxes inside
            // the tabs; only events raised by the TabControl itself are left unhandled.
            if (e.Source.GetType() != typeof(TabControl))
            {
                e.Handled = true;
            }
        }

        private void DetailDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1; it runs for each row as it loads,
            // including recycled rows.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
               // Escape clears the modifier and is marked handled, so the box does nothing else
               // with the key.
               vm.selectModel.modifierskey = string.Empty;
                e.Handled = true;
                return;
            }
            string modifyKey=string.Empty;
            // Left and right keys are stored under one name, for example RightCtrl is saved as
            // "LeftCtrl"; WPF reports Alt presses as Key.System.
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                    modifyKey = "LeftShift";
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    modifyKey = "LeftCtrl";
                    break;
                case Key.System:
                    modifyKey = "System";
                    break;
            }
            // Any key other than Shift, Ctrl or Alt shows a warning and is swallowed, so the box
            // never takes ordinary text.
            if (string.IsNullOrWhiteSpace(modifyKey))
            {
                CMessageBox.Show(Constants.ComboxKeyWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            vm.selectModel.modifierskey = modifyKey;
        }

        private void TextBox_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // Escape clears the text, the key and openflag, so the entry no longer has a key.
            if (e.Key == Key.Escape)
            {
                (sender as TextBox).Text = string.Empty;
                vm.selectModel.key = string.Empty;
                vm.selectModel.openflag = 0;
                e.Handled = true;
                return;
            }
            string writeKey = string.Empty;
            // Modifier keys alone are refused here, because they belong in the other box.
            switch (e.Key)//禁止输入组合键
            {
                case Key.LeftCtrl:
                    writeKey = e.Key.ToString();
                    break;
                case Key.LeftShift:
                    writeKey = e.Key.ToString();
                    break;
                case Key.System:
                    writeKey = e.Key.ToString();
                    break;
                case Key.RightCtrl:
                    writeKey = e.Key.ToString();
                    break;
                case Key.RightShift:
                    writeKey = e.Key.ToString();
                    break;
            }
            if (!string.IsNullOrWhiteSpace(writeKey))
            {
                CMessageBox.Show(Constants.IsComboxKey, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            // Relies on Key.A through Key.Z being contiguous enum values; a bare letter is refused
            // only for MainView shortcuts that have no modifier yet.
            if ((int)Key.A <= (int)e.Key && (int)e.Key <= (int)Key.Z && string.IsNullOrWhiteSpace(vm.selectModel.modifierskey)&&vm.shortcutkeyType==(int)ShortCutKeyType.MainView)
            {
                CMessageBox.Show(Constants.AZSetComboxFirst, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            // Back, Enter, the Windows keys and the Up and Down arrows are refused as reserved
            // keys.
            if (e.Key == Key.Back || e.Key == Key.Enter || e.Key == Key.LWin || e.Key == Key.RWin || e.Key == Key.Up || e.Key == Key.Down ) // 禁止输入退格键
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
            // && binds tighter than ||, so F8 and H are refused only when the shortcut type is
            // PayWayType.
            if (e.Key == Key.F8 && vm.shortcutkeyType == (int)ShortCutKeyType.PayWayType || e.Key == Key.H && vm.shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                CMessageBox.Show(Constants.SystemHotKeyWarning, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            // Compares only the key name with every entry in the list and ignores modifiers, so a
            // key used anywhere, with or without a modifier, is refused.
            if (vm.shortcutkeylist.Where(a => a.key == e.Key.ToString()).Count() > 0)
            {
                CMessageBox.Show(Constants.ShortCutKeyIsSetted, "", CMessageBoxButton.OK, CMessageBoxImage.None);
                e.Handled = true;
                return;
            }
            // Stores the Key enum name, for example "F5"; marking the event handled stops the key
            // from also being typed into the box.
            vm.selectModel.key = e.Key.ToString();
            vm.selectModel.openflag = 1;
            e.Handled = true;
        }
    }
}
