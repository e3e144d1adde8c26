/*
 * Sells a member count-card packages. The constructor loads payment methods, staff, package
 * settings and saved print options. The user then picks a package and quantity, and changing
 * either one recomputes PayAmtText. OKCommand validates the input, then runs CheckPay, which
 * checks the amount against the package minimum and calls FinalyPay to take payment for some
 * payment ids. Only then does it send CardNumAdd. If CardNumAdd fails, payment taken for those ids
 * is returned. If it succeeds, receipts may be printed. The print flag and copy count are saved as
 * parameters and read back on the next construction.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.PrintModels;
using VelmeVel.CommControls.CMessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberCardNumAddViewModel : BaseViewModel
    {
       

        #region 变量

        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// 打印方式
        /// </summary> 
        private string m_PrintPT = "0";
        public string PrintPT
        {
            get { return m_PrintPT; }
            set
            { 
                m_PrintPT = value;
                RaisePropertyChanged("PrintPT");
            }
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        private int m_PrintCopies = 1;
        public int PrintCopies
        {
            get { return m_PrintCopies; }
            set
            {
                // Only a real change is written to the parameter store. A saved count of 1
                // restored by the constructor causes no write, while a saved 3 is written back
                // once.
                bool isChanged = m_PrintCopies != value;

                m_PrintCopies = value;

                if (isChanged)
                {
                    //保存当前选中的打印份数到数据库内
                    t_bi_parameter printCopies = new t_bi_parameter()
                    {
                        code = "MemberCardNumAddPrnNums",
                        sid = CommBusiness.SID,
                        spid = CommBusiness.SPID,
                        type = "MemoryParam",
                        value = value.ToString()
                    };
                    paramBusiness.UpdateParameter(printCopies);
                }

                RaisePropertyChanged("PrintCopies");
            }
        }

        /// <summary>
        /// 键盘输入时禁用自动保存
        /// </summary>
        public bool IsEnableKeyByEnterCommand { get; set; }

        /// <summary>
        /// 会员
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged<t_vip_infoDto>(() => Member);
            }
        }
      
        /// <summary>
        /// 次卡设定集合
        /// </summary>
        private ObservableCollection<MemberCardNumDto> m_CardNumSetList = new ObservableCollection<MemberCardNumDto>();
        public ObservableCollection<MemberCardNumDto> CardNumSetList
        {
            get { return m_CardNumSetList; }
            set
            {
                m_CardNumSetList = value;

                RaisePropertyChanged("CardNumSetList");
            }
        }

        /// <summary>
        /// 选中的次卡信息
        /// </summary>
        private MemberCardNumDto m_SelectedItem;
        public MemberCardNumDto SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                m_SelectedItem = value; 

                // SelectedItem sets the price used here. ActionOKCommand also requires every
                // package flagged IsSelected to share this item's typeid.
                CalcTotal();

                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 付款方式
        /// </summary>
        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set
            {
                m_PaywayList = value;
                RaisePropertyChanged("PaywayList");
            }
        }

        /// <summary>
        /// 人员列表
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set
            {
                m_UserList = value;
                RaisePropertyChanged("UserList");
            }
        }

        private t_technician_infoDto m_SelectUser;
        public t_technician_infoDto SelectUser
        {
            get { return m_SelectUser; }
            set
            {
                m_SelectUser = value;
                if (value != null)
                {
                    // UserID copies the selected user's id; ActionOKCommand uses it to look up the
                    // referrer.
                    UserID = value.userid;
                }
                RaisePropertyChanged("SelectUser");
            }
        }

        /// <summary>
        /// Amount to charge as text. CalcTotal fills it, and CheckPay parses it into PayAmt, where
        /// unreadable text becomes 0.
        /// </summary>
        private string m_PayAmtText;
        public string PayAmtText
        {
            get { return m_PayAmtText; }
            set
            {
                m_PayAmtText = value;
                RaisePropertyChanged<string>(() => PayAmtText);
            }
        }

        /// <summary>
        /// The constructor sets it to Constants.PAY_CASH. FinalyPay chooses its payment step from
        /// this value, and ActionOKCommand's failure path uses it to decide whether to return
        /// money.
        /// </summary>
        private string m_PayID = "";
        public string PayID
        {
            get { return m_PayID; }
            set
            {
                m_PayID = value;
                RaisePropertyChanged<string>(() => PayID);
            }
        }

        private string m_UserID = "";
        public string UserID
        {
            get { return m_UserID; }
            set
            {
                m_UserID = value;
                RaisePropertyChanged<string>(() => UserID);
            }
        }

        private string m_Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                RaisePropertyChanged<string>(() => Remark);
            }
        }

        private int m_Qty = 1;
        public int Qty
        {
            get { return m_Qty; }
            set
            {
                // Every change recomputes PayAmtText. ActionDecQtyCommand can bring it down to 0,
                // which ActionOKCommand refuses.
                m_Qty = value;

                CalcTotal();

                RaisePropertyChanged<int>(() => Qty);
            }
        }

        private bool m_UpdateCountIsEnabled;
        public bool UpdateCountIsEnabled
        {
            get { return m_UpdateCountIsEnabled; }
            set
            {
                m_UpdateCountIsEnabled = value;
                RaisePropertyChanged<bool>(() => UpdateCountIsEnabled);
            }
        }
        #endregion

        #region 命令

        /// <summary>
        /// 保存按钮绑定事件
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }

        /// <summary>
        /// 减少数量按钮绑定事件
        /// </summary>
        public ICommand DecQtyCommand
        {
            get { return new RelayCommand(ActionDecQtyCommand); }
        }

        /// <summary>
        /// 增大数量按钮绑定事件
        /// </summary>
        public ICommand AddQtyCommand
        {
            get { return new RelayCommand(ActionAddQtyCommand); }
        }

        /// <summary>
        /// 打印CheckBox选中事件绑定事件
        /// </summary>
        public ICommand PrintCheckBoxClickCommand
        {
            get { return new RelayCommand(ActionPrintCheckBoxClickCommand); }
        }

        #endregion

        //付款方式列表
        List<t_bi_paywayDto> dbPaywayList;

        //人员列表
        List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// 订单编号
        /// </summary>
        string BillNo;
        /// <summary>
        /// Written by CheckPay through TryParse's out argument, then used by FinalyPay, CardNumAdd
        /// and printing, so CheckPay must run first.
        /// </summary>
        decimal PayAmt;
        /// <summary>
        /// Resolved by CheckPay from PayID. FinalyPay may swap it for the method named by the
        /// payment step's first recorded pay line.
        /// </summary>
        t_bi_paywayDto Payway;
     

        #region 服务
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPayBusiness payBusiness = new PayBusiness();  
         IUserBusiness userBusiness = new UserBusiness();
        #endregion

        public MemberCardNumAddViewModel(t_vip_infoDto member)
        {
            WinTitle = "会员购买次卡";
            Member = member;

            dbPaywayList = payBusiness.GetMemberInclueVipPaywayList();
            // dbPaywayList keeps the typed entries for payid lookups, while PaywayList exposes the
            // same items as objects for binding.
            PaywayList = dbPaywayList.ToObservableCollection<object>();
            PayID = Constants.PAY_CASH;

            dbUserList = userBusiness.GetUserList();
            UserList = dbUserList.ToObservableCollection();

            
            // One bill number per window, passed to the payment calls, CardNumAdd and ReturnMoney
            // alike.
            BillNo = memberBusiness.GetMemberBillNo();

            BusinessResult result = apiMemberBusiness.GetCardNumSetList();

            // If loading fails, CardNumSetList stays empty and OKCommand refuses to go on.
            if (result.Success)
            {
                List<MemberCardNumDto> temCardNumSetList = (List<MemberCardNumDto>)result.Data;

                CardNumSetList = temCardNumSetList.ToObservableCollection();
            }

            if ( !BaseHelper.OnlyCheckPermission(EnumPermission.NumMemberManageUpdate))
            {
                UpdateCountIsEnabled = false;
            }
            else
            {
                UpdateCountIsEnabled = true;
            }

            string prnCopies = paramBusiness.GetParameter("MemberCardNumAddPrnNums");
            int outValue;
            // An unreadable saved count, or one outside 1 to 10 such as 0 or 12, is ignored and
            // the default of 1 stays.
            if (!string.IsNullOrWhiteSpace(prnCopies) && int.TryParse(prnCopies, out outValue))
            {
                if (outValue > 0 && outValue <= 10)
                {
                    PrintCopies = outValue;
                }
            }

            //读取打印参数
            string prnpt = paramBusiness.GetParameter("MemberCardNumAddPrnFlag");
            // A blank stored flag falls back to "0", which means no printing.
            PrintPT = !string.IsNullOrWhiteSpace(prnpt) ? prnpt : "0";
        }

        private void ActionOKCommand()
        {
            if (IsEnableKeyByEnterCommand)
            {
                return;
            }

            // The user chooses packages through the IsSelected flag on each list item, while
            // SelectedItem supplies the price and typeid. Both are required, and a flagged item
            // with a different typeid stops the purchase.
            List<MemberCardNumDto> selects = CardNumSetList.ToList().FindAll(c => c.IsSelected);

            if (selects == null || selects.Count() == 0 || SelectedItem == null)
            {
                CMessageBox.Show("请选择要购买的次卡套餐", CMessageBoxIcon.Warning);
                return;
            }

            if (selects.Any(c => c.typeid != SelectedItem.typeid))
            {
                CMessageBox.Show("请选择要购买的次卡套餐.", CMessageBoxIcon.Warning);
                return;
            }

            
            if (Qty <= 0)
            {
                CMessageBox.Show("请输入正确的购买数量", CMessageBoxIcon.Warning);
                return;
            }

            //启用了推荐人
            if (CommBusiness.Refbillflag == 1)
            {
                // When CommBusiness.Refbillflag is 1 a referrer must be chosen; otherwise refUser
                // may stay null.
                if (SelectUser == null)
                {
                    CMessageBox.Show("请选择推荐人", CMessageBoxIcon.Warning);
                    return;
                }
            }

            //检查付款
            if (CheckPay() < 0)
            {
                return;
            }

            // From here on FinalyPay may already have taken payment, which is why a failed
            // CardNumAdd below returns money.
            t_technician_infoDto refUser = null;

            if (!string.IsNullOrWhiteSpace(UserID))
            {
                // refUser stays null when UserID is blank or matches no entry in dbUserList.
                refUser = dbUserList.FirstOrDefault(c => c.userid == UserID);
            }

            List<Dictionary<object, object>> pList = new List<Dictionary<object, object>>();

            // Each flagged package becomes a dictionary of project id, name, count and validity
            // for the API. Qty is passed separately rather than multiplied in here.
            foreach (var item in selects)
            {
                Dictionary<object, object> p = new Dictionary<object, object>();
                p.Add("projectid", item.projectid);
                p.Add("name",item.projectname);
                p.Add("cardnum", item.cardnum);
                p.Add("validdate", item.validdate);

                pList.Add(p);
            }

            //添加次卡
            BusinessResult result = apiMemberBusiness.CardNumAdd(Member, SelectedItem, pList, Payway, refUser, PayAmt, Remark, BillNo, Qty);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Warning);
                // The payment FinalyPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13" || PayID == "10")
                {
                    // ReturnMoney gets the pay lines from the last CommViewModel payment plus this
                    // bill number. back[0] is a success flag, and back[1] is the message shown
                    // when that flag is false.
                    var back = new ReturnBusiness().ReturnMoney(CommViewModel.LastCommPaySalePaywayList.ToList(), BillNo);
                    if (!(bool)back[0]) CMessageBox.Show(back[1].ToString(), CMessageBoxIcon.Warning);
                }
                return;
            }


            //打印
            if (!string.IsNullOrWhiteSpace(m_PrintPT) && m_PrintPT.Equals("1"))
            {
                PrintModelHelper helper = new PrintModelHelper();

                PrnSendModelDto printModel = new PrnSendModelDto();
                // The copy count is limited again here: a value outside 1 to 10 prints one copy.
                printModel.PrnTicketNums = (m_PrintCopies > 0 && m_PrintCopies <= 10) ? m_PrintCopies : 1;
                printModel.TicketRePrint = false;

                List<PrnTicketInfo> tickInfo = helper.DispatchVipCardNumTickInfo(selects, Member, Payway, PayAmt, Qty);
                // The same ticket list goes to the printer once per copy.
                for (int k = 0; k < printModel.PrnTicketNums; k++)
                {
                    prnModelBusiness.PrnGeneralPurposeTickInfo(tickInfo, CommBusiness.sysPrnParam, printModel, null);
                }
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }

        private int CheckPay()
        {
            // Returns 1 to continue, or -1 after showing a warning. Parsing writes straight into
            // the PayAmt field.
            decimal.TryParse(PayAmtText, out PayAmt);

            // Only the first flagged package is used for the minimum-amount check.
            var meal = CardNumSetList.FirstOrDefault(i => i.IsSelected == true);
            if (meal != null)
            {
                // lowerpriceflag 1 treats loweramt as a fixed minimum amount.
                if (meal.lowerpriceflag == 1 && PayAmt < meal.loweramt)
                {
                    CMessageBox.Show("收款金额不能小于套餐设置最低金额[ " + meal.loweramt.ToString("#0.00") + " ]", CMessageBoxIcon.Warning);
                    return -1;
                }

                // lowerpriceflag 2 treats loweramt as a percentage of one package's salemoney, not
                // multiplied by Qty. For example, salemoney 200 and loweramt 80 require at least
                // 160.
                if (meal.lowerpriceflag == 2 && PayAmt < meal.salemoney * meal.loweramt / 100)
                {
                    CMessageBox.Show("收款金额不能小于套餐设置最低折扣[ " + meal.loweramt + "% ]", CMessageBoxIcon.Warning);
                    return -1;
                }
            }

            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式", CMessageBoxIcon.Warning);
                return -1;
            }

            //获取支付方式对象
            Payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
            if (Payway == null)
            {
                CMessageBox.Show("付款方式无效", CMessageBoxIcon.Warning);
                return -1;
            }

            // Checked before FinalyPay, so no payment step runs for an amount above
            // MaxPriceNumber.
            if (Constants.MaxPriceNumber < PayAmt)
            {
                CMessageBox.Show("实收金额不能超过" + Constants.MaxPriceNumber.ToString(), CMessageBoxIcon.Warning);
                return -1;
            }

            //最终支付
            if (FinalyPay() < 0)
            {
                return -1;
            }

            // Reaching this point means any payment step FinalyPay ran has reported success.
            return 1;
        }

        private int FinalyPay()
        {
            // Returns -1 when a payment call reports failure, otherwise 1. Payment ids not listed
            // below skip the payment step.
            switch (this.PayID)
            {
                case "03":
                case "04":
                case "13":
                    // Ids "03", "04" and "13" are charged through CommWechatPay with the current
                    // Payway, amount and bill number.
                    if (!CommViewModel.CommWechatPay(Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }

                    if (CommViewModel.LastCommPaySalePaywayList != null)
                    {
                        // If the first recorded pay line names another payid, Payway is replaced
                        // by that entry from dbPaywayList, so CardNumAdd and printing use the
                        // method the payment step reported.
                        if (CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                        {
                            Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                        }
                    }
                   
                    break;
                // Ids "02" and "10" are charged to this member through CommMemberPay.
                case "02":
                case "10":
                    //选择的是充值卡支付
                    if (!CommViewModel.CommMemberPay(Member, Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }
                    break;
            }

            return 1;
        }

        /// <summary>
        /// 减少数量
        /// </summary>
        private void ActionDecQtyCommand()
        { 
            // Stops at 0 and never goes negative.
            if (Qty > 0)
            {
                Qty--;
            }
        }

        /// <summary>
        /// 增大数量
        /// </summary>
        private void ActionAddQtyCommand()
        {
            // No upper limit here; the MaxPriceNumber check in CheckPay bounds the resulting
            // amount instead.
            Qty++; 
        }

        private void CalcTotal()
        {
            if (SelectedItem == null)
            {
                PayAmtText = "";
                return;
            }
            // Example: Qty 3 and salemoney 99.5 give PayAmtText "298.5".
            decimal TotalAmt = Qty * SelectedItem.salemoney;
             
            PayAmtText = TotalAmt.ToString();
        }

        /// <summary>
        /// 打印CheckBox选中事件绑定事件
        /// </summary>
        private void ActionPrintCheckBoxClickCommand()
        {
            t_bi_parameter printFlag = new t_bi_parameter()
            {
                code = "MemberCardNumAddPrnFlag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            // Stores whatever PrintPT holds when the command runs. The constructor reads it back
            // as MemberCardNumAddPrnFlag.
            paramBusiness.UpdateParameter(printFlag); 
        }

    }
}
