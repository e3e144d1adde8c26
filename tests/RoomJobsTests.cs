using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;

namespace Tests;

/// <summary>
/// The room page online: the cloud API is the stand-in, the local DB a temp file, the culture zh-CN as on the shops' PCs.
/// </summary>
public abstract class RoomApiTests : ApiJobTests, IDisposable
{
    protected RoomApiTests(WebApiStubFixture stub) : base(stub)
    {
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); // the printers' GBK, built into .NET Framework
        Maps.Use(cfg =>
        {
            // The maps these jobs convert with, as VelmeVel's MapperProfile.InitMapperConfig makes them.
            cfg.CreateMap<t_room_infoDto, t_room_info>();
            cfg.CreateMap<t_room_timingreminder, t_room_timingreminderDto>();
            cfg.CreateMap<t_room_timingreminderDto, t_room_timingreminder>();
            cfg.CreateMap<t_handcard_info, t_handcard_infoDto>();
            cfg.CreateMap<t_handcard_infoDto, t_handcard_info>();
            cfg.CreateMap<t_bi_print_info, t_bi_print_infoDto>();
            cfg.CreateMap<t_bi_product, t_bi_productDto>();
            cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
            cfg.CreateMap<t_sale_masterDto, t_sale_master>();
            cfg.CreateMap<t_sale_paywayDto, t_sale_payway>();
            cfg.CreateMap<GetRoomListDto, t_room_infoDto>();
            cfg.CreateMap<t_bi_counter, t_bi_counterDto>();
            cfg.CreateMap<GetHandCardListDto, t_handcard_infoDto>()
                .ForMember(dest => dest.OpenRoomDateTime, opt => opt.MapFrom(src => src.opentime))
                .ForMember(dest => dest.typename, opt => opt.MapFrom(src => src.handcardtypename));
        });
    }

    public new void Dispose()
    {
        base.Dispose();
        Mapper.Reset();
        CommBusiness.iot_productkeyvalue = null;
        CommBusiness.G4DING = null;
        CommBusiness.ProductPs = "0";
        CommBusiness.CtrlLightList = new List<CtrlLightListDto>();
        CommBusiness.OverStockPerSale = "1";
    }

    protected int Sent(string path) => Requests(path).Count;

    /// <summary>A network kitchen printer on a local port: the text of each ticket it got, decoded as the printer does (GBK).</summary>
    protected sealed class KitchenPrinter : IDisposable
    {
        private readonly TcpListener listener = new(IPAddress.Loopback, 0);

        public KitchenPrinter() => listener.Start();

        public string Port => ((IPEndPoint)listener.LocalEndpoint).Port.ToString();

        public List<string> Tickets()
        {
            var tickets = new List<string>();
            while (listener.Pending())
            {
                using var client = listener.AcceptTcpClient();
                using var bytes = new MemoryStream();
                client.GetStream().CopyTo(bytes);
                tickets.Add(Encoding.GetEncoding(936).GetString(bytes.ToArray()));
            }
            return tickets;
        }

        public void Dispose() => listener.Stop();
    }
}

/// <summary>The room page, called as RoomListUserControlViewModel, its dialogs and RoomOperationHelper call it.</summary>
[Collection(LocalDb.Name)]
public class RoomJobsTests : RoomApiTests
{
    public RoomJobsTests(WebApiStubFixture stub) : base(stub) { }

    private readonly ApiRoomBusiness rooms = new();

    /// <summary>An open room as the server sends it back after an action on its bill.</summary>
    private static object Room(string roomid = "R1", int roomstatus = 4, string memo = null) => new
    {
        roomid, name = "101", roomstatus, opentime = "2025-03-01 10:00:00", qty = 2, memo, pricingflag = 0,
        projectlist = new[] { new { billid = "B1", projectid = "PJ1", projectname = "足浴", qty = 1, rprice = 98, amt = 98, discount = 100, status = 1, tid = "U7" } },
        productlist = new[] { new { onlyid = "O1", productid = "P1", productname = "炒饭", typeid = "T1", qty = 2, price = 15, amt = 30, discount = 100 } },
    };

    private static T Data<T>(BusinessResult result)
    {
        Assert.True(result.Success, result.Message);
        return (T)result.Data;
    }

    private void AddRoom(int roomstatus = 0) =>
        Insert(new t_room_info { sid = 1, spid = 1, roomid = "R1", name = "101", status = 1, roomstatus = roomstatus, bedqty = 4 });

    /// <summary>The kitchen printer of product types T1 and T3 (PrintWay 1: one ticket for all its lines).</summary>
    private static void AddKitchenPrinter(string port, string types = "T1,T3", int printWay = 1) =>
        Insert(new t_bi_print_info { SID = 1, Name = "热菜", IP = "127.0.0.1", Port = port, Status = 1, StopFlag = 0, CDPrintType = 0, PrinterPortType = 0, ProductTypeId = types, PrintWay = printWay, PrintTimes = 1, PageCharNum = 32 });

    // The board asks for every room sorted by isort ("0" floor and type go as empty) and reads the rooms with
    // their lines and the status totals; a picked room shows its order counts and its beds.
    [Fact]
    public void Board_ListsTheRoomsAndTotals_AndThePickedRoomsCountsAndBeds()
    {
        Ok("/salebill/getRoomList", new { list = new[] { Room() }, sumdata = new { kxtotal = 3, total = 5, wxtotal = 1 } });
        Ok("/salebill/getCount", new { xfcount = 2, fwcount = 1, yycount = 0 });
        Ok("/roominfo/getRoomBed", new[] { new { bedid = "BD1", name = "1号床", roomid = "R1", bedstatus = 1 } });

        var board = rooms.GetRoomList("", "0", "0", "", "1", 0);
        var counts = Data<RoomNavigationDto>(rooms.GetRoomNavigationCount("R1"));
        var beds = Data<List<t_room_bedDto>>(rooms.GetRoomBed("R1"));

        Assert.Equal("||||1|isort|asc", Fields(Form("/salebill/getRoomList"), "cond", "floorid", "roomtypeid", "roomstatus", "isorttype", "field", "type"));
        var room = Data<List<GetRoomListDto>>(board).Single();
        Assert.Equal(("R1", 4, "足浴", "炒饭"), (room.roomid, room.roomstatus, room.projectlist.Single().projectname, room.productlist.Single().productname));
        var sums = (RoomListSumdata)board.Data2;
        Assert.Equal((3, 5, 1), (sums.kxtotal, sums.total, sums.wxtotal));
        Assert.Equal((2, 1, "1号床"), (counts.xfcount, counts.fwcount, beds.Single().name));
        Assert.Equal("R1", (string)Form("/salebill/getCount")["roomid"]);
    }

    // Opening sends the guest count as qty (opentype 1 = room); the open time comes back apart and the room
    // is then stored open (status 4) and its keep-room reminder dropped.
    [Fact]
    public void OpenRoom_SendsTheGuests_StoresTheRoomOpen_AndDropsItsReminder()
    {
        AddRoom();
        Insert(new t_room_timingreminder { sid = 1, spid = 1, roomid = "R1", Duration = 60 });
        Ok("/salebill/openBill", Room());

        var result = rooms.OpenBill(1, "R1", 3m, "", "", "");
        var room = new RoomBusines().GetRoomInfoByRoomId("R1");
        room.OpenRoomDateTime = Convert.ToDateTime(result.Data2);
        room.roomstatus = 4;
        new RoomBusines().UpdateRoomStatus(room);
        new RoomBusines().DeleteRoomKeepTimeWarn("R1");

        Assert.Equal("R1", Data<GetRoomListDto>(result).roomid);
        Assert.Equal("1|R1|3|||", Fields(Form("/salebill/openBill"), "opentype", "roomid", "qty", "handcardid", "roomhandcardid", "handcardroomid"));
        Assert.Equal(new DateTime(2025, 3, 1, 10, 0, 0), room.OpenRoomDateTime);
        Assert.Single(new RoomBusines().GetRoomList("", "", "", "4"));
        Assert.Null(new RoomBusines().GetRoomKeepTimeWarn("R1"));
    }

    // An order goes as one JSON product list (amt = qty x price, discount 100); the room comes back with its
    // lines, and the kitchen lines of the printer's product types print at its network printer under its name.
    [Fact]
    public void Order_SendsTheProductList_AndPrintsTheKitchenTicket()
    {
        using var printer = new KitchenPrinter();
        AddKitchenPrinter(printer.Port);
        CommBusiness.sysPrnParam = new PrinterParamDto();
        Ok("/salebill/setProductList", new { roomid = "R1", roomstatus = 4, msg = "", productlist = new[] { new { onlyid = "O1", productid = "P1", qty = 2, amt = 30 } } });
        var order = new SetProductListDto
        {
            roomid = "R1", roomname = "101", remark = "少辣",
            productlist = new List<SetProductInfoDto>
            {
                new() { productid = "P1", productname = "炒饭", typeid = "T1", qty = 2, price = 15, amt = 30, discount = 100, cookflag = 1 },
                new() { productid = "P2", productname = "可乐", typeid = "T2", qty = 1, price = 5, amt = 5, discount = 100, cookflag = 1 },
            },
        };

        var result = rooms.SetProductList(order);
        RoomOperationHelper.KitchenPrintTickInfo(order);

        Assert.Equal(("R1", 4), (Data<GetRoomListDto>(result).roomid, Data<GetRoomListDto>(result).roomstatus));
        var form = Form("/salebill/setProductList");
        Assert.Equal("R1|101|少辣", Fields(form, "roomid", "roomname", "remark"));
        Assert.Equal(new[] { "P1 2 30", "P2 1 5" }, JArray.Parse((string)form["productlist"]).Select(p => $"{p["productid"]} {p["qty"]} {p["amt"]}"));
        string ticket = printer.Tickets().Single();
        Assert.Contains("热菜", ticket);
        Assert.Contains("炒饭", ticket);
        Assert.DoesNotContain("可乐", ticket);
    }

    // Kitchen lines go to each printer whose type list holds their type as a whole entry, on one ticket
    // (PrintWay 1) or one ticket a line; lines that are no kitchen items (cookflag 0) never print.
    [Theory]
    [InlineData("T1,T3", 1, new[] { "炒饭 面条" })]
    [InlineData("T1,T3", 2, new[] { "炒饭", "面条" })]
    [InlineData("T13", 1, new string[0])]
    public void KitchenTickets_ByThePrintersTypesAndPrintWay(string types, int printWay, string[] tickets)
    {
        using var printer = new KitchenPrinter();
        AddKitchenPrinter(printer.Port, types, printWay);
        CommBusiness.sysPrnParam = new PrinterParamDto();
        var names = new[] { "炒饭", "面条", "可乐", "小菜" };
        var order = new SetProductListDto
        {
            roomid = "R1", roomname = "101",
            productlist = new List<SetProductInfoDto>
            {
                new() { productname = "炒饭", typeid = "T1", qty = 1, cookflag = 1 },
                new() { productname = "面条", typeid = "T3", qty = 1, cookflag = 1 },
                new() { productname = "可乐", typeid = "T2", qty = 1, cookflag = 1 },
                new() { productname = "小菜", typeid = "T1", qty = 1, cookflag = 0 },
            },
        };

        RoomOperationHelper.KitchenPrintTickInfo(order);

        Assert.Equal(tickets, printer.Tickets().Select(t => string.Join(" ", names.Where(t.Contains))));
    }

    // A service call sends the picked services as one JSON list; the room's service list comes back.
    [Fact]
    public void CallService_SendsTheServices_AndGetsTheRoomsServiceList()
    {
        Ok("/salebill/setServiceList", new { servicelist = new[] { new { onlyid = "S1", serviceid = "SV1", servicename = "加水", qty = 2, roomid = "R1" } } });

        var result = rooms.SetServiceList(new SetServiceListDto
        {
            roomid = "R1", roomname = "101", bedid = "BD1", bedname = "1号床", remark = "快",
            servicelist = new List<ServiceInfoDto> { new() { serviceid = "SV1", servicename = "加水", qty = 2 } },
        });

        Assert.Equal(("S1", "加水", 2m), Data<List<t_sale_serviceDto>>(result).Select(s => (s.onlyid, s.servicename, s.qty)).Single());
        var form = Form("/salebill/setServiceList");
        Assert.Equal("R1|BD1|快", Fields(form, "roomid", "bedid", "remark"));
        Assert.Equal("SV1", (string)JArray.Parse((string)form["servicelist"]).Single()["serviceid"]);
    }

    // Dispatching sends the projects with their technicians as one JSON list under a batch id (a missing
    // server note gives no message); re-dispatching a line sends it again and takes the new bill id.
    [Fact]
    public void Dispatch_SendsTheProjectsWithTechnicians_AndRedispatchTakesTheNewBill()
    {
        Ok("/salebill/setProjectList", Room());
        Ok("/sale/noticeUserProject", new { billid = "B9" });

        var sent = rooms.SetProjectList(new SetProjectListDto
        {
            roomid = "R1", roomname = "101", batchid = "BAT1",
            projectlist = new List<SetProjectInfo> { new() { projectid = "PJ1", projectname = "足浴", tid = "U7", tcode = "007", ctype = 1, min = 60, qty = 1, price = 98, amt = 98 } },
        });
        var again = rooms.UpdateProjectStatus(new RoomDetailsDto { billid = "B1", roomid = "R1", projectId = "PJ1", Name = "足浴", tid = "U8", ctype = "1", Count = 1 });

        Assert.Equal("R1", Data<GetRoomListDto>(sent).roomid);
        Assert.Null(sent.Message);
        var form = Form("/salebill/setProjectList");
        Assert.Equal("R1|BAT1", Fields(form, "roomid", "batchid"));
        Assert.Equal("PJ1 U7 60", JArray.Parse((string)form["projectlist"]).Select(p => $"{p["projectid"]} {p["tid"]} {p["min"]}").Single());
        Assert.True(again.Success, again.Message);
        Assert.Equal("B9", again.Data?.ToString());
        Assert.Equal("B1|U8|PJ1|0|0", Fields(Form("/sale/noticeUserProject"), "aboutbillid", "tid", "projectid", "clockup", "workoverflag"));
    }

    // Clocking on and off sends the line's bill with status 1 / 2 and gets the room back; fixing the start
    // sends the new time as the shop's PC writes it.
    [Fact]
    public void ClockOnOff_SendsTheStatus_AndTheFixedStartTime()
    {
        Ok("/salebill/updateclockstatus", Room());
        Ok("/salebill/updateClockTime", Room());

        var on = rooms.UpdateClockStatus("B1", 1, 0);
        var start = rooms.UpdateClockTime("B1", new DateTime(2025, 3, 1, 10, 5, 0), 0);
        var off = rooms.UpdateClockStatus("B1", 2, 0);

        Assert.Equal("R1", Data<GetRoomListDto>(on).roomid);
        Assert.Equal("R1", Data<GetRoomListDto>(start).roomid);
        Assert.True(off.Success, off.Message);
        var sent = JArray.Parse(stub.Requests()).Where(r => (string)r["path"] == "/salebill/updateclockstatus").Select(r => Fields(r["form"], "billid", "status", "jobeditflag"));
        Assert.Equal(new[] { "B1|1|0", "B1|2|0" }, sent);
        Assert.Equal("B1|2025/3/1 10:05:00", Fields(Form("/salebill/updateClockTime"), "billid", "starttime"));
    }

    // Adding clock sends the line's bill, the project and the quantity; the room comes back.
    [Fact]
    public void AddClock_SendsTheLineProjectAndQuantity()
    {
        Ok("/salebill/addClock", Room());

        var result = rooms.AddClock("B1", "PJ1", 1.5m, 0);

        Assert.Equal("R1", Data<GetRoomListDto>(result).roomid);
        Assert.Equal("B1|PJ1|1.5|0", Fields(Form("/salebill/addClock"), "billid", "projectid", "qty", "jobeditflag"));
    }

    // Returning a clock sends the line, the reason and the room (or hand card); the room comes back.
    [Fact]
    public void ReturnClock_SendsTheLineAndTheReason()
    {
        Ok("/salebill/returnClock", Room());

        var result = rooms.ReturnClock("B1", "客人不满意", "R1", null, 0);

        Assert.Equal("R1", Data<GetRoomListDto>(result).roomid);
        Assert.Equal("B1|客人不满意|R1|", Fields(Form("/salebill/returnClock"), "billid", "remark", "roomid", "handcardid"));
    }

    // Amending a line: the new project goes with its minutes and referee, a new clock type by bill, a product's
    // referee by line id; each comes back from the server.
    [Fact]
    public void AmendLine_ProjectClockTypeAndReferee()
    {
        Ok("/sale/updateProject", Room());
        Ok("/salebill/updateCtype");
        Ok("/salebill/updateProductRef", Room());

        var project = rooms.UpdateProject(new RoomDetailsDto { billid = "B1", roomid = "R1", projectId = "PJ2", Name = "推拿", Min = 45, refid = "U3", refname = "王五" });
        var ctype = rooms.updateCtype("B1", "2");
        var referee = rooms.UpdateProductRef(new UpdateProductRefDto { roomid = "R1", onlyid = "O1", refid = "U3", refname = "王五", refjobid = "J1", reftlid = "L1" });

        Assert.Equal("R1", Data<GetRoomListDto>(project).roomid);
        Assert.Equal("B1|PJ2|推拿|45|U3", Fields(Form("/sale/updateProject"), "billid", "projectid", "projectname", "min", "refid"));
        Assert.True(ctype.Success, ctype.Message);
        Assert.Equal("B1|2", Fields(Form("/salebill/updateCtype"), "billid", "ctype"));
        Assert.Equal("R1", Data<GetRoomListDto>(referee).roomid);
        Assert.Equal("O1|U3|J1|L1", Fields(Form("/salebill/updateProductRef"), "onlyid", "refid", "refjobid", "reftlid"));
    }

    // A product discount of 8.5 goes as "85.0" with the new amount by line id, and the bill's projects and
    // products come back; giving a line away sends it by bill id.
    [Fact]
    public void DiscountAndGiveAway()
    {
        Ok("/salebill/updateProductOrProjectAmt", new { projectlist = new[] { new { billid = "B1" } }, productlist = new[] { new { onlyid = "O1", amt = 25.5 } } });
        Ok("/salebill/giveProductOrProject", Room());

        var discount = rooms.UpdateProductAmt("R1", "O1", (8.5m * 10).ToString(), "25.50", "", null);
        var given = rooms.GiveProductOrProject("R1", "O1", "B1", null, 0);

        Assert.Equal("B1", Data<List<RoomProjectDto>>(discount).Single().billid);
        Assert.Equal(25.5m, ((List<RoomProductDto>)discount.Data2).Single().amt);
        Assert.Equal("R1|O1|85.0|25.50|", Fields(Form("/salebill/updateProductOrProjectAmt"), "roomid", "onlyid", "discount", "amt", "billid"));
        Assert.Equal("R1", Data<GetRoomListDto>(given).roomid);
        Assert.Equal("O1|B1|0", Fields(Form("/salebill/giveProductOrProject"), "onlyid", "billid", "jobeditflag"));
    }

    // Returning a product sends the line, reason and quantity; a kitchen product (cookflag 1) then prints a
    // cancel ticket, titled "(退)", at the kitchen printer of its type.
    [Fact]
    public void ReturnProduct_SendsTheLine_AndPrintsTheKitchenCancelTicket()
    {
        using var printer = new KitchenPrinter();
        AddKitchenPrinter(printer.Port);
        Insert(new t_bi_product { spid = 1, productid = "P1", name = "炒饭", typeid = "T1", cookflag = 1, sellprice = 15 });
        CommBusiness.sysPrnParam = new PrinterParamDto();
        Ok("/salebill/delProduct", Room());
        var line = new RoomDetailsDto { roomid = "R1", roomname = "101", onlyid = "O1", productId = "P1", Name = "炒饭", producttypeid = "T1", Count = 1, SellPrice = 15, ActualPrice = 15 };

        var result = rooms.DelProduct("R1", "O1", "上错了", null, 1m.ToString());
        RoomOperationHelper.KitchenRetrumPrintTickInfo(line);

        Assert.Equal("R1", Data<GetRoomListDto>(result).roomid);
        Assert.Equal("R1|O1|上错了|1", Fields(Form("/salebill/delProduct"), "roomid", "onlyid", "remark", "qty"));
        string ticket = printer.Tickets().Single();
        Assert.Contains("热菜(退)", ticket);
        Assert.Contains("炒饭", ticket);
    }

    // Delivering products sends their line ids (and counters) as a JSON list; delivering or undoing services
    // sends the ids comma-joined, and the room's service list comes back.
    [Fact]
    public void Delivery_OfProductsAndServices_AndUndo()
    {
        Ok("/salebill/toProduct", Room());
        Ok("/salebill/toService", new { servicelist = new[] { new { onlyid = "S1", servicestatus = 1 } } });
        Ok("/salebill/delService", new { servicelist = new[] { new { onlyid = "S1", servicestatus = 0 } } });

        var products = rooms.ToProduct("R1", new List<object> { new { counterid = "C1", onlyid = "O1", countername = "吧台" } }, null);
        var delivered = rooms.ToService("R1", new List<string> { "S1", "S2" }, null);
        var undone = rooms.DelService("R1", new List<string> { "S1" }, null);

        Assert.Equal("R1", Data<GetRoomListDto>(products).roomid);
        Assert.Equal("C1 O1", JArray.Parse((string)Form("/salebill/toProduct")["onlyids"]).Select(o => $"{o["counterid"]} {o["onlyid"]}").Single());
        Assert.Equal(1, Data<List<t_sale_serviceDto>>(delivered).Single().servicestatus);
        Assert.Equal("S1,S2", (string)Form("/salebill/toService")["onlyid"]);
        Assert.Equal(0, Data<List<t_sale_serviceDto>>(undone).Single().servicestatus);
        Assert.Equal("S1", (string)Form("/salebill/delService")["onlyid"]);
    }

    // Under the "block" oversell rule the delivery dialog checks each ticked line against its counter's stock:
    // beer ordered twice (1, then 5) with 3 in stock is refused for the second line.
    [Fact]
    public void DeliveryDialog_BlocksALineAboveTheStock()
    {
        Ok("/stockproduct/getProductCounterTotal", new[] { new { counterid = "C1", countername = "吧台", productid = "P1", sumqty = 3 } });
        CommBusiness.OverStockPerSale = "3";
        bool closed = false;
        var lines = new List<RoomDetailsDto> { new() { onlyid = "O1", productId = "P1", Name = "啤酒", Count = 1 }, new() { onlyid = "O2", productId = "P1", Name = "啤酒", Count = 5 } };
        var dialog = new RoomDeliveryProductViewModel(lines, "101", null, null) { _OkcloseAction = () => closed = true };

        dialog.Load();
        dialog.OkCommand.Execute(null);

        Assert.False(closed);
        Assert.True(Said("商品【啤酒】库存不足"));
    }

    // Changing room moves the bill from the old room to the new one; a hand card is bound to a room by id and
    // name, and unbound with both empty.
    [Fact]
    public void ChangeRoom_AndBindOrUnbindTheHandCard()
    {
        Ok("/salebill/updateProjectRoom");
        Ok("/salebill/updateHandCardUpdateRoom");
        var cards = new ApiHandCardBusiness();

        Assert.True(rooms.UpdateProjectRoomOrHandcardOrBed("R1", "R2", "102").Success);
        Assert.True(cards.UpdateHandCardUpdateRoom("H1", "R2", "102").Success);
        Assert.True(cards.UpdateHandCardUpdateRoom("H1", "", "").Success);

        Assert.Equal("R1|R2|102", Fields(Form("/salebill/updateProjectRoom"), "oldroomid", "roomid", "roomname"));
        var binds = JArray.Parse(stub.Requests()).Where(r => (string)r["path"] == "/salebill/updateHandCardUpdateRoom").Select(r => Fields(r["form"], "handcardid", "roomid", "roomname"));
        Assert.Equal(new[] { "H1|R2|102", "H1||" }, binds);
    }

    // A transfer sends the picked lines (bill and line ids as JSON) to the new room; when the old room is to
    // be given back, its bill is then closed (opentype 1 = room).
    [Fact]
    public void Transfer_MovesThePickedLines_AndClosesTheOldRoom()
    {
        Ok("/salebill/updateProjectAndProductRoom");
        Ok("/salebill/clockBill");
        var picked = new[] { new RoomDetailsDto { billid = "B1", onlyid = "O1", IsSelected = true }, new RoomDetailsDto { billid = "B2", onlyid = "O2" } };
        string details = JsonConvert.SerializeObject(picked.Where(i => i.IsSelected).Select(j => new { j.billid, j.onlyid }));

        Assert.True(rooms.RoomTransfer("R1", "R2", "101", details).Success);
        Assert.True(rooms.ClockBill(1, "R1", "").Success);

        var form = Form("/salebill/updateProjectAndProductRoom");
        Assert.Equal("R1|R2|101", Fields(form, "oldroomid", "roomid", "roomname"));
        Assert.Equal("[{\"billid\":\"B1\",\"onlyid\":\"O1\"}]", (string)form["updatelist"]);
        Assert.Equal("1|R1|", Fields(Form("/salebill/clockBill"), "opentype", "roomid", "handcardid"));
    }

    // A bed transfer reads both rooms' beds and moves the old bed to the new one in one call; a bed is set in
    // use/free by id, and a line is put on a bed, the room coming back.
    [Fact]
    public void Beds_TransferStatusAndLineBed()
    {
        Ok("/salebill/getRoomBedAmt", new[] { new { bedid = "BD1", name = "1号床", amt = 50 } });
        Ok("/salebill/updateRoomBed");
        Ok("/roominfo/updateBedStatus");
        Ok("/salebill/updateBed", Room());

        var beds = Data<System.Collections.ObjectModel.ObservableCollection<t_room_bedDto>>(rooms.GetRoomBedInfo("R1"));
        Assert.True(rooms.UpdateRoomBedInfo("R1", beds.Single().bedid, "R2", "BD5").Success);
        Assert.True(rooms.UpdateBedStatus("BD5", "2").Success);
        var line = new ApiHandCardBusiness().UpdateBed("R1", "O1", "B1", "BD5", "5号床");

        Assert.Equal(50m, beds.Single().amt);
        Assert.Equal("R1|BD1|R2|BD5", Fields(Form("/salebill/updateRoomBed"), "oldroomid", "oldbedid", "roomid", "bedid"));
        Assert.Equal("BD5|2", Fields(Form("/roominfo/updateBedStatus"), "bedid", "bedstatus"));
        Assert.Equal("R1", Data<GetRoomListDto>(line).roomid);
        Assert.Equal("O1|B1|BD5|5号床", Fields(Form("/salebill/updateBed"), "onlyid", "billid", "bedid", "bedname"));
    }

    // Merging rooms sends the group (id and name of each room) under the room the dialog was opened for.
    [Fact]
    public void MergeRooms_SendsTheGroup()
    {
        Ok("/salebill/nitedroom");

        var result = rooms.NitedRoom("R1", new List<object> { new { roomid = "R1", name = "101" }, new { roomid = "R2", name = "102" } });

        Assert.True(result.Success, result.Message);
        var form = Form("/salebill/nitedroom");
        Assert.Equal("R1", (string)form["roomid"]);
        Assert.Equal(new[] { "R1", "R2" }, JArray.Parse((string)form["roomlist"]).Select(r => (string)r["roomid"]));
    }

    // A housekeeping status goes to the server first; once accepted the room is stored with it.
    [Fact]
    public void Housekeeping_SendsTheStatus_ThenStoresIt()
    {
        AddRoom();
        Ok("/salebill/updateRooomStatus");
        var room = new RoomBusines().GetRoomInfoByRoomId("R1");

        Assert.True(rooms.UpdateRooomStatus("R1", 2).Success);
        room.roomstatus = 2;
        new RoomBusines().UpdateRoomStatus(room);

        Assert.Equal("R1|2", Fields(Form("/salebill/updateRooomStatus"), "roomid", "roomstatus"));
        Assert.Equal(2, new RoomBusines().GetRoomInfoByRoomId("R1").roomstatus);
    }

    // Lights go through the cloud (the room and 1 = on / 0 = off) when the store has an IoT light key from
    // its login parameters or G4DING 1/2; otherwise they are only queued for the local light controller.
    [Theory]
    [InlineData("pk-1", null, 1, true)]
    [InlineData(null, "2", 0, true)]
    [InlineData(null, "0", 1, false)]
    public void Lights_CloudWhenSetUp_ElseQueuedLocally(string iotKey, string g4ding, int status, bool cloud)
    {
        CommBusiness.iot_productkeyvalue = iotKey; // as LoginViewModel keeps the login parameter
        CommBusiness.G4DING = g4ding;
        CommBusiness.systemParam.LightBaud = "0";
        CommBusiness.CtrlLightList = new List<CtrlLightListDto>();
        Ok("/roominfo/deng");

        CommBusiness.OpenCloseLight("1", "5", status, "R1");

        Assert.Equal(cloud ? 1 : 0, Sent("/roominfo/deng"));
        if (cloud)
            Assert.Equal($"R1|{status}", Fields(Form("/roominfo/deng"), "roomid", "openflag"));
        Assert.Equal(cloud ? 0 : 1, CommBusiness.CtrlLightList.Count(l => l.roomid == "R1" && l.lampnum == 5 && l.lightstatus == status));
    }

    // Timed billing starts, reads the running fee (hours, minutes, amount) and ends on the server, each
    // giving the room back; ending drops the room's keep-room reminder.
    [Fact]
    public void TimedBilling_StartReadEnd()
    {
        Insert(new t_room_timingreminder { sid = 1, spid = 1, roomid = "R1", Duration = 60 });
        Ok("/roompricingmode/startPricing", new { roomid = "R1", pricingflag = 1 });
        Ok("/roompricingmode/getPricing", new { hour = 1, mm = 25, roomfeeamt = 88 });
        Ok("/roompricingmode/endPricing", new { roomid = "R1", pricingflag = 0 });

        var started = Data<GetRoomListDto>(rooms.StartPricing("R1"));
        var fee = Data<GetPricingDto>(rooms.GetPricing("R1"));
        var ended = Data<GetRoomListDto>(rooms.EndPricing("R1"));

        Assert.Equal((1, 0), (started.pricingflag, ended.pricingflag));
        Assert.Equal((1m, 25m, 88m), (fee.hour, fee.mm, fee.roomfeeamt));
        Assert.True(new RoomBusines().DeleteRoomKeepTimeWarn("R1"));
        Assert.Equal(new[] { "R1", "R1", "R1" }, JArray.Parse(stub.Requests()).Select(r => (string)r["form"]["roomid"]));
    }

    // The billing-mode dialog pages the modes (total and pages come back apart) and sets the room's mode;
    // "rest" flips the room's night flag.
    [Fact]
    public void BillingMode_PagesTheModes_SetsTheRoomsMode_AndTheNightFlag()
    {
        Ok("/roompricingmode/findList", new { list = new[] { new { pricingmodeid = "M2", name = "按小时", modetype = 2 } }, total = 11, pages = 2 });
        Ok("/roompricingmode/updateRoomFeeType");
        Ok("/roominfo/updateRoomNightflag", new { roomid = "R1", nightflag = 1 });

        var modes = rooms.GetRoomPricingmode(2, 10, out int total, out int pages);
        Assert.True(rooms.UpdateRoomPricingmode("R1", "M2").Success);
        var night = Data<GetRoomListDto>(rooms.UpdateRoomNightflag("R1", 1));

        Assert.Equal("M2", Data<List<ReplacementChargeDto>>(modes).Single().pricingmodeid);
        Assert.Equal((11, 2), (total, pages));
        Assert.Equal("1|2|10", Fields(Form("/roompricingmode/findList"), "is_page", "page", "pagesize"));
        Assert.Equal("R1|M2", Fields(Form("/roompricingmode/updateRoomFeeType"), "roomid", "pricingmodeid"));
        Assert.Equal((1, "1"), (night.nightflag, (string)Form("/roominfo/updateRoomNightflag")["nightflag"]));
    }

    // The keep-room reminder is kept as one row per room, saved again over the old one, and read back by
    // the board for a room in timed billing.
    [Fact]
    public void KeepRoomReminder_OneRowPerRoom()
    {
        var store = new RoomBusines();

        Assert.True(store.UpdateRoomKeepTimeWarn(new t_room_timingreminderDto { sid = 1, spid = 1, roomid = "R1", Duration = 60, LeadTime = 10, TimingReminderFlag = 1 }));
        Assert.True(store.UpdateRoomKeepTimeWarn(new t_room_timingreminderDto { sid = 1, spid = 1, roomid = "R1", Duration = 120, LeadTime = 15, TimingReminderFlag = 1, TimingAutoCloseLightFlag = 1 }));

        var read = store.GetRoomKeepTimeWarn("R1");
        Assert.Equal((120, 15, 1), (read.Duration, read.LeadTime, read.TimingAutoCloseLightFlag));
        Assert.Equal(1, Db.ExecuteScalar<int>("select count(*) from t_room_timingreminder"));
    }

    // The keep-room warning, spoken (AliPayPlayVoiceTwo 1), gives the minutes left, not an order's takings.
    [Fact]
    public void KeepRoomWarning_SpeaksTheMinutesLeft()
    {
        CommBusiness.systemParam.AliPayPlayVoiceTwo = "1";
        string log = Path.Combine(AppContext.BaseDirectory, "Log", "LogInfo", DateTime.Now.ToString("yyyyMMdd") + ".log");
        string before = File.Exists(log) ? File.ReadAllText(log) : "";

        PlayVoice.RoomKeepTimeWarn(5);

        Assert.Contains("即将结束倒计时，剩余时间5分钟", File.ReadAllText(log)[before.Length..]);
    }

    // A room memo goes by room and comes back on the room; a hand-card memo goes to the same endpoint by card.
    [Fact]
    public void Memos_OnRoomAndHandCard()
    {
        Ok("/salebill/addRemark", Room(memo: "VIP客人"));

        var room = Data<GetRoomListDto>(rooms.AddRemark("R1", "VIP客人"));
        Assert.True(new ApiHandCardBusiness().AddHandcardRemark("H1", "寄存包").Success);

        Assert.Equal("VIP客人", room.memo);
        var sent = JArray.Parse(stub.Requests()).Select(r => Fields(r["form"], "roomid", "handcardid", "memo"));
        Assert.Equal(new[] { "R1||VIP客人", "|H1|寄存包" }, sent);
    }

    // Checking out a paid room closes its bill on the server, switches its light off (cloud) and writes the
    // paid project lines' clock times to the stored sale.
    [Fact]
    public void CheckOut_ClosesTheBill_LightOff_AndStoresTheClockTimes()
    {
        CommBusiness.iot_productkeyvalue = "pk-1";
        Insert(new t_sale_project { sid = 1, spid = 1, saleid = "SA1", billid = "B1", projectid = "PJ1" });
        Ok("/salebill/clockBill");
        Ok("/roominfo/deng");
        var paid = new RoomDetailsDto { billid = "B1", type = 0, PayStatus = 1, StartDateTime = new DateTime(2025, 3, 1, 10, 0, 0), EndDateTime = new DateTime(2025, 3, 1, 11, 0, 0) };

        Assert.True(rooms.ClockBill(1, "R1", "").Success);
        CommBusiness.OpenCloseLight("1", "5", 0, "R1");
        new OrderBusiness().UpdateOrder(paid);

        Assert.Equal("1|R1|", Fields(Form("/salebill/clockBill"), "opentype", "roomid", "handcardid"));
        Assert.Equal("R1|0", Fields(Form("/roominfo/deng"), "roomid", "openflag"));
        Assert.Equal("2025-03-01 10:00:00|2025-03-01 11:00:00", Db.ExecuteScalar<string>("select starttime || '|' || endtime from t_sale_project where billid = 'B1'"));
    }

    // A card read at the reader is looked up by its lock number in the local cards, then its bill is asked
    // for by card id and shown with its lines and open time.
    [Fact]
    public void ReadCard_FindsTheCardByLock_ThenItsBill()
    {
        Insert(new t_handcard_info { sid = 1, spid = 1, handcardid = "H1", handcardno = "A008", locknum = "L08", status = 1, stopflag = 0 });
        Ok("/salebill/getHandcardBill", new { handcardid = "H1", handcardno = "A008", handcardstatus = 1, handcardtypename = "男宾", opentime = "2025-03-01 10:00:00",
            projectlist = new[] { new { billid = "B1", projectname = "足浴" } } });

        var local = new HandBusiness().GetHandCardCountByLocknum("L08");
        var bill = Data<GetHandCardListDto>(new ApiHandCardBusiness().GetHandCardByHandcardid(local.handcardid));
        var card = DtoMapper.Convert<GetHandCardListDto, t_handcard_infoDto>(bill);

        Assert.Equal("H1", (string)Form("/salebill/getHandcardBill")["handcardid"]);
        Assert.Equal(("A008", 1, "男宾", new DateTime(2025, 3, 1, 10, 0, 0)), (card.handcardno, card.handcardstatus, card.typename, card.OpenRoomDateTime));
        Assert.Equal("足浴", bill.projectlist.Single().projectname);
        Assert.Null(new HandBusiness().GetHandCardCountByLocknum("L99"));
    }

    // The card-mode order takes the card from the local cards and sends the products with it; the server's
    // note on the order (e.g. low stock) is passed on.
    [Fact]
    public void CardModeOrder_SendsTheProductsWithTheCard_AndPassesTheNoteOn()
    {
        Insert(new t_handcard_info { sid = 1, spid = 1, handcardid = "H1", handcardno = "A008", status = 1, stopflag = 0, handcardstatus = 1 });
        Ok("/salebill/setProductList", new { roomid = "", msg = "库存不足" });
        var card = new HandBusiness().GetLDHandCardCountById("H1");

        var result = rooms.SetProductList(new SetProductListDto
        {
            handcardid = card.handcardid, handcardno = card.handcardno, batchid = "BAT2",
            productlist = new List<SetProductInfoDto> { new() { productid = "P1", qty = 1, price = 15, amt = 15 } },
        });

        Assert.Equal((true, "库存不足"), (result.Success, result.Message));
        Assert.Equal("H1|A008|BAT2", Fields(Form("/salebill/setProductList"), "handcardid", "handcardno", "batchid"));
    }

    // A card-mode order (no room) in a shop with one active counter and counter delivery ("1") is accepted and
    // its kitchen ticket prints.
    [Fact]
    public void CardModeOrder_WithOneCounter_PrintsTheKitchenTicket()
    {
        using var printer = new KitchenPrinter();
        AddKitchenPrinter(printer.Port);
        Insert(new t_bi_counter { sid = 1, spid = 1, counterid = "C1", countername = "吧台", status = 1 });
        CommBusiness.sysPrnParam = new PrinterParamDto();
        CommBusiness.ProductPs = "1";
        Ok("/salebill/setProductList", new { roomid = "", roomstatus = 4, msg = "" });
        var product = new t_bi_productDto { productid = "P1", name = "炒饭", typeid = "T1", purchaseqty = 1, sellprice = 15, cookflag = 1 };

        Assert.True(RoomOperationHelper.AddProductV1(new[] { product }, null, null, null, null, null));
        Assert.Contains("炒饭", printer.Tickets().Single());
    }

    // Each set meal in one dispatch goes with its own referee.
    [Fact]
    public void Dispatch_SetMealsKeepTheirOwnReferee()
    {
        Ok("/salebill/setProjectList", new { roomid = "R1", roomstatus = 4 });
        var meals = new System.Collections.ObjectModel.ObservableCollection<ProjectRelatedTechnicianDto>
        {
            new() { billid = "M1", ProjectName = "套餐一", Amt = 100, qty = 1, SelectTJTid = "U1" },
            new() { billid = "M2", ProjectName = "套餐二", Amt = 200, qty = 1, SelectTJTid = "U2" },
        };

        RoomOperationHelper.AddProject(meals, null, "0");

        Assert.Equal(new[] { "M1 U1", "M2 U2" }, JArray.Parse((string)Form("/salebill/setProjectList")["projectlist"]).Select(p => $"{p["projectid"]} {p["refid"]}"));
    }

    // Room calls: a refusal brings the server's message; no answer at all is a plain failure, not an exception.
    [Theory]
    [InlineData("/salebill/openBill")]
    [InlineData("/salebill/setProductList")]
    [InlineData("/salebill/updateclockstatus")]
    [InlineData("/salebill/clockBill")]
    [InlineData("/salebill/updateRooomStatus")]
    [InlineData("/roompricingmode/endPricing")]
    public void RoomCalls_RefusedOrUnanswered_FailWithTheMessage(string path)
    {
        Func<BusinessResult> call = path switch
        {
            "/salebill/openBill" => () => rooms.OpenBill(1, "R1", 1, "", "", ""),
            "/salebill/setProductList" => () => rooms.SetProductList(new SetProductListDto { roomid = "R1", productlist = new() }),
            "/salebill/updateclockstatus" => () => rooms.UpdateClockStatus("B1", 1, 0),
            "/salebill/clockBill" => () => rooms.ClockBill(1, "R1", ""),
            "/salebill/updateRooomStatus" => () => rooms.UpdateRooomStatus("R1", 1),
            _ => () => rooms.EndPricing("R1"),
        };
        Refuse(path, "账单已结");

        var refused = call();
        Constants.SERVER_URL = "http://127.0.0.1:1";
        var unanswered = call();

        Assert.Equal((false, "账单已结"), (refused.Success, refused.Message));
        Assert.Equal((false, ""), (unanswered.Success, unanswered.Message));
    }

    // The board retries an unreadable room list (up to six requests in all) and then reports it; a refusal is
    // reported at once.
    [Theory]
    [InlineData("{\"retcode\":0,\"data\":{}}", 6, "多次查询房间信息失败")]
    [InlineData("{\"retcode\":1,\"retmsg\":\"无权限\"}", 1, "无权限")]
    public void RoomList_RetriesAnUnreadableReply_NotARefusal(string reply, int requests, string message)
    {
        stub.Reply("/salebill/getRoomList", reply);

        var result = rooms.GetRoomList("", "0", "0", "", "1");

        Assert.False(result.Success);
        Assert.StartsWith(message, result.Message);
        Assert.Equal(requests, Sent("/salebill/getRoomList"));
    }
}
