/*
 * Lets the user pick one of a member's outstanding credit bills, enter a repayment amount and pay
 * it with one of the member payment methods. The constructor loads the payment methods, takes one
 * bill number and loads the bill list, which selects the first bill and pre-fills its full amount.
 * ActionOKCommand then runs CheckPay, a confirmation, FinalyPay to collect the money and
 * WrittenRePayment to record it, in that order. CheckPay fills the PayAmt and Payway fields that
 * the later steps read. BillNo is shared by the collection, the submission and the refund after a
 * failed submission.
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
    /// 还款 - VIewModel
    /// </summary>
    public class MemberWrittenRePaymentViewModel:BaseViewModel
    {
        /// <summary>
        /// Loads the bill list and submits the repayment.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        /// <summary>
        /// Supplies the member payment-method list once, in the constructor.
        /// </summary>
        private IPayBusiness payBusiness = new PayBusiness();
        /// <summary>
        /// Supplies the bill number once, in the constructor.
        /// </summary>
        private IMemberBusiness memberBusiness = new MemberBusiness();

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
        /// Holds the same entries as dbPaywayList, typed as objects. CheckPay looks the method up
        /// by PayID in dbPaywayList, not in this collection.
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

        #region 消费
        /// <summary>
        /// Starts null and is filled from the selected bill's prepayamt. With no bill loaded it
        /// stays null, and CheckPay parses it to 0.
        /// </summary>
        private string m_PayAmtText;
        public string PayAmtText
        {
            get
            {
                return m_PayAmtText;
            }
            set
            {
                m_PayAmtText = value;
                this.RaisePropertyChanged(() => PayAmtText);
            }
        }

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

        private string m_Remark;
        public string Remark
        {
            get
            {
                return m_Remark;
            }
            set
            {
                m_Remark = value;
                this.RaisePropertyChanged(() => Remark);
            }
        }

        /// <summary>
        /// Typed list kept for the payid lookups in CheckPay and FinalyPay.
        /// </summary>
        List<t_bi_paywayDto> dbPaywayList;

        private ObservableCollection<MemberWrittenDto> m_WrittenList = new ObservableCollection<MemberWrittenDto>();
        public ObservableCollection<MemberWrittenDto> WrittenList
        {
            get
            {
                return m_WrittenList;
            }
            set
            {
                m_WrittenList = value;
                this.RaisePropertyChanged(() => WrittenList);
            }
        }

        private MemberWrittenDto m_SelectedWritten;
        public MemberWrittenDto SelectedWritten
        {
            get
            {
                return m_SelectedWritten;
            }
            set
            {
                m_SelectedWritten = value;

                // Selecting a row overwrites any typed amount with that bill's full prepayamt. A
                // null selection leaves the text as it is.
                InitPayAmt(value);

                this.RaisePropertyChanged(() => SelectedWritten);
            }
        }

        private int m_TotalCount;
        public int TotalCount
        {
            get
            {
                return m_TotalCount;
            }
            set
            {
                m_TotalCount = value;
                this.RaisePropertyChanged(() => TotalCount);
            }
        }

        private decimal m_TotalAmt;
        public decimal TotalAmt
        {
            get
            {
                return m_TotalAmt;
            }
            set
            {
                m_TotalAmt = value;
                this.RaisePropertyChanged(() => TotalAmt);
            }
        }

        /// <summary>
        /// Set by GetWrittenList to Member.writtenamt minus the sum of the loaded bills.
        /// </summary>
        private decimal m_surplusWrittenAmt;
        public decimal surplusWrittenAmt
        {
            get
            {
                return m_surplusWrittenAmt;
            }
            set
            {
                m_surplusWrittenAmt = value;
                this.RaisePropertyChanged(() => surplusWrittenAmt);
            }
        }
        //付款单号
        private string BillNo;

        /// <summary>
        /// Parsed from PayAmtText by CheckPay and passed unchanged to the collection and the
        /// submission.
        /// </summary>
        private decimal PayAmt;
        /// <summary>
        /// Set by CheckPay from the chosen ID and possibly swapped by FinalyPay, so the submission
        /// records the method the collection reports.
        /// </summary>
        t_bi_paywayDto Payway;
        #endregion

        #region 命令
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }
        #endregion

        #region 构造方法
        /// <summary>
        /// Member must be set before GetWrittenList, which queries by it and reads its writtenamt.
        /// The bill list loads last, so selecting its first row can fill in the amount.
        /// </summary>
        public MemberWrittenRePaymentViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "会员还款";

            Member = member;

            dbPaywayList=payBusiness.GetMemberPaywayList();

            PaywayList = dbPaywayList.ToObservableCollection<object> ();

            // CheckPay rejects this default as invalid if the ID is absent from the loaded list.
            PayID = Constants.PAY_CASH;

            // Taken once per window, so a retry after a failed step reuses the same bill number.
            BillNo = memberBusiness.GetMemberBillNo();

            GetWrittenList();
        }
        #endregion

        public void GetWrittenList()
        {
            // If the call fails, the list, totals and selection keep their earlier values.
            BusinessResult result=apiMemberBusiness.GetWrittenList(Member);
            if(!result.Success)
            {
                return;
            }

            // With null Data the totals below come from the current list, which starts empty.
            if (result.Data != null)
            {
                List<MemberWrittenDto> dbMemberWrittenList = (List<MemberWrittenDto>)result.Data;
                WrittenList = dbMemberWrittenList.ToObservableCollection<MemberWrittenDto>();
            }

            TotalCount = WrittenList.Count();
            TotalAmt = WrittenList.Sum(c => c.prepayamt);

            // For example, writtenamt 800 with bills of 300 and 200 gives TotalCount 2, TotalAmt
            // 500 and surplusWrittenAmt 300.
            surplusWrittenAmt = Member.writtenamt - TotalAmt;

            // With an empty list no row is selected, so SelectedWritten stays null and OK reports
            // that no bill is chosen.
            if (WrittenList.Count() > 0)
            {
                SelectedWritten = WrittenList[0];
            }
        }

        private void InitPayAmt(MemberWrittenDto model)
        {
            if(model==null)
            {
                return;
            }

            // Uses decimal.ToString with the current culture, so a prepayamt of 250.50 becomes
            // "250.50", and CheckPay parses it back the same way.
            PayAmtText = model.prepayamt.ToString();
        }

        #region 实现命令

        public void ActionOKCommand()
        {
            if (SelectedWritten == null)
            {
                CMessageBox.Show("请选择要还款的账单");
                return;
            }

            // CheckPay must run first, because it fills PayAmt and Payway, which the collection
            // and the submission read.
            if (CheckPay() < 0)
            {
                return;
            }

            if (CMessageBox.Show("请确认会员还款[" + PayAmtText + "]元？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            
            // The money is collected before the repayment is recorded. If the collection fails,
            // the flow stops here with nothing submitted.
            if (FinalyPay() < 0)
            {
                return;
            }

            // Only the selected bill is submitted, together with the amount, the possibly swapped
            // payment method, the bill number and the remark.
            BusinessResult result= apiMemberBusiness.WrittenRePayment(this.Member, this.SelectedWritten, this.Payway, this.PayAmt, this.BillNo, this.Remark);
            if(!result.Success)
            {
                CMessageBox.Show(result.Message);
                // The payment FinalyPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return;
            }

            // The record returned by the submission replaces Member, so Member holds what the call
            // returned.
            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }

        //检查付款
        private int CheckPay()
        {
            // Reset first. Text that does not parse, such as "abc" or an empty box, leaves PayAmt
            // at 0 and fails the next check.
            PayAmt = 0;
            decimal.TryParse(PayAmtText, out PayAmt);

            if (PayAmt <= 0)
            {
                CMessageBox.Show("请输入还款金额");
                return -1;
            }

            // Partial repayment is allowed: with a bill of 300, "120" passes and "350" is
            // rejected.
            if (PayAmt > SelectedWritten.prepayamt)
            {
                CMessageBox.Show("还款金额需小于或等于签单欠款金额["+SelectedWritten.prepayamt.ToString()+"]");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式");
                return -1;
            }

            // The ID must exist in the loaded member payment list. An unknown ID gives the
            // invalid-method message.
            Payway = dbPaywayList.FirstOrDefault(c => c.payid == this.PayID);
            if (Payway == null)
            {
                CMessageBox.Show("付款方式无效");
                return -1;
            }

            if (PayAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("还款金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }

            return 1;
        }

        
        #endregion


        #region 内部方法
        /// <summary>
        /// Returns -1 when the collection fails and 1 otherwise. Any ID without a case below falls
        /// through and returns 1 without collecting anything here.
        /// </summary>
        private int FinalyPay()
        {
            //根据会员付款方式，进行请求
            switch (PayID)
            {
                case "03":
                case "04":
                case "13":
                    //在线支付
                    if (!CommViewModel.CommWechatPay(Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }

                    // The collection can report a different method than the one chosen. Payway
                    // switches to the method in the first reported entry, so the submission
                    // records that method.
                    if (CommViewModel.LastCommPaySalePaywayList != null && CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                    {
                        Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                    }
                    break;

                case "02"://余额支付
                    if (!CommViewModel.CommMemberPay(Payway, PayAmt, BillNo))
                    {
                        return -1;
                    }
                    break;
            }

            return 1;
        }
        #endregion
    }
}
