/*
 * Shows a grid of combo entries to pick from, builds its view model from that list, and ties the
 * view model's close and confirm actions to this window.
 */
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.PayFolder
{
    public partial class PayComboView : BaseWindow
    {
        private ViewModel.PayFolder.PayComboViewModel vm;

        public PayComboView(List<Models.DtoModels.HXComboDto> hXComboList)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.PayFolder.PayComboViewModel(hXComboList);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        /// <summary>
        /// Handles a mouse-button event, not a selection change. A click sets IsSelected on the
        /// selected combo, and nothing here sets it back to false, so a row stays marked after
        /// selection moves. With no row selected, the click does nothing.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            var ss = ProDataGrid.SelectedItem as Models.DtoModels.HXComboDto;
            if (ss != null)
            {
                ss.IsSelected = true;
            }
        }
    }
}
