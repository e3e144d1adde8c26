/*
 * Splits an amount that must be repaid between a member's principal and bonus balances. The
 * constructor shows both balances and puts the full amount in the principal box. AmtChangeCommand,
 * fired with the edited TextBox, fills the other box with the remainder. OkCommand runs CheckAmt,
 * which parses both boxes into the public principalRebursementAmt and bonusRebursementAmt fields,
 * and invokes _OkcloseAction only when both are valid and add up exactly to RembursementAmt.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using Models.DtoModels;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberRembursementViewModel : BaseViewModel
    {
        /// <summary>
        /// 本金还款金额
        /// </summary>
        public decimal principalRebursementAmt = 0;
        /// <summary>
        /// 赠金还款金额
        /// </summary>
        public decimal bonusRebursementAmt = 0;
        readonly t_vip_infoDto _CurrentVipInfo;

        #region 属性
        private decimal m_RembursementAmt;
        /// <summary>
        /// 需还款金额
        /// </summary>
        public decimal RembursementAmt
        {
            get { return m_RembursementAmt; }
            set
            {
                Set(ref m_RembursementAmt, value, nameof(RembursementAmt));
            }
        }

        private decimal m_ExistingPrincipalAmt;
        /// <summary>
        /// 现有本金
        /// </summary>
        public decimal ExistingPrincipalAmt
        {
            get { return m_ExistingPrincipalAmt; }
            set
            {
                Set(ref m_ExistingPrincipalAmt, value, nameof(ExistingPrincipalAmt));
            }
        }

         private decimal m_ExistingBonus;
        /// <summary>
        /// 现有赠金
        /// </summary>
        public decimal ExistingBonus
        {
            get { return m_ExistingBonus; }
            set
            {
                Set(ref m_ExistingBonus, value, nameof(ExistingBonus));
            }
        }

        private string m_PrincipalRebursementAmtTxt;
        /// <summary>
        /// 本金还款金额
        /// </summary>
        public string PrincipalRebursementAmtTxt
        {
            get { return m_PrincipalRebursementAmtTxt; }
            set
            {
                Set(ref m_PrincipalRebursementAmtTxt, value, nameof(PrincipalRebursementAmtTxt));
            }
        }

        private string m_BonusRebursementAmtTxt;
        /// <summary>
        /// 赠金还款金额
        /// </summary>
        public string BonusRebursementAmtTxt
        {
            get { return m_BonusRebursementAmtTxt; }
            set
            {
                Set(ref m_BonusRebursementAmtTxt, value, nameof(BonusRebursementAmtTxt));
            }
        }

        /// <summary>
        /// 金额改变时触发
        /// </summary>
        public System.Windows.Input.ICommand AmtChangeCommand { get;  }

        /// <summary>
        /// 确定按钮
        /// </summary>
        public System.Windows.Input.ICommand OkCommand { get;}
        #endregion
        #region 构造函数
        /// <summary>
        /// 判断的构造函数
        /// </summary>
        /// <param name="vipInfo">会员信息</param>
        /// <param name="rebursementAmt">需还款金额</param>
        public MemberRembursementViewModel(t_vip_infoDto vipInfo, decimal rebursementAmt)
        {
            _CurrentVipInfo = vipInfo;
            RembursementAmt = rebursementAmt;
            ExistingPrincipalAmt = vipInfo.capitalmoney;
            ExistingBonus = vipInfo.givemoney;
            // Only the principal text is seeded, so with no edits the whole amount is taken from
            // principal and the blank bonus box counts as 0.
            PrincipalRebursementAmtTxt = m_RembursementAmt.ToString();
            // The command receives the TextBox itself, so the handler can tell from its Name which
            // box changed.
            AmtChangeCommand = new GalaSoft.MvvmLight.Command.RelayCommand<TextBox>(ActionAmtChangeCommand);
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ActionOkCommand);
        }
        #endregion
        #region 命令方法
        /// <summary>
        /// 还款金额变化时联动
        /// </summary>
        /// <param name="tbx"></param>
        void ActionAmtChangeCommand(TextBox tbx)
        {
            // Boxes with other names fall through and change nothing.
            switch (tbx.Name)
            {
                case "txt_PrincipalAmt":
                    // Only the focused box drives the other, so setting the other box's text here
                    // does not make that box recompute this one in turn.
                    if (tbx.IsFocused)
                    {
                        // Text that does not parse leaves the other box unchanged.
                        if (decimal.TryParse(PrincipalRebursementAmtTxt, out decimal rebursementAmt))
                        {
                            var currentAmt = RembursementAmt - rebursementAmt;
                            // For example, RembursementAmt 100 and principal 30 give bonus
                            // "70.00"; a principal of 120 would leave a negative remainder, so the
                            // bonus becomes "0.00".
                            BonusRebursementAmtTxt = currentAmt >= 0 ? currentAmt.ToString("#0.00") : "0.00";
                        }
                    }
                    break;
                case "txt_BonusAmt":
                    if (tbx.IsFocused)
                    {
                        // Mirrors the principal branch: the bonus is subtracted and the remainder
                        // goes to the principal box, with a floor of "0.00".
                        if (decimal.TryParse(BonusRebursementAmtTxt, out decimal rebursementAmt))
                        {
                            var currentAmt = RembursementAmt - rebursementAmt;
                            PrincipalRebursementAmtTxt =  currentAmt >= 0 ? currentAmt.ToString("#0.00") : "0.00";
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 确定按钮命令
        /// </summary>
        void ActionOkCommand()
        {
            if (!CheckAmt())
            {
                return;
            }

            // When no close action is assigned, a valid entry does nothing further.
            _OkcloseAction?.Invoke();
        } 
        #endregion
        #region 自定义方法
        /// <summary>
        /// 检查金额是否正确
        /// </summary>
        /// <returns></returns>
        bool CheckAmt()
        {
            // Each field is reset to 0 first, so a blank box counts as 0 rather than keeping the
            // value from an earlier check.
            principalRebursementAmt = 0;
            if (!string.IsNullOrWhiteSpace(m_PrincipalRebursementAmtTxt))
            {
                if (!decimal.TryParse(m_PrincipalRebursementAmtTxt, out principalRebursementAmt) || principalRebursementAmt < 0)
                {
                    CMessageBox.Show("请输入正确的还款金额", 0, "");
                    return false;
                }
                // Each part is limited by its own balance: principal by ExistingPrincipalAmt and
                // bonus by ExistingBonus.
                if(principalRebursementAmt > m_ExistingPrincipalAmt)
                {
                    CMessageBox.Show("当前卡本金余额不足", 0, "");
                    return false;
                }
            }
            
            bonusRebursementAmt = 0;
            if (!string.IsNullOrWhiteSpace(m_BonusRebursementAmtTxt))
            {
                if (!decimal.TryParse(m_BonusRebursementAmtTxt, out bonusRebursementAmt) || bonusRebursementAmt < 0)
                {
                    CMessageBox.Show("请输入正确的赠送金额", 0, "");
                    return false;
                }
                if(bonusRebursementAmt > m_ExistingBonus)
                {
                    CMessageBox.Show("当前卡赠金不足", 0, "");
                    return false;
                }
            }
            // Two blank or zero boxes are rejected before the sum check.
            if(bonusRebursementAmt == 0 && principalRebursementAmt == 0)
            {
                CMessageBox.Show("请输入金额", 0, "");
                return false;
            }
            // The sum must match exactly: for 100 owed, 60 and 40 pass, while 60 and 30 or 70 and
            // 40 are rejected.
            if (principalRebursementAmt + bonusRebursementAmt != m_RembursementAmt)
            {
                CMessageBox.Show("当前输入金额不等于应还金额，请重新输入正确的金额", 0, "");
                return false;
            }
            return true;
        }

        #endregion

    }
}
