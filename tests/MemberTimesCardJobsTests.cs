using System.Collections.ObjectModel;
using System.Windows;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModel.PayFolder;

using static Tests.MemberJobsTests;

namespace Tests;

/// <summary>The maps of MapperProfile.InitMapperConfig that the member dialogs and the pay window load with (reset after the class).</summary>
public sealed class TimesCardMaps : IDisposable
{
    public TimesCardMaps()
    {
        Maps.Use(cfg =>
        {
            cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
            cfg.CreateMap<sys_user, t_technician_infoDto>();
            cfg.CreateMap<t_vip_infoDto, t_vip_info>();
            cfg.CreateMap<t_discount_master, t_discount_masterDto>();
            cfg.CreateMap<t_discount_detail_product, t_discount_detail_productDto>();
            cfg.CreateMap<t_discount_detail_project, t_discount_detail_projectDto>();
        });
    }

    public void Dispose() => Mapper.Reset();
}

/// <summary>Points exchange, the times-card jobs and the recharge rules, run through the member
/// dialogs' view models as their views call them, behind the wait window, against the stand-in.</summary>
[Collection(LocalDb.Name)]
public class MemberTimesCardJobsTests : ApiJobTests, IClassFixture<TimesCardMaps>
{
    public MemberTimesCardJobsTests(WebApiStubFixture stub) : base(stub)
    {
        CommBusiness.Refbillflag = 0;
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", status = 1, rate = 1 });
        Insert(new t_vip_info { sid = 1, spid = 1, vipid = "V1", vipno = "8001", name = "陈一", typeid = "T1", cardstatus = 1, status = 1, nowmoney = 100, capitalmoney = 100 });
    }

    private static t_vip_infoDto Member(decimal nowpoint = 0) => new t_vip_infoDto
    {
        sid = 1, spid = 1, vipid = "V1", vipno = "8001", name = "陈一", typeid = "T1", cardstatus = 1, status = 1, nowmoney = 100, nowpoint = nowpoint,
    };

    /// <summary>A times-card line as the server lists it: addnum counts bought, decnum counts used.</summary>
    private static object Line(string projectid, int addnum = 10, int decnum = 0, int validDays = 30, string typeid = "C1", int salemoney = 300,
        int? lowerpriceflag = null, int loweramt = 0) => new
    {
        typeid, typename = "足浴卡", projectid, projectname = "足浴" + projectid, name = "足浴" + projectid, cardnum = addnum, addnum, decnum,
        validdate = DateTime.Today.AddDays(validDays), cardno = "K" + typeid, salemoney, lowerpriceflag, loweramt,
    };

    /// <summary>The lines of a detailList field, each as "name=value,..." of the asked keys.</summary>
    private static string[] Details(JToken form, params string[] keys) =>
        JArray.Parse((string)form["detailList"]).Select(d => string.Join(",", keys.Select(k => k + "=" + (string)d[k]))).ToArray();

    /// <summary>Runs the action with the user taking the count from the first card in the times-card dialog and
    /// pressing OK.</summary>
    private static void TakeInCardDialog(Action open, decimal count)
    {
        Window.User = w =>
        {
            if (w.GetType().Name != "MemberCardNumSalesView")
                return false;
            dynamic dialog = w.DataContext;
            dialog.CardNumList[0].IsSelected = true;
            dialog.CardNumList[0].inputnum = count;
            dialog.OKCommand.Execute(null);
            return (bool)dialog.winDialogResult;
        };
        try
        {
            open();
        }
        finally
        {
            Window.User = null;
        }
    }

    /// <summary>Runs the action with the user answering every question box Yes (or No), and gives the texts of the
    /// message boxes it showed.</summary>
    private static List<string> Messages(Action act, bool yes = true)
    {
        int before = WindowsShown();
        Window.User = w =>
        {
            if (w.GetType().Name != "CMessageBoxWindow")
                return false;
            dynamic d = w;
            d.Result = (dynamic)Enum.Parse(d.Result.GetType(), yes ? "Yes" : "No");
            return yes;
        };
        try
        {
            act();
        }
        finally
        {
            Window.User = null;
        }
        return MessageBoxTexts(before);
    }

    // The exchange dialog lists the gifts of the member's card type for this store (head office: sids 0) and
    // preselects the first project coupon; two steps up cost 2 × 100 points; confirmed, the gift, count and points go
    // to the server under a member bill number, and the dialog closes.
    [Fact]
    public void PointExchange_SendsTheGiftCountAndPoints()
    {
        Ok("/vipExchange/getList", new { list = new object[]
        {
            new { id = 7, gifttype = 1, giftname = "足浴券", giftamt = "50", decpoint = 100 },
            new { id = 8, gifttype = 2, giftname = "精油", giftamt = "30", decpoint = 60 },
        } });
        Ok("/vipInfo/pointExchange", null);

        var vm = new MemberPointExchangeViewModel(Member(nowpoint: 250));
        vm.AddQtyCommand.Execute(null);
        vm.AddQtyCommand.Execute(null);
        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Equal("V1|T1|0", Fields(stub.Form("/vipExchange/getList"), "vipid", "typeid", "sids"));
        Assert.Equal((7, 2, 200m), (vm.SelectedItem.id, vm.Qty, vm.Point));
        var form = stub.Form("/vipInfo/pointExchange");
        Assert.Equal("V1|8001|1", Fields(form, "vipid", "vipno", "gifttype"));
        Assert.StartsWith("MR", (string)form["billno"]);
        Assert.Equal(new[] { "id=7,giftname=足浴券,qty=2,point=200,giftamt=50" }, Details(form, "id", "giftname", "qty", "point", "giftamt"));
        Assert.Contains(Constants.OperSuccessfully, shown);
        Assert.True(vm.winDialogResult);
    }

    // The exchange count is bounded by the member's points (the + button stops at what they buy), and OK refuses a
    // zero count or a count the points don't cover; a refusal sends nothing.
    [Theory]
    [InlineData(250, 3, 0, "兑换数量不能超过2")]
    [InlineData(50, 1, 0, "会员积分不足")]
    [InlineData(250, 0, 0, "兑换数量无效")]
    [InlineData(250, -3, 3, "会员积分不足本次兑换")]
    public void PointExchange_CountBoundByThePoints(double nowpoint, int steps, int typedQty, string message)
    {
        Ok("/vipExchange/getList", new { list = new[] { new { id = 7, gifttype = 1, giftname = "足浴券", giftamt = "50", decpoint = 100 } } });
        Ok("/vipInfo/pointExchange", null);
        var vm = new MemberPointExchangeViewModel(Member((decimal)nowpoint));

        var shown = Messages(() =>
        {
            for (int i = 0; i < steps; i++)
                vm.AddQtyCommand.Execute(null);
            if (typedQty > 0)
                vm.Qty = typedQty;
            if (steps <= 0)
                vm.OKCommand.Execute(null);
        });

        Assert.Contains(message, shown);
        Assert.Empty(Forms("/vipInfo/pointExchange"));
    }

    // Picking another gift prices the count at that gift's points.
    [Fact]
    public void PointExchange_OtherGiftTakesItsOwnPoints()
    {
        Ok("/vipExchange/getList", new { list = new[]
        {
            new { id = 7, gifttype = 1, giftname = "足浴券", giftamt = "50", decpoint = 100 },
            new { id = 9, gifttype = 1, giftname = "茶", giftamt = "10", decpoint = 40 },
        } });
        var vm = new MemberPointExchangeViewModel(Member(nowpoint: 250));
        vm.AddQtyCommand.Execute(null);
        vm.SelectedItem = vm.ShowGiftList[1];

        Assert.Equal(40m, vm.Point);
    }

    // The buy dialog lists the times-card packages; ticking the lines of package C1 and 3 of it makes the amount
    // 3 × 500; paid cash, each line goes with its own count (cardnum) and the package count (qty) separately, and the
    // payment is kept as a times-card money row (4).
    [Fact]
    public void BuyTimesCard_SendsTheLinesCountsAndQty()
    {
        Ok("/vipOnceCardSet/getItemList", new[] { Line("P1", 10, salemoney: 500), Line("P2", 5, salemoney: 500), Line("P3", 8, typeid: "C2") });
        Ok("/vipInfo/byVipCardTimes", null);
        var vm = new MemberCardNumAddViewModel(Member());

        vm.CardNumSetList[0].IsSelected = vm.CardNumSetList[1].IsSelected = true;
        vm.SelectedItem = vm.CardNumSetList[0];
        vm.Qty = 3;
        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Equal("1500", vm.PayAmtText);
        var form = stub.Form("/vipInfo/byVipCardTimes");
        Assert.Equal("V1|8001|01|现金|C1|1500|3", Fields(form, "vipid", "vipno", "payid", "payname", "typeid", "salemoney", "qty"));
        Assert.Equal(new[] { "projectid=P1,name=足浴P1,cardnum=10", "projectid=P2,name=足浴P2,cardnum=5" }, Details(form, "projectid", "name", "cardnum"));
        Assert.Equal("4:1500:0", MoneyRows());
        Assert.Contains(Constants.OperSuccessfully, shown);
    }

    // What the buy dialog refuses before any request: lines of two packages, no package count, an amount below
    // the package's lowest price (flag 1: an amount, flag 2: a percent of the package price).
    [Theory]
    [InlineData(null, 0, 1, null, "C2", "请选择要购买的次卡套餐.")]
    [InlineData(null, 0, 0, null, null, "请输入正确的购买数量")]
    [InlineData(1, 400, 1, "399", null, "收款金额不能小于套餐设置最低金额[ 400.00 ]")]
    [InlineData(1, 400, 1, "400", null, null)]
    [InlineData(2, 80, 1, "399", null, "收款金额不能小于套餐设置最低折扣[ 80% ]")]
    [InlineData(2, 80, 1, "400", null, null)]
    public void BuyTimesCard_Refusals(int? lowerpriceflag, int loweramt, int qty, string payText, string otherType, string message)
    {
        Ok("/vipOnceCardSet/getItemList", new[] { Line("P1", salemoney: 500, lowerpriceflag: lowerpriceflag, loweramt: loweramt), Line("P2", typeid: otherType ?? "C1") });
        Ok("/vipInfo/byVipCardTimes", null);
        var vm = new MemberCardNumAddViewModel(Member());

        vm.CardNumSetList[0].IsSelected = vm.CardNumSetList[1].IsSelected = true;
        vm.SelectedItem = vm.CardNumSetList[0];
        vm.Qty = qty;
        if (payText != null)
            vm.PayAmtText = payText;
        var shown = Messages(() => vm.OKCommand.Execute(null));

        if (message == null)
            Assert.Equal(payText, (string)stub.Form("/vipInfo/byVipCardTimes")["salemoney"]);
        else
        {
            Assert.Contains(message, shown);
            Assert.Empty(Forms("/vipInfo/byVipCardTimes"));
        }
    }

    // At checkout the member's times-card (10 bought, 3 used) pays the foot-bath line: in the card dialog the
    // cashier takes 1 count, the line becomes card-paid (paytype 3, nothing to pay); settling sends that count with the
    // card, and the member comes back with the server's remaining counts.
    [Fact]
    public void UseTimesCard_AtCheckout_SendsTheCountsUsed()
    {
        stub.Reply("/vipInfo/saleVipCardTimes", JsonConvert.SerializeObject(new
        {
            retcode = 0, retmsg = "", data = Member(), otherdata = new[] { Line("P1", 10, 4) },
        }));
        var room = new t_room_infoDto { roomid = "R1", RoomDetailsList = new ObservableCollection<RoomDetailsDto>
        {
            new RoomDetailsDto { projectId = "P1", ctype = "0", Count = 1, SellPrice = 98, Price = 98, OriginalPrice = 98, ActualPrice = 98, IsSelected = true },
        } };
        var pay = new PayViewModel(null, room, null, false);
        pay.Member = Member();
        pay.CardNumList = JsonConvert.DeserializeObject<ObservableCollection<MemberCardNumDto>>(JsonConvert.SerializeObject(new[] { Line("P1", 10, 3) }));

        TakeInCardDialog(() => pay.CardNumSaleCommand.Execute(null), 1m);
        bool settled = pay.MemberCardPay();

        Assert.Equal((3, 0m), (pay.RoomDetailsList[0].paytype, pay.RoomDetailsList[0].ActualPrice));
        Assert.True(settled);
        var form = stub.Form("/vipInfo/saleVipCardTimes");
        Assert.Equal("V1|8001|1", Fields(form, "vipid", "vipno", "saletype"));
        Assert.Equal(new[] { "typeid=C1,projectid=P1,cardno=KC1,cardnum=1" }, Details(form, "typeid", "projectid", "cardno", "cardnum"));
        Assert.Equal(6m, pay.Member.CardNumList.Single().surplusNum);
    }

    // From the member page, the counts taken in the card dialog are sent with the card (saletype 1),
    // then the page reloads the member's cards.
    [Fact]
    public void UseTimesCard_FromTheMemberPage_SendsTheCountsTaken()
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1", 10, 3), Line("P2", 5) });
        Ok("/vipInfo/saleVipCardTimes", Member());
        Grant(EnumPermission.vipCardNumDetail);
        var page = new MemberManageUserControlViewModel { Member = Member() };

        TakeInCardDialog(() => page.CardNumSaleCommand.Execute(null), 2m);

        var form = stub.Form("/vipInfo/saleVipCardTimes");
        Assert.Equal("V1|8001|1", Fields(form, "vipid", "vipno", "saletype"));
        Assert.Equal(new[] { "typeid=C1,projectid=P1,cardno=KC1,cardnum=2" }, Details(form, "typeid", "projectid", "cardno", "cardnum"));
        Assert.Equal(2, Forms("/vipOnceCardSet/getReturnItemList").Length);
    }

    // The card dialog (from the member page it lists the member's cards) refuses an expired card and a count above
    // what is left; today's expiry and all that is left pass, and each line hands back its count.
    [Theory]
    [InlineData(-1, 1, null)]
    [InlineData(0, 2, null)]
    [InlineData(10, 3, "项目[足浴P1]\r\n消费次数[3]应小于剩余次数[2]")]
    public void CardDialog_ExpiryAndRemainingCounts(int validDays, int inputnum, string message)
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1", 10, 8, validDays) });
        var vm = new MemberCardNumSalesViewModel(Member());
        vm.CardNumList[0].IsSelected = true;
        vm.CardNumList[0].inputnum = inputnum;

        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Equal("V1", (string)stub.Form("/vipOnceCardSet/getReturnItemList")["vipid"]);
        if (validDays < 0)
            message = $"项目[足浴P1]\r\n有效期至[{DateTime.Today.AddDays(validDays):yyyy-MM-dd}]\r\n已过期";
        if (message != null)
        {
            Assert.Contains(message, shown);
            Assert.Null(vm.ConsumptionsList);
        }
        else
            Assert.Equal(("P1", "KC1", (decimal)inputnum), (vm.ConsumptionsList.Single().projectid, vm.ConsumptionsList.Single().cardno, vm.ConsumptionsList.Single().count));
    }

    // The card dialog hands back only the ticked lines.
    [Fact]
    public void CardDialog_HandsBackOnlyTheTickedLines()
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1"), Line("P2") });
        var vm = new MemberCardNumSalesViewModel(Member());
        vm.CardNumList[0].IsSelected = true;
        vm.CardNumList[0].inputnum = 2;
        vm.CardNumList[1].inputnum = 1;

        vm.OKCommand.Execute(null);

        Assert.Equal("P1", vm.ConsumptionsList.Single().projectid);
    }

    // Refunding package C1 (price 300, 6+4 counts bought, 4 left): the amount is the price pro rata to the counts
    // left, 120.00; each line goes back with all its remaining counts, paid out cash, and the refund is kept as a
    // negative money row (5).
    [Fact]
    public void RefundTimesCard_ProRataAmount_RemainingCountsSent()
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1", 6, 2), Line("P2", 4, 4) });
        Ok("/vipInfo/backVipCardTimes", null);
        var vm = new MemberCardReturnViewModel(Member());

        vm.CardNumList[0].IsSelected = vm.CardNumList[1].IsSelected = true;
        vm.SelectedItem = vm.CardNumList[0];
        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Equal("120.00", vm.PayAmtText);
        var form = stub.Form("/vipInfo/backVipCardTimes");
        Assert.Equal("V1|8001|01|C1|120.00", Fields(form, "vipid", "vipno", "payid", "typeid", "salemoney"));
        Assert.Equal(new[] { "projectid=P1,cardno=KC1,cardnum=4", "projectid=P2,cardno=KC1,cardnum=0" }, Details(form, "projectid", "cardno", "cardnum"));
        Assert.Equal("5:-120:0", MoneyRows());
        Assert.Contains(Constants.OperSuccessfully, shown);
    }

    // The refund amount: none used (or no counts bought) gives back the whole price; a typed amount above the price
    // is refused; a zero amount goes only when the cashier confirms it.
    [Theory]
    [InlineData(10, 0, null, true, "300.00", null)]
    [InlineData(0, 0, null, true, "300.00", null)]
    [InlineData(10, 5, "300.01", true, null, "退款金额应小于套餐售价[300.00]")]
    [InlineData(10, 5, "0", false, null, "退款金额为0，是否继续？")]
    [InlineData(10, 5, "0", true, "0", "退款金额为0，是否继续？")]
    public void RefundTimesCard_AmountRules(int addnum, int decnum, string typed, bool yes, string sent, string message)
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1", addnum, decnum) });
        Ok("/vipInfo/backVipCardTimes", null);
        var vm = new MemberCardReturnViewModel(Member());
        vm.CardNumList[0].IsSelected = true;
        vm.SelectedItem = vm.CardNumList[0];
        if (typed != null)
            vm.PayAmtText = typed;

        var shown = Messages(() => vm.OKCommand.Execute(null), yes);

        Assert.Equal(sent, (string)Forms("/vipInfo/backVipCardTimes").SingleOrDefault()?["salemoney"]);
        if (message != null)
            Assert.Contains(message, shown);
    }

    // Extending by 30 days moves each ticked line's own expiry (sent at midnight); by a date, every ticked line
    // gets that date. Confirmed, the lines go to the server and the dialog closes.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void ExtendTimesCard_SendsTheNewExpiry(int delayType)
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1", validDays: 5), Line("P2", validDays: 20), Line("P3") });
        Ok("/vipInfo/vipCardTimesRenew", null);
        var vm = new MemberCardNumDelayViewModel(Member());
        vm.CardNumList[0].IsSelected = vm.CardNumList[1].IsSelected = true;
        vm.DelayType = delayType;
        vm.DelayDays = 30;
        vm.DelayDate = DateTime.Today.AddDays(60);

        Messages(() => vm.OKCommand.Execute(null));

        string Date(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd 00:00:00");
        var form = stub.Form("/vipInfo/vipCardTimesRenew");
        Assert.Equal("V1|8001", Fields(form, "vipid", "vipno"));
        Assert.Equal(delayType == 0 ? new[] { $"projectid=P1,validdate={Date(35)}", $"projectid=P2,validdate={Date(50)}" }
                                    : new[] { $"projectid=P1,validdate={Date(60)}", $"projectid=P2,validdate={Date(60)}" },
            Details(form, "projectid", "validdate"));
        Assert.True(vm.winDialogResult);
    }

    // The extension refuses no days or more than 365 (which also clears the days), and a date before today.
    [Theory]
    [InlineData(0, 0, 0, "请输入正确的延期天数")]
    [InlineData(0, 366, 0, "延期天数不能大于365天，请重新输入！")]
    [InlineData(1, 0, -1, "延期日期不能小于今天")]
    public void ExtendTimesCard_Refusals(int delayType, int days, int dateDays, string message)
    {
        Ok("/vipOnceCardSet/getReturnItemList", new[] { Line("P1") });
        Ok("/vipInfo/vipCardTimesRenew", null);
        var vm = new MemberCardNumDelayViewModel(Member());
        vm.CardNumList[0].IsSelected = true;
        vm.DelayType = delayType;
        vm.DelayDays = days;
        vm.DelayDate = DateTime.Today.AddDays(dateDays);

        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Contains(message, shown);
        Assert.Equal(0, vm.DelayDays);
        Assert.Empty(Forms("/vipInfo/vipCardTimesRenew"));
    }

    // Leaving the amount asks the card type's recharge rule for the bonus (the server's amt), which
    // makes the total; modpreamtflag 1 lets the cashier edit the bonus. A zero amount resets the bonus without asking.
    [Theory]
    [InlineData("500", 1, "50", 550, true)]
    [InlineData("500", 0, "50", 550, false)]
    [InlineData("0", 1, "0", 0, false)]
    public void RechargeRule_BonusTotalAndEditable(string amount, int modpreamtflag, string bonus, double total, bool editable)
    {
        Ok("/vipInfo/getVipRechargeRule", new { amt = 50, modpreamtflag });
        if (modpreamtflag == 0)
            Grant(EnumPermission._141);
        var vm = new MemberRechargeViewModel(Member());
        vm.PayAmtText = amount;
        vm.PayAmtLostFocusCommand.Execute(null);
        SpinWait.SpinUntil(() => vm.SendAmt == bonus && vm.SendAmtIsEnabled == editable, TimeSpan.FromSeconds(20));

        Assert.Equal((bonus, (decimal)total, editable), (vm.SendAmt, vm.TotalAmt, vm.SendAmtIsEnabled));
        var asked = Forms("/vipInfo/getVipRechargeRule");
        if (amount == "0")
            Assert.Empty(asked);
        else
            Assert.Equal("T1|V1|8001|500", Fields(asked.Single(), "typeid", "vipid", "vipno", "amt"));
    }

    // OK recharges the amount and the bonus shown, cash, as opertype 1; the server's card is kept and the
    // recharge recorded (1: amount and bonus); the dialog closes.
    [Fact]
    public void Recharge_SendsAmountAndBonus_KeepsTheNewBalance()
    {
        Insert(new t_mp_store { sid = 1, spid = 1, sbillid = "T1", billflag = "VIPARGE" });
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1, vipaddvalueflag = 1, lowsetaddmoney = 100 });
        Ok("/vipInfo/getVipRechargeRule", new { amt = 50, modpreamtflag = 1 });
        var card = JObject.FromObject(Member());
        card["nowmoney"] = 650;
        Ok("/vipInfo/changeMoney", card);
        var vm = new MemberRechargeViewModel(Member());
        vm.PrintPT = "0";
        vm.PayAmtText = "500";
        vm.SendAmt = "50";
        vm.Remark = "春节";

        var shown = Messages(() => vm.OKCommand.Execute(null));

        var form = stub.Form("/vipInfo/changeMoney");
        Assert.Equal("V1|8001|01|现金|500|50|春节|1", Fields(form, "vipid", "vipno", "payid", "payname", "amt", "giveamt", "memo", "opertype"));
        Assert.StartsWith("MR", (string)form["billno"]);
        Assert.Equal(650m, vm.CurrentMember.nowmoney);
        Assert.Equal(650m, Db.Query<t_vip_info>("select * from t_vip_info where vipid = 'V1'").Single().nowmoney);
        Assert.Equal("1:500:50", MoneyRows());
        Assert.Contains(Constants.OperSuccessfully, shown);
        Assert.True(vm.winDialogResult);
    }

    // What the recharge refuses before any request: a card type that may not be topped up, an amount below the
    // type's lowest recharge, no amount and no bonus, a bonus that is no number, no member.
    [Theory]
    [InlineData(0, 0, "500", "50", true, "会员充值失败，请在后台设置此卡类型可续充！")]
    [InlineData(1, 1000, "500", "50", true, "充值金额不能小于最低充值金额[1000.00]元")]
    [InlineData(1, 0, "0", "0", true, "请输入正确的充值金额")]
    [InlineData(1, 0, "-100", "0", true, "请输入正确的充值金额")]
    [InlineData(1, 0, "500", "", true, "请输入正确的赠送金额")]
    [InlineData(1, 0, "500", "50", false, "请选择要充值的会员")]
    public void Recharge_Refusals(int vipaddvalueflag, double lowsetaddmoney, string amount, string bonus, bool member, string message)
    {
        Insert(new t_mp_store { sid = 1, spid = 1, sbillid = "T1", billflag = "VIPARGE" });
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1, vipaddvalueflag = vipaddvalueflag, lowsetaddmoney = (decimal)lowsetaddmoney });
        Ok("/vipInfo/changeMoney", Member());
        var vm = new MemberRechargeViewModel(member ? Member() : null);
        vm.PrintPT = "0";
        vm.PayAmtText = amount;
        vm.SendAmt = bonus;

        var shown = Messages(() => vm.OKCommand.Execute(null));

        Assert.Contains(message, shown);
        Assert.Empty(Forms("/vipInfo/changeMoney"));
        Assert.False(vm.winDialogResult);
    }
}
