using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.WebApiBusiness.PayBusiness;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests;

/// <summary>
/// Starts the web API stand-in (stubs/WebApiStub) on a free local port for the tests that reach the cloud API.
/// </summary>
public sealed class WebApiStubFixture : IDisposable
{
    private readonly Process process;
    private static readonly HttpClient http = new HttpClient();

    public string BaseUrl { get; }

    public WebApiStubFixture()
    {
        int port = FreePort();
        BaseUrl = $"http://127.0.0.1:{port}";

        string dll = Path.Combine(RepoRoot(), "stubs", "WebApiStub", "bin", "Debug", "net10.0", "WebApiStub.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        process.StandardOutput.ReadLine(); // "listening on ..."
    }

    /// <summary>A local port nothing listens on.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static string RepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Program.slnx")))
            dir = dir.Parent;
        return dir.FullName;
    }

    /// <summary>Sets the whole reply of one path; with whenJson (e.g. {"tablename":"t_room_info","page":"1"})
    /// only for requests whose fields have those values.</summary>
    public void Reply(string path, string replyJson, string whenJson = null) =>
        Post("/stub/data", "{\"path\":\"" + path + "\",\"reply\":" + replyJson + (whenJson == null ? "" : ",\"when\":" + whenJson) + "}");

    /// <summary>A success envelope holding this data, as the back office answers.</summary>
    public static string Ok(object data = null) => JsonConvert.SerializeObject(new { retcode = 0, retmsg = "", data });

    /// <summary>The form fields of the one request the stand-in got on this path.</summary>
    public JToken Form(string path) => Requests(path).Single()["form"];

    /// <summary>The requests the stand-in got on this path, in order.</summary>
    public JArray Requests(string path) => new(JArray.Parse(Requests()).Where(r => (string)r["path"] == path));

    /// <summary>The requests the stand-in got, as JSON.</summary>
    public string Requests() => http.GetStringAsync(BaseUrl + "/stub/requests").Result;

    public void Reset() => http.DeleteAsync(BaseUrl + "/stub/reset").Result.EnsureSuccessStatusCode();

    private void Post(string path, string json) =>
        http.PostAsync(BaseUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.Dispose();
    }
}

/// <summary>Tests against the stand-in: the cloud API (Constants.SERVER_URL) points at it, as Program.Main does with
/// TEST_SERVER_URL, and each test starts with no request and no reply set.</summary>
public abstract class StubTests : LocalDb, IClassFixture<WebApiStubFixture>
{
    protected readonly WebApiStubFixture stub;

    protected StubTests(WebApiStubFixture stub)
    {
        this.stub = stub;
        stub.Reset();
        Constants.SERVER_URL = stub.BaseUrl;
    }

    /// <summary>Online, with the payment gateways at the stand-in too, as Program.Main points them at TEST_SERVER_URL;
    /// a store whose pay terminal is T100 with key K100.</summary>
    protected void UseStubGateways()
    {
        Constants.ShouQianBa_URI = stub.BaseUrl;
        Constants.LANVOVEXPay_URI = stub.BaseUrl;
        LeshuaBusiness.LeshaURI = LeshuaBusiness.LeshaURI_CT = LeshuaBusiness.LeshaURI_MOB = LeshuaBusiness.LeshaURI_CNC = stub.BaseUrl + "/cgi-bin/lepos_pay_gateway.cgi";
        BYPayBusiness.BYPayURI = stub.BaseUrl + "/pay-gateway";
        CommBusiness.systemParam.IsOnline = true;
        CommBusiness.systemParam.StoreInfo.terminalsn = "T100";
        CommBusiness.systemParam.StoreInfo.terminalkey = "K100";
    }

    /// <summary>The requests sent to path, in order.</summary>
    protected JArray Requests(string path) => stub.Requests(path);

    /// <summary>The forms of the requests sent to path, in order.</summary>
    protected JToken[] Forms(string path) => Requests(path).Select(r => r["form"]).ToArray();

    /// <summary>The form of the one request sent to path.</summary>
    protected JToken Form(string path) => stub.Form(path);

    protected static string Fields(JToken form, params string[] names) => string.Join("|", names.Select(n => (string)form[n]));
}

/// <summary>
/// The pages online (the session's IsOnline), the back office's replies set per path. Calls that the business layer
/// sends behind its WPF wait window (ClientSynBusiness.ZMHttpRequestLoading) run on the test shims.
/// </summary>
public abstract class ApiJobTests : StubTests
{
    protected ApiJobTests(WebApiStubFixture stub) : base(stub) => CommBusiness.systemParam.IsOnline = true;

    /// <summary>The reply {"retcode":0,"retmsg":"","data":data,"otherdata":otherdata} for a path.</summary>
    protected void Ok(string path, object data = null, object otherdata = null) =>
        stub.Reply(path, JsonConvert.SerializeObject(new { retcode = 0, retmsg = "", data, otherdata }));

    protected void Refuse(string path, string retmsg) =>
        stub.Reply(path, JsonConvert.SerializeObject(new { retcode = 1, retmsg, data = (object)null }));
}
