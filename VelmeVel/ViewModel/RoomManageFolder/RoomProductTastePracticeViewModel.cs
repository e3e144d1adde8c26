/*
 * Lets the user pick taste and practice memo entries for one product and works out the extra price
 * they add. MemoList comes either from productBusiness by product id or from a list passed in.
 * SelectCommand toggles an entry's IsSelected. Selecting adds a deep copy to SelectMemoList,
 * matched by code; unselecting removes the copy with the same code. TotalAddPrice is the sum of
 * selected prices times Purchaseqty, worked out again on every toggle and every quantity change.
 * OkCommand then closes the view through _OkcloseAction.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using SeviceLayer;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 菜口味和做法
    /// </summary>
    public class RoomProductTastePracticeViewModel : BaseViewModel
    {
        /// <summary>
        /// Can be null when the product lookup or the passed list is null.
        /// </summary>
        private ObservableCollection<t_bi_memodataDto> m_MemoList;

        public ObservableCollection<t_bi_memodataDto> MemoList
        {
            get { return m_MemoList; }
            set
            {
                m_MemoList = value;
                RaisePropertyChanged("MemoList");
            }
        }
        private ObservableCollection<t_bi_memodataDto> m_SelectMemoList = new ObservableCollection<t_bi_memodataDto>();

        public ObservableCollection<t_bi_memodataDto> SelectMemoList
        {
            get { return m_SelectMemoList; }
            set
            {
                m_SelectMemoList = value;
                RaisePropertyChanged("SelectMemoList");
            }
        }

        private decimal m_TotalAddPrice;

        public decimal TotalAddPrice
        {
            get { return m_TotalAddPrice; }
            set
            {
                m_TotalAddPrice = value;
                RaisePropertyChanged("TotalAddPrice");
            }
        }

        /// <summary>
        /// Starts at one, so the first toggle prices a single portion.
        /// </summary>
        private decimal m_Purchaseqty = decimal.One;
        public decimal Purchaseqty
        {
            get { return m_Purchaseqty; }
            set
            {
                m_Purchaseqty = value;

                // Example: selected prices 3 and 5 with value 2 give TotalAddPrice 16, and both
                // selected copies get qty 2.
                decimal sum = SelectMemoList.Sum(i => i.price);//单个附加总额
                TotalAddPrice = value * sum;//数量 * 附加总额
                foreach (var item in SelectMemoList)
                {
                    item.qty = value;
                }
                RaisePropertyChanged("Purchaseqty");
            }
        }

        private IProductBusiness productBusiness = new ProductBusiness();
        public RoomProductTastePracticeViewModel(string productid)
        {
            var result = productBusiness.GetProductMemodata(productid);
            // A null result leaves MemoList null rather than empty.
            MemoList = result?.ToObservableCollection();
        }
        public RoomProductTastePracticeViewModel(List<t_bi_memodataDto> memodataList)
        {
            MemoList = memodataList?.ToObservableCollection();
        }
        public ICommand SelectCommand
        {
            get { return new RelayCommand<t_bi_memodataDto>(ActionSelectCommand); }
        }

        public ICommand SubCountCommand { get { return new RelayCommand(ActionSubCountCommand); } }

        public ICommand AddCountCommand { get { return new RelayCommand(ActionAddCountCommand); } }

        public ICommand OkCommand { get { return new RelayCommand(ActionOkCommand); } }


        private void ActionAddCountCommand()
        {
            Purchaseqty++;
        }

        private void ActionSubCountCommand()
        {
            // Stops decrementing at zero or below. Starting from 1, these commands can reach 0 but
            // never go negative.
            if (Purchaseqty <= decimal.Zero) return;
            Purchaseqty--;
        }

        private void ActionSelectCommand(t_bi_memodataDto select)
        {
            // The IsSelected flag on the MemoList entry decides whether this click adds or
            // removes.
            if (select == null) return;
            if (select.IsSelected)
            {
                UnSelectModel(select);
            }
            else
            {
                SelectModel(select);
            }
        }


        private void SelectModel(t_bi_memodataDto model)
        {
            // SelectMemoList holds clones, so entries are matched by code; a reference match would
            // never succeed.
            var data = SelectMemoList?.FirstOrDefault(c => c.code == model.code);
            if (data == null)
            {
                // The copy is stored with IsSelected false, and only the original in MemoList
                // carries the flag that drives the toggle.
                var copyModel = model.DeepClone();
                copyModel.IsSelected = false;
                SelectMemoList.Add(copyModel);
            }
            model.IsSelected = true;
            CalcTotalAddPrice();
        }

        private void UnSelectModel(t_bi_memodataDto model)
        {
            var data = SelectMemoList?.FirstOrDefault(c => c.code == model.code);
            if (data != null)
            {
                SelectMemoList.Remove(data);
            }
            model.IsSelected = false;
            CalcTotalAddPrice();
        }

        private void CalcTotalAddPrice()
        {
            decimal totalAddPrice = 0;
            foreach (var item in SelectMemoList)
            {
                // Only positive prices are added. Prices 5, -2 and 0 with Purchaseqty 3 give 15.
                if (item.price > 0)
                {
                    totalAddPrice += item.price;
                }
            }
            TotalAddPrice = totalAddPrice * Purchaseqty;
        }

        private void ActionOkCommand()
        {
            _OkcloseAction();
        }
    }
}
