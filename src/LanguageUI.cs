/// <summary>
/// The language screen: each button sets its language.
/// </summary>
public class LanguageUI : SeniaUIBase
{
    public void OnClickLanguage(Language language)
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        LocalizationManager.instance.SetLanguage(language);
    }
}
