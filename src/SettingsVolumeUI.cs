/// <summary>
/// The volume screen of the settings.
/// </summary>
public class SettingsVolumeUI : SeniaUIBase
{
}
