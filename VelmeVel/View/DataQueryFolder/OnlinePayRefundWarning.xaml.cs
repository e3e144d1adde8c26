/*
 * Shows a notice about refunding an online payment, with the payment name and an optional title
 * passed to OnlinePayRefundWarningViewModel together with two callbacks: Close to dismiss the
 * window and OkClose to confirm.
 */
using VelmeVel.ViewModel.DataQueryFolder;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.DataQueryFolder
{
    /// <summary>
    /// 在线支付退款提示
    /// </summary>
    public partial class OnlinePayRefundWarning : BaseWindow
    {
        public OnlinePayRefundWarning( string payname,string title = "")
        {
            InitializeComponent();
            
            var viewmode = new OnlinePayRefundWarningViewModel(Close,OkClose,payname,title);           
            this.DataContext = viewmode;
            this.Loaded += OnlinePayRefundWarning_Loaded;

        }
        private void OnlinePayRefundWarning_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        private void OkClose()
        {
            // Setting DialogResult to true lets a caller that opened this window with ShowDialog
            // read that the user confirmed; WPF throws if DialogResult is set on a window that was
            // not shown as a dialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
