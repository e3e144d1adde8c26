/*
 * An on-screen keypad that edits whichever TextBox is currently stored in ControlHelper.TextBox.
 * One Click handler on the layout root receives clicks from every key button and branches on the
 * button's Name and Content. It handles backspace, single-decimal-point and single-minus rules,
 * and it refocuses the target box.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.CommControls.keyboard
{
	/// <summary>
	/// keyboardCtl.xaml 的交互逻辑
	/// </summary>
	public partial class keyboardCtl : UserControl
	{
		public keyboardCtl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Button clicks bubble up to this handler, and OriginalSource identifies the key that was
		/// pressed; sources that are not buttons are ignored.
		/// </summary>
		private void LayoutRoot_Click(object sender, RoutedEventArgs e)
		{
			Button bt = e.OriginalSource as Button;
			if (bt == null)
				return;
			if (bt.Name == "keyBackspace")
			{
				if (ControlHelper.TextBox != null && ControlHelper.TextBox.Text != null)
				{
					// Text of two or more characters loses its last character, so "12.5" becomes
					// "12."; a single character leaves the box empty.
					if (ControlHelper.TextBox.Text.Length > 1)
					{
						ControlHelper.TextBox.Text = ControlHelper.TextBox.Text.Substring(0, ControlHelper.TextBox.Text.Length - 1);
					}
					else
					{
						if (ControlHelper.TextBox.Text != string.Empty || ControlHelper.TextBox.Text != "")
						{
							ControlHelper.TextBox.Text = string.Empty;
						}
					}
					ControlHelper.TextBox.Focus();
					// Placing the caret at the end keeps the next key press appending after the
					// existing text.
					ControlHelper.TextBox.SelectionStart = ControlHelper.TextBox.Text.Length;
					return;
				}
			}
			else if (bt.Name != "keyOk" && bt.Name != "keyClose")
			{
				if (ControlHelper.TextBox != null)
				{
					if (bt.Name == "keyOk")
					{
						return;
					}
                    else if (bt.Content.ToString().Contains('.') && ControlHelper.TextBox != null && ControlHelper.TextBox.Text.Contains('.') && !ControlHelper.TextBox.SelectedText.Contains('.'))
                    {
                        return;
                    }
                    else if (bt.Content.ToString().Contains('-') && ControlHelper.TextBox != null && ControlHelper.TextBox.Text.Contains('-') && !ControlHelper.TextBox.SelectedText.Contains('-'))
                    {
                        return;						
					} 
					else
					{
						// A selection that is not just whitespace clears the whole text, not only
						// the selected part, before the key is applied.
						if (!string.IsNullOrWhiteSpace(ControlHelper.TextBox.SelectedText))
						{
							ControlHelper.TextBox.Text = "";
						}
                        // A key containing a minus sign is put in front, so "5" becomes "-5"; all
                        // other keys are appended.
                        if (bt.Content.ToString().Contains('-'))
                        {
                            ControlHelper.TextBox.Text = bt.Content.ToString() + ControlHelper.TextBox.Text;
                        }
						else {
							ControlHelper.TextBox.Text += bt.Content.ToString();
						}

						// Focus and caret are moved only for keys whose content has no decimal
						// point.
						if (!bt.Content.ToString().Contains('.'))
						{
							ControlHelper.TextBox.Focus();
							ControlHelper.TextBox.SelectionStart = ControlHelper.TextBox.Text.Length;
						}

					}
				}
			}
		}
	}
}
