/*
 * Code-behind for the group-buy coupon verification window. The view model gets the window's close
 * methods and a focus callback that, like the Loaded handler, focuses the scan box when InputType
 * is 1 and the typed-input box otherwise. Every TextBox that gains focus is registered with the
 * on-screen keyboard control. Pressing Enter in the input box sends the trimmed code to
 * SearchTuanGouCoupons.
 */
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VelmeVel.ViewModel.TuanGou;
using StyleCommon.CommControls;

namespace VelmeVel.View.TuanGou
{
    /// <summary>
    /// PosTuanGoVerifyWin.xaml 的交互逻辑
    /// </summary>
    public partial class PosTuanGoVerifyView : BaseWindow
    {
        #region 字段
        public PosTuanGoVerifyViewModel vm;
        #endregion

        #region 构造函数
        public PosTuanGoVerifyView()
        {
            InitializeComponent();
            this.DataContext = vm = new PosTuanGoVerifyViewModel();
            vm._OkcloseAction = this.OkClose;
            vm._closeAction = this.Close;
            vm._focusAction = TxtFocus;
            keyboard.RegisterTextBox(txtInput);  //绑定键盘
            this.Loaded += PosTuanGoVerifyView_Loaded;
        }

        private void PosTuanGoVerifyView_Loaded(object sender, RoutedEventArgs e)
        {
            TxtFocus();
        }
        #endregion

        #region 事件

        private void TxtFocus()
        {
            if (vm.InputType == 1) //扫码框焦点事件
            {
                txtInputScan.Focus();
            }
            else //输入框焦点事件
            {
                txtInput.Focus();  //定为输入框，兼容键盘输入和条码枪扫入
            }
        }
        private void BaseWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles up from child controls, so OriginalSource is the element that
            // actually received focus.
            if (e.OriginalSource is TextBox)
            {
                TextBox textbox = (TextBox)e.OriginalSource;
                keyboard.RegisterTextBox(textbox);  //每次获得焦点都注册一下   
            }
        }

        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // " 1234 " is searched as "1234". The input is cleared before the search so the
                // next entry starts empty; whitespace-only input leaves the text in place and the
                // key unhandled.
                string txt = vm.InputCode.Trim();
                if (!string.IsNullOrWhiteSpace(txt))
                {
                    vm.InputCode = "";
                    e.Handled = true;
                    vm.SearchTuanGouCoupons(txt);
                }
            }
        }
        #endregion 
    }
}
