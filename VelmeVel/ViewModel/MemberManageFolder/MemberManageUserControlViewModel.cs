/*
 * Backs a WPF member screen. A typed or card-read code goes through ActionSearchQueryCommand and
 * GetMember into Member, and QueryMemberEndInit then snapshots it into orgMemberInfo and sets the
 * header image. Most operation commands run the same chain: a permission check with a UserAuth
 * fallback, an online check, then member and card-status checks. They then open a modal dialog and
 * either copy the dialog's Member back or re-run the search by vipno. The consumption, point and
 * coupon tabs share one paging state, and ShowPage picks the loader from TabSelectedIndex. Type,
 * sex, staff and store lookups are loaded once in the constructor.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;
using DralaLio;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.MemberManageFolder;
using System.Windows.Controls;
using SeviceLayer;
using SeviceLayer.WXPayManage;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberManageUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// These business objects are built by field initializers, which run before the constructor
        /// body, so the constructor can already query types, users and stores through them. Each
        /// view model instance gets its own set.
        /// </summary>
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IUserBusiness userBusiness = new UserBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        /// <summary>
        /// ReadCard returns the serial of the card on the reader as a string. The search,
        /// change-card and write-card paths all treat a blank result as a failed read.
        /// </summary>
        IICCardBusiness _ICCardBusiness = new ICCardBusiness();

        /// <summary>
        /// 是否启用回车查询功能，以解决MVVM传参时必须是文本框 TextChanged 的问题
        /// </summary>
        public bool IsEnableKeyByEnterCommand { get; set; }

        #region 基础绑定

        /// <summary>
        /// The search reads this field directly to decide whether to fall back to the card reader.
        /// It then reads the property, which by then may hold the serial the reader returned.
        /// </summary>
        private string m_InputCode;
        /// <summary>
        /// 会员查询条件文本
        /// </summary>
        public string InputCode
        {
            get
            { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }

        private int m_TabSelectedIndex;
        /// <summary>
        /// 详情资料切换菜单 选中索引
        /// </summary>
        public int TabSelectedIndex
        {
            get
            {
                return m_TabSelectedIndex;
            }
            set
            {
                m_TabSelectedIndex = value;

                // InitTabItem runs inside the setter and before the change notice, so selecting a
                // tab immediately loads its data and may open a UserAuth dialog. The field is
                // already updated, so ShowPage, which switches on TabSelectedIndex, pages the
                // newly chosen tab.
                InitTabItem(value);

                RaisePropertyChanged(() => TabSelectedIndex);
            }
        }

        private bool m_popOpen;
        /// <summary>
        /// 更多操作弹出框 可视性
        /// </summary>
        public bool popOpen
        {
            get
            {
                return m_popOpen;
            }
            set
            {
                m_popOpen = value;

                RaisePropertyChanged(() => popOpen);
            }
        }

        private t_vip_infoDto m_Member;
        /// <summary>
        /// 已选中的会员信息
        /// </summary>
        public t_vip_infoDto Member
        {
            get
            {
                return m_Member;
            }
            set
            {
                m_Member = value;

                // NotMemberFlag is 1 whenever there is no member or its vipid is blank. A blank
                // t_vip_infoDto prepared for a new card therefore still counts as no member until
                // a record with a vipid replaces it.
                if (m_Member == null || string.IsNullOrWhiteSpace(m_Member.vipid))
                {
                    NotMemberFlag = 1;
                }
                else
                {
                    NotMemberFlag = 0;
                }

                // TJRText comes from matching jscardid against the userid values in UserList. No
                // match gives null and blanks the text, while assigning a null Member leaves the
                // previous TJRText in place.
                if (value != null)
                {
                    //体验卡核销美容师
                    TJRText = UserList?.FirstOrDefault(i => i.userid == value.jscardid)?.displayname;
                }

                RaisePropertyChanged(() => Member);
            }
        }

        /// <summary>
        /// 会员性别集合
        /// </summary>
        public ObservableCollection<object> SexList
        {
            get
            {
                return m_SexList;
            }
            set
            {
                m_SexList = value;
                RaisePropertyChanged("SexList");
            }
        }
        private ObservableCollection<object> m_SexList = new ObservableCollection<object>();

        /// <summary>
        /// 记名卡列表
        /// </summary>
        public ObservableCollection<object> WrittenFlagList
        {
            get
            {
                return m_WrittenFlagList;
            }
            set
            {
                m_WrittenFlagList = value;
                RaisePropertyChanged("WrittenFlagList");
            }
        }
        private ObservableCollection<object> m_WrittenFlagList = new ObservableCollection<object>();

        /// <summary>
        /// 会员类型集合
        /// </summary>
        public ObservableCollection<object> MemberTypeList
        {
            get { return m_MemberTypeList; }
            set
            {
                m_MemberTypeList = value;
                RaisePropertyChanged("MemberTypeList");
            }
        }
        private ObservableCollection<object> m_MemberTypeList = new ObservableCollection<object>();
        /// <summary>
        /// Raw type list kept alongside the bound MemberTypeList. memberTypeSelectionChangedCommand
        /// and SetMemberTypeName use it to look up validityflag and name by typeid.
        /// </summary>
        private List<t_vip_typeDto> dbMemberTypeList;

        private t_technician_infoDto m_SelectUser;
        /// <summary>
        /// 选中的技师
        /// </summary>
        public t_technician_infoDto SelectUser
        {
            get
            {
                return m_SelectUser;
            }
            set
            {
                m_SelectUser = value;

                // Choosing a staff member writes its userid straight into Member.jscardid without
                // raising a Member change notice. Clearing the selection to null leaves jscardid
                // as it was, and nothing is written when no member is loaded.
                if (value != null)
                {
                    if (Member != null)
                        Member.jscardid = value.userid;
                }

                RaisePropertyChanged("SelectUser");
            }
        }

        private string m_TJRText;
        /// <summary>
        /// 体验卡核销美容师
        /// </summary>
        public string TJRText
        {
            get
            {
                return m_TJRText;
            }
            set
            {
                m_TJRText = value;

                RaisePropertyChanged("TJRText");
            }
        }

        /// <summary>
        /// 员工集合
        /// </summary>
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set
            {
                m_UserList = value;
                RaisePropertyChanged("UserList");
            }
        }
        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();
        /// <summary>
        /// Raw staff list from userBusiness.GetUserList. UserList is its bound copy and is the one
        /// searched when TJRText is derived.
        /// </summary>
        private List<t_technician_infoDto> dbUserList;

        /// <summary>
        /// Starts at 1 because no member is loaded when the screen opens.
        /// </summary>
        private int m_NotMemberFlag = 1;
        /// <summary>
        /// 已查询出会员标识
        /// </summary>
        public int NotMemberFlag
        {
            get
            {
                return m_NotMemberFlag;
            }
            set
            {
                m_NotMemberFlag = value;

                RaisePropertyChanged(() => NotMemberFlag);
            }
        }

        private int m_CouponTabSelectedIndex;
        /// <summary>
        /// 券/礼品切换菜单 选中索引
        /// </summary>
        public int CouponTabSelectedIndex
        {
            get
            {
                return m_CouponTabSelectedIndex;
            }
            set
            {
                m_CouponTabSelectedIndex = value;

                // The handler runs before the change notice, with the field already holding the
                // new index, so the coupon query it triggers reads the sub-tab that was just
                // chosen.
                CouponTabSelectedIndexChangedEvent();

                RaisePropertyChanged(() => CouponTabSelectedIndex);
            }
        }

        /// <summary>
        /// Deep copy of the member as last loaded, taken in QueryMemberEndInit.
        /// memberTypeSelectionChangedCommand compares against it to restore the original validity
        /// when the type is switched back, and the new-member path clears it first.
        /// </summary>
        private t_vip_infoDto orgMemberInfo;
        #endregion

        #region 基础属性

        /// <summary>
        /// 操作菜单切换命令
        /// </summary>
        public ICommand MoreOperateCommand
        {
            // Every command getter in this class returns a fresh RelayCommand with no CanExecute
            // delegate. Buttons therefore stay enabled, and each handler does its own checks and
            // shows its own message.
            get
            {
                return new RelayCommand(new Action(ActionMoreOperateCommand));
            }
        }

        /// <summary>
        /// 保存会员命令
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionSaveCommand));
            }
        }

        /// <summary>
        /// 按条件查询会员命令
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionSearchQueryCommand));
            }
        }

        /// <summary>
        /// 新开会员命令
        /// </summary>
        public ICommand IssueCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionIssueCommand));
            }
        }

        /// <summary>
        /// 会员储值命令
        /// </summary>
        public ICommand RechargeCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionRechargeCommand));
            }
        }

        /// <summary>
        /// 会员积分兑换命令
        /// </summary>
        public ICommand PointExchangeCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPointExchangeCommand));
            }
        }

        /// <summary>
        /// 停用会员命令
        /// </summary>
        public ICommand MemberStopCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberStopCommand));
            }
        }

        /// <summary>
        /// 启用会员命令
        /// </summary>
        public ICommand MemberContinueCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberContinueCommand));
            }
        }

        /// <summary>
        /// 作废会员命令
        /// </summary>
        public ICommand MemberVoidCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberVoidCommand));
            }
        }

        /// <summary>
        /// 会员挂失命令
        /// </summary>
        public ICommand MemberLostCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberLostCommand));
            }
        }

        /// <summary>
        /// 会员补卡命令
        /// </summary>
        public ICommand MemberSuppleCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberSuppleCommand));
            }
        }

        /// <summary>
        /// 会员密码变更命令
        /// </summary>
        public ICommand MemberChangePwdCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberChangePwdCommand));
            }
        }

        /// <summary>
        /// 会员卡续期命令
        /// </summary>
        public ICommand MemberRenewalsCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberRenewalsCommand));
            }
        }

        /// <summary>
        /// 会员充值记名卡保证金命令
        /// </summary>
        public ICommand MemberRePaymentCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberRePaymentCommand));
            }
        }

        /// <summary>
        /// 会员转账命令
        /// </summary>
        public ICommand MemberTransferAccountCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberTransferAccountCommand));
            }
        }

        /// <summary>
        /// 会员次卡充值命令
        /// </summary>
        public ICommand MemberAddPointCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberAddPointCommand));
            }
        }

        /// <summary>
        /// 会员余额调整命令
        /// </summary>
        public ICommand MemberAdjustNowMoneyCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberAdjustNowMoneyCommand));
            }
        }

        /// <summary>
        /// 会员退卡命令
        /// </summary>
        public ICommand MemberReturnCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionMemberReturnCommand));
            }
        }

        /// <summary>
        /// IC卡菜单展开命令
        /// </summary>
        public ICommand ICOpenedCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionICOpenedCommand));
            }
        }

        /// <summary>
        /// 删除IC卡序列号命令
        /// </summary>
        public ICommand ICRemoveCardCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionICRemoveCardCommand));
            }
        }

        /// <summary>
        /// 更换会员序列号命令
        /// </summary>
        public ICommand ICChangeCardCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionICChangeCardCommand));
            }
        }

        /// <summary>
        /// 写会员IC卡/ID卡命令
        /// </summary>
        public ICommand ICWiterCardCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionICWriterCardCommand));
            }
        }

        /// <summary>
        /// 是否显示IC卡操作命令
        /// </summary>
        public Visibility ICReadderOpenVisibility
        {
            get
            {
                // Collapsed when port or baud is null, blank or "NONE" in any letter case. For
                // example, port "COM3" with baud "none" gives Collapsed. The value is computed on
                // each read and raises no change notice, so a parameter change shows only when the
                // binding reads it again.
                if (string.IsNullOrWhiteSpace(CommBusiness.systemParam?.ICReaderPort?.ToUpper()) || CommBusiness.systemParam?.ICReaderPort?.ToUpper() == "NONE" ||
                    string.IsNullOrWhiteSpace(CommBusiness.systemParam?.ICReaderBaud?.ToUpper()) || CommBusiness.systemParam?.ICReaderBaud?.ToUpper() == "NONE")
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 显示IC菜单
        /// </summary>
        public bool IsICPopupOpen
        {
            get { return m_IsICPopupOpen; }
            set
            {
                // Set from MvvmLight stores the value and raises the change notice only when it
                // differs from the current one.
                Set(ref m_IsICPopupOpen, value);
            }

        }
        private bool m_IsICPopupOpen = false;

        /// <summary>
        /// IC卡菜单展开
        /// </summary>
        private void ActionICOpenedCommand()
        {
            // Reads the field rather than the property, so each execution flips the popup between
            // open and closed.
            IsICPopupOpen = !m_IsICPopupOpen;
        }

        /// <summary>
        /// 删除IC卡序列号命令
        /// </summary>
        private void ActionICRemoveCardCommand()
        {
            // Checks run in order: a member with a non-zero id, Normal card status, a stored
            // rfcode, an online connection, then a confirmation. The first failing check shows its
            // message and stops.
            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show("请选择会员");
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show("仅状态正常的会员才能删除IC卡序");
                return;
            }
            if (string.IsNullOrWhiteSpace(Member.rfcode))
            {
                CMessageBox.Show($"会员【{Member.vipno}】没有设置IC卡序列号");
                return;
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (CMessageBox.Show($"确认将会员【{Member.vipno}】的IC卡序列号删除？", "提示", CMessageBoxButton.OKCancel) != CMessageBoxResult.OK)
            {
                return;
            }

            // The change is made on a deep copy, so the displayed Member keeps its rfcode if
            // validation or the update fails. The screen picks up the new state only through the
            // re-search below.
            t_vip_infoDto vipinfoDto = Member.DeepClone();
            vipinfoDto.rfcode = string.Empty;

            // The copy must still pass the full pre-save rules (type, name and mobile present),
            // even though only rfcode differs.
            if (CheckMemberPreSave(vipinfoDto) < 0) return;

            BusinessResult br = apiMemberBusiness.Update(vipinfoDto);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.SaveSuccessfully, "会员保存");
            // Setting InputCode to the vipno and running the search reloads the member. The search
            // returns at once when IsEnableKeyByEnterCommand is true, and in that case the screen
            // keeps showing the old record.
            InputCode = vipinfoDto.vipno;
            ActionSearchQueryCommand();
        }


        /// <summary>
        /// 会员换卡 序列号
        /// </summary>
        private void ActionICChangeCardCommand()
        {
            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show("请选择会员");
                return;
            }
            // validflag 1 marks a card with an end date, and a null or DateTime.MinValue validdate
            // counts as having no end. For example, validdate set to yesterday with GetNow at
            // today blocks with MemberValidWarning. The same test appears in CheckMember and in
            // several other handlers.
            if (Member.validflag == 1 && Member.validdate != null && Member.validdate != DateTime.MinValue && CommBusiness.GetNow() > Member.validdate)
            {
                CMessageBox.Show(Constants.MemberValidWarning);
                return;
            }

            // Changing the card is allowed only for a member in Loss status, the same rule
            // ActionMemberSuppleCommand applies.
            if (Member.cardstatus != (int)MemberStatus.Loss)
            {
                CMessageBox.Show(Constants.MemberSuppleNeedLostFirst);
                return;
            }

            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }


            string rfCode = string.Empty;   // IC卡序号

            // With the port set to "NONE" no read happens, rfCode stays empty, and the user sees
            // the read-failure message below.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE")
            {
                rfCode = _ICCardBusiness.ReadCard();
            }

            if (string.IsNullOrWhiteSpace(rfCode))
            {
                CMessageBox.Show("读卡失败！");
                return;
            }

            // With isRfCode true, MemberExists reports 1 only when a found record's rfcode equals
            // the serial exactly, so a member matched on some other field does not block. A serial
            // already stored on the current member also counts as taken.
            if (MemberExists(rfCode, true) == 1)
            {
                CMessageBox.ShowOK($"此序列号【{rfCode}】已经被其它会员档案占用，不能换卡！");
                return;
            }


            t_vip_infoDto vipinfo = Member.DeepClone();
            vipinfo.rfcode = rfCode;

            // The dialog receives a copy carrying the new serial, with false as its second
            // argument. ActionMemberSuppleCommand opens the same view with the live Member and
            // true.
            MamberChangeCard view = new MamberChangeCard(vipinfo, false);
            bool? result = view.ShowDialog(OwnerWindow);
            if (result == true)
            {
                MamberChangeCardViewModel m = (MamberChangeCardViewModel)view.DataContext;
                // On a true result the dialog's member replaces Member. SetMemberTypeName then
                // fills typename from dbMemberTypeList and bname from the store lookup.
                // QueryMemberEndInit is not run, so orgMemberInfo keeps the earlier snapshot.
                Member = m.Member;
                SetMemberTypeName();
            }
        }

        /// <summary>
        /// 写会员IC卡/ID卡
        /// </summary>
        private void ActionICWriterCardCommand()
        {
            // Writing a card accepts a member in any card status, provided the card is not expired
            // and the client is online.
            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show("请选择会员");
                return;
            }
            if (Member.validflag == 1 && Member.validdate != null && Member.validdate != DateTime.MinValue && CommBusiness.GetNow() > Member.validdate)
            {
                CMessageBox.Show(Constants.MemberValidWarning);
                return;
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            string rfCode = string.Empty;
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE")
            {
                rfCode = _ICCardBusiness.ReadCard();
            }

            if (string.IsNullOrWhiteSpace(rfCode))
            {
                CMessageBox.Show("读卡失败！");
                return;
            }

            // Uses the same exact-rfcode rule as the change-card path, so the read serial must not
            // sit on any member record, this one included.
            if (MemberExists(rfCode, true) == 1)
            {
                CMessageBox.Show($"此序列号【{rfCode}】已占用，不能写卡！");
                return;
            }

            var vipinfo = Member.DeepClone();
            vipinfo.rfcode = rfCode;

            // The copy goes straight to apiMemberBusiness.Update. On success the re-search below
            // reloads the member with its new serial.
            var r = apiMemberBusiness.Update(vipinfo);
            if (!r.Success)
            {
                CMessageBox.Show(r.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.SaveSuccessfully, "会员保存");
            InputCode = vipinfo.vipno;
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 会员头像
        /// </summary>
        public string HeaderImgURL
        {
            get { return m_HeaderImgURL; }
            set
            {
                m_HeaderImgURL = value;
                RaisePropertyChanged("HeaderImgURL");
            }
        }
        /// <summary>
        /// Empty means no header image. QueryMemberEndInit resets it to empty before applying the
        /// member's imageurl.
        /// </summary>
        private string m_HeaderImgURL = "";


        /// <summary>
        /// 会员人脸识别注册
        /// </summary>
        public ICommand FaceRegisterCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionFaceRegisterCommand));
            }
        }

        /// <summary>
        /// 会员人脸识别删除
        /// </summary>
        public ICommand FaceDeleteCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionFaceDeleteCommand));
            }
        }

        /// <summary>
        /// 上传头像命令
        /// </summary>
        public ICommand UpLoadImageCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionUpLoadImageCommand));
            }
        }

        /// <summary>
        /// 人脸识别识别会员
        /// </summary>
        public ICommand FaceDetectCommand
        {
            get
            {
                return new RelayCommand(new Action((ActionFaceDetectCommand)));
            }
        }

        #endregion

        /// <summary>
        /// Loads every lookup list synchronously from the business layer. The screen can therefore
        /// resolve type names, staff names and store names before the first search.
        /// </summary>
        public MemberManageUserControlViewModel()
        {
            dbMemberTypeList = memberBusiness.QueryMemberTypeList();
            MemberTypeList = dbMemberTypeList.ToObservableCollection<object>();

            SexList = memberBusiness.GetMemberSex().ToObservableCollection<object>();

            WrittenFlagList = memberBusiness.GetMemberWrittenFlagList().ToObservableCollection<object>();

            dbUserList = userBusiness.GetUserList();
            UserList = dbUserList.ToObservableCollection<t_technician_infoDto>();

            dbStoreList = storeBusiness.QueryStoreList();
            // An extra store with id 0 is added for the all-stores choice. The store-name lookups
            // in the detail lists skip sid values of 0, so this entry is not matched there.
            dbStoreList.Add(new sys_store { id = 0, name = "全部门店" });
            StoreList = dbStoreList.ToObservableCollection<object>();

            // When the current store's chescardflag is 1 the sub-card section is hidden. Otherwise
            // m_SubcardVisibitity keeps its default, Visibility.Visible, because that enum member
            // has the value 0.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                SubcardVisibitity = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 切换详情资料菜单
        /// </summary>
        /// <param name="index"></param>
        private void InitTabItem(int index)
        {
            // Index 1 loads held cards, 2 the consumption detail, 3 the point detail, and 4
            // coupons or gifts. Index 0 and any other index load nothing.
            switch (index)
            {
                case 1:
                    /** 加载 持卡信息 数据 **/
                    initCardNum();
                    break;
                case 2:
                    /** 初始化 消费明细 数据 **/
                    initQueryNowMoney();
                    break;
                case 3:
                    /** 初始化 积分明细 数据 **/
                    initQueryNowPoint();
                    break;
                case 4:
                    /** 初始化 礼券/礼品 数据 **/
                    initCoupons();
                    break;
            }
        }

        /// <summary>
        /// 切换礼券礼品菜单
        /// </summary>
        private void CouponTabSelectedIndexChangedEvent()
        {
            // ActionFirstPageCommand resets to page 1 and goes through ShowPage, which reaches the
            // coupon query only while TabSelectedIndex is 4. Switching the coupon sub-tab while
            // another detail tab is showing reloads that tab's first page instead.
            if (Member != null && !string.IsNullOrWhiteSpace(Member.vipid))
            {
                ActionFirstPageCommand();
            }
        }

        /// <summary>
        /// 操作菜单切换命令
        /// </summary>
        public void ActionMoreOperateCommand()
        {
            popOpen = !popOpen;
        }

        /// <summary>
        /// 按条件查询
        /// </summary>
        public void ActionSearchQueryCommand()
        {
            // While Enter-key search is enabled this handler does nothing. That also stops the
            // refreshes that other handlers trigger by calling it.
            if (IsEnableKeyByEnterCommand)
            {
                return;
            }

            string inputVipCode = "";
            string inputRfCode = "";

            // With an empty input and both reader port and baud set to something other than
            // "NONE", the card reader is polled. Its serial is written through the InputCode
            // setter so the view shows it.
            if (string.IsNullOrWhiteSpace(m_InputCode) && CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE" && CommBusiness.systemParam.ICReaderBaud.ToUpper() != "NONE")
            {
                InputCode = _ICCardBusiness.ReadCard();
            }

            inputVipCode = InputCode;

            if (string.IsNullOrWhiteSpace(inputVipCode))
            {
                CMessageBox.Show("请先输入会员信息");
                return;
            }

            // Only the text before the first "&" is used, so "A123&xyz" becomes "A123". IndexOf
            // must be greater than 0, so input starting with "&" is kept whole.
            if (inputVipCode.IndexOf("&") > 0)
            {
                inputVipCode = inputVipCode.Substring(0, inputVipCode.IndexOf("&"));
            }
            // GetMember is called with newMember true and accurately false. Its exact lookup phase
            // is skipped, and a result of -2 means the list query found nothing while online.
            if (GetMember(inputVipCode, true, false, "1") == -2 && !string.IsNullOrWhiteSpace(inputVipCode))
            {
                if (!string.IsNullOrWhiteSpace(inputRfCode))
                {
                    InputCode = "";
                    CMessageBox.Show("此IC卡还未绑定会员，请先通过IC卡操作-写卡 绑定会员！");
                    return;
                }

                // New members may be added from here only when GetVipAddFlag returns 1. Otherwise
                // the not-found message is shown.
                if (CommBusiness.GetVipAddFlag() == 1)
                {
                    if (CMessageBox.Show($"卡号[{inputVipCode}]不存在\r\n是否新增？", "会员查询", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return;
                    }

                    // The old snapshot is dropped and a blank member carrying the typed code as
                    // vipno is handed to the open-card dialog. Because its vipid is blank,
                    // NotMemberFlag becomes 1 until the dialog returns a saved member.
                    orgMemberInfo = null;
                    Member = new t_vip_infoDto();
                    if (!string.IsNullOrWhiteSpace(inputRfCode))
                    {
                        Member.rfcode = inputRfCode;
                    }
                    else
                    {
                        Member.vipno = inputVipCode;
                    }

                    VelmeVel.View.MemberManageFolder.MamberOpenCardView view = new VelmeVel.View.MemberManageFolder.MamberOpenCardView(Member)
                    {
                        Owner = OwnerWindow
                    };

                    // ShowDialog returns bool?, and a true result counts as confirmation. On
                    // confirmation the dialog's member replaces the blank one.
                    if ((bool)view.ShowDialog())
                    {
                        MamberOpenCardViewModel m = (MamberOpenCardViewModel)view.DataContext;
                        Member = m.Member;
                    }
                }
                else
                {
                    CMessageBox.Show($"卡号[{inputVipCode}]不存在");
                }
            }

            // Runs after a found member, a finished open-card dialog, a not-found message and a -1
            // from GetMember alike. The input box is cleared in every case that reaches here,
            // while Member keeps whatever it last held.
            QueryMemberEndInit();
        }

        /// <summary>
        /// 查询会员后续初始化
        /// </summary>
        private void QueryMemberEndInit()
        {
            // Clearing InputCode readies the box for the next scan. Clearing HeaderImgURL stops
            // the previous member's photo from staying on screen when the new member has none.
            InputCode = "";
            HeaderImgURL = "";

            if (Member != null)
            {
                SetMemberBName();

                // The snapshot is taken after bname is filled, so orgMemberInfo holds the member
                // as first displayed. memberTypeSelectionChangedCommand uses it to restore
                // validity.
                orgMemberInfo = Member.DeepClone();

                if(!string.IsNullOrWhiteSpace(Member.imageurl))
                {
                    // The stored image URL is relative and gets Constants.DownImgURI and "/" added
                    // in front. An empty imageurl leaves the header image blank.
                    HeaderImgURL = Constants.DownImgURI + "/" + Member.imageurl;
                }
            }

            // Only the consumption list is emptied here. The point, card and coupon lists keep
            // their rows until their tab is loaded again.
            NowMoneyList.Clear();
        }

        /// <summary>
        /// 会员类型发生变更
        /// </summary>
        /// <param name="obj"></param>
        private void memberTypeSelectionChangedCommand(Object obj)
        {
            // Adjusts validity as the type combo changes. A type with validityflag other than 0
            // gives an undated member validflag 1 and a date from GetVipTypeValidDate, while an
            // already dated member keeps its date. A type with validityflag 0 clears both.
            // Switching back to the type in orgMemberInfo restores its original values, so moving
            // from type A to B and back to A undoes the change.
            if (Member == null)
            {
                return;
            }

            // An unknown typeid leaves validity untouched, apart from the restore step below.
            t_vip_typeDto tmpModel = dbMemberTypeList.FirstOrDefault(c => c.typeid == Member.typeid);
            if (tmpModel != null)
            {
                if (tmpModel.validityflag != 0)
                {
                    if (Member.validflag != 1)
                    {
                        Member.validflag = 1;
                        Member.validdate = memberBusiness.GetVipTypeValidDate(tmpModel);
                    }
                }
                else
                {
                    Member.validflag = 0;
                    Member.validdate = null;
                }
            }

            //修改前的类型重新负值
            if (orgMemberInfo != null && orgMemberInfo.typeid.Equals(Member.typeid))
            {
                Member.validflag = orgMemberInfo.validflag;
                Member.validdate = orgMemberInfo.validdate;
            }
        }

        /// <summary>
        /// 验证会员是否已存在
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private int MemberExists(string code, bool isRfCode = false)
        {
            // Returns 1 when the code is found and -1 otherwise, after dropping any text from a
            // first "&" as the search does. An exact lookup runs first and a list query second.
            // With isRfCode true, either lookup counts only if a row's rfcode equals the code. A
            // failed list query also yields -1.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }

            List<t_vip_infoDto> vipInfoList = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);
            if (vipInfoList != null && vipInfoList.Count > 0)
            {
                if (isRfCode)
                {
                    if (vipInfoList.Any(v => !string.IsNullOrWhiteSpace(v.rfcode) && v.rfcode.Equals(code)))
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            // Runs even when the exact lookup returned rows whose rfcode did not match, so both
            // sources are checked before -1 is returned.
            BusinessResult br = memberBusiness.GetMemberList(code, "1", "50", true, false, "", "1");
            if (!br.Success)
            {
                return -1;
            }

            // Rows are read with an "as" cast, so data of another type leaves the list null and
            // the check falls through to -1.
            List<t_vip_infoDto> dtoVipInfoList = br.Data as List<t_vip_infoDto>;
            if (dtoVipInfoList != null && dtoVipInfoList.Count > 0)
            {
                if (isRfCode)
                {
                    if (dtoVipInfoList.Any(v => !string.IsNullOrWhiteSpace(v.rfcode) && v.rfcode.Equals(code)))
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            return -1;
        }

        #region 查询会员信息

        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="newMember">是否新增会员标识</param>
        /// <param name="accurately">是否精确查询</param>
        /// <returns>-2 表示此IC卡未绑定会员; -1 表示未知错误</returns>
        public int GetMember(string code, bool newMember = false, bool accurately = true, string opertype = "", Window OwnerWindow = null)
        {
            // Returns 1 once a member is chosen, and -2 when nothing matches while newMember is
            // true and the client is online. It returns -1 on a failed query, a closed selection
            // dialog, or no match in any other case. For example, an unknown code online with
            // newMember true gives -2, while the same code offline shows MemberEmptyWarning and
            // gives -1. isExact and vipNo carry an exact hit from the first phase into the list
            // query.
            bool isExact = false;       //是否已包含序列号的精准匹配
            string vipNo = "";

            // Same "&" rule as the search: only the text before a first "&" found at a position
            // above 0 is kept.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }

            //精确查询
            if (accurately && CommBusiness.systemParam.IsOnline)
            {
                // The exact phase runs only when accurately is true and the client is online. The
                // search command passes false, while the face lookup passes true.
                var tempDtoVipInfoList = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                if (tempDtoVipInfoList != null && tempDtoVipInfoList.Count() > 0)
                {
                    //当精确查询出多条数据时，弹窗选择会员
                    if (tempDtoVipInfoList.Count() > 1)
                    {
                        // Several exact matches are narrowed without a dialog when
                        // MemberSelectStatusFlag is "1" and exactly one match has Normal status.
                        // For example, three matches with two lost and one normal pick the normal
                        // one. Any other case opens MemberSelectView.
                        var tempMemeberMode = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");
                        var canSelect = tempDtoVipInfoList.Where(c => c.cardstatus == (int)MemberStatus.Normal);
                        if (tempMemeberMode != null && tempMemeberMode.value == "1" && canSelect.Count() == 1)
                        {
                            var sel = canSelect.First();
                            code = sel.vipid;
                            vipNo = sel.vipno;
                        }
                        else
                        {
                            MemberSelectView selectView = new MemberSelectView(tempDtoVipInfoList, code);
                            // The OwnerWindow parameter hides the property of the same name.
                            // this.OwnerWindow is the fallback when no owner is passed.
                            if (OwnerWindow != null)
                                selectView.Owner = OwnerWindow;
                            else
                                selectView.Owner = this.OwnerWindow;

                            // Only an explicit false result aborts with -1. A confirmed dialog
                            // with no CurrentMember also aborts, through the check below.
                            if (selectView.ShowDialog() == false)
                            {
                                return -1;
                            }

                            MemberSelectViewModel viewModel = (MemberSelectViewModel)selectView.DataContext;
                            if (viewModel != null && viewModel.CurrentMember == null)
                                return -1;
                            if (viewModel != null)
                            {
                                code = viewModel.CurrentMember.vipid;
                                vipNo = viewModel.CurrentMember.vipno;
                            }
                        }
                    }
                    else
                    {
                        // A single exact hit swaps the typed code for the member's vipid, so the
                        // list query below searches by vipid with isExact set.
                        code = tempDtoVipInfoList[0].vipid;
                        vipNo = tempDtoVipInfoList[0].vipno;
                    }

                    // isExact tells GetMemberList that code and vipNo already identify one member.
                    isExact = true;
                }
            }

            //根据 会员卡号、手机号、姓名查询
            BusinessResult br = memberBusiness.GetMemberList(code, "1", "50", accurately, isExact, vipNo, opertype);
            // A failed list query shows the server message and returns -1 without touching Member.
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return -1;
            }

            List<t_vip_infoDto> dtoVipInfoList = br.Data as List<t_vip_infoDto>;
            //当无查询结果时，返回 
            if (dtoVipInfoList.Count <= 0)
            {
                // -2 lets the caller offer to open a new card. Offline, an empty result is
                // reported as -1 with MemberEmptyWarning instead.
                if (newMember && CommBusiness.systemParam.IsOnline)
                {
                    return -2;
                }
                else
                {
                    CMessageBox.Show(Constants.MemberEmptyWarning);
                    return -1;
                }
            }
            //当查询出多条数据时，弹窗选择会员
            else if (dtoVipInfoList.Count > 1)
            {
                // In this phase the auto-pick needs both the parameter set to "1" and exactly one
                // Normal row. With the parameter off, the selection dialog opens even when only
                // one row is Normal.
                var tempMemeberMode = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag, "1");
                if (tempMemeberMode != null && tempMemeberMode.value == "1")
                {
                    var canSelect = dtoVipInfoList.Where(c => c.cardstatus == (int)MemberStatus.Normal);
                    if (canSelect.Count() == 1)
                    {
                        Member = canSelect.First();
                    }
                    else
                    {
                        MemberSelectView selectView = new MemberSelectView(dtoVipInfoList, code);
                        if (OwnerWindow != null)
                            selectView.Owner = OwnerWindow;
                        else
                            selectView.Owner = this.OwnerWindow;

                        if (selectView.ShowDialog() == false)
                        {
                            return -1;
                        }

                        MemberSelectViewModel viewModel = (MemberSelectViewModel)selectView.DataContext;
                        // A confirmed dialog with no CurrentMember leaves Member unchanged, yet
                        // the method still returns 1.
                        if (viewModel.CurrentMember != null)
                        {
                            Member = viewModel.CurrentMember;
                        }
                    }
                }
                else
                {
                    MemberSelectView selectView = new MemberSelectView(dtoVipInfoList, code);
                    if (OwnerWindow != null)
                        selectView.Owner = OwnerWindow;
                    else
                        selectView.Owner = this.OwnerWindow;

                    if (selectView.ShowDialog() == false)
                    {
                        return -1;
                    }

                    MemberSelectViewModel viewModel = (MemberSelectViewModel)selectView.DataContext;
                    if (viewModel.CurrentMember != null)
                    {
                        Member = viewModel.CurrentMember;
                    }
                }
            }
            else
            {
                //1、若查询会员有且只有一个时，默认执行双击方法处理
                Member = dtoVipInfoList[0];
            }

            // Every assignment to Member above also updates NotMemberFlag and TJRText through the
            // setter.
            return 1;
        }
        #endregion

        #region 保存会员信息

        /// <summary>
        /// 保存会员
        /// </summary>
        public void ActionSaveCommand()
        {
            // Steps run in this order: online check, routing to card opening when no saved member
            // is loaded, expiry, permission, field checks, then the update. A blank vipid means
            // nothing has been saved yet, so ActionIssueCommand handles that case.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                ActionIssueCommand();
                return;
            }

            if (Member.validflag == 1 && Member.validdate != null && Member.validdate != DateTime.MinValue && CommBusiness.GetNow() > Member.validdate)
            {
                CMessageBox.Show(Constants.MemberValidWarning);
                return;
            }

            // When OnlyCheckPermission fails, UserAuth opens a dialog for that permission. Only an
            // explicit false result stops the action, and the same pattern guards the other
            // handlers and tab loaders.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipInfoEdit))
            {
            UserAuth m = new UserAuth(EnumPermission.vipInfoEdit);
               if( m.ShowDialog() == false)
                {
                    return;
                }
            }

            if (CheckMemberPreSave() < 0)
            {
                return;
            }

            // The live Member object is sent, so any edits the view has bound into it are what
            // gets saved. The re-search afterwards replaces it with a freshly loaded copy.
            BusinessResult br = apiMemberBusiness.Update(Member);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.SaveSuccessfully, "会员保存");
            InputCode = Member.vipno;
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 保存会员前检查
        /// </summary>
        /// <returns></returns>
        private int CheckMemberPreSave(t_vip_infoDto vipInfoObj = null)
        {
            // Returns -1 at the first failing rule, checked in order: typeid present, typeid known
            // to QueryVipType, name present, mobile present. Whitespace-only counts as missing.
            // Without an argument it validates Member, which must not be null.
            t_vip_infoDto tempVipInfo = vipInfoObj ?? Member;

            if (string.IsNullOrWhiteSpace(tempVipInfo.typeid))
            {
                CMessageBox.Show(Constants.MemberTypeSelectWarning);
                return -1;
            }

            var a = memberBusiness.QueryVipType(tempVipInfo.typeid);
            if (a == null)
            {
                CMessageBox.Show(Constants.MemberTypeInvalidWarning);
                return -1;
            }

            if (string.IsNullOrWhiteSpace(tempVipInfo.name))
            {
                CMessageBox.Show(Constants.MemberNameInvalidWarning);
                return -1;
            }

            if (string.IsNullOrWhiteSpace(tempVipInfo.mobile))
            {
                CMessageBox.Show(Constants.MemberMobileInvalidWarning);
                return -1;
            }

            return 1;
        }
        #endregion

        #region 新开会员

        /// <summary>
        /// 新开会员
        /// </summary>
        public void ActionIssueCommand()
        {
            // Permission comes first here, before the online check and the store's add flag.
            // GetVipAddFlag must return 1.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipOpen))
            {
                 UserAuth m = new UserAuth(EnumPermission.vipOpen);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }

            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            if (CommBusiness.GetVipAddFlag() != 1)
            {
                CMessageBox.Show(Constants.StoreAddVipFlagWarning);
                return;
            }

            // Passing null makes the dialog start with no member. The search path instead hands it
            // a member prefilled with the typed code.
            VelmeVel.View.MemberManageFolder.MamberOpenCardView view = new VelmeVel.View.MemberManageFolder.MamberOpenCardView(null)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MamberOpenCardViewModel vm = (MamberOpenCardViewModel)view.DataContext;
                // The new member replaces Member, but QueryMemberEndInit is not run, so
                // orgMemberInfo and the header image are not refreshed.
                Member = vm.Member;
            }
        }

        #endregion

        #region 会员储值

        /// <summary>
        /// 会员储值
        /// </summary>
        public void ActionRechargeCommand()
        {
            // The member must be Normal and not expired. After a confirmed recharge the member is
            // reloaded by vipno, so the balance shown comes from the lookup rather than from the
            // dialog.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipAddMoney))
            {
                UserAuth m = new UserAuth(EnumPermission.vipAddMoney);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            // CheckMember also fills typename and bname, so the dialog receives a member with its
            // display names set.
            if (CheckMember() < 0)
            {
                return;
            }

            Window view = new MemberRechargeView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                InputCode = Member.vipno;
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 检查会员是否可用
        /// </summary>
        /// <returns></returns>
        private int CheckMember()
        {
            // Returns -1 for an expired dated card, using the same test as the other handlers.
            // Otherwise it fills typename and bname before returning 1.
            if (Member.validflag == 1 && Member.validdate != null && Member.validdate != DateTime.MinValue && CommBusiness.GetNow() > Member.validdate)
            {
                CMessageBox.Show(Constants.MemberValidWarning);
                return -1;
            }

            SetMemberTypeName();

            return 1;
        }

        /// <summary>
        /// 设置会员类型名称
        /// </summary>
        private void SetMemberTypeName()
        {
            // A non-empty type list requires Member to be non-null. A typeid with no match leaves
            // typename as it was, and bname is refreshed either way.
            if (dbMemberTypeList.Count() > 0)
            {
                var tmpModel = dbMemberTypeList.FirstOrDefault(c => c.typeid == Member.typeid);
                if (tmpModel != null)
                {
                    Member.typename = tmpModel.name;
                }
            }
            SetMemberBName();
        }

        /// <summary>
        /// 设置会员开卡门店名称
        /// </summary>
        private void SetMemberBName()
        {
            // The store is looked up through GetStoreById. A bsid of 0 or below, or an unknown id,
            // leaves bname unchanged.
            if (Member != null && Member.bsid > 0)
            {
                sys_store model = storeBusiness.GetStoreById(Member.bsid.ToString());
                if (model != null)
                {
                    Member.bname = model.name;
                }
            }
        }
        #endregion

        #region 会员积分兑换

        /// <summary>
        /// 会员积分兑换
        /// </summary>
        public void ActionPointExchangeCommand()
        {
            // Point exchange is refused for Deny status only, and expiry is not checked. After a
            // confirmed exchange the member is reloaded by vipno.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.pointExchange))
            {
                UserAuth m = new UserAuth(EnumPermission.pointExchange);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus == (int)MemberStatus.Deny)
            {
                CMessageBox.Show(Constants.MemberHasNotIssued);
                return;
            }

            Window view = new MemberPointExchangeView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                InputCode = Member.vipno;
                ActionSearchQueryCommand();
            }
        }
        #endregion

        #region 修改会员状态

        /// <summary>
        /// 停用会员
        /// </summary>
        public void ActionMemberStopCommand()
        {
            // Stopping is refused when the card is already Deny. SetMemberTypeName runs before the
            // prompt, so the member shown during confirmation carries current names.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipStopUse))
            {
                UserAuth m = new UserAuth(EnumPermission.vipStopUse);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus == (int)MemberStatus.Deny)
            {
                CMessageBox.Show(Constants.MemberHasNotIssued);
                return;
            }

            SetMemberTypeName();

            if (CMessageBox.Show("确认会员[" + Member.vipno + "]停用", "会员停用", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            // UpdateCardStatus returns the updated member in Data, which replaces Member.
            // SetMemberTypeName then fills the names on that new object.
            BusinessResult br = apiMemberBusiness.UpdateCardStatus(Member, (int)MemberStatus.Deny);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, "会员停用");
            Member = (t_vip_infoDto)br.Data;
            SetMemberTypeName();
        }

        /// <summary>
        /// 启用会员
        /// </summary>
        public void ActionMemberContinueCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipStopUse))
            {
                UserAuth m = new UserAuth(EnumPermission.vipStopUse);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }

            SetMemberTypeName();

            // Every status except Normal can be set back to Normal here, including Loss and Remove
            // records that were found by the search.
            if (Member.cardstatus == (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberHasIssued);
                return;
            }

            if (CMessageBox.Show("确认会员[" + Member.vipno + "]启用", "会员启用", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult br = apiMemberBusiness.UpdateCardStatus(Member, (int)MemberStatus.Normal);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, "会员启用");
            Member = (t_vip_infoDto)br.Data;
            SetMemberTypeName();
        }

        /// <summary>
        /// 作废会员
        /// </summary>
        public void ActionMemberVoidCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipNull))
            {
                UserAuth m = new UserAuth(EnumPermission.vipNull);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // Voiding is refused when the card is already Remove. An expired card is refused
            // through CheckMember.
            if (Member.cardstatus == (int)MemberStatus.Remove)
            {
                CMessageBox.Show(Constants.MemberHasVoided);
                return;
            }

            if (CheckMember() < 0)
            {
                return;
            }

            if (CMessageBox.Show("确认会员[" + Member.vipno + "]作废", "会员作废", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult br = apiMemberBusiness.UpdateCardStatus(Member, (int)MemberStatus.Remove);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, "会员作废");
            // After voiding, Member is cleared, which sets NotMemberFlag to 1.
            Member = null;
        }

        /// <summary>
        /// 会员挂失
        /// </summary>
        public void ActionMemberLostCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipLose))
            {
                UserAuth m = new UserAuth(EnumPermission.vipLose);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // Already-lost cards are refused, and expired cards are refused through CheckMember.
            if (Member.cardstatus == (int)MemberStatus.Loss)
            {
                CMessageBox.Show(Constants.MemberHasLosted);
                return;
            }

            if (CheckMember() < 0)
            {
                return;
            }

            if (CMessageBox.Show("确认会员[" + Member.vipno + "]挂失", "会员挂失", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult br = apiMemberBusiness.UpdateCardStatus(Member, (int)MemberStatus.Loss);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, "会员挂失");
            Member = (t_vip_infoDto)br.Data;
            SetMemberTypeName();
        }

        /// <summary>
        /// 会员补卡
        /// </summary>
        public void ActionMemberSuppleCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipSupply))
            {
                UserAuth m = new UserAuth(EnumPermission.vipSupply);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // A replacement card requires Loss status. The dialog gets the live Member with true
            // as its second argument, and its member replaces Member on confirmation.
            if (Member.cardstatus != (int)MemberStatus.Loss)
            {
                CMessageBox.Show(Constants.MemberSuppleNeedLostFirst);
                return;
            }

            VelmeVel.View.MemberManageFolder.MamberChangeCard view = new VelmeVel.View.MemberManageFolder.MamberChangeCard(Member, true)
            {
                Owner = OwnerWindow
            };

            bool? result = view.ShowDialog();
            if (result == true)
            {
                MamberChangeCardViewModel vm = (MamberChangeCardViewModel)view.DataContext;
                Member = vm.Member;
                SetMemberTypeName();
            }
        }

        #endregion

        #region 会员编辑

        /// <summary>
        /// 会员密码变更
        /// </summary>
        public void ActionMemberChangePwdCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipPwd))
            {
                UserAuth m = new UserAuth(EnumPermission.vipPwd);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // Password changes need Normal status. The dialog's member replaces Member afterwards.
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            MemberUpdatePwdView view = new MemberUpdatePwdView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberUpdatePwdViewModel m = (MemberUpdatePwdViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();
            }
        }

        /// <summary>
        /// 会员卡续期
        /// </summary>
        public void ActionMemberRenewalsCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipDate))
            {
                UserAuth m = new UserAuth(EnumPermission.vipDate);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // A validflag other than 1 means the card has no end date, so the user is asked before
            // extending it. The status check comes after the prompt, so a non-Normal member is
            // refused only once the question has been answered.
            if (Member.validflag != 1)
            {
                if (CMessageBox.Show("当前会员永久有效，是否继续续期", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }

            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            MemberReNewDateView view = new MemberReNewDateView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberReNewDateViewModel m = (MemberReNewDateViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();

            }
        }

        /// <summary>
        /// 会员充值记名卡保证金
        /// </summary>
        public void ActionMemberRePaymentCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipMarginSave))
            {
                UserAuth m = new UserAuth(EnumPermission.vipMarginSave);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            // Deposit top-up needs Normal status and an unexpired card. CheckMember also fills the
            // names before the dialog opens.
            if (CheckMember() < 0)
            {
                return;
            }
            MemberWrittenRePaymentView view = new MemberWrittenRePaymentView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberWrittenRePaymentViewModel m = (MemberWrittenRePaymentViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();

            }
        }

        /// <summary>
        /// 会员转账
        /// </summary>
        public void ActionMemberTransferAccountCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipTransfer))
            {
                UserAuth m = new UserAuth(EnumPermission.vipTransfer);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }
            // Transfer follows the same Normal and expiry rules as the deposit top-up.
            if (CheckMember() < 0)
            {
                return;
            }
            MemberTransferView view = new MemberTransferView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberTransferViewModel m = (MemberTransferViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();
            }
        }

        /// <summary>
        /// 会员次卡充值
        /// </summary>
        public void ActionMemberAddPointCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipAddPoint))
            {
                UserAuth m = new UserAuth(EnumPermission.vipAddPoint);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            // Adding counted uses follows the same Normal and expiry rules.
            if (CheckMember() < 0)
            {
                return;
            }

            MemberAddPointView view = new MemberAddPointView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberAddPointViewModel m = (MemberAddPointViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();
            }
        }

        /// <summary>
        /// 会员余额调整
        /// </summary>
        public void ActionMemberAdjustNowMoneyCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipMoney))
            {
                UserAuth m = new UserAuth(EnumPermission.vipMoney);
                if (m.ShowDialog() == false)
                {
                    return;
                }
            }
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // Balance adjustment needs Normal status but does not run the expiry check.
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            MemberUpdateNowMoneyView view = new MemberUpdateNowMoneyView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                MemberUpdateNowMoneyViewModel m = (MemberUpdateNowMoneyViewModel)view.DataContext;
                Member = m.Member;
                SetMemberTypeName();
            }
        }
        /// <summary>
        /// Needs a loaded member in Normal status. After a confirmed return, the member is cleared
        /// from the screen.
        /// </summary>
        private void ActionMemberReturnCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }


            Window view = new MemberReturnView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                Member = null;
            }
        }
        #endregion

        #region 持卡信息
        /// <summary>
        /// Commands for the held-cards tab. Each handler needs a loaded member and reloads the card
        /// list after its dialog is confirmed.
        /// </summary>
        public ICommand CardNumAddCommand
        {
            get { return new RelayCommand(new Action(ActionCardNumAddCommand)); }
        }
        public ICommand CardNumRefundCommand
        {
            get { return new RelayCommand(new Action(ActionCardNumRefundCommand)); }
        }
        public ICommand CardNumDelayCommand
        {
            get { return new RelayCommand(new Action(ActionCardNumDelayCommand)); }
        }
        public ICommand CardNumSaleCommand
        {
            get { return new RelayCommand(new Action(ActionCardNumSaleCommand)); }
        }
        public ObservableCollection<MemberCardNumDto> CardNumList
        {
            get { return m_CardNumList; }
            set
            {
                m_CardNumList = value;
                RaisePropertyChanged<ObservableCollection<MemberCardNumDto>>(() => CardNumList);
            }
        }
        private ObservableCollection<MemberCardNumDto> m_CardNumList = new ObservableCollection<MemberCardNumDto>();
        /// <summary>
        /// Runs when the held-cards tab is selected and after each card dialog, repeating the
        /// permission check every time. With no member the list is emptied, and a failed query
        /// keeps the old rows without a message.
        /// </summary>
        public void initCardNum()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipCardNumDetail))
            {
                UserAuth m1 = new UserAuth(EnumPermission.vipCardNumDetail);
                if (m1.ShowDialog() == false)
                {
                    return;
                }
            }
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CardNumList.Clear();
                return;
            }

            BusinessResult br = apiMemberBusiness.GetCardNumRefundList(Member, "");
            if (br.Success)
            { 
                List<MemberCardNumDto> lst = (List<MemberCardNumDto>)br.Data;
                CardNumList = lst.ToObservableCollection<MemberCardNumDto>();
            }

        }
        public void ActionCardNumAddCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            Window view = new MemberCardNumAddView(Member)
            {
                Owner = OwnerWindow
            };

            // After adding counts, the card list is reloaded and then the whole member is searched
            // again by vipno.
            if ((bool)view.ShowDialog())
            {
                initCardNum();
                InputCode = Member.vipno;
                ActionSearchQueryCommand();
            }
        }
        public void ActionCardNumRefundCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            Window view = new MemberCardReturnView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                initCardNum();
            }
        }
        public void ActionCardNumDelayCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            Window view = new MemberCardNumDelayView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                initCardNum();
            }
        }
        public void ActionCardNumSaleCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            Window view = new MemberCardNumSalesView(Member)
            {
                Owner = OwnerWindow
            };

            if ((bool)view.ShowDialog())
            {
                var sales = (MemberCardNumSalesViewModel)view.DataContext;
                // Only rows with a count above 0 become request items, each a dictionary with
                // typeid, projectid, cardnum, validdate and cardno. For example, rows with counts
                // 3 and 0 yield one item with cardnum 3.
                var prms = sales.ConsumptionsList.Where(i => i.count > 0).Select(i => new Dictionary<object, object>
                {
                    { "typeid", i.typeid }, { "projectid", i.projectid }, { "cardnum", i.count }, { "validdate", i.validdate }, { "cardno", i.cardno },
                }).ToList();
                // The sale is posted here after the dialog closes, with a new bill number from
                // GetMemberBillNo and the dialog's remark. A failure shows the message and skips
                // the reload.
                var result = apiMemberBusiness.CardNumSales(Member, prms, sales.Remark, memberBusiness.GetMemberBillNo(), "1");
                if (!result.Success)
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                initCardNum();
            }
        }
        #endregion

        #region 加载消费明细
        /// <summary>
        /// 消费明细 查询条件
        /// </summary>
        public queryConditionDto queryCondNowMoney
        {
            get { return m_queryCondNowMoney; }
            set
            {
                m_queryCondNowMoney = value;
                RaisePropertyChanged<queryConditionDto>(() => queryCondNowMoney);
            }
        }
        /// <summary>
        /// Stays null until initQueryNowMoney runs, which treats null as the first visit to the
        /// consumption tab.
        /// </summary>
        private queryConditionDto m_queryCondNowMoney;
        /// <summary>
        /// 消费明细 数据列表
        /// </summary>
        public ObservableCollection<queryNowMoneysDto> NowMoneyList
        {
            get { return m_NowMoneyList; }
            set
            {
                m_NowMoneyList = value;
                RaisePropertyChanged<ObservableCollection<queryNowMoneysDto>>(() => NowMoneyList);
            }
        }
        private ObservableCollection<queryNowMoneysDto> m_NowMoneyList = new ObservableCollection<queryNowMoneysDto>();
        /// <summary>
        /// 汇总数据
        /// </summary>
        public queryNowMoneysDto SumDataNowMoney
        {
            get { return m_SumDataNowMoney; }
            set
            {
                m_SumDataNowMoney = value;
                RaisePropertyChanged<queryNowMoneysDto>(() => SumDataNowMoney);
            }
        }
        private queryNowMoneysDto m_SumDataNowMoney = new queryNowMoneysDto();

        /// <summary>
        /// 门店集合
        /// </summary>
        public ObservableCollection<object> StoreList
        {
            get { return m_StoreList; }
            set
            {
                m_StoreList = value;
                RaisePropertyChanged("StoreList");
            }
        }
        private ObservableCollection<object> m_StoreList = new ObservableCollection<object>();
        private List<sys_store> dbStoreList;

        /// <summary>
        /// 操作类型集合
        /// </summary>
        public ObservableCollection<object> OperTypeList
        {
            get { return m_OperTypeList; }
            set
            {
                m_OperTypeList = value;
                RaisePropertyChanged("OperTypeList");
            }
        }
        private ObservableCollection<object> m_OperTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 记录総数
        /// </summary>
        public int rowsCountNowMoney
        {
            get
            {
                return m_rowsCountNowMoney;
            }
            set
            {
                m_rowsCountNowMoney = value;

                RaisePropertyChanged(() => rowsCountNowMoney);
            }
        }
        private int m_rowsCountNowMoney;
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchNowMoneyListCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionSearchNowMoneyListCommand));
            }
        }

        /// <summary>
        /// 重打小票
        /// </summary>
        public ICommand ReprintTheReceiptCommand
        {
            get { return new RelayCommand<Object>(ActionReprintTheReceiptCommand); }
        }

        /// <summary>
        /// 会员类型变更命令
        /// </summary>
        public ICommand MemberTypeSelectionChangedCommand
        {
            get { return new RelayCommand<Object>(memberTypeSelectionChangedCommand); }
        }

        #region
        /// <summary>
        /// 初始化 数据
        /// </summary>
        private void initQueryNowMoney()
        {
            // On the first visit the range covers today from 00:00:00 to 23:59:59 (Today plus one
            // day minus one second) and the store is the current SID. The operation types are
            // loaded and PageSize is set to 10. Later visits keep the user's filter.
            if (queryCondNowMoney == null)
            {
                queryCondNowMoney = new queryConditionDto();
                queryCondNowMoney.startTime = DateTime.Today;
                queryCondNowMoney.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
                queryCondNowMoney.sid = CommBusiness.GetSID();

                List<object> lst = memberBusiness.GetNowMoneyOperTypeList();
                OperTypeList = lst.ToObservableCollection<object>();

                PageSize = GetPageSize();
                RowCount = rowsCountNowMoney;
            }
            // With no member loaded, the tab opens empty without a message. The search command
            // itself would show a prompt.
            if (Member != null && !string.IsNullOrWhiteSpace(Member.vipid))
            {
                ActionSearchNowMoneyListCommand();
            }
        }

        /// <summary>
        /// 查询消费 明细
        /// </summary> 
        private void ActionSearchNowMoneyListCommand()
        {
            // Goes through ActionFirstPageCommand, so it pages whichever tab TabSelectedIndex
            // names.
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            ActionFirstPageCommand();
        }

        /// <summary>
        /// 查询消费 明细
        /// </summary>
        private void ShowPageNowMoney()
        {
            // The permission check repeats on every page turn. A cancelled authorization leaves
            // the current rows.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipExpenseDetail))
            {
                UserAuth m1 = new UserAuth(EnumPermission.vipExpenseDetail);
                if (m1.ShowDialog() == false)
                {
                    return;
                }
            }
            BusinessResult br = apiMemberBusiness.QueryNowMoneyList(Member, queryCondNowMoney, CurrentPage, PageSize);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }
            // ArrayData is read by position: the total row count at index 0, the summary row at 1
            // and the page rows at 2.
            if (br.ArrayData == null)
            {
                return;
            }
            // Totals and page count are recomputed only for page 1, and later pages reuse them.
            // PageCount is the ceiling of RowCount over PageSize, so 23 rows at 10 per page give 2
            // plus 1, which is 3. PageSize must be above 0 here.
            if (CurrentPage == 1)
            {
                rowsCountNowMoney = 0;
                if (br.ArrayData[0] != null)
                {
                    rowsCountNowMoney = Convert.ToInt32(br.ArrayData[0]);
                }
                SumDataNowMoney = new queryNowMoneysDto();
                if (br.ArrayData[1] != null)
                {
                    SumDataNowMoney = (queryNowMoneysDto)br.ArrayData[1];
                }

                RowCount = rowsCountNowMoney;
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }

            // The old collection is emptied first, so a missing page leaves the grid blank. A
            // present page replaces the collection with a new instance.
            NowMoneyList.Clear();
            if (br.ArrayData[2] != null)
            {
                NowMoneyList = ((List<queryNowMoneysDto>)br.ArrayData[2]).ToObservableCollection<queryNowMoneysDto>();
            }

            // Store names come from dbStoreList for rows with a positive sid. Other rows keep the
            // bname they arrived with.
            foreach (var model in NowMoneyList)
            {
                if (model.sid > 0)
                {
                    sys_store storeM = dbStoreList.FirstOrDefault(c => c.id == model.sid);
                    if (storeM != null)
                    {
                        model.bname = storeM.name;
                    }
                }
            }
        }

        /// <summary>
        /// 重打小票
        /// </summary>
        public void ActionReprintTheReceiptCommand(Object obj)
        {
            // Only rows whose opertype equals "1" are reprinted, as one copy flagged as a reprint.
            // It prints the current Member with the row's payment name, amounts, bill number and
            // jscardname. Other rows and null arguments do nothing.
            queryNowMoneysDto model = obj as queryNowMoneysDto;
            if (model != null)
            {
                if (!string.IsNullOrWhiteSpace(model.opertype) && model.opertype.Equals("1"))
                {
                    PrnSendModelDto prnSendModel = new PrnSendModelDto();
                    prnSendModel.PrnTicketNums = 1;
                    prnSendModel.TicketRePrint = true;
                    prnModelBusiness.PrnRechargeVipMeberTickInfo(
                        Member, model.payname, model.addmoney, model.givemoney, model.billno, model.jscardname,
                        CommBusiness.sysPrnParam, prnSendModel);
                }
            }
        }
        #endregion
        #endregion

        #region 加载积分明细
        public queryConditionDto queryCondNowPoint
        {
            get { return m_queryCondNowPoint; }
            set
            {
                m_queryCondNowPoint = value;
                RaisePropertyChanged<queryConditionDto>(() => queryCondNowPoint);
            }
        }
        /// <summary>
        /// Null until the first visit to the point tab runs initQueryNowPoint.
        /// </summary>
        private queryConditionDto m_queryCondNowPoint;
        /// <summary>
        /// 积分明细 数据列表
        /// </summary>
        public ObservableCollection<queryNowPointsDto> NowPointList
        {
            get { return m_NowPointList; }
            set
            {
                m_NowPointList = value;
                RaisePropertyChanged<ObservableCollection<queryNowPointsDto>>(() => NowPointList);
            }
        }
        private ObservableCollection<queryNowPointsDto> m_NowPointList = new ObservableCollection<queryNowPointsDto>();

        /// <summary>
        /// 操作类型集合
        /// </summary>
        public ObservableCollection<object> NowPointOperTypeList
        {
            get { return m_NowPointOperTypeList; }
            set
            {
                m_NowPointOperTypeList = value;
                RaisePropertyChanged("NowPointOperTypeList");
            }
        }
        private ObservableCollection<object> m_NowPointOperTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 汇总数据
        /// </summary>
        public queryNowPointsDto SumDataNowPoint
        {
            get { return m_SumDataNowPoint; }
            set
            {
                m_SumDataNowPoint = value;
                RaisePropertyChanged<queryNowPointsDto>(() => SumDataNowPoint);
            }
        }
        private queryNowPointsDto m_SumDataNowPoint = new queryNowPointsDto();
        /// <summary>
        /// 记录総数
        /// </summary>
        public int rowsCountNowPoint
        {
            get
            {
                return m_rowsCountNowPoint;
            }
            set
            {
                m_rowsCountNowPoint = value;

                RaisePropertyChanged(() => rowsCountNowPoint);
            }
        }
        private int m_rowsCountNowPoint;
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchNowPointListCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionSearchNowPointListCommand));
            }
        }
        #region
        /// <summary>
        /// 初始化 积分明细 数据
        /// </summary>
        private void initQueryNowPoint()
        {
            // Unlike the consumption tab, the point tab checks permission when the tab is
            // initialized rather than on each page turn.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.vipPointDetail))
            {
                UserAuth m1 = new UserAuth(EnumPermission.vipPointDetail);
                if (m1.ShowDialog() == false)
                {
                    return;
                }
            }
            // The first visit sets the same today-only range, current SID, operation-type list and
            // page size of 10 as the consumption tab.
            if (queryCondNowPoint == null)
            {
                queryCondNowPoint = new queryConditionDto();
                queryCondNowPoint.startTime = DateTime.Today;
                queryCondNowPoint.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
                queryCondNowPoint.sid = CommBusiness.GetSID();

                List<object> lst = memberBusiness.GetNowPointOperTypeList();
                NowPointOperTypeList = lst.ToObservableCollection<object>();

                PageSize = GetPageSize();
                RowCount = rowsCountNowPoint;
            }
            if (Member != null && !string.IsNullOrWhiteSpace(Member.vipid))
            {
                ActionSearchNowPointListCommand();
            }
        }
        /// <summary>
        /// 查询积分 明细
        /// </summary> 
        private void ActionSearchNowPointListCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            ActionFirstPageCommand();
        }

        /// <summary>
        /// 查询积分 明细
        /// </summary>
        private void ShowPageNowPoint()
        {
            // Uses the same ArrayData layout, page-1-only totals and ceiling page count as
            // ShowPageNowMoney, and fills store names the same way.
            BusinessResult br = apiMemberBusiness.QueryNowPointList(Member, queryCondNowPoint, CurrentPage, PageSize);
            if (!br.Success)
            {
                CMessageBox.Show(br.Message);
                return;
            }
            if (br.ArrayData == null)
            {
                return;
            }
            if (CurrentPage == 1)
            {
                rowsCountNowPoint = 0;
                if (br.ArrayData[0] != null)
                {
                    rowsCountNowPoint = Convert.ToInt32(br.ArrayData[0]);
                }
                SumDataNowPoint = new queryNowPointsDto();
                if (br.ArrayData[1] != null)
                {
                    SumDataNowPoint = (queryNowPointsDto)br.ArrayData[1];
                }

                RowCount = rowsCountNowPoint;
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }

            NowPointList.Clear();
            if (br.ArrayData[2] != null)
            {
                NowPointList = ((List<queryNowPointsDto>)br.ArrayData[2]).ToObservableCollection<queryNowPointsDto>();
            }

            foreach (var model in NowPointList)
            {
                if (model.sid > 0)
                {
                    sys_store storeM = dbStoreList.FirstOrDefault(c => c.id == model.sid);
                    if (storeM != null)
                    {
                        model.bname = storeM.name;
                    }
                }
            }
        }

        #endregion
        #endregion

        #region 加载礼券 礼品信息
        /// <summary>
        /// 初始化 礼券/礼品 数据
        /// </summary>
        private void initCoupons()
        {
            // Each visit to the coupon tab resets to page 1 with a page size of 10 and queries at
            // once. Without a member, this shows the prompt to search for a member first.
            CurrentPage = 1;
            PageSize = GetPageSize();
            ActionFirstPageCommand();
        }

        #region 券相关
        /// <summary>
        /// 券信息
        /// </summary>
        public ObservableCollection<VipMemberCouponsDto> VipMemberCouponsList
        {
            get { return m_VipMemberCouponsList; }
            set
            {
                m_VipMemberCouponsList = value;
                RaisePropertyChanged<ObservableCollection<VipMemberCouponsDto>>(() => VipMemberCouponsList);
            }
        }
        /// <summary>
        /// Null until the first successful coupon query.
        /// </summary>
        private ObservableCollection<VipMemberCouponsDto> m_VipMemberCouponsList;

        /// <summary>
        /// 券类型
        /// </summary>
        public Dictionary<string, string> CouponTypeList
        {
            // Built anew on each read. The "" key stands for no filter and is passed through as
            // the type.
            get { return new Dictionary<string, string>() { { "", "全部类型" }, { "1", "商家发券" }, { "2", "商城领券" }, { "4", "积分兑换礼券" } }; }
        }
        /// <summary>
        /// 券状态
        /// </summary>
        public Dictionary<string, string> CouponstateList
        {
            get { return new Dictionary<string, string>() { { "", "全部状态" }, { "0", "未使用" }, { "1", "已使用" }, { "2", "未领取" }, { "3", "已失效" }, { "-1", "作废" } }; }
        }
        /// <summary>
        /// The first coupon query filters by state "0", which CouponstateList labels as unused.
        /// </summary>
        private string m_SelelctCouponstate = "0";
        /// <summary>
        /// 当前选择的卡券状态
        /// </summary>
        public string SelelctCouponstate
        {
            get
            {
                return m_SelelctCouponstate;
            }
            set
            {
                m_SelelctCouponstate = value;

                RaisePropertyChanged(() => SelelctCouponstate);
            }
        }
        private string m_SelelctCouponType = "";
        /// <summary>
        /// 当前选择的卡券类型
        /// </summary>
        public string SelelctCouponType
        {
            get
            {
                return m_SelelctCouponType;
            }
            set
            {
                m_SelelctCouponType = value;

                RaisePropertyChanged(() => SelelctCouponType);
            }
        }
        #endregion
        #region 礼品相关
        /// <summary>
        /// 礼品信息
        /// </summary>
        public ObservableCollection<VipMemberGiftDto> VipMemberGiftList
        {
            get { return m_VipMemberGiftList; }
            set
            {
                m_VipMemberGiftList = value;
                RaisePropertyChanged<ObservableCollection<VipMemberGiftDto>>(() => VipMemberGiftList);
            }
        }
        private ObservableCollection<VipMemberGiftDto> m_VipMemberGiftList;

        /// <summary>
        /// 礼品来源
        /// </summary>
        public Dictionary<string, string> GiftStateList
        {
            // Built anew on each read, with "" meaning no filter on the gift source.
            get
            {
                return new Dictionary<string, string>() { { "", "全部状态" }, { "4", "兑换项目" }, { "5", "兑换商品" }, { "7", "兑换次卡" }, { "8", "充值有礼" } };
            }
        }
        /// <summary>
        /// 礼品状态
        /// </summary>
        public Dictionary<string, string> GiftSendFlagList
        {
            get
            {
                return new Dictionary<string, string>() { { "", "全部状态" }, { "1", "未使用" }, { "2", "已使用" }, { "3", "已失效" } };
            }
        }

        private string m_SelectOperType = "";
        /// <summary>
        /// 当前查询的礼品来源
        /// </summary>
        public string SelectOperType
        {
            get
            {
                return m_SelectOperType;
            }
            set
            {
                m_SelectOperType = value;

                RaisePropertyChanged(() => SelectOperType);
            }
        }
        private string m_SelectSendflag = "";
        /// <summary>
        /// 当前查询的礼品状态
        /// </summary>
        public string SelectSendflag
        {
            get
            {
                return m_SelectSendflag;
            }
            set
            {
                m_SelectSendflag = value;

                RaisePropertyChanged(() => SelectSendflag);
            }
        }
        /// <summary>
        /// 次卡是否可见
        /// </summary>
        public Visibility SubcardVisibitity
        {
            get
            {
                return m_SubcardVisibitity;
            }
            set
            {
                m_SubcardVisibitity = value;

                RaisePropertyChanged(() => SubcardVisibitity);
            }
        }
        /// <summary>
        /// Defaults to Visibility.Visible, and within this class only the constructor assigns it.
        /// </summary>
        private Visibility m_SubcardVisibitity;
        #endregion
        #region 分页相关子控件
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchCouponsCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionSearchCouponsCommand));
            }
        }
        /// <summary>
        /// 记录総数
        /// </summary>
        public int RowCount
        {
            get
            {
                return m_RowCount;
            }
            set
            {
                m_RowCount = value;

                RaisePropertyChanged(() => RowCount);
            }
        }
        /// <summary>
        /// RowCount, CurrentPage, PageCount and PageSize are shared by the consumption, point and
        /// coupon lists. Each tab's loader or first-page command resets them when that tab is
        /// shown.
        /// </summary>
        private int m_RowCount;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return m_CurrentPage;
            }
            set
            {
                m_CurrentPage = value;

                RaisePropertyChanged(() => CurrentPage);
            }
        }
        private int m_CurrentPage = 1;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                return m_PageCount;
            }
            set
            {
                m_PageCount = value;

                RaisePropertyChanged(() => PageCount);
            }
        }
        private int m_PageCount;
        /// <summary>
        /// 每页显示条数下拉
        /// </summary>
        public int OnePageRows
        {
            get
            {
                return m_OnePageRows;
            }
            set
            {
                m_OnePageRows = value;

                RaisePropertyChanged(() => OnePageRows);
            }
        }
        /// <summary>
        /// Stays 0 until the view sets it. ActionOnePageRowsSelectionChangedCommand falls back to
        /// 10 for 0 or less.
        /// </summary>
        private int m_OnePageRows;
        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int PageSize
        {
            get
            {
                return m_PageSize;
            }
            set
            {
                m_PageSize = value;

                RaisePropertyChanged(() => PageSize);
            }
        }
        private int m_PageSize;

        /// <summary>
        /// 首页
        /// </summary>
        public ICommand FirstPageCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionFirstPageCommand));
            }
        }

        /// <summary>
        /// 前一页
        /// </summary>
        public ICommand PageUpCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPageUpCommand));
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public ICommand PageDownCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPageDownCommand));
            }
        }

        /// <summary>
        /// 尾页
        /// </summary>
        public ICommand EndPageCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionEndPageCommand));
            }
        }

        /// <summary>
        /// 每页显示条数改变
        /// </summary>
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionOnePageRowsSelectionChangedCommand));
            }
        }

        /// <summary>
        /// 查询券
        /// </summary>
        private void ActionSearchCouponsCommand()
        {
            if (Member == null || string.IsNullOrWhiteSpace(Member.vipid))
            {
                CMessageBox.Show("请先查询会员信息");
                return;
            }
            // Sub-tab 0 queries coupons and sub-tab 1 queries gifts, each with its selected
            // filters, while any other index does nothing. A failed query leaves the lists and
            // counts as they were, without a message.
            switch (m_CouponTabSelectedIndex)
            {
                case 0:
                    {
                        BusinessResult b = apiMemberBusiness.GetMemberCouponsList(Member.vipid, SelelctCouponstate, SelelctCouponType, CurrentPage, PageSize);
                        if (b.Success)
                        {
                            VipMemberCouponsList = b.Data as ObservableCollection<VipMemberCouponsDto>;
                            // Data2 carries the total row count, parsed from its string form.
                            // PageCount is its ceiling over PageSize, so 10 rows at 10 per page
                            // give exactly 1.
                            RowCount = Int32.Parse(b.Data2.ToString());
                            PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
                        }
                    }
                    break;
                case 1:
                    {
                        BusinessResult b = apiMemberBusiness.GetMemberGiftList(Member.vipid, SelectOperType, SelectSendflag, CurrentPage, PageSize);
                        if (b.Success)
                        {
                            VipMemberGiftList = b.Data as ObservableCollection<VipMemberGiftDto>;
                            RowCount = Int32.Parse(b.Data2.ToString());
                            PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 默认每页显示条数
        /// </summary>
        private int GetPageSize()
        {
            // The fixed default page size, used by every loader and by the rows selector when no
            // positive size is chosen.
            return 10;
        }

        /// <summary>
        /// 首页命令处理
        /// </summary>
        private void ActionFirstPageCommand()
        {
            // Each paging command ends in ShowPage, which reads TabSelectedIndex, so the buttons
            // act on whichever detail tab is showing.
            CurrentPage = 1;
            ShowPage();
        }

        /// <summary>
        /// 上一页命令处理
        /// </summary>
        private void ActionPageUpCommand()
        {
            // Stops at page 1, just as PageDown stops at PageCount.
            if (CurrentPage > 1)
            {
                CurrentPage--;
                ShowPage();
            }
        }

        /// <summary>
        /// 下一页命令处理
        /// </summary>
        private void ActionPageDownCommand()
        {
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
                ShowPage();
            }
        }

        /// <summary>
        /// 尾页命令处理
        /// </summary>
        private void ActionEndPageCommand()
        {
            // Jumps straight to PageCount as computed by the last page-1 load.
            CurrentPage = PageCount;
            ShowPage();
        }

        /// <summary>
        /// 每页显示条数改变时重新显示第一页数据
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // A positive choice becomes the page size, and otherwise the default of 10 is used.
            // The list restarts at page 1 because PageCount depends on the size.
            if (OnePageRows > 0)
            {
                PageSize = OnePageRows;
            }
            else
            {
                PageSize = GetPageSize();
            }

            ActionFirstPageCommand();
        }
        /// <summary>
        /// Only tabs 2, 3 and 4 are paged. Tab 0 and the held-cards tab 1 fall to the default case
        /// and do nothing.
        /// </summary>
        private void ShowPage()
        {
            switch (TabSelectedIndex)
            {
                case 2:
                    ShowPageNowMoney();
                    break;
                case 3:
                    ShowPageNowPoint();
                    break;
                case 4:
                    ActionSearchCouponsCommand();
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion

        #region 人脸识别
        /// <summary>
        /// 人脸识别会员
        /// </summary>
        private void ActionFaceDetectCommand()
        {
            // FaceService.MemberFaceDetect returns the recognised member or null. Its vipno is
            // then resolved through GetMember with the exact phase on and newMember off, so an
            // unknown face gives no new-card offer.
            t_vip_infoDto detectInfo = FaceService.MemberFaceDetect(null, OwnerWindow);
            if (detectInfo == null)
            {
                return;
            }
            if (GetMember(detectInfo.vipno, false, true) < 0 || Member == null)
            {
                return;
            }
            // When jscardid is set, the member with that id is looked up and its vipno is shown as
            // jscardinfo.
            if (!string.IsNullOrWhiteSpace(Member.jscardid))
            {
                t_vip_info jsCardInfo= memberBusiness.QueryVIP(Member.jscardid);
                if(jsCardInfo!=null)
                {
                    Member.jscardinfo = jsCardInfo.vipno;
                }
            }

            // The face flag is set before QueryMemberEndInit, so the orgMemberInfo snapshot also
            // carries readbyfaceflag 1.
            Member.readbyfaceflag = 1;
            QueryMemberEndInit();
        }

        /// <summary>
        /// 人脸注册命令
        /// </summary>
        private void ActionFaceRegisterCommand()
        {
            // Checks run in order: a saved member, Normal status, FaceService.Check, and a
            // non-blank group id. A duplicate check follows, which is skipped when
            // MemberFaceMultiRegist is "1".
            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show(Constants.SearchMemberFirst);
                return;
            }
            if (Member.cardstatus != (int)MemberStatus.Normal)
            {
                CMessageBox.Show(Constants.MemberStatusInvalid);
                return;
            }

            if (FaceService.Check() < 0)
            {
                return;
            }
            string groupID = FaceService.GetMemberFaceGroupID();

            if (string.IsNullOrWhiteSpace(groupID))
            {
                CMessageBox.Show(Constants.FaceGroupIDEmptyRestart);
                return;
            }

            if (CommBusiness.systemParam.MemberFaceMultiRegist != "1" && FaceService.IsMemberFaceRegisted(groupID, Member.vipid))
            {
                CMessageBox.Show("此会员人脸已登记");
                return;
            }

            MemberFaceRegister view = new MemberFaceRegister(groupID, Member);
            // The dialog result is not read, and Member is not reloaded afterwards.
            view.ShowDialog();
        }

        /// <summary>
        /// 人脸注销命令
        /// </summary>
        private void ActionFaceDeleteCommand()
        {
            // Here the group id is checked before FaceService.Check, the reverse of the
            // registration order, and card status is not checked.
            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show(Constants.SearchMemberFirst);
                return;
            }
            string groupID = FaceService.GetMemberFaceGroupID();
            if (string.IsNullOrWhiteSpace(groupID))
            {
                CMessageBox.Show(Constants.FaceGroupIDEmptyRestart);
                return;
            }
            if (FaceService.Check() < 0)
            {
                return;
            }

            if (CMessageBox.Show("请确认是否删除人脸？", "会员查询", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            { 
                return;
            }

            // UserDelete's reply is read as a JObject with error_code and error_msg. A null reply
            // shows nothing.
            JObject obj = (JObject)FaceService.FaceHelper.UserDelete(groupID, Member.vipid);
            if (obj != null)
            {
                string error_code = obj["error_code"].ToString();
                // On code "0", the header image, Member.imageurl and the stored image URL are all
                // cleared, and the deletion is logged with vipno and vipid. The UpdateImageURl
                // result is not checked.
                if ("0" == error_code)
                {
                    HeaderImgURL = "";

                    Member.imageurl = "";
                    apiMemberBusiness.UpdateImageURl(Member.vipid, Member.vipno, "");

                    CMessageBox.ShowOK(Constants.DeleteSuccessfully);
                    Log4NetService.NotesToFile($"会员[{Member.vipno}({Member.vipid})]，人脸已删除");
                    return;
                }
                // Code "223103" is shown as Constants.FaceNotRegister. Every other code goes
                // through FaceErrorMsg.Convert together with the returned message.
                if ("223103" == error_code)
                {
                    CMessageBox.Show(Constants.FaceNotRegister);
                    return;
                }
                string error_msg = obj["error_msg"].ToString();
                CMessageBox.Show(FaceErrorMsg.Convert(error_code, error_msg));
            }
        }

        /// <summary>
        /// 上传头像
        /// </summary>
        private void ActionUpLoadImageCommand()
        {
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            if (Member == null || Member.id == 0)
            {
                CMessageBox.Show(Constants.SearchMemberFirst);
                return;
            }

            // A Windows Forms dialog that accepts one jpg, jpeg or png file. Any result other than
            // OK stops the upload.
            System.Windows.Forms.OpenFileDialog openFileDilog = new System.Windows.Forms.OpenFileDialog();
            openFileDilog.Multiselect = false; //不允许多选文件
            openFileDilog.Title = "请选择文件夹";//标题
            openFileDilog.Filter = "图像文件(*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png";  //设置要选择的文件的类型    
            if (openFileDilog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            string fileName = openFileDilog.FileName;

            // The object name joins AliyunOSSService.FOLDER, the store SID, GetTimeStamp, "VIP"
            // and the local time as yyyyMMddHHmmss. It always ends in ".jpg", even for a png
            // source.
            string picName = AliyunOSSService.FOLDER + CommBusiness.GetSID().ToString() + CommBusiness.GetTimeStamp() + "VIP" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            // On a successful upload, the name is stored in Member.imageurl and sent through
            // UpdateImageURl. HeaderImgURL is not updated here, so the new photo appears after the
            // next search. A failed upload shows nothing.
            if (AliyunOSSService.UpLoadFileWithMD5(fileName, picName))
            {
                Member.imageurl = picName;
                apiMemberBusiness.UpdateImageURl(Member.vipid, Member.vipno, picName);
            }
        }
        #endregion
    }
}
