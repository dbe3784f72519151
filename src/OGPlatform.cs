/*
 * Static shortcuts that read the platform, editor flag and system language from Unity's
 * Application each time they are accessed.
 */
using UnityEngine;

public static class OGPlatform
{
    public static bool IsAndroid { get { return Application.platform == RuntimePlatform.Android; } }
    public static bool IsIOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
    public static bool IsEditor { get { return Application.isEditor; } }
    public static string LanguageName { get { return Application.systemLanguage.ToString(); } }
}
