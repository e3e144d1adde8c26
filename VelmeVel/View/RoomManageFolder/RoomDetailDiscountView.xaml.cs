/*
 * Dialog for a room detail discount. The view model is built from the selected room detail and the
 * operation code, and gets this window as its owner and OkActionClose as its confirm callback.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomDetailDiscountView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomDetailDiscountView : BaseWindow
    {
        RoomDetailDiscountViewModel viewModel;
        public RoomDetailDiscountView(RoomDetailsDto selectroomDetailsDto, int operation)
        {
            InitializeComponent();
            DataContext = viewModel = new RoomDetailDiscountViewModel(OkActionClose, selectroomDetailsDto, operation);
            viewModel.OwnerWindow = this;
        }

        /// <summary>
        /// Setting DialogResult to true lets a caller of ShowDialog see the confirmation, and Close
        /// then ends the window.
        /// </summary>
        private void OkActionClose()
        {
            this.DialogResult = true;
            this.Close();
        }

    }
}
