/*
 * Drives the product ordering window. The constructors load product categories, products, referees
 * and the stored print settings. Load then decides which bed, room or hand card pickers to show
 * from the operation mode. The count and text commands keep SelectProductList in step with the
 * quantities on ProductList, and products with memoflag 1 go through a practice dialog that
 * records memo batches. ActionOkCommand checks the room, referee and hand card, plays reminder
 * voices, prints tickets PrintCount times and finally calls the close action given to the
 * constructor. The isadd flag is state shared by these commands; it suppresses the practice dialog
 * while code changes quantities.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModelHelper;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using ComBusinessLayer.IBaseBusiness;
using VelmeVel.View.RoomManageFolder;
using Models.DBModels;
using System.Windows.Controls;
using VelmeVel.CommControls.CMessageBox;
using Models.ClientModels;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.WebApiDto;
using System.Windows;



namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 商品下单icommand
    /// </summary>
    public class RoomConsumptionOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Category list bound to the view; both constructors insert a 全部 entry at index 0 right
        /// after loading it.
        /// </summary>
        private ObservableCollection<t_bi_typeDto> m_ProductTypeList;
        /// <summary>
        /// 商品下单类别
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
        private t_bi_typeDto m_SelectProduct;
        /// <summary>
        /// 选择商品
        /// </summary>
        public t_bi_typeDto SelectProduct
        {
            set
            {
                m_SelectProduct = value;
                RaisePropertyChanged(() => SelectProduct);
            }
            get { return m_SelectProduct; }
        }
        private t_bi_typeDto m_SelectProductType;
        /// <summary>
        /// 选择商品类别
        /// </summary>
        public t_bi_typeDto SelectProductType
        {
            set
            {
                m_SelectProductType = value;
                RaisePropertyChanged(() => SelectProductType);
            }
            get { return m_SelectProductType; }
        }
        private string m_ProductName;
        /// <summary>
        /// 查询商品名或缩写
        /// </summary>
        public string ProductName
        {
            set
            {
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
            get { return m_ProductName; }
        }

        private string m_SelectbedId;
        /// <summary>
        /// 床位Id
        /// </summary>
        public string SelectbedId
        {
            set
            {
                m_SelectbedId = value;
                RaisePropertyChanged(() => SelectbedId);
            }
            get { return m_SelectbedId; }
        }



        private ObservableCollection<t_bi_productDto> m_ProductList;
        /// <summary>
        /// 商品下单商品列表
        /// </summary>
        public ObservableCollection<t_bi_productDto> ProductList
        {
            set
            {
                m_ProductList = value;
                RaisePropertyChanged(() => ProductList);
            }
            get { return m_ProductList; }
        }
        /// <summary>
        /// Starts as an empty list and is not replaced anywhere in this class, so the count
        /// commands call Any, Add and Remove on it directly. Being a plain List, adding or removing
        /// items raises no collection change.
        /// </summary>
        private List<t_bi_productDto> m_SelectProductList = new List<t_bi_productDto>();
        /// <summary>
        /// 商品下单选择商品列表
        /// </summary>
        public List<t_bi_productDto> SelectProductList
        {
            set
            {
                m_SelectProductList = value;
                RaisePropertyChanged(() => SelectProductList);
            }
            get { return m_SelectProductList; }
        }

        /// <summary>
        /// Holds t_room_bedDto items typed as Object; Load fills it with the room's beds whose
        /// bedstatus is not 2.
        /// </summary>
        private ObservableCollection<Object> m_DisPlaybedList;
        /// <summary>
        /// 床位下列
        /// </summary>
        public ObservableCollection<Object> DisPlaybedList
        {
            set
            {
                m_DisPlaybedList = value;
                RaisePropertyChanged(() => DisPlaybedList);
            }
            get { return m_DisPlaybedList; }
        }



        private ObservableCollection<t_technician_infoDto> m_RefereesList;
        /// <summary>
        /// 推荐人
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            set
            {
                m_RefereesList = value;
                RaisePropertyChanged(() => RefereesList);
            }
            get { return m_RefereesList; }
        }

        private t_technician_infoDto m_SelectReferees;
        /// <summary>
        /// 选择的推荐人
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            set
            {
                m_SelectReferees = value;
                RaisePropertyChanged(() => SelectReferees);
            }
            get { return m_SelectReferees; }
        }

        private string m_SelectTJTid;
        /// <summary>
        /// 选择的推荐人
        /// </summary>
        public string SelectTJTid
        {
            set
            {
                m_SelectTJTid = value;
                RaisePropertyChanged("SelectTJTid");
            }
            get { return m_SelectTJTid; }
        }



        /// <summary>
        /// Set by Load to one of the bed objects; ActionOkCommand reads its name property by
        /// reflection for the ticket.
        /// </summary>
        private Object m_Selectbed;
        /// <summary>
        /// 选择床位
        /// </summary>
        public Object Selectbed
        {
            set
            {
                m_Selectbed = value;
                RaisePropertyChanged("Selectbed");
            }
            get { return m_Selectbed; }
        }

        private ObservableCollection<Object> m_RoomList;
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<Object> RoomList
        {
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
            get { return m_RoomList; }
        }

        /// <summary>
        /// Seeded from the room in the room ordering constructor and may be overwritten by Load
        /// from the hand card. ActionOkCommand treats an empty value as no room chosen.
        /// </summary>
        private string m_SelectRoomId;
        /// <summary>
        /// 选中的房间id
        /// </summary>
        public string SelectRoomId
        {
            get { return m_SelectRoomId; }
            set { m_SelectRoomId = value;RaisePropertyChanged("SelectRoomId"); }
        }

        /// <summary>
        /// Without an initializer this starts as Visibility.Visible, the enum's default, until Load
        /// sets it.
        /// </summary>
        private Visibility m_BedVisibility;
        /// <summary>
        /// 床位是否可用
        /// </summary>
        public Visibility BedVisibility
        {
            set
            {
                m_BedVisibility = value;
                RaisePropertyChanged("BedVisibility");
            }
            get { return m_BedVisibility; }
        }

        private Visibility m_RoomVisibility = Visibility.Collapsed;
        /// <summary>
        /// 房间选项是否可用
        /// </summary>
        public Visibility RoomVisibility
        {
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
            get { return m_RoomVisibility; }
        }

        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// 手牌选项是否可用
        /// </summary>
        public Visibility HandCardVisibility
        {
            set
            {
                m_HandCardVisibility = value;
                RaisePropertyChanged("HandCardVisibility");
            }
            get { return m_HandCardVisibility; }
        }

        /// <summary>
        /// The room ordering constructor never sets this, so it stays Visible there. The product
        /// picker constructor collapses it, which also switches off the room check in
        /// ActionOkCommand.
        /// </summary>
        private Visibility m_SPTJRVisibility;
        /// <summary>
        /// 是否显示商品推荐人
        /// </summary>
        public Visibility SPTJRVisibility
        {
            set
            {
                m_SPTJRVisibility = value;
                RaisePropertyChanged("SPTJRVisibility");
            }
            get { return m_SPTJRVisibility; }
        }

        private string m_OkButtonText = "确定下单";
        /// <summary>
        /// 确认按钮文字
        /// </summary>
        public string OkButtonText
        {
            set
            {
                m_OkButtonText = value;
                RaisePropertyChanged("OkButtonText");
            }
            get { return m_OkButtonText; }
        }
        private string m_HandCardMsg;
        /// <summary>
        /// 手牌信息
        /// </summary>
        public string HandCardMsg
        {
            set
            {
                m_HandCardMsg = value;
                RaisePropertyChanged("HandCardMsg");
            }
            get { return m_HandCardMsg; }
        }
        private string m_NewHandCardNo;
        /// <summary>
        /// 新添加的手牌编号
        /// </summary>
        public string NewHandCardNo
        {
            set
            {
                m_NewHandCardNo = value;
                RaisePropertyChanged("NewHandCardNo");
            }
            get { return m_NewHandCardNo; }
        }

        private bool m_IsOpen;
        /// <summary>
        /// 手牌查询框
        /// </summary>
        public bool IsOpen
        {
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
            get { return m_IsOpen; }
        }
        private string m_Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set
            {
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
            get { return m_Remark; }
        }

        /// <summary>
        /// "1" means tickets are printed. The room ordering constructor replaces this with the
        /// stored ProductPrintflag parameter, and ActionPrintClickCommand writes it back.
        /// </summary>
        private string m_PrintPT = "1";
        /// <summary>
        /// 打印票据
        /// </summary>
        public virtual string PrintPT
        {
            set
            {
                m_PrintPT = value;
                RaisePropertyChanged("PrintPT");
            }
            get { return m_PrintPT; }
        }

        private int m_PrintCount = 1;

        public int PrintCount
        {
            get { return m_PrintCount; }
            // The new value is stored before ActionPrintCountCommand runs, so the persisted
            // SPPrintCount always matches it. This also happens when the constructor assigns it,
            // e.g. a stored "3" is written back as "3".
            set { m_PrintCount = value; ActionPrintCountCommand(); RaisePropertyChanged("PrintCount"); }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// 手牌查询
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
            get { return m_HandCardList; }
        }

        /// <summary>
        /// Full hand card list used for filtering. Only Load fills it, in the branch that shows the
        /// hand card picker and only when the API call succeeds.
        /// </summary>
        private List<t_handcard_infoDto> handCardList;

        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// 选择的手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            set
            {
                m_SelectHandCard = value;
                // A non-null card copies its handcardno into NewHandCardNo and closes the lookup
                // popup; null clears only the selection and leaves NewHandCardNo as it was.
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
            get { return m_SelectHandCard; }
        }




        /// <summary>
        /// 商品下单增加数量
        /// </summary>
        public ICommand AddCountCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand around the matching
                // Action method; the typed ones receive the product row as the command parameter.
                return new RelayCommand<t_bi_productDto>(ActionAddCountCommand);
            }
        }
        /// <summary>
        /// 商品下单减少数量
        /// </summary>
        public ICommand SubCountCommand
        {
            get
            {
                return new RelayCommand<t_bi_productDto>(ActionSubCountCommand);
            }
        }
        /// <summary>
        /// 点击文本框触发键盘
        /// </summary>
        public ICommand ProductTextChangedCommand
        {
            get
            {
                return new RelayCommand<t_bi_productDto>(ActionProductTextChangedCommand);
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }
        /// <summary>
        /// 选择类别
        /// </summary>
        public ICommand SelectedTypeCommand
        {
            get
            {
                return new RelayCommand<t_bi_typeDto>(ActionSelectedProductTypeCommand);
            }
        }
        /// <summary>
        /// 确认下单
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        /// <summary>
        /// 选择新的手牌编号
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand<TextBox>(ActionTextChangedCommand);
            }
        }
        /// <summary>
        /// 当输入框有enter操作时
        /// </summary>
        public ICommand TextEnterCommand
        {
            get
            {
                return new RelayCommand<TextBox>(ActionTextEnterCommand);
            }
        }
        /// <summary>
        /// 点击打印的时候
        /// </summary>
        public ICommand PrintClickCommand
        {
            get
            {
                return new RelayCommand(ActionPrintClickCommand);
            }
        }

        /// <summary>
        /// True by default. It is cleared while code changes purchaseqty or reloads ProductList,
        /// and any ActionProductTextChangedCommand call made while it is false skips the practice
        /// dialog.
        /// </summary>
        private bool isadd = true;

        /// <summary>
        /// Business and API helpers are created for each view model instance as it is constructed.
        /// </summary>
        IProductBusiness productBusiness = new ProductBusiness();
        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IHandBusiness handBusiness = new HandBusiness();
        IRoomBusines roomBusines = new RoomBusines();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// 房间点餐
        /// </summary>
        /// <param name="action">关闭方法</param>
        public RoomConsumptionOrderViewModel(Action action, t_room_infoDto room,t_handcard_infoDto handcardinfo,bool isHandCardMode)
        {
            // The close action stored here is the last step of ActionOkCommand.
            _OkcloseAction = action;
            _room = room;
            _handcardinfo = handcardinfo;
            _isHandCardMode = isHandCardMode;
            // Hand card mode titles the window with the card number and tolerates a null card;
            // otherwise the room name is used.
            if (isHandCardMode)
            {
                WinTitle = "【" + handcardinfo?.handcardno + "-商品下单】";
            }else
            {
                WinTitle = "【" + room.name + "-商品下单】";
            }
                
            ProductTypeList = productBusiness.GetProductTypeList()?.ToObservableCollection();
            // The 全部 entry carries only a name, so choosing it passes its typeid to the search as
            // the DTO leaves it.
            ProductTypeList.Insert(0, new t_bi_typeDto { name = "全部" });
            // Empty type and name filters load the full product list.
            ProductList = productBusiness.ProductSearchList("", "")?.ToObservableCollection();
            
            // Taken from the room before Load runs, so the hand card handling in Load can
            // overwrite it.
            SelectRoomId = room?.roomid;
            var referees = technicianBusiness.GetTJList();
            RefereesList = referees.ToObservableCollection();

            // Empty, whitespace or "0" fall back to one copy; any other text goes to int.Parse,
            // which throws for non-numeric text. Either way the setter writes the value back to
            // SPPrintCount.
            string strCount = paramBusiness.GetParameter("SPPrintCount");
            if (string.IsNullOrWhiteSpace(strCount) || strCount == "0")
            {
                PrintCount = 1;
            }
            else
            {
                PrintCount = int.Parse(strCount);
            }

            //商品票据是否打印
            string strPrintflag = paramBusiness.GetParameter("ProductPrintflag");
            // A missing flag defaults to "1", so tickets print unless the stored flag says
            // otherwise.
            PrintPT = string.IsNullOrWhiteSpace(strPrintflag) ? "1" : strPrintflag;
        }

        /// <summary>
        /// Constructor arguments kept for Load, which reads them to choose pickers and
        /// preselections.
        /// </summary>
        private t_handcard_infoDto _handcardinfo;
        private bool _isHandCardMode;
        private t_room_infoDto _room;

        /// <summary>
        /// 加载数据
        /// </summary>
        public void Load()
        {
            // Room mode shows the bed picker, hides the hand card picker and reads the room's beds
            // through the API.
            if (CommBusiness.OperationMode == "0")  //营业模式（0房台、1自助、2手牌）
            {
                BedVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
                // A failed call leaves roombedList unchanged, so the filter below falls back to an
                // empty list when it was never set.
                var bedlistresult = apiRoomBusiness.GetRoomBed(_room.roomid);
                if (bedlistresult.Success)
                {
                    roombedList = bedlistresult.Data as List<t_room_bedDto>;
                }
                DisPlaybedList = (roombedList ?? new List<t_room_bedDto>()).Where(i => i.bedstatus != 2).ToObservableCollection<Object>();
                // With exactly one remaining bed it is selected automatically. With several, the
                // bed named by the first room detail row is looked up in the unfiltered
                // roombedList, e.g. detail bedid B2 selects bed B2. No match leaves Selectbed
                // null.
                if (DisPlaybedList.Count == 1)
                {
                    Selectbed = DisPlaybedList.FirstOrDefault();
                }
                else if (DisPlaybedList.Count > 1)
                {
                    if(_room?.RoomDetailsList != null)
                    {
                        if(_room?.RoomDetailsList.Count > 0)
                        {
                            Selectbed = roombedList.FirstOrDefault(i => i.bedid == _room.RoomDetailsList.FirstOrDefault().bedid);
                        }
                    }
                }
            }
            else
            {
                BedVisibility = Visibility.Collapsed;
                // Outside room mode beds are hidden. A hand card order preselects the passed card
                // and decides from it whether a room must still be picked.
                if(_isHandCardMode)
                {
                    HandCardVisibility = Visibility.Collapsed;
                    SelectHandCard = _handcardinfo;
                    var roomList = roomBusines.GetRoomList("", "", "", "");
                    RoomList = roomList != null ? roomList.ToObservableCollection<Object>() : null;
                    // A card already tied to a room fixes SelectRoomId and hides the room picker.
                    // With SkipOpenOption "1" and a handcardroomid the room is preselected but
                    // stays visible. Otherwise the picker shows in every mode except "2".
                    if (!string.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        SelectRoomId = SelectHandCard.roomid;
                        RoomVisibility = Visibility.Collapsed;
                    }
                    else if (CommBusiness.systemParam.SkipOpenOption == "1" && !string.IsNullOrWhiteSpace(_handcardinfo.handcardroomid))
                    {
                        SelectRoomId = _handcardinfo.handcardroomid;
                        RoomVisibility = Visibility.Visible;
                    }
                    else if (CommBusiness.OperationMode != "2")
                    {
                        RoomVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RoomVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Orders not in hand card mode show the hand card picker, loaded as page 1
                    // with up to 9999 entries and mapped from GetHandCardListDto to
                    // t_handcard_infoDto.
                    HandCardVisibility = Visibility.Visible;
                    var result = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999, "");
                    if (result.Success)
                    {
                        var resultList = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(result.Data as List<GetHandCardListDto>);
                        handCardList = resultList;
                        // A passed card is matched by handcardid in the fresh list, so the
                        // selection is the list's own instance. Without one, SkipOpenOption "1"
                        // lets the room's roomhandcardid pick the card.
                        if (_handcardinfo != null)
                        {
                            SelectHandCard = handCardList.FirstOrDefault(i => i.handcardid == _handcardinfo.handcardid);
                        }
                        else if (CommBusiness.systemParam.SkipOpenOption == "1" && _room != null && !string.IsNullOrWhiteSpace(_room.roomhandcardid))
                        {
                            SelectHandCard = handCardList.FirstOrDefault(i => i.handcardid == _room.roomhandcardid);
                        }
                    }
                    
                }
            }
            // Applied last, so a store chescardflag of 1 hides the bed picker whatever the
            // branches above set.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                BedVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Filled by Load from the room bed API; it stays null when that call fails.
        /// </summary>
        List<t_room_bedDto> roombedList;

        /// <summary>
        /// 商品下单（选择商品界面）
        /// </summary>
        public RoomConsumptionOrderViewModel(Action action)
        {
            // Product picker mode loads only the catalogue. Room, hand card and referees stay
            // unset, and PrintPT and PrintCount keep their defaults of "1" and 1.
            _OkcloseAction = action;
            WinTitle = " 选择商品";
            OkButtonText = "确定";
            // Collapsing the referee row also disables the room check in ActionOkCommand, which
            // applies only while this is Visible.
            SPTJRVisibility = Visibility.Collapsed;
            ProductTypeList = productBusiness.GetProductTypeList()?.ToObservableCollection();
            ProductTypeList.Insert(0, new t_bi_typeDto { name = "全部" });
            ProductList = productBusiness.ProductSearchList("", "")?.ToObservableCollection();
        }

        /// <summary>
        /// 商品下单增加数量
        /// </summary>
        /// <param name="selectproduct">商品</param>
        private void ActionAddCountCommand(t_bi_productDto selectproduct)
        {
            //如果是做法商品，进行相关的操作
            if (selectproduct.memoflag == 1)
            {
                // Practice products never get a plain +1; their quantity comes from the dialog in
                // SelectMemo instead.
                SelectMemo(selectproduct);
                return;
            }
            // The row's own quantity is raised first and then mirrored into SelectProductList.
            selectproduct.purchaseqty += 1;
            //当SelectProductList中不含商品时添加新的
            if (!SelectProductList.Any(i => i.productid == selectproduct.productid))
            {
                SelectProductList.Add(selectproduct);
            }
            else
            {
                // After a search ProductList holds new instances, so SelectProductList may keep an
                // older object for the same productid; that object's quantity is synced here
                // instead of being replaced.
                var model = SelectProductList.FirstOrDefault(i => i.productid == selectproduct.productid);
                if (model != null) model.purchaseqty = selectproduct.purchaseqty;
            }
        }

        /// <summary>
        /// 做法商品的做法选择
        /// </summary>
        private void SelectMemo(t_bi_productDto selectproduct)
        {
            //选择做法，不允许同时选择，需要选择完成后才能添加到列表中
            var view = new RoomProductTastePracticeView(selectproduct.productid);
            // A cancelled dialog changes nothing. On confirm a new memo batch is appended, not
            // merged with earlier batches.
            if (view.ShowDialog(OwnerWindow) == true)
            {
                var viewmodel = view.DataContext as RoomProductTastePracticeViewModel;
                //加做法商品
                if (selectproduct.MemoDataList == null)
                {
                    selectproduct.MemoDataList = new List<t_bi_memodataTotalDto>();
                }
                // Each batch keeps the dialog quantity, its TotalAddPrice and a ToList copy of
                // SelectMemoList, so later changes to the dialog's list do not alter it.
                selectproduct.MemoDataList.Add(new t_bi_memodataTotalDto
                {
                    productid = selectproduct.productid,
                    Purchaseqty = viewmodel.Purchaseqty,
                    Amt = viewmodel.TotalAddPrice,
                    memodatalist = viewmodel.SelectMemoList.ToList()
                });
                // While isadd is false, any ActionProductTextChangedCommand call caused by the
                // quantity change skips reopening this dialog.
                isadd = false;
                // The dialog quantity is added on top of the current one, e.g. a product at 1
                // confirmed with 2 becomes 3 and holds a new batch of 2.
                selectproduct.purchaseqty += viewmodel.Purchaseqty;
                //当SelectProductList中不含商品时添加新的
                if (!SelectProductList.Any(i => i.productid == selectproduct.productid))
                {
                    SelectProductList.Add(selectproduct);
                }
                else
                {
                    var model = SelectProductList.FirstOrDefault(i => i.productid == selectproduct.productid);
                    if (model != null) model.purchaseqty = selectproduct.purchaseqty;
                }
                isadd = true;
            }
        }

        /// <summary>
        /// 商品下单减少数量
        /// </summary>
        /// <param name="selectproduct">商品</param>
        private void ActionSubCountCommand(t_bi_productDto selectproduct)
        {
            // A zero quantity is a no-op, so this command never takes the count below zero.
            if (selectproduct.purchaseqty == 0)
            {
                return;
            }
            if (selectproduct.memoflag == 1)
            {
                // Practice products are reduced from their most recent batch. Without any batch
                // the command does nothing, not even the plain decrement.
                var model = selectproduct.MemoDataList?.LastOrDefault(i => i.productid == selectproduct.productid);
                if (model == null)
                {
                    return;
                }
                // A batch of one is removed. A larger batch loses one unit at its average price,
                // e.g. Amt 30 over 3 gives price 10, leaving Purchaseqty 2 and Amt 20.
                if (model.Purchaseqty == 1)
                {
                    selectproduct.MemoDataList?.Remove(model);
                }
                else
                {
                    var price = model.Amt / model.Purchaseqty;
                    model.Purchaseqty -= 1;
                    model.Amt -= price;
                }
            }
            isadd = false;
            selectproduct.purchaseqty -= 1;
            //大于0保存新数量
            if (selectproduct.purchaseqty <= 0)
            {
                // At zero the product leaves SelectProductList. Otherwise the stored entry,
                // possibly a different instance after a search, gets the new quantity.
                SelectProductList.Remove(SelectProductList.FirstOrDefault(i => i.productid == selectproduct.productid));
            }
            else
            {
                var model = SelectProductList.FirstOrDefault(i => i.productid == selectproduct.productid);
                if (model != null) model.purchaseqty = selectproduct.purchaseqty;
            }
            isadd = true;
        }

        /// <summary>
        /// 商品增加的数量框发生了变化
        /// </summary>
        private void ActionProductTextChangedCommand(t_bi_productDto selectproduct)
        {
            //如果是做法商品，进行相关的操作
            if (selectproduct.memoflag == 1 && isadd)
            {
                //清空先前做法
                selectproduct.MemoDataList?.RemoveAll(i => i.productid == selectproduct.productid);
                // With isadd set, editing a practice product's box drops all its batches and
                // reopens the dialog, whose quantity is then added to purchaseqty.
                SelectMemo(selectproduct);
            }
            //当SelectProductList中含有商品时更新数量
            if (SelectProductList.Any(i => i.productid == selectproduct.productid))
            {
                // The first entry with the same productid takes the typed quantity; an unknown
                // product is appended whatever its quantity.
                SelectProductList.FirstOrDefault(i => i.productid == selectproduct.productid).purchaseqty =
                    selectproduct.purchaseqty;
            }
            else
            {
                SelectProductList.Add(selectproduct);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // isadd stays false through the whole reload, so any ActionProductTextChangedCommand
            // call during the quantity copies below skips the practice dialog.
            isadd = false;
            // With no selected category the search uses an empty typeid together with the
            // ProductName text.
            var typeid = SelectProductType != null ? SelectProductType.typeid : "";
            ProductList = productBusiness.ProductSearchList(typeid, ProductName)?.ToObservableCollection();
            //加载所选择的商品的数量
            foreach (var item in SelectProductList)
            {
                //NOTE 根据名称查询到的商品
                var model = ProductList.FirstOrDefault(i => i.productid == item.productid);
                // Selected products missing from the new result keep their entry in
                // SelectProductList. Matches get the quantity and the same MemoDataList reference,
                // so their batches are shared between the two objects.
                if (model != null)
                {
                    model.purchaseqty = item.purchaseqty;
                    model.MemoDataList = item.MemoDataList;
                }
            }
            isadd = true;
        }

        /// <summary>
        /// 选择商品类别
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectedProductTypeCommand(t_bi_typeDto selectItem)
        {
            // The category is stored before searching because ActionSearchQueryCommand reads
            // SelectProductType for its filter.
            SelectProductType = selectItem;
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 确认下单
        /// </summary>
        private void ActionOkCommand()
        {
            // The room check applies only in mode "0" while the referee row is visible, which is
            // the case for the room ordering constructor.
            if (string.IsNullOrWhiteSpace(SelectRoomId) && SPTJRVisibility == Visibility.Visible && CommBusiness.OperationMode == "0")
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg), 0);
                return;
            }
            // When Refbillflag is 1 a referee must be picked before anything else runs.
            if (CommBusiness.Refbillflag == 1 && SelectReferees == null)
            {
                CMessageBox.Show("请选择推荐人", 0);
                return;
            }
            // With no card selected, the last text typed or entered is matched against snnum or
            // handcardno, and the first hit is taken.
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))
            {
                SelectHandCard = handCardList.FirstOrDefault(i => i.snnum == text||i.handcardno ==text);
            }
            //下单提醒
            var flag = CommBusiness.systemParam.IsEnableOrderGoodsRemindVoice;
            // Reminder voices play only when the flag is exactly "1" and some row on ProductList
            // has a positive quantity.
            if (!string.IsNullOrWhiteSpace(flag) && flag.Equals("1"))
            {
                if (ProductList.Any(i => i.purchaseqty > 0))
                {
                    int playNumber;
                    // A PlayVoiceCount that fails to parse falls back to 1.
                    playNumber = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playNumber) ? playNumber : 1;
                    var roomName = string.Empty;
                    var handcardno = string.Empty;
                    // The room name takes precedence over the hand card number; only one of them
                    // is filled and the other stays empty.
                    if (!string.IsNullOrWhiteSpace(SelectRoomId))
                    {
                        roomName = roomBusines.GetRoomList("", "", "", "").FirstOrDefault(i => i.roomid == SelectRoomId)?.name;
                    }
                    else if(SelectHandCard != null)
                    {
                        handcardno = SelectHandCard.handcardno;
                    }
                    // One reminder call per ordered product, each given the room name or card
                    // number and playNumber.
                    foreach (var item in ProductList.Where(i => i.purchaseqty > 0))
                    {
                        PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.ProductNew, roomName, handcardno, "", item.name, playNumber);
                    }
                }
            }

            // Printing uses ProductList, the rows currently shown, filtered to positive
            // quantities, rather than SelectProductList.
            if (PrintPT == "1")
            {

                if (ProductList.Any(i => i.purchaseqty > 0))
                {
                    PrnSendModelDto prnSendModel = new PrnSendModelDto
                    {
                        PrnTicketNums = 1,
                        TicketRePrint = false
                    };
                    // Selectbed is typed as Object, so the bed name is read by reflection from its
                    // name property; with no bed selected the name is null.
                    string bedname = Selectbed?.GetType().GetProperty("name").GetValue(Selectbed)?.ToString();
                    // One print call per copy, e.g. PrintCount 2 sends the same ticket twice, each
                    // with PrnTicketNums 1 and TicketRePrint false.
                    for (int i = 0; i < PrintCount; i++)
                    {
                        
                        prnModelBusiness.PrintProductTickInfo(_room?.name, bedname, SelectHandCard?.handcardno, Remark, ProductList.Where(j => j.purchaseqty > 0).ToList(), CommBusiness.sysPrnParam, prnSendModel);
                    }
                }
            }


            // Reached only when the checks above pass; the stored close action ends the order.
            _OkcloseAction.Invoke();
        }
        /// <summary>
        /// Last text seen by the two text box commands; ActionOkCommand uses it to resolve a hand
        /// card when none was picked.
        /// </summary>
        string text = "";

        /// <summary>
        /// 当输入框文本有变化时
        /// </summary>
        /// <param name="textbox"></param>
        private void ActionTextChangedCommand(TextBox textbox)
        {

            // Only a focusable text box is handled; its text is remembered for ActionOkCommand
            // even if no card matches.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                // Clearing the box closes the popup and drops the selected card.
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }

                // Matches every card whose number contains the text, shortest number first, e.g.
                // "12" lists 12 before 112 and 1203.
                HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length).ToObservableCollection();

                // The popup opens only when at least one card matches.
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                {
                    IsOpen = false;
                }

            }
        }


        /// <summary>
        /// On Enter, the box is looked up by exact snnum instead of the substring search on
        /// handcardno; empty text clears the selection just as in ActionTextChangedCommand.
        /// </summary>
        private void ActionTextEnterCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                // Ordering by handcardno length keeps the same shortest-first order as the text
                // changed search when several cards share an snnum.
                HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length).ToObservableCollection();
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                {
                    IsOpen = false;
                }

            }
        }

        /// <summary>
        /// 点击打印
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Stores the current PrintPT as the ProductPrintflag parameter, which the room
            // ordering constructor reads back the next time it runs.
            t_bi_parameter printflag = new t_bi_parameter
            {
                code = "ProductPrintflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            paramBusiness.UpdateParameter(printflag);
        }

        private void ActionPrintCountCommand()
        {
            // Called from the PrintCount setter, so every change, including the one made in the
            // constructor, writes SPPrintCount with the current SID, SPID and type MemoryParam.
            t_bi_parameter printflag = new t_bi_parameter
            {
                code = "SPPrintCount",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintCount.ToString()
            };
            paramBusiness.UpdateParameter(printflag);
        }

    }
}
