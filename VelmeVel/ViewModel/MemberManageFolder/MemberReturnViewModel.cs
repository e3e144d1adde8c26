/*
 * Returns a member's card and refunds an amount through a chosen payway. The constructor puts the
 * member into a one-item list for display and loads the payways. It also loads the staff list with
 * an added blank entry and prefills the amount with the member's principal balance.
 * ActionOKCommand parses the amount and requires SelectPayway. It then sends the return through
 * apiMemberBusiness.MmberReturn with the optional staff id and name, and closes through
 * _OkcloseAction only when the server reports success.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using Models.DtoModels;
using System.Collections.Generic;
using System.Windows.Input;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using System.Collections.ObjectModel;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberReturnViewModel : BaseViewModel
    {
        #region 属性

        #region 本次绑定会员列表
        /// <summary>
        /// Holds only the member passed to the constructor, wrapped in a list for binding.
        /// </summary>
        private ObservableCollection<t_vip_infoDto> m_BindMemberList = new ObservableCollection<t_vip_infoDto>();

        public ObservableCollection<t_vip_infoDto> BindMemberList
        {
            get
            {
                return m_BindMemberList;
            }
            set
            {
                m_BindMemberList = value;
                RaisePropertyChanged("BindMemberList");
            }
        }
        #endregion
        #region 付款方式列表
        private ObservableCollection<t_bi_paywayDto> m_PaywayList = new ObservableCollection<t_bi_paywayDto>();

        public ObservableCollection<t_bi_paywayDto> PaywayList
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
        #region 统一付款方式ID
        private string m_SelectPaywayId;

        public string SelectPaywayId
        {
            get
            {
                return m_SelectPaywayId;
            }
            set
            {
                m_SelectPaywayId = value;
                RaisePropertyChanged<string>(() => SelectPaywayId);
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
                RaisePropertyChanged("SelectUser");
            }
        }
        #endregion
        #region 付款额
        /// <summary>
        /// Text of the amount; ActionOKCommand parses it with decimal.TryParse.
        /// </summary>
        private string m_ReturnAmt;

        public string ReturnAmt
        {
            get
            {
                return m_ReturnAmt;
            }
            set
            {
                m_ReturnAmt = value;
                RaisePropertyChanged("ReturnAmt");
            }
        }
        #endregion
        #region 退款备注
        private string m_Remarks;

        public string Remarks
        {
            get
            {
                return m_Remarks;
            }
            set
            {
                m_Remarks = value;
                RaisePropertyChanged("Remarks");
            }
        }
        #endregion
        #region 退款方式
        /// <summary>
        /// The payway DTO sent with the return; OK does not go through until one is chosen.
        /// </summary>
        private t_bi_paywayDto m_SelectPayway;

        public t_bi_paywayDto SelectPayway
        {
            get
            {
                return m_SelectPayway;
            }
            set
            {
                m_SelectPayway = value;
                RaisePropertyChanged("SelectPayway");
            }
        }
        #endregion
        #endregion
        #region 命令
        public ICommand OKCommand
        {
            get
            {
                // Each read builds a new RelayCommand around the same handler.
                return new RelayCommand(ActionOKCommand);
            }
        }
        #endregion

        #region attr

        private IPayBusiness payBusiness = new PayBusiness();
        private IUserBusiness userBusiness = new UserBusiness();
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        /// <summary>
        /// 付款方式列表
        /// </summary>
        private List<t_bi_paywayDto> dbPaywayList;
        /// <summary>
        /// 用户列表
        /// </summary>
        private List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// The member being returned; its vipid and vipno identify the card in the request.
        /// </summary>
        private t_vip_infoDto _member;
        #endregion

        #region 构造函数
        /// <summary>
        /// 判断的构造函数
        /// </summary>
        /// <param name="member">会员信息</param>
        public MemberReturnViewModel(t_vip_infoDto member)
        {
            
            _member = member;
            BindMemberList.Add(member);
            dbPaywayList = payBusiness.GetMemberPaywayList();
            // dbPaywayList keeps the loaded list, and PaywayList is the bound collection built
            // from it.
            PaywayList = dbPaywayList.ToObservableCollection();
            SelectPaywayId = Constants.PAY_CASH;
             

            dbUserList = userBusiness.GetUserList();
            // Appends a blank staff entry to the loaded list, giving the picker an empty choice;
            // picking it sends an empty id and name, while picking nothing sends null for both.
            dbUserList.Add(new t_technician_infoDto { userid = "",name="" });
            UserList = dbUserList.ToObservableCollection();
            // Prefilled from the principal balance with two decimals: for example, 1234.5 shows as
            // "1234.50" and 0 as "0.00".
            ReturnAmt = member.capitalmoney.ToString("#0.00");
        }
        #endregion
        #region 命令方法
        private void ActionOKCommand()
        {
            // Any text that parses as a decimal passes; blank or non-numeric text stops with a
            // prompt.
            if (!decimal.TryParse(ReturnAmt, out decimal returnAmt))
            {
                CMessageBox.Show("请输入退卡金额", 0, "");
                return;
            }
            if (SelectPayway == null)
            {
                CMessageBox.Show("请选择退卡支付方式", 0, "");
                return;
            }
            // SelectUser is optional, so the staff id and name go through ?. and are null when no
            // one is picked.
            var rslt = apiMemberBusiness.MmberReturn(_member.vipid, _member.vipno,
                    SelectUser?.userid,
                    SelectUser?.name, SelectPayway, returnAmt, Remarks);
            if (rslt.Success)
            {
                CMessageBox.Show("退卡成功", 0, "");
                // The window closes only on success; on failure the server message is shown and
                // nothing closes the form.
                _OkcloseAction();
            }
            else CMessageBox.Show(rslt.Message, 0, "");
        } 

        #endregion
    }
}
