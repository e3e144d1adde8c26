using System.Windows;

namespace VelmeVel
{
    /// <summary>
    /// App.xaml 的交互逻辑（入口在 Program.Main）
    /// </summary>
    public partial class App : Application
    {
    }
}
