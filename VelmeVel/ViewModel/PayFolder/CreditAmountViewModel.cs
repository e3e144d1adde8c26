/*
 * Lets the user enter either a credit amount or a discount rate for a payment and derives the
 * other from PaymentAmount. The derived values are PaidAmount, the part still to pay, and
 * DCreditAmount, the numeric credit. ActionCalculateCommand receives the edited TextBox and picks
 * its branch by the box's Name. ActionOkCommand checks the discount against the cashier's minimum
 * from CommBusiness.systemParam and calls the constructor's close action only when that check
 * passes. Discount is on a 0–10 scale, where 10 means the whole payment is paid and nothing is
 * credited.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SeviceLayer;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// <see cref="VelmeVel.View.PayFolder.CreditAmountView"/> 挂账金额折页面的ViewModel
    /// </summary>
    public class CreditAmountViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// Total to settle, set once in the constructor; every other amount here is derived from
        /// it.
        /// </summary>
        private decimal m_PaymentAmount;

        public decimal PaymentAmount
        {
            get { return m_PaymentAmount; }
            set { m_PaymentAmount = value; RaisePropertyChanged("PaymentAmount"); }
        }

        /// <summary>
        /// Remainder still to pay after the credit is taken off PaymentAmount.
        /// </summary>
        private decimal m_PaidAmount;

        public decimal PaidAmount
        {
            get { return m_PaidAmount; }
            set { m_PaidAmount = value; RaisePropertyChanged("PaidAmount"); }
        }

        /// <summary>
        /// Numeric copy of the credit kept in step with the CreditAmount text; it raises no change
        /// notification.
        /// </summary>
        public decimal DCreditAmount { get; set; }

        /// <summary>
        /// Kept as text because the user types into it, and it is parsed on every change.
        /// </summary>
        private string m_CreditAmount;

        public string CreditAmount
        {
            get { return m_CreditAmount; }
            set { m_CreditAmount = value; RaisePropertyChanged("CreditAmount"); }
        }

        /// <summary>
        /// Paid share of PaymentAmount times 10, e.g. PaymentAmount 200 and credit 50 give
        /// PaidAmount 150 and Discount "7.50".
        /// </summary>
        private string m_Discount;

        public string Discount
        {
            get { return m_Discount; }
            set { m_Discount = value; RaisePropertyChanged(() => Discount); }
        }
        #endregion

        #region 命令

        /// <summary>
        /// Each read of the property builds a new RelayCommand.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        public ICommand TextChangedCommand
        {
            get
            {
                // The command is handed the TextBox itself, so the handler can read its Name and
                // whether it has focus.
                return new RelayCommand<TextBox>(ActionCalculateCommand);
            }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// PaymentAmount and PaidAmount both start at the amount passed in, and CreditAmount and
        /// Discount stay null until the user types.
        /// </summary>
        public CreditAmountViewModel(Action okclose, decimal paidAmount)
        {
            PaymentAmount = paidAmount;
            PaidAmount = paidAmount;
            _OkcloseAction = okclose;
        }
        #endregion
        #region 方法

        private void ActionCalculateCommand(TextBox textBox)
        {
            switch (textBox.Name)
            {
                case "ActualPrice":
                    // Only the box that has focus is acted on, so a text change in the unfocused
                    // box is ignored.
                    if (textBox.IsFocused)//光标聚焦
                    {
                        // Empty or partly typed text that does not parse leaves every value
                        // unchanged.
                        if (!decimal.TryParse(CreditAmount, out decimal doubleAmt)) return;
                        // A credit above the payment is capped: the whole payment is credited,
                        // nothing remains to pay and the discount is 0.00.
                        if (doubleAmt > PaymentAmount)
                        {
                            m_CreditAmount = PaymentAmount.ToString();
                            PaidAmount = 0;
                            DCreditAmount = PaymentAmount;
                            CreditAmount = PaymentAmount.ToString("0.00");
                            Discount = "0.00";
                        }
                        else
                        {
                            // With PaymentAmount 200 and a typed credit of 50, PaidAmount becomes
                            // 150 and Discount becomes 150 / 200 * 10 = "7.50".
                            PaidAmount = PaymentAmount - doubleAmt;
                            DCreditAmount = doubleAmt;
                            Discount = (PaidAmount / PaymentAmount * 10).ToString("0.00");
                        }
                    }

                    break;
                case "DiscountRate":
                    if (textBox.IsFocused)//光标聚焦
                    {
                        // A discount that does not parse leaves every value unchanged.
                        if (!decimal.TryParse(Discount, out decimal discount)) return;
                        // Credit is the unpaid share, e.g. PaymentAmount 200 and discount 8 give
                        // 200 - 160 = "40.00".
                        CreditAmount = (PaymentAmount - (PaymentAmount * discount / 10)).ToString("#0.00");
                        DCreditAmount = PaymentAmount - (PaymentAmount * discount / 10);
                    }
                    break;
            }
        }

        private void ActionOkCommand()
        {
            // If parsing fails, discount stays 0, so an empty or invalid entry falls below any
            // positive minimum.
            decimal.TryParse(Discount, out decimal discount);
            // dsc is a percentage, shown with "%" in the message, and dividing by 10 moves it to
            // the 0–10 scale, e.g. 80 becomes 8.
            decimal minDiscoto = CommBusiness.systemParam.SysUserModel.dsc / 10;
            if (discount < minDiscoto)
            {
                // A discount below the minimum is raised to the minimum and the credit is
                // recomputed from it; the dialog then stays open so the user sees the change.
                Discount = minDiscoto.ToString();
                CreditAmount = (PaymentAmount - (PaymentAmount * minDiscoto / 10)).ToString("#0.00");
                DCreditAmount = PaymentAmount - (PaymentAmount * minDiscoto / 10);
                CMessageBox.Show("当前收银员最低折扣" + CommBusiness.systemParam.SysUserModel.dsc.ToString() + "%", CMessageBoxButton.OK);
                return;
            }
            // The dialog closes only when the discount meets the cashier's minimum.
            _OkcloseAction();

        }
        #endregion
    }
}
