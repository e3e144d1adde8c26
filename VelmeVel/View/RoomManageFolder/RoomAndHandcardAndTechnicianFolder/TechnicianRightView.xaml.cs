/*
 * User control for the technician side panel, which only loads its XAML; its content comes from
 * bindings and the markup.
 */
namespace VelmeVel.View.RoomManageFolder.RoomAndHandcardAndTechnicianFolder
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// TechnicianRightView.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianRightView : UserControl
    {
        public TechnicianRightView()
        {
            InitializeComponent();
            DesignerProperties.GetIsInDesignMode(this);//取出当IsInDesignMode的属性值 (能准确判断当前是否是设计模式)
        }
    }
}
