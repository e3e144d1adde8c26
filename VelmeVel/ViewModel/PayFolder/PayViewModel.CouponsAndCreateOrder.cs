/*
 * Handles the member side of checkout: applying a member coupon or gift certificates to the bill,
 * reversing online payments when a settlement is cancelled, printing a member card refund ticket,
 * and building or refreshing the sale master record. The coupon flow opens a modal dialog, copies
 * the chosen coupon's values into view-model fields, and marks or splits lines in RoomDetailsList
 * as gifted (paytype 2) before calling Calculate. Cancelling walks saleMaster.SalePaywayDtos one
 * payment channel at a time and clears onlinepayokflag on each payment it reverses. CreateOrder
 * builds saleMaster on its first call and only refreshes its totals on later calls.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        #region 会员信息
        #region 会员优惠券
        /// <summary>
        /// 客户优惠券点击事件
        /// </summary>
        private void ActionMemberCouponsCommand()
        {
            // A member must be loaded first, because Member.vipid is passed to the dialog.
            if (Member == null)
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            // The dialog gets the parameter object together with its project and product lists. It
            // also gets vipGiftCertificateDtoList, which holds certificates already chosen on this
            // bill.
            var memberCouponsParm = GetmemberCouponsParm();
            var payMemberCouponsView = new PayMemberCouponsView(Member.vipid, memberCouponsParm, memberCouponsParm.SaleProjectDtos, memberCouponsParm.SaleProductDtos, vipGiftCertificateDtoList);
            BaseHelper.WindowTopmoust(payMemberCouponsView);
            // Changes apply only when the dialog returns true. Cancelling or closing it leaves the
            // bill as it was.
            bool? result = payMemberCouponsView.ShowDialog();
            if (result == true)
            {
                PayMemberCouponsViewModel payMemberCouponsViewModel = payMemberCouponsView.DataContext as PayMemberCouponsViewModel;
                if (payMemberCouponsViewModel.SelectMemberCouPons != null)
                {
                    // usescope is read as a comma-separated list, and only fields 1 and 3 are
                    // used. It must have at least four fields, or the indexing throws.
                    var sss2 = payMemberCouponsViewModel.SelectMemberCouPons.usescope.Split(',');
                    // Field 1 equal to "0" means the coupon cannot be combined with a discount.
                    // Returning here skips Calculate, so no coupon value is stored.
                    if (sss2[1] == "0" && memberCouponsParm.discountamt > 0)
                    {
                        CMessageBox.Show("本单已有折扣不能使用优惠券，请检查");
                        return;
                    }
                    // Field 3 equal to "1" turns on VipRestrictionVipPay. Any other value clears
                    // it.
                    VipRestrictionVipPay = sss2[3] == "1" ? true : false;
                    VipMemberCouponsAmt = payMemberCouponsViewModel.SelectMemberCouPons.faceamt;
                    VipMemberCouponsfno = payMemberCouponsViewModel.SelectMemberCouPons.fno;
                    // Selected type-0 lines that are still unpaid (paytype 0) are marked as
                    // coupon-paid (paytype 2). Lines that already have another paytype keep it.
                    foreach (var item in RoomDetailsList.Where(i => i.IsSelected == true && i.type == 0))
                    {
                        if (item.paytype == 0)
                        {
                            item.paytype = 2;
                        }
                    }
                }
                // Gift certificates count only when they are selected and have a quantity above
                // zero.
                if (payMemberCouponsViewModel.VipGiftCertificateDtoList.Where(i => i.IsSelected == true && i.qty > 0).Any())
                {

                    var ss = payMemberCouponsViewModel.VipGiftCertificateDtoList.Where(i => i.IsSelected == true && i.qty > 0)?.ToList();
                    if (ss != null && ss.Count > 0)
                    {
                        // New picks are appended to the field list, so certificates chosen on
                        // earlier dialog visits stay in the list and are walked again below.
                        vipGiftCertificateDtoList.AddRange(ss);
                    }
                    foreach (var item in vipGiftCertificateDtoList)
                    {
                        // A certificate whose id already appears as some line's giftpid has
                        // already been applied. Skipping it keeps reopened dialogs from deducting
                        // the same certificate twice.
                        if (RoomDetailsList.FirstOrDefault(i => i.giftpid == item.id) == null)
                        {
                            // Matching lines have the certificate's giftid as their project or
                            // product id and are still unpaid. The query is lazy, so it reflects
                            // the list at the moment it is enumerated.
                            var deductDetailsDtos = RoomDetailsList.Where(i => (i.projectId == item.giftid || i.productId == item.giftid) && i.paytype == 0);

                            // num is the certificate quantity still left to cover line counts.
                            decimal num = item.qty;
                            if (deductDetailsDtos != null && deductDetailsDtos.Count() > 0)
                            {
                                // Lines are taken in ascending Count, so small lines are covered
                                // whole before any line needs splitting. OrderBy buffers the
                                // matches before the loop starts, so the clone added later in the
                                // loop is not visited.
                                foreach (var dedc in deductDetailsDtos.OrderBy(i => i.Count))
                                {
                                    // Once the quantity is used up, the remaining matching lines
                                    // stay unpaid.
                                    if (num == 0)
                                    {
                                        break;
                                    }

                                    // A line whose count fits in the remaining quantity is gifted
                                    // whole. Its price fields are zeroed and DiscountPrice takes
                                    // the full OriginalPrice, so the whole value is recorded as
                                    // discount. The gift fields link the line back to the
                                    // certificate.
                                    if (dedc.Count <= num)
                                    {
                                        dedc.paytype = 2;
                                        num = num - dedc.Count;
                                        dedc.DiscountPrice = dedc.OriginalPrice;
                                        dedc.ActualPrice = 0;
                                        dedc.Discount = 0;
                                        dedc.Price = 0;
                                        dedc.giftcode = item.giftcode;
                                        dedc.giftid = item.giftid;
                                        dedc.giftpid = item.id;
                                    }
                                    else
                                    {
                                        // Split case. The clone becomes the gifted part with the
                                        // remaining voucher quantity, and the original keeps the
                                        // rest at its own price; each part's OriginalPrice follows
                                        // its count. Example: voucher qty 3 on lines with Count 1
                                        // and 5. The first line is covered whole, leaving 2. The
                                        // second splits into a gifted clone of 2 and an unpaid
                                        // original of 3.
                                        RoomDetailsDto roomDetailsDto = dedc.DeepClone();
                                        roomDetailsDto.paytype = 2;
                                        roomDetailsDto.Count = num;
                                        // The price is split in proportion to the count and
                                        // rounded to cents, and the original keeps the remainder
                                        // so the two parts still add up. Example: OriginalPrice
                                        // 100, Count 5, num 2 gives the clone 40 and leaves the
                                        // original with 60 and Count 3.
                                        roomDetailsDto.OriginalPrice = Math.Round(dedc.OriginalPrice * num / dedc.Count, 2);
                                        dedc.OriginalPrice -= roomDetailsDto.OriginalPrice;
                                        dedc.Count -= num;
                                        num = 0;
                                        roomDetailsDto.DiscountPrice = roomDetailsDto.OriginalPrice;
                                        roomDetailsDto.ActualPrice = 0;
                                        roomDetailsDto.Discount = 0;
                                        roomDetailsDto.Price = 0;
                                        roomDetailsDto.giftcode = item.giftcode;
                                        roomDetailsDto.giftid = item.giftid;
                                        roomDetailsDto.giftpid = item.id;
                                        RoomDetailsList.Add(roomDetailsDto);
                                        // UpdateOrderDetails is called with SelectDiscountBillid
                                        // after each split, while lines that are covered whole do
                                        // not trigger it.
                                        UpdateOrderDetails(SelectDiscountBillid);
                                    }
                                }
                            }
                        }
                    }

                }
                // Calculate runs after every confirmed dialog, even when no coupon or certificate
                // was chosen.
                Calculate();
            }
        }
        #endregion

        /// <summary>
        /// Reverses each online payment recorded on the current sale and returns 1 on every path.
        /// Each channel's reversal that completes sets onlinepayokflag back to 0, so calling this
        /// again skips those payments.
        /// </summary>
        private int cancelMemberOnlinePay()
        {
            // When GlobalTestGetMoney is set, nothing is reversed and no order status is changed.
            if (CommBusiness.GlobalTestGetMoney)
            {
                return 1;
            }

            bool isReturn = false;
            // With no sale or no payment list there is nothing to reverse.
            if (saleMaster == null || saleMaster.SalePaywayDtos == null)
            {
                return 1;
            }
            // The order status is updated through localorderBusiness before any reversal is
            // attempted, whatever the reversals later return.
            localorderBusiness.UpdateOrderPayAfterStatus(saleMaster.saleid);
            // 会员支付退款
            foreach (var item in saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "10" && !string.IsNullOrWhiteSpace(c.vipid)))
            {
                // Only payments flagged as completed online are reversed.
                if (item.onlinepayokflag == 1)
                {
                    Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + item.payamt);
                    // The reversal posts the negated rramt under "R"-prefixed sale id and bill
                    // number. The member ids come from the current Member, not from the payment
                    // row, so Member must be set here.
                    var writtenResult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, item.rramt * -1, "R" + saleMaster.saleid, "R" + saleMaster.billno, "", "");
                    if (writtenResult == null || !writtenResult.Success)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退失败，币种：" + item.payname + "，" + writtenResult?.Message);
                        // On failure the message is shown, the flag stays 1, and the loop moves on
                        // to the next payment.
                        CMessageBox.Show(writtenResult?.Message);
                        continue;
                    }
                    item.onlinepayokflag = 0;
                    isReturn = true;
                }
            }
            // 会员支付退款
            foreach (var item in saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "02" && !string.IsNullOrWhiteSpace(c.vipid)))
            {
                // These checks repeat the filter above, so every listed item passes them.
                if (!string.IsNullOrWhiteSpace(item.vipid))
                {
                    if (item.payid == "02")
                    {
                        if (item.onlinepayokflag == 1)
                        {
                            decimal hy = item.payamt;
                            Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + hy);
                            // Payid "02" is reversed by paying the negated amount together with
                            // the negated capital and give portions. The member ids come from
                            // saleMaster instead of Member.
                            var result = apiMemberBusiness.Pay(saleMaster.vipid, saleMaster.vipno, item.payid, item.payname, item.payamt * -1, "R" + saleMaster.billno, "", 0, 0, 0, item.pccapitalmoney * -1, item.pcgivemoney * -1);
                            if (result == null || !result.Success)
                            {
                                Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退失败，币种：" + item.payname + "，" + result?.Message);
                                CMessageBox.Show(result?.Message);
                                continue;
                            }
                            item.onlinepayokflag = 0;
                            isReturn = true;
                        }
                    }
                }
            }



            // 支付宝微信支付退款
            var paywaydtos3 = saleMaster.SalePaywayDtos.ToList().FindAll(c => (c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT) && !string.IsNullOrWhiteSpace(c.wxtrade) && !string.IsNullOrWhiteSpace(c.wxclientid));
            // FindAll never returns null, so only the count decides here. Only Alipay or WeChat
            // rows with both a trade id and a client id are included.
            if (paywaydtos3 != null && paywaydtos3.Count() > 0)
            {
                IReturnBusiness returnBusiness = new ReturnBusiness();
                // All matching rows go to ReturnMoney at once. Their onlinepayokflag values are
                // not changed here, and isReturn is set without checking any outcome.
                returnBusiness.ReturnMoney(paywaydtos3, saleMaster.billno);
                Log4NetService.NotesToFile(saleMaster.billno + "取消结算，微信支付宝自动回退");
                isReturn = true;
            }
            // 一卡通退款
            foreach (var item in saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == Constants.PAY_JKONECARD && !string.IsNullOrWhiteSpace(c.vipid)))
            {
                if (item.onlinepayokflag == 1)
                {
                    decimal hy = item.payamt;
                    Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + hy);
                    // The one-card reversal's outcome is not checked, and the flag is cleared
                    // right after the call.
                    jKCardMemberBusiness.OneCardMemberUnPay(item.vipid, item.vipno, item.payid, item.payname, hy, saleMaster.billno);
                    item.onlinepayokflag = 0;
                    isReturn = true;
                }
            }
            // 抖音退款
            var paywaydtos5 = saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == Constants.PAY_DOUYIN && !string.IsNullOrWhiteSpace(c.voucher));
            if (paywaydtos5 != null && paywaydtos5.Count() > 0)
            {
                foreach (var item in paywaydtos5)
                {
                    if (item.onlinepayokflag == 1)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + item.payamt);
                        // UnVerify works on the whole sale id, with a second argument that differs
                        // by channel: 0 here, 1 for Meituan and 3 for Kuaishou. It is called once
                        // for each flagged voucher row.
                        apiDouYinPayBusiness.UnVerify(saleMaster.saleid, 0);
                        item.onlinepayokflag = 0;
                        isReturn = true;
                    }
                }
            }
            // 美团退款
            var paywaydtos6 = saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == Constants.PAY_MeiTuanTuanGou && !string.IsNullOrWhiteSpace(c.voucher));
            if (paywaydtos6 != null && paywaydtos6.Count() > 0)
            {
                foreach (var item in paywaydtos6)
                {
                    if (item.onlinepayokflag == 1)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + item.payamt);
                        apiDouYinPayBusiness.UnVerify(saleMaster.saleid, 1);
                        item.onlinepayokflag = 0;
                        isReturn = true;
                    }
                }
            }

            // 快手退款
            var paywaydtos7 = saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == Constants.PAY_KuaiShou && !string.IsNullOrWhiteSpace(c.voucher));
            if (paywaydtos7 != null && paywaydtos7.Count() > 0)
            {
                foreach (var item in paywaydtos7)
                {
                    if (item.onlinepayokflag == 1)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + item.payname + "，金额：" + item.payamt);
                        apiDouYinPayBusiness.UnVerify(saleMaster.saleid, 3);
                        item.onlinepayokflag = 0;
                        isReturn = true;
                    }
                }
            }
            // The notice appears only if at least one reversal path ran.
            if (isReturn)
            {
                CMessageBox.Show(saleMaster.billno + "取消结算\r\n相关币种金额已原路退回！");
            }
            return 1;
        }
        #endregion
        #region 打印退款单
        /// <summary>
        /// 退款小票打印
        /// </summary>
        /// <param name="refundList"></param>
        /// <param name="reprint">是否为补打</param>
        private void Print(t_vip_infoDto Member, List<MemberCardNumDto> refundList, bool reprint = false)
        {
            PrnVipOperInfoDto prnVipOperInfoDto = new PrnVipOperInfoDto() { VipOperTime = CommBusiness.GetNow().ToString("yyyy-MM-dd HH:mm:ss"), VipOperType = 1, VipOperUser = "admin" };
            PrnSendModelDto prnSendModelDto = new PrnSendModelDto() { TicketRePrint = reprint };
            // The ticket's member is a clone whose card list is replaced by refundList.
            // Member.CardNumList is still read below to find the previous counts.
            t_vip_infoDto refundvip = Member.DeepClone();
            refundvip.CardNumList = refundList;
            // The refund entries are changed in place: addnum and decnum are reset to 0, then
            // copied from the member's card with the same id. Cards with no match print as 0.
            foreach (var cardnum in refundList)
            {
                cardnum.addnum = 0;
                cardnum.decnum = 0;
                var oldcard = Member.CardNumList.FirstOrDefault(c => c.id == cardnum.id);
                if (oldcard != null)
                {
                    cardnum.addnum = oldcard.addnum;
                    cardnum.decnum = oldcard.decnum;
                }
            }
            prnModelBusiness.PrnVipTickInfo(prnVipOperInfoDto, refundvip, prnSendModelDto);
        }
        #endregion

        #region 结算业务
        /// <summary>
        /// 新增结算
        /// </summary>
        private void CreateOrder(decimal payment)
        {
            // The first call builds the sale master. Later calls only refresh its totals through
            // UpdateSaleMaster.
            if (saleMaster == null)
            {
                saleMaster = new t_sale_masterDto
                {
                    billdate = CommBusiness.GetDateTimeNow(),
                    billflag = 0,
                    cashid = CommBusiness.systemParam.SysUserModel.userid,
                    cashname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                    clienttype = "1",
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                    createtime = CommBusiness.GetDateTimeNow(),
                    discountamt = DiscountAmount,
                    memo = Remark,
                    status = 1,
                    saleid = CommBusiness.GetVarcharPrimaryID(),
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    retailamt = TotalAmount,
                    amt = Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2) < 0 ? 0 : Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2),
                    machno = CommBusiness.GetMachNo(),
                    billno = CommBusiness.GetBillNoRule(),
                    changeamt = ChangeAmount,
                    payment = payment,
                    preferentialamt = CouponAmount,
                    roundamt = MaLingAmount,
                    reductionamt = CreditAmount,
                    handcardnos = string.Join(",", RoomDetailsList?.GroupBy(c => new { c.handcardno }).Select(g => g.First()).Select(g => g.handcardno).ToList())
                };
                Log4NetService.NotesToFile("创建了订单订单号:" + saleMaster.billno + "订单金额:" + saleMaster.amt + "订单实际收款金额:" + saleMaster.payment);
                // The payment list is created before UpdateOrder runs, and the service list after
                // it.
                saleMaster.SalePaywayDtos = new List<t_sale_paywayDto>();
                UpdateOrder();
                saleMaster.SaleServiceDtos = new List<t_sale_serviceDto>();
                // Service lines come from HandCardList when OperationMode is "2" or hand cards are
                // checked, and from RoomList otherwise. Each line is stamped with the new sale id.
                if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "2" || handCardIsChecked == true)
                {
                    foreach (var room in HandCardList)
                    {
                        if (room.ServiceList != null && room.ServiceList.Count != 0)
                        {
                            foreach (var item in room.ServiceList)
                            {
                                item.saleid = saleMaster.saleid;
                                saleMaster.SaleServiceDtos.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var room in RoomList)
                    {
                        if (room.ServiceList != null && room.ServiceList.Count != 0)
                        {
                            foreach (var item in room.ServiceList)
                            {
                                item.saleid = saleMaster.saleid;
                                saleMaster.SaleServiceDtos.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                UpdateSaleMaster();

            }
            // Member fields are copied only while the sale has no vipid, so the first member
            // attached to the sale stays.
            if (Member != null && string.IsNullOrWhiteSpace(saleMaster.vipid))
            {
                saleMaster.vipid = Member.vipid;
                saleMaster.vipname = Member.name;
                saleMaster.vipno = Member.vipno;
                saleMaster.vipmobile = Member.mobile;
            }
            // "0" means no discount bill is chosen, so disid is left unset.
            if (SelectDiscountBillid != "0")
            {
                saleMaster.disid = SelectDiscountBillid;
            }
            //订单支付方式
            var checkPayment = PaymentList.FirstOrDefault(i => i.IsChecked);

            // UpdateOrder runs again for member sales and for Douyin, Meituan, Kuaishou or
            // PAY_DECAMT payments. For a new master this makes a second call after the one at
            // creation.
            if (Member != null || checkPayment?.payid == Constants.PAY_DOUYIN || checkPayment?.payid == Constants.PAY_MeiTuanTuanGou || checkPayment?.payid == Constants.PAY_KuaiShou)
            {
                UpdateOrder();
            }
            else if (checkPayment?.payid == Constants.PAY_DECAMT)
            {
                UpdateOrder();
            }
        }

        /// <summary>
        /// 更新结算
        /// </summary>
        private void UpdateSaleMaster()
        {
            saleMaster.changeamt = ChangeAmount;
            // The received amount is taken from ReceivedAmount here, while CreateOrder stores its
            // payment argument for a new master.
            saleMaster.payment = ReceivedAmount;
            saleMaster.discountamt = DiscountAmount;
            saleMaster.amt = Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2);
            saleMaster.roundamt = MaLingAmount;
            saleMaster.reductionamt = CreditAmount;
            saleMaster.preferentialamt = CouponAmount;
        }
        #endregion

    }
}
