using UnityEngine;

public delegate void OnEverySecondDelegate(int appTimeInSeconds);
public delegate void OnEveryMinuteDelegate(int appTimeInMinutes);
public delegate void OGTunerDelegate();
public delegate void OnRemoteConfigRefreshedDelegate(bool isNewVersion);

public interface IOGStats { }
public interface IOGAnalytics { }
public interface IOGTuner { }
public interface IOGCrashlytics { }

/// <summary>
/// A tech plugin: TechMgr calls Init, then _RegisterBackdoor, and forwards the app's pause and resume.
/// </summary>
public abstract class BasePlugin : MonoBehaviour
{
    public bool LogEnabled;

    public abstract void Init();

    public virtual void _OnApplicationPause(bool pauseStatus) { }

    public virtual void _RegisterBackdoor() { }
}
