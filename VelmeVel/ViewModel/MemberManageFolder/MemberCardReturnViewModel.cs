/*
 * Refunds a member's count-card packages. The constructor loads several things once: a cash-only
 * payment list, the staff list, a bill number and the member's refundable packages. Choosing
 * SelectedItem fills PayAmtText with a suggested refund prorated by remaining uses. The OK command
 * then checks the checked rows, the payment and the staff choice. It sends one dictionary per
 * checked row to CardNumReturn and closes the window only on success. dbPaywayList and dbUserList
 * are the lookups that PayID and UserID are resolved against.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 会员退次卡
    /// </summary>
    public class MemberCardReturnViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// When true, ActionOKCommand returns at once and does nothing; this class never sets it.
        /// </summary>
        public bool IsEnableKeyByEnterCommand { get; set; }

        /// <summary>
        /// 选中的会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get
            {
                return m_Member;
            }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }
        private t_vip_infoDto m_Member = new t_vip_infoDto();

        /// <summary>
        /// 次卡数据
        /// </summary>
        public ObservableCollection<MemberCardNumDto> CardNumList
        {
            get
            {
                return m_CardNumList;
            }
            set
            {
                m_CardNumList = value;
                RaisePropertyChanged(() => CardNumList);
            }
        }
        private ObservableCollection<MemberCardNumDto> m_CardNumList = new ObservableCollection<MemberCardNumDto>();

        private MemberCardNumDto m_SelectedItem;
        /// <summary>
        /// The setter runs CalcTotal before raising the change, so each new selection overwrites
        /// any amount typed into PayAmtText. SelectedItem supplies the typeid and salemoney rules
        /// used at OK time; the IsSelected flags on CardNumList rows decide which cards are
        /// refunded.
        /// </summary>
        public MemberCardNumDto SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                m_SelectedItem = value;
                CalcTotal();
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 付款方式集合
        /// </summary>
        public ObservableCollection<object> PaywayList
        {
            get
            {
                return m_PaywayList;
            }
            set
            {
                m_PaywayList = value;
                RaisePropertyChanged("PaywayList");
            }
        }
        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();

        /// <summary>
        /// 服务人员集合
        /// </summary>
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get
            {
                return m_UserList;
            }
            set
            {
                m_UserList = value;
                RaisePropertyChanged("UserList");
            }
        }
        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();

        /// <summary>
        /// 选中的服务人员
        /// </summary>
        private t_technician_infoDto m_SelectUser;
        /// <summary>
        /// A non-null value copies its userid into UserID; setting null leaves UserID unchanged, so
        /// ActionOKCommand can still resolve the previously chosen user.
        /// </summary>
        public t_technician_infoDto SelectUser
        {
            get
            {
                return m_SelectUser;
            }
            set
            {
                m_SelectUser = value;
                if (value != null)
                {
                    this.UserID = value.userid;
                }
                RaisePropertyChanged("SelectUser");
            }
        }

        /// <summary>
        /// 现付文本
        /// </summary>
        public string PayAmtText
        {
            get
            {
                return m_PayAmtText;
            }
            set
            {
                m_PayAmtText = value;
                RaisePropertyChanged(() => PayAmtText);
            }
        }
        /// <summary>
        /// Read with decimal.TryParse in both CheckPay and ActionOKCommand, so empty or unparseable
        /// text counts as 0.
        /// </summary>
        private string m_PayAmtText;

        /// <summary>
        /// 付款方式Id
        /// </summary>
        public string PayID
        {
            get
            {
                return m_PayID;
            }
            set
            {
                m_PayID = value;
                RaisePropertyChanged(() => PayID);
            }
        }
        /// <summary>
        /// Set to Constants.PAY_CASH by the constructor.
        /// </summary>
        private string m_PayID = "";

        /// <summary>
        /// 服务人员
        /// </summary>
        public string UserID
        {
            get
            {
                return m_UserID;
            }
            set
            {
                m_UserID = value;
                RaisePropertyChanged(() => UserID);
            }
        }
        private string m_UserID = "";

        /// <summary>
        /// 说明
        /// </summary>
        public string Remark
        {
            get
            {
                return m_Remark;
            }
            set
            {
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }
        private string m_Remark;

        #endregion

        #region 字段

        private IMemberBusiness memberBusiness = new MemberBusiness();
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();
        private IStoreBusiness storeBusiness = new StoreBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IUserBusiness userBusiness = new UserBusiness();

        /// <summary>
        /// After the constructor runs, this list holds only the cash entry, so any other PayID
        /// fails the payment-method lookup in CheckPay.
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;
        private List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// Fetched once per window, so a retry after a failed CardNumReturn sends the same bill
        /// number.
        /// </summary>
        private string BillNo;

        #endregion

        #region 构造方法

        public MemberCardReturnViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "会员退次卡";
            this.Member = member;

            #region 加载基础数据

            this.dbPaywayList = payBusiness.GetPaywayList();
            // Keeps only the cash entry. If the service returns no such entry, PaywayList is empty
            // and CheckPay reports the payment method as invalid.
            dbPaywayList.RemoveAll(c => c.payid != Constants.PAY_CASH);
            this.PaywayList = dbPaywayList.ToObservableCollection<object>();
            this.PayID = Constants.PAY_CASH;

            this.dbUserList = userBusiness.GetUserList();
            this.UserList = dbUserList.ToObservableCollection<t_technician_infoDto>();

            BillNo = memberBusiness.GetMemberBillNo();

            #endregion

            #region 加载数据

            // If the call fails, CardNumList keeps the empty collection from its field initializer
            // and no message is shown.
            var cardNumResult = apiMemberBusiness.GetCardNumRefundList(Member, "");
            if (cardNumResult.Success)
            {
                List<MemberCardNumDto> cardGroupNum = (List<MemberCardNumDto>)cardNumResult.Data;
                this.CardNumList = cardGroupNum.ToObservableCollection<MemberCardNumDto>();
            }

            #endregion
        }

        #endregion

        #region 事件命令

        public ICommand OKCommand
        {
            get
            {
                // Builds a new RelayCommand on every get and supplies no can-execute check, so the
                // command is always enabled.
                return new RelayCommand(ActionOKCommand);
            }
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// OK方法
        /// </summary>
        private void ActionOKCommand()
        {
            // Checks run in order and stop at the first failure, each showing its own message.
            // Nothing is submitted unless every check passes.
            if (IsEnableKeyByEnterCommand)
            {
                return;
            }

            // FindAll returns an empty list rather than null when nothing is checked, so the Count
            // test is what stops an empty submission.
            var list = this.CardNumList.ToList().FindAll(c => c.IsSelected);
            if (list == null || list.Count() == 0 || this.SelectedItem == null)
            {
                CMessageBox.Show("请选择要退的次卡套餐", title: string.Empty);
                return;
            }
            // Every checked row must share SelectedItem's typeid. For example, two checked rows of
            // type A and one of type B, with an A row selected, are rejected.
            if (list.Any(c => c.typeid != this.SelectedItem.typeid))
            {
                CMessageBox.Show("请选择要退的次卡套餐.", title: string.Empty);
                return;
            }
            // CheckPay returns -1 after showing its own message or after a declined confirmation,
            // and 1 otherwise. It relies on SelectedItem being non-null, which the checks above
            // ensure.
            if (CheckPay() < 0)
            {
                return;
            }
            // While CommBusiness.Refbillflag is 1, a staff member must be chosen before
            // submitting.
            if (CommBusiness.Refbillflag == 1 && this.SelectUser == null)
            {
                CMessageBox.Show("请选择推荐人", title: string.Empty);
                return;
            }

            decimal payAmt = 0;
            decimal.TryParse(PayAmtText, out payAmt);

            var payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
            t_technician_infoDto userInfo = null;
            // With no UserID, userInfo stays null and is passed to CardNumReturn as null.
            if (!string.IsNullOrWhiteSpace(UserID))
            {
                userInfo = dbUserList.FirstOrDefault(c => c.userid == UserID);
            }

            // Each checked row is refunded for its full remaining count: surplusNum is sent as
            // cardnum, along with the row's project, card number and valid date.
            List<Dictionary<object, object>> cardNumList = new List<Dictionary<object, object>>();
            foreach (var item in list)
            {
                Dictionary<object, object> cardNumDic = new Dictionary<object, object>();
                cardNumDic.Add("projectid", item.projectid);
                cardNumDic.Add("cardnum", item.surplusNum);
                cardNumDic.Add("cardno", item.cardno);
                cardNumDic.Add("validdate", item.validdate);
                cardNumList.Add(cardNumDic);
            }

            //退次卡数据
            BusinessResult businessResult = apiMemberBusiness.CardNumReturn(Member, this.SelectedItem, cardNumList, payway, userInfo, payAmt, Remark, BillNo);
            // On failure the server's message is shown and the window stays open for another
            // attempt.
            if (businessResult.Success == false)
            {
                CMessageBox.Show(businessResult.Message);
                return;
            }
            CMessageBox.ShowOK(Constants.OperSuccessfully, this.WinTitle);

            // Reached only after CardNumReturn succeeds.
            this.BaseOKClose();
        }

        #endregion

        #region 方法

        /// <summary>
        /// Validates the payment in order: method chosen, method found in dbPaywayList,
        /// confirmation for a zero amount, cap at the package price, then the global maximum. It
        /// returns -1 at the first failure and 1 when all checks pass.
        /// </summary>
        private int CheckPay()
        {
            decimal payAmt = 0;
            decimal.TryParse(PayAmtText, out payAmt);

            //检查付款方式输入
            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式", title: string.Empty);
                return -1;
            }

            //付款方式是否无效
            t_bi_paywayDto payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
            if (payway == null)
            {
                CMessageBox.Show("付款方式无效", title: string.Empty);
                return -1;
            }

            // A zero, negative or unparseable amount only asks for confirmation; answering Yes
            // lets it continue to the later checks.
            if (payAmt <= 0)
            {
                if (CMessageBox.Show("退款金额为0，是否继续？", "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return -1;
                }
            }

            // An amount equal to salemoney passes; only larger amounts are rejected here.
            if (payAmt > this.SelectedItem.salemoney)
            {
                CMessageBox.Show("退款金额应小于套餐售价[" + SelectedItem.salemoney.ToString("#0.00") + "]");
                return -1;
            }

            // Checked after the package-price cap, so this check applies only when salemoney
            // itself exceeds MaxPriceNumber.
            if (payAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("实退金额不能超过" + Constants.MaxPriceNumber);
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 计算应退金额
        /// </summary>
        private void CalcTotal()
        {
            // Suggests a refund prorated by remaining uses, based on the first checked row's
            // salemoney. Example: salemoney 300, addnum totalling 10 and surplusNum totalling 4
            // give 300 / 10 * 4 = 120.00. With no checked rows, PayAmtText is left as it was.
            // Checking boxes alone does not rerun this; only a SelectedItem change does.
            if (SelectedItem == null)
            {
                this.PayAmtText = "";
                return;
            }
            var list = this.CardNumList.ToList().FindAll(c => c.IsSelected);
            if (list != null && list.Count() > 0)
            {
                decimal dec = list[0].salemoney;
                decimal decNum = list.Sum(c => c.addnum);
                decimal decSurNum = list.Sum(c => c.surplusNum);
                // Equal totals mean nothing has been used, so the full price applies. A zero
                // addnum total also takes this branch, which avoids dividing by zero.
                if (decNum == decSurNum || decNum == 0)
                {
                    this.PayAmtText = dec.ToString("#0.00");
                }
                else
                {
                    this.PayAmtText = (dec / decNum * decSurNum).ToString("#0.00");
                }
            }
        }

        #endregion
    }


}
