/*
 * Backs the window that creates a stock adjustment bill or shows an existing one read-only. The
 * bill is a master record plus detail lines kept in DetailList, and ShowPage copies one page of
 * those lines into BindDetailList for the grid. Lines come either from a product-picking dialog or
 * from an .xls sheet. Each path first runs CheckCounter, which validates the counter fields on
 * Master and fills their names, and then GetStockQty fetches per-product counter and stock figures
 * that are copied onto the lines. billtype decides the arithmetic: types 2 and 4 subtract the line
 * quantity from stock into modifyqty, and 3 and 5 add it. Saving renumbers and recomputes every
 * line, then posts master and details in one call.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using GalaSoft.MvvmLight;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    /// <summary>
    /// 库存调整单View的ViewModel
    /// </summary>
    public class StockAdjustMainViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="master"></param>
        public StockAdjustMainViewModel(t_kc_modify_masterDto master = null)
        {
            // A null argument starts a new bill; a non-null one opens an existing bill for
            // viewing. PageSize starts at 8 from GetPageSize, and the adjustment types are loaded
            // synchronously before anything else.
            Master = master;
            PageSize = GetPageSize();
            StockAdjustTypeList = apiStockBusiness.GetStockAdjustTypeList(false).ToObservableCollection();
            // The counter list is fetched on a background task. dbCounterList stays null and
            // CounterList stays empty until the task finishes, and both stay that way if the call
            // fails. CheckCounter reads dbCounterList to look up counter names.
            Task.Factory.StartNew(() =>
            {
                var result = apiStockBusiness.GetContainerList();
                if (result.Success)
                {
                    dbCounterList = (List<t_bi_counterDto>)result.Data;
                    CounterList = dbCounterList.ToObservableCollection<object>();
                }
            });
            dbUserList = userBusiness.GetUserList();
            // Appends an entry with an empty userid at the end of the handler list, so the picker
            // has a no-selection choice.
            dbUserList.Add(new t_technician_infoDto() { userid = "", name = "请选择" });
            UserList = dbUserList.ToObservableCollection<object>();
            if (Master == null)
            {
                WinTitle = "增加库存调整单";
                NewVisibility = Visibility.Visible;
                Master = new t_kc_modify_masterDto();
                Master.createid = CommBusiness.systemParam.SysUserModel.userid;
                // createname is the user's name when POSpcusercodeShow is 0 and the user code for
                // any other value. ActionOKCommand uses the opposite test for handlername: code
                // only when the flag is 1.
                Master.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
                Master.createtime = DateTime.Now;
                // New bills start as billtype 1. CheckCounter validates type 1 with an outgoing
                // and an incoming counter, and every other type with a single adjustment counter.
                Master.billtype = 1;
                Master.bsid = CommBusiness.GetSID();
            }
            else
            {
                // This runs before the details are loaded, so its loop over DetailList finds
                // nothing and only InPriceVisibility is set. The loaded lines keep the modifyqty
                // values the API returned.
                SetColumnVibility();
                WinTitle = "查看库存调整单";
                // IsEnabled false is the read-only switch for view mode.
                IsEnabled = false;
                var result = apiStockBusiness.GetStockAdjustDetail(Master);
                if (result.Success == false)
                {
                    CMessageBox.Show("获取调整单明细失败：" + result.Message);
                }
                else
                {
                    DetailList = (List<t_kc_modify_detailDto>)result.Data;
                    RowCount = DetailList.Count();
                }
                // Page 1 is shown even after a failed load, which gives an empty grid with
                // RowCount and PageCount both 0.
                ActionFirstPageCommand();
            }
        }
        #region 公共属性
        /// <summary>
        /// 调整单Master
        /// </summary>
        private t_kc_modify_masterDto m_Master;
        /// <summary>
        /// Replacing Master raises change notification. Assigning its fields directly, as
        /// CheckCounter and ActionOKCommand do, does not go through this setter.
        /// </summary>
        public t_kc_modify_masterDto Master
        {
            get { return m_Master; }
            set { m_Master = value; RaisePropertyChanged(() => Master); }
        }

        /// <summary>
        /// 绑定明细列表
        /// </summary>
        private ObservableCollection<t_kc_modify_detailDto> m_BindDetailList;
        /// <summary>
        /// Holds only the rows of the current page and is rebuilt by each ShowPage call. Changes to
        /// DetailList show up here only after ShowPage runs again.
        /// </summary>
        public ObservableCollection<t_kc_modify_detailDto> BindDetailList
        {
            get { return m_BindDetailList; }
            set { m_BindDetailList = value; RaisePropertyChanged(() => BindDetailList); }
        }

        /// <summary>
        /// 当前选中行
        /// </summary>
        private t_kc_modify_detailDto m_SelectedItem;
        /// <summary>
        /// Target of the quantity plus/minus and delete commands. Import sets it to the last line.
        /// </summary>
        public t_kc_modify_detailDto SelectedItem
        {
            get { return m_SelectedItem; }
            set { m_SelectedItem = value; RaisePropertyChanged(() => SelectedItem); }
        }
        /// <summary>
        /// 调整类型集合
        /// </summary>
        private ObservableCollection<object> m_StockAdjustTypeList = new ObservableCollection<object>();
        /// <summary>
        /// 调整类型集合
        /// </summary>
        public ObservableCollection<object> StockAdjustTypeList
        {
            get { return m_StockAdjustTypeList; }
            set { m_StockAdjustTypeList = value; RaisePropertyChanged("StockAdjustTypeList"); }
        }

        /// <summary>
        /// 货柜集合
        /// </summary>
        private ObservableCollection<object> m_CounterList = new ObservableCollection<object>();
        /// <summary>
        /// 货柜集合
        /// </summary>
        public ObservableCollection<object> CounterList
        {
            get { return m_CounterList; }
            set { m_CounterList = value; RaisePropertyChanged("CounterList"); }
        }

        /// <summary>
        /// 人员集合
        /// </summary>
        private ObservableCollection<object> m_UserList = new ObservableCollection<object>();
        /// <summary>
        /// 人员集合
        /// </summary>
        public ObservableCollection<object> UserList
        {
            get { return m_UserList; }
            set { m_UserList = value; RaisePropertyChanged("UserList"); }
        }
        /// <summary>
        /// 是否新单
        /// </summary>
        private Visibility m_NewVisibility = Visibility.Collapsed;
        /// <summary>
        /// 是否新单
        /// </summary>
        public Visibility NewVisibility
        {
            get { return m_NewVisibility; }
            set { m_NewVisibility = value; RaisePropertyChanged("NewVisibility"); }
        }
        /// <summary>
        /// 控件是否可用
        /// </summary>
        private bool m_IsEnabled = true;
        /// <summary>
        /// 控件是否可用
        /// </summary>
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }

        /// <summary>
        /// 进价列是否可见
        /// </summary>
        private Visibility m_InPriceVisibility = Visibility.Collapsed;
        /// <summary>
        /// 进价列是否可见
        /// </summary>
        public Visibility InPriceVisibility
        {
            // Visible only for billtype 3 and 5, as set by SetColumnVibility.
            get { return m_InPriceVisibility; }
            set { m_InPriceVisibility = value; RaisePropertyChanged("InPriceVisibility"); }
        }

        #endregion 公共属性
        #region 公共命令
        /// <summary>
        /// 添加命令
        /// </summary>
        public ICommand AddCommand { get { return new RelayCommand(ActionAddCommand); } }
        /// <summary>
        /// 导入命令
        /// </summary>
        public ICommand ImportCommand { get { return new RelayCommand(ActionImportCommand); } }
        /// <summary>
        /// 导出命令
        /// </summary>
        public ICommand ExportCommand { get { return new RelayCommand(ActionExportCommand); } }
        /// <summary>
        /// 数量加命令
        /// </summary>
        public ICommand QtyAddCommand { get { return new RelayCommand(ActionQtyAddCommand); } }
        /// <summary>
        /// 数量减命令
        /// </summary>
        public ICommand QtyDecCommand { get { return new RelayCommand(ActionQtyDecCommand); } }
        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        /// <summary>
        /// 取消单据命令
        /// </summary>
        public ICommand CloseCommand { get { return new RelayCommand(ActionCloseCommand); } }
        /// <summary>
        /// 下载Demo命令
        /// </summary>
        public ICommand DownDemoCommand { get { return new RelayCommand(ActionDownDemoCommand); } }
        /// <summary>
        /// 删除命令
        /// </summary>
        public ICommand DeleteCommand { get { return new RelayCommand(ActionDeleteCommand); } }
        /// <summary>
        /// 库存调整类型改变事件命令
        /// </summary>
        public ICommand TypeSelectionChangedCommand { get { return new RelayCommand(ActionTypeSelectionChangedCommand); } }
        /// <summary>
        /// The edited line arrives as the command parameter.
        /// </summary>
        public ICommand TextChangedCommand { get { return new RelayCommand<t_kc_modify_detailDto>(ActionTextChangedCommand); } }
        private void ActionTextChangedCommand(t_kc_modify_detailDto detailDto)
        {
            if (detailDto == null) return;
            // Recomputes modifyqty for that one line. With stock 10 and qty 3, types 2 and 4 give
            // 7 and types 3 and 5 give 13. Any other type leaves modifyqty untouched.
            if (Master.billtype == 2 || Master.billtype == 4)
            {
                detailDto.modifyqty = detailDto.stockqty - detailDto.qty;
            }
            else if (Master.billtype == 3 || Master.billtype == 5)
            {
                detailDto.modifyqty = detailDto.stockqty + detailDto.qty;
            }

        }
        #endregion 公共命令
        #region 翻页显示
        /// <summary>
        /// Counts every line in DetailList, not only the current page; ShowPage refreshes it.
        /// </summary>
        private int m_RowCount;
        /// <summary>
        /// 总记录数
        /// </summary>
        public int RowCount
        {
            get { return m_RowCount; }
            set { m_RowCount = value; RaisePropertyChanged(() => RowCount); }
        }
        /// <summary>
        /// Pages are numbered from 1.
        /// </summary>
        private int m_CurrentPage = 1;
        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return m_CurrentPage; }
            set { m_CurrentPage = value; RaisePropertyChanged(() => CurrentPage); }
        }
        /// <summary>
        /// Derived in ShowPage; ActionPageDownCommand stops at this value and ActionEndPageCommand
        /// jumps to it.
        /// </summary>
        private int m_PageCount;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return m_PageCount; }
            set { m_PageCount = value; RaisePropertyChanged(() => PageCount); }
        }

        /// <summary>
        /// The user's chosen rows per page. It takes effect only when
        /// ActionOnePageRowsSelectionChangedCommand copies it into PageSize.
        /// </summary>
        private int m_OnePageRows;
        /// <summary>
        /// 一页显示行数
        /// </summary>


        public int OnePageRows
        {
            get { return m_OnePageRows; }
            set { m_OnePageRows = value; RaisePropertyChanged(() => OnePageRows); }
        }

        /// <summary>
        /// The divisor used by ShowPage and gotoCurrentPage. It is set only from a positive
        /// OnePageRows or from GetPageSize's 8, so those divisions never see zero.
        /// </summary>
        private int m_PageSize;
        /// <summary>
        /// 分页每页行数
        /// </summary>
        public int PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; RaisePropertyChanged(() => PageSize); }
        }
        #endregion
        #region 公共命令
        /// <summary>
        /// 第一页命令
        /// </summary>
        public ICommand FirstPageCommand { get { return new RelayCommand(ActionFirstPageCommand); } }
        /// <summary>
        /// 上一页命令
        /// </summary>
        public ICommand PageUpCommand { get { return new RelayCommand(ActionPageUpCommand); } }
        /// <summary>
        /// 下一页命令
        /// </summary>
        public ICommand PageDownCommand { get { return new RelayCommand(ActionPageDownCommand); } }
        /// <summary>
        /// 最后一页命令
        /// </summary>
        public ICommand EndPageCommand { get { return new RelayCommand(ActionEndPageCommand); } }
        /// <summary>
        /// 每页行数变更命令
        /// </summary>
        public ICommand OnePageRowsSelectionChangedCommand { get { return new RelayCommand(ActionOnePageRowsSelectionChangedCommand); } }


        #endregion 公共命令
        #region 属性
        /// <summary>
        /// 明细List
        /// </summary>
        private List<t_kc_modify_detailDto> DetailList = new List<t_kc_modify_detailDto>();
        /// <summary>
        /// 库存数量List
        /// </summary>
        private List<t_kc_modify_detailDto> StockQtyList = new List<t_kc_modify_detailDto>();
        /// <summary>
        /// 库存接口逻辑层
        /// </summary>
        IApiStockBusiness apiStockBusiness = new ApiStockBusiness();
        /// <summary>
        /// 货柜集合
        /// </summary>
        private List<t_bi_counterDto> dbCounterList;
        /// <summary>
        /// 人员集合
        /// </summary>
        private List<t_technician_infoDto> dbUserList;
        /// <summary>
        /// 逻辑层
        /// </summary>
        IUserBusiness userBusiness = new UserBusiness();
        /// <summary>
        /// The view must assign this grid before export runs. ActionExportCommand binds the whole
        /// DetailList to it, not just the current page, and hands it to the Excel helper.
        /// </summary>
        public DataGrid dgExport;
        #endregion

        #region 方法
        /// <summary>
        /// 设置列可见性
        /// </summary>
        private void SetColumnVibility()
        {
            // Called when the type selection changes and once in view mode. Besides toggling the
            // in-price column, it re-derives modifyqty on every line for the chosen type. For
            // types outside 2 to 5 it resets outflag to 0 and leaves modifyqty as it was.
            if (Master != null)
            {
                if (Master.billtype == 3 || Master.billtype == 5)
                {
                    InPriceVisibility = Visibility.Visible;
                }
                else
                {
                    InPriceVisibility = Visibility.Collapsed;
                }
                foreach (t_kc_modify_detailDto dto in DetailList)
                {
                    if (Master.billtype == 2 || Master.billtype == 4)
                    {
                        dto.modifyqty = dto.stockqty - dto.qty;
                    }
                    else if (Master.billtype == 3 || Master.billtype == 5)
                    {
                        dto.modifyqty = dto.stockqty + dto.qty;
                    }
                    else
                    {
                        dto.outflag = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 添加商品
        /// </summary>
        private void ActionAddCommand()
        {
            // CheckCounter must pass before picking. It fills the counter fields on Master, and
            // GetCounterTotalByProduct receives that Master.
            int chk = CheckCounter();
            if (chk < 0) return;
            // The dialog's ProductList supplies the picked products with purchaseqty set.
            RoomConsumptionOrderView comsumentView = new RoomConsumptionOrderView() { Owner = this.OwnerWindow };
            if (comsumentView.ShowDialog() == false)
            {
                return;
            }
            // Only products with a positive purchaseqty become lines. The Where is deferred, so
            // Any, ToList and the loop each enumerate it again.
            var list = (comsumentView.DataContext as RoomConsumptionOrderViewModel).ProductList.Where(i => i.purchaseqty > 0);
            if (list == null || list.Any() == false)
            {
                return;
            }
            // One stock lookup covers all picked products. If it fails, StockQtyList is empty and
            // every new line gets zero stock figures.
            GetStockQty(list.ToList());
            foreach (t_bi_productDto item in list)
            {
                // Products missing from the lookup result get 0 for outgoing, incoming and stock
                // quantity.
                t_kc_modify_detailDto skuDto = StockQtyList.FirstOrDefault(c => c.productid == item.productid);
                // amt is purchase quantity times sell price rounded to 2 places, e.g. 3 × 2.5 =
                // 7.5. ActionOKCommand recomputes it from qty and saleprice on save.
                t_kc_modify_detailDto dto = new t_kc_modify_detailDto()
                {
                    mbillid = Master.billid,
                    spid = CommBusiness.GetSPID(),
                    sid = CommBusiness.GetSID(),
                    productid = item.productid,
                    barcode = item.barcode,
                    name = item.name,
                    costprice = item.inprice,
                    saleprice = item.sellprice,
                    qty = item.purchaseqty,
                    amt = Math.Round(item.purchaseqty * item.sellprice, 2),
                    outcounterqty = skuDto != null ? skuDto.outcounterqty : 0,//出货数量
                    incounterqty = skuDto != null ? skuDto.incounterqty : 0,//入货数量
                    stockqty = skuDto != null ? skuDto.stockqty : 0,//库存数量
                };
                // Same modifyqty rule as ActionTextChangedCommand: stock 10 with qty 3 gives 7 for
                // types 2 and 4 and 13 for types 3 and 5.
                if (Master.billtype == 2 || Master.billtype == 4)
                {
                    dto.modifyqty = dto.stockqty - dto.qty;
                }
                else if (Master.billtype == 3 || Master.billtype == 5)
                {
                    dto.modifyqty = dto.stockqty + dto.qty;
                }
                // Lines are appended, so picking the same product in two rounds yields two
                // separate lines.
                DetailList.Add(dto);
            }
            // Jumps to the last page so the appended lines are visible.
            gotoCurrentPage();
        }
        /// <summary>
        /// 获取商品库存数量
        /// </summary>
        /// <param name="list"></param>
        private void GetStockQty(List<t_bi_productDto> list)
        {
            // On failure StockQtyList is emptied, so no line takes figures from an earlier lookup.
            var result = apiStockBusiness.GetCounterTotalByProduct(Master, list);
            if (result.Success == false)
            {
                CMessageBox.Show(result.Message);
                StockQtyList = new List<t_kc_modify_detailDto>();
                return;
            }
            // StockQtyList is replaced, not merged, so callers search only the result of the
            // latest lookup.
            StockQtyList = (List<t_kc_modify_detailDto>)result.Data;
        }
        /// <summary>
        /// 删除
        /// </summary>

        private void ActionDeleteCommand()
        {
            // Without a selection nothing happens.
            if (SelectedItem == null)
            {
                return;
            }
            // After removal, the first remaining line becomes selected, not a neighbour of the
            // removed one, and the view returns to page 1.
            DetailList.Remove(SelectedItem);
            if (DetailList.Count > 0)
            {
                SelectedItem = DetailList[0];
            }
            else
            {
                SelectedItem = null;
            }
            ActionFirstPageCommand();
        }
        /// <summary>
        /// 通过文件导入
        /// </summary>
        private void ActionImportCommand()
        {
            // The counter check comes first for the same reason as in ActionAddCommand.
            int chk = CheckCounter();
            if (chk < 0) return;
            System.Windows.Forms.OpenFileDialog dgOpenPath = new System.Windows.Forms.OpenFileDialog();
            dgOpenPath.Multiselect = false;
            dgOpenPath.Title = "请选择要导入的文件";
            dgOpenPath.Filter = "导入文件(*.xls;*.txt)|*.xls;*.txt";
            if (dgOpenPath.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            var fileName = dgOpenPath.FileName;
            NPOI.SS.UserModel.ISheet sheet = null;
            NPOI.SS.UserModel.IWorkbook workbook = null;
            IProductBusiness productBusiness = new ProductBusiness();
            try
            {
                // Whatever the extension, the content is parsed by HSSFWorkbook, the NPOI reader
                // for the .xls binary format. A file it cannot parse throws and ends in the catch
                // block below.
                workbook = new HSSFWorkbook(new FileStream(fileName, FileMode.Open, FileAccess.Read));
                if (workbook == null)
                {
                    Log4NetService.NotesToFile("创建HSSFWorkbook 失败");
                    return;
                }
                sheet = workbook.GetSheetAt(0);//Excel中的其中一个工作蒲
                if (sheet == null)
                {
                    Log4NetService.NotesToFile("workbook.GetSheetAt 失败");
                    return;
                }
                // impcount counts rows examined and splits into succount plus errcount. The three
                // reason counters record only failures detected in their own column, so they can
                // sum to less than errcount. For example, a row with a blank barcode cell counts
                // only in errcount.
                int impcount = 0; //处理总数
                int succount = 0; //成功导入总数
                int errcount = 0; //失败条数
                int barcodeCount = 0;//条码无效
                int stockflagCount = 0;//商品状态异常
                int qtyCount = 0;//数量不正确
                List<t_bi_productDto> tempList = new List<t_bi_productDto>();
                // Row 0 is treated as a header. LastRowNum is the zero-based index of the last
                // row, hence the <=.
                for (int i = 1; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    // Missing rows are logged and left out of every counter, including impcount.
                    if (row == null)
                    {
                        Log4NetService.NotesToFile("IRow row = sheet.GetRow(" + i.ToString() + "); 失败");
                        continue;
                    }
                    // A row whose absolute column 1 exists but is blank is skipped without being
                    // counted. If that cell is absent altogether, the row is still parsed.
                    if (row.GetCell(1) != null && string.IsNullOrWhiteSpace(row.GetCell(1).ToString()) == true)
                    {
                        continue;
                    }
                    t_bi_productDto model = null;
                    decimal qty = 0;
                    string remark = "";
                    // Columns are read relative to FirstCellNum: +1 is the barcode, +3 the
                    // quantity and +4 the remark, and other columns are ignored. Blank cells are
                    // skipped, so a blank barcode or quantity leaves model null or qty 0 and the
                    // row fails.
                    for (int j = row.FirstCellNum; j < row.LastCellNum; j++)
                    {
                        if (row.GetCell(j) == null)
                        {
                            continue;
                        }
                        string rowvalue = row.GetCell(j).ToString().Trim();
                        if (string.IsNullOrWhiteSpace(rowvalue))
                        {
                            continue;
                        }
                        if (j == row.FirstCellNum + 1)//条码
                        {
                            // The product is looked up at most once per row, and a null result
                            // counts as an invalid barcode.
                            if (model == null)
                            {
                                model = productBusiness.GetProductByBarcode(rowvalue);
                            }
                            // Each break abandons the rest of the row, so once the barcode fails,
                            // the quantity and remark cells are never read.
                            if (model == null)
                            {
                                ++barcodeCount;
                                break;
                            }

                            // Only products with stockflag 1 are accepted; any other value counts
                            // as an abnormal status.
                            if (model.stockflag != 1)
                            {
                                ++stockflagCount;
                                break;
                            }
                        }
                        else if (j == row.FirstCellNum + 3)//数量
                        {
                            // TryParse leaves 0 when the text is not a number. So "abc" and "-2"
                            // both end up counted as invalid quantities.
                            decimal result;
                            decimal.TryParse(rowvalue, out result);
                            if (result <= 0)
                            {
                                ++qtyCount;
                                break;
                            }
                            qty = result;
                        }
                        else if (j == row.FirstCellNum + 4)//备注
                        {
                            if (string.IsNullOrWhiteSpace(rowvalue)==false)
                            {
                                remark = rowvalue;
                            }
                        }
                    }
                    // A row succeeds only when a product was found and the quantity is positive.
                    if (model != null && qty > 0)
                    {
                        // tempList holds each product once for the stock lookup, but DetailList
                        // still gets one line per row, so duplicate barcodes produce duplicate
                        // lines.
                        if (tempList.Count(c => c.productid == model.productid) <= 0)
                        {
                            tempList.Add(model);//获加商品信息
                        }
                        // Imported lines get no stock figures or modifyqty here. Stock figures are
                        // filled in below, and modifyqty is set on save, on a type change or on a
                        // text change.
                        DetailList.Add(new t_kc_modify_detailDto()
                        {
                            mbillid = Master.billid,
                            spid = CommBusiness.GetSPID(),
                            sid = CommBusiness.GetSID(),
                            productid = model.productid,
                            barcode = model.barcode,
                            name = model.name,
                            costprice = model.inprice,
                            saleprice = model.sellprice,
                            qty = qty,
                            amt = Math.Round(qty * model.sellprice, 2),
                            remark = remark,
                        });
                        ++succount;
                    }
                    else
                    {
                        ++errcount;
                    }
                    ++impcount;
                }
                if (tempList.Count > 0)
                {
                    // Stock figures are then copied onto every line in DetailList whose product
                    // appears in the lookup result, including lines that existed before this
                    // import. If no row succeeded, the lookup is skipped.
                    GetStockQty(tempList);//获取库存数量
                    foreach (t_kc_modify_detailDto item in DetailList)
                    {
                        t_kc_modify_detailDto skuDto = StockQtyList.FirstOrDefault(c => c.productid == item.productid);
                        if (skuDto != null)
                        {
                            item.stockqty = skuDto.stockqty;
                            item.incounterqty = skuDto.incounterqty;
                            item.outcounterqty = skuDto.outcounterqty;
                        }
                    }
                }
                // Selects the last line in DetailList, which is the last imported one when any row
                // succeeded, then shows the last page.
                SelectedItem = DetailList.LastOrDefault();
                gotoCurrentPage();
                string msg = "";
                if (barcodeCount > 0)
                {
                    msg += "\r\n  -【" + barcodeCount.ToString() + "】条商品条码无效";
                }
                if (qtyCount > 0)
                {
                    msg += "\r\n -【" + qtyCount.ToString() + "】条数量无效";
                }
                if (stockflagCount > 0)
                {
                    msg += "\r\n  -【" + stockflagCount.ToString() + "】条商品状态不正常";
                }
                // Shows the totals plus each non-zero reason. For example, 10 data rows with 2 bad
                // barcodes and 1 zero quantity report 10 processed, 7 succeeded and 3 failed.
                MessageBox.Show("共处理【" + impcount.ToString() + "】条数据\r\n【" + succount.ToString() + "】条导入成功\r\n【" + errcount.ToString() + "】条导入失败" + msg);
            }
            catch (Exception ex)
            {
                // Any exception is shown and logged in full. Lines added to DetailList before the
                // exception stay there, but the page is not refreshed.
                MessageBox.Show("导入失败：" + ex.ToString());
                Log4NetService.NotesToFile("导入失败：" + ex.ToString());
            }

        }
        /// <summary>
        /// 下载Demo
        /// </summary>
        private void ActionDownDemoCommand()
        {
            // Copies the bundled template from the ImportModel folder under the application base
            // directory to the path chosen in the save dialog, overwriting any existing file.
            string fileName = "stockAdjust.xls";
            string destFilePath = ExcelService.OpenExportFileDialog("库存调整单明细导入模板");
            string demoFilePath = AppDomain.CurrentDomain.BaseDirectory + "ImportModel\\" + fileName;
            // A blank path skips the copy. If the copy throws, no message is shown.
            if (string.IsNullOrWhiteSpace(destFilePath) == false)
            {
                try
                {
                    File.Copy(demoFilePath, destFilePath, true);
                    CMessageBox.ShowOK("下载成功", WinTitle);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// 导出命令
        /// </summary>
        private void ActionExportCommand()
        {
            // Exports every line in DetailList, not only the current page, and refuses when there
            // are none.
            if (DetailList.Count() <= 0)
            {
                CMessageBox.Show("没有数据可导出", 1);
                return;
            }
            var list = DetailList.ToObservableCollection();
            ExportExcelHelper exportHelper = new ExportExcelHelper();
            dgExport.ItemsSource = DetailList;
            exportHelper.Export(dgExport, "库存调整单");
        }
        /// <summary>
        /// 数量加命令
        /// </summary>
        private void ActionQtyAddCommand()
        {
            if (SelectedItem != null)
            {
                // Only qty changes here; amt and modifyqty are recomputed by ActionOKCommand on
                // save.
                SelectedItem.qty++;
            }
        }
        /// <summary>
        /// 数量减命令
        /// </summary>
        private void ActionQtyDecCommand()
        {
            // Decrements only while qty is above zero.
            if (SelectedItem != null && SelectedItem.qty > 0)
            {
                SelectedItem.qty--;
            }
        }
        /// <summary>
        /// 保存命令
        /// </summary>
        private void ActionOKCommand()
        {
            // Validation runs in order: counters, then at least one line, then every line with qty
            // above zero. The message names the first line that fails.
            int chk = CheckCounter();
            if (chk < 0) return;
            if (DetailList.Count() <= 0)
            {
                CMessageBox.Show("请选择商品");
                return;
            }
            var dto = DetailList.FirstOrDefault(c => c.qty <= 0);
            if (dto != null)
            {
                CMessageBox.Show("商品[" + dto.name + "]\r\n数量需大于0");
                return;
            }
            int isort = 0;
            foreach (t_kc_modify_detailDto model in DetailList)
            {
                ++isort;
                // outflag is 1 for types 2 and 4 (stock minus qty) and -1 for types 3 and 5 (stock
                // plus qty). Other types get 0 and keep their modifyqty.
                if (Master.billtype == 2 || Master.billtype == 4)
                {
                    model.outflag = 1;
                    model.modifyqty = model.stockqty - model.qty;
                }
                else if (Master.billtype == 3 || Master.billtype == 5)
                {
                    model.outflag = -1;
                    model.modifyqty = model.stockqty + model.qty;
                }
                else
                {
                    model.outflag = 0;
                }
                model.isort = isort;
                // amt is recomputed from the final qty and saleprice, e.g. qty 4 at 1.25 gives 5.
                model.amt = Math.Round(model.qty * model.saleprice, 2);
            }
            // handlername is filled only when handlerid matches a loaded user. The code is used
            // when POSpcusercodeShow is 1, otherwise the name.
            var userDto = dbUserList.FirstOrDefault(c => c.userid == Master.handlerid);
            if (userDto != null)
            {
                if (CommBusiness.POSpcusercodeShow == 1)
                {
                    Master.handlername = userDto.code;
                }
                else
                {
                    Master.handlername = userDto.name;
                }
            }
            // Master and all lines go in one call. On failure the window stays open with its data;
            // on success it closes through BaseOKClose.
            var result = apiStockBusiness.StockAdjustNew(Master, DetailList);
            if (result.Success == false)
            {
                CMessageBox.Show(result.Message);
                return;
            }
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            BaseOKClose();
        }
        /// <summary>
        /// 检测货柜
        /// </summary>
        /// <returns></returns>
        private int CheckCounter()
        {
            // Returns -1 after showing a message, or 1 on success. It also writes the counter
            // fields on Master, clearing the ones the current type does not use, so the Master
            // passed to the API carries only the relevant counters.
            if (Master.billtype == 1)//调拨
            {
                Master.adjustcounterid = "";
                Master.adjustcountername = "";
                if (string.IsNullOrWhiteSpace(Master.outcounterid))
                {
                    CMessageBox.Show("请选择调出货柜");
                    return -1;
                }
                // Names come from dbCounterList. An id that is not found leaves the previous name
                // in place.
                var counterDto = dbCounterList.FirstOrDefault(c => c.counterid == Master.outcounterid);
                if (counterDto != null)
                {
                    Master.outcountername = counterDto.countername;
                }
                if (string.IsNullOrWhiteSpace(Master.incounterid))
                {
                    CMessageBox.Show("请选择调入货柜");
                    return -1;
                }
                var counterDto1 = dbCounterList.FirstOrDefault(c => c.counterid == Master.incounterid);
                if (counterDto1 != null)
                {
                    Master.incountername = counterDto1.countername;
                }
                // The same-counter check runs last, once both ids are known to be non-blank.
                if (Master.incounterid.Equals(Master.outcounterid))
                {
                    CMessageBox.Show("调入与调出货柜不能相同");
                    return -1;
                }
            }
            else
            {
                // Every type other than 1 uses a single adjustment counter and clears both
                // outgoing and incoming counter fields.
                Master.outcounterid = "";
                Master.outcountername = "";
                Master.incounterid = "";
                Master.incountername = "";
                if (string.IsNullOrWhiteSpace(Master.adjustcounterid))
                {
                    CMessageBox.Show("请选择调整货柜");
                    return -1;
                }
                var counterDto = dbCounterList.FirstOrDefault(c => c.counterid == Master.adjustcounterid);
                if (counterDto != null)
                {
                    Master.adjustcountername = counterDto.countername;
                }
            }
            return 1;
        }
        /// <summary>
        /// 跳转到当前页
        /// </summary>
        private void gotoCurrentPage()
        {
            // Derives the last page from the line count: 17 lines at 8 per page gives 3, and 16
            // lines gives 2.
            int index = DetailList.Count;
            if (index % PageSize == 0)
            {
                CurrentPage = index / PageSize;
            }
            else
            {
                CurrentPage = (index / PageSize) + 1;
            }
            ShowPage();
        }
        /// <summary>
        /// 取消关闭命令
        /// </summary>
        private void ActionCloseCommand()
        {
            BaseClose();
        }
        /// <summary>
        /// 库存调整单类型改变事件
        /// </summary>
        private void ActionTypeSelectionChangedCommand()
        {
            // Changing the type re-derives modifyqty on the existing lines and toggles the
            // in-price column.
            SetColumnVibility();
        }
        #endregion

        #region 分页方法
        /// <summary>
        /// 获取分页每页记录数
        /// </summary>
        /// <returns></returns>
        private int GetPageSize()
        {
            // Fixed default of 8 rows per page, also used as the fallback when OnePageRows is not
            // positive.
            return 8;
        }
        /// <summary>
        /// 首页
        /// </summary>
        private void ActionFirstPageCommand()
        {
            CurrentPage = 1; ShowPage();
        }
        /// <summary>
        /// 向上翻页
        /// </summary>
        private void ActionPageUpCommand()
        {
            // Pages back only from page 2 or later.
            if (CurrentPage > 1) { CurrentPage--; ShowPage(); }
        }
        /// <summary>
        /// 向下翻页
        /// </summary>
        private void ActionPageDownCommand()
        {
            // PageCount comes from the last ShowPage, so the limit reflects the line count at that
            // time.
            if (CurrentPage < PageCount) { CurrentPage++; ShowPage(); }
        }
        /// <summary>
        /// 尾页
        /// </summary>
        private void ActionEndPageCommand()
        {
            // With no lines PageCount is 0, so CurrentPage becomes 0 and ShowPage yields an empty
            // page.
            CurrentPage = PageCount;
            ShowPage();
        }
        /// <summary>
        /// 每页行数变更
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // A non-positive choice falls back to 8, and paging restarts at page 1 either way.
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
        private void ShowPage()
        {
            BindDetailList = DetailList.Take(CurrentPage * PageSize).Skip((CurrentPage - 1) * PageSize).ToObservableCollection();
            RowCount = DetailList.Count;
            // Ceiling division: 17 lines at 8 per page gives 2 + 1 = 3 pages, and 0 lines gives 0
            // pages.
            PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
        }
        #endregion
    }
}
