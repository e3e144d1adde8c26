/*
 * Hosts a RoomAddAboutDetailsViewModel built from a selected index, the about master and detail
 * DTOs and the isguest flag, binds it as data context, and passes it Close, OkClose and the
 * window.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomAddAboutDetailsView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAddAboutDetailsView : BaseWindow
    {
        private RoomAddAboutDetailsViewModel vm;
        public RoomAddAboutDetailsView(int selectIndex, t_about_masterDto aboutMaster, t_about_detailDto detailDto, bool isguest)
        {
            InitializeComponent();
            // selectIndex goes straight to the view model; this code-behind uses it nowhere else.
            this.DataContext = vm = new RoomAddAboutDetailsViewModel(selectIndex, aboutMaster, detailDto, isguest);
            vm._closeAction = Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
        }

        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}
