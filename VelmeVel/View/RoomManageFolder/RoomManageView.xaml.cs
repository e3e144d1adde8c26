/*
 * Plain user control whose constructor only loads its XAML and reads whether it is running inside
 * a designer.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomManageView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomManageView : UserControl
    {

        public RoomManageView()
        {
            InitializeComponent();

            bool isInDesignMode = DesignerProperties.GetIsInDesignMode(this);

        }
    }
}
