/*
 * Payment dialog for one-card members. The user looks up a member by code, typed or read from an
 * IC card, and picks one if several match. On OK the member's status, expiry, balance and password
 * are checked before _OkcloseAction is called. The caller supplies ReceivableAmount, which is
 * compared with the member's nowmoney. Member holds the chosen member between the search and OK.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.View.PayFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer.WXPayManage;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;
using Models.DBModels;


namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class PayJKOneCardViewModel : BaseViewModel
    {

        private IJKCardMemberBusiness jKCardMemberBusiness = new JKCardMemberBusiness();

        private decimal m_ReceivableAmount;
        /// <summary>
        /// 当前应付
        /// </summary>
        public decimal ReceivableAmount
        {
            get { return m_ReceivableAmount; }
            set
            {
                m_ReceivableAmount = value;
                RaisePropertyChanged("ReceivableAmount");
            }
        }

        private t_vip_infoDto m_Member;
        /// <summary>
        /// 会员
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged("Member");
            }
        }

        private string m_InputCode;
        /// <summary>
        /// 输入码
        /// </summary>
        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }

        public PayJKOneCardViewModel(decimal receivableAmount)
        {
            ReceivableAmount = receivableAmount;
            WinTitle = "聚客一卡通支付";
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// 搜索命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand(ActionSearchBaseCommand);
            }
        }
        private void ActionSearchBaseCommand()
        {
            // A search already running makes further search calls return at once; the flag is
            // cleared after ActionSearchCommand returns.
            if (isReading)
                return;
            isReading = true;
            ActionSearchCommand();
            isReading = false;
        }

        bool isReading = false;
        private void ActionSearchCommand()
        {
            string input = InputCode;

            // If a reader port is configured (anything but NONE, in any case), input that is empty
            // or exactly 10 characters long is replaced by a fresh card read; a 6-character code
            // is used as typed.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE")
            {
                if (string.IsNullOrWhiteSpace(input) || input.Length == 10)
                {
                    input = ICCard.ReadCard();
                    InputCode = input;
                }

            }


            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请输入聚客一卡通会员码");
                return;
            }
            // The code is trimmed before the lookup and written back to the bound input.
            InputCode = InputCode.Trim();

            var result = jKCardMemberBusiness.GetOneCardMemberList(InputCode);

            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }

            var temp = result.Data as List<t_vip_infoDto>;
            // No match returns without a message and leaves any earlier Member in place.
            if (temp.Count <= 0)
            {
                return;
            }
            // Several matches open a selection dialog. An explicit false result (cancel) keeps the
            // current Member; otherwise the chosen member, if any, is used.
            if (temp.Count > 1)
            {
                MemberSelectView view = new MemberSelectView(temp, InputCode);
                view.Owner = OwnerWindow;

                var result2 = view.ShowDialog();
                if (result2.HasValue && result2.Value == false)
                {
                    return;
                }
                var viewModel = (MemberSelectViewModel)view.DataContext;
                if (viewModel.CurrentMember != null)
                {
                    Member = viewModel.CurrentMember;
                    return;
                }
            }
            else
            {
                Member = temp[0];
            }
        }

        /// <summary>
        /// 检查会员动作
        /// </summary>
        private void ActionOkCommand()
        {
            // Checks run in a fixed order: found, status Normal, not expired, enough balance, then
            // the password. The first failure shows a message and stops.
            if (Member == null)
            {
                CMessageBox.Show("请查询聚客一卡通会员");
                return;
            }

            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }
            // Expiry is checked only when validflag is 1 and validdate is set and not MinValue,
            // and it is compared with the time from CommBusiness.GetNow.
            if (Member.validflag == 1 && Member.validdate != null && Member.validdate != DateTime.MinValue)
            {
                var now = CommBusiness.GetNow();
                if (now > Member.validdate)
                {
                    //过期
                    CMessageBox.Show(Constants.MemberValidWarning);
                    return;
                }
            }

            // A balance equal to the amount due passes; 50 due against 30 remaining is refused.
            if (ReceivableAmount > Member.nowmoney)
            {
                CMessageBox.Show("当前会员余额不足");
                return;
            }
            if (CheckJKCardVipPassword() < 0)
            {
                return;
            }
            // The close action runs only after every check above has passed.
            _OkcloseAction();
        }

       /// <summary>
       /// Card reader used by the search to read a member code.
       /// </summary>
       public IICCardBusiness ICCard = new ICCardBusiness();
        /// <summary>
        /// 校验会员密码
        /// </summary>
        /// <returns></returns>
        public int CheckJKCardVipPassword()
        {
            // VipPassword selects the check. Empty or "0" needs none; "1" asks for
            // Member.password, or passes if none is stored; "2" sends an SMS check to
            // Member.mobile, or passes if there is no mobile; any other value passes. A dialog
            // closing with false returns -1, while true or null passes.
            if (string.IsNullOrWhiteSpace(Member.VipPassword) || Member.VipPassword == "0")
            {
                //只需要会员卡校验
                return 1;
            }

            if (Member.VipPassword == "1")
            {
                //会员密码校验
                if (string.IsNullOrWhiteSpace(Member.password))
                {
                    return 1;
                }
                System.Windows.Window passwordView = new VelmeVel.View.PayFolder.InputPasswordView("聚客一卡通会员密码校验", Member.password);
                passwordView.WindowTopmoust();
                var f = passwordView.ShowDialog();
                if (f.HasValue && f.Value == false)
                {
                    return -1;
                }
            }
            else if (Member.VipPassword == "2")
            {
                //手机验证码校验
                if (!string.IsNullOrWhiteSpace(Member.mobile))
                {
                    System.Windows.Window smsView = new SMSWarningView("聚客一卡通会员消费", Member.mobile, 7);
                    smsView.WindowTopmoust();
                    var f = smsView.ShowDialog();
                    if (f.HasValue && f.Value == false)
                    {
                        return -1;
                    }
                }
            }
            // Reached for every case that did not return -1, so the caller goes on with the
            // payment.
            return 1;
        }
    }
}
