/*
 * Holds the tuning data for A/B sets: a TunerDB loaded from the TunerDB resource and, on request,
 * from a spreadsheet web endpoint. It tracks the selected ABSet, which the static globalParam and
 * stageParam read and write through TechMgr.Tuner. When OG analytics is enabled, the selected set
 * order and difficulty are mirrored into TechMgr.Analytics.m_autoDb so the choice is restored next
 * launch. Init must run before SelectSet, SwitchSet or GetSheetValue, because they index
 * TunerDB.ABSet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using System.Xml.Serialization;
using System.Collections.Generic;

public class OGTuner : BasePlugin, IOGTuner
{
    /// <summary>
    /// Local copy of the selected index; with analytics enabled it is resynced from m_autoDb before
    /// use.
    /// </summary>
    private int tunerSelectedSetOrder; 
    
    
    #region spreadsheetを使うときに使用
    [System.Serializable]
    public class Spreadsheet
    {
        public string range;
        public string majorDimension;
        public string values;
    }
    public Spreadsheet spreadsheet;
    #endregion



    public string spreadsheetId { get; set; }
    //API_KEY
    string range = "B6";
    string apiKey = "YOUR_GOOGLE_API_KEY";
    string url = string.Empty;
    string jsonStr = string.Empty;

    public TunerDB TunerDB { get; set; }
    public ABSet selectedABSet { get; set; }

    Text nowSetText;

    public static GlobalParameters globalParam
    {
        // Only valid after a set has been selected, because both accessors go through
        // selectedABSet.
        get { return TechMgr.Tuner.selectedABSet.GlobalParameters;}
        set { TechMgr.Tuner.selectedABSet.GlobalParameters = value; }
    }
    public static List<StageParameters> stageParam
    {
        get { return TechMgr.Tuner.selectedABSet.StageParameters; }
        set { TechMgr.Tuner.selectedABSet.StageParameters = value; }
    }

    #region tuner_delegate
    public OGTunerDelegate OnTunerLoadedDelegate { get; set; }
    public OGTunerDelegate OnSetSwitchDelegate { get; set; }

    #endregion

    // Use this for initialization
    public override void Init ()
	{
        //static class からstatic defineにしたためロードはこちらで行う
        var json = Resources.Load("TunerDB") as TextAsset;
        TechMgr.Tuner.TunerDB = JsonUtility.FromJson<TunerDB>(json.ToString());
        //OGkyが有効であるなら、前回のゲームプレイ時にセットされたutunerSetOderを呼び出して取得する
        if (OGKey.EnableOGAnalytics) { tunerSelectedSetOrder = TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder; }
        // With analytics off the field still holds 0, so the first set is chosen; a stored
        // negative value picks a random set.
        SelectSet(tunerSelectedSetOrder);

        spreadsheetId = "YOUR_SPREADSHEET_ID";
	}

    /// <summary>
    /// GoogleSheetから値を取得する
    /// </summary>
    public void GetSheetValue()
    {
        // Builds the values request from the spreadsheet id, the cell range and the key;
        // spreadsheetId is only set at the end of Init.
        url = string.Format(OGKey.OGSheetsUrl + "/v4/spreadsheets/{0}/values/{1}?key={2}", spreadsheetId, range, apiKey);
        StartCoroutine("GetTunerJsonFromSpreadsheet");

    }

    IEnumerator GetTunerJsonFromSpreadsheet()
    {

        using (WWW www = new WWW(url))
        {
            yield return www;

            // Removing the newlines, spaces and double brackets collapses the one-cell values
            // array so JsonUtility can map it onto the string field Spreadsheet.values. That
            // string is then parsed as a TunerDB.
            jsonStr = www.text.Replace("\n", string.Empty)
                              .Replace(" ", string.Empty)
                              .Replace("[[", string.Empty)
                              .Replace("]]", string.Empty);

            spreadsheet = JsonUtility.FromJson<Spreadsheet>(jsonStr);

            TechMgr.Tuner.TunerDB = JsonUtility.FromJson<TunerDB>(spreadsheet.values);

            if (OGKey.EnableOGAnalytics)
            {
                // The loaded data replaces the whole TunerDB, so the selection is made again: the
                // stored order with analytics, otherwise the first set.
                TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet[TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder];
                TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
            }
            else
            {
                TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet[0];
                tunerSelectedSetOrder = 0;
            }

            if (TechMgr.Tuner.OnTunerLoadedDelegate != null)
            {
                TechMgr.Tuner.OnTunerLoadedDelegate();
            }
        }
    }

    #region BackDoor

    public override void _RegisterBackdoor()
    {
        if (OGKey.EnableOGTuner)
        {
            TechMgr.Backdoor.AddTitle("[ OGTuner ]");
            // The returned Text is kept so the Next and Prev buttons can rewrite the label after
            // each switch.
            nowSetText = TechMgr.Backdoor.AddButtonAndGetText("Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel,
                delegate { });
            TechMgr.Backdoor.AddButton("Get Sheet Value", GetSheetValue);
            TechMgr.Backdoor.AddButton("Next Set", delegate 
            {
                SwitchSet(true);
                nowSetText.text = "Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel;
            });
            TechMgr.Backdoor.AddButton("Prev Set", delegate
            {
                SwitchSet(false);
                nowSetText.text = "Now Set: " + TechMgr.Tuner.selectedABSet.name + ", Lv: " + TechMgr.Tuner.selectedABSet.difficultyLevel;
            });
        }
    }

    #endregion

    public void SelectSet(int setOrder)
    {
        // Indices from 0 to Count - 1 select directly; a negative index picks a random set, since
        // the int Random.Range upper bound is exclusive (with 3 sets, 0 to 2). An index of Count
        // or more only logs.
        if (setOrder < TechMgr.Tuner.TunerDB.ABSet.Count)
        {
            if (setOrder < 0)
            {
                setOrder = UnityEngine.Random.Range(0, TechMgr.Tuner.TunerDB.ABSet.Count);
            }

            TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet[setOrder];

            if (OGKey.EnableOGAnalytics)
            {
                TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder = setOrder;
                TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
            }
            tunerSelectedSetOrder = setOrder;
        }
        else
        {
            Debug.Log("SelectSet : Out of range.");
        }

    }

    public void SwitchSet(bool isNext)
    {
        //OGkeyが有効
        if (OGKey.EnableOGAnalytics) { tunerSelectedSetOrder = TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder; }

        if (isNext)
        {
            // Wraps in both directions: with 3 sets, next from 2 goes to 0 and prev from 0 goes to
            // 2.
            if (tunerSelectedSetOrder < TechMgr.Tuner.TunerDB.ABSet.Count - 1)
            {
                tunerSelectedSetOrder++;
            }
            else
            {
                tunerSelectedSetOrder = 0;
            }
        }
        else
        {
            if (tunerSelectedSetOrder > 0)
            {
                tunerSelectedSetOrder--;
            }
            else
            {
                tunerSelectedSetOrder = TechMgr.Tuner.TunerDB.ABSet.Count - 1;
            }
        }

        TechMgr.Tuner.selectedABSet = TechMgr.Tuner.TunerDB.ABSet[tunerSelectedSetOrder];
        if (OGKey.EnableOGAnalytics)
        {
            TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel = TechMgr.Tuner.selectedABSet.difficultyLevel;
            TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder = tunerSelectedSetOrder;
        }

        // update UI
        if (OnSetSwitchDelegate != null)
        {
            // Raised after the new set and its analytics values are stored, so listeners see the
            // final selection.
            OnSetSwitchDelegate();
        }
    }
}
