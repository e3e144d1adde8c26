/*
 * User control code-behind that creates a TechnicianManageUserControlViewModel as its data context
 * through one of two constructors. These differ in design-mode handling and in whether an owner
 * window reaches the view model.
 */
using VelmeVel.ViewModel.TechnicianManageFolder;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.TechnicianManageFolder
{
    /// <summary>
    /// TechnicianManageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianManageUserControl
    {
        /// <summary>
        /// Holds the same view model instance assigned to DataContext; it stays null when the
        /// parameterless constructor runs in the designer.
        /// </summary>
        private TechnicianManageUserControlViewModel vm;

        public TechnicianManageUserControl()
        {
            InitializeComponent();
            // In design mode the constructor returns before creating the view model, leaving both
            // DataContext and vm unset.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            DataContext = vm = new TechnicianManageUserControlViewModel();
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one has no design-mode check and also passes
        /// the owner window to the view model; the other constructor does not set OwnerWindow.
        /// </summary>
        public TechnicianManageUserControl(System.Windows.Window ownerWindow)
        {
            InitializeComponent();
            DataContext = vm = new TechnicianManageUserControlViewModel();
            vm.OwnerWindow = ownerWindow;
        }


        private void techniciandetail_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }
        
        private void Technician_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
        }


        #region 下拉列表事件

        private void cbbStatuList_LableCbSelectionChanged(object sender, RoutedEventArgs e)
        {

        }
        private void cbbWorkList_LableCbSelectionChanged(object sender, RoutedEventArgs e)
        {

        }
        private void cbbQryTechnicianTypeList_LableCbSelectionChanged(object sender, RoutedEventArgs e)
        {

        }
        private void cbbQryTechnicianTypeListTwo_LableCbSelectionChanged(object sender, RoutedEventArgs e)
        {

        }

        #endregion

      
        private void ServiceCheckBoxClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void techniciandetail_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void roomdetail_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItem_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
