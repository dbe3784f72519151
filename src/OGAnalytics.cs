/*
 * Records analytics for one player: AnalyticsAutoDB holds player info, stats, events and sessions,
 * and OGAnalytics fills it and posts it to a server. LogEvent and its variants append to the model
 * and save it through TechMgr.Datastore, while _OnApplicationPause closes sessions and triggers
 * uploads. PostDataToServerIfOk runs a chain of gates, refreshes fields, then starts the PostData
 * coroutine, which merges the custom AnalyticsDB JSON with this model's JSON into one form field.
 * The isPostingData flag and lastPostDataInAccumSecond are shared by the gate and the coroutine;
 * together they allow one upload at a time and space uploads apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class AnalyticsAutoDB
{
	[Serializable]
	public class Event
	{
		[Serializable]
		public class Value
		{
			public string label;
			public int    value;

			private Value() {}
			public Value(string label,int value)
			{
				this.label = label;
				this.value = value;
			}
		}

		public int index;
		public string name;
		public string createdAt = DateTime.UtcNow.ToString("u");
		public string versionCode = OGKey.ProjectVersionCode;
		public int    appTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;

		public List<Value> values = new List<Value>();

		private Event() {}
		/// <summary>
		/// number becomes index, which LogEvent passes as numOfEvents + 1, giving 1-based indices.
		/// The values are copied into this event's own list, so later changes to the caller's list
		/// do not show here, and a null list throws from AddRange.
		/// </summary>
		public Event(int number,string name,List<Value> values)
		{
			this.index = number;
			this.name  = name;
			this.values.AddRange(values);
		}
	}

	[Serializable]
	public class Session
	{
		public int index;
		public DateTime sessionStartsAtDT;
		public DateTime sessionEndsAtDT;
		public string sessionStartsAt;
		public string sessionEndsAt;
		public int sessionLengthInSecs;
		/// <summary>
		/// Minutes between the end of the previously recorded session and the start of this one; 0
		/// for the first session.
		/// </summary>
		public int sessionGapInMinutes;
		public Session() {}
	}

	[Serializable]
	public class GIFData
	{
		public string fileName;
		public string url;
		public int RecordingTimeInSecond;
		public int savingTimeInSecond;
		public int uploadTimeInSecond;
		public float fileSizeInMB;

		public GIFData() {}
	}

	[Serializable]
	public class RateUsData
	{
		public string RateUsMode = string.Empty;
		public bool IsPositiveButtonClicked = false;
		public bool IsGoToStore = false;
		public RateUsData() {}
	}


	//-----------------------
	// Fields & Properties
	//-----------------------

	// Player info (auto collect fields)
	public string sku;
	public string playerName;
	public string userGuid;
	public string uniqueDeviceID;
	public string versionCode;
	public string mongoDbCollectionName;
	public bool   hasOpenedBackdoor;
	public string platform;
	public string country;
	public string language;

	// Stats (auto collect fields)
	public int          totalAppTimeInSeconds;
	public int          numOfDaysInstalled;
	public int          numOfDaysActive;
	public string       firstActivityAt;
	public string       lastActivityAt;
	/// <summary>
	/// Day offsets since first activity, kept ascending. The list starts as [0] and gains an entry
	/// only when today's offset exceeds the last one.
	/// </summary>
	public List<int>    activeDayList;
	/// <summary>
	/// Kept equal to sessions.Count, because _OnApplicationPause grows both together; the session
	/// code relies on this when it reads the last entry.
	/// </summary>
	public int          numOfSessions;
	public int          numOfEvents;
	/// <summary>
	/// Incremented after each PostData completes, whether or not the server answered success.
	/// </summary>
	public int			numOfTimesDataUploaded;

	// Tuner stats (auto collect fields)
	public int    tunerSelectedSetOrder;
	public string tunerSelectedDifficultyLevel;

	// Viral Survey stats (auto collect fields)
	public int viralSurveyScore;

	// Level Order (auto collect fields)
	public int highestStageOrderPassed;

	public List<string> versionHistory;
	public List<Event>  events;
	public List<Session> sessions;
	public List<RateUsData> RateUsDataList;
	/// <summary>
	/// Random value from 0 to 9999, chosen when the model is constructed; it is also sent as its
	/// own form field.
	/// </summary>
	public int bucketNumber;

	/// <summary>
	/// [NonSerialized] keeps these fields out of JsonUtility output, so they are not in the posted
	/// JSON; only AppDbSchemaVersion also carries [XmlIgnore].
	/// </summary>
	[XmlIgnore][NonSerialized]
	public int AppDbSchemaVersion = 1;

	[NonSerialized]
	public int    dbSchemaVersion = 1;

	/// <summary>
	/// Names already passed to LogEventOnce, matched there by exact, case-sensitive equality.
	/// </summary>
	[NonSerialized]
	public List<string> uniqueEventNameLog;

	[NonSerialized]
	public DateTime currentSessionStartAt;

	/// <summary>
	/// Seconds counted by OnEverySecondDelegate since the current session started; reset to 0 when
	/// a session is closed.
	/// </summary>
	[NonSerialized]
	public int      currentSessionTimeInSecs;

	/// <summary>
	/// Set on each pause. On resume, the gap from this time decides whether a new session starts,
	/// and this time becomes the end of the closed session.
	/// </summary>
	[NonSerialized]
	public DateTime lastAppPausedAt;

	[NonSerialized]
	public bool     imNotRobot;

	//-----------------------
	// Public Methods
	//-----------------------

	public AnalyticsAutoDB()
	{
		playerName = string.Empty;

		// Seeded with day 0 so the last-entry comparisons never index an empty list.
		activeDayList = new List<int>()
		{
			0
		};

		// -1 means not yet set. LogHighestStageOrderPassed only raises highestStageOrderPassed, so
		// any stage order of 0 or more replaces it.
		tunerSelectedSetOrder      = -1;
		tunerSelectedDifficultyLevel = string.Empty;
		viralSurveyScore           = -1;
		highestStageOrderPassed    = -1;
		versionHistory             = new List<string>();
		events                     = new List<Event>();
		sessions                   = new List<Session>();
		RateUsDataList			   = new List<RateUsData>();
		// With int arguments the upper bound is excluded, so the result lies from 0 to 9999.
		bucketNumber               = UnityEngine.Random.Range(0,10000);
		AppDbSchemaVersion         = 1;
		dbSchemaVersion            = this.AppDbSchemaVersion;
		uniqueEventNameLog         = new List<string>();
		currentSessionStartAt      = DateTime.UtcNow;
		lastAppPausedAt            = DateTime.UtcNow;
	}

	/// <summary>
	/// Copies current identity, platform and stats from TechMgr into this model just before upload.
	/// OGAnalytics.UpdateFieldsBeforeUploading calls it and then saves the model.
	/// </summary>
	public void __UpdateFieldsBeforeUploading()
	{
		sku              = OGKey.Sku;
		userGuid         = TechMgr.Stats.db.userGuid;
		uniqueDeviceID   = TechMgr.NativeHelper.GetUniqueDeviceID();
		versionCode      = OGKey.ProjectVersionCode;

		// A name set through SetCustomMongoDbCollectionName is kept; only a null or empty name
		// gets the default, sku followed by versionCode.
		if (mongoDbCollectionName == null || mongoDbCollectionName == string.Empty) {
			mongoDbCollectionName = sku + versionCode;
		}

		hasOpenedBackdoor = TechMgr.Stats.db.hasOpenedBackdoor;

		// Platform stays "Editor" unless OGPlatform reports Android or iOS.
		platform = "Editor";
		if (OGPlatform.IsAndroid)
		{
			platform = "Android";
		}
		else if (OGPlatform.IsIOS)
		{
			platform = "IOS";
		}

		// Country is overwritten only when a GeoIP record with an ISO code exists; otherwise the
		// previous value stays.
		if (TechMgr.Geoip.m_db != null && TechMgr.Geoip.m_db.country.iso_code != null) {
			country = TechMgr.Geoip.m_db.country.iso_code;
		}

		language         = OGPlatform.LanguageName;

		totalAppTimeInSeconds = (int)TechMgr.Stats.db.appTimeInSeconds;
		numOfDaysInstalled  = TechMgr.Stats.db.numOfDaysInstalled;
		numOfDaysActive     = TechMgr.Stats.db.numOfDaysActive;
		firstActivityAt     = TechMgr.Stats.db.dateTimeFirstActive.ToString("u");
		lastActivityAt      = TechMgr.Stats.db.dateTimeLastActive.ToString("u");

		// Each version code is appended once, in the order this method first sees it.
		if ( !this.versionHistory.Contains(OGKey.ProjectVersionCode) )
		{
			this.versionHistory.Add(OGKey.ProjectVersionCode);
		}

		// Appends today's whole-day offset from first activity when it is past the last entry. For
		// example, first activity 3 days and some hours ago with last entry 0 appends 3, and a
		// second call on the same day adds nothing.
		if ( this.activeDayList[this.activeDayList.Count-1] < (DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days )
		{
			this.activeDayList.Add( (DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days );
		}
	}

}

public class OGAnalytics : BasePlugin, IOGAnalytics
{
	//-----------------------
	// Fields & Properties
	//-----------------------

	public AnalyticsAutoDB m_autoDb;

	private AnalyticsDB  m_db;
	/// <summary>
	/// Upload endpoint; the backdoor test buttons overwrite it for the rest of the run.
	/// </summary>
	private string gae_url = OGKey.OGAnalyticsUrl + "/v3/api/buffer/put";

	const  string updateSuccessRespondMsg = "success";
	/// <summary>
	/// A resume more than 30 whole minutes after the last pause closes the previous session.
	/// </summary>
	const  int    minSessionGapInMinutes = 30;

	/// <summary>
	/// Accumulated app seconds at the last finished upload. PostDataToServerIfOk waits until
	/// OGAnalyticsUploadIntervalInSeconds more have passed.
	/// </summary>
	int    lastPostDataInAccumSecond = 0;
	bool   m_isInit    = false;
	bool   isAppPaused = false;
	/// <summary>
	/// Set before PostData starts and cleared when it finishes, so a second upload is refused in
	/// between.
	/// </summary>
	bool   isPostingData = false;

	//-----------------------
	// Public Methods
	//-----------------------

	private bool remoteEnable{
		// Remote config can turn uploads off everywhere, or only for listed Android app versions.
		get { return
				TechMgr.Remote.Config.OGAnalyticsEnable &&
				!TechMgr.Remote.Config.OGAnalyticsAndroidDisabledVersion.Contains(OGKey.AndroidAppVersion);
		}
	}

	public override void Init()
	{
		// Both models are created before the enable check, so the other methods find them even
		// when analytics is off. Only the enabled path hooks the per-second tick and sets
		// m_isInit.
		m_autoDb = TechMgr.Datastore.GetModel<AnalyticsAutoDB>();
		m_db     = new AnalyticsDB();

		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
		{
			if (LogEnabled) {
				Debug.Log(
					"[OGAnalytics].Init(): failed, please check the following settings:\n"+
					"OGKey.EnableAllTech = true \n" +
					"OGKey.EnableOGAnalytics = true"
				);
			}
			return;
		}

		TechMgr.Stats.onEverySecondDelegate += OnEverySecondDelegate;
		m_isInit    = true;
	}

	private void OnEverySecondDelegate(int appTimeInSecond)
	{
		// Called on each tick of TechMgr.Stats; it counts seconds of the open session and ignores
		// the argument.
		m_autoDb.currentSessionTimeInSecs++;
	}

	public override void _OnApplicationPause(bool pauseStatus)
	{
		// Pause events are ignored unless Init completed its enabled path.
		if (!m_isInit) return;

		isAppPaused = pauseStatus;

		// Logic: determine what is a session.
		// If gap between two pause events is > minSessionGapInMinutes (30 mins), we treat it as two separate sessions, 
		// else we do nothing, waiting for the next pause event to occur .
		if ( !isAppPaused ) // came back to the app
		{
			if ( m_autoDb.activeDayList[m_autoDb.activeDayList.Count-1] < (DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days )
			{
				m_autoDb.activeDayList.Add( (DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days );
			}

			// Minutes are truncated to an int, so a 30.9-minute gap counts as 30 and does not
			// start a new session, while 31 does.
			int gapInMinutes = (int)(DateTime.UtcNow - m_autoDb.lastAppPausedAt).TotalMinutes;
			if (gapInMinutes > minSessionGapInMinutes)
			{
				int tmpSessionGapInMinutes = 0;
				// Reads the last recorded session, which exists whenever numOfSessions is at least
				// 1 because both grow together below.
				if (m_autoDb.numOfSessions >= 1) {
					DateTime lastSessionEndsAt = m_autoDb.sessions[m_autoDb.sessions.Count - 1].sessionEndsAtDT;
					tmpSessionGapInMinutes = (int)(m_autoDb.currentSessionStartAt - lastSessionEndsAt).TotalMinutes;
				}

				// The closed session runs from currentSessionStartAt to the last pause, and its
				// index is 1-based.
				m_autoDb.sessions.Add(new AnalyticsAutoDB.Session
				{
					index                 = m_autoDb.numOfSessions + 1,
					sessionStartsAtDT     = m_autoDb.currentSessionStartAt,
					sessionEndsAtDT       = m_autoDb.lastAppPausedAt,
					sessionStartsAt       = m_autoDb.currentSessionStartAt.ToString("u"),
					sessionEndsAt         = m_autoDb.lastAppPausedAt.ToString("u"),
					sessionLengthInSecs   = m_autoDb.currentSessionTimeInSecs,
					sessionGapInMinutes   = tmpSessionGapInMinutes
				});

				// The reset must come after the Add above, which reads the old values; the new
				// session then starts at the resume time.
				m_autoDb.currentSessionTimeInSecs = 0;
				m_autoDb.currentSessionStartAt      = DateTime.UtcNow;
				m_autoDb.numOfSessions++;

				// Saved before posting, so the closed session is on disk even if the upload is
				// refused or fails.
				TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

				PostDataToServerIfOk();
			}
		}
		else // left the app
		{
			m_autoDb.lastAppPausedAt = DateTime.UtcNow;

			// Zeroing the stamp reduces the cooldown check to total app time against the interval.
			// For example, an interval of 300 with 1200 accumulated seconds passes, so on leaving
			// the app only the other gates can stop the upload.
			lastPostDataInAccumSecond = 0;

			PostDataToServerIfOk();
		}
	}

	private bool isOverSize()
	{
		if ( null == m_autoDb ) { return false; }

		// Sessions plus events above 2000 blocks new events and uploads. For example, 1500
		// sessions and 501 events gives 2001, which is over the limit.
		if (m_autoDb.numOfSessions + m_autoDb.numOfEvents > 2000) { return true; }
		return false;
	}

	public void SetCustomMongoDbCollectionName(string mongoDbCollectionName)
	{
		// A non-empty name set here survives __UpdateFieldsBeforeUploading, which only fills an
		// empty name.
		m_autoDb.mongoDbCollectionName = mongoDbCollectionName;
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	void UpdateFieldsBeforeUploading()
	{
		// The auto model is refreshed and saved, then AnalyticsDB refreshes its own fields;
		// MergeDbs reads both models afterwards.
		m_autoDb.__UpdateFieldsBeforeUploading();
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();

		m_db.__UpdateCustomFieldsBeforeUploading();
	}

	public void LogEvent(string eventName,List<AnalyticsAutoDB.Event.Value> values)
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEvent: OGKey or Remote not enable");
			}
			return;
		}

		if ( isOverSize() ) 
		{ 
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEvent: isOverSize");
			}
			return; 
		}

		if (LogEnabled) {
			Debug.Log("[OGAnalytics].LogEvent: called.");
		}

		// The index is 1-based from numOfEvents. The event is saved but not uploaded; uploading
		// happens only through PostDataToServerIfOk or the backdoor buttons.
		m_autoDb.events.Add(new AnalyticsAutoDB.Event(m_autoDb.numOfEvents + 1,eventName,values));
		m_autoDb.numOfEvents++;

		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	public void LogEventOnce(string uniqueEventName,List<AnalyticsAutoDB.Event.Value> values)
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEventOnce: OGKey or Remote not enable");
			}
			return;
		}

		if ( isOverSize() ) 
		{ 
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEventOnce: isOverSize");
			}
			return; 
		}

		bool eventExist = m_autoDb.uniqueEventNameLog.Exists( delegate (string x) {
			return x.Equals(uniqueEventName) ;
		});

		if (!eventExist)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEventOnce: called.");
			}
			// The name is recorded before LogEvent runs, and LogEvent's guards are the same ones
			// already passed here.
			m_autoDb.uniqueEventNameLog.Add(uniqueEventName);
			LogEvent(uniqueEventName,values);
		}
		else
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEventOnce: Event exist.");
			}
		}
	}

	public void LogHighestStageOrderPassed(int stageOrder)
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogHighestStageOrderPass: OGKey or Remote not enable");
			}
			return;
		}

		if ( isOverSize() ) 
		{ 
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogHighestStageOrderPass: isOverSize");
			}
			return; 
		}

		if (LogEnabled) {
			Debug.Log("[OGAnalytics].LogHighestStageOrderPass: called.");
		}

		// Only an increase is stored, and this method does not save to disk itself.
		if (m_autoDb.highestStageOrderPassed < stageOrder)
		{
			m_autoDb.highestStageOrderPassed = stageOrder;
		}
	}

	public void ConfirmImNotRobot()
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].LogEvent: OGKey or Remote not enable");
			}
			return;
		}

		m_autoDb.imNotRobot = true;
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
	}

	string MergeDbs(bool prettyPrint = false)
	{
		string m_dbJson       = JsonUtility.ToJson(m_db,prettyPrint);
		string m_autoDbJson   = JsonUtility.ToJson(m_autoDb,prettyPrint);
		string combinedString = null;

		// Returns null if either serialization is null or empty.
		if (m_dbJson != null && m_autoDbJson != null && m_dbJson.Length > 0 && m_autoDbJson.Length > 0)
		{
			combinedString = m_autoDbJson;
			// The custom JSON loses its closing brace and the auto JSON its opening brace, so
			// {"a":1} and {"b":2} become {"a":1,"b":2}. A custom JSON of two characters or less,
			// such as {}, is skipped so no stray comma appears.
			if (m_dbJson.Length > 2)
			{
				combinedString = m_dbJson.Substring(0,m_dbJson.Length-1) + ',' + m_autoDbJson.Substring(1);
			}
		}

		return combinedString;
	}

	public void PostDataToServerIfOk()
	{
		// The gates run in this order: build flags and remote config, the size cap, one upload at
		// a time, sampling, then the cooldown. Any failure returns without posting.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics || !remoteEnable)
		{
			if (LogEnabled) {
				Debug.Log(
					"[OGAnalytics].PostDataToServer: failed, please check the following settings:\n"+
					"OGKey.EnableAllTech = true \n" +
					"OGKey.EnableOGAnalytics = true \n" +
					"RemoteConfig.OGAnalyticsIOSEnableVersion = \"{\"+OGKey.IOSAppVersion+\"}\" OR \n" +
					"RemoteConfig.OGAnalyticsAndroidEnableVersion = \"{\"+OGKey.AndroidAppVersion+\"}\" \n" +
					"RemoteConfig.OGAnalyticsEnable = true"
				);
			}
			return;
		}

		if ( isOverSize() ) 
		{ 
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostDataToServer: failed, isOverSize");
			}
			return; 
		}

		if (isPostingData)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostDataToServer: failed, We are currently posting data. Cannot post data simultaneously.");
			}
			return;
		}

		// When sampling is on, only users marked as in sample range upload.
		if ( TechMgr.Remote.Config.OGAnalyticsEnableSampling && !TechMgr.Stats.db.isUserInSampleRange )
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostDataToServer: failed , The user isn't the sampling user");
			}
			return;
		}

		if ( TechMgr.Stats.AccumAppTimeInSeconds < lastPostDataInAccumSecond + TechMgr.Remote.Config.OGAnalyticsUploadIntervalInSeconds )
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostDataToServer: failed , the post data to server is in colddown");
			}
			return;
		}


		// Post data
		isPostingData = true;

		UpdateFieldsBeforeUploading();
		// The coroutine is started by its name string, so renaming PostData breaks this call.
		StartCoroutine("PostData");
	}

	IEnumerator PostData()
	{
		// Create a form object for sending analytics data to the server
		WWWForm form = new WWWForm();

		// Add sku
		form.AddField("key",OGKey.Sku + "_" + TechMgr.Stats.db.userGuid);
		form.AddField("sku",OGKey.Sku);
		form.AddField("versionCode",OGKey.ProjectVersionCode);

		// Add jsonData
		string m_dataJson = MergeDbs(false);
		// The whole merged document of both models travels as this single form field.
		form.AddField("jsonData",m_dataJson);
		form.AddField("bucketNumber",m_autoDb.bucketNumber);

		// Add API key header
		var headers = new Dictionary<string, string>();
		headers.Add("X-Rentelor-API-Key", OGKey.OGAnalyticsApiKey);

		if (LogEnabled) {
			Debug.Log(
				"[OGAnalytics].PostDataToServer: Posting data to ["+ gae_url +"], Json Document:\n" +
				MergeDbs(true)
			);
		}



		// Post the form to the server, and wait until it is finished
		WWW www = new WWW(gae_url, form.data, headers);
		// Yielding the WWW suspends the coroutine until the request finishes.
		yield return www;

		// Check if data gets updated correctly
		if (www.text == updateSuccessRespondMsg)
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostDataToServer: Posting data now ... successful. Server responds: " + www.text);
			}
		}	
		else
		{
			if (LogEnabled) {
				Debug.Log("[OGAnalytics].PostData: error = "+www.error+", text = "+www.text);
			}
		}
		www.Dispose();

		// These run after both outcomes: the lock is released, the counter rises, and the cooldown
		// restarts from the current accumulated time.
		isPostingData = false;
		m_autoDb.numOfTimesDataUploaded++;

		lastPostDataInAccumSecond = TechMgr.Stats.AccumAppTimeInSeconds;
	}

	public override void _RegisterBackdoor()
	{
		// The debug panel controls are registered only when the build flags enable analytics.
		if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics) { return; }

		TechMgr.Backdoor.AddTitle("[ OGAnalytics ]");

		TechMgr.Backdoor.AddInputField("Enter Player Name", m_autoDb.playerName, name => {
			m_autoDb.playerName = name;
		});

		TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
			LogEnabled = !LogEnabled;
			TechMgr.Backdoor.SetStatus("OGAnalytics Log Enabled = "+LogEnabled);
		});

		TechMgr.Backdoor.AddButton("Print Data (XML)", () => {
			TechMgr.Datastore._PrintModelFromCache<AnalyticsAutoDB>();
		});

		TechMgr.Backdoor.AddButton("Print Data (Json)", () => {
			Debug.Log(MergeDbs(true));
		});

		TechMgr.Backdoor.AddButton("Log Event", () => {
			List<AnalyticsAutoDB.Event.Value> tmpValues = new List<AnalyticsAutoDB.Event.Value>();
			tmpValues.Add( new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds",(int)TechMgr.Stats.db.appTimeInSeconds) );
			tmpValues.Add( new AnalyticsAutoDB.Event.Value("numOfSessions",TechMgr.Stats.db.numOfSessions) );
			LogEvent("OGBackdoor_test",tmpValues);
		});

		TechMgr.Backdoor.AddButton("Log Event Once", () => {
			List<AnalyticsAutoDB.Event.Value> tmpValues2 = new List<AnalyticsAutoDB.Event.Value>();
			tmpValues2.Add( new AnalyticsAutoDB.Event.Value("accumAppTimeInSeconds",(int)TechMgr.Stats.db.appTimeInSeconds) );
			tmpValues2.Add( new AnalyticsAutoDB.Event.Value("numOfSessions",TechMgr.Stats.db.numOfSessions) );
			LogEventOnce("OGBackdoor_once",tmpValues2);
		});

		TechMgr.Backdoor.AddButton("Update Data", () => {
			UpdateFieldsBeforeUploading();
		});

		TechMgr.Backdoor.AddButton("I'm defnitely not Robot!", () => {
			ConfirmImNotRobot();
			Debug.Log("Cool, I'm sure you are not, so isn't me.");
		});

		TechMgr.Backdoor.AddButton("Post Data to GAE Buffer if OK", () => {
			PostDataToServerIfOk();
		});

		TechMgr.Backdoor.AddButton("Post Data to GAE Buffer", () => {
			// Skips every gate of PostDataToServerIfOk, but still sets isPostingData to match the
			// reset at the end of PostData.
			isPostingData = true;
			UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE production api v1 test", () => {
			// Each test button points gae_url at a fixed endpoint for the rest of the run and
			// gives the player a new random bucket and userGuid. It then refreshes fields and
			// posts without the gates, and the new userGuid also changes the posted key.
			gae_url = "https://metrics-production.example/1/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE production api v2 test", () => {
			gae_url = "https://metrics-production.example/v2/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE production api v3 test", () => {
			gae_url = "https://metrics-production.example/v3/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE dev api v1 test", () => {
			gae_url = "https://metrics-dev.example/1/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE dev api v2 test", () => {
			gae_url = "https://metrics-dev.example/v2/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE dev api v3 test", () => {
			gae_url = "https://metrics-dev.example/v3/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE local api v1 test", () => {
			gae_url = "http://localhost:8080/1/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE local api v2 test", () => {
			gae_url = "http://localhost:8080/v2/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

		TechMgr.Backdoor.AddButton("GAE local api v3 test", () => {
			gae_url = "http://localhost:8080/v3/api/buffer/put";
			TechMgr.Analytics.m_autoDb.bucketNumber = UnityEngine.Random.Range(0,10000);
			TechMgr.Stats.db.userGuid = System.Guid.NewGuid().ToString();
			TechMgr.Analytics.UpdateFieldsBeforeUploading();
			StartCoroutine("PostData");
		});

	}

}
