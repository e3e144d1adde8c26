/*
 * Shows one product's stock-in records page by page in a dialog. The constructor sets a whole-day
 * date range for today, loads the stock-in type list, and fixes the page size at 7. It then runs
 * the first search. Every search and page command only sets CurrentPage and calls ShowPage, which
 * fetches one page for queryCond, the product's id, CurrentPage and PageSize. RowCount and
 * PageCount are recomputed only when page 1 is fetched. Later page moves therefore rely on the
 * counts from the most recent page-1 load.
 */
using Models.DtoModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using VelmeVel.ViewModelHelper;
using Models.ClientModels;
using System;
using System.Collections.Generic;
namespace VelmeVel.ViewModel.DataQueryFolder
{
    public class StockInDetailViewModel : BaseViewModel
    {
		#region 属性
        private queryConditionDto m_queryCond;
        /// <summary>
        /// The search conditions sent on each fetch. Changing them has no effect until
        /// SearchCommand or another page command calls ShowPage again.
        /// </summary>
        public queryConditionDto queryCond
        {
            get 
            {
                return this.m_queryCond;
            }
            set 
            {
                this.m_queryCond = value;
                RaisePropertyChanged(() => this.queryCond);
            }
        }
        private ObservableCollection<StockInOutDetailDto> m_StockList = new ObservableCollection<StockInOutDetailDto>();
        public ObservableCollection<StockInOutDetailDto> StockList
        {
            get
            {
                return  m_StockList;
            }
            set
            {
                m_StockList = value;
                this.RaisePropertyChanged(() => this.StockList);
            }
        }
        /// <summary>
        /// Holds whatever objects apiStockBusiness.GetStockInTypeList returns. It is filled once in
        /// the constructor and never reloaded.
        /// </summary>
        private ObservableCollection<Object> m_StockInTypeList = new ObservableCollection<object>();
        public ObservableCollection<Object> StockInTypeList
        {
            get
            {
                return this.m_StockInTypeList;
            }
            set
            {
                this.m_StockInTypeList = value;
                this.RaisePropertyChanged("StockInTypeList");
            }
        }
        /// <summary>
        /// The product passed to the constructor. ShowPage reads its productid on every fetch, so
        /// it has to be set before the first search.
        /// </summary>
        StockProductCounterDetailDto StockModel;
        //确认
        public ICommand OKCommand
        {
            // Each get builds a new RelayCommand without a can-execute check, so the bounds checks
            // live in the action methods.
            get { return new RelayCommand(ActionOKCommand); }
        }
        //查询
        public ICommand SearchCommand
        {
            get { return new RelayCommand(ActionSearchCommand); }
        }

        #region 分页
        private int m_RowCount;          //记录总数
        /// <summary>
        /// 记录总数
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
                this.RaisePropertyChanged(() => this.RowCount);
            }
        }
        private int m_PageCount;         //页数
        /// <summary>
        /// 页数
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
                this.RaisePropertyChanged(() => this.PageCount);
            }
        }
        /// <summary>
        /// The row count picked for a page. A value of zero or less makes
        /// ActionOnePageRowsSelectionChangedCommand fall back to GetPageSize.
        /// </summary>
        private int m_OnePageRows;          //当前行数
        /// <summary>
        /// 当前行数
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
                this.RaisePropertyChanged(() => this.OnePageRows);
            }
        }
        private int m_PageSize;              //每页多少行
        /// <summary>
        /// 每页多少行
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
                this.RaisePropertyChanged(() => this.PageSize);
            }
        }
        public ICommand FirstPageCommand //首页
        {
            get { return new RelayCommand(ActionFirstPageCommand); }
        }
        public ICommand PageUpCommand //上一页
        {
            get { return new RelayCommand(ActionPageUpCommand); }
        }
        public ICommand PageDownCommand //下一页
        {
            get { return new RelayCommand(ActionPageDownCommand); }
        }
        public ICommand EndPageCommand //尾页
        {
            get { return new RelayCommand(ActionEndPageCommand); }
        }
        public ICommand OnePageRowsSelectionChangedCommand  //选择每页显示行数契约
        {
            get { return new RelayCommand(ActionOnePageRowsSelectionChangedCommand); }
        }
        #endregion
        #endregion

        public StockInDetailViewModel(StockProductCounterDetailDto stockModel)
        {
            WinTitle="入库记录";
            StockModel = stockModel;     

            queryCond = new queryConditionDto();
            queryCond.startTime = DateTime.Today;
            // Today's midnight plus one day minus one second gives 23:59:59 today, so the range
            // covers the whole current day.
            queryCond.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            queryCond.type = 0;
            List<object> list = apiStockBusiness.GetStockInTypeList();
            StockInTypeList = list.ToObservableCollection<object>();
            
            // PageSize must be set before the first search, because ShowPage divides by it when
            // computing PageCount; zero would throw a DivideByZeroException.
            PageSize = GetPageSize();
            ActionSearchCommand();
        }
        /// <summary>
        /// 查询
        /// </summary>
        private void ActionSearchCommand()
        {
            // A search always restarts at page 1, because that is the only page on which ShowPage
            // recomputes RowCount and PageCount for the new conditions.
            ActionFirstPageCommand();
        }
        /// <summary>
        /// 确认
        /// </summary>
        private void ActionOKCommand() 
        {
            BaseOKClose();
        }
        #region 分页逻辑
        int m_CurrentPage = 1;   //当前页
        /// <summary>
        /// 当前页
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
                this.RaisePropertyChanged(() => this.CurrentPage);
            }
        }
        /// <summary>
        /// 获取每页行数
        /// </summary>
        /// <returns></returns>
         int GetPageSize()
        {
            return 7;
        }
        /// <summary>
        /// 首页
        /// </summary>
        private void ActionFirstPageCommand()
        {
            CurrentPage = 1;
            ShowPage();
        }
        /// <summary>
        /// 上一页
        /// </summary>
        private void ActionPageUpCommand()
        {
            if (CurrentPage <= 1)
            {
                return;
            }
            CurrentPage -= 1;
            ShowPage();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        private void ActionPageDownCommand()
        {
            // When the last load found no rows, PageCount is 0 and CurrentPage is 1, so this guard
            // blocks the move.
            if (CurrentPage >= PageCount)
            {
                return;
            }
            CurrentPage += 1;
            ShowPage();
        }
        /// <summary>
        /// 尾页
        /// </summary>
        private void ActionEndPageCommand()
        {
            CurrentPage = PageCount;
            ShowPage();
        }
        /// <summary>
        /// 选择每页显示行数
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // After PageSize changes, the old PageCount no longer fits, so the method jumps back
            // to page 1 to get it recomputed.
            if(OnePageRows > 0)
            {
                this.PageSize = OnePageRows;
            }
            else 
            {
                this.PageSize = this.GetPageSize();
            }
            ActionFirstPageCommand();
        }
        /// <summary>
        /// 实际分页
        /// </summary>
        void ShowPage()
        {
            // In the result, ArrayData[0] holds the total row count and ArrayData[2] holds the row
            // list; index 1 is not read here. On failure the message is shown, and the list and
            // counts stay as they were.
            BusinessResult result = apiStockBusiness.GetStockInDetailList(queryCond, StockModel.productid, CurrentPage, PageSize);
            if (!result.Success)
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
                RowCount = 0;
                if (result.ArrayData[0] != null)
                {
                    RowCount = Convert.ToInt32(result.ArrayData[0]);
                }
                // This is ceiling division: 15 rows with a page size of 7 gives 2 + 1 = 3 pages,
                // while 14 rows gives exactly 2.
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
            // The list is cleared first, so a null row list in ArrayData[2] leaves the grid empty
            // rather than showing the previous page.
            StockList.Clear ();
            if (result.ArrayData[2] != null)
            {
                StockList = ((List<StockInOutDetailDto>)result.ArrayData[2]).ToObservableCollection<StockInOutDetailDto>();
            }
        }
        #endregion
        #region 接口
        /// <summary>
        /// One business object per view model. The constructor uses it for the type list, and
        /// ShowPage uses it for every page fetch.
        /// </summary>
        IApiStockBusiness apiStockBusiness = new ApiStockBusiness();
        #endregion
    }
}
