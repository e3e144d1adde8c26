/*
 * Static helpers that run pay steps shared by several screens. Each pay method checks the amount
 * and pay way, opens modal dialogs in turn, and posts the payment through the member or online-pay
 * business layer. On success it leaves the resulting payment lines in the static
 * LastCommPaySalePaywayList. CommReturnPay later reverses whatever that list holds, so the list is
 * the hand-off between a pay step and its caller; a pay step that gets past its dialogs clears it
 * before recording new lines. Alongside these sit starting or stopping UpdateProgram, a modal
 * loading window, a reachability check of the LESHUA payment gateway and killing processes by
 * name.
 */
using System;
using System.Linq;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.IWebApiBusiness;
using VelmeVel.CommControls;
using Models.DtoModels;
using Models.ClientModels;
using VelmeVel.View.PayFolder;
using System.Diagnostics;
using System.Collections.ObjectModel;
using SeviceLayer;
using System.Net.NetworkInformation;
using System.Configuration;
using CMessageBox = VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel
{
    public class CommViewModel : BaseViewModel
    {
        /// <summary>
        ///  窗体宽度
        /// </summary>
        public static decimal MainWidth = 0;
        /// <summary>
        /// 窗体高度
        /// </summary>
        public static decimal MainHeight = 0;
        /// <summary>
        /// Amount of the pay step in progress. Each member pay method stores its payamt here first,
        /// and CheckMemberPay compares the member's balance against it, so it must be set before
        /// that check runs.
        /// </summary>
        private static decimal PayAmt = 0;

        /// <summary>
        /// 点击支付时保存付款方式的临时存储
        /// </summary>
        public static ObservableCollection<t_sale_paywayDto> LastCommPaySalePaywayList = new ObservableCollection<t_sale_paywayDto>();

        /// <summary>
        /// 打开或关闭软件更新
        /// </summary>
        /// <param name="open"></param>
        public static void RabbitUpdate(bool open = true)
        {
            // With open true, UpdateProgram is started with the store account, store code and
            // machine number; with false it is only told to exit.
            if (open)
            {
                try
                {
                    string account = CommBusiness.systemParam.StoreInfo.account;  //门店ID
                    string storecode = CommBusiness.systemParam.StoreInfo.code;  // "0101"
                    string machno = CommBusiness.GetMachNo();
                    int loglevel = 0;
                    // An absent, blank or non-numeric RABBIT_ALL_LOG setting leaves the log level
                    // at 0, since a failed TryParse writes 0 to its out value.
                    string loglevelstr = ConfigurationManager.AppSettings["RABBIT_ALL_LOG"];
                    if (!string.IsNullOrWhiteSpace(loglevelstr))
                    {
                        Int32.TryParse(loglevelstr, out loglevel);
                    }

                    UpdateProgram.Start(1, account, storecode, machno, loglevel);
                }
                catch (Exception ex)
                {
                    // Any failure while reading the store settings or starting the update is
                    // logged and not rethrown, so the caller carries on.
                    Log4NetService.NotesToFile("RabbitUpdate 异常:" + ex.ToString());
                }
            }
            else
            {
                UpdateProgram.Exit();
            }
        }

        //显示等待窗口
        public static void ShowLoading(Action _actionDo, string tips, object parameter = null, bool showClose = true, int seconds = 0)
        {
            // ShowDialog blocks until the loading window closes. The action, tip text, parameter,
            // close-button flag and seconds are passed through to it unchanged.
            var window = new CommControls.LoadingWait(_actionDo, tips, parameter, showClose, seconds);
            window.ShowDialog();
        }
        //微信正扫
        public static bool CommWechatPay(t_bi_paywayDto payway, decimal payamt, string billno)
        {
            #region 支付插件
            // With no payment platform configured, online payment cannot start at all.
            if (CommBusiness.PaymentPlat == ComBusinessLayer.Model.EnumPaymentPlatForm.Null)
            {
                CMessageBox.CMessageBox.Show(Constants.PayFlatError, 0, "");
                return false;
            }
            // A negative amount is a refund. For the PAY_ALIPAY, PAY_WECHAT and PAY_UNIONPAY pay
            // ways the platform is looked up afresh, and if one is configured the refund is
            // refused with a message.
            if (payamt < 0)
            {
                if (payway.payid == Constants.PAY_ALIPAY ||
                    payway.payid == Constants.PAY_WECHAT ||
                    payway.payid == Constants.PAY_UNIONPAY)
                {
                    PaymentBusiness paymentBusiness = new PaymentBusiness();
                    var newPayPlatForm = paymentBusiness.GetEnumPaymentPlatForm();
                    //查询到已设置支付平台，跳出
                    if (newPayPlatForm != ComBusinessLayer.Model.EnumPaymentPlatForm.Null)
                    {
                        System.Windows.MessageBox.Show(Constants.RefundCannotUseAliPay);
                        return false;
                    }
                }
            }
            #endregion

            // The sale master carries only the bill number in. The pay dialog works on this same
            // object, and its SalePaywayDtos are read back afterwards as the payment result.
            t_sale_masterDto salemaster = new t_sale_masterDto();
            salemaster.billno = billno;

            OnlinePayView _view = new OnlinePayView(payway, payamt, salemaster, "");
            _view.Topmost = true;
            bool? result = _view.ShowDialog();
            ViewModel.PayFolder.OnlinePayViewModel _viewModel = (ViewModel.PayFolder.OnlinePayViewModel)_view.DataContext;
            // Counted as cancelled only when both the dialog result and the view model's
            // winDialogResult are false. For example, a dialog that returns false after its model
            // called BaseOKClose still counts as paid.
            if (result == false && _viewModel.winDialogResult == false)
            {
                return false;
            }  
            
            // The shared list is cleared before the check below, so an empty result leaves it
            // empty and a later CommReturnPay has nothing to reverse.
            LastCommPaySalePaywayList.Clear();

            //扫码支付时支付方式
            if (salemaster != null && salemaster.SalePaywayDtos != null)
            {
                foreach (var item in salemaster.SalePaywayDtos)
                {
                    LastCommPaySalePaywayList.Add(item);
                }
            }           
            if (salemaster == null || salemaster.SalePaywayDtos == null || salemaster.SalePaywayDtos.Count() <= 0)
            {
                Log4NetService.NotesToFile("单号" + billno + "未记录到有效币种，支付失败");
                return false;
            }

            return true;
        }

        //会员储值类支付（会员卡充值）先选择会员
        /// <summary>
        /// 会员是否可以支付
        /// </summary>
        /// <param name="member"></param>
        /// <returns>-1,表示不可支付,储值不足（储值类）</returns>
        private static int CheckMemberPay(t_vip_infoDto member)
        {
            //储值不足
            if (member.nowmoney < PayAmt)
            {
                // Returns -1 when nowmoney is below PayAmt, e.g. 50 against 80, after showing the
                // shortage message; otherwise it returns 1, so equal amounts pass.
                CMessageBox.CMessageBox.Show(Constants.MemberNowMoneyNotEnough, 0, "");
                return -1;
            }
            return 1;
        }
        /// <summary>
        /// 会员退款
        /// </summary>
        public static bool MemberRembursement(t_bi_paywayDto payway, decimal payamt, string billno)
        {
            // Stores the amount in PayAmt, then opens the member picker; closing the picker with a
            // false result ends the step.
            PayAmt = payamt;
            View.MemberManageFolder.MemberSelectView _view = new View.MemberManageFolder.MemberSelectView(null);
            bool? result = _view.ShowDialog();
            if (result == false)
            {
                return false;
            }
            var _dataContext = (ViewModel.MemberManageFolder.MemberSelectViewModel)_view.DataContext;
            t_vip_infoDto member = _dataContext.CurrentMember.DeepClone();
            if (member == null)
            {
                return false;
            }
            // For PAY_MEMBERCARD, a member whose capitalmoney plus givemoney is exactly zero is
            // refused outright, whatever the amount.
            if (member.capitalmoney + member.givemoney == 0 && payway.payid == Constants.PAY_MEMBERCARD)
            {
                CMessageBox.CMessageBox.Show(Constants.MemberNowMoneyNotEnough, 0, "");
                return false;
            }

            decimal principalRebursementAmt = 0;
            decimal bonusRebursementAmt = 0;
            // Only a positive amount opens the dialog that splits the refund into principal and
            // bonus parts, followed by the confirmation dialog. With zero or a negative amount,
            // both split amounts stay 0.
            if (payamt > 0)
            {
                View.MemberManageFolder.MemberRembursementView _viewr = new View.MemberManageFolder.MemberRembursementView(member, payamt);
                result = _viewr.ShowDialog();
                if (result == false)
                {
                    return false;
                }
                // If the split dialog's DataContext is not the expected model, the as cast yields
                // null and both split amounts stay 0.
                var _model = _viewr.DataContext as ViewModel.MemberManageFolder.MemberRembursementViewModel;
                if (_model != null)
                {
                    principalRebursementAmt = _model.principalRebursementAmt;
                    bonusRebursementAmt = _model.bonusRebursementAmt;
                }

                MemberPayView _view2 = new MemberPayView(member, payamt, payway.payid);
                result = _view2.ShowDialog();
                if (result == false)
                {
                    return false;
                }
            }

            #region //保存到会统卡消费

            LastCommPaySalePaywayList.Clear();
            IApiMemberBusiness memberBusiness = new ApiMemberBusiness();
            BusinessResult ret = null;
            // Only PAY_MEMBERCARD is posted, passing 1 where CommMemberPay passes 0, plus the
            // principal and bonus split. For any other pay way ret stays null and the step returns
            // false below.
            if (payway.payid == Constants.PAY_MEMBERCARD)
            {
                ret = memberBusiness.Pay(
                    member.vipid,
                    member.vipno,
                    payway.payid,
                    payway.name,
                    payamt, billno, "", 1, principalRebursementAmt, bonusRebursementAmt, 0, 0);
            }

            if (ret == null)
            {
                return false;
            }
            if (ret.Success == false)
            {
                CMessageBox.CMessageBox.Show(ret.Message, 0, "");
                return false;
            }

            // On success exactly one payment line is recorded, with both amounts equal to payamt
            // and the bill number as voucher, for CommReturnPay to reverse.
            LastCommPaySalePaywayList.Add(new t_sale_paywayDto()
            {
                payid = payway.payid,
                payname = payway.name,
                vipid = member.vipid,
                vipno = member.vipno,
                vipname = member.name,
                rramt = payamt,
                payamt = payamt,
                voucher = billno//作为会统卡消费
            });
            return true;

            #endregion
        }

        //会员类支付（会员卡充值）先选择会员
        public static bool CommMemberPay(t_bi_paywayDto payway, decimal payamt, string billno)
        {
            // Same member picker flow as MemberRembursement, but for PAY_MEMBERCARD or
            // PAY_MEMBERSignBill payment, with no principal and bonus split.
            PayAmt = payamt;
            View.MemberManageFolder.MemberSelectView _view = new View.MemberManageFolder.MemberSelectView(null);
            bool? result = _view.ShowDialog();
            if (result == false)
            {
                return false;
            }
            var _dataContext = (ViewModel.MemberManageFolder.MemberSelectViewModel)_view.DataContext;
            t_vip_infoDto member = _dataContext.CurrentMember.DeepClone();
            if (member == null)
            {
                return false;
            }
            // PAY_MEMBERCARD needs nowmoney of at least payamt; equal amounts pass, e.g. 80
            // against 80.
            if (member.nowmoney < PayAmt && payway.payid == Constants.PAY_MEMBERCARD)
            {
                CMessageBox.CMessageBox.Show(Constants.MemberNowMoneyNotEnough, 0, "");
                return false;
            }

            //保存到会统卡消费
            if (payway.payid == Constants.PAY_MEMBERSignBill && member.writtenflag == 0) 
            {
                // PAY_MEMBERSignBill needs a non-zero writtenflag and payamt no higher than
                // writtenamt. With writtenamt 100, an amount of 150 is refused and the message
                // shows 100 as the maximum.
                CMessageBox.CMessageBox.Show("当前会员不可签单", 0, "");
                return false;
            }
            if (payway.payid == Constants.PAY_MEMBERSignBill && payamt > member.writtenamt) 
            {
                CMessageBox.CMessageBox.Show("当前会员可签单金额不足，最大签单金额为"+ member.writtenamt, 0, "");
                return false;
            }
            // A positive amount gets a confirmation dialog before anything is posted; zero or
            // negative amounts are posted straight away.
            if (payamt > 0)
            {
                MemberPayView _view2 = new MemberPayView(member, payamt, payway.payid);
                result = _view2.ShowDialog();
                if (result == false)
                {
                    return false;
                }
            }

            LastCommPaySalePaywayList.Clear();
            IApiMemberBusiness memberBusiness = new ApiMemberBusiness();
            BusinessResult ret = null;
            // PAY_MEMBERCARD posts through Pay with all trailing amounts 0. PAY_MEMBERSignBill
            // posts through WrittenPay with the bill number passed twice and a fixed remark.
            if (payway.payid == Constants.PAY_MEMBERCARD)
            {
                ret = memberBusiness.Pay(
                    member.vipid,
                    member.vipno,
                    payway.payid,
                    payway.name,
                    payamt, billno, "", 0, 0, 0, 0, 0);
            }
            else if (payway.payid == Constants.PAY_MEMBERSignBill)
            {
                ret = memberBusiness.WrittenPay(member.vipid, member.vipno, payamt, billno, billno, "", "购买次卡签单");
            }
            if (ret.Success == false)
            {
                CMessageBox.CMessageBox.Show(ret.Message, 0, "");
                return false;
            }

            // A successful post leaves one line in the shared list, built the same way as in
            // MemberRembursement.
            LastCommPaySalePaywayList.Add(new t_sale_paywayDto()
            {
                payid = payway.payid,
                payname = payway.name,
                vipid = member.vipid,
                vipno = member.vipno,
                vipname = member.name,
                rramt = payamt,
                payamt = payamt,
                voucher = billno//作为会统卡消费
            });
            return true;
        }
        /// <summary>
        /// 会员类支付（会员卡充值）前已选择会员
        /// </summary>
        /// <param name="member"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public static bool CommMemberPay(t_vip_infoDto member, t_bi_paywayDto payway, decimal payamt, string billno)
        {
            // Variant for a member already chosen by the caller. No picker is shown, and the same
            // balance, PAY_MEMBERSignBill, confirmation and posting steps follow as in the
            // overload above.
            PayAmt = payamt;
            if (member.nowmoney < PayAmt && payway.payid == Constants.PAY_MEMBERCARD)
            {
                CMessageBox.CMessageBox.Show(Constants.MemberNowMoneyNotEnough, 0, "");
                return false;
            }

            //保存到会统卡消费
            if (payway.payid == Constants.PAY_MEMBERSignBill && member.writtenflag == 0) 
            {
                CMessageBox.CMessageBox.Show("当前会员不可签单", 0, "");
                return false;
            }
            if (payway.payid == Constants.PAY_MEMBERSignBill && payamt > member.writtenamt) 
            {
                CMessageBox.CMessageBox.Show("当前会员可签单金额不足，最大签单金额为"+ member.writtenamt, 0, "");
                return false;
            }
            if (payamt > 0)
            {
                MemberPayView _view2 = new MemberPayView(member, payamt, payway.payid);
                bool? result = _view2.ShowDialog();
                if (result == false)
                {
                    return false;
                }
            }

            LastCommPaySalePaywayList.Clear();
            IApiMemberBusiness memberBusiness = new ApiMemberBusiness();
            BusinessResult ret = null;
            if (payway.payid == Constants.PAY_MEMBERCARD)
            {
                ret = memberBusiness.Pay(
                    member.vipid,
                    member.vipno,
                    payway.payid,
                    payway.name,
                    payamt, billno, "", 0, 0, 0, 0, 0);
            }
            else if (payway.payid == Constants.PAY_MEMBERSignBill)
            {
                ret = memberBusiness.WrittenPay(member.vipid, member.vipno, payamt, billno, billno, "", "购买次卡签单");
            }
            if (ret.Success == false)
            {
                CMessageBox.CMessageBox.Show(ret.Message, 0, "");
                return false;
            }

            LastCommPaySalePaywayList.Add(new t_sale_paywayDto()
            {
                payid = payway.payid,
                payname = payway.name,
                vipid = member.vipid,
                vipno = member.vipno,
                vipname = member.name,
                rramt = payamt,
                payamt = payamt,
                voucher = billno//作为会统卡消费
            });
            return true;
        }

        /// <summary>
        /// Gives back, the way it came, the payment that the last pay step put in
        /// LastCommPaySalePaywayList, and shows the message when that fails.
        /// </summary>
        public static void CommReturnPay(string billno)
        {
            // ReturnMoney gets a copy of the shared list. Its reply is an object array: the first
            // item is cast to bool as the success flag, and the second is shown as the message on
            // failure.
            var back = new ReturnBusiness().ReturnMoney(LastCommPaySalePaywayList.ToList(), billno);
            if (!(bool)back[0]) CMessageBox.CMessageBox.Show(back[1].ToString(), 0, "");
        }

        /// <summary>
        /// Checks whether the gateway host answers from a local address and, if so, turns mobile
        /// payment off. It runs only when the platform is LESHUA and the pay plug-in setting is
        /// "1".
        /// </summary>
        public static void PingLeShuaURL()
        {
            if (CommBusiness.PaymentPlat != ComBusinessLayer.Model.EnumPaymentPlatForm.LESHUA)
            {
                return;
            }
            if (CommBusiness.GetPayPluginSetup() != "1")
            {
                return;
            }

            try
            {
                string gatewayUrl = "";
                string address = "";
                if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.LeShuaServerType))
                {
                    // Server type "1", "2" or "3" picks one of three gateway URLs. Any other
                    // value, or a blank setting, leaves the URL empty, and the fixed fallback host
                    // below is used.
                    switch (CommBusiness.systemParam.LeShuaServerType)
                    {
                        case "1":  //广州
                            gatewayUrl = LeshuaBusiness.GetLePosPayURL1();
                            break;
                        case "2"://深圳
                            gatewayUrl = LeshuaBusiness.GetLePosPayURL2();
                            break;
                        case "3": //顺丰
                            gatewayUrl = LeshuaBusiness.GetLePosPayURL3();
                            break;
                    }
                }
                if (!string.IsNullOrWhiteSpace(gatewayUrl))
                {
                    int nindex1 = gatewayUrl.IndexOf("/", 8, gatewayUrl.Length - 8);
                    if (nindex1 > 0)
                    {
                        address = gatewayUrl.Substring(8, nindex1 - 8);
                    }
                }

                if (string.IsNullOrWhiteSpace(address))
                {
                    address = "paygate.leshuazf.com";
                }
                Ping pingSender = new Ping();
                Log4NetService.NotesToFile("PingLeShuaURL Start " + address);
                // Pings with a 3000 ms timeout. Send blocks the calling thread until a reply
                // arrives or the timeout passes, and exceptions such as an unresolvable name land
                // in the catch below.
                PingReply result = pingSender.Send(address, 3000);
                Log4NetService.NotesToFile("PingLeShuaURL End");
                if (result.Status == IPStatus.Success)
                {
                    //被DNS转发，自动停止移动支付
                    string ipAddress = result.Address.ToString();
                    if (!string.IsNullOrWhiteSpace(ipAddress))
                    {
                        // A reply from a 192.168. or 127.0 address means the gateway name points
                        // into the local network, so the user is warned and the payment platform
                        // is reset.
                        if (ipAddress.StartsWith("192.168.") || ipAddress.StartsWith("127.0"))
                        {
                            CMessageBox.CMessageBox.Show("系统检测到乐刷支付可能存在异常，将自动停止移动支付！", 0, "");
                            Log4NetService.NotesToFile("系统检测到乐刷域名可能被转发，将自动停止移动支付！" + ipAddress);
                            CommBusiness.ResetPaymentPlat();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, leaving the payment platform as it was.
                Log4NetService.NotesToFile("PingLeShuaURL Ex:" + ex.ToString());
            }
        }

        /// <summary>
        /// Ends each process whose ProcessName, which excludes the .exe extension, equals exename
        /// exactly and case-sensitively. An exception from any one process ends the loop and is
        /// discarded.
        /// </summary>
        public static void KillExe(string exename)
        {
            try
            {
                foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
                {
                    if (p.ProcessName == exename)
                    {
                        p.Kill();
                    }
                }
            }
            catch { }
        }
    }
}
