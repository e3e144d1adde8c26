/*
 * SMS warning dialog. The view model receives the title, mobile number and SMS type. It closes the
 * window with confirmation through OkClose and moves focus to the input box through a callback.
 */
using VelmeVel.ViewModel.PayFolder;

namespace VelmeVel.View.PayFolder
{
    using StyleCommon.BaseControls;

    /// <summary>
    /// SMSWarningView.xaml 的交互逻辑
    /// </summary>
    public partial class SMSWarningView : BaseWindow
    {
        SMSWarningViewModel vm;

        public SMSWarningView(string winTitle, string mobile, int smstype)
        {
            InitializeComponent();
            this.DataContext = vm = new SMSWarningViewModel(winTitle, mobile, smstype);
            vm._OkcloseAction = OkClose;
            vm._actionFocus = txtFocus;
            vm.OwnerWindow = this;
        }

        private void txtFocus()
        {
            // Invoked by the view model through _actionFocus, so it decides when the input box
            // gets focus.
            txtInput.Focus();
        }
    }
}
