/*
 * Takes a customer's payment code, charges the sale's receivable amount through
 * payBusiness.OnlinePay and, once the charge is paid, appends a payway row to the sale DTO and
 * closes with the OK action. The payment platform decides whether an accepted charge counts as
 * paid at once or must be confirmed by a background worker that polls inside a modal LoadingWait
 * dialog. That worker leaves its last query in QueryPaymentResult, which the UI thread reads after
 * the dialog closes. Network failures either retry automatically or turn on the query button,
 * where ActionQueryCommand checks the order again and, after repeated unpaid answers, offers a
 * forced save.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 在线支付ViewModel
    /// </summary>
    public class OnlinePayViewModel : BaseViewModel
    {
        #region Property
        /// <summary>
        /// payBusiness starts the charge and looks up a payway by id. paymentBusiness reports the
        /// configured platform, classifies the payment code and runs the status queries used by the
        /// workers and the query button.
        /// </summary>
        IPayBusiness payBusiness = new PayBusiness();
        public IPaymentBusiness paymentBusiness = new PaymentBusiness();
        private string m_fkmTagTextBoxText;
        private decimal m_ReceivableAmount;
        private bool m_OKButtonEnabled = true;
        private Visibility m_IsVisibility = Visibility.Visible;
        private string m_TopText;
        /// <summary>
        /// Counts manual queries that came back unpaid with an empty error code; at three or more
        /// the query button offers a forced save.
        /// </summary>
        private int queryBySelfTimes = 0;//手动查询次数
        private int queryPayExitTimes = 0;
        private Visibility m_QueryButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Counts automatic retries after a server connection failure. It is never reset in this
        /// class, so one window gets at most three retries in total.
        /// </summary>
        private int payCount = 0;

        /// <summary>
        /// Set before each successful close; in the polling branch it also decides whether the
        /// window closes after recording.
        /// </summary>
        private bool PaySuccess;
        public bool IsPaying;//支付中

        /// <summary>
        /// The sale being paid: a successful charge writes the gateway order number into
        /// BillWxTrade, and InsertPayWay appends to its SalePaywayDtos.
        /// </summary>
        private Models.DtoModels.t_sale_masterDto _saleMasterDto;
        /// <summary>
        /// Lusha_BWAsyn_DoWork writes this on the worker thread when it sees status 2 or 8.
        /// ActionOKCommand reads it after the loading dialog returns and clears it to null before
        /// each wait, so it never reads an older query.
        /// </summary>
        private PaymentResult QueryPaymentResult;
        #endregion

        #region 构造函数
        /// <summary>
        /// OnlinePayViewModel
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="receivableAmount"></param>
        /// <param name="saleMasterDto"></param>
        public OnlinePayViewModel(t_bi_paywayDto pay
            , decimal receivableAmount
            , Models.DtoModels.t_sale_masterDto saleMasterDto
            , string wintitle = "")
        {
            ReceivableAmount = receivableAmount;
            _saleMasterDto = saleMasterDto;
            // A null wintitle falls back to the payway name. The default empty string is kept, so
            // the fallback applies only when null is passed explicitly.
            if (wintitle != null)
            {
                this.WinTitle = wintitle;
            }
            else
            {
                this.WinTitle = pay.name;
            }
        }
        #endregion

        #region Command
        public ICommand OKCommand
        {
            get
            {
                // Each read creates a new RelayCommand with no CanExecute check; OKButtonEnabled
                // is the separate flag that is turned off once a charge is accepted.
                return new RelayCommand(ActionOKCommand);
            }
        }
        public ICommand QueryCommand
        {
            get
            {
                return new RelayCommand(ActionQueryCommand);
            }
        }

        #endregion

        #region Command Action

        public bool OKButtonEnabled
        {
            get
            {
                return m_OKButtonEnabled;
            }
            set
            {
                m_OKButtonEnabled = value;
                base.RaisePropertyChanged("OKButtonEnabled");
            }
        }
        public Visibility IsVisibility
        {
            get
            {
                return m_IsVisibility;
            }
            set
            {
                m_IsVisibility = value;
                base.RaisePropertyChanged("IsVisibility");
            }
        }
        public string TopText
        {
            get
            {
                return m_TopText;
            }
            set
            {
                m_TopText = value;
                base.RaisePropertyChanged("TopText");
            }
        }
        public Visibility QueryButtonVisibility
        {
            get
            {
                return m_QueryButtonVisibility;
            }
            set
            {
                m_QueryButtonVisibility = value;
                base.RaisePropertyChanged("QueryButtonVisibility");
            }
        }
        public string fkmTagTextBoxText
        {
            get
            {
                return m_fkmTagTextBoxText;
            }
            set
            {
                m_fkmTagTextBoxText = value;
                base.RaisePropertyChanged("fkmTagTextBoxText");
            }
        }
        public decimal ReceivableAmount
        {
            get
            {
                return m_ReceivableAmount;
            }
            set
            {
                m_ReceivableAmount = value;
                base.RaisePropertyChanged("ReceivableAmount");
            }
        }
        /// <summary>
        /// 支付宝微支付关闭连接时，需要记录关闭时的订单号
        /// </summary>
        public string BillNo = "";
        /// <summary>
        /// Holds the client serial from the charge result and is used only in log lines here; the
        /// query button asks GetClientSNNew for a serial instead.
        /// </summary>
        private string QueryBillNo = "";//请求单号
        private string QueryLeshuaSN = "";//请求单号

        public string third_order_id = "";

        private void ActionOKCommand()
        {
            // An empty or whitespace code stops here, before any gateway call.
            if (string.IsNullOrWhiteSpace(fkmTagTextBoxText))
            {
                CMessageBox.Show("请输入付款码");
                return;
            }
            PaymentResult paymentResult = payBusiness.OnlinePay(fkmTagTextBoxText, ReceivableAmount, _saleMasterDto);
            // Success here means the gateway accepted the request; in the polling branches the
            // order may still be unpaid and is confirmed below.
            if (paymentResult.Success)
            {
                // Disabling OK prevents a second charge for the same sale once a request has been
                // accepted.
                OKButtonEnabled = false;
                QueryBillNo = paymentResult.ClientSNCheck;
                QueryLeshuaSN = paymentResult.OrderNo;
                _saleMasterDto.BillWxTrade = paymentResult.OrderNo;
                // For these three platforms an accepted charge counts as paid at once, with no
                // status check.
                if (paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.高宏聚合支付宝
                    || paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.乐刷虚拟卡支付
                    || paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.好特卖支付)
                {
                    PlayVoice.PlaySoundWithMoney(paymentBusiness.CheckPayWay(fkmTagTextBoxText), ReceivableAmount);

                    PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.微信微信收款到账);


                    Log4NetService.NotesToFile(QueryBillNo + " 支付成功");

                    InsertPayWay(paymentResult);
                    PaySuccess = true;
                    this._OkcloseAction();
                }
                else
                {
                    #region 【乐刷】
                    // This branch is chosen by the window's TopText, not by the platform enum, and
                    // it is checked before the remaining platform test.
                    if (this.TopText == "云闪付")
                    {
                        IsVisibility = Visibility.Collapsed;

                        bool IsPaySuccess = false;
                        // Status 1 from the charge counts as paid. Any other status starts
                        // VHKCloudPay_BWAsyn_DoWork with the PaymentNo as its argument and waits
                        // on the modal dialog.
                        if (paymentResult.LeShuaOrderStatus == 1)
                        {
                            IsPaySuccess = true;
                        }
                        else
                        {
                            LoadingWait loading = new LoadingWait(null, Constants.AliPayingWarning, null, true);
                            loading.Owner = OwnerWindow;
                            BaseHelper.WindowTopmoust(loading);
                            loading.BWAsyn.DoWork += VHKCloudPay_BWAsyn_DoWork;
                            loading.RunBWAsyn(paymentResult.PaymentNo);

                            // ShowDialog blocks until the loading window closes, and only a true
                            // result counts as paid. False or null leaves the window open with OK
                            // disabled and the query button shown.
                            var result = loading.ShowDialog();
                            if (result.HasValue && result.Value)
                            {
                                IsPaySuccess = true;
                            }
                        }
                        if (IsPaySuccess == true)
                        {
                            Log4NetService.NotesToFile(QueryBillNo + " 支付成功");
                            PlayVoice.PlaySoundWithMoney(paymentBusiness.CheckPayWay(fkmTagTextBoxText), ReceivableAmount);
                            PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.微信微信收款到账);
                            InsertPayWay(paymentResult);

                            PaySuccess = true;
                            this._OkcloseAction();
                        }
                        // Shows the panel again, hidden at the start of the branch, whether or not
                        // payment succeeded.
                        IsVisibility = Visibility.Visible;
                    }
                    #endregion
                    else if (paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.乐刷截屏支付
                        || paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.乐刷聚合支付)
                    {
                        IsVisibility = Visibility.Collapsed;
                        bool IsPaySuccess = false;
                        // Cleared so the checks after the dialog see only a result from this wait.
                        QueryPaymentResult = null;
                        // Status 2 from the charge counts as paid at once. Status 8 is a failure:
                        // it plays a sound, logs, shows the message and closes the window without
                        // recording a payway.
                        if (paymentResult.LeShuaOrderStatus == 2)
                        {
                            IsPaySuccess = true;
                        }
                        else
                        {
                            if (paymentResult.LeShuaOrderStatus == 8)
                            {
                                PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.支付失败);
                                Log4NetService.NotesToFile("支付类型:" + paymentBusiness.GetEnumPaymentPlatForm().ToString() + "单号：" + BillNo + " 支付失败：" + paymentResult.Message);
                                CMessageBox.Show(paymentResult.Message);
                                base.BaseClose();
                                return;
                            }

                            // Waits on Lusha_BWAsyn_DoWork, which queries up to 30 times at
                            // 2-second intervals: 30 × 2 s = 60 seconds in total.
                            LoadingWait loading = new LoadingWait(null, Constants.AliPayingWarning, false, true, 60);
                            loading.BWAsyn.DoWork += Lusha_BWAsyn_DoWork;
                            BaseHelper.WindowTopmoust(loading);
                            loading.Owner = OwnerWindow;
                            loading.RunBWAsyn(paymentResult.PaymentNo);
                            var result = loading.ShowDialog();
                            if (result.HasValue && result.Value)
                            {
                                IsPaySuccess = true;
                            }
                            // If the worker ended on status 8 it has already shown the message, so
                            // the window only closes.
                            if (QueryPaymentResult != null && QueryPaymentResult.LeShuaOrderStatus == 8)
                            {
                                this.BaseClose();
                                return;
                            }
                        }
                        if (IsPaySuccess == true)
                        {
                            try
                            {
                                // The charge response may lack the transaction ids. They are
                                // copied from the worker's query result only when both refer to
                                // the same PaymentNo, so a result for another order cannot fill
                                // them.
                                if (string.IsNullOrWhiteSpace(paymentResult.wx_transaction_id) && QueryPaymentResult != null && !string.IsNullOrWhiteSpace(QueryPaymentResult.OrderNo))
                                {
                                    if (QueryPaymentResult.PaymentNo.Equals(paymentResult.PaymentNo))
                                    {
                                        paymentResult.wx_transaction_id = QueryPaymentResult.wx_transaction_id;
                                        paymentResult.wx_merchant_id = QueryPaymentResult.wx_merchant_id;
                                        paymentResult.wx_sub_merchant_id = QueryPaymentResult.wx_sub_merchant_id;
                                        paymentResult.wx_openid = QueryPaymentResult.wx_openid;
                                    }
                                }

                                PlayVoice.PlaySoundWithMoney(paymentBusiness.CheckPayWay(fkmTagTextBoxText), ReceivableAmount);

                                PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.微信微信收款到账);
                                InsertPayWay(paymentResult);
                                Log4NetService.NotesToFile(QueryBillNo + " 支付成功");

                                PaySuccess = true;
                            }
                            catch (Exception e)
                            {
                                Log4NetService.NotesToFile(QueryBillNo + " 支付成功，返回支付记录时异常：" + e.ToString());
                                // The charge succeeded but recording threw, so PaySuccess stays
                                // false and the user is sent to the query button.
                                CMessageBox.Show("请使用[支付查询]手动查询交易", CMessageBoxImage.Warning);
                            }

                            // Closes only when the payment was recorded. If recording threw, the
                            // window stays open so the order can be settled through the query button.
                            if (PaySuccess)
                            {
                                this._OkcloseAction();
                            }

                        }
                        IsVisibility = Visibility.Visible;
                    }
                }
                // Shown after any accepted charge, including one still unpaid when polling ended,
                // so the order can be checked by hand.
                QueryButtonVisibility = Visibility.Visible;
            }
            else
            {
                CMessageBox.Show(paymentResult.Message);

                PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.支付失败);
                // IsWebException marks a transport failure rather than a refusal by the gateway;
                // only these cases retry or turn on the query button.
                if (paymentResult.IsWebException)
                {
                    // With auto-query set to "1" and a failed connection, the handler calls itself
                    // again, and each failed attempt shows its own message first. payCount goes 1,
                    // 2, 3, and on the fourth failure the else branch runs.
                    if (CommBusiness.systemParam.WechatPayTimeOutAutoQuery == "1" && paymentResult.IsConnectServerFail && payCount < 3)
                    {
                        payCount++;
                        Log4NetService.NotesToFile("连接支付服务器失败，自动重连平台服务器, 第" + payCount.ToString() + "次");
                        ActionOKCommand();
                        IsPaying = false;
                    }
                    else
                    {
                        OKButtonEnabled = false;
                        QueryButtonVisibility = Visibility.Visible;
                        QueryBillNo = paymentResult.ClientSNCheck;
                        QueryLeshuaSN = paymentResult.OrderNo;

                        // A connection failure closes the window outright. Any other network error
                        // leaves it open with the query button, so the order's real state can
                        // still be checked.
                        if (paymentResult.IsConnectServerFail)
                        {
                            CMessageBox.Show("", CMessageBoxImage.None, "网络异常，支付失败");
                            Log4NetService.NotesToFile("单号：" + paymentBusiness.GetClientSNNew() + " 网络异常，支付失败");
                            this.BaseClose();
                        }
                        else
                        {
                            CMessageBox.Show("请使用[支付查询]手动查询交易", CMessageBoxImage.None, "网络异常，支付失败");
                            Log4NetService.NotesToFile("单号：" + paymentBusiness.GetClientSNNew() + " 网络异常，支付失败，请使用[支付查询]手动查询交易");
                        }
                    }
                }
                else
                {
                    // A refusal by the gateway clears the code so a new one can be entered, and OK
                    // stays enabled.
                    CMessageBox.Show(paymentResult.Message, CMessageBoxImage.Error);
                    Log4NetService.NotesToFile("单号：" + paymentBusiness.GetClientSNNew() + " 支付失败：" + paymentResult.Message);
                    fkmTagTextBoxText = "";
                    fkmTextBoxFocus();
                }
            }
        }
        private void fkmTextBoxFocus()
        {
        }

        private bool bTipInfo = true;
        /// <summary>
        /// Builds one payway row from the current payment code and appends it to the sale; each
        /// call adds another row, so it must run once per payment. The payway comes from the code's
        /// classification, and if none is found payid and payname are null and opencashflag is 0. A
        /// null payResult, as in a forced save, leaves every gateway id null.
        /// </summary>
        private void InsertPayWay(PaymentResult payResult = null)
        {
            string innerPayinfo = paymentBusiness.CheckPayWay(fkmTagTextBoxText);
            var payinfo = payBusiness.GetPaywayByPayId(innerPayinfo);

            // The sale may come without a payway list, so one is created for the append below.
            if (_saleMasterDto.SalePaywayDtos == null) _saleMasterDto.SalePaywayDtos = new List<t_sale_paywayDto>();

            var salePayway = new t_sale_paywayDto()
            {
                createid = CommBusiness.systemParam.SysUserModel.userid,
                createname = CommBusiness.systemParam.SysUserModel.name,
                createtime = CommBusiness.GetDateTimeNow(),
                payamt = ReceivableAmount,
                payid = payinfo?.payid,
                payname = payinfo?.name,
                opencashflag = payinfo?.opencashflag ?? 0,
                saleid = _saleMasterDto.saleid,

                rramt = ReceivableAmount,
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                wxtrade = payResult?.OrderNo,

                wxclientid = payResult?.ClientSN,

                wx_transaction_id = payResult?.wx_transaction_id,
                wx_merchant_id = payResult?.wx_merchant_id,
                wx_sub_merchant_id = payResult?.wx_sub_merchant_id,
                wx_openid = payResult?.wx_openid,
            };
            _saleMasterDto.SalePaywayDtos.Add(salePayway);
        }
        #endregion

        #region Window function
        /// <summary>
        /// Runs on the BackgroundWorker thread and polls VHKQuery once a second with the PaymentNo
        /// given to RunBWAsyn; status 1 stores the result in e.Result and stops. If the loop runs
        /// out, i ends at 61, past maxValue, so the order is cancelled at the gateway and the wait
        /// is marked cancelled. A break leaves i at 60 or less, which skips that step.
        /// </summary>
        private void VHKCloudPay_BWAsyn_DoWork(object sender, DoWorkEventArgs e)
        {
            var helper = sender as BackgroundWorker;
            int i = 1;
            int maxValue = 60;//最大等待用户确认60秒
            for (i = 1; i <= maxValue; i++)
            {
                // Stops before each query if the loading dialog has asked to cancel.
                if (helper.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                var paymentResult = paymentBusiness.VHKQuery(1, null, e.Argument.ToString());
                if (paymentResult.LeShuaOrderStatus == 1)
                {
                    e.Result = paymentResult;
                    break;
                }
                Thread.Sleep(1000);
            }
            if (i > maxValue)
            {
                paymentBusiness.VHKCancel(1, null, e.Argument.ToString());

                PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.支付失败);
                CMessageBox.Show("支付时长超过一分钟，系统自动结束支付，请重新支付", CMessageBoxImage.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Polls Query with the PaymentNo every 2 seconds, up to 30 times, and looks only at
        /// successful queries with a nonzero status. Status 8 marks the wait cancelled and keeps
        /// the result for the caller's close check, status 2 sets e.Result and keeps it, and any
        /// other status keeps polling. Running out leaves i at 31, which triggers the timeout
        /// message and the cancel.
        /// </summary>
        private void Lusha_BWAsyn_DoWork(object sender, DoWorkEventArgs e)
        {
            var helper = sender as BackgroundWorker;
            int i = 1;
            int maxValue = 30;//最大查询30次
            for (i = 1; i <= maxValue; i++)
            {
                if (helper.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                var paymentResult = paymentBusiness.Query(null, e.Argument.ToString());
                if (paymentResult.Success)
                {
                    if (paymentResult.LeShuaOrderStatus != 0)
                    {
                        if (paymentResult.LeShuaOrderStatus == 8)
                        {
                            e.Cancel = true;
                            PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.支付失败);
                            Log4NetService.NotesToFile("单号：" + paymentBusiness.GetClientSNNew() + " 支付失败：" + paymentResult.Message);
                            CMessageBox.Show(paymentResult.Message);
                            QueryPaymentResult = paymentResult;
                            break;
                        }
                        if (paymentResult.LeShuaOrderStatus == 2)
                        {
                            e.Result = paymentResult;
                            QueryPaymentResult = paymentResult;
                            break;
                        }
                    }
                }
                Thread.Sleep(2000);
            }
            if (i > maxValue)
            {
                PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.支付失败);

                Log4NetService.NotesToFile("单号：" + paymentBusiness.GetClientSNNew() + " 支付失败：支付超时，系统已结束等待\r\n请使用[支付查询]手动查询交易");
                CMessageBox.Show("请使用[支付查询]手动查询交易", CMessageBoxImage.Warning, "支付超时，系统已结束等待");

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Manual status check behind the query button: a paid answer records the payway and
        /// closes, and any other answer shows a message and updates the unpaid counter.
        /// </summary>
        private void ActionQueryCommand()
        {
            // A fresh client serial is taken before the input checks and is the key used for the
            // query below.
            string clientSN = paymentBusiness.GetClientSNNew();
            if (string.IsNullOrWhiteSpace(fkmTagTextBoxText))
            {
                CMessageBox.Show("请输入付款码");
                return;
            }

            // Without a local bill number no payment order exists yet, so there is nothing to
            // query.
            if (string.IsNullOrWhiteSpace(_saleMasterDto.billno))
            {
                CMessageBox.Show("本地订单号[" + _saleMasterDto.billno + "]为空,还未生成支付订单", CMessageBoxImage.Information, "");
                return;
            }

            string resultMsg = "";
            Log4NetService.NotesToFile("本地订单号[" + _saleMasterDto.billno + "]进入手动支付查询...");
            PaymentResult paymentResult;

            // After three unpaid manual queries the user may force-save. Cancel stops, Yes records
            // a payway with no gateway result and closes through BaseOKClose, and No goes on to
            // query again.
            if (queryBySelfTimes >= 3)
            {
                CMessageBoxResult cMessageBoxResult = CMessageBox.Show("您已执行多次手动支付查询\r\n是否强制保存单据？\r\n请务必先查看用户手机支付结果！", CMessageBoxButton.YesNoCancel);
                if (cMessageBoxResult == CMessageBoxResult.Cancel)
                {
                    return;
                }
                else if (cMessageBoxResult == CMessageBoxResult.Yes)
                {
                    Log4NetService.NotesToFile("[" + _saleMasterDto.billno + "]进入强制保存单据...");
                    InsertPayWay(null);
                    BaseOKClose();
                    return;

                }
            }

            paymentResult = paymentBusiness.Query(null, clientSN);
            // A failed query only shows its message and leaves the counter unchanged.
            if (paymentResult.Success)
            {
                // Only the gateway's own paid state finishes the sale ("PAID"; LANVOVEX: SUCCESS; BYPay:
                // LeShua's status 2); any other status only shows a message.
                if (paymentResult.OrderStatus == "PAID"
                    || (paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.LANVOVEXPay && paymentResult.OrderStatus == "SUCCESS")
                    || (paymentBusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.BYPay && paymentResult.LeShuaOrderStatus == 2))
                {
                    InsertPayWay(paymentResult);
                    Log4NetService.NotesToFile(QueryBillNo + " 支付成功");

                    PaySuccess = true;
                    this._OkcloseAction();
                    return;
                }

                // Not paid yet: the gateway message is shown, or a default still-paying text when
                // that message is empty.
                resultMsg = paymentResult.Message;
                if (string.IsNullOrWhiteSpace(resultMsg))
                {
                    resultMsg = "支付中，请稍后再查询";
                }

                CMessageBox.Show(resultMsg, CMessageBoxImage.Information);
                if (string.IsNullOrWhiteSpace(paymentResult.ErrorCode))//云闪付返回空为未支付 手动查询次数增加
                {
                    // Three unpaid answers with an empty ErrorCode bring the count to 3, and the
                    // next press shows the force-save prompt; an answer with an error code resets
                    // it to 0.
                    queryBySelfTimes++;
                }
                else
                {
                    queryBySelfTimes = 0;
                }
            }
            else
            {
                CMessageBox.Show(paymentResult.Message, CMessageBoxImage.Error);
            }
        }
        #endregion
    }
}
