/*
 * A WPF window base that lets subclasses raise PropertyChanged for bindings by property name.
 */
using System.ComponentModel;
using System.Windows;

namespace ComBusinessLayer
{
    /// <summary>
    /// 业务层窗口基类（BusLoadingWait 的基类），提供属性变更通知
    /// </summary>
    public class BusinessBaseWindows : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
