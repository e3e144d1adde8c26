/*
 * Lets the operator spread a partial refund of ReturnAmt across payment methods before the return
 * is completed. The constructor builds the rows in salePaywayList. With an online payment platform
 * configured and exactly one qualifying payment on the original bill, it prefills that method;
 * otherwise it strips the online methods from PayWayList. It falls back to a cash row and then
 * appends four blank rows. ActionOkCommand recalculates totals through CalcTotalAmt, validates
 * amounts against ReturnAmt and BillSalePayList, asks for confirmation and then calls
 * _OkcloseAction. getSalePayWayList returns the filled rows, enriched from PayWayList and the
 * original bill.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ComBusinessLayer.Model;
using SeviceLayer;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using VelmeVel.View.DataQueryFolder;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    public class OrderPartReturnViewModel : BaseViewModel
    {
        private decimal m_ReturnAmt;
        private decimal m_InputTotalAmt;
        private decimal m_InputTotalRRAmt;
        private decimal m_SurplusAmt;
        private ObservableCollection<t_bi_paywayDto> m_PayWayList;
        /// <summary>
        /// Amount that has to be refunded, set once by the constructor; SurplusAmt is also notified
        /// because it is derived from this value.
        /// </summary>
        public decimal ReturnAmt
        {
            get { return m_ReturnAmt; }
            set
            {
                m_ReturnAmt = value; RaisePropertyChanged("ReturnAmt"); RaisePropertyChanged("SurplusAmt");
            }
        }
        public decimal InputTotalAmt
        {
            get { return m_InputTotalAmt; }
            set
            {
                m_InputTotalAmt = value; RaisePropertyChanged("InputTotalAmt"); RaisePropertyChanged("SurplusAmt");
            }
        }
        public decimal InputTotalRRAmt
        {
            get { return m_InputTotalRRAmt; }
            set
            {
                m_InputTotalRRAmt = value; RaisePropertyChanged("InputTotalRRAmt");
                RaisePropertyChanged("SurplusAmt"); 
             }
        }
        /// <summary>
        /// Derived as ReturnAmt minus InputTotalRRAmt, for example 100 - 60 = 40 still to allocate.
        /// </summary>
        public decimal SurplusAmt
        {
            get { return m_ReturnAmt - m_InputTotalRRAmt; }
            set
            {
                m_SurplusAmt = value; RaisePropertyChanged("SurplusAmt");
            }
        }

        public ObservableCollection<t_sale_paywayDto> m_salePaywayList = new ObservableCollection<t_sale_paywayDto>();
        /// <summary>
        /// Refund rows: the prefilled or cash row, then blank rows that have no payid.
        /// </summary>
        public ObservableCollection<t_sale_paywayDto> salePaywayList
        {
            get { return m_salePaywayList; }
            set { m_salePaywayList = value; RaisePropertyChanged("salePaywayList"); }
        }

        public ObservableCollection<t_bi_paywayDto> PayWayList
        {
            get { return m_PayWayList; }
            set { m_PayWayList = value; RaisePropertyChanged("PayWayList"); }
        }

        /// <summary>
        /// A new RelayCommand is created on every read of the property.
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        IPayBusiness payBusiness = new PayBusiness();
        IPaymentBusiness paymentBusiness = new PaymentBusiness();

        /// <summary>
        /// Payment rows of the original bill. They are used to prefill the online method, to cap
        /// online refunds, and to copy member, gift and voucher fields.
        /// </summary>
        List<t_sale_paywayDto> BillSalePayList;
        public OrderPartReturnViewModel(decimal rtnamt, List<t_sale_paywayDto> billSalePayList)
        {
            // ReturnAmt must be set before the rows are built, because each prefilled payamt is
            // derived from it.
            ReturnAmt = rtnamt;
            BillSalePayList = billSalePayList;
            //填充下拉信息
            var payways = payBusiness.GetPaywayList();
            PayWayList = payways == null ? null : BaseHelper.ToObservableCollection<t_bi_paywayDto>(payways);
            
            //如果线上支付情况，不能选择线上支付
            if (CommBusiness.PaymentPlat == EnumPaymentPlatForm.AliPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.ChaoAlPay 
                || CommBusiness.PaymentPlat == EnumPaymentPlatForm.DCPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.WechatPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.UnionPay)
            {
                // Prefills only when exactly one bill row has a payid other than
                // Constants.PAY_REMOVEZERO; zero or several such rows leave the choice to the cash
                // default.
                if(BillSalePayList.Where(c => c.payid != Constants.PAY_REMOVEZERO).Count() == 1)
                {
                    var salePaywayInfo = BillSalePayList.Where(c => c.payid != Constants.PAY_REMOVEZERO).FirstOrDefault();
                    if (salePaywayInfo != null)
                    {
                        var item = PayWayList.Where(c => c.payid == salePaywayInfo.payid).FirstOrDefault();
                        if (item != null)
                        {
                            // A rate of zero is treated as 1. payamt is ReturnAmt divided by the
                            // rate, rounded to 2 places, while rramt keeps the full ReturnAmt. For
                            // example, 100 at rate 8 gives payamt 12.5 and rramt 100.
                            salePaywayList.Add(new t_sale_paywayDto()
                            {
                                payid = item.payid,
                                payname = item.name,
                                opencashflag = item.opencashflag,
                                rate = item.rate == decimal.Zero ? 1 : item.rate,
                                payamt = Math.Round(ReturnAmt / (item.rate == decimal.Zero ? 1 : item.rate), 2),
                                rramt = ReturnAmt,
                                vipid = salePaywayInfo.vipid,
                                vipno = salePaywayInfo.vipno,
                                vipname = salePaywayInfo.vipname
                            });
                        }
                    }
                }
            }
            else
            {
                // Walks backwards so that removing an entry does not shift the indexes still to be
                // visited.
                for (int i = PayWayList.Count() - 1; i >= 0; i--)
                {
                    if (PayWayList[i].payid == Constants.PAY_WECHAT || PayWayList[i].payid == Constants.PAY_ALIPAY || PayWayList[i].payid == Constants.PAY_UNIONPAY || PayWayList[i].payid == Constants.PAY_DCPAY)
                    {
                        PayWayList.Remove(PayWayList[i]);
                    }
                }
            }

            //默认选择现金
            var cashPay = PayWayList.Where(i => i.payid == Constants.PAY_CASH).FirstOrDefault();
            // Adds the cash row only when the online branch added nothing, with the same rate and
            // payamt rule as the prefilled row.
            if (salePaywayList.Count() <= 0)
                salePaywayList.Add(new t_sale_paywayDto()
                {
                    payid = cashPay.payid,
                    payname = cashPay.name,
                    opencashflag = cashPay.opencashflag,
                    rate = cashPay.rate == decimal.Zero ? 1 : cashPay.rate,
                    payamt = Math.Round(ReturnAmt / (cashPay.rate == decimal.Zero ? 1 : cashPay.rate), 2),
                    rramt = ReturnAmt
                });
            //加入空行
            for (int i = 1; i <= 4; i++)
            {
                // The four blank rows have no payid, so the totals and the payid-based checks skip
                // them until a method is chosen.
                salePaywayList.Add(new t_sale_paywayDto());
            }
        }

        private void ActionOkCommand()
        {
            // Recomputes rramt from the entered payamt first, so every check below sees the
            // current input.
            CalcTotalAmt();
            //是否超出退款金额
            var inputTotalRRAmt = Math.Round(salePaywayList.Where(c => c.rramt != 0  && !string.IsNullOrWhiteSpace(c.payid)).Sum(c => c.rramt), 2);
            if(inputTotalRRAmt < decimal.Zero)
            {
                CMessageBox.Show("退货金额不能输入负数");
                return;
            }
            // An over-allocation is rejected outright; for example, 120 entered against a
            // ReturnAmt of 100 stops here. An amount below ReturnAmt only needs the Yes/No
            // confirmation that follows.
            if (inputTotalRRAmt > ReturnAmt)
            {
                CMessageBox.Show("当前退货金额：" + inputTotalRRAmt.ToString("0.00") + "元\r\n本次应退金额：" + ReturnAmt.ToString("0.00") + "元\r\n不能超过本次应退金额");
                return;
            }
            if (inputTotalRRAmt != ReturnAmt)
            {
                if (CMessageBox.Show("本次应退金额：" + ReturnAmt.ToString("0.00") + "元\r\n当前退货金额：" + inputTotalRRAmt.ToString("0.00") + "元\r\n金额不相同，是否继续？", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }
            
            // Converts back the other way, payamt = rramt / rate rounded to 2 places. Rows with
            // rate 1 copy rramt, and a rate of zero leaves payamt untouched.
            foreach (var payway in salePaywayList)
            {
                if (!string.IsNullOrWhiteSpace(payway.payid))
                {
                    var item = PayWayList.Where(c => c.payid == payway.payid).FirstOrDefault();
                    if(item != null)
                    {
                        payway.payname = item.name;
                        payway.opencashflag = item.opencashflag;
                    }
                    //重算付款金额
                    if (payway.rate != decimal.Zero)
                    {
                        if (payway.rate != 1)
                        {
                            payway.payamt = Math.Round((payway.rramt / payway.rate), 2);
                        }
                        else
                        {
                            payway.payamt = payway.rramt;
                        }
                    }
                }
            }

            var memberPay = PayWayList.FirstOrDefault(i => i.payid == Constants.PAY_MEMBERCARD);
            var memberPays = salePaywayList.ToList().FindAll(c => c.rramt >= decimal.Zero && memberPay != null && c.payid == memberPay.payid);
            if(memberPays.Count() > 0)
            {
                foreach (var vm in memberPays)
                {
                    vm.vipid  = vm.vipid;
                    vm.vipno = vm.vipno;
                    vm.vipname = vm.vipname;
                }
            }

            // Becomes true only when at least one online row is found on the original bill and
            // passes its checks.
            var isOnline = false;
            foreach (var pay in salePaywayList)
            {
                // Each online row must be positive. It must also match a bill row with the same
                // payid whose rramt is at least the refund; for example, 80 paid and 90 requested
                // is refused.
                if (pay.payid == Constants.PAY_ALIPAY || pay.payid == Constants.PAY_WECHAT || pay.payid == Constants.PAY_UNIONPAY || pay.payid == Constants.PAY_CHAOAI || pay.payid == Constants.PAY_DCPAY)
                {
                    if(pay.rramt <= decimal.Zero)
                    {
                        CMessageBox.Show("退款金额需大于0");
                        return;
                    }
                    var p = BillSalePayList.Where(c =>  c.payid == pay.payid).FirstOrDefault();
                    if(p != null)
                    {
                        if (p.rramt < pay.rramt)
                        {
                            CMessageBox.Show("原单结算币种[" + pay.payname + "]，付款金额[" + p.rramt.ToString("#0.00") + "] 小于 退款金额[" + pay.rramt.ToString("#0.00") + "]，不可退款");
                            return;
                        }
                        isOnline = true;

                        // Carries the original row's wxtrade and wxclientid onto the refund row.
                        pay.wxtrade = p.wxtrade;
                        pay.wxclientid = p.wxclientid;

                        if (pay.payid != p.payid)
                        {
                            pay.payid = p.payid;
                            pay.payname = p.payname;
                            pay.rate = p.rate;
                        }
                    }
                    else
                    {
                        CMessageBox.Show("原单未使用[" + pay.payname + "]结算\r\n请选择对应退款币种");
                        return;
                    }
                }
            }
            if (isOnline)
            {
                var isPassword = false;
                // When the platform is not CommonPay, the first Alipay, WeChat, UnionPay or DCPay
                // row shows OnlinePayRefundWarning. Only a result of exactly false aborts; true or
                // null continues.
                if (paymentBusiness.GetEnumPaymentPlatForm() != EnumPaymentPlatForm.CommonPay)
                {
                    var onlinePay = salePaywayList.FirstOrDefault(c => c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT || c.payid == Constants.PAY_UNIONPAY|| c.payid == Constants.PAY_DCPAY);
                    if (onlinePay != null)
                    {
                        var win = new OnlinePayRefundWarning(onlinePay.payname);
                        var oVal = win.ShowDialog();
                        if (oVal == false)
                        {
                            return;
                        }
                        isPassword = true;
                    }
                }
                // When no warning was shown above, a PAY_CHAOAI row gets the same warning.
                if (!isPassword)
                {
                    var onlinePay = salePaywayList.FirstOrDefault(c => c.payid == Constants.PAY_CHAOAI);
                    if (onlinePay != null)
                    {
                        var win = new OnlinePayRefundWarning(onlinePay.payname);
                        var oVal = win.ShowDialog();
                        if (oVal == false)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                // Refunds with no online rows get a plain Yes/No confirmation that shows
                // InputTotalAmt, the sum of payamt rather than rramt.
                if (CMessageBox.Show("本次退货：" + this.InputTotalAmt.ToString("0.00") + "元\r\n请确认是否继续", "商品退货", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }

            _OkcloseAction();
        }

        /// <summary>
        /// 计算退款合计金额
        /// </summary>
        public void CalcTotalAmt() 
        {
            // Rows with a blank payid, or with a payid not in PayWayList, keep their current rate
            // and rramt. A catalogue rate of 0 or 1 sets rate 1 and rramt = payamt. Any other rate
            // multiplies: payamt 12.5 at rate 8 gives rramt 100.
            foreach (var item in salePaywayList)
            {
                if (!string.IsNullOrWhiteSpace(item.payid))
                {
                    var payitem = PayWayList.Where(c => c.payid == item.payid).FirstOrDefault();
                    if (payitem != null)
                    {
                        if (payitem.rate == decimal.Zero || payitem.rate == decimal.One)
                        {
                            item.rate = 1;
                            item.rramt = item.payamt;
                        }
                        else
                        {
                            item.rate = payitem.rate;
                            item.rramt = Math.Round(item.payamt * payitem.rate, 2);
                        }
                    }
                }
            }
            // InputTotalAmt is left unrounded and InputTotalRRAmt is rounded to 2 places. Both
            // setters refresh SurplusAmt.
            this.InputTotalAmt = salePaywayList.Where(c => c.payamt != 0 && !string.IsNullOrWhiteSpace(c.payid)).Sum(c => c.payamt);
            this.InputTotalRRAmt = Math.Round(salePaywayList.Where(c => c.rramt != 0 && !string.IsNullOrWhiteSpace(c.payid)).Sum(c => c.rramt), 2);
        }

        /// <summary>
        /// 获取退款币种信息
        /// </summary>
        /// <returns></returns>
        public List<t_sale_paywayDto> getSalePayWayList()
        {
            // Keeps rows with a chosen method and a positive rramt. Zero-amount rows are included
            // only when ReturnAmt itself is zero; otherwise an empty allocation returns an empty
            // list.
            var list = salePaywayList.ToList().FindAll(c => c.rramt > decimal.Zero && !string.IsNullOrWhiteSpace(c.payid));
            if (list == null || list.Count <= 0)
            {
                if (this.ReturnAmt == decimal.Zero)
                {
                    list = salePaywayList.ToList().FindAll(c => c.rramt >= decimal.Zero && !string.IsNullOrWhiteSpace(c.payid));
                }
            }

            foreach (var pay in list)
            {
                // Each returned row gets its name, opencashflag, sid and spid refreshed from
                // PayWayList. For member card, PAY_FAVOURABLE and PAY_POINTTOCASH, the vip, gift
                // and voucher fields are copied from the first bill row with the same payid.
                var payway = PayWayList.Where(c => c.payid == pay.payid).FirstOrDefault();
                if(payway != null)
                {
                    pay.payid = payway.payid;
                    pay.payname = payway.name;
                    pay.opencashflag = payway.opencashflag;
                    pay.sid = payway.sid;
                    pay.spid = payway.spid;

                    var bsp = BillSalePayList.Where(i => i.payid == payway.payid).FirstOrDefault();
                    if (bsp != null && (bsp.payid == Constants.PAY_MEMBERCARD || bsp.payid == Constants.PAY_FAVOURABLE || bsp.payid == Constants.PAY_POINTTOCASH))
                    {
                        pay.vipid = bsp.vipid;
                        pay.vipname = bsp.vipname;
                        pay.vipno = bsp.vipno;
                        pay.giftid = bsp.giftid;
                        pay.giftcode = bsp.giftcode;
                        pay.giftqty = bsp.giftqty;
                        pay.voucher = bsp.voucher;
                    }
                }
                else
                {
                    // A payid missing from PayWayList is only logged, and the row is still
                    // returned unchanged.
                    Log4NetService.NotesToFile("按单退币种编码[" + pay.payid + "]在本地无效");
                }
            }
            return list;
        }
    }
}
