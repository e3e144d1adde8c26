/*
 * Holds the amount to pay and the code the cashier types in for a payment-code dialog; OK only
 * closes the dialog through the base close action, leaving InputCode and PayAmt on this instance.
 */
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayGetPayCodeViewModel : BaseViewModel
    {
        public PayGetPayCodeViewModel(decimal payamt)
        {
             
            this.PayAmt = payamt;
        }
        #region 字段 和 属性
        private string m_InputCode;
        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }

        private decimal m_PayAmt;
        public decimal PayAmt
        {
            get { return m_PayAmt; }
            set
            {
                m_PayAmt = value;
                RaisePropertyChanged("PayAmt");
            }
        }
        #endregion
        #region 命令
        /// <summary>
        /// A new RelayCommand is built on each read; it runs no checks, so InputCode may still be
        /// null or blank when the dialog closes.
        /// </summary>
        public ICommand OkCommand { get { return new RelayCommand(ActionOkCommand); } }

        #endregion

        #region 命令方法
        private void ActionOkCommand()
        {
            this._OkcloseAction();
        }


        #endregion
    }
}
