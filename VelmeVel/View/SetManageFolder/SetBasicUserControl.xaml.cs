/*
 * Loads the XAML layout of a basic settings control derived from BaseUserControl; the constructor
 * does nothing beyond InitializeComponent.
 */
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// SetBasicUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SetBasicUserControl : BaseUserControl
    {
        public SetBasicUserControl()
        {
            InitializeComponent();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
