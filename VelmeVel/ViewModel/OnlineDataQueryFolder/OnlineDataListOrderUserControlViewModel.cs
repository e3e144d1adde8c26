/*
 * Drives a paged, filterable list of online sale orders with a totals row. The date range and the
 * bill, member and bed numbers, together with CurrentPage and PageSize, go into
 * ActionSearchOrderListCommand, which asks the order API for one page and fills
 * BindSaleMasterList, RowCount and SumModel. Construction and every tab switch reset the range to
 * today, recompute the page size from the screen and search at once. The paging commands only move
 * CurrentPage and search again, while PageCount is recomputed only when page 1 is fetched. The
 * detail and return commands open dialogs for SelectSaleMaster, and a confirmed return triggers a
 * fresh search.
 */
using VelmeVel.View.OnlineDataQueryFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.OnlineDataQueryFolder
{
    /// <summary>
    /// 订单列表ViewModel
    /// </summary>
    public class OnlineDataListOrderUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the server's total of matching rows when summary data comes back; otherwise it
        /// holds the number of rows on the current page.
        /// </summary>
        private int m_RowCount;

        /// <summary>
        /// 一共行数 
        /// </summary>
        public int RowCount
        {
            get { return m_RowCount; }
            set
            {
                m_RowCount = value;
                RaisePropertyChanged<int>(() => RowCount);
            }
        }

        /// <summary>
        /// Starts at 1; page numbers are 1-based and are sent unchanged to the order API.
        /// </summary>
        private int m_CurrentPage = 1;

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return m_CurrentPage; }
            set
            {
                m_CurrentPage = value;
                RaisePropertyChanged<int>(() => CurrentPage);
            }
        }

        private int m_PageCount;

        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount
        {
            get { return m_PageCount; }
            set
            {
                m_PageCount = value;
                RaisePropertyChanged<int>(() => PageCount);
            }
        }

        /// <summary>
        /// Holds the rows-per-page choice from the view; 0 or less makes
        /// ActionOnePageRowsSelectionChangedCommand fall back to the screen-based size.
        /// </summary>
        private int m_OnePageRows;

        /// <summary>
        /// 单页行数（0表示自动）
        /// </summary>
        public int OnePageRows
        {
            get { return m_OnePageRows; }
            set
            {
                m_OnePageRows = value;
                RaisePropertyChanged<int>(() => OnePageRows);
            }
        }

        /// <summary>
        /// Sets how many rows each query requests and is the divisor for PageCount; it is set from
        /// OnePageRows or from GetPageSize.
        /// </summary>
        private int m_PageSize;

        /// <summary>
        /// 分页数量（查询出多少条数据）
        /// </summary>
        public int PageSize
        {
            get { return m_PageSize; }
            set
            {
                m_PageSize = value;
                RaisePropertyChanged<int>(() => PageSize);
            }
        }

        private ObservableCollection<t_sale_masterDto> m_BindSaleMasterList = new ObservableCollection<t_sale_masterDto>();

        /// <summary>
        /// 绑定的订单列表
        /// </summary>
        public ObservableCollection<t_sale_masterDto> BindSaleMasterList
        {
            get { return m_BindSaleMasterList; }
            set
            {
                m_BindSaleMasterList = value;
                RaisePropertyChanged<ObservableCollection<t_sale_masterDto>>(() => BindSaleMasterList);
            }
        }

        private DateTime m_OrderStartTime;

        /// <summary>
        /// 销售开始时间
        /// </summary>
        public DateTime OrderStartTime
        {
            get { return m_OrderStartTime; }
            set
            {
                m_OrderStartTime = value;
                RaisePropertyChanged<DateTime>(() => OrderStartTime);
            }
        }

        private DateTime m_OrderEndTime;

        /// <summary>
        /// 销售结束时间
        /// </summary>
        public DateTime OrderEndTime
        {
            get { return m_OrderEndTime; }
            set
            {
                // A value with no time part, such as a bare date, is moved to 23:59:59 of the same
                // day so that orders from that whole day fall inside the range. A value that
                // already has a time, such as the 23:59:59 set by Init, is kept as given.
                if (value == value.Date)
                {
                    m_OrderEndTime = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
                }
                else
                {
                    m_OrderEndTime = value;
                }

                RaisePropertyChanged<DateTime>(() => OrderEndTime);
            }
        }

        private string m_OrderBillNo;

        public string OrderBillNo
        {
            get { return m_OrderBillNo; }
            set
            {
                m_OrderBillNo = value;
                RaisePropertyChanged<string>(() => OrderBillNo);
            }
        }

        private string m_OrderVipNo;

        public string OrderVipNo
        {
            get { return m_OrderVipNo; }
            set
            {
                m_OrderVipNo = value;
                RaisePropertyChanged<string>(() => OrderVipNo);
            }
        }

        private string m_OrderBedNo;

        public string OrderBedNo
        {
            get { return m_OrderBedNo; }
            set
            {
                m_OrderBedNo = value;
                RaisePropertyChanged<string>(() => OrderBedNo);
            }
        }

        private t_sale_masterDto m_SelectSaleMaster;

        /// <summary>
        /// 已选择的订单信息
        /// </summary>
        public t_sale_masterDto SelectSaleMaster
        {
            get { return m_SelectSaleMaster; }
            set
            {
                m_SelectSaleMaster = value;
                RaisePropertyChanged<t_sale_masterDto>(() => SelectSaleMaster);
            }
        }

        /// <summary>
        /// 搜索订单列表
        /// </summary>
        public ICommand SearchOrderListCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the same handler.
                return new RelayCommand(ActionSearchOrderListCommand);
            }
        }

        /// <summary>
        /// 显示订单详细信息
        /// </summary>
        public ICommand ShowOrderDetailCommand
        {
            get
            {
                return new RelayCommand(ActionShowOrderDetailCommand);
            }
        }

        /// <summary>
        /// 操作退
        /// </summary>
        public ICommand OrderReturnCommand
        {
            get
            {
                return new RelayCommand(ActionOrderReturnCommand);
            }
        }

        private void ActionOrderReturnCommand()
        {
            // With no order selected the command does nothing.
            if (SelectSaleMaster == null)
            {
                return;
            }
            OnlineOrderReturnView orderReturnView = new OnlineOrderReturnView(SelectSaleMaster);
            // Only a dialog closed with a true result refreshes the list, so the current page
            // shows the order after the return; closing it any other way leaves the list as it
            // was.
            if (orderReturnView.ShowDialog() == true)
            {
                ActionSearchOrderListCommand();
            }
        }

        private void ActionShowOrderDetailCommand()
        {
            if (SelectSaleMaster == null)
            {
                return;
            }
            // The dialog's result is not checked and the list is not searched again afterwards.
            OnlineOrderDetailView onlineOrderDetailView = new OnlineOrderDetailView(SelectSaleMaster);
            onlineOrderDetailView.ShowDialog(OwnerWindow);
        }

        private int m_TabSelectedIndex = 1;

        /// <summary>
        /// 列表选项卡
        /// </summary>
        public int TabSelectedIndex
        {
            get { return m_TabSelectedIndex; }
            set
            {
                // Changing tab resets the date range to today through initOrderSearch and searches
                // again with the other filters and the current page number.
                m_TabSelectedIndex = value;
                initOrderSearch();
                RaisePropertyChanged(() => TabSelectedIndex);
            }
        }

        private ObservableCollection<SumModel> m_SumModel = new ObservableCollection<SumModel>();

        /// <summary>
        /// 订单总计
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

        /// <summary>
        /// Supplies the order pages; its GetOnlineOderList method is called on every search.
        /// </summary>
        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();

        /// <summary>
        /// Init runs a search here, so the order API is called as soon as the view model is
        /// created.
        /// </summary>
        public OnlineDataListOrderUserControlViewModel()
        {
            Init();
        }

        private void Init()
        {
            // The end becomes 23:59:59 today, which keeps its time in the OrderEndTime setter, and
            // the start becomes today at midnight.
            OrderEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            OrderEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            OrderStartTime = DateTime.Today;
            // Page size is computed before the search because ActionSearchOrderListCommand sends
            // it to the API and divides by it.
            PageSize = GetPageSize();
            ActionSearchOrderListCommand();
        }
        /// <summary>
        /// 订单搜索初始化
        /// </summary>
        private void initOrderSearch()
        {
            OrderEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            OrderEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            OrderStartTime = DateTime.Today;
            PageSize = GetPageSize();
            ActionSearchOrderListCommand();
        }

        #region 获取产品服务项目订单数据
        public void ActionSearchOrderListCommand()
        {
            // All filters go to the API as they are, including null bill, member and bed numbers
            // while those fields have never been set.
            BusinessResult businessResult = apiOrderBusiness.GetOnlineOderList(OrderStartTime, OrderEndTime, OrderBedNo, OrderBillNo, OrderVipNo, CurrentPage, PageSize);

            if (businessResult.Success && businessResult.Data != null)
            {
                // The returned page replaces the bound collection, and RowCount first takes that
                // page's row count.
                BindSaleMasterList = businessResult.Data as ObservableCollection<t_sale_masterDto>;
                RowCount = BindSaleMasterList.Count();
            }
            // Data2 carries summary data; when present, its total covers all pages and overwrites
            // the page's row count, and its sums fill the totals row.
            if (businessResult.Success && businessResult.Data2 != null)
            {
                var result = businessResult.Data2 as t_salemasterdata;
                RowCount = result.total;
                CalcOrderTotal(result.sumdata);
            }

            // PageCount is recalculated only on page 1, and later pages keep the value from the
            // last page-1 search. ActionOnePageRowsSelectionChangedCommand returns to page 1 after
            // changing PageSize, so the count is rebuilt with the new size.
            if (CurrentPage == 1)
            {
                // Ceiling division: 45 rows at 20 per page give 45 / 20 = 2, plus 1 for the
                // remainder of 5, so 3 pages; 40 rows give exactly 2.
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
        }

        #endregion

        #region 订单设置
        /// <summary>
        /// Opens the order settings dialog modally; its result is not used and the list is not
        /// refreshed.
        /// </summary>
        private void ActionOrderSettingCommand()
        {
            View.OnlineDataQueryFolder.OrderSettingView orderSettingView = new View.OnlineDataQueryFolder.OrderSettingView();
            orderSettingView.ShowDialog();
        }
        #endregion

        #region 自动计算每页行数
        /// <summary>
        /// 获取每页条目数
        /// </summary>
        /// <returns></returns>
        private int GetPageSize()
        {
            // Reserves 350 device-independent units of the primary screen height and fits one
            // 46-unit row in each remaining slice, rounded down. A 1080-high screen gives (1080 -
            // 350) / 46 = 15.87, so 15 rows.
            return (int)((SystemParameters.PrimaryScreenHeight - 350) / 46);
        }
        #endregion
        #region 首页
        /// <summary>
        /// 显示第一页
        /// </summary>
        public ICommand FirstPageCommand
        {
            get
            {
                return new RelayCommand(ActionFirstPageCommand);

            }
        }

        /// <summary>
        /// 返回第一页执行体
        /// </summary>
        private void ActionFirstPageCommand()
        {
            // Setting page 1 also makes the following search recalculate PageCount.
            CurrentPage = 1;
            ShowPage();
        }
        #endregion

        #region 上一页
        /// <summary>
        /// 显示上一页
        /// </summary>
        public ICommand PageUpCommand
        {
            get
            {
                return new RelayCommand(ActionPageUpCommand);

            }
        }
        /// <summary>
        /// 返回上一页执行体
        /// </summary>
        private void ActionPageUpCommand()
        {
            // Does nothing on the first page, so this command never moves CurrentPage below 1.
            if (CurrentPage > 1)
            {
                --CurrentPage;
                ShowPage();
            }
        }

        #endregion

        #region 下一页

        /// <summary>
        /// 显示下一页
        /// </summary>
        public ICommand PageDownCommand
        {
            get
            {
                return new RelayCommand(ActionPageDownCommand);

            }
        }

        /// <summary>
        /// 执行显示下一页
        /// </summary>
        private void ActionPageDownCommand()
        {
            // Does nothing on the last known page; PageCount comes from the last page-1 search.
            if (CurrentPage < PageCount)
            {
                ++CurrentPage;
                ShowPage();
            }
        }


        #endregion

        #region 末页
        /// <summary>
        /// 显示第最后一页
        /// </summary>
        public ICommand EndPageCommand
        {
            get
            {
                return new RelayCommand(ActionEndPageCommand);

            }
        }

        private void ActionEndPageCommand()
        {
            // Jumps to the page count taken from the last page-1 search, then fetches that page.
            CurrentPage = PageCount;
            ShowPage();
        }

        #endregion

        #region 单页行数改变
        /// <summary>
        /// 订单列表单页数量改变事件
        /// </summary>
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get
            {
                return new RelayCommand(ActionOnePageRowsSelectionChangedCommand);
            }
        }
        /// <summary>
        /// 订单列表单页数量改变执行事件体
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // A positive choice is used directly; 0, the automatic option, or a negative value
            // recomputes the size from the screen.
            if (OnePageRows > 0)
            {
                PageSize = OnePageRows;
            }
            else
            {
                PageSize = GetPageSize();
            }
            // Returning to page 1 searches again and rebuilds PageCount for the new size.
            ActionFirstPageCommand();
        }

        #endregion

        #region 订单设置
        /// <summary>
        /// 订单设置
        /// </summary>
        public ICommand OrderSettingCommand
        {
            get
            {
                return new RelayCommand(ActionOrderSettingCommand);
            }
        }
        #endregion

        /// <summary>
        /// 计算订单流水
        /// </summary>
        public void CalcOrderTotal(t_salemaster_sumdata sumdata)
        {
            // An existing totals collection is reused and emptied, so the bound view keeps the
            // same instance; only a null collection is replaced, which raises a property change.
            if (SumModel == null)
                SumModel = new ObservableCollection<SumModel>();
            else
                SumModel.Clear();

            // Exactly one row is added after clearing. It holds the server sums when both the list
            // and sumdata exist; otherwise it is an empty SumModel with default values.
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
        /// <summary>
        /// 执行数据源查询和绑定方法
        /// </summary>
        private void ShowPage()
        {
            // Every page move goes through here, so each page is fetched from the API again rather
            // than cut from rows already loaded.
            ActionSearchOrderListCommand();
        }

        private string m_handcardno;

        public string handcardno
        {
            get { return m_handcardno; }
            set
            {
                m_handcardno = value;
                RaisePropertyChanged<string>(() => handcardno);
            }
        }
    }

}
