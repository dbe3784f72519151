/*
 * Debug overlay that draws an FPS reading and memory figures using IMGUI, while OGStats enables
 * and disables it. It reads the canShowFps and canShowMemory flags on TechMgr.Stats every frame.
 * The memory figures come from Refresh, which OGStats calls once a second through InvokeRepeating.
 * On Android devices Refresh also parses /proc/meminfo through RamInfo.
 */
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System;
using UnityEngine.Profiling;

public class OGStatsOnGUI : MonoBehaviour
{

    private int m_FrameUpdate = 0;
    private float m_FPS = 0;
    private float m_UpdateShowDeltaTime = 0.1f;
    public static GUIStyle guiStyle = new GUIStyle();
    /// <summary>
    /// Static so OGStats.ShowFPS can reset the sample window from outside.
    /// </summary>
    public static float m_LastUpdateShowTime = 0f;
    public static float MonoMemUsage = 0f;
    public static float UnityMemUsage = 0f;

    void Start ()
    {
        // Font size scales with screen width: 1080 pixels wide gives 27.
        guiStyle.fontSize = Screen.width / 40;
    }

    void Update()
    {
        if (TechMgr.Stats.canShowFps)
        {
            m_FrameUpdate++;
            if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
            {
                // Frames counted divided by elapsed real time, measured at least every 0.1 s; for
                // example, 6 frames over 0.1 s gives 60.
                m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
                m_FrameUpdate = 0;
                m_LastUpdateShowTime = Time.realtimeSinceStartup;
            }
        }
    }

    void OnGUI()
    {
        if (TechMgr.Stats.canShowFps)
        { 
            GUILayout.Label("FPS: " + m_FPS.ToString("00.0") + "\n", guiStyle);
        }

        if (TechMgr.Stats.canShowMemory)
        {
            if (!OGPlatform.IsEditor && OGPlatform.IsAndroid)
            {
                // /proc/meminfo reports kB, and integer division by 1000 turns these into whole
                // MB.
                GUILayout.Label("全部記憶體：" + RamInfo.memtotal / 1000 + " MB", guiStyle);
                GUILayout.Label("已用記憶體：" + RamInfo.active / 1000 + " MB", guiStyle);
                GUILayout.Label("可用記憶體：" + (RamInfo.memtotal - RamInfo.active) / 1000 + " MB", guiStyle);
                // Casting to float first keeps the percentage from being truncated to 0 by integer
                // division.
                GUILayout.Label("記憶體使用率：" + ((float)RamInfo.active / RamInfo.memtotal * 100f).ToString("0.0") + " %", guiStyle);
            }
            
            GUILayout.Label("\nMemory Usage :", guiStyle);
            GUILayout.Label(" - Mono : " + string.Format("{0:0.00}", MonoMemUsage) + " MB", guiStyle);
            GUILayout.Label(" - Unity : " + string.Format("{0:0.00}", UnityMemUsage) + " MB", guiStyle);
        }
    }

    public void Refresh()
    {
        // Passing true lets a collection run before the managed heap is measured; both byte counts
        // are divided by 1048576 to give MB.
        MonoMemUsage = (GC.GetTotalMemory(true) / 1048576.0f);
        UnityMemUsage = (Profiler.usedHeapSizeLong / 1048576.0f);

        RamInfo.Update();
    }

    public class RamInfo
    {
        public readonly static string dataPath = "/proc/meminfo";

        public static int memtotal;
        public static int active;

        public static string[] GetMemInfoArray()
        {
            return File.ReadAllLines(dataPath);
        }

        /// <summary>
        /// Keeps only the lines whose first space-separated token is "MemTotal:" or "Active:",
        /// ignoring case. Lines such as "Active(anon):" do not match because their token differs.
        /// </summary>
        public static int Update()
        {
            foreach (string data in GetMemInfoArray())
            {
                string[] MemInfo = data.Split(' ');
                string Item = MemInfo[0].ToLower();

                if (Item == "memtotal:")
                {
                    memtotal = GetNumber(data);
                }
                else if (Item == "active:")
                {
                    active = GetNumber(data);
                }
            }
            return -1;
        }

        public static int GetNumber(string data)
        {
            Regex RgxNum = new Regex(@"\d+");
            // Takes the first run of digits on the line, which is the kB value after the label.
            return Int32.Parse(RgxNum.Match(data).Value); // 轉換文字到Int32        
        }
    }
}
