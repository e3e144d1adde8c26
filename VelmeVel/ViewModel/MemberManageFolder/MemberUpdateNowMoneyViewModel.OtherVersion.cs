/*
 * Lets the user adjust a member's principal and bonus balances and submit the change. The
 * constructor loads payment methods, selects the cash option by default and fetches a bill number.
 * Text-change commands keep each adjustment field in step with its resulting-total field. The
 * direction of that recalculation comes from inputType, which GotFocusCommand sets from its
 * parameter. The OK command runs CheckPay, asks for a Yes/No confirmation for each nonzero
 * adjustment, sends both amounts in one UpdateNowMoney call and closes the dialog on success.
 */
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// 余额调整 - VIewModel
    /// </summary>
    public class MemberUpdateNowMoneyViewModel : BaseViewModel
    {
        /// <summary>
        /// These business objects are created with each view model instance; the constructor and
        /// the OK command call them.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();

        /// <summary>
        /// Starts as an empty DTO; the constructor replaces it with the passed member, and a
        /// successful update replaces it with result.Data.
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get
            {
                return m_Member;
            }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged(() => Member);
            }
        }


        /// <summary>
        /// Holds the loaded payment method DTOs as plain objects for binding; it is filled from
        /// dbPaywayList in the constructor.
        /// </summary>
        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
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

        #region 是否为本金、赠金的状态标记
        /// <summary>
        /// "1" means the user is editing the adjustment fields and the totals are derived; "2"
        /// means the totals are edited and the adjustments are derived; any other value makes both
        /// text-change handlers do nothing.
        /// </summary>
        private string inputType = "1";
        #endregion

        #region 调整本金

        /// <summary>
        /// Principal adjustment as typed; every reader parses it with TryParse, so text that does
        /// not parse counts as 0.
        /// </summary>
        private string m_moneyText;
        public string moneyText
        {
            get
            {
                return m_moneyText;
            }
            set
            {
                m_moneyText = value;
                this.RaisePropertyChanged(() => moneyText);
            }
        }

        /// <summary>
        /// Principal after the adjustment; it is derived from or drives moneyText depending on
        /// inputType.
        /// </summary>
        private string m_newmoneyText;
        public string newmoneyText
        {
            get
            {
                return m_newmoneyText;
            }
            set
            {
                m_newmoneyText = value;
                this.RaisePropertyChanged(() => newmoneyText);
            }
        }

        /// <summary>
        /// Bonus adjustment as typed; text that does not parse counts as 0.
        /// </summary>
        private string m_giveamtText;
        public string giveamtText
        {
            get
            {
                return m_giveamtText;
            }
            set
            {
                m_giveamtText = value;
                this.RaisePropertyChanged(() => giveamtText);
            }
        }

        /// <summary>
        /// Bonus after the adjustment, paired with giveamtText the same way as newmoneyText.
        /// </summary>
        private string m_newgiveamtText;
        public string newgiveamtText
        {
            get
            {
                return m_newgiveamtText;
            }
            set
            {
                m_newgiveamtText = value;
                this.RaisePropertyChanged(() => newgiveamtText);
            }
        }

        /// <summary>
        /// Must equal the payid of an entry in dbPaywayList, or CheckPay rejects the submission.
        /// </summary>
        private string m_PayID;
        public string PayID
        {
            get
            {
                return m_PayID;
            }
            set
            {
                m_PayID = value;
                this.RaisePropertyChanged(() => PayID);
            }
        }

        private string m_remark = "";
        public string remark
        {
            get
            {
                return m_remark;
            }
            set
            {
                m_remark = value;
                this.RaisePropertyChanged(() => remark);
            }
        }

        /// <summary>
        /// Kept so that PayID can be resolved back to a full payment DTO both in validation and at
        /// submit time.
        /// </summary>
        List<t_bi_paywayDto> dbPaywayList;
        //付款单号
        private string BillNo;
        #endregion

        #region 命令
        public ICommand OKCommand
        {
            // Each read of the property builds a new command instance.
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
        /// The command parameter's string value becomes inputType; a null parameter keeps the
        /// previous mode.
        /// </summary>
        public ICommand GotFocusCommand
        {
            get { return new RelayCommand<object>(ActionGotFocusCommand); }
        }
        #endregion

        #region 构造方法
        public MemberUpdateNowMoneyViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "会员余额调整";

            Member = member;

            // The list must be loaded before PaywayList is built and before PayID is checked
            // against it.
            dbPaywayList = payBusiness.GetMemberPaywayList();

            PaywayList = dbPaywayList.ToObservableCollection<object>();
            
            PayID = Constants.PAY_CASH;

            // The bill number is fetched once per dialog and reused by every OK attempt.
            BillNo = memberBusiness.GetMemberBillNo();
        }
        #endregion

        #region 实现命令
        private void ActionTextChangedCommand(object obj)
        {
            decimal price = 0;
            decimal newprice = 0;

            // For example, with capitalmoney 100 and moneyText "30", newmoneyText becomes "130";
            // with moneyText "abc", it becomes "100".
            if (inputType == "1")
            {
                decimal.TryParse(moneyText, out price);

                newprice = Member.capitalmoney + price;

                newmoneyText = newprice.ToString();
            }
            else if (inputType == "2")
            {
                // For example, with capitalmoney 100 and newmoneyText "80", moneyText becomes
                // "-20".
                decimal.TryParse(newmoneyText, out newprice);

                price = newprice - Member.capitalmoney;

                moneyText = price.ToString();
            }
        }

        private void ActionGiveamtTextChangedCommand(object obj)
        {
            decimal price = 0;
            decimal newprice = 0;

            // Same calculation as the principal handler, using givemoney as the base.
            if (inputType == "1")
            {
                decimal.TryParse(giveamtText, out price);

                newprice = Member.givemoney + price;

                newgiveamtText = newprice.ToString();
            }
            else if (inputType == "2")
            {
                decimal.TryParse(newgiveamtText, out newprice);

                price = newprice - Member.givemoney;

                giveamtText = price.ToString();
            }
        }

        private void ActionGotFocusCommand(object obj)
        {
            if (obj == null)
            {
                return;
            }

            inputType = obj.ToString();
        }

        private void ActionOKCommand()
        {
            // Validation runs first, so no confirmation is shown for input it rejects.
            if (CheckPay() < 0)
            {
                return;
            }

            //修改本金
            decimal priceMoney = 0;
            decimal.TryParse(moneyText, out priceMoney);

            string strMsg = "";

            if (priceMoney > 0)
            {
                strMsg = "确认 本金增加[" + priceMoney.ToString() + "]元?";
            }
            else if (priceMoney < 0)
            {
                strMsg = "确认 本金减少[" + Math.Abs(priceMoney).ToString() + "]元?";
            }

            // A zero principal change skips the prompt; answering No cancels the whole operation
            // before any bonus prompt or server call.
            if (priceMoney != 0 && CMessageBox.Show(strMsg, this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            //修改赠金
            decimal giveMoney = 0;
            decimal.TryParse(giveamtText, out giveMoney);
            if (giveMoney > 0)
            {
                strMsg = "确认 赠金增加[" + giveMoney.ToString() + "]元?";
            }
            else if (giveMoney < 0)
            {
                strMsg = "确认 赠金减少[" + Math.Abs(giveMoney).ToString() + "]元?";
            }

            // strMsg is reset here only when giveMoney is nonzero, and in that case the prompt
            // text always matches the bonus amount.
            if (giveMoney != 0 && CMessageBox.Show(strMsg, this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            if (FinalyPay() < 0)
            {
                return;
            }

            //最后付款方式
            t_bi_paywayDto dbPayway = dbPaywayList.FirstOrDefault(c => c.payid == this.PayID);

            // Both adjustments, the payment method, the bill number and the remark go to the
            // server together in one call.
            BusinessResult result = apiMemberBusiness.UpdateNowMoney(this.Member, dbPayway, priceMoney,BillNo, this.remark,giveMoney);
            if (!result.Success)
            {
                // On failure the dialog stays open, so the user can change the input and retry
                // with the same bill number.
                CMessageBox.Show(result.Message);
                return;
            }

            // The returned data is cast to the member DTO and replaces Member before the dialog
            // closes.
            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }

        private int CheckPay()
        {
            decimal price = 0;
            decimal.TryParse(moneyText, out price);

            decimal gprice = 0;
            decimal.TryParse(giveamtText, out gprice);


            // At least one of the two adjustments must be nonzero; a field that does not parse
            // counts as zero here.
            if (price == 0 && gprice == 0)
            {
                CMessageBox.Show("请输入调整金额");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式");
                return -1;
            }

            t_bi_paywayDto dbPayway = dbPaywayList.FirstOrDefault(c => c.payid == this.PayID);
            if (dbPayway == null)
            {
                CMessageBox.Show("付款方式无效");
                return -1;
            }

            // Only a negative principal adjustment blocks these payment methods; a negative bonus
            // adjustment is not checked here.
            if (price < 0)
            {
                //如果通过在线行式调整
                if (PayID == Constants.PAY_ALIPAY || PayID == Constants.PAY_WECHAT || this.PayID == Constants.PAY_UNIONPAY)
                {
                    CMessageBox.Show("减少余额时，不能选择微信或支付宝");
                    return -1;
                }
            }

            // The maximum applies to the absolute principal adjustment only, so it limits both
            // increases and decreases.
            if (Math.Abs(price) > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("调整金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }

            //余额本金 调整检查

            if (price <= 0)
            {
                // A reduction larger than capitalmoney needs an explicit Yes. For example, with
                // capitalmoney 50, a moneyText of -80 prompts and -30 does not.
                if (Math.Abs(price) > Member.capitalmoney)
                {
                    if (CMessageBox.Show("调整余额[" + Math.Abs(price).ToString("#0.00") + "]超出\r\n会员余额[" + Member.nowmoney.ToString("#0.00") + "]\r\n是否继续减少余额？", this.WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return -1;
                    }
                }
            }

            // 1 means the input passed every check; each rejection above returns -1 after showing
            // its message.
            return 1;
        }

        private int FinalyPay()
        {
            // Always returns 1, so ActionOKCommand always continues past this step.
            return 1;
        }
        #endregion
    }
}
