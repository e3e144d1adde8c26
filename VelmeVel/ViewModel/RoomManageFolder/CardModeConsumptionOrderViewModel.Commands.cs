/*
 * Runs a product-ordering screen that sends the chosen goods to a room (option 1) or a handcard
 * (option 2), or passes them to a pay dialog for immediate payment. The constructor loads product
 * types, products, referees and the print flag. Depending on the option and whether a room was
 * passed in, it then loads the room list or the handcard list. Picking products fills
 * LDSelectedProductAndProjectList, and each quantity change ends in RefreshAmt, which recomputes
 * Amt from the rows. ActionOkCommand posts the order through SetProduct, then plays voices and
 * prints; ActionPayCommand turns the rows into RoomDetailsDto items for PayView.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.PayFolder;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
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

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class CardModeConsumptionOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Business helpers are created with each instance and shared by the command methods below;
        /// none of them is passed in from outside.
        /// </summary>
        ProductBusiness productBusiness = new ProductBusiness();
        HandBusiness handBusiness = new HandBusiness();
        TechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IApiLDServiceBusiness apiLDServiceBusiness = new ApiLDServiceBusiness();
        ParamBusiness paramBusiness = new ParamBusiness();
        PrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        ApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        ApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        RoomBusines roomBusines = new RoomBusines();
        private List<CacheInfo> cacheInfos = new List<CacheInfo>();

        /// <summary>
        /// 初始化会员卡下单结账
        /// </summary>
        /// <param name="option">1：房台下单2：手牌下单</param>
        /// <param name="roomDetailsDtos">本单商品列表</param>
        /// <param name="selectroom">选择的房台信息</param>
        /// <param name="selecthandcard">选择的手牌信息</param>
        public CardModeConsumptionOrderViewModel(int option, ObservableCollection<RoomDetailsDto> roomDetailsDtos = null, t_room_infoDto selectroom = null, t_handcard_infoDto selecthandcard = null)
        {
            // Kept for SetProduct, which uses it to decide whether a room id or a handcard is
            // required before posting.
            _option = option;
            WinTitle = "商品下单";
            ProductTypeList = productBusiness.GetProductTypeList()?.ToObservableCollection();
            // Only the name is set on this leading entry. ActionSelectedProdctTypeCommand passes
            // its typeid unchanged to the product search, like any other type.
            ProductTypeList.Insert(0, new t_bi_typeDto()
            {
                name = "全部",
            });
            // The first catalogue load uses an empty type id and an empty name. Page then shows
            // page 1 at the default size of 16 rows.
            SourceProductList = productBusiness.ProductSearchList("", "")?.ToObservableCollection();
            CurrentPage = 1;
            Page();
            // Feeds the referee picker. The chosen referee's userid, jobid, name and tlid go into
            // the posted order, the pay rows and the printed ticket.
            var technicianInfo = technicianBusiness.GetTJList();
            RefereesList = technicianInfo.ToObservableCollection();
            string consumptionEntryPrintflag = paramBusiness.GetParameter(Constants.ConsumptionEntryPrintflag);
            // A blank stored parameter falls back to "1", which Print treats as printing switched
            // on. ActionPrintClickCommand writes the value back.
            ConsumptionEntryPrintflag = string.IsNullOrWhiteSpace(consumptionEntryPrintflag) ? "1" : consumptionEntryPrintflag;
            // When a room is passed in, the room and handcard come from the caller and the room
            // picker is hidden. Neither the room list nor the handcard list is loaded, whatever
            // the option is.
            if (selectroom != null)
            {
                SelectRoom = selectroom;
                SelectRoomId = selectroom.roomid;
                SelectHandcard = selecthandcard;
                RoomListVisibility = Visibility.Collapsed;
                return;
            }

            // Option 1 without a passed room shows the room picker and loads every room.
            if (option == 1)
            {
                RoomListVisibility = Visibility.Visible;
                var roomList = roomBusines.GetRoomList("", "", "", "");
                // An empty room entry is placed at index 0, so the picker offers a blank first
                // choice ahead of the real rooms.
                roomList.Insert(0, new t_room_infoDto());
                RoomList = roomList?.ToObservableCollection();
                if (roomList != null && roomList.Count > 0)
                {
                    if (!string.IsNullOrWhiteSpace(selectroom?.roomid) && roomList.FirstOrDefault(r => r != null && !string.IsNullOrWhiteSpace(r.roomid) && r.roomid.Equals(selectroom.roomid)) != null)
                    {
                        SelectRoomId = selectroom.roomid;
                    }
                }
                return;
            }

            if (option == 2)
            {
                // All handcards are fetched in one call (page 1, size 9999) and cached in
                // handCardList. The handcard text commands filter this cache locally instead of
                // calling the service again.
                var res = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999, "");
                if (res.Success)
                {
                    // The mapping only happens on success. On failure handCardList stays
                    // unassigned.
                    var handcardlist = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(res.Data as List<GetHandCardListDto>);
                    handCardList = handcardlist;
                }
                SelectHandcard = selecthandcard;
                HandCardListVisibility = Visibility.Visible;
                var roomList = roomBusines.GetRoomList("", "", "", "");
                roomList.Insert(0, new t_room_infoDto());
                RoomList = roomList?.ToObservableCollection();
                // The room follows the handcard: it is the RoomList entry whose roomid equals the
                // handcard's roomid. It is null when no handcard was passed or no room matches.
                SelectRoom = SelectHandcard != null ? RoomList.FirstOrDefault(i => i.roomid == SelectHandcard.roomid) : null;
                // Assigning SelectRoomId also toggles PayVisibilitity through that property's
                // setter.
                SelectRoomId = SelectRoom?.roomid;
                return;
            }
        }

        /// <summary>
        /// 初始化手牌信息
        /// </summary>
        public void InitHandcard(string hancardcardid)
        {
            // The handcard record comes from the local business layer, while GetHandcardInfo loads
            // its bill from the LD service using the same id.
            SelectHandcard = handBusiness.GetLDHandCardCountById(hancardcardid);
            GetHandcardInfo(hancardcardid);
        }

        /// <summary>
        /// 初始化房间信息
        /// </summary>
        public void InitRoomInfo(string roomid)
        {
            // Loads the room's bill. On failure LDPayOrderList keeps whatever it held before.
            var ret = apiRoomBusiness.GetRoomBill(roomid);
            if (ret.Success)
            {
                var list = GetPayOrder(ret);
                LDPayOrderList = list;
            }
        }

        /// <summary>
        /// 获取手牌账单
        /// </summary>
        /// <param name="hancardcardid"></param>
        /// <returns></returns>
        private void GetHandcardInfo(string hancardcardid)
        {
            // Only the second argument is filled, with the handcard id; the first is passed empty.
            var ret = apiLDServiceBusiness.GetHandCardBillByNoOrSnnum("", hancardcardid);
            if (ret.Success)
            {
                var list = GetPayOrder(ret);
                LDPayOrderList = list;
            }
        }

        /// <summary>
        /// 转换下单结账单
        /// </summary>
        /// <param name="ret"></param>
        /// <returns></returns>
        private ObservableCollection<LDSelectedProductAndProjectDto> GetPayOrder(BusinessResult ret)
        {
            var list = new ObservableCollection<LDSelectedProductAndProjectDto>();
            // Room bills and handcard bills are both read as GetHandCardListDto. The bill's roomid
            // is stored in the roomid field as a side effect.
            var billInfo = ret.Data as GetHandCardListDto;
            roomid = billInfo.roomid;
            if (billInfo.projectlist != null)
            {
                // Projects become type 0 rows and products type 1 rows. OptionVisitity is visible
                // only for items whose setmealinflag is 0.
                var project = DtoMapper.Convert<List<RoomProjectDto>, List<SetProjectInfo>>(billInfo.projectlist);
                foreach (var item in project)
                {
                    list.Add(new LDSelectedProductAndProjectDto()
                    {
                        Project = item,
                        ProjectVisibilitity = Visibility.Visible,
                        Qty = item.qty,
                        type = 0,
                        currenttimemillis = item.currenttimemillis,
                        OptionVisitity = item.setmealinflag == 0 ? Visibility.Visible : Visibility.Collapsed
                    });
                }

            }
            if (billInfo.productlist != null)
            {
                var product = DtoMapper.Convert<List<RoomProductDto>, List<SetProductInfoDto>>(billInfo.productlist);
                foreach (var item in product)
                {
                    list.Add(new LDSelectedProductAndProjectDto()
                    {
                        Product = item,
                        ProductVisibilitity = Visibility.Visible,
                        Qty = item.qty,
                        type = 1,
                        currenttimemillis = item.currenttimemillis,
                        OptionVisitity = item.setmealinflag == 0 ? Visibility.Visible : Visibility.Collapsed
                    });
                }

            }

            // Sorts newest first by currenttimemillis, so projects and products end up
            // interleaved.
            list = list.ToObservableCollection().OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
            // For each row, PlaceAmt adds Product.price × Qty and Project.price × Project.qty. For
            // example, a product at 10 with Qty 3 contributes 30.
            PlaceAmt = list.Sum(i => i.Product.price * i.Qty + i.Project.price * i.Project.qty);
            return list;
        }

        /// <summary>
        /// 选中商品类型命令执行 
        /// </summary>
        /// <param name="selecttype"></param>
        private void ActionSelectedProdctTypeCommand(t_bi_typeDto selecttype)
        {
            // The search runs with isJoinShop false, so a single match after picking a type is
            // only listed and is not added to the order.
            SelectProductType = selecttype;
            ActionSearchProductCommandEx(false);
        }

        /// <summary>
        /// 商品查询命令执行
        /// </summary>
        public void ActionSearchProductCommand()
        {
            // Uses the default isJoinShop of true. A search that finds exactly one product adds it
            // straight to the order.
            ActionSearchProductCommandEx();
        }

        /// <summary>
        /// 商品查询命令执行扩展
        /// </summary>
        private void ActionSearchProductCommandEx(bool isJoinShop = true)
        {
            // isadd stays false for the whole search, including the nested call, and is set back
            // to true at the end.
            isadd = false;
            // With no type selected, the search uses an empty type id, the same as the unfiltered
            // load in the constructor.
            var typeid = SelectProductType != null ? SelectProductType.typeid : "";
            SourceProductList = productBusiness.ProductSearchList(typeid, ProductName)?.ToObservableCollection();

            // When a user search finds exactly one product, it is added and focus returns through
            // TextBoxFocus. The name is then cleared and the list reloads for the current type.
            // The nested call passes false, so it cannot loop back into this branch.
            if ((SourceProductList != null && SourceProductList.Count == 1) && isJoinShop)
            {
                ActionSelectProductCommand(SourceProductList?.FirstOrDefault());
                TextBoxFocus?.Invoke();
                ProductName = "";
                ActionSearchProductCommandEx(false);
            }
            else
            {
                // Every new result set starts again at page 1.
                CurrentPage = 1;
                Page();
            }
            isadd = true;
        }

        /// <summary>
        /// 选择商品时执行
        /// </summary>
        /// <param name="selectproduct"></param>
        private void ActionSelectProductCommand(t_bi_productDto selectproduct)
        {
            // Products with memoflag 1 open the taste dialog, and each confirmed choice becomes
            // its own row. Other products merge by productid.
            if (selectproduct.memoflag == 1)
            {
                //口味做法单独添加一行显示
                SelectMemo(selectproduct);
            }
            else
            {
                // If a row with the same productid already exists, it is bumped by one instead of
                // adding a duplicate row.
                var product = LDSelectedProductAndProjectList?.FirstOrDefault(i => i?.Product?.productid == selectproduct.productid);
                if (product == null)
                {
                    // A new row starts at quantity 1, full sellprice, discount 100 and no points,
                    // so amt equals sellprice.
                    var item = new SetProductInfoDto
                    {
                        amt = selectproduct.sellprice,
                        discount = 100,
                        paystatus = 0,
                        paytype = 0,
                        point = 0,
                        price = selectproduct.sellprice,
                        productid = selectproduct.productid,
                        productname = selectproduct.name,
                        qty = 1,
                        typeid = selectproduct.typeid,
                        typename = selectproduct.typename,
                        dscflag = selectproduct.dscflag,
                        presentflag = selectproduct.presentflag,
                        unit = selectproduct.unit,
                    };
                    LDSelectedProductAndProjectList.Add(new LDSelectedProductAndProjectDto()
                    {
                        ProductVisibilitity = Visibility.Visible,
                        type = 1,
                        Qty = 1,
                        Product = item
                    });
                }
                else
                {
                    // Both counts move together: Product.qty for the posted data and Qty for the
                    // grid. amt becomes qty × price, for example 3 × 12 = 36.
                    product.Product.qty += 1;
                    product.Qty += 1;
                    product.Product.amt = product.Product.qty * product.Product.price;

                }
            }
            // Recomputes Amt over all rows. Passing null means no single row's amt is rewritten
            // first.
            RefreshAmt(null);
        }

        private void SelectMemo(t_bi_productDto selectproduct)
        {
            // Opens a modal dialog owned by OwnerWindow. Any result other than true adds nothing.
            var memoView = new RoomProductTastePracticeView(selectproduct.productid);
            bool? b = memoView.ShowDialog(OwnerWindow);
            if (b != null && (bool)b == true)
            {
                RoomProductTastePracticeViewModel memoVM = memoView.DataContext as RoomProductTastePracticeViewModel;
                // Replaces any earlier MemoDataList on the product DTO with a single entry from
                // this run of the dialog.
                selectproduct.MemoDataList = new List<t_bi_memodataTotalDto>();
                selectproduct.MemoDataList.Add(new t_bi_memodataTotalDto()
                {
                    productid = selectproduct.productid,
                    Purchaseqty = memoVM.Purchaseqty,
                    Amt = memoVM.TotalAddPrice,
                    memodatalist = memoVM.SelectMemoList.ToList()
                });

                foreach (var item in selectproduct.MemoDataList)
                {
                    // The chosen taste names are joined with commas into memodata.
                    var list = item.memodatalist.Select(i => i.name);
                    string memodata = string.Join(",", list);

                    // amt is Purchaseqty × sellprice plus the surcharge total, and the surcharge
                    // is added once, not per unit. For example, 2 × 10 + 3 = 23, which is how
                    // RefreshAmt recomputes it later.
                    var product = new SetProductInfoDto
                    {
                        amt = (item.Purchaseqty * selectproduct.sellprice) + item.Amt,
                        discount = 100,
                        paystatus = 0,
                        paytype = 0,
                        point = 0,
                        price = selectproduct.sellprice,
                        productid = selectproduct.productid,
                        productname = selectproduct.name,
                        qty = item.Purchaseqty,
                        typeid = selectproduct.typeid,
                        typename = selectproduct.typename,
                        dscflag = selectproduct.dscflag,
                        presentflag = selectproduct.presentflag,
                        memoaddprice = item.Amt,
                        memodata = memodata,
                        memolist = item.memodatalist,
                        unit = selectproduct.unit
                    };
                    LDSelectedProductAndProjectList.Add(new LDSelectedProductAndProjectDto()
                    {
                        ProductVisibilitity = Visibility.Visible,
                        type = 1,
                        Qty = item.Purchaseqty,
                        Product = product
                    });
                }

            }
        }

        /// <summary>
        /// 刷新 总价
        /// </summary>
        private void RefreshAmt(LDSelectedProductAndProjectDto select)
        {
            // When a row is given, its Qty is copied into Product.qty and amt is recomputed as qty
            // × price plus the taste surcharge before the total is taken.
            if (select != null)
            {
                select.Product.qty = select.Qty;
                select.Product.amt = select.Product.qty * select.Product.price + select.Product.memoaddprice;
            }
            // Amt sums Product.amt and Project.amt over every row currently in the selection.
            Amt = LDSelectedProductAndProjectList.Sum(i => i.Product.amt) + LDSelectedProductAndProjectList.Sum(i => i.Project.amt);
        }

        /// <summary>
        /// 清空命令执行
        /// </summary>
        private void ActionClearCommand()
        {
            // After clearing, Amt becomes the sum over an empty list, which is 0.
            LDSelectedProductAndProjectList.Clear();
            RefreshAmt(null);
        }

        /// <summary>
        /// 单元格值改变时命令执行
        /// </summary>
        /// <param name="select"></param>
        private void ActionTextChangedCommand(LDSelectedProductAndProjectDto select)
        {
            // The grid edits Qty directly. This call pushes the new Qty into Product.qty and
            // recomputes amt.
            RefreshAmt(select);
        }

        /// <summary>
        /// 数量加一命令执行
        /// </summary>
        /// <param name="select"></param>
        private void ActionAddQtyCommand(LDSelectedProductAndProjectDto select)
        {
            // Project rows (type 0) cannot be increased here. Product rows go up by one, and
            // RefreshAmt then syncs Product.qty and amt.
            if (select.type == 0)
            {
                return;
            }
            if (select.type == 1)
            {
                select.Qty += 1;
            }
            RefreshAmt(select);
        }

        /// <summary>
        /// 数量减一命令执行
        /// </summary>
        /// <param name="select"></param>
        private void ActionSubtractQtyCommand(LDSelectedProductAndProjectDto select)
        {
            // A project row that has a billid also removes every row whose Project.mbillid equals
            // that billid, and then removes the row itself.
            if (select.type == 0 && !string.IsNullOrWhiteSpace(select.Project.billid))
            {

                var projectlist = LDSelectedProductAndProjectList.Where(i => i.Project.mbillid == select.Project.billid)?.ToList();
                if (projectlist != null && projectlist.Count > 0)
                {
                    foreach (var item in projectlist)
                    {
                        LDSelectedProductAndProjectList.Remove(item);
                    }
                }
                LDSelectedProductAndProjectList.Remove(select);
            }
            // Project rows and product rows at quantity 1 are removed; other product rows drop by
            // one. So this command never takes a product row's quantity below 1.
            if (select.type == 0 || (select.type == 1 && select.Qty == 1))
            {
                LDSelectedProductAndProjectList.Remove(select);
            }
            else if (select.type == 1)
            {
                select.Qty -= 1;
            }
            // Runs even after the row was removed. The total is taken only from rows still in the
            // list.
            RefreshAmt(select);
        }

        /// <summary>
        /// 确定按钮命令执行
        /// </summary>
        private void ActionOkCommand()
        {
            // The window closes only when SetProduct returns true. On any validation or service
            // failure it stays open with the selection intact.
            var b = SetProduct();
            if (b)
            {
                _OkcloseAction();
            }

        }

        /// <summary>
        /// Shows a prompt and returns false when nothing is selected. Both SetProduct and
        /// ActionPayCommand call it.
        /// </summary>
        public bool CheckProduct()
        {
            if (LDSelectedProductAndProjectList == null || LDSelectedProductAndProjectList.Count == 0)
            {
                CMessageBox.Show("请选择商品");
                return false;
            }
            return true;
        }

        private bool SetProduct()
        {
            if (!CheckProduct())
            {
                return false;
            }
            // Option 1 needs a non-blank room id and option 2 needs a handcard. The room prompt
            // text is localised through LangHelper.
            if (_option == 1 && string.IsNullOrWhiteSpace(SelectRoomId))
            {
                CMessageBox.Show("请选择" + LangHelper.GetXmlLocalizedString(Constants.Main_Name, "") + "下单");
                return false;
            }
            if (_option == 2 && SelectHandcard == null)
            {
                CMessageBox.Show("请选择手牌下单");
                return false;
            }

            var product = new SetProductListDto();
            // Handcard and referee fields use null propagation, so an order without a handcard or
            // referee posts nulls for them.
            product.handcardid = SelectHandcard?.handcardid;
            product.handcardno = SelectHandcard?.handcardno;
            product.refid = SelectReferees?.userid;
            product.refjobid = SelectReferees?.jobid;
            product.refname = SelectReferees?.name;
            product.reftlid = SelectReferees?.tlid;
            product.remark = Remark;
            product.roomid = SelectRoomId;
            product.roomname = SelectRoom?.name;
            // A fresh batch id is generated for each post, so each confirmation forms its own
            // batch.
            var batchid = CommBusiness.GetVarcharPrimaryID();
            product.batchid = batchid;
            // Only product rows (type 1) are posted; project rows in the selection are not sent.
            product.productlist = LDSelectedProductAndProjectList?.Where(i => i.type == 1).Select(i => i.Product).ToList();
            var ret = apiRoomBusiness.SetProductList(product);
            if (ret.Success)
            {
                // After a successful post, voices and printing run before the service message is
                // shown. Both read the current selection, so it must not be cleared ahead of them.
                PlayReminderVoice();

                Print();
                if (!string.IsNullOrWhiteSpace(ret.Message))
                {
                    CMessageBox.Show(ret.Message);
                }

                return true;
            }
            else
            {
                // The failure prompt is the fixed prefix followed by the service message.
                CMessageBox.Show("下单失败" + ret.Message);
                return false;
            }
        }
        /// <summary>
        /// 点击打印命令执行
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Saves the current print flag as a MemoryParam parameter for this SID and SPID. The
            // constructor reads the same code back the next time the screen opens.
            t_bi_parameter parameter = new t_bi_parameter()
            {
                code = Constants.ConsumptionEntryPrintflag,
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.ConsumptionEntryPrintflag
            };
            paramBusiness.UpdateParameter(parameter);
        }

        /// <summary>
        /// 切换到小键盘命
        /// 令执行
        /// </summary>
        private void ActionKeyboardCommand()
        {
            TouchKeyBoardHelper.OpenKeyBoardFun();
        }

        /// <summary>
        /// 取消按钮命令执行
        /// </summary>
        private void ActionCancelCommand()
        {
            _closeAction();
        }

        string text;
        /// <summary>
        /// 输入文本改变命令执行
        /// </summary>
        /// <param name="textbox"></param>
        private void ActionHanCardTextChangedCommand(TextBox textbox)
        {
            // Reacts only for a focusable text box, and keeps the current text in the text field.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                // Blank input closes the dropdown and clears SelectHandcard, whose setter then
                // makes PayVisibilitity visible.
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandcard = null;


                    return;
                }
                // Matches handcardno by substring over the cached list, shortest numbers first.
                // For example, typing 12 lists 12 before 120 and 312, and equal lengths keep cache
                // order.
                HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i=>i.handcardno.Length).ToObservableCollection();

                // The dropdown opens only when something matched.
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                    return;
                }
                IsOpen = false;
            }

        }

        /// <summary>
        /// 输入文本框输入字符命令执行
        /// </summary>
        /// <param name="textbox"></param>
        private void ActionTextEnterCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandcard = null;


                    return;
                }
                // Unlike the text-changed command, this one needs an exact snnum match; results
                // are again ordered by handcardno length.
                HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length).ToObservableCollection();
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                    return;
                }
                IsOpen = false;
            }
        }
        /// <summary>
        /// 点击即付命令执行
        /// </summary>
        private void ActionPayCommand()
        {
            if (!CheckProduct())
            {
                return;
            }
            // Logs the selection as JSON before the pay rows are built.
            Log4NetService.NotesToFile("卡片模式快速下单");
            Log4NetService.NotesToFile("商品信息" + JsonConvert.SerializeObject(LDSelectedProductAndProjectList));
            ObservableCollection<RoomDetailsDto> roomDetailsDtos = new ObservableCollection<RoomDetailsDto>();
            foreach (var p in LDSelectedProductAndProjectList)
            {
                // Each row becomes a RoomDetailsDto built from its Product, using price × qty for
                // both the original and the actual price. For example, 2 × 15 gives 30 for each.
                RoomDetailsDto description = new RoomDetailsDto()
                {
                    SellPrice = p.Product.price,
                    Price = p.Product.price,
                    OriginalPrice = p.Product.price * p.Product.qty,
                    ActualPrice = p.Product.price * p.Product.qty,
                    Count = p.Product.qty,
                    productId = p.Product.productid,
                    remark = Remark,
                    Name = p.Product.productname,
                    setmealbillid = p.Product.setmealbillid,
                    setmealinflag = p.Product.setmealinflag,
                    IsSelected = true,
                    type = 1,
                    counterid = string.IsNullOrWhiteSpace(CommBusiness.pscounterid) ? CommBusiness.counterid : CommBusiness.pscounterid,
                    memoaddprice = p.Product.memoaddprice
                };
                description.refid = SelectReferees?.userid;
                description.refjobid = SelectReferees?.jobid;
                description.refname = SelectReferees?.name;
                description.reftlid = SelectReferees?.tlid;
                // dscflag is copied only when the product has one; otherwise the RoomDetailsDto
                // keeps its own value.
                if (p.Product.dscflag.HasValue)
                {
                    description.dscflag = p.Product.dscflag.Value;
                }
                // Calculate runs after every field is set, including the referee fields and
                // dscflag.
                description.Calculate();
                roomDetailsDtos.Add(description);
            }
            // Nothing is posted through SetProductList on this path. PayView receives the rows,
            // and only a true dialog result prints and closes this window.
            Window view = new PayView(roomDetailsDtos);
            BaseHelper.WindowTopmoust(view);
            var isPayOk = view.ShowDialog();
            if (isPayOk == true)
            {
                Print();
                _OkcloseAction();
            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        private void Print()
        {
            // Prints only when the flag is exactly "1": one ticket, not marked as a reprint,
            // carrying the referee name, handcard number and current selection.
            if (ConsumptionEntryPrintflag == "1")
            {
                PrnSendModelDto prnSend = new PrnSendModelDto();
                prnSend.PrnTicketNums = 1;
                prnSend.TicketRePrint = false;
                prnModelBusiness.LDPrnTickInfoThread(SelectReferees?.name, SelectHandcard?.handcardno, LDSelectedProductAndProjectList, CommBusiness.sysPrnParam, prnSend);
            }
        }

        private void PlayReminderVoice()
        {
            // Voice reminders run only when the system parameter is exactly "1".
            var openordervoice = CommBusiness.systemParam.IsEnableOrderGoodsRemindVoice;
            if (!string.IsNullOrWhiteSpace(openordervoice) && openordervoice.Equals("1"))
            {
                int playCount;
                // A play count that cannot be parsed falls back to 1.
                playCount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playCount) ? playCount : 1;
                string roomname = string.Empty;
                string handcardno = string.Empty;
                // A room id takes precedence, and the room name is found by loading the room list
                // again. The handcard number is used only when no room id is set.
                if (!string.IsNullOrWhiteSpace(SelectRoomId))
                {
                    roomname = roomBusines.GetRoomList("", "", "", "")?.FirstOrDefault(i => i.roomid == SelectRoomId)?.name;
                }
                else if (SelectHandcard != null)
                {
                    handcardno = SelectHandcard.handcardno;
                }
                // Plays one reminder per row with a positive Qty, each naming that row's product.
                var prductAndProject = LDSelectedProductAndProjectList.Where(i => i.Qty > 0).ToList();
                foreach (var product in prductAndProject)
                {
                    PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.BillOfProducts, roomname, handcardno, "", product.Product.productname, playCount);
                }
            }
        }


        private void ActionEndPageCommand()
        {
            // With an empty product list PageCount is 0, so CurrentPage becomes 0. Page then gives
            // Skip a negative count, which LINQ treats as skipping nothing.
            CurrentPage = PageCount;
            Page();
        }

        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // A value of 0 rows per page means the default of 16, and the view restarts on page 1.
            PageSize = OnePageRows == 0 ? 16 : OnePageRows;
            CurrentPage = 1;
            Page();
        }

        private void ActionPageDownCommand()
        {
            // Stays on the last page when already there; Page still reruns.
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
            }
            Page();
        }

        private void ActionPageUpCommand()
        {
            // Stays on page 1 when already there; Page still reruns.
            if (CurrentPage > 1)
            {
                CurrentPage--;
            }
            Page();
        }

        private void ActionFirstPageCommand()
        {
            CurrentPage = 1;
            Page();
        }

        private void Page()
        {
            // PageCount is RowCount ÷ PageSize rounded up. For example, 35 products at 16 per page
            // give 3 pages, and page 3 skips 32 and shows the last 3.
            RowCount = SourceProductList.Count();
            PageCount = (int)Math.Ceiling((double)RowCount / PageSize);
            ProductList = SourceProductList?.Skip((CurrentPage - 1) * PageSize).Take(PageSize).ToObservableCollection();

        }
    }
}
