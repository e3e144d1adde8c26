/*
 * Runs checkout for the pay screen. ActionCheckOutCommand checks the selected items, the entered
 * amount and the chosen payway, then either hands the payment to MemberPay or adds it to
 * ReceivedAmount, builds the order and a sale payway, and calls PayEnd and Calculate. PayEnd
 * finishes the order only when the recorded payways cover it. It first has CreatePayway append
 * coupon, certificate, gift and credit payways to saleMaster.SalePaywayDtos, then writes off
 * deposits, chooses saleMaster.paystatus, redeems cards, certificates, gifts and points, and saves
 * the order. All of these steps share saleMaster and view-model properties, so PayEnd depends on
 * the order and payway built just before it.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        /// <summary>
        /// Each guard shows a message and returns, except a non-numeric amount, which returns
        /// silently. The PAY_DECAMT branch changes CreditAmount and CouponAmount before the
        /// member-card checks, so those additions stay even when a later guard returns.
        /// </summary>
        public void ActionCheckOutCommand()
        {
            if (RoomDetailsList == null || RoomDetailsList.Count == 0)
            {
                CMessageBox.Show("当前没有项目需要结账", 0, "");
                return;
            }
            // At least one row must be ticked; rows with IsSelected false are still passed to
            // bCanPay below.
            if (RoomDetailsList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请勾选要结账的项目", 0, "");
                return;
            }
            // Only the exact text "0" is caught here; text such as "0.00" passes this check and
            // parses to zero.
            if (PaymentAmount == "0" || string.IsNullOrWhiteSpace(PaymentAmount))
            {
                CMessageBox.Show("请输入付款金额", 0, "");
                return;
            }

            // decimal.TryParse uses the current culture; text such as "abc" fails and the method
            // returns at the next check.
            bool pare = decimal.TryParse(PaymentAmount, out decimal paymentAmount);

            if (!pare)
                return;

            // The limit is inclusive: 9999999 is accepted and 10000000 is rejected.
            if (paymentAmount > (decimal)9999999)
            {
                CMessageBox.Show("金额输入过大，请重新输入", 0, "");
                return;
            }


            // Only the first checked payway counts; if none is checked, payway is null and the ?.
            // comparison below is false.
            t_bi_paywayDto payway = PaymentList.FirstOrDefault(i => i.IsChecked);

            // The entered amount is added to both totals, e.g. 50 entered with both at 0 leaves
            // CreditAmount and CouponAmount at 50 each.
            if (payway?.payid == Constants.PAY_DECAMT)
            {
                CreditAmount += paymentAmount;
                CouponAmount += paymentAmount;
            }

            // A checked PAY_MEMBERCARD or PAY_MEMBERSignBill payway sends the whole payment to
            // MemberPay instead of the order path below.
            t_bi_paywayDto payVipCardWay = PaymentList?.FirstOrDefault(i => i.IsChecked &&
             (i.payid == Constants.PAY_MEMBERCARD || i.payid == Constants.PAY_MEMBERSignBill));


            // When the coupon rule flag forbids member-card payment, every payway is unchecked and
            // the one with payid "01" is checked again before stopping.
            if (payVipCardWay?.payid == Constants.PAY_MEMBERCARD && VipRestrictionVipPay)
            {
                foreach (t_bi_paywayDto vm in PaymentList)
                {
                    vm.IsChecked = false;
                }
                PaymentList.FirstOrDefault(i => i.payid == "01").IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付", 0, "");
                return;
            }

            // Same reset, triggered by GiftCertificateVipPay; both checks compare only with
            // PAY_MEMBERCARD, so sign-bill payments pass them.
            if (payVipCardWay?.payid == Constants.PAY_MEMBERCARD && GiftCertificateVipPay)
            {
                foreach (t_bi_paywayDto vm in PaymentList)
                {
                    vm.IsChecked = false;
                }
                PaymentList.FirstOrDefault(i => i.payid == "01").IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付", 0, "");
                return;
            }

            try
            {
                // bCanPay receives the non-blank handcardno of every row, ticked or not; false
                // stops checkout and true clears AllClearCardList. An exception anywhere in this
                // block is caught and ignored, and checkout carries on.
                if (!bCanPay((from i in RoomDetailsList
                              where !string.IsNullOrWhiteSpace(i.handcardno)
                              select i.handcardno).ToList()))
                {
                    return;
                }
                else
                {
                    CommBusiness.AllClearCardList.Clear();
                }
            }
            catch
            {
            }

            if (payVipCardWay != null)
            {
                MemberPay(payVipCardWay.payid);
            }
            else
            {

                Log4NetService.NotesToFile("本次付款金额" + PaymentAmount);
                // ReceivedAmount accumulates across repeated checkouts, e.g. 100 already received
                // plus 50 entered gives 150, and it is increased before the repeat check below.
                ReceivedAmount = ReceivedAmount + paymentAmount;

                // PSaleMasterAmt is set only after PayEnd saves an order, so zero means nothing is
                // saved yet; a running total equal to it is treated as a resubmission and stops.
                if (ReceivedAmount == PSaleMasterAmt && PSaleMasterAmt != decimal.Zero)
                {
                    CMessageBox.Show("订单已付款，请勿重新提交", 0, "");
                    Log4NetService.NotesToFile("本次支付金额" + ReceivedAmount.ToString() + "已经付款成功金额" + PSaleMasterAmt.ToString());
                    return;
                }

                // CreateOrder gets the cumulative ReceivedAmount, while CreateSalePayWay below
                // gets only this payment.
                CreateOrder(ReceivedAmount);

                Log4NetService.NotesToFile("paymentAmount" + paymentAmount.ToString());
                CreateSalePayWay(paymentAmount, "", null);

                // PayEnd completes the order only if the payways now cover it; Calculate runs
                // afterwards either way.
                PayEnd();

                Calculate();
            }
        }

        /// <summary>
        /// Each stage after the coverage check returns on failure, and redemptions already made by
        /// earlier stages are not reversed in this method.
        /// </summary>
        private void PayEnd()
        {
            Log4NetService.NotesToFile("实际付款金额:" + saleMaster.SalePaywayDtos.Sum(i => i.rramt).ToString());
            Log4NetService.NotesToFile("实际需要付款金额:" + (saleMaster.amt - DepositAmt).ToString());

            // PAY_DECAMT payways are excluded from the coverage sum, e.g. amt 300 and DepositAmt
            // 100 need 200, so payways of 150 and 50 pass while 150 alone falls to the log branch.
            if (saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT).Sum(i => i.rramt) >= (saleMaster.amt - DepositAmt))
            {
                // Payways for credit, coupons, certificates and gifts are appended before the
                // deposit write-off and the save.
                if (!CreatePayway())
                {
                    return;
                }
                if (DepositList != null && DepositList.Count > 0)
                {
                    string room = string.Empty;

                    // chescardflag 1 sends room ids, otherwise hand card ids, joined with commas,
                    // e.g. "A1,A2".
                    if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
                    {
                        IEnumerable<string> roomList = RoomList.Select(i => i.roomid);
                        room = string.Join(",", roomList);
                    }
                    else
                    {
                        IEnumerable<string> handcardList = HandCardList.Select(i => i.handcardid);
                        room = string.Join(",", handcardList);
                    }

                    // TotalAmount is sent with two decimals, e.g. 1234.5 becomes "1234.50".
                    BusinessResult result = apiRoomBusiness.SignWriteoffDeposit(room, TotalAmount.ToString("#0.00"));
                    if (result.Success)
                    {
                        // The as casts need ObservableCollection<DepositInfo>; any other type
                        // gives null.
                        AlreadyDepositList = result.Data as ObservableCollection<DepositInfo>;
                        ObservableCollection<DepositInfo> noDepositList = result.Data2 as ObservableCollection<DepositInfo>;

                        if (noDepositList != null && noDepositList.Count > 0)
                        {
                            // The Data2 list opens PayDepositWriteDownView as a modal dialog above
                            // OwnerWindow only when its ktamt total is positive.
                            if (noDepositList.Sum(i => i.ktamt) > 0)
                            {
                                Window WriteDownView = new PayDepositWriteDownView(noDepositList, room, TotalAmount)
                                {
                                    Owner = OwnerWindow
                                };
                                BaseHelper.WindowTopmoust(WriteDownView);
                                WriteDownView.ShowDialog();
                            }
                        }


                        // Each returned deposit becomes a payway whose payamt and rramt both equal
                        // the deposit's payamt, carrying its payid, wxclientid and wxtrade and the
                        // member when one is set.
                        foreach (DepositInfo i in AlreadyDepositList)
                        {
                            t_sale_paywayDto purchasePayway = new t_sale_paywayDto
                            {
                                payamt = i.payamt,
                                rramt = i.payamt,
                                saleid = saleMaster.saleid,
                                sid = CommBusiness.SID,
                                spid = CommBusiness.SPID,
                                vipid = Member?.vipid,
                                vipname = Member?.name,
                                vipno = Member?.vipno,
                                payid = i.payid,
                                payname = i.payname,
                                wxclientid=i.wxclientid,
                                wxtrade=i.wxtrade
                            };
                            Log4NetService.NotesToFile("新增支付方式" + purchasePayway?.payname
                                + "payamt金额:" + purchasePayway.payamt + "rramt实收金额" + purchasePayway.rramt);
                            saleMaster.SalePaywayDtos.Add(purchasePayway);
                        }

                        // Only the first zero-amount payway with payid "01" is removed.
                        var zero = saleMaster.SalePaywayDtos.FirstOrDefault(i=>i.payamt==decimal.Zero&&i.payid== "01");
                        if (zero != null)
                        {
                            saleMaster.SalePaywayDtos.Remove(zero);
                        }
                    }
                    else
                    {
                        CMessageBox.Show(result.Message, 0, "");
                        return;
                    }
                }

                // paystatus becomes 2 while any type 0 row is not in State 2 or any room has
                // pricing entries; only when every type 0 row is in State 2 is the leave-room
                // prompt shown.
                if (RoomDetailsList.Any(i => i.State != 2 && i.type == 0))
                {
                    saleMaster.paystatus = 2;
                }
                else if (RoomList.Any(i => i.pricinglist != null && i.pricinglist.Count > 0))
                {
                    saleMaster.paystatus = 2;
                }
                else if (RoomDetailsList.Count(i => i.State == 2 && i.type == 0) == RoomDetailsList.Count(i => i.type == 0))
                {

                    // Closing the prompt without a true result sets paystatus to 1; a confirmed
                    // prompt with IsChecked sets 2 in each branch below.
                    LeaveRoomPromptView view = new LeaveRoomPromptView(handCardIsChecked)
                    {
                        Owner = OwnerWindow
                    };

                    BaseHelper.WindowTopmoust(view);

                    if (view.ShowDialog() == true)
                    {
                        var model = view.DataContext as LeaveRoomPromptViewModel;

                        if (roominfo != null)
                        {
                            if (model.IsChecked)
                            {
                                saleMaster.paystatus = 2;
                            }
                            else
                            {
                                if (roominfo != null)
                                {
                                    // For modetype "3" with pricingmodeflag 1, paystatus stays 2
                                    // while the open time plus wxopenpricingmin is still ahead.
                                    // For example, opened at 10:00 with 120 minutes, at 11:30
                                    // there are 30 minutes left so it is 2, and at 12:05 it is 1.
                                    if (roominfo.wxopenpricingtime != null && roominfo.wxopenpricingmin != null &&
                                        !string.IsNullOrWhiteSpace(roominfo.modetype) && roominfo.modetype.Equals("3") && roominfo.pricingmodeflag == 1)
                                    {
                                        TimeSpan time = roominfo.wxopenpricingtime.GetValueOrDefault().
                                        AddMinutes(roominfo.wxopenpricingmin.GetValueOrDefault()) - DateTime.Now;

                                        saleMaster.paystatus = time.TotalMinutes > 0 ? 2 : 1;
                                    }
                                    else
                                    {
                                        saleMaster.paystatus = 1;
                                    }
                                }
                                else
                                {
                                    saleMaster.paystatus = 1;
                                }
                            }
                        }
                        else if (RoomList != null && RoomList.Count > 1)
                        {
                            // With several rooms each one overwrites paystatus in turn, so the
                            // last room in RoomList decides the result.
                            foreach (t_room_infoDto ri in RoomList)
                            {
                                if (model.IsChecked)
                                {
                                    saleMaster.paystatus = 2;
                                }
                                else
                                {
                                    if (ri != null)
                                    {
                                        if (ri.wxopenpricingtime != null && ri.wxopenpricingmin != null &&
                                        !string.IsNullOrWhiteSpace(ri.modetype) && ri.modetype.Equals("3") && ri.pricingmodeflag == 1)
                                        {
                                            TimeSpan time = ri.wxopenpricingtime.GetValueOrDefault().
                                            AddMinutes(ri.wxopenpricingmin.GetValueOrDefault()) - DateTime.Now;

                                            saleMaster.paystatus = time.TotalMinutes > 0 ? 2 : 1;
                                        }
                                        else
                                        {
                                            saleMaster.paystatus = 1;
                                        }
                                    }
                                    else
                                    {
                                        saleMaster.paystatus = 1;
                                    }
                                }
                            }
                        }
                        else if (HandCardList != null && HandCardList.Count > 0)
                        {
                            // With only hand cards and no room, the prompt's checkbox alone
                            // decides between 2 and 1.
                            if (model.IsChecked)
                            {
                                saleMaster.paystatus = 2;
                            }
                            else
                            {
                                saleMaster.paystatus = 1;
                            }
                        }
                        else
                        {
                            saleMaster.paystatus = 1;
                        }
                    }
                    else
                    {
                        saleMaster.paystatus = 1;
                    }

                }


                if (CardNumList != null)
                {
                    // Card counts with inputnum above zero are redeemed through MemberCardPay; a
                    // false result stops before the order is saved.
                    if (CardNumList.Where(i => i.inputnum > 0).Count() > 0)
                    {
                        if (!MemberCardPay())
                        {
                            return;
                        }
                    }
                }


                if (GiftCertificateAmt != decimal.Zero && !string.IsNullOrWhiteSpace(GiftCertificateFno))
                {
                    // The certificate is verified against saleMaster.billno with the member id,
                    // which may be null; failure is shown, logged and stops the save.
                    BusinessResult result = apiPromotionBusiness.VerifyGiftCetificate(GiftCertificateFno, Member?.vipid, saleMaster.billno, GiftCertificateAmt);

                    if (!result.Success)
                    {
                        CMessageBox.Show(result.Message, 0, "");
                        Log4NetService.NotesToFile("礼券核销失败" + result.Message);
                        return;
                    }
                }

                // One write-off entry is built per certificate that has type 2 rows with a
                // matching giftpid, with qty as the summed Count in text, e.g. rows of 2 and 1
                // give "3". The call is made even if no certificate matched and listParm is empty.
                if (vipGiftCertificateDtoList != null && vipGiftCertificateDtoList.Count > 0)
                {
                    List<GiftWriteOffParmDto> listParm = new List<GiftWriteOffParmDto>();

                    foreach (VipGiftCertificateDto item in vipGiftCertificateDtoList)
                    {

                        IEnumerable<RoomDetailsDto> selectgift = RoomDetailsList.
                            Where(i => i.giftpid == item.id && i.paytype == 2);
                        if (selectgift != null && selectgift.Count() > 0)
                        {
                            listParm.Add(new GiftWriteOffParmDto
                            {
                                id = item.id.ToString(),
                                giftid = item.giftid,
                                giftcode = item.giftcode,
                                qty = selectgift.Sum(i => i.Count).ToString()
                            });
                        }
                    }



                    BusinessResult result = apiMemberBusiness.GiftWriteOff(Member?.vipid, listParm);

                    if (!result.Success)
                    {
                        CMessageBox.Show(result.Message, 0, "");
                        Log4NetService.NotesToFile("礼品券核销失败" + result.Message);
                        return;
                    }

                    // After gift write-off, the first zero-amount payway with payid "01" is
                    // dropped, as after the deposit step.
                    var zeroPayway = saleMaster.SalePaywayDtos.FirstOrDefault(i => i.payamt == decimal.Zero && i.payid == "01");
                    if (zeroPayway != null)
                    {
                        saleMaster.SalePaywayDtos.Remove(zeroPayway);
                    }
                }

                if (saleMaster.SalePaywayDtos.Any(i => i.payid == Constants.PAY_POINTTOCASH))
                {
                    foreach (t_sale_paywayDto pointPayway in saleMaster.SalePaywayDtos.Where(i => i.payid == Constants.PAY_POINTTOCASH))
                    {
                        // For PAY_POINTTOCASH payways the voucher text is parsed as the points to
                        // deduct; unparseable values are skipped, and each deduction is a separate
                        // call, so a failure stops after earlier ones went through.
                        if (decimal.TryParse(pointPayway.voucher, out decimal point))
                        {
                            BusinessResult result = apiMemberBusiness.VipReducePoint(pointPayway.vipid, pointPayway.vipno, point);
                            if (!result.Success)
                            {
                                CMessageBox.Show(result.Message, 0, "");
                                return;
                            }
                        }
                    }
                }

                // orderSaved lets the catch tell a failure of the save itself from a failure
                // afterwards in the lights or upload.
                bool orderSaved = false;
                try
                {
                    orderSaved = payBusiness.CreateOrder(saleMaster);
                    if (orderSaved)
                    {
                        if (saleMaster.SaleRoomDtos != null)
                        {
                            // For each saved room found by roomid, OpenCloseLight is called with 0
                            // to turn the light off; a light exception is only logged so the
                            // remaining rooms and the upload still run.
                            foreach (t_sale_roomDto sr in saleMaster.SaleRoomDtos)
                            {
                                t_room_infoDto ri = new t_room_infoDto();
                                ri = roomBusines.GetRoomInfoByRoomId(sr.roomid);
                                if (ri != null)
                                {
                                    Log4NetService.NotesToFile("房间：" + ri.name + ",灯控编号：" + ri.lampnum + ",PayEnd执行关灯流程");
                                    try
                                    {
                                        CommBusiness.OpenCloseLight(ri.lampport, ri.lampnum, 0, sr.roomid);
                                    }
                                    catch (Exception lightEx)
                                    {
                                        Log4NetService.NotesToFile("关灯失败" + lightEx.Message);
                                    }
                                }
                            }
                        }

                        // PSaleMasterAmt records the saved order's payment; ActionCheckOutCommand
                        // compares against it to refuse a repeat submission.
                        PSaleMasterAmt = saleMaster.payment;
                        Log4NetService.NotesToFile("已经创建订单订单号" + saleMaster.billno + "订单金额" + saleMaster.payment);
                        ActionUpLoadOrderCommand();
                    }
                }
                catch (Exception ex)
                {
                    // When the save itself failed, it is retried once. A second exception is not caught here.
                    Log4NetService.NotesToFile("创建订单失败" + ex.Message);
                    // If the save had already succeeded, only PSaleMasterAmt is set and the upload
                    // is not attempted again.
                    if (orderSaved)
                    {
                        PSaleMasterAmt = saleMaster.payment;
                        return;
                    }
                    Log4NetService.NotesToFile("重新创建订单");
                    if (payBusiness.CreateOrder(saleMaster))
                    {
                        PSaleMasterAmt = saleMaster.payment;
                        Log4NetService.NotesToFile("重新生成订单已经创建订单订单号" + saleMaster.billno + "订单金额" + saleMaster.payment);
                        ActionUpLoadOrderCommand();
                    }
                }
            }
            else
            {
                // When payways fall short nothing is saved and the room details are logged as
                // JSON.
                Log4NetService.NotesToFile("付款金额异常" + JsonConvert.SerializeObject(RoomDetailsList));
            }

        }

        /// <summary>
        /// Stamps each added payway with saleMaster.saleid and appends to
        /// saleMaster.SalePaywayDtos, in order: the credit payway, member coupon, gift certificate,
        /// per-row gift payways and the calingAmountSalePaywayList. Coupon, certificate and gift
        /// rows all take their payid and payname from the payway whose code is PAY_FAVOURABLE.
        /// </summary>
        bool CreatePayway()
        {

            if (creditAmountSalePayway != null)
            {
                creditAmountSalePayway.saleid = saleMaster.saleid;
                Log4NetService.NotesToFile("新增支付方式" + creditAmountSalePayway?.payname
                    + "payamt金额:" + creditAmountSalePayway.payamt + "rramt实收金额" + creditAmountSalePayway.rramt);
                saleMaster.SalePaywayDtos.Add(creditAmountSalePayway);
            }

            t_bi_paywayDto dproductPayway = PaymentList.FirstOrDefault(i => i.code == Constants.PAY_FAVOURABLE);

            // A missing PAY_FAVOURABLE payway is only logged; the rows below then get null payid
            // and payname and opencashflag 0.
            if (dproductPayway == null)
            {
                Log4NetService.NotesToFile("本地购物券币种不存在，请检查币种");
            }

            // The member coupon is added only when a member is set and a coupon number exists; its
            // face and pay amounts are both VipMemberCouponsAmt.
            if (Member != null && !string.IsNullOrWhiteSpace(VipMemberCouponsfno))
            {
                saleMaster.SalePaywayDtos.Add(new t_sale_paywayDto
                {
                    faceamt = VipMemberCouponsAmt,
                    payamt = VipMemberCouponsAmt,
                    fno = VipMemberCouponsfno,
                    saleid = saleMaster.saleid,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    vipid = Member.vipid,
                    vipname = Member.name,
                    vipno = Member.vipno,
                    payid = dproductPayway?.payid,
                    payname = dproductPayway?.name,

                });
            }

            // The gift certificate payway uses favtype 0, while the per-row gift payways below use
            // favtype 1.
            if (GiftCertificateAmt != decimal.Zero && !string.IsNullOrWhiteSpace(GiftCertificateFno))
            {
                saleMaster.SalePaywayDtos.Add(new t_sale_paywayDto
                {
                    faceamt = GiftCertificateAmt,
                    payamt = GiftCertificateAmt,
                    fno = GiftCertificateFno,
                    saleid = saleMaster.saleid,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    vipid = Member?.vipid,
                    vipname = Member?.name,
                    vipno = Member?.vipno,
                    payid = dproductPayway?.payid,
                    payname = dproductPayway?.name,
                    favtype = 0
                });
            }


            if (vipGiftCertificateDtoList != null && vipGiftCertificateDtoList.Count > 0)
            {
                foreach (VipGiftCertificateDto item in vipGiftCertificateDtoList)
                {

                    IEnumerable<RoomDetailsDto> selectgift = RoomDetailsList.
                        Where(i => i.giftpid == item.id && i.paytype == 2);

                    // qty is what is left on the certificate; a row is added only if its Count
                    // fits. For example, qty 3 with rows of 2 and 2 adds the first, leaving 1, and
                    // skips the second.
                    decimal qty = item.qty;

                    if (selectgift != null && selectgift.Count() > 0)
                    {
                        foreach (RoomDetailsDto pi in selectgift)
                        {
                            if (pi.Count <= qty)
                            {
                                qty -= pi.Count;
                                // payamt is the row's OriginalPrice and rramt is not set, so these
                                // payways add nothing to the rramt coverage sum in PayEnd; giftqty
                                // and voucher record the row count and certificate id.
                                t_sale_paywayDto salePayway = new t_sale_paywayDto
                                {
                                    payamt = pi.OriginalPrice,
                                    giftcode = item.changeno,
                                    saleid = saleMaster.saleid,
                                    sid = CommBusiness.SID,
                                    spid = CommBusiness.SPID,
                                    vipid = Member?.vipid,
                                    vipname = Member?.name,
                                    vipno = Member?.vipno,
                                    payid = dproductPayway?.payid,
                                    payname = dproductPayway?.name,
                                    opencashflag = dproductPayway != null ? dproductPayway.opencashflag : 0,
                                    favtype = 1,
                                    giftqty = pi.Count,
                                    giftid = item.giftid,
                                    voucher = item.id.ToString()
                                };
                                Log4NetService.NotesToFile("新增支付方式" + salePayway?.payname
                                        + "payamt金额:" + salePayway.payamt + "rramt实收金额" + salePayway.rramt);
                                saleMaster.SalePaywayDtos.Add(salePayway);
                            }
                        }
                    }

                }
            }


            // Every item is stamped with the sale id first, then the whole list is appended in one
            // AddRange.
            if (calingAmountSalePaywayList != null)
            {
                foreach (t_sale_paywayDto item in calingAmountSalePaywayList)
                {
                    item.saleid = saleMaster.saleid;
                    Log4NetService.NotesToFile("新增支付方式" + item?.payname
                    + "payamt金额:" + item.payamt + "rramt实收金额" + item.rramt);
                }

                saleMaster.SalePaywayDtos.AddRange(calingAmountSalePaywayList);
            }

            return true;
        }
    }
}
