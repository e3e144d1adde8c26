/*
 * Window code-behind that wraps a t_sale_obvinorDto in a HandOverDetailViewModel, gives the view
 * model its close callbacks and owner window, and numbers data grid rows.
 */
using VelmeVel.ViewModel.ShiftHandoverFolder;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.ShiftHandoverFolder
{
    /// <summary>
    /// HandOverDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class HandOverDetailView
    {
        private HandOverDetailViewModel vm;

        public HandOverDetailView(t_sale_obvinorDto info)
        {
            InitializeComponent();
            DataContext = vm = new HandOverDetailViewModel(info);
            // The view model receives this view's Close and OkClose methods as delegates, so it
            // can invoke them itself.
            vm._closeAction = new Action(Close);
            vm._OkcloseAction = new Action(OkClose);
            vm.OwnerWindow = this;
        }
        public void DataGridOrder_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position, so the row at index 0 reads 1 and index 4 reads
            // 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
