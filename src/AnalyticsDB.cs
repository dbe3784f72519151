using System;

/// <summary>
/// The game's own upload fields, merged before the auto-collected ones. The game has none yet.
/// </summary>
[Serializable]
public class AnalyticsDB
{
    public void __UpdateCustomFieldsBeforeUploading()
    {
    }
}
