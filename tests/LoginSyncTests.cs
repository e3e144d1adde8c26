using System.Diagnostics;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel;

namespace Tests;

/// <summary>Login and the first sync against the web API stand-in.</summary>
[Collection(LocalDb.Name)]
public class LoginSyncTests : StubTests
{
    public LoginSyncTests(WebApiStubFixture stub) : base(stub) => PointProgramAt(stub.BaseUrl);

    // As Program.Main does with the App.config setting TEST_SERVER_URL.
    private static void PointProgramAt(string server_url)
    {
        Constants.SERVER_URL = server_url;
        Constants.SERVER_DOMAIN_NAME = server_url;
        Constants.SERVER_DOMAIN_PayNAME = server_url.TrimEnd('/') + "/";
        Constants.DownImgURI = server_url;
        CommBusiness.IsTestVersion = true;
    }

    private const string LoginReply = @"{""retcode"":0,""retmsg"":"""",""sid"":12,""spid"":10,
        ""data"":{""token"":""tk-1"",""rabbitaddress"":""mq.local"",
          ""user"":{""sid"":12,""spid"":10,""userid"":""U7"",""code"":""0001"",""name"":""李四"",""pwd"":""123456"",""status"":1},
          ""store"":{""id"":12,""spid"":10,""account"":""acct01"",""code"":""S12"",""name"":""一店"",""validtime"":""2030-01-01 00:00:00"",""status"":1},
          ""mach"":{""code"":""003"",""counterid"":""C1""},
          ""parameters"":{""OperationMode"":""0"",""faceappid"":""app-1""},""rolemap"":{}}}";

    // LoginViewModel logs in with account, code and password; LoginAfter keeps the token, the last login,
    // the machine number and the face keys; InitParameter then loads the store's parameters into the session.
    [Fact]
    public void Login_StoresTheSessionAndTheParameters()
    {
        CommBusiness.SID = 0; // first start on this machine: no session yet
        CommBusiness.SPID = 0;
        CommBusiness.systemParam = null;
        stub.Reply("/yxxlogin", LoginReply);

        string ret = new LoginBusiness().LoginSystem("acct01", "0001", "123456");

        // what LoginAfter does with the reply
        var obj = (JObject)JsonConvert.DeserializeObject(ret);
        Assert.True(ClientSynBusiness.isSuccess(obj));
        int sid = int.Parse(obj["sid"].ToString());
        var data = (JObject)obj["data"];
        CommBusiness.stoken = data["token"].ToString();
        var user = JsonConvert.DeserializeObject<sys_user>(data["user"].ToString());
        var store = JsonConvert.DeserializeObject<sys_store>(data["store"].ToString());
        new ParamBusiness().UpdateParameter(new List<t_bi_parameter>
        {
            new(0, 0, Constants.LAST_LOGIN_USERID, user.userid, ""),
            new(0, 0, Constants.LAST_LOGIN_STORE_ID, store.id.ToString(), ""),
            new(0, 0, Constants.LAST_LOGIN_PARENT_STORE_ID, store.spid.ToString(), ""),
            new(0, 0, Constants.RabbitMQServerIP, data["rabbitaddress"].ToString(), ""),
            new(sid, sid, Constants.MACH_NO, data["mach"]["code"].ToString(), ""),
            new(sid, sid, "faceappid", data["parameters"]["faceappid"].ToString(), Constants.SYS_PARAMETER),
        });
        // then ActionLoginCommand
        new HandOverBusiness().CheckAfterHandOverFirstLoginTime(store, user);
        CommBusiness.systemParam = new SystemParam { StoreInfo = store, SysUserModel = user };
        new ParamBusiness().InitParameter(store, user);
        new UpdateDataBusiness().IsHttpOnline();

        var login = Requests("/yxxlogin").Single()["form"];
        Assert.Equal(("acct01", "0001", "123456"), ((string)login["account"], (string)login["code"], (string)login["pwd"]));
        Assert.Equal(("12", "10", "003"), (CommBusiness.GetLastLoginAccountID(), CommBusiness.GetLastLoginSPID(), CommBusiness.GetMachNo()));
        Assert.Equal("app-1", CommBusiness.systemParam.faceappid);
        Assert.Equal(1, Db.ExecuteScalar<int>("select count(*) from t_sale_login where sid = 12 and operid = 'U7'"));
        var next = Requests("/sys/heartbeat").Single()["form"];
        Assert.Equal(("tk-1", "12"), ((string)next["token"], (string)next["sid"]));
    }

    // The server's bill counter (usebillno) that LoginViewModel.LoginAfter gets is the one the next bill number counts on from.
    [Fact]
    public void Login_KeepsTheServersBillCounter()
    {
        var reply = JObject.Parse(LoginReply);
        reply["data"]["usebillno"] = "120";
        reply["data"]["parameters"]["ClockUpInClockType"] = "0"; // LoginAfter reads it unguarded: the server always sends it
        Assert.Equal(1, new LoginViewModel(() => { }).LoginAfter(reply.ToString()));
        CommBusiness.SID = 12; // as ActionLoginCommand then sets the session's store

        Assert.Equal("S12003" + DateTime.Now.ToString("yyMMdd") + "0121", CommBusiness.GetBillNoRule());
    }

    // A refused login: the server's reply reaches LoginAfter unchanged, which shows its retmsg.
    [Fact]
    public void RefusedLogin_PassesTheServersMessageOn()
    {
        stub.Reply("/yxxlogin", @"{""retcode"":1,""retmsg"":""账号或密码错误"",""data"":null}");

        var obj = (JObject)JsonConvert.DeserializeObject(new LoginBusiness().LoginSystem("acct01", "0001", "bad"));

        Assert.False(ClientSynBusiness.isSuccess(obj));
        Assert.Equal("账号或密码错误", obj["retmsg"].ToString());
    }

    // A server that doesn't answer: the online check fails and the login returns empty (network down), without throwing.
    [Fact]
    public void NoServer_FailsQuietlyWithinTheTimeout()
    {
        PointProgramAt("http://127.0.0.1:" + WebApiStubFixture.FreePort());
        var watch = Stopwatch.StartNew();

        Assert.False(ClientSynBusiness.IsHttpOnline());
        Assert.Equal("", new LoginBusiness().LoginSystem("acct01", "0001", "123456"));
        Assert.True(watch.Elapsed < TimeSpan.FromSeconds(Constants.HttpTimeOut), watch.Elapsed.ToString());
    }

    // The token expired (the "LogBack" message LoginViewModel registers for): a re-login that gets an empty reply
    // (network down) is tried again a second later, and the next try logs back in.
    [Fact]
    public async Task TokenExpired_ReloginRetriesAfterAnEmptyReply()
    {
        GC.Collect(); // the login windows of earlier tests no longer hear the message
        GC.WaitForPendingFinalizers();
        stub.Reply("/yxxlogin", "\"\"");
        var vm = new LoginViewModel(() => { }) { LoginOptions = 0, Account = "acct01", Code = "0001", Password = "123456" };
        var reply = JObject.Parse(LoginReply);
        reply["data"]["parameters"]["ClockUpInClockType"] = "0";
        try
        {
            var logBack = Task.Run(() => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("token失效", "LogBack"));
            Assert.True(SpinWait.SpinUntil(() => Requests("/yxxlogin").Count > 0, TimeSpan.FromSeconds(10)));
            stub.Reply("/yxxlogin", reply.ToString());

            await logBack.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(2, Requests("/yxxlogin").Count);
            Assert.Equal("tk-1", CommBusiness.stoken);
        }
        finally
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(vm);
        }
    }

    // As LoginLoadingViewModel.UpdateData does for a full exchange: pages of 5000 until a short page, then BatchUpdateList.
    private static List<T> Download<T>(string table)
    {
        var rows = new List<T>();
        List<T> page;
        int number = 0;
        do
        {
            page = new UpdateDataBusiness().CheckTableDown<T>(false, table, ++number);
            if (page != null)
                rows.AddRange(page);
        } while (page != null && page.Count >= 5000);
        Db.From<T>().BatchUpdateList(rows, CommBusiness.SID, CommBusiness.SPID);
        return rows;
    }

    // The first sync downloads each table page by page, replaces this store's rows, and stores
    // LAST_REQUEST_TIME, which the next incremental sync sends.
    [Fact]
    public void FirstSync_ReplacesTheStoresRowsPageByPage_AndKeepsTheRequestTime()
    {
        Insert(new t_room_info { sid = 1, spid = 1, roomid = "GONE", status = 1 }, new t_room_info { sid = 2, spid = 1, roomid = "OTHER", status = 1 });
        var rooms = Enumerable.Range(1, 5002).Select(i => new { sid = 1, spid = 1, roomid = "R" + i, name = i.ToString(), status = 1, roomstatus = 0 });
        stub.Reply("/update/tabledown.do", WebApiStubFixture.Ok(rooms.Take(5000)), @"{""tablename"":""t_room_info"",""page"":""1""}");
        stub.Reply("/update/tabledown.do", WebApiStubFixture.Ok(rooms.Skip(5000)), @"{""tablename"":""t_room_info"",""page"":""2""}");
        stub.Reply("/update/tabledown.do", WebApiStubFixture.Ok(new[] { new { sid = 1, spid = 1, userid = "U1", code = "0001", name = "张三", status = 1, pwd = "123456" },
                                                       new { sid = 1, spid = 1, userid = "U2", code = "0002", name = "王五", status = 1, pwd = "654321" } }),
                   @"{""tablename"":""sys_user""}");

        Assert.Equal(5002, Download<t_room_info>("t_room_info").Count);
        Assert.Equal(2, Download<sys_user>("sys_user").Count);
        new ParamBusiness().UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID, Constants.LAST_REQUEST_TIME, "2025-03-01 09:00:00", Constants.SYS_PARAMETER));
        new UpdateDataBusiness().CheckTableDown<t_room_info>(true, "t_room_info");

        Assert.Equal(5002, Db.ExecuteScalar<int>("select count(*) from t_room_info where sid = 1"));
        Assert.Equal(new[] { "OTHER", "R5002" }, Db.Query<string>("select roomid from t_room_info where roomid in ('GONE', 'OTHER', 'R5002') order by roomid"));
        Assert.Equal("654321", new LocalLoginBusiness().CodeLogin("0002", "").pwd);
        var asked = Requests("/update/tabledown.do").Select(r => r["form"]).ToList();
        Assert.Equal(new[] { "t_room_info 1 5000 ", "t_room_info 2 5000 ", "sys_user 1 5000 ", "t_room_info 1 5000 2025-03-01 09:00:00" },
            asked.Select(f => $"{f["tablename"]} {f["page"]} {f["pagesize"]} {f["updatetime"]}"));
    }

    // A data exchange (DataExchangeView: LoginLoadingViewModel(false, 1), then its OK command) in which the back office
    // refuses a table ends with "部分数据下载异常"; the next exchange in the same window starts clean.
    [Fact]
    public void DataExchange_WarnsOfARefusedTable_AndTheNextStartsClean()
    {
        const string warning = "部分数据下载异常\r\n建议稍后重试";
        stub.Reply("/update/tabledown.do", WebApiStubFixture.Ok(Array.Empty<object>()));
        stub.Reply("/update/tabledown.do", @"{""retcode"":1,""retmsg"":""拒绝"",""data"":null}", @"{""tablename"":""t_discount_master""}");
        using var closed = new AutoResetEvent(false);
        var vm = new LoginLoadingViewModel(false, 1) { _closeAction = () => closed.Set() };
        void Exchange() { vm.OKCommand.Execute(null); Assert.True(closed.WaitOne(TimeSpan.FromSeconds(60))); }

        Exchange();
        Assert.True(Said(warning));
        int shown = WindowsShown();
        stub.Reply("/update/tabledown.do", WebApiStubFixture.Ok(Array.Empty<object>()), @"{""tablename"":""t_discount_master""}");
        Exchange();
        Assert.DoesNotContain(warning, MessageBoxTexts(shown));
    }
}
