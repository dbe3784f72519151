/*
 * Gives the device ID as Unity's SystemInfo reports it.
 */
using UnityEngine;

public class OGNativeHelper
{
    public string GetUniqueDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
