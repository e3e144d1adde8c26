/*
 * Handles the checkout commands of the pay window. These cover member-card and signed-bill
 * payment, third-party online payment, cancelling the settlement, reduction (credit) amounts,
 * remove-zero rounding, and adding or removing the rooms and hand cards being settled. Each
 * payment path calls CreateOrder before opening its modal view. When the view returns true, it
 * recomputes ReceivedAmount from saleMaster.SalePaywayDtos, writes it to saleMaster.payment and
 * calls PayEnd. The methods share ReceivableAmount, ReceivedAmount, PaymentAmount, CouponAmount,
 * MaLingAmount, calingAmountSalePaywayList and RoomDetailsList. Every change to the set of rooms
 * or hand cards discards the remove-zero records and calls Calculate so the amounts match the new
 * lines.
 */
using AutoMapper;
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        #region 事件

        /// <summary>
        /// 会员支付
        /// </summary>
        /// <param name="payid">支付方式</param>
        /// <returns></returns>
        bool MemberPay(string payid)
        {
            // This resets the capital and bonus amounts so a value from an earlier payment is not
            // sent with this one.
            pccapitalmoney = 0;
            pcgivemoney = 0;
            SeviceLayer.Log4NetService.NotesToFile("选择了会员支付：" + payid);
            // The card and signed-bill payments are sent to the web API, so the method stops here
            // when offline, before any order is created.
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

            // A negative stored balance blocks both member pay types, including signed bills,
            // which never read the balance otherwise.
            if (Member.nowmoney < 0)
            {
                CMessageBox.Show("会员余额异常不能支付");
                return false;
            }

            // If PaymentAmount does not parse, TryParse leaves memberpaymentAmount at 0, and the
            // view is opened with a zero amount.
            decimal.TryParse(PaymentAmount, out memberpaymentAmount);

            // Signed-bill rules: writtenflag 0 forbids signing, and the amount may not exceed
            // writtenamt. For example, with writtenamt 500 a request of 600 is rejected with the
            // limit shown.
            if (payid == Constants.PAY_MEMBERSignBill && Member.writtenflag == 0)
            {
                CMessageBox.Show("当前会员不可签单");
                return false;
            }


            if (payid == Constants.PAY_MEMBERSignBill && memberpaymentAmount > Member.writtenamt)
            {
                CMessageBox.Show("当前会员可签单金额不足，最大签单金额为" + Member.writtenamt);
                return false;
            }

            memberBusiness.QueryVipType(Member.typeid);
            Dictionary<string, List<string>> onlyIdsDic = null;

            // A non-null result must hold both "product" and "project" keys, because both are
            // indexed directly after a successful payment. The principal/bonus split is the card
            // pay's only: a signed bill signs the whole amount.
            if (payid == Constants.PAY_MEMBERCARD)
                onlyIdsDic = CheckMemberPremint();

            // Card pay with too little balance can go on with a partial amount. With balance 80
            // and amount 100, answering Yes pays 80 and leaves 20 for another pay type. With
            // balance 0 the method returns even after Yes.
            if (payid == Constants.PAY_MEMBERCARD && Member.nowmoney - memberpaymentAmount < 0)
            {
                if (CMessageBox.Show("储卡余额：" + Member.nowmoney + "," + Constants.NotCanPayByMemberCard, "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return false;
                }
                else
                {
                    if (Member.nowmoney == 0)
                    {
                        return false;
                    }

                    memberpaymentAmount = Member.nowmoney;
                }
            }

            // The view receives the amount after any reduction to the balance above, so the dialog
            // and the API call use the same figure.
            Window window = new MemberPayView(Member, memberpaymentAmount, payid);

            BaseHelper.WindowTopmoust(window);
            window.Owner = OwnerWindow;

            var result = window.ShowDialog();
            if (result == true)
            {
                // The payment entry is looked up by payid alone. The check below then also
                // requires that entry to be checked.
                var currPayMentDto = PaymentList.FirstOrDefault(i => i.payid == payid);

                #region 当前结算为会员支付的第一次

                // The order is created only after the member confirms in the dialog, so a
                // cancelled dialog leaves no order from this step.
                CreateOrder(ReceivedAmount);
                //防止支付方式支付时并没有确定选择的支付方式，但待支付不为0
                if (PaymentList.FirstOrDefault(i => i.IsChecked && i.payid == payid) == null)
                {
                    CMessageBox.Show("请选择支付方式");
                    return false;
                }
                #endregion
                #region 结算支付

                BusinessResult BusinessResult = null;

                // Only the two member pay types set BusinessResult. The card call also sends
                // pccapitalmoney and pcgivemoney, which start each call at 0.
                if (payid == Constants.PAY_MEMBERCARD)
                {
                    BusinessResult = apiMemberBusiness.Pay(Member.vipid,
                                    Member.vipno,
                                    currPayMentDto.payid,
                                    currPayMentDto.name,
                                    memberpaymentAmount,
                                    saleMaster.billno,
                                    Remark, 0, decimal.Zero /*优惠金额*/, decimal.Zero, pccapitalmoney, pcgivemoney);
                    // The cached balance is lowered locally on success, so a second card payment
                    // in the same window checks against the reduced balance without requerying.
                    if (BusinessResult.Success)
                    {
                        Member.nowmoney -= memberpaymentAmount;
                    }
                }
                else if (payid == Constants.PAY_MEMBERSignBill)
                {
                    // In OperationMode "0" the signed bill is tagged with room names. Otherwise it
                    // is tagged with hand card numbers, and with room names only when no line
                    // carries a hand card.
                    if (CommBusiness.OperationMode == "0")
                    {
                        var roominfoIds = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.roomid)).Select(i => i.roomname);
                        var roomidStr = string.Join(",", roominfoIds);
                        BusinessResult = apiMemberBusiness.WrittenPay(Member.vipid,
                        Member.vipno,
                        memberpaymentAmount,
                        saleMaster.saleid,
                        saleMaster.billno,
                        roomidStr, Remark);
                    }
                    else
                    {
                        var handinfoIds = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.handcardid)).Select(i => i.handcardno);
                        if (handinfoIds == null || handinfoIds.Count() == 0)
                        {
                            var roominfoIds = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.roomid)).Select(i => i.roomname);
                            var roomidStr = string.Join(",", roominfoIds);
                            BusinessResult = apiMemberBusiness.WrittenPay(Member.vipid,
                            Member.vipno,
                            memberpaymentAmount,
                            saleMaster.saleid,
                            saleMaster.billno,
                            roomidStr, Remark);
                        }
                        else
                        {
                            var handidStr = string.Join(",", handinfoIds);
                            BusinessResult = apiMemberBusiness.WrittenPay(Member.vipid,
                           Member.vipno,
                           memberpaymentAmount,
                           saleMaster.saleid,
                           saleMaster.billno,
                           handidStr, Remark);
                        }
                    }
                }

                // The sale pay record is written only after the API reports success. On failure
                // the API message is shown and nothing is added locally.
                if (BusinessResult.Success)
                {
                    SeviceLayer.Log4NetService.NotesToFile("memberpaymentAmount" + memberpaymentAmount + "pcgivemoney" + pcgivemoney + "pccapitalmoney" + pccapitalmoney);
                    // Records this payment with the principal and bonus split received from the
                    // card call.
                    CreateSalePayWay(memberpaymentAmount, "", null, pccapitalmoney, pcgivemoney);

                    Calculate();
                    //结算成功后重新计算实收金额
                    if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                    {
                        // ReceivedAmount is the sum of all pay records except PAY_DECAMT and
                        // PAY_REMOVEZERO ones. For example, cash 50, card 30 and remove-zero 0.5
                        // give 80.
                        ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                        saleMaster.payment = ReceivedAmount;
                    }

                    PayEnd();



                    #region 更新打印状态

                    // onlyIdsDic is set only for card pay. Products (type 1) matched by onlyid and
                    // projects (type 0) matched by billid get PayStatus 1, which
                    // ActionSearchCommand later uses to leave them out when a room is reloaded.
                    if (onlyIdsDic != null)
                    {
                        foreach (var onlyid in onlyIdsDic["product"])
                        {
                            var roomDetails = RoomDetailsList.FirstOrDefault(i => i.onlyid == onlyid && i.type == 1);
                            if (roomDetails != null)
                            {
                                roomDetails.PayStatus = 1;
                            }
                        }
                        foreach (var billid in onlyIdsDic["project"])
                        {
                            var roomDetails = RoomDetailsList.FirstOrDefault(i => i.billid == billid && i.type == 0);
                            if (roomDetails != null)
                            {
                                roomDetails.PayStatus = 1;
                            }
                        }
                    }
                    #endregion

                }
                else
                {
                    CMessageBox.Show(BusinessResult.Message);
                    return false;
                }
                #endregion
            }
            // Runs whether or not the dialog was confirmed, so the displayed amounts are refreshed
            // after any outcome that reaches this point.
            Calculate();


            // Every return in this method yields false, so callers cannot use the result to tell
            // whether the payment went through.
            return false;
        }
        /// <summary>
        /// Returns the pay-type selection to cash only. Every other entry in PaymentList is
        /// unchecked. It is used when an online payment is refused or cancelled.
        /// </summary>
        void ResetPayway()
        {
            foreach (var i in PaymentList )
            {
                if(i.payid == Constants.PAY_CASH)
                    i.IsChecked = true;
                else
                    i.IsChecked = false;
            }
        }
        //第三方支付
        void ThirdPartyPayment(string payid)
        {
            // Calculate runs first so the ReceivableAmount checked below and sent to the view is
            // current.
            Calculate();
            if (CommBusiness.PaymentPlat == EnumPaymentPlatForm.UnknowPayment)
            {
                CMessageBox.Show(Constants.PayFlatError);
                ResetPayway();
                return;
            }
            // Unlike the platform and amount checks, the offline case does not reset the selected
            // pay type.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show("请在联网状态下进行操作");
                return;
            }
            // An online payment needs a positive amount. A fully settled or over-settled bill (0
            // or less) is refused here.
            if (ReceivableAmount <= 0)
            {
                CMessageBox.Show("付款金额为0的不能发起支付");
                ResetPayway();
                return;
            }
            CreateOrder(ReceivedAmount);
            // Unlike MemberPay, the entry is found by payid without requiring it to be checked.
            var currPayMentDto = PaymentList.FirstOrDefault(i => payid == i.payid);
            if (currPayMentDto == null)
            {
                CMessageBox.Show("请选择支付方式");
                ResetPayway();
                return;
                
            }
       
            // _isAggregate only changes the label passed to the view: "快捷支付" when set, an empty
            // string otherwise.
            string _quickPay_ = _isAggregate ? "快捷支付" : "";
            Window window = new OnlinePayView(currPayMentDto, ReceivableAmount, saleMaster, _quickPay_);
            window.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(window);
            var result = window.ShowDialog();
            // This method adds no pay record itself. ReceivedAmount is recomputed from whatever
            // saleMaster.SalePaywayDtos holds after the view closes.
            if (result == true)
            {
               
                if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                {
                    ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                    saleMaster.payment = ReceivedAmount;
                }
                PayEnd();
            }
            else
            {
                // A cancelled or failed online dialog puts the selection back to cash.
                ResetPayway();
            }

            Calculate();

            
        }

        /// <summary>
        /// 计算抹零并加上抹零的支付方式
        /// </summary>
        /// <returns></returns>

        decimal MOLingCalculate()
        {
            decimal _receivableAmount = 0;
            // When OnlinePayNotRemoveZero is "1", the remove-zero amount is added back and its pay
            // records are cleared. For example, receivable 99.00 with MaLingAmount 0.50 gives
            // 99.50. MaLingAmount itself is not reset here.
            if (CommBusiness.systemParam.OnlinePayNotRemoveZero == "1")//线上支付是否抹零
            {
                _receivableAmount = ReceivableAmount + MaLingAmount;
                if (calingAmountSalePaywayList != null)
                {
                    calingAmountSalePaywayList.Clear();
                }
            }
            else
            {
                _receivableAmount = ReceivableAmount;
            }

            return _receivableAmount;
        }

        #region 执行取消结算命令
        /// <summary>
        /// 执行取消结算命令
        /// </summary>
        void ActionCloseCommand()
        {
            // The confirmation appears whenever the filtered list of pay records is non-empty.
            // With no saleMaster or no records, cancellation goes ahead without asking.
            if (saleMaster != null && saleMaster?.SalePaywayDtos?.Where(c => c.payid != Constants.PAY_REMOVEZERO || c.payid != Constants.PAY_CASH).Count() > 0)
            {
                if (CMessageBox.Show("已有付款，是否取消结算？\r\n取消后，相关币种金额会原路退回", "", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }

            CancelPayment();
        }
        #endregion
        /// <summary>
        /// Undoes the settlement in order: member online pay, then price display, then deposit
        /// write-offs, then the bill lock, and finally closes the window.
        /// </summary>
        void CancelPayment()
        {
            SeviceLayer.Log4NetService.NotesToFile(saleMaster?.billno + "取消结算");
         
            try
            {
                // The member online pay is reversed before any early return, so it also happens
                // when no discount bill was chosen.
                cancelMemberOnlinePay();
                //首次点击结算时已经生产账单saleid 还有取消操作不计算折扣的情况
                if (string.IsNullOrWhiteSpace(SelectDiscountBillid))
                {
                    // With no discount bill selected, the price restore and deposit cancellation
                    // below are skipped, and the bill is unlocked and the window closed straight
                    // away.
                    NolockBill();
                    _closeAction();
                    return;
                }

                #region 未结算取消 则显示折扣金额

                // For selected lines the prices are reset to undiscounted values. For example,
                // Price 20, SellPrice 25 and Count 2 give ActualPrice 40, OriginalPrice 50,
                // DiscountPrice 10 and Discount 100.
                if (SelectDiscountBillid != "0")
                {

                    foreach (var master in RoomDetailsList.Where(i => i.IsSelected))
                    {
                        //产品
                        if (!string.IsNullOrWhiteSpace(master.productId))
                        {
                            master.ActualPrice = master.Price * master.Count;

                            master.OriginalPrice = master.SellPrice * master.Count;
                            master.DiscountPrice = master.OriginalPrice - master.ActualPrice;
                            master.Discount = 100;
                        }//项目
                        else if (!string.IsNullOrWhiteSpace(master.projectId))
                        {
                            master.ActualPrice = master.Count * master.Price;

                            master.OriginalPrice = master.Count * master.SellPrice;
                            master.DiscountPrice = master.OriginalPrice - master.ActualPrice;
                            master.Discount = 100;
                        }
                    }
                }
                #endregion

                // Deposits already written off are reported back as all hand card ids joined with
                // commas plus the deposit list as JSON.
                if (AlreadyDepositList != null && AlreadyDepositList.Count > 0)
                {
                    var handids = HandCardList.Select(i => i.handcardid);
                    var HanIdStr = string.Join(",", handids);

                    var handInfoListStr = JsonConvert.SerializeObject(AlreadyDepositList);
                    apiRoomBusiness.CancelledWriteoffDeposit(HanIdStr, handInfoListStr);
                }

                NolockBill();
                _closeAction();
            }
            catch (Exception ex)
            {
                // After an exception the error is only logged. NolockBill and _closeAction may not
                // have run, so the bill can stay locked and the window stays open.
                SeviceLayer.Log4NetService.NotesToFile("cancelMemberOnlinePay异常:" + ex.ToString());

            }
        }
        #region 优惠券（减免金额）

        void ActionCreditCommand()
        {
            #region 减免金额商品权限

            // Without the PB_NOT_Derate permission, a UserAuth dialog must be passed. Only an
            // explicit false result stops the command.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.PB_NOT_Derate)) //无减免商品 权限
            {
                UserAuth userAuth = new UserAuth(EnumPermission.PB_NOT_Derate);
                var r = userAuth.ShowDialog();
                if (r == false)
                {
                    return;
                }
            }

            #endregion
            // Any selected product (type 1) that is not a gift and has dscflag 0 blocks the whole
            // reduction, and all such product names are listed.
            var _gifting = RoomDetailsList.Where(i => i.dscflag == 0 && i.type == 1 && !i.IsGiving && i.IsSelected);
            if (_gifting != null && _gifting.Count() > 0)
            {
                var names = _gifting.Select(i => i.Name);

                CMessageBox.Show(string.Join(",", names) + "商品不能享受减免,请到后台设置");
                return;
            }

            #region 减免金额

            // The reduction dialog starts from the current receivable, which already excludes
            // earlier reductions.
            Window window = new CreditAmountView(ReceivableAmount);
            window.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(window);
            var result = window.ShowDialog();
            if (result == true)
            {
                var vm = (window.DataContext as CreditAmountViewModel);
                // Reductions add up across repeated uses. The pay record is replaced each time,
                // with payamt holding the running CouponAmount and rramt only this round. For
                // example, 10 then 5 gives payamt 15 and rramt 5.
                CreditAmount = CreditAmount + vm.DCreditAmount;

                #region 优惠支付方式
                // 记录优惠方式
                CouponAmount = CouponAmount + vm.DCreditAmount;

                creditAmountSalePayway = new t_sale_paywayDto()
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = CommBusiness.GetDateTimeNow(),
                    payamt = CouponAmount,
                    payid = "14",
                    payname = "减免金额",
                    rramt = vm.DCreditAmount,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID
                };

                #endregion

                //如果已经有支付的方式重新计算实收

                if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                {
                    ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                }

                // For example, Total 200, Discount 20, Received 50 and Coupon 15 give
                // ReceivableAmount 115.00, which is rounded to 2 places.
                ReceivableAmount = Math.Round(TotalAmount - DiscountAmount - ReceivedAmount - CouponAmount, 2);

                // PaymentAmount is the text that MemberPay parses, so it follows the new
                // receivable.
                PaymentAmount = ReceivableAmount.ToString("#0.00");

                UpdateOrder();

            }
            #endregion
        }
        #endregion



        #region 抹零

        /// <summary>
        /// 执行抹零命令
        /// </summary>
        void ActionMaLingCommand()
        {
            #region 抹零权限
            // Remove-zero needs the PB_NOT_SET_ZERO permission or a passed UserAuth dialog, as
            // with reductions.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.PB_NOT_SET_ZERO)) //抹零权限--已开通
            {
                UserAuth userAuth = new UserAuth(EnumPermission.PB_NOT_SET_ZERO);
                var r = userAuth.ShowDialog();
                if (r == false)
                {
                    return;
                }
            }

            #endregion


            // Both arguments are the current receivable, and the dialog's result replaces
            // ReceivableAmount directly below.
            Window window = new PayMaLingView(ReceivableAmount, ReceivableAmount);
            window.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(window);
            var result = window.ShowDialog();
            if (result == true)
            {
                //抹零占用应收金额
                var vm = (window.DataContext as PayMaLingViewModel);
                // decimal.Parse throws if the view returns text that is not a number.
                ReceivableAmount = decimal.Parse(vm.ReceivableAmount);
                PaymentAmount = ReceivableAmount.ToString("#0.00");

                //记录抹零金额
                MaLingAmount = MaLingAmount + decimal.Parse(vm.RemoveZeroText);
                if (calingAmountSalePaywayList == null)
                {
                    calingAmountSalePaywayList = new List<t_sale_paywayDto>();
                }

                var payment = new t_sale_paywayDto()
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = CommBusiness.GetDateTimeNow(),
                    payamt = decimal.Parse(vm.RemoveZeroText),
                    payid = "05",
                    payname = "抹零",
                    rramt = decimal.Parse(vm.RemoveZeroText),
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID
                };
                calingAmountSalePaywayList.Add(payment);

                // Calculate runs before UpdateOrder so the order is updated with the recalculated
                // amounts.
                Calculate();

                UpdateOrder();

            }
        }
        #endregion


        /// <summary>
        /// 移除页面线
        /// </summary>
        /// <param name="roomid"></param>
        void ActionDeleteCommand(string roomid)
        {
            // Every detail line of the room is removed. The loop runs from the end so removing
            // items does not shift the ones not yet checked.
            RoomList.Remove(RoomList.FirstOrDefault(i => i.roomid == roomid));

            for (int i = RoomDetailsList.Count - 1; i >= 0; i--)
            {
                if (RoomDetailsList[i].roomid == roomid)
                {
                    RoomDetailsList.Remove(RoomDetailsList[i]);
                }
            }

            // Removing a room invalidates any remove-zero rounding, so its records and total are
            // discarded before recalculating.
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
        }


        void ActionDeleteHandCardCommand(string handcardid)
        {
            // Removes the hand card and all lines carrying its handcardid, then resets remove-zero
            // the same way as removing a room.
            HandCardList.Remove(HandCardList.FirstOrDefault(i => i.handcardid == handcardid));


            for (int i = RoomDetailsList.Count - 1; i >= 0; i--)
            {
                if (RoomDetailsList[i].handcardid == handcardid)
                {
                    RoomDetailsList.Remove(RoomDetailsList[i]);
                }
            }
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
        }


        void ActionSearchCommand()
        {
            // An empty or whitespace room name shows the localized query prompt and does nothing
            // else.
            if (string.IsNullOrWhiteSpace(RoomName))
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.LangHelper.GetXmlLocalizedString(Constants.Pay_QueryRoomMsg));
                return;
            }

            //如果已经有这个房间页不执行查询
            if (RoomList.Any(i => i.name == RoomName))
            {
                RoomName = "";
                return;
            }
            // A room already in the list, or one the lookup cannot find, only clears the input.
            var room = _getRoomInfoAction(RoomName, 0);

            if (room == null)
            {
                RoomName = "";
                return;
            }

            RoomList.Add(room);

            // When the room has no detail list, the method returns before clearing RoomName and
            // without recalculating.
            if (room.SourceRoomDetailsList == null)
            {
                return;
            }

            // Only lines with PayStatus 0 are added, so lines marked paid by an earlier member
            // card payment are left out.
            foreach (var item in room.SourceRoomDetailsList.Where(i => i.PayStatus == 0))
            {
                RoomDetailsList.Add(item.DeepClone());
            }
            // MemberCardNumSales runs only when CardNumList has entries, after the new lines are
            // in RoomDetailsList.
            if (CardNumList != null && CardNumList.Count > 0)
            {
                MemberCardNumSales();
            }
            // As with removal, adding a room discards the remove-zero records and total before
            // Calculate.
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
            RoomName = "";
        }


        #endregion
    }
}
