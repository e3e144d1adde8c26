using System.Collections.ObjectModel;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModel.PayFolder;

namespace Tests;

/// <summary>The member page, called as MemberManageUserControlViewModel and its dialogs call it.</summary>
[Collection(LocalDb.Name)]
public class MemberJobsTests : ApiJobTests, IClassFixture<StaffMaps>
{
    public MemberJobsTests(WebApiStubFixture stub) : base(stub) { }

    private static readonly t_bi_paywayDto Cash = new t_bi_paywayDto { payid = "01", name = "现金" };

    private static t_vip_info Card(string vipid = "V1", string vipno = "8001", int sid = 1, int cardstatus = 1) => new t_vip_info
    {
        sid = sid, spid = 1, vipid = vipid, vipno = vipno, name = "陈一", typeid = "T1", mobile = "13800001234", rfcode = "RF01",
        password = "123", cardstatus = cardstatus, status = 1, nowmoney = 100, capitalmoney = 100,
    };

    /// <summary>The member as the page holds it after a search.</summary>
    private static t_vip_infoDto Member() => new t_vip_infoDto
    {
        sid = 1, spid = 1, vipid = "V1", vipno = "8001", name = "陈一", typeid = "T1", mobile = "13800001234", password = "123", cardstatus = 1, status = 1, nowmoney = 100,
    };

    /// <summary>The server's member after an operation: the card with the changed fields.</summary>
    private static JObject Reply(object changes)
    {
        var member = JObject.FromObject(Member());
        member.Merge(JObject.FromObject(changes));
        return member;
    }

    internal static t_vip_info Stored(string vipid = "V1") =>
        Db.Query<t_vip_info>("select * from t_vip_info where vipid = @vipid", new { vipid }).SingleOrDefault();

    internal static string MoneyRows() =>
        string.Join(" ", Db.Query<t_vip_money_detail_pc>("select * from t_vip_money_detail_pc order by id").Select(m => $"{m.itype}:{m.rramt:0.##}:{m.giveamt:0.##}"));

    // The page searches the local cards (offline that is the answer: the exact keys, else a partial match);
    // online a single local hit is asked of the server by its vipid (searchtype 2, the page's opertype 1), and the
    // server's record is shown and kept. (The page sends it behind the wait window, which needs WPF; the request
    // is the same.)
    [Fact]
    public void Search_LocalCards_ThenTheServersRecordKept()
    {
        Insert(Card(), Card("V2", "8002"));
        Ok("/vipInfo/getVipInfoList.do", new[] { Reply(new { nowmoney = 80 }) });
        var members = new MemberBusiness();

        CommBusiness.systemParam.IsOnline = false;
        var offline = (List<t_vip_infoDto>)members.GetMemberList("800", "1", "50", false, false, "", "1").Data;
        var hit = members.QueryVIPByCodeAccurately<t_vip_infoDto>("8001").Single();
        var online = new ApiMemberBusiness().GetMemberInfoAccurately("", 2, hit.vipid, "1", showLoading: false);

        Assert.Equal(new[] { "V1", "V2" }, offline.Select(m => m.vipid).OrderBy(v => v));
        Assert.Equal("2|V1|1", Fields(Form("/vipInfo/getVipInfoList.do"), "searchtype", "vipid", "opertype"));
        Assert.Equal(80m, ((List<t_vip_infoDto>)online.Data).Single().nowmoney);
        Assert.Equal(80m, Stored().nowmoney);
    }

    // The local card search, in this store (2) or, with shared cards (vipflag 1), the head office's:
    // card number, IC serial (only with a reader set), last four of the mobile, mobile, name; never a voided card.
    [Theory]
    [InlineData("8001", "NONE", 0, "V1")]
    [InlineData("RF01", "NONE", 0, "")]
    [InlineData("RF01", "COM3", 0, "V1")]
    [InlineData("1234", "NONE", 0, "V1")]
    [InlineData("13800001234", "NONE", 0, "V1")]
    [InlineData("陈一", "NONE", 0, "V1")]
    [InlineData("8002", "NONE", 0, "")]
    [InlineData("8003", "NONE", 0, "")]
    [InlineData("8003", "NONE", 1, "V3")]
    public void LocalCardSearch_Keys_Store_AndVoidedCards(string code, string readerPort, int vipflag, string found)
    {
        CommBusiness.SID = CommBusiness.systemParam.StoreInfo.id = 2;
        CommBusiness.systemParam.StoreInfo.vipflag = vipflag;
        CommBusiness.systemParam.ICReaderPort = readerPort;
        t_vip_info Other(string vipid, string vipno, int sid, int cardstatus)
        {
            var card = Card(vipid, vipno, sid, cardstatus);
            card.mobile = card.rfcode = card.name = null;
            return card;
        }
        Insert(Card("V1", "8001", sid: 2), Other("V2", "8002", 2, 3), Other("V3", "8003", 1, 1));

        var cards = new MemberBusiness().QueryVIPByCodeAccurately<t_vip_infoDto>(code);

        Assert.Equal(found, string.Join(",", cards.Select(c => c.vipid)));
    }

    // The IC reader is a device whose DLL is absent here: with no reader set, or one that can't be
    // opened, a read gives an empty serial (the pages then say "读卡失败"), and nothing throws.
    [Theory]
    [InlineData("NONE")]
    [InlineData("COM3")]
    public void ICCard_NoReaderOrNoDevice_ReadsAnEmptySerial(string port)
    {
        CommBusiness.systemParam.ICReaderPort = port;

        Assert.Equal("", new ICCardBusiness().ReadCard());
    }

    // The issue dialog lists the store's active card types, takes a new card number from the server, and
    // refuses a card number or mobile another card of the store holds. (The issue itself goes behind the wait window.)
    [Fact]
    public void IssueCard_TypesNumberAndDuplicates()
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1 }, new t_vip_type { sid = 1, spid = 1, typeid = "T0", name = "停用", status = 0 });
        Insert(Card(), Card("V2", "8002", sid: 2));
        Ok("/vipInfo/generateVipCode", "8009");
        var members = new MemberBusiness();

        var number = new ApiMemberBusiness().GenerateVipCode();

        Assert.Equal((true, "8009"), (number.Success, (string)number.Data));
        Assert.Equal("T1", members.QueryMemberTypeList().Single().typeid);
        Assert.Null(members.QueryVipType("T0"));
        Assert.Equal("V1", members.CheckDupMemberByVipNo("8001").Single().vipid);
        Assert.Empty(members.CheckDupMemberByVipNo("8002"));
        Assert.Equal("V1", members.CheckDupMemberByMobile("13800001234").Single().vipid);
    }

    // Issuing a card: the top-up switched on, a top-up typed, the switch turned off again: the top-up is dropped,
    // so the pay window (WeChat) asks only for the card's fee.
    [Fact]
    public void IssueCard_TopUpSwitchedOff_OnlyTheFeeIsCharged()
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1, sellmoney = 100, nowmoney = 100 });
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "03", code = "03", name = "微信", status = 1, rate = 1 });
        CommBusiness.PaymentPlat = ComBusinessLayer.Model.EnumPaymentPlatForm.ShouQianBa;
        decimal? asked = null;
        System.Windows.Window.User = w => { asked = (w.DataContext as OnlinePayViewModel)?.ReceivableAmount ?? asked; return false; };
        var vm = new MamberOpenCardViewModel(new t_vip_infoDto { vipno = "8009", name = "陈一", mobile = "13800001234" }) { PayID = "03" };

        vm.MemberIssueShowRechargeFlag = "1";
        vm.MemberIssueShowRechargeFlagChangedCommand.Execute(null);
        vm.RechargeAmt = "200";
        vm.MemberIssueShowRechargeFlag = "0";
        vm.MemberIssueShowRechargeFlagChangedCommand.Execute(null);
        vm.OKCommand.Execute(null);

        Assert.Equal(100m, asked);
    }

    // Issuing a card where a referrer is required (Refbillflag 1) and none is chosen: refused before the pay window opens.
    [Fact]
    public void IssueCard_ReferrerRequiredButNone_RefusedBeforePaying()
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1, sellmoney = 100, nowmoney = 100 });
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "03", code = "03", name = "微信", status = 1, rate = 1 });
        CommBusiness.PaymentPlat = ComBusinessLayer.Model.EnumPaymentPlatForm.ShouQianBa;
        bool paying = false;
        System.Windows.Window.User = w => { paying |= w.DataContext is OnlinePayViewModel; return false; };
        var vm = new MamberOpenCardViewModel(new t_vip_infoDto { vipno = "8009", name = "陈一", mobile = "13800001234" }) { PayID = "03" };

        CommBusiness.Refbillflag = 1;
        vm.OKCommand.Execute(null);
        CommBusiness.Refbillflag = 0;

        Assert.True(Said("请选择推荐人"));
        Assert.False(paying);
    }

    // Renewing, issuing a card, recharging, buying a times card or repaying signed bills, paid by WeChat (LANVOVEX),
    // when the server refuses it: the payment is refunded the way it came.
    [Theory]
    [InlineData("/vipInfo/renewDate")]
    [InlineData("/vipInfo/add")]
    [InlineData("/vipInfo/changeMoney")]
    [InlineData("/vipInfo/byVipCardTimes")]
    [InlineData("/vipInfo/vipWritten")]
    public void RefusedAfterPaying_RefundsThePayment(string path)
    {
        UseStubGateways();
        CommBusiness.PaymentPlat = ComBusinessLayer.Model.EnumPaymentPlatForm.LANVOVEXPay;
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1, sellmoney = 100, nowmoney = 100, vipaddvalueflag = 1 });
        Insert(new t_mp_store { sid = 1, spid = 1, sbillid = "T1", billflag = "VIPARGE" });
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "03", code = "03", name = "微信", status = 1, rate = 1 });
        Ok("/vipOnceCardSet/getItemList", new[] { new { typeid = "C1", projectid = "P1", salemoney = 50 } });
        Ok("/vipInfo/getVipWrittenList", new { list = new[] { new { billid = "B1", prepayamt = 50 } } });
        stub.Reply("/cpay/query", @"{""result_code"":""200"",""biz_response"":{""result_code"":""SUCCESS"",""data"":{""sn"":""SN8"",""trade_no"":""W8"",""order_status"":""SUCCESS""}}}");
        stub.Reply("/cpay/refund", @"{""code"":""200"",""msg"":""""}");
        Refuse(path, "服务器拒绝");
        System.Windows.Window.User = w =>
        {
            if (w.DataContext is not OnlinePayViewModel pay)
                return w.GetType().Name == "CMessageBoxWindow" && AnswerYes(w);
            pay.fkmTagTextBoxText = "134567890123456789";
            pay.QueryCommand.Execute(null);
            return true;
        };
        var ok = path switch
        {
            "/vipInfo/add" => new MamberOpenCardViewModel(new t_vip_infoDto { vipno = "8009", name = "陈一", mobile = "13800001234" }) { PayID = "03" }.OKCommand,
            "/vipInfo/changeMoney" => new MemberRechargeViewModel(Member()) { PayID = "03", PayAmtText = "50", SendAmt = "0" }.OKCommand,
            "/vipInfo/byVipCardTimes" => Picked(new MemberCardNumAddViewModel(Member()) { PayID = "03" }),
            "/vipInfo/vipWritten" => new MemberWrittenRePaymentViewModel(Member()) { PayID = "03" }.OKCommand,
            _ => new MemberReNewDateViewModel(Member()) { PayID = "03", PayAmtText = "50" }.OKCommand,
        };
        static System.Windows.Input.ICommand Picked(MemberCardNumAddViewModel vm) { (vm.SelectedItem = vm.CardNumSetList[0]).IsSelected = true; return vm.OKCommand; }

        ok.Execute(null);

        Assert.True(Said("服务器拒绝"));
        Assert.Equal("SN8", (string)Requests("/cpay/refund").Single()["json"]["out_trade_no"]);
    }

    // Issuing a card of the second type: the next issue dialog opens on that type, and the message server's
    // status flag (RabbitServerStatusFlag, which the push service keeps) gets no member type.
    [Fact]
    public void IssueCard_NextIssueOpensOnTheLastType_TheServerStatusFlagUntouched()
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1 }, new t_vip_type { sid = 1, spid = 1, typeid = "T2", name = "银卡", status = 1 });
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", status = 1, rate = 1 });
        new ParamBusiness().UpdateParameter(new t_bi_parameter(0, 0, Constants.RabbitServerStatusFlag, "1", ""));
        Ok("/vipInfo/add", new { sid = 1, spid = 1, vipid = "V9", vipno = "8009", name = "陈一", typeid = "T2", cardstatus = 1, status = 1 });
        var vm = new MamberOpenCardViewModel(new t_vip_infoDto { vipno = "8009", name = "陈一", mobile = "13800001234" }) { PrintPT = "0" };
        Assert.Equal("T1", vm.Member.typeid);

        vm.Member.typeid = "T2";
        vm.SelectionChangedCommand.Execute(null);
        vm.OKCommand.Execute(null);

        Assert.True(Said(Constants.OperSuccessfully));
        Assert.Equal(new[] { "1" }, Db.Query<string>("select value from t_bi_parameter where code = @code", new { code = Constants.RabbitServerStatusFlag }));
        Assert.Equal("T2", new MamberOpenCardViewModel(new t_vip_infoDto { vipno = "8010", name = "王五" }).Member.typeid);
    }

    // This store may recharge a card type when the type's VIPARGE row is for this store or for all (sid 0).
    // (The recharge itself goes behind the wait window.)
    [Theory]
    [InlineData(1, "VIPARGE", "T1", true)]
    [InlineData(0, "VIPARGE", "T1", true)]
    [InlineData(2, "VIPARGE", "T1", false)]
    [InlineData(1, "OTHER", "T1", false)]
    [InlineData(1, "VIPARGE", "T2", false)]
    public void RechargeAllowed_ForTheStoresCardTypes(int sid, string billflag, string typeid, bool allowed)
    {
        Insert(new t_mp_store { sid = sid, spid = 1, sbillid = typeid, billflag = billflag });

        Assert.Equal(allowed, new MemberBusiness().ExistsMemberTypeStore("T1"));
    }

    // Refunding a membership sends the amount and payway, keeps the closed card and records the refund; a
    // refusal brings the server's message and changes nothing.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Refund_ClosesTheCard_RecordsTheRefund(bool accepted)
    {
        Insert(Card());
        if (accepted)
            Ok("/vipInfo/refund", Reply(new { nowmoney = 0, cardstatus = 3 }));
        else
            Refuse("/vipInfo/refund", "会员有未结账单");

        var result = new ApiMemberBusiness().MmberReturn("V1", "8001", "U2", "李四", Cash, 100, "退卡");

        Assert.Equal((accepted, accepted ? "" : "会员有未结账单"), (result.Success, result.Message));
        Assert.Equal("V1|U2|01|100|退卡", Fields(Form("/vipInfo/refund"), "vipid", "saleid", "payid", "amt", "remark"));
        Assert.Equal(accepted ? (3, 0m) : (1, 100m), (Stored().cardstatus, Stored().nowmoney));
        Assert.Equal(accepted ? "3:-100:0" : "", MoneyRows());
    }

    // The coupons and the gifts pages come back with their row count (the balance and points history goes
    // behind the wait window).
    [Fact]
    public void History_CouponsAndGifts()
    {
        Ok("/vipInfo/getVipFavList", new { total = 15, list = new[] { new { }, new { } } });
        Ok("/vipInfo/getVipGiftList", new { total = 3, list = new[] { new { } } });
        var api = new ApiMemberBusiness();

        var coupons = api.GetMemberCouponsList("V1", "0", "1", 2, 10);
        var gifts = api.GetMemberGiftList("V1", "1", "0", 1, 10);

        Assert.Equal("V1|0|1|2|10", Fields(Form("/vipInfo/getVipFavList"), "vipid", "useflag", "usageflag", "page", "pagesize"));
        Assert.Equal("V1|1|0|1|10", Fields(Form("/vipInfo/getVipGiftList"), "vipid", "opertype", "sendflag", "page", "pagesize"));
        Assert.Equal((2, 15), (((ObservableCollection<VipMemberCouponsDto>)coupons.Data).Count, (int)coupons.Data2));
        Assert.Equal((1, 3), (((ObservableCollection<VipMemberGiftDto>)gifts.Data).Count, (int)gifts.Data2));
    }

    // The photo goes to the cloud bucket under FOLDER + store + time stamp + "VIP" + time + ".jpg" with its MD5
    // (which the bucket checks), then its key is sent as the member's url and kept on the local card.
    [Fact]
    public void UploadPhoto_StoredUnderItsKey_UrlSentAndKept()
    {
        Insert(Card());
        Ok("/vipInfo/updateurl.do", null);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 1, 2, 3 });
        string key = AliyunOSSService.FOLDER + CommBusiness.GetSID() + CommBusiness.GetTimeStamp() + "VIP" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
        string stored = Path.Combine(Path.GetTempPath(), "Aliyun.OSS", "your-bucket-name", key); // the stand-in's bucket folder
        try
        {
            Assert.True(AliyunOSSService.UpLoadFileWithMD5(file, key));
            Assert.True(new ApiMemberBusiness().UpdateImageURl("V1", "8001", key).Success);

            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(stored));
            Assert.Equal("V1|8001|" + key, Fields(Form("/vipInfo/updateurl.do"), "vipid", "vipno", "url"));
            Assert.Equal(key, Stored().imageurl);
            Assert.False(AliyunOSSService.UpLoadFileWithMD5(file + ".gone", key + ".gone"));
        }
        finally
        {
            File.Delete(file);
            File.Delete(stored);
        }
    }

    // A member found on the page shows the photo at the image address, "/", and the member's url.
    [Fact]
    public void Photo_ShownAtTheImageAddressSlashUrl()
    {
        var card = Card();
        card.imageurl = "xxyl/V1.jpg";
        Insert(card);
        CommBusiness.systemParam.IsOnline = false;
        var page = new MemberManageUserControlViewModel { InputCode = "8001" };

        page.SearchQueryCommand.Execute(null);

        Assert.Equal(Constants.DownImgURI + "/xxyl/V1.jpg", page.HeaderImgURL);
    }

    // The local money rows that the member payments write: refunds (3, 5) are stored negative; a zero amount is
    // skipped except for a balance adjustment (8); without a payway nothing is stored.
    [Theory]
    [InlineData(1, 500, 50, true, "1:500:50")]
    [InlineData(3, 150, 0, true, "3:-150:0")]
    [InlineData(5, 80, 0, true, "5:-80:0")]
    [InlineData(7, 0, 0, true, "")]
    [InlineData(8, 0, 0, true, "8:0:0")]
    [InlineData(1, 500, 0, false, "")]
    public void MoneyRows_SignAndSkipRules(int type, int rramt, int giveamt, bool payway, string rows)
    {
        new MemberBusiness().InsertVipMoney(Member(), payway ? Cash : null, type, rramt, giveamt);

        Assert.Equal(rows, MoneyRows());
    }
}
