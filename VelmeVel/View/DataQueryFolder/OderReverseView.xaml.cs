/*
 * Builds OderReverseViewModel for the given sale order as the data context and hands it Close,
 * OkClose and the window itself, so the view model can end the dialog and parent its own windows.
 */
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.CommandWpf;
using VelmeVel.ViewModel.DataQueryFolder;
using StyleCommon.BaseControls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// OderReverseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OderReverseView : BaseWindow
    {
        OderReverseViewModel vm;
        public OderReverseView(t_sale_masterDto saleMaster)
        {
            InitializeComponent();
            this.DataContext = vm = new OderReverseViewModel(saleMaster);
            // The view model only receives these callbacks and the owner here, so anything it does
            // with them must come after construction.
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }


    }
}
