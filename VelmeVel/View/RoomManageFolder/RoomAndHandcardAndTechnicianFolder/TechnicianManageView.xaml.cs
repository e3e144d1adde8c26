/*
 * Code-behind for the technician list control. It takes over mouse wheel scrolling on
 * TechnicianList, scrolling its inner ScrollViewer by the wheel delta, and has a helper that finds
 * the first visual descendant of a given type.
 */
namespace VelmeVel.View.RoomManageFolder.RoomAndHandcardAndTechnicianFolder
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// TechnicianManageView.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianManageView : UserControl
    {
        public TechnicianManageView()
        {
            InitializeComponent();
            DesignerProperties.GetIsInDesignMode(this);//取出当IsInDesignMode的属性值 (能准确判断当前是否是设计模式)
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            ListBox parent = sender as ListBox;
            Point point = e.GetPosition(parent);

            if (point.X >= 0 && point.X <= parent.ActualWidth && point.Y >= 0)
            {
                double offsetY = point.Y;
                double parentHeight = parent.ActualHeight;
            }
        }

        /// <summary>
        /// Handling the wheel here means the list scrolls even when the pointer is over an inner
        /// element that would otherwise consume the event.
        /// </summary>
        private void listbox2_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(this.TechnicianList);
            if (scrollViewer != null)
            {
                // A positive Delta (wheel up, typically 120 per notch) lowers the offset, so a
                // notch from offset 500 moves to 380.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                // Marking the event handled stops the default scroll, which would otherwise apply
                // a second time.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first element of type T in child
        /// order, checking each child before its descendants, or null if none is found.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    // When a child is not a T, its subtree is searched fully before moving on to
                    // the next sibling.
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }
    }
}
