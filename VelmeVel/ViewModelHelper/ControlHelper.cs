/*
 * KeyDown filters for numeric text boxes. They work out the text a key would produce and block the
 * key by setting e.Handled when that text is not a decimal within the allowed range.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModelHelper
{
    public static class ControlHelper
    {
        /// <summary>
        /// 屏幕小键盘当前输入的文本框
        /// </summary>
        public static TextBox TextBox { get; set; }

        /// <summary>
        /// 金额文本框只允许输入数字和一个小数点
        /// </summary>
        public static void DecimalTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the full decimal range, so only the number format is checked.
            DecimalTextBox_KeyDown(sender, e, decimal.MinValue, decimal.MaxValue);
        }

        /// <summary>
        /// 金额文本框只允许输入数字和一个小数点，且输入后的值在 min 到 max 之间
        /// </summary>
        public static void DecimalTextBox_KeyDown(object sender, KeyEventArgs e, decimal min, decimal max)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;
            string input;
            // Main-row digits count only with no modifiers, so Shift+digit falls through to the
            // blocked branch. Keypad digits are accepted with any modifier.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 && Keyboard.Modifiers == ModifierKeys.None)
                input = ((int)(e.Key - Key.D0)).ToString();
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                input = ((int)(e.Key - Key.NumPad0)).ToString();
            else if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                input = ".";
            else if ((e.Key == Key.Subtract || e.Key == Key.OemMinus) && min < 0)
                input = "-";
            else
            {
                // 编辑、导航键照常处理，其他字符不接收
                switch (e.Key)
                {
                    case Key.Back:
                    case Key.Delete:
                    case Key.Tab:
                    case Key.Enter:
                    case Key.Escape:
                    case Key.Left:
                    case Key.Right:
                    case Key.Up:
                    case Key.Down:
                    case Key.Home:
                    case Key.End:
                        return;
                }
                // Ctrl shortcuts such as paste are let through, and the text they insert is not
                // checked here.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                    return;
                e.Handled = true;
                return;
            }
            string text = textBox.Text ?? "";
            // Simulates replacing the selection with the key. For example, "12.5" with "2"
            // selected and "." typed becomes "1..5", which fails to parse, so a second point is
            // rejected.
            string newText = text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, input);
            // A lone minus is allowed so a negative number can be started.
            if (newText == "-")
                return;
            decimal value;
            // Invariant culture makes "." the decimal point. A lone "." does not parse, so an
            // empty box must start with a digit. With max 100, "100" is accepted but typing
            // another 0 gives 1000 and is blocked.
            if (!decimal.TryParse(newText, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value)
                || value < min || value > max)
            {
                e.Handled = true;
            }
        }
    }
}
