using UnityEngine;

/// <summary>
/// The start: creates the helpers and the plugins, each on a child GameObject of its own, then
/// initialises them and registers their backdoor entries in the same order.
/// </summary>
public class TechMgr : MonoBehaviour
{
    public static OGDatastore Datastore { get; private set; }
    public static OGNativeHelper NativeHelper { get; private set; }
    public static OGRemote Remote { get; private set; }
    public static OGGeoip Geoip { get; private set; }
    public static OGStats Stats { get; private set; }
    public static OGAnalytics Analytics { get; private set; }
    public static OGTuner Tuner { get; private set; }
    public static OGBackdoor Backdoor { get; private set; }

    BasePlugin[] plugins;

    void Awake()
    {
        Datastore = new OGDatastore();
        NativeHelper = new OGNativeHelper();

        // Stats must be ready before Analytics loads its events, and Analytics before Tuner.
        plugins = new BasePlugin[]
        {
            Remote = AddPlugin<OGRemote>(),
            Geoip = AddPlugin<OGGeoip>(),
            Stats = AddPlugin<OGStats>(),
            Analytics = AddPlugin<OGAnalytics>(),
            Tuner = AddPlugin<OGTuner>(),
            AddPlugin<OGCrashlytics>(),
            Backdoor = AddPlugin<OGBackdoor>(),
        };

        foreach (var plugin in plugins) plugin.Init();
        foreach (var plugin in plugins) plugin._RegisterBackdoor();
    }

    T AddPlugin<T>() where T : BasePlugin
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(transform);
        return go.AddComponent<T>();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        foreach (var plugin in plugins) plugin._OnApplicationPause(pauseStatus);
    }
}
