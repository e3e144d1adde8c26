/*
 * Holds the ordering screen's state and exposes it for WPF binding. It uses private backing
 * fields, properties whose setters raise change notifications, and command properties that wrap
 * the action methods. Most setters only store the value and notify. SelectHandcard and
 * SelectRoomId also drive PayVisibilitity, and SelectRoomId looks its room up in RoomList, so the
 * order in which they are set decides what SelectRoom ends up holding. Each command getter builds
 * a new RelayCommand bound to one action method, with the grid row, product, product type or text
 * box as its parameter.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using SeviceLayer.InterfaceService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class CardModeConsumptionOrderViewModel : BaseViewModel
    {
        #region 页面变量

        /// <summary>
        /// 商品类型
        /// </summary>
        private ObservableCollection<t_bi_typeDto> m_ProductTypeList;
        /// <summary>
        /// 商品列表
        /// </summary>
        private ObservableCollection<t_bi_productDto> m_ProductList;
        /// <summary>
        /// 源商品列表
        /// </summary>
        private ObservableCollection<t_bi_productDto> m_SourceProductList;
        /// <summary>
        /// 选择的商品类型
        /// </summary>
        private t_bi_typeDto m_SelectProductType;
        /// <summary>
        /// 商品名称
        /// </summary>
        private string m_ProductName;
        /// <summary>
        /// 开台+已选商品总价
        /// </summary>
        private decimal m_Amt;
        /// <summary>
        /// 商品列表
        /// </summary>
        private ObservableCollection<LDSelectedProductAndProjectDto> m_LDSelectedProductAndProjectList = new ObservableCollection<LDSelectedProductAndProjectDto>();

        /// <summary>
        /// 下单结账单列表
        /// </summary>
        private ObservableCollection<LDSelectedProductAndProjectDto> m_LDPayOrderList = new ObservableCollection<LDSelectedProductAndProjectDto>();

        /// <summary>
        /// 小票打印下单结账单
        /// </summary>
        private ObservableCollection<LDSelectedProductAndProjectDto> m_LDPrintPayOrderList = new ObservableCollection<LDSelectedProductAndProjectDto>();

        /// <summary>
        /// 下单时备注录入的信息
        /// </summary>
        private string m_Remark;
        /// <summary>
        /// 台位开台费
        /// </summary>
        private decimal m_PlaceAmt;
        /// <summary>
        ///推荐人
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_RefereesList;
        /// <summary>
        /// 选择的推荐人
        /// </summary>
        private t_technician_infoDto m_SelectReferees;

        /// <summary>
        /// The handcard the order is placed on. SetProduct requires it when _option is 2, and its
        /// handcardno is copied into m_NewHandCardNo when set.
        /// </summary>
        private t_handcard_infoDto m_SelectHandcard;
        /// <summary>
        /// 输入或选中的手牌号
        /// </summary>
        private string m_NewHandCardNo;
        /// <summary>
        /// Either the RoomList entry for m_SelectRoomId, the room passed to the constructor, or the
        /// room derived from the chosen handcard.
        /// </summary>
        private t_room_infoDto m_SelectRoom;
        /// <summary>
        /// 手牌列表
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// 下拉选项是否打开
        /// </summary>
        private bool m_IsOpen;
        /// <summary>
        /// The room id posted with the order; it must be non-blank when _option is 1.
        /// </summary>
        private string m_SelectRoomId;
        /// <summary>
        /// 是否录入厨显小票标记（滴单打印）
        /// </summary>
        private string m_ConsumptionEntryPrintflag = "1";
        /// <summary>
        /// 房间列表可见性
        /// </summary>
        private Visibility m_RoomListVisibility = Visibility.Collapsed;
        /// <summary>
        /// 房间显示可见性
        /// </summary>
        private Visibility m_RoomVisibility = Visibility.Collapsed;
        /// <summary>
        /// 手牌列表选择可见性
        /// </summary>
        private Visibility m_HandCardListVisibility = Visibility.Collapsed;
        /// <summary>
        /// 手牌显示可见性
        /// </summary>
        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// Rooms for the picker, with an empty entry at index 0 as the constructor loads it. It is
        /// not loaded when a room is passed in.
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList;
        /// <summary>
        /// Visible when neither a room id nor a handcard is set, collapsed otherwise. Only the
        /// SelectHandcard and SelectRoomId setters change it here.
        /// </summary>
        private Visibility m_PayVisibilitity;
        /// <summary>
        /// The number of products in SourceProductList, as counted by Page.
        /// </summary>
        private int m_RowCount;
        /// <summary>
        /// The current page, counted from 1, which Page turns into a Skip of (CurrentPage − 1) ×
        /// PageSize.
        /// </summary>
        private int m_CurrentPage = 1;
        /// <summary>
        /// The default rows per page, also used as the fallback when OnePageRows is 0.
        /// </summary>
        private int m_PageSize = 16;
        /// <summary>
        /// The number of pages, RowCount ÷ PageSize rounded up; it is 0 when there are no products.
        /// </summary>
        private int m_PageCount;
        /// <summary>
        /// The rows chosen in the page-size selector; 0 means use 16.
        /// </summary>
        private int m_OnePageRows;
        /// <summary>
        /// 1 for room ordering and 2 for handcard ordering. It is set only in the constructor and
        /// read by SetProduct.
        /// </summary>
        private int _option;
        #endregion

        #region 页面属性

        /// <summary>
        /// 商品类型
        /// </summary>
        public ObservableCollection<t_bi_typeDto> ProductTypeList
        {
            get { return m_ProductTypeList; }
            set
            {
                m_ProductTypeList = value;
                RaisePropertyChanged(() => ProductTypeList);
            }
        }

        /// <summary>
        /// Set to false while ActionSearchProductCommandEx runs and back to true when it finishes.
        /// </summary>
        private bool isadd = true;
        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<t_bi_productDto> ProductList
        {
            // Holds only the current page of SourceProductList, rebuilt by Page each time.
            get { return m_ProductList; }
            set
            {
                m_ProductList = value;
                RaisePropertyChanged(() => ProductList);
            }
        }

        /// <summary>
        /// 源商品列表
        /// </summary>
        public ObservableCollection<t_bi_productDto> SourceProductList
        {
            get { return m_SourceProductList; }
            set
            {
                // Assigning a new list does not update ProductList by itself; the search code runs
                // Page afterwards.
                m_SourceProductList = value;
                RaisePropertyChanged(() => SourceProductList);
            }
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<LDSelectedProductAndProjectDto> LDSelectedProductAndProjectList
        {
            get { return m_LDSelectedProductAndProjectList; }
            set
            {
                // Replacing the collection raises this notification. The Add, Remove and Clear
                // calls in the commands are reported by the ObservableCollection itself, and Amt
                // changes only when RefreshAmt is called.
                m_LDSelectedProductAndProjectList = value;
                RaisePropertyChanged(() => LDSelectedProductAndProjectList);
            }

        }
        /// <summary>
        /// 下单结账单列表
        /// </summary>
        public ObservableCollection<LDSelectedProductAndProjectDto> LDPayOrderList
        {
            get { return m_LDPayOrderList; }
            set
            {
                // Filled from a room or handcard bill by InitRoomInfo or InitHandcard, newest
                // items first.
                m_LDPayOrderList = value;
                RaisePropertyChanged(() => LDPayOrderList);
            }
        }

        /// <summary>
        /// 小票打印下单结账单
        /// </summary>
        public ObservableCollection<LDSelectedProductAndProjectDto> LDPrintPayOrderList
        {
            get { return m_LDPrintPayOrderList; }
            set
            {
                m_LDPrintPayOrderList = value;
                RaisePropertyChanged(() => LDPrintPayOrderList);
            }

        }

        /// <summary>
        /// 选择的商品类型
        /// </summary>
        public t_bi_typeDto SelectProductType
        {
            get { return m_SelectProductType; }
            set
            {
                m_SelectProductType = value;
                RaisePropertyChanged(() => SelectProductType);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                // The product search reads this as its name filter. A single-match search clears
                // it after adding the product.
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
        }

        /// <summary>
        /// 开台+已选商品总价
        /// </summary>
        public decimal Amt
        {
            get { return m_Amt; }
            set
            {
                // RefreshAmt writes this from the selected rows; the setter itself recomputes
                // nothing.
                m_Amt = value;
                RaisePropertyChanged(() => Amt);
            }
        }

        /// <summary>
        /// 选择的项目类型
        /// </summary>
        private t_bi_project_typeDto SelectProjectType { get; set; }

        /// <summary>
        /// 下单时备注录入的信息
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                // The same remark goes into the posted order and into every pay row built by
                // ActionPayCommand.
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }

        /// <summary>
        /// 台位开台费
        /// </summary>
        public decimal PlaceAmt
        {
            get { return m_PlaceAmt; }
            set
            {
                // Written by GetPayOrder whenever a room or handcard bill is loaded.
                m_PlaceAmt = value;
                RaisePropertyChanged(() => PlaceAmt);
            }
        }

        /// <summary>
        /// 推荐人
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            get { return m_RefereesList; }
            set
            {
                m_RefereesList = value;
                RaisePropertyChanged(() => RefereesList);
            }
        }

        /// <summary>
        /// 选择的推荐人
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectReferees; }
            set
            {
                // May stay null. Every reader uses null propagation, so an order can be placed
                // without a referee.
                m_SelectReferees = value;
                RaisePropertyChanged(() => SelectReferees);
            }
        }

        /// <summary>
        /// 是否录入厨显小票标记（滴单打印）
        /// </summary>
        public virtual string ConsumptionEntryPrintflag
        {
            get
            {
                return this.m_ConsumptionEntryPrintflag;
            }
            set
            {
                this.m_ConsumptionEntryPrintflag = value;
                // The notification is raised by string name. Print compares the value with exactly
                // "1", and ActionPrintClickCommand saves it as a parameter.
                RaisePropertyChanged("ConsumptionEntryPrintflag");
            }
        }

        /// <summary>
        /// 房间列表可见性
        /// </summary>
        public Visibility RoomListVisibility
        {
            get
            {
                return this.m_RoomListVisibility;
            }
            set
            {
                // Set to visible by the constructor only for option 1 without a passed room, and
                // set to collapsed when a room is passed.
                this.m_RoomListVisibility = value;
                RaisePropertyChanged("RoomListVisibility");
            }
        }
        /// <summary>
        /// 房间显示可见性
        /// </summary>
        public Visibility RoomVisibility
        {
            get
            {
                return this.m_RoomVisibility;
            }
            set
            {
                this.m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
        }
        /// <summary>
        /// 手牌列表选择可见性
        /// </summary>
        public Visibility HandCardListVisibility
        {
            get
            {
                return this.m_HandCardListVisibility;
            }
            set
            {
                // Set to visible by the constructor for option 2, where the handcard list is
                // loaded.
                this.m_HandCardListVisibility = value;
                RaisePropertyChanged("HandCardListVisibility");
            }
        }
        /// <summary>
        /// 手牌显示可见性
        /// </summary>
        public Visibility HandCardVisibility
        {
            get
            {
                return this.m_HandCardVisibility;
            }
            set
            {
                this.m_HandCardVisibility = value;
                RaisePropertyChanged("HandCardVisibility");
            }
        }

        /// <summary>
        /// 选择的手牌
        /// </summary>
        public t_handcard_infoDto SelectHandcard
        {
            get
            {
                return m_SelectHandcard;
            }
            set
            {
                // A non-null handcard copies its handcardno to NewHandCardNo, closes the dropdown
                // and hides PayVisibilitity. Null shows PayVisibilitity and leaves NewHandCardNo
                // as it was.
                m_SelectHandcard = value;
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                    PayVisibilitity = Visibility.Collapsed;
                }
                else
                {
                    PayVisibilitity = Visibility.Visible;
                }
                RaisePropertyChanged("SelectHandcard");
            }
        }
        /// <summary>
        /// 新手牌号
        /// </summary>
        public string NewHandCardNo
        {
            get
            {
                return m_NewHandCardNo;
            }
            set
            {
                // Plain storage; only the SelectHandcard setter writes it here, so clearing the
                // handcard does not blank it.
                m_NewHandCardNo = value;
                RaisePropertyChanged("NewHandCardNo");
            }
        }

        /// <summary>
        /// 选择的房间
        /// </summary>
        public t_room_infoDto SelectRoom
        {
            get
            {
                return m_SelectRoom;
            }
            set
            {
                // No lookup happens here; a later assignment of SelectRoomId may overwrite this
                // value.
                m_SelectRoom = value;

                RaisePropertyChanged("SelectRoom");
            }
        }
        /// <summary>
        /// 手牌列表 
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                // The filtered subset of handCardList shown in the dropdown, rebuilt by the
                // handcard text commands on each change.
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }
        /// <summary>
        /// 下拉选项是否打开
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                // The handcard text commands open it only when matches exist, and the
                // SelectHandcard setter closes it on a non-null selection.
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
        /// <summary>
        /// 选择的房间号
        /// </summary>
        public string SelectRoomId
        {
            get
            {
                return m_SelectRoomId;
            }
            set
            {
                // A non-blank id hides PayVisibilitity and replaces SelectRoom with the RoomList
                // entry for that id, which is null when RoomList is null or has no match. A blank
                // id shows PayVisibilitity and leaves SelectRoom unchanged.
                m_SelectRoomId = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    PayVisibilitity = Visibility.Collapsed;
                    SelectRoom = RoomList?.FirstOrDefault(i => i.roomid == value);
                }
                else
                {
                    PayVisibilitity = Visibility.Visible;
                }
                RaisePropertyChanged(() => SelectRoomId);
            }

        }
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<t_room_infoDto> RoomList
        {
            get
            {
                return m_RoomList;
            }
            set
            {
                m_RoomList = value;
                // Replacing the list does not update SelectRoom; only assigning SelectRoomId looks
                // the room up again.
                RaisePropertyChanged(() => RoomList);
            }
        }
        /// <summary>
        ///  分页的可见性
        /// </summary>
        public Visibility PayVisibilitity
        {
            get
            {
                return m_PayVisibilitity;
            }
            set
            {
                m_PayVisibilitity = value;
                RaisePropertyChanged(() => PayVisibilitity);
            }
        }

        /// <summary>
        /// 记录条数
        /// </summary>
        public int RowCount
        {
            get
            {
                return m_RowCount;
            }

            set
            {
                // Set by Page from the size of SourceProductList.
                m_RowCount = value;
                RaisePropertyChanged(() => RowCount);
            }
        }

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
                // The paging actions clamp it to the range 1 to PageCount before calling Page,
                // except the last-page action, which copies PageCount directly.
                m_CurrentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                return m_PageCount;
            }

            set
            {
                // Set by Page; the page-down action stops at this value.
                m_PageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int OnePageRows
        {
            get
            {
                return m_OnePageRows;
            }

            set
            {
                // Read only by the page-size selection command, which maps 0 to 16.
                m_OnePageRows = value;
                RaisePropertyChanged(() => OnePageRows);
            }
        }
        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize
        {
            get
            {
                return m_PageSize;
            }
            set
            {
                // The divisor in Page; the constructor relies on its default of 16 because Page
                // runs before any selection is made.
                m_PageSize = value;
                RaisePropertyChanged(() => PageSize);
            }
        }
        /// <summary>
        /// The full handcard cache, loaded once by the constructor for option 2 from the handcard
        /// API. HandCardList holds the filtered part shown in the dropdown.
        /// </summary>
        private List<t_handcard_infoDto> handCardList;
        /// <summary>
        /// Set from the loaded bill's roomid in GetPayOrder.
        /// </summary>
        private string roomid;
        #endregion

        #region 页面事件
        /// <summary>
        /// 第一页
        /// </summary>
        public ICommand FirstPageCommand
        {
            // Each get returns a new RelayCommand with no CanExecute check, so paging buttons stay
            // enabled; the actions themselves clamp the page.
            get { return new RelayCommand(ActionFirstPageCommand); }
        }
        /// <summary>
        /// 上一页
        /// </summary>
        public ICommand PageUpCommand
        {
            get { return new RelayCommand(ActionPageUpCommand); }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        public ICommand PageDownCommand
        {
            get { return new RelayCommand(ActionPageDownCommand); }
        }
        /// <summary>
        /// 末一页
        /// </summary>
        public ICommand EndPageCommand
        {
            get { return new RelayCommand(ActionEndPageCommand); }
        }
        /// <summary>
        /// 分页下拉框选择事件
        /// </summary>
        public ICommand OnePageRowsSelectionChangedCommand
        {
            get { return new RelayCommand(ActionOnePageRowsSelectionChangedCommand); }
        }
        /// <summary>
        /// A callback assigned by the view. It is invoked after a single-match search adds a
        /// product, and skipped when unset.
        /// </summary>
        public Action TextBoxFocus { get; set; }

        public bool IsPay { get; set; }
        /// <summary>
        /// 选择商品类型事件
        /// </summary>
        public ICommand SelectedProdctTypeCommand
        {
            // The parameter is the clicked product type, which becomes SelectProductType before
            // the search runs.
            get { return new RelayCommand<t_bi_typeDto>(ActionSelectedProdctTypeCommand); }
        }

        /// <summary>
        /// 选择商品事件
        /// </summary>
        public ICommand SelectProductCommand
        {
            // The parameter is the clicked catalogue product. Taste-enabled products go through
            // the taste dialog; others merge into an existing row by productid.
            get { return new RelayCommand<t_bi_productDto>(ActionSelectProductCommand); }
        }

        /// <summary>
        /// 清空命令执行
        /// </summary>
        public ICommand ClearCommand
        {
            get { return new RelayCommand(ActionClearCommand); }
        }

        /// <summary>
        /// 减去数量命令执行
        /// </summary>
        public ICommand SubtractQtyCommand
        {
            // The parameter is the grid row. Project rows are removed together with rows linked by
            // mbillid, and product rows drop by one until they reach 1.
            get { return new RelayCommand<LDSelectedProductAndProjectDto>(ActionSubtractQtyCommand); }
        }
        /// <summary>
        /// 加数量命令执行
        /// </summary>
        public ICommand AddQtyCommand
        {
            // The parameter is the grid row; only product rows (type 1) are increased.
            get { return new RelayCommand<LDSelectedProductAndProjectDto>(ActionAddQtyCommand); }
        }

        /// <summary>
        /// 单元格值改变时命令执行
        /// </summary>
        public ICommand TextChangedCommand
        {
            // Fired when a grid cell changes. It copies the row's Qty into its product and
            // recomputes the total.
            get { return new RelayCommand<LDSelectedProductAndProjectDto>(ActionTextChangedCommand); }
        }
        /// <summary>
        /// 确认按钮命令
        /// </summary>
        public ICommand OkCommand
        {
            // Posts the order through SetProduct and closes the window only on success.
            get { return new RelayCommand(ActionOkCommand); }
        }
        /// <summary>
        /// 商品查询命令
        /// </summary>
        public ICommand SearchProductQueryCommand
        {
            get { return new RelayCommand(ActionSearchProductCommand); }
        }
        /// <summary>
        /// 点击打印命令
        /// </summary>
        public ICommand PrintClickCommand
        {
            // Saves the print flag as a parameter; it does not print anything by itself.
            get { return new RelayCommand(ActionPrintClickCommand); }
        }
        /// <summary>
        /// 切换小键盘命令
        /// </summary>
        public ICommand KeyboardCommand
        {
            get { return new RelayCommand(ActionKeyboardCommand); }
        }
        /// <summary>
        /// 取消按钮命令
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancelCommand); }
        }

        /// <summary>
        /// Filters the handcard cache by substring of handcardno as the text changes. The parameter
        /// is the TextBox itself.
        /// </summary>
        public ICommand HanCardTextChangedCommand
        {
            get { return new RelayCommand<TextBox>(ActionHanCardTextChangedCommand); }
        }
        /// <summary>
        /// 输入手牌搜索和回车命令
        /// </summary>
        public ICommand TextEnterCommand
        {
            // Filters the handcard cache by exact snnum when Enter is pressed. The parameter is
            // the TextBox itself.
            get { return new RelayCommand<TextBox>(ActionTextEnterCommand); }
        }
        /// <summary>
        /// 点击即付命令
        /// </summary>
        public ICommand PayCommand
        {
            // Skips the order post and opens PayView with the selected rows; the window closes
            // only when payment succeeds.
            get { return new RelayCommand(ActionPayCommand); }
        }
        #endregion
    }
}
