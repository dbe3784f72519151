/*
 * Keeps persistent usage statistics in an OGStatsDb model loaded from TechMgr.Datastore: total app
 * time, session time, session count, installed and active day counts, the app versions opened, and
 * a generated user GUID. Init must run first. It loads and updates the model, sets m_isInit,
 * starts the per-frame timer coroutine, and attaches a disabled OGStatsOnGUI overlay. The timer
 * raises the per-second and per-minute delegates and saves the model once per new minute. A
 * remote-config handler decides analytics sampling once, and the backdoor buttons toggle logs,
 * dumps and the overlay.
 */
#pragma warning disable 0219, 0414
using UnityEngine;
using System.Collections;
using System;

using Firebase.Analytics;

/// <summary>
/// Tracks app usage statistics and provides backdoor debug displays
/// </summary>
public class OGStats : BasePlugin, IOGStats
{
	private bool m_isInit;

	public OGStatsDb db;

	float sessionTimeInSeconds;

	#region implemented abstract members of BasePlugin

	public override void Init()
	{
		// Every later step writes into this model, so it has to be fetched before anything else;
		// the counters below are stored on it rather than on this component.
		db = TechMgr.Datastore.GetModel<OGStatsDb>();

		// 計算安裝天數，並紀錄累積安裝天數
		db.numOfDaysInstalled = (DateTime.UtcNow - db.dateTimeFirstActive).Days;

		// 設定有打開該遊戲天數為負值的最小值
		if (db.numOfDaysActive < 0)
		{
			db.numOfDaysActive = 0;
		}

		// 紀錄遊戲版本
		if (string.IsNullOrEmpty(db.appVersionsOpened))
		{
			db.appVersionsOpened = OGKey.AppVersion;
		}
		else if (Array.IndexOf(db.appVersionsOpened.Split(','), OGKey.AppVersion) < 0)
		{
			db.appVersionsOpened += "," + OGKey.AppVersion;
		}

		// 紀錄該次開啟遊戲的次數
		db.numOfSessions++;

		// 紀錄userGuid

		if (string.IsNullOrEmpty(db.userGuid))
		{
			db.userGuid = Guid.NewGuid().ToString();
		}

		// _OnApplicationPause ignores events until this flag is set, so pause and resume cannot
		// touch db before it is loaded.
		m_isInit = true;

		// Started by name, so the string must match the iterator method exactly.
		StartCoroutine("TimerEnumerator");

		Application.targetFrameRate = OGKey.GameFps;

		// ShowFPS and ShowMemory call GetComponent on this overlay without a null check, so it is
		// created here and kept disabled until one of them turns it on.
		if (gameObject.GetComponent<OGStatsOnGUI>() == null)
		{
			gameObject.AddComponent(typeof(OGStatsOnGUI));
		}

		gameObject.GetComponent<OGStatsOnGUI>().enabled = false;


		// Removing the handler before adding it keeps a repeated Init from subscribing twice.
		TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGStats_onRemoteConfigRefreshedDelegate;
		TechMgr.Remote.onRemoteConfigRefreshedDelegate += OGStats_onRemoteConfigRefreshedDelegate;
	}

	/// <summary>
	/// Runs once per frame for the lifetime of the component. It uses unscaled time, so the game's
	/// time scale does not change the counted time.
	/// </summary>
	private IEnumerator TimerEnumerator()
	{
		while (true)
		{

			if (db != null)
			{
				db.appTimeInSeconds += Time.unscaledDeltaTime;
				sessionTimeInSeconds += Time.unscaledDeltaTime;

				// lastCallbackSecond is saved in the model and starts at -1, so each whole second
				// of total app time fires once across sessions. For example, going from 41.98 s to
				// 42.01 s fires once with 42.
				if (AccumAppTimeInSeconds > TechMgr.Stats.db.lastCallbackSecond)
				{
					TechMgr.Stats.db.lastCallbackSecond = AccumAppTimeInSeconds;
					if (onEverySecondDelegate != null)
					{
						onEverySecondDelegate(AccumAppTimeInSeconds);
					}
				}

				// Same rule per whole minute: going from 59.98 s to 60.01 s gives minute 1 > 0.
				// This is also the only place the timer writes the model to disk, so up to a
				// minute of time can be unsaved.
				if (AccumAppTimeInMinutes > TechMgr.Stats.db.lastCallbackMinute)
				{
					TechMgr.Stats.db.lastCallbackMinute = AccumAppTimeInMinutes;
					if (onEveryMinuteDelegate != null)
					{
						onEveryMinuteDelegate(AccumAppTimeInMinutes);
					}

                    TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
				}
			}

			yield return null;
		}
	}

    public void PrintStats()
	{
        // Dumps the headline counters followed by the whole model serialized as XML.
        Debug.LogFormat("Printing OGStats...\n\n" +
                        "========== OGSTATS - APP STATS ==========\n\n" +
                        "accumAppTimeInSeconds=[ " + Mathf.FloorToInt(db.appTimeInSeconds) + " seconds ]\n" +
                        "accumAppTimeInMinutes=[ " + db.accumAppTimeInMinutes + " minutes ]\n" +
                        "numOfDaysInstalled=[ " + db.numOfDaysInstalled + " days ]\n" +
                        "numOfDaysActive=[ " + db.numOfDaysActive + " days ]" +
						"\n\n" +
						"========== OGSTATS - Game Stats ========== \n\n" + 
		                OGTechUtil.ConvertObjectToXmlString(db) + 
		                "\n\n\n");
        TechMgr.Backdoor.SetStatus("OGStats printed on log. See log.");
	}

    #endregion

    public void OGStats_onRemoteConfigRefreshedDelegate(bool isNewVersion)
    {
        // With sampling off, or once a launch has drawn, the handler stays subscribed and returns on
        // each refresh; else it draws once and unsubscribes at the end.
        if (!TechMgr.Remote.Config.OGAnalyticsEnableSampling || db.isUserAlreadyBeSampled)
        {
            return;
        }

		// The float draw lies in [0, 100], so the probability is read as a percentage: with 20, a
		// draw of 13.7 puts the user in the sample and 57.2 does not.
		float samplingNumber = UnityEngine.Random.Range( 0.0f, 100.0f );

		if ( samplingNumber < TechMgr.Remote.Config.OGAnalyticsSamplingProbability)
		{
			db.isUserInSampleRange = true;
		}

		if (LogEnabled)
		{
			Debug.Log("samplingNumber : " + samplingNumber + "\nOGAnalyticsSamplingProbability : " + TechMgr.Remote.Config.OGAnalyticsSamplingProbability + "\nisSamplingUserWhenFullLaunch : " + db.isUserInSampleRange);
		}

		// Saved so the draw happens once per stored model and not on every refresh or launch.
		db.isUserAlreadyBeSampled = true;

		TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();

		TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGStats_onRemoteConfigRefreshedDelegate;
    }

    #region timer

    public float AppTimeInSeconds
    {
        get { return db.appTimeInSeconds; }
    }

    public int CurrentSessionTimeInSeconds
    {
        get { return Mathf.FloorToInt(sessionTimeInSeconds); }
    }

    public int CurrentSessionTimeInMinutes
    {
        get { return Mathf.FloorToInt(sessionTimeInSeconds / 60f); }
    }

    public int AccumAppTimeInSeconds
    {
        // Floors the stored float, so 59.9 s reads as 59; the timer compares this value against
        // lastCallbackSecond.
        get { return Mathf.FloorToInt(db.appTimeInSeconds); }
    }

    public int AccumAppTimeInMinutes
    {
        get { return Mathf.FloorToInt(db.appTimeInSeconds / 60f); }
    }


    public OnEverySecondDelegate onEverySecondDelegate { get; set; }

    public OnEveryMinuteDelegate onEveryMinuteDelegate { get; set; }

    // check for pause and resume from pause applications
    bool isAppPaused;
	/// <summary>
	/// On resume, starts a new session count and counts a new active day. On pause, records the
	/// last active time that the next resume compares against.
	/// </summary>
	public override void _OnApplicationPause(bool pauseStatus)
	{
		if (!m_isInit)
		{
			return;
		}
        // if true, app went to sleep
        // (either push power button or action got away, etc.)
        isAppPaused = pauseStatus;
        if ( ! isAppPaused )
        {
            sessionTimeInSeconds = 0;
            // A later UTC calendar date, not 24 hours elapsed, counts as a new active day: paused
            // at 23:50 UTC and resumed at 00:10 UTC the next day adds one.
            if (db != null && DateTime.UtcNow.Date > db.dateTimeLastActive.Date)
            {
                db.numOfDaysActive++;
            }
        }
        else
        {
            if (db != null)
            {
                db.dateTimeLastActive = DateTime.UtcNow;
            }
        }
	}

    #endregion

    #region BackDoor

    public void _PrintOGkey()
    {
        Debug.Log(OGKeyUtil.PrintOGKey());
        TechMgr.Backdoor.SetStatus("OG Constants printed on log. See log.");
    }

    public override void _RegisterBackdoor()
    {
        TechMgr.Backdoor.AddTitle("[ OGStats ]");
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate () 
        { 
            LogEnabled = !LogEnabled; 
            TechMgr.Backdoor.SetStatus("Stats Log Enabled = " + LogEnabled); 
        });
        TechMgr.Backdoor.AddButton("Print OGKey", _PrintOGkey);
        TechMgr.Backdoor.AddButton("Print OGStats", PrintStats);

        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Show/Hide FPS", ShowFPS);
        TechMgr.Backdoor.AddButton("Show/Hide Memory", ShowMemory);
        TechMgr.Backdoor.AddButton("Change Color", ChangeColor);
    }

    public bool canShowMemory;
    public bool canShowFps;

    public void ShowFPS()
    {
        // Restarting the FPS sample window here keeps the first reading from covering the whole
        // time the overlay was off.
        OGStatsOnGUI.m_LastUpdateShowTime = Time.realtimeSinceStartup;
        canShowFps = !canShowFps;
        // The overlay stays enabled while either display is on.
        gameObject.GetComponent<OGStatsOnGUI>().enabled = canShowFps || canShowMemory;
    }

    public void ShowMemory()
    {
        if (!OGPlatform.IsEditor && OGPlatform.IsAndroid)
        {
            // The flag is read before it is flipped, so false here means memory display is being
            // turned on; Refresh then runs every second on an Android device only.
            if (!canShowMemory)
            {
                GetComponent<OGStatsOnGUI>().InvokeRepeating("Refresh", 0f, 1f);
            }
            else
            {
                GetComponent<OGStatsOnGUI>().CancelInvoke("Refresh");
            }
        }
        
        canShowMemory = !canShowMemory;
        gameObject.GetComponent<OGStatsOnGUI>().enabled = canShowFps || canShowMemory;
    }

    public void ChangeColor()
    {
        // Any colour other than black switches to black.
        OGStatsOnGUI.guiStyle.normal.textColor = OGStatsOnGUI.guiStyle.normal.textColor == Color.black ? Color.white : Color.black;
    }

    #endregion
}
