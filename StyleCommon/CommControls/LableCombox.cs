using System.Windows;
using System.Windows.Controls;

namespace StyleCommon.CommControls
{
    /// <summary>
    /// 带选择变更事件的下拉框
    /// </summary>
    public class LableCombox : ComboBox
    {
        /// <summary>
        /// 选择项变更
        /// </summary>
        public event RoutedEventHandler LableCbSelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            LableCbSelectionChanged?.Invoke(this, e);
        }
    }
}
