/*
 * Turns a cashier's selection of products, projects or services for a room into request DTOs,
 * sends them to the room API, and refreshes the room view model and hand cards from the returned
 * room state. AddProductV1 and AddProject post to the server and pass the response to
 * SetDataSource. They then send kitchen tickets through KitchenPrintTickInfo or
 * KitchenProjectPrintTickInfo, which route lines to kitchen printers by type id. AddProductV0 and
 * AddService make no room API request: they change the room's local lists and may persist a
 * hand-card status. Selected beds, referees and technicians arrive as untyped objects and are read
 * by reflection through property names.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using Models.DtoModels;
using Models.PrintModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace VelmeVel.ViewModelHelper
{
    /// <summary>
    /// All members are static. The business-service fields declared further down are created once
    /// when the type is initialized and are shared by every call.
    /// </summary>
    public static class RoomOperationHelper
    {
        /// <summary>
        /// 新修改的添加商品
        /// </summary>
        /// <param name="selectProducts"></param>
        /// <param name="room"></param>
        /// <param name="selectBed"></param>
        /// <param name="selectBedid"></param>
        /// <param name="selectReferees"></param>
        /// <param name="handcardinfo"></param>
        /// <param name="isgiving"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public static bool AddProductV1(
            IEnumerable<t_bi_productDto> selectProducts,
            t_room_infoDto room,
            object selectBed,
            string selectBedid,
            object selectReferees,
            t_handcard_infoDto handcardinfo,
            bool isgiving = false,
            string remark = "",
            ObservableCollection<t_handcard_infoDto> handCardList = null,
            bool IsCheckHandCard = false)
        {
            // An empty selection returns false before any request is built, so nothing is sent and
            // no ticket is printed.
            if (selectProducts == null || selectProducts.Count() == 0)
            {
                return false;
            }

            // The request carries the room, bed, referee and hand-card context once at the top
            // level; each product line is added to productlist below.
            SetProductListDto setProductModel = new SetProductListDto();
            setProductModel.roomid = room?.roomid;
            setProductModel.roomname = room?.name;
            // selectBed is untyped, so its bedid and name are read by reflection and any object
            // exposing those properties works. Once selectBed is non-null both properties must
            // exist, because GetProperty is not null-conditioned here.
            setProductModel.bedid = selectBed?.GetType().GetProperty("bedid").GetValue(selectBed).ToString();
            setProductModel.bedname = selectBed?.GetType().GetProperty("name").GetValue(selectBed).ToString();
            // The referee's userid, jobid and tlid are read the same way, but every step is
            // null-conditioned, so a missing property yields null instead of an exception.
            setProductModel.refid = selectReferees?.GetType()?.GetProperty("userid")?.GetValue(selectReferees)?.ToString();
            setProductModel.refname = selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString();
            setProductModel.refjobid = selectReferees?.GetType()?.GetProperty("jobid")?.GetValue(selectReferees)?.ToString();
            setProductModel.reftlid = selectReferees?.GetType()?.GetProperty("tlid")?.GetValue(selectReferees)?.ToString();
            setProductModel.handcardid = handcardinfo?.handcardid;
            setProductModel.handcardno = handcardinfo?.handcardno;
            setProductModel.remark = remark;
            // This replaces the refname set just above. With POSpcusercodeShow 0 it stays the
            // referee's name; with any other value it becomes the referee's code property.
            if (CommBusiness.POSpcusercodeShow == 0)
            {
                setProductModel.refname = selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString();
            }
            else
            {
                setProductModel.refname = selectReferees?.GetType()?.GetProperty("code")?.GetValue(selectReferees)?.ToString();
            }
            setProductModel.productlist = new List<SetProductInfoDto>();
            foreach (t_bi_productDto item in selectProducts)
            {
                // A product without memo data (flag 0, or a null or empty MemoDataList) becomes
                // one line. Otherwise each memo group becomes its own line with its own quantity.
                if (item.memoflag == 0 || item.MemoDataList == null || item.MemoDataList.Count == 0)
                {
                    // The line amount is quantity times sell price at discount 100. For example,
                    // purchaseqty 2 and sellprice 30 give amt 60.
                    setProductModel.productlist.Add(new SetProductInfoDto
                    {
                        amt = item.purchaseqty * item.sellprice,
                        discount = 100,
                        paystatus = 0,
                        paytype = 0,
                        point = 0,
                        price = item.sellprice,
                        productid = item.productid,
                        productname = item.name,
                        qty = item.purchaseqty,
                        typeid = item.typeid,
                        typename = item.typename,
                        dscflag = item.dscflag,
                        presentflag = item.presentflag,
                        unit = item.unit,
                        cookflag = item.cookflag,
                    });
                }
                else
                {
                    // Each memo group adds its extra charge Amt once to the line, not once per
                    // unit. For example, Purchaseqty 2, sellprice 30 and Amt 5 give amt 2*30+5 =
                    // 65, with memoaddprice 5.
                    foreach (t_bi_memodataTotalDto memodata in item.MemoDataList)
                    {
                        // The group's option names are joined with commas into the memodata text,
                        // so names A and B give "A,B". The raw list also travels in memolist.
                        IEnumerable<string> memodataname = memodata.memodatalist.Select(i => i.name);
                        string name = string.Join(",", memodataname);
                        setProductModel.productlist.Add(new SetProductInfoDto()
                        {
                            amt = memodata.Purchaseqty * item.sellprice + memodata.Amt,
                            discount = 100,
                            paystatus = 0,
                            paytype = 0,
                            point = 0,
                            price = item.sellprice,
                            productid = item.productid,
                            productname = item.name,
                            qty = memodata.Purchaseqty,
                            typeid = item.typeid,
                            typename = item.typename,
                            dscflag = item.dscflag,
                            presentflag = item.presentflag,
                            memoaddprice = memodata.Amt,
                            memodata = name,
                            memolist = memodata.memodatalist,
                            unit = item.unit,
                            cookflag = item.cookflag,
                        });
                    }
                }

            }

            // This is the server round trip. The kitchen tickets printed later are built from this
            // request model, not from the response.
            var result = apiRoomBusiness.SetProductList(setProductModel);
            if (result.Success)
            {
                // On success a non-empty message is still shown, and processing continues.
                if (!string.IsNullOrWhiteSpace(result.Message))
                {
                    CMessageBox.Show(result.Message);
                }

                // Only a success that carries Data returns true. A success with null Data skips
                // the view refresh and printing and returns false.
                if (result.Data != null)
                {
                    GetRoomListDto getRoomListDto = result.Data as GetRoomListDto;
                    if (room != null)
                    {
                        room.roomstatus = getRoomListDto.roomstatus;
                    }

                    // SetDataSource rebuilds room.SourceRoomDetailsList and the hand-card lists
                    // from the response. The counter defaults and the visible list below must
                    // therefore be applied after it, or it would overwrite them.
                    SetDataSource(room, selectBedid, result, handCardList, IsCheckHandCard);
                    List<t_bi_counterDto> counterList = productBusiness.GetCounterList();
                    //更改手牌状态
                    if (handcardinfo != null && handcardinfo.handcardstatus != 1 && CommBusiness.ProductPs == "1")
                    {
                        // The hand card is set to status 1 and persisted only when ProductPs is
                        // "1". A card already at 1 is not updated again.
                        handcardinfo.handcardstatus = 1;
                        handBusiness.UpdateHandCardStatus(handcardinfo);
                    }

                    //如果只有一个生效的吧台，就默认给第一个吧台
                    if (room != null && counterList != null && counterList.Count == 1 && CommBusiness.ProductPs == "1")
                    {
                        // With exactly one counter and ProductPs "1", every detail line in the
                        // room gets that counter, not only the lines just added.
                        foreach (var detail in room.SourceRoomDetailsList)
                        {
                            detail.counterid = counterList.FirstOrDefault().counterid;
                            detail.countername = counterList.FirstOrDefault().countername;
                        }
                    }
                    if (room != null)
                    {
                        // A bed id of "0" or blank means the whole room, so all lines show, newest
                        // currenttimemillis first. Any other id shows only that bed's lines.
                        if (selectBedid == "0" || string.IsNullOrWhiteSpace(selectBedid))
                        {
                            room.RoomDetailsList = room.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                        }
                        else
                        {
                            room.RoomDetailsList = room.SourceRoomDetailsList?.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                        }
                    }
                    // Kitchen tickets are sent only after a successful save with data, using the
                    // products as they were requested.
                    KitchenPrintTickInfo(setProductModel);
                    return true;
                }

                return false;
            }
            else
            {
                // On failure the server message is shown and nothing local changes.
                CMessageBox.Show(result.Message);
                return false;
            }
        }
        /// <summary>
        /// Prints a return ticket for one product detail line to the product kitchens. It routes
        /// like KitchenPrintTickInfo, but with isretrun set so each ticket title gets the (退)
        /// suffix.
        /// </summary>
        public static void KitchenRetrumPrintTickInfo(RoomDetailsDto selectRoomDetails)
        {
            // Only products found by id with cookflag 1 are kitchen-printed; anything else returns
            // silently.
            t_bi_productDto selectProduct = productBusiness.GetProductByProductId(selectRoomDetails.productId);
            if (selectProduct == null || selectProduct.cookflag != 1)
            {
                return;
            }

            SetProductListDto detailsDto = new SetProductListDto();
            detailsDto.roomname = selectRoomDetails.roomname;
            detailsDto.handcardno = selectRoomDetails.handcardno;
            detailsDto.bedname = selectRoomDetails.bedname;
            detailsDto.remark = selectRoomDetails.remark;

            detailsDto.isretrun = true;
            detailsDto.productlist = new List<SetProductInfoDto>();
            // The single line copies the detail's actual amount, quantity and memo text. The
            // detail's DiscountPrice is carried in the discount field.
            detailsDto.productlist.Add(new SetProductInfoDto
            {
                amt = selectRoomDetails.ActualPrice,
                discount = selectRoomDetails.DiscountPrice,
                dscflag = selectRoomDetails.dscflag,
                memoaddprice = selectRoomDetails.memoaddprice,
                memodata = selectRoomDetails.memodata,
                price = selectRoomDetails.SellPrice,
                productid = selectRoomDetails.productId,
                typeid = selectRoomDetails.producttypeid,
                qty = selectRoomDetails.Count,
                productname = selectRoomDetails.Name,
            });

            // Argument 0 selects the kitchen printer list used for products; project tickets use
            // 1.
            List<t_bi_print_infoDto> kitList = kitchenBusiness.GetKitchenListByProduct(0);
            if (kitList == null || kitList.Count == 0)
            {
                return;
            }

            foreach (var item in kitList)
            {
                // ProductTypeId is a comma list of type ids, and a line matches by exact string.
                // For example, "3,7" routes typeid "7", but "3, 7" yields " 7", which does not
                // match "7".
                var kit_type = item.ProductTypeId.Split(',');
                var queryList = detailsDto.productlist.Where(i => kit_type.Contains(i.typeid));
                // A kitchen with no matching lines prints nothing.
                if (queryList == null || queryList.Count() == 0)
                {
                    continue;
                }

                // The kitchen's PrintTimes becomes PrnTicketNums. TicketRePrint is false and
                // PrnDishTicketFlag is true for every kitchen ticket.
                PrnSendModelDto prnSendModel = new PrnSendModelDto
                {
                    PrnTicketNums = item.PrintTimes,
                    TicketRePrint = false,//补打
                    PrnDishTicketFlag = true,
                };

                // The system printer parameters are deep-copied so that the per-kitchen width,
                // port type, printer name, feed lines and font set next stay out of
                // CommBusiness.sysPrnParam. Dispatch tickets in AddProject use sysPrnParam
                // directly.
                PrinterParamDto printParam = CommBusiness.sysPrnParam.DeepClone();//深copy
                printParam.PrnWordWidth = item.PageCharNum.ToString();
                // PrinterPortType 0 selects the first port label; any other value selects the
                // second.
                printParam.PrnPortType = item.PrinterPortType == 0 ? "网口" : "驱动打印";
                printParam.PrnName = item.sPrinterName;
                printParam.FeedingEndLines = item.FreeCount.ToString();
                printParam.TicketDetailFontNo = item.TicketDetailFontNo;
                // The ticket title is the kitchen's Name, with (退) appended when isretrun is true.
                string productName = detailsDto.isretrun ? item.Name + "(退)" : item.Name;
                // PrintWay 1 puts all matching lines on one ticket. Any other value prints one
                // ticket per line, each wrapped in a one-item list, so three matching lines give
                // three tickets.
                if (item.PrintWay == 1)
                {
                    var listObject = printModelHelper.MakeCDDTickInfo(productName, detailsDto.roomname, detailsDto.bedname, detailsDto.handcardno
                        , detailsDto.remark, queryList.ToList(), printParam, prnSendModel);
                    prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                }
                else
                {
                    foreach (var QueryItem in queryList)
                    {
                        List<SetProductInfoDto> querOne = new List<SetProductInfoDto>();
                        querOne.Add(QueryItem);

                        var listObject = printModelHelper.MakeCDDTickInfo(productName, detailsDto.roomname, detailsDto.bedname, detailsDto.handcardno
                                    , detailsDto.remark, querOne, printParam, prnSendModel);
                        prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                    }
                }
            }
        }
        /// <summary>
        /// Routes the product lines of an order to kitchen printers. AddProductV1 passes its
        /// request model here after a successful save.
        /// </summary>
        public static void KitchenPrintTickInfo(SetProductListDto dto)
        {
            // Works on a deep copy, so dropping non-cook lines does not shrink the caller's
            // productlist.
            SetProductListDto detailsDto = dto.DeepClone();

            //把不是厨打的商品剔除
            var productlist = detailsDto.productlist;
            // Only lines with cookflag 1 are kept; if none remain, a log entry is written and
            // nothing prints. A null or empty list skips this filter altogether.
            if (productlist != null && productlist.Count > 0)
            {
                productlist = productlist.Where(p => p.cookflag == 1).ToList();
                if (productlist != null && productlist.Count > 0)
                {
                    detailsDto.productlist = productlist;
                }
                else
                {
                    Log4NetService.NotesToFile("没有可以参与厨打的商品");
                    return;
                }
            }

            // The kitchens configured for products (argument 0) are loaded after filtering, so
            // nothing is fetched when no cook line exists.
            List<t_bi_print_infoDto> kitList = kitchenBusiness.GetKitchenListByProduct(0);
            if (kitList == null || kitList.Count == 0)
            {
                return;
            }

            foreach (var item in kitList)
            {
                // Matching is the same as for return tickets: each line's typeid is compared as an
                // exact string against the kitchen's comma-separated ProductTypeId.
                var kit_type = item.ProductTypeId.Split(',');
                var queryList = detailsDto.productlist.Where(i => kit_type.Contains(i.typeid));
                if (queryList == null || queryList.Count() == 0)
                {
                    continue;
                }

                PrnSendModelDto prnSendModel = new PrnSendModelDto
                {
                    PrnTicketNums = item.PrintTimes,
                    TicketRePrint = false,//补打
                    PrnDishTicketFlag = true,
                };

                // A fresh deep copy for each kitchen keeps one kitchen's printer overrides from
                // reaching the next.
                PrinterParamDto printParam = CommBusiness.sysPrnParam.DeepClone();//深copy
                printParam.PrnWordWidth = item.PageCharNum.ToString();
                printParam.PrnPortType = item.PrinterPortType == 0 ? "网口" : "驱动打印";
                printParam.PrnName = item.sPrinterName;
                printParam.FeedingEndLines = item.FreeCount.ToString();
                printParam.TicketDetailFontNo = item.TicketDetailFontNo;
                // (退) is added only when the dto's isretrun is true; the clone keeps the caller's
                // value.
                string productName = detailsDto.isretrun ? item.Name + "(退)" : item.Name;

                // PrintWay 1 gives one combined ticket per kitchen; any other value gives one
                // ticket per matching line.
                if (item.PrintWay == 1)
                {
                    var listObject = printModelHelper.MakeCDDTickInfo(productName, detailsDto.roomname, detailsDto.bedname, detailsDto.handcardno
                        , detailsDto.remark, queryList.ToList(), printParam, prnSendModel);
                    prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                }
                else
                {
                    foreach (var QueryItem in queryList)
                    {
                        List<SetProductInfoDto> querOne = new List<SetProductInfoDto>();
                        querOne.Add(QueryItem);

                        var listObject = printModelHelper.MakeCDDTickInfo(productName, detailsDto.roomname, detailsDto.bedname, detailsDto.handcardno
                                    , detailsDto.remark, querOne, printParam, prnSendModel);
                        prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                    }
                }
            }
        }
        #region 项目打印
        /// <summary>
        /// Routes project lines to the kitchens configured for projects (argument 1), matching each
        /// top-level projecttypeid against the kitchen's comma-separated ProjectTypeId. Children
        /// inside setmealprojectlist are not examined here, so a set meal routes by its header's
        /// type.
        /// </summary>
        public static void KitchenProjectPrintTickInfo(SetProjectListDto setProjectListDto)
        {
            List<t_bi_print_infoDto> kitList = kitchenBusiness.GetKitchenListByProduct(1);
            if (kitList == null || kitList.Count == 0)
            {
                return;
            }

            foreach (var item in kitList)
            {
                var kit_type = item.ProjectTypeId.Split(',');
                // projectlist must be non-null here; AddProject and PrintProjectInfo both create
                // it before calling.
                var queryList = setProjectListDto.projectlist.Where(i => kit_type.Contains(i.projecttypeid));
                if (queryList == null || queryList.Count() == 0)
                {
                    continue;
                }

                PrnSendModelDto prnSendModel = new PrnSendModelDto
                {
                    PrnTicketNums = item.PrintTimes,
                    TicketRePrint = false,//补打
                    PrnDishTicketFlag = true,
                };

                PrinterParamDto printParam = CommBusiness.sysPrnParam.DeepClone();//深copy
                printParam.PrnWordWidth = item.PageCharNum.ToString();
                printParam.PrnPortType = item.PrinterPortType == 0 ? "网口" : "驱动打印";
                printParam.PrnName = item.sPrinterName;
                printParam.FeedingEndLines = item.FreeCount.ToString();
                printParam.TicketDetailFontNo = item.TicketDetailFontNo;
                // Return tickets from PrintProjectInfo get the (退) suffix when isretrun is true.
                string productName = setProjectListDto.isretrun ? item.Name + "(退)" : item.Name;
                if (item.PrintWay == 1)
                {
                    // Only the room name is passed as header context; the next three header
                    // arguments are empty strings.
                    var listObject = printModelHelper.ProjectMakeCDDTickInfo(productName, setProjectListDto.roomname, "", "", ""
                        , queryList.ToList(), printParam, prnSendModel);
                    prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                }
                else
                {
                    // In per-line mode each matching project gets its own ticket.
                    foreach (var QueryItem in queryList)
                    {
                        List<SetProjectInfo> querOne = new List<SetProjectInfo>();
                        querOne.Add(QueryItem);

                        var listObject = printModelHelper.ProjectMakeCDDTickInfo(productName, setProjectListDto.roomname, "", "", ""
                                    , querOne, printParam, prnSendModel);
                        prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, printParam, prnSendModel, item);
                    }
                }
            }
        }
        #endregion

        #region 商品
        /// <summary>
        /// Server API used to save products and projects and to open bills; AddProductV1,
        /// AddProject and AddAboutProject call it.
        /// </summary>
        private static ComBusinessLayer.IWebApiBusiness.IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        /// <summary>
        /// Supplies product lookups by id and the counter list used for single-counter defaults.
        /// </summary>
        private static IProductBusiness productBusiness = new ProductBusiness();
        /// <summary>
        /// Persists hand-card status changes made by the add methods.
        /// </summary>
        private static IHandBusiness handBusiness = new HandBusiness();
        /// <summary>
        /// Builds kitchen ticket content. AddProject creates its own local instance for dispatch
        /// tickets instead of using this one.
        /// </summary>
        private static ComBusinessLayer.ServiceHelper.PrintModelHelper printModelHelper = new PrintModelHelper();
        /// <summary>
        /// Every built ticket goes out through its PrnGeneralPurposeTickInfo.
        /// </summary>
        private static IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        /// <summary>
        /// Returns kitchen printer configurations: 0 on the product paths, 1 on the project path.
        /// </summary>
        private static IKitchenBusiness kitchenBusiness = new KitchenBusiness();
        /// <summary>
        /// Reads named parameters such as Dispatchflag and PGPrintCount.
        /// </summary>
        private static IParamBusiness paramBusiness = new ParamBusiness();
        /// <summary>
        /// Adds products to the room in memory only, with no room API call. Each selected product
        /// becomes a RoomDetailsDto appended to room.SourceRoomDetailsList, and the visible list is
        /// rebuilt.
        /// </summary>
        public static void AddProductV0(IEnumerable<t_bi_productDto> selectProducts,
            t_room_infoDto room,
            object selectBed,
            string selectBedid,
            object selectReferees,
            t_handcard_infoDto handcardinfo,
            bool isgiving = false,
            string remark = "")
        {
            // A null or empty selection leaves the room untouched.
            if (selectProducts == null || !selectProducts.Any())
            {
                return;
            }

            // The counter list is read once before the loop and applied to each new line.
            List<t_bi_counterDto> counterList = productBusiness.GetCounterList();
            foreach (var item in selectProducts)
            {
                // Each line starts with the current user as creator, the product's purchase
                // quantity and IsGiving false.
                RoomDetailsDto productModel = new RoomDetailsDto
                {
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    Count = item.purchaseqty,
                    Name = item.name,
                    OrderDateTime = CommBusiness.GetDateTimeNow(),
                    IsGiving = false,
                };

                productModel.bedid = selectBed?.GetType().GetProperty("bedid").GetValue(selectBed).ToString();
                productModel.bedname = selectBed?.GetType().GetProperty("name").GetValue(selectBed).ToString();
                // room is dereferenced without a null check, so callers must pass a room.
                productModel.roomid = room.roomid;
                productModel.roomname = room.name;
                // Original and actual price both start as quantity times sell price at Discount
                // 100; for example, 3 x 20 = 60.
                productModel.OriginalPrice = item.purchaseqty * item.sellprice;
                productModel.ActualPrice = item.purchaseqty * item.sellprice;
                productModel.IsSelected = true;
                productModel.SellPrice = item.sellprice;
                productModel.detailsType = 0;
                productModel.productId = item.productid;
                productModel.refid = selectReferees?.GetType()?.GetProperty("userid")?.GetValue(selectReferees)?.ToString();
                productModel.refname = selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString();
                productModel.Discount = 100;
                productModel.refjobid = selectReferees?.GetType()?.GetProperty("jobid")?.GetValue(selectReferees)?.ToString();
                productModel.reftlid = selectReferees?.GetType()?.GetProperty("tlid")?.GetValue(selectReferees)?.ToString();
                productModel.Price = item.sellprice;
                productModel.type = 1;
                // dscflag and presentflag are unwrapped with .Value, so the product must have both
                // set.
                productModel.dscflag = item.dscflag.Value;
                productModel.presentflag = item.presentflag.Value;
                productModel.handcardid = handcardinfo?.handcardid;
                productModel.handcardno = handcardinfo?.handcardno;
                productModel.remark = remark;
                // A gift line keeps Discount 100 and copies SellPrice into DiscountPrice.
                // OriginalPrice and ActualPrice keep their computed values.
                if (isgiving)
                {
                    productModel.IsGiving = true;
                    productModel.Discount = 100;
                    productModel.DiscountPrice = productModel.SellPrice;
                }

                // When exactly one counter exists and ProductPs is "1", that counter is assigned
                // to the new line.
                if (counterList != null && counterList.Count == 1 && CommBusiness.ProductPs == "1")
                {
                    productModel.counterid = counterList.FirstOrDefault().counterid;
                    productModel.countername = counterList.FirstOrDefault().countername;
                }
                // The source list is created on first use so the first product can be appended.
                if (room.SourceRoomDetailsList == null)
                {
                    room.SourceRoomDetailsList = new ObservableCollection<RoomDetailsDto>();
                    room.SourceRoomDetailsList.Add(productModel);
                }
                else
                {
                    room.SourceRoomDetailsList.Add(productModel);
                }

                //更改手牌状态
                if (handcardinfo != null && handcardinfo.handcardstatus != 1)
                {
                    // Unlike AddProductV1, the card is marked 1 here regardless of ProductPs.
                    // After the first product its status is already 1, so it is persisted at most
                    // once per call.
                    handcardinfo.handcardstatus = 1;
                    handBusiness.UpdateHandCardStatus(handcardinfo);
                }

                // The room's open time is stamped only if it has none, so later additions keep the
                // first time.
                if (room.OpenRoomDateTime == null)
                {
                    room.OpenRoomDateTime = DateTime.Now;
                }

                // The visible list is rebuilt after every product. With bed "0" or blank it shows
                // all lines; otherwise it shows only the chosen bed's lines, newest
                // currenttimemillis first.
                if (selectBedid == "0" || string.IsNullOrWhiteSpace(selectBedid))
                {
                    room.RoomDetailsList = room.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                }
                else
                {
                    room.RoomDetailsList = room.SourceRoomDetailsList?.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                }
            }
        }
        #endregion
        #region 项目

        /// <summary>
        /// Sends a set of selected projects for a room to the server as one batch and refreshes the
        /// room from the response. It then prints dispatch tickets when dispatching is enabled, and
        /// finally prints kitchen tickets for the batch.
        /// </summary>
        public static void AddProject(ObservableCollection<ProjectRelatedTechnicianDto> selectProjectList, t_room_infoDto room, string selectBedid, bool HandCardIsChecked = false, ObservableCollection<t_handcard_infoDto> handCardList = null, bool IsCheckHandCard = false)
        {
            SetProjectListDto setProjectListDto = new SetProjectListDto();
            setProjectListDto.roomid = room?.roomid;
            setProjectListDto.roomname = room?.name;
            setProjectListDto.projectlist = new List<SetProjectInfo>();
            List<t_technician_orderDto> OrderDtoList = new List<t_technician_orderDto>();
            foreach (var item in selectProjectList)
            {
                // Entries with an mbillid belong to a set meal and are skipped at top level. They
                // are collected below under the header whose billid equals their mbillid.
                if (string.IsNullOrWhiteSpace(item.mbillid))
                {
                    if (!string.IsNullOrWhiteSpace(item.billid))//如果是套餐项目
                    {
                        // Children are the entries whose mbillid equals this header's billid; for
                        // example, header billid "B1" collects every entry with mbillid "B1".
                        var mealprojectlist = selectProjectList.Where(i => i.mbillid == item.billid);
                        // The set meal's referee, hand card, remark, reftlid and project type come
                        // from the header item, as do bed, name, amount and quantity.
                        var tempitem = item;
                        // The header is sent with setmealflag 1, its billid as projectid, and its
                        // Amt as amount, price and rprice at discount 100.
                        var obj = new SetProjectInfo
                        {
                            setmealflag = 1,
                            amt = item.Amt,
                            projectname = item.ProjectName,
                            refid = tempitem.SelectTJTid,
                            bedid = item.Selectbedid,
                            handcardid = tempitem?.SelectHandCard?.handcardid,
                            handcardno = tempitem?.SelectHandCard?.handcardno,
                            remark = tempitem?.Remarks,
                            projectid = item.billid,
                            qty = item.qty,
                            discount = 100,
                            price = item.Amt,
                            rprice = item.Amt,
                            refname = tempitem?.SelectReferees?.GetType().GetProperty("name").GetValue(tempitem?.SelectReferees)?.ToString(),
                            refjobid = tempitem.refjobid,
                            reftlid = tempitem?.SelectReferees?.GetType().GetProperty("tlid").GetValue(tempitem?.SelectReferees)?.ToString(),
                            projecttypeid = tempitem.projecttypeid
                        };

                        // As for products, refname ends up as the referee's name when
                        // POSpcusercodeShow is 0 and as its code otherwise, replacing the
                        // initializer value.
                        if (CommBusiness.POSpcusercodeShow == 0)
                        {
                            obj.refname = tempitem?.SelectReferees?.GetType()?.GetProperty("name")?.GetValue(tempitem?.SelectReferees)?.ToString();
                        }
                        else
                        {
                            obj.refname = tempitem?.SelectReferees?.GetType()?.GetProperty("code")?.GetValue(tempitem?.SelectReferees)?.ToString();
                        }
                        obj.setmealprojectlist = new List<SetProjectInfo>();
                        foreach (var mitem in mealprojectlist)
                        {
                            // Each child is built like a standalone project and then overwritten
                            // with the header's referee, bed, hand card and remark, so the whole
                            // meal shares one context.
                            var mealproject = GetProjectInfo(mitem);
                            mealproject.refid = obj.refid;
                            mealproject.refname = obj.refname;
                            mealproject.refjobid = obj.refjobid;
                            mealproject.reftlid = obj.reftlid;
                            mealproject.bedid = obj.bedid;
                            mealproject.handcardid = obj.handcardid;
                            mealproject.remark = obj.remark;
                            mealproject.handcardno = obj.handcardno;
                            mealproject.projecttypeid = mealproject.projecttypeid;

                            obj.setmealprojectlist.Add(mealproject);
                        }
                        setProjectListDto.projectlist.Add(obj);
                    }
                    else
                    {
                        // A plain project needs a checked sex, a checked level and, unless
                        // CheckedSHX is true, a checked clock way; see GetProjectInfo.
                        var itemobj = GetProjectInfo(item);
                        setProjectListDto.projectlist.Add(itemobj);
                    }
                }
            }

            // A fresh batch id tags this request. After the save it picks this batch's projects
            // out of the room's full returned project list.
            string batchid = CommBusiness.GetVarcharPrimaryID();
            setProjectListDto.batchid = batchid;

            var setresult = apiRoomBusiness.SetProjectList(setProjectListDto);
            if (setresult.Success)
            {
                GetRoomListDto getroom = setresult.Data as GetRoomListDto;
                SetDataSource(room, selectBedid, setresult, handCardList, IsCheckHandCard);
                if (room != null)
                {
                    // The returned room status replaces the local one after SetDataSource has
                    // refreshed the room's lists.
                    room.roomstatus = getroom.roomstatus;
                    // Each refreshed detail line is converted to a technician order stamped with
                    // the current SID and SPID.
                    foreach (RoomDetailsDto item in room.SourceRoomDetailsList)
                    {
                        var obj = DtoMapper.Convert<RoomDetailsDto, t_technician_orderDto>(item);
                        obj.sid = CommBusiness.SID;
                        obj.spid = CommBusiness.SPID;
                        OrderDtoList.Add(obj);
                    }
                }
                #region 派工
                string dispatchflag = paramBusiness.GetParameter("Dispatchflag");
                string countstr = paramBusiness.GetParameter("PGPrintCount");
                int count = 1;
                // PGPrintCount sets how many times each dispatch ticket is sent: blank or "0"
                // means once, and "3" means three calls. A non-numeric value makes int.Parse
                // throw.
                if (string.IsNullOrWhiteSpace(countstr) || countstr == "0")
                {
                    count = 1;
                }
                else
                {
                    count = int.Parse(countstr);
                }
                // Dispatch tickets are printed only when Dispatchflag is exactly "1".
                if (dispatchflag == "1")
                {
                    // A local PrintModelHelper is used here in place of the shared field.
                    PrintModelHelper printModelHelper = new PrintModelHelper();
                    // getroom.projectlist holds every project in the room, so filtering on batchid
                    // limits dispatch tickets to the projects just added.
                    foreach (var item in getroom.projectlist.Where(i => i.batchid == batchid))
                    {
                        var printParam = new PrnSendModelDto
                        {
                            PrnTicketNums = 1,
                            TicketRePrint = false,//补打
                        };
                        // Dispatch tickets use the unmodified system printer parameters and pass
                        // no kitchen entry.
                        var listObject = printModelHelper.DispatchTickInfo(item, room?.name);
                        for (int i = 0; i < count; i++)
                        {
                            prnModelBusiness.PrnGeneralPurposeTickInfo(listObject, CommBusiness.sysPrnParam, printParam, null);
                        }
                        if (item.ctype == 1)//如果是点钟
                        {
                            // The server's technician name, code and id are copied onto the
                            // request entry that has the same projectid and already has a tid. The
                            // kitchen ticket printed next then shows the server-side technician,
                            // so this must stay before KitchenProjectPrintTickInfo.
                            var project = setProjectListDto.projectlist.FirstOrDefault(i => i.projectid == item.projectid && !string.IsNullOrWhiteSpace(i.tid));//在判断钟工编号是否为null
                            if (project != null)
                            {
                                project.tname = item.tname;
                                project.tcode = item.tcode;
                                project.tid = item.tid;
                            }
                        }
                    }
                } 
                #endregion
                // Kitchen project tickets are built from the request model, which now carries any
                // technician data copied above, and print whether or not dispatching is enabled.
                KitchenProjectPrintTickInfo(setProjectListDto);
                // Any success message is shown only after all printing has been sent.
                if (!string.IsNullOrWhiteSpace(setresult.Message))
                {
                    CMessageBox.Show(setresult.Message);
                }
            }
            else
            {
                CMessageBox.Show(setresult.Message);
            }
        }

        /// <summary>
        /// Converts one selected project row into a request entry. It expects a checked item in
        /// TechnicianSexList and TechnicianlevelList, and in ClockWays unless CheckedSHX is true,
        /// because the FirstOrDefault results are dereferenced directly.
        /// </summary>
        private static SetProjectInfo GetProjectInfo(ProjectRelatedTechnicianDto item)
        {
            // A sex value of -1 and a level tlid of "-1" are sent as empty strings in the entry
            // below.
            int sex = item.TechnicianSexList.FirstOrDefault(i => i.IsChecked).SextValue;
            string tlid = item.TechnicianlevelList.FirstOrDefault(i => i.IsChecked).tlid;
            // Amount, price and rprice are the project's Price, with discount 100, quantity 1 and
            // the duration taken from smin. ctype is 0 when CheckedSHX is true; otherwise it is
            // the checked clock way's enum value cast to int.
            var itemobj = new SetProjectInfo
            {
                amt = item.SelectProject.Price,
                ctype = item.CheckedSHX == true ? 0 : (int)item.ClockWays.FirstOrDefault(i => i.IsChecked).ClockWayEnum,
                clockup = 0,
                discount = 100,
                handcardno = item?.SelectHandCard?.handcardno,
                handcardid = item?.SelectHandCard?.handcardid,
                jobid = (item.SelectTechnician)?.GetType().GetProperty("jobid").GetValue(item.SelectTechnician).ToString(),
                min = item.SelectProject.smin,
                paystatus = 0,
                paytype = 0,
                point = 0,
                price = item.SelectProject.Price,
                projectid = item.SelectProject.projectid,
                projectname = item.SelectProject.name,
                qty = 1,
                refid = item.SelectTJTid,
                refname = item?.SelectReferees?.GetType().GetProperty("name").GetValue(item?.SelectReferees)?.ToString(),
                refjobid = item.refjobid,
                reftlid = item?.SelectReferees?.GetType().GetProperty("tlid").GetValue(item?.SelectReferees)?.ToString(),
                remark = item.Remarks,
                rprice = item.SelectProject.Price,
                tid = item.SelectTechnician?.userid,
                tname = (item.SelectTechnician)?.GetType().GetProperty("name").GetValue(item.SelectTechnician).ToString(),
                workoverflag = 0,
                tcode = (item.SelectTechnician)?.GetType().GetProperty("code").GetValue(item.SelectTechnician).ToString(),
                sex = sex == -1 ? "" : sex.ToString(),
                tlid = tlid == "-1" ? "" : tlid.ToString(),
                projecttypeid = item.projecttypeid

            };
            // refname follows the same POSpcusercodeShow rule as for products.
            if (CommBusiness.POSpcusercodeShow == 0)
            {
                itemobj.refname = item?.SelectReferees?.GetType()?.GetProperty("name")?.GetValue(item?.SelectReferees)?.ToString();
            }
            else
            {
                itemobj.refname = item?.SelectReferees?.GetType()?.GetProperty("code")?.GetValue(item?.SelectReferees)?.ToString();
            }
            // Bed id and name are set only when a bed is selected; otherwise they keep their
            // defaults.
            if (item.Selectbed != null)
            {
                itemobj.bedid = item?.Selectbed?.GetType().GetProperty("bedid").GetValue(item?.Selectbed)?.ToString();
                itemobj.bedname = item?.Selectbed?.GetType().GetProperty("name").GetValue(item?.Selectbed)?.ToString();
            }
            return itemobj;
        }
        /// <summary>
        /// 项目退单打印厨打小票
        /// </summary>
        /// <param name="roomDetail"></param>
        /// <param name="isretrun"></param>
        public static void PrintProjectInfo(RoomDetailsDto roomDetail, bool isretrun)
        {
            // Rebuilds a request entry from an existing detail line. There ctype is stored as
            // text, with blank meaning 0 and int.Parse turning, for example, "1" into 1.
            var itemobj = new SetProjectInfo
            {
                amt = roomDetail.ActualPrice,
                ctype = string.IsNullOrWhiteSpace(roomDetail.ctype) ? 0 : int.Parse(roomDetail.ctype),
                clockup = 0,
                discount = 100,
                handcardno = roomDetail?.handcardno,
                handcardid = roomDetail?.handcardid,
                min = roomDetail.Min,
                paystatus = 0,
                paytype = 0,
                point = 0,
                price = roomDetail.Price,
                projectid = roomDetail.projectId,
                projectname = roomDetail.Name,
                qty = roomDetail.Count,
                refid = roomDetail.refid,
                refname = roomDetail.refname,
                refjobid = roomDetail.refjobid,
                reftlid = roomDetail?.reftlid,
                remark = roomDetail.remark,
                rprice = roomDetail.Price,
                tid = roomDetail.tid,
                tname = roomDetail.Technician,
                workoverflag = 0,
                tcode = roomDetail.tcode,
                tlid = roomDetail.tlid,
                projecttypeid = roomDetail.projecttypeid,
                bedid = roomDetail.bedid,
                bedname = roomDetail.bedname,
            };
            // The single entry is wrapped in a list so the shared project routing can print it;
            // isretrun decides the return suffix on the title.
            SetProjectListDto setProjectListDto = new SetProjectListDto();
            setProjectListDto.projectlist = new List<SetProjectInfo>();
            setProjectListDto.isretrun = isretrun;
            setProjectListDto.projectlist.Add(itemobj);
            KitchenProjectPrintTickInfo(setProjectListDto);
        }
        #region 组合SetProjectListDto方法

        /// <summary>
        /// 把开房接口的值转换为
        /// </summary>
        public static void SetDataSource(t_room_infoDto room, string selectBedid, Models.ClientModels.BusinessResult setresult, ObservableCollection<t_handcard_infoDto> handCardList = null, bool IsCheckHandCard = false)
        {
            // Maps a room API response onto the live room and hand-card view models. Data must be
            // a GetRoomListDto; anything else leaves both unchanged.
            GetRoomListDto projectResult = setresult.Data as GetRoomListDto;
            if (projectResult == null)
            {
                return;
            }
            // When pricing entries exist, the response's SystemDateTime is replaced with the local
            // system time before mapping.
            if (room != null && projectResult.pricinglist != null && projectResult.pricinglist.Count > 0)//防止最后一个人有钟数走了但是下一个人又来到了房间
            {
                projectResult.SystemDateTime = CommBusiness.GetSystemDateTime();
            }
            // The response is mapped once to a room DTO, and selected fields are then copied onto
            // the existing room object, so anything bound to room keeps the same instance.
            var roomdto = DtoMapper.Convert<GetRoomListDto, t_room_infoDto>(projectResult);
            List<RoomDetailsDto> roomDetails = new List<RoomDetailsDto>();

            // Project lines come first and product lines are appended after them. The combined
            // list stays empty when the response has neither.
            if (projectResult.projectlist != null && projectResult.projectlist.Count > 0)
            {
                roomDetails = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(projectResult.projectlist);
            }
            if (projectResult.productlist != null && projectResult.productlist.Count > 0)
            {
                var productlist = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(projectResult.productlist);
                roomDetails.AddRange(productlist);
            }
            if (room != null)
            {
                room.SystemDateTime = roomdto.SystemDateTime;
                room.pricingflag = roomdto.pricingflag;
                room.pricinglist = roomdto.pricinglist;
                room.guestqty = roomdto.guestqty;
                room.PricingInfo = roomdto.PricingInfo;
                room.memo = roomdto.memo;

                if (room.PricingInfo != null)
                {
                    // modetype is also kept as text for the fixed-duration check below.
                    room.modetype = room.PricingInfo?.modetype.ToString();
                }
                // For modetype 4 with pricingflag 1, ChargingTime is mmin times 60 minus
                // pricingminss, and the countdown and pause controls are shown. For example, mmin
                // 90 and pricingminss 1200 give 5400 - 1200 = 4200.
                if (room.pricingflag == 1 && projectResult.PricingInfo != null && room.PricingInfo.modetype == 4)
                {
                    room.ChargingTime = (int)projectResult.PricingInfo.mmin * 60 - roomdto.pricingminss;
                    room.WxopenpricingVisibility = System.Windows.Visibility.Visible;
                    room.RealTimeCountDownVisibility = System.Windows.Visibility.Visible;
                    room.ChargePauseCommandVisibility = System.Windows.Visibility.Visible;
                }

                // Modetype 3 with pricingflag 0 shows the fixed-duration area. The else-if handles
                // the same mode when the response lacks PricingInfo but room.modetype still reads
                // "3" from before; any other case collapses the area.
                if (projectResult.PricingInfo != null && room.PricingInfo.modetype == 3 && room.pricingflag == 0)
                {
                    room.FixedDurationVisibility = System.Windows.Visibility.Visible;//在这个模式时，显示剩余时长
                }
                else if (room.modetype == "3" && room.pricingflag == 0)
                {
                    room.FixedDurationVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    room.FixedDurationVisibility = System.Windows.Visibility.Collapsed;
                }

                // Services are replaced only when the response has some, so an empty list keeps
                // the room's previous services.
                if (projectResult.servicelist != null && projectResult.servicelist.Count > 0)
                {
                    room.ServiceList = projectResult.servicelist.ToObservableCollection();
                }
                // The detail list is always replaced, even by an empty list.
                room.SourceRoomDetailsList = roomDetails.ToObservableCollection();
                if (selectBedid == "0" || string.IsNullOrWhiteSpace(selectBedid))
                {
                    room.RoomDetailsList = room.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                }
                else
                {
                    room.RoomDetailsList = room.SourceRoomDetailsList?.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                }
                // DisplayTName receives the full list, not the bed-filtered one.
                room.DisplayTName(room.SourceRoomDetailsList);


                List<t_bi_counterDto> counterList = productBusiness.GetCounterList();

                //如果只有一个生效的吧台，就默认给第一个吧台
                if (counterList != null && counterList.Count == 1 && CommBusiness.ProductPs == "1")
                {
                    foreach (var detail in room.SourceRoomDetailsList)
                    {
                        detail.counterid = counterList.FirstOrDefault().counterid;
                        detail.countername = counterList.FirstOrDefault().countername;
                    }
                }
            }
            // Hand cards are refreshed only when a non-empty list is passed and IsCheckHandCard is
            // true. Each card gets the details and services whose handcardid equals its own, with
            // details newest first.
            if (handCardList != null && handCardList.Count > 0)
            {
                if (IsCheckHandCard)
                {
                    foreach (var item in handCardList)
                    {

                        item.SourceRoomDetailsList = roomDetails.Where(i => i.handcardid == item.handcardid)?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                        // For each card, RoomDetailsList and SourceRoomDetailsList refer to the
                        // same collection.
                        item.RoomDetailsList = item.SourceRoomDetailsList;
                        item.SourceRoomServiceList = projectResult?.servicelist?.Where(i => i.handcardid == item.handcardid).ToList();
                        item.ServiceList = item.SourceRoomServiceList.ToObservableCollection();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 服务


        /// <summary>
        /// Turns each detail of an appointment into a separate room project save, using the
        /// appointment's referee and bill id. It returns false at the first failed save, and
        /// details already saved stay saved. It returns true once every detail has been handled.
        /// </summary>
        public static bool AddAboutProject(t_about_masterDto selectAboutMaster, ObservableCollection<t_about_detailDto> aboutdetailList, ObservableCollection<t_room_infoDto> roomList)
        {
            // Details are walked with an explicit enumerator, so the collection must not change
            // during the loop.
            var enumerator = aboutdetailList.GetEnumerator();

            while (enumerator.MoveNext())
            {
                t_about_detailDto detailDto = enumerator.Current;
                SetProjectListDto setModel = new SetProjectListDto();
                setModel.roomid = detailDto.roomid;
                setModel.roomname = detailDto.roomname;
                setModel.projectlist = new List<SetProjectInfo>();

                // Sex -1 and tlid "-1" become empty strings, as in GetProjectInfo.
                int sex = detailDto.sex;
                string tlid = detailDto.tlid;

                // min is stored as text and parsed with decimal.Parse, so it must be numeric;
                // aboutbillid links the entry to the appointment.
                var projectdto = new SetProjectInfo
                {
                    amt = detailDto.price,
                    ctype = detailDto.ctype,
                    clockup = 0,
                    discount = 100,
                    handcardno = detailDto?.SelectHandCard?.handcardno,
                    handcardid = detailDto?.SelectHandCard?.handcardid,
                    min = decimal.Parse(detailDto.min),
                    paystatus = 0,
                    paytype = 0,
                    point = 0,
                    price = detailDto.price,
                    projectid = detailDto.projectid,
                    projectname = detailDto.projectname,
                    qty = 1,
                    refid = selectAboutMaster.refid,
                    refname = selectAboutMaster?.refname,
                    refjobid = selectAboutMaster?.refjobid,
                    remark = detailDto.remark,
                    rprice = detailDto.price,
                    tid = detailDto.tid,
                    tname = detailDto.tname,
                    workoverflag = 0,
                    tcode = detailDto.tcode,
                    sex = sex == -1 ? "" : sex.ToString(),
                    tlid = tlid == "-1" ? "" : tlid?.ToString(),

                    aboutbillid = selectAboutMaster.billid,

                    bedid = detailDto?.Selectbed?.GetType().GetProperty("bedid").GetValue(detailDto?.Selectbed)?.ToString(),
                    bedname = detailDto?.Selectbed?.GetType().GetProperty("name").GetValue(detailDto?.Selectbed)?.ToString(),

                };

                //判断是否是记账餐厅,如果退房的时候选择了
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 1 && string.IsNullOrWhiteSpace(detailDto.tid) && string.IsNullOrWhiteSpace(detailDto.projectid))
                {
                    //开房
                    var setresult = apiRoomBusiness.OpenBill(1, detailDto.roomid);
                    // If the store's chescardflag is 1 and the detail has neither a tid nor a
                    // projectid, the room is opened with OpenBill instead of saving a project.
                    // Whether or not the open succeeds, this detail ends at the continue below,
                    // and a failed open shows no message.
                    if (setresult.Success)
                    {
                        IRoomBusines roomBusines = new RoomBusines();
                        var room = roomBusines.GetRoomInfoByRoomId(detailDto.roomid);
                        //执行开灯
                        var projectResult = setresult.Data as GetRoomListDto;
                        // With bAutoOpenLight "1" the light is switched on after every successful
                        // open; otherwise only when the returned PricingInfo has automaticflag 1.
                        if (CommBusiness.systemParam.bAutoOpenLight != "1")
                        {
                            if (projectResult == null || projectResult?.PricingInfo?.automaticflag != 1)
                            {
                                continue;
                            }
                        }

                        Log4NetService.NotesToFile($"房间：{room?.name},灯控编号：{room?.lampnum},开房执行开灯流程");
                        // The room is reloaded by id to get its lamp port and number, which are
                        // passed with the value 1 and the room id.
                        CommBusiness.OpenCloseLight(room?.lampport, room?.lampnum, 1, room?.roomid);
                    }
                    continue;
                }

                // Each detail is sent alone in its own SetProjectList call.
                setModel.projectlist.Add(projectdto);
                var result = apiRoomBusiness.SetProjectList(setModel);
                // A failed save stops the loop with a message. A success shows any message and
                // moves on to the next detail.
                if (!result.Success)
                {
                    CMessageBox.Show(result.Message);
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(result.Message))
                {
                    CMessageBox.Show(result.Message);
                }
            }

            return true;
        }
        #endregion

        #region 服务
        /// <summary>
        /// Adds services to the room in memory only. Each selected service becomes a
        /// t_sale_serviceDto in room.SourceRoomServiceList, stamped with the current user, store
        /// ids and time, and the visible service list is rebuilt; room must not be null.
        /// </summary>
        public static void AddService(IEnumerable<t_service_infoDto> selectService, t_room_infoDto room, object selectBed, string selectBedid, t_handcard_infoDto handcardinfo, string remark = "")
        {
            if (selectService == null || !selectService.Any())
            {
                return;
            }

            foreach (var item in selectService)
            {
                // The source list is created on first use so the first service can be appended.
                if (room.SourceRoomServiceList == null)
                {
                    room.SourceRoomServiceList = new List<t_sale_serviceDto>();
                }
                List<t_sale_serviceDto> serviceList = room.SourceRoomServiceList;
                serviceList.Add(new t_sale_serviceDto
                {
                    bedid = selectBed?.GetType().GetProperty("bedid").GetValue(selectBed).ToString(),
                    bedname = selectBed?.GetType().GetProperty("name").GetValue(selectBed).ToString(),
                    createid = item.createid,
                    createname = item.createname,
                    createtime = CommBusiness.GetDateTimeNow(),
                    qty = item.purchaseqty,
                    roomid = room.roomid,
                    serviceid = item.serviceid,
                    servicename = item.content,
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    IsSelected = true,
                    Cashname = CommBusiness.systemParam.SysUserModel.name,
                    handcardid = handcardinfo?.handcardid,
                    handcardno = handcardinfo?.handcardno,
                    remark = remark,
                });
                //更改手牌状态
                if (handcardinfo != null && handcardinfo.handcardstatus != 1)
                {
                    // The card is marked 1 and persisted on the first service only, since later
                    // iterations see status 1.
                    handcardinfo.handcardstatus = 1;
                    handBusiness.UpdateHandCardStatus(handcardinfo);
                }
                // ServiceList is rebuilt after each service, newest createtime first, and limited
                // to the chosen bed unless the bed id is "0" or blank.
                if (selectBedid == "0" || string.IsNullOrWhiteSpace(selectBedid))
                {
                    room.ServiceList = room.SourceRoomServiceList.OrderByDescending(i => i.createtime).ToObservableCollection();
                }
                else
                {
                    room.ServiceList = room.SourceRoomServiceList?.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.createtime).ToObservableCollection();
                }
            }
        }
        #endregion
    }
}
