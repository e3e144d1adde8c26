/*
 * Static helpers shared by view models. They check permissions against the role map in
 * CommBusiness.roleinfos and attach a dialog to the active window found by
 * DialogHelper.GetTopWindow. They also convert sequences to ObservableCollection and search the
 * WPF visual tree recursively up or down.
 */
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace VelmeVel.ViewModelHelper
{
    /// <summary>
    /// 公共帮助方法：权限判断、窗口置顶、集合转换、可视树查找
    /// </summary>
    public static class BaseHelper
    {
        /// <summary>
        /// 当前登录用户是否拥有该权限（只判断，不弹授权窗口）。
        /// 登录时服务器返回的 rolemap 保存在 CommBusiness.roleinfos，键为菜单编号 "0"+权限值，
        /// 与授权窗口向服务器提交的 menuid 相同。
        /// </summary>
        public static bool OnlyCheckPermission(EnumPermission enumPermission)
        {
            // When no role map is loaded, every permission is treated as missing.
            if (CommBusiness.roleinfos == null)
                return false;
            // Example: an enum value of 12 is looked up under the key "012".
            return CommBusiness.roleinfos.ContainsKey("0" + (int)enumPermission);
        }

        /// <summary>
        /// 弹出前把窗口放到最前：有当前活动窗口时以它为 Owner，否则置顶
        /// </summary>
        public static void WindowTopmoust(this Window window)
        {
            if (window == null)
                return;
            Window owner = DialogHelper.GetTopWindow();
            // A window cannot own itself, and an owner on another dispatcher thread would throw,
            // so both cases are excluded. The owner must also be loaded, and an existing Owner is
            // never replaced.
            if (owner != null && owner != window && owner.IsLoaded && owner.Dispatcher == window.Dispatcher && window.Owner == null)
            {
                window.Owner = owner;
            }
            else
            {
                // Also reached when the window already has an owner, so it becomes topmost as
                // well.
                window.Topmost = true;
            }
        }

        /// <summary>
        /// 转换为 ObservableCollection（null 得到空集合）
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return source == null ? new ObservableCollection<T>() : new ObservableCollection<T>(source);
        }

        /// <summary>
        /// 把 source 的元素依次加入 target
        /// </summary>
        public static void ToObservableCollection<T>(this IEnumerable<T> source, ObservableCollection<T> target)
        {
            // If either argument is null nothing is added; existing items in target are kept.
            if (source == null || target == null)
                return;
            foreach (T item in source)
            {
                target.Add(item);
            }
        }

        /// <summary>
        /// 查找可视树中所有 T 类型的子元素
        /// </summary>
        public static List<T> FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            List<T> list = new List<T>();
            if (obj == null)
                return list;
            // Depth-first and pre-order: a match is listed before its own descendants, matches
            // nested inside matches are included too, and obj itself is never included.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    list.Add((T)child);
                }
                list.AddRange(FindVisualChild<T>(child));
            }
            return list;
        }

        /// <summary>
        /// 查找可视树中最近的 T 类型父元素，没有则返回 null
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            while (obj != null)
            {
                // The search starts at the parent, so obj itself is never returned even when it is
                // a T.
                obj = VisualTreeHelper.GetParent(obj);
                if (obj is T)
                    return (T)obj;
            }
            return null;
        }
    }
}
