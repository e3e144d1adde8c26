/*
 * A WPF view model built on MvvmLight that backs a tabbed query screen with four tab indexes: 0 is
 * a sales overview, 1 is bill search, 2 is stock search and 3 is stock adjustment. Setting
 * TabSelectedIndex runs that tab's init method. Each init checks a permission, asking for
 * authorization through a UserAuth dialog when the check fails, then sets defaults and loads data.
 * Tabs 1 to 3 share one set of paging state (CurrentPage, PageSize, PageCount, RowCount), and
 * every paging command goes through ShowPage, which picks the loader for the tab that is selected.
 * Bill reversal runs in three remote steps: give back card counts, give back payments, then call
 * OrderRetPay. It records how far a failed attempt got, so a retry on the same bill skips the
 * steps already done.
 */
using VelmeVel.CommControls.CMessageBox;

using VelmeVel.Log;

using VelmeVel.UI;

using VelmeVel.View.DataQueryFolder;

using VelmeVel.ViewModelHelper;

using ComBusinessLayer.BaseBusiness;

using ComBusinessLayer.IBaseBusiness;

using ComBusinessLayer.IWebApiBusiness;

using ComBusinessLayer.WebApiBusiness;

using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;

using Models.ClientModels;

using Models.DBModels;

using Models.DtoModels;

using NPOI.HSSF.Util;

using NPOI.SS.Formula.Functions;

using NPOI.SS.UserModel;

using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;


using System.Linq;


using System.Threading.Tasks;

using System.Windows;

using System.Windows.Input;



namespace VelmeVel.ViewModel.DataQueryFolder

{
    public class OrderListUserControlViewModel : BaseViewModel

    {

        private DateTime m_OverViewDate = DateTime.Now;

        public DateTime OverViewDate

        {

            get { return m_OverViewDate; }

            set

            {

                m_OverViewDate = value;

                RaisePropertyChanged(() => OverViewDate);

            }

        }



        /// <summary>
        /// Holds the report loaded by initDataOverView, and its Report5List and Report6List feed
        /// the two sorted lists. It starts as an empty instance, so the sort commands can read it
        /// before any load succeeds; the list null checks then leave both lists empty.
        /// </summary>
        private FirstPageDataViewDto m_DataOverView = new FirstPageDataViewDto();

        public FirstPageDataViewDto DataOverView

        {

            get { return m_DataOverView; }

            set

            {

                m_DataOverView = value;

                RaisePropertyChanged(() => DataOverView);

            }

        }



        /// <summary>
        /// Project rows of the overview, rebuilt by either sort action from
        /// DataOverView.Report5List. Typed as object so BaseHelper.ToObservableCollection can fill
        /// it from any DTO list.
        /// </summary>
        private ObservableCollection<object> m_DataOverViewProjectList = new ObservableCollection<object>();

        public ObservableCollection<object> DataOverViewProjectList

        {

            get { return m_DataOverViewProjectList; }

            set

            {

                m_DataOverViewProjectList = value;

                RaisePropertyChanged("DataOverViewProjectList");

            }

        }



        private ObservableCollection<object> m_DataOverViewProductList = new ObservableCollection<object>();

        public ObservableCollection<object> DataOverViewProductList

        {

            get { return m_DataOverViewProductList; }

            set

            {

                m_DataOverViewProductList = value;

                RaisePropertyChanged("DataOverViewProductList");

            }

        }



        /// <summary>
        /// The field is stored before InitTabItem runs because GetPageSize and ShowPage read
        /// TabSelectedIndex during the tab's init. The init runs on every set, including a set to
        /// the index already selected, so each set reloads that tab's data.
        /// </summary>
        private int m_TabSelectedIndex;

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



        /// <summary>
        /// Dispatches to the init method of the tab at this index. An index outside 0 to 3 does
        /// nothing.
        /// </summary>
        private void InitTabItem(int index)

        {

            switch (index)

            {

                case 0:

                    initDataOverView();

                    break;

                case 1:

                    initOrderSearch();

                    break;

                case 2:

                    initPageStock();

                    break;

                case 3:

                    initPageStockAdjust();

                    break;

            }

        }



        #region 数据总览

        /// <summary>
        /// Records the last overview ordering: the amount sort sets 0 and the quantity sort sets 1.
        /// </summary>
        private int m_SortType;

        public int SortType

        {

            get

            {

                return m_SortType;

            }

            set

            {

                m_SortType = value;

                RaisePropertyChanged(() => SortType);

            }

        }

        /// <summary>
        /// Loads the overview report once WebView permission is granted, either directly or through
        /// the UserAuth dialog. If the report call fails, it returns without a message and the data
        /// already shown stays in place.
        /// </summary>
        private void initDataOverView()

        {

            if (BaseHelper.OnlyCheckPermission(EnumPermission.WebView) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.WebView);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            // The result's Data is cast directly to FirstPageDataViewDto, so a successful response
            // must carry that type.
            Models.ClientModels.BusinessResult response = ClientSynBusiness.getReport1();

            if (response.Success == false)

            {

                return;

            }

            DataOverView = (FirstPageDataViewDto)response.Data;

            // Applying the amount sort after each load resets SortType to 0 and rebuilds both
            // lists from the new report.
            ActionDataViewOrderByAmtCommand();

        }

        public ICommand DataViewOrderByAmtCommand

        {

            get

            {

                return new RelayCommand(ActionDataViewOrderByAmtCommand);

            }

        }



        /// <summary>
        /// Both lists are cleared first, so a report list that is null leaves its grid empty rather
        /// than showing stale rows. Each non-null list is then replaced by a new collection sorted
        /// in descending order. For example, projectamt values 300, 120 and 500 come out as 500,
        /// 300, 120.
        /// </summary>
        private void ActionDataViewOrderByAmtCommand()

        {

            SortType = 0;

            DataOverViewProjectList.Clear();



            if (DataOverView.Report5List != null)

            {

                DataOverViewProjectList = BaseHelper.ToObservableCollection<object>(DataOverView.Report5List.OrderByDescending(c => c.projectamt));

            }

            DataOverViewProductList.Clear();

            if (DataOverView.Report6List != null)

            {

                DataOverViewProductList = BaseHelper.ToObservableCollection<object>(DataOverView.Report6List.OrderByDescending(c => c.rramt));

            }

        }

        public ICommand DataViewOrderByQtyCommand

        {

            get

            {

                return new RelayCommand(ActionDataViewOrderByQtyCommand);

            }

        }



        /// <summary>
        /// Works the same way as the amount sort, but orders projects by projectqty and products by
        /// qty, both in descending order, and sets SortType to 1.
        /// </summary>
        private void ActionDataViewOrderByQtyCommand()

        {



            SortType = 1;

            DataOverViewProjectList.Clear();



            if (DataOverView.Report5List != null)

            {

                DataOverViewProjectList = BaseHelper.ToObservableCollection<object>(DataOverView.Report5List.OrderByDescending(c => c.projectqty));

            }

            DataOverViewProductList.Clear();

            if (DataOverView.Report6List != null)

            {

                DataOverViewProductList = BaseHelper.ToObservableCollection<object>(DataOverView.Report6List.OrderByDescending(c => c.qty));

            }

        }

        #endregion



        #region 账单查询



        /// <summary>
        /// The current page of bills returned by GetOderList. The whole collection is replaced on
        /// each successful search.
        /// </summary>
        private ObservableCollection<t_sale_masterDto> m_BindSaleMasterList = new ObservableCollection<t_sale_masterDto>();

        public ObservableCollection<t_sale_masterDto> BindSaleMasterList

        {

            get

            {

                return m_BindSaleMasterList;

            }

            set

            {

                m_BindSaleMasterList = value;

                RaisePropertyChanged(() => BindSaleMasterList);

            }

        }



        /// <summary>
        /// The bill row that the detail, return, reverse and pay commands act on.
        /// </summary>
        private t_sale_masterDto m_SelectSaleMaster;

        public t_sale_masterDto SelectSaleMaster

        {

            get

            {

                return m_SelectSaleMaster;

            }

            set

            {

                m_SelectSaleMaster = value;

                RaisePropertyChanged(() => SelectSaleMaster);

            }

        }



        private DateTime m_OrderStartTime;

        public DateTime OrderStartTime

        {

            get { return m_OrderStartTime; }

            set

            {

                m_OrderStartTime = value;

                RaisePropertyChanged(() => OrderStartTime);

            }

        }

        /// <summary>
        /// Bills are searched up to and including this time.
        /// </summary>
        private DateTime m_OrderEndTime;

        public DateTime OrderEndTime

        {

            get { return m_OrderEndTime; }

            set

            {

                // A value that is exactly midnight, such as a date picked without a time, is moved
                // to 23:59:59 of the same day so that the whole day is included. Any other time is
                // kept as it is.
                if (value == value.Date)

                {

                    m_OrderEndTime = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);

                }

                else

                {

                    m_OrderEndTime = value;

                }

                RaisePropertyChanged(() => OrderEndTime);

            }

        }



        private string m_OrderBillNo;

        public string OrderBillNo

        {

            get { return m_OrderBillNo; }

            set

            {

                m_OrderBillNo = value;

                RaisePropertyChanged(() => OrderBillNo);

            }

        }



        private string m_OrderVipNo;

        public string OrderVipNo

        {

            get { return m_OrderVipNo; }

            set

            {

                m_OrderVipNo = value;

                RaisePropertyChanged(() => OrderVipNo);

            }

        }



        private string m_OrderBedNo;

        public string OrderBedNo

        {

            get { return m_OrderBedNo; }

            set

            {

                m_OrderBedNo = value;

                RaisePropertyChanged(() => OrderBedNo);

            }

        }



        /// <summary>
        /// Sent to GetOderList as a filter. initOrderSearch loads it from the ReturnFlag parameter,
        /// and ActionOrderFlagCommand saves it back there.
        /// </summary>
        private string m_OrderFlag;

        public string OrderFlag

        {

            get

            {

                return m_OrderFlag;

            }

            set

            {

                m_OrderFlag = value;

                RaisePropertyChanged(() => OrderFlag);

            }

        }



        /// <summary>
        /// Visible only when CommBusiness.getallorder is "1"; otherwise it is collapsed. This is
        /// set in initOrderSearch.
        /// </summary>
        private Visibility m_OrderFlagVisibility;

        public Visibility OrderFlagVisibility

        {

            get

            {

                return m_OrderFlagVisibility;

            }

            set

            {

                m_OrderFlagVisibility = value;

                RaisePropertyChanged(() => OrderFlagVisibility);

            }

        }



        /// <summary>
        /// Set when the remote OrderRetPay call fails after card counts and payments were already
        /// given back. The next reverse attempt of that same bill then skips straight to OrderRetPay
        /// instead of restoring them a second time. It stays true until an OrderRetPay call succeeds.
        /// </summary>
        private bool isSuccess;

        /// <summary>
        /// The saleid that isSuccess refers to. The two are checked together, so a failed
        /// OrderRetPay on one bill does not make a different bill skip its restore steps. Only one
        /// bill's progress is remembered at a time.
        /// </summary>
        private object retPaySaleId;

        /// <summary>
        /// The bill whose card counts were given back by an attempt that then failed at
        /// ReturnMoney, so a retry on it does not give them back a second time.
        /// </summary>
        private object cardBackSaleId;

        /// <summary>
        /// The bill-search totals row. After each CalcOrderTotal call it holds exactly one entry.
        /// </summary>
        private ObservableCollection<SumModel> m_SumModel = new ObservableCollection<SumModel>();

        public ObservableCollection<SumModel> SumModel

        {

            get

            {

                return m_SumModel;

            }

            set

            {

                m_SumModel = value;

                RaisePropertyChanged("SumModel");

            }

        }



        /// <summary>

        /// 查询账单

        /// </summary>

        public ICommand SearchOrderListCommand

        {

            get

            {

                return new RelayCommand(ActionSearchOrderListCommand);

            }

        }



        /// <summary>

        /// 查询账单

        /// </summary>

        public void ActionSearchOrderListCommand()

        {

            // Fetches one page of bills with the current filters. RowCount is first set to the
            // number of rows on the page and is then overwritten by data.total when Data2 is
            // present, so paging uses the server total. Totals are recalculated only when Data2 is
            // present; otherwise SumModel keeps its previous row. On a failed call the bound list
            // is left unchanged.
            Models.ClientModels.BusinessResult result = apiOrderBusiness.GetOderList(OrderStartTime, OrderEndTime, OrderBedNo, OrderVipNo, OrderBillNo, CurrentPage, PageSize, OrderFlag);

            if (result.Success && result.Data != null)

            {

                BindSaleMasterList = result.Data as ObservableCollection<t_sale_masterDto>;

                RowCount = BindSaleMasterList.Count();

            }



            if (result.Success && result.Data2 != null)

            {

                t_salemasterdata data = result.Data2 as t_salemasterdata;

                RowCount = data.total;

                CalcOrderTotal(data.sumdata);

            }

            // PageCount is rounded up from RowCount and PageSize, and only on page 1, because
            // moving between pages keeps the same total. For example, 95 rows at 15 per page gives
            // 6 full pages plus 1, so 7 pages. PageSize must be non-zero here, or the division
            // throws.
            if (CurrentPage == 1)

            {

                PageCount = (RowCount / PageSize) + (RowCount % PageSize == 0 ? 0 : 1);

            }

        }



        /// <summary>

        /// 打印账单

        /// </summary>

        public ICommand PrintOrderCommand

        {

            get

            {

                return new RelayCommand(ActionPrintOrderCommand);

            }

        }



        public void ActionPrintOrderCommand()

        {

            CMessageBox.Show("打印账单");

        }



        /// <summary>

        /// 明细

        /// </summary>

        public ICommand ShowOrderDetailCommand

        {

            get

            {

                return new RelayCommand(ActionShowOrderDetailCommand);

            }

        }



        /// <summary>
        /// Opens the detail window for the selected bill as a modal dialog owned by OwnerWindow.
        /// Nothing happens when no bill is selected.
        /// </summary>
        public void ActionShowOrderDetailCommand()

        {

            if (SelectSaleMaster == null)

            {

                return;

            }



            Window report = new View.DataQueryFolder.OrderDetailView(SelectSaleMaster);

            report.Owner = OwnerWindow;

            report.ShowDialog();

        }



        /// <summary>

        /// 退单

        /// </summary>

        public ICommand OrderReturnCommand

        {

            get

            {

                return new RelayCommand(ActionOrderReturnCommand);

            }

        }



        /// <summary>
        /// After the OrderRet permission is granted, opens the return dialog for the selected bill.
        /// The list is searched again whatever the dialog's result, so any change made in it shows
        /// up.
        /// </summary>
        private void ActionOrderReturnCommand()

        {

            if (BaseHelper.OnlyCheckPermission(EnumPermission.OrderRet) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.OrderRet);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            OrderReturnView Order = new OrderReturnView(SelectSaleMaster);

            Order.ShowDialog();

            ActionSearchOrderListCommand();

        }



        /// <summary>

        /// 反结账

        /// </summary>

        public ICommand OrderReverseCommand

        {

            get

            {

                return new RelayCommand(ActionOrderReverseCommand);

            }

        }



        /// <summary>
        /// Reverses a checked-out bill. Without a selection it does nothing. It then checks the
        /// handover record and the OrderReverse permission before running the remote steps.
        /// </summary>
        private void ActionOrderReverseCommand()

        {

            if (SelectSaleMaster == null)

            {

                return;

            }



            // When a handover login record exists, a bill dated at or before its logintime is
            // refused with a message and nothing else runs.
            t_sale_loginDto sale_logins = handOverBusiness.GetSaleLogin();

            if (sale_logins != null)

            {

                if (SelectSaleMaster.billdate <= sale_logins.logintime)

                {

                    CMessageBox.Show("当前订单已经交班，不支持反结账");

                    return;

                }

            }



            if (BaseHelper.OnlyCheckPermission(EnumPermission.OrderReverse) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.OrderReverse);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            // This whole restore block is skipped while isSuccess is true for this bill, i.e. when
            // the previous attempt on it got past it but failed at OrderRetPay.
            if (!isSuccess || !object.Equals(retPaySaleId, SelectSaleMaster.saleid))

            {

                // The full bill is fetched again by saleid instead of using the list row.
                // GetOrderDetail then returns the bill's project lines in Data and its payways in
                // Data2.
                Models.ClientModels.BusinessResult res = apiOrderBusiness.GetOderDetails(SelectSaleMaster.saleid);

                if (!res.Success)

                {

                    return;

                }

                t_sale_masterDto MasterDto = res.Data as t_sale_masterDto;



                Models.ClientModels.BusinessResult result = returnBusiness.GetOrderDetail(MasterDto);



                List<t_sale_projectDto> dt = result.Data as List<t_sale_projectDto>;

                List<t_sale_paywayDto> paywaymodel = result.Data2 as List<t_sale_paywayDto>;



                #region 调用会员方法

                List<Dictionary<object, object>> details = new List<Dictionary<object, object>>();

                // Only lines with paytype 3 go back to the member's card, and each such line gives
                // back a count of 1. For example, two paytype 3 lines and one cash line produce
                // two entries, each with cardnum 1.
                foreach (t_sale_projectDto item in dt.Where(i => i.paytype == 3))

                {

                    Dictionary<object, object> dictionary = new Dictionary<object, object>();

                    dictionary.Add("typeid", item.typeid);

                    dictionary.Add("projectid", item.projectid);

                    dictionary.Add("name", item.projectname);

                    dictionary.Add("cardnum", 1);

                    dictionary.Add("validdate", item.validdate);

                    dictionary.Add("cardno", item.cardno);

                    details.Add(dictionary);

                }



                // CardNumSales is called only when at least one line was paid by card. It is also
                // skipped when this bill's counts were already given back by an earlier attempt
                // that then failed.
                if (details.Count > 0 && !object.Equals(cardBackSaleId, SelectSaleMaster.saleid))

                {

                    // Each card-count movement gets a fresh member bill number, which is passed to
                    // CardNumSales together with "反结账" and "2".
                    string billno = memberBusiness.GetMemberBillNo();

                    Models.ClientModels.BusinessResult response = apiMemberBusiness.CardNumSales(new t_vip_infoDto()

                    {

                        vipid = SelectSaleMaster.vipid,

                        vipno = SelectSaleMaster.vipno,

                    }, details, "反结账", billno, "2");

                    if (response.Success == false)

                    {

                        CMessageBox.Show(response.Message);

                        return;

                    }

                    // Recorded only after CardNumSales succeeds, so a failure here leaves nothing
                    // recorded and a retry repeats the card step.
                    cardBackSaleId = SelectSaleMaster.saleid;

                }



                #endregion



                // Gives back the bill's payways by bill number. If that fails, the message is
                // shown and nothing further happens, so OrderRetPay is not called.
                object[] backResult = returnBusiness.ReturnMoney(paywaymodel, SelectSaleMaster.billno);

                if (!(bool)backResult[0])

                {

                    CMessageBox.Show(backResult[1].ToString());

                    return;

                }

            }



            // Reached either after the restore block succeeds or directly on a retry whose earlier
            // attempt failed only at this call.
            Models.ClientModels.BusinessResult result2 = apiOrderBusiness.OrderRetPay(SelectSaleMaster.saleid);

            if (!result2.Success)

            {

                CMessageBox.Show(result2.Message);

                isSuccess = true;

                retPaySaleId = SelectSaleMaster.saleid;

                return;

            }

            // Local changes happen only after the remote reversal succeeds. The retry markers are
            // cleared, the bill's local payway rows are deleted, its return-pay state is set to 1,
            // and the list is refreshed.
            isSuccess = false;

            cardBackSaleId = null;

            orderBusiness.DeleteSalePayway(SelectSaleMaster.saleid);

            orderBusiness.UpdateOderReturnpay(SelectSaleMaster.saleid, 1);

            ActionSearchOrderListCommand();

        }



        /// <summary>

        /// 结账

        /// </summary>

        public ICommand PayOrderCommand

        {

            get

            {

                return new RelayCommand(ActionPayOrderCommand);

            }

        }



        /// <summary>
        /// Opens the checkout dialog for the selected bill. Only when that dialog returns true is
        /// the bill's return-pay state set back to 0, the opposite of the 1 set by a reversal. The
        /// list is refreshed in either case.
        /// </summary>
        private void ActionPayOrderCommand()

        {

            OderReverseView oderReverse = new OderReverseView(SelectSaleMaster);

            if (oderReverse.ShowDialog() == true)

                orderBusiness.UpdateOderReturnpay(SelectSaleMaster.saleid, 0);

            ActionSearchOrderListCommand();

        }



        /// <summary>

        /// 合计

        /// </summary>

        public void CalcOrderTotal(t_salemaster_sumdata sumdata)

        {

            // Always leaves exactly one totals row. It reuses the bound collection when there is
            // one and creates a new one only if it is null.
            if (SumModel == null)

                SumModel = new ObservableCollection<SumModel>();

            else

                SumModel.Clear();



            // The row is filled from sumdata only when both the bill list and sumdata are present.
            // In every other case an empty SumModel row is added.
            if (BindSaleMasterList != null)

            {

                if (sumdata != null)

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

                    return;

                }

                else

                {

                    SumModel.Add(new SumModel());

                    return;

                }

            }

            else

            {

                SumModel.Add(new SumModel());

                return;

            }

        }



        /// <summary>

        /// 退单查询显示标志

        /// </summary>

        public ICommand OrderFlagCommand

        {

            get

            {

                return new RelayCommand(ActionOrderFlagCommand);

            }

        }



        /// <summary>
        /// Saves the current OrderFlag as the ReturnFlag parameter for this store's SID and SPID,
        /// with type "MemoryParam", so the next initOrderSearch restores it. It does not run a
        /// search.
        /// </summary>
        private void ActionOrderFlagCommand()

        {

            t_bi_parameter setting = new t_bi_parameter()

            {

                code = Constants.ReturnFlag,

                sid = CommBusiness.SID,

                spid = CommBusiness.SPID,

                type = "MemoryParam",

                value = OrderFlag

            };

            paramBusiness.UpdateParameter(setting);

        }



        #endregion



        #region 库存查询

        /// <summary>
        /// This stays null until the stock tab is first opened. initPageStock uses that null to
        /// load the product type and counter lists only once.
        /// </summary>
        private queryConditionDto m_queryCondStock;

        public queryConditionDto queryCondStock

        {

            get

            {

                return m_queryCondStock;

            }

            set

            {

                m_queryCondStock = value;

                RaisePropertyChanged(() => queryCondStock);

            }

        }



        private ObservableCollection<StockProductCounterDetailDto> m_StockList = new ObservableCollection<StockProductCounterDetailDto>();

        public ObservableCollection<StockProductCounterDetailDto> StockList

        {

            get

            {

                return m_StockList;

            }

            set

            {

                m_StockList = value;

                RaisePropertyChanged(() => StockList);

            }

        }



        private StockProductCounterDetailDto m_SelectedStorageItem;

        public StockProductCounterDetailDto SelectedStorageItem

        {

            get

            {

                return m_SelectedStorageItem;

            }

            set

            {

                m_SelectedStorageItem = value;

                RaisePropertyChanged(() => SelectedStorageItem);

            }

        }



        private ObservableCollection<object> m_CounterList = new ObservableCollection<object>();

        public ObservableCollection<object> CounterList

        {

            get

            {

                return m_CounterList;

            }

            set

            {

                m_CounterList = value;

                RaisePropertyChanged("CounterList");

            }

        }



        /// <summary>
        /// The counter list from the web API, with a "全部" entry that has an empty counterid
        /// inserted at index 0. It is filled on a background task.
        /// </summary>
        private List<t_bi_counterDto> dbCounterList;



        private ObservableCollection<object> m_ProductTypeList = new ObservableCollection<object>();

        public ObservableCollection<object> ProductTypeList

        {

            get

            {

                return m_ProductTypeList;

            }

            set

            {

                m_ProductTypeList = value;

                RaisePropertyChanged("ProductTypeList");

            }

        }



        /// <summary>
        /// The product types with a "全部" entry that has an empty code at index 0, loaded once on
        /// the first stock tab visit.
        /// </summary>
        private List<t_bi_typeDto> dbProductTypes;



        /// <summary>

        /// 汇总行数

        /// </summary>

        private int m_rowsCountStock;

        /// <summary>
        /// The total row count from the last page-1 stock query. It is copied into the shared
        /// RowCount when the stock tab is opened again.
        /// </summary>
        public int rowsCountStock

        {

            get

            {

                return m_rowsCountStock;

            }

            set

            {

                m_rowsCountStock = value;

                RaisePropertyChanged(() => rowsCountStock);

            }

        }



        /// <summary>
        /// The stock totals row taken from ArrayData[1]. It is replaced only when page 1 is loaded.
        /// </summary>
        private ObservableCollection<SumModel> m_SumModelStock = new ObservableCollection<SumModel>();

        public ObservableCollection<SumModel> SumModelStock

        {

            get

            {

                return m_SumModelStock;

            }

            set

            {

                m_SumModelStock = value;

                RaisePropertyChanged(() => SumModelStock);

            }

        }



        /// <summary>

        /// 库存查询

        /// </summary>

        public ICommand StockSearchCommand

        {

            get

            {

                return new RelayCommand(ActionStockSearchCommand);

            }

        }



        /// <summary>

        /// 查看库存入库单明细

        /// </summary>

        public ICommand ShowStockInDetailCommand

        {

            get

            {

                return new RelayCommand(ActionShowStockInDetailCommand);

            }

        }



        public ICommand ShowStockOutDetailCommand

        {

            get

            {

                return new RelayCommand(ActionShowStockOutDetailCommand);

            }

        }

        #endregion



        #region 库存调整

        /// <summary>
        /// Created on the first visit to the adjust tab with today's full-day range, type 0 and an
        /// empty bill number. Later visits keep the user's filters.
        /// </summary>
        private queryConditionDto m_queryCondStockAdjust;

        public queryConditionDto queryCondStockAdjust

        {

            get

            {

                return m_queryCondStockAdjust;

            }

            set

            {

                m_queryCondStockAdjust = value;

                RaisePropertyChanged(() => queryCondStockAdjust);

            }

        }



        private ObservableCollection<t_kc_modify_masterDto> m_StockAdjustList = new ObservableCollection<t_kc_modify_masterDto>();

        public ObservableCollection<t_kc_modify_masterDto> StockAdjustList

        {

            get

            {

                return m_StockAdjustList;

            }

            set

            {

                m_StockAdjustList = value;

                RaisePropertyChanged(() => StockAdjustList);

            }

        }



        private t_kc_modify_masterDto m_SelectedStockAdjustItem;

        public t_kc_modify_masterDto SelectedStockAdjustItem

        {

            get

            {

                return m_SelectedStockAdjustItem;

            }

            set

            {

                m_SelectedStockAdjustItem = value;

                RaisePropertyChanged(() => SelectedStockAdjustItem);

            }

        }



        /// <summary>

        /// 汇总行数

        /// </summary>

        private int m_rowsCountStockAdjust;

        /// <summary>
        /// The total row count from the last page-1 adjustment query. It is copied into the shared
        /// RowCount when the adjust tab is opened again.
        /// </summary>
        public int rowsCountStockAdjust

        {

            get

            {

                return m_rowsCountStockAdjust;

            }

            set

            {

                m_rowsCountStockAdjust = value;

                RaisePropertyChanged(() => rowsCountStockAdjust);

            }

        }



        private ObservableCollection<object> m_StockAdjustTypeList = new ObservableCollection<object>();

        public ObservableCollection<object> StockAdjustTypeList

        {

            get

            {

                return m_StockAdjustTypeList;

            }

            set

            {

                m_StockAdjustTypeList = value;

                RaisePropertyChanged("StockAdjustTypeList");

            }

        }



        /// <summary>

        /// 库存调整

        /// </summary>

        public ICommand StockAdjustNewCommand

        {

            get

            {

                return new RelayCommand(ActionStockAdjustNewCommand);

            }

        }



        /// <summary>

        /// 库存调整

        /// </summary>

        public ICommand StockAdjustSearchCommand

        {

            get

            {

                return new RelayCommand(ActionStockAdjustSearchCommand);

            }

        }



        /// <summary>

        /// 库存调整-查询条件-编辑

        /// </summary>

        public ICommand StockAdjustEditCommand

        {

            get

            {

                return new RelayCommand(ActionStockAdjustEditCommand);

            }

        }

        #endregion



        #region 分页码

        /// <summary>
        /// RowCount, CurrentPage, PageCount and PageSize are shared by tabs 1 to 3. Each tab's
        /// loader recomputes RowCount and PageCount on page 1, so values left by another tab hold
        /// only until that happens.
        /// </summary>
        private int m_RowCount;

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
        /// The page number starts at 1. The paging commands keep it between 1 and PageCount, except
        /// that the end-page command uses PageCount directly.
        /// </summary>
        private int m_CurrentPage = 1;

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



        private int m_PageCount;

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



        /// <summary>
        /// Rows per page chosen by the user. A value of 0 or less means the page size is fitted to
        /// the screen by GetPageSize.
        /// </summary>
        private int m_OnePageRows;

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

                return new RelayCommand(ActionFirstPageCommand);

            }

        }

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

        public ICommand EndPageCommand

        {

            get

            {

                return new RelayCommand(ActionEndPageCommand);

            }

        }



        public ICommand OnePageRowsSelectionChangedCommand

        {

            get

            {

                return new RelayCommand(ActionOnePageRowsSelectionChangedCommand);

            }

        }

        #endregion



        /// <summary>
        /// Each view model instance creates its own local and web API business objects.
        /// </summary>
        ComBusinessLayer.IBaseBusiness.IDataQueryBusiness dataQueryBusiness = new DataQueryBusiness();

        ComBusinessLayer.IBaseBusiness.IProductBusiness productBusiness = new ProductBusiness();

        ComBusinessLayer.IBaseBusiness.IStoreBusiness storeBusiness = new StoreBusiness();



        ComBusinessLayer.IWebApiBusiness.IApiStockBusiness apiStockBusiness = new ApiStockBusiness();



        IMemberBusiness memberBusiness = new MemberBusiness();

        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();

        IReturnBusiness returnBusiness = new ReturnBusiness();

        IOrderBusiness orderBusiness = new OrderBusiness();

        IParamBusiness paramBusiness = new ParamBusiness();

        IHandOverBusiness handOverBusiness = new HandOverBusiness();



        #region Constructors

        /// <summary>

        /// Initializes a new instance of the OrderListUserControlViewModel class.

        /// </summary>

        public OrderListUserControlViewModel()

        {

            // Setting index 0 runs initDataOverView straight away, so creating the view model can
            // show the WebView authorization dialog and load the overview report.
            TabSelectedIndex = 0;

        }



        #endregion



        #region DataQuery Methods

        /// <summary>

        /// 账单查询页面：跳转到当前页面，查询默认条件数据

        /// </summary>

        private void initOrderSearch()

        {

            // Opens bill search with today's range from 00:00:00 to 23:59:59, a screen-fitted page
            // size, page 1 and the saved return flag, then runs the search. If OrderSearch
            // permission is refused, the filters are not reset and no search runs.
            if (BaseHelper.OnlyCheckPermission(EnumPermission.OrderSearch) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.OrderSearch);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            // The end time is one second before the next midnight, which is not exactly midnight,
            // so the OrderEndTime setter keeps it as it is.
            OrderEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);

            OrderStartTime = DateTime.Today;

            PageSize = GetPageSize();

            CurrentPage = 1;



            string ReturnFlag = paramBusiness.GetParameter(Constants.ReturnFlag);

            OrderFlag = ReturnFlag;

            OrderFlagVisibility = CommBusiness.getallorder == "1" ? Visibility.Visible : Visibility.Collapsed;



            ActionSearchOrderListCommand();

        }



        /// <summary>

        /// 库存查询

        /// </summary>

        private void initPageStock()

        {

            // Opens stock search. On the first visit it loads the filter lists. It then sets the
            // page size and starts at page 1 through ActionStockSearchCommand, which reaches
            // ShowPageStock because TabSelectedIndex is 2.
            if (BaseHelper.OnlyCheckPermission(EnumPermission.StockSearch) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.StockSearch);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            if (queryCondStock == null)

            {

                queryCondStock = new queryConditionDto();

                //商品类型

                dbProductTypes = productBusiness.GetProductTypeList();

                dbProductTypes.Insert(0, new t_bi_typeDto() { code = "", name = "全部" });

                ProductTypeList = BaseHelper.ToObservableCollection<object>(dbProductTypes);



                // Counters are loaded on a background task while product types load synchronously.
                // As a result, the first stock query can run before CounterList is filled, and a
                // failed counter call leaves it unchanged.
                Task.Factory.StartNew(() =>

                {

                    BusinessResult result = apiStockBusiness.GetContainerList();

                    if (result.Success)

                    {

                        dbCounterList = result.Data as List<t_bi_counterDto>;



                        dbCounterList.Insert(0, new t_bi_counterDto() { counterid = "", countername = "全部" });

                        CounterList = BaseHelper.ToObservableCollection<object>(dbCounterList);

                    }

                });

            }



            // The previous stock total is restored before loading. Unlike the adjust tab,
            // PageCount is not recomputed here; ShowPageStock recomputes it once page 1 loads
            // successfully.
            RowCount = rowsCountStock;

            PageSize = GetPageSize();

            ActionStockSearchCommand();

        }



        /// <summary>

        /// 库存调整

        /// </summary>

        private void initPageStockAdjust()

        {

            // Opens stock adjustment. Default filters are created only on the first visit, the
            // adjustment type list is reloaded on every visit, and the list is then loaded from
            // page 1.
            if (BaseHelper.OnlyCheckPermission(EnumPermission.StockAdjust) == false)

            {

                UserAuth ua = new UserAuth(EnumPermission.StockAdjust);

                if (ua.ShowDialog() == false)

                {

                    return;

                }

            }



            if (queryCondStockAdjust == null)

            {

                queryCondStockAdjust = new queryConditionDto();

                queryCondStockAdjust.startTime = DateTime.Today;

                queryCondStockAdjust.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);

                queryCondStockAdjust.type = 0;

                queryCondStockAdjust.billNo = "";

            }

            List<object> StockAdjustType = apiStockBusiness.GetStockAdjustTypeList(true);

            StockAdjustTypeList = BaseHelper.ToObservableCollection<object>(StockAdjustType);



            // ShowPageStockAdjust recomputes RowCount and PageCount on page 1. Here PageCount is
            // first computed from the total kept by the previous adjust search. Example: 95
            // rows at 15 per page gives 6 + 1 = 7.
            RowCount = rowsCountStockAdjust;

            PageSize = GetPageSize();

            PageCount = (RowCount / PageSize) + (RowCount % PageSize == 0 ? 0 : 1);

            ActionStockAdjustSearchCommand();

        }



        #region 库存查询



        /// <summary>

        /// 库存查询

        /// </summary>

        private void ActionStockSearchCommand()

        {

            // Always restarts at page 1. ShowPage chooses the loader from TabSelectedIndex, so
            // this reaches the stock query only while tab 2 is selected.
            ActionFirstPageCommand();

        }





        /// <summary>

        /// 库存查询

        /// </summary>

        private void ShowPageStock()

        {

            // Loads one page of stock. ArrayData holds the total row count at index 0, a SumModel
            // totals row at index 1 and the page's rows at index 2. If the call fails, a message
            // is shown and the current rows stay; if ArrayData is null, nothing changes.
            BusinessResult result = apiStockBusiness.GetStockList(queryCondStock, CurrentPage, PageSize);

            if (result.Success == false)

            {

                CMessageBox.Show(result.Message);

                return;

            }

            if (result.ArrayData == null)

            {

                return;

            }

            // The total and totals row are read only on page 1. A missing total becomes 0, which
            // gives a PageCount of 0. For example, a total of 95 at 15 rows per page gives 7
            // pages.
            if (CurrentPage == 1)

            {

                rowsCountStock = 0;

                if (result.ArrayData[0] != null)

                {

                    rowsCountStock = Convert.ToInt32(result.ArrayData[0]);

                }

                SumModel sum = new SumModel();

                if (result.ArrayData[1] != null)

                {

                    sum = (SumModel)result.ArrayData[1];

                }

                SumModelStock.Clear();

                SumModelStock.Add(sum);



                RowCount = rowsCountStock;

                // 计算页码

                PageCount = (RowCount / PageSize) + (RowCount % PageSize == 0 ? 0 : 1);

            }



            // The list is cleared before it is replaced, so a null row list at index 2 leaves the
            // grid empty.
            StockList.Clear();

            if (result.ArrayData[2] != null)

            {

                StockList = BaseHelper.ToObservableCollection<StockProductCounterDetailDto>((List<StockProductCounterDetailDto>)result.ArrayData[2]);

            }

        }

        /// <summary>

        /// 查看库存入库单明细

        /// </summary>

        private void ActionShowStockInDetailCommand()

        {

            // Opens the stock-in detail for the selected stock row as a dialog owned by
            // OwnerWindow. Nothing happens without a selection.
            if (SelectedStorageItem == null)

            {

                return;

            }



            Window report = new View.DataQueryFolder.StockInDetailView(SelectedStorageItem);

            report.Owner = OwnerWindow;

            report.ShowDialog();



        }



        /// <summary>

        /// 查看库存出库单明细

        /// </summary>

        private void ActionShowStockOutDetailCommand()

        {

            // Opens the stock-out detail for the selected stock row as a dialog owned by
            // OwnerWindow. Nothing happens without a selection.
            if (SelectedStorageItem == null)

            {

                return;

            }



            Window report = new View.DataQueryFolder.StockOutDetailView(SelectedStorageItem);

            report.Owner = OwnerWindow;

            report.ShowDialog();

        }

        #endregion



        #region 库存调整

        /// <summary>

        /// 库存调整-汇总列表

        /// </summary>

        private void ActionStockAdjustSearchCommand()

        {

            // Restarts at page 1. It reaches ShowPageStockAdjust only while tab 3 is selected.
            ActionFirstPageCommand();

        }



        /// <summary>

        /// 调整列表分页计算

        /// </summary>

        private void ShowPageStockAdjust()

        {

            // Uses the same ArrayData layout as the stock query, but index 1 is not read, so this
            // tab has no totals row. The failure, null and page-1 handling match ShowPageStock.
            BusinessResult result = apiStockBusiness.GetStockAdjustList(queryCondStockAdjust, CurrentPage, PageSize);

            if (result.Success == false)

            {

                CMessageBox.Show(result.Message);

                return;

            }

            if (result.ArrayData == null)

            {

                return;

            }

            if (CurrentPage == 1)

            {

                rowsCountStockAdjust = 0;

                if (result.ArrayData[0] != null)

                {

                    rowsCountStockAdjust = Convert.ToInt32(result.ArrayData[0]);

                }



                RowCount = rowsCountStockAdjust;

                PageCount = (RowCount / PageSize) + (RowCount % PageSize == 0 ? 0 : 1);

            }



            StockAdjustList.Clear();

            if (result.ArrayData[2] != null)

            {

                StockAdjustList = BaseHelper.ToObservableCollection<t_kc_modify_masterDto>((List<t_kc_modify_masterDto>)result.ArrayData[2]);

            }

        }



        /// <summary>

        /// 库存调整-查询条件- 新增

        /// </summary>

        private void ActionStockAdjustNewCommand()

        {

            // Creating an adjustment needs the system to be online; when offline a warning is
            // shown instead. The editor is opened with null for a new record, and the list is
            // reloaded from page 1 only if the dialog returns true.
            if (CommBusiness.systemParam.IsOnline == false)

            {

                CMessageBox.Show(Constants.OfflineExecutionWaning);

                return;

            }



            Window StockAdjustMain = new View.DataQueryFolder.StockAdjustMainView(null);

            StockAdjustMain.Owner = OwnerWindow;

            if (StockAdjustMain.ShowDialog() == true)

            {

                //更新列表查询界面列表

                ActionStockAdjustSearchCommand();

            }

        }



        /// <summary>

        /// 库存调整-查询条件 - 编辑

        /// </summary>

        private void ActionStockAdjustEditCommand()

        {

            // Opens the editor on the selected adjustment and reloads the list from page 1 only if
            // the dialog returns true. Nothing happens without a selection.
            if (SelectedStockAdjustItem == null)

            {

                return;

            }



            Window StockAdjustMain = new View.DataQueryFolder.StockAdjustMainView(SelectedStockAdjustItem);

            StockAdjustMain.Owner = OwnerWindow;

            if (StockAdjustMain.ShowDialog() == true)

            {

                //更新列表查询界面列表

                ActionStockAdjustSearchCommand();

            }

        }

        #endregion



        #region 分页方法



        /// <summary>

        /// 计算一页显示行数

        /// </summary>

        /// <returns></returns>

        private int GetPageSize()

        {

            // Fits rows to the primary screen for tabs 1 to 3 by taking the screen height,
            // subtracting 350, dividing by 46 and truncating. For example, a height of 1080 gives
            // 730 / 46 = 15.8, so 15 rows. Other tabs get 10. A screen height of 396 or less gives
            // 0.
            double dHeight = SystemParameters.PrimaryScreenHeight - 350;//这里350为头尾高度之和

            switch (TabSelectedIndex)

            {

                case 1:

                    return (int)(dHeight / 46); //账单查询46

                case 2:

                    return (int)(dHeight / 46); //库存查询46

                case 3:

                    return (int)(dHeight / 46); //库存调整46

                default:

                    return 10;

            }

        }



        //第一页

        private void ActionFirstPageCommand()

        {

            // Resets to page 1 and loads it. This is also the page-1 path that refreshes RowCount
            // and PageCount.
            CurrentPage = 1;

            ShowPage();

        }

        //上一页

        private void ActionPageUpCommand()

        {

            // Moves back one page and loads it. At page 1 it does nothing.
            if (CurrentPage > 1)

            {

                CurrentPage--;

                ShowPage();

            }



        }

        //下一页

        private void ActionPageDownCommand()

        {

            // Moves forward one page and loads it. At PageCount or beyond it does nothing.
            if (CurrentPage < PageCount)

            {

                CurrentPage++;

                ShowPage();

            }



        }

        //末页

        private void ActionEndPageCommand()

        {

            // Jumps to the PageCount computed by the last page-1 load of whichever tab set it.
            CurrentPage = PageCount;

            ShowPage();

        }

        /// <summary>
        /// A positive OnePageRows sets the page size; otherwise the size is fitted to the screen.
        /// The view then returns to page 1 so that PageCount is recomputed for the new size.
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()

        {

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
        /// Loads the current page for the selected tab. Tab 0 has no paging, so nothing happens
        /// there.
        /// </summary>
        private void ShowPage()

        {

            switch (TabSelectedIndex)

            {

                case 1:

                    ActionSearchOrderListCommand(); //账单查询

                    break;

                case 2:

                    ShowPageStock(); //库存查询

                    break;

                case 3:

                    ShowPageStockAdjust(); //库存调整

                    break;

            }



        }

        #endregion

        #endregion

    }

}
