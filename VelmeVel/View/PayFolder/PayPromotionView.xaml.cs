/*
 * Shows the available promotions in a grid to pick from, builds the view model from that list, and
 * ties the view model's close and confirm actions to this window.
 */
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.PayFolder
{
    public partial class PayPromotionView : BaseWindow
    {
        private ViewModel.PayFolder.PayPromotionViewModel vm;

        public PayPromotionView(List<Models.DtoModels.PromotionDto> promotionDtos)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.PayFolder.PayPromotionViewModel(promotionDtos);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
        /// <summary>
        /// Wired to a mouse-button event. A click sets IsSelected on the selected promotion, and
        /// nothing here clears it, so earlier picks stay marked. With no row selected, the click
        /// does nothing.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            var ss = ProDataGrid.SelectedItem as Models.DtoModels.PromotionDto;
            if(ss != null)
            {
                ss.IsSelected = true;
            }
        }
    }
}
