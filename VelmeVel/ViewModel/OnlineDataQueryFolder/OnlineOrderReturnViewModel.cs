/*
 * Runs a whole-order return for an online order. The constructor loads the order's online details,
 * then its project and payment lines, and offers two refund routes: "0" sends the money back
 * through the original payments and "1" pays it out in cash. OK first asks the user to confirm the
 * amount. On the original route it warns about third-party payments, restores card visits spent on
 * projects and refunds the money; OrderReturn then records a negative copy of the order. On the
 * cash route it records that copy directly.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.DataQueryFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using SeviceLayer.IData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.OnlineDataQueryFolder
{
    /// <summary>
    /// 线上订单详情-退货上下文
    /// </summary>
    public class OnlineOrderReturnViewModel : BaseViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public OnlineOrderReturnViewModel(t_sale_masterDto master)
        {
            Salemaster = master;

            // Payment and project lines come from the online details rather than from master
            // itself. If the lookup fails, only a message is shown, SalePaywayList stays null and
            // the original-route refund cannot go ahead.
            var beforResult = apiOrderBusiness.GetOnlineOderDetails(master.saleid);
            if (beforResult.Success)
            {
                var onlineMaster = beforResult.Data as t_sale_masterDto;

                var result = returnBusiness.GetOrderDetail(onlineMaster);
                SaleProjectList = BaseHelper.ToObservableCollection(result.Data as List<t_sale_projectDto>);
                // SalePaywayList is the plain list passed to the refund and walked in OrderReturn;
                // OSalePaywayList is the collection built from it for binding.
                SalePaywayList = result.Data2 as List<t_sale_paywayDto>;
                OSalePaywayList = SalePaywayList?.ToObservableCollection();
            }
            else
            {
                CMessageBox.Show(beforResult.Message);
            }

            // The refund amount is the order total with two decimals, e.g. amt 12.5 gives "12.50".
            // It is what the confirmation shows and what the cash route parses back.
            ReturnAmt = Salemaster.amt.ToString("#0.00");

            PaywayList = new ObservableCollection<object>()
            {
                new
                {
                    payid = "0",
                    name = "原路退回"
                },
                new
                {
                    payid = "1",
                    name = "现金"
                }
            };
            // The original route is preselected.
            SelectPaywayId = "0";
        }

        #endregion 构造函数

        #region 字段属性

        private ObservableCollection<t_sale_projectDto> m_SaleProjectList = new ObservableCollection<t_sale_projectDto>();

        public ObservableCollection<t_sale_projectDto> SaleProjectList
        {
            get { return m_SaleProjectList; }
            set
            {
                m_SaleProjectList = value;
                RaisePropertyChanged(() => SaleProjectList);
            }
        }

        private ObservableCollection<t_sale_paywayDto> m_OSalePaywayList;

        public ObservableCollection<t_sale_paywayDto> OSalePaywayList
        {
            get { return m_OSalePaywayList; }
            set
            {
                m_OSalePaywayList = value;
                RaisePropertyChanged(() => OSalePaywayList);
            }
        }

        public List<t_sale_paywayDto> SalePaywayList { get; set; }

        private t_sale_masterDto m_Salemaster;

        public t_sale_masterDto Salemaster
        {
            get { return m_Salemaster; }
            set
            {
                m_Salemaster = value;
                RaisePropertyChanged(() => Salemaster);
            }
        }

        private string m_ReturnAmt;

        public string ReturnAmt
        {
            get { return m_ReturnAmt; }
            set
            {
                m_ReturnAmt = value;
                RaisePropertyChanged(() => ReturnAmt);
            }
        }

        private string m_Remark;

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
        /// 付款方式列表
        /// </summary>
        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set
            {
                m_PaywayList = value;
                RaisePropertyChanged(() => PaywayList);
            }
        }

        private object m_SelectPayway;

        public object SelectPayway
        {
            get { return m_SelectPayway; }
            set
            {
                m_SelectPayway = value;
                RaisePropertyChanged(() => SelectPayway);
            }
        }

        private string m_SelectPaywayId;

        public string SelectPaywayId
        {
            get { return m_SelectPaywayId; }
            set
            {
                m_SelectPaywayId = value;
                RaisePropertyChanged(() => SelectPaywayId);
            }
        }

        #endregion 字段属性

        #region ICommand

        public ICommand OKCommand => new GalaSoft.MvvmLight.Command.RelayCommand(ActionOKCommand);

        #endregion ICommand

        /// <summary>
        /// Set once the card visits were restored and once the money was refunded, so that OK again
        /// after a later failure does neither a second time.
        /// </summary>
        private bool isCardBack;

        private bool isMoneyBack;

        #region 业务层

        private IApiOrderBusiness orderBusiness = new ApiOrderBusiness();
        private IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IReturnBusiness returnBusiness = new ReturnBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();

        #endregion 业务层

        #region 方法

        /// <summary>
        /// 退货操作
        /// </summary>
        private void ActionOKCommand()
        {
            if (string.IsNullOrWhiteSpace(SelectPaywayId))
            {
                CMessageBox.Show("请选择退货支付方式");
                return;
            }
            // With the original route chosen but no payment lines loaded, OK returns without any
            // message.
            if (SelectPaywayId == "0" && SalePaywayList == null)
            {
                return;
            }

            var count = Salemaster.billno;

            if (CMessageBox.Show($"退货金额：￥{ReturnAmt}{Environment.NewLine}\r\n" + "请确认是否整单退货？", "", CMessageBoxButton.YesNO)
                == CMessageBoxResult.No)
            {
                return;
            }

            // Only the original route touches third-party money and card visits; the cash route
            // "1" goes straight to OrderReturn.
            if (SelectPaywayId == "0")
            {
                // The first Alipay, WeChat or UnionPay line, if any, opens a warning dialog naming
                // that payment. Closing the dialog with false cancels before anything is refunded.
                var payway = SalePaywayList.FirstOrDefault(c => c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT || c.payid == Constants.PAY_UNIONPAY);
                if (payway != null)
                {
                    OnlinePayRefundWarning window = new OnlinePayRefundWarning(payway.payname);

                    if (window.ShowDialog() == false)
                    {
                        return;
                    }
                }

                // Builds one entry per project line paid with paytype 3. Each entry gives back one
                // visit (cardnum 1) to the card named by cardno, along with the project's type and
                // validity date.
                var upmemberList = new List<Dictionary<object, object>>();//需要修改的次卡信息
                foreach (var p in SaleProjectList.Where(i => i.paytype == 3))
                {
                    var item = new Dictionary<object, object>();
                    item.Add("typeid", p.typeid);
                    item.Add("projectid", p.projectid);
                    item.Add("name", p.projectname);
                    item.Add("cardnum", 1);
                    item.Add("validdate", p.validdate);
                    item.Add("cardno", p.cardno);
                    upmemberList.Add(item);
                }

                // Card visits are given back before the money, and a failure here stops the return
                // with nothing refunded.
                if (upmemberList.Count > 0 && !isCardBack)
                {
                    // The member is identified by the order's vipid and vipno, and a new member
                    // bill number is taken for this card movement.
                    var isBackResult = apiMemberBusiness.CardNumSales(new t_vip_infoDto { vipid = Salemaster.vipid, vipno = Salemaster.vipno }, upmemberList, Remark, memberBusiness.GetMemberBillNo(), "2");
                    if (!isBackResult.Success)
                    {
                        CMessageBox.Show(isBackResult.Message);
                        return;
                    }
                    isCardBack = true;
                }

                // ReturnMoney gives an object array: the first element is the success flag and the
                // second is the message. After an earlier successful refund, a one-element {true}
                // array takes its place, so the money is not sent back again.
                var backResult = isMoneyBack ? new object[] { true } : returnBusiness.ReturnMoney(SalePaywayList, Salemaster.billno);

                if ((bool)backResult[0])
                {
                    // The flag is set before OrderReturn runs. If recording the return then fails,
                    // the next press repeats only OrderReturn.
                    isMoneyBack = true;
                    OrderReturn();
                }
                else
                {
                    CMessageBox.Show(backResult[1].ToString());
                    Log4NetService.NotesToFile("原路返回退货" + backResult[1].ToString());
                }
            }
            else
            {
                OrderReturn();
            }
        }

        private void OrderReturn()
        {
            // Works on a deep clone, so Salemaster keeps its original values and a later press can
            // clone it again.
            t_sale_masterDto model = Salemaster.DeepClone();
            // The new bill points back to the original bill number and gets its own bill number
            // and primary id. Every payment, service, product and project line below is tied to
            // that id.
            model.returnbillno = model.billno;
            model.billno = CommBusiness.GetBillNoRule();
            model.saleid = CommBusiness.GetVarcharPrimaryID();
            // Money fields are sign-flipped so the return bill offsets the sale, e.g. amt 100
            // becomes -100 and a discountamt of 5 becomes -5.
            model.amt = -model.amt;
            model.changeamt = -model.changeamt;
            model.discountamt = -model.discountamt;
            model.payment = -model.payment;
            model.reductionamt = -model.reductionamt;
            model.retailamt = -model.retailamt;
            model.preferentialamt = -model.preferentialamt;
            model.roundamt = -model.roundamt;
            model.memo = Remark;

            model.billdate = DateTime.Now;
            model.createtime = DateTime.Now;
            // The bill is stored as paid (paystatus 1), marked as not needing upload, and tagged
            // with the current shop ids and cashier.
            model.billflag = 1;
            model.upflag = (int)SysDefines.Enu.UpStatusEnum.notNeedUp;
            model.paystatus = 1;
            model.sid = CommBusiness.SID;
            model.spid = CommBusiness.SPID;
            model.cashid = CommBusiness.systemParam.SysUserModel.userid;
            model.clienttype = "1";
            model.mallorderflag = 1;

            var payways = new List<t_sale_paywayDto>();
            if (SelectPaywayId == "0")
            {
                // This negates clones of the entries of SalePaywayList, e.g. payamt 30 -> -30, so
                // the list itself keeps its signs when OK is pressed again.
                foreach (var pw in SalePaywayList.Select(c => c.DeepClone()))
                {
                    pw.changeamt = -pw.changeamt;
                    pw.payamt = -pw.payamt;
                    pw.rate = -pw.rate;
                    pw.rramt = -pw.rramt;
                    pw.saleid = model.saleid;

                    payways.Add(pw);
                }
            }
            else
            {
                // The cash route parses ReturnAmt back to a number, e.g. "12.50" gives 12.50 and a
                // payment of -12.50. Text that does not parse leaves amt at 0.
                decimal.TryParse(ReturnAmt, out decimal amt);
                payways.Add(new t_sale_paywayDto
                {
                    createid = CommBusiness.systemParam.SysUserModel.userid,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    createtime = DateTime.Now,
                    payamt = -amt,
                    payid = "01",
                    payname = "现金",
                    rramt = -amt,
                    saleid = model.saleid,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                });
            }
            model.SalePaywayDtos = payways;

            // The online details are fetched again here to take the order's service, product and
            // project lines. If this lookup fails, the detail lists on the cloned master are left
            // as they were.
            var detailResult = apiOrderBusiness.GetOnlineOderDetails(Salemaster.saleid);
            if (detailResult.Success)
            {
                var onlineMaster = detailResult.Data as t_sale_masterDto;

                var services = onlineMaster.SaleServiceDtos;
                // Service lines only get the new bill id; their amounts keep their signs.
                foreach (var s in services)
                {
                    s.saleid = model.saleid;
                }
                model.SaleServiceDtos = services;

                var products = onlineMaster.SaleProductDtos;
                // Products and projects flip amt and qty while unit prices and discounts stay
                // positive, e.g. qty 2 and amt 30 become -2 and -30.
                foreach (var pro in products)
                {
                    pro.saleid = model.saleid;
                    pro.amt = -pro.amt;
                    pro.discount = pro.discount;
                    pro.price = pro.price;
                    pro.sellprice = pro.sellprice;
                    pro.qty = -pro.qty;
                }
                model.SaleProductDtos = products;

                var projects = onlineMaster.SaleProjectDtos;
                foreach (var pt in projects)
                {
                    pt.saleid = model.saleid;
                    pt.amt = -pt.amt;
                    pt.discount = pt.discount;
                    pt.price = pt.price;
                    pt.qty = -pt.qty;
                    pt.rprice = pt.rprice;
                }
                model.SaleProjectDtos = projects;
            }

            // The upload runs and the window closes only when CreateOrder reports true. Otherwise
            // a failure message is shown and the window stays open for another try.
            var isBOK = payBusiness.CreateOrder(model);

            if (isBOK)
            {
                // The success message depends on the upload result, but once the order was created
                // the window closes with an OK result either way.
                if (orderBusiness.UpLoadSaleInfo(true))
                {
                    CMessageBox.ShowSuccess("退款成功");
                }

                base._OkcloseAction();
            }
            else
            {
                CMessageBox.Show("退款失败");
            }
        }

        #endregion 方法
    }
}
