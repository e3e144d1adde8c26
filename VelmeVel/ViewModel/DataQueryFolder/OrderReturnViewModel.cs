/*
 * Runs the return dialog for one sale bill. It offers a whole-bill return (OK) and a partial
 * return of selected lines. The constructor takes the bill's master row, and Init loads its
 * project lines and payways into SaleProjectList and SalePaywayList, which both commands read. A
 * whole return first refunds the original payments or chooses cash, then OrderReturn saves a
 * sign-flipped copy of the bill. A partial return checks the selected quantities, prices them, and
 * lets OrderPartReturnView split the refund. It then reverses each chosen payway, saves a new
 * return bill, prints it and calls Init again to reload what is left.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.DataQueryFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using SeviceLayer.IData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    /// <summary>
    /// 订单退货
    /// </summary>
    public class OrderReturnViewModel : BaseViewModel
    {
        #region 变量属性      

        /// <summary>
        /// Bill lines shown in the grid; the return logic reads their qty, retqty (already
        /// returned), currentrtnqty (to return now), IsSelected, paytype and douyinflag.
        /// </summary>
        ObservableCollection<t_sale_projectDto> m_SaleProjectList = new ObservableCollection<t_sale_projectDto>();
        public ObservableCollection<t_sale_projectDto> SaleProjectList
        {
            get { return m_SaleProjectList; }
            set
            {
                m_SaleProjectList = value;
                RaisePropertyChanged(() => SaleProjectList);
            }
        }

        /// <summary>
        /// Observable copy of SalePaywayList, passed as a list to the partial-return dialog so it
        /// can split the refund over the original payments.
        /// </summary>
        ObservableCollection<t_sale_paywayDto> m_OSalePaywayList;
        public ObservableCollection<t_sale_paywayDto> OSalePaywayList
        {
            get { return m_OSalePaywayList; }
            set
            {
                m_OSalePaywayList = value;
                RaisePropertyChanged(() => OSalePaywayList);
            }
        }

        /// <summary>
        /// Payways of the original bill as returned in Data2 by GetOrderDetail; the as-cast leaves
        /// it null when Data2 is not that list type.
        /// </summary>
        public List<t_sale_paywayDto> SalePaywayList { get; set; }

        t_sale_masterDto m_Salemaster;
        public t_sale_masterDto Salemaster
        {
            get { return m_Salemaster; }
            set
            {
                m_Salemaster = value;
                RaisePropertyChanged(() => Salemaster);
            }
        }

        /// <summary>
        /// Whole-bill refund amount as text, shown in the confirmation box and parsed again for a
        /// cash refund.
        /// </summary>
        string m_ReturnAmt;
        public string ReturnAmt
        {
            get { return m_ReturnAmt; }
            set
            {
                m_ReturnAmt = value;
                RaisePropertyChanged(() => ReturnAmt);
            }
        }

        string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }

        /// <summary>
        /// Refund route choices as anonymous objects with payid and name: "0" returns the money by
        /// the original payments, "1" pays it back in cash.
        /// </summary>
        ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set
            {
                m_PaywayList = value;
                RaisePropertyChanged("PaywayList");
            }
        }

        object m_SelectPayway;
        public object SelectPayway
        {
            get { return m_SelectPayway; }
            set
            {
                m_SelectPayway = value;
                RaisePropertyChanged("SelectPayway");
            }
        }

        /// <summary>
        /// Chosen route id, read by ActionOKCommand and OrderReturn; the constructor sets it to
        /// "0".
        /// </summary>
        string m_SelectPaywayId;
        public string SelectPaywayId
        {
            get { return m_SelectPaywayId; }
            set
            {
                m_SelectPaywayId = value;
                RaisePropertyChanged("SelectPaywayId");
            }
        }

        /// <summary>
        /// Business services are created per view model instance and are used only by this class's
        /// methods.
        /// </summary>
        IApiOrderBusiness orderBusiness = new ApiOrderBusiness();
        IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();
        IPayBusiness payBusiness = new PayBusiness();
        IReturnBusiness returnBusiness = new ReturnBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        public IMasterDBBusiness masterDB = new MasterDBBusiness();
        PaymentBusiness Paybusiness = new PaymentBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IJKCardMemberBusiness jKCardMemberBusiness = new JKCardMemberBusiness();
        #endregion

        /// <summary>
        /// Set once the card visits were restored, so that OK again after a failed refund does not
        /// restore them a second time.
        /// </summary>
        private bool isCardBack;

        /// <summary>
        /// Each read of the property builds a new RelayCommand around the same handler.
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }

        public ICommand PartReturnCommand
        {
            get { return new RelayCommand(ActionPartReturnCommand); }
        }

        public OrderReturnViewModel(t_sale_masterDto master)
        {
            // Salemaster must be set before Init, which reads its saleid and fills its product and
            // project lists.
            Salemaster = master;
            Init();
            // The "#0.00" format keeps a leading zero and two decimals, e.g. amt 0.5 becomes
            // "0.50" and 128.5 becomes "128.50".
            ReturnAmt = Salemaster.amt.ToString("#0.00");
            PaywayList = new ObservableCollection<object>(new[] { new { payid = "0", name = "原路退回" }, new { payid = "1", name = "现金" }, });
            SelectPaywayId = "0";

            // Hand-card numbers take precedence over room names; when the bill has neither, both
            // visibilities keep their previous values.
            if (!string.IsNullOrWhiteSpace(master.handcardnos))
            {
                RoomModeVisibility = Visibility.Collapsed;
                HandModeVisibility = Visibility.Visible;
            }
            else if (!string.IsNullOrWhiteSpace(master.roomnames))
            {
                RoomModeVisibility = Visibility.Visible;
                HandModeVisibility = Visibility.Collapsed;
            }
        }

        //退单面板加载
        void Init()
        {
            //WebApi查询订单接口
            BusinessResult response = apiOrderBusiness.GetOderDetails(Salemaster.saleid);
            // On success the detail is fetched from the web API first and then passed through
            // GetOrderDetail, which yields the lines in Data and the payways in Data2.
            if (response.Success)
            {
                t_sale_masterDto master = response.Data as t_sale_masterDto;
                BusinessResult businessResult = returnBusiness.GetOrderDetail(master);
                SaleProjectList = (businessResult.Data as List<t_sale_projectDto>).ToObservableCollection();
                SalePaywayList = businessResult.Data2 as List<t_sale_paywayDto>;
                OSalePaywayList = SalePaywayList?.ToObservableCollection();
                // The fetched product and project rows are copied onto Salemaster, because
                // OrderReturn clones Salemaster and negates exactly these lists.
                Salemaster.SaleProductDtos = master.SaleProductDtos;
                Salemaster.SaleProjectDtos = master.SaleProjectDtos;
            }
            else
            {
                // On failure the lists keep their previous contents, which on the first call are
                // the empty initial collection and null.
                CMessageBox.Show(response.Message);
            }
        }

        /// <summary>
        /// 整单退货
        /// </summary>
        void ActionOKCommand()
        {
            // SelectPaywayId starts as "0", so this check only stops the return if the binding has
            // cleared it.
            if (string.IsNullOrWhiteSpace(SelectPaywayId))
            {
                CMessageBox.Show("请选择退货支付方式");
                return;
            }

            // Any line with a non-zero retqty has already been partly returned, so a whole-bill
            // return is refused.
            int douyincount = SaleProjectList.Where(c => c.retqty != 0).Count();
            if (douyincount > 0)
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.Constants.PartRefundDoNotBillRefund);
                return;
            }

            // Choosing No ends the command before any refund or card change is made.
            if (CMessageBox.Show("退货金额：￥" + ReturnAmt + Environment.NewLine + "\r\n请确认是否整单退货？", "", CMessageBoxButton.YesNO, CMessageBoxImage.None) == CMessageBoxResult.No) return;
            // The group-buy platform name defaults to the first one and is switched only when a
            // matching payway exists, with the Meituan payway checked before Kuaishou.
            if (SaleProjectList.Any(c => c.douyinflag == 1))
            {
                var nm = "抖音";
                if (SalePaywayList.Any(c => c.payid == ComBusinessLayer.BaseBusiness.Constants.PAY_MeiTuanTuanGou))
                {
                    nm = "美团";
                }
                else if (SalePaywayList.Any(c => c.payid == ComBusinessLayer.BaseBusiness.Constants.PAY_KuaiShou))
                {
                    nm = "快手";
                }

                if (CMessageBox.Show("本单含" + nm + "团购商品，整单退货将自动退回团购劵，是否继续？\r\n【是】继续，撤销验劵\r\n【否】返回，不处理", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes) return;
            }
            // Only the original-route branch restores card visits and refunds payments; the cash
            // branch goes straight to OrderReturn.
            if (SelectPaywayId == "0")
            {
                //在线支付退款确认
                var pw = SalePaywayList.FirstOrDefault(c => c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT || c.payid == Constants.PAY_UNIONPAY);
                if (pw != null)
                {
                    var dlg = new OnlinePayRefundWarning(pw.payname, "");
                    if ((bool)!dlg.ShowDialog()) return;
                }
                //会员卡次已消费的增加相应的次数
                var cards = new List<Dictionary<object, object>>();
                // Lines paid by card visits (paytype 3) each add one entry with cardnum 1,
                // whatever the line's qty.
                foreach (t_sale_projectDto pojectdto in SaleProjectList.Where(i => i.paytype == 3))
                {
                    Dictionary<object, object> member = new Dictionary<object, object>();
                    member.Add("typeid", pojectdto.typeid);
                    member.Add("projectid", pojectdto.projectid);
                    member.Add("name", pojectdto.projectname);
                    member.Add("cardnum", 1);
                    member.Add("validdate", pojectdto.validdate);
                    member.Add("cardno", pojectdto.cardno);
                    cards.Add(member);
                }
                // isCardBack keeps a second OK press, after ReturnMoney failed, from crediting the
                // same visits again.
                if (cards.Count > 0 && !isCardBack)
                {
                    string billno = memberBusiness.GetMemberBillNo();
                    // The member is taken from the bill's vipid and vipno, and Remark goes along
                    // as the memo.
                    BusinessResult cardnumsales = apiMemberBusiness.CardNumSales(new t_vip_infoDto { vipid = Salemaster.vipid, vipno = Salemaster.vipno }, cards, this.Remark, billno, "2");
                    if (!cardnumsales.Success)
                    {
                        CMessageBox.Show(cardnumsales.Message);
                        // If the visit credit fails, the command stops before any money is
                        // refunded and isCardBack stays false.
                        return;
                    }
                    isCardBack = true;
                }
                // ReturnMoney answers with an array whose element 0 is a success bool and element
                // 1 the message.
                var response = returnBusiness.ReturnMoney(SalePaywayList, Salemaster.billno);
                if ((bool)response[0])
                {
                    // The return bill is written only after the payment refund succeeded.
                    OrderReturn();
                }
                else
                {
                    CMessageBox.Show(response[1].ToString());
                    // A failed refund is logged as well as shown, and the dialog stays open for
                    // another attempt.
                    Log4NetService.NotesToFile("原路返回退货" + response[1].ToString());
                }
            }
            else
            {
                OrderReturn();
            }
        }

        /// <summary>
        /// 部分退货
        /// </summary>
        void ActionPartReturnCommand()
        {
            // Partial returns need the online mode; offline the command stops at once.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.Constants.OfflineExecutionWaning);
                return;
            }
            // If every line has retqty equal to qty, nothing is left to return.
            t_sale_projectDto projectdto = SaleProjectList.FirstOrDefault(c => c.retqty != c.qty);
            if (projectdto == null)
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.Constants.BillReturnALLWarning);
                return;
            }
            // Bills with group-buy lines can't be partly returned; the platform name is chosen as
            // in ActionOKCommand.
            if (SaleProjectList.Any(c => c.douyinflag == 1))
            {
                var nm = "抖音";
                if (SalePaywayList.Any(c => c.payid == ComBusinessLayer.BaseBusiness.Constants.PAY_MeiTuanTuanGou))
                {
                    nm = "美团";
                }
                else if (SalePaywayList.Any(c => c.payid == ComBusinessLayer.BaseBusiness.Constants.PAY_KuaiShou))
                {
                    nm = "快手";
                }
                CMessageBox.Show("本单含" + nm + "团购项目，不允许部分退货");
                return;
            }
            projectdto = SaleProjectList.FirstOrDefault(c => c.IsSelected);
            if (projectdto == null)
            {
                CMessageBox.Show(ComBusinessLayer.BaseBusiness.Constants.SelectItemFirst);
                return;
            }
            // A selected line with a zero or negative quantity is rejected; the message calls it a
            // project when projectid is set and a product otherwise.
            projectdto = SaleProjectList.FirstOrDefault(c => c.IsSelected && c.currentrtnqty <= 0);
            if (projectdto != null && (!string.IsNullOrWhiteSpace(projectdto.projectid)))
            {
                CMessageBox.Show("项目[" + projectdto.projectname + "]\r\n退货数量不正确");
                return;
            }
            else if (projectdto != null)
            {
                CMessageBox.Show("商品[" + projectdto.projectname + "]\r\n退货数量不正确");
                return;
            }
            // The quantity may not exceed what remains, e.g. qty 5 and retqty 2 allow at most 3,
            // so currentrtnqty 4 is rejected.
            projectdto = SaleProjectList.FirstOrDefault(c => c.IsSelected && c.currentrtnqty > (c.qty - c.retqty));
            if (projectdto != null)
            {
                CMessageBox.Show("商品[" + projectdto.projectname + "]\r\n退货数量不能超过可货数量");
                return;
            }

            // Each selected line adds quantity times price rounded to 2 places, e.g. 3 × 12.50 =
            // 37.50; with AmountHandleType "1" the AmountHandle result is subtracted from each
            // line first.
            List<t_sale_projectDto> selects = SaleProjectList.ToList().FindAll(c => c.IsSelected);
            decimal newmasteramt = 0;
            foreach (t_sale_projectDto dto in selects)
            {
                decimal newamt = AmountHandleBusiness.Round(dto.currentrtnqty * dto.price, 2);
                if (CommBusiness.systemParam.AmountHandleType == "1")
                {
                    decimal ceg = AmountHandleBusiness.AmountHandle(newamt);
                    newamt -= ceg;
                }
                newmasteramt += newamt;
            }

            // The new master is built from the original and the computed amount, then gets its own
            // id, bill number, time, cashier and store ids.
            t_sale_masterDto newmaster = returnBusiness.NewPartReturnMaster(Salemaster, newmasteramt);
            newmaster.saleid = CommBusiness.GetVarcharPrimaryID();
            newmaster.billno = CommBusiness.GetBillNoRule();
            newmaster.billdate = DateTime.Now;
            newmaster.paystatus = 1;
            newmaster.bednames = Salemaster.bednames;
            newmaster.cashid = CommBusiness.systemParam.SysUserModel.userid;
            newmaster.cashname = CommBusiness.systemParam.SysUserModel.name;
            newmaster.sid = CommBusiness.SID;
            newmaster.spid = CommBusiness.SPID;
            newmaster.cashid = CommBusiness.systemParam.SysUserModel.userid;
            newmaster.clienttype = "1";
            // need turns false, skipping RefreshHandleAmount, only when AmountHandleType is "0",
            // OnlinePayNotRemoveZero is "1", the platform is Alipay, Dingdong, WeChat or UnionPay,
            // and exactly one payway is online or member card.
            bool need = true;
            if (CommBusiness.systemParam.AmountHandleType == "0" && CommBusiness.systemParam.OnlinePayNotRemoveZero == "1")
            {
                //在线支付不抹零
                if ((CommBusiness.PaymentPlat == EnumPaymentPlatForm.ALIPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.DingdongPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.WechatPay || CommBusiness.PaymentPlat == EnumPaymentPlatForm.UnionPay) && SalePaywayList.Where(c => c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT || c.payid == Constants.PAY_UNIONPAY || c.payid == Constants.PAY_DCPAY || c.payid == Constants.PAY_MEMBERCARD).Count() == 1)
                {
                    need = false;
                }
            }
            // discountRetails is passed to RefreshHandleAmount, and its entries with non-zero
            // rramt are later added to the refunded payways.
            ObservableCollection<t_sale_paywayDto> discountRetails = new ObservableCollection<t_sale_paywayDto>();
            if (need)
            {
                masterDB.RefreshHandleAmount(newmaster, discountRetails);
            }

            var dlg = new View.DataQueryFolder.OrderPartReturnView(newmasteramt, OSalePaywayList.ToList());
            // A dialog result other than true cancels the return before any payment is reversed.
            if ((bool)!dlg.ShowDialog()) return;
            var dv = dlg.DataContext as OrderPartReturnViewModel;
            List<t_sale_paywayDto> payways = dv.getSalePayWayList();
            decimal zxts = dv.InputTotalRRAmt;
            // When the entered refund differs from the computed amount, each line's price is
            // scaled by their ratio; a zero computed amount skips this, which also avoids dividing
            // by zero.
            if (zxts != Math.Abs(newmasteramt) && Math.Abs(newmasteramt) != 0)
            {
                decimal bl = Math.Round(zxts / Math.Abs(newmasteramt), 6);
                decimal zj = 0;
                for (int i = 0; i < selects.Count(); i++)
                {
                    decimal zje = selects[i].price * selects[i].currentrtnqty * bl;
                    if (CommBusiness.systemParam.AmountHandleType == "1")
                    {
                        decimal ceg = AmountHandleBusiness.AmountHandle(zje);
                        zje = zje - ceg;
                    }
                    if (i == selects.Count() - 1)
                    {
                        // The last line takes whatever remains of the entered total, so rounding
                        // in earlier lines can't make the sum differ from zxts.
                        zje = zxts - zj;
                    }
                    selects[i].price = Math.Round((zje / selects[i].currentrtnqty), 6);
                    zj += zje;
                    newmaster.amt = zj * -1;
                    // After prorating, the rounding entries from RefreshHandleAmount are dropped
                    // and roundamt is zeroed, since the entered total now sets the amount.
                    if (need && discountRetails.Count > 0)
                    {
                        discountRetails.Clear();
                        newmaster.roundamt = 0;
                    }
                }
            }
            // The return bill stores payment as a negative of the total the dialog collected.
            newmaster.payment = dv.InputTotalAmt * -1;
            if (discountRetails.Count > 0)
            {
                foreach (t_sale_paywayDto dto in discountRetails)
                {
                    if (dto.rramt != 0)
                    {
                        payways.Add(dto);
                    }
                }
            }
            int innum = 0;
            // Each payway is reversed by type; a failure shows the message and returns before
            // SavePartReturnBill, so no return bill is saved.
            foreach (t_sale_paywayDto dto in payways)
            {
                if (dto.payid == Constants.PAY_MEMBERCARD)
                {
                    innum++;

                    string billno = memberBusiness.GetMemberBillNo();
                    // The card is credited with the negated rramt under a bill number prefixed
                    // with "R".
                    BusinessResult pay = apiMemberBusiness.Pay(dto.vipid, dto.vipno, dto.payid, dto.payname, dto.rramt * -1, "R" + billno, "", 0, 0, 0, 0, 0);
                    if (!pay.Success)
                    {
                        CMessageBox.Show(pay.Message);
                        return;
                    }
                    if (pay.Data != null)
                    {
                        JObject jobject = (JObject)pay.Data;
                        if (jobject["nowmoney"] != null)
                        {
                            // The balance after the credit is read from nowmoney into vipnowmoney
                            // when the reply carries it.
                            dto.vipnowmoney = decimal.Parse(jobject["nowmoney"].ToString());
                        }
                    }
                    // The return bill takes the member of the card being credited; with several
                    // card payways, the last one wins.
                    newmaster.vipid = dto.vipid;
                    newmaster.vipno = dto.vipno;
                    newmaster.vipname = dto.vipname;
                }
                else if (dto.payid == Constants.PAY_WECHAT || dto.payid == Constants.PAY_ALIPAY || dto.payid == Constants.PAY_UNIONPAY || dto.payid == Constants.PAY_DCPAY)
                {
                    // Amounts go to Refund in cents, e.g. payamt 12.34 becomes "1234"; when payamt
                    // is 0, rramt is used for the second amount.
                    decimal ave = (dto.payamt == 0 ? dto.rramt : dto.payamt);
                    PaymentResult response = Paybusiness.Refund(dto.wxtrade, dto.wxclientid, Convert.ToInt32((dto.payamt * 100)).ToString(), dto.payid, Convert.ToInt32((ave * 100)).ToString());
                    if (!response.Success)
                    {
                        if (Paybusiness.GetEnumPaymentPlatForm() == EnumPaymentPlatForm.DingdongPay)
                        {
                            // With the Dingdong platform a failed refund skips that payway and the
                            // loop goes on instead of stopping.
                            continue;
                        }
                        CMessageBox.Show(response.Message);
                        return;
                    }

                    // The refund order number is kept on the payway so it is saved with the bill.
                    dto.wxrefund = response.RefundOrderNo;
                }
                else if (dto.payid == Constants.PAY_JKONECARD)
                {
                    // The one-card payway is reversed with the negated rramt against the new bill
                    // number.
                    BusinessResult businessResult = jKCardMemberBusiness.OneCardMemberUnPay(dto.vipid, dto.vipno, dto.payid, dto.payname, dto.rramt * -1, newmaster.billno);
                    if (!businessResult.Success)
                    {
                        CMessageBox.Show(businessResult.Message);
                        return;
                    }
                }
                else if (dto.payid == Constants.PAY_FAVOURABLE && !string.IsNullOrWhiteSpace(dto.voucher))
                {
                    List<GiftWriteOffParmDto> gifts = new List<GiftWriteOffParmDto>();
                    // The voucher is written off with a negative quantity, e.g. giftqty 2 is sent
                    // as "-2", to give the gift back.
                    gifts.Add(new GiftWriteOffParmDto { id = dto.voucher, giftcode = dto.giftcode, giftid = dto.giftid, qty = (-dto.giftqty).ToString() });
                    BusinessResult giftWriteOff = apiMemberBusiness.GiftWriteOff(dto.vipid, gifts);
                    if (!giftWriteOff.Success)
                    {
                        CMessageBox.Show(giftWriteOff.Message);
                        return;
                    }
                }
                else if (dto.payid == Constants.PAY_POINTTOCASH && !string.IsNullOrWhiteSpace(dto.voucher))//积分扣去
                {
                    decimal point = 0;
                    // voucher holds the points for this payway; when it can't be parsed as a
                    // number the points step is silently skipped.
                    if (decimal.TryParse(dto.voucher, out point))
                    {
                        BusinessResult vipReducePoint = apiMemberBusiness.VipReducePoint(dto.vipid, dto.vipno, (0 - point));
                        if (!vipReducePoint.Success)
                        {
                            CMessageBox.Show(vipReducePoint.Message);
                            return;
                        }
                    }
                }
            }
            // The bill is saved only after every payway reversal above has succeeded or been
            // skipped.
            BusinessResult businessResult2 = returnBusiness.SavePartReturnBill(newmaster, selects, payways);
            if (!businessResult2.Success)
            {
                CMessageBox.Show(businessResult2.Message);
                return;
            }
            orderBusiness.UpLoadSaleInfo(isTip: true);
            CMessageBox.Show("退货成功");
            PrintReturn(newmaster);
            // Reloading the lines refreshes retqty, so the next partial return checks against
            // updated quantities.
            Init();
        }

        void OrderReturn()
        {
            // All changes go to the copy returned by DeepClone; returnbillno links the new bill to
            // the original bill number.
            t_sale_masterDto salemaster = Salemaster.DeepClone();
            salemaster.returnbillno = salemaster.billno;
            salemaster.billno = CommBusiness.GetBillNoRule();
            salemaster.saleid = CommBusiness.GetVarcharPrimaryID();
            // Every total is negated, e.g. amt 128.50 becomes −128.50, so the return bill cancels
            // the sale.
            salemaster.amt = -salemaster.amt;
            salemaster.changeamt = -salemaster.changeamt;
            salemaster.discountamt = -salemaster.discountamt;
            salemaster.payment = -salemaster.payment;
            salemaster.reductionamt = -salemaster.reductionamt;
            salemaster.retailamt = -salemaster.retailamt;
            salemaster.preferentialamt = -salemaster.preferentialamt;
            salemaster.roundamt = -salemaster.roundamt;
            salemaster.memo = Remark;
            salemaster.billdate = DateTime.Now;
            salemaster.createtime = DateTime.Now;
            salemaster.billflag = 1;
            salemaster.upflag = (int)SysDefines.Enu.UpStatusEnum.notNeedUp;
            salemaster.paystatus = 1;
            salemaster.sid = CommBusiness.SID;
            salemaster.spid = CommBusiness.SPID;
            salemaster.cashid = CommBusiness.systemParam.SysUserModel.userid;
            salemaster.clienttype = "1";
            List<t_sale_paywayDto> paywaydtos = new List<t_sale_paywayDto>();
            // For the original route, each entry of SalePaywayList itself has its amounts negated
            // and saleid moved before a deep copy goes into the bill.
            if (SelectPaywayId == "0")
            {
                foreach (t_sale_paywayDto payway in SalePaywayList)
                {
                    payway.changeamt = -payway.changeamt;
                    payway.payamt = -payway.payamt;
                    payway.rate = -payway.rate;
                    payway.rramt = -payway.rramt;
                    payway.saleid = salemaster.saleid;
                    paywaydtos.Add(payway.DeepClone());
                }
            }
            else
            {
                // For cash, one payway "01" carries the negated ReturnAmt; text that doesn't parse
                // gives 0.
                decimal.TryParse(ReturnAmt, out decimal returnAmt);
                paywaydtos.Add(new t_sale_paywayDto
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = DateTime.Now,
                    payamt = -returnAmt,
                    payid = "01",
                    payname = "现金",
                    rramt = -returnAmt,
                    saleid = salemaster.saleid,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID
                });
            }
            salemaster.SalePaywayDtos = paywaydtos;
            // Bed, hand-card and room rows are loaded by the original saleid and moved to the new
            // one.
            List<t_sale_bedDto> beddtos = dataQueryBusiness.QuerySaleBedList(Salemaster.saleid);//床位费
            foreach (t_sale_bedDto beddto in beddtos)
            {
                beddto.saleid = salemaster.saleid;
            }
            salemaster.SaleBedDtos = beddtos;
            List<t_sale_handcardDto> handcarddtos = dataQueryBusiness.QuerySaleHandcardList(Salemaster.saleid);//手牌
            foreach (t_sale_handcardDto handcarddto in handcarddtos)
            {
                handcarddto.saleid = salemaster.saleid;
            }
            salemaster.SaleHandcardDtos = handcarddtos;
            List<t_sale_roomDto> roomdtos = dataQueryBusiness.QuerySaleRoomList(Salemaster.saleid);//房号
            foreach (t_sale_roomDto roomdto in roomdtos)
            {
                roomdto.saleid = salemaster.saleid;
            }
            salemaster.SaleRoomDtos = roomdtos;
            // For products and projects only saleid, amt and qty change; the other assignments
            // keep their values as they are.
            foreach (t_sale_productDto saleprojectdto in salemaster.SaleProductDtos)
            {
                saleprojectdto.saleid = salemaster.saleid;
                saleprojectdto.amt = -saleprojectdto.amt;
                saleprojectdto.discount = saleprojectdto.discount;
                saleprojectdto.price = saleprojectdto.price;
                saleprojectdto.sellprice = saleprojectdto.sellprice;
                saleprojectdto.qty = -saleprojectdto.qty;
            }
            foreach (t_sale_projectDto saleprojectdto in salemaster.SaleProjectDtos)
            {
                saleprojectdto.saleid = salemaster.saleid;
                saleprojectdto.amt = -saleprojectdto.amt;
                saleprojectdto.discount = saleprojectdto.discount;
                saleprojectdto.price = saleprojectdto.price;
                saleprojectdto.qty = -saleprojectdto.qty;
                saleprojectdto.rprice = saleprojectdto.rprice;
            }
            // Upload and print happen only after CreateOrder succeeds; the dialog closes either
            // way.
            if (payBusiness.CreateOrder(salemaster))
            {
                CMessageBox.ShowSuccess("退款成功", 1);
                orderBusiness.UpLoadSaleInfo(isTip: true);               
                PrintReturn(salemaster);
            }
            else
            {
                CMessageBox.Show("失败");
            }
            _OkcloseAction();
        }

        /// <summary>
        /// Prints one return receipt, not marked as a reprint, when the memory parameter is "1"; an
        /// empty parameter counts as "1".
        /// </summary>
        void PrintReturn(t_sale_masterDto salemaster)
        {
            //打印退货小票参数
            string param = paramBusiness.GetMemoryParameter();
            if ((string.IsNullOrWhiteSpace(param) ? "1" : param) == "1")
            {
                t_vip_infoDto memberdto = new t_vip_infoDto();
                // Without a vipid the ticket is printed with an empty member object.
                if (salemaster.vipid != null)
                {
                    memberdto = memberBusiness.QueryPrnVIPByID(salemaster.vipid);
                }
                PrnSendModelDto printmodel = new PrnSendModelDto();
                printmodel.PrnTicketNums = 1;
                printmodel.TicketRePrint = false;
                prnModelBusiness.PrnTickInfoThread(salemaster, null, memberdto, CommBusiness.sysPrnParam, printmodel);
            }
        }
    }
}
