/*
 * Adds products, projects, appointment projects and services to a room. Selections from the screen
 * are turned into request DTOs, and the product, project and appointment paths send them through
 * the room API business object. After a successful product or project request, SetDataSource
 * rebuilds the room's detail, service and hand-card collections from the returned GetRoomListDto
 * and filters them by the selected bed. The product path then prints kitchen tickets through
 * KitchenPrintTickInfo, and the project path can print dispatch tickets. Beds, referees and
 * technicians arrive as untyped objects and are read by reflection on property names such as
 * "bedid", "name", "userid" and "code". AddProductV0 and AddService change only the in-memory room
 * and send no room API request.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VelmeVel.ViewModelHelper
{
    public static class RoomOperationHelper
    {
        /// <summary>
        /// Business and print helpers are created once, when the class is first used, and every
        /// method here shares them.
        /// </summary>
        static IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        static IProductBusiness productBusiness = new ProductBusiness();
        static IHandBusiness handBusiness = new HandBusiness();
        static PrintModelHelper printModelHelper = new PrintModelHelper();
        static IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        static IKitchenBusiness kitchenBusiness = new KitchenBusiness();
        static IParamBusiness paramBusiness = new ParamBusiness();
        /// <summary>
        /// Sends all selected products in one SetProductList request. Returns true only when the
        /// request succeeds and returns data. It returns false for an empty selection, for a failed
        /// request (after showing the message) and for a success with null Data. On success the
        /// room's status, detail lists and hand-card lists are refreshed and kitchen tickets are
        /// printed.
        /// </summary>
        public static bool AddProductV1(IEnumerable<t_bi_productDto> selectProducts, t_room_infoDto room, object selectBed, string selectBedid, object selectReferees, t_handcard_infoDto handcardinfo, bool isgiving = false, string remark = "", ObservableCollection<t_handcard_infoDto> handCardList = null,bool IsCheckHandCard=false)
        {
            // Count() enumerates the sequence here, so a lazy query is run once for this check and
            // again in the loop below.
            if (selectProducts == null || selectProducts.Count() == 0)
            {
                return false;
            }

            // The bed lookups use GetProperty without null-conditionals, so a non-null selectBed
            // must expose "bedid" and "name" properties. The referee lookups use null-conditionals
            // throughout, so a referee missing a property yields null for that field.
            SetProductListDto setProductListDto = new SetProductListDto
            {
                roomid = room.roomid,
                roomname = room.name,
                bedid = selectBed?.GetType().GetProperty("bedid").GetValue(selectBed).ToString(),
                bedname = selectBed?.GetType().GetProperty("name").GetValue(selectBed).ToString(),
                handcardid = handcardinfo?.handcardid,
                handcardno = handcardinfo?.handcardno,
                refid = selectReferees?.GetType()?.GetProperty("userid")?.GetValue(selectReferees)?.ToString(),
                refname = selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString(),
                refjobid = selectReferees?.GetType()?.GetProperty("jobid")?.GetValue(selectReferees)?.ToString(),
                reftlid = selectReferees?.GetType()?.GetProperty("tlid")?.GetValue(selectReferees)?.ToString(),
                remark = remark
            };
            // The initializer's refname is replaced here. When POSpcusercodeShow is 0 the
            // referee's "name" is sent; any other value sends the referee's "code".
            if (CommBusiness.POSpcusercodeShow==0)
                setProductListDto.refname= selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString();
            else
                setProductListDto.refname = selectReferees?.GetType()?.GetProperty("code")?.GetValue(selectReferees)?.ToString();

            // A product makes one line when memoflag is 0 or it has no memo entries. Otherwise it
            // makes one line per memo entry, each with that entry's own quantity and surcharge.
            setProductListDto.productlist = new List<SetProductInfoDto>();
            foreach (var item in selectProducts)
            {
                if (item.memoflag == 0 || item.MemoDataList == null || item.MemoDataList.Count == 0)
                {
                    // amt is quantity times sell price, e.g. 3 × 25 = 75. discount is sent as 100,
                    // and the pay and point fields as 0.
                    setProductListDto.productlist.Add(new SetProductInfoDto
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
                        presentflag = item.presentflag
                    });

                }
                else
                {
                    foreach (var memo in item.MemoDataList)
                    {
                        // The memo option names are joined with commas into memodata, e.g. options
                        // "A" and "B" give "A,B".
                        var memodatalists = memo.memodatalist.Select(i => i.name);
                        var memodata = string.Join(",", memodatalists);
                        // The memo surcharge is added once per line, not per unit. For example, 2
                        // × 25 + 5 = 55. price stays at the plain sell price, and the surcharge is
                        // also kept in memoaddprice.
                        setProductListDto.productlist.Add(new SetProductInfoDto
                        {
                            amt = memo.Purchaseqty * item.sellprice+ memo.Amt,
                            discount = 100,
                            paystatus = 0,
                            paytype = 0,
                            point = 0,
                            price = item.sellprice,
                            productid = item.productid,
                            productname = item.name,
                            qty = memo.Purchaseqty,
                            typeid = item.typeid,
                            typename = item.typename,
                            dscflag = item.dscflag,
                            presentflag = item.presentflag,
                            memoaddprice= memo.Amt,
                            memodata=memodata,
                            memolist=memo.memodatalist
                        });

                    }

                }

            }
            BusinessResult setresult = apiRoomBusiness.SetProductList(setProductListDto);
            if (setresult.Success)
            {
                if (setresult.Data != null)
                {
                    // The response Data is read as a GetRoomListDto. Its roomstatus is copied onto
                    // the room before the detail lists are rebuilt.
                    GetRoomListDto roomInfo = setresult.Data as GetRoomListDto;
                    room.roomstatus = roomInfo.roomstatus;

                    // Replaces the room's detail lists with the server's view of the order, so the
                    // lines just sent now come from the response.
                    SetDataSource(room, selectBedid, setresult, handCardList, IsCheckHandCard);

                    List<t_bi_counterDto> list = productBusiness.GetCounterList();
                    if (handcardinfo != null)
                    {
                        // Hand card status is set to 1 and saved only when it is not already 1, so
                        // repeated adds do not save it again.
                        if (handcardinfo.handcardstatus != 1)
                        {
                            handcardinfo.handcardstatus = 1;
                            handBusiness.UpdateHandCardStatus(handcardinfo);
                        }
                    }
                    // With exactly one counter configured, every detail line is given that
                    // counter. This is the same assignment SetDataSource makes.
                    if (list != null && list.Count == 1)
                    {
                        foreach (var item in room.SourceRoomDetailsList)
                        {
                            item.counterid = list.FirstOrDefault().counterid;
                            item.countername = list.FirstOrDefault().countername;
                        }
                    }
                    // A selectBedid of "0" or blank shows lines for all beds. Any other value
                    // keeps only that bed's lines. Both are ordered newest first by
                    // currenttimemillis, which overwrites the view SetDataSource built.
                    if (selectBedid == "0" || String.IsNullOrWhiteSpace(selectBedid))
                    {
                        //全部
                        room.RoomDetailsList = room.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                    }
                    else
                    {
                        //某个床位
                        room.RoomDetailsList = room.SourceRoomDetailsList.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.currenttimemillis)?.ToObservableCollection();
                    }
                    // Kitchen tickets are built from the request DTO, not from the response, so
                    // they list exactly the lines submitted, memo lines included.
                    KitchenPrintTickInfo(setProductListDto);
                    return true;

                }
                else
                {
                    // A success without data returns false with no message, no list refresh and no
                    // printing.
                    return false;
                }

            }
            else
            {
                // On failure the server message is shown, and the room is left unchanged.
                CommControls.CMessageBox.CMessageBox.Show(setresult.Message);
                return false;
            }

        }

        /// <summary>
        /// 厨房打印
        /// </summary>
        /// <param name="setProductListDto"></param>
        public static void KitchenPrintTickInfo(SetProductListDto setProductListDto)
        {
            //右键加服扣或者加菜 
            List<t_bi_print_infoDto> kitchenPrint = kitchenBusiness.GetKitchenListByProduct();
            // When no kitchen print configuration exists, nothing is printed.
            if (kitchenPrint == null || kitchenPrint.Count == 0)
            {
                //没有打印 出品的资料
                return;
            }
            foreach (t_bi_print_infoDto item in kitchenPrint)
            {
                // ProductTypeId holds comma-separated type ids, and a line goes to this printer
                // when its typeid equals one of them exactly. For example, "3,7" matches "7" but
                // not "37", and a part with a space such as " 7" does not match "7".
                string[] selectprodcttypeid = item.ProductTypeId.Split(',');
                IEnumerable<SetProductInfoDto> selectprod = setProductListDto.productlist.Where(i => selectprodcttypeid.Contains(i.typeid));

                // Where never returns null. The lazy query is run by Count() here and again when
                // the tickets are built.
                if (selectprod != null && selectprod.Count() != 0)
                {
                    //可以打印
                    PrnSendModelDto PrnSendModel = new PrnSendModelDto();
                    PrnSendModel.PrnTicketNums = item.PrintTimes;
                    PrnSendModel.TicketRePrint = false;
                    // The per-printer width, port type, name and feed lines are written onto the
                    // DeepClone result, not onto CommBusiness.sysPrnParam itself.
                    Models.DtoModels.PrinterParamDto printParam = CommBusiness.sysPrnParam.DeepClone();
                    printParam.PrnWordWidth = item.PageCharNum.ToString();
                    // PrinterPortType 0 selects the first port-type text, and any other value
                    // selects the second.
                    printParam.PrnPortType = item.PrinterPortType == 0 ? "网口" : "驱动打印";
                    printParam.PrnName = item.sPrinterName;
                    printParam.FeedingEndLines = item.FreeCount.ToString();
                    var comPrnModelName = item.Name;
                    // PrintWay 1 prints one ticket with all matching lines, titled with item.Name.
                    // Any other value prints one ticket per line, titled with PrintTitle. So 3
                    // matching lines give 1 ticket or 3 tickets, each printed PrintTimes times.
                    if (item.PrintWay == 1)
                    {
                        List<PrnTicketInfo> ticketInfoList = printModelHelper.MakeCDDTickInfo(comPrnModelName, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark, selectprod.ToList(), printParam, PrnSendModel);
                        prnModelBusiness.PrnGeneralPurposeTickInfo(ticketInfoList, printParam, PrnSendModel, item);
                    }
                    else
                    {
                        foreach (var productitem in selectprod)
                        {
                            // A one-element list makes MakeCDDTickInfo build a ticket for this
                            // line alone. The same printParam and PrnSendModel are reused for
                            // every ticket of this printer.
                            var products = new List<SetProductInfoDto>
                            {
                            productitem
                            };
                            var comPrnModelName1 = item.PrintTitle;
                            List<PrnTicketInfo> ticketInfoList = printModelHelper.MakeCDDTickInfo(comPrnModelName1, setProductListDto.roomname, setProductListDto.bedname, setProductListDto.handcardno, setProductListDto.remark, products, printParam, PrnSendModel);
                            prnModelBusiness.PrnGeneralPurposeTickInfo(ticketInfoList, printParam, PrnSendModel, item);
                        }
                        

                    }

                }
            }

        }

        /// <summary>
        /// Builds RoomDetailsDto lines locally and appends them straight to
        /// room.SourceRoomDetailsList, with no server request. Unlike AddProductV1, it uses
        /// isgiving, and it returns nothing.
        /// </summary>
        public static void AddProductV0(IEnumerable<t_bi_productDto> selectProducts, t_room_infoDto room, object selectBed, string selectBedid, object selectReferees, t_handcard_infoDto handcardinfo, bool isgiving = false, string remark = "")
        {
            if (selectProducts == null || !selectProducts.Any())
            {
                return;
            }

            // The counter list is fetched once and applied to every product in the loop.
            List<t_bi_counterDto> list = productBusiness.GetCounterList();
            foreach (var item in selectProducts)
            {

                // OriginalPrice and ActualPrice both start at quantity times sell price, e.g. 2 ×
                // 30 = 60. dscflag and presentflag are read with .Value, so each product must have
                // them set.
                RoomDetailsDto roomDetail = new RoomDetailsDto
                {
                    bedid = selectBed?.GetType().GetProperty("bedid").GetValue(selectBed).ToString(),
                    bedname = selectBed?.GetType().GetProperty("name").GetValue(selectBed).ToString(),
                    roomid = room.roomid,
                    roomname = room.name,
                    createname = CommBusiness.systemParam.SysUserModel.name,
                    Count = item.purchaseqty,
                    Name = item.name,
                    OriginalPrice = item.purchaseqty * item.sellprice,
                    ActualPrice = item.purchaseqty * item.sellprice,
                    IsSelected = true,
                    SellPrice = item.sellprice,
                    detailsType = 0,
                    OrderDateTime = CommBusiness.GetDateTimeNow(),
                    productId = item.productid,
                    refid = selectReferees?.GetType()?.GetProperty("userid")?.GetValue(selectReferees)?.ToString(),
                    refname = selectReferees?.GetType()?.GetProperty("name")?.GetValue(selectReferees)?.ToString(),
                    Discount = 100,
                    refjobid = selectReferees?.GetType()?.GetProperty("jobid")?.GetValue(selectReferees)?.ToString(),
                    reftlid = selectReferees?.GetType()?.GetProperty("tlid")?.GetValue(selectReferees)?.ToString(),
                    Price = item.sellprice,
                    type = 1,
                    IsGiving = false,
                    dscflag = item.dscflag.Value,
                    presentflag = item.presentflag.Value,
                    handcardid = handcardinfo?.handcardid,
                    handcardno = handcardinfo?.handcardno,
                    remark = remark
                };
                // A gift line keeps discount 100 and gets DiscountPrice equal to SellPrice.
                if (isgiving)
                {
                    roomDetail.IsGiving = true;
                    roomDetail.Discount = 100;
                    roomDetail.DiscountPrice = roomDetail.SellPrice;
                }
                // A counter is assigned only when exactly one is configured.
                if (list != null && list.Count == 1)
                {
                    roomDetail.counterid = list.FirstOrDefault().counterid;
                    roomDetail.countername = list.FirstOrDefault().countername;
                }
                // The source list is created on the first add when it is missing. Both branches
                // then append the line.
                if (room.SourceRoomDetailsList == null)
                {
                    room.SourceRoomDetailsList = new ObservableCollection<RoomDetailsDto>();


                    room.SourceRoomDetailsList.Add(roomDetail);
                }
                else
                {
                    room.SourceRoomDetailsList.Add(roomDetail);
                }
                // Because the status becomes 1 on the first pass, the hand card is saved at most
                // once per call.
                if (handcardinfo != null)
                {
                    if (handcardinfo.handcardstatus != 1)
                    {
                        handcardinfo.handcardstatus = 1;
                        handBusiness.UpdateHandCardStatus(handcardinfo);
                    }
                }
                // The room's open time is set on the first add when unset, using DateTime.Now.
                // Lines take their OrderDateTime from CommBusiness.GetDateTimeNow.
                if (!room.OpenRoomDateTime.HasValue)
                {
                    room.OpenRoomDateTime = DateTime.Now;
                }
                // The visible list is rebuilt after each product. For a specific bed it is sorted
                // first, then filtered.
                if (selectBedid == "0" || String.IsNullOrWhiteSpace(selectBedid))
                {
                    //全部
                    room.RoomDetailsList = room.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                }
                else
                {
                    //某个床位
                    room.RoomDetailsList = room.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).Where(i => i.bedid == selectBedid).ToObservableCollection();
                }


            }

        }

        /// <summary>
        /// Sends the selected project rows in one SetProjectList request. A row with a blank
        /// mbillid and a non-blank billid becomes a package, and rows whose mbillid equals that
        /// billid become its children. A row with both blank becomes a single project. On success
        /// the room is rebuilt, and dispatch tickets may be printed.
        /// </summary>
        public static void AddProject(ObservableCollection<ProjectRelatedTechnicianDto> selectProjectList, t_room_infoDto room, string selectBedid,bool HandCardIsChecked=false, ObservableCollection<t_handcard_infoDto> handCardList = null,bool IsCheckHandCard=false)
        {
            SetProjectListDto setProjectListDto = new SetProjectListDto();
            setProjectListDto.roomid = room.roomid;
            setProjectListDto.roomname = room.name;
            setProjectListDto.projectlist = new List<SetProjectInfo>();
            List<t_technician_orderDto> roomDetailsSaveModels = new List<t_technician_orderDto>();


            foreach (var item in selectProjectList)
            {

                // Rows with a non-blank mbillid are children and are skipped here; they reach the
                // request only inside their package.
                if (String.IsNullOrWhiteSpace(item.mbillid))
                {
                    if (!String.IsNullOrWhiteSpace(item.billid))
                    {
                        //先寻找上级,分配套餐与拆分的关系
                        var parentList = selectProjectList.Where(i => i.mbillid == item.billid);

                        // The package's referee, hand card and remark come from the package entry
                        // itself; the package's bed comes from item.Selectbedid.
                        var parent = item;
                        // The package entry is flagged with setmealflag 1. It takes amt, price and
                        // rprice from item.Amt and qty from item.qty, with billid as projectid.
                        // The name and tlid lookups call GetValue without a null-conditional after
                        // GetProperty, so a non-null referee must expose both properties.
                        var mt = new SetProjectInfo
                        {
                            setmealflag = 1,
                            amt = item.Amt,
                            projectname = item.ProjectName,
                            refid = parent.SelectTJTid,
                            handcardid = parent?.SelectHandCard?.handcardid,
                            handcardno = parent?.SelectHandCard?.handcardno,
                            remark = parent?.Remarks,
                            bedid= item.Selectbedid,
                projectid = item.billid,
                            qty=(decimal)item.qty,
                            discount = 100,
                            price = item.Amt,
                            rprice = item.Amt,
                            refname = parent?.SelectReferees?.GetType().GetProperty("name").GetValue(parent?.SelectReferees)?.ToString(),
                            refjobid = parent.refjobid,
                              reftlid = parent?.SelectReferees?.GetType().GetProperty("tlid").GetValue(parent?.SelectReferees)?.ToString(),
                        };
                        // Same choice as for products: when POSpcusercodeShow is 0 the referee's
                        // "name" is sent, and any other value sends the referee's "code".
                        if (CommBusiness.POSpcusercodeShow == 0)
                            mt.refname = parent.SelectReferees == null ? null : parent.SelectReferees.GetType()?.GetProperty("name")?.GetValue(parent.SelectReferees)?.ToString();
                        else
                            mt.refname = parent.SelectReferees == null ? null : parent.SelectReferees.GetType()?.GetProperty("code")?.GetValue(parent.SelectReferees)?.ToString();

                        mt.setmealprojectlist = new List<SetProjectInfo>();
                        // Each child is built by GetProjectInfo. Its referee, bed id, hand card
                        // and remark are then replaced with the package's values, so a child with
                        // its own bed still goes under the package's Selectbedid. Its bedname is
                        // not replaced and stays as GetProjectInfo set it.
                        foreach (var child in parentList)
                        {
                            var current = GetProjectInfo(child);
                            current.refid = mt.refid;
                            current.refname = mt.refname;
                                       current.refjobid = mt.refjobid;

                            current.reftlid = mt.reftlid;
                            current.bedid = mt.bedid;
                            current.handcardid = mt.handcardid;
                            current.remark = mt.remark;
                            current.handcardno = mt.handcardno;
                            mt.setmealprojectlist.Add(current);

                        }

                        setProjectListDto.projectlist.Add(mt);
                    }
                    else
                    {
                        var selectProject = GetProjectInfo(item);
                        setProjectListDto.projectlist.Add(selectProject);
                    }
                }
            }


            // All packages and single projects go in one request. There is no early return for an
            // empty selection.
            BusinessResult setresult = apiRoomBusiness.SetProjectList(setProjectListDto);
            if (setresult.Success)
            {
                // On success, the response data is read as a GetRoomListDto for the status, the
                // rebuild and the dispatch lookup.
                GetRoomListDto roomInfo = setresult.Data as GetRoomListDto;
                room.roomstatus = roomInfo.roomstatus;

                SetDataSource(room,selectBedid, setresult,handCardList,IsCheckHandCard);
                // Every rebuilt detail line is mapped to a t_technician_orderDto and stamped with
                // the current SID and SPID.
                foreach (var item in room.SourceRoomDetailsList)
                {
                    var dto = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<RoomDetailsDto, t_technician_orderDto>(item);
                    dto.sid = CommBusiness.SID;
                    dto.spid = CommBusiness.SPID;
                    roomDetailsSaveModels.Add(dto);
                }

                // Dispatch tickets are printed only when the parameter "Dispatchflag" equals "1".
                if (paramBusiness.GetParameter("Dispatchflag") == "1")
                {

                    var projectlist = roomInfo.projectlist;
                    // When the response has no projectlist, tname stays empty for every ticket.
                    string tname = "";
                    //派钟打印
                    ComBusinessLayer.ServiceHelper.PrintModelHelper printModelHelper = new ComBusinessLayer.ServiceHelper.PrintModelHelper();
                    // One dispatch ticket is printed per selected row, package and child rows
                    // included. Each uses the global printer parameters and one copy. The
                    // technician name comes from the first returned project with the same
                    // projectid, so two rows for one project both show the first name found.
                    foreach (var item in selectProjectList)
                    {
                        if (projectlist!=null)
                        {
                            tname = projectlist.FirstOrDefault(c => c.projectid == item.ProjectId)?.tname;
                        }

                        PrnSendModelDto PrnSendModel = new PrnSendModelDto();
                        PrnSendModel.PrnTicketNums = 1;
                        PrnSendModel.TicketRePrint = false;

                        List<PrnTicketInfo> ticketInfoList = printModelHelper.DispatchTickInfo(item, room.name, tname);
                        prnModelBusiness.PrnGeneralPurposeTickInfo(ticketInfoList, CommBusiness.sysPrnParam, PrnSendModel);

                    }
                    
                }

            }
            else
            {
                // On failure the message is shown, and the room and its lists are not touched.
                CommControls.CMessageBox.CMessageBox.Show(setresult.Message);

            }

        }

        /// <summary>
        /// Converts one project row into a SetProjectInfo request line. The price and minutes come
        /// from SelectProject, and the technician fields are read by reflection. The sex and level
        /// come from the first checked entry in each list, and the clock way from the first checked
        /// way.
        /// </summary>
        private static SetProjectInfo GetProjectInfo(ProjectRelatedTechnicianDto item)
        {
            // A checked value of -1 is sent as an empty string for sex or level. Any other value
            // is sent as its text.
            var checkSex = item.TechnicianSexList.FirstOrDefault(i => i.IsChecked)?.SextValue;
            var lockID = item.TechnicianlevelList.FirstOrDefault(i => i.IsChecked)?.tlid;
            // ctype is the first checked clock way's enum as an int when CheckedSHX is false, and
            // 0 when it is true. When CheckedSHX is false, one clock way must be checked. qty is
            // fixed at 1 and min is smin cast to decimal.
            SetProjectInfo projectInfo = new SetProjectInfo
            {

                amt = item.SelectProject.Price,
                ctype = !item.CheckedSHX ? (int)item.ClockWays.FirstOrDefault(i => i.IsChecked).ClockWayEnum : 0,
                        clockup = 0,
                discount = 100,
                handcardno = item.SelectHandCard?.handcardno,
                handcardid = item.SelectHandCard?.handcardid,
                jobid = item.SelectTechnician == null ? null : item.SelectTechnician.GetType().GetProperty("jobid").GetValue(item.SelectTechnician).ToString(),
                min = (decimal)item.SelectProject.smin,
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
                tname = item.SelectTechnician == null ? null : item.SelectTechnician.GetType().GetProperty("name").GetValue(item.SelectTechnician).ToString(),
                workoverflag = 0,
                tcode = item.SelectTechnician == null ? null : item.SelectTechnician.GetType().GetProperty("code").GetValue(item.SelectTechnician).ToString(),
                sex = checkSex == -1 ? "" : checkSex.ToString(),
                tlid = lockID == "-1" ? "" : lockID.ToString(),
                               };
            // Same name-or-code switch for the referee as the package and product paths.
            if (CommBusiness.POSpcusercodeShow == 0)
                projectInfo.refname = item.SelectReferees == null ? null : item.SelectReferees.GetType()?.GetProperty("name")?.GetValue(item.SelectReferees)?.ToString();
            else
                projectInfo.refname = item.SelectReferees == null ? null : item.SelectReferees.GetType()?.GetProperty("code")?.GetValue(item.SelectReferees)?.ToString();
            // The bed fields are filled only when a bed is selected; otherwise bedid and bedname
            // stay null, and a package may later fill bedid.
            if (item.Selectbed != null)
            {
                projectInfo.bedid = item.Selectbed == null ? null : item.Selectbed.GetType().GetProperty("bedid").GetValue(item.Selectbed)?.ToString();
                projectInfo.bedname = item.Selectbed == null ? null : item.Selectbed.GetType().GetProperty("name").GetValue(item.Selectbed)?.ToString();
            }            
            return projectInfo;

        }

        /// <summary>
        /// Rebuilds the room from a successful room API result. It copies guest count and pricing,
        /// and merges the projects and products into SourceRoomDetailsList. It then refreshes the
        /// bed-filtered view, technician names and counters, and optionally splits lines and
        /// services per hand card.
        /// </summary>
        public static void SetDataSource(t_room_infoDto room ,string selectBedid,BusinessResult setresult, ObservableCollection<t_handcard_infoDto> handCardList=null, bool IsCheckHandCard = false)
        {
            GetRoomListDto roomInfo = setresult.Data as GetRoomListDto;
            // A mapped t_room_infoDto copy of the response supplies the guest count and pricing
            // fields.
            t_room_infoDto newRoom = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<GetRoomListDto, t_room_infoDto>(roomInfo);
            if (room != null)
            {
                room.guestqty = newRoom.guestqty;
            }
            
            // Pricing is replaced, and SystemDateTime refreshed, only when the server returns a
            // non-empty pricinglist. Otherwise the room keeps its current pricing.
            if (newRoom.pricinglist != null && newRoom.pricinglist.Count > 0)
            {
                room.SystemDateTime = CommBusiness.GetSystemDateTime();
                room.pricingflag = newRoom.pricingflag;
                room.pricinglist = newRoom.pricinglist;
            }

            // Project lines come first and product lines are appended. OrderByDescending is
            // stable, so lines with equal currenttimemillis keep projects ahead of products in the
            // sorted view.
            List<RoomDetailsDto> SourceRoomDetailsList = new List<RoomDetailsDto>();
            if (roomInfo.projectlist!=null)
            {
                SourceRoomDetailsList = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(roomInfo.projectlist);
            }
            if (roomInfo.productlist != null)
            {
                var productList = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(roomInfo.productlist);
                SourceRoomDetailsList.AddRange(productList);
            }
            // ServiceList is replaced only when the response has a servicelist.
            // SourceRoomServiceList is not changed here.
            if (roomInfo.servicelist != null)
            {
                room.ServiceList = roomInfo.servicelist.ToObservableCollection();
            }
            // The source list is replaced on every call, and it becomes empty when the response
            // has neither projects nor products.
            room.SourceRoomDetailsList = SourceRoomDetailsList.ToObservableCollection();
            // A bed id of "0" or blank shows all beds. Otherwise the list is sorted newest first
            // and then filtered to that bed.
            if (selectBedid == "0" || String.IsNullOrWhiteSpace(selectBedid))
            {
                //全部
                room.RoomDetailsList = room.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
            }
            else
            {
                //某个床位
                room.RoomDetailsList = room.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).Where(i => i.bedid == selectBedid).ToObservableCollection();
            }



            // DisplayTName receives the full unfiltered list.
            room.DisplayTName(room.SourceRoomDetailsList);
            List<t_bi_counterDto> list = productBusiness.GetCounterList();
            // With exactly one counter configured, every line gets that counter.
            if (list != null && list.Count == 1)
            {
                foreach (var item in room.SourceRoomDetailsList)
                {
                    item.counterid = list.FirstOrDefault().counterid;
                    item.countername = list.FirstOrDefault().countername;
                }
            }
            // Hand cards are refreshed only when a non-empty list is passed and IsCheckHandCard is
            // true.
            if (handCardList != null && handCardList.Count > 0)
            {
                //还原手牌数据

                if (IsCheckHandCard)
                {
                    foreach (var item in handCardList)
                    {
                        // Each card gets the lines whose handcardid matches its own.
                        // RoomDetailsList is the same collection instance as
                        // SourceRoomDetailsList.
                        item.SourceRoomDetailsList = SourceRoomDetailsList.Where(i => i.handcardid == item.handcardid).ToObservableCollection();
                        item.RoomDetailsList = item.SourceRoomDetailsList;
                        // Services are split the same way. A null servicelist is treated as empty,
                        // so each card's service lists are cleared.
                        item.SourceRoomServiceList = (roomInfo.servicelist ?? new List<t_sale_serviceDto>()).Where(i => i.handcardid == item.handcardid).ToList();
                        item.ServiceList = item.SourceRoomServiceList.ToObservableCollection();
                    }
                }

            }


        }

        /// <summary>
        /// Sends one SetProjectList request per appointment detail, each with a single project
        /// line. Returns false at the first failure after showing its message; requests already
        /// sent stay submitted. An empty list returns true, and the room collections are not
        /// rebuilt here.
        /// </summary>
        public static bool AddAboutProject(t_about_masterDto selectAboutMaster, ObservableCollection<t_about_detailDto> aboutdetailList, ObservableCollection<t_room_infoDto> roomList)
        {
            foreach (var item in aboutdetailList)
            {
                SetProjectListDto setProjectListDto = new SetProjectListDto();
                setProjectListDto.roomid = item.roomid;
                setProjectListDto.roomname = item.roomname;
                setProjectListDto.projectlist = new List<SetProjectInfo>();


                // Sex -1 and level "-1" are sent as empty strings.
                var checkSex = item.sex;
                var lockID = item.tlid;
                // min is a string parsed with decimal.Parse in the current culture, so non-numeric
                // text throws FormatException. The referee and aboutbillid come from the
                // appointment master, linking the line to its billid.
                SetProjectInfo projectInfo = new SetProjectInfo
                {

                    amt = item.price,
                    ctype = item.ctype,
                    clockup = 0,
                    discount = 100,
                    handcardno = item.SelectHandCard?.handcardno,
                    handcardid = item.SelectHandCard?.handcardid,
                    min = decimal.Parse(item.min),
                    paystatus = 0,
                    paytype = 0,
                    point = 0,
                    price = item.price,
                    projectid = item.projectid,
                    projectname = item.projectname,
                    qty = 1,
                    refid = selectAboutMaster.refid,
                    refname = selectAboutMaster?.refname,
                    refjobid = selectAboutMaster?.refjobid,
                    remark = item.remark,
                    rprice = item.price,
                    tid = item.tid,
                    tname = item.tname,
                    workoverflag = 0,
                    tcode = item.tcode,
                    sex = checkSex == -1 ? "" : checkSex.ToString(),
                    tlid = lockID == "-1" ? "" : lockID?.ToString(),
                    aboutbillid = selectAboutMaster.billid,
                    bedid = item.Selectbed == null ? null : item.Selectbed.GetType().GetProperty("bedid").GetValue(item.Selectbed)?.ToString(),
                    bedname = item.Selectbed == null ? null : item.Selectbed.GetType().GetProperty("name").GetValue(item.Selectbed)?.ToString(),
                };
                setProjectListDto.projectlist.Add(projectInfo);
                // A request is sent for every detail. If a later one fails, the earlier ones
                // remain submitted.
                BusinessResult setresult = apiRoomBusiness.SetProjectList(setProjectListDto);
                if (!setresult.Success)
                {
                    CommControls.CMessageBox.CMessageBox.Show(setresult.Message);
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// Appends the selected services to the room's local service list without a server request.
        /// Hand card status is still saved when needed. An empty or null selection returns
        /// immediately.
        /// </summary>
        public static void AddService(IEnumerable<t_service_infoDto> selectService, t_room_infoDto room, object selectBed, string selectBedid, t_handcard_infoDto handcardinfo, string remark = "")
        {
            if (selectService == null || !selectService.Any())
            {
                return;
            }



            foreach (var item in selectService)
            {
                // A source list is created only when none exists, starting from the services
                // currently shown. Otherwise SourceRoomServiceList is reused.
                if (room.SourceRoomServiceList == null)
                {
                    // ToList copies the shown services into a new list, so adds below go to
                    // SourceRoomServiceList. ServiceList is rebuilt from it afterwards.
                    room.SourceRoomServiceList = room.ServiceList?.ToList() ?? new List<t_sale_serviceDto>();

                }

                var roomDetails = room.SourceRoomServiceList;

                // createid and createname come from the selected service item, and Cashname from
                // the signed-in user. createtime comes from CommBusiness.GetDateTimeNow.
                t_sale_serviceDto tmp = new t_sale_serviceDto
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
                    remark = remark
                };
                roomDetails.Add(tmp);
                // The status becomes 1 on the first pass, so the hand card is saved at most once
                // per call.
                if (handcardinfo != null)
                {
                    if (handcardinfo.handcardstatus != 1)
                    {
                        handcardinfo.handcardstatus = 1;
                        handBusiness.UpdateHandCardStatus(handcardinfo);
                    }
                }
                // The shown list is rebuilt after each service, newest createtime first. A bed id
                // of "0" or blank shows all beds; any other value keeps only that bed's services.
                if (selectBedid == "0" || String.IsNullOrWhiteSpace(selectBedid))
                {
                    //全部
                    room.ServiceList = room.SourceRoomServiceList.OrderByDescending(i => i.createtime).ToObservableCollection();
                }
                else
                {
                    //某个床位
                    room.ServiceList = room.SourceRoomServiceList.Where(i => i.bedid == selectBedid).OrderByDescending(i => i.createtime).ToObservableCollection();
                }

            }

        }
    }
}
