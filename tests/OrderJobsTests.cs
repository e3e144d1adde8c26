using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelmeVel.Update;
using VelmeVel.ViewModel.DataQueryFolder;
using PayBusiness = ComBusinessLayer.BaseBusiness.PayBusiness;

using static Tests.WebApiStubFixture;

namespace Tests;

/// <summary>Orders, returns, stock and online orders, through the business calls of the order
/// list, return, reverse, online order and setting view models.</summary>
[Collection(LocalDb.Name)]
public class OrderJobsTests : StubTests, IClassFixture<SaleMaps>
{
    public OrderJobsTests(WebApiStubFixture stub) : base(stub)
    {
        UseStubGateways();
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.Nothing;
    }

    private static t_sale_paywayDto Line(string payid, string payname, decimal amt, string wxtrade = null) =>
        new() { sid = 1, spid = 1, saleid = "S1", payid = payid, payname = payname, payamt = amt, rramt = amt, rate = 1, wxtrade = wxtrade, wxclientid = wxtrade == null ? null : "B0001_1" };

    // The order detail window loads the sale from the server and shows its products among the project lines.
    [Fact]
    public void OrderDetail_ShowsTheProductsWithTheProjects()
    {
        stub.Reply("/sale/getSaleInfo", Ok(new
        {
            t_sale_master = new { saleid = "S1", billno = "B0001", amt = 160 },
            t_sale_project = new[] { new { projectid = "J1", projectname = "足疗", qty = 1, price = 100, amt = 100 } },
            t_sale_product = new[] { new { productid = "P1", productname = "茶", qty = 2, price = 30, amt = 60 } },
            t_sale_payway = new[] { new { payid = "01", payname = "现金", payamt = 160 } },
        }));

        var sale = (t_sale_masterDto)new ApiOrderBusiness().GetOderDetails("S1").Data;
        var detail = new ReturnBusiness().GetOrderDetail(sale);

        Assert.Equal("S1", (string)Requests("/sale/getSaleInfo").Single()["form"]["saleid"]);
        Assert.Equal("B0001", sale.billno);
        Assert.Equal(new[] { "足疗 100", "茶 60" }, ((List<t_sale_projectDto>)detail.Data).Select(p => $"{p.projectname} {p.amt:0}"));
        Assert.Equal("现金", ((List<t_sale_paywayDto>)detail.Data2).Single().payname);
    }

    private const string RefundOk = @"{""result_code"":""200"",""biz_response"":{""result_code"":""REFUND_SUCCESS"",""data"":{""trade_no"":""R9"",""sn"":""SN9"",""payway"":""3""}}}";

    // A return the original way refunds the WeChat line through the gateway by its trade number, in cents; while
    // the gateway doesn't accept the refund the return stops with its message (no return bill is made).
    [Fact]
    public void ReturnOrder_RefundsTheWeChatLine_OnlyOnceTheGatewayAccepts()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.ShouQianBa;
        var lines = new List<t_sale_paywayDto> { Line("01", "现金", 40), Line("03", "微信", 60.5m, "SN9") };

        var refused = new ReturnBusiness().ReturnMoney(lines, "B0001");
        stub.Reply("/upay/v2/refund", RefundOk);
        var refunded = new ReturnBusiness().ReturnMoney(lines, "B0001");

        Assert.False((bool)refused[0]);
        Assert.Contains("no reply set", (string)refused[1]);
        Assert.True((bool)refunded[0]);
        var refund = Requests("/upay/v2/refund").Last()["json"];
        Assert.Equal(("SN9", "6050", "T100"), ((string)refund["sn"], (string)refund["refund_amount"], (string)refund["terminal_sn"]));
    }

    // Refund rules of the gateways: ShouQianBa counts a refund in progress as done; LANVOVEX refunds the out_trade_no
    // with refund type 3 for WeChat (else 1) and counts only code 200.
    [Theory]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "/upay/v2/refund", @"{""result_code"":""200"",""biz_response"":{""result_code"":""REFUND_IN_PROGRESS"",""data"":{""trade_no"":""R9"",""sn"":""SN9"",""payway"":""3""}}}", "03", true, "sn", "SN9")]
    [InlineData(EnumPaymentPlatForm.ShouQianBa, "/upay/v2/refund", @"{""result_code"":""200"",""biz_response"":{""result_code"":""REFUND_ERROR"",""error_code"":""E1"",""error_message"":""余额不足""}}", "03", false, "sn", "SN9")]
    [InlineData(EnumPaymentPlatForm.LANVOVEXPay, "/cpay/refund", @"{""code"":""200"",""msg"":""""}", "03", true, "payway", "3")]
    [InlineData(EnumPaymentPlatForm.LANVOVEXPay, "/cpay/refund", @"{""code"":""200"",""msg"":""""}", "04", true, "payway", "1")]
    [InlineData(EnumPaymentPlatForm.LANVOVEXPay, "/cpay/refund", @"{""code"":""500"",""msg"":""订单不存在""}", "04", false, "out_trade_no", "SN9")]
    public void GatewayRefund_Rules(EnumPaymentPlatForm platform, string path, string reply, string payid, bool success, string field, string sent)
    {
        CommBusiness.PaymentPlat = platform;
        stub.Reply(path, reply);

        var result = new ReturnBusiness().ReturnMoney(new List<t_sale_paywayDto> { Line(payid, "扫码", 10, "SN9") }, "B0001");

        Assert.Equal(success, (bool)result[0]);
        Assert.Equal(sent, (string)Requests(path).Single()["json"][field]);
    }

    // A WeChat/Alipay line with nothing to refund stops the whole return before any refund is sent.
    [Fact]
    public void OnlineLineWithoutAmount_StopsTheReturnBeforeAnyRefund()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.ShouQianBa;

        var result = new ReturnBusiness().ReturnMoney(new List<t_sale_paywayDto> { Line("04", "支付宝", 0, "SN8"), Line("03", "微信", 10, "SN9") }, "B0001");

        Assert.Equal((false, "支付宝 退款金额为零"), ((bool)result[0], (string)result[1]));
        Assert.Empty(Requests("/upay/v2/refund"));
    }

    private static t_sale_masterDto StoredSale(string saleid)
    {
        var sale = new t_sale_masterDto
        {
            saleid = saleid, billno = "B" + saleid, sid = 1, spid = 1, status = 1, paystatus = 1, billdate = DateTime.Now, createtime = DateTime.Now, amt = 100, payment = 100,
            SalePaywayDtos = new() { Line("01", "现金", 100) },
            SaleProductDtos = new() { new t_sale_productDto { sid = 1, spid = 1, saleid = saleid, productid = "P1", productname = "茶", qty = 1, price = 100, amt = 100 } },
        };
        sale.SalePaywayDtos[0].saleid = saleid;
        Assert.True(new PayBusiness().CreateOrder(sale));
        return sale;
    }

    // A partial return is kept as a bill to upload, so the upload straight after it sends the refund to the server.
    [Fact]
    public void PartReturn_IsSentByTheUploadAfterIt()
    {
        var sale = StoredSale("S1");
        var returns = new ReturnBusiness();
        var bill = returns.NewPartReturnMaster(sale, 100);
        (bill.saleid, bill.billno, bill.billdate, bill.paystatus) = ("R1", "BR1", DateTime.Now, 1);
        var line = new t_sale_projectDto { sid = 1, spid = 1, saleid = "S1", productid = "P1", projectname = "茶", qty = 1, price = 100, amt = 100, currentrtnqty = 1 };
        Assert.True(returns.SavePartReturnBill(bill, new() { line }, new() { Line("01", "现金", 100) }).Success);

        new ApiOrderBusiness().UpLoadSaleInfo(true);

        var sent = JArray.Parse((string)Requests("/sale/saleflow.do").Single()["form"]["data"]).Select(b => b["t_sale_master"][0]);
        Assert.Contains(sent, m => (string)m["saleid"] == "R1" && (string)m["returnbillno"] == "BS1" && (decimal)m["amt"] == -100);
    }

    // Once the server has reversed the order, its local payments go, its lines leave the store's figures and the
    // order is flagged reversed; a reversal the server refuses changes nothing here.
    [Fact]
    public void ReverseCheckout_ClearsThePaymentsOnlyWhenTheServerReverses()
    {
        StoredSale("S1");
        var orders = new OrderBusiness();

        var refused = new ApiOrderBusiness().NewOrderRetPay("S1");
        stub.Reply("/sale/newretPay", Ok(null));
        Assert.True(new ApiOrderBusiness().NewOrderRetPay("S1").Success);
        orders.DeleteSalePayway("S1");
        orders.UpdateOderReturnpay("S1", 1);

        Assert.False(refused.Success);
        Assert.Equal(new[] { "S1", "S1" }, Requests("/sale/newretPay").Select(r => (string)r["form"]["saleid"]));
        Assert.Equal(0, Db.ExecuteScalar<int>("select count(*) from t_sale_payway where saleid = 'S1'"));
        Assert.Equal(-1, Db.ExecuteScalar<int>("select sid from t_sale_product where saleid = 'S1'"));
        Assert.Equal(1, Db.ExecuteScalar<int>("select returnpay from t_sale_master where saleid = 'S1'"));
    }

    // The reversed order is paid again: the server gets the new payments, the local order keeps them and is no
    // longer flagged reversed.
    [Fact]
    public void ResettleReversedOrder_SendsAndKeepsTheNewPayments()
    {
        StoredSale("S1");
        var orders = new OrderBusiness();
        orders.DeleteSalePayway("S1");
        orders.UpdateOderReturnpay("S1", 1);
        stub.Reply("/sale/newPay", Ok(null));
        var payways = new List<t_sale_paywayDto> { Line("03", "微信", 100, "SN7") };

        Assert.True(new ApiOrderBusiness().OrderNewPay("S1", payways, payways.Sum(i => i.changeamt).ToString(), payways.Sum(i => i.payamt).ToString()).Success);
        Assert.True(orders.UpdateSalePayway("S1", payways));
        orders.UpdateOderReturnpay("S1", 0);

        var form = Requests("/sale/newPay").Single()["form"];
        Assert.Equal(("S1", "100", "SN7"), ((string)form["saleid"], (string)form["payment"], (string)JArray.Parse((string)form["t_sale_payway"])[0]["wxtrade"]));
        Assert.Equal("03", Db.ExecuteScalar<string>("select payid from t_sale_payway where saleid = 'S1'"));
        Assert.Equal(0, Db.ExecuteScalar<int>("select returnpay from t_sale_master where saleid = 'S1'"));
    }

    // The daily statement is asked for this machine over the chosen hours; its lines count the bills per payway.
    [Fact]
    public void DailyStatement_IsAskedForThisMachine_AndCountsTheBills()
    {
        CommBusiness.MachNo = "003";
        stub.Reply("/cashrecon/dailyStatement", Ok(new
        {
            sumdata = new { saleamt = 880, payamt = 860 },
            list = new[] { new { payway = "现金", payamt = 500, billnum = 3 }, new { payway = "微信", payamt = 360, billnum = 2 } },
        }));

        var result = new ApiOrderBusiness().GetDailyStatement(new DateTime(2025, 3, 1, 8, 0, 0), new DateTime(2025, 3, 2, 8, 0, 0));

        var form = Requests("/cashrecon/dailyStatement").Single()["form"];
        Assert.Equal(("2025-03-01 08:00:00", "2025-03-02 08:00:00", "003"), ((string)form["logintime"], (string)form["logouttime"], (string)form["machno"]));
        Assert.Equal(860m, ((t_sale_obvinorDto)result.Data).payamt);
        Assert.Equal(new[] { "现金 3", "微信 2" }, ((List<t_sale_obvinor_detailDto>)result.Data2).Select(d => $"{d.payway} {d.salecnt}"));
    }

    // The stock page lists all the store's containers (one unpaged call).
    [Fact]
    public void StockQuery_ListsTheContainers()
    {
        stub.Reply("/container/findList", Ok(new { list = new[] { new { counterid = "C1", countername = "吧台" }, new { counterid = "C2", countername = "仓库" } } }));

        var result = new ApiStockBusiness().GetContainerList();

        Assert.True(result.Success);
        Assert.Equal(new[] { "吧台", "仓库" }, ((List<t_bi_counterDto>)result.Data).Select(c => c.countername));
        Assert.Equal("0", (string)Requests("/container/findList").Single()["form"]["is_page"]);
    }

    // The online order page lists the mall orders of the day, newest first, with the total, and opens one's lines.
    [Fact]
    public void OnlineOrders_AreListedAndOpened()
    {
        stub.Reply("/order/getMallOrderList", Ok(new { total = 31, list = new[] { new { saleid = "M1", billno = "W0001", amt = 99 } } }));
        stub.Reply("/order/getMallOrderDetailed", Ok(new { projectlist = new[] { new { projectname = "SPA", qty = 1, amt = 99 } }, paywaylist = new[] { new { payid = "03", payamt = 99 } } }));

        var list = new ApiOrderBusiness().GetOnlineOderList(new DateTime(2025, 3, 1, 8, 0, 0), new DateTime(2025, 3, 2, 8, 0, 0), "", "", "", 2, 15);
        var detail = (t_sale_masterDto)new ApiOrderBusiness().GetOnlineOderDetails("M1").Data;

        Assert.Equal("W0001", ((IEnumerable<t_sale_masterDto>)list.Data).Single().billno);
        Assert.Equal(31, ((t_salemasterdata)list.Data2).total);
        var form = Requests("/order/getMallOrderList").Single()["form"];
        Assert.Equal(("2025-03-01 08:00:00", "2", "15", "desc"), ((string)form["startdate"], (string)form["page"], (string)form["pagesize"], (string)form["type"]));
        Assert.Equal(("SPA", 99m), (detail.SaleProjectDtos.Single().projectname, detail.SalePaywayDtos.Single().payamt));
    }

    // Refunding an online order the original way refunds its WeChat payment (LANVOVEX), then keeps the return
    // bill (negative, pointing at the order) and uploads it.
    [Fact]
    public void OnlineRefund_RefundsThePayment_AndUploadsTheReturnBill()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.LANVOVEXPay;
        stub.Reply("/cpay/refund", @"{""code"":""200"",""msg"":""""}");
        Assert.True((bool)new ReturnBusiness().ReturnMoney(new List<t_sale_paywayDto> { Line("03", "微信", 99, "SN6") }, "W0001")[0]);

        var bill = new t_sale_masterDto
        {
            saleid = "S9", billno = "B0009", returnbillno = "W0001", sid = 1, spid = 1, status = 1, paystatus = 1, billflag = 1, mallorderflag = 1,
            billdate = DateTime.Now, createtime = DateTime.Now, amt = -99, payment = -99, SalePaywayDtos = new() { Line("03", "微信", -99, "SN6") },
        };
        bill.SalePaywayDtos[0].saleid = "S9";
        Assert.True(new PayBusiness().CreateOrder(bill));
        long id = Db.ExecuteScalar<long>("select id from t_sale_master where saleid = 'S9'");
        stub.Reply("/sale/saleflow.do", Ok(new[] { new { retcode = 0, data = id } }));
        Assert.True(new ApiOrderBusiness().UpLoadSaleInfo(true));

        Assert.Equal("SN6", (string)Requests("/cpay/refund").Single()["json"]["out_trade_no"]);
        var sent = JArray.Parse((string)Requests("/sale/saleflow.do").Single()["form"]["data"]).Single()["t_sale_master"][0];
        Assert.Equal(("W0001", -99m, 1), ((string)sent["returnbillno"], (decimal)sent["amt"], (int)sent["mallorderflag"]));
        Assert.Equal(1, Db.ExecuteScalar<int>("select upflag from t_sale_master where saleid = 'S9'"));
    }

    // The refund window of an online order whose lines the server refused: OK with the original way (preselected)
    // does nothing: no question, no refund, no return bill.
    [Fact]
    public void OnlineRefund_OrderNotLoaded_OriginalWayDoesNothing()
    {
        stub.Reply("/order/getMallOrderDetailed", @"{""retcode"":1,""retmsg"":""订单不存在"",""data"":null}");
        System.Windows.Window.User = AnswerYes;
        var vm = new VelmeVel.ViewModel.OnlineDataQueryFolder.OnlineOrderReturnViewModel(new t_sale_masterDto { saleid = "M1", billno = "W0001", amt = 99 });
        int shown = WindowsShown();

        vm.OKCommand.Execute(null);

        Assert.True(Said("订单不存在"));
        Assert.Empty(MessageBoxTexts(shown));
        Assert.Equal(new[] { "/order/getMallOrderDetailed" }, JArray.Parse(stub.Requests()).Select(r => (string)r["path"]));
        Assert.Equal(0, Db.ExecuteScalar<int>("select count(*) from t_sale_master"));
    }

    // OK again on an online refund after a failure: the card visit given back and the WeChat refund made are not done
    // twice (the refund refused at first, then the return bill not saved), and the bill kept at last offsets the sale.
    [Fact]
    public void OnlineRefund_OkAgain_GivesTheVisitAndTheMoneyBackOnce()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.LANVOVEXPay;
        stub.Reply("/order/getMallOrderDetailed", Ok(new { servicelist = new object[0], productlist = new object[0], projectlist = new[] { new { projectname = "SPA", paytype = 3 } }, paywaylist = new[] { Line("03", "微信", 99, "SN6") } }));
        stub.Reply("/vipInfo/saleVipCardTimes", Ok());
        stub.Reply("/cpay/refund", @"{""code"":""500"",""msg"":""余额不足""}");
        System.Windows.Window.User = w => w.GetType().Name == "OnlinePayRefundWarning" || AnswerYes(w);
        var vm = new VelmeVel.ViewModel.OnlineDataQueryFolder.OnlineOrderReturnViewModel(new t_sale_masterDto { saleid = "M1", billno = "W0001", amt = 99 }) { _OkcloseAction = () => { } };

        vm.OKCommand.Execute(null);
        stub.Reply("/cpay/refund", @"{""code"":""200"",""msg"":""""}");
        Db.Execute("create trigger nopay before insert on t_sale_payway begin select raise(abort, 'full'); end");
        vm.OKCommand.Execute(null);
        Db.Execute("drop trigger nopay");
        vm.OKCommand.Execute(null);

        Assert.True(Said("余额不足") && Said("退款失败"));
        Assert.Equal((1, 2), (Requests("/vipInfo/saleVipCardTimes").Count, Requests("/cpay/refund").Count));
        Assert.Equal((-99m, -99m), (Db.ExecuteScalar<decimal>("select amt from t_sale_master"), Db.ExecuteScalar<decimal>("select payamt from t_sale_payway")));
    }

    // A cash refund of an online order keeps a return bill whose cash line offsets the sale, as its amounts do.
    [Fact]
    public void OnlineRefund_InCash_KeepsANegativeCashLine()
    {
        stub.Reply("/order/getMallOrderDetailed", Ok(new { servicelist = new object[0], productlist = new object[0], projectlist = new object[0], paywaylist = new[] { Line("03", "微信", 99, "SN6") } }));
        System.Windows.Window.User = AnswerYes;
        var vm = new VelmeVel.ViewModel.OnlineDataQueryFolder.OnlineOrderReturnViewModel(new t_sale_masterDto { saleid = "M1", billno = "W0001", amt = 99 }) { _OkcloseAction = () => { }, SelectPaywayId = "1" };

        vm.OKCommand.Execute(null);

        Assert.Equal(("01", -99m, -99m), (Db.ExecuteScalar<string>("select payid from t_sale_payway"), Db.ExecuteScalar<decimal>("select rramt from t_sale_payway"), Db.ExecuteScalar<decimal>("select amt from t_sale_master")));
    }

    // OK again on a return the original way after the refund was refused gives the card visit back only once.
    [Fact]
    public void ReturnOrder_OkAgain_GivesTheVisitBackOnce()
    {
        CommBusiness.PaymentPlat = EnumPaymentPlatForm.LANVOVEXPay;
        stub.Reply("/sale/getSaleInfo", Ok(new { t_sale_master = new { saleid = "S1" }, t_sale_product = new object[0], t_sale_project = new[] { new { projectname = "SPA", paytype = 3 } }, t_sale_payway = new[] { Line("03", "微信", 99, "SN6") } }));
        stub.Reply("/vipInfo/saleVipCardTimes", Ok());
        stub.Reply("/cpay/refund", @"{""code"":""500"",""msg"":""余额不足""}");
        System.Windows.Window.User = w => w.GetType().Name == "OnlinePayRefundWarning" || w.GetType().Name == "CMessageBoxWindow" && AnswerYes(w);
        var vm = new OrderReturnViewModel(new t_sale_masterDto { saleid = "S1", billno = "B0001", amt = 99 }) { _OkcloseAction = () => { } };

        vm.OKCommand.Execute(null);
        stub.Reply("/cpay/refund", @"{""code"":""200"",""msg"":""""}");
        vm.OKCommand.Execute(null);

        Assert.True(Said("余额不足"));
        Assert.Equal((1, -99m), (Requests("/vipInfo/saleVipCardTimes").Count, Db.ExecuteScalar<decimal>("select amt from t_sale_master")));
    }

    // A cash return of an order keeps a return bill whose cash line offsets the sale, as its amounts do.
    [Fact]
    public void ReturnOrder_InCash_KeepsANegativeCashLine()
    {
        stub.Reply("/sale/getSaleInfo", Ok(new { t_sale_master = new { saleid = "S1" }, t_sale_product = new object[0], t_sale_project = new object[0], t_sale_payway = new[] { Line("03", "微信", 99, "SN6") } }));
        System.Windows.Window.User = w => w.GetType().Name == "CMessageBoxWindow" && AnswerYes(w);
        var vm = new OrderReturnViewModel(new t_sale_masterDto { saleid = "S1", billno = "B0001", amt = 99 }) { _OkcloseAction = () => { }, SelectPaywayId = "1" };

        vm.OKCommand.Execute(null);

        Assert.Equal(("01", -99m, -99m), (Db.ExecuteScalar<string>("select payid from t_sale_payway"), Db.ExecuteScalar<decimal>("select rramt from t_sale_payway"), Db.ExecuteScalar<decimal>("select amt from t_sale_master")));
    }

    // The order settings (auto-print, voice) are saved for this store and read back when the window opens again.
    [Fact]
    public void OrderSettings_AreSavedAndReadBack()
    {
        var parameters = new ParamBusiness();
        Assert.Equal("0", parameters.GetParameter("AutomaticPrintingflag"));

        parameters.UpdateParameter(new List<Models.DBModels.t_bi_parameter>
        {
            new() { code = "VoiceBroadcastingflag", sid = CommBusiness.SID, spid = CommBusiness.SPID, type = "MemoryParam", value = "0" },
            new() { code = "AutomaticPrintingflag", sid = CommBusiness.SID, spid = CommBusiness.SPID, type = "MemoryParam", value = "1" },
        });

        Assert.Equal(("1", "0"), (parameters.GetParameter("AutomaticPrintingflag"), parameters.GetParameter("VoiceBroadcastingflag")));
    }

    // A member-app order pushed to this machine (458) is announced by the voice setting (语音播报), not by the
    // print setting (自动打印): with voice on and printing off it is announced (the amount spoken is logged).
    [Fact]
    public void PushedOrder_IsAnnouncedByTheVoiceSetting()
    {
        (CommBusiness.getmallorder, CommBusiness.AutomaticPrintingflag, CommBusiness.VoiceBroadcastingflag) = (1, "0", "1");
        CommBusiness.systemParam.AliPayPlayVoiceTwo = "1";
        stub.Reply("/sale/getSaleInfo", Ok(new { t_sale_master = new { saleid = "M1", billno = "W0001", amt = 87.65 } }));
        string log = Path.Combine(AppContext.BaseDirectory, "Log", "LogInfo", DateTime.Now.ToString("yyyyMMdd") + ".log");
        string before = File.Exists(log) ? File.ReadAllText(log) : "";
        try
        {
            ReceiveMethod.ReceiveData(1, JObject.Parse(@"{""retcode"":""458"",""responsetime"":"""",""data"":""M1""}"));
        }
        finally
        {
            (CommBusiness.getmallorder, CommBusiness.AutomaticPrintingflag, CommBusiness.VoiceBroadcastingflag) = (0, null, null);
        }

        Assert.Contains("线上支付语音播放的内容：87.65", File.ReadAllText(log)[before.Length..]);
    }

    // On the resettle window a tender corrected down to the amount due leaves no change.
    [Fact]
    public void Resettle_CorrectedTenderLeavesNoChange()
    {
        var vm = new OderReverseViewModel(new t_sale_masterDto { saleid = "S1", amt = 88 });
        vm.PaymentAmount = "100";
        vm.PaymentAmount = "88";

        Assert.Equal(0m, vm.ChangeAmount);
    }

    // Cancelling the resettlement gives the member's sign-bill line back; a give-back the server refuses keeps
    // the line paid and the window open, so that it can be tried again.
    [Fact]
    public void CancelResettle_KeepsALineTheServerDidNotGiveBack()
    {
        var line = Line("10", "会员签单", 50);
        line.vipid = "V1";
        line.onlinepayokflag = 1;
        var vm = new OderReverseViewModel(new t_sale_masterDto { saleid = "S1", billno = "B1", amt = 50, SalePaywayDtos = new() { line } });
        bool closed = false;
        vm._closeAction = () => closed = true;
        stub.Reply("/vipInfo/vipWrittenPay", JsonConvert.SerializeObject(new { retcode = 1, retmsg = "网络异常", data = (object)null }));
        System.Windows.Window.User = AnswerYes;

        vm.CloseCommand.Execute(null);

        Assert.Equal("-50", (string)Form("/vipInfo/vipWrittenPay")["amt"]);
        Assert.Equal((1, false), (line.onlinepayokflag, closed));
    }
}
