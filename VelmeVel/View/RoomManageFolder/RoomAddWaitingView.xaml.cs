/*
 * Code-behind for a plain window that only loads its XAML layout and has no logic of its own.
 */
using System.Windows;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAddWaitingView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddWaitingView : Window
    {
        public RoomAddWaitingView()
        {
            InitializeComponent();
        }
    }
}
