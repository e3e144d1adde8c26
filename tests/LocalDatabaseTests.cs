using System.Collections.ObjectModel;
using System.Globalization;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using VelmeVel.ViewModel.SetManageFolder;

namespace Tests;

/// <summary>The local database jobs, called as the view models call them.</summary>
[Collection(LocalDb.Name)]
public class LocalDatabaseTests : LocalDb
{
    static LocalDatabaseTests()
    {
        // As VelmeVel's MapperProfile.InitMapperConfig sets up the object maps the business layer converts with.
        Maps.Use(cfg =>
        {
            cfg.CreateMap<t_room_info, t_room_infoDto>();
            cfg.CreateMap<t_room_infoDto, t_room_info>();
            cfg.CreateMap<t_sale_login, t_sale_loginDto>();
            cfg.CreateMap<t_sale_masterDto, t_sale_master>();
            cfg.CreateMap<t_sale_paywayDto, t_sale_payway>();
            cfg.CreateMap<t_sale_projectDto, t_sale_project>();
        });
    }

    private static int Count(string table) => Db.ExecuteScalar<int>("select count(*) from " + table);

    // The start builds the schema from Models.DBModels; a later start upgrades it and keeps the rows.
    [Fact]
    public void Schema_IsCreatedOnAnEmptyFile_AndASecondRunKeepsTheData()
    {
        UseNewFile();
        new DBModelHelper().CheckModelUpdate();

        foreach (var table in new[] { "t_bi_parameter", "t_room_info", "sys_store", "sys_user", "t_shortcutkey", "t_room_pricingmode_time", "t_sale_master", "t_tableupdate_state" })
            Assert.True(new DBModelHelper().IsExistsTable(table), table);
        Insert(new t_room_info { sid = 1, spid = 1, roomid = "R1", name = "101", status = 1 });
        new ParamBusiness().UpdateParameter(new t_bi_parameter(1, 1, Constants.MACH_NO, "002", ""));

        new DBModelHelper().CheckModelUpdate();

        Assert.Equal("101", new RoomBusines().GetRoomInfoByRoomId("R1").name);
        Assert.Equal("002", new ParamBusiness().GetParameter(1, Constants.MACH_NO).value);
    }

    // The SQL Server string that LocalDBSettingView saves as connectionString is not handed to SQLite:
    // the start and the business classes use the file next to the exe.
    [Fact]
    public void SavedSqlServerSetting_LeavesTheFileNextToTheExe()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Data", "bycloudxx.db");
        CommBusiness.AccountSetConfig("connectionString", "server=127.0.0.1,1433;uid=sa;pwd=;database=norsanorxx;MultipleActiveResultSets=true");
        try
        {
            DbHelper.connectionString = null;
            DbHelper.SetDbContextNull();
            new DBModelHelper().CheckModelUpdate();
            new ParamBusiness().UpdateParameter(new t_bi_parameter(1, 1, Constants.MACH_NO, "002", ""));

            Assert.Equal("002", new ParamBusiness().GetParameter(1, Constants.MACH_NO).value);
            Assert.True(File.Exists(file));
        }
        finally
        {
            CommBusiness.AccountSetConfig("connectionString", "");
            DbHelper.SetDbContextNull();
            File.Delete(file);
        }
    }

    // The room page sets a room dirty / under repair / vacant and the board reads the status back.
    [Fact]
    public void RoomStatus_IsStoredForThisStoresRoomOnly()
    {
        Insert(new t_bi_room_type { sid = 1, spid = 1, roomtypeid = "T1", name = "大包", status = 1 });
        Insert(new t_room_info { sid = 1, spid = 1, roomid = "R1", name = "101", roomtypeid = "T1", status = 1, roomstatus = 0 },
               new t_room_info { sid = 2, spid = 1, roomid = "R2", name = "201", status = 1, roomstatus = 0 });
        var rooms = new RoomBusines();

        var room = rooms.GetRoomList("", "", "", "").Single();
        room.roomstatus = 1;
        Assert.True(rooms.UpdateRoomStatus(room));

        var read = rooms.GetRoomInfoByRoomId("R1");
        Assert.Equal((1, "101", "大包"), (read.roomstatus, read.name, read.roomtypename));
        Assert.Single(rooms.GetRoomList("", "", "", "1"));
        Assert.False(rooms.UpdateRoomStatus(new t_room_infoDto { roomid = "R2", roomstatus = 2 }));
        Assert.Equal(0, Db.ExecuteScalar<int>("select roomstatus from t_room_info where roomid = 'R2'"));
    }

    // The settings page saves system and printer parameters, then reloads them into the session.
    [Fact]
    public void SavedParameters_AreLoadedBackIntoTheSession()
    {
        var business = new ParamBusiness();
        var store = CommBusiness.systemParam.StoreInfo;
        var user = CommBusiness.systemParam.SysUserModel;
        var edited = new SystemParam { IsOnline = false, StoreInfo = store, SysUserModel = user, AmountHandle = "1", AmountHandleType = "2", PlayVoiceIntevel = 7, AutoLockScreen = "1", AutoLockScreenSecond = "120" };

        business.SaveParameter(edited);
        business.SavePrnParameter(new PrinterParamDto { PrnName = "POS80", PrnPageType = "80" });
        CommBusiness.systemParam = new SystemParam { IsOnline = false, StoreInfo = store, SysUserModel = user };
        CommBusiness.sysPrnParam = new PrinterParamDto();
        business.InitParameter(store, user);

        var loaded = CommBusiness.systemParam;
        Assert.Equal(("1", "2", 7, "120"), (loaded.AmountHandle, loaded.AmountHandleType, loaded.PlayVoiceIntevel, loaded.AutoLockScreenSecond));
        Assert.Equal(("POS80", "80"), (CommBusiness.sysPrnParam.PrnName, CommBusiness.sysPrnParam.PrnPageType));
        Assert.False(loaded.IsOnline);
    }

    // The checkout's "print receipt" switch is kept as one memory parameter row (inserted, then updated).
    [Fact]
    public void PayPrintFlag_IsInsertedThenUpdatedInOneRow()
    {
        var business = new ParamBusiness();
        Assert.Equal("0", business.GetMemoryParameter());

        business.UpdateMemoryParameter("1");
        business.UpdateMemoryParameter("0");
        business.UpdateMemoryParameter("1");

        Assert.Equal("1", business.GetMemoryParameter());
        Assert.Equal(1, Count("t_bi_parameter where code = 'PayPrintflag'"));
    }

    // The main window looks up the store's switched-on room keys (never the XFJ pay key); the pay window
    // shows the keys of this spid's enabled payways, named after the payway.
    [Fact]
    public void ShortcutKeys_OfTheStoreThatAreOn_AndPayKeysOfEnabledPayways()
    {
        Insert(new t_shortcutkey { sid = 1, code = "KeyLockScreen", key = "F9", openflag = 1, KeyType = 0, seq = 2 },
               new t_shortcutkey { sid = 1, code = "KeyOpenCashBox", key = "F8", openflag = 0, KeyType = 0, seq = 1 },
               new t_shortcutkey { sid = 1, code = "KeyXFJPay", key = "F7", openflag = 1, KeyType = 0, seq = 3 },
               new t_shortcutkey { sid = 0, code = "KeyShiftTurnover", key = "F6", openflag = 1, KeyType = 0 },
               new t_shortcutkey { sid = 1, key = "F1", openflag = 1, KeyType = 1, paywaycode = "01" },
               new t_shortcutkey { sid = 1, key = "F2", openflag = 1, KeyType = 1, paywaycode = "02" });
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", status = 1, stopflag = 0, rate = 1 },
               new t_bi_payway { spid = 1, sid = 1, payid = "02", code = "02", name = "会员卡", status = 1, stopflag = 1, rate = 1 });
        var keys = new ShortCutKeyBusiness();

        var room = keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.Room, CommBusiness.SID, false);
        var all = keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, CommBusiness.SID, true);
        var pay = keys.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.Pay, CommBusiness.SID, false);

        Assert.Equal(new[] { "KeyLockScreen" }, room.Select(k => k.code));
        Assert.Equal(new[] { "KeyOpenCashBox", "KeyLockScreen" }, all.Select(k => k.code));
        Assert.Equal(("F1", "现金"), (pay.Single().key, pay.Single().name));
    }

    // On a new database the start creates the default keys (sid 0, off, no key), which the
    // settings page lists and its 初始化 copies to the store; a second start adds none.
    [Fact]
    public void Start_CreatesTheDefaultShortcutKeys_ThatSettingsListsAndInitialises()
    {
        new ShortCutKeyBusiness().InitDefaultShortcutkey(); // as Program.Main does at each start
        new ShortCutKeyBusiness().InitDefaultShortcutkey();
        var settings = new ShortcutKeySettingControlViewModel();
        System.Windows.Window.User = AnswerYes;

        Assert.Equal(new[] { "KeyShiftTurnover", "KeyLockScreen", "KeyOpenCashBox", "KeyRoomOpen", "KeyHandCardOpen", "KeyMemberOpen", "KeyMemberRecharge" },
            settings.shortcutkeylist.Select(k => k.code));
        Assert.All(settings.shortcutkeylist, k => Assert.Equal((0, 0, null), (k.sid, k.openflag, k.key)));
        settings.InitializationCommand.Execute(null);
        Assert.True(Said("初始化设置成功"));
        Assert.Equal(7, Count("t_shortcutkey where sid = 1 and KeyType = 0"));
    }

    // A new member card's expiry follows its card type's validity flag.
    [Theory]
    [InlineData(1, 10)]
    [InlineData(2, 30)]
    [InlineData(3, 90)]
    [InlineData(4, 180)]
    [InlineData(5, 365)]
    [InlineData(6, 730)]
    [InlineData(7, 1095)]
    [InlineData(8, 1825)]
    [InlineData(9, 3650)]
    [InlineData(0, 0)]
    public void VipTypeValidDate_FollowsTheValidityFlag(int validityflag, int days)
    {
        Assert.Equal(DateTime.Today.AddDays(days), new MemberBusiness().GetVipTypeValidDate(new t_vip_typeDto { validityflag = validityflag }));
    }

    // Timed billing. The business runs on Chinese Windows: its time strings are parsed in that culture.
    private static decimal Charge(ReplacementChargeDto pricing, string now, params string[] times)
    {
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");   // put back after the test (LocalDb)
        var room = new t_room_infoDto { SystemDateTime = DateTime.Parse(now), PricingInfo = pricing };
        room.pricinglist = times.Select(DateTime.Parse).ToList();
        return HourlyChargeHelper.HourlyCharge(room);
    }

    // Mode 1: every started minute counts, every started block of mmin minutes costs mprice, capped at maxamt;
    // a running period (odd count) ends at the system time.
    [Theory]
    [InlineData(0, 15, "10:00:00", "10:30:00")]                 // 30 min, blocks of 10 -> 3 x 5
    [InlineData(0, 20, "10:00:00", "10:30:01")]                 // 31 started minutes -> 4 blocks
    [InlineData(18, 18, "10:00:00", "10:30:01")]                // capped
    [InlineData(0, 20, "10:00:00", "10:10:00", "10:20:00")]     // 10 min, paused, then 21 min to 10:41
    public void PerMinute_ChargesStartedBlocksUpToTheCap(int maxamt, int expected, params string[] times)
    {
        var pricing = new ReplacementChargeDto { modetype = 1, mmin = 10, mprice = 5, maxamt = maxamt };

        Assert.Equal(expected, Charge(pricing, "2024-01-15 10:41:00", times.Select(t => "2024-01-15 " + t).ToArray()));
    }

    // Mode 2: start price for the first starthour hours, then whole mmin blocks; a remainder past exceedmin1
    // (and below exceedminstatistics1) counts as exceedminstatistics1 more minutes; maxamt caps;
    // each whole addpricemin inside the night band (addpricestarttime-addpriceendtime) adds addprice.
    [Theory]
    [InlineData("10:00:00", "10:50:00", 0, false, 50)]   // within the start hour
    [InlineData("10:00:00", "11:33:00", 0, false, 70)]   // 1 block, remainder 3 <= 5 is free
    [InlineData("10:00:00", "11:40:00", 0, false, 90)]   // remainder 10 > 5 adds a block
    [InlineData("10:00:00", "11:40:00", 80, false, 80)]  // capped
    [InlineData("21:00:00", "23:01:00", 0, true, 110)]   // 2 blocks, remainder 1; 60 night minutes (22:01-23:00) = 2 x 10
    public void Hourly_StartPriceBlocksGraceCapAndNightBand(string from, string to, int maxamt, bool nightBand, int expected)
    {
        var pricing = new ReplacementChargeDto
        {
            modetype = 2, startprice = 50, starthour = 1, mmin = 30, mprice = 20, exceedmin1 = 5, exceedminstatistics1 = 30, maxamt = maxamt,
            addpricestarttime = nightBand ? "22:00:00" : null, addpriceendtime = nightBand ? "06:00:00" : null, addpricemin = 30, addprice = 10,
        };

        Assert.Equal(expected, Charge(pricing, "2024-01-16 08:00:00", "2024-01-15 " + from, "2024-01-15 " + to));
    }

    // Mode 3: time bands from t_room_pricingmode_time; each started step of a band's min costs its price
    // (weekprice on Saturday and Sunday); the last short step follows exceedtype (0 free, 1 full, 2 half, 3 per minute).
    [Theory]
    [InlineData("2024-01-15", 0, 80)]   // Monday: 17-18 day band 30, 18-19 evening band 50, 19-19:30 free
    [InlineData("2024-01-15", 1, 130)]
    [InlineData("2024-01-15", 2, 105)]
    [InlineData("2024-01-15", 3, 105)]
    [InlineData("2024-01-13", 1, 160)]  // Saturday: 40 + 60 + 60
    public void TimeBands_PricePerBandWeekdayAndShortStep(string day, int exceedtype, int expected)
    {
        Insert(new t_room_pricingmode_time { sid = 1, spid = 1, pricingmodeid = "PM3", starttime = "08:00:00", endtime = "18:00:00", min = 60, price = 30, weekprice = 40, isort = 1 },
               new t_room_pricingmode_time { sid = 1, spid = 1, pricingmodeid = "PM3", starttime = "18:00:00", endtime = "08:00:00", min = 60, price = 50, weekprice = 60, isort = 2 });
        var pricing = new ReplacementChargeDto { modetype = 3, pricingmodeid = "PM3", exceedtype = exceedtype };

        Assert.Equal(expected, Charge(pricing, day + " 20:00:00", day + " 17:00:00", day + " 19:30:00"));
    }

    // Mode 3 with the room paused and resumed: each start/stop period is billed by the bands, and they add up.
    [Fact]
    public void TimeBands_PausedAndResumed_BillsEachPeriod()
    {
        Insert(new t_room_pricingmode_time { sid = 1, spid = 1, pricingmodeid = "PM3", starttime = "08:00:00", endtime = "18:00:00", min = 60, price = 30, weekprice = 40, isort = 1 },
               new t_room_pricingmode_time { sid = 1, spid = 1, pricingmodeid = "PM3", starttime = "18:00:00", endtime = "08:00:00", min = 60, price = 50, weekprice = 60, isort = 2 });
        var pricing = new ReplacementChargeDto { modetype = 3, pricingmodeid = "PM3", exceedtype = 0 };

        Assert.Equal(80, Charge(pricing, "2024-01-15 20:00:00", "2024-01-15 10:00:00", "2024-01-15 11:00:00", "2024-01-15 18:00:00", "2024-01-15 19:00:00"));
    }

    // Mode 4 is a fixed price whatever the time; an unknown mode charges nothing.
    [Theory]
    [InlineData(4, 88)]
    [InlineData(5, 0)]
    public void FixedPrice_AndUnknownMode(int modetype, int expected)
    {
        var pricing = new ReplacementChargeDto { modetype = modetype, mprice = 88 };

        Assert.Equal(expected, Charge(pricing, "2024-01-15 12:00:00", "2024-01-15 10:00:00", "2024-01-15 11:17:00"));
    }

    // The lock screen unlocks only with the password of the logged-in user, in a store still valid.
    [Theory]
    [InlineData("1", 30, "0001", "123456", null)]
    [InlineData("1", 30, "0001", "654321", "用户密码不正确")]
    [InlineData("1", 30, "0002", "123456", "账号信息本地不存在")]
    [InlineData("1", -1, "0001", "123456", "该商户已过有效期")]
    [InlineData("", 30, "0001", "123456", "本地没有当前门店信息")]
    public void LockScreen_OfflinePasswordCheck(string lastStoreId, int validDays, string userCode, string password, string refusal)
    {
        Insert(new sys_store { id = 1, spid = 1, account = "acct01", code = "S01", validtime = DateTime.Now.AddDays(validDays), status = 1 });
        Insert(new sys_user { sid = 1, spid = 1, userid = "U1", code = "0001", name = "张三", pwd = "123456", status = 1 });
        new ParamBusiness().UpdateParameter(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_STORE_ID, lastStoreId, ""));
        CommBusiness.SID = 0;

        var result = new LocalLoginBusiness().OffLineLoginData("CodeLogin", CommBusiness.systemParam.StoreInfo.account, userCode, password);

        Assert.Equal(refusal == null, result.Success);
        if (refusal != null)
            Assert.Equal(refusal, result.Message);
        else
            Assert.Equal((1, "U1"), (CommBusiness.SID, ((sys_user)((object[])result.ArrayData)[1]).userid));
    }

    // The automatic round-off is the part of the amount that rounding to whole yuan removes,
    // only when AmountHandle is on: 0 half up, 1 up, 2 down.
    [Theory]
    [InlineData("1", "0", "12.50", "-0.50")]
    [InlineData("1", "0", "12.30", "0.30")]
    [InlineData("1", "1", "12.30", "-0.70")]
    [InlineData("1", "2", "12.80", "0.80")]
    [InlineData("0", "2", "12.80", "0")]
    public void RoundOff_PerAmountHandleParameters(string amountHandle, string amountHandleType, string amount, string roundOff)
    {
        CommBusiness.systemParam.AmountHandle = amountHandle;
        CommBusiness.systemParam.AmountHandleType = amountHandleType;

        Assert.Equal(decimal.Parse(roundOff, CultureInfo.InvariantCulture), AmountHandleBusiness.AmountHandle(decimal.Parse(amount, CultureInfo.InvariantCulture)));
    }

    // The handover summary takes this cashier's paid bills since the login, per payway, with the
    // round-off payway left out of the sales amount.
    [Fact]
    public void HandoverSummary_CountsThisCashiersBillsSinceLogin()
    {
        var user = CommBusiness.systemParam.SysUserModel;
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", rate = 1, status = 1, handoverflag = 1 },
               new t_bi_payway { spid = 1, sid = 1, payid = "05", code = "05", name = "抹零", rate = 1, status = 1 });
        Insert(new t_sale_master { sid = 1, spid = 1, saleid = "OLD", cashid = "U1", status = 1, amt = 500, billdate = DateTime.Now.AddDays(-1) });
        Insert(new t_sale_payway { sid = 1, spid = 1, saleid = "OLD", payid = "01", payamt = 500, rramt = 500, rate = 1 });
        var handOver = new HandOverBusiness();
        Assert.Equal(1, handOver.CheckAfterHandOverFirstLoginTime(CommBusiness.systemParam.StoreInfo, user));
        Insert(new t_sale_master { sid = 1, spid = 1, saleid = "S1", cashid = "U1", status = 1, amt = 99.70m, billdate = DateTime.Now },
               new t_sale_master { sid = 1, spid = 1, saleid = "S2", cashid = "U2", status = 1, amt = 30, billdate = DateTime.Now });
        Insert(new t_sale_payway { sid = 1, spid = 1, saleid = "S1", payid = "01", payamt = 99.70m, rramt = 99.70m, rate = 1 },
               new t_sale_payway { sid = 1, spid = 1, saleid = "S1", payid = "05", payamt = 0.30m, rramt = 0.30m, rate = 1 },
               new t_sale_payway { sid = 1, spid = 1, saleid = "S2", payid = "01", payamt = 30, rramt = 30, rate = 1 });

        var info = handOver.InitOBVINOR();
        var summary = handOver.GetOBVINORFlowSummaryData(info);
        var flows = new ObservableCollection<t_sale_obvinor_detailDto>();
        handOver.SetOBVINORData(info, flows);

        Assert.Equal(new[] { ("01", 99.70m), ("05", 0.30m) }, summary.Select(s => (s.paywayid, s.saleamt)));
        Assert.Equal((1, 99.70m), (info.salecnt, info.saleamt));
        Assert.Equal(new[] { info.flowid, info.flowid }, flows.Select(f => f.flowid));
    }

    // The second start's t_bi_parameter upgrade keeps each store's row of a code.
    [Fact]
    public void Schema_SecondRun_KeepsEachStoresParameter()
    {
        new ParamBusiness().UpdateParameter(new t_bi_parameter(1, 1, Constants.MACH_NO, "001", ""));
        new ParamBusiness().UpdateParameter(new t_bi_parameter(2, 2, Constants.MACH_NO, "002", ""));

        new DBModelHelper().CheckModelUpdate();

        Assert.Equal(2, Count("t_bi_parameter where code = '" + Constants.MACH_NO + "'"));
    }

    // A whole-table refresh whose copy into the live table fails (a null in a NOT NULL column, which the
    // staging copy lets through) returns false and leaves the live rows as they were.
    [Fact]
    public void UpdateAll_FailedCopy_KeepsTheLiveRows()
    {
        Db.Execute("create table t_full_refresh (id text primary key, name text not null)");
        Db.Execute("insert into t_full_refresh (id, name) values (@id, @name)", new { id = "A", name = "旧" });

        Assert.False(new UpdateDataBusiness().UpdateALL("t_full_refresh", new[] { new { id = "B", name = (string)null } }.ToList()));
        Assert.Equal("旧", Db.ExecuteScalar<string>("select name from t_full_refresh where id = 'A'"));
    }

    // The room's saved order and hand card are updated and read back in a store whose sid differs from its spid.
    [Fact]
    public void RoomOrderAndHandCard_InAStoreWithAnotherSpid_AreUpdatedAndReadBack()
    {
        CommBusiness.SPID = 2;
        var rooms = new RoomBusines();
        var hands = new HandBusiness();
        foreach (var content in new[] { "a", "b" })
        {
            rooms.UpdateRoomOrder(new t_room_order { roomid = "R1", sid = 1, spid = 2, content = content });
            hands.UpdateLocalHandCard(new t_handcard_local_info { handcardid = "H1", sid = 1, spid = 2, content = content });
        }

        Assert.Equal(("b", "b"), (rooms.GetRoomOrderByRoomId("R1")?.content, hands.GetHandCardByHandCardId("H1")?.content));
    }

    // The member type's limit takes the lines of all types without their own rule, added up.
    [Fact]
    public void PointLimit_AddsUpTheTypesWithoutTheirOwnRule()
    {
        var lines = new ObservableCollection<RoomDetailsDto> { new() { type = 1, producttypeid = "01", ActualPrice = 25, usepointratio = 100 },
                                                              new() { type = 1, producttypeid = "02", ActualPrice = 30, usepointratio = 100 } };

        Assert.Equal(27.5m, new MemberBusiness().GetMemberPointLimitAmt(new t_vip_typeDto { usepointlimittype = 2, usepointlimitamt = 10, usepointlimitset = 50 }, lines));
    }

    // A partial return's retail amount is the returned part, negated.
    [Fact]
    public void PartReturn_RetailAmountIsTheReturnedPart()
    {
        var bill = new t_sale_masterDto { saleid = "R1", billno = "BR1", sid = 1, spid = 1, status = 1, billdate = DateTime.Now, amt = -100, payment = -100 };
        var line = new t_sale_projectDto { sid = 1, spid = 1, saleid = "S1", projectid = "J1", projectname = "足疗", qty = 3, price = 100, amt = 300, currentrtnqty = 1 };

        Assert.True(new ReturnBusiness().SavePartReturnBill(bill, new() { line }, new() { new t_sale_paywayDto { payid = "01", payname = "现金", payamt = 100 } }).Success);
        Assert.Equal(-100, Db.ExecuteScalar<decimal>("select retailamt from t_sale_master where saleid = 'R1'"));
    }
}
