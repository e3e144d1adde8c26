using System.Windows;

namespace VelmeVel.UI.LoadingWindow
{
    /// <summary>
    /// WPFLoadWindow.xaml 的交互逻辑：WPFLoadingHelper 显示的加载窗口
    /// </summary>
    public partial class WPFLoadWindow : Window
    {
        public WPFLoadWindow()
        {
            InitializeComponent();
        }
    }
}
