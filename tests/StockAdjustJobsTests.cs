using System.Windows;
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using VelmeVel.ViewModel.DataQueryFolder;

using static Tests.WebApiStubFixture;

namespace Tests;

/// <summary>The maps of MapperProfile.InitMapperConfig that the stock adjustment and order list view models convert with
/// (reset after the class).</summary>
public sealed class StockMaps : IDisposable
{
    public StockMaps()
    {
        Maps.Use(cfg =>
        {
            cfg.CreateMap<t_bi_product, t_bi_productDto>();
            cfg.CreateMap<sys_user, t_technician_infoDto>();
            cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
            cfg.CreateMap<t_sale_login, t_sale_loginDto>();
        });
    }

    public void Dispose() => AutoMapper.Mapper.Reset();
}

/// <summary>The stock adjustment slip (and its import from an .xls file) and the reverse checkout's refusal
/// after handover, through StockAdjustMainViewModel and OrderListUserControlViewModel as their views call them.</summary>
[Collection(LocalDb.Name)]
public class StockAdjustJobsTests : StubTests, IClassFixture<StockMaps>, IDisposable
{
    private const string StockPath = "//stockproduct/getCounterTotalByProduct";   // as ApiStockBusiness sends it
    private readonly List<string> sheets = new();

    public StockAdjustJobsTests(WebApiStubFixture stub) : base(stub)
    {
        UseStubGateways();
        stub.Reply("/container/findList", Ok(new { list = new[] { new { counterid = "C1", countername = "吧台" }, new { counterid = "C2", countername = "仓库" } } }));
        Insert(new t_bi_product { productid = "P1", spid = 1, barcode = "690001", name = "茶", inprice = 2, sellprice = 4.99m, stockflag = 1 },
               new t_bi_product { productid = "P2", spid = 1, barcode = "690002", name = "水", inprice = 1, sellprice = 3, stockflag = 1 },
               new t_bi_product { productid = "P3", spid = 1, barcode = "690003", name = "服务券", sellprice = 9, stockflag = 0 });
    }

    public new void Dispose()
    {
        base.Dispose();
        foreach (var file in sheets)
            File.Delete(file);
    }

    /// <summary>An .xls laid out as the import template (ImportModel/stockAdjust.xls): 商品名称, 条码, 单价, 数量, 备注 under a
    /// header row; a null leaves the cell out, a number goes as a numeric cell (as Excel keeps a typed number).</summary>
    private string Sheet(params object[][] rows)
    {
        var book = new HSSFWorkbook();
        var sheet = book.CreateSheet("Sheet1");
        var all = new[] { new object[] { "商品名称", "条码", "单价", "数量", "备注" } }.Concat(rows).ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            var row = sheet.CreateRow(i);
            for (int j = 0; j < all[i].Length; j++)
            {
                if (all[i][j] is string text)
                    row.CreateCell(j).SetCellValue(text);
                else if (all[i][j] != null)
                    row.CreateCell(j).SetCellValue(Convert.ToDouble(all[i][j]));
            }
        }
        string file = Path.Combine(Path.GetTempPath(), "stockAdjust_" + Guid.NewGuid().ToString("N") + ".xls");
        sheets.Add(file);
        using (var stream = File.Create(file))
            book.Write(stream);
        return file;
    }

    /// <summary>A new slip as StockAdjustMainView opens it (master null), once its cabinet list has come from the server.</summary>
    private static StockAdjustMainViewModel NewSlip()
    {
        var vm = new StockAdjustMainViewModel(null);
        Assert.True(SpinWait.SpinUntil(() => vm.CounterList.Count == 2, 10000));
        return vm;
    }

    /// <summary>The user picks this file in the import dialog; the texts the import's message box got.</summary>
    private static string[] Import(StockAdjustMainViewModel vm, string file)
    {
        int before;
        lock (MessageBox.Texts)
            before = MessageBox.Texts.Count;
        System.Windows.Forms.OpenFileDialog.NextFileName = file;
        vm.ImportCommand.Execute(null);
        lock (MessageBox.Texts)
            return MessageBox.Texts.Skip(before).ToArray();
    }

    // An "other stock in" slip on the bar cabinet takes each valid row of the file as a line (a product twice is two
    // lines; a barcode typed as a number, as Excel keeps it in the template's unformatted column, is found too), priced
    // at its sell price, with the stock figures the server gives for the slip's cabinets, asked once per product; the
    // user is told how many rows were processed and taken.
    [Fact]
    public void ImportXls_TakesTheRowsWithStockFigures_AndReportsTheCounts()
    {
        stub.Reply(StockPath, Ok(new[]
        {
            new { productid = "P1", stockqty = 10, incounterqty = 10, outcounterqty = 0 },
            new { productid = "P2", stockqty = 4, incounterqty = 4, outcounterqty = 0 },
        }));
        var vm = NewSlip();
        vm.Master.billtype = 3;                 // 其它入库
        vm.Master.adjustcounterid = "C1";

        var texts = Import(vm, Sheet(new object[] { "茶", "690001", 4.99, 2, "补货" }, new object[] { "水", 690002, 3, 1.5 }, new object[] { "茶", "690001", 4.99, 1 }));

        Assert.Equal(new[] { "P1 茶 2 9.98 补货 10", "P2 水 1.5 4.50  4", "P1 茶 1 4.99  10" },
            vm.BindDetailList.Select(d => $"{d.productid} {d.name} {d.qty:0.##} {d.amt:0.00} {d.remark} {d.stockqty:0}"));
        Assert.Equal(4.99m, vm.BindDetailList[0].saleprice);
        var form = Forms(StockPath).Single();
        Assert.Equal(("1", "C1", "P1,P2"), ((string)form["storeid"], (string)form["adjustcounterid"], (string)form["proids"]));
        Assert.Contains("共处理【3】条数据\r\n【3】条导入成功\r\n【0】条导入失败", texts);
    }

    // A stock lookup that fails after a good one gives the new line no figures from the earlier lookup.
    [Fact]
    public void ImportXls_FailedStockLookup_TakesNoEarlierFigures()
    {
        stub.Reply(StockPath, Ok(new[] { new { productid = "P2", stockqty = 4, incounterqty = 4, outcounterqty = 0 } }));
        var vm = NewSlip();
        vm.Master.billtype = 3;                 // 其它入库
        vm.Master.adjustcounterid = "C1";
        Import(vm, Sheet(new object[] { "水", "690002", 3, 1 }));
        stub.Reply(StockPath, @"{""retcode"":1,""retmsg"":""库存查询失败""}");

        Import(vm, Sheet(new object[] { "水", "690002", 3, 2 }));

        Assert.Equal(new[] { 4m, 0m }, vm.BindDetailList.Select(d => d.stockqty));
    }

    // Import row rules: an unknown barcode, a product not kept in stock (stockflag 0) and a quantity not above zero each
    // fail the row with their reason; a row without a quantity fails with no reason; a row whose barcode cell is blank is
    // skipped uncounted. No failed row becomes a line.
    [Theory]
    [InlineData("690009", 1.0, "共处理【1】条数据\r\n【0】条导入成功\r\n【1】条导入失败\r\n  -【1】条商品条码无效")]
    [InlineData("690003", 1.0, "共处理【1】条数据\r\n【0】条导入成功\r\n【1】条导入失败\r\n  -【1】条商品状态不正常")]
    [InlineData("690001", 0.0, "共处理【1】条数据\r\n【0】条导入成功\r\n【1】条导入失败\r\n -【1】条数量无效")]
    [InlineData("690001", null, "共处理【1】条数据\r\n【0】条导入成功\r\n【1】条导入失败")]
    [InlineData(" ", 1.0, "共处理【0】条数据\r\n【0】条导入成功\r\n【0】条导入失败")]
    public void ImportXls_RowRules(string barcode, double? qty, string summary)
    {
        var vm = NewSlip();
        vm.Master.billtype = 2;                 // 报损出库
        vm.Master.adjustcounterid = "C1";

        var texts = Import(vm, Sheet(new object[] { "商品", barcode, 1, qty }));

        Assert.Contains(summary, texts);
        Assert.Empty(vm.BindDetailList);
        Assert.Empty(Forms(StockPath));
    }

    // A transfer slip saves once: the bar cabinet out, the store room in (names from the server's list), the
    // creator, the handler picked (both by user code, as POSpcusercodeShow 1 has it) and the memo, with its lines in
    // order priced at the sell price; the user is told it is done.
    [Fact]
    public void SaveTransferSlip_SendsTheSlipWithItsLines()
    {
        Insert(new sys_user { sid = 1, spid = 1, userid = "U2", code = "0002", name = "李四", status = 1 });
        stub.Reply(StockPath, Ok(new[] { new { productid = "P1", stockqty = 10, incounterqty = 3, outcounterqty = 10 } }));
        stub.Reply("/stockadjust/addStockAdjust", Ok(null));
        var vm = NewSlip();
        vm.Master.outcounterid = "C1";          // a new slip is a transfer (type 1)
        vm.Master.incounterid = "C2";
        vm.Master.handlerid = "U2";
        vm.Master.memo = "月底调拨";
        Import(vm, Sheet(new object[] { "茶", "690001", 4.99, 3, "吧台补货" }));

        vm.OKCommand.Execute(null);

        var form = Forms("/stockadjust/addStockAdjust").Single();
        Assert.Equal("1|1|C1|吧台|C2|仓库||U1|0001|U2|0002|月底调拨", string.Join("|", new[] { "bsid", "billtype", "outcounterid", "outcountername",
            "incounterid", "incountername", "adjustcounterid", "createid", "createname", "handlerid", "handlername", "memo" }.Select(f => (string)form[f])));
        var line = JArray.Parse((string)form["detaillist"]).Single();
        Assert.Equal(("P1", 3m, 14.97m, 1, 0, 10m, "吧台补货"), ((string)line["productid"], (decimal)line["qty"], (decimal)line["amt"], (int)line["isort"], (int)line["outflag"], (decimal)line["stockqty"], (string)line["remark"]));
        Assert.Contains(Window.Shown.ToArray().Select(w => (dynamic)w), w => w.GetType().Name == "CMessageBoxWindow" && (string)w.MessageBoxText == Constants.OperSuccessfully);
    }

    // A reverse checkout (confirmed Yes, the permission held) of an order dated at or before the login of the
    // current shift (the earlier shift is handed over) is refused with its message and never reaches the server; one
    // dated after it, or with no handover login yet, is sent.
    [Theory]
    [InlineData(0, true)]
    [InlineData(60, false)]
    [InlineData(null, false)]
    public void Issue11_ReverseCheckout_RefusedForAnOrderOfAHandedOverShift(int? secondsAfterLogin, bool refused)
    {
        var login = DateTime.Today.AddHours(9);
        if (secondsAfterLogin != null)
            Insert(new t_sale_login { sid = 1, spid = 1, operid = "U1", logintime = login });
        Grant(EnumPermission.数据总览, EnumPermission.订单查询, EnumPermission.反结账);
        stub.Reply("/sale/newretPay", Ok(null));
        // OrderListUserControl hands it its history panel (WrapPanel: the tests can't name the shims' WPF types)
        var vm = (OrderListUserControlViewModel)Activator.CreateInstance(typeof(OrderListUserControlViewModel), new object[] { null });
        vm.TabSelectedIndex = 1;                 // the order search tab, where the order is picked
        vm.SelectSaleMaster = new t_sale_masterDto { saleid = "S1", billno = "BS1", billdate = login.AddSeconds(secondsAfterLogin ?? -3600) };
        int shown = WindowsShown();
        Window.User = AnswerYes;

        vm.OrderReverseCommand.Execute(null);

        var texts = MessageBoxTexts(shown);
        Assert.Contains(texts, t => t.StartsWith("确认反结账吗"));
        Assert.Equal(refused, texts.Contains("当前订单已经交班，不支持反结账"));
        Assert.Equal(refused ? new string[0] : new[] { "S1" }, Forms("/sale/newretPay").Select(f => (string)f["saleid"]));
    }

    // First sync (LoginSyncTests): a page that doesn't read as rows fails (null), so the sync keeps the table.
    [Fact]
    public void TableDown_PageNotReadAsRows_Fails()
    {
        stub.Reply("/update/tabledown.do", @"{""retcode"":0,""retmsg"":"""",""data"":{""roomid"":""R1""}}");

        Assert.Null(new ComBusinessLayer.WebApiBusiness.UpdateDataBusiness().CheckTableDown<t_room_info>(false, "t_room_info"));
    }
}
