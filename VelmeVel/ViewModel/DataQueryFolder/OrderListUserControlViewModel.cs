/*
 * Backs a tabbed WPF query screen with five tabs: a sales data overview, order search, a daily
 * statement, stock query and stock adjustment. Setting TabSelectedIndex runs InitTabItem, which
 * loads the chosen tab; four of the loaders first check a permission and may prompt for
 * authorisation. All tabs share one set of paging fields (CurrentPage, PageSize, PageCount,
 * RowCount), and ShowPage sends each paging command to the loader of the current tab. The order
 * actions (return, reverse checkout, pay) open dialogs and then run the order search again. The
 * daily statement builds print lines, keeps them for the print command, and shows them as text
 * blocks in the panel passed to the constructor.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View.DataQueryFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.PrintModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    public class OrderListUserControlViewModel : BaseViewModel
    {
        #region 变量
        /// <summary>
        /// Index of the active tab, 0 to 4. InitTabItem, GetPageSize and ShowPage all branch on it,
        /// so it decides which query the shared paging commands run.
        /// </summary>
        private int m_TabSelectedIndex;//页面加载
        /// <summary>
        /// Business-day window shown on the overview tab. initDataOverView moves it one day back or
        /// forward when the current time falls outside CommBusiness.startdate..enddate.
        /// </summary>
        DateTime m_OverViewStartDate;
        DateTime m_OverViewEndDate;
        private FirstPageDataViewDto m_DataOverView;
        private ObservableCollection<object> m_DataOverViewProjectList;
        private ObservableCollection<object> m_DataOverViewProductList;
        /// <summary>
        /// 0 after sorting by amount, 1 after sorting by quantity. Only the two overview sort
        /// commands set it.
        /// </summary>
        private int m_SortType;
        /// <summary>
        /// Height and visibility of one screen section. The constructor sets them from
        /// chescardflag: 1 gives Collapsed and height 0, any other value gives Visible and height
        /// 97.
        /// </summary>
        private int m_ZSHeight;
        private Visibility m_ZSVisibilitity;
        private ObservableCollection<t_sale_masterDto> m_BindSaleMasterList;
        private t_sale_masterDto m_SelectSaleMaster;
        private DateTime m_OrderStartTime;
        private DateTime m_OrderEndTime;
        /// <summary>
        /// Bill number, member number and bed number filters. ActionSearchOrderListCommand passes
        /// them unchanged to GetOderList.
        /// </summary>
        private string m_OrderBillNo;
        private string m_OrderVipNo;
        private string m_OrderBedNo;
        //单据标识（单据标识：0编辑，1已结账，2挂单，3作废，4锁台，5来自第三方，6线下来单，7全部挂单，11全部）
        private string m_OrderFlag;
        //单据标识(仅判断是否是详情中全部)
        private Visibility m_OrderFlagVisibility;
        //合计
        private ObservableCollection<SumModel> m_SumModel;
        /// <summary>
        /// Passed as a filter to GetOderList together with the other order fields.
        /// </summary>
        private string m_handcardno;//手牌号

        /// <summary>
        /// 支付方式
        /// </summary>
        public ObservableCollection<Object> PaywayList { get; }

        /// <summary>
        /// Selected payment-method name. The value "全部" (all) is sent to the order query as an
        /// empty string, so it adds no payment filter.
        /// </summary>
        private string m_SelectPayName;
        private bool isSuccess;
        #endregion
        #region 框架属性
        /// <summary>
        /// The setter stores the value before it calls InitTabItem. GetPageSize reads
        /// TabSelectedIndex during that call, so it must already hold the new index. Assigning the
        /// same index again reloads the tab.
        /// </summary>
        public int TabSelectedIndex
        {
            get { return m_TabSelectedIndex; }
            set
            {
                m_TabSelectedIndex = value;
                InitTabItem(value);
                RaisePropertyChanged(() => TabSelectedIndex);
            }
        }

        public DateTime OverViewStartDate
        {
            get { return m_OverViewStartDate; }
            set
            {
                m_OverViewStartDate = value;
                RaisePropertyChanged(() => OverViewStartDate);
            }
        }

        public DateTime OverViewEndDate
        {
            get { return m_OverViewEndDate; }
            set
            {
                m_OverViewEndDate = value;
            }
        }

        /// <summary>
        /// Report data for the overview tab. ActionDataViewOrderByAmtCommand and
        /// ActionDataViewOrderByQtyCommand read Report5List and Report6List from it.
        /// </summary>
        public FirstPageDataViewDto DataOverView
        {
            get { return m_DataOverView; }
            set
            {
                m_DataOverView = value;
                RaisePropertyChanged(() => DataOverView);
            }
        }

        public ObservableCollection<object> DataOverViewProjectList
        {
            get { return m_DataOverViewProjectList; }
            set
            {
                m_DataOverViewProjectList = value;
                RaisePropertyChanged("DataOverViewProjectList");
            }
        }

        public ObservableCollection<object> DataOverViewProductList
        {
            get { return m_DataOverViewProductList; }
            set
            {
                m_DataOverViewProductList = value;
                RaisePropertyChanged("DataOverViewProductList");
            }
        }

        public int SortType
        {
            get { return m_SortType; }
            set
            {
                m_SortType = value;
                RaisePropertyChanged(() => SortType);
            }
        }

        public int ZSHeight
        {
            get { return m_ZSHeight; }
            set
            {
                m_ZSHeight = value;
                RaisePropertyChanged(() => ZSHeight);
            }
        }

        public Visibility ZSVisibilitity
        {
            get { return m_ZSVisibilitity; }
            set
            {
                m_ZSVisibilitity = value;
                RaisePropertyChanged(() => ZSVisibilitity);
            }
        }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand around the private action
        /// method, and the same holds for every command below.
        /// </summary>
        public ICommand DataViewOrderByAmtCommand
        {
            get { return new RelayCommand(ActionDataViewOrderByAmtCommand); }
        }

        public ICommand DataViewOrderByQtyCommand
        {
            get { return new RelayCommand(ActionDataViewOrderByQtyCommand); }
        }

        /// <summary>
        /// Current page of orders returned by GetOderList. ActionSearchOrderListCommand replaces
        /// the whole collection instead of changing its items.
        /// </summary>
        public ObservableCollection<t_sale_masterDto> BindSaleMasterList
        {
            get { return m_BindSaleMasterList; }
            set
            {
                m_BindSaleMasterList = value;
                RaisePropertyChanged(() => BindSaleMasterList);
            }
        }

        /// <summary>
        /// Row selected in the order grid. The detail, return, reverse and pay actions do nothing
        /// while it is null.
        /// </summary>
        public t_sale_masterDto SelectSaleMaster
        {
            get { return m_SelectSaleMaster; }
            set
            {
                m_SelectSaleMaster = value;
                RaisePropertyChanged(() => SelectSaleMaster);
            }
        }

        public DateTime OrderStartTime
        {
            get { return m_OrderStartTime; }
            set
            {
                m_OrderStartTime = value;
                RaisePropertyChanged(() => OrderStartTime);
            }
        }

        public DateTime OrderEndTime
        {
            get { return m_OrderEndTime; }
            set
            {
                m_OrderEndTime = value;
                RaisePropertyChanged(() => OrderEndTime);
            }
        }

        public string OrderBillNo
        {
            get { return m_OrderBillNo; }
            set
            {
                m_OrderBillNo = value;
                RaisePropertyChanged(() => OrderBillNo);
            }
        }

        public string OrderVipNo
        {
            get { return m_OrderVipNo; }
            set
            {
                m_OrderVipNo = value;
                RaisePropertyChanged(() => OrderVipNo);
            }
        }

        public string OrderBedNo
        {
            get { return m_OrderBedNo; }
            set
            {
                m_OrderBedNo = value;
                RaisePropertyChanged(() => OrderBedNo);
            }
        }

        public string OrderFlag
        {
            get { return m_OrderFlag; }
            set
            {
                m_OrderFlag = value;
                RaisePropertyChanged(() => OrderFlag);
            }
        }

        public Visibility OrderFlagVisibility
        {
            get { return m_OrderFlagVisibility; }
            set
            {
                m_OrderFlagVisibility = value;
                RaisePropertyChanged(() => OrderFlagVisibility);
            }
        }

        /// <summary>
        /// Totals row for the order grid. CalcOrderTotal always leaves exactly one item in it.
        /// </summary>
        public ObservableCollection<SumModel> SumModel
        {
            get { return m_SumModel; }
            set
            {
                m_SumModel = value;
                RaisePropertyChanged("SumModel");
            }
        }

        public string handcardno
        {
            get { return m_handcardno; }
            set
            {
                m_handcardno = value;
                RaisePropertyChanged(() => handcardno);
            }
        }

        public string SelectPayName
        {
            get { return m_SelectPayName; }
            set
            {
                m_SelectPayName = value;
                RaisePropertyChanged("SelectPayName");
            }
        }

        public ICommand SearchOrderListCommand
        {
            get { return new RelayCommand(ActionSearchOrderListCommand); }
        }

        public ICommand PrintOrderCommand
        {
            get { return new RelayCommand(ActionPrintOrderCommand); }
        }

        public ICommand ShowOrderDetailCommand
        {
            get { return new RelayCommand(ActionShowOrderDetailCommand); }
        }

        public ICommand OrderReturnCommand
        {
            get { return new RelayCommand(ActionOrderReturnCommand); }
        }

        public ICommand OrderReverseCommand
        {
            get { return new RelayCommand(ActionOrderReverseCommand); }
        }

        public ICommand PayOrderCommand
        {
            get { return new RelayCommand(ActionPayOrderCommand); }
        }

        public ICommand OrderFlagCommand
        {
            get { return new RelayCommand(ActionOrderFlagCommand); }
        }
        #endregion

        #region 库存查询 属性
        /// <summary>
        /// Stays null until the stock tab is first opened. initPageStock uses null as the signal to
        /// load the product types and counters once.
        /// </summary>
        private queryConditionDto m_queryCondStock;
        private ObservableCollection<StockProductCounterDetailDto> m_StockList;
        private StockProductCounterDetailDto m_SelectedStorageItem;
        private ObservableCollection<object> m_CounterList;
        private ObservableCollection<object> m_ProductTypeList;
        //总行数
        private int m_rowsCountStock;
        //合计
        private ObservableCollection<SumModel> m_SumModelStock;

        /// <summary>
        /// Counter list with a leading "全部" (all) entry. It is filled on a background task in
        /// initPageStock.
        /// </summary>
        private List<t_bi_counterDto> dbCounterList;
        /// <summary>
        /// Product types with a leading "全部" entry whose code is empty. It is loaded once when the
        /// stock tab is first opened.
        /// </summary>
        private List<t_bi_typeDto> dbProductTypes;

        public queryConditionDto queryCondStock
        {
            get { return m_queryCondStock; }
            set
            {

                m_queryCondStock = value;
                RaisePropertyChanged(() => queryCondStock);
            }
        }

        public ObservableCollection<StockProductCounterDetailDto> StockList
        {
            get { return m_StockList; }
            set
            {
                m_StockList = value;
                RaisePropertyChanged(() => StockList);
            }
        }

        public StockProductCounterDetailDto SelectedStorageItem
        {
            get { return m_SelectedStorageItem; }
            set
            {
                m_SelectedStorageItem = value;
                RaisePropertyChanged(() => SelectedStorageItem);
            }
        }

        public ObservableCollection<object> CounterList
        {
            get { return m_CounterList; }
            set
            {
                m_CounterList = value;
                RaisePropertyChanged("CounterList");
            }
        }

        public ObservableCollection<object> ProductTypeList
        {
            get { return m_ProductTypeList; }
            set
            {
                m_ProductTypeList = value;
                RaisePropertyChanged("ProductTypeList");
            }
        }

        public int rowsCountStock
        {
            get { return m_rowsCountStock; }
            set
            {
                m_rowsCountStock = value;
                RaisePropertyChanged(() => rowsCountStock);
            }
        }

        public ObservableCollection<SumModel> SumModelStock
        {
            get { return m_SumModelStock; }
            set
            {
                m_SumModelStock = value;
                RaisePropertyChanged(() => SumModelStock);
            }
        }
        #endregion

        #region 库存查询 命令
        public ICommand StockSearchCommand
        {
            get { return new RelayCommand(ActionStockSearchCommand); }
        }

        public ICommand ShowStockInDetailCommand
        {
            get { return new RelayCommand(ActionShowStockInDetailCommand); }
        }

        public ICommand ShowStockOutDetailCommand
        {
            get { return new RelayCommand(ActionShowStockOutDetailCommand); }
        }
        #endregion

        #region 库存调整 属性
        /// <summary>
        /// Stays null until the stock adjustment tab is first opened. initPageStockAdjust then
        /// fills it with a default date window, type 0 and an empty bill number.
        /// </summary>
        private queryConditionDto m_queryCondStockAdjust;
        private ObservableCollection<t_kc_modify_masterDto> m_StockAdjustList;
        private t_kc_modify_masterDto m_SelectedStockAdjustItem;
        /// <summary>
        /// Total adjustment rows from the last page-1 query. initPageStockAdjust copies it back
        /// into RowCount when the tab is opened again.
        /// </summary>
        private int m_rowsCountStockAdjust;
        private ObservableCollection<object> m_StockAdjustTypeList;

        public queryConditionDto queryCondStockAdjust
        {
            get { return m_queryCondStockAdjust; }
            set
            {
                m_queryCondStockAdjust = value;
                RaisePropertyChanged(() => queryCondStockAdjust);
            }
        }

        public ObservableCollection<t_kc_modify_masterDto> StockAdjustList
        {
            get { return m_StockAdjustList; }
            set
            {
                m_StockAdjustList = value;
                RaisePropertyChanged(() => StockAdjustList);
            }
        }

        public t_kc_modify_masterDto SelectedStockAdjustItem
        {
            get { return m_SelectedStockAdjustItem; }
            set
            {
                m_SelectedStockAdjustItem = value;
                RaisePropertyChanged(() => SelectedStockAdjustItem);
            }
        }

        public int rowsCountStockAdjust
        {
            get { return m_rowsCountStockAdjust; }
            set
            {
                m_rowsCountStockAdjust = value;
                RaisePropertyChanged(() => rowsCountStockAdjust);
            }
        }

        public ObservableCollection<object> StockAdjustTypeList
        {
            get { return m_StockAdjustTypeList; }
            set
            {
                m_StockAdjustTypeList = value;
                RaisePropertyChanged("StockAdjustTypeList");
            }
        }
        #endregion

        #region 库存调整 命令
        public ICommand StockAdjustNewCommand
        {
            get { return new RelayCommand(ActionStockAdjustNewCommand); }
        }

        public ICommand StockAdjustSearchCommand
        {
            get { return new RelayCommand(ActionStockAdjustSearchCommand); }
        }

        public ICommand StockAdjustEditCommand
        {
            get { return new RelayCommand(ActionStockAdjustEditCommand); }
        }
        #endregion

        #region 分页 属性
        /// <summary>
        /// Shared by every paged tab. Each loader overwrites these values, so they always describe
        /// the tab that loaded last.
        /// </summary>
        private int m_RowCount;//总行数
        private int m_CurrentPage;//当前页码
        private int m_PageCount;//总页码
        private int m_OnePageRows;//每页条数 0：自动填充 >0按每页显示条数
        /// <summary>
        /// Divisor in every PageCount formula. It comes from GetPageSize, or from OnePageRows when
        /// that is positive.
        /// </summary>
        private int m_PageSize;//实际每页显示条数
        //总行数
        public int RowCount
        {
            get { return m_RowCount; }
            set
            {
                m_RowCount = value;
                RaisePropertyChanged(() => RowCount);
            }
        }

        //当前页码
        public int CurrentPage
        {
            get { return m_CurrentPage; }
            set
            {
                m_CurrentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        //总页码
        public int PageCount
        {
            get { return m_PageCount; }
            set
            {
                m_PageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        //每页条数
        public int OnePageRows
        {
            get { return m_OnePageRows; }
            set
            {
                m_OnePageRows = value;
                RaisePropertyChanged(() => OnePageRows);
            }
        }

        //实际每页显示条数
        public int PageSize
        {
            get { return m_PageSize; }
            set
            {
                m_PageSize = value;
                RaisePropertyChanged(() => PageSize);
            }
        }
        #endregion

        #region 分页 命令
        //跳转首页
        public ICommand FirstPageCommand
        {
            get { return new RelayCommand(ActionFirstPageCommand); }
        }

        //上一页
        public ICommand PageUpCommand
        {
            get { return new RelayCommand(ActionPageUpCommand); }
        }

        //下一页
        public ICommand PageDownCommand
        {
            get { return new RelayCommand(ActionPageDownCommand); }
        }

        //跳转末页
        public ICommand EndPageCommand
        {
            get { return new RelayCommand(ActionEndPageCommand); }
        }

        //自动（按大小）显示多少行数据
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get { return new RelayCommand(ActionOnePageRowsSelectionChangedCommand); }
        }

        #endregion
        #region 交班日结打印 属性        
        private DateTime m_DailyOrderStartTime;
        private DateTime m_DailyOrderEndTime;
        /// <summary>
        /// Number of copies printed by ActionDailyStatementPrintCommand. The constructor sets it to
        /// 1.
        /// </summary>
        private int m_PrintQty;
        //日结打印内容
        private List<string> OBVINORPrintItems { get; set; }
        //panel
        private System.Windows.Controls.WrapPanel WrapPanel;
        public DateTime DailyOrderStartTime
        {
            get { return m_DailyOrderStartTime; }
            set
            {
                m_DailyOrderStartTime = value;
                RaisePropertyChanged(() => DailyOrderStartTime);
            }
        }

        public DateTime DailyOrderEndTime
        {
            get { return m_DailyOrderEndTime; }
            set
            {
                m_DailyOrderEndTime = value;
                RaisePropertyChanged(() => DailyOrderEndTime);
            }
        }

        public int PrintQty
        {
            get { return m_PrintQty; }
            set
            {
                m_PrintQty = value;
                RaisePropertyChanged(() => PrintQty);
            }
        }
        #endregion
        #region 交班日结打印 命令
        public ICommand DailyStatementPrintCommand
        {
            get { return new RelayCommand(ActionDailyStatementPrintCommand); }
        }

        public ICommand SearchDailyCommand
        {
            get { return new RelayCommand(ActionSearchDailyCommand); }
        }
        #endregion

        #region 业务类
        /// <summary>
        /// Business objects are created once per view-model instance and used by the tab loaders
        /// and actions below.
        /// </summary>
        IHandOverBusiness handOverBusiness = new HandOverBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();
        IProductBusiness productBusiness = new ProductBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IApiStockBusiness apiStockBusiness = new ApiStockBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        IReturnBusiness returnBusiness = new ReturnBusiness();
        IOrderBusiness orderBusiness = new OrderBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IPayBusiness payBusiness = new PayBusiness();
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderListUserControlViewModel(WrapPanel wrapPanel)
        {
            // Backing fields are set directly so that no change notifications fire. All
            // collections must exist before TabSelectedIndex = 0 runs, because that loads the
            // overview tab, which clears DataOverViewProjectList and DataOverViewProductList.
            m_OverViewStartDate = CommBusiness.startdate;
            m_OverViewEndDate = CommBusiness.enddate;
            m_DataOverView = new FirstPageDataViewDto();
            m_DataOverViewProjectList = new ObservableCollection<object>();
            m_DataOverViewProductList = new ObservableCollection<object>();
            m_BindSaleMasterList = new ObservableCollection<t_sale_masterDto>();
            m_SumModel = new ObservableCollection<SumModel>();

            PaywayList = new ObservableCollection<object>();
            m_SelectPayName = "全部";

            m_StockList = new ObservableCollection<StockProductCounterDetailDto>();
            m_CounterList = new ObservableCollection<object>();		//柜台
            m_ProductTypeList = new ObservableCollection<object>();		//货品类型
            m_SumModelStock = new ObservableCollection<SumModel>();

            m_StockAdjustList = new ObservableCollection<t_kc_modify_masterDto>();
            m_StockAdjustTypeList = new ObservableCollection<object>();

            //当前页码
            m_CurrentPage = 1;
            //日结
            m_DailyOrderStartTime = DateTime.Today;
            // Last second of today: tomorrow at midnight minus one second, that is 23:59:59 today.
            m_DailyOrderEndTime = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            m_PrintQty = 1;
            // Loads the overview tab during construction, which may show an authorisation dialog
            // and calls the report service. WrapPanel is assigned after this, which works because
            // tab 0 does not use it.
            TabSelectedIndex = 0;

            WrapPanel = wrapPanel;

            // PaywayList gets a synthetic "全部" (all) entry first, then the stored payment methods,
            // skipping null items and items with a blank name. If the lookup returns null or an
            // empty list, only "全部" remains.
            List<t_bi_paywayDto> AllPaywayList = payBusiness.GetPaywayList();
            PaywayList.Clear();
            PaywayList.Add(new t_bi_paywayDto()
            {
                name = "全部",
            });
            if (AllPaywayList != null && AllPaywayList.Count > 0)
            {
                foreach (var item in AllPaywayList)
                {
                    if (item != null && !string.IsNullOrWhiteSpace(item.name))
                    {
                        PaywayList.Add(item);
                    }
                }
            }

            // The flag decides whether one section is shown. 1 collapses it to height 0; any other
            // value shows it at height 97.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                ZSVisibilitity = Visibility.Collapsed;
                ZSHeight = 0;
            }
            else
            {
                ZSVisibilitity = Visibility.Visible;
                ZSHeight = 97;
            }
        }

        //切换Tab
        private void InitTabItem(int index)
        {
            // Tabs 0 to 4 each have their own loader; any other index does nothing.
            switch (index)
            {
                case 0:
                    initDataOverView();
                    break;
                case 1:
                    initOrderSearch();
                    break;
                case 2:
                    initSearchDaily();
                    break;
                case 3:
                    initPageStock();
                    break;
                case 4:
                    initPageStockAdjust();
                    break;
            }
        }

        #region 数据总览
        /// <summary>
        /// If the user lacks the permission, an authorisation dialog opens. Only an explicit false
        /// result stops the load; any other result continues.
        /// </summary>
        private void initDataOverView()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.数据总览))
            {
                var win = new VelmeVel.UI.UserAuth(EnumPermission.数据总览);
                var flag = win.ShowDialog();
                if (flag == false)
                {
                    return;
                }
            }
            // On failure the method returns early, so the previous DataOverView and its lists stay
            // on screen.
            var response = ClientSynBusiness.getReport1();
            if (!response.Success)
            {
                return;
            }

            DataOverView = (FirstPageDataViewDto)response.Data;

            // Moves the overview window by one day when the current time is outside the business
            // day: before CommBusiness.startdate gives the previous day, after
            // CommBusiness.enddate gives the next day. Inside the window the dates set by the
            // constructor stay unchanged.
            var currentTime = DateTime.Now;
            if (currentTime < CommBusiness.startdate)
            {
                OverViewStartDate = CommBusiness.startdate.AddDays(-1);
                OverViewEndDate = CommBusiness.enddate.AddDays(-1);
            }
            else if (currentTime > CommBusiness.enddate)
            {
                OverViewStartDate = CommBusiness.startdate.AddDays(1);
                OverViewEndDate = CommBusiness.enddate.AddDays(1);
            }
            // After a load the lists are always sorted by amount, and SortType is reset to 0.
            ActionDataViewOrderByAmtCommand();
        }

        //按照销售金额排序
        private void ActionDataViewOrderByAmtCommand()
        {
            SortType = 0;
            // The old collection is cleared and then replaced by a new one through the setter,
            // which raises the change notification. A null report list leaves an empty collection.
            DataOverViewProjectList.Clear();
            if (DataOverView.Report5List != null)
            {
                // Project report rows sorted by projectamt and product rows sorted by rramt, both
                // in descending order.
                DataOverViewProjectList = DataOverView.Report5List.OrderByDescending(c => c.projectamt).ToObservableCollection<object>();
            }
            DataOverViewProductList.Clear();
            if (DataOverView.Report6List != null)
            {
                DataOverViewProductList = DataOverView.Report6List.OrderByDescending(c => c.rramt).ToObservableCollection<object>();
            }
        }
        //按照销售数量排序
        private void ActionDataViewOrderByQtyCommand()
        {
            SortType = 1;
            DataOverViewProjectList.Clear();
            if (DataOverView.Report5List != null)
            {
                // The quantity sort uses projectqty for projects and qty for products, again in
                // descending order.
                DataOverViewProjectList = DataOverView.Report5List.OrderByDescending(c => c.projectqty).ToObservableCollection<object>();
            }
            DataOverViewProductList.Clear();
            if (DataOverView.Report6List != null)
            {
                DataOverViewProductList = DataOverView.Report6List.OrderByDescending(c => c.qty).ToObservableCollection<object>();
            }
        }
        #endregion
        #region 订单查询
        /// <summary>
        /// Prompts for authorisation when the permission is missing; only an explicit false result
        /// from the dialog stops the load.
        /// </summary>
        private void initOrderSearch()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.订单查询))
            {
                var win = new VelmeVel.UI.UserAuth(EnumPermission.订单查询);
                var flag = win.ShowDialog();
                if (flag == false)
                {
                    return;
                }
            }

            //当前日期
            var currentTime = DateTime.Now;
            // Picks the business day that contains the current time. For example, if the day
            // starts at 08:00 and it is 06:00 now, the range of the day before is used.
            if (currentTime < CommBusiness.startdate)
            {
                //上一个营业日
                OrderStartTime = CommBusiness.startdate.AddDays(-1);
                OrderEndTime = CommBusiness.enddate.AddDays(-1);
            }
            else if (currentTime > CommBusiness.enddate)
            {
                //下一个营业日
                OrderStartTime = CommBusiness.startdate.AddDays(1);
                OrderEndTime = CommBusiness.enddate.AddDays(1);
            }
            else
            {
                OrderStartTime = CommBusiness.startdate;
                OrderEndTime = CommBusiness.enddate;
            }

            // TabSelectedIndex is already 1 here, so the page size comes from the screen height.
            PageSize = GetPageSize();
            string DBOrderFlag = paramBusiness.GetParameter(Constants.OrderFlag);
            OrderFlag = DBOrderFlag;
            // The order-flag selector is only visible when CommBusiness.getallorder is "1".
            OrderFlagVisibility = (CommBusiness.getallorder == "1" ? Visibility.Visible : Visibility.Collapsed);

            // Starts from page 1 so that ActionSearchOrderListCommand recomputes PageCount.
            CurrentPage = 1;
            ActionSearchOrderListCommand();
        }

        //搜索
        public void ActionSearchOrderListCommand()
        {
            // An empty or "全部" payment name becomes an empty string, which applies no payment
            // filter.
            string selectPayname = "";
            if (!string.IsNullOrWhiteSpace(SelectPayName) && !SelectPayName.Equals("全部"))
            {
                selectPayname = SelectPayName;
            }
            // Sends every filter and the page window (CurrentPage, PageSize) to the order service.
            var response = apiOrderBusiness.GetOderList(OrderStartTime, OrderEndTime, OrderBedNo, OrderVipNo,
                OrderBillNo, CurrentPage, PageSize, OrderFlag, handcardno, selectPayname);
            if (response.Success && response.Data != null)
            {
                // RowCount first takes the size of the returned page. When Data2 carries a
                // summary, its total replaces that count and the totals row is rebuilt from its
                // sum data.
                BindSaleMasterList = response.Data as ObservableCollection<t_sale_masterDto>;
                RowCount = BindSaleMasterList.Count();
            }
            if (response.Success && response.Data2 != null)
            {
                var salemasterdatadto = response.Data2 as t_salemasterdata;
                RowCount = salemasterdatadto.total;
                CalcOrderTotal(salemasterdatadto.sumdata);
            }
            //计算分页
            if (CurrentPage == 1)
            {
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
        }

        //订单打印
        public void ActionPrintOrderCommand()
        {
            CMessageBox.Show("打印账单");
        }

        //查看详情
        public void ActionShowOrderDetailCommand()
        {
            // Opens the detail dialog for the selected order, owned by the hosting window, and
            // waits for it to close.
            if (this.SelectSaleMaster == null)
            {
                return;
            }
            var orderDetailView = new OrderDetailView(this.SelectSaleMaster)
            {
                Owner = this.OwnerWindow
            };

            orderDetailView.ShowDialog();
        }

        //订单退货
        private void ActionOrderReturnCommand()
        {
            // The list is refreshed after the return dialog closes, whatever the dialog's result.
            if (SelectSaleMaster == null)
            {
                return;
            }
            //退货操作权限
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.订单退货))
            {
                var authwin = new VelmeVel.UI.UserAuth(EnumPermission.订单退货);
                var result = authwin.ShowDialog();
                if (result == false)
                {
                    return;
                }
            }
            OrderReturnView orderReturnView = new OrderReturnView(SelectSaleMaster);
            orderReturnView.ShowDialog();
            ActionSearchOrderListCommand();
        }

        //反结账
        private void ActionOrderReverseCommand()
        {
            // Word used in the confirmation text: "手牌" when OperationMode is "2", otherwise a
            // localised name from the language file.
            var caption = "";
            if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "2")
            {
                caption = "手牌";
            }
            else
            {
                caption = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
            }

            if (SelectSaleMaster == null)
            {
                return;
            }
            t_sale_masterDto sale_MasterDto = null;
            //获取订单详情
            var result = apiOrderBusiness.GetOderDetails(SelectSaleMaster.saleid);
            if (result.Success)
            {
                sale_MasterDto = result.Data as t_sale_masterDto;
            }
            //有线上支付
            if (sale_MasterDto != null && sale_MasterDto.SalePaywayDtos.Any(i => i.payid == Constants.PAY_WECHAT || i.payid == Constants.PAY_ALIPAY || i.payid == Constants.PAY_UNIONPAY))
            {
                t_sale_paywayDto t_Sale_Payway = sale_MasterDto.SalePaywayDtos.FirstOrDefault(c => c.payid == Constants.PAY_ALIPAY || c.payid == Constants.PAY_WECHAT || c.payid == Constants.PAY_UNIONPAY || c.payid == Constants.PAY_DCPAY);
                if (t_Sale_Payway != null)
                {
                    var warning = new OnlinePayRefundWarning(t_Sale_Payway.payname, "反结账提示");
                    var reulst = warning.ShowDialog();
                    if (reulst == false)
                    {
                        return;
                    }
                }
            }
            else
            {
                // Without an online payment, any answer other than Yes cancels the reverse
                // checkout.
                if (CMessageBox.Show("确认反结账吗？反结账后订单回到" + caption + "内", "提示", "注：反结账后，订单金额自动原路退回！", CMessageBoxButton.YesNo) != CMessageBoxResult.Yes)
                {
                    return;
                }
            }

            //判断如果当前营业日已经交班就不能进行反结账
            t_sale_loginDto saleLogin = handOverBusiness.GetSaleLogin();
            if (saleLogin != null)
            {
                if (SelectSaleMaster.billdate <= saleLogin.logintime)
                {
                    CMessageBox.Show("当前订单已经交班，不支持反结账");
                    return;
                }
            }
            //反结账权限
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.反结账))
            {
                var authwin = new VelmeVel.UI.UserAuth(EnumPermission.反结账);
                var r = authwin.ShowDialog();
                if (r == false)
                {
                    return;
                }
            }

            //再次确认反结账是否成功
            var response = apiOrderBusiness.NewOrderRetPay(SelectSaleMaster.saleid);
            if (!response.Success)
            {
                CMessageBox.Show(response.Message);
                isSuccess = true;
                return;
            }
            else
            {
                isSuccess = false;
                //反结账完成后要删掉t_Sale_Payway的支付信息
                orderBusiness.DeleteSalePayway(SelectSaleMaster.saleid);
                //然后更改订单退货状态
                orderBusiness.UpdateOderReturnpay(SelectSaleMaster.saleid, 1);
            }
            ActionSearchOrderListCommand();
        }

        //结账
        private void ActionPayOrderCommand()
        {
            // Opens the checkout dialog for the selected order. Only a true result sets the
            // return-pay state back to 0, but the list is refreshed in every case.
            if (SelectSaleMaster == null)
            {
                return;
            }
            OderReverseView orderReverseView = new OderReverseView(SelectSaleMaster);
            var response = orderReverseView.ShowDialog();
            if (response == true)
            {
                orderBusiness.UpdateOderReturnpay(SelectSaleMaster.saleid, 0);
            }
            ActionSearchOrderListCommand();
        }

        //合计
        public void CalcOrderTotal(t_salemaster_sumdata sumdata)
        {
            // Reuses the existing collection when there is one, so the bound grid keeps the same
            // instance.
            if (SumModel == null)
            {
                SumModel = new ObservableCollection<SumModel>();
            }
            else
            {
                SumModel.Clear();
            }
            // Copies the server totals into one SumModel row. If either the order list or sumdata
            // is null, an empty SumModel row is added instead, so the grid still shows a single
            // totals line.
            if (BindSaleMasterList != null && sumdata != null)
            {
                SumModel.Add(new SumModel()
                {
                    ttlretailamt = sumdata.retailamt,
                    ttldiscountamt = sumdata.discountamt,
                    ttlamt = sumdata.amt,
                    ttlroundamt = sumdata.roundamt,
                    ttlpayment = sumdata.payment,
                    ttlchangeamt = sumdata.changeamt,
                    ttlpreferentialamt = sumdata.preferentialamt
                });
            }
            else
            {
                SumModel.Add(new SumModel());
            }
        }

        //单据隐藏/显示
        private void ActionOrderFlagCommand()
        {
            // Saves the current OrderFlag as a "MemoryParam" parameter for this SID and SPID under
            // Constants.OrderFlag. initOrderSearch reads that value back next time.
            t_bi_parameter t_BI_Parameter = new t_bi_parameter
            {
                code = Constants.OrderFlag,
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = OrderFlag
            };
            paramBusiness.UpdateParameter(t_BI_Parameter);
        }
        #endregion
        #region 库存查询
        private void initPageStock()
        {
            // Prompts for authorisation when the permission is missing; only an explicit false
            // result stops the load.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.库存查询))
            {
                var win = new VelmeVel.UI.UserAuth(EnumPermission.库存查询);
                var flag = win.ShowDialog();
                if (flag == false)
                {
                    return;
                }
            }

            // One-time setup on the first visit. Later visits keep the loaded lists and the user's
            // filters.
            if (queryCondStock == null)
            {
                queryCondStock = new queryConditionDto();

                //货品类型
                dbProductTypes = productBusiness.GetProductTypeList();
                // The "全部" entry has an empty code and sits at index 0, ahead of the real product
                // types.
                dbProductTypes.Insert(0, new t_bi_typeDto()
                {
                    code = "",
                    name = "全部"
                });
                ProductTypeList = dbProductTypes.ToObservableCollection<object>();

                // Counters are fetched on a background task, so the stock search below can run
                // before CounterList is filled. If the call fails, CounterList stays empty, and
                // because queryCondStock is no longer null the fetch is not repeated on later
                // visits.
                Task.Factory.StartNew(() =>
                {
                    //在线时查询门店柜台
                    var clientResult = apiStockBusiness.GetContainerList();
                    if (clientResult.Success)
                    {
                        dbCounterList = (List<t_bi_counterDto>)clientResult.Data;
                        dbCounterList.Insert(0, new t_bi_counterDto() { counterid = "", countername = "全部" });
                        CounterList = dbCounterList.ToObservableCollection<object>();
                    }
                });
            }

            // Restores the stock row count from the previous stock query before the new search
            // replaces it.
            RowCount = rowsCountStock;

            PageSize = GetPageSize();
            ActionStockSearchCommand();
        }

        //显示数据  1.柜台、商品类别 2.货号 精确搜索 3. 名称 合并搜索 4. 模糊搜索
        private void ActionStockSearchCommand()
        {
            // Every stock search starts again at page 1, where ShowPageStock also reloads the row
            // count and totals.
            ActionFirstPageCommand();
        }

        //分页搜索显示
        private void ShowPageStock()
        {
            // ArrayData holds the total row count at index 0, a SumModel at index 1 and the page
            // rows at index 2. An unsuccessful response shows its message and leaves the grid
            // unchanged.
            var response = apiStockBusiness.GetStockList(queryCondStock, CurrentPage, PageSize);
            if (!response.Success)
            {
                CMessageBox.Show(response.Message);
                return;
            }
            if (response.ArrayData == null)
            {
                return;
            }

            // Only the page-1 response is used to refresh the total, the totals row and PageCount.
            // For example, 100 rows at 12 per page gives 8, plus 1 for the remainder, so 9 pages.
            if (CurrentPage == 1)
            {
                rowsCountStock = 0;
                if (response.ArrayData[0] != null)
                {
                    rowsCountStock = Convert.ToInt32(response.ArrayData[0]);
                }

                SumModel sumModel = new SumModel();
                // When index 1 is null, an empty SumModel is shown so that the totals row still
                // exists.
                if (response.ArrayData[1] != null)
                {
                    sumModel = (SumModel)response.ArrayData[1];
                }
                SumModelStock.Clear();
                SumModelStock.Add(sumModel);
                RowCount = rowsCountStock;
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
            // Cleared first, so the grid is empty if index 2 is null.
            StockList.Clear();

            if (response.ArrayData[2] != null)
            {
                StockList = ((List<StockProductCounterDetailDto>)response.ArrayData[2]).ToObservableCollection();
            }
        }

        //查看入库单
        private void ActionShowStockInDetailCommand()
        {
            // Opens the stock-in records for the selected stock row, owned by the hosting window.
            // Nothing happens without a selection.
            if (SelectedStorageItem == null)
                return;

            var detailView = new StockInDetailView(SelectedStorageItem)
            {
                Owner = OwnerWindow
            };

            detailView.ShowDialog();

        }

        //查看出库单
        private void ActionShowStockOutDetailCommand()
        {
            // Same as the stock-in view, but shows the stock-out records for the selected row.
            if (SelectedStorageItem == null)
                return;

            var detailView = new StockOutDetailView(SelectedStorageItem)
            {
                Owner = OwnerWindow
            };

            detailView.ShowDialog();

        }
        #endregion
        #region 库存调整
        //库存调整初始化
        private void initPageStockAdjust()
        {
            // Prompts for authorisation when the permission is missing; only an explicit false
            // result stops the load.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.库存调整查询))
            {
                var win = new VelmeVel.UI.UserAuth(EnumPermission.库存调整查询);
                var flag = win.ShowDialog();
                if (flag == false)
                {
                    return;
                }
            }

            // The query object is created once, with the business day that contains the current
            // time, type 0 and an empty bill number. Later visits keep what the user changed.
            if (queryCondStockAdjust == null)
            {
                queryCondStockAdjust = new queryConditionDto();

                //当前日期
                var currentTime = DateTime.Now;
                if (currentTime < CommBusiness.startdate)
                {
                    //上一个营业日
                    queryCondStockAdjust.startTime = CommBusiness.startdate.AddDays(-1);
                    queryCondStockAdjust.endTime = CommBusiness.enddate.AddDays(-1);
                }
                else if (currentTime > CommBusiness.enddate)
                {
                    //下一个营业日
                    queryCondStockAdjust.startTime = CommBusiness.startdate.AddDays(1);
                    queryCondStockAdjust.endTime = CommBusiness.enddate.AddDays(1);
                }
                else
                {
                    queryCondStockAdjust.endTime = CommBusiness.enddate;
                    queryCondStockAdjust.startTime = CommBusiness.startdate;
                }

                queryCondStockAdjust.type = 0;
                queryCondStockAdjust.billNo = "";
            }
            //存储调整类型
            var list = apiStockBusiness.GetStockAdjustTypeList(true);
            StockAdjustTypeList = list.ToObservableCollection();
            RowCount = rowsCountStockAdjust;
            PageSize = GetPageSize();
            // PageCount is computed here from the count kept from the previous stock-adjust
            // query, and ShowPageStockAdjust recomputes it when page 1 is loaded.
            PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            //查询列表
            ActionStockAdjustSearchCommand();
        }

        //显示数据
        private void ActionStockAdjustSearchCommand()
        {
            ActionFirstPageCommand();
        }

        private void ShowPageStockAdjust()
        {
            // Reads the row count from ArrayData[0] and the rows from ArrayData[2]; index 1 is not
            // used here. An unsuccessful response shows its message and changes nothing.
            var response = apiStockBusiness.GetStockAdjustList(queryCondStockAdjust, CurrentPage, PageSize);
            if (!response.Success)
            {
                CMessageBox.Show(response.Message);
                return;
            }
            if (response.ArrayData == null)
            {
                return;
            }

            // The total and PageCount are only refreshed on page 1, using the same formula as the
            // other tabs.
            if (CurrentPage == 1)
            {
                rowsCountStockAdjust = 0;
                if (response.ArrayData[0] != null)
                {
                    rowsCountStockAdjust = Convert.ToInt32(response.ArrayData[0]);
                }
                RowCount = rowsCountStockAdjust;
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }

            // Cleared first, so the grid is empty if index 2 is null.
            StockAdjustList.Clear();

            if (response.ArrayData[2] != null)
            {
                StockAdjustList = ((List<t_kc_modify_masterDto>)response.ArrayData[2]).ToObservableCollection();
            }
        }

        //新增
        private void ActionStockAdjustNewCommand()
        {
            // New adjustments need the online connection. When CommBusiness.systemParam.IsOnline
            // is false, a warning is shown and no dialog opens.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }

            var win = new StockAdjustMainView()
            {
                Owner = OwnerWindow
            };
            // The list reloads only when the dialog returns true.
            var IsSucc = win.ShowDialog();
            if (IsSucc == true)
            {
                ActionStockAdjustSearchCommand();
            }
        }

        //编辑
        private void ActionStockAdjustEditCommand()
        {
            // Opens the selected adjustment in the same editor that creates new ones, and reloads
            // from page 1 only if the editor returns true.
            if (SelectedStockAdjustItem == null)
                return;

            var win = new StockAdjustMainView(SelectedStockAdjustItem)
            {
                Owner = OwnerWindow
            };
            var IsSucc = win.ShowDialog();
            if (IsSucc == true)
            {
                ActionStockAdjustSearchCommand();
            }
        }
        #endregion

        #region 公共代码
        //分页命令切换
        /// <summary>
        /// Tab页切换判断方法
        /// </summary>
        private int GetPageSize()
        {
            // Tabs 1 to 3 fit as many rows as the screen height allows: (height − 350) / 46,
            // truncated. For example, a height of 1080 gives 730 / 46 = 15.8, so 15 rows. Every
            // other tab, including 4, uses 10.
            switch (TabSelectedIndex)
            {
                case 1:
                    //订单查询
                    return (int)((SystemParameters.PrimaryScreenHeight - 350) / 46);
                case 2:
                    return (int)((SystemParameters.PrimaryScreenHeight - 350) / 46);
                case 3:
                    return (int)((SystemParameters.PrimaryScreenHeight - 350) / 46);
                default:
                    return 10;
            }
        }
        //跳转首页 
        private void ActionFirstPageCommand()
        {
            // Resets to page 1 before loading, so the loaders also recompute the totals and
            // PageCount.
            CurrentPage = 1;
            ShowPage();
        }
        //上一页
        private void ActionPageUpCommand()
        {
            // Does nothing on page 1.
            if (CurrentPage > 1)
            {
                CurrentPage--;
                ShowPage();
            }
        }
        //下一页
        private void ActionPageDownCommand()
        {
            // Only moves forward while CurrentPage is below the PageCount from the last page-1
            // query.
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
                ShowPage();
            }
        }
        //跳转末页
        private void ActionEndPageCommand()
        {
            // Jumps straight to PageCount. Because that page is not page 1, the loaders do not
            // recompute the totals.
            CurrentPage = PageCount;
            ShowPage();
        }
        //指定每页显示条数
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // A positive OnePageRows fixes the page size; 0 or less goes back to the screen-based
            // size from GetPageSize. Either way the list reloads from page 1.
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

        //查询数据
        private void ShowPage()
        {
            // Only tabs 1, 3 and 4 are paged. Tab 2 and any other index load nothing.
            switch (TabSelectedIndex)
            {
                case 1:
                    ActionSearchOrderListCommand();
                    //订单查询
                    break;
                case 2:
                    break;
                case 3:
                    ShowPageStock();
                    break;
                case 4:
                    ShowPageStockAdjust();
                    break;
            }
        }
        //打印
        private void ActionDailyStatementPrintCommand()
        {
            // Does nothing until a daily statement query has built the print lines.
            if (OBVINORPrintItems == null)
            {
                return;
            }
            // Each call to PrnHandOverInfo prints one ticket, so PrintQty copies need PrintQty
            // calls. A PrintQty of 0 or less prints nothing.
            var model = new PrnSendModelDto();
            model.PrnTicketNums = 1;
            model.TicketRePrint = false;
            var sysPrintParam = new PrinterParamDto();
            sysPrintParam = CommBusiness.sysPrnParam;
            for (int i = 0; i < PrintQty; i++)
            {
                //打印小票
                prnModelBusiness.PrnHandOverInfo(OBVINORPrintItems, sysPrintParam, model);
            }
        }
        //查询（包括每次切换时粗发查询）
        #region 日结统计
        private void initSearchDaily()
        {
            // Picks the business day that contains the current time and then runs the query. This
            // tab does no permission check.
            DateTime currentTime = DateTime.Now;
            if (currentTime < CommBusiness.startdate)
            {
                DailyOrderStartTime = CommBusiness.startdate.AddDays(-1);
                DailyOrderEndTime = CommBusiness.enddate.AddDays(-1);
            }
            else if (currentTime > CommBusiness.enddate)
            {
                DailyOrderStartTime = CommBusiness.startdate.AddDays(1);
                DailyOrderEndTime = CommBusiness.enddate.AddDays(1);
            }
            else
            {
                DailyOrderStartTime = CommBusiness.startdate;
                DailyOrderEndTime = CommBusiness.enddate;
            }
            ActionSearchDailyCommand();
        }

        //显示数据
        public void ActionSearchDailyCommand()
        {
            t_sale_obvinorDto t_Sale_Obvinor;
            List<t_sale_obvinor_detailDto> t_Sale_Obvinor_Details;
            List<t_sale_obvinor_orderDetailDto> t_Sale_Obvinor_OrderDetails;

            // An unsuccessful response shows its message and keeps the earlier lines and panel
            // contents.
            var response = apiOrderBusiness.GetDailyStatement(DailyOrderStartTime, DailyOrderEndTime);
            if (!response.Success)
            {
                CMessageBox.Show(response.Message);
                return;
            }
            // Data holds the statement header and Data2 the detail list. A null header stops the
            // method, so the previous print lines stay.
            t_Sale_Obvinor = response.Data as t_sale_obvinorDto;
            t_Sale_Obvinor_Details = response.Data2 as List<t_sale_obvinor_detailDto>;
            //增加选择时间的打印
            if (t_Sale_Obvinor == null)
                return;

            // The header's login and logout times are overwritten with the chosen range, so the
            // order details and the print lines cover that range.
            t_Sale_Obvinor.logintime = DailyOrderStartTime;
            t_Sale_Obvinor.logouttime = DailyOrderEndTime;
            t_Sale_Obvinor_OrderDetails = handOverBusiness.GetSaleObvinorOrderDetaiList(t_Sale_Obvinor, "", "");
            // OBVINORPrintItems keeps the lines from the last successful query. Printing uses these
            // lines even if the dates were changed afterwards without searching again.
            OBVINORPrintItems = handOverBusiness.GetPrintInfo(t_Sale_Obvinor, t_Sale_Obvinor_Details, t_Sale_Obvinor_OrderDetails, null, "");

            // Shows the same lines that the print command will send.
            ShowFormatHandOver(WrapPanel, OBVINORPrintItems);
        }

        /// <summary>
        /// 格式化交接班内容
        /// </summary>
        /// <param name="panel">展示容器</param>
        /// <param name="printstr">交接班打印内容</param>
        private void ShowFormatHandOver(WrapPanel panel, List<string> printstr)
        {
            // Clears the panel first, so only the latest statement is shown.
            panel.Children.Clear();
            foreach (var info in printstr)
            {
                var prnTicketInfo = new PrnTicketInfo();
                // A line that contains "\r" loses its last character, which removes a trailing
                // carriage return. For example, "Total\r" becomes "Total".
                if (info.Contains("\r"))
                    prnTicketInfo.sPrnLineStr = info.Substring(0, info.Length - 1);
                else
                    prnTicketInfo.sPrnLineStr = info;
                // These fixed print settings are only used to carry the line text and font size
                // into the TextBlock below.
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 12;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 0;

                // Each line becomes a TextBlock in the 宋体 font, size 12 and height 15, with a
                // small left and top margin.
                TextBlock tb = new TextBlock();
                tb.FontFamily = new FontFamily("宋体");
                tb.FontSize = prnTicketInfo.iPrnFontNo.Value;
                tb.Text = prnTicketInfo.sPrnLineStr;
                tb.Margin = new System.Windows.Thickness(5, 2, 0, 0);
                tb.Height = 15;
                panel.Children.Add(tb);
            }
        }
        #endregion
        #endregion
    }

}
