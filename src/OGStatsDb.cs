/*
 * Plain data model for the statistics that OGStats updates and the datastore saves. It holds
 * counters, sampling flags and the last-fired timer markers. The rounded properties bucket raw
 * counts through OGTechUtil.RoundUpToNearestNumber with fixed ladders of values.
 */
using UnityEngine;
using System;

public class OGStatsDb
{
    public float appTimeInSeconds;
    public bool hasOpenedBackdoor;
    public int currSessionTimeInSeconds;
    public int numOfSessions;
    public int numOfDaysInstalled;
    public int numOfDaysActive;
    public bool isUserAlreadyBeSampled;
    public bool isUserInSampleRange;
    public int RateUsShowCount;
    public int RateUsLastShowTimeInSecond;
    public string appVersionsOpened = string.Empty;
    public string userGuid = string.Empty;
    /// <summary>
    /// Set at construction, so a brand-new model counts installation and last activity from the
    /// moment it is created.
    /// </summary>
    public DateTime dateTimeFirstActive = DateTime.UtcNow;
    public DateTime dateTimeLastActive = DateTime.UtcNow;
    /// <summary>
    /// Both markers start at -1 so the timer's first check, at second 0 and minute 0, still fires
    /// the callbacks.
    /// </summary>
    public long lastCallbackMinute = -1L;
    public long lastCallbackSecond = -1L;

    public int numOfDaysInstalledRounded
    {
        get { return OGTechUtil.RoundUpToNearestNumber(numOfDaysInstalled, new int[] { 0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180 }); }
    }

    public int numOfDaysActiveRounded
    {
        get { return OGTechUtil.RoundUpToNearestNumber(numOfDaysActive, new int[] { 0, 1, 3, 5, 10, 15, 20, 25, 30, 60, 90, 180 }); }
    }

    public int accumAppTimeInMinutes
    {
        // Floored minutes: 119.9 s gives 1.
        get { return Mathf.FloorToInt(appTimeInSeconds / 60f); }
    }

    public int accumAppTimeInMinutesRounded
    {
        get { return OGTechUtil.RoundUpToNearestNumber(accumAppTimeInMinutes, new int[] { 0, 1, 3, 5, 10, 20, 30, 60, 120, 300, 600, 1800 }); }
    }
}
