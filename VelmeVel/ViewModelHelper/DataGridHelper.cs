/*
 * Puts keyboard focus inside the first row of a DataGrid so arrow keys can move from there.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModelHelper
{
    public static class DataGridHelper
    {
        /// <summary>
        /// 把键盘焦点放到第一行，方便用上下键选择
        /// </summary>
        public static void FocusFirstRow(DataGrid dataGrid)
        {
            if (dataGrid == null || dataGrid.Items.Count == 0)
                return;
            // Layout and scrolling make the first row's container exist under virtualization. If
            // it still isn't generated, focus is left unchanged.
            dataGrid.UpdateLayout();
            dataGrid.ScrollIntoView(dataGrid.Items[0]);
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRow;
            if (row != null)
            {
                // Moves focus from the row to the next focusable element after it.
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
