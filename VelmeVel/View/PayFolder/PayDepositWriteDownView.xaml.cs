/*
 * Code-behind for a deposit write-down window. The deposit list, hand card id and amount to pay go
 * to PayDepositWriteDownViewModel, and the grid rows are numbered from 1.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// PayDepositWriteDownView.xaml 的交互逻辑
    /// </summary>
    public partial class PayDepositWriteDownView : BaseWindow
    {
        private PayDepositWriteDownViewModel vm;
        public PayDepositWriteDownView(ObservableCollection<DepositInfo> depositInfoList, string handcardid, decimal payamt)
        {
            InitializeComponent();
            this.DataContext = vm = new PayDepositWriteDownViewModel(depositInfoList, handcardid, payamt);

            // OkClose ends a confirmed write-down; Close is the cancel path.
            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 1. The header is set again each
            // time a row is loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
