using System.Windows.Controls;

namespace StyleCommon.BaseControls
{
    /// <summary>
    /// 页面与用户控件的基类
    /// </summary>
    public class BaseUserControl : UserControl
    {
    }
}
