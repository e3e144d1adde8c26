/*
 * Lets an operator change a member's principal balance (capitalmoney) and gift balance
 * (givemoney). Each balance can be entered either as a change or as the resulting amount. The two
 * text-changed handlers keep each pair of boxes in step, and the field last set by GotFocusCommand
 * decides which box is the source. The constructor loads the payway list and a bill number, which
 * CheckPay and ActionOKCommand later use. On OK the input is validated, each nonzero change is
 * confirmed, and apiMemberBusiness.UpdateNowMoney receives both deltas; on success the returned
 * member replaces Member and the window closes.
 */
using System;
using System.Linq;using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Models.DtoModels;
using Models.ClientModels;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 会员余额修改
    /// </summary>
    public class MemberUpdateNowMoneyViewModel : BaseViewModel
    {
        /// <summary>
        /// Loads the payway list once, defaults the payment to cash, fetches one bill number for
        /// this window and sets both enable flags from a single permission check.
        /// </summary>
        public MemberUpdateNowMoneyViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "会员余额调整";
            this.Member = member;

            // The typed list is kept for lookups by payid, while PaywayList holds the same entries
            // as objects for binding.
            this.dbPaywayList = payBusiness.GetMemberPaywayList();
            this.PaywayList = dbPaywayList.ToObservableCollection<object>();
            this.PayID = Constants.PAY_CASH;

            // Fetched once here, so every submission from this instance sends the same bill
            // number.
            this.BillNo = memberBusiness.GetMemberBillNo();

            // The backing fields are written directly, so no property-changed event is raised for
            // these flags.
            this.m_AdjusBonusIsEnable = this.m_BonusAfterAdjustmentIsenable = BaseHelper.OnlyCheckPermission(EnumPermission.MemberAdjustIntegralAfter);
        }

        /// <summary>
        /// Starts as an empty dto so reads such as Member.capitalmoney have an object before the
        /// constructor assigns the passed member.
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        /// <summary>
        /// 会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged(() => Member);
            }
        }

        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        /// <summary>
        /// 付款方式
        /// </summary>
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set
            {
                m_PaywayList = value;
                this.RaisePropertyChanged("PaywayList");
            }
        }

        /// <summary>
        /// Amounts are held as text and parsed with decimal.TryParse where needed, so text that
        /// fails to parse counts as 0.
        /// </summary>
        private string m_moneyText;
        /// <summary>
        /// 变动金额
        /// </summary>
        public string moneyText
        {
            get { return m_moneyText; }
            set
            {
                m_moneyText = value;
                this.RaisePropertyChanged(() => moneyText);
            }
        }

        private string m_newmoneyText;
        /// <summary>
        /// 调整后金额
        /// </summary>
        public string newmoneyText
        {
            get { return m_newmoneyText; }
            set
            {
                m_newmoneyText = value;
                this.RaisePropertyChanged(() => newmoneyText);
            }
        }

        /// <summary>
        /// The change to the gift balance (givemoney), paired with newgiveamtText as the resulting
        /// gift balance.
        /// </summary>
        private string m_giveamtText;
        /// <summary>
        /// 变动金额
        /// </summary>
        public string giveamtText
        {
            get { return m_giveamtText; }
            set
            {
                m_giveamtText = value;
                this.RaisePropertyChanged(() => giveamtText);
            }
        }

        private string m_newgiveamtText;
        /// <summary>
        /// 调整后金额
        /// </summary>
        public string newgiveamtText
        {
            get { return m_newgiveamtText; }
            set
            {
                m_newgiveamtText = value;
                this.RaisePropertyChanged(() => newgiveamtText);
            }
        }

        /// <summary>
        /// Holds a payid that is matched against t_bi_paywayDto.payid in dbPaywayList.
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
                this.RaisePropertyChanged(() => PayID);
            }
        }

        private string m_remark = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return m_remark; }
            set
            {
                m_remark = value;
                this.RaisePropertyChanged(() => remark);
            }
        }

        /// <summary>
        /// 输入方式[1:变动金额;2:调整后金额]
        /// </summary>
        private string inputType = "1";
        /// <summary>
        /// Only apiMemberBusiness is used after construction; payBusiness and memberBusiness serve
        /// the constructor lookups.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();

        private bool m_AdjusBonusIsEnable;
        /// <summary>
        /// 是否可操作
        /// </summary>
        public bool AdjusBonusIsEnable
        {
            get { return m_AdjusBonusIsEnable; }
            set
            {
                Set(ref m_AdjusBonusIsEnable, value);
            }
        }

        private bool m_BonusAfterAdjustmentIsenable;
        /// <summary>
        /// 调整后积分
        /// </summary>
        public bool BonusAfterAdjustmentIsenable
        {
            get { return m_BonusAfterAdjustmentIsenable; }
            set
            {
                Set(ref m_BonusAfterAdjustmentIsenable, value);
            }
        }
        /// <summary>
        /// Filled in the constructor and searched by payid in CheckPay and ActionOKCommand.
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;
        private string BillNo;

        #region 命令
        /// <summary>
        /// Each get returns a new RelayCommand wrapping the handler; all state lives in the view
        /// model's fields.
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<object>(ActionTextChangedCommand); }
        }
        public ICommand GiveamtTextChangedCommand
        {
            get { return new RelayCommand<object>(ActionGiveamtTextChangedCommand); }
        }
        /// <summary>
        /// Expects "1" or "2" as the parameter; any other non-null value makes both text-changed
        /// handlers do nothing.
        /// </summary>
        public ICommand GotFocusCommand
        {
            get { return new RelayCommand<object>(ActionGotFocusCommand); }
        }


        /// <summary>
        /// 变动金额改变时
        /// </summary>
        /// <param name="obj"></param>
        private void ActionTextChangedCommand(object obj)
        {
            decimal moneyDecimalValue = 0;
            decimal newMoneyDecimalValue = 0;

            // In mode 1 the change box is the source: with capitalmoney 100, typing -30 sets
            // newmoneyText to "70".
            if (inputType == "1")
            {
                // If parsing fails the change is 0, so empty text shows the current balance as the
                // new amount.
                decimal.TryParse(moneyText, out moneyDecimalValue);
                // 计算调整后金额
                newMoneyDecimalValue = Member.capitalmoney + moneyDecimalValue;
                newmoneyText = newMoneyDecimalValue.ToString();
            }
            else if (inputType == "2")
            {
                // In mode 2 the new amount is the source: typing 250 with capitalmoney 100 sets
                // moneyText to "150".
                decimal.TryParse(newmoneyText, out newMoneyDecimalValue);
                // 计算变动金额
                moneyDecimalValue = newMoneyDecimalValue - Member.capitalmoney;
                moneyText = moneyDecimalValue.ToString();
            }
        }

        /// <summary>
        /// 赠金变动金额改变时
        /// </summary>
        /// <param name="obj"></param>
        private void ActionGiveamtTextChangedCommand(object obj)
        {
            decimal moneyDecimalValue = 0;
            decimal newMoneyDecimalValue = 0;

            if (inputType == "1")
            {
                // Same rule for the gift balance: givemoney 20 and a change of 5 give
                // newgiveamtText "25".
                decimal.TryParse(giveamtText, out moneyDecimalValue);
                // 计算调整后金额
                newMoneyDecimalValue = Member.givemoney + moneyDecimalValue;
                newgiveamtText = newMoneyDecimalValue.ToString();
            }
            else if (inputType == "2")
            {
                decimal.TryParse(newgiveamtText, out newMoneyDecimalValue);
                // 计算变动金额
                moneyDecimalValue = newMoneyDecimalValue - Member.givemoney;
                giveamtText = moneyDecimalValue.ToString();
            }
        }

        /// <summary>
        /// 输入框获得焦点时
        /// </summary>
        /// <param name="obj"></param>
        private void ActionGotFocusCommand(object obj)
        {
            // A null parameter leaves the previous input mode in place.
            if (obj == null)
            {
                return;
            }

            inputType = obj.ToString();
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void ActionOKCommand()
        {
            // Steps run in order: validation, principal confirmation, gift confirmation, then the
            // update call; a rejection or a "No" at any step returns before anything is sent.
            if (CheckPay() < 0)
            {
                return;
            }

            decimal moneyDecimalValue = 0;
            // Only the change boxes are submitted; in mode 2 the change that the handler derived
            // is what gets sent.
            decimal.TryParse(moneyText, out moneyDecimalValue);

            string message = "";
            // A zero change leaves the message empty, and the != 0 test below skips the prompt.
            if (moneyDecimalValue > 0)
            {
                message = "确认 本金增加[" + moneyDecimalValue.ToString() + "]元?";
            }
            else if (moneyDecimalValue < 0)
            {
                message = "确认 本金减少[" + Math.Abs(moneyDecimalValue).ToString() + "]元?";
            }

            if (moneyDecimalValue != 0 && CMessageBox.Show(message, this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }


            // The message variable is reused for the gift prompt, and each branch overwrites it.
            decimal giveMoneyDecimalValue = 0;
            decimal.TryParse(giveamtText, out giveMoneyDecimalValue);

            if (giveMoneyDecimalValue > 0)
            {
                message = "确认 赠金增加[" + giveMoneyDecimalValue.ToString() + "]元?";
            }
            else if (giveMoneyDecimalValue < 0)
            {
                message = "确认 赠金减少[" + Math.Abs(giveMoneyDecimalValue).ToString() + "]元?";
            }

            if (giveMoneyDecimalValue != 0 && CMessageBox.Show(message, this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            if (this.FinalyPay() < 0)
            {
                return;
            }


            // The lookup is repeated here; CheckPay has already rejected a PayID with no match in
            // the list.
            t_bi_paywayDto payway = dbPaywayList.FirstOrDefault(c => c.payid == this.PayID);
            // Both amounts are deltas, not new balances, and are sent with the bill number and
            // remark.
            BusinessResult result = apiMemberBusiness.UpdateNowMoney(Member, payway, moneyDecimalValue, BillNo, remark, giveMoneyDecimalValue);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            else
            {
                // result.Data is cast to t_vip_infoDto and replaces the member shown in the
                // window.
                Member = (t_vip_infoDto)result.Data;
            }

            // After the success message, BaseOKClose closes the window.
            CMessageBox.ShowOK(Constants.OperSuccessfully, this.WinTitle);
            this.BaseOKClose();
        }

        /// <summary>
        /// 检查输入的支付相关信息
        /// </summary>
        /// <returns></returns>
        private int CheckPay()
        {
            // Both amounts are parsed the same way, so text that fails to parse counts as zero.
            decimal moneyDecimalValue = 0;
            decimal.TryParse(moneyText, out moneyDecimalValue);
            decimal giveamtDecimalValue = 0;
            decimal.TryParse(giveamtText, out giveamtDecimalValue);

            // At least one of the two changes must be nonzero.
            if (moneyDecimalValue == 0 && giveamtDecimalValue == 0)
            {
                CMessageBox.Show("请输入调整金额");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(this.PayID))
            {
                CMessageBox.Show("请选择付款方式");
                return -1;
            }

            t_bi_paywayDto payway = dbPaywayList.FirstOrDefault(c => c.payid == this.PayID);
            // PayID must match an entry loaded in the constructor, so a value not in dbPaywayList
            // is rejected.
            if (payway == null)
            {
                CMessageBox.Show("付款方式无效");
                return -1;
            }

            // When principal is reduced, PAY_ALIPAY, PAY_WECHAT and PAY_UNIONPAY are all refused.
            if (moneyDecimalValue < 0)
            {
                if (PayID == Constants.PAY_ALIPAY || PayID == Constants.PAY_WECHAT || PayID == Constants.PAY_UNIONPAY)
                {
                    CMessageBox.Show("减少余额时，不能选择微信或支付宝");
                    return -1;
                }
            }

            // The MaxPriceNumber limit applies to the absolute principal change only; the gift
            // change is not checked against it.
            if (Math.Abs(moneyDecimalValue) > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("调整金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }

            // Example: capitalmoney 50 and a change of -80 gives 80 > 50, so the user is asked;
            // answering Yes lets the reduction go ahead.
            if (moneyDecimalValue <= 0 && Math.Abs(moneyDecimalValue) > Member.capitalmoney)
            {
                if (CMessageBox.Show("调整余额[" + Math.Abs(moneyDecimalValue).ToString("#0.00") + "]超出\r\n会员余额[" + Member.nowmoney.ToString("#0.00") + "]\r\n是否继续减少余额？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return -1;
                }
            }

            // Returns 1 when every check passes and -1 on any rejection; the caller tests for a
            // negative result.
            return 1;
        }
        /// <summary>
        /// 最终支付操作
        /// </summary>
        /// <returns></returns>
        private int FinalyPay()
        {
            return 1;
        }
        #endregion
    }

}
