using UnityEngine.UI;

/// <summary>
/// The popup that shows a partner whose skill has been unlocked.
/// </summary>
public class SkillUnlockUI : SeniaUIBase
{
    public Text textName;

    public void Setup(PartnerData data, bool isUnlock)
    {
        textName.text = LocalizationManager.instance.GetString(data.name);
    }
}
