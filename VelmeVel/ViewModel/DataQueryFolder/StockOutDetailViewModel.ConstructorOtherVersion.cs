/*
 * Builds the stock-out detail view model from the given record. It stores the record first so that
 * it is already set when LoadData(1) requests the first page.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using Models.StatusCode;
using SeviceLayer;
using System.Windows;

namespace VelmeVel.ViewModel.DataQueryFolder
{
    public partial class StockOutDetailViewModel : BaseViewModel
    {
        public StockOutDetailViewModel(StockProductCounterDetailDto stockproductcounterdetailDto)
        {
            this.stockproductcounterdetailDto = stockproductcounterdetailDto;
            LoadData(1);
        }
    }
}
