/*
 * Drives a two-tab shift handover screen: tab 0 builds and previews the current shift's handover,
 * and tab 1 queries and pages past handovers. Setting TabSelectedIndex rereads the print option
 * parameters and loads the chosen tab. If the user lacks that tab's permission, it first asks for
 * a login through UserAuth. Both tabs turn a handover into print lines with
 * handOverBusiness.GetPrintInfo, keep them in OBVINORPrintItems and draw them as TextBlocks into a
 * panel of the view, so print and reprint output whichever handover was loaded last. Handing over
 * saves the shift, uploads it when online, prints it if PrintFlag is "1" and then opens the exit
 * dialog.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.PrintModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVel.ViewModel.ShiftHandoverFolder
{
    /// <summary>
    /// Keeps a reference to the view so it can switch its tabs and fill its two preview panels
    /// directly.
    /// </summary>
    public class ShiftUserControlViewModel : BaseViewModel
    {

        #region 属性变量初始化

        /// <summary>
        /// Each view model instance creates its own business layer objects.
        /// </summary>
        private IUserBusiness userBusiness = new UserBusiness();
        private IHandOverBusiness handOverBusiness = new HandOverBusiness();
        private IApiHandOverBussiness apiHandOverBussiness = new ApiHandOverBusiness();
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// Stays null until the current shift tab is first loaded, and initOBVINORView uses that
        /// null to decide whether to build the handover. ActionFlagCommand replaces it on every
        /// option change.
        /// </summary>
        t_sale_obvinorDto m_OBVINORInfo;
        public t_sale_obvinorDto OBVINORInfo { get { return m_OBVINORInfo; } set { m_OBVINORInfo = value; RaisePropertyChanged("OBVINORInfo"); } }
        private ObservableCollection<t_sale_obvinor_detailDto> m_OBVINORFlowList = new ObservableCollection<t_sale_obvinor_detailDto>();
        public ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowList { get { return m_OBVINORFlowList; } set { m_OBVINORFlowList = value; RaisePropertyChanged("OBVINORFlowList"); } }
        private ObservableCollection<t_sale_obvinor_detailDto> m_OBVINORFlowSummaryList = new ObservableCollection<t_sale_obvinor_detailDto>();
        public ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowSummaryList { get { return m_OBVINORFlowSummaryList; } set { m_OBVINORFlowSummaryList = value; RaisePropertyChanged("OBVINORFlowSummaryList"); } }
        private int m_TabSelectedIndex;
        /// <summary>
        /// The setter calls InitTabItem before raising the change, so every assignment rereads
        /// parameters and reloads the tab, even when the value is unchanged. That includes the
        /// constructor's assignment, which can open a login dialog.
        /// </summary>
        public int TabSelectedIndex { get { return m_TabSelectedIndex; } set { m_TabSelectedIndex = value; InitTabItem(value); RaisePropertyChanged(() => TabSelectedIndex); } }
        private ObservableCollection<object> m_UserList = new ObservableCollection<object>();
        /// <summary>
        /// Filled from dbUserList, so the items are t_technician_infoDto objects held as object.
        /// </summary>
        public ObservableCollection<object> UserList { get { return m_UserList; } set { m_UserList = value; RaisePropertyChanged("UserList"); } }
        private List<string> m_OBVINORPrintItems;
        public List<string> OBVINORPrintItems { get { return m_OBVINORPrintItems; } set { m_OBVINORPrintItems = value; RaisePropertyChanged("OBVINORPrintItems"); } }
        /// <summary>
        /// Holds the current shift's lines separately because selecting a history row overwrites
        /// OBVINORPrintItems. initOBVINORView restores them from here when the user returns to tab
        /// 0.
        /// </summary>
        private List<string> m_CurrentPrintItems;//当前班次打印内容
        private List<t_technician_infoDto> dbUserList = new List<t_technician_infoDto>();//获取所有员工 
        /// <summary>
        /// The option flags are strings compared with "0" and "1". For PrintFlag, "1" makes
        /// ActionHandOverCommand print right after saving.
        /// </summary>
        private string m_PrintFlag = "0";
        public string PrintFlag { get { return m_PrintFlag; } set { m_PrintFlag = value; RaisePropertyChanged("PrintFlag"); } }


        /// <summary>
        /// Loaded once in the constructor and written back by ActionPrintClickCommand, which needs
        /// it to be set.
        /// </summary>
        private t_bi_parameter handOverPrintFlagParam;
        VelmeVel.View.ShiftHandoverFolder.ShiftUserControl ThisWindow;
        /// <summary>
        /// Becomes true only around the constructor's first TabSelectedIndex assignment, and only
        /// when MP000201 is held. It is reset right after that assignment.
        /// </summary>
        private bool isfirst = false;
        private IParamBusiness paramBusiness = new ParamBusiness();
        private string m_ReturnFlag = "0";
        public string ReturnFlag { get { return m_ReturnFlag; } set { m_ReturnFlag = value; RaisePropertyChanged("ReturnFlag"); } }
        /// <summary>
        /// This flag and the ones below it are reread from parameters on every tab change. They are
        /// also saved by FlagCommand, which looks the property up by name, so the property names
        /// must match the parameter codes.
        /// </summary>
        private string m_PrintProductCollectFlag = "0";
        public string PrintProductCollectFlag { get { return m_PrintProductCollectFlag; } set { m_PrintProductCollectFlag = value; RaisePropertyChanged("PrintProductCollectFlag"); } }
        private string m_PrintProjectCollectFlag = "0";
        public string PrintProjectCollectFlag { get { return m_PrintProjectCollectFlag; } set { m_PrintProjectCollectFlag = value; RaisePropertyChanged("PrintProjectCollectFlag"); } }
        private string m_CardTypeFlag = "0";
        public string CardTypeFlag { get { return m_CardTypeFlag; } set { m_CardTypeFlag = value; RaisePropertyChanged(() => CardTypeFlag); } }
        private string m_StatisticalCurrencySummaryFlag = "0";
        public string StatisticalCurrencySummaryFlag { get { return m_StatisticalCurrencySummaryFlag; } set { m_StatisticalCurrencySummaryFlag = value; RaisePropertyChanged("StatisticalCurrencySummaryFlag"); } }

        private string m_StoreSwipingCardExpenseFlag = "0";
        public string StoreSwipingCardExpenseFlag
        {
            get { return m_StoreSwipingCardExpenseFlag; }
            set { m_StoreSwipingCardExpenseFlag = value; RaisePropertyChanged("StoreSwipingCardExpenseFlag"); }
        }
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        #endregion
        #region 构造函数 初始化

        public ShiftUserControlViewModel(View.ShiftHandoverFolder.ShiftUserControl winThis)
        {
            ThisWindow = winThis;
            //所有员工 
            dbUserList = userBusiness.GetUserList();
            //获取是否为角色选择员工 
            var ret_user = apiUserBusiness.GetRoleUserList();
            // If the role user call fails, every technician stays in the list.
            if (ret_user.Success)
            {
                var listuserid = ret_user.Data as List<string>;
                dbUserList = dbUserList.Where(i => listuserid.Contains(i.userid)).ToList();
            }

            UserList = dbUserList.ToObservableCollection<object>();

            // Sets PageSize from the screen height before the first tab load so the history paging
            // has a size.
            PageSize = GetPageSize();
            if (BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.MP000201))
            {
                isfirst = true;
            }
            // Triggers InitTabItem(0) and the current shift load. PrintFlag and PrnNums are only
            // loaded after this call, so they keep their defaults during the first load.
            TabSelectedIndex = 0;
            isfirst = false;
            // Returns the parameter row itself, with "0" as the default value, so the same row can
            // later be updated with a new PrintFlag.
            handOverPrintFlagParam = paramBusiness.GetParameter(ComBusinessLayer.BaseBusiness.CommBusiness.GetSID(), ComBusinessLayer.BaseBusiness.Constants.HandOverPrintFlag, "0");
            PrintFlag = handOverPrintFlagParam.value;

            var tempnums = paramBusiness.GetParameter("ShiftPrnNums");
            // A stored "0" or blank value means one copy.
            if (tempnums == "0" || string.IsNullOrWhiteSpace(tempnums))
            {
                PrnNums = 1;
            }
            else
            {
                // Assigning through the PrnNums setter also writes ShiftPrnNums back as a
                // parameter. For example, a stored "3" is saved again as "3".
                PrnNums = int.Parse(tempnums);
            }
        }

        #endregion
        #region 切换Tab修改类型

        /// <summary>
        /// 切换Tab修改类型
        /// </summary>
        /// <param name="index"></param>
        private void InitTabItem(int index)
        {
            // The flags are read before the switch because the loaders pass them straight to the
            // business calls. Indexes other than 0 and 1 only refresh the flags.
            var returnFlagValue = paramBusiness.GetParameter(Constants.ReturnFlag);
            ReturnFlag = returnFlagValue;
            PrintProductCollectFlag = paramBusiness.GetParameter("PrintProductCollectFlag");
            PrintProjectCollectFlag = paramBusiness.GetParameter("PrintProjectCollectFlag");
            CardTypeFlag = paramBusiness.GetParameter("CardTypeFlag");
            StatisticalCurrencySummaryFlag = paramBusiness.GetParameter("StatisticalCurrencySummaryFlag");
            StoreSwipingCardExpenseFlag = paramBusiness.GetParameter("StoreSwipingCardExpenseFlag");
            switch (index)
            {
                case 0:
                    initOBVINORView();
                    break;
                case 1:
                    initOBVINORHistory();
                    break;
                default:
                    break;
            }
        }
        #region 交班管理

        /// <summary>
        /// Loads the current shift tab. The shift data is built only the first time (OBVINORInfo ==
        /// null); coming back to this tab shows the cached handover.
        /// </summary>
        private void initOBVINORView()
        {
            // 鉴权查看 
            if (!isfirst && !BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.MP000201))
            {
                // The login dialog asks for MP000201. A false result means the login did not grant
                // it.
                var tempview = new UserAuth(Models.DtoModels.EnumPermission.MP000201);
                if (tempview.ShowDialog() == false)
                {
                    if (BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.MP000202))
                    {
                        // Queued on the dispatcher instead of done inline, so the tab switch runs
                        // after the current selection handling has returned.
                        ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                        {
                            ThisWindow.tabControl.SelectedIndex = 1;
                        });
                    }
                    else
                    {
                        ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                        {
                            // A user with neither permission gets no tab. The message with token
                            // ActionShiftUserMsg is sent instead.
                            Messenger.Default.Send<string>("RoomManageParameter", "ActionShiftUserMsg");
                        });
                    }
                    return;

                }
                else
                {
                    // After a successful login, the history tab item is deselected so the current
                    // shift tab stays shown.
                    ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                    {
                        (ThisWindow.tabControl.Items[1] as TabItem).IsSelected = false;

                    });

                }
            }
            if (OBVINORInfo == null)
            {
                OBVINORInfo = handOverBusiness.InitOBVINOR();
                OBVINORFlowSummaryList = handOverBusiness.GetOBVINORFlowSummaryData(OBVINORInfo).ToObservableCollection();
                // The order detail lines depend on the project and product summary flags read by
                // InitTabItem.
                var orderdetailList = handOverBusiness.GetSaleObvinorOrderDetaiList(OBVINORInfo, PrintProjectCollectFlag, PrintProductCollectFlag);
                // Card type payment rows are appended to the same list. A null order list is
                // replaced by an empty one first so AddRange has a target.
                var vipTypePay = handOverBusiness.GetVipTypePayInfoList(OBVINORInfo, CardTypeFlag);
                if (orderdetailList == null) orderdetailList = new List<t_sale_obvinor_orderDetailDto>();
                if (vipTypePay != null && vipTypePay.Count > 0)
                {
                    orderdetailList.AddRange(vipTypePay);
                }
                // This runs before OBVINORFlowList is copied with ToList for the print text, so the
                // copy holds what SetOBVINORData leaves in the collection.
                handOverBusiness.SetOBVINORData(OBVINORInfo, OBVINORFlowList);
                // Returns an empty list unless the store card expense flag is "1".
                var vipSwipingCardExpenseDtos = GetVipSwipingCardExpense();
                GetOBVINORPrintInfo(OBVINORInfo, OBVINORFlowList.ToList(), orderdetailList, vipSwipingCardExpenseDtos);

            }
            else
            {
                // PanelView is not redrawn here. It still shows what ShowFormatHandOver last drew
                // for the current shift.
                OBVINORPrintItems = m_CurrentPrintItems;
            }
        }

        //交班
        public ICommand HandOverCommand
        {
            get
            {
                // A new RelayCommand is created on every read of the property. The same pattern is
                // used by all the commands in this class.
                return new RelayCommand(new Action(ActionHandOverCommand));
            }
        }

        //打印交班
        public ICommand PrnHandOverCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPrnHandOverCommand));
            }
        }

        //保存交班打印设置
        public ICommand PrintClickCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPrintClickCommand));
            }
        }

        //保存打印选项
        public ICommand FlagCommand
        {
            get
            {
                return new RelayCommand<string>(new Action<string>(ActionFlagCommand));
            }
        }

        /// <summary>
        /// 操作交班
        /// </summary>
        private void ActionHandOverCommand()
        {
            // Nothing is saved unless the user answers Yes.
            if (CMessageBox.Show("请确认现在交班？", "提示", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }


            // The handover time is stamped just before saving, so it reflects the moment of
            // confirmation.
            OBVINORInfo.createtime = CommBusiness.GetNow();
            var result = handOverBusiness.SaveOBVINORInfo(OBVINORInfo, OBVINORFlowList);
            // On failure the message is shown and the upload, print and exit steps are all
            // skipped.
            if (!result.Success)
            {
                CMessageBox.Show(result.Message);
                return;
            }

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // The upload is only attempted when the system parameters report online mode.
                ClientSynBusiness.UploadHandOver();
            }
            if (PrintFlag == "1")
            {
                //要打印交班
                ActionPrnHandOverCommand();
            }

            // The exit dialog opens modally with the handover reason once saving has succeeded.
            Window exitview = new View.MainManageFolder.ExitSystemView(ViewModel.MainManageFolder.EnumExitSystemType.ByHandOver);
            exitview.Owner = OwnerWindow;
            exitview.ShowDialog();

        }

        /// <summary>
        /// Prints whatever OBVINORPrintItems holds at the time. Selecting a history row overwrites it,
        /// so this can print either the current shift or a past handover. Each of the PrnNums
        /// copies is a separate print call with PrnTicketNums = 1.
        /// </summary>
        void ActionPrnHandOverCommand()
        {
            PrnSendModelDto sendmodel = new PrnSendModelDto();
            sendmodel.PrnTicketNums = 1;
            sendmodel.TicketRePrint = false;
            var printer = new PrinterParamDto();
            // The system printer settings are passed to every copy.
            printer = CommBusiness.sysPrnParam;
            for (int i = 0; i < PrnNums; i++)
            {
                prnModelBusiness.PrnHandOverInfo(OBVINORPrintItems, printer, sendmodel);
            }

        }
        /// <summary>
        /// Used only for the current shift. It stores the same list reference in
        /// m_CurrentPrintItems and redraws PanelView.
        /// </summary>
        private void GetOBVINORPrintInfo(t_sale_obvinorDto OBVINORInfo, List<t_sale_obvinor_detailDto> OBVINORFlowList, List<t_sale_obvinor_orderDetailDto> orderdetailList, List<t_sale_obvinor_vipSwipingCardExpenseDto> vipSwipingCardExpenseDtos)
        {
            OBVINORPrintItems = handOverBusiness.GetPrintInfo(OBVINORInfo, OBVINORFlowList, orderdetailList, vipSwipingCardExpenseDtos, StatisticalCurrencySummaryFlag);
            m_CurrentPrintItems = OBVINORPrintItems;
            ShowFormatHandOver(ThisWindow.PanelView);
        }
        /// <summary>
        /// Uses the login and logout times of OBVINORInfo as the query range, so OBVINORInfo must
        /// already be built.
        /// </summary>
        private List<t_sale_obvinor_vipSwipingCardExpenseDto> GetVipSwipingCardExpense()
        {

            var vipSwipingCardExpenses = new List<t_sale_obvinor_vipSwipingCardExpenseDto>();

            try
            {
                if (!string.IsNullOrWhiteSpace(m_StoreSwipingCardExpenseFlag) && m_StoreSwipingCardExpenseFlag.Equals("1"))
                {
                    ////会员交易信息表
                    var logintime = m_OBVINORInfo.logintime;
                    var logouttime = m_OBVINORInfo.logouttime;
                    var ret = apiHandOverBussiness.GetVipBillSumBySid(logintime, logouttime);
                    if (ret.Success)
                    {
                        var list = ret.Data as List<t_sale_obvinor_vipSwipingCardExpenseDto>;
                        if (list != null && list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                vipSwipingCardExpenses.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception yields an empty list rather than partial rows, and the error text
                // is logged.
                vipSwipingCardExpenses.Clear();
                SeviceLayer.Log4NetService.NotesToFile("获取会员刷卡消费失败" + ex.Message);
            }
            return vipSwipingCardExpenses;
        }
        private void ShowFormatHandOver(WrapPanel panel)
        {
            // The panel is cleared first, so each call shows only the given lines, one TextBlock
            // per line.
            panel.Children.Clear();
            foreach (var linestr in OBVINORPrintItems)
            {
                PrnTicketInfo sPrnLine = new PrnTicketInfo();
                // If a line contains a carriage return anywhere, its last character is dropped.
                // For example, "Total 10\r" is shown as "Total 10".
                if (linestr.Contains("\r"))
                {
                    sPrnLine.sPrnLineStr = linestr.Substring(0, linestr.Length - 1);
                }
                else
                {
                    sPrnLine.sPrnLineStr = linestr;
                }
                // Only the text and the font size of 12 are carried into the TextBlock. The other
                // PrnTicketInfo settings do not affect the preview.
                sPrnLine.iUnderLine = 0;
                sPrnLine.iPrnFontNo = 12;
                sPrnLine.iSolid = 0;
                sPrnLine.iHeigtTimes = 0;
                TextBlock linebtn = new TextBlock();
                linebtn.FontFamily = new FontFamily("宋体");
                linebtn.FontSize = sPrnLine.iPrnFontNo.Value;
                linebtn.Text = sPrnLine.sPrnLineStr;
                linebtn.Margin = new Thickness(5, 2, 0, 0);
                // Every line gets a fixed height of 15 and a small left and top margin in the 宋体
                // font.
                linebtn.Height = 15;
                panel.Children.Add(linebtn);
            }
        }
        private void ActionPrintClickCommand()
        {
            // Saves PrintFlag into the row loaded by the constructor so the choice persists across
            // sessions.
            handOverPrintFlagParam.value = PrintFlag;
            paramBusiness.UpdateParameter(handOverPrintFlagParam);
        }

        private void ActionFlagCommand(string code)
        {
            // code is the name of a property of this view model. For example, with "CardTypeFlag"
            // and the property at "1", a MemoryParam row with code CardTypeFlag and value "1" is
            // saved.
            var PropertyeInfo = GetType().GetProperty(code);
            var modelt = new t_bi_parameter { code = code, sid = CommBusiness.SID, spid = CommBusiness.SPID, type = "MemoryParam", value = PropertyeInfo.GetValue(this).ToString() };
            paramBusiness.UpdateParameter(modelt);
            // Unlike initOBVINORView, this reloads even when OBVINORInfo is already set.
            OBVINORInfo = handOverBusiness.InitOBVINOR();
            OBVINORFlowSummaryList = handOverBusiness.GetOBVINORFlowSummaryData(OBVINORInfo).ToObservableCollection();
            var orderdetailList = handOverBusiness.GetSaleObvinorOrderDetaiList(OBVINORInfo, PrintProjectCollectFlag, PrintProductCollectFlag);
            var vipTypePay = handOverBusiness.GetVipTypePayInfoList(OBVINORInfo, CardTypeFlag);
            if (orderdetailList == null) orderdetailList = new List<t_sale_obvinor_orderDetailDto>();
            if (vipTypePay != null && vipTypePay.Count > 0)
                orderdetailList.AddRange(vipTypePay);
            // Runs before OBVINORFlowList is copied for the print lines, in the same order as
            // initOBVINORView.
            handOverBusiness.SetOBVINORData(OBVINORInfo, OBVINORFlowList);
            var vipSwipingCardExpenseDtos = GetVipSwipingCardExpense();
            // The rebuilt lines replace the current shift cache and PanelView, so the preview
            // follows the new option right away.
            GetOBVINORPrintInfo(OBVINORInfo, OBVINORFlowList.ToList(), orderdetailList, vipSwipingCardExpenseDtos);
        }
        #endregion
        #region 交班历史
        /// <summary>
        /// 加载交班历史查询数据
        /// </summary>
        private void initOBVINORHistory()
        {
            // Mirrors the current shift tab check but for MP000202. There is no constructor bypass
            // here.
            if (!BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.MP000202))
            {
                var tempview = new UserAuth(Models.DtoModels.EnumPermission.MP000202);
                if (tempview.ShowDialog() == false)
                {
                    // On a cancelled login this mirrors initOBVINORView: go back to tab 0 if MP000201
                    // is held, otherwise send ActionShiftUserMsg.
                    if (BaseHelper.OnlyCheckPermission(Models.DtoModels.EnumPermission.MP000201))
                    {
                        ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                        {
                            ThisWindow.tabControl.SelectedIndex = 0;
                        });
                    }
                    else
                    {
                        ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                        {
                            Messenger.Default.Send<string>("RoomManageParameter", "ActionShiftUserMsg");
                        });
                    }
                    return;

                }
                else
                {
                    ThisWindow.Dispatcher.BeginInvoke((Action)delegate
                    {
                        (ThisWindow.tabControl.Items[0] as TabItem).IsSelected = false;

                    });

                }
            }
            // The conditions are created once. Later visits keep whatever dates or user were last
            // searched.
            if (queryCond == null)
            {
                queryCond = new queryConditionDto();
                queryCond.startTime = DateTime.Today;
                // Covers the whole of today. For example, the range runs from 00:00:00 to 23:59:59
                // of the same day.
                queryCond.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
                queryCond.userid = CommBusiness.systemParam.SysUserModel.userid;
                PageSize = GetPageSize();
            }
            // The query reruns on every visit to the history tab.
            ActionHistorySearchCommand();//加载数据
        }
        #region  查询列表数据
        private queryConditionDto m_queryCond;
        public queryConditionDto queryCond { get { return m_queryCond; } set { m_queryCond = value; RaisePropertyChanged(() => queryCond); } }
        //绑定页面交班历史数据
        private ObservableCollection<t_sale_obvinorDto> m_BindOBVINORHistorys;
        public ObservableCollection<t_sale_obvinorDto> BindOBVINORHistorys { get { return m_BindOBVINORHistorys; } set { m_BindOBVINORHistorys = value; RaisePropertyChanged("BindOBVINORHistorys"); } }
        //操作的选中数据
        private t_sale_obvinorDto m_HisSelectedItem;
        /// <summary>
        /// Selecting a row rebuilds OBVINORPrintItems and the history preview, which is what reprint
        /// then prints.
        /// </summary>
        public t_sale_obvinorDto HisSelectedItem { get { return m_HisSelectedItem; } set { m_HisSelectedItem = value; ShowHistoryPrintInfo(); RaisePropertyChanged("HisSelectedItem"); } }

        /// <summary>
        /// The full query result is kept in memory, and paging only slices this list.
        /// </summary>
        List<t_sale_obvinorDto> OBVINORHistorys;//交班历史数据
        public ICommand HistorySearchCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionHistorySearchCommand));
            }
        }

        //查看交班历史详情
        public ICommand ShowHistoryDetailCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionShowHistoryDetailCommand));
            }
        }
        #endregion

        //重新打印交班
        public ICommand RePrintCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionRePrintCommand));
            }
        }
        #region 数据分页
        /// <summary>
        /// 当前页
        /// </summary>
        private int m_CurrentPage = 1;
        private int m_RowCount;
        private int m_PageCount;
        private int m_OnePageRows;

        public int RowCount { get { return m_RowCount; } set { m_RowCount = value; RaisePropertyChanged(() => RowCount); } }
        public int CurrentPage { get { return m_CurrentPage; } set { m_CurrentPage = value; RaisePropertyChanged(() => CurrentPage); } }
        public int PageCount { get { return m_PageCount; } set { m_PageCount = value; RaisePropertyChanged(() => PageCount); } }
        public int OnePageRows { get { return m_OnePageRows; } set { m_OnePageRows = value; RaisePropertyChanged(() => OnePageRows); } }
        private int m_PageSize;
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


        public ICommand FirstPageCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionFirstPageCommand));
            }
        }
        public ICommand PageUpCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPageUpCommand));
            }
        }
        public ICommand PageDownCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionPageDownCommand));
            }
        }
        public ICommand EndPageCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionEndPageCommand));
            }
        }
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get
            {
                return new RelayCommand(new Action(ActionOnePageRowsSelectionChangedCommand));
            }
        }

        /// <summary>
        /// 加载交班历史查询的数据
        /// </summary>
        private void ActionHistorySearchCommand()
        {
            // A null result becomes an empty list, so RowCount is 0 and the page is empty when
            // nothing matches.
            OBVINORHistorys = handOverBusiness.QueryOBVINORListByUser(queryCond) ?? new List<t_sale_obvinorDto>();
            RowCount = 0;
            if (OBVINORHistorys != null)
            {
                RowCount = OBVINORHistorys.Count();

            }
            // Going to page 1 also recomputes PageCount for the new row count.
            ActionFirstPageCommand();
        }


        /// <summary> 
        /// 分页显示
        /// </summary>
        private void ShowPageHistory()
        {
            // Take then Skip picks one page. For example, page 2 with PageSize 10 takes 20 rows
            // and skips 10, leaving rows 11 to 20.
            BindOBVINORHistorys = OBVINORHistorys.Take(CurrentPage * PageSize).Skip((CurrentPage - 1) * PageSize).ToObservableCollection();//绑定数据

            if (BindOBVINORHistorys.Count() > 0)
            {
                // Assigning the selection runs ShowHistoryPrintInfo, so the preview follows the
                // first row. On an empty page the previous selection and preview stay.
                HisSelectedItem = BindOBVINORHistorys[0];
            }
        }
        #endregion


        //查看交班历史详情
        private void ActionShowHistoryDetailCommand()
        {
            // Without a selected row the detail window is not opened.
            if (HisSelectedItem == null)
                return;
            Window singleExchange = new View.ShiftHandoverFolder.HandOverDetailView(HisSelectedItem);
            singleExchange.Owner = OwnerWindow;
            singleExchange.ShowDialog();
        }


        /// <summary>
        /// 加载交班详细数据
        /// </summary>
        private void ShowHistoryPrintInfo()
        {
            if (HisSelectedItem == null)
            {
                return;
            }
            //加载明细数据
            var hisflowlist = handOverBusiness.QueryOBVINORDetailList(HisSelectedItem.flowid);
            // The current product and project flags apply, so history output follows today's
            // settings.
            var orderdetailList = handOverBusiness.GetSaleObvinorOrderDetaiList(HisSelectedItem, PrintProjectCollectFlag, PrintProductCollectFlag);
            // Unlike the current shift, no card expense list and an empty currency summary flag
            // are passed. m_CurrentPrintItems is left untouched.
            OBVINORPrintItems = handOverBusiness.GetPrintInfo(HisSelectedItem, hisflowlist, orderdetailList, null, "");
            ShowFormatHandOver(ThisWindow.PanelHistoryView);
        }


        /// <summary>
        /// 重新打印交班信息
        /// </summary>
        private void ActionRePrintCommand()
        {
            // Prints OBVINORPrintItems, which holds the lines of the selected history row once one
            // has been selected.
            ActionPrnHandOverCommand();
        }
        private int m_PrnNums = 1;
        /// <summary>
        /// Every assignment is saved at once as the ShiftPrnNums parameter, including the
        /// constructor's. A value of 0 or less makes the print loop run zero times.
        /// </summary>
        public int PrnNums { get { return m_PrnNums; } set { m_PrnNums = value;
                var modelt = new t_bi_parameter { code = "ShiftPrnNums", sid = CommBusiness.SID, spid = CommBusiness.SPID, type = "MemoryParam", value = value.ToString() };
                paramBusiness.UpdateParameter(modelt);
                RaisePropertyChanged("PrnNums"); } }

        private int GetPageSize()
        {
            double height = SystemParameters.PrimaryScreenHeight;
            // The 300 pixels are taken by the rest of the layout and each row is 46 pixels. For
            // example, a 1080 pixel screen gives (1080 - 300) / 46 = 16 rows after truncation.
            return (int)((height - 300) / 46); //每行排列46个像素 前面占用了300个像素
        }

        /// <summary>
        /// 首页
        /// </summary>
        void ActionFirstPageCommand()
        {
            CurrentPage = 1;
            ShowPage();
        }
        /// <summary>
        /// 上一页
        /// </summary>
        void ActionPageUpCommand()
        {
            // Stops at page 1.
            if (CurrentPage > 1)
            {
                CurrentPage--;
                ShowPage();
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        void ActionPageDownCommand()
        {
            // Stops at PageCount. When there are no rows PageCount is 0, so paging down does
            // nothing.
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
                ShowPage();
            }
        }
        /// <summary>
        /// 末页
        /// </summary>
        void ActionEndPageCommand()
        {
            // Relies on PageCount having been computed on an earlier visit to page 1.
            CurrentPage = PageCount;
            ShowPage();
        }
        /// <summary>
        /// 分类改变
        /// </summary>
        void ActionOnePageRowsSelectionChangedCommand()
        {
            // A value of 0 or less falls back to the screen-based page size.
            if (OnePageRows > 0)
            {
                PageSize = OnePageRows;
            }
            else
            {
                PageSize = GetPageSize();
            }

            // Returning to page 1 recomputes PageCount for the new page size.
            ActionFirstPageCommand();
        }
        void ShowPage()
        {
            // Rows are rebound only while the history tab is selected.
            if (TabSelectedIndex == 1)
            {
                ShowPageHistory();
            }
            if (CurrentPage == 1)
            {
                // PageCount is recomputed only on page 1, which is reached after every search and
                // every page size change. For example, 35 rows with PageSize 16 gives 2 + 1 = 3
                // pages.
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
        }

        #endregion
        #endregion

    }
}
