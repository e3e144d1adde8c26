/*
 * Shows one product's stock-out records page by page in a dialog. The constructor sets a whole-day
 * range for today, loads the stock-out type list, fixes the page size at 7, and runs the first
 * search. Search and every paging command set CurrentPage and then call ShowPage. ShowPage asks
 * apiStockBusiness.GetStockOutDetailList for that page using queryCond and the product's id. Total
 * rows and page count are refreshed only when page 1 is loaded. Next, previous and last therefore
 * use the counts from the latest page-1 fetch.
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
    public class StockOutDetailViewModel : BaseViewModel
    {
		#region 属性
        private queryConditionDto m_queryCond;
        /// <summary>
        /// Conditions passed to every fetch. An edit here shows up only after the next search or
        /// page move calls ShowPage.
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
        /// Filled once in the constructor from GetStockOutTypeList and not reloaded afterwards.
        /// </summary>
        private ObservableCollection<Object> m_StockOutTypeList = new ObservableCollection<object>();
        public ObservableCollection<Object> StockOutTypeList
        {
            get
            {
                return this.m_StockOutTypeList;
            }
            set
            {
                this.m_StockOutTypeList = value;
                this.RaisePropertyChanged("StockOutTypeList");
            }
        }
        /// <summary>
        /// The product given to the constructor. ShowPage reads its productid on each fetch,
        /// including the one started from the constructor.
        /// </summary>
        StockProductCounterDetailDto StockModel;
        //确认
        public ICommand OKCommand
        {
            // A fresh RelayCommand with no can-execute check is returned on each get, so the page
            // bounds are checked inside the action methods instead.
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
        /// The chosen rows per page. Zero or a negative value makes the selection handler restore
        /// the default from GetPageSize.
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

        public StockOutDetailViewModel(StockProductCounterDetailDto stockModel)
        {
            WinTitle="出库记录";
            StockModel = stockModel;     

            queryCond = new queryConditionDto();
            queryCond.startTime = DateTime.Today;
            // Adding one day and subtracting one second ends the range at 23:59:59 today, so the
            // range is the full current day.
            queryCond.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            queryCond.type = 0;
            List<object> list = apiStockBusiness.GetStockOutTypeList();
            StockOutTypeList = list.ToObservableCollection<object>();
            
            // This has to come before ActionSearchCommand, since ShowPage uses PageSize as a
            // divisor; at zero the PageCount formula would throw.
            PageSize = GetPageSize();
            ActionSearchCommand();
        }
        /// <summary>
        /// 查询
        /// </summary>
        private void ActionSearchCommand()
        {
            // Searching always goes to page 1, so the total row count and page count are rebuilt
            // for the current conditions.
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
            // If the last page-1 load returned no rows, PageCount is 0 and this check stops the
            // move from page 1.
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
            // Changing the page size makes the old PageCount stale, so control returns to page 1,
            // where ShowPage computes it again.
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
            // ArrayData[0] carries the total row count and ArrayData[2] carries the rows;
            // ArrayData[1] is unused here. If Success is false, only the message is shown and the
            // current rows remain.
            BusinessResult result = apiStockBusiness.GetStockOutDetailList(queryCond, StockModel.productid, CurrentPage, PageSize);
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
                // The page count rounds up: 22 rows at 7 per page gives 3 + 1 = 4 pages, while 21
                // rows gives 3.
                PageCount = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            }
            // Clearing first means a null ArrayData[2] ends with an empty list instead of stale
            // rows from the previous page.
            StockList.Clear ();
            if (result.ArrayData[2] != null)
            {
                StockList = ((List<StockInOutDetailDto>)result.ArrayData[2]).ToObservableCollection<StockInOutDetailDto>();
            }
        }
        #endregion
        #region 接口
        /// <summary>
        /// A single business object for this view model, shared by the constructor's type-list load
        /// and every ShowPage fetch.
        /// </summary>
        IApiStockBusiness apiStockBusiness = new ApiStockBusiness();
        #endregion
    }
}
