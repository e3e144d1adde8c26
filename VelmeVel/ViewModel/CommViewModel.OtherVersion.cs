/*
 * Static helpers shared by the client: they start or stop the remote update program, show a modal
 * loading dialog, take an online or member payment through modal dialogs, and ping the payment
 * gateway host. After its dialogs are confirmed, each payment method clears the shared
 * LastCommPaySalePaywayList and fills it with the payment lines it records. Callers read that list
 * after a true result. CommMemberPay passes its amount to CheckMemberPay through the static PayAmt
 * field, because the member selection view receives only the callback.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.IWebApiBusiness;
using GalaSoft.MvvmLight;
using Models.ClientModels;
using Models.DtoModels;
using Models.StatusCode;
using SeviceLayer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using VelmeVel.CommControls;
using Models.Paging;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.ViewModel.StockFolder;
using System.Configuration;
using ComBusinessLayer.Model;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel
{
    public class CommViewModel : BaseViewModel
    {
        #region 远程升级
        public static void RabbitUpdate(bool open = true)
        {
            if (open)
            {
                try
                {
                    string StoreNo = CommBusiness.systemParam.StoreInfo.account;
                    string StoreCode = CommBusiness.systemParam.StoreInfo.code;
                    string MachCode = CommBusiness.GetMachNo();
                    // Stays 0 when the RABBIT_ALL_LOG setting is missing, blank or not an integer,
                    // because TryParse writes 0 when it fails.
                    int _RABBIT_ALL_LOG = 0;
                    string _RABBIT_ALL_LOG_str = ConfigurationManager.AppSettings["RABBIT_ALL_LOG"];
                    if (!string.IsNullOrWhiteSpace(_RABBIT_ALL_LOG_str))
                    {
                        int.TryParse(_RABBIT_ALL_LOG_str, out _RABBIT_ALL_LOG);
                    }
                    UpdateProgram.Start(1, StoreNo, StoreCode, MachCode, _RABBIT_ALL_LOG);
                }
                catch (Exception ex)
                {
                    // Any failure, including missing store information, is only logged, so callers
                    // are never interrupted.
                    Log4NetService.NotesToFile("RabbitUpdate 异常:" + ex.ToString());
                }
            }
            else
            {
                // Passing false stops the update program instead of starting it.
                UpdateProgram.Exit();
            }
        }
        #endregion

        #region 公共操作

        /// <summary>
        /// Holds the payment lines from the latest CommWechatPay or CommMemberPay call. It is
        /// static, so every caller shares it and each new payment overwrites it.
        /// </summary>
        public static ObservableCollection<t_sale_paywayDto> LastCommPaySalePaywayList = new ObservableCollection<t_sale_paywayDto>();

        public static void ShowLoading(Action _actionDo, string tips, object parameter = null, bool showClose = true, int seconds = 0)
        {
            LoadingWait loading = new LoadingWait(_actionDo, tips, parameter, showClose, seconds);
            // ShowDialog blocks, so this call returns only after the loading window closes.
            loading.ShowDialog();
        }

        // 微信支付，支付成功后把支付信息List写入LastCommPaySalePaywayList
        public static bool CommWechatPay(t_bi_paywayDto payway, decimal payamt, string billno)
        {
            // No online payment is tried without a configured payment platform.
            if (CommBusiness.PaymentPlat == EnumPaymentPlatForm.None)
            {
               
                CMessageBox.Show(Constants.PayFlatError);
                return false;
            }
            // A negative amount is a refund. Refunds through the Alipay, WeChat or UnionPay pay
            // ids are refused while a payment platform is set.
            if (payamt < 0)
            {
                //退款不能用微信
                if (payway.payid == Constants.PAY_ALIPAY || payway.payid == Constants.PAY_WECHAT || payway.payid == Constants.PAY_UNIONPAY)
                {
                    if (new PaymentBusiness().GetEnumPaymentPlatForm() != EnumPaymentPlatForm.None)
                    {
                        MessageBox.Show(Constants.RefundCannotUseAliPay);
                        return false;
                    }
                }
            }
            // The same master object is read again after the dialog, and the payment lines come
            // from its SalePaywayDtos.
            t_sale_masterDto masterDto = new t_sale_masterDto() { billno = billno };
            OnlinePayView onlineView = new OnlinePayView(payway, payamt, masterDto);
            bool? b = onlineView.ShowDialog();
            var vm = (OnlinePayViewModel)onlineView.DataContext;
            // Fails here only when the result is false and the view model did not OK-close. A null
            // result passes this check and is decided by the payment lines below.
            if (b == false && !vm.winDialogResult)
            {
                return false;
            }
            LastCommPaySalePaywayList.Clear();
            if (masterDto != null && masterDto.SalePaywayDtos != null)
            {
                foreach (t_sale_paywayDto c in masterDto.SalePaywayDtos)
                {
                    LastCommPaySalePaywayList.Add(c);
                }
            }
            // The list was cleared above, so it stays empty when this check fails.
            if (masterDto == null || masterDto.SalePaywayDtos == null || masterDto.SalePaywayDtos.Count() <= 0)
            {
                //变成0元取消了
                Log4NetService.NotesToFile("单号" + billno + "未记录到有效币种，支付失败");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set by CommMemberPay before the selection dialog opens, so CheckMemberPay can compare a
        /// balance against it.
        /// </summary>
        private static decimal PayAmt = 0;

        /// <summary>
        /// Callback for MemberSelectView. It shows a message and returns -1 when the member's
        /// nowmoney is below PayAmt, and returns 1 otherwise. Example: nowmoney 50 with PayAmt 80
        /// gives -1.
        /// </summary>
        private static int CheckMemberPay(t_vip_infoDto member)
        {
            if (member.nowmoney < PayAmt)
            {
                CMessageBox.Show(Constants.MemberNowMoneyNotEnough);
                return -1;
            }
            return 1;
        }

        // 会员支付，支付成功后把支付信息写入LastCommPaySalePaywayList
        public static bool CommMemberPay(t_bi_paywayDto payway, decimal payamt, string billno)
        {
            PayAmt = payamt;
            MemberSelectView sview = new MemberSelectView(CheckMemberPay);
            bool? b = sview.ShowDialog();
            if (b == false)
            {
                return false;
            }
            var vm = (MemberSelectViewModel)sview.DataContext;
            var member = vm.CurrentMember.DeepClone();
            if (member == null)
            {
                return false;
            }
            // Only positive amounts ask for the password. Zero or negative amounts go straight to
            // the Pay call.
            if (payamt > 0)
            {
                //弹密码框
                MemberPayView mview = new MemberPayView(member, payamt, payway.payid);
                b = mview.ShowDialog();
                if (b == false)
                {
                    return false;
                }
            }
            LastCommPaySalePaywayList.Clear();
            // Pay receives payamt as given, including zero or negative values, and its Success
            // flag decides the result.
            var result = ((IApiMemberBusiness)new ApiMemberBusiness()).Pay(member.vipid, member.vipno, payway.payid, payway.name, payamt, billno, "");
            if (!result.Success)
            {
              
                CMessageBox.Show(result.Message);
                return false;
            }
            else
            {
                // On success one payment line is recorded: rramt and payamt both equal payamt, and
                // the bill number is the voucher.
                LastCommPaySalePaywayList.Add(new t_sale_paywayDto()
                {
                    payid = payway.payid,
                    payname = payway.name,
                    vipid = member.vipid,
                    vipno = member.vipno,
                    vipname = member.name,
                    rramt = payamt,
                    payamt = payamt,
                    voucher = billno
                });
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Runs only when the platform is Letsgo and the payment plugin setup is "1".
        /// </summary>
        public static void PingLeShuaURL()
        {
            if (CommBusiness.PaymentPlat != EnumPaymentPlatForm.Letsgo)
            {
                return;//乐刷的抛出执行任务
            }
            if (CommBusiness.GetPayPluginSetup() != "1")
            {
                return;//没启用支付插件
            }
            try
            {
                string url = "";
                string ipAPI = "";
                // LeShuaServerType "1" to "3" picks one of three gateway URLs. Any other value
                // leaves url empty, and the default host below is used.
                if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.LeShuaServerType))
                {
                    switch (CommBusiness.systemParam.LeShuaServerType)
                    {
                        case "1":
                            url = LeshuaBusiness.GetLePosPayURL1();
                            break;
                        case "2":
                            url = LeshuaBusiness.GetLePosPayURL2();
                            break;
                        case "3":
                            url = LeshuaBusiness.GetLePosPayURL3();
                            break;
                        default:
                            break;
                    }
                }
                if (!string.IsNullOrWhiteSpace(url))
                {
                    int indf = url.IndexOf("/", 8, url.Length - 8);
                    if (indf > 0)
                    {
                        ipAPI = url.Substring(8, indf - 8);
                    }
                }
                if (string.IsNullOrWhiteSpace(ipAPI))
                {
                    ipAPI = "paygate.leshuazf.com";
                }
                System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                Log4NetService.NotesToFile("PingLeShuaURL Start " + ipAPI);
                // Send waits up to 3000 ms. A timeout gives a non-success status, and nothing more
                // is done.
                var reply = pingSender.Send(ipAPI, 3000);
                Log4NetService.NotesToFile("PingLeShuaURL End");
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    string ipSer = reply.Address.ToString();
                    if (!string.IsNullOrWhiteSpace(ipSer))
                    {
                        // A reply from a 192.168. or 127.0 address means the gateway name resolved
                        // to a local machine. The user is told, the address is logged, and the
                        // payment configuration is reset.
                        if (ipSer.StartsWith("192.168.") || ipSer.StartsWith("127.0"))
                        {
                            CMessageBox.Show("系统检测到乐刷支付可能存在异常，将自动停止移动支付！");
                            Log4NetService.NotesToFile("系统检测到乐刷域名可能被转发，将自动停止移动支付！" + ipSer);
                            CommBusiness.ResetPaymentPlat();//重置支付配置
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Resolution, ping and parsing errors are only logged.
                Log4NetService.NotesToFile("PingLeShuaURL Ex:" + ex.ToString());
            }
        }
    }
}
