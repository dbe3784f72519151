/*
 * Checks the stats manager started by Game.Start: the session count, the first-launch version and
 * GUID, and what a relaunch on the same folder reads back from OGStatsDb.xml. Also covered are the
 * rounding of days installed, the second and minute timers, active days across pauses and the
 * sampling draw on a remote config refresh. The backdoor panel and its overlays close the file.
 * Relaunch tests pass the first Game.Start's folder back in, so the second launch finds the files
 * the first one saved. Remote config tests run a FakeServices and run frames until the refresh is
 * applied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatsTests
{
    [Fact]
    public void Start_CountsTheSessionAndSavesVersionAndGuid()
    {
        string folder = Game.Start();

        var db = TechMgr.Stats.db;
        Assert.Equal(1, db.numOfSessions);
        Assert.Equal(0, db.numOfDaysInstalled);
        Assert.Equal(OGKey.AppVersion, db.appVersionsOpened);
        Assert.True(Guid.TryParse(db.userGuid, out _));
        Assert.Contains("<userGuid>" + db.userGuid + "</userGuid>", File.ReadAllText(Path.Combine(folder, "OGStatsDb.xml")));
    }

    [Fact]
    public void Relaunch_LoadsWhatTheFirstLaunchSaved()
    {
        string folder = Game.Start();
        string guid = TechMgr.Stats.db.userGuid;
        // First activity is moved three days back and saved, so the relaunch must read
        // numOfDaysInstalled as 3.
        TechMgr.Stats.db.dateTimeFirstActive = DateTime.UtcNow.AddDays(-3);
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
        // Day 2 and the once-only event get no direct save here, yet the relaunch expects both
        // back.
        TechMgr.Analytics.m_autoDb.activeDayList.Add(2);
        TechMgr.Analytics.LogEventOnce("tutorial", new List<AnalyticsAutoDB.Event.Value>());

        // The version is bumped for the relaunch only and restored in finally so later tests see
        // 1.0.0. The relaunch must append it, giving "1.0.0,1.0.1".
        OGKey.AppVersion = "1.0.1";
        try { Game.Start(folder); }
        finally { OGKey.AppVersion = "1.0.0"; }

        var db = TechMgr.Stats.db;
        Assert.Equal(2, db.numOfSessions);
        Assert.Equal(guid, db.userGuid);
        Assert.Equal(3, db.numOfDaysInstalled);
        Assert.Equal("1.0.0,1.0.1", db.appVersionsOpened);
        Assert.Equal(new List<int> { 0, 2 }, TechMgr.Analytics.m_autoDb.activeDayList);
        // "tutorial" was already logged on the first launch, so this call must add nothing.
        TechMgr.Analytics.LogEventOnce("tutorial", new List<AnalyticsAutoDB.Event.Value>());
        Assert.Single(TechMgr.Analytics.m_autoDb.events);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(5, 5)]
    [InlineData(400, 180)]
    public void DaysInstalled_RoundUpToTheNextBucket(int days, int bucket)
    {
        // The cases round a day count up to a bucket: 2 gives 3, 5 stays 5, and 400 gives 180.
        Assert.Equal(bucket, new OGStatsDb { numOfDaysInstalled = days }.numOfDaysInstalledRounded);
    }

    [Fact]
    public void Timer_CallsTheSecondAndMinuteDelegatesOnceEach()
    {
        string folder = Game.Start();
        // This frame runs before the delegates are hooked, so any call it makes is not counted.
        EngineLoop.Frame();
        var seconds = new List<int>();
        var minutes = new List<int>();
        TechMgr.Stats.onEverySecondDelegate += seconds.Add;
        TechMgr.Stats.onEveryMinuteDelegate += minutes.Add;

        // From 59.5 s, 600 ms of sleep carries app time past 60 s. The next frames must then fire
        // one second call and minute 1. The second frame checks that neither fires twice, and the
        // minute must be saved to disk.
        TechMgr.Stats.db.appTimeInSeconds = 59.5f;
        Thread.Sleep(600);
        EngineLoop.Frame();
        EngineLoop.Frame();

        Assert.Single(seconds);
        Assert.Equal(new[] { 1 }, minutes);
        Assert.Contains("<lastCallbackMinute>1</lastCallbackMinute>", File.ReadAllText(Path.Combine(folder, "OGStatsDb.xml")));
    }

    [Fact]
    public void Resume_OnALaterDay_CountsOneActiveDay()
    {
        Game.Start();
        var db = TechMgr.Stats.db;
        // With first activity two days back and last activity one day back, one resume must count
        // one active day and add day 2 after day 0. The second pause and resume on the same day
        // must add nothing.
        db.dateTimeFirstActive = DateTime.UtcNow.AddDays(-2);

        EngineLoop.Pause(true);
        db.dateTimeLastActive = DateTime.UtcNow.AddDays(-1);
        EngineLoop.Pause(false);
        EngineLoop.Pause(true);
        EngineLoop.Pause(false);

        Assert.Equal(1, db.numOfDaysActive);
        Assert.Equal(new List<int> { 0, 2 }, TechMgr.Analytics.m_autoDb.activeDayList);
    }

    [Fact]
    public void RemoteConfigRefresh_DrawsTheSamplingAndSavesIt()
    {
        // A probability of 100 makes the draw land in the sample range.
        using var services = new FakeServices(path => path == "/remote-config" ? "{\"OGAnalyticsEnableSampling\":true,\"OGAnalyticsSamplingProbability\":100}" : null);
        string folder = Game.Start(services: services.Url);

        Game.FramesUntil(() => TechMgr.Stats.db.isUserAlreadyBeSampled);

        Assert.True(TechMgr.Stats.db.isUserInSampleRange);
        Assert.Contains("<isUserInSampleRange>true</isUserInSampleRange>", File.ReadAllText(Path.Combine(folder, "OGStatsDb.xml")));
    }

    [Fact]
    public void RemoteConfigRefresh_KeepsTheDrawOfAnEarlierLaunch()
    {
        string folder = Game.Start();
        // Marking the user as already sampled and saving it must make the relaunch keep the
        // earlier draw (not in range), despite a probability of 100.
        TechMgr.Stats.db.isUserAlreadyBeSampled = true;
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
        using var services = new FakeServices(path => path == "/remote-config" ? "{\"OGAnalyticsEnableSampling\":true,\"OGAnalyticsSamplingProbability\":100}" : null);
        Game.Start(folder, services.Url);
        bool refreshed = false;
        // The delegate is hooked only after Start, since that launch makes it anew.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate += isNew => refreshed = true;

        Game.FramesUntil(() => refreshed);

        Assert.False(TechMgr.Stats.db.isUserInSampleRange);
    }

    [Fact]
    public void RemoteConfig_IsFetchedAndReportedAsNew()
    {
        using var services = new FakeServices(path => path == "/remote-config" ? "{\"OGAnalyticsUploadIntervalInSeconds\":10}" : null);
        Game.Start(services: services.Url);
        var refreshes = new List<bool>();
        TechMgr.Remote.onRemoteConfigRefreshedDelegate += refreshes.Add;

        Game.FramesUntil(() => refreshes.Count == 1);

        // True marks the config as new, not one already seen.
        Assert.True(refreshes[0]);
        Assert.Equal(10, TechMgr.Remote.Config.OGAnalyticsUploadIntervalInSeconds);
    }

    [Fact]
    public void Backdoor_OpensThePanelAndRecordsIt()
    {
        string folder = Game.Start();
        // No button exists until the backdoor is opened.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Button)));

        TechMgr.Backdoor.Open();

        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Button)));
        Assert.Contains("<hasOpenedBackdoor>true</hasOpenedBackdoor>", File.ReadAllText(Path.Combine(folder, "OGStatsDb.xml")));
    }

    [Fact]
    public void StatsBackdoor_PrintsAndShowsTheOverlays()
    {
        Game.Start();

        string log = Game.Log(() =>
        {
            Game.Click("Enable/Disable Logs");
            Game.Click("Print OGKey");
            Game.Click("Print OGStats");
        });
        Assert.True(TechMgr.Stats.LogEnabled);
        Assert.Contains("Sku = " + OGKey.Sku, log);
        Assert.Contains("<numOfSessions>1</numOfSessions>", log);

        // After one frame the FPS overlay must be the only GUI label.
        Game.Click("Show/Hide FPS");
        EngineLoop.Frame();
        Assert.StartsWith("FPS: ", Assert.Single(EngineLoop.GuiLabels));

        // The memory overlay is checked with the platform set to Android. The variable is cleared
        // in finally so later tests read the default platform.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        try
        {
            Game.Click("Show/Hide Memory");
            EngineLoop.Frame();
        }
        finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
        Assert.Contains(EngineLoop.GuiLabels, label => label.StartsWith("全部記憶體：") && label != "全部記憶體：0 MB");

        // The text colour starts black, and the click must turn it white.
        Game.Click("Change Color");
        Assert.Equal(Color.white, OGStatsOnGUI.guiStyle.normal.textColor);
    }
}
