/*
 * Holds the state of a refund confirmation dialog: the constructor stores two close callbacks and
 * the payment method name, generates a random code and sets the window title. The view binds the
 * shown code and the cashier's entry. OKCommand compares the two and invokes the OK close callback
 * only on a non-blank exact match; otherwise it shows a message box and returns.
 */
using VelmeVel.CommControls.CMessageBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    /// <summary>
    /// Refund confirmation dialog. The OK close action runs only after the cashier types back the
    /// generated code exactly.
    /// </summary>
    public class OnlinePayRefundWarningViewModel : BaseViewModel
    {
        private string m_paywayName = "";

        public string paywayName
        {
            get { return m_paywayName; }
            set { m_paywayName = value; RaisePropertyChanged("paywayName"); }
        }

        private string m_radomText = "";

        public string radomText
        {
            get { return m_radomText; }
            set { m_radomText = value; RaisePropertyChanged("radomText"); }
        }
        private string m_inputRadomText = "";

        public string inputRadomText
        {
            get { return m_inputRadomText; }
            set { m_inputRadomText = value; RaisePropertyChanged("inputRadomText"); }
        }

        private bool m_ShowNumKeyboard;

        public bool ShowNumKeyboard
        {
            get { return m_ShowNumKeyboard; }
            set { m_ShowNumKeyboard = value; RaisePropertyChanged("ShowNumKeyboard"); }
        }

        public ICommand OKCommand
        {
            get
            {
                // A new RelayCommand is built on every read of this property, so callers don't
                // share one instance.
                return new RelayCommand(ActionOKCommand);
            }
        }

        /// <summary>
        /// Of the two callbacks, this class invokes only OkcloseAction, and only from
        /// ActionOKCommand after the codes match.
        /// </summary>
        public OnlinePayRefundWarningViewModel(Action closeAction,Action OkcloseAction, string payname, string title = "")
        {
            this._closeAction = closeAction;
            this._OkcloseAction = OkcloseAction;
            this.paywayName = payname;
            Random ran = new Random();
            // The upper bound is exclusive, so the code is always four digits, from 1000 to 9999.
            var ranvalue = ran.Next(1000, 10000);
            this.radomText = ranvalue.ToString();
            // A blank or whitespace title falls back to the default refund prompt title.
            if (!string.IsNullOrWhiteSpace(title))
            {
                WinTitle = title;
            }
            else
            {
                WinTitle = "退款提示";
            }
        }

        private void ActionOKCommand()
        {
            // A blank entry only prompts and leaves the input as typed, while a wrong entry clears
            // it so the cashier retypes from empty.
            if(string.IsNullOrWhiteSpace(inputRadomText))
            {
                CMessageBox.Show("请输入退款码");
                return;
            }
            else if(!inputRadomText.Equals(radomText))
            {
                CMessageBox.Show("退款码输入有误，请重新输入");
                inputRadomText = "";
                return;
            }
            _OkcloseAction.Invoke();
        }
    }
}
