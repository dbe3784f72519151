using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The debug panel: a hidden panel that the plugins fill with titles, buttons and input fields, in the
/// order of the calls, below a status line.
/// </summary>
public class OGBackdoor : BasePlugin
{
    GameObject panel;
    Text status;

    public override void Init()
    {
        panel = new GameObject("BackdoorPanel");
        panel.transform.SetParent(transform);
        panel.SetActive(false);
        status = AddText("Status", string.Empty);
    }

    public void Open()
    {
        panel.SetActive(true);
        TechMgr.Stats.db.hasOpenedBackdoor = true;
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
    }

    public void SetStatus(string text)
    {
        status.text = text;
        Debug.Log(text);
    }

    public void AddTitle(string text)
    {
        AddText("Title", text);
    }

    public void AddSpacing()
    {
        AddText("Spacing", string.Empty);
    }

    public void AddButton(string label, UnityAction action)
    {
        AddButtonAndGetText(label, action);
    }

    public Text AddButtonAndGetText(string label, UnityAction action)
    {
        var text = AddText("Button", label);
        text.gameObject.AddComponent<Button>().onClick.AddListener(action);
        return text;
    }

    /// <summary>
    /// The field shows the placeholder until it has a text.
    /// </summary>
    public void AddInputField(string placeholder, string text, UnityAction<string> onEndEdit)
    {
        var inputField = AddText("InputField", placeholder).gameObject.AddComponent<InputField>();
        inputField.textComponent = inputField.GetComponent<Text>();
        if (!string.IsNullOrEmpty(text))
        {
            inputField.text = text;
        }
        inputField.onEndEdit.AddListener(onEndEdit);
    }

    Text AddText(string name, string text)
    {
        var go = new GameObject(name);
        go.transform.SetParent(panel.transform);
        var uiText = go.AddComponent<Text>();
        uiText.text = text;
        return uiText;
    }
}
