/*
 * Code-behind for the group-buy product verification window. It builds the view model from the
 * given DouYinFavourableModel and hands it the window's OkClose and Close methods, which the view
 * model calls to end the dialog.
 */
using VelmeVel.ViewModel.TuanGou;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;
namespace VelmeVel.View.TuanGou
{
    /// <summary>
    /// PosTuanGoVerifyWin.xaml 的交互逻辑
    /// </summary>
    public partial class PosTuanGoVerifyProductView : BaseWindow
    {
        public PosTuanGoVerifyProductViewModel vm;

        public PosTuanGoVerifyProductView(DouYinFavourableModel model)
        {
            InitializeComponent();
            this.DataContext = vm = new PosTuanGoVerifyProductViewModel(model);
            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
        }
    }
}
