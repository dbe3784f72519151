/// <summary>
/// The game's settings. Every service URL points at this machine's stand-in (stubs/WebServices).
/// </summary>
public static class OGKey
{
    /// <summary>
    /// These are static fields, not constants, so they can be reassigned at run time, and
    /// OGKeyUtil.PrintOGKey lists each of them by reflection.
    /// </summary>
    public static string Sku = "com.example.techkit";
    public static string ProjectVersionCode = "1";
    public static string AppVersion = "1.0.0";
    public static string AndroidAppVersion = "1.0.0";
    public static string IOSAppVersion = "1.0.0";

    public static bool EnableAllTech = true;
    public static bool EnableOGAnalytics = true;
    public static bool EnableOGTuner = true;
    public static bool EnableOGCrashlytics = true;

    public static int GameFps = 60;

    /// <summary>
    /// OGAnalyticsUrl and OGSheetsUrl are a bare server address, but OGRemote and OGGeoip request
    /// the remote config and geoip URLs exactly as written.
    /// </summary>
    public static string OGAnalyticsUrl = "http://localhost:8080";
    public static string OGAnalyticsApiKey = "local-analytics-api-key";
    public static string OGRemoteConfigUrl = "http://localhost:8080/remote-config";
    public static string OGGeoipUrl = "http://localhost:8080/geoip";
    public static string OGSheetsUrl = "http://localhost:8080";
}
