/*
 * A WPF view model drives the member top-up window: it finds a member, collects the top-up and
 * gift amounts, takes the payment and posts the recharge. The constructor loads payment methods,
 * staff, the bill number and the stored print settings. A member comes from the constructor
 * argument, a typed or card-read code, or face detection. OK runs addMoney, which validates input,
 * takes the money through FinalyPay, calls the recharge API, returns the payment if that call
 * fails, and prints receipts. The fields BillNo, PayAmt and Payway are set in addMoney and read by
 * FinalyPay, so FinalyPay relies on addMoney having filled them first.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.WXPayManage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 会员充值 窗口数据逻辑处理类
    /// </summary>
    public class MemberRechargeViewModel: BaseViewModel
    {
        /// <summary>
        /// 业务类
        /// </summary>
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPayBusiness payBusiness = new PayBusiness();
        IUserBusiness userBusiness = new UserBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        ComBusinessLayer.IBaseBusiness.IICCardBusiness _ICCarderBusiness = new ComBusinessLayer.BaseBusiness.ICCardBusiness();

        /// <summary>
        /// A member whose vipid is null or blank counts as no member, so the search bar is shown
        /// instead.
        /// </summary>
        public MemberRechargeViewModel(t_vip_infoDto member = null)
        {
            this.WinTitle = "会员充值";
            //加载会员 储值支付方式
            dbPaywayList = payBusiness.GetMemberPaywayList();
            // dbPaywayList keeps the typed list that addMoney and FinalyPay search by payid;
            // PaywayList only exposes it to the view as objects.
            PaywayList = BaseHelper.ToObservableCollection<object>(dbPaywayList);
            // The cash payment method is preselected, so OK works without the user choosing one.
            PayID = Constants.PAY_CASH;
            //加载可选择的技师
            dbUserList = userBusiness.GetUserList();
            UserList = BaseHelper.ToObservableCollection(dbUserList);
            //生成《会员充值》单据
            BillNo = memberBusiness.GetMemberBillNo();
            //有传入匹配会员参数的绑定数据
            if (member != null && !string.IsNullOrWhiteSpace(member.vipid))
            {
                CurrentMember = member;
                // The passed member is added to MemberList so the bound member display has an item
                // to show.
                MemberList.Add(CurrentMember);
            }
            else
            {
                // With no usable member, the user must search by code, card or face before OK can
                // succeed.
                SearchVisibility = Visibility.Visible;
            }

            //标识 会员充值完接着打印会员充值小票标志
            BillNo = memberBusiness.GetMemberBillNo();
            // BillNo was assigned above and is assigned again here; the value from this second
            // call is the one addMoney, FinalyPay and the receipt use.
            var PrintCasrflag = paramBusiness.GetParameter("RechargeCardflag");
            // A blank RechargeCardflag defaults to "1", the only value addMoney treats as print
            // after a successful recharge.
            PrintPT = string.IsNullOrWhiteSpace(PrintCasrflag) ? "1" : PrintCasrflag;
            //会员充值打印联数
            var PrnNumsflag = paramBusiness.GetParameter("MemberRechargePrnNums");
            // "0" or blank means one copy. Any other value goes through int.Parse, which throws on
            // non-numeric text.
            if (PrnNumsflag == "0" || string.IsNullOrWhiteSpace(PrnNumsflag))
            {
                // Assigning PrnNums runs its setter, which writes the value back as a parameter. A
                // stored "0" is therefore saved again as "1" when the window opens.
                PrnNums = 1;
            }
            else
            {
                PrnNums = int.Parse(PrnNumsflag);
            }
            //推荐人按钮选择
            if (CommBusiness.AddOtherShare == 1)
            {
                DGTJRVisibility = Visibility.Visible;
                YGTJRVisibility = Visibility.Collapsed;
            }
            else
            {
                DGTJRVisibility = Visibility.Collapsed;
                YGTJRVisibility = Visibility.Visible;
            }
            // Both flags come from the same permission check. SendAmtIsEnabled can later be
            // overwritten by the recharge rule in GetSendAmt, while IsAccreditSendAmt keeps the
            // permission result.
            SendAmtIsEnabled = IsAccreditSendAmt
                = ViewModelHelper.BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission._141);

        }

        #region ViewModel变量
        /// <summary>
        /// 输入的会员搜索编号或手机号
        /// </summary>
        private string m_InputCode;
        public string InputCode
        {
            get { return m_InputCode; }
            set { m_InputCode = value; RaisePropertyChanged("InputCode"); }
        }

        private t_vip_infoDto m_CurrentMember = new t_vip_infoDto();
        public t_vip_infoDto CurrentMember
        {
            get { return m_CurrentMember; }
            set
            {
                // There is no null check here; addMoney checks for a null member or a blank vipid
                // before using it.
                m_CurrentMember = value; RaisePropertyChanged(() => CurrentMember);
            }
        }
        public int modpreamtflag { get; set; }

        //当前可选的会员集合
        private ObservableCollection<t_vip_infoDto> m_MemberList = new ObservableCollection<t_vip_infoDto>();
        public ObservableCollection<t_vip_infoDto> MemberList
        {
            get { return m_MemberList; }
            set
            {
                m_MemberList = value; RaisePropertyChanged("MemberList");
            }
        }

        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        /// <summary>
        /// 可供选择的支付方式集合
        /// </summary>
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set { m_PaywayList = value; RaisePropertyChanged("PaywayList"); }
        }

        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();
        /// <summary>
        /// 可选择的技师、咨询师、导购集合
        /// </summary>
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set { m_UserList = value; RaisePropertyChanged("UserList"); }
        }



        /// <summary>
        /// 选择的技师
        /// </summary>
        private t_technician_infoDto m_SelectUser;
        public t_technician_infoDto SelectUser
        {
            get { return m_SelectUser; }
            set
            {
                m_SelectUser = value;
                // Clearing the selection does not clear UserID. addMoney then still finds the
                // previously chosen staff member as Royalyuser.
                if (value != null)
                {
                    UserID = value.userid;
                }
                RaisePropertyChanged("SelectUser");
            }
        }


        /// <summary>
        /// 输入充值金额文本
        /// </summary>
        private string m_PayAmtText;
        public string PayAmtText
        {
            get { return m_PayAmtText; }
            set
            {
                m_PayAmtText = value;
                // The total is recalculated before the change notification, so TotalAmt follows
                // every edit of the top-up text.
                CalcTotalAmt();
                RaisePropertyChanged(() => PayAmtText);
            }
        }

        /// <summary>
        /// 备注文本
        /// </summary>
        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; RaisePropertyChanged(() => Remark); }
        }


        /// <summary>
        /// 输入的赠送金额文本
        /// </summary>
        private string m_SendAmt;
        public string SendAmt
        {
            get { return m_SendAmt; }
            set
            {
                m_SendAmt = value;
                // The same recalculation runs when GetSendAmt writes a rule-based gift amount, not
                // only when the user types one.
                CalcTotalAmt();
                RaisePropertyChanged(() => SendAmt);
            }
        }

        /// <summary>
        /// 合计金额
        /// </summary>
        private decimal m_TotalAmt;
        public decimal TotalAmt
        {
            get { return m_TotalAmt; }
            set { m_TotalAmt = value; RaisePropertyChanged(() => TotalAmt); }
        }

        /// <summary>
        /// 选择的支付方式ID
        /// </summary>
        private string m_PayID;
        public string PayID
        {
            get { return m_PayID; }
            set { m_PayID = value; RaisePropertyChanged(() => PayID); }
        }



        /// <summary>
        /// 选择的员工
        /// </summary>
        private string m_UserID;
        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; RaisePropertyChanged(() => UserID); }
        }

        private Visibility m_SearchVisibility = Visibility.Collapsed;
        /// <summary>
        /// 是否显示会员搜索栏
        /// </summary>
        public Visibility SearchVisibility
        {
            get { return m_SearchVisibility; }
            set { m_SearchVisibility = value; RaisePropertyChanged("SearchVisibility"); }
        }

        private bool m_SendAmtIsEnabled = true;
        /// <summary>
        /// 赠送金额是否允许手工输入
        /// </summary>
        public bool SendAmtIsEnabled
        {
            get { return m_SendAmtIsEnabled; }
            set { m_SendAmtIsEnabled = value; RaisePropertyChanged("SendAmtIsEnabled"); }
        }

        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value; RaisePropertyChanged("PrintPT");
            }
        }

        private int m_PrnNums = 1;
        public int PrnNums
        {
            get { return m_PrnNums; }
            set
            {
                m_PrnNums = value;
                // Every assignment, including the one in the constructor, saves the copy count as
                // the MemoryParam "MemberRechargePrnNums" for the current SID and SPID.
                var para = new t_bi_parameter
                {
                    code = "MemberRechargePrnNums",
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    type = "MemoryParam",
                    value = value.ToString()
                };
                paramBusiness.UpdateParameter(para);
                RaisePropertyChanged("PrnNums");
            }
        }

        private System.Windows.Visibility m_YGTJRVisibility;
        public System.Windows.Visibility YGTJRVisibility
        {
            get { return m_YGTJRVisibility; }
            set
            {
                m_YGTJRVisibility = value;
                RaisePropertyChanged("YGTJRVisibility");
            }
        }
        private System.Windows.Visibility m_DGTJRVisibility;
        public System.Windows.Visibility DGTJRVisibility
        {
            get { return m_DGTJRVisibility; }
            set
            {
                m_DGTJRVisibility = value;
                RaisePropertyChanged("DGTJRVisibility");
            }
        }

        private ObservableCollection<MemberRoyalyModelDto> m_MemberRoyalyModelList;
        public ObservableCollection<MemberRoyalyModelDto> MemberRoyalyModelList
        {
            get { return m_MemberRoyalyModelList; }
            set
            {
                m_MemberRoyalyModelList = value;
                RaisePropertyChanged(() => MemberRoyalyModelList);
            }
        }

        private string m_Selectusers;
        /// <summary>
        /// The view shows this comma-joined list of names chosen in the multi-referrer dialog.
        /// </summary>
        public string Selectusers
        {
            get { return m_Selectusers; }
            set { m_Selectusers = value; RaisePropertyChanged("Selectusers"); }
        }

        public bool IsAccreditSendAmt { get; set; }
        #endregion

        #region ViewModel 命令
        /// <summary>
        /// OK按钮命令对象
        /// </summary>
        public ICommand OKCommand
        {
            // Each get builds a new RelayCommand with no CanExecute, so these commands are always
            // enabled. ActionOKCommand blocks repeated clicks with isPaying.
            get { return new RelayCommand(ActionOKCommand); }
        }

        /// <summary>
        /// 查询会员命令对象
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }
        /// <summary>
        /// 失去焦点计算会员赠送金额命令对象
        /// </summary>
        public ICommand PayAmtLostFocusCommand
        {
            get { return new RelayCommand(ActionPayAmtLostFocusCommand); }
        }
        /// <summary>
        /// 会员充值记住打印小票窗体操作命令对象
        /// </summary>
        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand); }
        }
        /// <summary>
        /// 会员推荐人多人点击命令
        /// </summary>
        public ICommand MultiPersonCommand
        {
            get { return new RelayCommand(ActionMultiPersonCommand); }
        }

        public ICommand FaceDetectCommand
        {
            get { return new RelayCommand(ActionFaceDetectCommand); }
        }

        #endregion

        #region ViewModel命令实现

        private List<t_bi_paywayDto> dbPaywayList;
        private List<t_technician_infoDto> dbUserList;

        /// <summary>
        /// BillNo, PayAmt and Payway are filled by addMoney and read by FinalyPay. FinalyPay may
        /// replace Payway with the method the payment actually used.
        /// </summary>
        private string BillNo;
        private decimal PayAmt;
        private t_bi_paywayDto Payway;

        /// <summary>
        /// isPaying is set while addMoney runs, so a second OK during a payment dialog returns at
        /// once.
        /// </summary>
        private bool isPaying = false;

        /// <summary>
        /// 充值过程
        /// </summary>
        /// <returns></returns>
        private int addMoney()
        {
            // When Refbillflag is 1, a referrer is required: either one staff member in SelectUser
            // or a list from the multi-person dialog.
            if (CommBusiness.Refbillflag == 1 && SelectUser == null && MemberRoyalyModelList == null)
            {
                CMessageBox.Show("请选择推荐人");
                return -1;
            }
            //有输入键盘框
            if (!string.IsNullOrWhiteSpace(InputCode))
            {
                // Text typed into the search box with no member loaded starts a search and stops
                // here, so the user presses OK again once the member appears.
                if (CurrentMember == null || string.IsNullOrWhiteSpace(CurrentMember.vipid))
                { //执行【搜索】
                    ActionSearchQueryCommand();
                    return -1;
                }
            }
            //充值金额值
            PayAmt = 0;
            // PayAmt becomes 0 when the text is empty or not a number; the checks below decide
            // whether 0 is allowed.
            decimal.TryParse(PayAmtText, out PayAmt);

            if (CurrentMember == null || string.IsNullOrWhiteSpace(CurrentMember.vipid))
            {
                CMessageBox.Show("请选择要充值的会员");
                return -1;
            }

            // The member's card type must be one this store accepts for top-ups.
            if (!memberBusiness.ExistsMemberTypeStore(CurrentMember.typeid))
            {
                CMessageBox.Show("该门店不支持充值操作");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择支付方式");
                return -1;
            }

            // Payway must exist in the list loaded in the constructor, because later steps read
            // its payid and name.
            Payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
            if (Payway == null)
            {
                CMessageBox.Show("支付方式无效");
                return -1;
            }

            //赠送金额
            decimal sendAmt;
            // An empty gift field fails this parse, so the field must hold a number, even "0".
            if (!decimal.TryParse(SendAmt, out sendAmt))
            {
                CMessageBox.Show("请输入正确的赠送金额");
                return -1;
            }

            // A top-up of 0 with a gift of 50 passes as a gift-only recharge. 0 with 0 is
            // rejected, and so is any negative top-up.
            if (PayAmt < 0 || (PayAmt == 0 && sendAmt == 0)) //充值和赠送金额都是为0，条件为0允许收钱
            {
                CMessageBox.Show("请输入正确的充值金额");
                return -1;
            }


            //续充判断
            t_vip_type vipType = memberBusiness.QueryVipType(CurrentMember.typeid);
            // If the card type cannot be found, the top-up flag and minimum-amount checks are
            // skipped.
            if (vipType != null)
            {
                if (vipType.vipaddvalueflag != 1)
                {
                    CMessageBox.Show("会员充值失败，请在后台设置此卡类型可续充！");
                    return -1;
                }
                // A minimum of 0 means no minimum. With a minimum of 200, a top-up of 150 is
                // rejected and 200 passes.
                if (vipType.lowsetaddmoney > 0 && PayAmt < vipType.lowsetaddmoney)
                {
                    CMessageBox.Show("充值金额不能小于最低充值金额[" + vipType.lowsetaddmoney.ToString("#0.00") + "]元");
                    return -1;
                }
            }
            // Amounts above 9999 need a Yes. Amounts above 100000 that are still within
            // MaxPriceNumber need a second Yes through ShowAnswer.
            if (PayAmt > 9999)
            {
                if (CMessageBox.Show("本次充值[" + PayAmt.ToString() + "]元，是否继续？", WinTitle, CMessageBoxButton.YesNO)
                    != CMessageBoxResult.Yes)
                {
                    return -1;
                }
            }

            if (PayAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("充值金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }
            if (PayAmt > 100000)
            {
                if (CMessageBox.ShowAnswer("充值金额过大，确定要充值吗？", WinTitle, CMessageBoxButton.YesNO, 15)
                    != CMessageBoxResult.Yes)
                {
                    return -1;
                }
            }
            // The recharge rule is fetched again on the UI thread, updating SendAmt and
            // SendAmtIsEnabled. The local sendAmt parsed above is the value Recharge and the
            // receipt receive.
            GetSendAmt();
            //当用微信或支付宝充值，需要在此环节也转到会员接口去调
            //充值金额必须大于0，否则已在上面调用会员储值支付方式接口处理过
            if (PayID == "03" || PayID == "04" || PayID == Constants.PAY_UNIONPAY)
            {
                if (PayAmt <= 0)
                {
                    CMessageBox.Show("微信或支付宝时充值金额必须大于0");
                    return -1;
                }
            }

            //最终付款
            if (FinalyPay() < 0)
            {
                // FinalyPay returns -1 when the payment dialog or member payment fails; the
                // recharge API is then not called.
                Log4NetService.NotesToFile("充值付款失败");
                return -1;
            }
            //提成员工
            t_technician_infoDto Royalyuser = null;
            string SelectUsername = string.Empty;
            // Royalyuser is found by UserID in the staff list loaded in the constructor. Its name
            // is the default referrer text on the receipt.
            if (!string.IsNullOrWhiteSpace(UserID))
            {
                Royalyuser = dbUserList.FirstOrDefault(c => c.userid == UserID);
                SelectUsername = Royalyuser.name;
            }
            List<object> Rroyatymemberlist = null;
            // For several referrers, each entry becomes an anonymous object whose saleid and
            // userid both come from the chosen user, plus its rate. Their joined names replace the
            // single referrer name on the receipt.
            if (MemberRoyalyModelList != null)
            {
                Rroyatymemberlist = MemberRoyalyModelList.Select(i => new
                {
                    saleid = i.SelectUser.userid,
                    userid = i.SelectUser.userid,
                    rate = i.rate
                }).Cast<object>().ToList();
                SelectUsername = string.Join(",", MemberRoyalyModelList.Select(i => i.SelectUser.name));
            }
            //client调用新接口
            BusinessResult resultData = apiMemberBusiness.Recharge(CurrentMember, Payway, Royalyuser, PayAmt, sendAmt, BillNo, Remark, Rroyatymemberlist);
            // A failed recharge comes after the money was already taken. For the payment IDs
            // FinalyPay charges, CommReturnPay is called with the same BillNo.
            if (!resultData.Success)
            {
                CMessageBox.Show(resultData.Message);
                // The payment FinalyPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return -1;
            }

            // The member returned by the API replaces CurrentMember, and the receipts below print
            // from that object.
            CurrentMember = (t_vip_infoDto)resultData.Data;

            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            Log4NetService.NotesToFile("充值成功");

            //打印小票
            if (PrintPT == "1")
            {
                // Each call prints a single ticket marked as not a reprint; the loop repeats it
                // PrnNums times, so PrnNums of 2 gives two calls.
                PrnSendModelDto prnSendInfo = new PrnSendModelDto();
                prnSendInfo.PrnTicketNums = 1;
                prnSendInfo.TicketRePrint = false; //false：非催印
                for (var i = 0; i < PrnNums; i++)
                {
                    prnModelBusiness.PrnRechargeVipMeberTickInfo(CurrentMember, Payway.name, PayAmt.ToString("#0.00"),
                        sendAmt.ToString("#0.00"), BillNo, SelectUsername, CommBusiness.sysPrnParam ,prnSendInfo);
                }
            }
            return 1;
        }

        /// <summary>
        /// 最终付款
        /// </summary>
        /// <returns></returns>
        private int FinalyPay()
        {
            // Only "02", "03", "04" and "13" take money here; any other payment ID, such as cash,
            // returns 1 with nothing charged.
            switch (PayID)
            {
                case "03":
                case "04":
                case "13":
                    // These IDs go through the shared scan-to-pay flow for PayAmt under BillNo;
                    // false means cancelled or failed.
                    if (!CommViewModel.CommWechatPay(Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }
                    //因为微信实际退款的储值退了储值，消费退了消费，所以把实际的付款方式重新获取一下
                    if (CommViewModel.LastCommPaySalePaywayList != null
                        && CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                    {
                        // If the payment was actually settled with a different method, Payway is
                        // switched to that method's entry in dbPaywayList, so the recharge API and
                        // the receipt name the method really used.
                        Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                    }
                    break;
                case "02"://会员储值
                    // "02" pays from the member's stored value through the shared member-payment
                    // flow.
                    if (!CommViewModel.CommMemberPay(Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }
                    break;
            }
            return 1;
        }
        /// <summary>
        /// OK按钮命令
        /// </summary>
        private void ActionOKCommand()
        {
            if (isPaying)
            {
                return;
            }
            isPaying = true;
            // The window closes only when addMoney returns a positive result; on -1 it stays open
            // with the entered data kept for another try.
            if (addMoney() > 0)
            {
                BaseOKClose();
            }
            isPaying = false;
        }
        /// <summary>
        /// 加载会员信息
        /// </summary>
        public void ActionSearchQueryCommand()
        {
            string InputCode = "";
            // The local copy lets a card-read code replace an empty box without writing it into
            // the bound InputCode property.
            InputCode = this.InputCode;
            // The card reader is used only when the box is empty and neither the reader port nor
            // the baud setting is "NONE".
            if (string.IsNullOrWhiteSpace(InputCode) && CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE" && CommBusiness.systemParam.ICReaderBaud.ToUpper() != "NONE")
            {
                InputCode = _ICCarderBusiness.ReadCard();
            }
            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请先输入会员信息");
                return;
            }
            // Text after the first "&" is dropped, so "12345&x" becomes "12345"; an "&" at
            // position 0 leaves the code unchanged.
            if (InputCode.IndexOf("&") > 0)
                InputCode = InputCode.Substring(0, InputCode.IndexOf("&"));
            MemberManageUserControlViewModel viewModel = new MemberManageUserControlViewModel();
            // The lookup uses the member-management view model, passing OwnerWindow for any
            // dialogs. A match is known by a non-blank vipid.
            viewModel.GetMember(InputCode, false, false, "", OwnerWindow);
            if (viewModel.Member != null && !string.IsNullOrWhiteSpace(viewModel.Member.vipid))
            {
                if (CheckMember(viewModel.Member) < 0)
                {
                    return;
                }
                CurrentMember = viewModel.Member;
                this.InputCode = "";
                // Each successful search appends to MemberList, so searching the same member twice
                // adds it twice.
                MemberList.Add(CurrentMember);
            }
        }
        /// <summary>
        /// 会员有效性检测
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private int CheckMember(t_vip_infoDto member)
        {
            //验证卡状态
            if (member.cardstatus != (int)MemberStatus.Normal)//会员卡状态(1正常、2挂失，3退卡、4过期)
            {
                // Any card status other than Normal, such as reported lost, returned or expired,
                // blocks the member.
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return -1;
            }
            // Expiry is checked only when validflag is 1 and a real date is set. A validdate of
            // yesterday against today's store time is rejected.
            if (member.validflag == 1 && member.validdate != null && member.validdate != default(DateTime))
            {
                var now = CommBusiness.GetNow();
                if (now > member.validdate)
                {
                    CMessageBox.Show(Constants.MemberValidWarning);
                    return -1;
                }
            }

            return 1;
        }

        /// <summary>
        /// 计算赠送金额
        /// </summary>
        private void ActionPayAmtLostFocusCommand()
        {
            decimal payAmt = 0;
            decimal.TryParse(PayAmtText, out payAmt);
            // With no amount or no member there is no rule to look up, so the gift resets to "0".
            if (payAmt == 0 || CurrentMember == null)
            {
                SendAmt = "0";
                return;
            }

            // The task only calls GetSendAmt, which marshals straight back to the UI dispatcher,
            // so the rule request still runs on the UI thread.
            Task.Factory.StartNew(() =>
            {
                GetSendAmt();
            });
        }

        private void ActionPrintClickCommand()
        {
            // The current print choice is saved as RechargeCardflag, the parameter the constructor
            // reads back for the next window.
            var ic = new t_bi_parameter
            {
                code = "RechargeCardflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            paramBusiness.UpdateParameter(ic);
        }

        /// <summary>
        /// 拉取会员充值规则
        /// </summary>
        private void GetSendAmt()
        {
            // Invoke runs synchronously on the UI thread. When the rule call fails, SendAmt and
            // SendAmtIsEnabled keep their current values.
            Application.Current.Dispatcher.Invoke(() =>
            {
                decimal payAmt = 0;
                decimal.TryParse(PayAmtText, out payAmt);
                BusinessResult resultData = apiMemberBusiness.GetRechargeRule(CurrentMember, payAmt);
                if (resultData.Success)
                {
                    SendAmt = resultData.Data.ToString();
                    // Data2 equal to 1 lets the gift field be edited; any other value locks it to
                    // the rule amount.
                    SendAmtIsEnabled = Convert.ToInt32(resultData.Data2) == 1 ? true : false;
                }
            });
        }

        /// <summary>
        /// Unparsable text counts as 0: "100" plus "20" gives 120, and "100" plus "abc" gives 100.
        /// </summary>
        private void CalcTotalAmt()
        {
            decimal payAmt = 0;
            decimal.TryParse(PayAmtText, out payAmt);
            decimal sendAmt;
            decimal.TryParse(SendAmt, out sendAmt);
            TotalAmt = sendAmt + payAmt;
        }

        private void ActionMultiPersonCommand()
        {
            // The dialog receives the current referrer list and, on OK, returns its list through
            // its view model, which replaces this one.
            MemberRoyaltyMultipleReferencesView view = new View.MemberManageFolder.MemberRoyaltyMultipleReferencesView(MemberRoyalyModelList);
            BaseHelper.WindowTopmoust(view);
            view.Owner = this.OwnerWindow;
            var dlg = view.ShowDialog();
            if (dlg == true)
            {
                var vm = view.DataContext as MemberRoyaltyMultipleReferencesViewModel;
                MemberRoyalyModelList = vm.MemberRoyalyModelList;
                Selectusers = string.Join(",", MemberRoyalyModelList.Select(i => i.SelectUser.name));
            }
        }

        private void ActionFaceDetectCommand()
        {
            // Face detection returns a member record or null when nothing is recognised. Its vipno
            // then goes through the same lookup, check and add steps as a typed search.
            var cur = ViewModelHelper.FaceService.MemberFaceDetect(null, this.OwnerWindow);
            if (cur == null)
            {
                return;
            }
            MemberManageUserControlViewModel viewModel = new MemberManageUserControlViewModel();
            viewModel.GetMember(cur.vipno, false, false, "", OwnerWindow);
            if (viewModel.Member != null && !string.IsNullOrWhiteSpace(viewModel.Member.vipid))
            {
                if (CheckMember(viewModel.Member) < 0)
                {
                    return;
                }
                CurrentMember = viewModel.Member;
                InputCode = "";
                MemberList.Add(CurrentMember);
            }
        }
        #endregion
    }
}
