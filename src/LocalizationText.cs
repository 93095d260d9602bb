using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text label that fills itself from localizationID and refreshes whenever the language changes.
/// </summary>
public class LocalizationText : Text
{
    public string localizationID;
    public bool formatText = true;

    protected override void Awake()
    {
        // Sets the text once at creation, since the refresh event only fires when the table loads
        // or the language changes.
        OnUpdateLocalizationText();
        EventManager.instance.RegisterEvent(EventManager.EventID.UpdateLocalizationText, OnUpdateLocalizationText);
        base.Awake();
    }

    protected override void OnDestroy()
    {
        // Unregisters so the event does not call back into a destroyed label.
        EventManager.instance.UnRegisterEvent(EventManager.EventID.UpdateLocalizationText, OnUpdateLocalizationText);
        base.OnDestroy();
    }

    private void OnUpdateLocalizationText(params object[] args)
    {
        if (!string.IsNullOrEmpty(this.localizationID))
            text = LocalizationManager.instance.GetString(localizationID, formatText);
        else
            Debug.LogError("找不到多國語系字串, localizationID需要設定id: " + gameObject);
    }
}
