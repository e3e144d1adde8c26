/*
 * Depth-first search of a WPF visual tree: each child is tested against T before its own subtree
 * is searched, and the first match is returned, or null when none exists. The parent itself is not
 * tested.
 */
using System.Windows;
using System.Windows.Media;

namespace VelmeVel.ViewModelHelper
{
    public static class VisualUIHelper
    {
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                    return (T)child;

                var childOfChild = FindVisualChild<T>(child);

                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }
    }
}
