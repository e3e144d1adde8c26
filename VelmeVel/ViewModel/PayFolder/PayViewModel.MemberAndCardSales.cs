/*
 * Finishes a paid sale and attaches a member to the payment window, then reprices the order lines
 * for that member. After a successful sale upload, the code may open the cash box and print
 * receipts and shoe tags. It then unlocks the rooms or hand cards and closes the window. A member
 * can come from a typed code, the IC card reader, face detection or a selection dialog, and
 * MemberCheckedAndCalc checks that member before applying room discounts, a discount package,
 * count-card uses, promotions and coupon counts, then calls Calculate. Member, RoomDetailsList,
 * CardNumList, saleMaster and isrefresh are shared across these methods, so the order in which
 * they are updated matters.
 */
using AutoMapper;
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using VelmeVel.ViewModel.Promotion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.View.MemberManageFolder;
using Newtonsoft.Json.Linq;
using GalaSoft.MvvmLight.Command;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 付款视图模型
    /// </summary>
    public partial class PayViewModel : BaseViewModel
    {
        /// <summary>
        /// 上传数据
        /// </summary>
        private void ActionUpLoadOrderCommand()
        {
            // UpLoadSaleInfo gets the hand-card choice as the string "1" or "0". Cash box,
            // printing and closing run only when the upload returns true; otherwise the JZ area is
            // hidden and the CZDD area is shown.
            string handcardIsChecked1 = handCardIsChecked ? "1" : "0";
            var flahg = orderBusiness.UpLoadSaleInfo(true, handcardIsChecked1, true);
            if (flahg == true)
            {
                // The cash box opens once if at least one payway in the sale has opencashflag 1,
                // however many such payways there are.
                if (saleMaster.SalePaywayDtos.Where(c => c.opencashflag == 1).Count() > 0)
                {
                    Log4NetService.NotesToFile("上传单据打印小票开钱箱...");
                    ICashBoxBusiness cashbox = new ComBusinessLayer.BaseBusiness.CashBoxBusiness();
                    cashbox.PushCashBoxHandle();
                }

                // Receipts are produced when PrintPT is "1" or when WechatTicketFlag is "1".
                if (PrintPT == "1" || ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.WechatTicketFlag == "1")//如果打印小票
                {
                    var VipInfo = new t_vip_infoDto();
                    // The shared Member object is changed in place: nowmoney is reloaded so the
                    // receipt shows the balance after this sale, and bname is filled from the
                    // store looked up by bsid.
                    if (Member != null)
                    {
                        VipInfo = memberBusiness.QueryPrnVIPByID(Member.vipid);
                        //会员就得优先打印变更后的卡余额信息
                        if (VipInfo != null)
                        {
                            Member.nowmoney = VipInfo.nowmoney;
                        }
                        //添加门店名称
                        var storeInfo = storeBusiness.GetStoreById(Member.bsid.ToString());
                        if (storeInfo != null)
                        {
                            Member.bname = storeInfo.name;
                        }
                    }

                    // Printing runs on a background task, so closing the window below does not
                    // wait for it. The task reads saleMaster, Member and CardNumList at the time
                    // it runs.
                    Task.Factory.StartNew(() => {
                        var prnsend = new PrnSendModelDto();
                        prnsend.PrnTicketNums = 1;
                        prnsend.TicketRePrint = false;

                        var memberDto = Member;
                        // When the sale carries a vipid different from the current Member, that
                        // sale's member is looked up and printed instead. If the lookup returns
                        // null, the current Member is used.
                        if (memberDto != null && !string.IsNullOrWhiteSpace(saleMaster.vipid) && !saleMaster.vipid.Equals(memberDto.vipid))
                        {
                            var sMember = memberBusiness.QueryPrnVIPByID(saleMaster.vipid);
                            if (sMember != null)
                            {
                                memberDto = sMember;
                            }
                        }

                        // PrnNums separate print calls are made, each with PrnTicketNums 1; a
                        // PrnNums of 0 prints nothing.
                        for (int i = 0; i < ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.PrnNums; i++)
                        {
                            prnModelBusiness.PrnTickInfoThread(saleMaster, CardNumList?.ToList(), memberDto, ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam, prnsend);                          
                        }
                    });
                }

                // Shoe tags print on the calling thread, and only when ShoePrintPT is "1" and the
                // sale has at least one hand-card record.
                if (ShoePrintPT == "1" && saleMaster.SaleHandcardDtos != null && saleMaster.SaleHandcardDtos.Count() > 0)//如果打印鞋牌信息
                {
                    var handcardnos = "";
                    var sepstr = ",";
                    // Duplicate hand-card numbers collapse to one, in order of first appearance;
                    // e.g. A, A, B gives "A,B". The result is stored on saleMaster before
                    // printing.
                    handcardnos = string.Join(sepstr, saleMaster.SaleHandcardDtos?.GroupBy(c => new { c.handcardno }).Select(g => g.First()?.handcardno)?.ToList());
                    saleMaster.handcardnos = handcardnos;

                    // The member refresh is repeated here because this block can run when the
                    // receipt block above did not.
                    var VipInfo = new t_vip_infoDto();
                    if (Member != null)
                    {
                        VipInfo = memberBusiness.QueryPrnVIPByID(Member.vipid);
                        //会员就得优先打印变更后的卡余额信息
                        if (VipInfo != null)
                        {
                            Member.nowmoney = VipInfo.nowmoney;
                        }
                        //添加门店名称
                        var storeInfo = storeBusiness.GetStoreById(Member.bsid.ToString());
                        if (storeInfo != null)
                        {
                            Member.bname = storeInfo.name;
                        }
                    }

                    var prnsend = new PrnSendModelDto();
                    prnsend.PrnTicketNums = 1;
                    prnsend.TicketRePrint = false;
                    prnModelBusiness.PrnShoeTickInfoThread(saleMaster, Member, ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam, prnsend);
                }

                Log4NetService.NotesToFile("支付成功关闭付款页面");
                // In aggregate mode the bill stays locked and the window stays open.
                if (!_isAggregate)
                {
                    NolockBill();
                    _OkcloseAction();
                }
            }
            else
            {
                JZVisibility = Visibility.Collapsed;
                CZDDVisibility = Visibility.Visible;
            }


        }
        /// <summary>
        /// 解锁单据
        /// </summary>
        public void NolockBill() {
            // Rooms take precedence: when roomids is set, handcardids are not unlocked in this
            // call. When both are empty, nothing is unlocked.
            if (!string.IsNullOrWhiteSpace(roomids))
            {
                apiRoomBusiness.NolockBill(roomids, "");
            }
            else if(!string.IsNullOrWhiteSpace(handcardids))
                apiRoomBusiness.NolockBill("",handcardids);
        }
        /// <summary>
        /// 开始搜索会员信息并重新计算
        /// </summary>
        private void ActionMemberSearchCommand()
        {
            // The card reader is used only when no code was typed and both port and baud differ
            // from "NONE", ignoring case. The read value goes into m_InputCode and is then read
            // back through InputCode.
            if (string.IsNullOrWhiteSpace(m_InputCode) && ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE" && ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.ICReaderBaud.ToUpper() != "NONE")
            {
                m_InputCode = _ICCarderBusiness.ReadCard();
            }
            Log4NetService.NotesToFile("开始查询会员号码：" + InputCode);
            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请输入手机号或者卡号查询", MessageBoxButton.OK);
                return;
            }

            // MemberCheckedAndCalc runs on whatever Member holds after the lookup. That can still
            // be the earlier member when the lookup showed an error or returned -1.
            GetMember(InputCode);
            MemberCheckedAndCalc();
            // The input is cleared so the next search or card read starts empty.
            InputCode = string.Empty;
        }
        /// <summary>
        /// 检查会员属性并计算价格
        /// </summary>
        private void MemberCheckedAndCalc()
        {
            // A cardstatus of 0, 2 or 3 shows a message, clears Member and stops; any other value
            // continues.
            if (Member != null)
            {
                if (Member.cardstatus == 0) //0-停用 1-正常 2-挂失 3-作废
                {
                    CMessageBox.Show("当前会员已经停用,无法使用", MessageBoxButton.OK);
                    Member = null;
                    return;
                }
                else if (Member.cardstatus == 2)
                {
                    CMessageBox.Show("当前会员已经挂失,无法使用", MessageBoxButton.OK);
                    Member = null;
                    return;
                }
                else if (Member.cardstatus == 3)
                {
                    CMessageBox.Show("当前会员已经作废,无法使用", MessageBoxButton.OK);
                    Member = null;
                    return;
                }
            }

            if (Member != null)
            {
                // Expiry is enforced only when validflag is 1, comparing validdate with the local
                // clock.
                if (Member.validflag == 1 && Member.validdate < System.DateTime.Now)
                {
                    CMessageBox.Show("当前会员已过期，请续期" + Environment.NewLine + Environment.NewLine + "到期时间：" + Member.validdate, MessageBoxButton.OK);
                    Member = null;
                    return;
                }
                else
                {
                    // isrefresh becomes true once a discount package has been matched. Later
                    // member checks then reset line prices first, so the previous member's pricing
                    // does not carry over.
                    if (isrefresh)
                    {
                        ResetProduct();
                    }

                    var membertype = memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                    if (membertype != null)
                    {
                        if (!string.IsNullOrWhiteSpace(membertype.roomfeedis))
                        {
                            // roomfeedis is a percentage of OriginalPrice, applied only to lines
                            // with this fixed projectId. E.g. OriginalPrice 200 with roomfeedis
                            // "80" gives ActualPrice 160 and DiscountPrice 40. A non-numeric value
                            // makes Convert.ToDecimal throw.
                            var _RoomDetailsDtos = RoomDetailsList.Where(i => i.projectId == "00000000000000000001");
                            if (_RoomDetailsDtos != null)
                            {
                                foreach (var item in _RoomDetailsDtos)
                                {
                                    item.ActualPrice = item.OriginalPrice * Convert.ToDecimal(membertype.roomfeedis) / 100;
                                    item.DiscountPrice = item.OriginalPrice - item.OriginalPrice * Convert.ToDecimal(membertype.roomfeedis) / 100;
                                }
                            }
                        }
                        else
                        {
                            // Without a roomfeedis value, those lines return to full price with no
                            // discount.
                            var _RoomDetailsDtos = RoomDetailsList.Where(i => i.projectId == "00000000000000000001");
                            if (_RoomDetailsDtos != null)
                            {
                                foreach (var item in _RoomDetailsDtos)
                                {
                                    item.ActualPrice = item.OriginalPrice;
                                    item.DiscountPrice = 0;
                                }
                            }
                        }
                        #region 会员类型对应优惠折扣方案与自由折扣方案选中

                        // The member type's discounttypeid picks the matching package. If none
                        // matches and a package other than "0" is selected, ResetDiscount clears
                        // it.
                        var findMentDikcount = SourceDiscountPackageList.FirstOrDefault(i => i.billid == membertype.discounttypeid);

                        if (findMentDikcount != null)
                        {
                            SelectDiscountBillid = findMentDikcount.billid;
                            isrefresh = true;
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(SelectDiscountBillid) && SelectDiscountBillid != "0")
                            {
                                ResetDiscount();
                            }
                        }

                        #endregion
                    }
                    // Only the member-card payway ends up checked; every other payway is
                    // unchecked.
                    PaymentList.ToList().ForEach(item => { item.IsChecked = (item.payid == Constants.PAY_MEMBERCARD); });

                    //剩余可赠送次数
                    Task.Factory.StartNew(() =>
                    {
                        // The background task hands its work straight to the UI dispatcher at
                        // Background priority and waits there. These service calls therefore run
                        // on the UI thread, possibly after Calculate below has already run.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The cast expects Data to be a List<MemberCardNumDto>. When the
                            // member has count cards left, MemberCardNumSales applies them to the
                            // selected lines and recalculates.
                            var result = apiMemberBusiness.GetCardNumRefundList(Member, "1");
                            if (result.Success)
                            {
                                var datList = (List<MemberCardNumDto>)result.Data;
                                CardNumList = datList.ToObservableCollection();

                                if (CardNumList != null && CardNumList.Count > 0)
                                {
                                    MemberCardNumSales();
                                }
                            }

                            #region 获取会员优惠券列表

                            // The badge count adds coupons and gift certificates; e.g. 2 coupons
                            // and 1 certificate give 3. A failed call adds nothing to the count.
                            var saleMasterParm = GetmemberCouponsParm();
                            var couponsCount = 0;
                            var result3 = apiMemberBusiness.GetMemeberAvailableCouponsList(Member.vipid, saleMasterParm, saleMasterParm.SaleProjectDtos);
                            if (result3.Success)
                            {
                                var dataList = result3.Data as ObservableCollection<VipMemberCouponsDto>;
                                if (dataList != null && dataList.Count > 0)
                                {
                                    couponsCount = dataList.Count;
                                    VipMemberCouponsCountVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    VipMemberCouponsCountVisibility = Visibility.Collapsed;
                                }
                            }

                            #endregion

                            var result2 = apiMemberBusiness.GetVipGiftCertificate(Member.vipid, saleMasterParm.SaleProjectDtos, saleMasterParm.SaleProductDtos);
                            if (result2.Success)
                            {
                                var dataList = result2.Data as ObservableCollection<VipGiftCertificateDto>;
                                if (dataList != null && dataList.Count > 0 )
                                {
                                    couponsCount += dataList.Count;
                                    VipMemberCouponsCountVisibility = Visibility.Visible;
                                }
                                else {
                                    // An empty certificate list leaves the badge visible if
                                    // coupons were found just above.
                                    VipMemberCouponsCountVisibility = couponsCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                                }
                            }
                            VipMemberCouponsCount = couponsCount;
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    });


                    #region 获取产品ID
                    // Product ids come from type 1 lines and project ids from type 0 lines,
                    // skipping gifted and set-meal-content lines. These ids drive the promotion
                    // lookup.
                    var productIds = RoomDetailsList.Where(i => i.type == 1
                                                        && !i.IsGiving
                                                        && i.setmealinflag == 0)
                                                        .Select(j => j.productId)
                                                        .ToList();

                    var projectIds = RoomDetailsList.Where(i => i.type == 0
                                                        && !i.IsGiving
                                                        && i.setmealinflag == 0)
                                                        .Select(j => j.projectId)
                                                        .ToList();

                    var registerResult = apiPromotionBusiness.GetValidFindList(projectIds, productIds);
                    // A failure is only logged. Promotions apply only when Data is a non-empty
                    // List<PromotionDto>.
                    if (!registerResult.Success)
                    {
                        Log4NetService.NotesToFile("获取促销失败" + registerResult.Message);
                    }

                    var promotiondtos = registerResult.Data as List<PromotionDto>;

                    if (promotiondtos != null && promotiondtos.Count > 0)
                    {
                        t_vip_infoDto presentMember;
                        // GetPresent returns a replacement list for RoomDetailsList; the
                        // presentMember output is not used here.
                        RoomDetailsList = PromotionService.GetPresent(Member, RoomDetailsList, promotiondtos, out presentMember);
                    }

                    #endregion

                    // This totals the room discount, the package selection and the promotions.
                    // Count-card uses applied on the dispatcher call Calculate again afterwards.
                    Calculate();
                }

            }
        }
        private void ActionMemberFaceDetectCommand()
        {
            // A null result ends the command with Member unchanged.
            var logMemberDto = FaceService.MemberFaceDetect(null, OwnerWindow);
            if (logMemberDto == null)
            {
                return;
            }
            Member = logMemberDto;
            MemberCheckedAndCalc();
        }


        /// <summary>
        /// Lines with paytype 1 are left alone. Other lines go back to list pricing: type 1 uses
        /// Count*Price and others Count*SellPrice. E.g. Count 2, SellPrice 50 and OriginalPrice 100
        /// give ActualPrice 100 and DiscountPrice 0. Card number, consumption type and valid date
        /// are cleared so count-card uses are released.
        /// </summary>
        public void ResetProduct()
        {
            foreach (var item in RoomDetailsList)
            {
                if (item.paytype != 1)
                {
                    item.ActualPrice = item.type == 1 ? item.Count * item.Price : item.Count * item.SellPrice;
                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                    item.Discount = 100;
                    item.Price = item.Price;
                    item.paytype = 0;
                    item.cardno = "";

                    item.consumptionstypeid = "";
                    item.validdate = null;
                    if (!item.IsGiving)
                    {
                        item.paytype = 0;
                    }
                }
            }
            // Coupon amount, coupon number and gift certificates are cleared so a new calculation
            // does not inherit the previous selection.
            VipMemberCouponsAmt = 0m;
            VipMemberCouponsfno = "";
            DisplayVipMemberCouponsAmt = "";
            vipGiftCertificateDtoList = null;
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        /// <param name="code">会员ID|卡号|手机号码</param>
        /// <returns>-1 未查到会员信息  -2 查到会员新信息  1 查询到会员信息 </returns>
        public int GetMember(string code, bool newMember = false, bool accurately = false)
        {
            var isQyzmh = false;
            var qyzmCodeNo = "";
            // Everything from the first "&" onward is dropped; e.g. "12345&x" becomes "12345". An
            // "&" at position 0 leaves the code unchanged.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }
            //线上查询本地没有提示用启用在新会员号替代
            if (accurately && CommBusiness.systemParam.IsOnline)
            {
                var _localList = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                if (_localList != null && _localList.Count() > 0)
                {
                    #region 启用选择切多个会员
                    if (_localList.Count() > 1)
                    {
                        // When the MemberSelectStatusFlag parameter is "1" (default "1") and
                        // exactly one candidate has cardstatus 1, that candidate is chosen without
                        // a dialog. Otherwise the user chooses.
                        var _flag = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");
                        if (_flag != null && _flag.value == "1" && _localList.Where(c => c.cardstatus == 1).Count() == 1)
                        {
                            var _first = _localList.Where(c => c.cardstatus == 1).First();
                            code = _first.vipid;
                            qyzmCodeNo = _first.vipno;
                        }
                        else
                        {
                            var _selectView = new MemberSelectView(_localList, code);
                            _selectView.Owner = OwnerWindow;
                            BaseHelper.WindowTopmoust(_selectView);
                            var dialogbool = _selectView.ShowDialog();
                            // Cancelling the dialog returns -1 and leaves Member unchanged.
                            if (!(bool)dialogbool)
                                return -1;
                            var _viewModel = (_selectView.DataContext as MemberSelectViewModel);
                            if (_viewModel != null && _viewModel.CurrentMember == null)
                                return -1;
                            if (_viewModel != null)
                            {
                                code = _viewModel.CurrentMember.vipid;
                                qyzmCodeNo = _viewModel.CurrentMember.vipno;
                            }
                        }
                    }
                    else
                    {
                        code = _localList[0].vipid;
                        qyzmCodeNo = _localList[0].vipno;
                    }
                    #endregion
                    isQyzmh = true;
                }
            }

            // A failed query shows its message and returns -1.
            var result = memberBusiness.GetMemberList(code, "1", "50", accurately, isQyzmh, qyzmCodeNo);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message, MessageBoxButton.OK);
                return -1;
            }
            var result1 = result.Data as List<t_vip_infoDto>;

            // With no results, the method returns -2 silently when newMember is requested and the
            // system is online. Otherwise it shows the empty warning and returns -1.
            if (result1.Count <= 0)
            {
                if (newMember && CommBusiness.systemParam.IsOnline)
                    return -2;

                CMessageBox.Show(Constants.MemberEmptyWarning, MessageBoxButton.OK);
                return -1;
            }
            else if (result1.Count > 1)
            {

                var _flag = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");

                // The same single-active-card rule as above is applied to the query results.
                if (_flag != null && _flag.value == "1" && result1.Where(c => c.cardstatus == 1).Count() == 1)
                {
                    Member = result1.Where(c => c.cardstatus == 1).First();
                }
                else
                {
                    var _selectView = new MemberSelectView(result1, code);
                    _selectView.Owner = OwnerWindow;
                    BaseHelper.WindowTopmoust(_selectView);
                    var dialogbool = _selectView.ShowDialog();
                    if (!(bool)dialogbool)
                        return -1;
                    var _viewModel = (_selectView.DataContext as MemberSelectViewModel);
                    // A confirmed dialog with no member chosen keeps the previous Member, yet the
                    // method still returns 1.
                    if (_viewModel.CurrentMember != null)
                    {
                        Member = _viewModel.CurrentMember;
                    }
                }
            }
            else
            {
                Member = result1[0];
            }

            // 1 is returned whenever the query found members and any dialog was confirmed.
            return 1;
        }

        /// <summary>
        /// 次卡选择命令
        /// </summary>
        private void ActionCardNumSaleCommand()
        {

            // Count-card use needs a member with a vipid and at least one line with a projectId.
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息", MessageBoxButton.OK);
                return;
            }
            var projectIdList = RoomDetailsList?.Where(i => !string.IsNullOrWhiteSpace(i.projectId))?.Select(i => i.projectId)?.ToList();

            if (projectIdList == null || !projectIdList.Any())
            {
                CMessageBox.Show("请选择项目进行次卡消费", MessageBoxButton.OK);
                return;
            }
            // The dialog starts from the current CardNumList. After OK, ResetProduct releases
            // earlier card uses and the dialog's list replaces CardNumList.
            var _cardNumSalesView = new MemberCardNumSalesView(Member, projectIdList, CardNumList);
            BaseHelper.WindowTopmoust(_cardNumSalesView);
            _cardNumSalesView.Owner = OwnerWindow;
            var dialogbool = _cardNumSalesView.ShowDialog();
            if ((bool)dialogbool)
            {
                #region 次卡消费
                ResetProduct();
                var _viewModel = _cardNumSalesView.DataContext as MemberCardNumSalesViewModel;
                CardNumList = _viewModel.CardNumList;
                // Each line that is not gifted and not set-meal content takes one use from the
                // first consumption for its project that has count above 0. That count is
                // decremented, so with a count of 1, only the first of two same-project lines is
                // covered.
                foreach (var item in RoomDetailsList)
                {
                    if (!item.IsGiving && item.setmealinflag != 1)
                    {
                        var _consumption = _viewModel.ConsumptionsList.Where(i =>
                        {
                            if (i.projectid == item.projectId)
                            {
                                int qty;
                                if (int.TryParse(item.Count.ToString(), out qty))
                                {
                                    return i.count > 0;
                                }
                            }
                            return false;
                        }).FirstOrDefault();
                        if (_consumption != null && _consumption.count > 0)
                        {
                            // The line is made free with paytype 3, and the card number, type and
                            // valid date are copied for later printing and card settlement.
                            item.paytype = 3;
                            item.ActualPrice = 0;
                            item.Discount = 0;
                            item.DiscountPrice = 0;
                            item.Price = 0;
                            _consumption.count -= 1;
                            item.cardno = _consumption.cardno;
                            item.consumptionstypeid = _consumption.typeid;
                            item.validdate = _consumption.validdate;
                        }
                    }
                }

                Calculate();
                #endregion
            }
        }

        /// <summary>
        /// 使用次卡
        /// </summary>
        private void MemberCardNumSales()
        {
            // Only selected lines are considered. Each use raises the card's inputnum, so with
            // surplusNum 2 and inputnum 1, one more line can be covered and the next cannot.
            foreach (var item in RoomDetailsList.Where(i => i.IsSelected))
            {
                    if (!item.IsGiving && item.setmealinflag != 1)
                    {
                        int count;
                        MemberCardNumDto memberCardNumDto;
                        if (int.TryParse(item.Count.ToString(), out count))
                        {
                            // The first unexpired card for the project with uses left is used.
                            memberCardNumDto = CardNumList.FirstOrDefault(i => i.projectid == item.projectId && i.inputnum < i.surplusNum && i.validdate > DateTime.Now);
                            if (memberCardNumDto != null && memberCardNumDto.validdate > DateTime.Now && memberCardNumDto.inputnum < memberCardNumDto.surplusNum)
                            {
                                item.paytype = 3;
                                item.ActualPrice = 0;
                                // OriginalPrice is recomputed from SellPrice so the line keeps its
                                // full value while ActualPrice becomes 0.
                                item.OriginalPrice = item.Count * item.SellPrice;
                                item.DiscountPrice = 0;
                                item.Discount = 0;
                                item.Price = 0;
                                memberCardNumDto.inputnum += 1;
                                item.cardno = memberCardNumDto.cardno;
                                item.consumptionstypeid = memberCardNumDto.typeid;
                                item.validdate = memberCardNumDto.validdate;
                            }
                        }
                    }
            }
            Calculate();
        }


        /// <summary>
        /// 会员剩余次数
        /// </summary>
        public bool MemberCardPay()
        {
            // One entry is sent per card with inputnum above 0, carrying type, project, name, use
            // count, valid date and card number.
            var prms = new List<Dictionary<object, object>>();

            foreach (var item in CardNumList.Where(i => i.inputnum > 0).ToList())
            {
                var d = new Dictionary<object, object>();
                d.Add("typeid", item.typeid);
                d.Add("projectid", item.projectid);
                d.Add("name", item.projectname);
                d.Add("cardnum", item.inputnum);
                d.Add("validdate", item.validdate);
                d.Add("cardno", item.cardno);
                prms.Add(d);
            }

            // A new member bill number is fetched on every call.
            var _billno = memberBusiness.GetMemberBillNo();
            var nableResult = apiMemberBusiness.CardNumSales(Member, prms, Remark, _billno, "1");
            // On failure the message is shown and false is returned, leaving Member unchanged.
            if (!nableResult.Success)
            {
                CMessageBox.Show(nableResult.Message, MessageBoxButton.OK);
                return false;
            }

            if (nableResult.Data != null)
            {
                // The returned data replaces Member, so later steps see the member's updated
                // balances.
                var _Member = (t_vip_infoDto)nableResult.Data;

                Member = _Member;
            }
            return true;
        }

    }
}
