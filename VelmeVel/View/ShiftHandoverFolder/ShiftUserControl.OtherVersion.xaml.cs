/*
 * User control code-behind that creates a ShiftUserControlViewModel bound to itself and stores the
 * caller's owner window on it. It reads the view model's paging state to number grid rows across
 * pages and suppresses touch boundary feedback.
 */
using VelmeVel.ViewModel.ShiftHandoverFolder;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.ShiftHandoverFolder
{
    /// <summary>
    /// ShiftUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftUserControl
    {
        private ShiftUserControlViewModel vm;

        public ShiftUserControl(Window ownerWindow)
        {
            InitializeComponent();
            DataContext = vm = new ShiftUserControlViewModel(this);
            vm.OwnerWindow = ownerWindow;
        }
        public void DataGridOrder_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            if(vm.CurrentPage == 1)
            {
                e.Row.Header = e.Row.GetIndex() + 1;
            }
            else
            {
                // Adds the rows of all earlier pages: with CurrentPage 3 and PageSize 20, the row
                // at index 0 shows 0 + 2*20 + 1 = 41; on page 1 this formula would give the same
                // result as the first branch.
                e.Row.Header = e.Row.GetIndex() + (vm.CurrentPage - 1) * vm.PageSize + 1;
            }
        }

        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF's default boundary feedback, which moves the
            // window when a touch scroll reaches the end of its content.
            e.Handled = true;
        }
    }
}
