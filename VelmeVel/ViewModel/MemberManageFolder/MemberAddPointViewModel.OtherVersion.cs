/*
 * Adjusts a member's points. The user types either a change or the resulting total, and the other
 * box is kept in step. GotFocusCommand records which box is being edited, and TextChangedCommand
 * uses that to decide which value to recompute. On OK the change is range-checked and confirmed
 * through dialogs. It is then posted with a bill number reserved in the constructor, and the
 * returned member replaces Member before the window closes.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberAddPointViewModel : BaseViewModel
    {
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set { m_Member = value; RaisePropertyChanged(() => Member); }
        }

        private string m_addpointText = "";
        public string addpointText
        {
            get { return m_addpointText; }
            set { m_addpointText = value; RaisePropertyChanged(() => addpointText); }
        }

        private string m_newpointText = "";
        public string newpointText
        {
            get { return m_newpointText; }
            set { m_newpointText = value; RaisePropertyChanged(() => newpointText); }
        }

        private string m_remark = "";
        public string remark
        {
            get { return m_remark; }
            set { m_remark = value; RaisePropertyChanged(() => remark); }
        }

        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        public ICommand TextChangedCommand { get { return new RelayCommand<object>(ActionTextChangedCommand); } }
        public ICommand GotFocusCommand { get { return new RelayCommand<object >(ActionGotFocusCommand); } }

        /// <summary>
        /// "1" makes addpointText the source, and "2" makes newpointText the source. Any other
        /// value makes TextChangedCommand do nothing.
        /// </summary>
        string inputType = "1";

        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        string BillNo = null;
        public MemberAddPointViewModel(t_vip_infoDto member)
        {
            WinTitle = "会员积分冲减";
            this.Member = member;
            //分配BillNo
            BillNo = memberBusiness.GetMemberBillNo();
        }

        private void ActionGotFocusCommand(object obj)
        {
            if (obj == null) return;
            inputType = obj.ToString();
        }

        /// <summary>
        /// With nowpoint at 50, typing a change of -20 shows a total of 30, and typing a total of
        /// 80 shows a change of 30. Text that does not parse counts as 0, so an unreadable change
        /// shows the current points as the total.
        /// </summary>
        private void ActionTextChangedCommand(object obj)
        {
            decimal addpoint = 0;
            decimal newpoint = 0;
            if (inputType == "1")
            {
                decimal.TryParse(addpointText, out addpoint);
                newpoint = Member.nowpoint + addpoint;
                newpointText = newpoint.ToString();
            }
            else if(inputType == "2")
            {
                decimal.TryParse(newpointText, out newpoint);
                addpoint = newpoint - Member.nowpoint;
                addpointText = addpoint.ToString();
            }
        }

        /// <summary>
        /// Only addpointText is posted. Zero or unparsable text is rejected, as is a change whose
        /// size exceeds MaxPriceNumber.
        /// </summary>
        private void ActionOKCommand()
        {
            decimal cha = 0;
            decimal.TryParse(addpointText, out cha);
            if (cha == 0)
            {
                CMessageBox.Show("请输入冲减积分");
                return;
            }

            if (Math.Abs(cha) > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("输入的积分不能超过" + Constants.MaxPriceNumber.ToString());
                return;
            }

            // A deduction larger than the current points needs an extra yes. For example, with
            // nowpoint at 10, a change of -15 prompts before the usual confirmation.
            if (cha < 0)
            {
                if (Math.Abs(cha) > Member.nowpoint)
                {
                    var resultOver = CMessageBox.Show("积分[" + Math.Abs(cha).ToString("#0.00") + "]超出\r\n会员当前积分[" + Member.nowpoint.ToString("#0.00") + "]\r\n是否继续减少积分？", this.WinTitle, CMessageBoxButton.YesNO);
                    if (resultOver != CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            string authStr = "";
            if (cha > 0)
            {
                authStr = "确认 增加[" + cha.ToString() + "] 积分?";
            }
            else
            {
                authStr = "确认 减少[" + Math.Abs(cha).ToString() + "] 积分?";
            }

            var resultAuth = CMessageBox.Show(authStr, "会员积分冲减", CMessageBoxButton.YesNO);
            if (resultAuth != CMessageBoxResult.Yes)
            {
                return;
            }

            // The same BillNo is reused if OK is pressed again after a failed post.
            var result = apiMemberBusiness.AddPoint(Member, cha, remark, BillNo);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            // The returned member replaces Member before the success message and close.
            this.Member = result.Data as t_vip_infoDto;

            CMessageBox.ShowOK(Constants.OperSuccessfully, this.WinTitle);
            this.BaseOKClose();
        }
    }
}
