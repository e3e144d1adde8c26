using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel;
using VelmeVel.ViewModel.RoomManageFolder;

namespace Tests;

/// <summary>The hand-card tab of the room page, called as RoomListUserControlViewModel and its dialogs call it.</summary>
[Collection(LocalDb.Name)]
public class HandCardJobsTests : RoomApiTests
{
    public HandCardJobsTests(WebApiStubFixture stub) : base(stub) { }

    private readonly ApiHandCardBusiness cards = new();
    private readonly ApiRoomBusiness rooms = new();

    private void AddCard(string handcardid = "H1", string handcardno = "A008", int handcardstatus = 0) =>
        Insert(new t_handcard_info { sid = 1, spid = 1, handcardid = handcardid, handcardno = handcardno, handcardtypeid = "T1", status = 1, stopflag = 0, handcardstatus = handcardstatus });

    /// <summary>The room page's view model without its constructor, which starts BarCodeHook (a Win32 keyboard hook,
    /// kernel32): the business objects and lists that the hand-card tab's paging, skin and splitting use, as its field
    /// initialisers make them.</summary>
    private static RoomListUserControlViewModel HandCardTab(params t_handcard_infoDto[] cards)
    {
        var tab = (RoomListUserControlViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RoomListUserControlViewModel));
        foreach (var (field, business) in new (string, object)[] { ("apiHandCardBusiness", new ApiHandCardBusiness()), ("apiRoomBusiness", new ApiRoomBusiness()), ("handBusiness", new HandBusiness()), ("productBusiness", new ProductBusiness()), ("iCardSkinBusiness", new ICardSkinBusiness()), ("paramBusiness", new ParamBusiness()) })
            typeof(RoomListUserControlViewModel).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tab, business);
        tab.RoomList = new ObservableCollection<t_room_infoDto>();
        tab.HandCardList = new ObservableCollection<t_handcard_infoDto>(cards);
        return tab;
    }

    private static readonly object Deposits = new[]
    {
        new { billid = "D1", payid = "01", payname = "现金", payamt = 100, ktamt = 50, roomhandcardid = "H1" },
        new { billid = "D2", payid = "03", payname = "微信", payamt = 50, ktamt = 0, roomhandcardid = "H1" },
    };

    // The tab pages the cards ("0" = all types goes as empty; handcardno ascending, newest first) and reads
    // the paging and status counts by position; the type filter offers "all" first, then this store's types.
    [Fact]
    public void Board_PagesTheCards_WithTheCountsAndTheStoresTypes()
    {
        Insert(new t_bi_handcard_type { sid = 1, spid = 1, handcardtypeid = "T1", name = "男宾" }, new t_bi_handcard_type { sid = 2, spid = 1, handcardtypeid = "T9", name = "他店" });
        Ok("/salebill/getHandcardList", new
        {
            list = new[] { new { handcardid = "H1", handcardno = "A008", handcardstatus = 1, depositAmt = 50 } },
            pages = 3, total = 25, sumdata = new { ddnum = 4, zdnum = 9, ldnum = 2 },
        });

        var result = cards.GetHandcardList("A0", "0", "1", 2, 10, "");
        var types = new HandBusiness().GetHandTypeList();

        Assert.True(result.Success, result.Message);
        Assert.Equal(("H1", 1, 50m), ((List<GetHandCardListDto>)result.Data).Select(c => (c.handcardid, c.handcardstatus, c.depositAmt)).Single());
        Assert.Equal(new[] { 3, 25, 4, 9, 2 }, ((object[])result.Data2).Select(Convert.ToInt32));
        Assert.Equal("A0||1|handcardno,createtime|asc,desc|1|2|10", Fields(Form("/salebill/getHandcardList"), "cond", "handcardtypeid", "handcardstatus", "field", "type", "is_page", "page", "pagesize"));
        Assert.Equal(new[] { ("0", "全部类型"), ("T1", "男宾") }, types.Select(t => (t.handcardtypeid, t.name)));
    }

    // With an in-use card picked, 下一页 goes on page by page (each load picks the card again).
    [Fact]
    public void NextPage_WithAnInUseCardPicked_GoesOnToTheNextPage()
    {
        Ok("/salebill/getHandcardList", new { list = new[] { new { handcardid = "H2", handcardno = "A009", handcardstatus = 1 } }, pages = 3, total = 25, sumdata = new { ddnum = 0, zdnum = 1, ldnum = 0 } });
        Ok("/salebill/getHandcardBill", new { handcardid = "H2", handcardno = "A009", handcardstatus = 1 });
        var tab = HandCardTab();
        tab.HandCardIsChecked = true;
        tab.SelectHandCardId = "H2";
        tab.SwitchModeCommand.Execute("hand");

        tab.DownCommand.Execute(null);
        tab.DownCommand.Execute(null);

        Assert.Equal(new[] { "1", "2", "3" }, Forms("/salebill/getHandcardList").Select(f => (string)f["page"]));
    }

    // Picking a hand-card skin of another size lays the board out again: on a 1600 × 900 main area the 140 × 100
    // cards made 7 rows of 10, the 300 × 240 ones make 3 rows of 5, and the board asks for pages of 15.
    [Fact]
    public void NewHandCardSkinOfAnotherSize_LaysTheBoardOutAgain()
    {
        Maps.Use(cfg => cfg.CreateMap<t_appearancesetting, t_appearancesettingDto>());
        Insert(new t_appearancesetting { sid = 1, spid = 1, appearancesettingid = "A1", appearancesettingtype = 0 },
               new t_appearancesetting { sid = 1, spid = 1, appearancesettingid = "S1", appearancesettingtype = 2, cardwidth = 140, cardheight = 100 },
               new t_appearancesetting { sid = 1, spid = 1, appearancesettingid = "S2", appearancesettingtype = 2, cardwidth = 300, cardheight = 240 });
        Ok("/salebill/getHandcardList", new { list = Array.Empty<object>(), pages = 0, total = 0, sumdata = new { ddnum = 0, zdnum = 0, ldnum = 0 } });
        var (width, height) = (CommViewModel.MainWidth, CommViewModel.MainHeight);
        (CommViewModel.MainWidth, CommViewModel.MainHeight) = (1600, 900);
        CommBusiness.RoomIsRefresh = true; // the room list is being fetched: no second fetch is started
        try
        {
            var tab = HandCardTab();
            typeof(RoomListUserControlViewModel).GetField("handcardappearancesettingDto", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tab, new ICardSkinBusiness().GetDefaultCardSkin("S1", 2));
            (tab.handCardRow, tab.handCardColumn, tab.pagesize) = (7, 10, 70);
            tab.HandCardIsChecked = true;
            new ParamBusiness().UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID, Constants.HandCardDefaultId, "S2"));

            typeof(RoomListUserControlViewModel).GetMethod("UpdateCardSkinInfo", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(string) }).Invoke(tab, new object[] { "" });

            Assert.Equal((3, 5, 15), (tab.handCardRow, tab.handCardColumn, tab.pagesize));
            Assert.Equal("15", (string)Form("/salebill/getHandcardList")["pagesize"]);
        }
        finally
        {
            CommBusiness.RoomIsRefresh = false;
            (CommViewModel.MainWidth, CommViewModel.MainHeight) = (width, height);
        }
    }

    // A refresh whose load throws (here the local counters can't be read) leaves the board free: the next refresh
    // loads the cards again.
    [Fact]
    public void Refresh_AfterALoadThatThrew_LoadsAgain()
    {
        Maps.Use(cfg => { cfg.CreateMap<t_appearancesetting, t_appearancesettingDto>(); cfg.CreateMap<GetHandCardListDto, t_handcard_infoDto>(); });
        Insert(new t_appearancesetting { sid = 1, spid = 1, appearancesettingid = "A1", appearancesettingtype = 0 });
        Ok("/salebill/getHandcardList", new { list = new[] { new { handcardid = "H1", handcardno = "A008", handcardstatus = 1 } }, pages = 1, total = 1, sumdata = new { ddnum = 0, zdnum = 1, ldnum = 0 } });
        Db.Execute("drop table t_bi_counter");
        CommBusiness.OperationMode = "2";
        var tab = HandCardTab();
        try
        {
            tab.RefreshData();
            Assert.True(SpinWait.SpinUntil(() => Sent("/salebill/getHandcardList") == 1 && !CommBusiness.RoomIsRefresh, TimeSpan.FromSeconds(5)));
            tab.RefreshData();
            Assert.True(SpinWait.SpinUntil(() => Sent("/salebill/getHandcardList") == 2 && !CommBusiness.RoomIsRefresh, TimeSpan.FromSeconds(5)));
        }
        finally
        {
            CommBusiness.RoomIsRefresh = false;
        }
    }

    // Opening a card sends it with opentype 2 and no room; the card's room bill and open time come back.
    [Fact]
    public void OpenCard_SendsTheCardWithOpenType2()
    {
        Ok("/salebill/openBill", new { roomid = "R1", opentime = "2025-03-01 10:00:00", roomhandcardid = "H1" });

        var result = rooms.OpenBill(2, "", 1, "H1", "", "");

        Assert.True(result.Success, result.Message);
        Assert.Equal(("R1", new DateTime(2025, 3, 1, 10, 0, 0)), (((GetRoomListDto)result.Data).roomid, Convert.ToDateTime(result.Data2)));
        Assert.Equal("2||1|H1||", Fields(Form("/salebill/openBill"), "opentype", "roomid", "qty", "handcardid", "roomhandcardid", "handcardroomid"));
    }

    // Opening several cards sends the picked cards as one JSON list, with group flag 1 for a team and 0 for
    // single cards.
    [Fact]
    public void OpenSeveralCards_SendsTheListAndTheGroupFlag()
    {
        Ok("/salebill/groupopenhandcard");
        var picked = new ObservableCollection<t_handcard_infoDto> { new() { handcardid = "H1", handcardno = "A008" }, new() { handcardid = "H2", handcardno = "A009" } };

        Assert.True(cards.GroupOpenHandcard(picked, 1).Success);

        var form = Form("/salebill/groupopenhandcard");
        Assert.Equal("1", (string)form["groupflag"]);
        Assert.Equal(new[] { "H1", "H2" }, JArray.Parse((string)form["handcardlist"]).Select(c => (string)c["handcardid"]));
    }

    // Returning a card first reads its deposits (a kept amount, ktamt, still held blocks the return), then
    // closes its bill by card (opentype 2).
    [Fact]
    public void ReturnCard_ReadsTheDepositsStillHeld_ThenClosesTheCardsBill()
    {
        Ok("/saledeposit/getDepositList", Deposits);
        Ok("/salebill/clockBill");

        var deposits = (ObservableCollection<DepositInfo>)rooms.GetDepositList("H1").Data;
        var closed = rooms.ClockBill(2, "", "H1");

        Assert.Equal(50m, deposits.Sum(d => d.ktamt));
        Assert.Equal("H1", (string)Form("/saledeposit/getDepositList")["roomhandcardid"]);
        Assert.True(closed.Success, closed.Message);
        Assert.Equal("2||H1", Fields(Form("/salebill/clockBill"), "opentype", "roomid", "handcardid"));
    }

    // Replacing a card sends the old card with the new card's id and number; binding a line to a card sends
    // the line and the card, and the room comes back.
    [Fact]
    public void ReplaceCard_AndBindALineToACard()
    {
        Ok("/salebill/updateHandCardNo");
        Ok("/salebill/setProHandcardid", new { roomid = "R1", productlist = new[] { new { onlyid = "O1", handcardid = "H2" } } });

        Assert.True(cards.UpdateHandCard("H1", "H2", "A009").Success);
        var bound = cards.SetProHandcardid("R1", "O1", "B1", "H2", "A009");

        Assert.Equal("H1|H2|A009", Fields(Form("/salebill/updateHandCardNo"), "oldhandcardid", "handcardid", "handcardno"));
        Assert.True(bound.Success, bound.Message);
        Assert.Equal("H2", ((GetRoomListDto)bound.Data).productlist.Single().handcardid);
        Assert.Equal("R1|O1|B1|H2|A009", Fields(Form("/salebill/setProHandcardid"), "roomid", "onlyid", "billid", "handcardid", "handcardno"));
    }

    // Merging cards sends the picked cards (id and number) under the card the dialog was opened for.
    [Fact]
    public void MergeCards_SendsTheGroup()
    {
        Ok("/salebill/nitedhandcard");

        var result = cards.NitedHandcard("H1", new List<object> { new { handcardid = "H1", handcardno = "A008" }, new { handcardid = "H2", handcardno = "A009" } });

        Assert.True(result.Success, result.Message);
        var form = Form("/salebill/nitedhandcard");
        Assert.Equal("H1", (string)form["handcardid"]);
        Assert.Equal(new[] { "A008", "A009" }, JArray.Parse((string)form["handcardlist"]).Select(c => (string)c["handcardno"]));
    }

    // The merge dialog opens for a card the server lists as not in use (so not on the dialog's board, which
    // starts on status 1) with that card picked.
    [Fact]
    public void MergeDialog_ForACardOffItsBoard_OpensWithTheCardPicked()
    {
        Ok("/salebill/getHandcardList", new { list = new[] { new { handcardid = "H1", handcardno = "A008", handcardstatus = 0 }, new { handcardid = "H2", handcardno = "A009", handcardstatus = 1 } },
            pages = 1, total = 2, sumdata = new { ddnum = 0, zdnum = 1, ldnum = 0 } });

        var dialog = new RoomHandCardMergeViewModel(new t_handcard_infoDto { handcardid = "H1", handcardno = "A008" }, new ObservableCollection<t_handcard_infoDto>());

        Assert.Equal(("H1", "A008"), dialog.HandCardList.Select(c => (c.handcardid, c.handcardno)).Single());
        Assert.Equal(new[] { "H2" }, dialog.DisplayHandCardList.Select(c => c.handcardid));
    }

    // A merged card whose group has a card not in use (so off the dialog's board) opens with the whole group picked.
    [Fact]
    public void MergeDialog_ForAGroupWithACardOffItsBoard_PicksTheWholeGroup()
    {
        Ok("/salebill/getHandcardList", new { list = new[] { new { handcardid = "H1", handcardno = "A008", handcardstatus = 1 }, new { handcardid = "H2", handcardno = "A009", handcardstatus = 0 } },
            pages = 1, total = 2, sumdata = new { ddnum = 0, zdnum = 1, ldnum = 0 } });
        var group = new ObservableCollection<AlHandCardDto> { new() { handcardid = "H1", handcardno = "A008" }, new() { handcardid = "H2", handcardno = "A009" } };

        var dialog = new RoomHandCardMergeViewModel(new t_handcard_infoDto { handcardid = "H1", handcardno = "A008", handcardList = group }, new ObservableCollection<t_handcard_infoDto>());

        Assert.Equal(new[] { ("H1", "A008"), ("H2", "A009") }, dialog.HandCardList.Select(c => (c.handcardid, c.handcardno)));
    }

    // Taking a card out of the picked card's group sends the group's other cards under the picked card, also
    // when a search shows only the picked card on the board.
    [Fact]
    public void SplitACardFromTheGroup_SendsTheRest()
    {
        Ok("/salebill/nitedhandcard");
        System.Windows.Window.User = AnswerYes;
        AlHandCardDto[] Group() => new[] { new AlHandCardDto { handcardid = "H1", handcardno = "A008" }, new AlHandCardDto { handcardid = "H2", handcardno = "A009" }, new AlHandCardDto { handcardid = "H3", handcardno = "A010" } };
        var picked = new t_handcard_infoDto { handcardid = "H1", handcardno = "A008", handcardList = new(Group()) };
        var tab = HandCardTab(picked);
        tab.SelectHandCard = picked;

        tab.DeleteAlHandCardCommand.Execute("H2");

        var form = Form("/salebill/nitedhandcard");
        Assert.Equal("H1", (string)form["handcardid"]);
        Assert.Equal(new[] { "A008", "A010" }, JArray.Parse((string)form["handcardlist"]).Select(c => (string)c["handcardno"]));
    }

    // Disabling a card sends stopflag 1 and stores it, so the local card lists leave it out; enabling sends
    // 0 and frees it (status 0); a card's status is set by the status text given.
    [Fact]
    public void DisableEnableAndSetStatus()
    {
        AddCard(handcardstatus: 1);
        Ok("/salebill/stopHandcard");
        Ok("/handcardinfo/updateHandcardStatusOne");
        var local = new HandBusiness();
        var card = local.GetLDHandCardCountById("H1");

        Assert.True(cards.StopHandcard("H1", 1).Success);
        card.stopflag = 1;
        local.UpdateHandCardStatus(card);
        Assert.Empty(local.GetHandList());
        Assert.True(cards.StopHandcard("H1", 0).Success);
        card.stopflag = 0;
        card.handcardstatus = 0;
        local.UpdateHandCardStatus(card);
        Assert.True(cards.UpdateHandcardStatusOne("H1", "3").Success);

        Assert.Equal(new[] { "H1|1", "H1|0" }, JArray.Parse(stub.Requests()).Where(r => (string)r["path"] == "/salebill/stopHandcard").Select(r => Fields(r["form"], "handcardid", "stopflag")));
        Assert.Equal((0, 0), (local.GetHandList().Single().handcardstatus, local.GetHandList().Single().stopflag));
        Assert.Equal("H1|3", Fields(Form("/handcardinfo/updateHandcardStatusOne"), "handcardid", "handcardstatus"));
    }

    // The deposit dialog offers this store's enabled payways except coupons, member card and the like; it
    // lists the card's deposits, and a refund sends the way ("0" = original payment), the deposit and the amount
    // as typed.
    [Fact]
    public void Deposit_PaywaysListAndRefund()
    {
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", name = "现金", status = 1, isort = 2 },
               new t_bi_payway { spid = 1, sid = 1, payid = "03", name = "微信", status = 1, isort = 1 },
               new t_bi_payway { spid = 1, sid = 1, payid = "02", name = "会员卡", status = 1, isort = 0 },
               new t_bi_payway { spid = 1, sid = 1, payid = "07", name = "券", status = 1, isort = 3 },
               new t_bi_payway { spid = 1, sid = 1, payid = "05", name = "银行卡", status = 0, isort = 4 });
        Ok("/saledeposit/getDepositList", Deposits);
        Ok("/saledeposit/retpayDeposit");

        var payways = new PayBusiness().GetMemberPaywayList();
        var deposits = (ObservableCollection<DepositInfo>)rooms.GetDepositList("H1").Data;
        var refund = rooms.ReturnDeposit("0", deposits[0].billid, deposits[0].ktamt.ToString("#0.00"));

        Assert.Equal(new[] { "微信", "现金" }, payways.Select(p => p.name));
        Assert.True(refund.Success, refund.Message);
        Assert.Equal("0|D1|50.00", Fields(Form("/saledeposit/retpayDeposit"), "rettype", "billid", "retamt"));
    }

    // Hand-card calls: a refusal brings the server's message; no answer at all is a plain failure, not an exception.
    [Theory]
    [InlineData("/salebill/getHandcardList")]
    [InlineData("/salebill/stopHandcard")]
    [InlineData("/salebill/groupopenhandcard")]
    [InlineData("/salebill/updateHandCardNo")]
    [InlineData("/saledeposit/getDepositList")]
    public void HandCardCalls_RefusedOrUnanswered_FailWithTheMessage(string path)
    {
        Func<BusinessResult> call = path switch
        {
            "/salebill/getHandcardList" => () => cards.GetHandcardList("", "0", "", 1, 10, ""),
            "/salebill/stopHandcard" => () => cards.StopHandcard("H1", 1),
            "/salebill/groupopenhandcard" => () => cards.GroupOpenHandcard(new ObservableCollection<t_handcard_infoDto>(), 0),
            "/salebill/updateHandCardNo" => () => cards.UpdateHandCard("H1", "H2", "A009"),
            _ => () => rooms.GetDepositList("H1"),
        };
        Refuse(path, "手牌已停用");

        var refused = call();
        Constants.SERVER_URL = "http://127.0.0.1:1";
        var unanswered = call();

        Assert.Equal((false, "手牌已停用"), (refused.Success, refused.Message));
        Assert.Equal((false, ""), (unanswered.Success, unanswered.Message));
    }

    // Card-mode order (a room job, kept here): one more of a product added with tastes keeps the taste surcharge.
    [Fact]
    public void CardModeOrder_OneMoreOfATastedProduct_KeepsTheSurcharge()
    {
        var order = new CardModeConsumptionOrderViewModel(1, selectroom: new t_room_infoDto { roomid = "R1" });
        var row = new LDSelectedProductAndProjectDto { type = 1, Qty = 1, Product = new SetProductInfoDto { qty = 1, price = 20, memoaddprice = 3, amt = 23 } };
        order.LDSelectedProductAndProjectList.Add(row);

        order.AddQtyCommand.Execute(row);

        Assert.Equal((43m, 43m), (row.Product.amt, order.Amt));
    }

    // Booking edit (a booking job, kept here): saving an edited booking without picking the referee again keeps it.
    [Fact]
    public void EditBooking_KeepsTheReferee()
    {
        Maps.Use(cfg => cfg.CreateMap<sys_user, t_technician_infoDto>());
        Insert(new sys_user { sid = 1, spid = 1, userid = "U7", code = "007", name = "小王", status = 1 });
        Ok("/about/getInfo", new { billid = "A1", name = "李四", mobile = "13912345678", qty = 1, status = 0, reservemin = 30, tostoretime = "2025-03-01 19:30:00", refid = "U7",
            projectlist = new[] { new { billid = "A1", roomid = "R1", roomname = "101", projectid = "PJ1", projectname = "足浴", tid = "U7", tname = "小王", ctype = 3, min = "60", price = 98 } } });
        Ok("/about/update");
        var booking = (t_about_masterDto)new ApiAboutBusiness().GetAboutByBillId("A1").Data;

        new RoomAddAppointmentViewModel(2, booking) { _OkcloseAction = () => { } }.OkCommand.Execute(null);

        Assert.Equal("U7", (string)Form("/about/update")["refid"]);
    }
}
