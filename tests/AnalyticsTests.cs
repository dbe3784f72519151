/*
 * Checks the analytics manager that Game.Start brings up: event logging and its caps, sessions
 * closed after a long pause, the gated upload to the buffer service, the GeoIP country in that
 * upload and the backdoor's player name field. Each test starts a fresh scene and data folder.
 * Tests that need the web services run a FakeServices on a free port and call Game.FramesUntil
 * until the asynchronous step lands. Results are then read from the auto database in m_autoDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnalyticsTests
{
    static readonly List<AnalyticsAutoDB.Event.Value> values = new List<AnalyticsAutoDB.Event.Value> { new AnalyticsAutoDB.Event.Value("score", 7) };

    [Fact]
    public void Events_AreLoggedOnceWhereAskedAndCappedInSize()
    {
        Game.Start();
        var analytics = TechMgr.Analytics;
        var db = analytics.m_autoDb;

        analytics.LogEvent("win", values);
        // The second LogEventOnce with the same name must add nothing, so indexes run 1, 2 with no
        // gap.
        analytics.LogEventOnce("tutorial", values);
        analytics.LogEventOnce("tutorial", values);
        Assert.Equal(new[] { "win", "tutorial" }, db.events.Select(e => e.name));
        Assert.Equal(new[] { 1, 2 }, db.events.Select(e => e.index));

        analytics.LogHighestStageOrderPassed(5);
        // A lower stage after a higher one must leave the highest at 5.
        analytics.LogHighestStageOrderPassed(3);
        Assert.Equal(5, db.highestStageOrderPassed);

        analytics.ConfirmImNotRobot();
        analytics.SetCustomMongoDbCollectionName("custom");
        // The robot flag and collection name are asserted only after the Update Data click, so the
        // test expects that click to write them to db.
        Game.Click("Update Data");
        Assert.True(db.imNotRobot);
        Assert.Equal("custom", db.mongoDbCollectionName);

        // At a count of 2000 the test expects "last" to end the list and "over" not to be
        // appended.
        db.numOfEvents = 2000;
        analytics.LogEvent("last", values);
        analytics.LogEvent("over", values);
        Assert.Equal("last", db.events.Last().name);
    }

    [Fact]
    public void Resume_AfterAGapOver30Minutes_ClosesTheSession()
    {
        Game.Start();
        var db = TechMgr.Analytics.m_autoDb;

        EngineLoop.Pause(true);
        // 30.5 minutes must not close a session, while the 31-minute gap below must.
        db.lastAppPausedAt = DateTime.UtcNow.AddMinutes(-30.5);
        EngineLoop.Pause(false);
        Assert.Empty(db.sessions);

        EngineLoop.Pause(true);
        db.lastAppPausedAt = DateTime.UtcNow.AddMinutes(-31);
        EngineLoop.Pause(false);
        EngineLoop.Pause(true);
        db.lastAppPausedAt = DateTime.UtcNow.AddMinutes(-40);
        EngineLoop.Pause(false);

        Assert.Equal(new[] { 1, 2 }, db.sessions.Select(s => s.index));
        // The test expects the second entry to read 31, the earlier gap, not 40.
        Assert.Equal(31, db.sessions[1].sessionGapInMinutes);
        Assert.Equal(2, db.numOfSessions);
    }

    [Fact]
    public void PostDataToServerIfOk_SendsTheFormOnce_AndNothingWhileGated()
    {
        using var services = new FakeServices(path => path == "/remote-config" ? "{\"OGAnalyticsUploadIntervalInSeconds\":0}" : null);
        Game.Start(services: services.Url);
        // Waiting for the fetched interval of 0 keeps the upload interval from holding back the
        // first post.
        Game.FramesUntil(() => TechMgr.Remote.Config.OGAnalyticsUploadIntervalInSeconds == 0);
        var analytics = TechMgr.Analytics;
        var config = TechMgr.Remote.Config;

        // Two calls in a row must still give a single form at the Single assert below.
        analytics.PostDataToServerIfOk();
        analytics.PostDataToServerIfOk();
        Game.FramesUntil(() => analytics.m_autoDb.numOfTimesDataUploaded == 1);
        // After one upload, an interval of 300 must hold the next post back, and so must the
        // Enable flag set to false.
        config.OGAnalyticsUploadIntervalInSeconds = 300;
        analytics.PostDataToServerIfOk();
        config.OGAnalyticsUploadIntervalInSeconds = 0;
        config.OGAnalyticsEnable = false;
        analytics.PostDataToServerIfOk();
        // This sleep lets a post from the gated calls reach FakeServices before the single-post
        // check.
        Thread.Sleep(200);

        var post = Assert.Single(services.Posts);
        Assert.Equal("/v3/api/buffer/put", post.Path);
        Assert.Equal(OGKey.OGAnalyticsApiKey, post.ApiKey);
        // The key joins the Sku and the stats user GUID with an underscore.
        Assert.Equal(OGKey.Sku + "_" + TechMgr.Stats.db.userGuid, post.Form["key"]);
        Assert.Equal(OGKey.Sku, post.Form["sku"]);
        Assert.Equal(OGKey.ProjectVersionCode, post.Form["versionCode"]);
        Assert.Equal(analytics.m_autoDb.bucketNumber.ToString(), post.Form["bucketNumber"]);
        Assert.StartsWith("{\"sku\":\"" + OGKey.Sku + "\"", post.Form["jsonData"]);
    }

    [Fact]
    public void Upload_CarriesTheGeoipCountry()
    {
        using var services = new FakeServices(path => path == "/geoip" ? "{\"country\":{\"iso_code\":\"NZ\"}}" : null);
        Game.Start(services: services.Url);
        // The upload waits for the GeoIP data so that the country can be in jsonData.
        Game.FramesUntil(() => TechMgr.Geoip.m_db != null);

        Game.Click("Post Data to GAE Buffer");

        Game.FramesUntil(() => services.Posts.Count == 1);
        Assert.Contains("\"country\":\"NZ\"", services.Posts.Single().Form["jsonData"]);
    }

    [Fact]
    public void AnalyticsBackdoor_TakesThePlayerName()
    {
        Game.Start();
        // Opening the backdoor creates the InputField that the test finds next.
        TechMgr.Backdoor.Open();

        ((InputField)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(InputField)))).onEndEdit.Invoke("Alice");

        Assert.Contains("\"playerName\": \"Alice\"", Game.Log(() => Game.Click("Print Data (Json)")));
    }
}
