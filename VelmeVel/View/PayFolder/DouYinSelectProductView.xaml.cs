/*
 * Code-behind for a product-picking window built on a DouYinFavourableModel. The view model gets
 * two callbacks, a plain Close and OkClose, and a reference to this window as its owner. Two
 * buttons page the product list up or down by one screenful, using the ScrollViewer inside
 * lbProduct.
 */
namespace VelmeVel.View.PayFolder
{
    using System.Windows;
    using System.Windows.Controls;
    using VelmeVel.ViewModel.PayFolder;
    using VelmeVel.ViewModelHelper;
    using Models.DtoModels;
    using StyleCommon.BaseControls;

    /// <summary>
    /// DouYinSelectProductView.xaml 的交互逻辑
    /// </summary>
    public partial class DouYinSelectProductView : BaseWindow
    {
        private DouYinSelectProductViewModel vm;
        public DouYinSelectProductView(DouYinFavourableModel model)
        {
            InitializeComponent();
            DataContext = vm = new DouYinSelectProductViewModel(model);
            // The view model ends the dialog through these delegates and has no direct reference
            // to the window's close methods.
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer comes from the list's template, so it is searched for in the visual
            // tree on each click.
            ScrollViewer scrollViewer = VisualUIHelper.FindVisualChild<ScrollViewer>(this.lbProduct);

            double offset = scrollViewer.VerticalOffset;
            double viewHeight = scrollViewer.ViewportHeight;
            // Scrolls up one viewport height. For example, offset 300 with viewport 200 moves to
            // 100.
            scrollViewer.ScrollToVerticalOffset(offset - viewHeight);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = VisualUIHelper.FindVisualChild<ScrollViewer>(this.lbProduct);

            double offset = scrollViewer.VerticalOffset;
            double viewHeight = scrollViewer.ViewportHeight;
            // Scrolls down one viewport height. Offset 100 with viewport 200 moves to 300.
            scrollViewer.ScrollToVerticalOffset(offset + viewHeight);
        }
    }
}
