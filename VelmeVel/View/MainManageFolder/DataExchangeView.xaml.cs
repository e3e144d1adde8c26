/*
 * Hosts the manual data-exchange dialog with a LoginLoadingViewModel built from false and 1, which
 * can close the window either way and uses it as owner. Up and Down set the view model's increment
 * to 1 or 0 and check the matching radio button, keeping the two in step.
 */
using VelmeVel.ViewModel;
using StyleCommon.BaseControls;
using System.Windows.Input;
using SeviceLayer;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// DataExchangeView.xaml 的交互逻辑
    /// </summary>
    public partial class DataExchangeView : BaseWindow
    {
        LoginLoadingViewModel vm;
        public DataExchangeView()
        {
            InitializeComponent();
            vm = new LoginLoadingViewModel(false, 1);
            this.DataContext = vm;
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm.OwnerWindow = this;
            // Logs entry into manual data exchange.
            Log4NetService.NotesToFile("进入 手动数据交换");
        }

        private void BaseWindow_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                {
                    vm.increment = 1;
                    rbUpdate.IsChecked = true;
                    return;
                }
                case Key.Down:
                {
                    vm.increment = 0;
                    rbAll.IsChecked = true;
                    return;
                }
            }
        }
    }
}
