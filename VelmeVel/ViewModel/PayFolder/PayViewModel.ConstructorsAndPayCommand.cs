/*
 * Builds and drives the payment screen's view model. Each constructor gathers the unpaid
 * consumption rows to be settled and then calls Load; the rows come from selected rooms, from
 * chosen hand cards, or from a list passed in. Load fills the payment ways and discount packages
 * from the business services and picks the panel by operation mode. It then preselects a payment
 * way and runs ActionPayCommand and/or Calculate. ActionPayCommand checks for a paid order, member
 * card restrictions and an empty selection, then dispatches by payid to the matching payment
 * routine. CheckMemberPremint works out how much of the bill the member card may cover, storing it
 * in memberpaymentAmount and the gift/capital split fields.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using VelmeVel.ViewModelHelper;
using VelmeVel.CommControls.CMessageBox;
using System.Windows.Controls;

namespace VelmeVel.ViewModel.PayFolder
{
    //PayViewModel Payment 付款方式
    public partial class PayViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vipinfo">会员信息</param>
        /// <param name="roomInfolist">房间列表</param>
        /// <param name="getRoomInfoAction">存的方法</param>
        /// <param name="HandCardIsChecked">默认手牌选择项</param>
        public PayViewModel(t_vip_infoDto vipinfo, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> getRoomInfoAction, bool HandCardIsChecked, bool isAggregate = false)
        {
            // The room id string covers every room passed in, not only rooms with selected rows,
            // joined with commas: rooms A and B give "A,B".
            var roomids1 = roomInfolist.Select(i => i.roomid);
            roomids = string.Join(",", roomids1);
            Member = vipinfo;
            _isAggregate = isAggregate;
            handCardIsChecked = HandCardIsChecked;

            if (roomInfolist != null)
            {
                RoomList = roomInfolist;
                foreach (var room in roomInfolist)
                {
                    // Only rows ticked on the room and still unpaid (PayStatus 0) are taken, and
                    // each row added is the DeepClone result rather than the room's own object.
                    foreach (var details in room.SourceRoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                    {
                        // A hand card is collected once per id. A row with a blank hand card id
                        // adds no hand card, but the row itself is still added.
                        if (!string.IsNullOrWhiteSpace(details.handcardid) && !HandCardList.Any(i => i.handcardid == details.handcardid))
                        {
                            HandCardList.Add(new t_handcard_infoDto() { handcardid = details.handcardid, handcardno = details.handcardno });
                        }
                        RoomDetailsList.Add(ObjectCopierExtensions.DeepClone(details));
                    }
                }
                // roomDetailsDtos is given the same collection gathered above.
                roomDetailsDtos = RoomDetailsList;
            }
            _getRoomInfoAction = getRoomInfoAction;
            Load();
        }

        /// <summary>
        /// 点击手牌构造函数
        /// </summary>
        /// <param name="vipinfo">会员信息</param>
        /// <param name="selectHandCard">选择的手牌信息</param>
        /// <param name="roomInfolist">房间列表</param>
        /// <param name="getRoomInfoAction"></param>
        /// <param name="HandCardIsChecked">手牌选择的状态</param>
        /// <param name="isAggregate"></param>
        public PayViewModel(t_vip_infoDto vipinfo, t_handcard_infoDto selectHandCard, ObservableCollection<t_room_infoDto> roomInfolist, Func<string, int, t_room_infoDto> getRoomInfoAction, bool HandCardIsChecked, bool isAggregate = false)
        {
            Member = vipinfo;
            _isAggregate = isAggregate;
            handCardIsChecked = HandCardIsChecked;
            
            if (roomInfolist != null)
            {
                RoomList = roomInfolist;
                foreach (var room in roomInfolist)
                {
                    foreach (var details in room.SourceRoomDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
                    {
                        // Unlike the room constructor, a row is taken only when its hand card id
                        // appears in selectHandCard.handcardList, so rows of other hand cards in
                        // the same rooms are left out.
                        if (selectHandCard.handcardList.Any(i => i.handcardid == details.handcardid))
                        {
                            // Only a null id is skipped here, so an empty or whitespace id can
                            // still become a hand card entry.
                            if (details.handcardid != null && !HandCardList.Any(i => i.handcardid == details.handcardid))
                            {
                                HandCardList.Add(new t_handcard_infoDto() { handcardid = details.handcardid, handcardno = details.handcardno });
                            }
                            RoomDetailsList.Add(ObjectCopierExtensions.DeepClone(details));
                        }
                    }
                }
                roomDetailsDtos = RoomDetailsList;
            }
            // handcardids is the comma-joined list of the distinct hand card ids gathered above;
            // this constructor does not set roomids.
            var handcardids2 = HandCardList.Select(i => i.handcardid);
            handcardids = string.Join(",", handcardids2);

            _getRoomInfoAction = getRoomInfoAction;
            Load();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vipinfo">会员信息</param>
        /// <param name="handCardList">房间列表</param>
        /// <param name="handcardinfo">手牌</param>
        public PayViewModel(t_vip_infoDto vipinfo, ObservableCollection<t_handcard_infoDto> handCardList, t_handcard_infoDto handcardinfo, bool isAggregate = false)
        {
            Member = vipinfo;
            _isAggregate = isAggregate;
            // This constructor always opens in hand card mode, whatever the caller's default.
            handCardIsChecked = true;

            // A grouped hand card (non-empty handcardList) supplies its unpaid rows from
            // SourceRoomDetailsList, with no IsSelected filter, and adds one new entry per hand
            // card in the group.
            if (handcardinfo.handcardList != null && handcardinfo.handcardList.Count > 0)
            {
                RoomDetailsList = new ObservableCollection<RoomDetailsDto>(handcardinfo.SourceRoomDetailsList.Where(i => i.PayStatus == 0));
                foreach (var handcard in handcardinfo.handcardList)
                {
                    HandCardList.Add(new t_handcard_infoDto() { handcardno = handcard.handcardno, handcardid = handcard.handcardid });
                }
            }
            else
            {
                // A single hand card is added as the very object passed in, and its rows come from
                // RoomDetailsList rather than SourceRoomDetailsList; no DeepClone is applied in
                // either branch.
                HandCardList.Add(handcardinfo);
                RoomDetailsList = new ObservableCollection<RoomDetailsDto>(handcardinfo.RoomDetailsList.Where(i => i.PayStatus == 0));
            }
            var handcardids2 = HandCardList.Select(i => i.handcardid);
            handcardids = string.Join(",", handcardids2);
            Load();
        }

        /// <summary>
        /// Takes a ready row list. The room and hand card panels are collapsed, the list is used as
        /// given with no filtering or cloning, and no member, room or hand card ids are set.
        /// </summary>
        public PayViewModel(ObservableCollection<RoomDetailsDto> roomDetailsDtos)
        {
            RoomVisibility = Visibility.Collapsed;
            HandCardVisibility = Visibility.Collapsed;
            RoomDetailsList = roomDetailsDtos;
            Load();
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            Log4NetService.NotesToFile("打开了付款页面");
            var printpt = paramBusiness.GetMemoryParameter();
            // A blank print parameter falls back to "1"; the shoe print parameter below follows
            // the same rule.
            PrintPT = string.IsNullOrWhiteSpace(printpt) ? "1" : printpt;

            var shoeprintpt = paramBusiness.GetShoeParameter();
            ShoePrintPT = string.IsNullOrWhiteSpace(shoeprintpt) ? "1" : shoeprintpt;

            // PaymentList can be null when the business call returns null; the default selection
            // below checks for that.
            PaymentList = payBusiness.GetPaywayList()?.ToObservableCollection();
            SourceDiscountPackageList = discountBusiness.GetDiscountPackageList();
            // A "不使用折扣" entry with billid "0" is put first; it is the package chosen below when no
            // row can be discounted.
            SourceDiscountPackageList.Insert(0, new t_discount_masterDto()
            {
                billid = "0",
                name = "不使用折扣"
            });

            DiscountPackageList = SourceDiscountPackageList.ToObservableCollection<object>();
            //如果没桌台都没有可以进行打折的项目
            if (RoomDetailsList.Where(i => i.Discount != 100 && !i.IsGiving && i.setmealinflag == 0).Count() == 0)
            {
                // A row counts as discountable only when its Discount is not 100, it is not a gift
                // and setmealinflag is 0. With none, package "0" is selected while isload is true,
                // and isload is cleared right after so only this assignment runs with it set.
                isload = true;
                SelectDiscountBillid = "0";
                isload = false;
            }
            
            // OperationMode "0" shows the room panel and any other value shows the hand card
            // panel; this replaces any visibility a constructor set.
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

            if (PaymentList != null && PaymentList.Count > 0)
            {
                // Aggregate payment preselects the WeChat way and runs ActionPayCommand for it; if
                // there is no WeChat way, nothing is preselected.
                if (_isAggregate)
                {
                    var weixin = PaymentList.FirstOrDefault(i => i.code == Constants.PAY_WECHAT);
                    if (weixin != null)
                    {
                        weixin.IsChecked = true;//默认微信支付
                        ActionPayCommand(weixin.payid);
                    }
                }
                else
                {
                    // Otherwise the payment shortcut key with defflag 1 for this SID names the
                    // default way by code. When a way matches, it is checked and ActionPayCommand
                    // runs; Calculate runs either way.
                    var shortcutkeyList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PAYMENT, CommBusiness.SID);
                    var ischeck = shortcutkeyList.FirstOrDefault(i => i.defflag == 1);
                    if (ischeck != null)
                    {
                        var payway = PaymentList.FirstOrDefault(i => i.code == ischeck.paywaycode);
                        if (payway != null)
                        {
                            payway.IsChecked = true;
                            ActionPayCommand(payway.payid);
                        }
                        Calculate();
                        
                    }
                    else
                    {
                        // Without a default shortcut key, the first payment way is checked
                        // directly, so ActionPayCommand's checks and dispatch do not run for it.
                        PaymentList.FirstOrDefault().IsChecked = true;
                        Calculate();
                    }
                }

            }
            else { Calculate(); }
            // IsDefault follows the EnterOrder system parameter: "0" gives false and any other
            // value gives true.
            if (CommBusiness.systemParam.EnterOrder == "0")
            {
                IsDefault = false;
            }
            else
            {
                IsDefault = true;
            }
        }

        /// <summary>
        /// 支付方式变更
        /// </summary>
        /// <param name="payid"></param>
        private void ActionPayCommand(string payid)
        {
            // A visible CZDDVisibility marks the order as already paid, so a change of way is
            // refused and logged with the requested payid.
            if (CZDDVisibility == Visibility.Visible)
            {
                CMessageBox.Show("订单已经支付，不能选择其他支付方式，请重传订单");
                Log4NetService.NotesToFile("订单已经支付，不能选择其他支付方式，请重传订单" + payid);
                return;
            }

            // A coupon rule can bar member card payment. All ways are then unchecked, payway "01"
            // is checked instead, and nothing is dispatched.
            if (payid == Constants.PAY_MEMBERCARD && VipRestrictionVipPay)
            {
                foreach (var pay in PaymentList)
                {
                    pay.IsChecked = false;
                }
                var initPayway = PaymentList.FirstOrDefault(i => i.payid == "01");
                initPayway.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }
            // The gift certificate rule falls back to payway "01" in the same way.
            if (payid == Constants.PAY_MEMBERCARD && GiftCertificateVipPay)
            {
                foreach (var pay in PaymentList)
                {
                    pay.IsChecked = false;
                }
                var initPayway = PaymentList.FirstOrDefault(i => i.payid == "01");
                initPayway.IsChecked = true;
                CMessageBox.Show("根据优惠券规则限制会员支付");
                return;
            }
            // Nothing is dispatched unless at least one row is selected; FocusAction is skipped on
            // this and the earlier returns.
            if (RoomDetailsList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请勾选要结账的项目");
                return;
            }
            switch (payid)
            {
                // Member ways ("02", "10") and third-party ways ("03", "04", "13") reset
                // ChangeAmount to 0 before their handlers run; the other cases leave it as is.
                case "02":
                case "10":
                    ChangeAmount = 0;
                    MemberPay(payid);
                    break;
                case "03":
                case "04":
                case "13":
                    ChangeAmount = 0;
                    ThirdPartyPayment(payid);
                    break;
                case "07":
                    GiftcertificatePay();
                    break;
                // The douyin, meituantuangou and kuaishou ways each call ResetPayway right after
                // their handler.
                case "douyin":
                    DouYinPay();
                    ResetPayway();
                    break;
                case "12":
                    PointToCashPay();
                    break;
                case "onecardpay":
                    JKOneCardPay(payid);
                    break;
                case "meituantuangou":
                    MeituanPay();
                    ResetPayway();
                    break;
                case "kuaishou":
                    KuaiShouPay();
                    ResetPayway();
                    break;
                default:
                    // Any unlisted payid simply becomes the only checked way; if no way has that
                    // payid, every way ends up unchecked.
                    foreach (var t in PaymentList)
                    {
                        t.IsChecked = false;
                        if (t.payid == payid)
                            t.IsChecked = true;
                    }
                    break;
            }

            // FocusAction is optional; when it is set, it runs after every case of the switch.
            FocusAction?.Invoke();
        }

        /// <summary>
        /// 礼品券付款
        /// </summary>
        private void GiftcertificatePay()
        {
            // The dialog is given the rows and the current TotalAmount and is made topmost before
            // it is shown modally.
            var dialog = new VelmeVel.View.PayFolder.PayGiftCertificateView(RoomDetailsList, TotalAmount);
            ViewModelHelper.BaseHelper.WindowTopmoust(dialog);
            // Only an accepted dialog changes state. The certificate number and face amount are
            // copied from its view model, then totals are recalculated and the way selection is
            // reset.
            if (dialog.ShowDialog().Value)
            {
                var dcontext = dialog.DataContext as PayGiftCertificateViewModel;
                GiftCertificateFno = dcontext.apiGiftCertificateDto.fno;
                GiftCertificateAmt = dcontext.apiGiftCertificateDto.faceamt;
                Calculate();
                ResetPayway();
            }
        }

        /// <summary>
        /// 检验会员套餐
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<string>> CheckMemberPremint()
        {
            #region 根据会员类型，计算会员卡金额
            // Returns the ids of rows the member card may pay for: billids under "project" for
            // type 0 rows and onlyids under "product" for the rest. It also overwrites
            // memberpaymentAmount with what the card may cover.
            var membertype = memberBusiness.QueryVipType(Member.typeid);
            Dictionary<string, List<string>> membernewbillids = new Dictionary<string, List<string>>();
            List<string> project = new List<string>();
            List<string> product = new List<string>();

            // premints holds the ids this member type allows; type 0 rows are matched by projectId
            // and other rows by productId.
            List<t_vip_type_premintDto> premints = memberBusiness.GetVipPremint(Member.typeid);

            // With saleamtflag JY, the eligible amount is cut by the type's gift rule. Otherwise
            // it is split between the member's gift money and capital money.
            if (membertype.saleamtflag == (int)SaleAmtFlag.JY)
            {
                decimal selectamt = 0;
                string tips = string.Empty;
                //1表示仅打折项目可以使用会员卡
                if (membertype.salelimitflag == (int)SaleLimitFlag.JY)
                {
                    //salelimitflag="1" 打折项目可以使用  需要判断消费增中允许使用会员卡的给出提示
                    foreach (var item in RoomDetailsList.Where(i => i.PayStatus == 0 && !i.IsGiving))
                    {
                        // Under the JY limit, a project row counts when it is the timed project id
                        // and saleroomfree is AllowFree, or when it is in premints; any other row
                        // is named in tips.
                        if (item.type == 0)
                        {
                            if (membertype.saleroomfree == (int)SaleRoomFree.AllowFree && item.projectId == "00000000000000000001")
                            {
                                //如果选中的为计时数据所在会员卡允许支持计时，支持使用会员卡支付时，可支付计时项目金额
                                selectamt += item.ActualPrice;
                                project.Add(item.billid);
                            }
                            else if (premints.FirstOrDefault(i => i.itemid == item.projectId) != null)
                            {
                                //如果选中的为会员卡允许支付的项目
                                selectamt += item.ActualPrice;
                                project.Add(item.billid);
                            }

                            else
                            {
                                tips += item.Name + ",";
                            }
                        }
                        else
                        {
                            if (premints.FirstOrDefault(i => i.itemid == item.productId) != null)
                            {
                                //如果选中的为会员卡允许支付的项目
                                selectamt += item.ActualPrice;
                                product.Add(item.onlyid);
                            }
                            else
                            {
                                // Product names are wrapped in 【】 in the message, while project
                                // names are not.
                                tips += "【" + item.Name + "】,";
                            }
                        }
                    }
                    // One message lists every excluded name; the eligible rows are still counted.
                    if (!string.IsNullOrWhiteSpace(tips))
                    {
                        CMessageBox.Show("当前" + tips + "不能使用会员卡支付，其他的可使用会员卡支付");
                    }
                }
                //2：表示仅非优惠项目可以使用会员卡
                else if (membertype.salelimitflag == (int)SaleLimitFlag.NotFilter)
                {
                    //salelimitflag="2" 非优惠项目可以使用  需要判断消费增中允许使用会员卡的给出提示
                    foreach (var item in RoomDetailsList.Where(i => i.PayStatus == 0 && !i.IsGiving))
                    {
                        // NotFilter reverses the test. Rows in premints, and the timed project
                        // when saleroomfree is AllowFree, are excluded and named; all other rows
                        // are counted.
                        if (item.type == 0)
                        {
                            if (membertype.saleroomfree == (int)SaleRoomFree.AllowFree && item.projectId == "00000000000000000001")
                            {
                                tips += item.Name + ",";
                            }
                            else if (premints.FirstOrDefault(i => i.itemid == item.projectId) != null)
                            {
                                tips += item.Name + ",";
                            }

                            else
                            {
                                selectamt += item.ActualPrice;
                                project.Add(item.billid);
                            }
                        }
                        else
                        {
                            if (premints.FirstOrDefault(i => i.itemid == item.productId) != null)
                            {
                                tips += "【" + item.Name + "】,";
                            }
                            else
                            {
                                selectamt += item.ActualPrice;
                                product.Add(item.onlyid);
                            }
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(tips))
                    {
                        CMessageBox.Show("当前" + tips + "不能使用会员卡支付，其他的可使用会员卡支付");
                    }
                    
                }

                // When salelimitflag is ALL and nothing was summed, the current
                // memberpaymentAmount stays eligible. Otherwise the received amount and
                // MaLingAmount come off the sum: 200 summed with 50 received and 0 MaLing leaves
                // 150.
                if (membertype.salelimitflag == (int)SaleLimitFlag.ALL && selectamt == 0)
                {
                    //可以全场使用
                    selectamt = memberpaymentAmount;
                }
                else
                {
                    selectamt -= ReceivedAmount;
                    selectamt -= MaLingAmount;

                }
                //salelimitflag="0" 全场均可以使用


                //*************  计算赠送规则  ****************************
                if (membertype.saleruleflag == (int)MemberGivenRule.Amount)
                {
                    // NormalRule: only a sum strictly above salebaseamt qualifies, and the card
                    // then pays at most saleuseamt. With base 100 and use 30, a sum of 150 gives
                    // 30; a sum of exactly 100 shows the message and gives 0.
                    if (membertype.saleruledoubleflag == (int)SaleRuleDouBleFlag.NormalRule)
                    {
                        if (selectamt > membertype.salebaseamt)
                        {
                            //正常规则
                            selectamt = membertype.saleuseamt > selectamt ? selectamt : membertype.saleuseamt;
                        }
                        else
                        {
                            CMessageBox.Show("未满指定消费金额" + membertype.salebaseamt);
                            selectamt = 0;
                        }
                    }
                    else if (membertype.saleruledoubleflag == (int)SaleRuleDouBleFlag.UsedTime)
                    {
                        // UsedTime stacks the allowance for each full salebaseamt reached: sum
                        // 250, base 100 and use 30 give (int)2.5 = 2, so 60, capped at the sum.
                        if (selectamt > membertype.salebaseamt)
                        {
                            //消费叠加规则
                            decimal givenamt = ((int)(selectamt / membertype.salebaseamt)) * membertype.saleuseamt;

                            selectamt = givenamt > selectamt ? selectamt : givenamt;
                        }
                        else
                        {
                            CMessageBox.Show("未满指定消费金额" + membertype.salebaseamt);
                            selectamt = 0;
                        }
                    }
                }
                else if (membertype.saleruleflag == (int)MemberGivenRule.Discount)
                {
                    //折扣方式
                    if (selectamt > membertype.salebaseamt)
                    {
                        //正常规则
                        selectamt = (selectamt * membertype.saleuseamt) / 100 > selectamt ? selectamt : (selectamt * membertype.saleuseamt / 100);
                    }
                    else
                    {
                        // The discount rule also gives 0 at or below the base. Above it, the card
                        // covers selectamt × saleuseamt / 100, never more than selectamt: 200 at
                        // 80 gives 160.
                        CMessageBox.Show("未满指定消费金额" + membertype.salebaseamt);
                        selectamt = 0;
                    }
                }
                // A saleruleflag matching neither rule keeps the amount computed above; the result
                // replaces memberpaymentAmount.
                memberpaymentAmount = selectamt;
            }
            else
            {
                // No gift rule applies here. Eligible rows are summed, and the part of
                // memberpaymentAmount outside them is tracked in meiyongamt.
                decimal selectamt = 0;


                decimal meiyongamt = 0;
                if (membertype.salelimitflag == (int)SaleLimitFlag.JY)
                {
                    //salelimitflag="1" 打折项目可以使用  需要判断消费增中允许使用会员卡的给出提示
                    foreach (var item in RoomDetailsList.Where(i => i.PayStatus == 0 && !i.IsGiving))
                    {
                        if (item.type == 0)
                        {
                            // Same eligibility as the JY case of the first scheme, tested in the
                            // opposite order and with no message.
                            if (premints.FirstOrDefault(i => i.itemid == item.projectId) != null)
                            {
                                //如果选中的为会员卡允许支付的项目
                                selectamt += item.ActualPrice;
                                project.Add(item.billid);
                            }
                            else if (membertype.saleroomfree == (int)SaleRoomFree.AllowFree && item.projectId == "00000000000000000001")
                            {
                                //如果选中的为计时数据所在会员卡允许支持计时，支持使用会员卡支付时，可支付计时项目金额
                                selectamt += item.ActualPrice;
                                project.Add(item.billid);
                            }
                        }
                        else
                        {
                            if (premints.FirstOrDefault(i => i.itemid == item.productId) != null)
                            {
                                //如果选中的为会员卡允许支付的项目
                                selectamt += item.ActualPrice;
                                product.Add(item.onlyid);
                            }
                        }
                    }
                }
                else if (membertype.salelimitflag == (int)SaleLimitFlag.NotFilter)
                {
                    string tips = string.Empty;
                    //salelimitflag="2" 非优惠项目可以使用  需要判断消费增中允许使用会员卡的给出提示
                    foreach (var item in RoomDetailsList.Where(i => i.PayStatus == 0 && !i.IsGiving))
                    {
                        if (item.type == 0)
                        {
                            // Under NotFilter, the timed project with saleroomfree AllowFree is
                            // neither counted nor named, and rows in premints are excluded.
                            if (membertype.saleroomfree == (int)SaleRoomFree.AllowFree && item.projectId == "00000000000000000001")
                            {
                            }
                            else
                            {
                                if (premints.FirstOrDefault(i => i.itemid == item.projectId) != null)
                                {
                                    //如果选中的为会员卡允许支付的项目
                                    tips += item.Name + ",";
                                }
                                else
                                {
                                    selectamt += item.ActualPrice;
                                    project.Add(item.billid);
                                }
                            }
                        }
                        else
                        {
                            if (premints.FirstOrDefault(i => i.itemid == item.productId) != null)
                            {
                                //如果选中的为会员卡允许支付的项目
                                tips += "【" + item.Name + "】,";
                            }
                            else
                            {
                                selectamt += item.ActualPrice;
                                product.Add(item.onlyid);
                            }
                        }
                    }
                }

                // With ALL and nothing summed, all of memberpaymentAmount is eligible and nothing
                // is left over. Otherwise the sum is capped at memberpaymentAmount and the rest
                // goes to meiyongamt: 300 due with 200 eligible leaves 100.
                if (membertype.salelimitflag == (int)SaleLimitFlag.ALL && selectamt == 0)
                {
                    //可以全场使用
                    selectamt = memberpaymentAmount;
                    meiyongamt = 0;
                }
                else
                {
                    selectamt = selectamt > memberpaymentAmount ? memberpaymentAmount : selectamt;
                    meiyongamt = memberpaymentAmount - selectamt;
                }


                #region 赠送金额
                // If the eligible amount exceeds givemoney, gift money is used in full and capital
                // covers the rest: due 300, eligible 200, gift 50 and capital 500 give 50 + (300 −
                // 50) = 300. When eligible minus gift exceeds capital, only the capital is added:
                // eligible 300, gift 50 and capital 100 give 150.
                if (selectamt > Member.givemoney)
                {
                    pcgivemoney = Member.givemoney;

                    if ((selectamt - Member.givemoney) > Member.capitalmoney)
                    {
                        pccapitalmoney = Member.capitalmoney;
                    }
                    else
                    {

                        pccapitalmoney = memberpaymentAmount - Member.givemoney;

                    }
                    memberpaymentAmount = pccapitalmoney + pcgivemoney;
                }
                else
                {
                    // When gift money covers all eligible rows, gift pays that amount and capital
                    // pays the non-eligible remainder, so the total stays at the amount due: 40
                    // eligible of 300 gives 40 + 260.
                    pcgivemoney = selectamt;
                    pccapitalmoney = meiyongamt;
                    memberpaymentAmount = pccapitalmoney + pcgivemoney;
                }
                #endregion
            }

            // The dictionary always holds exactly the keys "product" and "project", and either
            // list may be empty.
            membernewbillids.Add("product", product);
            membernewbillids.Add("project", project);
            return membernewbillids;
            #endregion
        }
    }
}
