using System.Collections;
using UnityEngine;

[System.Serializable]
public class RemoteConfig
{
    public bool OGAnalyticsEnable = true;
    /// <summary>
    /// A list of versions such as "{1.0.1}{1.0.2}".
    /// </summary>
    public string OGAnalyticsAndroidDisabledVersion = string.Empty;
    public bool OGAnalyticsEnableSampling = false;
    /// <summary>
    /// In percent.
    /// </summary>
    public float OGAnalyticsSamplingProbability = 100f;
    public int OGAnalyticsUploadIntervalInSeconds = 300;
}

/// <summary>
/// Fetches the remote config; until it arrives, and after a failed fetch, Config keeps what it had.
/// </summary>
public class OGRemote : BasePlugin
{
    public RemoteConfig Config = new RemoteConfig();

    public OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate;

    public override void Init()
    {
        StartCoroutine("FetchConfig");
    }

    IEnumerator FetchConfig()
    {
        using (WWW www = new WWW(OGKey.OGRemoteConfigUrl))
        {
            yield return www;

            if (www.error != null)
            {
                Debug.Log("[OGRemote].FetchConfig: error = " + www.error);
                yield break;
            }

            var fetched = JsonUtility.FromJson<RemoteConfig>(www.text);
            bool isNewVersion = JsonUtility.ToJson(fetched) != JsonUtility.ToJson(Config);
            Config = fetched;

            if (onRemoteConfigRefreshedDelegate != null)
            {
                onRemoteConfigRefreshedDelegate(isNewVersion);
            }
        }
    }
}
