// Stand-in for the Unity engine's runtime services (Debug, Mathf, Random, Time, Application, Screen,
// SystemInfo, Profiler) and value types, read off this machine and process.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Thai, Unknown }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// NextDouble stays below one, so max is never returned here, whereas Unity's float Range
        /// can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always false here; Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor => false;

        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "PersistentData").FullName;

        public static RuntimePlatform platform =>
            Enum.Parse<RuntimePlatform>(Environment.GetEnvironmentVariable("UNITY_PLATFORM") ?? "LinuxPlayer");

        /// <summary>From the current culture's English name, such as "English (United States)".</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(CultureInfo.CurrentCulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
    }

    public static class Screen
    {
        /// <summary>The console player has no screen; a phone's 1080 pixels stand in.</summary>
        public static int width => 1080;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "n/a";
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Vector3 { public float x, y, z; }

    public class Sprite : Object { }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long usedHeapSizeLong => Process.GetCurrentProcess().WorkingSet64;
    }
}
