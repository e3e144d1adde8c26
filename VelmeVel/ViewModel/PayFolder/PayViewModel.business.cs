/*
 * Runs the checkout for rooms or hand cards. The constructors copy the ticked, unpaid detail rows
 * into RoomDetailsList, and Calculate turns those rows into ReceivableAmount after taking off
 * rounding, count-card, coupon, gift-certificate and reduction amounts. Each payment path builds
 * saleMaster through CreateOrder, records a payway row through CreateSalePayWay and hands over to
 * PayEnd. PayEnd saves only once the recorded amounts cover the sale, and then
 * ActionUpLoadOrderCommand uploads, prints and closes. saleMaster, calingAmountSalePaywayList,
 * MaLingAmount, CardNumList and Member are shared state that many handlers reset or rebuild, so
 * Calculate is rerun after each change. Cancelling refunds the payway rows that the server
 * confirmed.
 */
using VelmeVel.View.PayFolder;
using VelmeVel.UI;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModel.Promotion;
using VelmeVel.ViewModelHelper;
using VelmeVel.CommControls.CMessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using Newtonsoft.Json;
using Models.WebApiDto;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using VelmeVel.View.MemberManageFolder;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        /// <summary>
        /// One instance of each business and API service is created with the view model and used by
        /// every handler below. Calls through apiMemberBusiness, apiPromotionBusiness and
        /// apiHandCardBusiness return a BusunessResult whose Success, Message and Data the callers
        /// inspect. orderBusiness.UpLoadSaleInfo returns a plain bool instead.
        /// </summary>
        IPayBusiness payBusiness = new PayBusiness();
        IDiscountBusiness discountBusiness = new DiscountBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IApiOrderBusiness orderBusiness = new ApiOrderBusiness();
        IHandBusiness handBusiness = new HandBusiness();
        IShortCutKeyBusiness keyBusiness = new ShortCutKeyBusiness();
        IApiPromotionBusiness apiPromotionBusiness = new ApiPromotionBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        #region 加钟
        /// <summary>
        /// Opens checkout for one room. Only rows that are selected and unpaid (PayStatus 0) are
        /// taken, and in hand-card mode ("1") each distinct hand card is listed once.
        /// </summary>
        public PayViewModel(t_vip_infoDto vipinfo, t_room_infoDto roomInfo, Func<string, int, t_room_infoDto> getRoomInfoAction)
        {
            // Member is set before any pricing, so Load and the lookups that follow see the member
            // passed in. It may be null, and the vipno lookup further down can replace it.
            Member = vipinfo;

            // With no room or no detail list, the window opens with no rows. Only the print
            // settings, the lookup delegate and Load are set up.
            if (roomInfo != null && roomInfo.RoomDetailsList != null)
            {
                RoomList.Add(roomInfo);
                // Only rows the operator ticked that are still unpaid reach checkout, and each one
                // goes through DeepClone before it is listed. The logged order amount is the sum
                // of their ActualPrice.
                RoomDetailsList = roomInfo.RoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0).Select(i => i.DeepClone()).ToObservableCollection();
                Log4NetService.NotesToFile("订单金额:" + RoomDetailsList.Sum(i => i.ActualPrice).ToString());
                // roomDetailsDtos keeps the room's complete detail list, unselected and paid rows
                // included. The two multi-room constructors give it RoomDetailsList instead.
                roomDetailsDtos = roomInfo.RoomDetailsList;

                roominfo = roomInfo;
            
                // Here hand cards are collected only in hand-card mode. The multi-room
                // constructors collect them in either mode.
                if (CommBusiness.OperationMode == "1")
                {
                    foreach (RoomDetailsDto item in RoomDetailsList)
                    {
                        if (!string.IsNullOrWhiteSpace(item.handcardid))
                        {
                            if (item.PayStatus != 1)
                            {
                                // A hand card shared by several rows is listed once, compared by
                                // handcardid, so HandCardList has one entry per card.
                                if (!HandCardList.Any(i => i.handcardid == item.handcardid))
                                {
                                    HandCardList.Add(new t_handcard_infoDto() { handcardid = item.handcardid, handcardno = item.handcardno });
                                }
                            }
                        }

                    }
                }
            }

            // A blank stored setting turns printing on by default.
            string memoryParam = paramBusiness.GetMemoryParameter();
            PrintPT = string.IsNullOrWhiteSpace(memoryParam) ? "1" : memoryParam;

            string shoeParm = paramBusiness.GetShoeParameter();
            ShoePrintPT = string.IsNullOrWhiteSpace(shoeParm) ? "1" : shoeParm;
            // _getRoomInfoAction is the lookup used by the search commands. They call it with a
            // room name and 0, or with a hand-card number and 1, and treat a null result as no
            // match.
            _getRoomInfoAction = getRoomInfoAction;

            // A room already tied to a member loads that member without the accurate-match dialog
            // path.
            if (!string.IsNullOrWhiteSpace(roomInfo?.vipno))
                GetMember(roomInfo.vipno, false, false);


            // Load runs last, after Member may have been replaced from the room's vipno, so its
            // discount check and first Calculate see the final member and rows.
            Load();
        }
        #endregion

        #region 会员进入
        /// <summary>
        /// Opens checkout for several rooms, taking every selected unpaid row from each room's
        /// SourceRoomDetailsList.
        /// </summary>
        public PayViewModel(t_vip_infoDto vipinfo, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> getRoomInfoAction)
        {
            Member = vipinfo;
            if (roomInfolist != null)
            {
                // RoomList takes the caller's collection. Each room's rows below are read from
                // SourceRoomDetailsList, unlike the single-room constructor, which reads
                // RoomDetailsList.
                RoomList = roomInfolist;
                foreach (var y in roomInfolist)
                {
                    // Hand cards are gathered here in either operation mode. A row without a
                    // handcardid is still charged, but it adds no hand-card entry.
                    foreach (var details in y.SourceRoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                    {
                        if (!string.IsNullOrWhiteSpace(details.handcardid))
                        {
                            if (!HandCardList.Any(i => i.handcardid == details.handcardid))
                            {
                                HandCardList.Add(new t_handcard_infoDto() { handcardid = details.handcardid, handcardno = details.handcardno });
                            }
                        }

                        // Rows are added in room order and, within a room, in source-list order,
                        // each through DeepClone.
                        RoomDetailsList.Add(details.DeepClone());
                    }
                }

                roomDetailsDtos = RoomDetailsList;
            }
            // No member is looked up from a room's vipno in this constructor. Member comes only
            // from the vipinfo argument.
            _getRoomInfoAction = getRoomInfoAction;
            string memoryParam = paramBusiness.GetMemoryParameter();
            PrintPT = string.IsNullOrWhiteSpace(memoryParam) ? "1" : memoryParam;

            string shoeParm = paramBusiness.GetShoeParameter();
            ShoePrintPT = string.IsNullOrWhiteSpace(shoeParm) ? "1" : shoeParm;

            Load();
        }
        #endregion

        #region 无会員进入

        /// <summary>
        /// Opens checkout limited to the chosen hand cards. Only selected unpaid rows whose
        /// handcardid appears in selectHandCard.handcardList are taken.
        /// </summary>
        public PayViewModel(t_vip_infoDto vipinfo, t_handcard_infoDto selectHandCard, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> getRoomInfoAction)
        {
            Member = vipinfo;
            if (roomInfolist != null)
            {
                RoomList = roomInfolist;
                foreach (var y in roomInfolist)
                {
                    foreach (var details in y.SourceRoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                    {
                        // A row is taken only when its handcardid appears in the chosen set.
                        // Because the comparison is plain equality, a row with a null handcardid
                        // matches only if the set holds an entry whose handcardid is also null.
                        if (selectHandCard.handcardList.Any(i => i.handcardid == details.handcardid))
                        {
                            // This null check keeps rows without a hand card out of HandCardList
                            // while still charging them when they matched above.
                            if (details.handcardid != null)
                            {
                                if (!HandCardList.Any(i => i.handcardid == details.handcardid))
                                {
                                    HandCardList.Add(new t_handcard_infoDto() { handcardid = details.handcardid, handcardno = details.handcardno });
                                }
                            }

                            RoomDetailsList.Add(details.DeepClone());
                        }
                    }

                }

                roomDetailsDtos = RoomDetailsList;
            }
            _getRoomInfoAction = getRoomInfoAction;
            string memoryParam = paramBusiness.GetMemoryParameter();
            PrintPT = string.IsNullOrWhiteSpace(memoryParam) ? "1" : memoryParam;

            string shoeParm = paramBusiness.GetShoeParameter();
            ShoePrintPT = string.IsNullOrWhiteSpace(shoeParm) ? "1" : shoeParm;
            // As in the multi-room constructor, Member comes only from vipinfo, and Load follows
            // the print settings so its first Calculate runs on the finished row list.
            Load();
        }
        #endregion

        /// <summary>
        /// Shared setup for every constructor. It picks the default payway, loads discount plans,
        /// and applies "no discount" only when no chargeable row is already discounted. After that
        /// it runs the first Calculate.
        /// </summary>
        private void Load()
        {
            Log4NetService.NotesToFile("打开了付款页面");
            // GetPaywayList may return null, and PaymentList is then null too. In that case no
            // default payway is chosen below.
            var tmpPayList = payBusiness.GetPaywayList();
            PaymentList = tmpPayList?.ToObservableCollection();
            if (PaymentList != null && PaymentList.Count > 0)
            {
                //默认快捷键
                List<t_shortcutkeyDto> tmpSCKList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.Global, CommBusiness.SID, false);
                // The global shortcut marked defflag 1 decides the default payway; without one,
                // the first payway is checked.
                var ischeck = tmpSCKList.FirstOrDefault(i => i.defflag == 1);
                if (ischeck != null)
                {
                    // The shortcut names its payway by code, so the match is on code and not
                    // payid. If no payway has that code, nothing is checked by default.
                    var defpay = PaymentList.FirstOrDefault(i => i.code == ischeck.paywaycode);
                    if (defpay != null)
                    {
                        defpay.IsChecked = true;
                    }
                }
                else
                {
                    // This branch is reached only when PaymentList has at least one entry, so the
                    // first payway becomes the default.
                    PaymentList.FirstOrDefault().IsChecked = true;
                }
            }

            // A synthetic first entry with billid "0" is added to the plan list. CreateOrder
            // leaves disid unset for "0", and UpdateOrderDetails puts every chargeable selected
            // row back to SellPrice for it.
            SourceDiscountPackageList = discountBusiness.GetDiscountPackageList();
            SourceDiscountPackageList.Insert(0, new t_discount_masterDto()
            {
                billid = "0",
                name = "不使用折扣"
            });
            DiscountPackageList = SourceDiscountPackageList.ToObservableCollection<object>();

            // When every chargeable row is at 100, this selects "0" and resets prices. Otherwise
            // SelectDiscountBillid stays unset, so the existing per-row discounts are kept.
            if (RoomDetailsList.Where(i => i.Discount != 100
            && !i.IsGiving
            && i.setmealinflag == 0
            ).Count() == 0)
                SelectDiscountBillid = "0";

            // Calculate runs after the optional reset to "0", so the opening totals already
            // reflect it.
            Calculate();

            // OperationMode "0" shows the room list and hides the hand-card list. Any other value
            // shows hand cards instead.
            if (CommBusiness.OperationMode == "0")
            {
                RoomVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
            }
            else
            {
                HandCardVisibility = Visibility.Visible;
                RoomVisibility = Visibility.Collapsed;
            }
        }

        #region 选择支付方式

        /// <summary>
        /// Routes a payway button. Member payways ("02", "10") open the member dialog, "03", "04"
        /// and "13" go to online payment, "07" opens gift certificates, and any other payid just
        /// becomes the checked payway.
        /// </summary>
        private void ActionPayCommand(string payid)
        {
            // After a failed upload the sale already holds payments, so only re-upload is allowed.
            if (CZDDVisibility == Visibility.Visible)
            {
                CMessageBox.Show("订单已经支付，不能选择其他支付方式，请重传订单");
                Log4NetService.NotesToFile("订单已经支付，不能选择其他支付方式，请重传订单" + payid);
                return;
            }
            // The member-card payway is refused while a chosen coupon or gift certificate
            // restricts member payment. Every check mark is cleared, and only payid "01" is
            // checked again.
            if (payid == Constants.PAY_MEMBERCARD && VipRestrictionVipPay)
            {
                foreach (var item in PaymentList)
                {
                    item.IsChecked = false;
                }
                var item1 = PaymentList.FirstOrDefault(i => i.payid == "01");
                item1.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }
            else if (payid == Constants.PAY_MEMBERCARD && GiftCertificateVipPay)
            {
                foreach (var item in PaymentList)
                {
                    item.IsChecked = false;
                }
                var item1 = PaymentList.FirstOrDefault(i => i.payid == "01");
                item1.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }
            // Only the payways listed in the cases open a dialog. The default branch just moves
            // the check mark, and ActionCheckOutCommand takes the amount later.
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
                case "07":
                    GiftcertificatePay();
                    break;
                default:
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

        /// <summary>
        /// Applies a gift certificate as a reduction. Its face value goes into CouponAmount, its
        /// fno is redeemed in PayEnd, and the payway falls back to cash.
        /// </summary>
        private void GiftcertificatePay()
        {
            // The dialog receives the current rows and TotalAmount. A cancelled dialog leaves the
            // certificate fields as they were.
            PayGiftCertificateView view = new PayGiftCertificateView(RoomDetailsList, TotalAmount);
            BaseHelper.WindowTopmoust(view);
            if (view.ShowDialog().Value)
            {
                PayGiftCertificateViewModel vm = view.DataContext as PayGiftCertificateViewModel;
                // A second certificate replaces the first: fno and face value are overwritten, not
                // added. Calculate then includes the face value in CouponAmount.
                GiftCertificateFno = vm.apiGiftCertificateDto.fno;
                GiftCertificateAmt = vm.apiGiftCertificateDto.faceamt;
                Calculate();
                // After the certificate is applied, cash becomes the only checked payway.
                ResetPayway();
            }
        }

        /// <summary>
        /// Pays by member balance or signed bill. The order is created first so the API call has a
        /// bill number. The payment row is recorded only when the server accepts, and the sale is
        /// finished through PayEnd. Every path returns false.
        /// </summary>
        private bool MemberPay(string payid)
        {
            // The refusals before the dialog leave the sale untouched. No order is created until
            // the operator confirms in MemberPayView.
            Log4NetService.NotesToFile("选择了会员支付：" + payid);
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

            // A negative stored balance blocks both member payways, signed bills included.
            if (Member.nowmoney < 0)
            {
                CMessageBox.Show("会员余额异常不能支付");
                return false;
            }

            // On a shortfall the operator may pay what the balance covers. For example, a balance
            // of 60 against 85.50 due charges 60, and the next Calculate leaves 25.50 to pay
            // another way.
            if (payid == Constants.PAY_MEMBERCARD && Member.nowmoney - ReceivableAmount < 0)
            {
                if (CMessageBox.Show("储卡余额：" + Member.nowmoney.ToString() + "," + Constants.NotCanPayByMemberCard, "提示",CMessageBoxButton.YesNO ) != CMessageBoxResult.Yes) return false;
                ReceivableAmount = Member.nowmoney;//会员储值支付，当储值余额 小于 实际需要支付的金额  则剩余的需要支付的金额转为 储值余额
            }

            // Signed bills need the member's writtenflag set and an amount within writtenamt.
            if (payid == Constants.PAY_MEMBERSignBill && Member.writtenflag == 0)
            {
                CMessageBox.Show("当前会员不可签单");
                return false;
            }
            // For example, with writtenamt 500, a signed bill for 520 is refused here, while one
            // for 480 goes on to the dialog.
            if (payid == Constants.PAY_MEMBERSignBill && ReceivableAmount > Member.writtenamt)
            {
                CMessageBox.Show("当前会员可签单金额不足，最大签单金额为" + Member.writtenamt.ToString());
                return false;
            }

            // MemberPayView receives ReceivableAmount, which may have just been lowered to the
            // member's balance.
            Window view = new MemberPayView(Member, this.ReceivableAmount, payid);

            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            if (view.ShowDialog() == true)
            {
                var curPayway = PaymentList.FirstOrDefault(i => i.payid == payid);
                // CreateOrder receives the amount already received, not this payment. This payment
                // is recorded through CreateSalePayWay only after the server accepts it.
                CreateOrder(ReceivedAmount);
                // CreateSalePayWay records whichever payway is checked. This payway must therefore
                // be the checked one, or the row would carry a different payid than the one
                // charged.
                if (PaymentList.FirstOrDefault(i => i.IsChecked && payid == i.payid) == null)
                {
                    CMessageBox.Show("请选择支付方式");
                    return false;
                }


                BusunessResult apiresult = null;
                if (payid == Constants.PAY_MEMBERCARD)
                {

                    apiresult = apiMemberBusiness.Pay(Member.vipid, Member.vipno, curPayway.payid, curPayway.name, ReceivableAmount, saleMaster.billno, Remark);
                    if (apiresult.Success)
                    {
                        // The local balance is lowered so later checks in this session see the new
                        // amount without another lookup.
                        Member.nowmoney -= ReceivableAmount;
                    }
                }
                else if (payid == Constants.PAY_MEMBERSignBill)
                {
                    // The bill is labelled with room names in room mode. In hand-card mode it uses
                    // hand-card numbers, or room names when no row has a hand card.
                    if (CommBusiness.OperationMode == "0")
                    {
                        // Room names are joined with commas. Rows without a roomid add nothing,
                        // and a room with several rows appears once per row.
                        var roomList = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.roomid)).Select(i => i.roomname);
                        string roomnames = string.Join(",", roomList);
                        apiresult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, saleMaster.saleid, saleMaster.billno, roomnames, Remark);
                    }
                    else
                    {
                        // roomNos is a deferred query and is never null. A Count() of 0 means no
                        // row carries a hand card, so room names label the bill instead.
                        var roomNos = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.handcardid)).Select(i => i.handcardno);
                        if (roomNos == null || roomNos.Count() == 0)
                        {
                            var handNos = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.roomid)).Select(i => i.roomname);
                            string handnames = string.Join(",", handNos);
                            apiresult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, saleMaster.saleid, saleMaster.billno, handnames, Remark);
                        }
                        else
                        {
                            var handNos = RoomDetailsList.Where(i => !string.IsNullOrEmpty(i.handcardid)).Select(i => i.handcardno);
                            string handnames = string.Join(",", handNos);
                            apiresult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, ReceivableAmount, saleMaster.saleid, saleMaster.billno, handnames, Remark);
                        }
                    }
                }

                // The payment row is added only after the server confirms. Its onlinepayokflag is
                // what lets a later cancel refund it.
                if (apiresult.Success)
                {
                    // CreateSalePayWay gives member payways onlinepayokflag 1 and records the full
                    // amount as rramt with no change, which makes the row refundable by
                    // cancelMemberOnlinePay.
                    CreateSalePayWay(ReceivableAmount);
                    Calculate();
                    if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                    {
                        // ReceivedAmount is rebuilt from the payway rows, leaving out PAY_DECAMT
                        // and PAY_REMOVEZERO rows. It is then copied into saleMaster.payment
                        // before PayEnd checks coverage.
                        ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT
                        && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                        saleMaster.payment = ReceivedAmount;
                    }
                    // If the recorded rows still fall short of saleMaster.amt, PayEnd does
                    // nothing, and the window stays open for the rest of the payment.
                    PayEnd();
                }
                else
                {
                    CMessageBox.Show(apiresult.Message);
                    return false;
                }
            }
            else
            {
                return false;
            }
            // This is reached only after a confirmed payment. Calculate includes the new payway
            // row, so ReceivableAmount shows what is still due, for example 25.50 after a partial
            // balance payment.
            Calculate();
            return false;

        }

        /// <summary>
        /// Makes cash the only checked payway; it is used after a cancelled or refused non-cash
        /// payment.
        /// </summary>
        void ResetPayway()
        {
            // Checking is by payid against PAY_CASH. If no payway has that id, no payway stays
            // checked.
            foreach (var item in PaymentList)
            {
                if (item.payid == Constants.PAY_CASH)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Online payment. Totals are recalculated first so the amount sent is current. The order
        /// is created before the dialog because OnlinePayView receives saleMaster. A cancelled
        /// dialog returns to cash.
        /// </summary>
        private void ThirdPartyPayment(string payid)
        {
            Calculate();
            // An undefined payment platform is refused before the online check, and cash becomes
            // the checked payway.
            if (CommBusiness.PaymentPlat == EnumPaymentPlatForm.Undefine) { CMessageBox.Show(Constants.PayFlatError); ResetPayway(); return; }

            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show("请在联网状态下进行操作");
                return;
            }

            // When nothing is due, for example because reductions already cover the total, no
            // online payment can be started.
            if (ReceivableAmount <= 0)
            {
                CMessageBox.Show("付款金额为0的不能发起支付");
                ResetPayway();
                return;
            }
            // saleid and billno are fixed at the first CreateOrder call, so a retried online
            // payment keeps the same bill.
            CreateOrder(ReceivedAmount);
            // The payway is found by payid alone. Unlike MemberPay, it does not have to be the
            // checked payway.
            var curPayway = PaymentList.FirstOrDefault(i => payid == i.payid);
            if (curPayway == null)
            {
                CMessageBox.Show("请选择支付方式");
                ResetPayway();
                return;
            }
            Window onlinePayView = new OnlinePayView(curPayway, ReceivableAmount, saleMaster) { Owner = OwnerWindow };
            BaseHelper.WindowTopmoust(onlinePayView);
            if (onlinePayView.ShowDialog() == true)
            {
                // This method records no payway row itself. ReceivedAmount is rebuilt from
                // whatever rows saleMaster holds once the dialog reports success.
                if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                {
                    ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT
                    && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                    saleMaster.payment = ReceivedAmount;
                }
                PayEnd();
            }
            else
            {
                ResetPayway();
            }
            // Calculate runs on both outcomes of the dialog, so the totals include any row the
            // dialog recorded.
            Calculate();

        }

        /// <summary>
        /// Returns the amount to charge with rounding undone when OnlinePayNotRemoveZero is "1":
        /// ReceivableAmount plus MaLingAmount, and the pending rounding rows are cleared. For
        /// example, 85.50 due with 0.50 rounded off gives 86.00. With any other setting,
        /// ReceivableAmount is returned unchanged.
        /// </summary>
        private decimal MOLingCalculate()
        {
            decimal roundamt;

            if (CommBusiness.systemParam.OnlinePayNotRemoveZero == "1")
            {
                roundamt = ReceivableAmount + MaLingAmount;
                if (calingAmountSalePaywayList != null)
                {
                    calingAmountSalePaywayList.Clear();
                }
            }
            else
            {
                roundamt = ReceivableAmount;
            }
            return roundamt;
        }
        #endregion

        #region 关闭页面(返回)

        /// <summary>
        /// Asks for confirmation when the sale already has payment rows, then cancels and refunds.
        /// </summary>
        private void ActionCloseCommand()
        {
            if (saleMaster != null && saleMaster.SalePaywayDtos?.Count(c => c.payid != Constants.PAY_REMOVEZERO || c.payid != Constants.PAY_CASH) > 0)
            {
                if (CMessageBox.Show("已有付款，是否取消结算？\r\n取消后，相关币种金额会原路退回", "", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    return;
            }
            // CancelPayment also runs directly when no sale exists yet, or when the confirmation
            // is not required.
            CancelPayment();
        }

        /// <summary>
        /// Refunds confirmed member and online payments, then restores the list prices that a
        /// discount plan changed before closing. Exceptions are logged and the window stays open.
        /// </summary>
        private void CancelPayment()
        {
            Log4NetService.NotesToFile(saleMaster?.billno + "取消结算");
            try
            {
                // Refunds run first. If one throws, the catch below only logs it, so prices are
                // not restored and the window does not close.
                cancelMemberOnlinePay();
                // An unset plan means no plan was applied, so prices are left alone.
                if (string.IsNullOrWhiteSpace(SelectDiscountBillid))
                {
                    _closeAction();
                    return;
                }
                if (SelectDiscountBillid != "0")
                {
                    // Only selected rows are restored. A row with neither a productId nor a
                    // projectId keeps its current prices.
                    foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
                    {
                        if (!string.IsNullOrWhiteSpace(item.productId))
                        {
                            // OriginalPrice comes from SellPrice and ActualPrice from Price, each
                            // multiplied by Count, and DiscountPrice is the difference between
                            // them.
                            item.ActualPrice = item.Price * item.Count;
                            item.OriginalPrice = item.SellPrice * item.Count;
                            item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                            item.Discount = 100;
                        }
                        else if (!string.IsNullOrWhiteSpace(item.projectId))
                        {

                            item.ActualPrice = item.Count * item.Price;
                            item.OriginalPrice = item.Count * item.SellPrice;
                            item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                            item.Discount = 100;
                        }
                    }

                }
                _closeAction();
            }
            catch(Exception ex)
            {
                Log4NetService.NotesToFile("cancelMemberOnlinePay异常:" + ex.ToString());
            }
        }

        #endregion

        #region 给予优惠
        /// <summary>
        /// Records a fixed reduction. It counts through CreditAmount at once, but its payway row is
        /// added only in PayEnd. Entering it again replaces the earlier amount and does not add to
        /// it.
        /// </summary>
        private void ActionCreditCommand()
        {
            // The dialog is seeded with ReceivableAmount, the amount still due at this moment.
            CreditAmountView creditAmountView = new CreditAmountView(ReceivableAmount);
            creditAmountView.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(creditAmountView);
            if (creditAmountView.ShowDialog() == true)
            {
                CreditAmountViewModel vm = creditAmountView.DataContext as CreditAmountViewModel;
                // The reduction row uses payid "14", with payamt and rramt both set to the entered
                // amount. It has no saleid yet; PayEnd sets it when the row is attached to the
                // sale.
                creditAmountSalePayway = new t_sale_paywayDto()
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = CommBusiness.GetDateTimeNow(),
                    payamt = vm.DCreditAmount,
                    payid = "14",
                    payname = "减免金额",
                    rramt = vm.DCreditAmount,
                    sid = CommBusiness.SID,
                    spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID
                };
                CreditAmount = 0;
                CreditAmount = vm.DCreditAmount;
                // CouponAmount is rebuilt from its parts, CreditAmount included, as Calculate
                // does.
                CouponAmount = MaLingAmount + CardAmount + VipMemberCouponsAmt + GiftCertificateAmt + CreditAmount;
                if (saleMaster != null && saleMaster.SalePaywayDtos != null)
                {
                    ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT
                    && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);
                }
                // For example, TotalAmount 200, DiscountAmount 20, nothing received and
                // CouponAmount 10 give 170.00, which PaymentAmount shows with two decimals.
                ReceivableAmount = Math.Round(TotalAmount - DiscountAmount - ReceivedAmount - CouponAmount, 2);
                PaymentAmount = ReceivableAmount.ToString("#0.00");
            }
        }
        #endregion

        #region 抹零
        /// <summary>
        /// Manual rounding needs the POSMLL permission or approval in the UserAuth dialog. Each
        /// confirmation adds one rounding row and adds its amount to MaLingAmount.
        /// </summary>
        private void ActionMaLingCommand()
        {
            // Without the POSMLL permission, the UserAuth check runs. Only an explicit false
            // result stops the rounding.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.POSMLL))
            {
                UserAuth ua = new UserAuth(EnumPermission.POSMLL);
                bool? result = ua.ShowDialog();
                if (result == false)
                {
                    return;
                }
            }
            // Both arguments are the current amount due. The dialog returns the new amount and the
            // removed part as text, and decimal.Parse throws if that text is not a number.
            PayMaLingView payMaLingView = new PayMaLingView(ReceivableAmount, ReceivableAmount);

            payMaLingView.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(payMaLingView);
            if (payMaLingView.ShowDialog() == true)
            {
                PayMaLingViewModel vm = payMaLingView.DataContext as PayMaLingViewModel;
                ReceivableAmount = decimal.Parse(vm.ReceivableAmount);
                PaymentAmount = ReceivableAmount.ToString("#0.00");
                // Manual rounding adds up. For example, two confirmations of 0.30 and 0.20 raise
                // MaLingAmount by 0.50 in total and add one "05" row each.
                MaLingAmount += decimal.Parse(vm.RemoveZeroText);
                if (calingAmountSalePaywayList == null)
                {
                    calingAmountSalePaywayList = new List<t_sale_paywayDto>();
                }
                t_sale_paywayDto _salePaywayDto = new t_sale_paywayDto()
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = CommBusiness.GetDateTimeNow(),
                    payamt = decimal.Parse(vm.RemoveZeroText),
                    payid = "05",
                    payname = "抹零",
                    rramt = decimal.Parse(vm.RemoveZeroText),
                    sid = CommBusiness.SID,
                    spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID
                };
                calingAmountSalePaywayList.Add(_salePaywayDto);
            }
            // The list now holds rows, so Calculate does not add another automatic rounding row on
            // top of the manual one.
            Calculate();
        }
        #endregion

        #region 删除房间
        /// <summary>
        /// Drops a room and all its rows. Rounding rows are discarded so Calculate can round the
        /// new total from scratch.
        /// </summary>
        private void ActionDeleteCommand(string roomid)
        {
            // If no room has that id, null is passed to Remove, and nothing is removed.
            RoomList.Remove(RoomList.FirstOrDefault(i => i.roomid == roomid));
            // The loop runs backwards so that removing a row does not shift the rows still to be
            // checked.
            for (int i = RoomDetailsList.Count - 1; i >= 0; i--)
            {
                if (RoomDetailsList[i].roomid == roomid)
                {
                    RoomDetailsList.Remove(RoomDetailsList[i]);
                }
            }
            // Rounding rows and MaLingAmount are cleared together, so Calculate creates a fresh
            // automatic row for the new total when one is needed. Hand cards on the removed rows
            // stay in HandCardList.
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
        }
        #endregion

        #region 删除手牌
        /// <summary>
        /// Hand-card counterpart of ActionDeleteCommand. It removes the card from HandCardList and
        /// every row carrying that handcardid, clears rounding and recalculates. RoomList is not
        /// changed.
        /// </summary>
        private void ActionDeleteHandCardCommand(string handcardid)
        {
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
        #endregion

        #region 查询
        /// <summary>
        /// Adds another room by name. A name already in the list is ignored. Unpaid rows are added
        /// whether or not they are selected.
        /// </summary>
        private void ActionSearchCommand()
        {
            if (string.IsNullOrWhiteSpace(RoomName))
            {
                CMessageBox.Show("请输入房间号");
                return;
            }

            // A room already listed is matched by name. The input is cleared, and nothing is added
            // or recalculated.
            if (RoomList.Any(i => i.name == RoomName))
            {
                RoomName = "";
                return;
            }

            // Mode 0 asks the lookup for a room by name. A null result clears the input without a
            // message.
            t_room_infoDto room = _getRoomInfoAction(RoomName, 0);
            if (room == null)
            {
                RoomName = "";
                return;
            }
            // The room is listed even when it has no detail rows. It then adds nothing to pay.
            RoomList.Add(room);
            if (room.SourceRoomDetailsList == null)
                return;

            foreach (var item in room.SourceRoomDetailsList.Where(i => i.PayStatus == 0))
            {
                RoomDetailsList.Add(item.DeepClone());
            }

            // A member's count cards are applied again so the new rows can use remaining counts.
            if (CardNumList != null && CardNumList.Count > 0)
            {
                MemberCardNumSales();
            }

            // Rounding is reset because the total changed. Calculate rebuilds the automatic row
            // for the new total.
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
            RoomName = "";

        }

        /// <summary>
        /// 手牌查询
        /// </summary>
        private void ActionSearchHandCardCommand()
        {
            if (string.IsNullOrWhiteSpace(HandCardNo))
            {
                CMessageBox.Show("请输入手牌号");
                return;
            }

            // The duplicate check compares the typed text with handcardno. A card already listed
            // is cleared from the input and skipped.
            if (HandCardList.Any(i => i.handcardno == HandCardNo))
            {
                HandCardNo = "";
                return;
            }

            // If the local lookup fails, the card is searched on the server. Only a single match
            // is loaded; several matches leave room null and end in "not found".
            t_room_infoDto room = _getRoomInfoAction(HandCardNo, 1);


            if (room == null)
            {
                // The server search passes only the card number and leaves the other three filters
                // empty.
                BusunessResult result = apiHandCardBusiness.GetHandcardList("", "", "", HandCardNo);
                if (result.Success)
                {
                    List<GetHandCardListDto> list = result.Data as List<GetHandCardListDto>;
                    if (list != null)
                    {
                        // The result is mapped to local hand-card objects. The single match's own
                        // handcardno, not the typed text, then goes to the local lookup in mode 1.
                        List<t_handcard_infoDto> handList = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(list);
                        if (handList.Count == 1)
                            room = _getRoomInfoAction(handList.FirstOrDefault().handcardno, 1);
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

            // Both lookup paths can end here with nothing found. HandCardNo is kept in this case,
            // while the earlier failures clear it.
            if (room == null)
            {
                CMessageBox.Show("查询不到手牌信息");
                return;
            }
            // The whole room is added to RoomList, even though only one card's rows are taken
            // below.
            RoomList.Add(room);

            // The first row identifies the hand card, and only that card's unpaid rows are added.
            RoomDetailsDto roomDetails = room.SourceRoomDetailsList?.FirstOrDefault();

            if (roomDetails != null)
            {
                // This add has no duplicate check beyond the typed-number test above.
                HandCardList.Add(new t_handcard_infoDto()
                {
                    handcardid = roomDetails.handcardid,
                    handcardno = roomDetails.handcardno
                });
            }

            if (room.SourceRoomDetailsList == null)
                return;

            // Rows are matched on the first row's handcardid. If that id is null, only rows whose
            // handcardid is also null are taken.
            foreach (var item in room.SourceRoomDetailsList.Where(i => i.PayStatus == 0 && i.handcardid == roomDetails.handcardid))
            {
                RoomDetailsList.Add(item.DeepClone());
            }
            if (CardNumList != null && CardNumList.Count > 0)
            {
                MemberCardNumSales();
            }
            calingAmountSalePaywayList = null;
            MaLingAmount = 0;
            Calculate();
            HandCardNo = "";
        }
        #endregion

        #region 计算
        /// <summary>
        /// Recomputes every total. It expects PaymentList to hold a checked payway.
        /// </summary>
        public void Calculate()
        {
            // Count includes gifts and set-meal rows, but the money totals below do not.
            Count = RoomDetailsList.Where(i => i.IsSelected).Count();

            ActualPrice = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0).Sum(i => i.ActualPrice);

            // TotalAmount sums OriginalPrice, ActualPrice the charged amount, and DiscountAmount
            // the gap between them. All three cover only selected rows that are not gifts and have
            // setmealinflag 0.
            TotalAmount = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0).Sum(i => i.OriginalPrice);

            DiscountAmount = RoomDetailsList.Where(i => i.IsSelected && !i.IsGiving && i.setmealinflag == 0).Sum(i => i.DiscountPrice);

            // Count-card rows are still counted in TotalAmount through OriginalPrice and are taken
            // back out here as a reduction.
            CardAmount = RoomDetailsList.Where(i => i.IsSelected && i.paytype == 3).Sum(i => i.OriginalPrice);

            // selectPayway is the first checked payway. With none checked it is null, and the
            // automatic rounding branch below is taken.
            t_bi_paywayDto selectPayway = PaymentList.FirstOrDefault(i => i.IsChecked);

            // When rounding is switched off for member and online payways and one of them is
            // checked, the pending rounding rows are dropped. Their amounts come off MaLingAmount,
            // and so does the automatic amount for the current ActualPrice.
            if (CommBusiness.systemParam.OnlinePayNotRemoveZero == "1" && (selectPayway?.payid == Constants.PAY_MEMBERCARD || selectPayway?.payid == Constants.PAY_WECHAT
                || selectPayway?.payid == Constants.PAY_ALIPAY || selectPayway?.payid == Constants.PAY_MEMBERSignBill))
            {
                // noRemoveZeroAmount is the rounding that AmountHandle gives for the current
                // ActualPrice.
                decimal noRemoveZeroAmount = AmountHandleBusiness.AmountHandle(ActualPrice);
                if (calingAmountSalePaywayList != null)
                {
                    MaLingAmount = calingAmountSalePaywayList.Sum(i => i.payamt);
                    MaLingAmount -= noRemoveZeroAmount;
                    calingAmountSalePaywayList.Clear();
                }
            }
            else
            {
                // When AmountHandle returns 0 for ActualPrice, no automatic row is added, and
                // MaLingAmount keeps any manual amount.
                decimal removeZeroAmount = AmountHandleBusiness.AmountHandle(ActualPrice);
                if (removeZeroAmount != 0)
                {
                    // The automatic rounding row is created only while no rounding row is pending,
                    // so repeated Calculate calls do not add it twice.
                    if (calingAmountSalePaywayList == null || calingAmountSalePaywayList.Count == 0)
                    {
                        calingAmountSalePaywayList = new List<t_sale_paywayDto>();
                        t_sale_paywayDto _salePaywayDto = new t_sale_paywayDto()
                        {
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.systemParam.SysUserModel.name,
                            createtime = CommBusiness.GetDateTimeNow(),
                            payamt = removeZeroAmount,
                            payid = "05",
                            payname = "抹零",
                            rramt = removeZeroAmount,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID
                        };
                        MaLingAmount = MaLingAmount + removeZeroAmount;
                        calingAmountSalePaywayList.Add(_salePaywayDto);
                    }
                }
            }
            // CouponAmount gathers every reduction that is not a discount: rounding, count-card
            // value, member coupon, gift certificate and the fixed reduction.
            CouponAmount = MaLingAmount + CardAmount + VipMemberCouponsAmt + GiftCertificateAmt + CreditAmount;
            if (saleMaster != null && saleMaster.SalePaywayDtos != null)
            {
                // ReceivedAmount is taken from recorded payway rows only once an order exists.
                // Before that it keeps the value the caller last set.
                ReceivedAmount = saleMaster.SalePaywayDtos.Where(i => i.payid != Constants.PAY_DECAMT
                && i.payid != Constants.PAY_REMOVEZERO).Sum(i => i.payamt);

            }

            // For example, TotalAmount 300, CouponAmount 20.50, DiscountAmount 30 and
            // ReceivedAmount 100 give 149.50. A negative result becomes 0.
            ReceivableAmount = Math.Round(TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount, 2) < 0 ? 0 : Math.Round(TotalAmount - CouponAmount - DiscountAmount - ReceivedAmount, 2);
            // PaymentAmount is the text that ActionCheckOutCommand later parses. After Calculate
            // it always carries two decimals, for example "149.50".
            PaymentAmount = ReceivableAmount.ToString("#0.00");
        }
        #endregion

        #region 选择折扣方案
        /// <summary>
        /// Re-prices the selected rows for a discount plan and then recalculates. Gifts and
        /// set-meal rows are never touched. Rows priced below the cashier's minimum discount reset
        /// everything to "no discount".
        /// </summary>
        private void UpdateOrderDetails(string discountbillid)
        {
            if (RoomDetailsList == null || RoomDetailsList.Count() == 0)
            {
                return;
            }
            // The plan applies to selected rows only. With none selected, the operator is told and
            // no price changes.
            if (!RoomDetailsList.Where(i => i.IsSelected).Any())
            {
                CMessageBox.Show("请先选择要折扣的订单信息");
                return;
            }
            t_discount_masterDto discountPackage = discountBusiness.GetDiscountPackageByBillId(discountbillid);

            // An unknown plan restores list price plus memoaddprice at Discount 100.
            if (discountPackage == null)
            {
                foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
                {
                    item.ActualPrice = item.Count * item.SellPrice + item.memoaddprice;
                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                    item.Discount = 100;
                    item.Price = item.SellPrice;
                }
                Calculate();
                return;
            }
            Log4NetService.NotesToFile("选择了折扣方案:" + discountPackage?.name);
            Log4NetService.NotesToFile("折扣详情:" + JsonConvert.SerializeObject(discountPackage));
            Log4NetService.NotesToFile("折扣前信息" + JsonConvert.SerializeObject(RoomDetailsList.Where(i => i.IsSelected)));
            // The minimum-discount check sits inside this loop. A failing row stops pricing at
            // that row, and ResetDiscount is called before the method returns.
            foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
            {
                // Gifts and rows with setmealinflag 1 keep their prices whatever plan is chosen.
                if (!item.IsGiving && item.setmealinflag != 1)
                {
                    if (discountbillid != "0")
                    {
                        if (!string.IsNullOrWhiteSpace(item.productId))
                        {
                            var productInfo = discountPackage?.discountdetailproductList?.FirstOrDefault(i => i.productid == item.productId);
                            // Products not in the plan, or flagged dscflag 0, keep list price.
                            if (productInfo == null || item.dscflag == 0)
                            {
                                item.ActualPrice = item.Count * item.SellPrice;
                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                item.Discount = 100;
                                item.Price = item.SellPrice;
                            }
                            else
                            {
                                if (item.OriginalPrice == 0)
                                {
                                    item.ActualPrice = productInfo.price * item.Count;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    item.Discount = 0;
                                    item.Price = productInfo.price;
                                }
                                else
                                {
                                    item.ActualPrice = productInfo.price * item.Count;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    // Discount is a percentage of the original amount. For
                                    // example, 80 charged on 100 original gives 80. A zero
                                    // original is shown as 0 instead.
                                    item.Discount = item.ActualPrice / item.OriginalPrice * 100;
                                    item.Price = productInfo.price;
                                }
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(item.projectId))
                        {
                            var projectInfo = discountPackage?.discountdetailprojectList?.FirstOrDefault(i => i.projectid == item.projectId);
                            if (projectInfo == null)
                            {
                                item.ActualPrice = item.Count * item.SellPrice;
                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                item.Discount = 100;
                                item.Price = item.SellPrice;
                            }
                            else
                            {
                                decimal price = 0;
                                // ctype decides which plan price column applies to the row:
                                // lprice, xprice, dprice, cprice and jprice answer to ctype "1" to
                                // "5".
                                switch (item.ctype)
                                {
                                    case "1": //特惠价
                                        price = projectInfo.lprice;
                                        break;
                                    case "2": //时价
                                        price = projectInfo.xprice;
                                        break;
                                    case "3": //点数价
                                        price = projectInfo.dprice;
                                        break;
                                    case "4": //抄牌钟价
                                        price = projectInfo.cprice;
                                        break;
                                    case "5": //轮牌钟价
                                        price = projectInfo.jprice;
                                        break;
                                }
                                // A plan price replaces count-card use, so the row goes back to
                                // paytype 0 and is charged again.
                                if (item.paytype == 3)
                                {
                                    item.paytype = 0;
                                }
                                // ActualPrice is the chosen price times Count. DiscountPrice is
                                // still measured against OriginalPrice, so the saving is counted
                                // from the original amount.
                                item.ActualPrice = price * item.Count;
                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                // For example, a plan price of 68 on a sell price of 80 gives a
                                // discount of 85.
                                item.Discount = item.SellPrice == 0 ? 0 : price / item.SellPrice * 100;
                                item.Price = price;

                            }
                        }

                        // Without a member, any row below the cashier's minimum discount cancels
                        // the whole plan. With a member, it is allowed only when the plan is the
                        // member type's own discount plan.
                        if (item.Discount < CommBusiness.systemParam.SysUserModel.dsc && Member == null)
                        {
                            CMessageBox.Show("当前收银员最低折扣" + CommBusiness.systemParam.SysUserModel.dsc + "%,请到后台设置商品折扣");
                            ResetDiscount();
                            return;
                        }
                        else if (item.Discount < CommBusiness.systemParam.SysUserModel.dsc && Member != null)
                        {
                            // The member type is looked up for each failing row. The row passes
                            // only when this plan is that type's discounttypeid.
                            var memberType = memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                            if (memberType == null || memberType.discounttypeid != discountbillid)
                            {
                                CMessageBox.Show("当前收银员最低折扣" + CommBusiness.systemParam.SysUserModel.dsc + "%,请到后台设置商品折扣");
                                ResetDiscount();
                                return;
                            }
                        }

                    }
                    else
                    {
                        // For billid "0", every chargeable selected row returns to SellPrice at
                        // Discount 100. Unlike the unknown-plan branch above, memoaddprice is not
                        // added.
                        item.ActualPrice = item.Count * item.SellPrice;
                        item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                        item.Discount = 100;
                        item.Price = item.SellPrice;
                    }
                }
            }
            // This DiscountAmount spans all selected rows, gifts included. Calculate below sets it
            // again over chargeable rows only, and that is the value that stays.
            DiscountAmount = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.DiscountPrice);
            Log4NetService.NotesToFile("折扣后信息" + JsonConvert.SerializeObject(RoomDetailsList.Where(i => i.IsSelected)));
            Calculate();
        }

        /// <summary>
        /// Reloads the plans and selects "0". Through the SelectDiscountBillid setter this
        /// re-enters UpdateOrderDetails and returns every selected row to list price.
        /// </summary>
        private void ResetDiscount()
        {
            SourceDiscountPackageList = discountBusiness.GetDiscountPackageList();
            SourceDiscountPackageList.Insert(0, new t_discount_masterDto()
            {
                billid = "0",
                name = "不使用折扣"
            });
            DiscountPackageList = SourceDiscountPackageList.ToObservableCollection<object>();
            SelectDiscountBillid = "0";
        }
        #endregion

        #region 会员操作
        /// <summary>
        /// Opens the member card-opening dialog with no member, online only. Its result is not read
        /// back, so Member is not changed here.
        /// </summary>
        private void ActionMemberOperCardCommand()
        {
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            Window view = new MamberOpenCardView(null);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
        }

        /// <summary>
        /// Recharges the current member, online only. On a true dialog result, Member is replaced
        /// by the member the dialog returns.
        /// </summary>
        private void ActionMemberRechargeCommand()
        {
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            MemberRechargeView view = new MemberRechargeView(Member);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            if (view.ShowDialog() == true)
            {
                VelmeVel.ViewModel.MemberManageFolder.MemberRechargeViewModel vm = view.DataContext as VelmeVel.ViewModel.MemberManageFolder.MemberRechargeViewModel;
                // The recharge dialog returns a member without the type name, so the current name
                // is carried over.
                var curPayway = Member.typename;
                Member = vm.CurrentMember;
                Member.typename = curPayway;
            }
        }
        #endregion

        #region 客显

        /// <summary>
        /// Saves the receipt switch so that the next PayViewModel reads it back through
        /// GetMemoryParameter.
        /// </summary>
        private void ActionPrintClickCommand()
        {
            paramBusiness.UpdateMemoryParameter(PrintPT);
        }
        /// <summary>
        /// Saves the shoe-slip switch so that the next PayViewModel reads it back through
        /// GetShoeParameter.
        /// </summary>
        private void ActionShoePrintClickCommand()
        {
            paramBusiness.UpdateShoeParameter(ShoePrintPT);
        }
        #endregion

        #region 预印结单

        /// <summary>
        /// Prints a pre-settlement slip. It first creates or refreshes the order so the slip has a
        /// bill number and lines, and reloads the member balance so the slip shows it.
        /// </summary>
        private void ActionPrePrintCommand()
        {
            if (RoomDetailsList == null || RoomDetailsList.Count == 0)
            {
                CMessageBox.Show("当前没有可预打印的信息");
                return;
            }

            // CreateOrder here also fixes saleid and billno, so a later payment uses the same bill
            // number printed on the slip.
            CreateOrder(ReceivedAmount);
            t_vip_infoDto member_Info = new t_vip_infoDto();
            if (Member != null)
            {
                // The balance is copied into Member. If the query returns nothing, Member keeps
                // its old balance.
                member_Info = memberBusiness.QueryPrnVIPByID(Member.vipid);
                if (member_Info != null)
                {
                    Member.nowmoney = member_Info.nowmoney;
                }
            }

            PrnSendModelDto prnSendModel = new PrnSendModelDto();
            // One copy is printed, marked as a pre-print and not as a reprint.
            prnSendModel.PrnTicketNums = 1;
            prnSendModel.TicketRePrint = false;
            prnSendModel.TicketPrePrint = true;
            if (member_Info != null)
                member_Info.CardNumList = CardNumList?.ToList();
            prnModelBusiness.PrnTickInfoThread(saleMaster, CardNumList?.ToList(), Member, CommBusiness.sysPrnParam, prnSendModel);
        }
        #endregion

        #region　手牌绑定验证
        /// <summary>
        /// Clears each hand card through the lock reader before checkout. For every card not yet in
        /// AllClearCardList, it keeps prompting until the card is read and cleared or the operator
        /// chooses to settle anyway. It returns true on every path.
        /// </summary>
        bool bCanPay(List<string> TmpSaleHandcardDtos)
        {
            bool bhaspay = true;
            bool bexit = true;
            try
            {
                // All card clearing is skipped when HandKey is 0 or less, and the method then
                // returns true.
                if (CommBusiness.HandKey > 0)
                {
                    //有手牌项目
                    if (TmpSaleHandcardDtos != null && TmpSaleHandcardDtos.Count() > 0)
                    {
                        List<t_handcard_infoDto> TmpHandCard = handBusiness.GetHandList();
                        // With bAutoRegAndSettle "1", cards cleared earlier are moved from
                        // HasClearCardList into AllClearCardList and the first list is emptied, so
                        // they are not asked for again.
                        if (CommBusiness.systemParam.bAutoRegAndSettle == "1")
                        {//把已经消卡的手牌号拷贝到所有已清列表
                            if (CommBusiness.HasClearCardList != null)
                            {
                                foreach (var item in CommBusiness.HasClearCardList)
                                {
                                    CommBusiness.AllClearCardList.Add(item);
                                }
                                CommBusiness.HasClearCardList.Clear();
                            }
                        }

                        // The list may repeat a card number. Once the first copy is cleared it is
                        // in AllClearCardList, so later copies are skipped.
                        foreach (var item in TmpSaleHandcardDtos)
                        {
                            if (CommBusiness.AllClearCardList.IndexOf(item) < 0)
                            {
                                bexit = true;
                                // The loop ends only when the card is recorded as cleared. Every
                                // No answer below repeats the prompt to place the card.
                                while (bexit)
                                {
                                    //提示放入手牌
                                    CMessageBox.Show("请放入" + item + "的手牌！");
                                    //读卡
                                    IntPtr inPtr;
                                    string stmpcardno;
                                    inPtr = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
                                    // ReadLock returns a pointer to an ANSI string holding the
                                    // card number, or an empty value when nothing was read.
                                    stmpcardno = Marshal.PtrToStringAnsi(inPtr);
                                    Log4NetService.NotesToFile("读到的卡号：" + stmpcardno);
                                    // An empty read skips the match test and goes straight to the
                                    // read-failure prompt. Yes records the card as cleared without
                                    // clearing it.
                                    if (!string.IsNullOrWhiteSpace(stmpcardno))
                                    {
                                        // A reader value may match either the card's serial
                                        // (snnum) or its printed number.
                                        var _Curhanflag = (TmpHandCard.FirstOrDefault(i => i.snnum == stmpcardno || i.handcardno == stmpcardno));
                                        // The reader value must resolve to the card expected for
                                        // this entry. A value that matches no known card is
                                        // treated as the wrong card.
                                        if (_Curhanflag?.handcardno == item)
                                        {//如果卡相符则打开写卡锁
                                            // ClearLock reports a clearing failure with any result
                                            // other than 0, and the operator then decides whether
                                            // to settle anyway.
                                            if (DelphiCallDll.ClearLock(CommBusiness.HandLockBand, item) != 0)
                                            {//销卡失败
                                                // A refused prompt continues the while loop, so the
                                                // operator is asked to place the card again.
                                                if (CMessageBox.ShowAnswer("销卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                                                    continue;
                                            }
                                            CommBusiness.AllClearCardList.Add(item);//添加进已清手牌列表
                                            bexit = false;
                                            break;
                                        }
                                        //提示此卡不是当前的手牌
                                        if (CMessageBox.ShowAnswer("此卡不是" + item + "的手牌卡，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) != CMessageBoxResult.Yes)
                                            continue;
                                        CommBusiness.AllClearCardList.Add(item);//添加进已清手牌列表
                                        bexit = false;
                                        break;
                                    }
                                    //提示读卡失败，是否继续结算?
                                    if (CMessageBox.ShowAnswer("读卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) == CMessageBoxResult.Yes)
                                    {
                                        CommBusiness.AllClearCardList.Add(item);//添加进已清手牌列表
                                        bexit = false;
                                    }
                                }
                            }
                        }
                        return bhaspay;
                    }
                    else
                    {
                        bhaspay = true;
                    }
                }
            }
            catch
            {
                // Any exception, including one from the reader calls, is swallowed, and checkout
                // goes on.
                bhaspay = true;
            }
            return bhaspay;
        }
        #endregion

        #region 结算
        /// <summary>
        /// Final checkout. Member-card and signed-bill payways go through MemberPay. Any other
        /// payway adds the typed amount to ReceivedAmount, records a payment row, and finishes
        /// through PayEnd.
        /// </summary>
        private void ActionCheckOutCommand()
        {
            if (RoomDetailsList == null || RoomDetailsList.Count == 0)
            {
                CMessageBox.Show("当前没有项目需要结账");
                return;
            }
            if (RoomDetailsList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请勾选要结账的项目");
                return;
            }

            if (PaymentAmount == "0" || string.IsNullOrWhiteSpace(PaymentAmount))
            {
                CMessageBox.Show("请输入付款金额");
                return;
            }

            // Text that does not parse as a number ends checkout without a message.
            if (!decimal.TryParse(PaymentAmount, out decimal paymentAmount))
            {
                return;
            }

            // If either of the two fixed project ids is present, every row must be selected,
            // because the message requires such rooms to be settled in one go.
            if (RoomDetailsList.Any(i => i.projectId == "00000000000000000001"
            || i.projectId == "00000000000000000002"))
            {
                if (RoomDetailsList.Count != RoomDetailsList.Where(i => i.IsSelected).Count())
                {
                    CMessageBox.Show("包含房间费或者过夜费房间必须一次性结账");
                    return;
                }
            }

            // Only the member-card and signed-bill payways count here. Any other checked payway
            // leaves selectPayway null and takes the typed-amount path below.
            var selectPayway = PaymentList?.FirstOrDefault(i => i.IsChecked && (i.payid == Constants.PAY_MEMBERCARD || i.payid == Constants.PAY_MEMBERSignBill));
            if (selectPayway?.payid == Constants.PAY_MEMBERCARD && VipRestrictionVipPay)
            {
                foreach (var item in PaymentList)
                {
                    item.IsChecked = false;
                }
                var item1 = PaymentList.FirstOrDefault(i => i.payid == "01");
                item1.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }
            else if (selectPayway?.payid == Constants.PAY_MEMBERCARD && GiftCertificateVipPay)
            {
                foreach (var item in PaymentList)
                {
                    item.IsChecked = false;
                }
                var item1 = PaymentList.FirstOrDefault(i => i.payid == "01");
                item1.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }

            try
            {
                // The hand-card numbers of every row, selected or not, are cleared before any
                // payway runs.
                if (!bCanPay(RoomDetailsList.Where(i => !string.IsNullOrWhiteSpace(i.handcardno)).Select(j => j.handcardno).ToList()))
                {
                    return;
                }
            }
            catch
            {
            }
            if (selectPayway != null)
            {
                // Member payways go through MemberPay, which charges ReceivableAmount and ignores
                // the typed amount.
                this.MemberPay(selectPayway.payid);
                return;
            }
            else
            {
                // Cash payments build up here, so a partial payment followed by another checkout
                // adds to the total.
                ReceivedAmount += paymentAmount;
                // PSaleMasterAmt holds saleMaster.payment from the last successful save. A new
                // running total equal to it, other than 0, is refused as a repeated submission.
                if (ReceivedAmount == PSaleMasterAmt && PSaleMasterAmt != 0)
                {
                    CMessageBox.Show("订单已付款，请勿重新提交");
                    Log4NetService.NotesToFile("本次支付金额" + ReceivedAmount.ToString() + "已经付款成功金额" + PSaleMasterAmt.ToString());
                    return;
                }
                CreateOrder(ReceivedAmount);

            }
            // The typed amount becomes payamt, and the amount less ChangeAmount becomes rramt.
            // PayEnd compares the sum of rramt with saleMaster.amt.
            CreateSalePayWay(paymentAmount);
            PayEnd();
            Calculate();
        }
        #endregion

        #region 付款结束

        /// <summary>
        /// Finishes only when the recorded amounts (rramt) cover saleMaster.amt. Until then it does
        /// nothing, and more payments can be taken.
        /// </summary>
        private void PayEnd()
        {
            Log4NetService.NotesToFile("实际付款金额:" + saleMaster.SalePaywayDtos.Sum(i => i.rramt).ToString());
            Log4NetService.NotesToFile("实际需要付款金额:" + saleMaster.amt.ToString());
            // Reduction, coupon, gift certificate and rounding rows are attached only at this
            // point. Earlier partial payments therefore never count them toward the paid total.
            if (saleMaster.SalePaywayDtos.Sum(i => i.rramt) >= saleMaster.amt)
            {
                // creditAmountSalePayway is built without a saleid, so the id is taken from
                // saleMaster here.
                if (creditAmountSalePayway != null)
                {
                    creditAmountSalePayway.saleid = saleMaster.saleid;
                    saleMaster.SalePaywayDtos.Add(creditAmountSalePayway);
                }
                // Coupon and gift-certificate rows are recorded under the payway whose code is
                // PAY_FAVOURABLE. If none has that code, their payid and payname are null.
                t_bi_paywayDto favourablePayway = PaymentList.FirstOrDefault(i => i.code == Constants.PAY_FAVOURABLE);

                // A member coupon row is attached only while a member is loaded. Its face value is
                // used for both faceamt and payamt.
                if (Member != null && !string.IsNullOrWhiteSpace(VipMemberCouponsfno))
                {
                    saleMaster.SalePaywayDtos.Add(new t_sale_paywayDto() { faceamt = VipMemberCouponsAmt, payamt = VipMemberCouponsAmt, fno = VipMemberCouponsfno, saleid = saleMaster.saleid, sid = CommBusiness.SID, spid = CommBusiness.SPID, vipid = Member.vipid, vipname = Member.name, vipno = Member.vipno,payid= favourablePayway?.payid, payname = favourablePayway?.name });
                }
                if (GiftCertificateAmt != 0 && !string.IsNullOrWhiteSpace(GiftCertificateFno))
                {
                    saleMaster.SalePaywayDtos.Add(new t_sale_paywayDto() { faceamt = GiftCertificateAmt, payamt = GiftCertificateAmt, fno = GiftCertificateFno, saleid = saleMaster.saleid, sid = CommBusiness.SID, spid = CommBusiness.SPID, vipid = Member?.vipid, vipname = Member?.name, vipno = Member?.vipno, payid = favourablePayway?.payid, payname = favourablePayway?.name });
                }    
                // Every rounding row pending at this point, manual or automatic, goes into the
                // sale with this saleid.
                if (calingAmountSalePaywayList != null)
                {
                    foreach (var item in calingAmountSalePaywayList)
                    {
                        item.saleid = saleMaster.saleid;
                    }
                    saleMaster.SalePaywayDtos.AddRange(calingAmountSalePaywayList);
                }
                // Any unfinished project row (type 0 with State other than 2) sets paystatus 2.
                // When all project rows are finished, or there are none, the leave-room prompt
                // decides: checked gives 2, and unchecked or closed gives 1.
                if (RoomDetailsList.Any(i => i.State != 2 && i.type == 0))
                {
                    saleMaster.paystatus = 2;
                }
                else if (RoomDetailsList.Where(i => i.State == 2 && i.type == 0).Count() == RoomDetailsList.Where(i => i.type == 0).Count())
                {
                    LeaveRoomPromptView leaveRoomPrompt = new LeaveRoomPromptView();
                    leaveRoomPrompt.Owner = OwnerWindow;
                    BaseHelper.WindowTopmoust(leaveRoomPrompt);
                    if (leaveRoomPrompt.ShowDialog() == true)
                    {
                        LeaveRoomPromptViewModel leavevm = leaveRoomPrompt.DataContext as LeaveRoomPromptViewModel;
                        if (leavevm.IsChecked)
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


                // Count-card deduction and gift-certificate redemption run on the server before
                // the order is saved. Either one failing returns and leaves the sale unsaved.
                if (CardNumList != null)
                {
                    // Only cards with uses assigned, that is inputnum above 0, are sent for
                    // deduction.
                    if (CardNumList.Where(i => i.inputnum > 0).Count() > 0)
                    {
                        if (!MemberCardPay())
                            return;
                    }
                }

                //礼品券核销
                if (GiftCertificateAmt != 0 && !string.IsNullOrWhiteSpace(GiftCertificateFno))
                {
                    // The certificate is redeemed against this sale's billno, with the member's
                    // vipid or null when there is no member.
                    BusunessResult result = apiPromotionBusiness.VerifyGiftCetificate(GiftCertificateFno, Member?.vipid, saleMaster.billno, GiftCertificateAmt);
                    if (!result.Success)
                    {
                        CMessageBox.Show(result.Message);
                        Log4NetService.NotesToFile("礼券核销失败" + result.Message);
                        return;
                    }
                }
                // One retry is made if saving throws. A second exception is not caught here.
                try
                {
                    // A false result from CreateOrder neither uploads nor sets PSaleMasterAmt, and
                    // no message is shown.
                    if (payBusiness.CreateOrder(saleMaster))
                    {                  
                        // PSaleMasterAmt is the value that ActionCheckOutCommand compares against
                        // to refuse a repeated submission.
                        PSaleMasterAmt = saleMaster.payment;
                        Log4NetService.NotesToFile("已经创建订单订单号" + saleMaster.billno + "订单金额" + saleMaster.payment.ToString());
                        ActionUpLoadOrderCommand();
                    }
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("创建订单失败" + ex.Message);
                    Log4NetService.NotesToFile("重新创建订单");
                    if (payBusiness.CreateOrder(saleMaster))
                    {
                        PSaleMasterAmt = saleMaster.payment;
                        Log4NetService.NotesToFile("重新生成订单已经创建订单订单号" + saleMaster.billno + "订单金额" + saleMaster.payment.ToString());
                        ActionUpLoadOrderCommand();
                    }
                }
            }

        }
        #endregion

        #region 订单上传
        /// <summary>
        /// Uploads pending sales. On success it prints and closes the window; on failure it
        /// switches to the re-upload button.
        /// </summary>
        private void ActionUpLoadOrderCommand()
        {
            // UpLoadSaleInfo(true) reports whether the upload succeeded. Receipts print and the
            // window closes only when it did.
            bool result = orderBusiness.UpLoadSaleInfo(true);
            if (result)
            {
                // Receipts print when the receipt switch is "1" or when WechatTicketFlag is "1".
                if (PrintPT == "1" || CommBusiness.systemParam.WechatTicketFlag == "1")
                {
                    // The balance and home store name are reloaded so the receipt shows values
                    // after payment.
                    t_vip_infoDto member_Info = new t_vip_infoDto();
                    if (Member != null)
                    {
                        member_Info = memberBusiness.QueryPrnVIPByID(Member.vipid);
                        if (member_Info != null)
                        {
                            Member.nowmoney = member_Info.nowmoney;
                        }
                        // The member's home store is looked up by bsid so that its name appears on
                        // the receipt.
                        sys_store store = storeBusiness.GetStoreById(Member.bsid.ToString());
                        if (store != null)
                        {
                            Member.bname = store.name;
                        }
                    }

                    // Receipts print on a background task, PrnNums copies, so the window can close
                    // without waiting for the printer.
                    Task.Factory.StartNew(() =>
                    {
                        PrnSendModelDto prnSendModel = new PrnSendModelDto();
                        prnSendModel.PrnTicketNums = 1;
                        prnSendModel.TicketRePrint = false;
                        //打印次数
                        for (int i = 0; i < CommBusiness.sysPrnParam.PrnNums; i++)
                        {
                            prnModelBusiness.PrnTickInfoThread(saleMaster, CardNumList?.ToList(), Member, CommBusiness.sysPrnParam, prnSendModel);
                        }
                    });
                }
                // The shoe slip prints only when its switch is "1" and the sale has hand-card
                // rows. It runs on the calling thread and not in a task.
                if (ShoePrintPT == "1" && saleMaster.SaleHandcardDtos != null
                    && saleMaster.SaleHandcardDtos.Count() > 0)
                {
                    string handnos = "";
                    string splitstr = ",";
                    // Hand-card numbers on the slip are de-duplicated and comma-joined.
                    handnos = string.Join(splitstr, saleMaster.SaleHandcardDtos?.GroupBy(c => new { c.handcardno }).Select(g => g.First()).Select(g => g.handcardno).ToList());
                    saleMaster.handcardnos = handnos;
                    t_vip_infoDto member_Info = new t_vip_infoDto();
                    if (Member != null)
                    {
                        member_Info = memberBusiness.QueryPrnVIPByID(Member.vipid);
                        if (member_Info != null)
                        {
                            Member.nowmoney = member_Info.nowmoney;
                        }
                        sys_store store = storeBusiness.GetStoreById(Member.bsid.ToString());
                        if (store != null)
                        {
                            Member.bname = store.name;
                        }
                    }

                    PrnSendModelDto prnSendModel = new PrnSendModelDto();
                    prnSendModel.PrnTicketNums = 1;
                    prnSendModel.TicketRePrint = false;
                    prnModelBusiness.PrnShoeTickInfoThread(saleMaster, Member, CommBusiness.sysPrnParam, prnSendModel);
                }
                Log4NetService.NotesToFile("支付成功关闭付款页面");
                // _OkcloseAction closes the window after success. CancelPayment uses _closeAction
                // instead.
                _OkcloseAction();
            }
            else
            {
                // After a failed upload, the checkout button is hidden and the re-upload button
                // shown. That also makes ActionPayCommand refuse further payway choices.
                JZVisibility = Visibility.Collapsed;
                CZDDVisibility = Visibility.Visible;
            }
        }
        #endregion

        #region 会员查询
        /// <summary>
        /// Loads a member and applies member pricing. Members that are disabled (0), lost (2), void
        /// (3) or expired are rejected. After that the member type's plan, count cards, member-card
        /// payway, coupon count and promotions are applied.
        /// </summary>
        private void ActionMemberSearchCommand()
        {
            Log4NetService.NotesToFile("开始查询会员号码：" + InputCode);
            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请输入手机号或者卡号查询");
                return;
            }
            // GetMember's return code is not checked. On failure Member keeps whatever it held
            // before, and the checks below run on that value.
            GetMember(InputCode);
            if (Member != null)
            {
                if (Member.cardstatus == 0)
                {
                    CMessageBox.Show("当前会员已经停用,无法使用");
                    Member = null;
                    return;
                }
                else if (Member.cardstatus == 2)
                {
                    CMessageBox.Show("当前会员已经挂失,无法使用");
                    Member = null;
                    return;
                }
                else if (Member.cardstatus == 3)
                {
                    CMessageBox.Show("当前会员已经作废,无法使用");
                    Member = null;
                    return;
                }
            }

            if (Member != null)
            {

                if (Member.validflag == 1) //表示有效期判断标识{0:永远有效,1：有期限}
                {
                    // Expiry is compared with the local clock, and a null validdate never counts
                    // as expired.
                    if (Member.validdate != null && Member.validdate < DateTime.Now)
                    {
                        CMessageBox.Show("当前会员已过期，请续期" + Environment.NewLine + Environment.NewLine + "到期时间：" + Member.validdate);
                        Member = null;
                        return;
                    }
                }

                // A previous member's card, coupon and plan effects are cleared before this
                // member's are applied.
                if (isrefresh)
                    ResetProduct();
                // Member pricing is applied only when the member type is found. With no type, the
                // current plan is left in place.
                t_vip_typeDto membertype = memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                if (membertype != null)
                {
                    // The type's plan must be in the loaded plan list. Otherwise ResetDiscount
                    // returns every selected row to list price.
                    t_discount_masterDto _DiscountDto = SourceDiscountPackageList.FirstOrDefault(i => i.billid == membertype.discounttypeid);
                    if (_DiscountDto != null)
                    {
                        SelectDiscountBillid = _DiscountDto.billid;
                        // isrefresh becomes true only after a member plan is applied, so a later
                        // member search clears card and coupon effects first.
                        isrefresh = true;
                    }
                    else
                    {
                        ResetDiscount();
                    }
                }

                // Count cards are loaded for the member, and MemberCardNumSales applies them to
                // matching rows at once.
                var cardNumResult = apiMemberBusiness.GetCardNumRefundList(Member, "1");
                if (cardNumResult.Success)
                {
                    List<MemberCardNumDto> memberCardNumList = (List<MemberCardNumDto>)cardNumResult.Data;
                    this.CardNumList = memberCardNumList.ToObservableCollection();
                    if (CardNumList != null && CardNumList.Count > 0)
                    {
                        MemberCardNumSales();
                    }
                }

                // Member-card payment becomes the checked payway for a loaded member.
                foreach (var item in PaymentList)
                {
                    if (item.payid == Constants.PAY_MEMBERCARD)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }

                // The coupon query uses a throwaway sale built from the selected project rows.
                // Only the number of usable coupons is shown; none is applied here.
                var Parm = GetmemberCouponsParm();
                var couponsresult = apiMemberBusiness.GetMemeberAvailableCouponsList(Member.vipid, Parm, Parm.SaleProjectDtos);
                if (couponsresult.Success)
                {
                    var couponsList = couponsresult.Data as ObservableCollection<VipMemberCouponsDto>;
                    if (couponsList != null && couponsList.Count > 0)
                    {
                        VipMemberCouponsCount = couponsList.Count;
                        VipMemberCouponsCountVisibility = Visibility.Visible;
                    }
                    else
                    {
                        VipMemberCouponsCountVisibility = Visibility.Collapsed;
                    }
                }

                // Promotions are requested for chargeable rows only, split into products (type 1)
                // and projects (type 0).
                List<string> ProductIdList = RoomDetailsList.Where(i => i.type == 1 && !i.IsGiving && i.setmealinflag == 0).Select(j => j.productId).ToList();
                List<string> ProjectIdList = RoomDetailsList.Where(i => i.type == 0 && !i.IsGiving && i.setmealinflag == 0).Select(j => j.projectId).ToList();

                var promotionResutl = apiPromotionBusiness.GetValidFindList(ProjectIdList, ProductIdList);
                if (!promotionResutl.Success)
                {
                    Log4NetService.NotesToFile("获取促销失败" + promotionResutl.Message);
                }
                // Data is read even after a failed request. The as cast gives null for anything
                // that is not a promotion list, and nothing changes then.
                var promotionList = promotionResutl.Data as List<PromotionDto>;
                if (promotionList != null && promotionList.Count > 0)
                {
                    // GetPresent returns the row list that replaces RoomDetailsList. Its out
                    // member is not used.
                    RoomDetailsList = PromotionService.GetPresent(Member, RoomDetailsList, promotionList, out t_vip_infoDto vip);
                    Calculate();
                }
            }
        }

        /// <summary>
        /// Removes count-card and coupon effects from every row whose paytype is not 1: price and
        /// discount are restored, card fields cleared, and the member coupon dropped.
        /// </summary>
        public void ResetProduct()
        {
            foreach (RoomDetailsDto item in RoomDetailsList)
            {
                // Rows with paytype 1 keep all their fields.
                if (item.paytype != 1)
                {
                    // ActualPrice is rebuilt from Price and Count, and the card number, type and
                    // valid date are cleared, so the row loses any count-card use.
                    item.ActualPrice = item.Count * item.Price;
                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                    item.Discount = 100;
                    item.Price = item.Price;
                    item.paytype = 0;
                    item.cardno = "";
                    item.typeid = "";
                    item.validdate = null;
                    if (!item.IsGiving)
                    {
                        item.paytype = 0;
                    }
                   
                }
            }

            // The coupon amount, number and display text are cleared together so that Calculate no
            // longer counts the coupon.
            VipMemberCouponsAmt = 0;
            VipMemberCouponsfno = "";
            DisplayVipMemberCouponsAmt = "";
        }


        /// <summary>
        /// Resolves a code to one member and sets Member. Returns 1 on success, -2 when none is
        /// found but a new member may be opened online, and -1 on error, no match or a cancelled
        /// choice.
        /// </summary>
        public int GetMember(string code, bool newMember = false, bool accurately = false)
        {
            // needCheckCurrentStore and usefulLifeOfBillCode stay false and empty unless the
            // accurate lookup finds a member. Both are passed to GetMemberList.
            bool needCheckCurrentStore = false;
            string usefulLifeOfBillCode = "";
            // A scanned coupon QR code carries extra data after "&", which is cut off. An "&" at
            // position 0 is kept.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&")); //优惠券二维码问题处理
            }

            // Accurate lookup turns the code into a vipid, choosing among several cards when
            // needed. The list query below then searches by that id and checks the current store.
            if (accurately && CommBusiness.systemParam.IsOnline)
            {
                // The accurate lookup runs only when asked for and while online. Otherwise the raw
                // code goes straight to GetMemberList.
                var accList = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);

                if (accList != null && accList.Count() > 0)
                {
                    //如果返回的类别大于1需要选择类型或者默认第一张可用的卡
                    if (accList.Count() > 1)
                    {
                        ///登录系统设置界面开启会员确定状态配置，此处开启，则在较多卡号时可以自动选择卡状态为有效的卡信息
                        t_bi_parameter tmpParam = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");
                        if (tmpParam != null && tmpParam.value == "1")
                        {
                            // With the status-select parameter on, a single card with cardstatus 1
                            // is picked without asking. Otherwise the operator chooses.
                            if (accList.Where(c => c.cardstatus == 1).Count() == 1)
                            {
                                var _model = accList.Where(c => c.cardstatus == 1).First();
                                code = _model.vipid;
                                usefulLifeOfBillCode = _model.vipno;
                            }
                            else
                            {
                                MemberSelectView view = new MemberSelectView(accList, code);
                                view.Owner = OwnerWindow;
                                BaseHelper.WindowTopmoust(view);
                                // Closing the selection dialog returns -1 before GetMemberList
                                // runs.
                                if (view.ShowDialog() == false)
                                {
                                    return -1;
                                }
                                else
                                {
                                    MemberSelectViewModel vm = view.DataContext as MemberSelectViewModel;
                                    if (vm != null && vm.CurrentMember == null)
                                        return -1;
                                    if (vm != null)
                                    {
                                        code = vm.CurrentMember.vipid;
                                        usefulLifeOfBillCode = vm.CurrentMember.vipno;
                                    }
                                }
                            }
                        }
                        else
                        {
                            MemberSelectView view = new MemberSelectView(accList, code);
                            view.Owner = OwnerWindow;
                            BaseHelper.WindowTopmoust(view);
                            if (view.ShowDialog() == false)
                            {
                                return -1;
                            }
                            else
                            {
                                MemberSelectViewModel vm = view.DataContext as MemberSelectViewModel;
                                if (vm != null && vm.CurrentMember == null)
                                    return -1;
                                if (vm != null)
                                {
                                    code = vm.CurrentMember.vipid;
                                    usefulLifeOfBillCode = vm.CurrentMember.vipno;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single accurate match is used directly, with no dialog.
                        code = accList[0].vipid;
                        usefulLifeOfBillCode = accList[0].vipno;
                    }
                    needCheckCurrentStore = true;
                }
            }
            // After an accurate match, code is the chosen vipid and usefulLifeOfBillCode its card
            // number. Otherwise code is the raw input and the second value is empty.
            var result = memberBusiness.GetMemberList(code, "1", "50", accurately, needCheckCurrentStore, usefulLifeOfBillCode, "");

            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return -1;
            }

            var Members = result.Data as List<t_vip_infoDto>;

            // When no member is found, the result is -2 only if the caller allows a new member and
            // the system is online. Otherwise a warning is shown and -1 returned.
            if (Members.Count <= 0)
            {
                if (newMember && CommBusiness.systemParam.IsOnline)
                {
                    return -2;
                }
                else
                {
                    CMessageBox.Show(Constants.MemberEmptyWarning);
                    return -1;
                }

            }
            else if (Members.Count > 1)
            {
                ///登录系统设置界面开启会员确定状态配置，此处开启，则在较多卡号时可以自动选择卡状态为有效的卡信息
                var tmpParam = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");
                if (tmpParam != null && tmpParam.value == "1")
                {
                    // Several members follow the same rule as several cards above: one card with
                    // cardstatus 1 is taken, and otherwise the operator chooses.
                    if (Members.Where(c => c.cardstatus == 1).Count() == 1)
                    {
                        Member = Members.Where(c => c.cardstatus == 1).First();
                    }
                    else
                    {
                        MemberSelectView view = new MemberSelectView(Members, code);
                        view.Owner = OwnerWindow;
                        BaseHelper.WindowTopmoust(view);
                        if (view.ShowDialog() == false)
                        {
                            return -1;
                        }
                        else
                        {
                            MemberSelectViewModel vm = view.DataContext as MemberSelectViewModel;
                            // If the dialog confirms without a member, Member keeps its previous
                            // value and 1 is still returned.
                            if (vm.CurrentMember != null)
                            {
                                Member = vm.CurrentMember;
                            }
                        }
                    }
                }
                else
                {
                    MemberSelectView view = new MemberSelectView(Members, code);
                    view.Owner = OwnerWindow;
                    BaseHelper.WindowTopmoust(view);
                    if (view.ShowDialog() == false)
                    {
                        return -1;
                    }
                    else
                    {
                        MemberSelectViewModel vm = view.DataContext as MemberSelectViewModel;
                        if (vm.CurrentMember != null)
                        {
                            Member = vm.CurrentMember;
                        }
                    }
                }
            }
            else
            {
                // Exactly one match becomes Member without a dialog.
                Member = Members[0];
            }
            return 1;
        }
        #endregion

        #region 会员次卡消费
        /// <summary>
        /// Lets the operator choose count-card uses for project rows. Chosen rows become paytype 3
        /// at no charge, one use per row, and take the card number, type and valid date.
        /// </summary>
        private void ActionCardNumSaleCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }

            // Project ids come from every row, selected or not, and may repeat.
            List<string> productList = RoomDetailsList?.Where(i => !string.IsNullOrWhiteSpace(i.projectId)).Select(i=>i.projectId)?.ToList();

            if (productList == null || !productList.Any())
            {
                CMessageBox.Show("请选择项目进行次卡消费");
                return;
            }

            MemberCardNumSalesView view = new MemberCardNumSalesView(Member, productList, CardNumList);
            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            if (view.ShowDialog() == true)
            {
                // Earlier card and coupon effects are cleared first so uses are not applied twice.
                ResetProduct();
                MemberCardNumSalesViewModel vm = view.DataContext as MemberCardNumSalesViewModel;
                // CardNumList is replaced by the dialog's list, so later automatic passes work
                // from the counts chosen here.
                CardNumList = vm.CardNumList;
                foreach (var objItem in RoomDetailsList)
                {
                    if (!objItem.IsGiving && objItem.setmealinflag != 1)
                    {
                        // The first consumption for the row's project with uses left is taken.
                        Consumption consumption = vm.ConsumptionsList.FirstOrDefault(i =>
                        {
                            if (i.projectid == objItem.projectId)
                            {
                                int canUseNum;
                                // Count is checked as text. A value that is not a whole number,
                                // such as "1.5", fails the int parse, so that row never takes a
                                // use.
                                if (int.TryParse(objItem.Count.ToString(), out canUseNum))
                                {
                                    return i.count > 0;
                                }
                            }
                            return false;
                        });

                        if (consumption != null && consumption.count > 0)
                        {
                            objItem.paytype = 3;
                            objItem.ActualPrice = 0;
                            objItem.Discount = 0;
                            objItem.DiscountPrice = 0;
                            objItem.Price = objItem.Price;
                            // Each covered row takes one use from the consumption, so its count
                            // limits how many rows it covers.
                            consumption.count--;
                            objItem.cardno = consumption.cardno;
                            objItem.typeid = consumption.typeid;
                            objItem.validdate = consumption.validdate;
                        }
                    }
                }
                Calculate();
            }
        }

        /// <summary>
        /// Applies remaining count-card uses automatically. Each row takes one use from the first
        /// card for its project while inputnum &lt; surplusNum. For example, a card with 2 left
        /// covers the first two of three matching rows.
        /// </summary>
        private void MemberCardNumSales()
        {
            foreach (var objItem in RoomDetailsList)
            {
                if (!objItem.IsGiving && objItem.setmealinflag != 1)
                {
                    int cardCanUseNum;
                    if (int.TryParse(objItem.Count.ToString(), out cardCanUseNum))
                    {
                        // A card is eligible only while its inputnum is below surplusNum. inputnum
                        // rises by one for each row covered.
                        MemberCardNumDto SelectMemberCardNum = CardNumList.FirstOrDefault(i => i.projectid == objItem.projectId && i.inputnum < i.surplusNum);

                        if (SelectMemberCardNum != null)
                        {
                            if (SelectMemberCardNum.inputnum < SelectMemberCardNum.surplusNum)
                            {
                                objItem.paytype = 3;
                                objItem.ActualPrice = 0;
                                // OriginalPrice is reset to list value so that CardAmount can take
                                // it back out. For example, Count 1 at SellPrice 128 gives
                                // OriginalPrice 128, CardAmount 128 and nothing to pay.
                                objItem.OriginalPrice = objItem.Count * objItem.SellPrice;
                                objItem.DiscountPrice = 0;
                                objItem.Discount = 0;
                                objItem.Price = objItem.Price;
                                SelectMemberCardNum.inputnum = SelectMemberCardNum.inputnum + 1;
                                objItem.cardno = SelectMemberCardNum.cardno;
                                objItem.typeid = SelectMemberCardNum.typeid;
                                objItem.validdate = SelectMemberCardNum.validdate;
                            }
                        }
                    }
                }
            }
            Calculate();
        }

        /// <summary>
        /// Deducts the uses in inputnum, one entry per card, under a new member bill number. The
        /// returned member replaces Member so later steps see updated counts.
        /// </summary>
        public bool MemberCardPay()
        {
            List<Dictionary<object, object>> projectList = new List<Dictionary<object, object>>();
            // Each card with assigned uses becomes one entry carrying typeid, projectid, name,
            // cardnum (the uses assigned), validdate and cardno.
            foreach (var item in CardNumList.Where(i => i.inputnum > 0))
            {
                Dictionary<object, object> keyValuePairs = new Dictionary<object, object>();
                keyValuePairs.Add("typeid", item.typeid);
                keyValuePairs.Add("projectid", item.projectid);
                keyValuePairs.Add("name", item.projectname);
                keyValuePairs.Add("cardnum", item.inputnum);
                keyValuePairs.Add("validdate", item.validdate);
                keyValuePairs.Add("cardno", item.cardno);
                projectList.Add(keyValuePairs);
            }
            // The member bill number comes from memberBusiness and is separate from
            // saleMaster.billno.
            string billno = memberBusiness.GetMemberBillNo();
            var result = apiMemberBusiness.CardNumSales(Member, projectList, Remark, billno, "1");
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                // On failure the message is shown and PayEnd stops before saving the order.
                return false;
            }
            else
            {
                if (result.Data != null)
                {
                    Member = (t_vip_infoDto)result.Data;
                }
            }
            return true;
        }
        #endregion



        #region 可用会员优惠券数量

        /// <summary>
        /// Applies one member coupon chosen for the current selection. usescope is a comma list:
        /// the message ties index 1 "0" to refusal when the bill is already discounted, and index 3
        /// "1" restricts member payment.
        /// </summary>
        private void ActionMemberCouponsCommand()
        {
            if (Member == null)
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            var Parm = GetmemberCouponsParm();
            PayMemberCouponsView view = new PayMemberCouponsView(Member.vipid, Parm, Parm.SaleProjectDtos);
            BaseHelper.WindowTopmoust(view);
            if (view.ShowDialog() == true)
            {
                PayMemberCouponsViewModel vm = view.DataContext as PayMemberCouponsViewModel;
                // usescope must have at least four comma-separated parts. With fewer, the index
                // reads below throw.
                var _usecard = vm.SelectMemberCouPons.usescope.Split(',');
                // Parm.discountamt is the current DiscountAmount, so any discount above zero
                // triggers the refusal when index 1 is "0".
                if (_usecard[1] == "0" && Parm.discountamt > 0)
                {
                    CMessageBox.Show("本单已有折扣不能使用优惠券，请检查");
                    return;
                }
                //优惠卷如果限制会员支付，item.payid =="01"
                VipRestrictionVipPay = _usecard[3] == "1" ? true : false;
                // A new coupon replaces the previous one. Calculate adds its face value to
                // CouponAmount.
                VipMemberCouponsAmt = vm.SelectMemberCouPons.faceamt;
                VipMemberCouponsfno = vm.SelectMemberCouPons.fno;
                // Selected project rows still at paytype 0 are marked 2 so the order lines carry
                // the coupon use.
                foreach (var objItem in RoomDetailsList.Where(i => i.IsSelected && i.type == 0))
                {
                    if (objItem.paytype == 0)
                    {
                        objItem.paytype = 2;
                    }
                }
                Calculate();
            }
        }
        #endregion

        #region 付款取消时，取消相关币种自动回退
        /// <summary>
        /// Refunds payments already confirmed on the server. Member payways "10" and "02" are
        /// refunded with negated amounts under ids prefixed "R". Online payments are refunded only
        /// when they hold a trade and client id. Clearing onlinepayokflag keeps a second cancel
        /// from refunding again. Always returns 1.
        /// </summary>
        private int cancelMemberOnlinePay()
        {
            // With GlobalTestGetMoney set, no refund is attempted.
            if (CommBusiness.GlobalTestGetMoney)
            {
                return 1;
            }
            bool canceled = false;
            if (saleMaster == null || saleMaster.SalePaywayDtos == null) return 1;
            // The rows are copied with ToList and filtered with FindAll. Only "10" rows with a
            // vipid are considered, and only those with onlinepayokflag 1 are refunded.
            foreach (t_sale_paywayDto payway in saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "10" && !string.IsNullOrWhiteSpace(c.vipid)))
            {
                if (payway.onlinepayokflag == 1)
                {
                    decimal _vipnowmoney = payway.vipnowmoney;
                    Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + payway.payname + "，金额：" + payway.payamt.ToString());
                    // The refund sends the negated rramt; for example, 85.50 recorded is sent as
                    // -85.50.
                    var writtenResult = apiMemberBusiness.WrittenPay(Member.vipid, Member.vipno, payway.rramt*-1, "R" + saleMaster.saleid, "R" + saleMaster.billno, "", "");
                    if (writtenResult == null || !writtenResult.Success)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退失败，币种：" + payway.payname + "，" + writtenResult?.Message);
                        CMessageBox.Show(writtenResult?.Message);
                        // A failed refund keeps onlinepayokflag at 1, so a later cancel tries that
                        // row again.
                        continue;
                    }
                    payway.onlinepayokflag = 0;
                    canceled = true;
                }
            }

            //会员卡余额支付处理
            int PayFlag2 = 0;//余额支付标识
            foreach (t_sale_paywayDto payway in saleMaster.SalePaywayDtos.ToList().FindAll(c => c.payid == "02" && !string.IsNullOrWhiteSpace(c.vipid)))
            {
                if (!string.IsNullOrWhiteSpace(payway.vipid) && payway.payid == "02" && payway.onlinepayokflag == 1)
                {
                    //取消结算回退会员余额
                    decimal _vipnowmoney = payway.vipnowmoney;
                    decimal nowmoney = _vipnowmoney + payway.payamt;
                    decimal _payamt = payway.payamt;
                    Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退，币种：" + payway.payname + "，金额：" + _payamt.ToString());
                    PayFlag2++;
                    // Balance refunds use the sale's vipid and vipno and the negated payamt, under
                    // the bill number prefixed "R".
                    var result = apiMemberBusiness.Pay(saleMaster.vipid, saleMaster.vipno, payway.payid, payway.payname, payway.payamt*-1, "R" + saleMaster.billno, "");
                    if (result == null || !result.Success)
                    {
                        Log4NetService.NotesToFile(saleMaster.billno + "取消结算自动回退失败，币种：" + payway.payname + "，" + result?.Message);
                        CMessageBox.Show(result?.Message);
                        continue;
                    }
                    payway.onlinepayokflag = 0;
                    canceled = true;
                }
            }
            // Online rows are refunded only when both trade fields are present. All matching rows
            // go to ReturnMoney in one call with the bill number.
            var _paywaylist = saleMaster.SalePaywayDtos.ToList().FindAll(c => (c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT) && !String.IsNullOrWhiteSpace(c.wxtrade) && !string.IsNullOrWhiteSpace(c.wxclientid));
            if (_paywaylist != null && _paywaylist.Count() > 0)
            {
                (new ComBusinessLayer.BaseBusiness.ReturnBusiness()).ReturnMoney(_paywaylist, saleMaster.billno);
                Log4NetService.NotesToFile(saleMaster.billno + "取消结算，微信支付宝自动回退");
                canceled = true;
            }
            // One summary message is shown if any refund path ran.
            if (canceled)
            {
                CMessageBox.Show(saleMaster.billno + "取消结算" + Environment.NewLine + "相关币种金额已原路退回！");
            }    
            return 1;
        }
        #endregion

        #region 打印拒绝退款小票
        /// <summary>
        /// Prints a member operation slip for refundList. Each entry's addnum and decnum are set to
        /// 0, then copied from the entry with the same id in Member.CardNumList when one exists.
        /// The slip uses a copy of Member whose CardNumList is refundList, and the operator shown
        /// is the fixed text "admin".
        /// </summary>
        private void Print(t_vip_infoDto Member, List<MemberCardNumDto> refundList, bool reprint = false)
        {
            PrnVipOperInfoDto vipOperInfoDto = new PrnVipOperInfoDto()
            {
                VipOperTime = CommBusiness.GetNow().ToString("yyyy-MM-dd HH:mm:ss"),
                VipOperType = 1,
                VipOperUser = "admin"
            };

            PrnSendModelDto prnSendModel = new PrnSendModelDto()
            {
                TicketRePrint = reprint
            };
            t_vip_infoDto printMember = Member.DeepClone<t_vip_infoDto>();
            printMember.CardNumList = refundList;
            foreach (var cardnum in refundList)
            {
                cardnum.addnum = 0;
                cardnum.decnum = 0;
                MemberCardNumDto memberCardNum = Member.CardNumList.FirstOrDefault(c => c.id == cardnum.id);
                if (memberCardNum != null)
                {
                    cardnum.addnum = memberCardNum.addnum;
                    cardnum.decnum = memberCardNum.decnum;
                }
            }

            prnModelBusiness.PrnVipTickInfo(vipOperInfoDto, printMember, prnSendModel);
        }
        #endregion

        #region  订单保存
        /// <summary>
        /// The first call builds the sale once and fixes its saleid and billno. Later calls refresh
        /// only the amounts and member fields. With a member set, the lines are rebuilt every time.
        /// </summary>
        private void CreateOrder(decimal payment)
        {
            if (saleMaster == null)
            {

                // amt is TotalAmount less DiscountAmount and CouponAmount, rounded to 2 places and
                // kept at 0 or above. For example, 300 - 30 - 20.50 gives 249.50. handcardnos
                // joins each distinct hand-card number once, so rows A, A and B give "A,B".
                saleMaster = new t_sale_masterDto()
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
                    spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                    retailamt = TotalAmount,
                    amt = Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2) < 0 ? 0 : Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2),
                    machno = CommBusiness.GetMachNo(),
                    billno = CommBusiness.GetBillNoRule(),
                    changeamt = ChangeAmount,
                    payment = payment,
                    preferentialamt = CouponAmount,
                    roundamt = MaLingAmount,
                    reductionamt=CreditAmount,
                    handcardnos = string.Join(",",RoomDetailsList.GroupBy(c => new { c.handcardno }).Select(g => g.First()).Select(g => g.handcardno).ToList())
                };

                Log4NetService.NotesToFile("创建了订单订单号" + saleMaster.billno);
                // The payway list starts empty. CreateSalePayWay and PayEnd add to it.
                saleMaster.SalePaywayDtos = new List<t_sale_paywayDto>();
                // Lines are built before services are attached; services are taken from every
                // room's ServiceList.
                UpdateOrder();
                saleMaster.SaleServiceDtos = new List<t_sale_serviceDto>();
                foreach (t_room_infoDto roomInfoDto in RoomList)
                {
                    if (roomInfoDto.ServiceList != null && roomInfoDto.ServiceList.Count > 0)
                    {
                        foreach (var service in roomInfoDto.ServiceList)
                        {
                            // Each room's service rows get this sale's saleid before they are
                            // attached.
                            service.saleid = saleMaster.saleid;
                            saleMaster.SaleServiceDtos.Add(service);
                        }
                    }
                }
            }
            else
            {
                // Later calls copy the current totals only. saleid, billno, services and, without
                // a member, the lines stay as first built.
                saleMaster.changeamt = ChangeAmount;
                saleMaster.payment = ReceivedAmount;
                saleMaster.discountamt = DiscountAmount;
                saleMaster.amt = TotalAmount - DiscountAmount - CouponAmount;
                saleMaster.roundamt = MaLingAmount;
                saleMaster.reductionamt = CreditAmount;
                saleMaster.preferentialamt = CouponAmount;
            }

            // The member fields follow the current Member on every call and become null when there
            // is none.
            saleMaster.vipid = Member?.vipid;
            saleMaster.vipname = Member?.name;
            saleMaster.vipno = Member?.vipno;
            saleMaster.vipmobile = Member?.mobile;
            // disid is written unless the plan is "0". An unset plan writes its own value, null or
            // empty.
            if (SelectDiscountBillid != "0")
            {
                saleMaster.disid = SelectDiscountBillid;
            }
            if (Member != null)
            {
                // With a member, the lines are rebuilt so that member prices set after the first
                // call reach the sale.
                UpdateOrder();
            }
        }

        /// <summary>
        /// 订单详情
        /// </summary>
        private void UpdateOrder()
        {
            // With nothing selected, the existing lines are left as they are.
            if (RoomDetailsList.Where(i => i.IsSelected).Any())
            {
                // Every list and both name strings are replaced, so each call rebuilds the lines
                // from scratch instead of adding to them.
                saleMaster.SaleProductDtos = new List<t_sale_productDto>();
                saleMaster.SaleProjectDtos = new List<t_sale_projectDto>();
                saleMaster.SaleRoomDtos = new List<t_sale_roomDto>();
                saleMaster.SaleHandcardDtos = new List<t_sale_handcardDto>();
                saleMaster.SaleBedDtos = new List<t_sale_bedDto>();
                saleMaster.bednames = "";
                saleMaster.roomnames = "";

                // Ratio used to spread CouponAmount over the lines. It is left at 0, meaning no
                // spreading, when there is no coupon amount or a row uses a count card.
                decimal roundto=0;
                if (CouponAmount > 0)
                {
                    // A count-card row anywhere in the list, selected or not, turns spreading off.
                    if (!RoomDetailsList.Any(i => i.paytype == 3))
                    {
                        // The ratio is the selected ActualPrice left after CouponAmount, divided
                        // by the selected ActualPrice.
                        decimal couponsShareAmount = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.ActualPrice);
                        decimal couponsShareAmountRemain = couponsShareAmount - CouponAmount;
                        decimal productsSumAmount = RoomDetailsList.Sum(c => c.OriginalPrice);
                        // For example, 200 selected with 20 in reductions gives 0.9, kept to 6
                        // places.
                        roundto = Math.Round(couponsShareAmountRemain / couponsShareAmount, 6);
                        Log4NetService.NotesToFile("平摊优惠金额" + CouponAmount.ToString());
                    }
                }

                foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
                {
                    if (item.type == 1)
                    {
                        t_sale_productDto _productDto = new t_sale_productDto()
                        {
                            bedid = item.bedid,
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                            createtime = CommBusiness.GetDateTimeNow(),
                            operid = CommBusiness.systemParam.SysUserModel.userid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            price = item.Discount == 100 ? item.SellPrice : item.Price,
                            qty = item.Count,
                            productid = item.productId,
                            remark = item.remark,
                            roomid = item.roomid,
                            saleid = saleMaster.saleid,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                            sellprice = item.SellPrice,
                            productname = item.Name,
                            refjobid = item.refjobid,
                            amt = item.ActualPrice, //按实际分摊后的价格
                            discount = item.Discount,
                            reftlid = item.reftlid,
                            refid = item.refid,
                            refname = item.refname,
                            counterid = item.counterid,
                            countername = item.countername,
                            handcardid = item.handcardid,
                            handcardno = item.handcardno,
                            onlyid=item.onlyid,

                            mpptbillid = item.mpptbillid,
                            mpptflag = item.mpptflag,
                            setmealbillid = item.setmealbillid,
                            setmealinflag = item.setmealinflag
                        };
                        // For example, amt 128 with qty 2, sellprice 64 and ratio 0.9 gives
                        // 115.20, price 57.6 and a discount of 115.20 / 128 × 100 = 90.
                        if (roundto != 0)
                        {
                            //下单价格先四舍五入再平摊
                            decimal itemOprice = Math.Round(_productDto.amt * roundto, 2);//分摊后是小数位可能是很多位，所以先四舍五入
                            _productDto.price = Math.Round(itemOprice / _productDto.qty, 6);
                            _productDto.amt = _productDto.price * _productDto.qty;
                            if (_productDto.sellprice != 0)
                            {
                                _productDto.discount = (_productDto.amt / (_productDto.sellprice * _productDto.qty)) * 100;
                            }
                        }
                        // paytype is copied after spreading, so count-card and coupon rows keep
                        // their marking.
                        _productDto.paytype = item.paytype;
                        saleMaster.SaleProductDtos.Add(_productDto);
                    }
                    else
                    {
                        t_sale_projectDto _projectDto = new t_sale_projectDto()
                        {
                            amt = item.ActualPrice,
                            bedid = item.bedid,
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                            createtime = CommBusiness.GetDateTimeNow(),
                            ctype = item.ctype,
                            price = item.Price,
                            projectid = item.projectId,
                            qty = item.Count,
                            operid = CommBusiness.systemParam.SysUserModel.updateid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            tid = item.tid,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                            saleid = saleMaster.saleid,
                            roomid = item.roomid,
                            refid = item.refid,
                            rprice = item.SellPrice,
                            remark = item.remark,
                            projectname = item.Name,
                            tname = item.Technician,
                            refname = item.refname,
                            tlid = item.tlid,
                            refjobid = item.refjobid,
                            billid = item.billid,
                            discount = item.Discount,
                            reftlid = item.reftlid,
                            starttime = item.StartDateTime,
                            endtime = item.EndDateTime,
                            status = item.State,
                            min = item.Min,
                            roomname = item.roomname,
                            handcardno = item.handcardno,
                            handcardid = item.handcardid,
                            mpptbillid = item.mpptbillid,
                            mpptflag = item.mpptflag,
                            setmealbillid = item.setmealbillid,
                            setmealinflag = item.setmealinflag,
                            tcode = item.tcode,
                        };
                        _projectDto.paytype = item.paytype;
                        _projectDto.typeid = item.typeid;
                        if (item.validdate != null)
                        {
                            _projectDto.validdate = (DateTime)item.validdate;
                        }
                        // Project lines are spread the same way, with rprice in place of sellprice
                        // for the discount.
                        if (roundto != 0)
                        {
                            decimal itemOprice=Math.Round(_projectDto.amt * roundto,2);//分摊后是小数位可能是很多位，所以先四舍五入
                            _projectDto.price = Math.Round( itemOprice/ _projectDto.qty,6);
                            _projectDto.amt = _projectDto.price * _projectDto.qty;                            
                            if (_projectDto.rprice != 0)
                            {
                                _projectDto.discount = (_projectDto.amt / (_projectDto.rprice * _projectDto.qty)) * 100;
                            }
                        }
                        _projectDto.cardno = item.cardno;
                        saleMaster.SaleProjectDtos.Add(_projectDto);
                    }
                    // One room row per roomid, even when several lines share the room.
                    if (!saleMaster.SaleRoomDtos.Any(i => i.roomid == item.roomid))
                    {
                        saleMaster.SaleRoomDtos.Add(new t_sale_roomDto()
                        {
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.systemParam.SysUserModel.name,
                            remark = item.remark,
                            createtime = CommBusiness.GetDateTimeNow(),
                            operid = CommBusiness.systemParam.SysUserModel.updateid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            roomid = item.roomid,
                            qty = (int)item.Count,
                            roomname = item.roomname,
                            saleid = saleMaster.saleid,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID
                        });
                        // Names are appended with no separator. For example, room "8" with bed "2"
                        // makes bednames "8(2),", and the trailing comma is trimmed after the
                        // loop.
                        saleMaster.bednames += item.roomname;
                        saleMaster.roomnames += item.roomname;
                    }

                    // A bed is listed once per bedid.
                    if (!string.IsNullOrWhiteSpace(item.bedid) && !saleMaster.SaleBedDtos.Any(i => i.bedid == item.bedid))
                    {
                        saleMaster.SaleBedDtos.Add(new t_sale_bedDto()
                        {
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.systemParam.SysUserModel.name,
                            remark = item.remark,
                            createtime = CommBusiness.GetDateTimeNow(),
                            operid = CommBusiness.systemParam.SysUserModel.updateid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            roomid = item.roomid,
                            saleid = saleMaster.saleid,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                            bedname = item.bedname,
                            bedid = item.bedid
                        });
                        saleMaster.bednames += $"({item.bedname}),";
                    }

                    // Every row with a hand card adds an entry, so a card on several rows appears
                    // several times. The shoe slip de-duplicates them.
                    if (!string.IsNullOrWhiteSpace(item.handcardid))
                    {
                        saleMaster.SaleHandcardDtos.Add(new t_sale_handcardDto()
                        {
                            handcardid = item.handcardid,
                            handcardno = item.handcardno,
                            saleid = saleMaster.saleid,
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.systemParam.SysUserModel.name,
                            operid = CommBusiness.systemParam.SysUserModel.updateid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            createtime = CommBusiness.GetDateTimeNow(),
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID
                        });
                        saleMaster.bednames += $"({item.handcardno}),";
                    }

                }
                // Bed and hand-card labels each end with ",", so the last character is dropped: in
                // room mode when beds exist, in hand-card mode when hand cards exist.
                if (saleMaster.SaleBedDtos.Any() && CommBusiness.OperationMode == "0")
                {
                    saleMaster.bednames = saleMaster.bednames.Substring(0, saleMaster.bednames.Length - 1);
                }
                if (saleMaster.SaleHandcardDtos.Any() && CommBusiness.OperationMode == "1")
                {
                    saleMaster.bednames = saleMaster.bednames.Substring(0, saleMaster.bednames.Length - 1);
                }
            }
        }

        /// <summary>
        /// Records the checked payway for this payment. rramt is the amount kept after change; for
        /// example, 100 paid with 14.50 change keeps 85.50.
        /// </summary>
        private void CreateSalePayWay(decimal paymentAmount)
        {
            // The checked payway decides payid and payname, so callers make sure the payway they
            // mean is checked before calling.
            t_bi_paywayDto SelectPayway = PaymentList.FirstOrDefault(i => i.IsChecked);
            t_sale_paywayDto _paywayDto = new t_sale_paywayDto()
            {
                changeamt = ChangeAmount,
                createid = CommBusiness.systemParam.SysUserModel.userid,
                createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                createtime = CommBusiness.GetDateTimeNow(),
                payamt = paymentAmount,
                payid = SelectPayway?.payid,
                payname = SelectPayway?.name,
                saleid = saleMaster.saleid,
                rramt = paymentAmount - ChangeAmount,
                sid = CommBusiness.SID,
                spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                vipid = Member?.vipid,
                vipname = Member?.name,
                vipno = Member?.vipno
            };
            //会员支付
            if (SelectPayway.payid == "02" || SelectPayway.payid == "10")
            {
                // onlinepayokflag 1 marks the row as confirmed by the server, which
                // cancelMemberOnlinePay needs before it refunds it.
                _paywayDto.onlinepayokflag = 1;
                _paywayDto.rramt = paymentAmount;
                _paywayDto.changeamt = 0;
            }
            _paywayDto.vipid = Member?.vipid;
            _paywayDto.vipname = Member?.name;
            _paywayDto.vipno = Member?.vipno;
            saleMaster.SalePaywayDtos.Add(_paywayDto);
        }

        /// <summary>
        /// Builds a throwaway sale of the selected project rows (type 0) to ask which member
        /// coupons apply. It gets its own saleid and billno and is never saved.
        /// </summary>
        private t_sale_masterDto GetmemberCouponsParm()
        {
            // The throwaway sale copies the current totals and member and gets a fresh saleid and
            // billno. Its amt is TotalAmount less DiscountAmount and CouponAmount, rounded to 2
            // places.
            t_sale_masterDto _memberCouponsDto = new t_sale_masterDto()
            {
                billdate = CommBusiness.GetDateTimeNow(),
                billflag = 0,
                cashid = CommBusiness.systemParam.SysUserModel.userid,
                cashname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                clienttype = "1",
                createid = CommBusiness.systemParam.SysUserModel.userid,
                createname = CommBusiness.systemParam.SysUserModel.name,
                createtime = CommBusiness.GetDateTimeNow(),
                discountamt = DiscountAmount,
                memo = Remark,
                status = 1,
                saleid = CommBusiness.GetVarcharPrimaryID(),
                sid = CommBusiness.SID,
                spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                retailamt = TotalAmount,
                amt = Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2),
                machno = CommBusiness.GetMachNo(),
                billno = CommBusiness.GetBillNoRule(),
                changeamt = ChangeAmount,
                payment = ReceivedAmount,
                preferentialamt = CouponAmount,
                roundamt = MaLingAmount,
                reductionamt = CreditAmount,
                vipid = Member?.vipid,
                vipname = Member?.name,
                vipno = Member?.vipno,
                vipmobile = Member?.mobile,
            };
            // With no selected rows, SaleProjectDtos is left unset, and callers pass it on as it
            // is.
            if (RoomDetailsList.Any(i => i.IsSelected))
            {
                _memberCouponsDto.SaleProjectDtos = new List<t_sale_projectDto>();
                foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
                {
                    // Product rows are left out, so only project rows go to the coupon query.
                    if (item.type == 0)
                    {
                        t_sale_projectDto _projectDto = new t_sale_projectDto()
                        {
                            amt = item.ActualPrice,
                            bedid = item.bedid,
                            createid = CommBusiness.systemParam.SysUserModel.userid,
                            createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                            createtime = CommBusiness.GetDateTimeNow(),
                            ctype = item.ctype,
                            price = item.Price,
                            projectid = item.projectId,
                            qty = item.Count,
                            operid = CommBusiness.systemParam.SysUserModel.updateid,
                            opername = CommBusiness.systemParam.SysUserModel.name,
                            tid = item.tid,
                            sid = CommBusiness.SID,
                            spid = ComBusinessLayer.BaseBusiness.CommBusiness.SPID,
                            saleid = _memberCouponsDto.saleid,
                            roomid = item.roomid,
                            refid = item.refid,
                            rprice = item.SellPrice,
                            remark = item.remark,
                            projectname = item.Name,
                            tname = item.Technician,
                            refname = item.refname,
                            tlid = item.tlid,
                            refjobid = item.refjobid,
                            billid = item.billid,
                            discount = item.Discount,
                            reftlid = item.reftlid,
                            starttime = item.StartDateTime,
                            endtime = item.EndDateTime,
                            status = item.State,
                            min = item.Min,
                            roomname = item.roomname,
                            handcardno = item.handcardno,
                            handcardid = item.handcardid
                        };
                        _projectDto.paytype = item.paytype;
                        _projectDto.typeid = item.typeid;
                        if (item.validdate != null)
                        {
                            _projectDto.validdate = (DateTime)item.validdate;
                        }

                        _projectDto.cardno = item.cardno;
                        _memberCouponsDto.SaleProjectDtos.Add(_projectDto);
                    }
                }
            }
            return _memberCouponsDto;
        }
        #endregion
    }
}
