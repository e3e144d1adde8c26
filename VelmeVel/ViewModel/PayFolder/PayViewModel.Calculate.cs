/*
 * Looks up a hand card, adds it and its bill lines to the cashier's collections, and then
 * recomputes the bill. When OperationMode is not "0" the card and its project and product lines
 * come from apiHandCardBusiness. Otherwise they come from the room returned by _getRoomInfoAction,
 * with a download-and-retry if that first lookup fails. Calculate reads the selected lines in
 * RoomDetailsList, PaymentList and saleMaster, and keeps a single rounding ("抹零") payway record in
 * calingAmountSalePaywayList. It then writes off deposits for every card in HandCardList and every
 * room in RoomList, and sets ReceivableAmount and PaymentAmount. The search resets the rounding
 * state before it calls Calculate, so the rounding is rebuilt from the new total.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using SeviceLayer;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 收银
    /// </summary>
    public partial class PayViewModel : BaseViewModel
    {
        /// <summary>
        /// 根据手牌查询
        /// </summary>
        private void ActionSearchHandCardCommand()
        {
            // A blank entry only shows a prompt; no collection is touched.
            if (string.IsNullOrWhiteSpace(HandCardNo))
            {
                CMessageBox.Show("请输入手牌号");
                return;
            }

            // A card already in HandCardList is ignored and only the input is cleared, so its
            // lines are never added twice.
            if (HandCardList.Any(i => i.handcardno == HandCardNo))
            {
                HandCardNo = "";
                return;
            }

            // Any OperationMode other than "0" takes the API path; "0" takes the room-callback
            // path in the else branch.
            if (CommBusiness.OperationMode != "0")
            {
                var result = apiHandCardBusiness.GetHandCardByHandcardid(HandCardNo);
                if (result.Success)
                {
                    // A successful result whose Data is not a GetHandCardListDto, including null
                    // Data, is reported as not found.
                    if (result.Data is GetHandCardListDto handCardListDto)
                    {
                        var source = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(handCardListDto);

                        // The list starts empty, so a card with neither projects nor products
                        // still gets empty detail collections.
                        var details = new List<RoomDetailsDto>();
                        if (handCardListDto.projectlist != null)
                        {
                            details = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(
                                handCardListDto.projectlist);
                        }

                        // Products are appended after the projects; the sort below then orders
                        // both together by currenttimemillis.
                        if (handCardListDto.productlist != null)
                        {
                            var productList = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(
                                handCardListDto.productlist);
                            details.AddRange(productList);
                        }

                        // Each property gets its own collection from a separate enumeration of the
                        // sort, newest currenttimemillis first.
                        source.SourceRoomDetailsList =
                            details.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                        source.RoomDetailsList =
                            details.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                        HandCardList.Add(source);

                        // Every returned line is added, whatever its pay status, unlike the
                        // callback path, which keeps only PayStatus 0 lines.
                        foreach (var detailsDto in details)
                        {
                            RoomDetailsList.Add(detailsDto);
                        }
                    }
                    else
                    {
                        CMessageBox.Show("查询不到手牌信息");
                        HandCardNo = "";
                        return;
                    }
                    
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    HandCardNo = "";
                    return;
                }
            }
            else
            {
                // The delegate receives the card number and 1; the result is null if the delegate
                // is unset or returns nothing.
                var callback = _getRoomInfoAction?.Invoke(HandCardNo, 1);
                if (callback == null)
                {
                    // On a miss, matching hand cards are fetched from the API (page 1, size 9999,
                    // filtered by HandCardNo). The local hand list is then read, and the callback
                    // is retried with the first card's number.
                    var downHandResult = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999, HandCardNo);
                    if (downHandResult.Success)
                    {
                        var handcardList = handBusiness.GetHandList("", "", "");
                        if (handcardList != null)
                        {
                            callback = _getRoomInfoAction(handcardList.FirstOrDefault().handcardno, 1);
                        }
                        else
                        {
                            CMessageBox.Show("查询不到手牌信息");
                            HandCardNo = "";
                            return;
                        }
                    }
                    else
                    {
                        CMessageBox.Show(downHandResult.Message);
                        HandCardNo = "";
                        return;
                    }
                }

                // This catches a retry that still found nothing; unlike the other failures, the
                // input is left in place here.
                if (callback == null)
                {
                    CMessageBox.Show("查询不到手牌信息");
                    return;
                }

                // Rooms added here are what Calculate later sends to WriteoffDeposit for room
                // deposits.
                RoomList.Add(callback);
                // The first source line supplies the card id and number recorded in HandCardList,
                // so this card's deposits are also written off in Calculate.
                var project = callback.SourceRoomDetailsList?.FirstOrDefault();

                if (project != null)
                {
                    HandCardList.Add(new t_handcard_infoDto()
                    {
                        handcardid = project.handcardid,
                        handcardno = project.handcardno
                    });
                }

                if (callback.SourceRoomDetailsList == null) return;
                // Only unpaid lines (PayStatus 0) of that card are taken. Each is added as a
                // DeepClone result, not as the room's own object.
                foreach (var dto in callback.SourceRoomDetailsList.Where(i =>
                    i.PayStatus == 0 && i.handcardid == project.handcardid))
                {
                    RoomDetailsList.Add(dto.DeepClone());
                }
            }

            //本人计次卡
            if (CardNumList != null && CardNumList.Count > 0)
            {
                // Member times-card sales are applied after the new lines are loaded and before
                // the totals are computed.
                MemberCardNumSales();
            }

            // The old rounding is cleared so that Calculate builds a fresh entry. Otherwise the
            // "list is empty" checks below would keep the previous amount.
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;

            Calculate();

            HandCardNo = "";
        }
        /// <summary>
        /// 计算金额方法
        /// </summary>
        public void Calculate()
        {
            //计价项目数
            Count = RoomDetailsList.Where(i => i.IsSelected).Count();

            //消费
            ActualPrice = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0)
                .Sum(i => i.ActualPrice);

            //房间总价值
            TotalAmount = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0)
                .Sum(i => i.OriginalPrice);

            //优惠
            DiscountAmount = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0)
                .Sum(i => i.DiscountPrice);

            //卡金额
            CardAmount = RoomDetailsList.Where(i => i.IsSelected && i.paytype == 3).Sum(i => i.OriginalPrice);

            //会员卡及刷卡支付抹零
            var paytype = PaymentList.FirstOrDefault(i => i.IsChecked);

            // With no checked payment, the first payment in PaymentList is used for the payway
            // test below.
            if (paytype == null)
            {
                paytype = PaymentList.FirstOrDefault();
            }

            // When OnlinePayNotRemoveZero is "1", member card, WeChat, Alipay and member sign-bill
            // payments never get a new rounding record. Other payways fall through to the same
            // logic as the else branch.
            if (CommBusiness.systemParam.OnlinePayNotRemoveZero == "1")
            {
                if (paytype.payid == Constants.PAY_MEMBERCARD || paytype.payid == Constants.PAY_WECHAT ||
                    paytype.payid == Constants.PAY_ALIPAY || paytype.payid == Constants.PAY_MEMBERSignBill)
                {
                    // An existing rounding is backed out. MaLingAmount becomes the old list total
                    // minus the rounding of the current ActualPrice, and the list is emptied. For
                    // example, old 0.30 with AmountHandle returning 0.30 gives 0. With no list,
                    // MaLingAmount is left unchanged.
                    var onlinePaymentAmount = AmountHandleBusiness.AmountHandle(ActualPrice);

                    if (calingAmountSalePaywayList != null)
                    {
                        MaLingAmount = calingAmountSalePaywayList.Sum(i => i.payamt);
                        MaLingAmount -= onlinePaymentAmount;
                        calingAmountSalePaywayList.Clear();
                    }
                }
                else
                {
                    //团购券
                    if (TuanGouAmount != 0 && saleMaster?.amt == TuanGouAmount)
                    {
                        // When the group-buy amount equals the sale master's amt, the rounding is
                        // dropped entirely and the sale master is updated instead.
                        calingAmountSalePaywayList?.Clear();
                        MaLingAmount = 0;
                        UpdateSaleMaster();
                    }
                    else
                    {
                        //抹零处理
                        if (RoomDetailsList.Count() == RoomDetailsList.Where(i => i.IsSelected).Count())
                        {
                            // With every line selected, a rounding record is created only if
                            // AmountHandle gives a non-zero value and no record exists yet.
                            // Repeated Calculate calls therefore never stack a second entry.
                            var res = AmountHandleBusiness.AmountHandle(ActualPrice);
                            if (res != 0 && (calingAmountSalePaywayList == null || calingAmountSalePaywayList.Count == 0))
                            {
                                calingAmountSalePaywayList = new List<t_sale_paywayDto>();

                                // The rounding is stored as payway "05", with payamt and rramt
                                // both equal to the computed value. For example, if AmountHandle
                                // returns 0.30, both fields are 0.30 and MaLingAmount rises by
                                // 0.30.
                                t_sale_paywayDto model = new t_sale_paywayDto()
                                {
                                    createid = CommBusiness.systemParam.SysUserModel.userid,
                                    createname = CommBusiness.systemParam.SysUserModel.name,
                                    createtime = CommBusiness.GetDateTimeNow(),
                                    payamt = res,
                                    payid = "05",
                                    payname = "抹零",
                                    rramt = res,
                                    sid = CommBusiness.SID,
                                    spid = CommBusiness.SPID,
                                };

                                MaLingAmount += res;
                                calingAmountSalePaywayList.Add(model);
                            }
                        }
                        else
                        {
                            // With only part of the lines selected, the rounding is cleared and
                            // recomputed on every call, so it always follows the current
                            // selection. The empty-list check inside therefore always passes.
                            calingAmountSalePaywayList?.Clear();
                            MaLingAmount = 0;
                            var res = AmountHandleBusiness.AmountHandle(ActualPrice);

                            if (res != 0)
                            {
                                if (calingAmountSalePaywayList == null || calingAmountSalePaywayList.Count == 0)
                                {
                                    calingAmountSalePaywayList = new List<t_sale_paywayDto>();
                                    t_sale_paywayDto model = new t_sale_paywayDto()
                                    {
                                        createid = CommBusiness.systemParam.SysUserModel.userid,
                                        createname = CommBusiness.systemParam.SysUserModel.name,
                                        createtime = CommBusiness.GetDateTimeNow(),
                                        payamt = res,
                                        payid = "05",
                                        payname = "抹零",
                                        rramt = res,
                                        sid = CommBusiness.SID,
                                        spid = CommBusiness.SPID,
                                    };

                                    MaLingAmount += res;
                                    calingAmountSalePaywayList.Add(model);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //团购券
                if (TuanGouAmount != 0 && saleMaster?.amt == TuanGouAmount)
                {
                    // Same group-buy rule as above, applied to every payway when the setting is
                    // not "1".
                    calingAmountSalePaywayList?.Clear();
                    MaLingAmount = 0;
                    UpdateSaleMaster();
                }
                else
                {
                    //抹零处理
                    if (RoomDetailsList.Count() == RoomDetailsList.Where(i => i.IsSelected).Count())
                    {
                        // Same all-selected rounding rule as above: add a record only when the
                        // value is non-zero and none exists.
                        var res = AmountHandleBusiness.AmountHandle(ActualPrice);
                        if (res != 0 && (calingAmountSalePaywayList == null || calingAmountSalePaywayList.Count == 0))
                        {
                            calingAmountSalePaywayList = new List<t_sale_paywayDto>();

                            t_sale_paywayDto model = new t_sale_paywayDto()
                            {
                                createid = CommBusiness.systemParam.SysUserModel.userid,
                                createname = CommBusiness.systemParam.SysUserModel.name,
                                createtime = CommBusiness.GetDateTimeNow(),
                                payamt = res,
                                payid = "05",
                                payname = "抹零",
                                rramt = res,
                                sid = CommBusiness.SID,
                                spid = CommBusiness.SPID,
                            };

                            MaLingAmount += res;
                            calingAmountSalePaywayList.Add(model);
                        }
                    }
                    else
                    {
                        // Same partial-selection rule: reset, then rebuild the rounding from the
                        // current ActualPrice.
                        calingAmountSalePaywayList?.Clear();
                        MaLingAmount = 0;
                        var res = AmountHandleBusiness.AmountHandle(ActualPrice);

                        if (res != 0)
                        {
                            if (calingAmountSalePaywayList == null || calingAmountSalePaywayList.Count == 0)
                            {
                                calingAmountSalePaywayList = new List<t_sale_paywayDto>();
                                t_sale_paywayDto model = new t_sale_paywayDto()
                                {
                                    createid = CommBusiness.systemParam.SysUserModel.userid,
                                    createname = CommBusiness.systemParam.SysUserModel.name,
                                    createtime = CommBusiness.GetDateTimeNow(),
                                    payamt = res,
                                    payid = "05",
                                    payname = "抹零",
                                    rramt = res,
                                    sid = CommBusiness.SID,
                                    spid = CommBusiness.SPID,
                                };

                                MaLingAmount += res;
                                calingAmountSalePaywayList.Add(model);
                            }
                        }
                    }
                }
            }

            //优惠合计.
            CouponAmount = MaLingAmount + CardAmount + VipMemberCouponsAmt + GiftCertificateAmt + CreditAmount + TuanGouAmount;

            // Deposits are reset on every call and queried again below, so repeated Calculate
            // calls never accumulate them.
            DepositAmt = 0;
            DepositList.Clear();
            //已收金额
            if (saleMaster != null && saleMaster.SalePaywayDtos != null)
            {
                // Payways with the PAY_DECAMT and PAY_REMOVEZERO ids are left out of the received
                // total.
                ReceivedAmount = saleMaster.SalePaywayDtos
                    .Where(i => i.payid != Constants.PAY_DECAMT && i.payid != Constants.PAY_REMOVEZERO)
                    .Sum(i => i.payamt);
            }
            else
            {
                ReceivedAmount = 0;
            }

            //手牌结算
            if (HandCardList != null && HandCardList.Count > 0)
            {
                //先查下手牌余额
                //获取选择的手牌ID
                IEnumerable<string> select = HandCardList.Select(i => i.handcardid);
                // Card ids are sent as one comma-joined string, for example "a,b".
                string HandIdStr = string.Join(",", select);

                //房间总价计算的账单应收
                decimal payAmount = Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);
                // TuanGouAmount is added back because CouponAmount already subtracts it, so the
                // group buy nets to zero here. For example, 200 − 30 (coupons, incl. 20 group buy)
                // − 10 − 50 + 20 = 130. A negative result is sent as 0.
                payAmount = payAmount < 0 ? 0 : Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);

                BusinessResult result = apiRoomBusiness.WriteoffDeposit(HandIdStr, payAmount.ToString());

                if (result.Success)
                {
                    // Hand-card deposits replace DepositList and count both as received money and
                    // as DepositAmt.
                    DepositList = result.Data as ObservableCollection<DepositInfo>;
                    ReceivedAmount += DepositList.Sum(i => i.payamt);
                    DepositAmt += DepositList.Sum(i => i.payamt);
                }
            }

            //房间结算
            if (RoomList != null && RoomList.Count > 0)
            {
                //先查下房间余额
                //获取选择的房间ID
                IEnumerable<string> select = RoomList.Select(i => i.roomid);
                string roomIdstr = string.Join(",", select);

                //房间总价计算的账单应收
                decimal payAmount = Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);
                // This amount is computed after the hand-card deposits have been added to
                // ReceivedAmount, so rooms are asked to cover only what remains.
                payAmount = payAmount < 0 ? 0 : Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);

                BusinessResult result = apiRoomBusiness.WriteoffDeposit(roomIdstr, payAmount.ToString());

                if (result.Success)
                {
                    ObservableCollection<DepositInfo> roomDepositList = result.Data as ObservableCollection<DepositInfo>;
                    // Room deposits are appended to the hand-card deposits instead of replacing
                    // them; a null or empty result changes nothing.
                    if (roomDepositList != null)
                    {
                        if (roomDepositList.Count > 0)
                        {
                            foreach (var item in roomDepositList)
                            {
                                DepositList.Add(item);
                            }

                            ReceivedAmount += roomDepositList.Sum(i => i.payamt);
                            DepositAmt += roomDepositList.Sum(i => i.payamt);
                        }
                    }
                }
            }

            // The final receivable uses the same formula after all deposits and is floored at 0.
            // PaymentAmount shows it with two decimals, for example 130.5 becomes "130.50".
            ReceivableAmount = Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);
            ReceivableAmount = ReceivableAmount < 0
                ? 0
                : Math.Round((TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount) + TuanGouAmount, 2);
            PaymentAmount = ReceivableAmount.ToString("#0.00");
        }
    }
}
