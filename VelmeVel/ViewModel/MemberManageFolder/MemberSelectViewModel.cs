/*
 * Lists members so the user can choose one, in two modes. The first constructor shows a search box
 * and fills the list from memberBusiness.GetMemberList; the second takes a ready list and hides
 * the search. The source list is kept in orgList. ShowNormalStatus derives MemberList from orgList
 * by card status, and ShowPage shows MemberList eight rows at a time in BindMemberList. The status
 * filter is read from a stored parameter, and toggling StatusFlag writes it back. OK closes only
 * when a member is current and the optional _checkMember delegate does not return a negative
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComBusinessLayer.WebApiBusiness;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using System.Collections.ObjectModel;
using VelmeVel.CommControls.CMessageBox;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VelmeVel.ViewModelHelper;
using Models.ClientModels;
using VelmeVel.View.MemberManageFolder;
using Models.DBModels;
using System.Windows;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer.WXPayManage;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberSelectViewModel : BaseViewModel
    {
        #region 字段属性

        /// <summary>
        /// Initialized so that MemberList.Count and Take in ShowPage work before any search has
        /// filled the list.
        /// </summary>
        private ObservableCollection<t_vip_infoDto> m_MemberList = new ObservableCollection<t_vip_infoDto>();
        private ObservableCollection<t_vip_infoDto> m_BindMemberList;
        public t_vip_infoDto m_CurrentMember;
        public ObservableCollection<t_vip_infoDto> MemberList
        {
            get
            {
                return m_MemberList;
            }
            set
            {
                m_MemberList = value;
                this.RaisePropertyChanged("MemberList");
            }
        }
        public ObservableCollection<t_vip_infoDto> BindMemberList
        {
            get
            {
                return m_BindMemberList;
            }
            set
            {
                m_BindMemberList = value;
                this.RaisePropertyChanged("BindMemberList");
            }
        }
        public t_vip_infoDto CurrentMember
        {
            get
            {
                return m_CurrentMember;
            }
            set
            {
                m_CurrentMember = value;
                this.RaisePropertyChanged("CurrentMember");
            }
        }
        string m_currentPage;
        public virtual string currentPage
        {
            get { return m_currentPage; }
            set
            {
                m_currentPage = value;
                this.RaisePropertyChanged("currentPage");
            }
        }
        string m_totalPage;
        public virtual string totalPage
        {
            get { return m_totalPage; }
            set
            {
                m_totalPage = value;
                this.RaisePropertyChanged("totalPage");
            }
        }
        private int m_totalRowCount;
        public int totalRowCount
        {
            get { return m_totalRowCount; }
            set
            {
                m_totalRowCount = value;
                this.RaisePropertyChanged("totalRowCount");
            }
        }
        private ObservableCollection<sys_store> m_StoreList = new ObservableCollection<sys_store>();
        public ObservableCollection<sys_store> StoreList
        {
            get
            {
                return m_StoreList;
            }
            set
            {
                m_StoreList = value;
                this.RaisePropertyChanged("StoreList");
            }
        }

        bool m_StatusFlag;
        public bool StatusFlag
        {
            get
            {
                return m_StatusFlag;
            }
            // Every assignment calls ShowNormalStatus with saving enabled. When orgList is still
            // null, as it is when both constructors set this, nothing is filtered or saved.
            set
            {
                m_StatusFlag = value;
                ShowNormalStatus(value == true ? 1 : 0, isShow: true);
                this.RaisePropertyChanged("StatusFlag");
            }
        }

        Visibility m_SearchVisibility;
        public Visibility SearchVisibility
        {
            get
            {
                return m_SearchVisibility;
            }
            set
            {
                m_SearchVisibility = value;
                this.RaisePropertyChanged("SearchVisibility");
            }
        }

        string m_InputCode;
        public string InputCode
        {
            get
            {
                return m_InputCode;
            }
            set
            {
                m_InputCode = value;
                this.RaisePropertyChanged("InputCode");
            }
        }

        string sCondCode = "";

        t_bi_parameter StatusFlagParam;

        /// <summary>
        /// The unfiltered source list. It is null until a search succeeds or the selection
        /// constructor assigns it, and ShowNormalStatus does nothing while it is null.
        /// </summary>
        List<t_vip_infoDto> orgList = null;

        public EnumMemberSelectType enumMemberSelectType;

        /// <summary>
        /// 选择会员时候验证
        /// </summary>
        public MemberSelectCheckHandler _checkMember { set; get; }
        #endregion

        #region Command
        public ICommand PageUpCommand
        {
            get
            {
                return new RelayCommand(ActionPageUpCommand);
            }
        }
        public ICommand PageDownCommand
        {
            get
            {
                return new RelayCommand(ActionPageDownCommand);
            }
        }

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOKCommand);
            }
        }

        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }
        #endregion

        /// <summary>
        /// Supplied by the view and must be assigned before a search returns no members, because
        /// that path invokes it directly.
        /// </summary>
        public Action _focusAction;

        IParamBusiness paramBusiness = new ParamBusiness();

        IStoreBusiness storeBusiness = new StoreBusiness();

        IMemberBusiness memberBusiness = new MemberBusiness();

        /// <summary>
        /// Page size for BindMemberList; ShowPage also uses it to work out the page count.
        /// </summary>
        int Num = 8;

        /// <summary>
        /// 会员查询窗口初始化
        /// </summary>
        /// <param name="checkMember"></param>
        public MemberSelectViewModel(MemberSelectCheckHandler checkMember)
        {
            #region 参数赋值

            WinTitle = "会员查询";
            enumMemberSelectType = EnumMemberSelectType.Search;
            SearchVisibility = Visibility.Visible;
            _checkMember = checkMember;

            // The parameter is read with a default of "1" and stored in StatusFlagParam before
            // StatusFlag is set, because the StatusFlag setter may write that object back.
            StatusFlagParam = paramBusiness.GetParameter(
                            CommBusiness.GetSID(),
                            Constants.MemberSelectStatusFlag,
                            "1");

            StatusFlag = StatusFlagParam.value == "1" ? true : false;
            StoreList = storeBusiness.QueryStoreList().ToObservableCollection();
            // orgList is still null here, so this call leaves MemberList empty; in search mode the
            // list fills only after a query.
            ShowNormalStatus(StatusFlag == true ? 1 : 0);
            #endregion
        }

        /// <summary>
        /// 会员选择窗口初始化
        /// </summary>
        public MemberSelectViewModel(List<t_vip_infoDto> list, string code)
        {
            #region 参数赋值

            WinTitle = "会员选择";
            enumMemberSelectType = EnumMemberSelectType.Search;
            SearchVisibility = Visibility.Collapsed;

            StatusFlagParam = paramBusiness.GetParameter(
                            CommBusiness.GetSID(),
                            Constants.MemberSelectStatusFlag,
                            "1");

            StatusFlag = StatusFlagParam.value == "1" ? true : false;
            // orgList is assigned after StatusFlag, so the setter's save step has already been
            // skipped; the explicit call below filters without saving.
            orgList = list;
            ShowNormalStatus(StatusFlag == true ? 1 : 0);
            totalRowCount = MemberList.Count();
            sCondCode = code;

            // If list was null, ShowNormalStatus skipped its work, and this call still sets
            // currentPage to "1" and totalPage to "0" for the empty MemberList.
            ShowPage(Num, 1);
            StoreList = storeBusiness.QueryStoreList().ToObservableCollection();
            #endregion
        }

        /// <summary>
        /// 会员查询
        /// </summary>
        public void ActionSearchQueryCommand()
        {
            // Only the search-mode window accepts queries; in selection mode the command just
            // returns.
            if (SearchVisibility != Visibility.Visible)
                return;
            string inputNo = InputCode;

            if (string.IsNullOrWhiteSpace(inputNo))
            {
                CMessageBox.Show("请先输入会员信息", CMessageBoxIcon.Warning);
                return;
            }

            // Text from the first '&' onward is dropped, e.g. "10023&abc" becomes "10023". The
            // test is IndexOf > 0, so an '&' in the first position is kept.
            if (inputNo.IndexOf("&") > 0)
            {
                inputNo = inputNo.Substring(0, inputNo.IndexOf("&"));
            }

            BusinessResult rslt = memberBusiness.GetMemberList(inputNo, "1", "200",
                true, false, "", "");

            if (!rslt.Success)
            {
                CMessageBox.Show(rslt.Message, CMessageBoxIcon.Warning);
                return;
            }

            // The as cast yields null when Data is not a List<t_vip_infoDto>, which then takes the
            // same path as an empty result.
            List<t_vip_infoDto> list = rslt.Data as List<t_vip_infoDto>;

            //默认选择第一个
            if (list != null && list.Count() > 0)
            {
                // Search results replace MemberList directly, without the card-status filter;
                // StatusFlag applies only on the next toggle.
                MemberList = list.ToObservableCollection<t_vip_infoDto>();
                // The first result becomes CurrentMember, so OK works without a click.
                CurrentMember = MemberList[0];
            }
            else
            {
                CMessageBox.Show(Constants.MemberEmptyWarning, CMessageBoxIcon.Warning);

                if (MemberList != null)
                {
                    MemberList.Clear();
                }
                _focusAction();/// 重定向光标
            }

            // orgList becomes a snapshot of the new results, or null after an empty search. Later
            // status toggles therefore filter these results, and do nothing after an empty search.
            orgList = null;
            if (MemberList != null && MemberList.Count() > 0)
                orgList = MemberList.ToList();

            // Resets to page 1 and recomputes the totals for the new list; InputCode is cleared so
            // the next entry starts empty.
            ShowPage(Num, 1);
            InputCode = "";
        }

        /// <summary>
        /// 选择
        /// </summary>
        public void ActionOKCommand()
        {
            if (CurrentMember == null)
            {
                CMessageBox.Show(Constants.MemberSelectFirst, CMessageBoxIcon.Warning);
                return;
            }

            if (_checkMember != null)
            {
                // The delegate can veto the choice by returning any negative number;
                // MemberTransferViewModel hands its CheckMember to MemberSelectView for this.
                if (_checkMember(CurrentMember) < 0)
                    return;
            }

            BaseOKClose();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void ActionPageUpCommand()
        {
            // Nothing to page until ShowPage has run at least once.
            int current;
            if (!int.TryParse(currentPage, out current))
                return;
            if (current > 1)
            {
                // Moves back one page; on page 1 nothing happens.
                ShowPage(Num, current - 1);
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        private void ActionPageDownCommand()
        {
            int current;
            if (!int.TryParse(currentPage, out current))
                return;
            // totalPage is set whenever currentPage is first set, because the first ShowPage call
            // for any list asks for page 1, so int.Parse has a value to read here.
            if (current < int.Parse(totalPage))
            {
                ShowPage(Num, current + 1);
            }
        }
        /// <summary>
        /// 根据currentSize,number显示相关页的数据
        /// </summary>
        /// <param name="number"></param>
        /// <param name="currentSize"></param>
        private void ShowPage(int number, int currentSize)
        {
            // Totals are recomputed only when page 1 is requested, so every new list must be shown
            // from page 1 first. Example: 20 members with Num 8 gives 20 % 8 = 4, so total = 2 + 1
            // = 3 pages; an empty list gives 0 pages.
            if (currentSize == 1)
            {
                int size = MemberList.Count;
                int total = 0;
                if (size % Num == 0)
                {
                    total = size / Num;
                }
                else
                {
                    total = (size / Num) + 1;
                }
                totalPage = total.ToString();
                totalRowCount = size;
            }

            // Take followed by Skip picks one page: page 3 of 20 members takes the first 24 (all
            // 20) and skips 16, leaving members 17 to 20.
            BindMemberList = MemberList.Take(number * currentSize).Skip(number * (currentSize - 1)).ToObservableCollection<t_vip_infoDto>();
            currentPage = currentSize.ToString();
        }

        /// <summary>
        /// 会员筛选
        /// </summary>
        /// <param name="flag"> 1 普通会员 0 显示全部会员 </param>
        private void ShowNormalStatus(int flag, bool isShow = false)
        {
            if (orgList != null)
            {
                if (flag == 1)
                {
                    // With flag 1, the list is replaced only when at least one member has a normal
                    // card. If none do, MemberList keeps its previous contents, which are then
                    // sorted and paged anyway.
                    if (orgList.Where(c => c.cardstatus == (int)MemberStatus.Normal).Count() > 0)
                        MemberList = orgList.Where(c => c.cardstatus == (int)MemberStatus.Normal).ToObservableCollection();
                }
                else
                {
                    MemberList = orgList.ToObservableCollection();
                }

                // Sorting by vipno and taking the first member as CurrentMember happens for both
                // flags; an empty list leaves CurrentMember null, which OK rejects.
                MemberList = MemberList.OrderBy(c => c.vipno).ToObservableCollection();
                CurrentMember = MemberList.FirstOrDefault();
                totalRowCount = MemberList.Count();
                ShowPage(Num, 1);

                // isShow is true only when called from the StatusFlag setter, so only a user
                // toggle saves the choice through UpdateParameter.
                if (isShow)
                {
                    StatusFlagParam.value = StatusFlag ? "1" : "0";
                    paramBusiness.UpdateParameter(StatusFlagParam);
                }
            }
        }
    }
}
