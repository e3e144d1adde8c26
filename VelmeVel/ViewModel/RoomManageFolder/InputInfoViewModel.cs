/*
 * View models for small room-management dialogs: room and hand-card memo input, taking and
 * refunding a hand-card deposit, switching a room's pricing mode from a paged list, and entering a
 * refund. Each OK handler checks its input, shows a warning and returns early on bad input, and
 * calls the inherited _OkcloseAction only once the input or the server call passes. The deposit
 * view model opens ReturnDepositView, reads its DataContext as a ReturnDepositViewModel for the
 * refund type and amount, and then reloads its deposit list. For WeChat, Alipay and UnionPay
 * deposits it first opens PayGetPayCodeView to collect an auth code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Models.ClientModels;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Messaging;
using SeviceLayer;
using System.Windows;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.View.RoomManageFolder;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间备注
    /// </summary>
    public class RoomMemoViewModel : BaseViewModel
    {
        private string m_RoomMemo;
        public string RoomMemo
        {
            get { return m_RoomMemo; }
            set { m_RoomMemo = value; RaisePropertyChanged("RoomMemo"); }
        }

        public ICommand OkCommand { get; }

        public RoomMemoViewModel()
        {
            // The window title comes from the localized string under Constants.Room_Memo, and the
            // blank-input warning below uses that same string.
            this.WinTitle = LangHelper.GetXmlLocalizedString(Constants.Room_Memo, "");

            this.OkCommand = new RelayCommand(ActionOkCommand);
        }

        private void ActionOkCommand()
        {
            // A null, empty or whitespace-only memo is rejected and the dialog stays open.
            if (string.IsNullOrWhiteSpace(RoomMemo))
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Room_Memo, ""), CMessageBoxIcon.Warning);
                return;
            }

            // Reached only with a memo that has at least one non-whitespace character.
            this._OkcloseAction();
        }
    }

    /// <summary>
    /// 手牌备注
    /// </summary>
    public class HandCardMemoViewModel : BaseViewModel
    {
        private string m_HandcardMemo;
        /// <summary>
        /// 手牌备注
        /// </summary>
        public string HandcardMemo
        {
            get { return m_HandcardMemo; }
            set { m_HandcardMemo = value; RaisePropertyChanged("HandcardMemo"); }
        }

        public ICommand OkCommand { get; }

        public HandCardMemoViewModel()
        {
            this.WinTitle = "手牌备注";

            this.OkCommand = new RelayCommand(ActionOkCommand);
        }

        private void ActionOkCommand()
        {
            // As with the room memo, text made only of whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(HandcardMemo))
            {
                CMessageBox.Show("请输入手牌备注", CMessageBoxIcon.Warning);
                return;
            }

            this._OkcloseAction();

        }
    }
    //房间押金
    public class HandCardSecurityDepositViewModel : BaseViewModel
    {
        /// <summary>
        /// Each read builds a new RelayCommand, which is harmless because the handler keeps no
        /// per-command state.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        public ICommand ReturnDepositCommand
        {
            // The command parameter is the DepositInfo row the refund is for.
            get { return new RelayCommand<DepositInfo>(ActionReturnDepositCommand); }
        }


        private ObservableCollection<t_bi_paywayDto> m_PaywayList = new ObservableCollection<t_bi_paywayDto>();
        public ObservableCollection<t_bi_paywayDto> PaywayList
        {
            get { return m_PaywayList; }
            set { m_PaywayList = value; RaisePropertyChanged("PaywayList"); }
        }

        /// <summary>
        /// Set to Constants.PAY_CASH in the constructor, but the OK handler reads SelectPayway and
        /// not this value.
        /// </summary>
        string m_PayID = "";
        public string PayID
        {
            get { return m_PayID; }
            set { m_PayID = value; RaisePropertyChanged(() => PayID); }
        }

        string m_payamt = "";
        public string payamt
        {
            get { return m_payamt; }
            set { m_payamt = value; RaisePropertyChanged(() => payamt); }
        }

        t_bi_paywayDto m_SelectPayway;
        public t_bi_paywayDto SelectPayway
        {
            get { return m_SelectPayway; }
            set { m_SelectPayway = value; RaisePropertyChanged(() => SelectPayway); }
        }

        /// <summary>
        /// Stays null until the first GetDepositList call succeeds.
        /// </summary>
        ObservableCollection<DepositInfo> m_DepositInfoList;
        public ObservableCollection<DepositInfo> DepositInfoList
        {
            get { return m_DepositInfoList; }
            set { m_DepositInfoList = value; RaisePropertyChanged(() => DepositInfoList); }
        }

        IPayBusiness payBusiness = new PayBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        /// <summary>
        /// Keeps the list returned by GetMemberPaywayList, and PaywayList is built from it.
        /// </summary>
        List<t_bi_paywayDto> dbPaywayList;

        /// <summary>
        /// The hand-card id given to the constructor, used to reload deposits and to tag new ones.
        /// </summary>
        string _handcarid;

        /// <summary>
        /// Loads the pay ways and the deposit list synchronously, so both server calls finish
        /// before the window is shown.
        /// </summary>
        public HandCardSecurityDepositViewModel(string handcardid)
        {
            this.WinTitle = "【押金】";

            dbPaywayList = payBusiness.GetMemberPaywayList();

            PaywayList = dbPaywayList.ToObservableCollection();

            PayID = Constants.PAY_CASH;

            this._handcarid = handcardid;

            SelectDeposit(handcardid);
        }

        void SelectDeposit(string handcardid)
        {
            // If the call fails, DepositInfoList keeps its old value. If Data is not an
            // ObservableCollection<DepositInfo>, the 'as' cast sets the list to null.
            BusinessResult result = apiRoomBusiness.GetDepositList(handcardid);
            if (result.Success)
            {
                DepositInfoList = result.Data as ObservableCollection<DepositInfo>;
            }
        }

        void ActionReturnDepositCommand(DepositInfo select)
        {
            // The refund dialog opens prefilled with the deposit amount formatted "#0.00", for
            // example 12.5 becomes "12.50" and 0.456 becomes "0.46".
            ReturnDepositView view = new ReturnDepositView(select.ktamt.ToString("#0.00"))
            {
                Owner = OwnerWindow
            };

            view.WindowTopmoust();

            // ShowDialog returns bool?, so a closed or cancelled dialog (false or null) skips the
            // refund entirely.
            var result = view.ShowDialog();
            if (result == true)
            {
                ReturnDepositViewModel model = view.DataContext as ReturnDepositViewModel;
                // rettype is a key from ReturnDepositViewModel.PaywayList ("0" or "1"), and payamt
                // is passed as the text the user left in the box.
                var ret = apiRoomBusiness.ReturnDeposit(model.rettype, select.billid, model.payamt);
                if (ret.Success)
                {
                    CMessageBox.Show("退押金成功", CMessageBoxIcon.Warning);
                    // Reloads the deposits so the refunded row shows its new state.
                    SelectDeposit(_handcarid);
                }
                else
                {
                    CMessageBox.Show(ret.Message, CMessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Checks run in order: a pay way must be chosen, then the amount must parse, then it must
        /// be non-zero.
        /// </summary>
        void ActionOkCommand()
        {
            if (SelectPayway == null)
            {
                CMessageBox.Show("请选择支付方式", CMessageBoxIcon.Warning);
                return;
            }

            decimal pay;
            // Parsing follows the current culture, so text such as "abc" or an empty box is
            // rejected.
            if (!decimal.TryParse(payamt, out pay))
            {
                CMessageBox.Show("请输入正确金额", CMessageBoxIcon.Warning);
                return;
            }

            // Text like "0.00" parses to 0 and is rejected here. A negative amount passes this
            // check.
            if (pay == 0)
            {
                CMessageBox.Show("金额为0，请输入押金", CMessageBoxIcon.Warning);
                return;
            }

            DepositDto depositDto = new DepositDto();
            // These three pay ways need a scanned payment code. Cancelling the code dialog returns
            // without calling PayDeposit.
            if (SelectPayway?.payid == Constants.PAY_WECHAT || SelectPayway?.payid == Constants.PAY_ALIPAY || SelectPayway?.payid == Constants.PAY_UNIONPAY)
            {
                PayGetPayCodeView view = new PayGetPayCodeView(pay)
                {
                    Owner = OwnerWindow
                };

                view.WindowTopmoust();

                var result = view.ShowDialog();
                if (result == true)
                {
                    PayGetPayCodeViewModel model = view.DataContext as PayGetPayCodeViewModel;
                    depositDto.auth_code = model.InputCode;
                }
                else
                {
                    return;
                }
            }

            // The amount text itself is sent, not the parsed decimal, so "50" and "50.00" reach
            // the server as typed.
            depositDto.payamt = payamt;
            depositDto.payname = SelectPayway?.name;
            depositDto.payid = SelectPayway?.payid;
            depositDto.roomhandcardid = _handcarid;
            var ret = apiRoomBusiness.PayDeposit(depositDto);
            if (ret.Success)
            {
                CMessageBox.ShowSuccess("押金付款成功");
                // Closes only on success. On failure the message is shown and the dialog stays
                // open for another try.
                this._OkcloseAction();
                return;
            }
            else
            {
                CMessageBox.Show(ret.Message, CMessageBoxIcon.Warning);
            }
        }
    }


    /// <summary>
    /// 更换计费方式
    /// </summary>
    public class ReplacementChargeViewModel : BaseViewModel
    {
        #region 属性
        private ObservableCollection<ReplacementChargeDto> m_ReplacementChargeList;
        public ObservableCollection<ReplacementChargeDto> ReplacementChargeList
        {
            get { return m_ReplacementChargeList; }
            set { m_ReplacementChargeList = value; RaisePropertyChanged("ReplacementChargeList"); }
        }

        private ReplacementChargeDto m_SelectReplacementCharge;
        public ReplacementChargeDto SelectReplacementCharge
        {
            get { return m_SelectReplacementCharge; }
            set { m_SelectReplacementCharge = value; RaisePropertyChanged("SelectReplacementCharge"); }
        }

        private int m_CurrentPage;
        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPage
        {
            get { return m_CurrentPage; }
            set { m_CurrentPage = value; RaisePropertyChanged("CurrentPage"); }
        }
        private int m_RowCount;
        /// <summary>
        /// 总行数
        /// </summary>
        public int RowCount
        {
            get { return m_RowCount; }
            set { m_RowCount = value; RaisePropertyChanged("RowCount"); }
        }
        private int m_PageCount;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return m_PageCount; }
            set { m_PageCount = value; RaisePropertyChanged("PageCount"); }
        }
        private int m_PageSize;
        /// <summary>
        /// 每页几行
        /// </summary>
        public int PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; RaisePropertyChanged("PageSize"); }
        }

        /// <summary>
        /// A page size chosen in the view. Zero or less means no choice, and the default of 8 rows
        /// is used.
        /// </summary>
        private int m_OnePageRows;
        /// <summary>
        /// 手动选中后的每页几行
        /// </summary>
        public int OnePageRows
        {
            get { return m_OnePageRows; }
            set { m_OnePageRows = value; RaisePropertyChanged(() => OnePageRows); }
        }

        #endregion
        #region 命令
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// 第一页
        /// </summary>
        public ICommand FirstPageCommand
        {
            get
            {
                return new RelayCommand(ActionFirstPageCommand);
            }
        }
        /// <summary>
        /// 上一页
        /// </summary>
        public ICommand PageUpCommand
        {
            get
            {
                return new RelayCommand(ActionPageUpCommand);
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        public ICommand PageDownCommand
        {
            get
            {
                return new RelayCommand(ActionPageDownCommand);
            }
        }
        /// <summary>
        /// 最后一页
        /// </summary>
        public ICommand EndPageCommand
        {
            get
            {
                return new RelayCommand(ActionEndPageCommand);
            }
        }

        /// <summary>
        /// 手动选中的每页几行
        /// </summary>
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get
            {
                return new RelayCommand(ActionOnePageRowsSelectionChangedCommand);
            }
        }
        #endregion
        /// <summary>
        /// Copied from the room passed to the constructor and used as the target of the
        /// pricing-mode update.
        /// </summary>
        string roomId { get; set; }
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        t_room_infoDto _room;

        /// <summary>
        /// Starts on page 1 with 8 rows per page and loads the first page at once.
        /// </summary>
        public ReplacementChargeViewModel(t_room_infoDto room)
        {
            CurrentPage = 1;
            PageSize = GetPageSize();
            roomId = room.roomid;
            this._room = room;
            QueryRoomPricingmode();
        }

        void QueryRoomPricingmode()
        {
            // RowCount and PageCount are updated from the out values even when the call reports
            // failure.
            var ret = apiRoomBusiness.GetRoomPricingmode(CurrentPage, PageSize, out int rowCount, out int pageCount);
            RowCount = rowCount;
            PageCount = pageCount;
            if (ret.Success)
            {
                // The 'as' cast gives null if Data is not a List<ReplacementChargeDto>, which is
                // why the list is checked before use.
                ReplacementChargeList = (ret.Data as List<ReplacementChargeDto>).ToObservableCollection();

                if (ReplacementChargeList != null)
                {
                    // Preselects the room's current pricing mode. If that mode is not on the shown
                    // page, the selection becomes null.
                    SelectReplacementCharge = ReplacementChargeList.FirstOrDefault(i => i.pricingmodeid == _room.pricingmodeid);
                }
            }
        }

        #region 方法
        void ActionOkCommand()
        {
            if (SelectReplacementCharge == null)
            {
                CMessageBox.Show("请选择计费方式", CMessageBoxIcon.Warning);
                return;
            }

            // Asks the user to confirm the switch, and any answer other than Yes leaves the room
            // unchanged.
            if (CMessageBox.Show("确认更换为" + SelectReplacementCharge.name + "计费", "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            // Writes the old and new pricing-mode names to the log before the update is sent.
            Log4NetService.NotesToFile("从计费方式" + _room?.PricingInfo.name + "更换为新计费方式" + SelectReplacementCharge?.name);
            var ret = apiRoomBusiness.UpdateRoomPricingmode(this.roomId, this.SelectReplacementCharge.pricingmodeid);
            if (ret.Success)
            {
                CMessageBox.Show("更换计费方式成功", CMessageBoxIcon.Warning);
                // Closes only after a successful update. On failure no message is shown and the
                // dialog stays open.
                this._OkcloseAction.Invoke();
            }
        }

        void ActionFirstPageCommand()
        {
            this.CurrentPage = 1;

            QueryRoomPricingmode();
        }

        /// <summary>
        /// On page 1 the page stays at 1, but the current page is still queried again.
        /// </summary>
        void ActionPageUpCommand()
        {
            if (this.CurrentPage > 1)
            {
                this.CurrentPage--;
            }

            QueryRoomPricingmode();
        }

        /// <summary>
        /// Stops at PageCount, for example on page 3 of 3 it stays on 3 and re-queries.
        /// </summary>
        void ActionPageDownCommand()
        {
            if (this.CurrentPage < this.PageCount)
            {
                this.CurrentPage++;
            }

            QueryRoomPricingmode();
        }
        void ActionEndPageCommand()
        {
            // Uses the PageCount returned by the last query.
            this.CurrentPage = this.PageCount;

            QueryRoomPricingmode();
        }

        /// <summary>
        /// 手动选中后的每页几行
        /// </summary>
        void ActionOnePageRowsSelectionChangedCommand()
        {
            // For example, choosing 20 sets PageSize to 20, and choosing 0 restores the default of
            // 8.
            if (this.OnePageRows > 0)
            {
                this.PageSize = this.OnePageRows;
            }
            else
            {
                this.PageSize = GetPageSize();
            }

            // Goes back to page 1, because the old page number may be past the new PageCount once
            // the page size changes.
            this.ActionFirstPageCommand();
        }

        /// <summary>
        /// Fixed default of 8 rows per page.
        /// </summary>
        private int GetPageSize()
        {
            return 8;
        }
        #endregion
    }
    //退押金
    public class ReturnDepositViewModel : BaseViewModel
    {
        //退押金金额
        string m_payamt = "";
        public string payamt
        {
            get { return m_payamt; }
            set { m_payamt = value; RaisePropertyChanged(() => payamt); }
        }

        //退押金方式
        string m_rettype = "0";
        public string rettype
        {
            get { return m_rettype; }
            set { m_rettype = value; RaisePropertyChanged(() => rettype); }
        }

        /// <summary>
        /// Maps the code stored in rettype to its display text. A new dictionary is built on every
        /// read.
        /// </summary>
        public Dictionary<string, string> PaywayList
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    {"0", "原路返回" },
                    {"1", "现金" }
                };
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// The amount arrives already formatted by HandCardSecurityDepositViewModel and can be
        /// edited before OK.
        /// </summary>
        public ReturnDepositViewModel(string _paymant)
        {
            payamt = _paymant;
        }

        /// <summary>
        /// Only checks that the text parses as a decimal. The deposit view model reads payamt and
        /// rettype after the dialog returns true.
        /// </summary>
        void ActionOkCommand()
        {
            decimal ret;
            if (!decimal.TryParse(payamt, out ret))
            {
                CMessageBox.Show("请输入正确金额", CMessageBoxIcon.Warning);
                return;
            }

            _OkcloseAction();
        }
    }
}
