/*
 * Backs the member card-change dialog. It starts from the current member record and collects a new
 * card number, inner code and password into a second record. Once the user confirms, it sends both
 * records to the member web API. On success the returned record replaces Member and the dialog
 * closes with an OK result. On a failed check or an API error it shows a message and stays open.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MamberChangeCardViewModel : BaseViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public MamberChangeCardViewModel(t_vip_infoDto member, bool isChangedRfcode = true) : base()
        {
            WinTitle = "会员换卡";
            Member = member;
            // Pre-fills the new card's inner code with the old one. When isChangedRfcode is false,
            // NewMember still carries a value and passes the rfcode check in ActionOKCommand.
            NewMember.rfcode = member.rfcode;
            IsEditRfcode = isChangedRfcode;
        }

        #endregion

        #region 字段属性

        private t_vip_infoDto m_Member = new t_vip_infoDto();

        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        private t_vip_infoDto m_NewMember = new t_vip_infoDto();

        public t_vip_infoDto NewMember
        {
            get { return m_NewMember; }
            set
            {
                m_NewMember = value;
                RaisePropertyChanged(() => NewMember);
            }
        }

        private bool m_IsEditRfcode = true;

        /// <summary>
        /// 是否可修改RFID
        /// </summary>
        public bool IsEditRfcode
        {
            get { return m_IsEditRfcode; }
            set
            {
                Set(ref m_IsEditRfcode, value);
            }
        }

        #endregion

        #region ICommand

        public ICommand OKCommand => new GalaSoft.MvvmLight.Command.RelayCommand(ActionOKCommand);

        #endregion

        #region 业务层

        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        #endregion

        #region 方法

        private void ActionOKCommand()
        {
            // The three checks run in order and stop at the first field that is null, empty or
            // whitespace, so one press shows only one message.
            if (string.IsNullOrWhiteSpace(NewMember.vipno))
            {
                CMessageBox.Show("请输入新卡号");
                return;
            }

            if (string.IsNullOrWhiteSpace(NewMember.rfcode))
            {
                CMessageBox.Show("请输入新卡内码");
                return;
            }

            if (string.IsNullOrWhiteSpace(NewMember.password))
            {
                CMessageBox.Show("请输入新卡密码");
                return;
            }

            var dialogResult = CMessageBox.Show("请确认是否换卡操作？", WinTitle, CMessageBoxButton.YesNO);
            if (dialogResult != CMessageBoxResult.Yes)
            {
                return;
            }

            // The old record identifies the card being replaced, and the new record carries the
            // replacement values.
            var result = apiMemberBusiness.ChangeCard(Member, NewMember);
            if (result.Success == false)
            {
                CMessageBox.Show(result.Message);
                return;
            }

            // Replacing Member raises PropertyChanged, so anything bound to it sees the record the
            // server returned.
            Member = (t_vip_infoDto)result.Data;
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }
        #endregion
    }
}
