/*
 * Moves capital and gift balances from one member (Member) to another (InMember). The constructor
 * takes the outgoing member and fetches a bill number. The incoming member is picked through
 * MemberSelectView, which is given CheckMember to vet the choice. Every edit of either amount text
 * recomputes totalAmt through CalcTotal. OKCommand runs its checks in a fixed order, asks for
 * confirmation, calls apiMemberBusiness.Transfer, replaces Member with the returned data, prints a
 * ticket when PrintPT is "1", and closes.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.WXPayManage;
using System;
using System.Windows.Input;
using System.Windows;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberTransferViewModel : BaseViewModel
    {
        #region 字段属性

        Models.DtoModels.t_vip_infoDto m_Member;
        Models.DtoModels.t_vip_infoDto m_InMember;
        string m_capitalmoneyText;
        string m_givemoneyText;
        string m_Password;
        decimal m_totalAmt;
        string m_Remark;

        public Models.DtoModels.t_vip_infoDto Member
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

        public Models.DtoModels.t_vip_infoDto InMember
        {
            get
            {
                return m_InMember;
            }
            set
            {
                m_InMember = value;
                // The flag is 0 once a member with a non-blank vipid is set and 1 otherwise, which
                // matches its initial value of 1 while no incoming member is chosen.
                SelectInMemberFlag = (m_InMember != null && !string.IsNullOrWhiteSpace(m_InMember.vipid)) ? 0 : 1;
                this.RaisePropertyChanged(() => InMember);
            }
        }

        /// <summary>
        /// Ticket printing is on by default; only the exact string "1" prints a ticket.
        /// </summary>
        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value;
                this.RaisePropertyChanged("PrintPT");
            }
        }

        public string capitalmoneyText
        {
            get
            {
                return m_capitalmoneyText;
            }
            set
            {
                m_capitalmoneyText = value;
                // CalcTotal runs before the notification, so totalAmt is already current when the
                // view reacts to the text change.
                CalcTotal();
                this.RaisePropertyChanged(() => capitalmoneyText);
            }
        }

        public string givemoneyText
        {
            get
            {
                return m_givemoneyText;
            }
            set
            {
                m_givemoneyText = value;
                CalcTotal();
                this.RaisePropertyChanged(() => givemoneyText);
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
                this.RaisePropertyChanged(() => Password);
            }
        }

        public decimal totalAmt
        {
            get
            {
                return m_totalAmt;
            }

            set
            {
                m_totalAmt = value;
                this.RaisePropertyChanged(() => totalAmt);
            }
        }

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

        int m_SelectInMemberFlag = 1;
        public int SelectInMemberFlag
        {
            get
            {
                return m_SelectInMemberFlag;
            }

            set
            {
                m_SelectInMemberFlag = value;
                this.RaisePropertyChanged(() => SelectInMemberFlag);
            }
        }

        #endregion

        #region Command

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOKCommand);
            }
        }

        public ICommand SearchInMemberCommand
        {
            get { return new RelayCommand(ActionSearchInMemberCommand); }
        }
        #endregion
        public Action _focusAction;


        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        IPayBusiness payBusiness = new PayBusiness();

        IMemberBusiness memberBusiness = new MemberBusiness();

        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// Fetched once at construction and printed on the ticket; a failed OK attempt does not
        /// fetch a new one.
        /// </summary>
        string BillNo;

        public MemberTransferViewModel(Models.DtoModels.t_vip_infoDto member)
        {
            #region 参数赋值

            WinTitle = "会员转账";

            Member = member;

            BillNo = memberBusiness.GetMemberBillNo();
            #endregion
        }
        /// <summary>
        /// 选择转入会员
        /// </summary>
        public void ActionSearchInMemberCommand()
        {
            MemberSelectView pView = new MemberSelectView(CheckMember);
            pView.Owner = OwnerWindow;

            // A cancelled dialog leaves InMember unchanged.
            if (pView.ShowDialog() == false)
            {
                return;
            }
            MemberSelectViewModel pModel = (MemberSelectViewModel)pView.DataContext;

            // InMember takes the DeepClone result of the select window's current member, and then
            // the focus callback runs, so _focusAction must be assigned by this point.
            InMember = pModel.CurrentMember.DeepClone<t_vip_infoDto>();
            _focusAction();

        }

        private void ActionOKCommand()
        {
            decimal captMoney = 0;
            decimal giveMoney = 0;
            // Empty or unparseable text leaves an amount at 0, because TryParse writes 0 on
            // failure; e.g. capital "50" with gift "abc" gives 50 and 0.
            decimal.TryParse(capitalmoneyText, out captMoney);

            decimal.TryParse(givemoneyText, out giveMoney);

            if (Member == null)
            {
                CMessageBox.Show(@"请选择转出会员", CMessageBoxIcon.Warning);
                return;
            }

            // Member comes from the caller and is checked only here; InMember is checked again at
            // submit time even though the selection dialog already vetted it.
            if (CheckMember(Member) < 0)
                return;

            if (InMember == null)
            {
                CMessageBox.Show(@"请选择转入会员", CMessageBoxIcon.Warning);
                return;
            }

            if (CheckMember(InMember) < 0)
                return;

            // totalAmt comes from the same two texts, so it equals captMoney + giveMoney. The sign
            // checks below still matter, because one amount can be negative while the total is
            // positive, e.g. 100 and -20.
            if (totalAmt <= 0)
            {
                CMessageBox.Show("转账合计需要大于0", CMessageBoxIcon.Warning);
                return;
            }


            if (captMoney < 0)
            {
                CMessageBox.Show("转账本金不能为负数", CMessageBoxIcon.Warning);
                return;
            }

            // Each amount is limited by its own balance: with a capitalmoney of 30, a capital
            // amount of 50 is refused even if the gift balance could cover it.
            if (captMoney > 0 && captMoney > Member.capitalmoney)
            {
                CMessageBox.Show("本次转账本金不足", CMessageBoxIcon.Warning);
                return;
            }


            if (giveMoney < 0)
            {
                CMessageBox.Show("转账赠金不能为负数", CMessageBoxIcon.Warning);
                return;
            }

            if (giveMoney > 0 && giveMoney > Member.givemoney)
            {
                CMessageBox.Show("本次转账赠金不足", CMessageBoxIcon.Warning);
                return;
            }

            // A password is asked for only when the outgoing member has one; a mismatch clears the
            // field so the user types it again.
            if (!string.IsNullOrWhiteSpace(Member.password))
            {
                if (string.IsNullOrWhiteSpace(Password))
                {
                    CMessageBox.Show("请输入转出会员密码", CMessageBoxIcon.Warning);
                    return;
                }
                else if (!Password.Equals(Member.password))
                {
                    CMessageBox.Show("密码输入有误，请重新输入", CMessageBoxIcon.Warning);
                    Password = "";
                    return;
                }
            }


            if (CMessageBox.Show($"请确认会员[{Member.name}({Member.vipno})] 转出合计 [{totalAmt.ToString()}]元？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }


            // Password is passed as typed, and may be empty when the member has no password.
            BusinessResult rslt = apiMemberBusiness.Transfer(Member, InMember, captMoney, giveMoney, Password, Remark);

            if (!rslt.Success)
            {
                CMessageBox.Show(rslt.Message, CMessageBoxIcon.Warning);
                return;
            }
            // The transfer result replaces Member; InMember is not refreshed here, and the ticket
            // below is built from both.
            Member = (Models.DtoModels.t_vip_infoDto)rslt.Data;


            if (PrintPT == "1")
            {
                //打印小票
                Models.DtoModels.PrnSendModelDto prnSendModelDto = new Models.DtoModels.PrnSendModelDto();
                prnSendModelDto.PrnTicketNums = 1;
                prnSendModelDto.TicketRePrint = false;
                // The ticket amounts are the parsed values formatted with two decimals, e.g. 50
                // and 0 print as "50.00", "0.00" and a total of "50.00".
                prnModelBusiness.PrnMemberTransferTickInfo(InMember, Member, CommBusiness.sysPrnParam,
                                                                prnSendModelDto,
                                                                BillNo,
                                                                captMoney.ToString("0.00"),
                                                                giveMoney.ToString("0.00"),
                                                                (captMoney + giveMoney).ToString("0.00"),
                                                                Remark);
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle, 1);
            BaseOKClose();
        }


        /// <summary>
        /// 合计
        /// </summary>
        private void CalcTotal()
        {
            decimal captMoney = 0;
            decimal giveMoney = 0;
            decimal.TryParse(capitalmoneyText, out captMoney);

            decimal.TryParse(givemoneyText, out giveMoney);

            totalAmt = captMoney + giveMoney;
        }

        /// <summary>
        /// 检查会员
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        int CheckMember(Models.DtoModels.t_vip_infoDto member)
        {
            //验证有效期
            if (member.validflag == 1 && member.validdate != null && member.validdate != default(DateTime))
            {
                // Expiry is checked only when validflag is 1 and validdate is set to a non-default
                // value; the member counts as expired once CommBusiness.GetNow() is later than
                // validdate.
                var curTime = CommBusiness.GetNow();

                if (curTime > member.validdate)
                {
                    CMessageBox.Show("会员[" + member.vipno + "]已过期", CMessageBoxIcon.Warning);
                    return -1;
                }
            }

            //会员卡状态判断
            if (member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show("会员[" + member.vipno + "]非正常状态", CMessageBoxIcon.Warning);
                return -1;
            }

            // The method returns -1 after the first failed check, having shown its warning, and 1
            // otherwise; callers test only for a negative value.
            return 1;
        }
    }
}
