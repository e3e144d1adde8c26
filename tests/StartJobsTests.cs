using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Tests.WebApiStubFixture;

namespace Tests;

/// <summary>
/// The start and main-window jobs whose logic runs here, against the web API
/// stand-in and the local database. The calls that go behind the WPF wait window (ZMHttpRequestLoading: the
/// service-call list, the system messages) can't run here, nor can BaseHelper.OnlyCheckPermission
/// (its class names WPF types that don't load under .NET 10).
/// </summary>
[Collection(LocalDb.Name)]
public class StartJobsTests : StubTests
{
    public StartJobsTests(WebApiStubFixture stub) : base(stub) { }

    // LoginView's update thread sends the running version without dots; an offered version comes back whole,
    // with its forceupdate flag, which decides whether the prompt may be postponed.
    [Fact]
    public void UpdateCheck_SendsTheRunningVersion_AndReturnsTheOfferedOne()
    {
        stub.Reply("/version/checkVersion", Ok(new { vcode = 1030, vname = "V1.0.3.0", updateaddress = "up/1030.zip", forceupdate = 1, updateinfo = "修复;新增" }));

        versioninfo offered = CommBusiness.CheckUpdate("1.0.2.0".Replace(".", ""), "1");

        Assert.Equal(("V1.0.3.0", 1, "up/1030.zip", "修复;新增"), (offered.vname, offered.forceupdate, offered.updateaddress, offered.updateinfo));
        var form = stub.Form("/version/checkVersion");
        Assert.Equal(("1020", "10000", "1"), ((string)form["vcode"], (string)form["appid"], (string)form["clienttype"]));
    }

    // No newer version (empty data) and a failed check both give null, and LoginView then shows nothing.
    [Theory]
    [InlineData(@"{""retcode"":0,""retmsg"":"""",""data"":{}}")]
    [InlineData(@"{""retcode"":0,""retmsg"":"""",""data"":null}")]
    [InlineData(null)] // no reply set: the stand-in refuses
    public void NothingOffered_ShowsNoPrompt(string reply)
    {
        if (reply != null)
            stub.Reply("/version/checkVersion", reply);

        Assert.Null(CommBusiness.CheckUpdate("1020", "1"));
    }

    // Cloud calls made at once on two threads (the room page's refresh and the user's own call) are both answered.
    [Fact]
    public void CloudCalls_OnTwoThreadsAtOnce_AreBothAnswered()
    {
        stub.Reply("/roominfo/bzqYXXErrErr", Ok());
        var api = new ApiRoomBusiness();

        for (int round = 0; round < 20; round++)
        {
            var calls = new[] { "A", "B" }.Select(text => Task.Run(() => api.bzqYXXErrErr(text).Success)).ToArray();
            Assert.Equal(new[] { true, true }, Task.WhenAll(calls).Result);
        }
    }

    // LoginUserChangePwdViewModel sends the logged-in user's id with the old, new and confirmed password;
    // a refusal comes back with the server's message, which the view model shows.
    [Fact]
    public void ChangePassword_SendsTheUserAndThePasswords_AndPassesARefusalOn()
    {
        stub.Reply("/sysuser/updatepwd", @"{""retcode"":1,""retmsg"":""原密码错误""}");
        stub.Reply("/sysuser/updatepwd", Ok(), @"{""userid"":""U1"",""pwd"":""123456""}");
        var api = new ApiUserBusiness();
        string userid = CommBusiness.systemParam.SysUserModel.userid;

        var changed = api.UpdatePwd(userid, "123456", "654321", "654321");
        var refused = api.UpdatePwd(userid, "111111", "654321", "654321");

        Assert.Equal((true, false, "原密码错误"), (changed.Success, refused.Success, refused.Message));
        var form = JArray.Parse(stub.Requests()).First()["form"];
        Assert.Equal(("U1", "123456", "654321", "654321"), ((string)form["userid"], (string)form["pwd"], (string)form["newpwd"], (string)form["newpwd2"]));
    }

    // UserAuthViewModel sends the supervisor's code and password with the menu code "0" + the permission's
    // value (换项目 = 114 → "0114"); only the server's yes lets the action continue.
    [Fact]
    public void SupervisorAuth_SendsTheMenuCodeOfThePermission()
    {
        stub.Reply("/sale/checkAuth", @"{""retcode"":1,""retmsg"":""无此权限""}");
        stub.Reply("/sale/checkAuth", Ok(), @"{""code"":""0002"",""pwd"":""8888"",""menuid"":""0114""}");
        var api = new ApiUserBusiness();
        string paycode = "0" + (int)EnumPermission.换项目;

        var granted = api.CheckAuth("0002", "8888", paycode);
        var refused = api.CheckAuth("0002", "8888", "0" + (int)EnumPermission.换房);

        Assert.Equal(("0114", true, false, "无此权限"), (paycode, granted.Success, refused.Success, refused.Message));
    }

    // A manual exchange (LoginLoadingViewModel(false)) first uploads this store's paid sales not yet sent, in one
    // "data" field, and flags those the server accepted; sent, unpaid, voided and other stores' sales stay out.
    [Fact]
    public void DataExchange_UploadsTheUnsentSalesFirst_AndFlagsThem()
    {
        t_sale_master Sale(string saleid, int sid = 1, int status = 1, int paystatus = 1, int upflag = 0) =>
            new() { sid = sid, spid = 1, saleid = saleid, billno = "B" + saleid, status = status, paystatus = paystatus, upflag = upflag, billdate = DateTime.Now, createtime = DateTime.Now };
        Insert(Sale("NEW"), Sale("PART", paystatus: 2), Sale("SENT", upflag: 1), Sale("UNPAID", paystatus: 0), Sale("VOID", status: 0), Sale("OTHER", sid: 2));
        var ids = Db.Query<long>("select id from t_sale_master where saleid in ('NEW', 'PART') order by saleid");
        stub.Reply("/sale/saleflow.do", Ok(ids.Select(id => new { retcode = 0, data = id })));

        Assert.True(new ApiOrderBusiness().UpLoadSaleInfo(true, "", false));

        var form = stub.Form("/sale/saleflow.do");
        Assert.Null(form["salebtnflag"]);
        Assert.Equal(new[] { "NEW", "PART" }, JArray.Parse((string)form["data"]).Select(b => (string)b["t_sale_master"][0]["saleid"]).OrderBy(s => s));
        Assert.Equal(new[] { "NEW", "PART", "SENT" }, Db.Query<string>("select saleid from t_sale_master where upflag = 1 order by saleid"));
    }

    // The room red-list reminder sends the typed text as it is.
    [Fact]
    public void RoomReminder_SendsTheTypedText()
    {
        stub.Reply("/roominfo/bzqYXXErrErr", Ok());

        Assert.True(new ApiRoomBusiness().bzqYXXErrErr("8201房 灯不亮").Success);
        Assert.Equal("8201房 灯不亮", (string)stub.Form("/roominfo/bzqYXXErrErr")["type"]);
    }
}
