using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.WebApiBusiness.PayBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.PayFolder;
using PayBusiness = ComBusinessLayer.BaseBusiness.PayBusiness;
using Window = System.Windows.Window;

namespace Tests;

/// <summary>The maps of MapperProfile.InitMapperConfig that the sale jobs convert with (AutoMapper 8 can't build all of
/// the program's maps on .NET 10, and takes one configuration a process: it is reset after the class).</summary>
public sealed class SaleMaps : IDisposable
{
    public SaleMaps()
    {
        Maps.Use(cfg =>
        {
            cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
            cfg.CreateMap<t_sale_masterDto, t_sale_master>();
            cfg.CreateMap<t_sale_paywayDto, t_sale_payway>();
            cfg.CreateMap<t_sale_productDto, t_sale_product>();
            cfg.CreateMap<t_sale_projectDto, t_sale_project>();
            cfg.CreateMap<t_sale_roomDto, t_sale_room>();
            cfg.CreateMap<t_discount_master, t_discount_masterDto>();
            cfg.CreateMap<t_vip_type, t_vip_typeDto>();
            cfg.CreateMap<t_vip_type_premint, t_vip_type_premintDto>();
        });
    }

    public void Dispose() => AutoMapper.Mapper.Reset();
}

/// <summary>Payment and checkout, through PayViewModel and its dialogs' view models, or the business
/// calls they make.</summary>
[Collection(LocalDb.Name)]
public class PayJobsTests : StubTests, IClassFixture<SaleMaps>
{
    public PayJobsTests(WebApiStubFixture stub) : base(stub)
    {
        UseStubGateways();
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.Nothing;
    }

    private static string Ok(string data = "null") => @"{""retcode"":0,""retmsg"":"""",""data"":" + data + "}";

    private static t_bi_payway Payway(string payid, string name, int actualflag = 1, int isort = 0, int stopflag = 0) =>
        new() { sid = 1, spid = 1, payid = payid, code = payid, name = name, rate = 1, status = 1, actualflag = actualflag, isort = isort, stopflag = stopflag };

    /// <summary>The pay window of room R1 with these lines (selected, unpaid), for a member of type T1 or none.</summary>
    private static PayViewModel PayWindow(t_vip_infoDto member, params RoomDetailsDto[] lines)
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "普通卡", status = 1 });
        var room = new t_room_infoDto { roomid = "R1", name = "101", RoomDetailsList = new ObservableCollection<RoomDetailsDto>(lines) };
        return new PayViewModel(member, room, null, false) { _closeAction = () => { } };
    }

    private static RoomDetailsDto Line(string projectId, decimal price) =>
        new() { type = 0, projectId = projectId, productId = "", Name = "足浴", ctype = "0", Count = 1, SellPrice = price, Price = price, OriginalPrice = price, ActualPrice = price, Discount = 100, IsSelected = true };

    /// <summary>The cashier picks a payway: its radio button checks it and runs PayCommand with its payid.</summary>
    private static void Pick(PayViewModel vm, string payid)
    {
        foreach (var p in vm.PaymentList)
            p.IsChecked = p.payid == payid;
        vm.PayCommand.Execute(payid);
    }

    // The room page locks the room's bill before the pay window opens; the window lists the store's active
    // payways, cash..05 first, then in the order of the store's payway hot keys.
    [Fact]
    public void Checkout_LocksTheBill_AndListsThePaywaysInKeyOrder()
    {
        Insert(Payway("07", "礼券", isort: 1), Payway("12", "积分抵现", isort: 2), Payway("03", "微信"), Payway("01", "现金", isort: 9),
               Payway("99", "停用", stopflag: 1), new t_bi_payway { spid = 2, payid = "08", code = "08", name = "别店", status = 1 });
        Insert(new t_shortcutkey { sid = 1, KeyType = 1, paywaycode = "12", paywayisort = 1 }, new t_shortcutkey { sid = 1, KeyType = 1, paywaycode = "07", paywayisort = 2 });
        stub.Reply("/salebill/lockBill", Ok());

        Assert.True(new ApiRoomBusiness().LockBill("R1", "").Success);
        var payways = new PayBusiness().GetPaywayList();

        var form = Requests("/salebill/lockBill").Single()["form"];
        Assert.Equal(("R1", ""), ((string)form["roomids"], (string)form["handcardids"]));
        Assert.Equal(new[] { "01", "03", "12", "07" }, payways.Select(p => p.payid));
    }

    // A bill locked elsewhere: the server's refusal reaches the room page, which opens no pay window.
    [Fact]
    public void LockRefused_PassesTheServersMessageOn()
    {
        stub.Reply("/salebill/lockBill", @"{""retcode"":1,""retmsg"":""账单已被锁定""}");

        var result = new ApiRoomBusiness().LockBill("", "H1");

        Assert.False(result.Success);
        Assert.Equal("账单已被锁定", result.Message);
    }

    private static t_sale_masterDto Sale(string saleid, string billno, params t_sale_paywayDto[] payways) => new()
    {
        saleid = saleid, billno = billno, sid = 1, spid = 1, status = 1, paystatus = 1, billdate = DateTime.Now, createtime = DateTime.Now,
        cashid = "U1", amt = 100, retailamt = 100, payment = 100, machno = "003",
        SalePaywayDtos = payways.ToList(),
        SaleProductDtos = new() { new t_sale_productDto { sid = 1, spid = 1, saleid = saleid, productid = "P1", productname = "茶", qty = 2, price = 30, amt = 60 } },
        SaleRoomDtos = new() { new t_sale_roomDto { sid = 1, spid = 1, saleid = saleid, roomid = "R1", roomname = "101" } },
    };

    private static t_sale_paywayDto Pay(string saleid, string payid, decimal amt) => new() { sid = 1, spid = 1, saleid = saleid, payid = payid, payamt = amt, rramt = amt, rate = 1 };

    // PayEnd saves the sale in the t_sale_* tables (a payway's amount counts as actual or virtual income by its
    // actualflag), uploads it, marks it uploaded, and frees the room.
    [Fact]
    public void Settle_StoresTheSale_UploadsIt_AndUnlocksTheRoom()
    {
        Insert(Payway("01", "现金", actualflag: 1), Payway("07", "礼券", actualflag: 0));
        var sale = Sale("S1", "B0001", Pay("S1", "01", 60), Pay("S1", "07", 40));

        Assert.True(new PayBusiness().CreateOrder(sale));
        long id = Db.ExecuteScalar<long>("select id from t_sale_master where saleid = 'S1'");
        stub.Reply("/sale/saleflow.do", Ok("[{\"retcode\":0,\"data\":" + id + "}]"));
        stub.Reply("/salebill/nolockBill", Ok());
        // PayViewModel asks for the upload with the wait window (isloading), which needs WPF; the request is the same
        Assert.True(new ApiOrderBusiness().UpLoadSaleInfo(true, "0"));
        Assert.True(new ApiRoomBusiness().NolockBill("R1", "").Success);

        Assert.Equal(new[] { "01 60 0", "07 0 40" }, Db.Query<string>("select payid || ' ' || cast(actualamt as int) || ' ' || cast(virtualamt as int) from t_sale_payway where saleid = 'S1' order by payid"));
        Assert.Equal((1, 1), (Db.ExecuteScalar<int>("select count(*) from t_sale_product where saleid = 'S1'"), Db.ExecuteScalar<int>("select count(*) from t_sale_room where saleid = 'S1'")));
        var upload = Requests("/sale/saleflow.do").Single()["form"];
        var bill = JArray.Parse((string)upload["data"]).Single();
        Assert.Equal(("B0001", "0", 2), ((string)bill["t_sale_master"][0]["billno"], (string)upload["salebtnflag"], ((JArray)bill["t_sale_payway"]).Count));
        Assert.Equal(1, Db.ExecuteScalar<int>("select upflag from t_sale_master where saleid = 'S1'"));
        Assert.Equal("R1", (string)Requests("/salebill/nolockBill").Single()["form"]["roomids"]);
    }

    // An upload the server refuses keeps the sale pending (and counts the try); the re-upload sends it again.
    [Fact]
    public void RefusedUpload_StaysPending_AndTheReuploadSendsItAgain()
    {
        Insert(Payway("01", "现金"));
        Assert.True(new PayBusiness().CreateOrder(Sale("S2", "B0002", Pay("S2", "01", 100))));
        long id = Db.ExecuteScalar<long>("select id from t_sale_master where saleid = 'S2'");
        stub.Reply("/sale/saleflow.do", Ok("[{\"retcode\":1,\"data\":" + id + "}]"));

        Assert.False(new ApiOrderBusiness().UpLoadSaleInfo(true, "0"));
        Assert.Equal((0, 1), (Db.ExecuteScalar<int>("select upflag from t_sale_master where id = " + id), Db.ExecuteScalar<int>("select UpLoadNums from t_sale_master where id = " + id)));

        stub.Reply("/sale/saleflow.do", Ok("[{\"retcode\":0,\"data\":" + id + "}]"));
        Assert.True(new ApiOrderBusiness().UpLoadSaleInfo(true, ""));
        Assert.Equal(1, Db.ExecuteScalar<int>("select upflag from t_sale_master where id = " + id));
        Assert.Equal(2, Requests("/sale/saleflow.do").Count(r => ((string)r["form"]["data"]).Contains("B0002")));
    }

    // SMS mode of MemberPayViewModel: a code is sent to the member's phone and the typed code is checked before
    // the card is charged (the charge itself, AM.Pay/WrittenPay, goes behind a WPF wait window and can't run here).
    [Fact]
    public void MemberPaySms_SendsACode_AndPassesOnlyTheRightOne()
    {
        stub.Reply("/getcode", Ok());
        stub.Reply("/accountInfo/authMsmCode", Ok(), @"{""code"":""123456""}");
        var members = new ApiMemberBusiness();

        Assert.True(members.GetCode("13800000000", 7).Success);
        Assert.False(members.AuthMsmCode("13800000000", "654321", 7).Success);
        Assert.True(members.AuthMsmCode("13800000000", "123456", 7).Success);

        var sent = Requests("/getcode").Single()["form"];
        Assert.Equal(("13800000000", "7"), ((string)sent["phone"], (string)sent["smstype"]));
        Assert.Equal("13800000000", (string)Requests("/accountInfo/authMsmCode").Last()["form"]["mobile"]);
    }

    // Signed bill: the member signs for the whole amount due, whatever value their card holds (the principal /
    // bonus split is the card pay's).
    [Fact]
    public void SignedBill_SignsTheWholeAmountDue()
    {
        Insert(Payway("01", "现金"), Payway("10", "会员签单"));
        stub.Reply("/vipInfo/vipWrittenPay", Ok());
        var member = new t_vip_infoDto { vipid = "V1", vipno = "8001", name = "李四", typeid = "T1", password = "123456", writtenflag = 1, writtenamt = 500 };
        var vm = PayWindow(member, Line("PJ1", 100));
        Window.User = w =>
        {
            if (w.GetType().Name != "MemberPayView")
                return false;
            dynamic dialog = w.DataContext;   // the member types the password
            dialog.MemberPwd = "123456";
            dialog.OkCommand.Execute(null);
            return w.DialogResult == true;
        };

        Pick(vm, "10");

        var signed = Form("/vipInfo/vipWrittenPay");
        Assert.Equal(("V1", 100m), ((string)signed["vipid"], decimal.Parse((string)signed["amt"])));
    }

    private const string WeChatCode = "134567890123456789";

    // ShouQianBa: OnlinePayViewModel sends the scanned code with the amount in cents; while the customer hasn't
    // paid, neither the pay nor the query ([支付查询], by the same trade number) reads as paid, so nothing completes; a
    // pending pay without an error_code is an unknown outcome, settled by the query.
    // Once the gateway reports the code paid, the pay succeeds and the query reads PAID, which completes the sale.
    [Fact]
    public void ShouQianBaCode_CompletesOnlyOncePaid()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.ShouQianBa;
        var sale = new t_sale_masterDto { saleid = "S3", billno = "B0003" };
        var payment = new PaymentBusiness();

        Assert.False(new PayBusiness().OnlinePay(WeChatCode, 12.34m, sale).Success);
        Assert.NotEqual("PAID", payment.Query(null, payment.GetClientSNNew()).OrderStatus);
        stub.Reply("/upay/v2/pay", @"{""result_code"":""200"",""biz_response"":{""result_code"":""PAY_IN_PROGRESS""}}");
        Assert.True(new PayBusiness().OnlinePay(WeChatCode, 12.34m, sale).IsWebException);

        stub.Reply("/upay/v2/pay", @"{""result_code"":""200"",""biz_response"":{""result_code"":""PAY_SUCCESS"",""data"":{""trade_no"":""W9"",""sn"":""SN9"",""client_sn"":""B0003_1""}}}");
        stub.Reply("/upay/v2/query", @"{""result_code"":""200"",""biz_response"":{""result_code"":""SUCCESS"",""data"":{""sn"":""SN9"",""status"":""SUCCESS"",""order_status"":""PAID"",""client_sn"":""B0003_1""}}}");
        var paid = new PayBusiness().OnlinePay(WeChatCode, 12.34m, sale);
        var query = payment.Query(null, payment.GetClientSNNew());

        Assert.True(paid.Success);
        Assert.Equal(("SN9", "PAID"), (paid.OrderNo, query.OrderStatus));
        var pay = Requests("/upay/v2/pay").Last()["json"];
        Assert.Equal(("T100", "1234", WeChatCode, "3"), ((string)pay["terminal_sn"], (string)pay["total_amount"], (string)pay["dynamic_id"], (string)pay["payway"]));
        Assert.StartsWith("B0003_", (string)pay["client_sn"]);
        Assert.Equal((string)pay["client_sn"], (string)Requests("/upay/v2/query").Last()["json"]["client_sn"]);
    }

    // LANVOVEX: the code and amount go out with the terminal key in the body; USERPAYING, outer or inner, is no
    // payment.
    [Fact]
    public void LanvovexCode_SucceedsOnlyOncePaid()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.LANVOVEXPay;
        var sale = new t_sale_masterDto { saleid = "S4", billno = "B0004" };

        Assert.False(new PayBusiness().OnlinePay(WeChatCode, 50m, sale).Success);
        stub.Reply("/cpay/pay", @"{""result_code"":""200"",""biz_response"":{""result_code"":""USERPAYING"",""data"":{""trade_no"":"""",""sn"":""""}}}");
        Assert.False(new PayBusiness().OnlinePay(WeChatCode, 50m, sale).Success);
        stub.Reply("/cpay/pay", @"{""result_code"":""200"",""biz_response"":{""data"":{""trade_no"":""W8"",""sn"":""SN8""}}}");
        var paid = new PayBusiness().OnlinePay(WeChatCode, 50m, sale);

        Assert.True(paid.Success);
        Assert.Equal("SN8", paid.OrderNo);
        var pay = Requests("/cpay/pay").Last()["json"];
        Assert.Equal(("T100", "K100", "5000", WeChatCode), ((string)pay["terminal_sn"], (string)pay["terminal_key"], (string)pay["total_amount"], (string)pay["dynamic_id"]));
    }

    // LANVOVEX, BYPay: after 确定 these codes are settled by [支付查询], which records the pay with the gateway's
    // trade number once the gateway reports it paid in its own terms (LANVOVEX SUCCESS, BYPay LeShua's status 2).
    [Theory]
    [InlineData(EnumPaymentPlatForm.LANVOVEXPay, "/cpay/query", @"{""result_code"":""200"",""biz_response"":{""result_code"":""SUCCESS"",""data"":{""sn"":""SN8"",""trade_no"":""W8"",""order_status"":""SUCCESS""}}}", "SN8")]
    [InlineData(EnumPaymentPlatForm.BYPay, "/pay-gateway", @"""<leshua><resp_code>0</resp_code><result_code>0</result_code><status>2</status><leshua_order_id>L8</leshua_order_id><third_order_id>B0008</third_order_id><amount>5000</amount><pay_way>WXZF</pay_way></leshua>""", "L8")]
    public void LanvovexAndBYPayQuery_RecordThePaidCode(EnumPaymentPlatForm platform, string path, string paidReply, string trade)
    {
        CommBusiness.PaymentPlat = platform;
        Insert(Payway("03", "微信"));
        var sale = new t_sale_masterDto { saleid = "S8", billno = "B0008" };
        bool closed = false;
        var dialog = new OnlinePayViewModel(null, 50m, sale) { fkmTagTextBoxText = WeChatCode, _OkcloseAction = () => closed = true };

        dialog.QueryCommand.Execute(null);
        Assert.Null(sale.SalePaywayDtos);
        stub.Reply(path, paidReply);
        dialog.QueryCommand.Execute(null);

        Assert.True(closed);
        Assert.Equal(("03", 50m, trade), sale.SalePaywayDtos.Select(p => (p.payid, p.payamt, p.wxtrade)).Single());
    }

    private static string LeShuaSign(IEnumerable<(string Key, string Value)> fields) =>
        Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(string.Concat(fields.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value + "&")) + "key=K100")));

    private static string LeShuaReply(string status, string sign = null)
    {
        var fields = new[] { ("result_code", "0"), ("status", status), ("leshua_order_id", "L1"), ("third_order_id", "B0005A1"), ("amount", "880"), ("pay_way", "WXZF") };
        return "<leshua><resp_code>0</resp_code>" + string.Concat(fields.Select(f => $"<{f.Item1}>{f.Item2}</{f.Item1}>")) + $"<sign>{sign ?? LeShuaSign(fields)}</sign></leshua>";
    }

    // LeShua: the code itself goes out behind a WPF wait window (HttpRequestLoading), which can't run here; the
    // query that completes it can. Requests are signed (MD5 of the sorted fields and the key); a paid status counts only
    // with a valid reply signature, else it reads as failed (8).
    [Theory]
    [InlineData("0", true, 0, null)]
    [InlineData("2", true, 2, "PAID")]
    [InlineData("2", false, 8, null)]
    public void LeShuaQuery_PaidOnlyWithAValidSignature(string status, bool signed, int readStatus, string orderStatus)
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.LeShua;
        stub.Reply("/cgi-bin/lepos_pay_gateway.cgi", "\"" + LeShuaReply(status, signed ? null : "BAD") + "\"");

        var query = new PaymentBusiness().Query(null, "B0005A1");

        Assert.Equal((true, readStatus, orderStatus), (query.Success, query.LeShuaOrderStatus, query.OrderStatus));
        var form = (JObject)Requests("/cgi-bin/lepos_pay_gateway.cgi").Single()["form"];
        Assert.Equal(("query_status", "T100", "B0005A1"), ((string)form["service"], (string)form["merchant_id"], (string)form["third_order_id"]));
        Assert.Equal(LeShuaSign(form.Properties().Where(p => p.Name != "sign").Select(p => (p.Name, (string)p.Value))), (string)form["sign"]);
    }

    // The payment code's first two digits pick the channel (WeChat 10-15, Alipay 25-30 and 18, UnionPay 62), which
    // OnlinePay turns into the gateway's own code; with no gateway set up nothing is sent.
    [Theory]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "134567890123456789", "3")]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "287654321098765432", "1")]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "187654321098765432", "1")]
    [InlineData(EnumPaymentPlatForm.LeShua, "287654321098765432", "ZFBZF")]
    [InlineData(EnumPaymentPlatForm.BYPay, "6212345678901234567", "UPSMZF")]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "991234567890", "")]
    public void PayCodePrefix_PicksTheChannel(EnumPaymentPlatForm platform, string code, string gatewayCode)
    {
        CommBusiness.PaymentPlat = platform;
        var payment = new PaymentBusiness();

        Assert.Equal(gatewayCode, payment.ConvertPayWay(payment.CheckPayWay(code)));
    }

    [Fact]
    public void NoGatewaySetUp_FailsWithoutARequest()
    {
        var result = new PayBusiness().OnlinePay(WeChatCode, 10m, new t_sale_masterDto { billno = "B0006" });

        Assert.False(result.Success);
        Assert.Equal(Constants.PayFlatError, result.Message);
        Assert.Empty(JArray.Parse(stub.Requests()));
    }

    // The coupon dialog lists the member's coupons for this sale; at PayEnd points-as-cash takes the points off.
    [Fact]
    public void Coupons_AreListedForTheSale_AndPointsAreTakenOff()
    {
        stub.Reply("/vipInfo/searchVipFavList", Ok(@"{""list"":[{""id"":7,""name"":""满100减10""}]}"));
        stub.Reply("/vipInfo/vipReducePoint", Ok());
        var sale = new t_sale_masterDto { saleid = "S7", billno = "B0007", amt = 120 };
        var members = new ApiMemberBusiness();

        var coupons = members.GetMemeberAvailableCouponsList("V1", sale, new List<t_sale_projectDto>());
        Assert.True(members.VipReducePoint("V1", "C001", 200m).Success);

        Assert.Equal("满100减10", ((IEnumerable<VipMemberCouponsDto>)coupons.Data).Single().name);
        var asked = Requests("/vipInfo/searchVipFavList").Single()["form"];
        Assert.Equal(("V1", "B0007"), ((string)asked["vipid"], (string)JObject.Parse((string)asked["master"])["billno"]));
        var reduce = Requests("/vipInfo/vipReducePoint").Single()["form"];
        Assert.Equal(("V1", "C001", "200"), ((string)reduce["vipid"], (string)reduce["vipno"], (string)reduce["voucherPoint"]));
    }

    // A member's gift voucher for two of three fruit plates splits the line, each part priced by its own count; at
    // checkout the voucher's payment row is the gifted part (45.00 for 2), which the write-off and a refund then read.
    [Fact]
    public void GiftVoucherOnPartOfALine_PricesEachPartByItsCount_AndPaysTheGiftedPart()
    {
        Insert(Payway("01", "现金"), Payway("07", "礼券"));
        stub.Reply("/vipInfo/searchVipGiftList", Ok(@"{""list"":[{""id"":5,""giftid"":""G1"",""giftcode"":""GC5"",""giftname"":""赠果盘"",""qty"":2}]}"));
        stub.Reply("/vipInfo/giftWriteOff", Ok());
        var plates = new RoomDetailsDto { type = 1, productId = "G1", projectId = "", Name = "果盘", Count = 3, SellPrice = 22.5m, Price = 22.5m, OriginalPrice = 67.5m, ActualPrice = 67.5m, Discount = 100, IsSelected = true };
        var vm = PayWindow(new t_vip_infoDto { vipid = "V1", vipno = "8001", typeid = "T1" }, plates);
        Window.User = w =>
        {
            if (w.GetType().Name != "PayMemberCouponsView")
                return false;
            var dialog = (PayMemberCouponsViewModel)w.DataContext;   // the cashier ticks the voucher
            dialog.VipGiftCertificateDtoList[0].IsSelected = true;
            dialog.OKCommand.Execute(null);
            return w.DialogResult == true;
        };

        vm.MemberCouponsCommand.Execute(null);
        Window.User = null;
        Pick(vm, "01");
        vm.CheckOutCommand.Execute(null);

        Assert.Equal(new[] { (1m, 22.5m, 0m, 22.5m), (2m, 45m, 45m, 0m) }, vm.RoomDetailsList.Select(l => (l.Count, l.OriginalPrice, l.DiscountPrice, l.ActualPrice)));
        Assert.Equal((67.5m, 45m), (vm.TotalAmount, vm.DiscountAmount));
        Assert.Equal("2", (string)JArray.Parse((string)Form("/vipInfo/giftWriteOff")["giftlist"])[0]["qty"]);
        var voucher = Db.Query<t_sale_payway>("select * from t_sale_payway where favtype = 1").Single();
        Assert.Equal((45m, 2), (voucher.payamt, voucher.giftqty));
    }

    // The deposits of the hand cards offset the amount due; what the server wrote off comes back as received.
    [Fact]
    public void DepositOffset_WritesOffTheHandCardsDeposits()
    {
        stub.Reply("/saledeposit/writeoffDeposit", Ok(@"[{""billid"":""D1"",""payid"":""01"",""payname"":""现金"",""payamt"":100},{""billid"":""D2"",""payid"":""03"",""payname"":""微信"",""payamt"":50}]"));

        var result = new ApiRoomBusiness().WriteoffDeposit("H1,H2", 150m.ToString());

        Assert.True(result.Success);
        Assert.Equal(150m, ((IEnumerable<DepositInfo>)result.Data).Sum(d => d.payamt));
        var form = Requests("/saledeposit/writeoffDeposit").Single()["form"];
        Assert.Equal(("H1,H2", "150"), ((string)form["roomhandcardid"], (string)form["writeamt"]));
    }

    // The print / shoe-print switches of the pay window are kept for the next checkout.
    [Fact]
    public void PrintSwitches_AreKept()
    {
        var parameters = new ParamBusiness();

        parameters.UpdateMemoryParameter("1");
        parameters.UpdateShoeParameter("1");
        parameters.UpdateMemoryParameter("0");

        Assert.Equal(("0", "1"), (parameters.GetMemoryParameter(), parameters.GetShoeParameter()));
    }

    /// <summary>The pay window of a 150 foot bath, on which the cashier picks a platform's voucher payway: its dialog
    /// takes the code and looks it up (a cash voucher, dealprice 88), then checkout verifies it on the platform.</summary>
    private PayViewModel PayByPlatformVoucher(string payid)
    {
        CommBusiness.TuanGou401Service = 1;
        Insert(Payway("01", "现金"), Payway(payid, payid));
        stub.Reply("/douyin/getDyCoupunInfo", Ok(@"{""code"":""M2"",""name"":""100元代金券"",""dytype"":2,""productprice"":100,""dealprice"":88,""usescope"":""11"",""itemlimit"":0,""verify_token"":""VT2"",""order_id"":""ORD2"",""certificates"":[""CERT2""]}"));
        var vm = PayWindow(null, Line("PJ1", 150));
        Window.User = w =>
        {
            if (w.GetType().Name != "PayDouYinView")
                return false;
            var dialog = (PayDouYinViewModel)w.DataContext;
            dialog.Fno = "987654321";
            dialog.OKCommand.Execute(null);
            return w.DialogResult == true;
        };
        Pick(vm, payid);
        return vm;
    }

    // A voucher the platform refuses at checkout leaves the bill as it was: the rest paid in cash saves the bill
    // at its whole amount, on lines that add up to it.
    [Theory]
    [InlineData("douyin")]
    [InlineData("meituantuangou")]
    [InlineData("kuaishou")]
    public void RefusedPlatformVoucher_LeavesTheBillAsItWas(string payid)
    {
        stub.Reply("/douyin/prepare", @"{""retcode"":1,""retmsg"":""券码已使用""}");
        var vm = PayByPlatformVoucher(payid);
        Window.User = null;

        Pick(vm, "01");
        vm.CheckOutCommand.Execute(null);

        Assert.Equal((150m, 150m), (Db.ExecuteScalar<decimal>("select amt from t_sale_master"), Db.ExecuteScalar<decimal>("select payment from t_sale_master")));
        Assert.Equal(150m, Db.ExecuteScalar<decimal>("select sum(amt) from t_sale_project"));
    }

    // Cancelling a checkout that a platform voucher part-paid takes the voucher back on its platform.
    [Fact]
    public void CancelCheckout_TakesThePlatformVoucherBack()
    {
        stub.Reply("/douyin/prepare", Ok());
        stub.Reply("/douyin/cancelPrepare", Ok());
        var vm = PayByPlatformVoucher("douyin");
        Window.User = w => w.GetType().Name == "CMessageBoxWindow" && AnswerYes(w);   // 已有付款，是否取消结算？

        vm.CloseCommand.Execute(null);

        Assert.Equal(vm.saleMaster.saleid, (string)Form("/douyin/cancelPrepare")["saleid"]);
    }

    // Cancelling gives back the deposits written off and unlocks the hand cards' bill.
    [Fact]
    public void CancelCheckout_ReturnsTheDeposits_AndUnlocksTheBill()
    {
        stub.Reply("/saledeposit/cancelledWriteoffDeposit", Ok());
        stub.Reply("/salebill/nolockBill", Ok());
        string deposits = Newtonsoft.Json.JsonConvert.SerializeObject(new[] { new DepositInfo { billid = "D1", payamt = 100 } });

        Assert.True(new ApiRoomBusiness().CancelledWriteoffDeposit("H1,H2", deposits).Success);
        Assert.True(new ApiRoomBusiness().NolockBill("", "H1,H2").Success);

        var cancel = Requests("/saledeposit/cancelledWriteoffDeposit").Single()["form"];
        Assert.Equal(("H1,H2", "D1"), ((string)cancel["roomhandcardid"], (string)JArray.Parse((string)cancel["retpaylist"])[0]["billid"]));
        Assert.Equal("H1,H2", (string)Requests("/salebill/nolockBill").Single()["form"]["handcardids"]);
    }

    // A reduction below the cashier's minimum discount is raised to that minimum, in the amount too.
    [Fact]
    public void CreditBelowTheMinimumDiscount_CreditsOnlyUpToIt()
    {
        CommBusiness.systemParam.SysUserModel.dsc = 80;
        bool closed = false;
        var dialog = new CreditAmountViewModel(() => closed = true, 100) { DCreditAmount = 50, Discount = "5.00" };

        dialog.OkCommand.Execute(null);
        dialog.OkCommand.Execute(null);

        Assert.Equal((true, 20m), (closed, dialog.DCreditAmount));
    }

    // A credit typed above the payment credits it all at discount 0, which the cashier's minimum discount refuses.
    [Fact]
    public void CreditAboveThePayment_IsHeldToTheMinimumDiscount()
    {
        CommBusiness.systemParam.SysUserModel.dsc = 80;
        bool closed = false;
        var dialog = new CreditAmountViewModel(() => closed = true, 100) { Discount = "10.00", CreditAmount = "150" };

        dialog.TextChangedCommand.Execute(new System.Windows.Controls.TextBox { Name = "ActualPrice", IsFocused = true });
        dialog.OkCommand.Execute(null);

        Assert.True(Said("当前收银员最低折扣80%"));
        Assert.False(closed);
    }

    // The discount box refuses a rate above 10 as it is typed, with decimals too (10.5 would credit a negative amount).
    [Theory]
    [InlineData("10.", "5", true)]
    [InlineData("9.", "5", false)]
    public void DiscountRateAboveTen_IsRefusedAsTyped(string text, string typed, bool refused)
    {
        var view = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(   // its XAML is not loaded here
            typeof(CreditAmountViewModel).Assembly.GetType("VelmeVel.View.PayFolder.CreditAmountView"));
        const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        view.GetType().GetField("DiscountRate", own).SetValue(view, new System.Windows.Controls.TextBox { Text = text });
        var typing = new System.Windows.Input.TextCompositionEventArgs(typed);

        view.GetType().GetMethod("DiscountRate_PreviewTextInput", own).Invoke(view, new object[] { null, typing });

        Assert.Equal(refused, typing.Handled);
    }

    // A deposit refund that fails is told with the server's message; OK again sends only the deposits not yet refunded.
    [Fact]
    public void DepositRefundRetried_SendsOnlyTheFailedDeposit()
    {
        stub.Reply("/saledeposit/retpayDeposit", Ok());
        stub.Reply("/saledeposit/retpayDeposit", @"{""retcode"":1,""retmsg"":""退款失败""}", @"{""billid"":""D2""}");
        bool closed = false;
        var deposits = new ObservableCollection<DepositInfo> { new() { billid = "D1", ktamt = 100 }, new() { billid = "D2", ktamt = 50 } };
        var dialog = new PayDepositWriteDownViewModel(deposits, "H1", 150) { _OkcloseAction = () => closed = true };

        dialog.OkCommand.Execute(null);
        stub.Reply("/saledeposit/retpayDeposit", Ok(), @"{""billid"":""D2""}");
        dialog.OkCommand.Execute(null);

        Assert.True(closed);
        Assert.True(Said("退款失败"));
        Assert.Equal(new[] { "D1", "D2", "D2" }, Forms("/saledeposit/retpayDeposit").Select(f => (string)f["billid"]));
    }

    // Removing a room from a rounded bill rounds the rest once.
    [Fact]
    public void RemovingARoomAfterRounding_RoundsTheRestOnce()
    {
        CommBusiness.systemParam.AmountHandle = "1";
        CommBusiness.systemParam.AmountHandleType = "2";
        Insert(Payway("01", "现金"));
        var other = Line("PJ2", 20);
        other.roomid = "R2";
        var vm = PayWindow(null, Line("PJ1", 100.4m), other);

        vm.DeleteCommand.Execute("R2");

        Assert.Equal((0.4m, 100m), (vm.MaLingAmount, vm.ReceivableAmount));
    }

    // The deposits of the hand card and of the room are each counted once.
    [Fact]
    public void HandCardAndRoomDeposits_AreCountedOnce()
    {
        CommBusiness.OperationMode = "1";
        Insert(Payway("01", "现金"));
        stub.Reply("/saledeposit/writeoffDeposit", Ok(@"[{""billid"":""D1"",""payid"":""01"",""payamt"":30}]"));
        var line = Line("PJ1", 100);
        line.handcardid = "H1";

        var vm = PayWindow(null, line);

        Assert.Equal((60m, 40m), (vm.DepositAmt, vm.ReceivableAmount));
    }

    // A project (or the service fee) left out of the discount package picked next goes back to its list price.
    [Theory]
    [InlineData("PJ1")]
    [InlineData("00000000000000000001")]
    public void NextPackageWithoutTheProject_RestoresItsListPrice(string projectId)
    {
        Insert(Payway("01", "现金"));
        Insert(new t_discount_master { spid = 1, sid = 1, billid = "DSP", name = "特价", dtype = 1, status = 1, jsfdiscount = 80 },
               new t_discount_master { spid = 1, sid = 1, billid = "D9", name = "9折", dtype = 0, status = 1, jsfdiscount = 100 });
        Insert(new t_discount_detail_project { spid = 1, sid = 1, mbillid = "DSP", projectid = "PJ1", lprice = 80 });
        var vm = PayWindow(null, Line(projectId, 100));

        vm.SelectDiscountBillid = "DSP";
        vm.SelectDiscountBillid = "D9";

        Assert.Equal((100m, 100m, 100m), (vm.RoomDetailsList[0].ActualPrice, vm.RoomDetailsList[0].Price, vm.ReceivableAmount));
    }

    // The sale keeps the bed's name as it is, also when a member's sale writes its lines twice.
    [Fact]
    public void MembersSale_KeepsTheBedName()
    {
        CommBusiness.OperationMode = "0";
        Insert(Payway("01", "现金"));
        var line = Line("PJ1", 100);
        (line.roomid, line.roomname, line.bedid, line.bedname) = ("R1", "101", "B1", "1床");
        var vm = PayWindow(new t_vip_infoDto { vipid = "V1", vipno = "8001", typeid = "T1" }, line);

        Pick(vm, "01");
        vm.CheckOutCommand.Execute(null);

        Assert.Equal("1床", Db.ExecuteScalar<string>("select bednames from t_sale_master"));
    }

    // A signed bill whose reversal the server refuses stays charged, and the cashier is told so.
    [Fact]
    public void CancelCheckout_RefusedSignedBillReversal_IsNotCalledReturned()
    {
        Insert(Payway("01", "现金"), Payway("10", "会员签单"));
        stub.Reply("/vipInfo/vipWrittenPay", Ok());
        var member = new t_vip_infoDto { vipid = "V1", vipno = "8001", name = "李四", typeid = "T1", password = "123456", writtenflag = 1, writtenamt = 500 };
        var vm = PayWindow(member, Line("PJ1", 100));
        Window.User = w =>
        {
            if (w.GetType().Name != "MemberPayView")
                return false;
            dynamic dialog = w.DataContext;
            dialog.MemberPwd = "123456";
            dialog.OkCommand.Execute(null);
            return w.DialogResult == true;
        };
        vm.PaymentAmount = "40";
        Pick(vm, "10");
        stub.Reply("/vipInfo/vipWrittenPay", @"{""retcode"":1,""retmsg"":""冲回失败""}");
        Window.User = w => w.GetType().Name == "CMessageBoxWindow" && AnswerYes(w);   // 已有付款，是否取消结算？

        vm.CloseCommand.Execute(null);

        Assert.Equal(-40m, decimal.Parse((string)Requests("/vipInfo/vipWrittenPay").Last()["form"]["amt"]));
        Assert.True(Said("冲回失败"));
        Assert.False(Said(vm.saleMaster.billno + "取消结算\r\n相关币种金额已原路退回！"));
    }

    // A bill reduction of 20 takes 20 off a member's line already discounted from 100 to 90.
    [Fact]
    public void BillReductionPromotion_TakesItsAmountOffAMembersDiscountedLine()
    {
        var promotion = new PromotionDto
        {
            billid = "M1", name = "满50减20", billtype = 3, pcflag = 1, expendflag = 1, itemtype = 1, effectflag = 1, effectday = "1111111",
            startdate = DateTime.Today.AddDays(-1), enddate = DateTime.Today.AddDays(1), projectlist = new(), productlist = new(),
            timelist = new() { new TimelistItem { starttime = new DateTime(1970, 1, 1), endtime = new DateTime(1970, 1, 1, 23, 59, 0) } },
            fulldecrementlist = new() { new FulldecrementlistItem { meamt = 50, mjamt = 20 } },
        };
        var lines = new ObservableCollection<RoomDetailsDto> { new() { type = 1, onlyid = "O1", productId = "G1", Count = 1, SellPrice = 100, OriginalPrice = 100, DiscountPrice = 10, ActualPrice = 90, IsSelected = true } };
        Window.User = w =>
        {
            if (w.GetType().Name != "PayPromotionView")
                return false;
            ((PayPromotionViewModel)w.DataContext).OKCommand.Execute(null);   // the first promotion is preselected
            return w.DialogResult == true;
        };

        VelmeVel.ViewModel.Promotion.PromotionService.GetPresent(new t_vip_infoDto { vipid = "V1", typeid = "T1" }, lines, new List<PromotionDto> { promotion }, out _);

        Assert.Equal((70m, 70m), (lines[0].ActualPrice, lines[0].Price));
    }
}
