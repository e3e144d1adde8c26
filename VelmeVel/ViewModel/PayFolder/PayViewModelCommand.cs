/*
 * Handles the pay screen's settlement methods: group-buy voucher redemption for three platforms,
 * member points to cash, one-card member balance payment, and spreading a voucher amount over the
 * bill's line prices. Each payment method checks its preconditions, opens a modal dialog and reads
 * the result back from the dialog's view model. It then calls CreateOrder, the remote business
 * call where there is one, CreateSalePayWay, Calculate and PayEnd. The methods share saleMaster,
 * RoomDetailsList, ReceivableAmount, TuanGouAmount and ReceivedAmount. The voucher flows pass the
 * cumulative TuanGouAmount to AssessedAmount, which rewrites line prices before UpdateOrder saves
 * them.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.CommandWpf;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Linq;
using System.Windows;
using AutoMapper;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight.Command;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 结算支付逻辑：
    /// </summary>
    public partial class PayViewModel : BaseViewModel
    {

        #region 抖音支付
        /// <summary>
        /// 抖音支付
        /// </summary>
        private void DouYinPay()
        {
            var douyinPay = PaymentList.FirstOrDefault(i => i.payid == Constants.PAY_DOUYIN);
            #region 获取抖音支付方式
            // The online check and the group-buy service flag run before any dialog opens. The
            // flag must equal exactly 1, so any other value stops here without showing the voucher
            // screen.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (CommBusiness.TuanGou401Service != 1)
            {
                CMessageBox.Show("服务未开通或已过期，\r\n请联系服务商进行开通。");
                return;
            }

            #endregion
            // A voucher cannot be applied once nothing remains due; an amount due of zero counts
            // as nothing due.
            if (this.ReceivableAmount <= 0)
            {
                CMessageBox.Show(Constants.DueinamtLessZeroCannotFavourable);
                return;
            }

            // The voucher dialog receives the whole line list, not only the selected lines, plus
            // the bill total. What it confirms is read back from its view model's
            // douYinFavourableModel.
            PayDouYinView payDouYinView = new PayDouYinView(EnumTuanGoType.DouYin, saleMaster, RoomDetailsList, TotalAmount);
            BaseHelper.WindowTopmoust(payDouYinView);
            bool? isOk = payDouYinView.ShowDialog();
            // Only a confirmed dialog continues; on cancel nothing on the bill changes.
            if (isOk.Value)
            {
                DouYinFavourableModel douYinFavourableModel = ((PayDouYinViewModel)payDouYinView.DataContext).douYinFavourableModel;
                decimal allPayAmount = douYinFavourableModel.payamt;
                Log4NetService.NotesToFile("本次团购金额抖音：" + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("已团购金额抖音：" + this.TuanGouAmount.ToString());
                Log4NetService.NotesToFile("合计购金额抖音：" + this.TuanGouAmount.ToString() + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("优惠金额CouponAmount" + this.CouponAmount.ToString());
                // The selected lines' ActualPrice sum is taken before AssessedAmount rewrites the
                // prices, so the log records the pre-voucher amount.
                decimal oriAmg = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.ActualPrice);
                Log4NetService.NotesToFile("原单金额" + oriAmg.ToString() + "抖音支付金额" + allPayAmount.ToString());
                // CreateOrder runs before Verify, and the Verify call reads saleMaster.billno and
                // saleid.
                CreateOrder(allPayAmount);
                // The platform is asked to redeem before the voucher changes any amount or line
                // price, so a refusal leaves the bill as it was.
                BusinessResult businessResult = apiDouYinPayBusiness.Verify(saleMaster.billno, saleMaster.saleid, douYinFavourableModel);
                if (!businessResult.Success)
                {
                    CMessageBox.Show("抖音劵核销失败：" + businessResult.Message);
                    Log4NetService.NotesToFile("抖音劵核销失败" + businessResult.Message);
                    return;
                }
                // TuanGouAmount is the running total of all vouchers on this bill, and
                // AssessedAmount spreads that cumulative total over the lines, not just this
                // voucher. For example, an earlier 50 plus this 30 passes 80.
                this.TuanGouAmount = this.TuanGouAmount + allPayAmount;
                AssessedAmount(this.TuanGouAmount, douYinFavourableModel.dytype);
                ReceivedAmount += allPayAmount;
                // The new line prices are saved, then the payment line is written.
                UpdateOrder();
                Log4NetService.NotesToFile("payamt" + allPayAmount.ToString());
                // The payment line carries the platform's order_id as its external order number.
                CreateSalePayWay(allPayAmount, payOrderNumber: douYinFavourableModel.order_id);
                Calculate();
                //保存所有团购券信息到Master
                if (this.RoomDetailsList.All(i => !string.IsNullOrWhiteSpace(i.verify_token)))
                {
                    // The check covers every line, selected or not, so the master is saved only
                    // when no line is left without a verify_token.
                    UpdateSaleMaster();
                }
                // Calculate runs again after PayEnd so the totals are recomputed once PayEnd has
                // run.
                PayEnd();
                Calculate();


            }
        }
        #endregion

        #region 抖音优惠验证
        /// <summary>
        /// 抖音优惠验证
        /// </summary>
        /// <returns></returns>
        private int DouYinFavourableVerify()
        {
            return 1;
        }
        #endregion

        #region 积分抵现
        /// <summary>
        /// 积分抵现支付方式
        /// </summary>
        public void PointToCashPay()
        {
            #region 积分抵现前置条件判断
            //会员验证
            if (Member == null)
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            if (ReceivableAmount <= 0)
            {
                CMessageBox.Show("待收金额小于等于0");
                return;
            }
            t_vip_typeDto vipType = memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
            if (vipType == null)
            {
                CMessageBox.Show("当前会员类别无效");
                return;
            }
            if (vipType.usepointflag != 1)
            {
                CMessageBox.Show("未启用积分抵现功能");
                return;
            }
            if (this.Member.nowpoint <= 0)
            {
                CMessageBox.Show("会员积分无效");
                return;
            }
            // The minimum applies only when usepointmin is positive. For example, 50 points
            // against a minimum of 100 is refused, while a minimum of 0 skips the check.
            if (this.Member.nowpoint < vipType.usepointmin && vipType.usepointmin > 0)
            {
                CMessageBox.Show("当前会员积分[" + this.Member.nowpoint.ToString("#0.00") + "]\r\n"
                    + "最低抵现积分[" + vipType.usepointmin.ToString("#0.00") + "]\r\n"
                    + "未达到最低抵现积分");
                return;
            }
            // A non-zero usepointlimittype means the bill total (TotalAmount, not the amount still
            // due) must reach usepointlimitamt. For example, a 180 bill against a 200 threshold is
            // refused.
            if (vipType.usepointlimittype != 0 && this.TotalAmount < vipType.usepointlimitamt)
            {
                CMessageBox.Show("此会员分类已启用积分抵现限制\r\n"
                                 + "须消费满[" + vipType.usepointlimitamt.ToString("#0.00") + "]元\r\n"
                                 + "才可使用积分抵现结算");
                return;
            }
            //判断是否已经选择过积分了积分的，不能重复抵现
            decimal rfidsPoint = 0;
            // Existing point-to-cash payment lines on the sale are summed, and any positive sum
            // blocks a second redemption on the same bill.
            if (saleMaster != null && saleMaster.SalePaywayDtos != null)
            {
                rfidsPoint = saleMaster.SalePaywayDtos.Where(i => i.payid == Constants.PAY_POINTTOCASH).Sum(j => j.rramt);
            }
            if (rfidsPoint > 0)
            {
                CMessageBox.Show("已积分抵现，不能重复抵现");
                return;
            }
            #endregion

            // Because any positive sum returned above, the rfidsPoint passed here is zero or less.
            // The dialog receives only the selected lines and the amount still due.
            MemberCreditPointsView memberCreditPointsView = new MemberCreditPointsView(this.Member, RoomDetailsList.Where(i => i.IsSelected).ToObservableCollection(), vipType, this.ReceivableAmount,rfidsPoint);
            memberCreditPointsView.Owner = this.OwnerWindow;
            BaseHelper.WindowTopmoust(memberCreditPointsView);
            bool? isOk = memberCreditPointsView.ShowDialog();
            if (isOk.Value)
            {
                MemberCreditPointsViewModel memberCreditPointsVM = ((MemberCreditPointsViewModel)memberCreditPointsView.DataContext);
                decimal retPointAmt = memberCreditPointsVM.retPointAmt;
                decimal retUsePoint = memberCreditPointsVM.retUsePoint;
                // A confirmed dialog with a zero amount records no payment, but ResetPayway still
                // runs below. A cancelled dialog skips ResetPayway.
                if (retPointAmt > 0)
                {
                    // Points are deducted from the in-memory member only, and the points used are
                    // passed to CreateSalePayWay as text.
                    this.Member.nowpoint -= retUsePoint;
                    CreateOrder(retPointAmt);
                    Log4NetService.NotesToFile("payamt" + retPointAmt.ToString());
                    CreateSalePayWay(retPointAmt, retUsePoint.ToString());
                    Calculate();
                    PayEnd();
                }
                ResetPayway();
            }
        }
        #endregion

        #region 聚客一卡通会员支付
        /// <summary>
        /// 聚客一卡通会员支付
        /// </summary>
        private void JKOneCardPay(string payid)
        {
            Log4NetService.NotesToFile("选择了聚客一卡通支付：" + payid);
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show("请在联网状态下进行操作");
                return;
            }
            // The payid must match an entry in PaymentList, whose name is sent along with the
            // charge. With no match, the selection is cleared through ResetPayway.
            t_bi_paywayDto bi_Payway = PaymentList.FirstOrDefault(i => payid == i.payid);
            if (bi_Payway == null)
            {
                CMessageBox.Show("请选择支付方式");
                ResetPayway();
                return;
            }
            // The dialog only identifies the member. The amount charged is the full
            // ReceivableAmount, with no partial payment.
            PayJKOneCardView view = new PayJKOneCardView(this.ReceivableAmount);
            BaseHelper.WindowTopmoust(view);
            view.Owner = this.OwnerWindow;
            // Cancelling returns before CreateOrder, leaving the bill untouched.
            if (view.ShowDialog() == false)
            {
                return;
            }
            t_vip_infoDto vipInfoDtoFromDao = view.vm.Member;
            // CreateOrder runs before the remote charge. If the charge fails, the method shows the
            // message and records no payment line.
            CreateOrder(ReceivableAmount);
            //支付 money
            BusinessResult businessResult = jKCardMemberBusiness.OneCardMemberPay(vipInfoDtoFromDao.vipid, vipInfoDtoFromDao.vipno, bi_Payway.payid,
                bi_Payway.name, ReceivableAmount, saleMaster.billno);
            if (!businessResult.Success)
            {
                CMessageBox.Show(businessResult.Message);
                return;
            }
            // After a successful charge, the balance is reduced locally and the member is written
            // onto saleMaster, so the sale carries the cardholder's id, name, number and mobile.
            vipInfoDtoFromDao.nowmoney -= ReceivableAmount;
            saleMaster.vipid = vipInfoDtoFromDao.vipid;
            saleMaster.vipname = vipInfoDtoFromDao.name;
            saleMaster.vipno = vipInfoDtoFromDao.vipno;
            saleMaster.vipmobile = vipInfoDtoFromDao.mobile;
            //保存信息到销售付款表
            Log4NetService.NotesToFile("ReceivableAmount" + ReceivableAmount.ToString());
            // The member object is handed to CreateSalePayWay together with the full amount due.
            CreateSalePayWay(ReceivableAmount, "", vipInfoDtoFromDao);
            Calculate();
            PayEnd();
        }

        #endregion
        #region 美团验券(及抖音逻辑)
        /// <summary>
        /// 美团验券
        /// </summary>
        private void MeituanPay()
        {
            #region 获取美团支付方式
            var douyinPay = PaymentList.FirstOrDefault(i => i.payid == Constants.PAY_MeiTuanTuanGou);
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (CommBusiness.TuanGou401Service != 1)
            {
                CMessageBox.Show("服务未开通或已过期，\r\n请联系服务商进行开通。");
                return;
            }

            #endregion
            if (this.ReceivableAmount <= 0)
            {
                CMessageBox.Show(Constants.DueinamtLessZeroCannotFavourable);
                return;
            }

            // This is the same voucher dialog as the other platforms, differing only in
            // EnumTuanGoType.Meituan.
            PayDouYinView payDouYinView = new PayDouYinView(EnumTuanGoType.Meituan, saleMaster, RoomDetailsList, TotalAmount);
            BaseHelper.WindowTopmoust(payDouYinView);
            bool? isOk = payDouYinView.ShowDialog();
            if (isOk.Value)
            {
                DouYinFavourableModel douYinFavourableModel = ((PayDouYinViewModel)payDouYinView.DataContext).douYinFavourableModel;
                decimal allPayAmount = douYinFavourableModel.payamt;
                Log4NetService.NotesToFile("本次团购金额美团：" + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("已团购金额美团：" + this.TuanGouAmount.ToString());
                Log4NetService.NotesToFile("合计购金额美团：" + this.TuanGouAmount.ToString() + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("优惠金额CouponAmount" + this.CouponAmount.ToString());
                CreateOrder(allPayAmount);
                BusinessResult businessResult = apiDouYinPayBusiness.Verify(saleMaster.billno, saleMaster.saleid, douYinFavourableModel);
                if (!businessResult.Success)
                {
                    CMessageBox.Show("美团券核销失败：" + businessResult.Message);
                    Log4NetService.NotesToFile("美团劵核销失败" + businessResult.Message);
                    return;
                }
                // Here the pre-voucher line sum is taken after Verify succeeds. It is still taken
                // before AssessedAmount, so it reflects the old prices.
                decimal oriAmg = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.ActualPrice);
                Log4NetService.NotesToFile("原单金额" + oriAmg.ToString() + "抖音支付金额" + allPayAmount.ToString());
                this.TuanGouAmount = this.TuanGouAmount + allPayAmount;
                // CreateOrder is called a second time here, after redemption and before
                // AssessedAmount. This path does not call UpdateSaleMaster.
                CreateOrder(allPayAmount);
                AssessedAmount(this.TuanGouAmount, douYinFavourableModel.dytype);
                ReceivedAmount += allPayAmount;
                UpdateOrder();
                Log4NetService.NotesToFile("payamt" + allPayAmount.ToString());
                CreateSalePayWay(allPayAmount, payOrderNumber: douYinFavourableModel.order_id);
                Calculate();
                PayEnd();


                Calculate();


            }
        }
        #endregion

        #region 快手验券(及抖音逻辑)
        /// <summary>
        /// 快手验券
        /// </summary>
        private void KuaiShouPay()
        {
            #region 获取快手支付方式
            var douyinPay = PaymentList.FirstOrDefault(i => i.payid == Constants.PAY_KuaiShou);
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (CommBusiness.TuanGou401Service != 1)
            {
                CMessageBox.Show("服务未开通或已过期，\r\n请联系服务商进行开通。");
                return;
            }

            #endregion
            if (this.ReceivableAmount <= 0)
            {
                CMessageBox.Show(Constants.DueinamtLessZeroCannotFavourable);
                return;
            }

            // This follows DouYinPay step for step with EnumTuanGoType.KuaiShou, except that it
            // never calls UpdateSaleMaster after the payment line is written.
            PayDouYinView payDouYinView = new PayDouYinView(EnumTuanGoType.KuaiShou, saleMaster, RoomDetailsList, TotalAmount);
            BaseHelper.WindowTopmoust(payDouYinView);
            bool? isOk = payDouYinView.ShowDialog();
            if (isOk.Value)
            {
                DouYinFavourableModel douYinFavourableModel = ((PayDouYinViewModel)payDouYinView.DataContext).douYinFavourableModel;
                decimal allPayAmount = douYinFavourableModel.payamt;
                Log4NetService.NotesToFile("本次团购金额快手：" + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("已团购金额快手：" + this.TuanGouAmount.ToString());
                Log4NetService.NotesToFile("合计购金额快手：" + this.TuanGouAmount.ToString() + douYinFavourableModel.payamt.ToString());
                Log4NetService.NotesToFile("优惠金额CouponAmount" + this.CouponAmount.ToString());
                decimal oriAmg = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.ActualPrice);
                Log4NetService.NotesToFile("原单金额" + oriAmg.ToString() + "抖音支付金额" + allPayAmount.ToString());
                CreateOrder(allPayAmount);
                BusinessResult businessResult = apiDouYinPayBusiness.Verify(saleMaster.billno, saleMaster.saleid, douYinFavourableModel);
                if (!businessResult.Success)
                {
                    CMessageBox.Show("快手券核销失败：" + businessResult.Message);
                    Log4NetService.NotesToFile("快手劵核销失败" + businessResult.Message);
                    return;
                }
                // The cumulative total, not only this voucher, is reapportioned over the lines.
                this.TuanGouAmount = this.TuanGouAmount + allPayAmount;
                AssessedAmount(this.TuanGouAmount, douYinFavourableModel.dytype);
                ReceivedAmount += allPayAmount;
                UpdateOrder();
                Log4NetService.NotesToFile("payamt" + allPayAmount.ToString());
                CreateSalePayWay(allPayAmount, payOrderNumber: douYinFavourableModel.order_id);
                Calculate();
                PayEnd();


                Calculate();


            }
        }
        #endregion

        /// <summary>
        /// 团购金额核算
        /// </summary>
        public void AssessedAmount(decimal tgAmg, int type)
        {
            // rat is the factor applied to each qualifying line. It comes from tgAmg1 divided by
            // oriAmg, rounded to 6 places.
            decimal rat = 1;
            decimal oriAmg = 0;
            decimal tgAmg1 = 0;
            // Type 2 treats tgAmg as a discount: the target is what remains of the selected lines'
            // Count × SellPrice after subtracting it. For example, 100 − 30 gives 70 and rat 0.7.
            // Any other type treats tgAmg as the price paid and spreads it only over selected
            // lines that hold a verify_token.
            if (type == 2)
            {
                oriAmg = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.Count * i.SellPrice);
                tgAmg1 = oriAmg - tgAmg;
            }
            else
            {
                oriAmg = RoomDetailsList.Where(i => !string.IsNullOrWhiteSpace(i.verify_token) && i.IsSelected).Sum(i => i.Count * i.SellPrice);
                tgAmg1 = tgAmg;
            }

            var aa1 = RoomDetailsList.Sum(c => c.OriginalPrice);
            rat = Math.Round(tgAmg1 / oriAmg, 6);
            foreach (var item in RoomDetailsList)
            {
                if (!string.IsNullOrWhiteSpace(item.verify_token) && type != 2)
                {
                    item.OriginalPrice = item.Count * item.SellPrice;
                    decimal p = Math.Round((item.OriginalPrice * rat), 2);
                    // A Count of 0 throws DivideByZeroException here and in the type 2 branch.
                    item.Price = Math.Round(p / item.Count, 6);
                    item.ActualPrice = item.Price * item.Count;
                    item.OriginalPrice = item.Price * item.Count;
                }
                else if (type == 2)
                {
                    // Type 2 touches every line, selected or not. It scales OriginalPrice rather
                    // than Count × SellPrice and overwrites SellPrice, so a repeat call starts
                    // from the reduced prices. For example, OriginalPrice 100, Count 4 and rat 0.7
                    // give SellPrice 17.5 and ActualPrice 70.
                    decimal p = Math.Round((item.OriginalPrice * rat), 2);
                    item.SellPrice = Math.Round(p / item.Count, 6);
                    item.ActualPrice = item.SellPrice * item.Count;
                }
            }


            // Totals are recomputed from the rewritten line prices before returning. The voucher
            // callers then save those prices through UpdateOrder.
            Calculate();
        }
    }
}
