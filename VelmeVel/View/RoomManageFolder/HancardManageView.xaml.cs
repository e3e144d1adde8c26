/*
 * Code-behind for a user control that only loads its XAML layout; it has no other logic of its
 * own.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{  
    public partial class HancardManageView : UserControl
    {
        public HancardManageView()
        {
            this.InitializeComponent();

            DesignerProperties.GetIsInDesignMode(this);
        }
    }
}
