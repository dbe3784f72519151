// Stand-in for the outside web services that the game calls, on http://localhost:8080/ (env PORT):
// the analytics buffer (POST /1, /v2, /v3 /api/buffer/put, stored as buffer/<key>.json under the working
// folder), the remote config (GET /remote-config), GeoIP (GET /geoip) and Google Sheets values
// (GET /v4/spreadsheets/{id}/values/{range}?key=K). Its data files lie beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

string port = Environment.GetEnvironmentVariable("PORT") ?? "8080";
string apiKey = Environment.GetEnvironmentVariable("ANALYTICS_API_KEY") ?? OGKey.OGAnalyticsApiKey;
string data = AppContext.BaseDirectory;

var listener = new HttpListener();
listener.Prefixes.Add("http://localhost:" + port + "/");
listener.Start();
Console.WriteLine("Web services stand-in on http://localhost:" + port + "/");
while (true)
{
    var context = listener.GetContext();
    try
    {
        var (status, body) = Answer(context.Request);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
        context.Response.Close();
    }
    catch (HttpListenerException e) { Console.WriteLine(e.Message); }
}

(int, string) Answer(HttpListenerRequest request)
{
    string path = request.Url.AbsolutePath;
    if (request.HttpMethod == "POST" && Regex.IsMatch(path, "^/(1|v2|v3)/api/buffer/put$")) return PutBuffer(request);
    if (path == "/remote-config") return (200, File.ReadAllText(Path.Combine(data, "remote-config.json")));
    if (path == "/geoip")
    {
        string address = request.RemoteEndPoint.Address.ToString();
        var row = File.ReadAllLines(Path.Combine(data, "geoip.csv")).Select(l => l.Split(',')).FirstOrDefault(r => r[0] == address);
        return row == null ? (404, "unknown address " + address) : (200, "{\"country\":{\"iso_code\":\"" + row[1] + "\"}}");
    }
    var sheet = Regex.Match(path, "^/v4/spreadsheets/([^/]+)/values/([^/]+)$");
    if (sheet.Success)
    {
        // Any non-empty key is accepted here, whereas the Google Sheets API rejects a key it does
        // not know.
        if (string.IsNullOrEmpty(request.QueryString["key"])) return (403, "an API key is needed");
        string file = Path.Combine(data, "sheets", sheet.Groups[1].Value + ".json");
        if (!File.Exists(file)) return (404, "unknown sheet " + sheet.Groups[1].Value);
        string range = sheet.Groups[2].Value;
        var reply = new Dictionary<string, object> { ["range"] = range, ["majorDimension"] = "ROWS" };
        // A cell that holds JSON other than a string is sent as that JSON's text.
        if (JsonDocument.Parse(File.ReadAllText(file)).RootElement.TryGetProperty(range, out var cell))
            reply["values"] = new[] { new[] { cell.ValueKind == JsonValueKind.String ? cell.GetString() : cell.GetRawText() } };
        return (200, JsonSerializer.Serialize(reply, new JsonSerializerOptions { WriteIndented = true }));
    }
    return (404, "not found");
}

(int, string) PutBuffer(HttpListenerRequest request)
{
    if (request.Headers["X-Rentelor-API-Key"] != apiKey) return (401, "wrong or missing X-Rentelor-API-Key");
    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
    foreach (var field in new[] { "key", "sku", "versionCode", "jsonData", "bucketNumber" })
        if (string.IsNullOrEmpty(form[field])) return (400, "missing field " + field);
    if (!int.TryParse(form["bucketNumber"], out _)) return (400, "bucketNumber is not an integer");
    try
    {
        if (JsonDocument.Parse(form["jsonData"]).RootElement.ValueKind != JsonValueKind.Object) return (400, "jsonData is not a JSON object");
    }
    catch (JsonException) { return (400, "jsonData is not JSON"); }

    string stored = Path.Combine("buffer", Path.GetFileName(form["key"]) + ".json");
    Directory.CreateDirectory("buffer");
    File.WriteAllText(stored, form["jsonData"]);
    Console.WriteLine(request.Url.AbsolutePath + ": stored " + stored + " (" + form["jsonData"].Length + " characters)");
    return (200, "success");
}
