using System.Windows.Controls;

namespace StyleCommon.CommControls
{
    /// <summary>
    /// 输入框
    /// </summary>
    public class TextBoxEx : TextBox
    {
    }
}
