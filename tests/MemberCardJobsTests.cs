using System.Reflection;
using System.Windows;
using System.Windows.Input;
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.MemberManageFolder;

using static Tests.MemberJobsTests;

namespace Tests;

/// <summary>The member card jobs that run behind the wait window and the refusal of an
/// expired or stopped card, run through the member page and its dialogs as their views call them; the test plays a user
/// who answers every question Yes.</summary>
[Collection(LocalDb.Name)]
public class MemberCardJobsTests : ApiJobTests, IClassFixture<StaffMaps>
{
    public MemberCardJobsTests(WebApiStubFixture stub) : base(stub)
    {
        // The user holds the rights these jobs ask for (else UserAuth asks for a supervisor).
        Grant(EnumPermission.vipInfoEdit, EnumPermission.vipStopUse, EnumPermission.vipNull, EnumPermission.vipLose);
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", status = 1, rate = 1 });
        Window.User = AnswerYes;
    }

    private static t_vip_info Card(string vipid = "V1", string vipno = "8001", int cardstatus = 1) => new t_vip_info
    {
        sid = 1, spid = 1, vipid = vipid, vipno = vipno, name = "陈一", typeid = "T1", mobile = "13800001234", password = "123",
        cardstatus = cardstatus, status = 1, nowmoney = 120, capitalmoney = 100, givemoney = 20, nowpoint = 100, writtenamt = 50,
    };

    /// <summary>The member as the page holds it after a search.</summary>
    private static t_vip_infoDto Member(string vipid = "V1", string vipno = "8001", int cardstatus = 1) => new t_vip_infoDto
    {
        sid = 1, spid = 1, vipid = vipid, vipno = vipno, name = "陈一", typeid = "T1", mobile = "13800001234", password = "123",
        cardstatus = cardstatus, status = 1, nowmoney = 120, capitalmoney = 100, givemoney = 20, nowpoint = 100, writtenamt = 50,
    };

    /// <summary>The server's member after an operation: the card with the changed fields.</summary>
    private static JObject Reply(object changes)
    {
        var member = JObject.FromObject(Member());
        member.Merge(JObject.FromObject(changes));
        return member;
    }

    private bool Sent(string path) => Forms(path).Length > 0;

    private static void Run(object viewModel, string command) =>
        ((ICommand)viewModel.GetType().GetProperty(command).GetValue(viewModel)).Execute(null);

    private static string Message(string constant) => (string)typeof(Constants).GetField(constant).GetValue(null);

    // Saving the edited profile sends the whole record and keeps the server's copy on the local card.
    [Fact]
    public void EditProfile_SendsTheRecord_KeepsTheServersCopy()
    {
        Insert(new t_vip_type { sid = 1, spid = 1, typeid = "T1", name = "金卡", status = 1 });
        Insert(Card());
        Ok("/vipInfo/update", Reply(new { name = "陈二", mobile = "13900005678" }));
        var vm = new MemberManageUserControlViewModel { Member = Member() };
        vm.Member.name = "陈二";
        vm.Member.mobile = "13900005678";

        vm.SaveCommand.Execute(null);

        var sent = JObject.Parse((string)Form("/vipInfo/update")["vipinfo"]);
        Assert.Equal("V1|8001|陈二|13900005678", $"{sent["vipid"]}|{sent["vipno"]}|{sent["name"]}|{sent["mobile"]}");
        Assert.Equal(("陈二", "13900005678"), (Stored().name, Stored().mobile));
        Assert.True(Said(Constants.SaveSuccessfully));
    }

    // Stop (0), continue (1), void (3) and report lost (2) send the new card status, keep the server's card
    // locally and show it; a voided card leaves the page empty.
    [Theory]
    [InlineData("MemberStopCommand", 1, 0)]
    [InlineData("MemberContinueCommand", 0, 1)]
    [InlineData("MemberVoidCommand", 1, 3)]
    [InlineData("MemberLostCommand", 1, 2)]
    public void CardStatus_SentKeptAndShown(string command, int from, int to)
    {
        Insert(Card(cardstatus: from));
        Ok("/vipInfo/updateCardStatus", Reply(new { cardstatus = to }));
        var vm = new MemberManageUserControlViewModel { Member = Member(cardstatus: from) };

        Run(vm, command);

        Assert.Equal("V1|" + to, Fields(Form("/vipInfo/updateCardStatus"), "vipid", "cardstatus"));
        Assert.Equal(to, Stored().cardstatus);
        Assert.Equal(to == 3 ? (int?)null : to, vm.Member?.cardstatus);
        Assert.True(Said(Constants.OperSuccessfully));
    }

    // A card already in the asked status, or (void, lost) an expired card, is refused before any request.
    [Theory]
    [InlineData("MemberStopCommand", 0, false, "MemberHasNotIssued")]
    [InlineData("MemberContinueCommand", 1, false, "MemberHasIssued")]
    [InlineData("MemberVoidCommand", 3, false, "MemberHasVoided")]
    [InlineData("MemberLostCommand", 2, false, "MemberHasLosted")]
    [InlineData("MemberVoidCommand", 1, true, "MemberValidWarning")]
    [InlineData("MemberLostCommand", 1, true, "MemberValidWarning")]
    public void CardStatus_Refusals(string command, int cardstatus, bool expired, string message)
    {
        var member = Member(cardstatus: cardstatus);
        if (expired)
            (member.validflag, member.validdate) = (1, DateTime.Now.AddDays(-1));
        var vm = new MemberManageUserControlViewModel { Member = member };

        Run(vm, command);

        Assert.True(Said(Message(message)));
        Assert.False(Sent("/vipInfo/updateCardStatus"));
    }

    // Changing the password sends the new and the old one (changetype 0); resetting sends "1" (changetype 1);
    // the server's card is kept.
    [Theory]
    [InlineData("OKCommand", "456", "0")]
    [InlineData("InitPwdCommand", "1", "1")]
    public void Password_ChangedOrReset(string command, string password, string changetype)
    {
        Insert(Card());
        Ok("/vipInfo/changePwd", Reply(new { password }));
        var vm = new MemberUpdatePwdViewModel(Member()) { OrgPassword = "123", NewPassword = "456", ReNewPassword = "456" };

        Run(vm, command);

        Assert.Equal($"V1|8001|{password}|123|{changetype}", Fields(Form("/vipInfo/changePwd"), "vipid", "vipno", "password", "oldpassword", "changetype"));
        Assert.Equal((password, password), (Stored().password, vm.Member.password));
    }

    // A reset made in the password dialog opened from the member page reaches the page's card.
    [Fact]
    public void PasswordReset_FromTheMemberPage_KeepsTheResetCard()
    {
        Grant(EnumPermission.vipPwd);
        Insert(Card());
        Ok("/vipInfo/changePwd", Reply(new { password = "1" }));
        Window.User = w =>
        {
            if (w.DataContext is not MemberUpdatePwdViewModel dialog)
                return AnswerYes(w);
            Run(dialog, "InitPwdCommand");
            return w.DialogResult == true;
        };
        var vm = new MemberManageUserControlViewModel { Member = Member() };

        vm.MemberChangePwdCommand.Execute(null);

        Assert.Equal("1", vm.Member.password);
    }

    // The password dialog's checks, each refused before any request.
    [Theory]
    [InlineData("999", "456", "456", "原密码输入有误，请重新输入")]
    [InlineData("123", " ", "", "请输入新密码")]
    [InlineData("123", "123", "123", "新密码与旧密码相同，请重新输入新密码")]
    [InlineData("123", "密码1", "密码1", "密码不允许有中文")]
    [InlineData("123", "4 56", "4 56", "密码不允许有空白字符")]
    [InlineData("123", "456", "", "请输入确认密码")]
    [InlineData("123", "456", "457", "2次密码不一致，请重新输入")]
    public void Password_Refusals(string org, string password, string again, string message)
    {
        var vm = new MemberUpdatePwdViewModel(Member()) { OrgPassword = org, NewPassword = password, ReNewPassword = again };

        vm.OKCommand.Execute(null);

        Assert.True(Said(message));
        Assert.False(Sent("/vipInfo/changePwd"));
    }

    // The repay dialog lists the signed bills, proposes their total, and sends the bills with the amount paid;
    // the server's card is kept and the repayment recorded (type 6).
    [Fact]
    public void RepaySignedBills_ListedSentAndRecorded()
    {
        Insert(Card());
        Ok("/vipInfo/getVipWrittenList", new { list = new[] { new { billid = "B1", billno = "XS1", billamt = 80, prepayamt = 30 }, new { billid = "B2", billno = "XS2", billamt = 20, prepayamt = 20 } } });
        Ok("/vipInfo/vipWritten", Reply(new { writtenamt = 0 }));

        var vm = new MemberWrittenRePaymentViewModel(Member()) { Remark = "还款" };
        Assert.Equal((2, 50m, "50.00"), (vm.TotalCount, vm.TotalAmt, vm.PayAmtText));
        vm.OKCommand.Execute(null);

        var form = Form("/vipInfo/vipWritten");
        Assert.Equal("V1|8001|01|50.00|还款", Fields(form, "vipid", "vipno", "payid", "amt", "remark"));
        Assert.Equal("B1,B2", string.Join(",", JArray.Parse((string)form["datalist"]).Select(b => (string)b["billid"])));
        Assert.Equal("V1|1|500", Fields(Form("/vipInfo/getVipWrittenList"), "vipid", "page", "pagesize"));
        Assert.Equal(0m, Stored().writtenamt);
        Assert.Equal("6:50:0", MoneyRows());
    }

    // The transfer sends both cards, the principal and gift amounts and the password typed; the server's
    // out-card is kept.
    [Fact]
    public void Transfer_SendsBothCardsAndAmounts()
    {
        Insert(Card(), Card("V2", "8002"));
        Ok("/vipInfo/transfer", Reply(new { nowmoney = 60, capitalmoney = 50, givemoney = 10 }));
        var vm = new MemberTransferViewModel(Member())
        {
            InMember = Member("V2", "8002"), capitalmoneyText = "50", givemoneyText = "10", Password = "123", Remark = "转给家人",
        };

        vm.OKCommand.Execute(null);

        Assert.Equal("V1|8001|123|V2|8002|50|10|转给家人",
            Fields(Form("/vipInfo/transfer"), "vipid", "vipno", "password", "invipid", "invipno", "capitalmoney", "givemoney", "memo"));
        Assert.Equal((60m, 50m), (Stored().nowmoney, vm.Member.capitalmoney));
        Assert.True(Said(Constants.OperSuccessfully));
    }

    // The transfer refuses an expired or not normal card on either side, before any request.
    [Theory]
    [InlineData(true, 1, 1, "会员[8001]已过期")]
    [InlineData(false, 2, 1, "会员[8001]非正常状态")]
    [InlineData(false, 1, 0, "会员[8002]非正常状态")]
    public void Transfer_RefusesAnExpiredOrStoppedCard(bool outExpired, int outStatus, int inStatus, string message)
    {
        var member = Member(cardstatus: outStatus);
        if (outExpired)
            (member.validflag, member.validdate) = (1, DateTime.Now.AddDays(-1));
        var vm = new MemberTransferViewModel(member) { InMember = Member("V2", "8002", inStatus), capitalmoneyText = "50", Password = "123" };

        vm.OKCommand.Execute(null);

        Assert.True(Said(message));
        Assert.False(Sent("/vipInfo/transfer"));
    }

    // The points adjustment sends the change with its note and bill number; the server's card is kept.
    [Fact]
    public void AdjustPoints_SendsTheChange()
    {
        Insert(Card());
        Ok("/vipInfo/point", Reply(new { nowpoint = 70 }));
        var vm = new MemberAddPointViewModel(Member()) { addpointText = "-30", remark = "调整" };

        vm.OKCommand.Execute(null);

        var form = Form("/vipInfo/point");
        Assert.Equal("V1|8001|-30|调整", Fields(form, "vipid", "vipno", "point", "memo"));
        Assert.StartsWith("MR", (string)form["billno"]);
        Assert.Equal((70m, 70m), (Stored().nowpoint, vm.Member.nowpoint));
    }

    // The balance adjustment sends principal and gift with the payway (opertype 2) and records it (type 8).
    [Fact]
    public void AdjustBalance_SentAndRecorded()
    {
        Insert(Card());
        Ok("/vipInfo/changeMoney", Reply(new { nowmoney = 180, capitalmoney = 150, givemoney = 30 }));
        var vm = new MemberUpdateNowMoneyViewModel(Member()) { moneyText = "50", giveamtText = "10", remark = "补录" };

        vm.OKCommand.Execute(null);

        Assert.Equal("V1|8001|01|现金|50|10|补录|2",
            Fields(Form("/vipInfo/changeMoney"), "vipid", "vipno", "payid", "payname", "amt", "giveamt", "memo", "opertype"));
        Assert.Equal(180m, Stored().nowmoney);
        Assert.Equal("8:50:10", MoneyRows());
    }

    // The recharge dialog's search (offline, the local cards) refuses an expired card (validflag 1 and the
    // date past) or one not in the normal status; a card without expiry, or not yet expired, is taken.
    [Theory]
    [InlineData(1, -1, 1, "MemberValidWarning")]
    [InlineData(1, 30, 0, "MemberStatusInvalid")]
    [InlineData(0, -1, 1, null)]
    [InlineData(1, 30, 1, null)]
    public void Issue9_RechargeSearch_RefusesAnExpiredOrStoppedCard(int validflag, int daysLeft, int cardstatus, string message)
    {
        CommBusiness.systemParam.IsOnline = false;
        var card = Card(cardstatus: cardstatus);
        (card.validflag, card.validdate) = (validflag, DateTime.Now.AddDays(daysLeft));
        Insert(card);
        var vm = new MemberRechargeViewModel { InputCode = "8001" };

        vm.SearchQueryCommand.Execute(null);

        Assert.Equal(message == null ? "V1" : "", string.Join(",", vm.MemberList.Select(m => m.vipid)));
        Assert.Equal(message == null ? "V1" : null, vm.CurrentMember?.vipid);
        if (message != null)
            Assert.True(Said(Message(message)));
    }

    // A negative amount is no repayment: it is refused and nothing is sent.
    [Fact]
    public void NegativeRepayment_IsRefused()
    {
        Insert(Card());
        Ok("/vipInfo/getVipWrittenList", new { list = new[] { new { billid = "B1", billno = "XS1", billamt = 80, prepayamt = 30 } } });

        var vm = new MemberWrittenRePaymentViewModel(Member()) { PayAmtText = "-30" };
        vm.OKCommand.Execute(null);

        Assert.True(Said("请输入还款金额"));
        Assert.False(Sent("/vipInfo/vipWritten"));
    }

    // A repayment from the card splits into principal and gift parts; a negative part is refused.
    [Fact]
    public void CardSplit_NegativePartIsRefused()
    {
        var vm = new MemberRembursementViewModel(Member(), 50) { PrincipalRebursementAmtTxt = "60", BonusRebursementAmtTxt = "-10" };
        bool closed = false;
        vm._OkcloseAction = () => closed = true;

        vm.OkCommand.Execute(null);

        Assert.False(closed);
        Assert.True(Said("请输入正确的赠送金额"));
    }
}
