/*
 * Tests the A/B tuner: the set drawn and stored at first start, SelectSet and the Prev/Next
 * buttons wrapping over the three sets, and a sheet cell replacing the sets. The sheet test serves
 * a Sheets-style values reply from FakeServices, with the sets' JSON sent as a quoted string cell.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TunerTests
{
    [Fact]
    public void Tuner_ChoosesASetAtStart_SelectsAndWrapsSets()
    {
        Game.Start();
        var tuner = TechMgr.Tuner;
        var db = TechMgr.Analytics.m_autoDb;
        var sets = tuner.TunerDB.ABSet;

        // No set is stored on a first launch (order -1), so one is drawn and stored.
        Assert.Equal(3, sets.Count);
        Assert.Same(sets[db.tunerSelectedSetOrder], tuner.selectedABSet);

        tuner.SelectSet(0);
        // Order 3 is outside the three sets, so the selection must stay on set 0.
        tuner.SelectSet(3);
        Assert.Same(sets[0], tuner.selectedABSet);

        // Prev from set 0 must wrap to set 2 and store its order and difficulty.
        Game.Click("Prev Set");
        Assert.Same(sets[2], tuner.selectedABSet);
        Assert.Equal(2, db.tunerSelectedSetOrder);
        Assert.Equal(sets[2].difficultyLevel, db.tunerSelectedDifficultyLevel);

        Game.Click("Next Set");
        Assert.Same(sets[0], tuner.selectedABSet);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Text)), t => ((Text)t).text == "Now Set: SetA, Lv: Easy");
    }

    [Fact]
    public void GetSheetValue_ReplacesTheSetsWithTheSheets()
    {
        // JsonConvert.ToString quotes and escapes the JSON so that it arrives as a string cell.
        string cell = JsonConvert.ToString("{\"ABSet\":[{\"name\":\"SheetSet\",\"difficultyLevel\":\"Expert\"}]}");
        using var services = new FakeServices(path => path.StartsWith("/v4/spreadsheets/YOUR_SPREADSHEET_ID/values/B6?key=")
            ? "{\n  \"range\": \"B6\",\n  \"majorDimension\": \"ROWS\",\n  \"values\": [\n    [\n      " + cell + "\n    ]\n  ]\n}" : null);
        Game.Start(services: services.Url);
        bool loaded = false;
        TechMgr.Tuner.OnTunerLoadedDelegate = () => loaded = true;
        TechMgr.Tuner.SelectSet(0);

        Game.Click("Get Sheet Value");

        Game.FramesUntil(() => loaded);
        Assert.Equal("SheetSet", TechMgr.Tuner.selectedABSet.name);
        Assert.Equal("Expert", TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel);
    }
}
