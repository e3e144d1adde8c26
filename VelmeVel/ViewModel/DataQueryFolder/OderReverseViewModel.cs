/*
 * Runs re-settlement of an already settled sale. It starts with the order's full amount as
 * receivable and lets the user pick a payment method, look up a member, and pay by member stored
 * value or signed bill, through an online payment dialog, or by any other method through the
 * checkout command. Each accepted payment is appended to SaleMaster.SalePaywayDtos by
 * CreateSalePayWay. PayOrder submits that list to the web API once its summed rramt covers the
 * order amount, then prints, stores the payments locally and closes. ReceivedAmount,
 * ReceivableAmount, PaymentAmount and ChangeAmount are shared running totals that each pay path
 * recomputes, and closing early first reverses member and WeChat/Alipay entries.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.WXPayManage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    /// <summary>
    /// 对已经结算的订单进行反结算
    /// </summary>
    public class OderReverseViewModel : BaseViewModel
    {
        /// <summary>
        /// The checked item (IsChecked) is the selected method; CreateSalePayWay records the first
        /// checked item, so the pay paths keep at most one item checked.
        /// </summary>
        private ObservableCollection<t_bi_paywayDto> m_PaymentList;
        /// <summary>
        /// 支付方式列表
        /// </summary>
        public ObservableCollection<t_bi_paywayDto> PaymentList
        {
            get { return m_PaymentList; }
            set
            {
                m_PaymentList = value;
                RaisePropertyChanged("PaymentList");
            }
        }
        /// <summary>
        /// SaleMaster.SalePaywayDtos collects every payment made in this window, and PayOrder and
        /// cancelMemberOnlinePay both work from that list.
        /// </summary>
        private t_sale_masterDto m_SaleMaster;
        /// <summary>
        /// 当前订单
        /// </summary>
        public t_sale_masterDto SaleMaster
        {
            get { return m_SaleMaster; }
            set
            {
                m_SaleMaster = value;
                RaisePropertyChanged("SaleMaster");
            }
        }
        private Visibility m_CZDDVisibility = Visibility.Collapsed;

        /// <summary>
        /// 充值面板是否可见
        /// </summary>
        public Visibility CZDDVisibility
        {
            get { return m_CZDDVisibility; }
            set
            {
                m_CZDDVisibility = value;
                RaisePropertyChanged("CZDDVisibility");
            }
        }
        private Visibility m_JZVisibility;
        /// <summary>
        /// 结账面板是否可见
        /// </summary>
        public Visibility JZVisibility
        {
            get { return m_JZVisibility; }
            set
            {
                m_JZVisibility = value;
                RaisePropertyChanged("JZVisibility");
            }
        }

        /// <summary>
        /// Read by ActionMemberSearchCommand; GetMember cuts off anything from an '&amp;' onward
        /// before searching.
        /// </summary>
        private string m_InputCode;
        /// <summary>
        /// 手机号码或者卡号
        /// </summary>
        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }
        /// <summary>
        /// In the checkout path it grows by each tendered amount; after a member payment it is
        /// recomputed from all entries except PAY_DECAMT and PAY_REMOVEZERO ones.
        /// </summary>
        private decimal m_ReceivedAmount;
        /// <summary>
        /// 已收款
        /// </summary>
        public decimal ReceivedAmount
        {
            get { return m_ReceivedAmount; }
            set
            {
                m_ReceivedAmount = value;
                RaisePropertyChanged("ReceivedAmount");
            }
        }


        /// <summary>
        /// Starts as the order amount and becomes amt minus ReceivedAmount after each payment;
        /// MemberPay may lower it to the member's balance and restores it when the payment is
        /// abandoned.
        /// </summary>
        private decimal m_ReceivableAmount;
        /// <summary>
        /// 应收款
        /// </summary>
        public decimal ReceivableAmount
        {
            get { return m_ReceivableAmount; }
            set
            {
                m_ReceivableAmount = value;
                RaisePropertyChanged("ReceivableAmount");
            }
        }
        private string m_PaymentAmount;
        /// <summary>
        /// 结账金额
        /// </summary>
        public string PaymentAmount
        {
            get { return m_PaymentAmount; }
            set
            {
                // ChangeAmount is computed against the current ReceivableAmount, so
                // ReceivableAmount must be set before this property, as the constructor does.
                m_PaymentAmount = value;
                // ChangeAmount is the amount by which the tendered amount exceeds ReceivableAmount.
                // For example, receivable 88 with 100 typed gives change 12. An exact or smaller
                // amount, or a blank entry, resets it to 0; non-numeric text keeps the previous
                // change.
                if (decimal.TryParse(value, out decimal pamount))
                {
                    decimal resultAmount = pamount - this.ReceivableAmount;
                    if (resultAmount > 0m)
                    {
                        this.ChangeAmount = resultAmount;
                    }
                    else
                    {
                        this.ChangeAmount = 0m;
                    }
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    this.ChangeAmount = 0m;
                }
                RaisePropertyChanged("PaymentAmount");
            }
        }
        /// <summary>
        /// Copied into each new payway entry as changeamt and subtracted from the tendered amount
        /// to give rramt.
        /// </summary>
        private decimal m_ChangeAmount;
        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount
        {
            get { return m_ChangeAmount; }
            set
            {
                m_ChangeAmount = value;
                RaisePropertyChanged("ChangeAmount");
            }
        }
        /// <summary>
        /// Filled by GetMember during a search and cleared again when the card is stopped, lost,
        /// voided or expired; MemberPay refuses to run while it is null.
        /// </summary>
        private t_vip_infoDto m_Member;
        /// <summary>
        /// 付款会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }
        /// <summary>
        /// 打印小票类型 1 标准小票
        /// </summary>
        virtual public string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value;
                RaisePropertyChanged("PrintPT");
            }
        }
        /// <summary>
        /// Defaults to "1", is replaced in the constructor by the stored parameter when one exists,
        /// and PayOrder prints a receipt only when it is "1".
        /// </summary>
        private string m_PrintPT = "1";

        #region 命令  
        /// <summary>
        /// 查询会员
        /// </summary>
        public ICommand MemberSearchCommand
        {
            // Each access builds a new RelayCommand with no CanExecute delegate, so the command is
            // enabled whenever bound; the same holds for the commands below.
            get { return new RelayCommand(ActionMemberSearchCommand); }
        }
        /// <summary>
        /// 支付命令
        /// </summary>
        public ICommand PayCommand
        {
            // The command parameter is the payid of the button pressed, which ActionPayCommand
            // uses to pick a path.
            get { return new RelayCommand<string>(ActionPayCommand); }
        }
        /// <summary>
        /// 预打印
        /// </summary>
        public ICommand PrePrintCommand
        {
            get { return new RelayCommand(ActionPrePrintCommand); }
        }
        /// <summary>
        /// 转账、营销、折扣的结账操作
        /// </summary>
        public ICommand CheckOutCommand
        {
            // Records the typed amount against the checked method, except for the two member
            // methods, which go through MemberPay.
            get { return new RelayCommand(ActionCheckOutCommand); }
        }
        /// <summary>
        /// 取消结算
        /// </summary>
        public ICommand CloseCommand
        {

            get { return new RelayCommand(ActionCloseCommand); }
        }

        #endregion
        #region 实体与网络访问  
        /// <summary>
        /// 订单业务实体以及WebAPI网络访问
        /// </summary>
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        /// <summary>
        /// Created in the constructor, unlike the other business objects, which are created as
        /// field initializers.
        /// </summary>
        IPayBusiness payBusiness;

        IMemberBusiness memberBusiness = new MemberBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();

        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        private IOrderBusiness orderBusiness = new OrderBusiness();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public OderReverseViewModel(t_sale_masterDto master)
        {
            // ReceivableAmount is set before PaymentAmount so the setter computes change against
            // it: an order of 88 prefills "88" and leaves change at 0.
            this.SaleMaster = master;
            ReceivableAmount = master.amt;

            this.PaymentAmount = master.amt.ToString();

            payBusiness = new PayBusiness();
            // A null list from GetPaywayList leaves PaymentList null; otherwise the first method
            // is preselected as the default.
            PaymentList = payBusiness.GetPaywayList()?.ToObservableCollection();

            if (this.PaymentList != null && this.PaymentList.Count > 0)
            {
                this.PaymentList.FirstOrDefault().IsChecked = true;
            }
            var parameter = paramBusiness.GetMemoryParameter();
            // A blank stored parameter falls back to "1", the standard receipt.
            this.PrintPT = string.IsNullOrWhiteSpace(parameter) ? "1" : parameter;
        }

        private void ActionPayCommand(string payid)
        {
            // Ids "02" and "10" go to member payment and "03", "04" and "13" to the online payment
            // dialog; any other id only changes which method is checked.
            switch (payid)
            {
                case "02":
                case "10":
                    MemberPay(payid);
                    break;
                case "03":
                case "04":
                case "13":
                    ThirdPartyPayment(payid);
                    break;
                default:
                    // No payment is recorded here; the checked method is used later by
                    // CheckOutCommand. An id matching no item leaves every method unchecked.
                    foreach (var item in PaymentList)
                    {
                        item.IsChecked = false;
                        if (item.payid == payid)
                        {
                            item.IsChecked = true;
                        }
                    }
                    break;
            }
        }

        private void ThirdPartyPayment(string payid)
        {
            // An online payment needs both a configured payment platform and a network connection,
            // checked in that order before any dialog opens.
            if (CommBusiness.PaymentPlat == EnumPaymentPlatForm.notChoice)
            {
                CMessageBox.Show(Constants.PayFlatError);
                return;
            }

            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show("请在联网状态下进行操作");
                return;
            }

            var paymentWay = PaymentList.FirstOrDefault(i => payid == i.payid);
            if (paymentWay == null)
            {
                CMessageBox.Show("请选择支付方式");
                ResetPayway();
                return;
            }

            // The dialog receives the order's full amount SaleMaster.amt and the order itself;
            // this method adds no payway entry of its own.
            OnlinePayView onlinePayView = new OnlinePayView(paymentWay, this.SaleMaster.amt, this.SaleMaster) { Owner = this.OwnerWindow };
            if (onlinePayView.ShowDialog() == true)
            {
                // PayOrder acts on whatever SaleMaster.SalePaywayDtos holds after the dialog, and
                // submits only if those entries cover the order amount.
                PayOrder();
            }
            else
            {
                // On cancel the selection falls back to cash so a later checkout does not reuse
                // the online method.
                ResetPayway();
            }
        }

        /// <summary>
        /// Validates the member against the chosen method, confirms through MemberPayView, charges
        /// the member through the web API, then records the payment and tries to finish the order.
        /// </summary>
        private bool MemberPay(string payid)
        {
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show("请在联网状态下进行操作");
                return false;
            }
            if (Member == null)
            {
                CMessageBox.Show("请先查询会员信息");
                return false;
            }
            // A zero balance blocks both stored-value and signed-bill payment.
            if (Member.nowmoney == 0M)
            {
                CMessageBox.Show("会员余额不足");
                return false;
            }
            // Every rejecting path after this point restores ReceivableAmount from this value.
            decimal originalReceivable = this.ReceivableAmount;
            // A short balance allows a partial payment after confirmation. With a balance of 50
            // and 88 owed, ReceivableAmount becomes 50, and after success 38 remains to be paid.
            if (payid == Constants.PAY_MEMBERCARD && Member.nowmoney - ReceivableAmount < 0)
            {
                var buttonResult = CMessageBox.Show($"储卡余额：{Member.nowmoney},{Constants.NotCanPayByMemberCard}", "提示", CMessageBoxButton.YesNO);
                if (buttonResult != CMessageBoxResult.Yes)
                {
                    return false;
                }
                this.ReceivableAmount = Member.nowmoney;
            }
            if (payid == Constants.PAY_MEMBERSignBill && Member.writtenflag == 0)
            {
                CMessageBox.Show("当前会员不可签单");
                return false;
            }
            // The signed-bill limit is compared with the amount still owed, not with the order
            // total.
            if (payid == Constants.PAY_MEMBERSignBill && this.ReceivableAmount > Member.writtenamt)
            {
                CMessageBox.Show($"当前会员可签单金额不足，最大签单金额为{Member.writtenamt}");
                return false;
            }

            MemberPayView memberPayView = new MemberPayView(Member, this.ReceivableAmount, payid) { Owner = OwnerWindow };
            bool? dialogResult = memberPayView.ShowDialog();
            // Anything but an explicit true from the dialog, including null, abandons the payment.
            if (!(dialogResult == true))
            {
                this.ReceivableAmount = originalReceivable;
                return false;
            }
            var payment = PaymentList.FirstOrDefault(i => i.payid == payid);
            // The method must also be the checked one, because CreateSalePayWay records the first
            // checked method; otherwise the entry would carry the wrong payment method.
            if (PaymentList.FirstOrDefault(i => i.IsChecked == true && payid == i.payid) == null)
            {
                CMessageBox.Show("请选择支付方式");
                this.ReceivableAmount = originalReceivable;
                return false;
            }

            BusinessResult businessResult = null;
            if (payid == Constants.PAY_MEMBERCARD)//会员卡支付
            {
                businessResult = apiMemberBusiness.Pay(Member.vipid, Member.vipno, payment.payid, payment.name, ReceivableAmount, SaleMaster.billno, "反结算结账");
                if (businessResult.Success)
                {
                    // The local balance is lowered at once so a further payment in this window
                    // sees what is left.
                    Member.nowmoney -= ReceivableAmount;
                }
            }

            if (payid == Constants.PAY_MEMBERSignBill)//会员签单
            {
                // In OperationMode "0" the signed bill references the order's room names; in other
                // modes it uses hand-card numbers, falling back to room names when the order has
                // none.
                if (CommBusiness.OperationMode == "0")
                {
                    var roomids = SaleMaster?.SaleRoomDtos?.Where(i => !string.IsNullOrEmpty(i.roomid))?.Select(i => i.roomname);
                    string roomnames = string.Join(",", roomids);
                    businessResult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, SaleMaster.saleid, SaleMaster.billno, roomnames, "反结算结账");
                }
                else
                {
                    var handids = SaleMaster?.SaleHandcardDtos?.Where(i => !string.IsNullOrEmpty(i.handcardid))?.Select(i => i.handcardno);
                    if (handids == null || handids.Count() == 0)
                    {
                        var roomids = SaleMaster?.SaleRoomDtos?.Where(i => !string.IsNullOrEmpty(i.roomid))?.Select(i => i.roomname);
                        string roomnames = string.Join(",", roomids);
                        businessResult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, SaleMaster.saleid, SaleMaster.billno, roomnames, "反结算结账");
                    }
                    else
                    {
                        string orderNos = string.Join(",", handids);
                        businessResult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, SaleMaster.saleid, SaleMaster.billno, orderNos, "反结算结账");
                    }
                }

            }

            if (businessResult.Success)
            {
                // The entry is recorded with ReceivableAmount, which may be the capped member
                // balance rather than the full amount owed.
                CreateSalePayWay(ReceivableAmount);

                if (SaleMaster != null && SaleMaster.SalePaywayDtos != null)
                {
                    //计算收款金额是否足够
                    ReceivedAmount = SaleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                    // The remainder becomes the new receivable and the prefilled tender; for an 88
                    // order with a 50 card entry, 38 remains and PaymentAmount shows "38".
                    SaleMaster.payment = ReceivedAmount;
                    ReceivableAmount = SaleMaster.amt - ReceivedAmount;
                    PaymentAmount = ReceivableAmount.ToString();
                }
                // If the entries do not yet cover the order, PayOrder does nothing and the window
                // stays open for another payment.
                PayOrder();
            }
            else
            {
                CMessageBox.Show(businessResult.Message);
                this.ReceivableAmount = originalReceivable;
                return false;
            }
            return false;
        }

        //转账、营销、折扣的结账操作
        private void ActionCheckOutCommand()
        {
            // A blank entry or the exact text "0" is rejected before any method is checked.
            if (PaymentAmount == "0" || string.IsNullOrWhiteSpace(PaymentAmount))
            {
                CMessageBox.Show("请输入付款金额");
                return;
            }


            // For a checked member method the typed amount is ignored; MemberPay charges
            // ReceivableAmount instead.
            var paymentWay = PaymentList?.FirstOrDefault(i => i.IsChecked == true && (i.payid == Constants.PAY_MEMBERCARD || i.payid == Constants.PAY_MEMBERSignBill));
            if (paymentWay != null)
            {
                MemberPay(paymentWay.payid);
                return;
            }

            // Text that is not a number ends the command without a message.
            if (!decimal.TryParse(PaymentAmount, out decimal amt))
            {
                return;
            }
            // The full tendered amount is added, change included. Tendering 50 on an 88 order adds
            // 50 here, and the entry gets rramt 50 because the change is 0.
            ReceivedAmount = ReceivedAmount + amt;
            CreateSalePayWay(amt);
            // PayOrder runs before the totals below are updated; it judges coverage only by the
            // entries' rramt.
            PayOrder();

            // Reached whether or not PayOrder closed the window. In the 50-of-88 example this
            // leaves 38 owed and prefills "38", which also resets the change to 0.
            ReceivableAmount = SaleMaster.amt - ReceivedAmount;
            PaymentAmount = ReceivableAmount.ToString();
        }

        /// <summary>
        /// Coverage uses rramt, the amount net of change: tendering 100 on 88 with 12 change gives
        /// rramt 88, which is enough. The API receives the entries together with their total change
        /// and total payamt as strings.
        /// </summary>
        private void PayOrder()
        {
            if (SaleMaster.SalePaywayDtos.Sum(i => i.rramt) >= SaleMaster.amt)
            {
                BusinessResult result = apiOrderBusiness.OrderNewPay(SaleMaster.saleid, SaleMaster.SalePaywayDtos, SaleMaster.SalePaywayDtos.Sum(i => i.changeamt).ToString(), SaleMaster.SalePaywayDtos.Sum(i => i.payamt).ToString());
                if (result.Success)
                { 
                    // The order details are reloaded, and the receipt below is printed only if
                    // this call succeeds.
                    BusinessResult orderCheck = apiOrderBusiness.GetOderDetails(SaleMaster.saleid);
                    // The cash drawer opens if any entry's method has opencashflag set to 1.
                    if (SaleMaster.SalePaywayDtos.Where(c => c.opencashflag == 1).Count() > 0)
                    {
                        SeviceLayer.Log4NetService.NotesToFile($"PayOrder打印小票开钱箱...");
                        ICashBoxBusiness cashBoxBusiness = new CashBoxBusiness();
                        cashBoxBusiness.PushCashBoxHandle();
                    }
                    if (this.PrintPT == "1" && orderCheck.Success)
                    {
                        t_vip_infoDto returnVIP = new t_vip_infoDto();
                        // The member's balance is refreshed before printing so the receipt shows
                        // the balance after payment.
                        if (Member != null)
                        {
                            returnVIP = memberBusiness.QueryPrnVIPByID(Member.vipid);
                            if (returnVIP != null)
                            {
                                Member.nowmoney = returnVIP.nowmoney;
                            }
                        }
                        PrnSendModelDto prnSendModel = new PrnSendModelDto();
                        prnSendModel.PrnTicketNums = 1;//结账打印标准小票
                        prnSendModel.TicketRePrint = false;
                        prnModelBusiness.PrnTickInfoThread(SaleMaster, null, Member, CommBusiness.sysPrnParam, prnSendModel);
                    }
                    // The payments are saved locally only after the server has accepted them, and
                    // the window then closes through the success action.
                    orderBusiness.UpdateSalePayway(SaleMaster.saleid, SaleMaster.SalePaywayDtos);
                    this._OkcloseAction();
                    return;
                }
                // On failure the message is shown and the recorded entries stay in the list.
                CMessageBox.Show(result.Message);
            }
        }

        /// <summary>
        /// Checks cash and unchecks every other method.
        /// </summary>
        private void ResetPayway()
        {
            foreach (var item in PaymentList)
            {
                if (item.payid == Constants.PAY_CASH)
                {
                    item.IsChecked = true;
                }
                else { item.IsChecked = false; }
            }
        }

        /// <summary>
        /// Builds one payway entry from the first checked method, the current ChangeAmount, the
        /// operator, the current time and the member, with rramt being paymentAmount minus
        /// ChangeAmount.
        /// </summary>
        private void CreateSalePayWay(decimal paymentAmount)
        {
            var paymentWay = PaymentList.FirstOrDefault(i => i.IsChecked == true);
            t_sale_paywayDto currentSalePayway = new t_sale_paywayDto() { changeamt = ChangeAmount, createid = CommBusiness.systemParam.SysUserModel.userid, createname = CommBusiness.systemParam.SysUserModel.name, createtime = CommBusiness.GetDateTimeNow(), payamt = paymentAmount, payid = paymentWay?.payid, opencashflag = paymentWay.opencashflag, payname = paymentWay?.name, saleid = SaleMaster.saleid, rramt = paymentAmount - ChangeAmount, sid = CommBusiness.SID, spid = CommBusiness.SPID, vipid = Member?.vipid, vipname = Member?.name, vipno = Member?.vipno };
            // Member entries ("02", "10") carry no change and are marked onlinepayokflag 1, which
            // is the flag cancelMemberOnlinePay looks for when it reverses them.
            if (paymentWay.payid == "02" || paymentWay.payid == "10")
            {
                currentSalePayway.onlinepayokflag = 1;
                currentSalePayway.rramt = paymentAmount;//应收金额
                currentSalePayway.changeamt = 0;//找零金额
            }
            currentSalePayway.vipid = Member?.vipid;
            currentSalePayway.vipname = Member?.name;
            currentSalePayway.vipno = Member?.vipno;

            // The list is created on the first payment if the order came without one.
            if (this.SaleMaster.SalePaywayDtos == null)
            {
                this.SaleMaster.SalePaywayDtos = new List<t_sale_paywayDto>();
            }
            SaleMaster.SalePaywayDtos.Add(currentSalePayway);
        }

        private void ActionMemberSearchCommand()
        {
            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请输入手机号或者卡号查询");
                return;
            }
            // The return code of GetMember is not used; the checks below read Member, which
            // GetMember assigns only when a lookup succeeds.
            this.GetMember(InputCode, accurately: true);
            if (Member != null)
            {
                if (Member.cardstatus == (int)MemberStatus.Deny)
                {
                    CMessageBox.Show($"当前会员已经停用,无法使用");
                    Member = null;
                    return;
                }
                if (Member.cardstatus == (int)MemberStatus.Loss)
                {
                    CMessageBox.Show("当前会员已经挂失,无法使用");
                    Member = null;
                    return;
                }
                if (Member.cardstatus == (int)MemberStatus.Remove)
                {
                    CMessageBox.Show("当前会员已经作废,无法使用");
                    Member = null;
                    return;
                }
            }

            if (Member != null)
            {
                // With validflag 1 the card has an expiry date, and a date earlier than now clears
                // the member.
                if (Member.validflag == 1 && Member.validdate < DateTime.Now)//validFlag 0-不限定有效期  1-限定有效期
                {
                    CMessageBox.Show($"当前会员已过期，请续期{Environment.NewLine}{Environment.NewLine}到期时间：{Member.validdate}");
                    Member = null;
                    return;
                }
                //会员储值支付
                foreach (var item in PaymentList)
                {
                    // Once a usable member is found, member stored value becomes the selected
                    // method.
                    if (item.payid == Constants.PAY_MEMBERCARD)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }





        ///<summary>
        ///获取会员信息
        ///</summary>
        ///<param name="code">手机号或者卡号</param>
        ///<param name="newMember">true 为处理新会员</param>
        ///<param name="accurately">精确匹配</param>        
        /// <returns></returns>
        public int GetMember(string code, bool newMember = false, bool accurately = true)
        {
            // Works in two stages. When exact matching is requested and the system is online, the
            // code is first resolved to one vipid and card number, with a selection dialog when
            // several members match; GetMemberList then loads the member. Returns 1 on success, -1
            // on failure or cancel, and -2 when nothing matches, newMember is true and the system
            // is online.
            bool isLookCardNO = false;
            string cardno = "";
            // Only an '&' after the first character cuts the code: "1234&x" becomes "1234", while
            // "&x" is left unchanged.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }
            if (accurately && CommBusiness.systemParam.IsOnline)
            {
                var memberResult = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                if (memberResult != null && memberResult.Count() > 0)
                {
                    // With several matches and the MemberSelectStatusFlag parameter set to "1", a
                    // single normal card is chosen automatically; otherwise the user picks from a
                    // dialog.
                    if (memberResult.Count() > 1)
                    {
                        //开启多会员选择单独处理
                        t_bi_parameter statusFlag = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");//会员多选择打开
                        if (statusFlag != null && statusFlag.value == "1")
                        {
                            if (memberResult.Where(c => c.cardstatus == (int)MemberStatus.Normal).Count() == 1)//卡状态为1 --会员正常
                            {
                                var temp = memberResult.Where(c => c.cardstatus == (int)MemberStatus.Normal).First();
                                code = temp.vipid;
                                cardno = temp.vipno;
                                isLookCardNO = true;
                            }
                            else//弹出框进行选择
                            {
                                MemberSelectView memberSelectView = new MemberSelectView(memberResult, code);
                                memberSelectView.Owner = OwnerWindow;
                                bool? dialogResult = memberSelectView.ShowDialog();
                                // Only an explicit false counts as cancel; a null dialog result
                                // carries on to read the selection.
                                if (dialogResult == false)
                                {
                                    return -1;
                                }
                                var vm = (MemberSelectViewModel)memberSelectView.DataContext;
                                // Closing the dialog without a chosen member returns -1 before
                                // CurrentMember would be read.
                                if (vm != null && vm.CurrentMember == null)
                                    return -1;
                                if (vm != null)
                                {
                                    code = vm.CurrentMember.vipid;
                                    cardno = vm.CurrentMember.vipno;
                                }
                                isLookCardNO = true;
                            }
                        }
                        else
                        {
                            //没打开 (弹出框进行选择)
                            MemberSelectView memberSelectView = new MemberSelectView(memberResult, code);
                            memberSelectView.Owner = OwnerWindow;
                            bool? dialogResult = memberSelectView.ShowDialog();
                            if (dialogResult == false)
                            {
                                return -1;
                            }
                            var vm = (MemberSelectViewModel)memberSelectView.DataContext;
                            if (vm != null && vm.CurrentMember == null)
                                return -1;
                            if (vm != null)
                            {
                                code = vm.CurrentMember.vipid;
                                cardno = vm.CurrentMember.vipno;
                            }
                            isLookCardNO = true;
                        }
                    }
                    else
                    {
                        code = memberResult[0].vipid;
                        cardno = memberResult[0].vipno;
                        isLookCardNO = true;
                    }
                }
            }
            // Loads the first page of up to 50 members, by vipid and card number once the code has
            // been resolved, or by the raw code otherwise.
            BusinessResult result = memberBusiness.GetMemberList(code, "1", "50", accurately, isLookCardNO, cardno);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return -1;
            }
            List<t_vip_infoDto> list = result.Data as List<t_vip_infoDto>;
            if (list.Count <= 0)
            {
                // Returning -2 tells the caller to register a new member instead of showing the
                // empty-result warning.
                if (newMember && CommBusiness.systemParam.IsOnline)
                {
                    return -2;
                }
                CMessageBox.Show(Constants.MemberEmptyWarning);
                return -1;
            }
            // The same multi-match rule is applied to the loaded list. If the dialog yields no
            // member, Member keeps its previous value and the method still returns 1.
            if (list.Count > 1)
            {
                t_bi_parameter statusFlag = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");//会员多选择打开
                if (statusFlag != null && statusFlag.value == "1")
                {
                    if (list.Where(c => c.cardstatus == (int)MemberStatus.Normal).Count() == 1)//卡状态为1 --会员正常
                    {
                        this.Member = list.Where(c => c.cardstatus == (int)MemberStatus.Normal).First();
                    }
                    else//弹出框进行选择
                    {
                        MemberSelectView memberSelectView = new MemberSelectView(list, code);
                        memberSelectView.Owner = OwnerWindow;
                        bool? dialogResult = memberSelectView.ShowDialog();
                        if (dialogResult == false)
                        {
                            return -1;
                        }
                        var vm = (MemberSelectViewModel)memberSelectView.DataContext;
                        if (vm.CurrentMember != null)
                        {
                            this.Member = vm.CurrentMember;
                        }
                    }
                }
                else
                {
                    //没打开 (弹出框进行选择)
                    MemberSelectView memberSelectView = new MemberSelectView(list, code);
                    memberSelectView.Owner = OwnerWindow;
                    bool? dialogResult = memberSelectView.ShowDialog();
                    if (dialogResult == false)
                    {
                        return -1;
                    }
                    var vm = (MemberSelectViewModel)memberSelectView.DataContext;
                    if (vm.CurrentMember != null)
                    {
                        this.Member = vm.CurrentMember;
                    }
                }

            }
            else
            {
                this.Member = list[0];
            }
            return 1;
        }



        /// <summary>
        /// Prints a pre-print receipt of the order as it stands, with the member's balance
        /// refreshed first; no payment is recorded.
        /// </summary>
        private void ActionPrePrintCommand()
        {
            t_vip_infoDto returnVIP = new t_vip_infoDto();
            if (Member != null)
            {
                returnVIP = memberBusiness.QueryPrnVIPByID(Member.vipid);
                if (returnVIP != null)
                {
                    Member.nowmoney = returnVIP.nowmoney;
                }
            }
            PrnSendModelDto prnSendModel = new PrnSendModelDto();
            prnSendModel.PrnTicketNums = 1;//打印标准小票
            prnSendModel.TicketRePrint = false;
            prnSendModel.TicketPrePrint = true;
            prnModelBusiness.PrnTickInfoThread(SaleMaster, null, Member, CommBusiness.sysPrnParam, prnSendModel);
        }

        private void ActionCloseCommand()
        {
            // Confirmation is asked only when there are entries other than remove-zero and cash,
            // since those are the ones that may be refunded.
            if (SaleMaster != null && SaleMaster.SalePaywayDtos?.Where(c => c.payid != Constants.PAY_REMOVEZERO && c.payid != Constants.PAY_CASH).Count() > 0)
            {
                if (CMessageBox.Show($"已有付款，是否取消结算？{Environment.NewLine}取消后，相关币种金额会原路退回", "", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }
            CancelPayment();
        }

        /// <summary>
        /// 取消结算
        /// </summary>
        private void CancelPayment()
        {
            Log4NetService.NotesToFile($"{SaleMaster?.billno}取消结算");
            try
            {
                // If a reversal throws or fails, it is only logged or shown and the window stays open,
                // because the close action is skipped.
                if (cancelMemberOnlinePay() == 1)
                {
                    this._closeAction();
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile($"cancelMemberOnlinePay异常:" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns 1 to let the window close and 0 to keep it open. Signed-bill, stored-value and
        /// then WeChat/Alipay entries are reversed, each with a negated amount and an "R"-prefixed
        /// reference. The first failing member refund stops the method with 0.
        /// </summary>
        private int cancelMemberOnlinePay()
        {
            // With GlobalTestGetMoney set, nothing is reversed and closing is allowed straight
            // away.
            if (CommBusiness.GlobalTestGetMoney)
                return 1;
            bool isFaild = false;//是否自动回退失败
            if (SaleMaster == null || SaleMaster.SalePaywayDtos == null)
                return 1;
            // The loop runs over a filtered copy, so entries whose flag changes during it are not
            // skipped or revisited.
            foreach (var c in SaleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "10" && !string.IsNullOrWhiteSpace(c.vipid)))//会员签单支付
            {
                if (c.onlinepayokflag == 1)
                {
                    Log4NetService.NotesToFile($"{SaleMaster.billno}取消结算自动回退，币种：{c.payname}，金额：{c.payamt}");
                    // A signed bill is reversed by its rramt: an entry of 88 is sent as -88
                    // against "R" plus the sale id and bill number.
                    BusinessResult refundResult = apiMemberBusiness.WrittenPay(c.vipid, c.vipno, c.rramt * -1, $"R{SaleMaster.saleid}", $"R{SaleMaster.billno}", "", "");
                    if (refundResult == null || !refundResult.Success)
                    {
                        CMessageBox.Show(refundResult?.Message);
                        return 0;
                    }
                    // Clearing the flag means a later close attempt after a failure does not
                    // refund this entry again.
                    c.onlinepayokflag = 0;
                    // isFaild is set whenever a refund call has succeeded, and it only decides
                    // whether the refund message is shown.
                    isFaild = true;
                }
            }

            foreach (var c in SaleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "02" && !string.IsNullOrWhiteSpace(c.vipid)))//会员储币支付
            {
                if (!string.IsNullOrWhiteSpace(c.vipid) && c.payid == "02" && c.onlinepayokflag == 1)
                {
                    decimal vipNowMoney = c.payamt;
                    Log4NetService.NotesToFile($"{SaleMaster.billno}取消结算自动回退，币种：{c.payname}，金额：{vipNowMoney}");
                    // Stored value is reversed by payamt, which CreateSalePayWay makes equal to
                    // rramt for member entries.
                    BusinessResult refundResult = apiMemberBusiness.Pay(c.vipid, c.vipno, c.payid, c.payname, c.payamt * -1, $"R{SaleMaster.billno}", "", 0, 0, 0, 0, 0);
                    if (refundResult == null || !refundResult.Success)
                    {
                        CMessageBox.Show(refundResult?.Message);
                        return 0;
                    }
                    c.onlinepayokflag = 0;
                    isFaild = true;
                }
            }

            // Only WeChat or Alipay entries with both a trade number and a client id can be
            // returned through ReturnMoney.
            var wxAndAlipayList = SaleMaster.SalePaywayDtos.ToList().FindAll(c => { if ((c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT) && !string.IsNullOrWhiteSpace(c.wxtrade) && !string.IsNullOrWhiteSpace(c.wxclientid)) { return true; } return false; });
            if (wxAndAlipayList != null && wxAndAlipayList.Count() > 0)
            {
                IReturnBusiness returnBusiness = new ReturnBusiness();
                // The outcome of ReturnMoney is not inspected here; the entries are logged as
                // returned and the success message is shown.
                returnBusiness.ReturnMoney(wxAndAlipayList, SaleMaster.billno);
                Log4NetService.NotesToFile($"{SaleMaster.billno}取消结算，微信支付宝自动回退");
                isFaild = true;
            }
            if (isFaild)
            {
                CMessageBox.Show($"{SaleMaster.billno}取消结算{Environment.NewLine}相关币种金额已原路退回！");
            }

            // Reached only when no member refund failed, so the caller may close the window.
            return 1;
        }
    }
}
