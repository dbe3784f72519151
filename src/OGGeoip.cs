/*
 * Requests OGKey.OGGeoipUrl once, from a coroutine started in Init, and parses the JSON answer
 * into m_db; on an error it logs and leaves m_db unchanged, with no retry.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Looks up the player's country; m_db stays null until it is known.
/// </summary>
public class OGGeoip : BasePlugin
{
    [System.Serializable]
    public class GeoipDB
    {
        public Country country;
    }

    [System.Serializable]
    public class Country
    {
        public string iso_code;
    }

    public GeoipDB m_db;

    public override void Init()
    {
        StartCoroutine("FetchGeoip");
    }

    IEnumerator FetchGeoip()
    {
        using (WWW www = new WWW(OGKey.OGGeoipUrl))
        {
            // The engine resumes the coroutine here once the request has finished, successfully or
            // not.
            yield return www;

            if (www.error != null)
            {
                Debug.Log("[OGGeoip].FetchGeoip: error = " + www.error);
                yield break;
            }

            m_db = JsonUtility.FromJson<GeoipDB>(www.text);
        }
    }
}
