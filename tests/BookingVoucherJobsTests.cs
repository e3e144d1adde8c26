using System.Collections.ObjectModel;
using System.Globalization;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json.Linq;
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModel.TuanGou;
using VelmeVel.ViewModelHelper;
using Window = System.Windows.Window;

namespace Tests;

/// <summary>Bookings and vouchers, through the view models of their screens and the
/// business calls those make, against the web API stand-in; the wait window and the message boxes run on the test shims.</summary>
[Collection(LocalDb.Name)]
public class BookingVoucherJobsTests : ApiJobTests, IDisposable
{
    public BookingVoucherJobsTests(WebApiStubFixture stub) : base(stub)
    {
        CommBusiness.systemParam.StoreInfo.name = "一号店";
        CommBusiness.OperationMode = "0";           // rooms
        CommBusiness.sCurrPreGetTechID = "";
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        Maps.Use(cfg =>
        {
            // The maps these jobs convert with, as VelmeVel's MapperProfile.InitMapperConfig makes them.
            cfg.CreateMap<sys_user, t_technician_infoDto>();
            cfg.CreateMap<t_sale_masterDto, t_sale_master>();
            cfg.CreateMap<t_sale_paywayDto, t_sale_payway>();
        });
    }

    public new void Dispose()
    {
        Mapper.Reset();
        base.Dispose();
    }

    private JArray Sent(string path) => Requests(path);

    /// <summary>A technician of the store: the booking dialog's referee list.</summary>
    private static void AddTechnician() => Insert(new sys_user { sid = 1, spid = 1, userid = "U7", code = "007", name = "小王", status = 1 });

    /// <summary>Booking A1 as /about/getInfo sends it: one guest in room R1 for project PJ1 with technician U7 (点钟).</summary>
    private static object Booking(string projectid = "PJ1", string tid = "U7") => new
    {
        billid = "A1", name = "李四", mobile = "13912345678", qty = 1, status = 0, reservemin = 30, tostoretime = "2025-03-01 19:30:00",
        projectlist = new[] { new { billid = "A1", roomid = "R1", roomname = "101", projectid, projectname = "足浴", tid, tname = "小王", ctype = 3, min = "60", price = 98 } },
    };

    // The booking screen lists today's bookings (tab 0: iswait 1, 7 a page); "新增预约" saves what the dialog
    // holds as a new booking; cancelling sends status 2 for the picked booking, and the list reloads.
    [Fact]
    public void Bookings_ListsTodays_InsertsTheDialogsBooking_AndCancels()
    {
        AddTechnician();
        Ok("/about/findAbout", new { lastPage = 2, total = 9, list = new[] { new { billid = "A1", name = "李四", mobile = "13912345678", qty = 1, status = 0 } } });
        Ok("/about/insert");
        Ok("/about/updateStatus");
        Window.User = w =>
        {
            if (w.GetType().Name != "RoomAddAppointmentView")
                return false;
            var dialog = (RoomAddAppointmentViewModel)w.DataContext;   // the user fills the booking in
            dialog.AboutMaster.name = "王五";
            dialog.AboutMaster.mobile = "13800001111";
            var row = dialog.Aboutdetail.Single();
            (row.roomid, row.roomname, row.projectid, row.projectname, row.min, row.price) = ("R1", "101", "PJ1", "足浴", "60", 98m);
            dialog.OkCommand.Execute(null);
            return w.DialogResult == true;
        };

        var vm = new RoomAboutManageViewModel(new ObservableCollection<t_room_infoDto>());
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        Assert.Equal($"1|7|1||{today} 00:00:00|{today} 23:59:59", Fields(Sent("/about/findAbout").Last()["form"], "page", "pagesize", "iswait", "status", "startdate", "enddate"));
        Assert.Equal(("A1", 2, 9), (vm.AboutMasterList.Single().billid, vm.PageCount, vm.RowCount));

        vm.InsertAboutCommand.Execute(null);
        var insert = Sent("/about/insert").Single()["form"];
        Assert.Equal("王五|13800001111|1|0|15", Fields(insert, "name", "mobile", "qty", "status", "reservemin"));
        Assert.Equal("R1 PJ1", JArray.Parse((string)insert["projectlist"]).Select(p => $"{p["roomid"]} {p["projectid"]}").Single());
        Assert.Empty(Sent("/about/update"));

        int searches = Sent("/about/findAbout").Count;
        vm.SelectAboutMaster = vm.AboutMasterList[0];
        vm.CancelCommand.Execute(null);
        Assert.Equal("A1|2", Fields(Sent("/about/updateStatus").Single()["form"], "billid", "status"));
        Assert.Equal(searches + 1, Sent("/about/findAbout").Count);
    }

    // Booking edit: "修改预约" fetches the booking by its bill and the dialog saves it back as an update of that bill.
    [Fact]
    public void EditBooking_FetchesTheBill_AndSavesItAsAnUpdate()
    {
        AddTechnician();
        Ok("/about/getInfo", Booking());
        Ok("/about/update");

        var booking = (t_about_masterDto)new ApiAboutBusiness().GetAboutByBillId("A1").Data;
        bool closed = false;
        var dialog = new RoomAddAppointmentViewModel(2, booking) { _OkcloseAction = () => closed = true };
        dialog.AboutMaster.remark = "改到晚上";
        dialog.OkCommand.Execute(null);

        Assert.Equal("A1", Fields(Sent("/about/getInfo").Single()["form"], "billid"));
        var form = Sent("/about/update").Single()["form"];
        Assert.Equal("A1|李四|13912345678|改到晚上|2025-03-01 19:30:00|30", Fields(form, "billid", "name", "mobile", "remark", "tostoretime", "reservemin"));
        Assert.Equal("R1 PJ1 U7", JArray.Parse((string)form["projectlist"]).Select(p => $"{p["roomid"]} {p["projectid"]} {p["tid"]}").Single());
        Assert.Empty(Sent("/about/insert"));
        Assert.True(closed);
    }

    // A cancelled, arrived or completed booking can't be cancelled: nothing reaches the server.
    [Theory]
    [InlineData(2, "预约已经取消,请勿重复操作")]
    [InlineData(3, "预约已经入客,不能取消")]
    [InlineData(4, "预约已经入客,不能取消")]
    public void Cancel_RefusesABookingNoLongerWaiting(int status, string message)
    {
        Ok("/about/findAbout", new { lastPage = 1, total = 0, list = Array.Empty<object>() });
        var vm = new RoomAboutManageViewModel(new ObservableCollection<t_room_infoDto>());

        vm.SelectAboutMaster = new t_about_masterDto { billid = "A1", status = status };
        vm.CancelCommand.Execute(null);

        Assert.True(Said(message));
        Assert.Empty(Sent("/about/updateStatus"));
    }

    // A booking arrives: the check-in dialog takes the booking from the server with the room's free bed
    // preselected, and its projects go onto the room's bill with that bed, the technician and the booking's bill.
    [Fact]
    public void BookingArrives_PutsTheBookedProjectOnTheFreeBed()
    {
        AddTechnician();
        Ok("/about/getInfo", Booking());
        Ok("/roominfo/getRoomBed", new[] { new { bedid = "BD1", name = "1号床", roomid = "R1", bedstatus = 1 }, new { bedid = "BD2", name = "2号床", roomid = "R1", bedstatus = 0 } });
        Ok("/salebill/setProjectList", new { roomid = "R1", name = "101", roomstatus = 4 });

        var booking = (t_about_masterDto)new ApiAboutBusiness().GetAboutByBillId("A1").Data;
        bool closed = false;
        var dialog = new RoomAddAppointmentViewModel(1, booking) { _OkcloseAction = () => closed = true };
        var row = dialog.Aboutdetail.Single();
        row.Selectbed = row.BedList.Single(b => ((t_room_bedDto)b).bedid == row.SelectBedId);   // the bed box shows the preselected bed
        dialog.OkCommand.Execute(null);
        Assert.True(closed);
        Assert.True(RoomOperationHelper.AddAboutProject(booking, dialog.Aboutdetail, new ObservableCollection<t_room_infoDto>()));

        var form = Sent("/salebill/setProjectList").Single()["form"];
        Assert.Equal("R1|101", Fields(form, "roomid", "roomname"));
        var project = JArray.Parse((string)form["projectlist"]).Single();
        Assert.Equal("PJ1 U7 3 60 BD2 A1", $"{project["projectid"]} {project["tid"]} {project["ctype"]} {project["min"]} {project["bedid"]} {project["aboutbillid"]}");
        Assert.Empty(Sent("/about/updateStatus"));
    }

    // Chess/card stores: a booked room with no project only opens its bill, and the booking is then marked
    // complete (status 4) as the booking screen does for these stores.
    [Fact]
    public void ChessCardStore_OpensTheBookedRoom_AndCompletesTheBooking()
    {
        CommBusiness.systemParam.StoreInfo.chescardflag = 1;
        AddTechnician();
        Ok("/about/getInfo", Booking(projectid: null, tid: null));
        Ok("/roominfo/getRoomBed", Array.Empty<object>());
        Ok("/salebill/openBill", new { roomid = "R1", name = "101", roomstatus = 4, opentime = "2025-03-01 19:35:00" });
        Ok("/about/updateStatus");

        var booking = (t_about_masterDto)new ApiAboutBusiness().GetAboutByBillId("A1").Data;
        var dialog = new RoomAddAppointmentViewModel(1, booking) { _OkcloseAction = () => { } };
        dialog.OkCommand.Execute(null);
        Assert.True(RoomOperationHelper.AddAboutProject(booking, dialog.Aboutdetail, new ObservableCollection<t_room_infoDto>()));
        Assert.True(new ApiAboutBusiness().UpdateAboutStatus(booking.billid, ParameterModel.AboutStatus.Complete.ToString()).Success);

        Assert.Equal("1|R1", Fields(Sent("/salebill/openBill").Single()["form"], "opentype", "roomid"));
        Assert.Empty(Sent("/salebill/setProjectList"));
        Assert.Equal("A1|4", Fields(Sent("/about/updateStatus").Single()["form"], "billid", "status"));
    }

    /// <summary>A Douyin item voucher as the server sends it: group G1 offers one of two items, group G2 gives both.</summary>
    private static object TuanGouVoucher(int dytype = 1, string[] certificates = null, object prolist = null) => new
    {
        code = "M1", name = "双人足浴套餐", dytype, productprice = 198, dealprice = 128, verify_token = "VT1", order_id = "ORD1",
        certificates = certificates ?? new[] { "CERT1" }, businesstype = 0,
        prolist = prolist ?? new object[]
        {
            new { productgroupid = "G1", productgroupname = "项目二选一", signtype = 1, detail = new[] { new { productgroupid = "G1", productid = "PJ1", productname = "足浴", price = 98, qty = 1 }, new { productgroupid = "G1", productid = "PJ2", productname = "推拿", price = 88, qty = 1 } } },
            new { productgroupid = "G2", productgroupname = "赠品", signtype = 0, detail = new[] { new { productgroupid = "G2", productid = "P5", productname = "果盘", price = 30, qty = 1 } } },
        },
    };

    // The group-buy check-in looks the scanned code up, the user picks one item of the choice group, and the
    // voucher is consumed for the room: the pre-verify names the room and the picked items, and the sale the
    // server made for it is kept locally as already uploaded.
    [Fact]
    public void GroupBuyCheckIn_ConsumesTheVoucherForTheRoom_AndKeepsItsSale()
    {
        Ok("/douyin/getTuanGouCoupunInfo", TuanGouVoucher());
        Ok("/douyin/prepare", new { roomid = "R1", name = "101", roomstatus = 4 },
            new { saleid = "S9", billno = "B9", sid = 1, spid = 1, amt = 128, payment = 128, billdate = "2025-03-01 12:00:00", payway = new { saleid = "S9", payid = "douyin", payamt = 128, rramt = 128 } });

        var verify = new PosTuanGoVerifyViewModel { InputCode = " 123456789 " };
        verify.OkCommand.Execute(null);
        Assert.Equal("123456789", Fields(Sent("/douyin/getTuanGouCoupunInfo").Single()["form"], "code"));
        Assert.True(verify.winDialogResult);
        var products = new PosTuanGoVerifyProductViewModel(verify.douYinFavourableModel);
        products.SelectProductInfoCommand.Execute(products.ProductGroups[0].detail[1]);   // 推拿
        products.OKCommand.Execute(null);
        var room = new t_room_infoDto { roomid = "R1", name = "101" };
        var result = new ApiDouYinPayBusiness().PrepositionVerify(room, null, verify.douYinFavourableModel, products.TuanGouProductList);

        Assert.True(result.Success, result.Message);
        Assert.Equal("R1", ((GetRoomListDto)result.Data).roomid);
        var form = Sent("/douyin/prepare").Single()["form"];
        Assert.Equal("VT1|ORD1|CERT1|1|1|R1|101|128", Fields(form, "verify_token", "order_id", "certificates", "opentype", "advancefalg", "roomid", "roomname", "dealprice"));
        Assert.Equal(new[] { "PJ2", "P5" }, JArray.Parse((string)form["detaillist"]).Select(d => (string)d["productid"]));
        Assert.Equal(1, Db.ExecuteScalar<int>("select upflag from t_sale_master where saleid = 'S9'"));
        Assert.Equal(128m, Db.ExecuteScalar<decimal>("select payamt from t_sale_payway where saleid = 'S9'"));
    }

    // A voucher the server refuses, without a unique code, a cash voucher, or one whose items are not set up
    // stops the check-in: the screen says why and stays open with no voucher.
    [Theory]
    [InlineData("refused", "券码已使用")]
    [InlineData("nocert", "抖音券唯一码无效，不允许使用")]
    [InlineData("cash", "前置核销暂不支持代金券，请在结账页面核销。")]
    [InlineData("noitems", "此团购劵未设置团购商品分组prolist为空")]
    [InlineData("emptygroup", "此团购劵有商品分组未设置团购商品")]
    public void CheckIn_StopsOnAVoucherItCannotConsume(string voucher, string message)
    {
        if (voucher == "refused")
            Refuse("/douyin/getTuanGouCoupunInfo", "券码已使用");
        else
            Ok("/douyin/getTuanGouCoupunInfo", voucher switch
            {
                "nocert" => TuanGouVoucher(certificates: Array.Empty<string>()),
                "cash" => TuanGouVoucher(dytype: 2),
                "noitems" => TuanGouVoucher(prolist: Array.Empty<object>()),
                _ => TuanGouVoucher(prolist: new[] { new { productgroupid = "G1", productgroupname = "空", signtype = 0, detail = Array.Empty<object>() } }),
            });

        var verify = new PosTuanGoVerifyViewModel { InputCode = "123456789" };
        verify.OkCommand.Execute(null);

        Assert.True(Said(message));
        Assert.Null(verify.douYinFavourableModel);
        Assert.False(verify.winDialogResult);
    }

    // Paying by a platform's cash voucher: the dialog looks the code up on that platform, takes the deal price,
    // the checkout pre-verifies it against the sale, and cancelling the checkout takes it back on that platform.
    [Theory]
    [InlineData(EnumTuanGoType.DouYin, "0")]
    [InlineData(EnumTuanGoType.Meituan, "1")]
    [InlineData(EnumTuanGoType.KuaiShou, "3")]
    public void PlatformVoucher_QueriesVerifiesAndTakesBackOnItsPlatform(EnumTuanGoType platform, string businesstype)
    {
        Ok("/douyin/getDyCoupunInfo", new { code = "M2", name = "100元代金券", dytype = 2, productprice = 100, dealprice = 88, usescope = "11", itemlimit = 0, verify_token = "VT2", order_id = "ORD2", certificates = new[] { "CERT2" }, businesstype = int.Parse(businesstype) });
        Ok("/douyin/prepare");
        Ok("/douyin/cancelPrepare");
        var sale = new t_sale_masterDto { saleid = "S1", billno = "B0001", SalePaywayDtos = new List<t_sale_paywayDto>() };
        var lines = new ObservableCollection<RoomDetailsDto> { new() { projectId = "PJ1", productId = "", Discount = 100, Count = 1, SellPrice = 150, ActualPrice = 150, IsSelected = true } };
        bool closed = false;

        var dialog = new PayDouYinViewModel(platform, sale, lines, 150) { Fno = "987654321", _OkcloseAction = () => closed = true };
        dialog.OKCommand.Execute(null);
        var pay = new ApiDouYinPayBusiness();
        var verified = pay.Verify(sale.billno, sale.saleid, dialog.douYinFavourableModel);
        var undone = pay.UnVerify(sale.saleid, int.Parse(businesstype));

        Assert.True(closed);
        Assert.Equal(88m, dialog.douYinFavourableModel.payamt);
        Assert.Equal("987654321|" + businesstype, Fields(Sent("/douyin/getDyCoupunInfo").Single()["form"], "code", "businesstype"));
        Assert.True(verified.Success, verified.Message);
        Assert.Equal($"VT2|ORD2|CERT2|2|B0001|S1|{businesstype}|1", Fields(Sent("/douyin/prepare").Single()["form"], "verify_token", "order_id", "certificates", "dytype", "billno", "saleid", "businesstype", "count"));
        Assert.True(undone.Success, undone.Message);
        Assert.Equal($"S1|U1|张三|{businesstype}", Fields(Sent("/douyin/cancelPrepare").Single()["form"], "saleid", "cashid", "cashname", "businesstype"));
    }

    // A voucher code the platform refuses: the dialog shows the platform's message and stays open with no voucher.
    [Fact]
    public void RefusedVoucher_KeepsTheDialogOpen()
    {
        Refuse("/douyin/getDyCoupunInfo", "券码不存在");
        bool closed = false;

        var dialog = new PayDouYinViewModel(EnumTuanGoType.Meituan, new t_sale_masterDto(), new ObservableCollection<RoomDetailsDto>(), 150) { Fno = "1", _OkcloseAction = () => closed = true };
        dialog.OKCommand.Execute(null);

        Assert.True(Said("券码不存在"));
        Assert.False(closed);
        Assert.Null(dialog.douYinFavourableModel);
    }

    private static object Gift(decimal minamt = 0, int checking = 0, int usescope2 = 1, bool projects = true) => new
    {
        fid = "F1", fno = "G100", faceamt = 50, minamt, checking, secret = "8888", usescope1 = 1, usescope2,
        projectlist = new[] { new { projectid = "PJ1", name = "足浴" } }.Where(_ => projects),
        productlist = new[] { new { productid = "P5", name = "果盘" } },
    };

    private static ObservableCollection<RoomDetailsDto> GiftLines(int bxxpxxflag = 0) => new()
    {
        new RoomDetailsDto { projectId = "PJ1", bxxpxxflag = bxxpxxflag, ActualPrice = 98 },
        new RoomDetailsDto { productId = "P9", ActualPrice = 20 },
    };

    // A gift certificate is looked up by its number, and the bill's lines it covers are tagged with it.
    [Fact]
    public void GiftCertificate_LooksUpTheNumber_AndTagsTheLinesItCovers()
    {
        Ok("/mppt/query", Gift(checking: 1));
        var lines = GiftLines();
        bool closed = false;

        var dialog = new PayGiftCertificateViewModel(lines, 118) { Fno = "G100", Checksum = "8888", _OkcloseAction = () => closed = true };
        dialog.OKCommand.Execute(null);

        Assert.Equal("G100", Fields(Sent("/mppt/query").Single()["form"], "fno"));
        Assert.True(closed);
        Assert.Equal("F1", dialog.apiGiftCertificateDto.fid);
        Assert.Equal(new[] { (1, "F1"), (0, (string)null) }, lines.Select(l => (l.mpptflag, l.mpptbillid)));
    }

    // The certificate is refused when the server refuses it, the bill is below its minimum, it lists only products
    // none of which is booked, its check code is wrong, or it may not be combined with the bill's room offer.
    [Theory]
    [InlineData("refused", "礼券已使用")]
    [InlineData("minamt", "礼券不满足折扣")]
    [InlineData("productsonly", "礼券不满足折扣")]
    [InlineData("checksum", "校验码不正确请重新输入")]
    [InlineData("roomoffer", "此券不能和满减优惠同享")]
    public void GiftCertificate_RefusedCases(string rule, string message)
    {
        if (rule == "refused")
            Refuse("/mppt/query", "礼券已使用");
        else
            Ok("/mppt/query", Gift(minamt: rule == "minamt" ? 200 : 0, checking: rule == "checksum" ? 1 : 0, usescope2: rule == "roomoffer" ? 0 : 1, projects: rule != "productsonly"));
        bool closed = false;

        var dialog = new PayGiftCertificateViewModel(GiftLines(rule == "roomoffer" ? (int)SeviceLayer.WXPayManage.BoosType.ROOM : 0), 118)
            { Fno = "G100", Checksum = "1234", _OkcloseAction = () => closed = true };
        dialog.OKCommand.Execute(null);

        Assert.True(Said(message));
        Assert.False(closed);
    }

    private static object JkMember(int cardstatus = 1, int validDays = 30, decimal nowmoney = 500) => new[]
    {
        new { vipid = "V1", vipno = "JK001", name = "赵六", mobile = "13700001111", cardstatus, validflag = 1, validdate = DateTime.Now.AddDays(validDays).ToString("yyyy-MM-dd HH:mm:ss"), nowmoney },
    };

    // The JK one-card dialog finds the member by the typed code, accepts them, and checkout charges the card
    // the amount due under the sale's bill, as the cashier of the store.
    [Fact]
    public void JKOneCard_FindsTheMember_AndChargesTheCard()
    {
        Ok("/jk-card/getVipInfo.do", JkMember());
        Ok("/jk-card/pay.do");
        bool closed = false;

        var dialog = new PayJKOneCardViewModel(120) { InputCode = " JK001 ", _OkcloseAction = () => closed = true };
        dialog.SearchCommand.Execute(null);
        dialog.OkCommand.Execute(null);
        var paid = new JKCardMemberBusiness().OneCardMemberPay(dialog.Member.vipid, dialog.Member.vipno, "onecardpay", "聚客一卡通", dialog.ReceivableAmount, "B0001");

        Assert.Equal("JK001|2", Fields(Sent("/jk-card/getVipInfo.do").Single()["form"], "cond", "searchtype"));
        Assert.True(closed);
        Assert.True(paid.Success, paid.Message);
        var form = Sent("/jk-card/pay.do").Single()["form"];
        Assert.Equal("V1|JK001|onecardpay|聚客一卡通|120|B0001|U1|张三", Fields(form, "vipid", "vipno", "payid", "payname", "payamt", "billno", "saleid", "salename"));
        Assert.StartsWith("一号店消费", (string)form["memo"]);
    }

    // A card that is not active, has expired, or holds less than the amount due is not accepted.
    [Theory]
    [InlineData(0, 30, 500, "会员非正常状态，不允许操作")]  // Constants.MemberStatusInvalid
    [InlineData(1, -1, 500, "会员已过期")]                  // Constants.MemberValidWarning
    [InlineData(1, 30, 100, "当前会员余额不足")]
    public void JKOneCard_RefusesAnInvalidCard(int cardstatus, int validDays, int nowmoney, string message)
    {
        Ok("/jk-card/getVipInfo.do", JkMember(cardstatus, validDays, nowmoney));
        bool closed = false;

        var dialog = new PayJKOneCardViewModel(120) { InputCode = "JK001", _OkcloseAction = () => closed = true };
        dialog.SearchCommand.Execute(null);
        dialog.OkCommand.Execute(null);

        Assert.True(Said(message));
        Assert.False(closed);
    }

    // A certificate refused for the bill's amount tags none of the lines it would cover.
    [Fact]
    public void RefusedGiftCertificate_TagsNoLine()
    {
        Ok("/mppt/query", Gift(minamt: 200));
        var lines = GiftLines();

        new PayGiftCertificateViewModel(lines, 118) { Fno = "G100", _OkcloseAction = () => { } }.OKCommand.Execute(null);

        Assert.All(lines, l => Assert.Equal((0, (string)null), (l.mpptflag, l.mpptbillid)));
    }
}
