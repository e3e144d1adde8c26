/*
 * Builds the list of ordered items to deliver, each with a choice of stock counter, and checks
 * stock before closing. The constructor stores the room's ordered lines and sets the header text
 * and which mode's fields show. Load must then be called to fetch each product's per-counter stock
 * and fill DistributionList with one Distribution per line. OkCommand reads the checked
 * Distributions and compares each chosen counter's quantity with the matching line's Count.
 * Depending on the OverStockPerSale setting it then closes, asks the user, or blocks.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomDeliveryProductViewModel : BaseViewModel
    {
        IProductBusiness productBusiness = new ProductBusiness();

        /// <summary>
        /// Source of the per-product counter stock that Load queries once for each ordered line.
        /// </summary>
        IApiStockBusiness apiStockBusiness = new ApiStockBusiness();

        private string m_RoomName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                this.RaisePropertyChanged(() => this.RoomName);
            }
        }

        private string m_HandCardNo;
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                this.RaisePropertyChanged(() => this.HandCardNo);
            }
        }

        /// <summary>
        /// Filled only by Load, which appends without clearing, so calling Load twice adds every
        /// line again.
        /// </summary>
        ObservableCollection<Distribution> m_DistributionList = new ObservableCollection<Distribution>();
        /// <summary>
        /// 配送的商品列表
        /// </summary>
        public ObservableCollection<Distribution> DistributionList
        {
            get { return m_DistributionList; }
            set
            {
                m_DistributionList = value;
                this.RaisePropertyChanged(() => this.DistributionList);
            }
        }

        /// <summary>
        /// 接收房间点餐项目
        /// </summary>
        private List<RoomDetailsDto> _roomDetailsDtos;

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public RoomDeliveryProductViewModel(List<RoomDetailsDto> roomDetailsDtos, string roomname, string bedname, string handcardno)
        {
            _roomDetailsDtos = roomDetailsDtos;
            // A bed name, when given, is appended in parentheses, e.g. room "A1" and bed "2" give
            // "A1(2)".
            if (string.IsNullOrWhiteSpace(bedname))
            {
                RoomName = roomname;
            }
            else
            {
                RoomName = roomname + "(" + bedname + ")";
            }

            HandCardNo = handcardno;

            // Room and hand-card fields are shown independently, so both are visible when both
            // values are present and both are hidden when neither is.
            if (!string.IsNullOrWhiteSpace(roomname))
            {
                RoomModeVisibility = Visibility.Visible;
            }
            else
            {
                RoomModeVisibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrWhiteSpace(handcardno))
            {
                HandModeVisibility = Visibility.Visible;
            }
            else
            {
                HandModeVisibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Makes one stock request per ordered line, in list order. A failed request shows its
        /// message, that line is left out of DistributionList, and the loop carries on with the
        /// rest.
        /// </summary>
        public void Load()
        {
            foreach (var dto in _roomDetailsDtos)
            {
                var result = apiStockBusiness.GetProductStockList(dto.productId);
                if (result.Success)
                {
                    var ListContainer = (result.Data as List<counterDto>).ToObservableCollection();
                    foreach (var nodes in ListContainer)
                    {
                        // Label for the counter picker: the name, two spaces, and the quantity in
                        // parentheses, e.g. counter "Bar" with 12 in stock shows "Bar  (12)".
                        nodes.displaycountername = nodes.countername + "  (" + nodes.sumqty.ToString() + ")";
                    }
                                      
                    // The counters are rewrapped as objects because ListContainer is typed
                    // ObservableCollection<object>; the OK check later casts SelectDetail back to
                    // counterDto.
                    Distribution model = new Distribution
                    {
                        productname = dto.Name,
                        onlyid = dto.onlyid,
                        ListContainer = ListContainer.ToObservableCollection<object>()
                    };
                    ////如果当前用户配置的柜台不为空，则进行柜台匹配
                    if (!string.IsNullOrWhiteSpace(CommBusiness.counterid))
                    {
                        model.SelectCounterid = CommBusiness.counterid;
                        // If the configured counter is absent from this product's list,
                        // SelectDetail is null while SelectCounterid still holds the configured
                        // id, and OK then skips this line's stock check.
                        model.SelectDetail = ListContainer.FirstOrDefault(i=>i.counterid== CommBusiness.counterid);
                    }
                    else
                    {
                        ////柜台id默认选中第一个
                        model.SelectCounterid = ListContainer?.FirstOrDefault()?.counterid;
                        // With an empty counter list both stay null; SelectCounterid ignores the
                        // null assignment.
                        model.SelectDetail = model.ListContainer?.FirstOrDefault();
                    }

                    DistributionList.Add(model);
                }
                else
                {
                    CMessageBox.Show(result.Message, MessageType.Exclamation,"");
                }
            }
        }

        private void ActionOkCommand()
        {
            // Setting "1" or a blank setting skips the stock check and closes straight away.
            if (CommBusiness.OverStockPerSale == "1" || string.IsNullOrWhiteSpace(CommBusiness.OverStockPerSale))
            {
                _OkcloseAction();
                return;
            }

            string productstr = "";
            ////验证库存
            foreach (var item in DistributionList.Where(i => i.IsChecked))
            {
                // Only checked lines with a selected counter are tested, so unchecked lines never
                // block closing.
                var resultmodel = item.SelectDetail as counterDto;

                if (resultmodel != null)
                {
                    // Matched by the line's own id, so a product ordered twice is checked with each
                    // line's Count.
                    var model = _roomDetailsDtos.FirstOrDefault(i => i.onlyid == item.onlyid);

                    // A line is short when the counter's quantity is below the ordered Count, e.g.
                    // 3 in stock against 5 ordered gives -2. Names of short lines are concatenated
                    // with no separator for the message.
                    if (resultmodel.sumqty - model.Count<0)
                    {
                        productstr += model.Name;
                    }
                }

            }

            // With no shortage the dialog closes whatever the setting is.
            if (string.IsNullOrWhiteSpace(productstr))
            {
                _OkcloseAction();
                return;
            }

            if (CommBusiness.OverStockPerSale == "2")
            {
                // Setting "2" lets the user override: Yes closes, while No leaves the dialog open.
                if (CMessageBox.Show("商品【" + productstr + "】库存不足,是否继续配送？", "商品配送",CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
                {
                    _OkcloseAction();
                    return;
                }
            }
            else if (CommBusiness.OverStockPerSale == "3")
            {
                // Setting "3" shows the warning and leaves the dialog open. Any other non-blank
                // setting with a shortage returns without closing or showing a message.
                CMessageBox.Show("商品【" + productstr + "】库存不足", MessageType.Exclamation,"");

                return;
            }
        }
    }

    /// <summary>
    /// 配送单明细
    /// </summary>
    public class Distribution : BaseViewModel
    {
        /// <summary>
        /// Defaults to true, so every line takes part in the OK check until the user unchecks it.
        /// </summary>
        private bool m_IsChecked = true;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                this.RaisePropertyChanged(() => this.IsChecked);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productname { get; set; }

        /// <summary>
        /// 商品唯一id
        /// </summary>
        public string onlyid { get; set; }

        private object m_SelectContainer;
        /// <summary>
        /// 选中的仓库
        /// </summary>
        public object SelectDetail
        {
            get { return m_SelectContainer; }
            set
            {
                m_SelectContainer = value;
                // A null selection keeps the previous selectcountername.
                if (value!=null)
                {
                    selectcountername = (value as counterDto).countername;
                }
                this.RaisePropertyChanged(() => this.SelectDetail);
            }
        }

        public string selectcountername { get; set; }

        private string m_SelectCounterid;
        public string SelectCounterid
        {
            get { return m_SelectCounterid; }
            set
            {
                // Null assignments are ignored, so the id cannot be cleared and no change notice
                // is raised.
                if (value!=null)
                {
                    m_SelectCounterid = value;
                    this.RaisePropertyChanged(() => this.SelectCounterid);
                }
            }
        }
        private ObservableCollection<object> m_ListContainer;
        /// <summary>
        /// 库存集合
        /// </summary>
        public ObservableCollection<object> ListContainer
        {
            get { return m_ListContainer; }
            set
            {
                m_ListContainer = value;
                this.RaisePropertyChanged(() => this.ListContainer);
            }
        }

    }
}
