// Stand-in for the cloud web API (the maker's back office behind Constants.SERVER_URL) and for the
// payment gateways (ShouQianBa, LANVOVEX, LeShua, BYPay), which can't be had here. It holds no
// business rules and no licence: a path answers only what a test or a try set for it beforehand.
//
//   dotnet run --project stubs/WebApiStub -- PORT        (listens on http://127.0.0.1:PORT/)
//
// Control paths:
//   POST /stub/data       {"path":"/yxxlogin","reply":{...}}  the whole reply for that path (a JSON
//                         string is sent as it is, e.g. an XML gateway reply), or
//                         {"path":"/x","data":...}  the same as reply {"retcode":0,"retmsg":"","data":...};
//                         with "when":{"tablename":"t_room_info","page":"1"} the reply holds only for requests
//                         whose query, form or JSON fields have those values (one path serves many tables)
//   GET  /stub/requests   the requests got so far: method, path, query, form, json (or body)
//   POST|DELETE /stub/reset  clears replies and requests
// Any other path is recorded and answers its set reply, else:
//   - the back office: {"retcode":-1,"retmsg":"...no reply set...","data":null}, which the business
//     layer reads as a failed call (only retcode "0" is success), so nothing passes as valid;
//   - ShouQianBa /upay/v2/pay and /query: in progress (PAY_IN_PROGRESS; order_status CREATED);
//   - LANVOVEX /cpay/pay and /query: USERPAYING;
//   - LeShua (.../lepos_pay_gateway.cgi) and BYPay (.../pay-gateway), form field service
//     upload_authcode or query_status: status 0 (not paid yet);
//   - every other gateway call (QR code, refund, cancel, close): the gateway's failure form.
using System.Collections.Specialized;
using System.Net;
using System.Security;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

if (args.Length < 1 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: WebApiStub PORT");
    return 2;
}

// per path: (when, reply); the entry with the most matching "when" fields answers
var replies = new Dictionary<string, List<(JsonObject? When, JsonNode? Reply)>>(StringComparer.OrdinalIgnoreCase);
var requests = new JsonArray();
var gate = new object();
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"WebApiStub listening on http://127.0.0.1:{port}/");

while (true)
{
    var ctx = await listener.GetContextAsync();
    _ = Task.Run(() => Handle(ctx));
}

void Handle(HttpListenerContext ctx)
{
    string text;
    int status = 200;
    try
    {
        var req = ctx.Request;
        string path = req.Url!.AbsolutePath;
        string body;
        using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();

        if (path.Equals("/stub/data", StringComparison.OrdinalIgnoreCase) && req.HttpMethod == "POST")
        {
            var set = JsonNode.Parse(body)!.AsObject();
            string setPath = (string)set["path"]!;
            JsonNode? reply = set.ContainsKey("reply")
                ? set["reply"]?.DeepClone()
                : new JsonObject { ["retcode"] = 0, ["retmsg"] = "", ["data"] = set["data"]?.DeepClone() };
            var when = set["when"]?.DeepClone() as JsonObject;
            lock (gate)
            {
                if (!replies.TryGetValue(setPath, out var list)) replies[setPath] = list = new();
                list.RemoveAll(e => e.When?.ToJsonString() == when?.ToJsonString());
                list.Add((when, reply));
            }
            text = "{\"ok\":true}";
        }
        else if (path.Equals("/stub/requests", StringComparison.OrdinalIgnoreCase))
        {
            lock (gate) text = requests.ToJsonString(jsonOptions);
        }
        else if (path.Equals("/stub/reset", StringComparison.OrdinalIgnoreCase) && req.HttpMethod is "POST" or "DELETE")
        {
            lock (gate) { replies.Clear(); requests.Clear(); }
            text = "{\"ok\":true}";
        }
        else
        {
            NameValueCollection form = new();
            JsonNode? json = null;
            string contentType = req.ContentType ?? "";
            if (contentType.Contains("x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                form = HttpUtility.ParseQueryString(body);
            else if (body.TrimStart().StartsWith('{') || body.TrimStart().StartsWith('['))
                try { json = JsonNode.Parse(body); } catch (JsonException) { }

            var record = new JsonObject
            {
                ["method"] = req.HttpMethod,
                ["path"] = path,
                ["query"] = ToJson(req.QueryString),
                ["form"] = ToJson(form),
                ["json"] = json,
            };
            if (json == null && form.Count == 0 && body.Length > 0) record["body"] = body;

            JsonNode? reply;
            bool isSet;
            lock (gate)
            {
                requests.Add(record);
                var found = replies.TryGetValue(path, out var list)
                    ? list.Where(e => Matches(e.When, record)).OrderByDescending(e => e.When?.Count ?? 0).Select(e => new { e.Reply }).FirstOrDefault()
                    : null;
                isSet = found != null;
                reply = found?.Reply?.DeepClone();
            }
            if (isSet)
                text = reply is JsonValue v && v.TryGetValue(out string? raw) ? raw : reply?.ToJsonString(jsonOptions) ?? "null";
            else
                text = GatewayDefault(path, form, json) ?? new JsonObject
                {
                    ["retcode"] = -1,
                    ["retmsg"] = "stand-in: no reply set for " + path,
                    ["data"] = null,
                }.ToJsonString(jsonOptions);
        }
    }
    catch (Exception ex)
    {
        status = 500;
        text = JsonSerializer.Serialize(new { error = ex.Message });
    }

    byte[] bytes = Encoding.UTF8.GetBytes(text);
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = text.TrimStart().StartsWith('<') ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
    ctx.Response.ContentLength64 = bytes.Length;
    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    ctx.Response.Close();
}

// Every "when" field equals the request's query, form or JSON field of that name.
bool Matches(JsonObject? when, JsonObject record) => when == null || when.All(w =>
{
    string want = w.Value?.ToString() ?? "";
    return new[] { "query", "form", "json" }.Any(part =>
        record[part] is JsonObject o && o.TryGetPropertyValue(w.Key, out var got) && (got?.ToString() ?? "") == want);
});

JsonObject ToJson(NameValueCollection values)
{
    var o = new JsonObject();
    foreach (string? key in values.AllKeys)
        if (key != null) o[key] = values[key];
    return o;
}

// The unset reply of a payment gateway path, in that gateway's own form; null for the back office.
string? GatewayDefault(string path, NameValueCollection form, JsonNode? json)
{
    string failMessage = "stand-in: no reply set for " + path;
    var fail = new JsonObject
    {
        ["result_code"] = "400", ["error_code"] = "NO_REPLY_SET", ["error_message"] = failMessage,
        ["code"] = "400", ["msg"] = failMessage,
    };
    string clientSn = (json as JsonObject)?["client_sn"]?.ToString() ?? "";

    if (path.Contains("/upay/v2/", StringComparison.OrdinalIgnoreCase))
    {
        var unpaid = new JsonObject { ["sn"] = "", ["client_sn"] = clientSn, ["trade_no"] = "", ["status"] = "IN_PROG", ["order_status"] = "CREATED" };
        if (path.EndsWith("/pay", StringComparison.OrdinalIgnoreCase))
            return new JsonObject { ["result_code"] = "200", ["biz_response"] = new JsonObject { ["result_code"] = "PAY_IN_PROGRESS", ["error_code"] = "", ["error_message"] = "", ["data"] = unpaid } }.ToJsonString(jsonOptions);
        if (path.EndsWith("/query", StringComparison.OrdinalIgnoreCase))
            return new JsonObject { ["result_code"] = "200", ["biz_response"] = new JsonObject { ["result_code"] = "SUCCESS", ["data"] = unpaid } }.ToJsonString(jsonOptions);
        return fail.ToJsonString(jsonOptions);
    }
    if (path.Contains("/cpay/", StringComparison.OrdinalIgnoreCase))
    {
        if (path.EndsWith("/pay", StringComparison.OrdinalIgnoreCase))
            return new JsonObject { ["result_code"] = "USERPAYING", ["error_message"] = "USERPAYING" }.ToJsonString(jsonOptions);
        if (path.EndsWith("/query", StringComparison.OrdinalIgnoreCase))
            return new JsonObject { ["result_code"] = "200", ["biz_response"] = new JsonObject { ["result_code"] = "USERPAYING", ["error_code"] = "USERPAYING", ["error_message"] = "USERPAYING" } }.ToJsonString(jsonOptions);
        return fail.ToJsonString(jsonOptions);
    }
    if (path.EndsWith("lepos_pay_gateway.cgi", StringComparison.OrdinalIgnoreCase) || path.EndsWith("/pay-gateway", StringComparison.OrdinalIgnoreCase))
    {
        string service = form["service"] ?? "";
        if (service is "upload_authcode" or "query_status")
            return "<leshua><resp_code>0</resp_code><result_code>0</result_code><status>0</status><leshua_order_id></leshua_order_id>"
                + "<third_order_id>" + SecurityElement.Escape(form["third_order_id"] ?? "") + "</third_order_id>"
                + "<amount>" + SecurityElement.Escape(form["amount"] ?? "") + "</amount><pay_way>" + SecurityElement.Escape(form["pay_way"] ?? "") + "</pay_way></leshua>";
        return "<leshua><resp_code>1</resp_code><resp_msg>" + SecurityElement.Escape(failMessage + " (service " + service + ")") + "</resp_msg></leshua>";
    }
    return null;
}
