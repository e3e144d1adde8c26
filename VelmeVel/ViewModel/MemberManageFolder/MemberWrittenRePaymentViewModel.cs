/*
 * Lets a member repay signed bills. It loads the member's outstanding bills, lets the user select
 * some, sums their prepayamt into the payment text and settles them with the chosen payway. The
 * constructor loads the payways, preselects cash, takes a bill number and loads the bills, then
 * sets SelectAllChecked, which selects every bill and fills PayAmtText. On OK, CheckPay parses and
 * validates the amount, gathers the selected bills and resolves Payway. FinalyPay then collects
 * the money externally for some payways, and WrittenRePayment records the repayment. Both helpers
 * return -1 to stop and 1 to go on, and PayAmt, Payway and memberWrittenDtos carry their results
 * to the API call.
 */
using VelmeVel.CommControls.CMessageBox;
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
using System.Windows;
using System.Windows.Input;
using Models.DBModels;
using AutoMapper;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberWrittenRePaymentViewModel : BaseViewModel
    {
        /// <summary>
        /// Payways allowed for repayment; PaywayList wraps them for binding, and CheckPay looks
        /// PayID up here.
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;

        /// <summary>
        /// BillNo is fetched once per dialog and reused for external collection, the repayment call
        /// and any refund.
        /// </summary>
        private string BillNo;
        private decimal PayAmt;
        /// <summary>
        /// Sum of the selected bills' prepayamt, set in CheckPay as the upper bound for PayAmt.
        /// </summary>
        private decimal RepaymentAmt;
        /// <summary>
        /// Resolved from PayID in CheckPay; FinalyPay may replace it with the payway actually used.
        /// </summary>
        private t_bi_paywayDto Payway;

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
                RaisePropertyChanged(() => Remark);
            }
        }

        private bool m_SelectAllChecked;
        /// <summary>
        /// 全选
        /// </summary>
        public bool SelectAllChecked
        {
            get { return m_SelectAllChecked; }
            set
            {
                // Setting the flag overwrites IsSelected on every bill and then recomputes
                // PayAmtText, so toggling it discards individual choices and any typed amount.
                m_SelectAllChecked = value;
                if (WrittenList != null && WrittenList.Count > 0)
                {
                    foreach (var item in WrittenList)
                    {
                        item.IsSelected = value;
                    }
                }
                CalcPayAmt();
                RaisePropertyChanged(() => SelectAllChecked);
            }
        }

        private ObservableCollection<MemberWrittenDto> m_WrittenList = new ObservableCollection<MemberWrittenDto>();
        /// <summary>
        ///签单列表
        /// </summary>
        public ObservableCollection<MemberWrittenDto> WrittenList
        {
            get { return m_WrittenList; }
            set
            {
                m_WrittenList = value;
                RaisePropertyChanged(() => WrittenList);
            }
        }

        private MemberWrittenDto m_SelectedWritten;
        /// <summary>
        /// 签单列表选中项
        /// </summary>
        public MemberWrittenDto SelectedWritten
        {
            get { return m_SelectedWritten; }
            set
            {
                m_SelectedWritten = value;
                RaisePropertyChanged(() => SelectedWritten);

            }
        }

        private int m_TotalCount;
        /// <summary>
        /// 总单数
        /// </summary>
        public int TotalCount
        {
            get { return m_TotalCount; }
            set
            {
                m_TotalCount = value;
                RaisePropertyChanged(() => TotalCount);
            }
        }

        private decimal m_TotalAmt;
        /// <summary>
        /// 总欠款
        /// </summary>
        public decimal TotalAmt
        {
            get { return m_TotalAmt; }
            set
            {
                m_TotalAmt = value;
                RaisePropertyChanged(() => TotalAmt);
            }
        }

        /// <summary>
        /// Computed in GetWrittenList as the member's writtenamt minus TotalAmt; a limit of 1000
        /// with 350 outstanding gives 650.
        /// </summary>
        private decimal m_surplusWrittenAmt;
        /// <summary>
        /// 剩余签单额度
        /// </summary>
        public decimal surplusWrittenAmt
        {
            get { return m_surplusWrittenAmt; }
            set
            {
                m_surplusWrittenAmt = value;
                RaisePropertyChanged(() => surplusWrittenAmt);
            }
        }




        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();

        public MemberWrittenRePaymentViewModel(t_vip_infoDto member)
        {
            WinTitle = "会员还款";
            Member = member;
            dbPaywayList = payBusiness.GetMemberWrittenPaywayList();
            PaywayList = ViewModelHelper.BaseHelper.ToObservableCollection<object>(dbPaywayList);
            PayID = Constants.PAY_CASH;
            BillNo = memberBusiness.GetMemberBillNo();
            // Bills are loaded before select-all is set, so there are bills to mark and PayAmtText
            // gets their sum rather than 0.00.
            GetWrittenList();
            SelectAllChecked = true;
        }

        private t_vip_infoDto m_Member = new t_vip_infoDto();
        /// <summary>
        /// 当前会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        /// <summary>
        /// 付款方式列表
        /// </summary>
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set
            {
                m_PaywayList = value;
                RaisePropertyChanged("PaywayList");
            }
        }

        private string m_PayAmtText = "0.00";
        /// <summary>
        ///付款金额
        /// </summary>
        public string PayAmtText
        {
            get { return m_PayAmtText; }
            set
            {
                m_PayAmtText = value;
                RaisePropertyChanged(() => PayAmtText);
            }
        }

        public void GetWrittenList()
        {
            // A failed request returns quietly, leaving the empty initial list and zero totals.
            var result = apiMemberBusiness.GetWrittenList(Member);
            if (!result.Success)
            {
                return;
            }
            // When Data is null the current list is kept, and the totals below are still computed
            // from it.
            if (result.Data != null)
            {
                var temp = (List<MemberWrittenDto>)result.Data;
                WrittenList = ViewModelHelper.BaseHelper.ToObservableCollection(temp);
            }

            TotalCount = WrittenList.Count();
            TotalAmt = WrittenList.Sum(c => c.prepayamt);
            surplusWrittenAmt = Member.writtenamt - TotalAmt;
        }

        /// <summary>
        /// Sets the payment text to one bill's prepayamt; a null bill leaves it unchanged.
        /// </summary>
        private void InitPayAmt(MemberWrittenDto model)
        {
            if (model == null)
            {
                return;
            }
            PayAmtText = model.prepayamt.ToString();
        }

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOKCommand);
            }
        }
        public void ActionOKCommand()
        {
            if (WrittenList == null || WrittenList.Count < 1 || WrittenList.Where(w => w.IsSelected).Count() < 1)
            {
                CMessageBox.Show("请选择要还款的账单");
                return;
            }
            if (CheckPay() < 0)
            {
                return;
            }
            // The confirmation shows PayAmtText as the user sees it; PayAmt was parsed from that
            // same text in CheckPay.
            if (CMessageBox.Show("请确认会员还款[" + PayAmtText + "]元？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            // Money is collected before the repayment is sent to the server, so a server failure
            // must hand it back below.
            if (FinalyPay() < 0)
            {
                return;
            }
            var result = apiMemberBusiness.WrittenRePayment(Member, memberWrittenDtos, Payway, PayAmt, BillNo, Remark);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                // The payment FinalyPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return;
            }
            // The returned member replaces Member before the dialog closes with an OK result.
            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }

        public ICommand SelectedChangedCommand
        {
            get
            {
                return new RelayCommand(ActionSelectedChangedCommand);
            }
        }
        private void ActionSelectedChangedCommand()
        {
            CalcPayAmt();
        }




        /// <summary>
        /// Reused across attempts; CheckPay clears it each time, so it holds the selection as of
        /// the last check.
        /// </summary>
        private List<MemberWrittenDto> memberWrittenDtos = new List<MemberWrittenDto>();
        /// <summary>
        /// 检查付款方式合法性
        /// </summary>
        /// <returns></returns>
        private int CheckPay()
        {
            PayAmt = 0;
            // A text that does not parse leaves PayAmt at 0, which the check below rejects; for
            // example "abc" leads to the prompt to enter an amount.
            decimal.TryParse(PayAmtText, out PayAmt);

            memberWrittenDtos.Clear();
            foreach (var item in WrittenList.Where(w => w.IsSelected))
            {
                memberWrittenDtos.Add(item);
            }
           
            RepaymentAmt = memberWrittenDtos.Sum(w => w.prepayamt);

            if (PayAmt <= 0)
            {
                CMessageBox.Show("请输入还款金额");
                return -1;
            }
            // Partial repayment is allowed. With bills of 120.00 and 80.50 selected, RepaymentAmt
            // is 200.50, so 150 passes and 250 is refused.
            if (PayAmt > RepaymentAmt)
            {
                CMessageBox.Show("还款金额需小于或等于签单欠款金额[" + RepaymentAmt.ToString() + "]");
                return -1;
            }
            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式");
                return -1;
            }
            // PayID must match an entry of the loaded payway list, not just be non-empty.
            Payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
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

        /// <summary>
        /// 收款操作
        /// </summary>
        /// <returns></returns>
        private int FinalyPay()
        {
            // Payids 03, 04 and 13 go through CommWechatPay and 02 through MemberRembursement; any
            // other payid, cash included, needs no external step and returns 1.
            switch (PayID)
            {
                case "03":
                case "04":
                case "13":
                    bool wechatPay = CommViewModel.CommWechatPay(Payway, PayAmt, BillNo);
                    if (!wechatPay)
                    {
                        return -1;
                    }
                    // When the last payment used a different payway than the one chosen, Payway is
                    // swapped for the matching loaded entry so that the repayment records the
                    // method actually used; this reads element 0, so the list must not be empty
                    // whenever it is non-null.
                    if (CommViewModel.LastCommPaySalePaywayList != null && CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                    {
                        Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                    }
                    break;
                case "02":
                    if (!CommViewModel.MemberRembursement(Payway, PayAmt, BillNo))
                    {
                        //报销失败
                        return -1;
                    }
                    break;
            }
            return 1;
        }

        /// <summary>
        /// 计算付款金额
        /// </summary>
        private void CalcPayAmt()
        {
            // Formats the sum of the selected bills with "#0.00", so 0.5 becomes "0.50" and 12
            // becomes "12.00"; with no bills it stays "0.00". Select-all and
            // SelectedChangedCommand both call it, which overwrites any typed amount.
            string temp = "0.00";
            if (WrittenList != null && WrittenList.Count > 0)
            {
                temp = WrittenList.Where(w => w.IsSelected).Sum(w => w.prepayamt).ToString("#0.00");
            }
            PayAmtText = temp;
        }
    }
}
