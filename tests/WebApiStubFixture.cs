using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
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
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";

        string dll = Path.Combine(RepoRoot(), "stubs", "WebApiStub", "bin", "Debug", "net10.0", "WebApiStub.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        process.StandardOutput.ReadLine(); // "listening on ..."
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
    public JToken Form(string path) => JArray.Parse(Requests()).Single(r => (string)r["path"] == path)["form"];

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
