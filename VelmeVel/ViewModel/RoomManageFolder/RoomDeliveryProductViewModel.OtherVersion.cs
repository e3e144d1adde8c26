/*
 * Builds the product delivery dialog for a room: each room detail line becomes a Distribution row
 * listing the counters that stock its product, and OK checks the ticked rows against their chosen
 * counter's stock before closing. The constructor only stores the lines and sets the title, so
 * Load must be called afterwards to fill DistributionList, making one stock request per line.
 * ActionOkCommand reads the same _roomDetailsDtos by onlyid to pair each row back to its line, and
 * what it does with a shortage depends on the CommBusiness.OverStockPerSale setting.
 */
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ComBusinessLayer.IBaseBusiness;
using Models.SelectDto;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.WebApiBusiness;
using ModelType = ComBusinessLayer.BaseBusiness.ModelType;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomDeliveryProductViewModel : BaseViewModel
    {
        private string m_RoomName;
        public string RoomName
        {
            get { return m_RoomName; }
            set { m_RoomName = value; RaisePropertyChanged(() => RoomName); }
        }



        /// <summary>
        /// Source lines passed in by the caller; Load turns them into rows and the OK check looks
        /// up their Count here by onlyid.
        /// </summary>
        private List<RoomDetailsDto> _roomDetailsDtos;

        private ObservableCollection<Distribution> m_DistributionList = new ObservableCollection<Distribution>();
        public ObservableCollection<Distribution> DistributionList
        {
            get { return m_DistributionList; }
            set { m_DistributionList = value; RaisePropertyChanged(() => DistributionList); }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public RoomDeliveryProductViewModel(List<RoomDetailsDto> roomDetailsDtos, string roomname,string bedname)
        {
            _roomDetailsDtos = roomDetailsDtos;

            // A blank bed name leaves just the room name; otherwise the bed follows in
            // parentheses, e.g. room "A1" and bed "2" give "A1(2)".
            if (string.IsNullOrWhiteSpace(bedname))
            {
                RoomName = roomname;
            }
            else
            {
                RoomName = roomname+"("+bedname+")";
            }
           
        }

        public void Load()
        {
            foreach(var item in  _roomDetailsDtos)
            {
                // One stock request per line; a failed request shows its message and that line
                // gets no row, while the loop goes on to the next line.
                BusinessResult busunessResult = apiStockBusiness.GetProductStockList(item.productId);
                if(busunessResult.Success)
                {
                  var listcounterstock =  (busunessResult.Data as List<counterDto>).ToObservableCollection();
                    foreach (var item1 in listcounterstock)
                    {
                        // Each counter's label carries its stock, so a counter "Bar" with sumqty 5
                        // shows as "Bar  (5)" with two spaces.
                        item1.displaycountername = item1.countername+"  ("+item1.sumqty.ToString()+")";
                    }
                    Distribution distribution = new Distribution()
                    {
                        productname = item.Name,
                        onlyid = item.onlyid,
                        ListContainer = listcounterstock.ToObservableCollection<object>(),
                        SelectCounterid = listcounterstock?.FirstOrDefault()?.counterid
                    };
                    // The first counter is preselected both by id and as the selected object, so a
                    // row the user leaves alone is checked against that counter's stock.
                    distribution.SelectDetail = distribution.ListContainer?.FirstOrDefault();
                    DistributionList.Add(distribution);
                }
                else
                {
                    CMessageBox.Show(busunessResult.Message);
                }
            }
        }

        private IProductBusiness productBusiness = new ComBusinessLayer.BaseBusiness.ProductBusiness();
        private IApiStockBusiness apiStockBusiness = new ApiStockBusiness();
        private void ActionOkCommand()
        {
           
            // A setting of "1", or a blank setting, skips the stock check entirely and closes at
            // once.
            if (CommBusiness.OverStockPerSale == "1" || string.IsNullOrWhiteSpace(CommBusiness.OverStockPerSale))
            {
                _OkcloseAction();
                return;
            }

            string noenough = "";
            // Only ticked rows whose selected entry is a counterDto are checked; rows start ticked
            // because Distribution.IsChecked defaults to true.
            foreach(var item in  DistributionList.Where(i=>i.IsChecked))
            {
                if(item.SelectDetail is counterDto)
                {
                   var counterDto = item.SelectDetail as counterDto;
                    // The room detail is matched by the line's own id, so if the same product
                    // appears twice, each detail's count is used.
                    RoomDetailsDto roomDetailsdto = _roomDetailsDtos.FirstOrDefault(i => i.onlyid == item.onlyid);
                    // A product is short when stock minus the delivered count is below zero,
                    // e.g. 2 in stock and 3 delivered counts as short.
                    if (counterDto.sumqty - roomDetailsdto.Count < 0)
                    {
                        // Short product names are appended to one string, which is later placed
                        // inside the message.
                        noenough += roomDetailsdto.Name;
                    }
                }
            }
            // With no shortage the dialog closes whatever the setting; "2" asks whether to deliver
            // anyway and closes on Yes, while "3" only warns and keeps the dialog open.
            if (string.IsNullOrWhiteSpace(noenough))
            {
                _OkcloseAction();
            }
            else if (CommBusiness.OverStockPerSale == "2")
            {
                if (CMessageBox.Show("商品【" + noenough + "】库存不足,是否继续配送？", "商品配送"
                        , CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                else
                {
                    _OkcloseAction();
                }
            }
            else if (CommBusiness.OverStockPerSale == "3")
            {
                CMessageBox.Show("商品【" + noenough + "】库存不足");
                return;
            }
        }
    }

    /// <summary>
    /// One row of the delivery dialog: a product line, its tick, and the counter chosen from
    /// ListContainer.
    /// </summary>
    public class Distribution : BaseViewModel
    {
        private bool m_IsChecked = true;
        public bool IsChecked {
            get { return m_IsChecked; }
            set { m_IsChecked = value; RaisePropertyChanged(() => IsChecked); }
        }

        public string productname { get; set; }
        public string onlyid { get; set; }

        private object m_SelectContainer;
        public object SelectDetail {
            get { return m_SelectContainer; }
            // Setting a selection also copies its countername, reading the value as a counterDto;
            // null keeps the previous name.
            set { m_SelectContainer = value;
                if(value!=null)
                {
                    selectcountername = (value as counterDto).countername;
                }
                RaisePropertyChanged(() => SelectDetail);
            }
        }
        public string selectcountername { get; set; }

        private string m_SelectCounterid;
        public string SelectCounterid
        {
            get { return m_SelectCounterid; }
            set {

                // Null is ignored, so a binding that clears the id keeps the last counter id.
                if (value != null)
                {
                    m_SelectCounterid = value;
                    RaisePropertyChanged(() => SelectCounterid);
                }
                
            }
        }

        private ObservableCollection<object> m_ListContainer;
        public ObservableCollection<object> ListContainer
        {
            get { return m_ListContainer; }
            set { m_ListContainer = value; RaisePropertyChanged(() => ListContainer); }
        }

    }

    /// <summary>
    /// Pairs one delivery row with a list of room detail lines.
    /// </summary>
    public class ProductPrintModel
    {
        public Distribution Distribution { get; set; }

        public List<RoomDetailsDto> RoomdetailsList { get; set; }
    }
}
