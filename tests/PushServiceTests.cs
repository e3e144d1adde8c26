using System.Diagnostics;
using System.Reflection;
using System.Text;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.DBModels;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;
using VelmeVel.Update;
using Constants = ComBusinessLayer.BaseBusiness.Constants;

namespace Tests;

/// <summary>
/// The push service. The broker is the local RabbitMQ that .ci/run installs and starts, with the
/// user RabbitService names; the exchange "yxx" is declared here as the back office has it.
/// </summary>
[Collection(LocalDb.Name)]
public class PushServiceTests : LocalDb, IDisposable
{
    private readonly List<string> calls = new();

    public PushServiceTests()
    {
        // every hook the pushes reach, as the screens subscribe them
        MsgBusiness.UpdateProJectStatusAction = d => Record("UpdateProJectStatusAction", d);
        MsgBusiness.AddClockAction = d => Record("AddClockAction", d);
        MsgBusiness.AddProdctAction = d => Record("AddProdctAction", d);
        MsgBusiness.AddServiceAction = d => Record("AddServiceAction", d);
        MsgBusiness.ReturnClockAction = d => Record("ReturnClockAction", d);
        MsgBusiness.UpdateProjectAction = d => Record("UpdateProjectAction", d);
        MsgBusiness.UpdateRoomInfoAction = d => Record("UpdateRoomInfoAction", d);
        MsgBusiness.UpdateUserInfoAction = d => Record("UpdateUserInfoAction", d);
        MsgBusiness.UpdateRoomAboutStatusAction = () => Record("UpdateRoomAboutStatusAction", null);
        MsgBusiness.UpdateRoomInfo = () => Record("UpdateRoomInfo", null);
        MsgBusiness.UpdateUserInfo = () => Record("UpdateUserInfo", null);
        MsgBusiness.ClearData = () => Record("ClearData", null);
        MsgBusiness.UpdateMsgCount = () => Record("UpdateMsgCount", null);
        MsgBusiness.KitchenPrintTickInfoAction = d => Record("KitchenPrintTickInfoAction", d);
        MsgBusiness.KitchenPrintProjectTickInfoAction = d => Record("KitchenPrintProjectTickInfoAction", d);
        MsgBusiness.UpdateUserListAction = () => Record("UpdateUserListAction", null);
    }

    /// <summary>The hook's name and what the handler gets: the text, or the payload's bill/room and return flag.</summary>
    private void Record(string hook, object payload)
    {
        string got = payload as string;
        if (payload != null && got == null)
            got = string.Join(" ", new[] { "billid", "roomid", "isretrun" }
                .Select(p => payload.GetType().GetProperty(p))
                .Where(p => p != null && p.GetValue(payload) != null)
                .Select(p => p.Name + "=" + p.GetValue(payload)));
        lock (calls)
            calls.Add(got == null ? hook : hook + "(" + got + ")");
    }

    public new void Dispose()
    {
        foreach (var hook in typeof(MsgBusiness).GetProperties(BindingFlags.Public | BindingFlags.Static))
            hook.SetValue(null, null);
        base.Dispose();
    }

    private static string Param(int sid, string code) => new ParamBusiness().GetParameter(sid, code).value;

    private static JObject Push(string retcode, string data, string retmsg = null) =>
        JObject.Parse("{\"retcode\":\"" + retcode + "\",\"responsetime\":\"2024-05-06 07:08:09\""
            + (retmsg == null ? "" : ",\"retmsg\":\"" + retmsg + "\"") + ",\"data\":" + data + "}");

    /// <summary>
    /// What UpdateProgram.Start(1, account, store code, machine, log) runs on its thread, on the local broker set in
    /// RabbitMQServerIP: the STA thread it starts is Windows-only, so the service is started here as that thread
    /// starts it. Gives the back office's connection, its channel with the exchange declared, and the machine's
    /// routing key and queue.
    /// </summary>
    private static IConnection StartService(out IModel channel, out string machineKey, out string queue)
    {
        new ParamBusiness().UpdateParameter(new t_bi_parameter(0, 0, Constants.RabbitMQServerIP, "127.0.0.1", ""));
        // a machine number of this run's own, so that a run beside it on the broker has another queue
        new ParamBusiness().UpdateParameter(new t_bi_parameter(1, 1, Constants.MACH_NO, "T" + Environment.ProcessId, ""));
        var factory = new ConnectionFactory { HostName = "127.0.0.1", Port = 5672, UserName = "YOUR_RABBITMQ_USER", Password = "YOUR_RABBITMQ_PASSWORD" };
        var backOffice = factory.CreateConnection();
        channel = backOffice.CreateModel();
        channel.ExchangeDeclare("yxx", ExchangeType.Topic, durable: true);

        string account = CommBusiness.systemParam.StoreInfo.account, storecode = CommBusiness.systemParam.StoreInfo.code;
        string machno = CommBusiness.GetMachNo();
        machineKey = "yxx." + account + "." + storecode + "." + machno;
        queue = account + "-" + storecode + "-" + machno;
        UpdateProgram.Rabbit = new RabbitService(account, storecode, machno, 0);
        UpdateProgram.Rabbit.Receive2(1);
        return backOffice;
    }

    // After login the program starts the service for this store and machine on the host in RabbitMQServerIP;
    // the back office's pushes to the machine's key and to the broadcast key stamp the sync times, a message that is
    // not a JSON object is logged and the service goes on, and on exit the service leaves the broker.
    [Fact]
    public void PushService_ReceivesOnTheMachineAndBroadcastKeys_UntilExit()
    {
        using var backOffice = StartService(out var channel, out var machineKey, out var queue);
        try
        {
            void Publish(string key, string body) => channel.BasicPublish("yxx", key, null, Encoding.UTF8.GetBytes(body));
            Publish(machineKey, "[1]");
            Publish(machineKey, "{\"retcode\":\"1\",\"responsetime\":\"\",\"data\":\"2024-05-06 07:08:09\",\"otherdata\":\"2\"}");
            Publish("yxx", "{\"retcode\":\"671\",\"responsetime\":\"\",\"data\":\"2024-05-06 08:00:00\"}");

            var clock = Stopwatch.StartNew();
            while (clock.Elapsed < TimeSpan.FromSeconds(10)
                && (Param(0, "RabbitReceiveDate") == "" || Param(1, Constants.LAST_REQUEST_TIME) == "" || Param(0, Constants.RabbitServerStatusFlag) == ""))
                Thread.Sleep(100);
            Assert.Equal("2024-05-06 07:08:09", Param(0, "RabbitReceiveDate"));
            Assert.Equal("2", Param(0, Constants.RabbitServerStatusFlag));
            Assert.Equal("2024-05-06 08:00:00", Param(1, Constants.LAST_REQUEST_TIME));
        }
        finally
        {
            UpdateProgram.Exit();
        }

        // the machine's queue (auto-delete) goes with the service's connection
        var wait = Stopwatch.StartNew();
        bool gone = false;
        while (!gone && wait.Elapsed < TimeSpan.FromSeconds(10))
        {
            using var probe = backOffice.CreateModel();
            try { probe.QueueDeclarePassive(queue); Thread.Sleep(100); }
            catch (OperationInterruptedException) { gone = true; }
        }
        Assert.True(gone, "queue " + queue + " still on the broker after UpdateProgram.Exit");
    }

    // Pushes that arrive close together are each handled once, with their own body: the handler takes the body
    // before the client reuses the delivery's buffer for the next push.
    [Fact]
    public void PushBurst_HandlesEachBillOnceWithItsOwnBody()
    {
        using var backOffice = StartService(out var channel, out var machineKey, out _);
        var expected = new List<string>();
        try
        {
            void Publish(string retcode, string data) => channel.BasicPublish("yxx", machineKey, null, Encoding.UTF8.GetBytes(Push(retcode, data).ToString()));
            string name = new string('x', 2000); // the project pushes far longer than the clock pushes
            for (int i = 1; i <= 20; i++)
            {
                string n = i.ToString("00");
                Publish("678", "{\"billid\":\"B" + n + "\",\"projectid\":\"P" + n + "\",\"min\":\"60\",\"projectname\":\"" + name + "\"}");
                Publish("675", "{\"billid\":\"C" + n + "\",\"qty\":" + i + ",\"productlist\":[{\"productid\":\"G1\",\"qty\":2}]}");
                expected.AddRange(new[] { "UpdateProjectAction(billid=B" + n + ")", "AddClockAction(billid=C" + n + ")" });
            }

            var wait = Stopwatch.StartNew();
            while (wait.Elapsed < TimeSpan.FromSeconds(15) && calls.Count < expected.Count)
                Thread.Sleep(100);
        }
        finally
        {
            UpdateProgram.Exit();
        }

        lock (calls)
            Assert.Equal(expected.Order(), calls.Order());
    }

    // A heartbeat with blank data leaves the last receive time as it was.
    [Fact]
    public void HeartbeatWithoutData_KeepsTheReceiveTime()
    {
        ReceiveMethod.ReceiveData(1, Push("1", "\"2024-05-06 07:08:09\""));

        ReceiveMethod.ReceiveData(1, Push("1", "\"\""));

        Assert.Equal("2024-05-06 07:08:09", Param(0, "RabbitReceiveDate"));
    }

    // Each push is handed to the hook its screen subscribes, with the payload parsed; the kitchen tickets
    // take their return flag from the code (690/692 new, 691/693 return), whatever the data says.
    [Theory]
    [InlineData("670", "{\"billid\":\"B1\",\"status\":1}", "UpdateProJectStatusAction(billid=B1)")]
    [InlineData("670", "{\"billid\":\"B1\",\"status\":3}", "ReturnClockAction(billid=B1)")]
    [InlineData("675", "{\"billid\":\"B1\",\"qty\":1}", "AddClockAction(billid=B1)")]
    [InlineData("678", "{\"billid\":\"B1\",\"projectid\":\"P1\",\"min\":\"60\"}", "UpdateProjectAction(billid=B1)")]
    [InlineData("690", "{\"roomid\":\"R1\",\"isretrun\":true}", "KitchenPrintTickInfoAction(roomid=R1 isretrun=False)")]
    [InlineData("691", "{\"roomid\":\"R1\",\"isretrun\":false}", "KitchenPrintTickInfoAction(roomid=R1 isretrun=True)")]
    [InlineData("692", "{\"roomid\":\"R1\",\"isretrun\":true}", "KitchenPrintProjectTickInfoAction(roomid=R1 isretrun=False)")]
    [InlineData("693", "{\"roomid\":\"R1\",\"isretrun\":false}", "KitchenPrintProjectTickInfoAction(roomid=R1 isretrun=True)")]
    [InlineData("676", "{\"billid\":\"B1\",\"productlist\":[{\"productid\":\"G1\",\"qty\":2}]}", "AddProdctAction(billid=B1)")]
    [InlineData("677", "{\"billid\":\"B1\",\"servicelist\":[]}", "AddServiceAction(billid=B1)|UpdateMsgCount")]
    [InlineData("667", "\"\"", "UpdateRoomAboutStatusAction|UpdateUserListAction")]
    [InlineData("687", "\"\"", "UpdateRoomInfoAction()|UpdateUserInfoAction()")]
    [InlineData("689", "\"\"", "UpdateUserListAction")]
    [InlineData("800", "\"\"", "UpdateRoomInfoAction()|UpdateMsgCount|UpdateUserInfoAction()")]
    [InlineData("802", "\"R1\"", "UpdateRoomInfoAction(R1)")]
    public void Push_ReachesTheHookOfItsScreen(string retcode, string data, string expected)
    {
        ReceiveMethod.ReceiveData(1, Push(retcode, data));

        Assert.Equal(expected, string.Join("|", calls));
    }

    private void InsertStoreData(int sid)
    {
        string s = sid.ToString();
        Insert(new t_bi_project_type { sid = sid, spid = 1, projecttypeid = "PT" + s, name = "足疗" });
        Insert(new t_project_info { sid = sid, spid = 1, projectid = "P" + s, name = "足浴" });
        Insert(new t_service_info { sid = sid, spid = 1, serviceid = "SV" + s, content = "加水" });
        Insert(new t_sale_master { sid = sid, spid = 1, saleid = "SA" + s, cashid = "U1", status = 1, billdate = DateTime.Now });
    }

    private static int Rows(string table, int sid) => Db.ExecuteScalar<int>("select count(*) from " + table + " where sid = " + sid);

    // The back office wipes this store's data (retmsg 1): projects, services and sales of this store go, another
    // store's stay, and the room page is told to clear.
    [Fact]
    public void WipeAll_ClearsThisStoresTables()
    {
        InsertStoreData(1);
        InsertStoreData(2);

        ReceiveMethod.ReceiveData(1, Push("6", "\"\"", "1"));

        foreach (var table in new[] { "t_bi_project_type", "t_project_info", "t_service_info", "t_sale_master" })
            Assert.Equal((table, 0, 1), (table, Rows(table, 1), Rows(table, 2)));
        Assert.Equal("1", Param(0, Constants.RabbitDelALLDataFlag));
        Assert.Equal(new[] { "ClearData" }, calls);
    }

    // A wipe by groups (retmsg 2) clears only the groups set to 1; group 202 has the room page reload its rooms.
    [Fact]
    public void WipeGroups_ClearsOnlyTheGroupsSet()
    {
        InsertStoreData(1);
        MsgBusiness.UpdateRoomInfoAction = null; // the room page's other hook is not the one group 202 calls
        string group = "{\\\"202\\\":\\\"1\\\",\\\"215\\\":\\\"0\\\",\\\"204\\\":\\\"1\\\",\\\"206\\\":\\\"0\\\",\\\"207\\\":\\\"0\\\",\\\"208\\\":\\\"0\\\",\\\"212\\\":\\\"0\\\",\\\"102\\\":\\\"0\\\"}";

        ReceiveMethod.ReceiveData(1, Push("6", "{\"group\":\"" + group + "\"}", "2"));

        Assert.Equal((0, 0, 1, 1), (Rows("t_bi_project_type", 1), Rows("t_project_info", 1), Rows("t_service_info", 1), Rows("t_sale_master", 1)));
        Assert.Equal(new[] { "UpdateRoomInfo" }, calls);
    }
}
