/*
 * Dialog that shows the details of one sale master. The constructor builds the view model from the
 * passed master. It wires the view model's close and confirm-close actions to this window and
 * makes the window its owner.
 */
using VelmeVel.ViewModel.OnlineDataQueryFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.OnlineDataQueryFolder
{
    /// <summary>
    /// OnlineOrderDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineOrderDetailView : BaseWindow
    {
        OnlineOrderDetailViewModel vm;
        public OnlineOrderDetailView(t_sale_masterDto master)
        {
            InitializeComponent();
            this.DataContext = vm = new VelmeVel.ViewModel.OnlineDataQueryFolder.OnlineOrderDetailViewModel(master);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        public void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Headers are the zero-based row index plus one, so numbering always starts at 1 with
            // no page offset.
            e.Row.Header = (e.Row.GetIndex() + 1);
        }
    }
}
