/*
 * Lets the cashier write off part of the amount due, keeping two editable figures, the amount
 * still to collect and the amount written off, whose sum stays at the original amount due. Three
 * labelled presets are cut from the text of the original amount, formatted as "#0.00", by taking
 * its last three, four or five characters; reading a label also stores the matching preset value,
 * which the quick-pick command later copies. Typing in either box recomputes the other, and OK
 * only requires a write-off amount.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayMaLingViewModel : BaseViewModel
    {
        public PayMaLingViewModel(decimal totalAmount, decimal receivableAmount)
        {

            TotalAmount = totalAmount;
            ReceivableAmount = receivableAmount.ToString("#0.00");
            // Both copies come from the same value: the string feeds the preset substrings, the
            // decimal feeds the subtraction and the caps.
            _receivableAmount = receivableAmount.ToString("#0.00");
            _decimalreceivableAmount = receivableAmount;
        }



        #region 字段 和 属性

        private decimal m_TotalAmount;
        public decimal TotalAmount
        {
            get { return m_TotalAmount; }
            set
            {
                m_TotalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        private string m_ReceivableAmount;
        public string ReceivableAmount
        {
            get { return m_ReceivableAmount; }
            set
            {
                m_ReceivableAmount = value;
                RaisePropertyChanged("ReceivableAmount");
            }
        }
        private string m_RemoveZeroText;
        public string RemoveZeroText
        {
            get { return m_RemoveZeroText; }
            set
            {
                m_RemoveZeroText = value;
                RaisePropertyChanged("RemoveZeroText");
            }
        }
        /// <summary>
        /// 原始线上支付总金额
        /// </summary>
        private string _receivableAmount;
        private decimal _decimalreceivableAmount;
        private string m_QJtxt;
        private string m_BYtxt;
        private string m_QYtxt;
        /// <summary>
        /// 抹零--去零
        /// </summary>
        private string m_QJ = string.Empty;
        public string QJtxt
        {
            get
            {
                //小数点后为0？抹零0：抹零为正常值
                m_QJ = Convert.ToDecimal(_receivableAmount.Trim().Substring(_receivableAmount.Length - 3, 3).PadLeft(4, '0')) == 0M ? "0" : _receivableAmount.Trim().Substring(_receivableAmount.Length - 3, 3).PadLeft(4, '0');
                m_QJtxt = "抹 " + m_QJ + " 元";
                return m_QJtxt;
            }
            set
            {
                m_QJtxt = value;
                RaisePropertyChanged("QJtxt");
            }
        }
        /// <summary>
        /// 抹零--百元
        /// </summary>
        private string m_BY = string.Empty;
        public string BYtxt
        {
            get
            {
                //截取金额后四位
                var bystr = _receivableAmount.Trim().Substring(_receivableAmount.Length - 4, 4);
                if (Convert.ToDecimal(bystr) == 0M)
                {
                    m_BY = "0";
                }
                else
                {
                    m_BY = Convert.ToDecimal(bystr).ToString().PadRight(4, '0');
                }

                m_BYtxt = "抹 " + m_BY + " 元";
                return m_BYtxt;
            }
            set
            {
                m_BYtxt = value;
                RaisePropertyChanged("BYtxt");
            }
        }
        /// <summary>
        /// 抹零--去元
        /// </summary>
        private string m_QY = string.Empty;
        public string QYtxt
        {
            get
            {
                // Amounts under ten have only four characters, so the last four are taken;
                // otherwise the last five, so "1234.56" gives "34.56" and "5.00" gives "5.00".
                if (_receivableAmount.Trim().Length < 5)
                {
                    m_QY = Convert.ToDecimal(_receivableAmount.Trim().Substring(_receivableAmount.Length - 4, 4)).ToString().PadRight(4, '0');
                }
                else
                {
                    m_QY = Convert.ToDecimal(_receivableAmount.Trim().Substring(_receivableAmount.Length - 5, 5)).ToString().PadRight(5, '0');
                }
                m_QYtxt = "抹 " + m_QY + "元";
                return m_QYtxt;
            }
            set
            {
                m_QYtxt = value;
                RaisePropertyChanged("QYtxt");
            }
        }


        #endregion
        #region 命令
        public ICommand FastRemoveZerocommand { get { return new RelayCommand<string>(ActionFastRemoveZerocommand); } }

        public ICommand OkCommand { get { return new RelayCommand(ActionOkCommand); } }
        #endregion

        public ICommand TextChangedCommand { get { return new RelayCommand<TextBox>(ActionTextChangedCommand); } }

        #region 命令方法
        private void ActionTextChangedCommand(TextBox textBox)
        {
            // Dispatches on the TextBox name; only the box that has focus drives the other, so the
            // value written back into the other box does not start a second round.
            switch (textBox.Name)
            {
                case "ReceivableAmount":
                    {
                        if (textBox.IsFocused)
                        {
                            decimal total = 0M;
                            if (decimal.TryParse(this.ReceivableAmount, out total))
                            {
                                // A typed amount above the original, such as 2000 against 1234.56,
                                // is reset to the original and the write-off to 0; otherwise the
                                // write-off is the difference, so typing 1200 gives 34.56. Text
                                // that does not parse leaves both boxes as they are.
                                if (total > this._decimalreceivableAmount)
                                {
                                    this.ReceivableAmount = this._decimalreceivableAmount.ToString("#0.00");
                                    this.RemoveZeroText = "0";
                                }
                                else
                                {

                                    var val = this._decimalreceivableAmount - total;
                                    this.RemoveZeroText = val.ToString("#0.00");
                                }
                            }

                        }
                        break;
                    }
                case "RemoveZeroText":
                    {
                        if (textBox.IsFocused)
                        {
                            decimal total1 = 0M;
                            if (decimal.TryParse(this.RemoveZeroText, out total1))
                            {
                                // Mirror of the case above: a write-off above the original is
                                // capped and the amount to collect set to 0, otherwise the amount
                                // to collect is the original minus the write-off.
                                if (total1 > this._decimalreceivableAmount)
                                {
                                    this.RemoveZeroText = this._decimalreceivableAmount.ToString("#0.00");
                                    this.ReceivableAmount = "0";
                                }
                                else
                                {

                                    var val = this._decimalreceivableAmount - total1;
                                    this.ReceivableAmount = val.ToString("#0.00");
                                }
                            }
                        }
                        break;
                    }

            }

        }
        private void ActionFastRemoveZerocommand(string obj)
        {

            // "0" writes off the whole amount, and "1" to "3" take the presets last computed by
            // the QJtxt, BYtxt and QYtxt getters; those fields stay empty until the getters have
            // been read, and any other argument leaves RemoveZeroText unchanged.
            switch (obj)
            {
                case "0":
                    this.RemoveZeroText = this._receivableAmount;
                    break;
                case "1":
                    this.RemoveZeroText = this.m_QJ;
                    break;
                case "2":
                    this.RemoveZeroText = this.m_BY;
                    break;
                case "3":
                    this.RemoveZeroText = this.m_QY;
                    break;
            }
            decimal decimalval=0;
            if (decimal.TryParse(this.RemoveZeroText, out decimalval))
            {
                // Unlike typed input this is not capped; with 1234.56, preset "1" (0.56) leaves
                // 1234.00 to collect, and an empty preset does not parse, so the amount stays.
                this.ReceivableAmount = (this._decimalreceivableAmount-decimalval).ToString("#0.00");
                

            }

        }
        private void ActionOkCommand()

        {

            // Only a blank write-off is refused; the text is not parsed here, so any non-blank
            // value closes the dialog.
            if (string.IsNullOrWhiteSpace(RemoveZeroText))
            {
                CMessageBox.Show("请输入抹零金额");
                return;
            }

            this._OkcloseAction();
        }


        #endregion
    }
}
