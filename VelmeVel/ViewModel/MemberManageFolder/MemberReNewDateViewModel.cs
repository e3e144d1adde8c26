/*
 * Renews a member's validity to a chosen date and collects a payment for it. The constructor loads
 * the payment ways and the staff list, fetches one bill number, defaults the new date to 30 days
 * past the current expiry and picks which referrer panel to show. ActionOKCommand checks the
 * referrer and the date, then the payment through CheckPay, and asks for confirmation. It then
 * takes the money through FinalyPay and sends the renewal with apiMemberBusiness; when the server
 * refuses, the payment is returned under the same bill number. ActionMultiPersonCommand lets a
 * list of referrers with rates stand in for the single SelectUser choice.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberReNewDateViewModel : BaseViewModel
    {

        #region 属性

        #region 会员实例
        /// <summary>
        /// Starts as an empty DTO, but the constructor replaces it with the member passed in, and a
        /// successful renewal replaces it again with the record the server returns.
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
                RaisePropertyChanged<t_vip_infoDto>(() => Member);
            }
        }
        #endregion
        #region 付款方式列表
        /// <summary>
        /// Typed as object for binding only; CheckPay and FinalyPay look payways up in dbPaywayList
        /// instead.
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
        #endregion
        #region 用户列表
        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();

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
        #endregion

        #region 用户选择
        private t_technician_infoDto m_SelectUser;

        public t_technician_infoDto SelectUser
        {
            get
            {
                return m_SelectUser;
            }
            set
            {
                m_SelectUser = value;
                // Clearing the selection resets UserID to empty.
                if (value != null)
                {
                    // Copies the id so ActionOKCommand can find the staff entry in dbUserList by
                    // UserID.
                    UserID = value.userid;
                }
                else
                {
                    UserID = "";
                }
                RaisePropertyChanged("m_SelectUser");
            }
        }
        #endregion

        #region 续期日期
        /// <summary>
        /// Defaulted in the constructor; ActionOKCommand rejects DateTime.MinValue and any date not
        /// later than the current expiry.
        /// </summary>
        private DateTime m_newValidDate;

        public DateTime newValidDate
        {
            get
            {
                return m_newValidDate;
            }
            set
            {
                m_newValidDate = value;
                RaisePropertyChanged<DateTime>(() => newValidDate);
            }
        }
        #endregion

        #region 收费金额
        /// <summary>
        /// Raw text from the amount box; CheckPay parses it into PayAmt.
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
                RaisePropertyChanged<string>(() => PayAmtText);
            }
        }
        #endregion

        #region 收款方式
        /// <summary>
        /// Starts as Constants.PAY_CASH; CheckPay resolves it to a payway in dbPaywayList, and
        /// FinalyPay switches on it to decide which payment call, if any, runs.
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
                RaisePropertyChanged<string>(() => PayID);
            }
        }
        #endregion


        #region 技师编号
        private string m_UserID = "";

        public string UserID
        {
            get
            {
                return m_UserID;
            }
            set
            {
                m_UserID = value;
                RaisePropertyChanged<string>(() => UserID);
            }
        }
        #endregion
        #region 查询远工推荐人
        /// <summary>
        /// 查询远工推荐人
        /// </summary>
        private Visibility m_YGTJRVisibility;
        /// <summary>
        /// 查询远工推荐人
        /// </summary>
        public Visibility YGTJRVisibility
        {
            get { return m_YGTJRVisibility; }
            set
            {
                m_YGTJRVisibility = value;
                base.RaisePropertyChanged("YGTJRVisibility");
            }
        }

        /// <summary>
        /// 查询店管推荐人
        /// </summary>
        private Visibility m_DGTJRVisibility;
        /// <summary>
        /// 查询店管推荐人
        /// </summary>
        public Visibility DGTJRVisibility
        {
            get { return m_DGTJRVisibility; }
            set
            {
                m_DGTJRVisibility = value;
                base.RaisePropertyChanged("DGTJRVisibility");
            }
        }
        #endregion
        #region 多人
        /// <summary>
        /// Stays null until the multi-referrer dialog returns; once set it satisfies the referrer
        /// check and is sent to ReNewDate as id and rate entries.
        /// </summary>
        private ObservableCollection<MemberRoyalyModelDto> m_MemberRoyalyModelList;

        public ObservableCollection<MemberRoyalyModelDto> MemberRoyalyModelList
        {
            get
            {
                return m_MemberRoyalyModelList;
            }
            set
            {
                m_MemberRoyalyModelList = value;
                RaisePropertyChanged<ObservableCollection<MemberRoyalyModelDto>>(() => MemberRoyalyModelList);
            }
        }

        /// <summary>
        /// Comma-joined names of the referrers picked in the dialog, for display.
        /// </summary>
        private string m_Selectusers;

        public string Selectusers
        {
            get
            {
                return m_Selectusers;
            }
            set
            {
                m_Selectusers = value;
                RaisePropertyChanged("Selectusers");
            }
        }
        #endregion

        #endregion

        #region 命令

        public ICommand OKCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the same handler.
                return new RelayCommand(ActionOKCommand);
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

        #region 变量
        /// <summary>
        /// apiMemberBusiness sends the renewal; the other three load the payways, the staff list
        /// and the bill number.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private IPayBusiness payBusiness = new PayBusiness();
        private IUserBusiness userBusiness = new UserBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();
        /// <summary>
        /// 使用的付款方式
        /// </summary>
        private t_bi_paywayDto Payway;
        /// <summary>
        /// 付款方式列表
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;
        /// <summary>
        /// 用户列表
        /// </summary>
        private List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// 单据号
        /// </summary>
        string BillNo;
        /// <summary>
        /// 付款额
        /// </summary>
        decimal PayAmt;


        #endregion

        /// <summary>
        /// 根据信息构造实例
        /// </summary>
        /// <param name="member"></param>
        public MemberReNewDateViewModel(t_vip_infoDto member)
        {
            WinTitle = "会员续期";
            Member = member;
            dbPaywayList = payBusiness.GetMemberPaywayList();
            PaywayList = dbPaywayList.ToObservableCollection<object>();
            PayID = Constants.PAY_CASH;

            dbUserList = userBusiness.GetUserList();
            UserList = dbUserList.ToObservableCollection();

            // One bill number ties together the payment in FinalyPay, the renewal request and the
            // refund through CommReturnPay when the renewal fails.
            BillNo = memberBusiness.GetMemberBillNo();
            // A null or MinValue expiry counts as none, so the default runs from today: an expiry
            // 5 days ahead gives a default 35 days ahead, and no expiry gives 30 days from now.
            if (Member.validdate != null && Member.validdate != DateTime.MinValue)
            {
                newValidDate = Member.validdate.Value.AddDays(30);
            }
            else
            {
                newValidDate = DateTime.Now.AddDays(30);
            }
            // RenewOtherShare set to 1 shows the DGTJR referrer panel; any other value shows the
            // YGTJR panel instead.
            if (CommBusiness.RenewOtherShare == 1)
            {
                DGTJRVisibility = Visibility.Visible;
                YGTJRVisibility = Visibility.Collapsed;
            }
            else
            {
                DGTJRVisibility = Visibility.Collapsed;
                YGTJRVisibility = Visibility.Visible;
            }
        }

        #region 自定义方法
        /// <summary>
        /// 检查收款
        /// </summary>
        /// <returns></returns>
        private int CheckPay()
        {
            // When the text is blank or not a number, TryParse leaves PayAmt at 0, so a blank
            // amount passes as a zero payment.
            decimal.TryParse(PayAmtText, out PayAmt);
            if (PayAmt < 0)
            {
                CMessageBox.Show("收款金额不能为负数，请重新输入", 0, "");
                return -1;
            }
            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.Show("请选择付款方式", 0, "");
                return -1;
            }

            // PayID must match an entry loaded in the constructor; the matching DTO is kept in
            // Payway for FinalyPay and ReNewDate.
            Payway = dbPaywayList.FirstOrDefault((c) => c.payid == PayID);
            if (Payway == null)
            {
                CMessageBox.Show("付款方式无效", 0, "");
                return -1;
            }
            // The ceiling check comes after the payway lookup, so an unknown payway is reported
            // first even when the amount is also too large.
            if (PayAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("收款金额不能超过" + Constants.MaxPriceNumber.ToString(), 0, "");
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 扣费/退款操作
        /// </summary>
        /// <returns></returns>
        private int FinalyPay()
        {
            // Only the listed ids trigger a payment call; any other id, including the cash
            // default, falls through and returns 1 without charging anything here.
            switch (PayID)
            {
                case "03":
                case "04":
                case "13":
                    // A false result returns -1, so ActionOKCommand stops before any renewal is
                    // sent.
                    if (!CommViewModel.CommWechatPay(Payway, PayAmt, BillNo)) return -1;
                    // When the payment call recorded a different payway as its first entry, Payway
                    // switches to that entry from dbPaywayList, so the renewal carries the way
                    // actually used.
                    if (CommViewModel.LastCommPaySalePaywayList != null && CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                    {
                        Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                    }
                    break;
                case "02":
                    // The "02" id goes through CommMemberPay with the same amount and bill number.
                    if (!CommViewModel.CommMemberPay(Payway, PayAmt, BillNo)) return -1;
                    break;
            }
            return 1;
        }
        #endregion

        #region 命令方法

        private void ActionOKCommand()
        {
            // With Refbillflag set to 1 a referrer is required, and either a single SelectUser or
            // a list from the multi-referrer dialog satisfies it.
            if (CommBusiness.Refbillflag == 1 && SelectUser == null && MemberRoyalyModelList == null)
            {
                CMessageBox.Show("请选择推荐人", 0, "");
                return;
            }
            if (newValidDate == DateTime.MinValue)
            {
                CMessageBox.Show("请输入续期日期", 0, "");
                return;
            }
            else if (Member.validdate != null && Member.validdate != DateTime.MinValue)
            {
                // The new date must be strictly later than the existing expiry; an equal date is
                // rejected.
                if (newValidDate <= Member.validdate)
                {
                    CMessageBox.Show("续期日期应大于会员到期日期[" + ((DateTime)Member.validdate).ToString("yyyy-MM-dd") + "]", 0, "");
                    return;
                }
            }
            // All validation and the confirmation prompt run before FinalyPay, so nothing is
            // charged until the user answers Yes.
            if (CheckPay() < 0) return;
            if (CMessageBox.Show("请确认会员续期至【" + newValidDate.ToString("yyyy-MM-dd") + "】？", WinTitle, CMessageBoxButton.YesNO) !=CMessageBoxResult.Yes) return;

            if (FinalyPay() < 0) return;
            // Resolved from UserID; FirstOrDefault gives null when no staff entry has that id,
            // such as after the selection is cleared to an empty id.
            t_technician_infoDto user = dbUserList.FirstOrDefault(c => c.userid == UserID);
            List<object> MemberRoyalyModelList1 = null;
            if (MemberRoyalyModelList != null)
            {
                // Each dialog row becomes an anonymous object carrying the selected staff id as
                // both saleid and userid, plus the row's rate.
                MemberRoyalyModelList1 = (from i in MemberRoyalyModelList
                                          select new { saleid = i.SelectUser.userid, userid = i.SelectUser.userid, rate = i.rate }).Cast<object>().ToList();
            }
            var rslt = apiMemberBusiness.ReNewDate(Member, Payway, newValidDate, user, PayAmt, BillNo, MemberRoyalyModelList1);
            if (!rslt.Success)
            {
                CMessageBox.Show(rslt.Message, 0, "");
                // The payment FinalyPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return;
            }
            // Replaces Member with the DTO returned in rslt.Data before the success message and
            // close.
            Member = (t_vip_infoDto)rslt.Data;
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle, 1);
            BaseOKClose();
        }

        /// <summary>
        /// 选择多个推荐人
        /// </summary>
        private void ActionMultiPersonCommand()
        {
            // Passes the current list into the dialog; it is null until a first successful pick.
            var win = new MemberRoyaltyMultipleReferencesView(MemberRoyalyModelList);
            if (win.ShowDialog() == true)
            {
                // Only a dialog result of true copies the picked list back; cancelling keeps the
                // previous choice.
                var vm_source = win.DataContext as MemberRoyaltyMultipleReferencesViewModel;
                MemberRoyalyModelList = vm_source.MemberRoyalyModelList;
                // Builds the display text: for example, two rows named A and B give "A,B".
                Selectusers = string.Join(",",MemberRoyalyModelList.Select(i=>i.SelectUser.name));
            }
        }
        #endregion
    }
}
