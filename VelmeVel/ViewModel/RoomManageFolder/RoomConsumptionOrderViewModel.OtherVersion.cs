/*
 * Runs a WPF product-ordering dialog for a room, or for a hand card, and optionally prints the
 * order ticket. The four-argument constructor loads product types, products and technicians, then
 * builds either the room's bed choices or the hand-card and room choices, depending on
 * CommBusiness.OperationMode and the hand-card flag, and restores the saved print flag. Quantity
 * commands change purchaseqty on the bound products; products with memoflag 1 route each addition
 * through a taste/practice dialog whose results accumulate in MemoDataList. The isadd field links
 * those commands to the text-changed command so that only user edits trigger that dialog again.
 * OkCommand resolves the hand card from typed text if none was picked, prints when PrintPT is "1",
 * then calls the caller's close action.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using System.Collections.ObjectModel;
using VelmeVel.ViewModelHelper;
using Models;
using Models.WebApiDto;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// View model for the ordering window; it relies on OwnerWindow and RaisePropertyChanged from
    /// BaseViewModel.
    /// </summary>
    public class RoomConsumptionOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Ordering constructor: action is invoked when the order is confirmed; handcardinfo is
        /// read only when isHandCardMode is true, and room is dereferenced for the title when it is
        /// false, and in bed mode.
        /// </summary>
        public RoomConsumptionOrderViewModel(Action action, t_room_infoDto room, t_handcard_infoDto handcardinfo, bool isHandCardMode)
        {
            _OkcloseAction = action;
            _room = room;
            if (isHandCardMode)
            {
                WinTitle = "【" + handcardinfo?.handcardno + "-商品下单】";
            }
            else
            {
                WinTitle = "【" + room.name + "-商品下单】";
            }
            ProductTypeList = productBusiness.GetProductTypeList()?.ToObservableCollection();
            // A name-only type entry is put at the top; it carries no typeid, so picking it sends
            // no type filter in ActionSearchQueryCommand.
            ProductTypeList.Insert(0, new t_bi_typeDto { name = "全部" });
            // The initial product list is searched with empty type and name strings.
            ProductList = productBusiness.ProductSearchList("", "")?.ToObservableCollection();
            SelectRoomId = room?.roomid;
            //技师列表
            var refereeslist = technicianBusiness.GetTJList();
            RefereesList = refereeslist.ToObservableCollection();
            // OperationMode "0" is the bed (private room) mode: the bed picker is shown and the
            // hand-card picker hidden; any other value takes the per-table branch below.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "0")
            {
                //包房模式
                BedVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
                var roomInfo = apiRoomBusiness.GetRoomBed(room.roomid);
                if (roomInfo.Success)
                {
                    roombedList = roomInfo.Data as List<t_room_bedDto>;
                }
                // Beds with bedstatus 2 are left out; a failed GetRoomBed call leaves roombedList
                // null and yields an empty list instead.
                DisPlaybedList = (roombedList ?? new List<t_room_bedDto>()).Where(i => i.bedstatus != 2).ToObservableCollection<object>();
                // With exactly one bed left, it is preselected, so Selectbed is already set when
                // the user reaches OkCommand.
                if (DisPlaybedList.Count == 1)
                {
                    Selectbed = DisPlaybedList.FirstOrDefault();
                }
            }
            else
            {
                //按桌模式
                BedVisibility = Visibility.Collapsed;
                // Hand-card mode: the card is fixed, so its picker stays hidden and only the room
                // may still need choosing.
                if (isHandCardMode)
                {
                    HandCardVisibility = Visibility.Collapsed;
                    SelectHandCard = handcardinfo;
                    var roomlist = roomBusines.GetRoomList("", "", "", "");
                    RoomList = roomlist != null ? roomlist.ToObservableCollection<object>() : null;

                    // A card that already carries a roomid uses that room and hides the room
                    // picker; otherwise the first room of the list is preselected and the picker
                    // shown.
                    if (!string.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        SelectRoomId = SelectHandCard.roomid;
                        RoomVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SelectRoomId = roomlist != null ? roomlist.FirstOrDefault()?.roomid : null;
                        RoomVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Room mode in per-table operation: the hand-card picker is shown and
                    // handCardList is filled as the source for the text-search commands; if the
                    // API call fails it stays null.
                    HandCardVisibility = Visibility.Visible;
                    var result = apiHandCardBusiness.GetHandcardList("", "", "", "");
                    if (result.Success)
                    {
                        handCardList = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(result.Data as List<GetHandCardListDto>);
                    }
                }
            }
            // Restores the print choice saved by ActionPrintClickCommand; a missing or blank value
            // falls back to "1", which means print on confirm.
            var flag = paramBusiness.GetParameter("ProductPrintflag");
            this.PrintPT = string.IsNullOrWhiteSpace(flag) ? "1" : flag;

        }
        /// <summary>
        /// Product-picker constructor: loads only types and products, uses a shorter button text
        /// and hides the referee layout, which also turns off the room check in ActionOkCommand.
        /// </summary>
        public RoomConsumptionOrderViewModel(Action action)
        {
            _OkcloseAction = action;
            WinTitle = " 选择商品";
            OkButtonText = "确定";
            SPTJRVisibility = Visibility.Collapsed;
            ProductTypeList = productBusiness.GetProductTypeList()?.ToObservableCollection();
            ProductTypeList.Insert(0, new t_bi_typeDto { name = "全部" });
            ProductList = productBusiness.ProductSearchList("", "")?.ToObservableCollection();
        }

        /// <summary>
        /// Kept for the room name printed on the ticket; it stays null when the product-picker
        /// constructor is used.
        /// </summary>
        private t_room_infoDto _room;
        /// <summary>
        /// All beds returned for the room, before the bedstatus filter builds DisPlaybedList.
        /// </summary>
        private List<t_room_bedDto> roombedList;
        /// <summary>
        /// Full hand-card list loaded once by the constructor; HandCardList holds only the filtered
        /// matches shown in the popup.
        /// </summary>
        private List<t_handcard_infoDto> handCardList;

        /// <summary>
        /// 产品类型列表
        /// </summary>
        private ObservableCollection<t_bi_typeDto> m_ProductTypeList;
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
        /// 产品类型
        /// </summary>
        private t_bi_typeDto m_SelectProduct;
        public t_bi_typeDto SelectProduct
        {
            get { return m_SelectProduct; }
            set
            {
                m_SelectProduct = value;
                RaisePropertyChanged(() => SelectProduct);
            }
        }

        /// <summary>
        /// 选择的产品类型
        /// </summary>
        private t_bi_typeDto m_SelectProductType;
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
        /// 产品名称
        /// </summary>
        private string m_ProductName;
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
        }

        /// <summary>
        /// 选择的包ID
        /// </summary>
        private string m_SelectbedId;
        /// <summary>
        /// Set only from the view; nothing in this class reads it.
        /// </summary>
        public string SelectbedId
        {
            get { return m_SelectbedId; }
            set
            {
                m_SelectbedId = value;
                RaisePropertyChanged(() => SelectbedId);
            }
        }

        /// <summary>
        /// 产品列表
        /// </summary>
        private ObservableCollection<t_bi_productDto> m_ProductList;
        public ObservableCollection<t_bi_productDto> ProductList
        {
            get { return m_ProductList; }
            set
            {
                m_ProductList = value;
                RaisePropertyChanged(() => ProductList);
            }
        }

        /// <summary>
        /// Typed as object so the bed DTOs can be bound; ActionOkCommand reads the bed name by
        /// reflection for this reason.
        /// </summary>
        private ObservableCollection<object> m_DisPlaybedList;
        /// <summary>
        /// 展示包列表
        /// </summary>
        public ObservableCollection<object> DisPlaybedList
        {
            get { return m_DisPlaybedList; }
            set
            {
                m_DisPlaybedList = value;
                RaisePropertyChanged(() => DisPlaybedList);
            }
        }

        private ObservableCollection<t_technician_infoDto> m_RefereesList;
        /// <summary>
        /// 推荐人列表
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

        private t_technician_infoDto m_SelectReferees;
        /// <summary>
        /// 选中的技师
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectReferees; }
            set
            {
                m_SelectReferees = value;
                RaisePropertyChanged(() => SelectReferees);
            }
        }

        private string m_SelectTJTid;
        /// <summary>
        /// 选择的推荐人Id
        /// </summary>
        public string SelectTJTid
        {
            get { return m_SelectTJTid; }
            set
            {
                m_SelectTJTid = value;
                RaisePropertyChanged("SelectTJTid");
            }
        }

        /// <summary>
        /// Holds one of the DisPlaybedList items, or null when none is chosen.
        /// </summary>
        private object m_Selectbed;
        /// <summary>
        /// 选中的包房
        /// </summary>
        public object Selectbed
        {
            get { return m_Selectbed; }
            set
            {
                m_Selectbed = value;
                RaisePropertyChanged("Selectbed");
            }
        }

        private ObservableCollection<object> m_RoomList;
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<object> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }

        private string m_SelectRoomId;
        /// <summary>
        /// 房间Id
        /// </summary>
        public string SelectRoomId
        {
            get { return m_SelectRoomId; }
            set
            {
                m_SelectRoomId = value;
                RaisePropertyChanged("SelectRoomId");
            }
        }

        /// <summary>
        /// 包厢下拉选可视化
        /// </summary>
        private Visibility m_BedVisibility;
        /// <summary>
        /// Visible only in bed mode; set by the ordering constructor.
        /// </summary>
        public Visibility BedVisibility
        {
            get { return m_BedVisibility; }
            set
            {
                m_BedVisibility = value;
                RaisePropertyChanged("BedVisibility");
            }
        }

        /// <summary>
        /// 房间下拉选可视化
        /// </summary>
        private Visibility m_RoomVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed and is shown only in hand-card mode when the card has no room of its
        /// own.
        /// </summary>
        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
        }

        /// <summary>
        /// 汉卡下拉选可视化
        /// </summary>
        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed and is shown only in the per-table room mode, where a hand card can be
        /// searched.
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set
            {
                m_HandCardVisibility = value;
                RaisePropertyChanged("HandCardVisibility");
            }
        }

        /// <summary>
        /// 费用下单页面推荐人布局可见性
        /// </summary>
        private Visibility m_SPTJRVisibility;
        /// <summary>
        /// Never set by the ordering constructor, so it keeps the enum default Visible there and
        /// the room check in ActionOkCommand applies; the picker constructor sets it to Collapsed.
        /// </summary>
        public Visibility SPTJRVisibility
        {
            get { return m_SPTJRVisibility; }
            set
            {
                m_SPTJRVisibility = value;
                RaisePropertyChanged("SPTJRVisibility");
            }
        }

        /// <summary>
        /// 按钮文本
        /// </summary>
        private string m_OkButtonText = "确定下单";
        /// <summary>
        /// The default wording is used by the ordering constructor; the picker constructor replaces
        /// it.
        /// </summary>
        public string OkButtonText
        {
            get { return m_OkButtonText; }
            set
            {
                m_OkButtonText = value;
                RaisePropertyChanged("OkButtonText");
            }
        }
        /// <summary>
        /// 汉卡提示文本
        /// </summary>
        private string m_HandCardMsg;
        public string HandCardMsg
        {
            get { return m_HandCardMsg; }
            set
            {
                m_HandCardMsg = value;
                RaisePropertyChanged("HandCardMsg");
            }
        }

        private string m_NewHandCardNo;
        /// <summary>
        /// Mirrors the hand-card number of the last non-null SelectHandCard.
        /// </summary>
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                RaisePropertyChanged("NewHandCardNo");
            }
        }

        private bool m_IsOpen;
        /// <summary>
        /// Controls the hand-card suggestion popup: opened when a search finds matches, closed when
        /// the text is blank, nothing matches or a card is chosen.
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }

        /// <summary>
        /// 商品备注
        /// </summary>
        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }

        private string m_PrintPT = "1";
        /// <summary>
        /// "1" means a ticket is printed in ActionOkCommand; any other value skips printing.
        /// </summary>
        public virtual string PrintPT { 
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value; 
                RaisePropertyChanged("PrintPT");
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }

        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// Choosing a card copies its number into NewHandCardNo and closes the popup; setting null
        /// leaves NewHandCardNo unchanged.
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }

        /// <summary>
        /// Kept false while the code itself changes quantities or reloads ProductList, so that
        /// ActionProductTextChangedCommand does not clear memos and reopen the dialog; it is set
        /// back to true straight after.
        /// </summary>
        bool isadd = true;
        /// <summary>
        /// Each read builds a new RelayCommand; the command gets the product of the clicked row as
        /// its parameter.
        /// </summary>
        public ICommand AddCountCommand
        {
            get
            {
                return new RelayCommand<t_bi_productDto>(action: ActionAddCountCommand);
            }
        }

        /// <summary>
        /// Plain products gain one unit; products with memoflag 1 go through SelectMemo, which adds
        /// the quantity chosen in the dialog instead.
        /// </summary>
        private void ActionAddCountCommand(t_bi_productDto selectproduct)
        {
            if (selectproduct.memoflag == 1)
            {
                SelectMemo(selectproduct);
            }
            else
            {
                selectproduct.purchaseqty++;
            }
        }

        /// <summary>
        /// Opens the taste/practice dialog for the product; on cancel nothing changes, and on OK
        /// one memo entry with its quantity, added amount and chosen options is appended.
        /// </summary>
        private void SelectMemo(t_bi_productDto selectproduct)
        {
            var window = new RoomProductTastePracticeView(selectproduct.productid);
            if (window.ShowDialog(OwnerWindow) == true)
            {
                var vm = window.DataContext as RoomProductTastePracticeViewModel;
                if (selectproduct.MemoDataList == null)
                {
                    selectproduct.MemoDataList = new List<t_bi_memodataTotalDto>();
                }
                selectproduct.MemoDataList.Add
                    (new t_bi_memodataTotalDto
                    {
                        productid = selectproduct.productid,
                        Purchaseqty = vm.Purchaseqty,
                        Amt = vm.TotalAddPrice,
                        memodatalist = vm.SelectMemoList.ToList(),
                    }
                    );
                // The quantity change is wrapped in isadd = false so the change raised by the
                // quantity binding does not re-enter SelectMemo through
                // ActionProductTextChangedCommand.
                isadd = false;
                selectproduct.purchaseqty += vm.Purchaseqty;
                isadd = true;
            }
        }

        public ICommand SubCountCommand
        {
            get
            {
                return new RelayCommand<t_bi_productDto>(action: ActionSubCountCommand);
            }
        }

        /// <summary>
        /// Decreases the quantity by one but never below zero; for memo products the newest memo
        /// entry is reduced first.
        /// </summary>
        private void ActionSubCountCommand(t_bi_productDto selectproduct)
        {
            if (selectproduct.purchaseqty == 0)
            {
                return;
            }
            if (selectproduct.memoflag == 1)
            {
                // Picks the most recently added memo; if the product has none, the quantity is
                // left untouched.
                var memo = selectproduct.MemoDataList?.LastOrDefault(i => i.productid == selectproduct.productid);
                if (memo == null)
                {
                    return;
                }
                // A memo holding a single unit is removed whole, so no entry with zero quantity
                // stays behind.
                if (memo.Purchaseqty == 1)
                {
                    selectproduct.MemoDataList?.Remove(memo);
                }
                else
                {
                    // The per-unit share is taken from the total before reducing: Amt 30 with
                    // Purchaseqty 3 gives 10, leaving Purchaseqty 2 and Amt 20.
                    var unitprice = memo.Amt / memo.Purchaseqty;
                    memo.Purchaseqty = memo.Purchaseqty - 1;
                    memo.Amt = memo.Amt - unitprice;
                }
            }
            isadd = false;
            selectproduct.purchaseqty--;
            isadd = true;
        }

        public ICommand ProductTextChangedCommand
        {
            get
            {
                return new RelayCommand<t_bi_productDto>(action: ActionProductTextChangedCommand);
            }
        }

        /// <summary>
        /// Reacts to a quantity text change of a memo product only when isadd is true: all its memo
        /// entries are dropped and the dialog is opened again to rebuild them.
        /// </summary>
        private void ActionProductTextChangedCommand(t_bi_productDto selectproduct)
        {
            if (selectproduct.memoflag == 1 && isadd)
            {
                // RemoveAll clears every entry of this product, so memos chosen earlier do not add
                // to the dialog's new result.
                selectproduct.MemoDataList?.RemoveAll(i => i.productid == selectproduct.productid);
                SelectMemo(selectproduct);
            }
        }

        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(action: ActionSearchQueryCommand);
            }
        }

        /// <summary>
        /// Reloads ProductList with the selected type and name; isadd is cleared because the new
        /// list would otherwise fire the quantity text handler for memo products.
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            isadd = false;
            // With no type selected, an empty type id is sent; quantities entered before the
            // search are lost with the old list.
            var typeid = SelectProductType != null ? SelectProductType.typeid : "";
            ProductList = productBusiness.ProductSearchList(typeid, ProductName)?.ToObservableCollection();
            isadd = true;
        }

        public ICommand SelectedTypeCommand
        {
            get
            {
                return new RelayCommand<t_bi_typeDto>(action: ActionSelectedProductTypeCommand);
            }
        }

        /// <summary>
        /// Stores the clicked type and runs the same search, so ProductName still applies with the
        /// new type.
        /// </summary>
        private void ActionSelectedProductTypeCommand(t_bi_typeDto selectItem)
        {
            SelectProductType = selectItem;
            ActionSearchQueryCommand();
        }

        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(action: ActionOkCommand);
            }
        }

        /// <summary>
        /// Business objects are created with each view model and used by the constructors and
        /// commands.
        /// </summary>
        private ProductBusiness productBusiness = new ProductBusiness();
        private TechnicianBusiness technicianBusiness = new TechnicianBusiness();
        private HandBusiness handBusiness = new HandBusiness();
        private RoomBusines roomBusines = new RoomBusines();
        private ApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private ApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        private ParamBusiness paramBusiness = new ParamBusiness();
        private PrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// Confirms the order: checks the room, resolves the hand card, prints if enabled, then
        /// closes through the caller's action.
        /// </summary>
        private void ActionOkCommand()
        {
            // The room is required only while the referee layout is visible, so the picker
            // constructor skips this check.
            if (string.IsNullOrWhiteSpace(SelectRoomId) && SPTJRVisibility == Visibility.Visible)
            {
                CMessageBox.Show("请选择房间", 0);
                return;
            }
            // If no card was picked from the popup but text was typed, an exact match on snnum or
            // handcardno is taken; a miss leaves SelectHandCard null.
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))
            {
                SelectHandCard = handCardList.FirstOrDefault(i => i.snnum == text || i.handcardno == text);
            }

            if (PrintPT == "1")
            {
                // One ticket copy, marked as not a reprint.
                var ins = new PrnSendModelDto()
                {
                    PrnTicketNums = 1,
                    TicketRePrint = false
                };
                // Reads the public name property of the selected bed by reflection; with no bed
                // chosen, bedno is null.
                var bedno = (Selectbed)?.GetType().GetProperty("name").GetValue(Selectbed)?.ToString();
                // Only products with a positive quantity go on the ticket, together with the room
                // name, the bed, the card number and the remark.
                prnModelBusiness.PrintProductTickInfo(_room?.name,
                           bedno,
                           SelectHandCard?.handcardno,
                           Remark,
                           ProductList.Where(i => i.purchaseqty > 0).ToList(),
                CommBusiness.sysPrnParam, ins);
            }
            // Runs whether or not a ticket was printed; closing the window is left to the caller.
            _OkcloseAction.Invoke();
        }

        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand<TextBox>(action: ActionTextChangedCommand);
            }
        }

        public ICommand TextEnterCommand
        {
            get
            {
                return new RelayCommand<TextBox>(action: ActionTextEnterCommand);
            }
        }
        /// <summary>
        /// Last text typed in the hand-card box, used by ActionOkCommand when no card was picked.
        /// </summary>
        string text;
        /// <summary>
        /// Typing filters cards whose number contains the text, shortest number first; typing "12"
        /// lists "12" before "112" and "1203".
        /// </summary>
        private void ActionTextChangedCommand(TextBox textbox)
        {
            // Only a focusable text box updates the search; otherwise the stored text and the
            // popup are left as they are.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                // Blank text clears the chosen card and closes the popup, so ActionOkCommand finds
                // no card.
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length).ToObservableCollection();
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
        /// Enter looks up the text as an exact snnum instead of a partial card number, and opens
        /// the popup only if a card matches.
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

        public ICommand PrintClickCommand
        {
            get
            {
                return new RelayCommand(action: ActionPrintClickCommand);
            }
        }

        /// <summary>
        /// Saves the current PrintPT as the ProductPrintflag parameter of type MemoryParam for the
        /// current SID and SPID, which the ordering constructor reads back.
        /// </summary>
        private void ActionPrintClickCommand()
        {
            var param = new t_bi_parameter()
            {
                code = "ProductPrintflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.PrintPT
            };
            paramBusiness.UpdateParameter(param);
        }
    }
}
