using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Net.Sockets;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Tests.WebApiStubFixture;

namespace Tests;

/// <summary>The maps of MapperProfile.InitMapperConfig that the handover and settings jobs convert with
/// (AutoMapper 8 takes one configuration a process: it is reset after the class).</summary>
public sealed class ShiftMaps : IDisposable
{
    public ShiftMaps()
    {
        Maps.Use(cfg =>
        {
            cfg.CreateMap<t_sale_login, t_sale_loginDto>();
            cfg.CreateMap<t_sale_obvinorDto, t_sale_obvinor>();
            cfg.CreateMap<t_appearancesetting, t_appearancesettingDto>();
            cfg.CreateMap<t_appearancesettingDto, t_appearancesetting>();
            cfg.CreateMap<t_bi_print_info, t_bi_print_infoDto>();
            cfg.CreateMap<t_bi_print_infoDto, t_bi_print_info>();
        });
    }

    public void Dispose() => AutoMapper.Mapper.Reset();
}

/// <summary>
/// A real FTP server on a free local port (Debian's python3-pyftpdlib, which .ci/run installs), with one user who may
/// write, as the log upload reaches it at Constants.UpLoadFtpServerURI (Program.Main: TEST_FTP_URI).
/// </summary>
public sealed class LocalFtpServer : IDisposable
{
    private readonly Process process;
    public string Root { get; } = Directory.CreateTempSubdirectory("ftp").FullName;
    public string Address { get; }

    public LocalFtpServer(string user, string password)
    {
        int port = FreePort();
        Address = "127.0.0.1:" + port;
        var start = new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3") { UseShellExecute = false, RedirectStandardError = true };
        foreach (var arg in new[] { "-m", "pyftpdlib", "-i", "127.0.0.1", "-p", port.ToString(), "-u", user, "-P", password, "-w", "-d", Root })
            start.ArgumentList.Add(arg);
        process = Process.Start(start);
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        for (var wait = Stopwatch.StartNew(); ; Thread.Sleep(100))
        {
            try { using var probe = new TcpClient("127.0.0.1", port); return; }
            catch (SocketException) when (wait.Elapsed < TimeSpan.FromSeconds(15) && !process.HasExited) { }
        }
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.Dispose();
        Directory.Delete(Root, true);
    }
}

/// <summary>
/// Shift handover and settings, through the business calls ShiftUserControlViewModel,
/// HandOverDetailViewModel and the SetManageFolder view models make, against the local DB, the web API stand-in and a
/// local FTP server. Not here: printing the handover or a receipt (driver, USB, COM or LPT printers), the drawer test,
/// the version check's download and the windows that ask for permission (BaseHelper, UserAuth).
/// </summary>
[Collection(LocalDb.Name)]
public class ShiftSettingsJobsTests : StubTests, IClassFixture<ShiftMaps>, IDisposable
{
    private readonly string ftpUri = Constants.UpLoadFtpServerURI;
    private readonly PrinterParamDto printer = CommBusiness.sysPrnParam;
    private readonly HandOverBusiness handOver = new();

    public ShiftSettingsJobsTests(WebApiStubFixture stub) : base(stub)
    {
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        CommBusiness.MachNo = "001";
        CommBusiness.sysPrnParam = new PrinterParamDto();
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", rate = 1, status = 1, handoverflag = 1 },
               new t_bi_payway { spid = 1, sid = 1, payid = "03", code = "03", name = "微信", rate = 1, status = 1, handoverflag = 0 });
    }

    public new void Dispose()
    {
        base.Dispose();
        Constants.UpLoadFtpServerURI = ftpUri;
        CommBusiness.sysPrnParam = printer;
    }



    private static void Sale(string saleid, decimal amt, int billflag = 0) =>
        Insert(new t_sale_master { sid = 1, spid = 1, saleid = saleid, cashid = "U1", status = 1, amt = amt, billflag = billflag, billdate = DateTime.Now });

    private static void Paid(string saleid, string payid, decimal amt) =>
        Insert(new t_sale_payway { sid = 1, spid = 1, saleid = saleid, payid = payid, payamt = amt, rramt = amt, rate = 1 });

    /// <summary>The current shift as the handover tab builds it: header, then the per-type payway lines.</summary>
    private (t_sale_obvinorDto Info, ObservableCollection<t_sale_obvinor_detailDto> Flows) OpenShift()
    {
        var info = handOver.InitOBVINOR();
        var flows = new ObservableCollection<t_sale_obvinor_detailDto>();
        handOver.SetOBVINORData(info, flows);
        return (info, flows);
    }

    private t_sale_obvinorDto HandOver()
    {
        var (info, flows) = OpenShift();
        info.createtime = CommBusiness.GetNow();
        Assert.True(handOver.SaveOBVINORInfo(info, flows).Success);
        return info;
    }

    // HandOverCmd saves the shift with its payway lines and ends the cashier's login, so the next login opens a
    // new shift.
    [Fact]
    public void HandOver_SavesTheShiftAndItsPaywayLines_AndEndsTheLogin()
    {
        handOver.CheckAfterHandOverFirstLoginTime(CommBusiness.systemParam.StoreInfo, CommBusiness.systemParam.SysUserModel);
        Sale("S1", 100); Paid("S1", "01", 60); Paid("S1", "03", 40);

        var info = HandOver();

        var saved = Db.Query<t_sale_obvinor>("select * from t_sale_obvinor").Single();
        Assert.Equal((info.flowid, "U1", 1, 100m, 0), (saved.flowid, saved.operid, saved.salecnt, saved.saleamt, saved.upflag));
        var lines = Db.Query<t_sale_obvinor_detail>("select * from t_sale_obvinor_detail order by paywayid").ToList();
        Assert.Equal(new[] { ("01", 60m, 1), ("03", 40m, 0) }, lines.Select(l => (l.paywayid, l.saleamt, l.payflag)));
        Assert.All(lines, l => Assert.Equal(info.flowid, l.flowid));
        Assert.Equal(0, Db.ExecuteScalar<int>("select count(*) from t_sale_login"));
    }

    // Online: the unsent handovers go up with their lines; only an accepted upload marks them sent, so a
    // refused one goes again after the next handover or login.
    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void Upload_SendsTheShiftWithItsLines_AndMarksItSentOnlyWhenAccepted(bool accepted, int upflag)
    {
        Sale("S1", 100); Paid("S1", "01", 100);
        var info = HandOver();
        if (accepted)
            stub.Reply("/cashrecon/uploadHandOver", Ok());

        ClientSynBusiness.UploadHandOver();

        var form = stub.Form("/cashrecon/uploadHandOver");
        Assert.Equal(info.flowno, (string)JArray.Parse((string)form["data"]).Single()["flowno"]);
        Assert.Equal(info.flowid, (string)JArray.Parse((string)form["detaildata"]).Single()["flowid"]);
        Assert.Equal(upflag, Db.ExecuteScalar<int>("select upflag from t_sale_obvinor"));
    }

    // The handover ticket (previewed on the tab, printed on handover when PrintFlag is 1) lists the payways
    // under their type with the shift totals.
    [Fact]
    public void Ticket_ListsThePaywaysAndTheShiftTotals()
    {
        Sale("S1", 100); Paid("S1", "01", 60); Paid("S1", "03", 40);
        var (info, flows) = OpenShift();

        var text = string.Concat(handOver.GetPrintInfo(info, flows.ToList(), new List<t_sale_obvinor_orderDetailDto>(), null, "0"));

        Assert.Contains("消费：", text);
        Assert.Matches(@"现金\s+1\s+60\.00\s+60\.00", text);
        Assert.Matches(@"微信\s+1\s+40\.00\s+0\.00", text);
        Assert.Contains("收款合计：100.00", text);
        Assert.Contains("应交合计：60.00", text);
    }

    // The amount to hand over is what the handed-over payways took, plus the float the cashier declared at login.
    [Fact]
    public void Payable_IsTheHandedOverPaywaysPlusTheLoginFloat()
    {
        Insert(new t_sale_login { sid = 1, spid = 1, operid = "U1", logintime = DateTime.Now.AddHours(-1), dutyamt = 200 });
        Sale("S1", 100); Paid("S1", "01", 60); Paid("S1", "03", 40);

        var (info, _) = OpenShift();

        Assert.Equal((100m, 260m), (info.saleamt, info.payableamt));
    }

    // With ReturnFlag 1 a return bill's payments are listed apart (type 10, 退款明细); else they count as sales.
    [Theory]
    [InlineData("1", new[] { 1, 10 })]
    [InlineData("0", new[] { 1 })]
    public void ReturnBills_AreListedApart_WhenReturnFlagIsOn(string returnFlag, int[] types)
    {
        new ParamBusiness().UpdateParameter(new t_bi_parameter { sid = 1, spid = 1, code = Constants.ReturnFlag, type = "MemoryParam", value = returnFlag });
        Sale("S1", 100); Paid("S1", "01", 100);
        Sale("R1", -30, billflag: 1); Paid("R1", "01", -30);

        var (info, flows) = OpenShift();

        Assert.Equal(types, flows.Select(f => f.itype));
        Assert.Equal((1, 1, 30m), (info.salecnt, info.returncnt, info.returnamt));
    }

    // Member money flows count under the handover's member types: 1 recharge→2, 2 new card→3, 3 and 5 card
    // return→4, 4 count card→5, 8 balance adjustment unchanged.
    [Theory]
    [InlineData(1, 2, "会员充值")]
    [InlineData(2, 3, "会员发卡")]
    [InlineData(3, 4, "会员退卡")]
    [InlineData(5, 4, "会员退卡")]
    [InlineData(4, 5, "购买次卡")]
    [InlineData(8, 8, "会员余额调整")]
    public void MemberFlows_CountUnderTheirHandoverType(int vipType, int itype, string desc)
    {
        Insert(new t_vip_money_detail_pc { sid = 1, itype = vipType, payid = "01", rramt = 500, giveamt = 50, operid = "U1", createtime = DateTime.Now });

        var flow = OpenShift().Flows.Single();

        Assert.Equal((itype, desc, 500m, 50m), (flow.itype, flow.itypedesc, flow.saleamt, flow.giveamt));
    }

    // The shift page opens when the shift holds a sale and a member operation: the query gives the sale's type
    // as a number and the member line's as text ('2'), and both lines are read.
    [Fact]
    public void Shift_WithASaleAndAMemberOperation_Opens()
    {
        Sale("S1", 100); Paid("S1", "01", 100);
        Insert(new t_vip_money_detail_pc { sid = 1, itype = 1, payid = "01", rramt = 500, operid = "U1", createtime = DateTime.Now });

        var flows = OpenShift().Flows;

        Assert.Equal(new[] { (1, 100m), (2, 500m) }, flows.Select(f => (f.itype, f.saleamt)));
    }

    // The handover number is CC + store code + machine + date + the store's count of handovers that day.
    [Fact]
    public void FlowNumber_CountsTheStoresHandoversOfTheDay()
    {
        string today = "CCS01001" + DateTime.Now.ToString("yyMMdd");

        Assert.Equal(today + "0001", HandOver().flowno);
        Assert.Equal(today + "0002", handOver.InitOBVINOR().flowno);
    }

    // The history tab lists the chosen cashier's handovers of the period (today by default), newest first;
    // the detail window shows a shift's lines summed per payway.
    [Fact]
    public void History_ListsTheCashiersShiftsOfThePeriod_AndTheDetailPerPayway()
    {
        Insert(new t_sale_obvinor { sid = 1, spid = 1, flowid = "F1", operid = "U1", createtime = DateTime.Today.AddHours(9) },
               new t_sale_obvinor { sid = 1, spid = 1, flowid = "F2", operid = "U1", createtime = DateTime.Today.AddHours(18) },
               new t_sale_obvinor { sid = 1, spid = 1, flowid = "F3", operid = "U2", createtime = DateTime.Today.AddHours(12) },
               new t_sale_obvinor { sid = 1, spid = 1, flowid = "F0", operid = "U1", createtime = DateTime.Today.AddDays(-1) });
        Insert(new t_sale_obvinor_detail { sid = 1, spid = 1, flowid = "F2", itype = 1, paywayid = "01", payway = "现金", saleamt = 80, payflag = 1 },
               new t_sale_obvinor_detail { sid = 1, spid = 1, flowid = "F2", itype = 2, paywayid = "01", payway = "现金", saleamt = 20, payflag = 1 },
               new t_sale_obvinor_detail { sid = 1, spid = 1, flowid = "F2", itype = 1, paywayid = "03", payway = "微信", saleamt = 40, payflag = 0 });
        var cond = new queryConditionDto { startTime = DateTime.Today, endTime = DateTime.Today.AddDays(1).AddSeconds(-1), userid = "U1" };

        var history = handOver.QueryOBVINORListByUser(cond);
        var detail = handOver.QueryOBVINORDetailByPaywayList(history[0].flowid);

        Assert.Equal(new[] { "F2", "F1" }, history.Select(h => h.flowid));
        Assert.Equal(new[] { ("现金", 100m, 100m), ("微信", 40m, 0m) }, detail.Select(d => (d.payway, d.saleamt, d.payableamt)));
    }

    // Reprint: a saved handover's amounts are shown at the viewing user's rate (0 and 100 mean in full).
    [Theory]
    [InlineData(0, "100.00")]
    [InlineData(100, "100.00")]
    [InlineData(50, "50.00")]
    public void Reprint_ShowsTheAmountsAtTheViewersRate(int rate, string shown)
    {
        CommBusiness.systemParam.SysUserModel.viewrepamtrate = rate;
        var saved = new t_sale_obvinorDto { id = 7, flowid = "F2", saleamt = 100, payableamt = 100 };
        var lines = new List<t_sale_obvinor_detailDto> { new() { itype = 1, paywayid = "01", payway = "现金", saleamt = 100, payflag = 1, salecnt = 1 } };

        var text = string.Concat(handOver.GetPrintInfo(saved, lines, new List<t_sale_obvinor_orderDetailDto>(), null, ""));

        Assert.Contains("收款合计：" + shown, text);
        Assert.Matches(@"现金\s+1\s+" + shown.Replace(".", @"\."), text);
    }

    /// <summary>The fixed sample sale SettingUserControlViewModel.PrnPreview shows the layout with.</summary>
    private static List<string> Preview(PrinterParamDto layout)
    {
        var master = new t_sale_masterDto { roomnames = "R1006", machno = "001", cashname = "1001", billno = "JZD2022071500001", discountamt = 40, roundamt = 10, amt = 607 };
        master.SaleProjectDtos = new() { new() { projectname = "皇室足底按摩", qty = 1, rprice = 160, discount = 100, price = 160, amt = 160, tname = "技师1（点）", tcode = "1001" } };
        master.SaleProductDtos = new() { new() { productname = "可口可乐大瓶", qty = 1, sellprice = 10, discount = 100, price = 10, rprice = 10, amt = 10 } };
        master.SalePaywayDtos = new() { new() { payname = "现金", payamt = 320 } };
        var vip = new t_vip_infoDto { name = "张三", typename = "金卡", mobile = "1234567890123", vipno = "J1001", nowmoney = 356.6m, nowpoint = 11683m, bname = "城东店" };
        var send = new PrnSendModelDto { PrnTicketNums = 1, TicketPrePrint = true };
        return new PrnModelBusiness().PrnPreviewTickInfo(master, vip, layout, send).Select(l => l.sPrnLineStr.Trim()).ToList();
    }

    // The settings page previews a receipt of the sample sale from the saved layout (paper, template, items),
    // without a printer.
    [Fact]
    public void Preview_BuildsTheSampleReceiptFromTheSavedLayout()
    {
        CommBusiness.systemParam.StoreInfo.name = "城东店";
        new ParamBusiness().SavePrnParameter(new PrinterParamDto { PrnPageType = "58", PrnTabModelNameNew = "项目/商品-数量-实售价", PMHBillNo = "0" });
        var layout = new PrinterParamDto();
        new ParamBusiness().LoadPrnParameter(layout);

        var lines = Preview(layout);

        Assert.Equal("城东店", lines[0]);
        Assert.Contains(lines, l => l.StartsWith("皇室足底按摩") && l.Contains("1.00￥160.00"));
        Assert.Contains(lines, l => l.StartsWith("可口可乐大瓶") && l.Contains("1.00 ￥10.00"));
        Assert.Contains("应收:607.00", lines);
        Assert.Contains("----------此单为预打单----------", lines);
        Assert.Contains(new string('-', 30), lines); // 58 mm paper: 32 characters a line
        Assert.DoesNotContain(lines, l => l.StartsWith("单号"));
    }

    // The default template heads the receipt with the store's name; a chosen template with its own store name.
    [Theory]
    [InlineData("默认格式(不能修改)", "总店", "城东店")]
    [InlineData("项目/商品-数量-实售价", "总店", "总店")]
    [InlineData("项目/商品-数量-实售价", "", "城东店")]
    public void Preview_StoreNameFollowsTheTemplate(string template, string ownName, string heading)
    {
        CommBusiness.systemParam.StoreInfo.name = "城东店";

        var lines = Preview(new PrinterParamDto { PrnTabModelNameNew = template, PMHStoreName = ownName });

        Assert.Equal(heading, lines[0]);
        Assert.Contains(lines, l => l.StartsWith("皇室足底按摩"));
    }

    /// <summary>
    /// What UpLoadDBLogALL leaves in the program folder. Its paths use Windows separators, so on Linux they are
    /// single file names in the folder ("DBUpLoad\x.zip"), and the FTP upload path follows them into subfolders.
    /// </summary>
    private static void RemoveUploadFiles()
    {
        foreach (var entry in Directory.GetFileSystemEntries(AppContext.BaseDirectory))
        {
            string name = Path.GetFileName(entry);
            if (name.StartsWith("DBUpLoad") || name.StartsWith("Log\\") || name == "Data\\bycloudxx.db")
            {
                if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
            }
        }
    }

    // UpLogCmd zips the local database and the recent logs and puts both on the FTP server.
    [Fact]
    public void UpLog_PutsTheZippedDatabaseAndLogsOnTheFtpServer()
    {
        using var ftp = new LocalFtpServer(Constants.UpLoadUser, Constants.UpLoadPwd);
        Directory.CreateDirectory(Path.Combine(ftp.Root, "DBUpLoad"));
        Directory.CreateDirectory(Path.Combine(ftp.Root, "Log", "LogInfo", "Temp"));
        Constants.UpLoadFtpServerURI = ftp.Address;
        RemoveUploadFiles();
        File.WriteAllText(AppContext.BaseDirectory + "Data\\bycloudxx.db", "the local database");
        try
        {
            Assert.Equal(1, new UpLogBusiness().UpLoadDBLogALL());

            string db = Directory.GetFiles(Path.Combine(ftp.Root, "DBUpLoad")).Single();
            Assert.Matches(@"^\d{14}_ShopNo_acct01_PC_1_001\.zip$", Path.GetFileName(db));
            using (var zip = ZipFile.OpenRead(db))
            using (var entry = new StreamReader(zip.Entries.Single().Open()))
                Assert.Equal("the local database", entry.ReadToEnd());
            Assert.Matches(@"^\d{14}_ShopNo_acct01_PC_1_001_LOGTXT\.zip$", Path.GetFileName(Directory.GetFiles(Path.Combine(ftp.Root, "Log", "LogInfo", "Temp")).Single()));
        }
        finally
        {
            RemoveUploadFiles();
        }
    }

    // A server that refuses the program's login, or none at all, gives -1 ("上传失败").
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UpLog_Fails_WhenTheFtpServerRefusesOrIsGone(bool serverUp)
    {
        using var ftp = new LocalFtpServer(Constants.UpLoadUser, "another password");
        Directory.CreateDirectory(Path.Combine(ftp.Root, "DBUpLoad"));
        Constants.UpLoadFtpServerURI = serverUp ? ftp.Address : "127.0.0.1:1";
        RemoveUploadFiles();
        File.WriteAllText(AppContext.BaseDirectory + "Data\\bycloudxx.db", "the local database");
        try
        {
            Assert.Equal(-1, new UpLogBusiness().UpLoadDBLogALL());
        }
        finally
        {
            RemoveUploadFiles();
        }
    }

    private static t_appearancesetting Skin(string id, int type, string color) =>
        new() { sid = 1, spid = 1, appearancesettingid = id, appearancesettingtype = type, kxroomcolor = color };

    // OK saves the chosen room skin and its id as the default; the room board reads them back.
    [Fact]
    public void Appearance_SavedSkinAndDefault_AreWhatTheBoardReads()
    {
        Insert(Skin("A1", 0, "#AECBBF"), Skin("A2", 0, "#AECBBF"), Skin("H1", 2, "#000000"));
        var skins = new ICardSkinBusiness();
        var chosen = skins.GetCardSkin(0).Single(s => s.appearancesettingid == "A2");
        chosen.kxroomcolor = "#FF0000";

        Assert.True(skins.UpdateCardSkinList(new List<t_appearancesettingDto> { chosen }));
        new ParamBusiness().UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID, Constants.RoomCardDefaultId, chosen.appearancesettingid));

        var board = skins.GetDefaultCardSkin(new ParamBusiness().GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId).value, 0);
        Assert.Equal(("A2", "#FF0000"), (board.appearancesettingid, board.kxroomcolor));
        Assert.Equal(3, Db.ExecuteScalar<int>("select count(*) from t_appearancesetting"));
    }

    // A board whose default skin id is blank or gone shows the first skin of its kind.
    [Theory]
    [InlineData("A2", "A2")]
    [InlineData("", "A1")]
    [InlineData("GONE", "A1")]
    [InlineData("H1", "A1")]
    public void DefaultSkin_FallsBackToTheFirstOfItsKind(string defaultId, string shown)
    {
        Insert(Skin("A1", 0, "#1"), Skin("A2", 0, "#2"), Skin("H1", 2, "#3"));

        Assert.Equal(shown, new ICardSkinBusiness().GetDefaultCardSkin(defaultId, 0).appearancesettingid);
    }

    // KitchenAddView saves a new kitchen printer for this store, then an edit of it; the list shows it and a
    // delete removes it.
    [Fact]
    public void KitchenPrinter_IsAddedEditedAndDeleted()
    {
        var kitchens = new KitchenBusiness();
        Assert.True(kitchens.OperationKitchen(new t_bi_print_infoDto { Name = "热菜", IP = "127.0.0.1", Port = "9100", CDPrintType = 0, ProductTypeId = "T1,T3", Status = 1 }));
        var saved = kitchens.GetKitchenList().Single();

        var edit = kitchens.GetKitchen(saved.ID);
        edit.ProductTypeId = "T2";
        Assert.True(kitchens.OperationKitchen(edit));

        var listed = kitchens.GetKitchenList().Single();
        Assert.Equal((saved.ID, 1L, "热菜", "T2"), (listed.ID, listed.SID, listed.Name, listed.ProductTypeId));
        Assert.True(kitchens.DeleteKitchen(new List<int> { listed.ID }));
        Assert.Empty(kitchens.GetKitchenList());
    }

    // The shortcut page starts from the default keys (sid 0); OK saves them, as edited and in order, as this
    // store's keys, which the main window then uses; the defaults stay.
    [Fact]
    public void ShortcutKeys_AreSavedForTheStore_AndTheDefaultsKept()
    {
        Insert(new t_shortcutkey { sid = 0, code = "KeyLockScreen", name = "锁屏", key = "F9", openflag = 1, KeyType = 0, seq = 1 },
               new t_shortcutkey { sid = 0, code = "KeyOpenCashBox", name = "钱箱", key = "F8", openflag = 1, KeyType = 0, seq = 2 });
        var keys = new ShortCutKeyBusiness();
        Assert.Empty(keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, CommBusiness.SID, true));
        var list = new ObservableCollection<t_shortcutkeyDto>(keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, 0, true));
        list[0].key = "F4";
        list[1].openflag = 0;
        int index = 0;
        foreach (var key in list) { key.sid = CommBusiness.SID; key.paywayisort = ++index; } // Save()

        keys.DelStoreShortCutKey(ShortCutKeyType.MainView);
        Assert.True(keys.ReplaceShortCutKey(list, 0));

        var used = keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, CommBusiness.SID, false);
        Assert.Equal(("KeyLockScreen", "F4"), (used.Single().code, used.Single().key));
        Assert.Equal(new[] { "F9", "F8" }, keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, 0, true).Select(k => k.key));
    }

    // A key given to a row in the settings page switches the row on, so after OK the main window
    // uses it; Escape clears the key and switches the row off again.
    [Fact]
    public void AKeyGivenInSettings_SwitchesItsRowOn_AndEscapeOff()
    {
        Insert(new t_shortcutkey { sid = 0, code = "KeyLockScreen", name = "锁屏", openflag = 0, KeyType = 0, seq = 1 });
        var vm = new VelmeVel.ViewModel.SetManageFolder.ShortcutKeySettingControlViewModel();
        var view = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(   // its XAML is not loaded here
            vm.GetType().Assembly.GetType("VelmeVel.View.SetManageFolder.ShortcutKeySettingControl"));
        const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        view.GetType().GetField("vm", own).SetValue(view, vm);
        void Press(System.Windows.Input.Key key) => view.GetType().GetMethod("TextBox_PreviewKeyDown_1", own)
            .Invoke(view, new object[] { new System.Windows.Controls.TextBox(), new System.Windows.Input.KeyEventArgs(key) });   // the key box
        vm.selectModel = vm.shortcutkeylist.Single();

        Press(System.Windows.Input.Key.F9);
        vm.OKCommand.Execute(null);

        var used = new ShortCutKeyBusiness().GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, CommBusiness.SID, false);
        Assert.Equal(("KeyLockScreen", "F9"), (used.Single().code, used.Single().key));
        Press(System.Windows.Input.Key.Escape);
        Assert.Equal((string.Empty, 0), (vm.selectModel.key, vm.selectModel.openflag));
    }

    // Moving a main-window key down past a gap in seq (rows the mini version left out) swaps the two rows' seq.
    [Fact]
    public void ShortcutKeys_MoveDownAcrossAGapInSeq()
    {
        Insert(new t_shortcutkey { sid = 0, code = "KeyLockScreen", name = "锁屏", KeyType = 0, seq = 1 },
               new t_shortcutkey { sid = 0, code = "KeyOpenCashBox", name = "钱箱", KeyType = 0, seq = 3 });
        var vm = new VelmeVel.ViewModel.SetManageFolder.ShortcutKeySettingControlViewModel();
        vm.selectModel = vm.shortcutkeylist[0];

        vm.DownCommand.Execute(null);

        Assert.Equal(new[] { ("KeyOpenCashBox", 1), ("KeyLockScreen", 3) }, vm.shortcutkeylist.Select(k => (k.code, k.seq)));
    }

    // The pay keys' initialisation gives payways 01-05 F1-F5 and 06-11 F7-F12 (F6 is the handover key); others none.
    [Theory]
    [InlineData("01", "F1")]
    [InlineData("05", "F5")]
    [InlineData("06", "F7")]
    [InlineData("11", "F12")]
    [InlineData("12", null)]
    public void PayKeys_Initialisation_GivesPaywaysTheirFunctionKeys(string code, string key)
    {
        var keys = new ShortCutKeyBusiness();

        keys.insertPayShutkeyModel(new ObservableCollection<t_bi_paywayDto> { new() { code = code, name = "付款" + code, isort = 3 } });

        var row = Db.Query<t_shortcutkey>("select * from t_shortcutkey").Single();
        Assert.Equal((0, 1, code, key, 1), (row.sid, row.KeyType, row.paywaycode, row.key, row.openflag));
    }

    // The version log page lists the released versions apart from the preview ones.
    [Fact]
    public void VersionLog_ListsReleasedVersionsApartFromPreviews()
    {
        stub.Reply("/version/getAllVersion", Ok(new[]
        {
            new { vcode = "1030", isrelease = 1, jdupdateinfo = "修复;新增" },
            new { vcode = "1040", isrelease = 0, jdupdateinfo = "试用" },
            new { vcode = "1020", isrelease = 1, jdupdateinfo = "首发" },
        }));

        var result = ClientSynBusiness.getAllVersion("1020", "10000");

        Assert.True(result.Success);
        Assert.Equal(new[] { "1030", "1020" }, ((List<sys_version_Model>)result.ArrayData[0]).Select(v => v.vcode));
        Assert.Equal("试用", ((List<sys_version_Model>)result.ArrayData[1]).Single().jdupdateinfo);
        var form = stub.Form("/version/getAllVersion");
        Assert.Equal(("1020", "10000"), ((string)form["vcode"], (string)form["appid"]));
    }

    // A refused query comes back as a failure with the server's message, and the page shows no versions.
    [Fact]
    public void VersionLog_Refused_IsAFailureWithTheServersMessage()
    {
        stub.Reply("/version/getAllVersion", JsonConvert.SerializeObject(new { retcode = 1, retmsg = "账号无效", data = (object)null }));

        var result = ClientSynBusiness.getAllVersion("1020", "10000");

        Assert.Equal((false, "账号无效"), (result.Success, result.Message));
    }
}
