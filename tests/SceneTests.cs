/*
 * Tests scene pieces: the ball trail image toggle, the CUDLR server's object list and console
 * endpoints, and Crashlytics starting under Fabric. StartServer puts a CUDLR.Server with a free
 * port on a fresh scene and runs one frame before giving its address. Get sends the request on a
 * worker task and keeps running engine frames until the answer comes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    static readonly HttpClient client = new HttpClient();
    static string[] commandArgs;

    /// <summary>
    /// The attribute registers Remember as the console command "remember". The console test then
    /// reads the arguments it kept.
    /// </summary>
    [CUDLR.Command("remember", "Keeps its arguments")]
    static void Remember(string[] args) { commandArgs = args; }

    static string StartServer()
    {
        EngineLoop.Reset();
        var server = new GameObject("Server").AddComponent<CUDLR.Server>();
        server.Port = Game.FreePort();
        EngineLoop.Frame();
        return "http://localhost:" + server.Port;
    }

    static (HttpStatusCode Status, string Body) Get(string url)
    {
        var request = Task.Run(async () =>
        {
            var response = await client.GetAsync(url);
            return (response.StatusCode, await response.Content.ReadAsStringAsync());
        });
        Game.FramesUntil(() => request.IsCompleted);
        return request.Result;
    }

    [Fact]
    public void BallTrail_ShowsAndHidesItsTrailImage()
    {
        EngineLoop.Reset();
        var ball = new GameObject("Ball");
        var trail = ball.AddComponent<BallTrail_Lose>();
        trail.TrailImage = ball.AddComponent<Image>();

        // Turning the trail off must take the Image out of what FindObjectsOfType returns, and
        // turning it on must bring back exactly one.
        trail.TurnOffTrailImage();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Image)));
        trail.TurnOnTrailImage();
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Image)));
    }

    [Fact]
    public void ObjectList_ListsTheActiveGameObjects()
    {
        string server = StartServer();
        // The quote and backslash in this name check the JSON escaping. The inactive object must
        // be left out, while the Server object itself is listed.
        new GameObject("Shown \"1\" \\ 2");
        new GameObject("Hidden").SetActive(false);

        Assert.Equal(new[] { "Server", "Shown \"1\" \\ 2" }, JsonSerializer.Deserialize<string[]>(Get(server + "/object/list.json").Body));
        Assert.Equal(HttpStatusCode.NotFound, Get(server + "/object/none.json").Status);
    }

    [Fact]
    public void ConsoleRun_RunsACommandWithItsArguments()
    {
        string server = StartServer();

        // The encoded spaces split "remember a b" into the command and its arguments "a" and "b".
        Get(server + "/console/run?command=remember%20a%20b");
        Assert.Equal(new[] { "a", "b" }, commandArgs);
        Assert.Contains("remember: Keeps its arguments", Get(server + "/console/run?command=help").Body);
    }

    [Fact]
    public void Crashlytics_InitialisesFabricAndATestCrashIsLogged()
    {
        string log = Game.Log(() =>
        {
            Game.Start();
            Game.Click("Test Crash");
        });

        var fabric = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Single(go => go.name == "~Fabric");
        // Fabric's object is expected to hold CrashlyticsInit on its second child.
        Assert.NotNull(fabric.transform.GetChild(1).GetComponent<Fabric.Internal.Crashlytics.CrashlyticsInit>());
        Assert.Contains("[Fabric] Initialized kits: FabricInit, CrashlyticsInit", log);
        Assert.Contains("Crashlytics test crash", log);
    }
}
