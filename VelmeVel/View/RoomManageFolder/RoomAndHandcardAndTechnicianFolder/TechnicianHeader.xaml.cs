/*
 * User control for the technician header, which only loads its XAML. Any data it shows comes
 * through bindings from its DataContext.
 */
namespace VelmeVel.View.RoomManageFolder.RoomAndHandcardAndTechnicianFolder
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// TechnicianHeader.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianHeader : UserControl
    {
        public TechnicianHeader()
        {
            InitializeComponent();
            DesignerProperties.GetIsInDesignMode(this);//取出当IsInDesignMode的属性值 (能准确判断当前是否是设计模式)
        }

        private void cbbWorkList_LableCbSelectionChanged(object sender, RoutedEventArgs e)
        {
        }
    }
}
