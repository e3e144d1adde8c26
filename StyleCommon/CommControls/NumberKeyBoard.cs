using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace StyleCommon.CommControls
{
    /// <summary>
    /// 数字小键盘：按键输入到已注册的输入框
    /// </summary>
    public class NumberKeyBoard : UserControl
    {
        private const string BackspaceKey = "←";
        private TextBox textBox;

        public NumberKeyBoard()
        {
            UniformGrid grid = new UniformGrid { Columns = 3 };
            foreach (string key in new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0", BackspaceKey })
            {
                Button button = new Button { Content = key, Focusable = false };
                button.Click += Key_Click;
                grid.Children.Add(button);
            }
            Content = grid;
        }

        /// <summary>
        /// 绑定键盘要输入的输入框
        /// </summary>
        public void RegisterTextBox(TextBox textBox)
        {
            this.textBox = textBox;
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            if (textBox == null)
                return;
            string key = (string)((Button)sender).Content;
            int start = textBox.SelectionStart;
            string text = textBox.Text ?? "";
            if (textBox.SelectionLength > 0)
            {
                text = text.Remove(start, textBox.SelectionLength);
            }
            else if (key == BackspaceKey)
            {
                if (start == 0)
                    return;
                start--;
                text = text.Remove(start, 1);
            }
            if (key != BackspaceKey)
            {
                text = text.Insert(start, key);
                start += key.Length;
            }
            textBox.Text = text;
            textBox.SelectionStart = start;
            textBox.Focus();
        }
    }
}
