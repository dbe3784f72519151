using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one scene per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>Starts TechMgr as the player does, on a fresh scene and, unless one is given, a fresh data
    /// folder; the services are looked for at the given address (by default one where nothing listens).</summary>
    public static string Start(string folder = null, string services = "http://localhost:9")
    {
        EngineLoop.Reset();
        folder ??= Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        OGKey.OGAnalyticsUrl = OGKey.OGSheetsUrl = services;
        OGKey.OGRemoteConfigUrl = services + "/remote-config";
        OGKey.OGGeoipUrl = services + "/geoip";
        new GameObject("TechMgr").AddComponent<TechMgr>();
        return folder;
    }

    public static void FramesUntil(Func<bool> done)
    {
        for (var end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end; Thread.Sleep(5)) EngineLoop.Frame();
        Assert.True(done());
    }

    /// <summary>Opens the backdoor and clicks the first button with this label.</summary>
    public static void Click(string label)
    {
        TechMgr.Backdoor.Open();
        UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>().First(b => b.GetComponent<Text>().text == label).onClick.Invoke();
    }

    /// <summary>What the action logs.</summary>
    public static string Log(Action action)
    {
        var standardOutput = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(standardOutput); }
        return log.ToString();
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>Web services on a free loopback port: a GET gets answer(path and query), 404 when null;
/// a POST is recorded and answered "success".</summary>
sealed class FakeServices : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url = "http://localhost:" + Game.FreePort();
    public readonly ConcurrentQueue<(string Path, string ApiKey, NameValueCollection Form)> Posts = new();

    public FakeServices(Func<string, string> answer)
    {
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(() =>
        {
            // Dispose ends the loop: GetContext then throws.
            try
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var request = context.Request;
                    string body = "success";
                    if (request.HttpMethod == "POST")
                        Posts.Enqueue((request.Url.AbsolutePath, request.Headers["X-Rentelor-API-Key"], HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())));
                    else if ((body = answer(request.Url.PathAndQuery)) == null)
                        context.Response.StatusCode = 404;
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body ?? ""));
                    context.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() { listener.Abort(); }
}
