/*
 * Finds the application's active window by scanning Application.Current.Windows. It returns null
 * when there is no Application or no active window.
 */
using System.Windows;

namespace VelmeVel.ViewModelHelper
{
    public static class DialogHelper
    {
        /// <summary>
        /// 本程序当前处于激活状态的窗口（最上层的窗口），程序不在前台时返回 null
        /// </summary>
        public static Window GetTopWindow()
        {
            if (Application.Current == null)
                return null;
            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                    return window;
            }
            return null;
        }
    }
}
