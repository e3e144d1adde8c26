/*
 * Backs the member card-opening window: the constructor loads the member types, sexes,
 * written-flag choices, stores, payways and staff lists, and applies the stored defaults for card
 * type, printing and recharge options. A member number is fetched on a background task when no
 * member is passed in. The amount setters keep the recharge total and collection total current as
 * the user types. Saving goes through ActionOKCommand: CheckMemberPreSave, then the referrer rule,
 * then CheckPay, which takes payment through FinalyPay as its last step. Only then is the member
 * added, the payment returned if that fails, a receipt printed and the recharge window optionally
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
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

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 会员开卡
    /// </summary>
    public class MamberOpenCardViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// Starts as an empty record so the constructor can set sex, password and type on it, and
        /// the vipno background task can write into it, before the user enters anything.
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        private t_vip_typeDto m_MemberType;

        public int modpreamtflag { get; set; }

        /// <summary>
        /// 会员档案
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                // Replacing the whole object raises the change; writes to its own fields, such as
                // vipno from the constructor task, do not pass through this setter.
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        /// <summary>
        /// 会员类型
        /// </summary>
        public t_vip_typeDto MemberType
        {
            get { return m_MemberType; }
            set
            {
                m_MemberType = value;
                RaisePropertyChanged(() => MemberType);
            }
        }

        /// <summary>
        /// Set by the constructor from the IC reader port and baud settings;
        /// ActionMemberReadICCommand returns at once while this is false.
        /// </summary>
        private bool m_CanReadICCard;
        public bool CanReadICCard
        {
            get => m_CanReadICCard;
            set => Set(ref m_CanReadICCard, value);
        }
        /// <summary>
        /// 性别
        /// </summary>
        private ObservableCollection<object> m_SexList = new ObservableCollection<object>();
        /// <summary>
        /// Filled from GetMemberSex, whose result is cast to List&lt;object&gt; before conversion.
        /// </summary>
        public ObservableCollection<object> SexList
        {
            get { return m_SexList; }
            set
            {
                m_SexList = value;
                RaisePropertyChanged("SexList");
            }
        }


        /// <summary>
        /// 凭单
        /// </summary>
        private ObservableCollection<object> m_WrittenFlagList = new ObservableCollection<object>();
        public ObservableCollection<object> WrittenFlagList
        {
            get { return m_WrittenFlagList; }
            set
            {
                m_WrittenFlagList = value;
                RaisePropertyChanged("WrittenFlagList");
            }
        }


        /// <summary>
        /// 会员类型
        /// </summary>
        private ObservableCollection<object> m_MemberTypeList = new ObservableCollection<object>();
        public ObservableCollection<object> MemberTypeList
        {
            get { return m_MemberTypeList; }
            set
            {
                m_MemberTypeList = value;
                RaisePropertyChanged("MemberTypeList");
            }
        }

        /// <summary>
        /// 门店
        /// </summary>
        private ObservableCollection<object> m_StoreList = new ObservableCollection<object>();
        public ObservableCollection<object> StoreList
        {
            get { return m_StoreList; }
            set
            {
                m_StoreList = value;
                RaisePropertyChanged("StoreList");
            }
        }
        /// <summary>
        /// Bound copy of dbPaywayList; CheckPay resolves the selected PayID against dbPaywayList,
        /// not against this collection.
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
        /// 员工列表
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();

        /// <summary>
        /// Bound copy of dbUserList; ActionOKCommand looks up the chosen referrer in dbUserList by
        /// Member.jscardid.
        /// </summary>
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set
            {
                m_UserList = value;
                RaisePropertyChanged("UserList");
            }
        }

        /// <summary>
        /// 员工对象
        /// </summary>
        private t_technician_infoDto m_SelectUser = new t_technician_infoDto();
        /// <summary>
        /// On save, its userid is copied into Member.jscardid; a null selection leaves jscardid
        /// null.
        /// </summary>
        public t_technician_infoDto SelectUser
        {
            get { return m_SelectUser; }
            set
            {
                m_SelectUser = value;
                RaisePropertyChanged("SelectUser");
            }
        }
        /// <summary>
        /// Card price actually charged, kept as text; CheckPay parses it into PayAmt and rejects it
        /// when it is below the type's sellmoney.
        /// </summary>
        private string m_PayAmtText;
        public string PayAmtText
        {
            get { return m_PayAmtText; }
            set
            {
                // Recalculated before the change is raised. For example, with PayAmtText "100.00"
                // and RechargeAmt "50", TotalCollection becomes "150.00".
                m_PayAmtText = value;
                //收款合计
                CalcTotalCollection();
                RaisePropertyChanged(() => PayAmtText);
            }
        }


        /// <summary>
        /// Text sum of card price and recharge; CheckPay parses it into TotalCollectionAmt, the
        /// amount FinalyPay charges through WeChat or member payment.
        /// </summary>
        private string m_TotalCollection;
        /// <summary>
        /// 收款合计
        /// </summary>
        public string TotalCollection
        {
            get { return m_TotalCollection; }
            set
            {
                m_TotalCollection = value;
                RaisePropertyChanged(() => TotalCollection);
            }
        }

        /// <summary>
        /// Typed recharge amount; an empty or unparsable value counts as 0 in every calculation
        /// below.
        /// </summary>
        private string m_RechargeAmt;
        /// <summary>
        /// 充值金额
        /// </summary>
        public string RechargeAmt
        {
            get { return m_RechargeAmt; }
            set
            {
                // Feeds both totals: the recharge total (recharge plus gift) and the collection
                // total (recharge plus card price).
                m_RechargeAmt = value;
                //充值合计
                CalcRechargeTotalAmt();
                //收款合计
                CalcTotalCollection();
                RaisePropertyChanged("RechargeAmt");
            }
        }

        /// <summary>
        /// Display value only; save, payment and printing parse RechargeAmt and SendAmt directly
        /// instead of reading this total.
        /// </summary>
        private decimal m_RechargeTotalAmt;
        /// <summary>
        /// 充值合计
        /// </summary>
        public decimal RechargeTotalAmt
        {
            get { return m_RechargeTotalAmt; }
            set
            {
                m_RechargeTotalAmt = value;
                RaisePropertyChanged("RechargeTotalAmt");
            }
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        private string m_SendAmt = "0.00";
        /// <summary>
        /// Gift amount, normally filled in by GetSendAmt from the recharge rule; unparsable text
        /// counts as 0.
        /// </summary>
        public string SendAmt
        {
            get
            {
                return m_SendAmt;
            }
            set
            {
                // Only the recharge total is recalculated here; TotalCollection adds card price
                // and recharge and leaves the gift out.
                m_SendAmt = value;
                //充值合计
                CalcRechargeTotalAmt();
                RaisePropertyChanged("SendAmt");
            }
        }

        /// <summary>
        /// Set first from the gift permission check in the constructor; afterwards GetSendAmt
        /// overwrites it from the recharge rule result.
        /// </summary>
        private bool m_SendAmtIsEnabled = true;
        /// <summary>
        /// 赠送金额是否可用，true:可用；false:不可用
        /// </summary>
        public bool SendAmtIsEnabled
        {
            get { return m_SendAmtIsEnabled; }
            set
            {
                m_SendAmtIsEnabled = value;
                RaisePropertyChanged("SendAmtIsEnabled");
            }
        }

        /// <summary>
        /// Payway code; FinalyPay takes money externally only for "02", "03", "04" and "13", and
        /// the constructor defaults it to Constants.PAY_CASH.
        /// </summary>
        private string m_PayID;

        /// <summary>
        /// 付款方式
        /// </summary>
        public string PayID
        {
            get { return m_PayID; }
            set
            {
                m_PayID = value;
                RaisePropertyChanged(() => PayID);
            }
        }

        /// <summary>
        /// "0" or "1"; persisted by ActionMemberIssueToRechargeFlagChangedCommand and read back by
        /// the constructor, defaulting to "0" when the stored value is blank.
        /// </summary>
        private string m_MemberIssueToRechargeFlag = "0";
        /// <summary>
        /// 开卡后转入充值界面：0:否；1：是
        /// </summary>
        public string MemberIssueToRechargeFlag
        {
            get { return m_MemberIssueToRechargeFlag; }
            set
            {
                m_MemberIssueToRechargeFlag = value;
                RaisePropertyChanged("MemberIssueToRechargeFlag");
            }
        }


        /// <summary>
        /// Only 0 and 90 are used in this class, set together with MemberIssueToRechargeVisibility.
        /// </summary>
        private int m_MemberIssueToRechargeHeight;
        /// <summary>
        /// 开卡后转入充值界面高度
        /// </summary>
        public int MemberIssueToRechargeHeight
        {
            get { return m_MemberIssueToRechargeHeight; }
            set
            {
                // Any other value is dropped and the previous height kept, though the change is
                // still raised; for example setting 45 leaves 90 in place if 90 was there.
                if (value == 0 || value == 90)
                {
                    m_MemberIssueToRechargeHeight = value;
                }
                RaisePropertyChanged("MemberIssueToRechargeHeight");
            }
        }

        /// <summary>
        /// Collapsed while the inline recharge fields are shown (MemberIssueShowRechargeFlag "1"),
        /// so the move-to-recharge option and the inline fields are not shown together.
        /// </summary>
        private Visibility m_MemberIssueToRechargeVisibility;
        /// <summary>
        /// 开卡后转入充值界面显示：0:显示；1：隐藏
        /// </summary>
        public Visibility MemberIssueToRechargeVisibility
        {
            get { return m_MemberIssueToRechargeVisibility; }
            set
            {
                m_MemberIssueToRechargeVisibility = value;
                RaisePropertyChanged("MemberIssueToRechargeVisibility");
            }
        }

        /// <summary>
        /// When "1", CheckPay validates RechargeAmt and SendAmt, and Add receives "1" if either
        /// amount is positive.
        /// </summary>
        private string m_MemberIssueShowRechargeFlag = "0";
        /// <summary>
        /// 开卡显示充值赠送金额界面：0:否；1：是
        /// </summary>
        public string MemberIssueShowRechargeFlag
        {
            get { return m_MemberIssueShowRechargeFlag; }
            set
            {
                m_MemberIssueShowRechargeFlag = value;
                RaisePropertyChanged("MemberIssueShowRechargeFlag");
            }
        }

        /// <summary>
        /// "1" prints a receipt after saving and sends printtype "9" to Add, any other value sends
        /// "-1"; stored under the parameter code OpenCardflag.
        /// </summary>
        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value;
                RaisePropertyChanged("PrintPT");
            }
        }

        /// <summary>
        /// Number of receipt copies; each copy is a separate print call in ActionOKCommand.
        /// </summary>
        private int m_PrnNums = 1;
        /// <summary>
        /// 打印张数
        /// </summary>
        public int PrnNums
        {
            get { return m_PrnNums; }
            set
            {
                // Every assignment is written back to the parameter store, including the one the
                // constructor makes from the value it has just read.
                m_PrnNums = value;
                t_bi_parameter tbiparam = new t_bi_parameter
                {
                    code = "MemberOpenCardPrnNums",
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    type = "MemoryParam",
                    value = value.ToString(),
                };
                paramBusiness.UpdateParameter(tbiparam);
                RaisePropertyChanged("PrnNums");
            }
        }

        /// <summary>
        /// Null until the multi-referrer dialog returns true; a non-null list satisfies the
        /// referrer rule in ActionOKCommand and is sent to Add as royalty entries.
        /// </summary>
        private ObservableCollection<MemberRoyalyModelDto> m_MemberRoyalyModelList;
        public ObservableCollection<MemberRoyalyModelDto> MemberRoyalyModelList
        {
            get => m_MemberRoyalyModelList;
            set
            {
                m_MemberRoyalyModelList = value;
                RaisePropertyChanged(() => MemberRoyalyModelList);
            }
        }


        /// <summary>
        /// Comma-joined names of the multi-referrer list, for display.
        /// </summary>
        private string m_Selectusers;

        public string Selectusers
        {
            get { return m_Selectusers; }
            set { m_Selectusers = value; RaisePropertyChanged("Selectusers"); }
        }

        /// <summary>
        /// Shown when CardOtherShare is not 1; exactly one of this and DGTJRVisibility is Visible
        /// after construction.
        /// </summary>
        private Visibility m_YGTJRVisibility;

        public Visibility YGTJRVisibility
        {
            get { return m_YGTJRVisibility; }
            set { m_YGTJRVisibility = value; RaisePropertyChanged("YGTJRVisibility"); }
        }

        private Visibility m_DGTJRVisibility;

        public Visibility DGTJRVisibility
        {
            get { return m_DGTJRVisibility; }
            set { m_DGTJRVisibility = value; RaisePropertyChanged("DGTJRVisibility"); }
        }
        /// <summary>
        /// Copied from CommBusiness in the constructor; CheckMemberPreSave reads
        /// CommBusiness.IsMemberMobileMustBeFilled directly rather than this property.
        /// </summary>
        public bool IsMemberMobileMustBeFilled { get; set; }
        /// <summary>
        /// Keeps the enum default Visible unless the constructor finds the mobile number is not
        /// required.
        /// </summary>
        private Visibility m_IsMemberMobileMustBeFilledSymbolShow;
        /// <summary>
        /// 会员手机号码必录标志显示：true:显示；false：隐藏
        /// </summary>
        public Visibility IsMemberMobileMustBeFilledSymbolShow
        {
            get { return m_IsMemberMobileMustBeFilledSymbolShow; }
            set
            {
                m_IsMemberMobileMustBeFilledSymbolShow = value;
                RaisePropertyChanged("IsMemberMobileMustBeFilledSymbolShow");
            }
        }

        /// <summary>
        /// 是否可赠送金额权限
        /// </summary>
        public bool IsAccreditSendAmt { get; set; }

        /// <summary>
        /// Source list for type lookups by typeid; MemberTypeList holds the same items as objects
        /// for binding.
        /// </summary>
        private List<t_vip_typeDto> dbMemberTypeList = new List<t_vip_typeDto>();
        /// <summary>
        /// Lookup table for PayID in CheckPay and for the payway WeChat payment reports back in
        /// FinalyPay.
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;
        /// <summary>
        /// Lookup table for the single referrer by userid when saving.
        /// </summary>
        private List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// Fetched once in the constructor, so every save attempt on this window, and any payment
        /// return after a failed add, uses the same bill number.
        /// </summary>
        private String BillNo;
        /// <summary>
        /// Stored parameter holding the last chosen type; when it is null, a successful save
        /// remembers nothing.
        /// </summary>
        private t_bi_parameter defaultTypeIDParam;

        /// <summary>
        /// Each view model creates its own business objects; none are shared with other windows
        /// here.
        /// </summary>
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPayBusiness payBusiness = new PayBusiness();
        IUserBusiness userBusiness = new UserBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IICCardBusiness _ICCardBusiness = new ICCardBusiness();

        #endregion

        #region 构造函数

        /// <summary>
        /// A passed member is edited in place of a new blank one; either way sex, passwords, type,
        /// validity and bsid are then overwritten below.
        /// </summary>
        public MamberOpenCardViewModel(t_vip_infoDto member = null)
        {
            this.WinTitle = "会员开卡";

            #region 加载数据

            //会员类型
            this.dbMemberTypeList = this.memberBusiness.QueryMemberTypeList();
            // Converted to objects for binding; MemberType itself is set only by
            // ActionSelectionChangedCommand.
            this.MemberTypeList = dbMemberTypeList.ToObservableCollection<object>();


            //会员性别
            this.SexList = ((List<object>)this.memberBusiness.GetMemberSex()).ToObservableCollection();

            //凭单
            this.WrittenFlagList = ((List<object>)this.memberBusiness.GetMemberWrittenFlagList()).ToObservableCollection();


            //加载门店数据
            List<sys_store> dbStoreList = this.storeBusiness.QueryStoreList();
            this.StoreList = dbStoreList.ToObservableCollection<object>();


            //加载支付方式(会员付款的不允许付款积分)
            this.dbPaywayList = this.payBusiness.GetMemberPaywayList();

            // Constructor loads payways once; later changes in the store are not seen until the
            // window is reopened.
            PaywayList = dbPaywayList.ToObservableCollection<object>();
            PayID = Constants.PAY_CASH;

            //加载员工列表
            dbUserList = userBusiness.GetUserList();
            this.UserList = dbUserList.ToObservableCollection();


            #endregion
            // Only a new member gets a generated number; a passed member keeps its own vipno.
            if (member != null)
            {
                Member = member;
            }
            else
            {
                // Runs off the UI thread and may finish after the constructor returns; on failure
                // vipno stays as it was, and CheckMemberPreSave skips the number checks when vipno
                // is blank.
                Task.Factory.StartNew(() =>
                {
                    var result = apiMemberBusiness.GenerateVipCode();
                    if (result.Success)
                    {
                        Member.vipno = result.Data.ToString();
                    }

                });
            }
            // These defaults apply to a passed member as well, replacing its sex and passwords;
            // with both passwords "1" the password checks pass unless the user changes one.
            Member.sex = 1;
            Member.password = "1";
            Member.passwordcheck = "1";

            #region 会员类型和日期有效性

            // With no member types, Member.typeid and MemberType stay unset, and
            // CheckMemberPreSave stops the save with the type warning.
            if (dbMemberTypeList != null && dbMemberTypeList.Count() > 0)
            {

                bool flag = false;
                // Holds the type chosen at the last successful save, written back in
                // ActionOKCommand.
                defaultTypeIDParam = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberIssueDefaultTypeID, "");
                //获取上次开卡时选中的会员类型
                if (defaultTypeIDParam != null && !string.IsNullOrWhiteSpace(defaultTypeIDParam.value))
                {
                    // The remembered type is used only if it is still in the loaded list.
                    var vipTypeDto = dbMemberTypeList.FirstOrDefault(c => c.typeid == defaultTypeIDParam.value);
                    if (vipTypeDto != null)
                    {
                        Member.typeid = vipTypeDto.typeid;
                        flag = true;
                    }
                }

                // Falls back to the first loaded type when nothing valid was remembered.
                if (!flag)
                {
                    Member.typeid = dbMemberTypeList[0].typeid;
                }

                // Called directly to fill validity, nowmoney, givemoney and PayAmtText and to set
                // MemberType, which CheckPay reads as MemberType.sellmoney on save.
                this.ActionSelectionChangedCommand();


            }
            #endregion

            // Set after any passed member is assigned, so it overrides that member's bsid.
            this.Member.bsid = CommBusiness.SID;

            this.IsMemberMobileMustBeFilled = CommBusiness.IsMemberMobileMustBeFilled;
            if (!this.IsMemberMobileMustBeFilled)
            {
                this.IsMemberMobileMustBeFilledSymbolShow = Visibility.Hidden;
            }
            // Bill number used for the card payment, the Add call and any payment return.
            BillNo = memberBusiness.GetMemberBillNo();


            var prnPT = this.paramBusiness.GetParameter("OpenCardflag");
            // A blank stored value means printing is on.
            PrintPT = string.IsNullOrWhiteSpace(prnPT) ? "1" : prnPT;

            //会员新建页签打印张数参数
            var prnNums = paramBusiness.GetParameter("MemberOpenCardPrnNums");

            // Blank or "0" both give one copy; any other value is parsed as an integer and
            // assigned through the PrnNums setter, which stores it again.
            if (prnNums == "0" || string.IsNullOrWhiteSpace(prnNums))
            {
                PrnNums = 1;

            }
            else
            {
                PrnNums = int.Parse(prnNums);
            }


            //会员开卡后，转入充值界面
            var memberIssueToRechargeFlag = paramBusiness.GetParameter("MemberIssueToRechargeFlag");
            // Blank stored values fall back to "0" here and on the next line.
            this.MemberIssueToRechargeFlag = string.IsNullOrWhiteSpace(memberIssueToRechargeFlag) ? "0" : memberIssueToRechargeFlag;


            //开卡页面显示充值金额界面
            var memberIssueShowRechargeFlag = paramBusiness.GetParameter("MemberIssueShowRechargeFlag");
            this.MemberIssueShowRechargeFlag = string.IsNullOrWhiteSpace(memberIssueShowRechargeFlag) ? "0" : memberIssueShowRechargeFlag;
            //开卡后转入充值界面显示
            if (!string.IsNullOrWhiteSpace(this.m_MemberIssueShowRechargeFlag) && this.m_MemberIssueShowRechargeFlag.Equals("1"))
            {
                // Inline recharge shown: the move-to-recharge option is collapsed and the height
                // set to 90, the same pair ActionMemberIssueShowRechargeFlagChangedCommand sets.
                this.MemberIssueToRechargeVisibility = Visibility.Collapsed;
                this.MemberIssueToRechargeHeight = 90;
            }


            //设置第三方推荐人显示
            if (CommBusiness.CardOtherShare == 1)
            {
                // CardOtherShare 1 shows the DGTJR referrer area and hides YGTJR; any other value
                // does the reverse.
                this.DGTJRVisibility = Visibility.Visible;
                this.YGTJRVisibility = Visibility.Collapsed;
            }
            else
            {
                this.DGTJRVisibility = Visibility.Collapsed;
                this.YGTJRVisibility = Visibility.Visible;
            }

            //是否可赠送金额权限
            this.SendAmtIsEnabled = this.IsAccreditSendAmt = BaseHelper.OnlyCheckPermission(EnumPermission.会员开卡赠送金额);

            // Null-conditional reads leave both values null when systemParam or a field is
            // missing, which the check below treats as no reader.
            var readICPort = CommBusiness.systemParam?.ICReaderPort?.ToUpper();
            var readICBaud = CommBusiness.systemParam?.ICReaderBaud?.ToUpper();
            // Both port and baud must be non-blank and not NONE in any letter case for card
            // reading to be enabled.
            if (!string.IsNullOrWhiteSpace(readICPort) && readICPort != "NONE"
                && !string.IsNullOrWhiteSpace(readICBaud) && readICBaud.ToUpper() != "NONE")
            {
                CanReadICCard = true;
            }
            else
            {
                CanReadICCard = false;
            }

        }

        #endregion

        #region 方法

        /// <summary>
        /// 判断会员保存时信息是否符合系统要求
        /// </summary>
        private int CheckMemberPreSave()
        {

            // Each rule shows its own message and returns -1 at the first failure; 1 means every
            // rule passed. Member is also modified on the way: vipno is cleaned, passwordcheck may
            // be cleared and validflag may be set.
            if (string.IsNullOrWhiteSpace(Member.typeid))
            {
                CMessageBox.Show(Constants.MemberTypeSelectWarning);
                return -1;
            }

            // The type is checked again through the business layer, so a type that no longer
            // exists stops the save even if it was in the loaded list.
            if (this.memberBusiness.QueryVipType(Member.typeid) == null)
            {
                CMessageBox.Show(Constants.MemberTypeInvalidWarning);
                return -1;
            }

            if (!string.IsNullOrWhiteSpace(Member.vipno))
            {
                // Trim then removal of every space: " 12 34 " becomes "1234", and the length limit
                // of 20 applies to the cleaned number.
                Member.vipno = Member.vipno.Trim();
                Member.vipno = Member.vipno.Replace(" ", "");
                if (Member.vipno.Length > 20)
                {
                    CMessageBox.Show("会员卡号长度不能超过20位");
                    return -1;
                }


                // 查询会员信息
                List<t_vip_infoDto> vipInfoList = memberBusiness.CheckDupMemberByVipNo(Member.vipno);
                // A record with a different vipid counts as a conflict; a record whose vipid
                // equals Member.vipid is treated as this member itself.
                if (vipInfoList != null && vipInfoList.FirstOrDefault(c => c.vipid != Member.vipid) != null)
                {
                    CMessageBox.Show("此会员卡号[" + Member.vipno + "]已被使用");
                    return -1;
                }
            }

            if (string.IsNullOrWhiteSpace(Member.name))
            {
                CMessageBox.Show(Constants.MemberNameInvalidWarning);
                return -1;
            }

            // Name must be non-blank and at most 30 characters.
            if (Member.name.Length > 30)
            {
                CMessageBox.Show("会员名称长度不能超过30位");
                return -1;
            }
            // Required mobile: it must be non-blank and at most 15 characters; optional mobile:
            // only a non-blank value is length-checked.
            if (CommBusiness.IsMemberMobileMustBeFilled && string.IsNullOrWhiteSpace(Member.mobile))
            {
                CMessageBox.Show(Constants.MemberMobileInvalidWarning);
                return -1;
            }

            if (CommBusiness.IsMemberMobileMustBeFilled && Member.mobile.Length > 15)
            {
                CMessageBox.Show("手机号码长度不能超过15位");
                return -1;
            }

            if (!CommBusiness.IsMemberMobileMustBeFilled && !string.IsNullOrWhiteSpace(Member.mobile) && Member.mobile.Length > 15)
            {
                CMessageBox.Show("手机号长度不能超过15位");
                return -1;
            }

            // vipEqualPhone "2" skips the duplicate check; "3" blocks a duplicate; any other value
            // shows the warning and lets the save continue.
            if (CommBusiness.systemParam.vipEqualPhone != "2") //不允许手机号重复
            {
                if (!string.IsNullOrWhiteSpace(Member.mobile))
                {
                    // 查询会员信息
                    List<t_vip_infoDto> vipInfoList = memberBusiness.CheckDupMemberByMobile(Member.mobile);
                    if (vipInfoList != null && vipInfoList.FirstOrDefault(c => c.vipid != Member.vipid) != null)
                    {
                        CMessageBox.Show("此手机号码[" + Member.mobile + "]已被使用");
                        if (CommBusiness.systemParam.vipEqualPhone == "3") //强制不允许
                        {
                            return -1;
                        }
                    }
                }
            }

            // Both password fields must be non-blank, and then they must match exactly.
            if (string.IsNullOrWhiteSpace(Member.password))
            {
                CMessageBox.Show("请输入会员密码");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(Member.passwordcheck))
            {
                CMessageBox.Show("请输入确认密码");
                return -1;
            }

            if (!string.IsNullOrWhiteSpace(Member.password) || !string.IsNullOrWhiteSpace(Member.passwordcheck))
            {
                // String.Equals here is ordinal and case-sensitive; on mismatch the confirmation
                // is cleared so it must be typed again.
                if (!Member.password.Equals(Member.passwordcheck))
                {
                    CMessageBox.Show("确认密码输入有误，请重新输入");
                    Member.passwordcheck = "";
                    return -1;
                }
            }

            // A valid date other than DateTime.MinValue sets validflag to 1; without one,
            // validflag keeps what ActionSelectionChangedCommand set.
            if (Member.validdate.HasValue && Member.validdate.HasValue && Member.validdate.GetValueOrDefault() != null && Member.validdate.GetValueOrDefault() != DateTime.MinValue)
            {
                Member.validflag = 1;
            }


            return 1;

        }

        /// <summary>
        /// Filled by CheckPay and read afterwards by FinalyPay and ActionOKCommand, so CheckPay
        /// must run first in each save.
        /// </summary>
        decimal PayAmt, TotalCollectionAmt;
        t_bi_paywayDto Payway;
        /// <summary>
        /// 判断付款是否符合系统要求
        /// </summary>
        /// <returns></returns>
        private int CheckPay()
        {

            // Unparsable text leaves PayAmt at 0, which fails the price check below unless
            // sellmoney is 0.
            decimal.TryParse(PayAmtText, out PayAmt);
            decimal.TryParse(TotalCollection, out TotalCollectionAmt);

            //判断付款是否正确
            if (PayAmt < MemberType.sellmoney)
            {
                // Paying less than the type's sellmoney is rejected; paying more is allowed.
                CMessageBox.Show("请输入正确的付款金额[" + MemberType.sellmoney.ToString("0.00") + "]");
                return -1;
            }
            //判断付款方式
            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式");
                return -1;
            }

            // PayID must match a loaded payway; the match becomes Payway, used for payment, Add
            // and the receipt.
            Payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
            if (Payway == null)
            {
                CMessageBox.Show("付款方式无效");
                return -1;
            }
            // Limit on the card payment itself; the recharge and gift limits below use the same
            // constant.
            if (PayAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("实收金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }


            //充值/赠送金额
            if (!string.IsNullOrWhiteSpace(this.MemberIssueShowRechargeFlag) && this.MemberIssueShowRechargeFlag.Equals("1"))
            {
                //开卡同时充值 - 判断会员类型是否可跨门店
                if (!this.memberBusiness.ExistsMemberTypeStore(Member.typeid))
                {
                    CMessageBox.Show("该门店不支持充值操作");
                    return -1;
                }

                // Only checked when inline recharge is shown; a zero or unparsable recharge skips
                // every recharge check.
                decimal rechargeAmt;
                decimal.TryParse(this.RechargeAmt, out rechargeAmt);
                if (rechargeAmt != 0)
                {
                    // Over 9999 asks once to continue; the MaxPriceNumber limit is then applied;
                    // over 100000 asks a second time. For example 120000 passes through both
                    // prompts if it is within the limit.
                    if (rechargeAmt > 9999)
                    {
                        if (CMessageBox.Show("本次充值[" + rechargeAmt + "]元，是否继续？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return -1;
                        }
                    }

                    if (rechargeAmt > Constants.MaxPriceNumber)
                    {
                        CMessageBox.Show("充值金额不能超过" + Constants.MaxPriceNumber.ToString());
                        return -1;
                    }

                    if (rechargeAmt > 100000)
                    {
                        if (CMessageBox.ShowAnswer("充值金额过大，确定要充值吗？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return -1;
                        }
                    }
                }
                // The gift amount goes through the same three steps as the recharge amount, with
                // its own messages.
                decimal sendAmt;
                decimal.TryParse(this.SendAmt, out sendAmt);
                if (sendAmt != 0)
                {
                    if (sendAmt > 9999)
                    {
                        if (CMessageBox.Show("本次赠送[" + sendAmt + "]元，是否继续？", this.WinTitle, CMessageBoxButton.YesNO) !=CMessageBoxResult.Yes)
                        {
                            return -1;
                        }
                    }

                    if (sendAmt > Constants.MaxPriceNumber)
                    {
                        CMessageBox.Show("赠送金额不能超过" + Constants.MaxPriceNumber.ToString());
                        return -1;
                    }

                    if (sendAmt > 100000)
                    {
                        if (CMessageBox.ShowAnswer("赠送金额过大，确定要赠送吗？", this.WinTitle, CMessageBoxButton.YesNO) !=CMessageBoxResult.Yes)
                        {
                            return -1;
                        }
                    }
                }
            }

            // Payment is taken only after every other check has passed; -1 means payment failed or
            // was not completed.
            if (FinalyPay() < 0) return -1;

            return 1;
        }


        /// <summary>
        /// 支付前置操作
        /// </summary>
        /// <returns></returns>
        private int FinalyPay()
        {
            //1、判断付款方式
            switch (PayID)
            {
                // WeChat branch: charges TotalCollectionAmt, that is card price plus recharge,
                // under BillNo. Payway codes with no case here take no external payment and return
                // 1.
                case "03":
                case "04":
                case "13":
                    {
                        //微信支付

                        if (!CommViewModel.CommWechatPay(Payway, TotalCollectionAmt, BillNo))
                        {
                            return -1;
                        }

                        // If the payment records a different payway first, Payway is switched to
                        // the matching loaded payway, which Add and the receipt then use.
                        if (CommViewModel.LastCommPaySalePaywayList != null &&
                            CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                        {
                            Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                        }
                    }
                    break;

                case "02":
                    {   //会员付款

                        // Member payment branch, charging the same total under the same bill
                        // number.
                        if (!CommViewModel.CommMemberPay(Payway, TotalCollectionAmt, BillNo))
                        {
                            return -1;
                        }
                    }
                    break;
            }

            return 1;
        }

        #endregion

        #region 命令

        /// <summary>
        /// 保存
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                // Each read builds a new RelayCommand around the matching Action method; the
                // commands below follow the same pattern.
                return new RelayCommand(ActionOKCommand);
            }
        }

        /// <summary>
        /// 会员类型选择改变事件
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                return new RelayCommand(ActionSelectionChangedCommand);
            }
        }

        /// <summary>
        /// 读卡命令
        /// </summary>
        public ICommand MemberReadICCommand
        {
            get
            {
                return new RelayCommand(ActionMemberReadICCommand);
            }
        }

        /// <summary>
        /// 开卡后转入充值界面 选择改变事件
        /// </summary>
        public ICommand MemberIssueToRechargeFlagChangedCommand
        {
            get
            {
                return new RelayCommand(ActionMemberIssueToRechargeFlagChangedCommand);
            }
        }

        /// <summary>
        /// 开卡显示充值赠送金额界面 选择改变事件
        /// </summary>
        public ICommand MemberIssueShowRechargeFlagChangedCommand
        {
            get
            {
                return new RelayCommand(ActionMemberIssueShowRechargeFlagChangedCommand);
            }
        }

        /// <summary>
        /// 充值金额改变事件
        /// </summary>
        public ICommand RechargeAmtChangedCommand
        {
            get
            {
                return new RelayCommand(ActionRechargeAmtChangedCommand);
            }
        }

        /// <summary>
        /// 票据打印配置选中改变事件
        /// </summary>
        public ICommand PrintClickCommand
        {
            get
            {
                return new RelayCommand(ActionPrintClickCommand);
            }
        }


        public ICommand MultiPersonCommand
        {
            get
            {
                return new RelayCommand(ActionMultiPersonCommand);
            }
        }

        #endregion

        #region 命令回调



        /// <summary>
        /// 保存按钮动作
        /// </summary>
        private void ActionOKCommand()
        {

            // Copied before the checks so the referrer rule below sees the current selection.
            this.Member.jscardid = this.SelectUser?.userid;
            //1、判断会员保存时信息是否符合系统要求
            if (this.CheckMemberPreSave() < 0)
            {
                return;
            }
            // When Refbillflag is 1, either a single referrer or a multi-referrer list must be
            // present. It is checked before CheckPay takes the money.
            if (CommBusiness.Refbillflag == 1 && string.IsNullOrWhiteSpace(this.Member.jscardid) && MemberRoyalyModelList == null)
            {
                CMessageBox.Show("请选择推荐人");
                return;
            }

            //2、判断付款是否符合系统要求
            if (this.CheckPay() < 0)
            {
                return;
            }
            //3、保存会员数据
            var techInfo = dbUserList.FirstOrDefault(c => c.userid == this.Member.jscardid);

            //推荐人
            List<object> mmeberrolyaltys = null;
            string sal = string.Empty;
            // Multi-referrer entries become anonymous objects whose saleid and userid both come
            // from the entry's SelectUser.userid.
            if (MemberRoyalyModelList != null)
            {
                mmeberrolyaltys = MemberRoyalyModelList.Select(i => new { saleid = i.SelectUser.userid, userid = i.SelectUser.userid, rate = i.rate } as object).ToList();
                sal = string.Join(",", MemberRoyalyModelList.Select(i => i.SelectUser.name));
            }
            // A single referrer's name replaces the joined names on the receipt text.
            if (techInfo != null)
            {
                sal = techInfo.name;
            }
            decimal rechargeAmt;
            // Recharge and gift are parsed again here, with unparsable text counting as 0.
            decimal.TryParse(this.RechargeAmt, out rechargeAmt);
            decimal sendAmt;
            decimal.TryParse(this.SendAmt, out sendAmt);
            // Extra print settings passed to Add; ruleid is sent empty.
            object printParam = new
            {
                amt = rechargeAmt,
                giveamt = sendAmt,
                ruleid = "",
                printtype = !string.IsNullOrWhiteSpace(this.PrintPT) && this.PrintPT.Equals("1") ? "9" : "-1"
            };

            // Local value that hides the property of the same name; it is "1" only when inline
            // recharge is on and recharge or gift is positive, so flag "1" with both at 0 gives
            // "0".
            string MemberIssueShowRechargeFlag = !string.IsNullOrWhiteSpace(this.MemberIssueShowRechargeFlag) && this.MemberIssueShowRechargeFlag.Equals("1") && (rechargeAmt > 0 || sendAmt > 0) ? "1" : "0";


            // PayAmt and Payway are the values CheckPay and FinalyPay left in the fields.
            var bresult = apiMemberBusiness.Add(Member, MemberType, Payway, techInfo, PayAmt, BillNo, mmeberrolyaltys, MemberIssueShowRechargeFlag, printParam);

            if (!bresult.Success)
            {
                // For codes "02", "03", "04" and "13" the money already taken is returned under
                // the same BillNo; other payways take nothing back.
                CMessageBox.Show(bresult.Message);
                // The payment CheckPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return;
            }

            // The saved record from the service replaces Member, so the receipt and recharge
            // window use the stored values.
            Member = (t_vip_infoDto)bresult.Data;

            //记住上次选中的会员类型
            if (defaultTypeIDParam != null)
            {
                // Remembered only after a successful save, and read by the constructor next time.
                defaultTypeIDParam.value = Member.typeid;
                paramBusiness.UpdateParameter(defaultTypeIDParam);
            }


            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);


            //4、打印小票
            if (this.PrintPT == "1")
            {
                // One ticket per call; the loop repeats the call PrnNums times, so PrnNums 2
                // prints two receipts.
                PrnSendModelDto printSendModel = new PrnSendModelDto();
                printSendModel.PrnTicketNums = 1;
                printSendModel.TicketRePrint = false;
                for (int num = 0; num < PrnNums; num++)
                {
                    // Prints the type's nowmoney alongside the amounts; Payway here may be the one
                    // FinalyPay switched to.
                    this.prnModelBusiness.PrnOpenVipMemberTickInfo(Member, Payway.name, PayAmt, rechargeAmt, sendAmt, MemberType.nowmoney, CommBusiness.sysPrnParam, printSendModel, sal, this.PayAmtText);
                }

            }

            // The recharge window opens only when inline recharge was off ("0") and the
            // move-to-recharge option is "1".
            if (!string.IsNullOrWhiteSpace(this.MemberIssueShowRechargeFlag) && this.MemberIssueShowRechargeFlag.Equals("0") && !string.IsNullOrWhiteSpace(this.MemberIssueToRechargeFlag) && this.MemberIssueToRechargeFlag.Equals("1"))
            {
                //5、打开会员充值界面
                var memberRechargeView = new MemberRechargeView(this.Member)
                {
                    Owner = this.OwnerWindow
                };
                BaseHelper.WindowTopmoust(memberRechargeView);
                // Modal: the card window is closed only after the recharge window returns.
                var result = memberRechargeView.ShowDialog();
            }



            //6、关闭界面
            this.BaseOKClose();
        }

        /// <summary>
        /// Reads a card serial into Member.rfcode unless another member already holds that serial.
        /// </summary>
        private void ActionMemberReadICCommand()
        {
            if (!CanReadICCard) return;
            if (Member == null) return;

            // The serial is checked before it is assigned, so a taken serial never reaches Member.
            var code = _ICCardBusiness.ReadCard();

            // isRfCode true means only an exact rfcode match counts; a hit on some other field is
            // ignored.
            var result = this.MemberExists(code, true);
            if (result == 1)
            {
                CMessageBox.ShowOK("此序列号【" + code + "】已经被其它会员档案占用，不能换卡！");
                return;
            }

            Member.rfcode = code;

        }

        /// <summary>
        /// Returns 1 when a member with the code is found, -1 otherwise; a failed service call also
        /// returns -1, the same as not found.
        /// </summary>
        private int MemberExists(string code, bool isRfCode = false)
        {
            // Text after the first "&" is dropped, so "ABC&123" becomes "ABC"; an "&" at index 0
            // leaves the code whole.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }

            // Exact local lookup first; the member list service below is queried only when this
            // does not decide the result.
            var memberInfos = this.memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);

            if (memberInfos != null && memberInfos.Count > 0)
            {
                if (isRfCode)
                {
                    // With isRfCode, a record found only by another field does not count; without
                    // it any record counts.
                    if (memberInfos.Any(v => !string.IsNullOrWhiteSpace(v.rfcode) && v.rfcode.Equals(code)))
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            // Second lookup through GetMemberList with the same code and the fixed arguments "1"
            // and "50", judged by the same rfcode rule.
            var result = this.memberBusiness.GetMemberList(code, "1", "50");
            if (!result.Success)
            {
                return -1;
            }
            var memberFromService = result.Data as List<t_vip_infoDto>;
            if (memberFromService != null && memberFromService.Count > 0)
            {
                if (isRfCode)
                {
                    if (memberFromService.Any(v => !string.IsNullOrWhiteSpace(v.rfcode) && v.rfcode.Equals(code)))
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            return -1;
        }
        /// <summary>
        /// 会员类型选择改变事件
        /// </summary>
        private void ActionSelectionChangedCommand()
        {
            // Sets validity, money and price from the chosen type; the constructor also calls it
            // directly to apply the default type.
            if (Member == null) return;

            // An unknown typeid leaves Member's fields unchanged but still sets MemberType to null
            // below.
            var memberType = dbMemberTypeList.FirstOrDefault(c => c.typeid == Member.typeid);

            if (memberType != null)
            {

                // A non-zero validityflag marks the card as expiring and asks the business layer
                // for its date; zero clears both.
                if (memberType.validityflag != 0)
                {
                    Member.validflag = 1;
                    Member.validdate = this.memberBusiness.GetVipTypeValidDate(memberType);
                }
                else
                {
                    Member.validflag = 0;
                    Member.validdate = null;
                }

                Member.nowmoney = memberType.nowmoney;
                Member.typename = memberType.name;

                // givemoney is what the type's nowmoney exceeds sellmoney by. For example,
                // with sellmoney 100 and nowmoney 150, givemoney is 50. Otherwise it is 0.
                if (memberType.nowmoney - memberType.sellmoney > 0)
                {
                    Member.givemoney = memberType.nowmoney - memberType.sellmoney;
                }
                else
                {
                    Member.givemoney = 0;
                }
                // Setting the price text also recalculates TotalCollection; sellmoney 100 becomes
                // "100.00".
                this.PayAmtText = memberType.sellmoney.ToString("#0.00");
            }

            // Set last, so MemberType changes only after Member has been updated.
            this.MemberType = memberType;
        }

        /// <summary>
        /// 开卡后转入充值界面 选择改变事件
        /// </summary>
        private void ActionMemberIssueToRechargeFlagChangedCommand()
        {
            // Stores whatever the property holds when the command runs, as a MemoryParam under
            // this code.
            t_bi_parameter tbiparam = new t_bi_parameter
            {
                code = "MemberIssueToRechargeFlag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.MemberIssueToRechargeFlag,
            };
            paramBusiness.UpdateParameter(tbiparam);
        }

        /// <summary>
        /// 开卡显示充值赠送金额界面 选中改变事件
        /// </summary>
        private void ActionMemberIssueShowRechargeFlagChangedCommand()
        {
            // Stored first, then the layout is switched from the same flag value.
            t_bi_parameter tbiparam = new t_bi_parameter
            {
                code = "MemberIssueShowRechargeFlag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.MemberIssueShowRechargeFlag,
            };
            paramBusiness.UpdateParameter(tbiparam);

            //开卡后转入充值界面显示
            bool isChecked = !string.IsNullOrWhiteSpace(this.m_MemberIssueShowRechargeFlag) && this.m_MemberIssueShowRechargeFlag.Equals("1");
            // Checked collapses the move-to-recharge option and sets height 90; unchecked shows it
            // and sets height 0.
            this.MemberIssueToRechargeVisibility = isChecked ? Visibility.Collapsed : Visibility.Visible;
            this.MemberIssueToRechargeHeight = isChecked ? 90 : 0;
            // Hiding inline recharge clears both amounts through their setters, so the totals drop
            // and no hidden recharge reaches CheckPay or Add.
            if (!isChecked)
            {
                this.RechargeAmt = string.Empty;
                this.SendAmt = "0";
            }
        }

        /// <summary>
        /// 票据打印配置选中命令
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Stores the print choice under OpenCardflag, which the constructor reads back.
            t_bi_parameter tbiparam = new t_bi_parameter
            {
                code = "OpenCardflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.PrintPT,
            };
            paramBusiness.UpdateParameter(tbiparam);
        }


        /// <summary>
        /// 多人推荐
        /// </summary>
        private void ActionMultiPersonCommand()
        {
            // The dialog receives the current list, which is null until a previous dialog was
            // accepted.
            MemberRoyaltyMultipleReferencesView memberRoyaltyMultipleReferencesView =
                new MemberRoyaltyMultipleReferencesView(MemberRoyalyModelList);
            BaseHelper.WindowTopmoust(memberRoyaltyMultipleReferencesView);
            memberRoyaltyMultipleReferencesView.Owner = this.OwnerWindow;
            var userInfo = memberRoyaltyMultipleReferencesView.ShowDialog();
            // Only an accepted dialog replaces the list; cancelling keeps the earlier referrers.
            if (userInfo == true)
            {
                var vmodel = memberRoyaltyMultipleReferencesView.DataContext as MemberRoyaltyMultipleReferencesViewModel;
                // The new list comes from the dialog's view model and feeds the save and the
                // joined names.
                MemberRoyalyModelList = vmodel.MemberRoyalyModelList;
                Selectusers = string.Join(",", MemberRoyalyModelList.Select(i => i.SelectUser.name));
            }
        }
        /// <summary>
        /// 获取赠送金额 [赠送]
        /// </summary>
        void GetSendAmt()
        {
            // Runs on the UI thread through Dispatcher.Invoke, so the rule query and the property
            // updates happen there while the calling background task waits.
            Application.Current.Dispatcher.Invoke(() =>
            {
                decimal.TryParse(RechargeAmt, out decimal rechargeAmt);
                var bres = apiMemberBusiness.GetRechargeRule(Member, rechargeAmt);
                if (bres.Success)
                {

                    SendAmt = bres.Data.ToString();
                    // Data becomes the gift text and Data2 equal to 1 makes it editable; a failed
                    // rule query leaves both as they were.
                    SendAmtIsEnabled = Convert.ToInt32(bres.Data2) == 1 ? true : false;
                }

            });
        }
        /// <summary>
        /// 充值金额改变事件
        /// </summary>
        private void ActionRechargeAmtChangedCommand()
        {
            // Zero or unparsable recharge, or no member, resets the gift and the recharge total
            // without querying the rule.
            decimal.TryParse(RechargeAmt, out var amt);
            if (amt == 0 || Member == null)
            {
                SendAmt = "0";
                RechargeTotalAmt = 0;
                return;
            }
            // The rule lookup is started from a background task that hands the work to GetSendAmt.
            Task.Factory.StartNew(() =>
            {
                GetSendAmt();
            });
        }
        /// <summary>
        /// 计算充值合计
        /// </summary>
        private void CalcRechargeTotalAmt()
        {
            // Unparsable values count as 0: recharge "200" and gift "20" give 220, recharge "abc"
            // and gift "20" give 20.
            decimal rechargeAmt;
            decimal.TryParse(this.RechargeAmt, out rechargeAmt);

            decimal sendAmt;
            decimal.TryParse(this.SendAmt, out sendAmt);

            this.RechargeTotalAmt = sendAmt + rechargeAmt;
        }

        /// <summary>
        /// 计算收款合计
        /// </summary>
        private void CalcTotalCollection()
        {
            // Unparsable values count as 0 here as well.
            decimal rechargeAmt;
            decimal.TryParse(this.RechargeAmt, out rechargeAmt);

            // Local variable that hides the PayAmt field; only CheckPay sets the field.
            decimal PayAmt;
            decimal.TryParse(this.PayAmtText, out PayAmt);

            this.TotalCollection = (rechargeAmt + PayAmt).ToString();
        }
        #endregion

    }
}
