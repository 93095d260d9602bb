/// <summary>
/// The cloud save screen of the settings, open to a logged-in player.
/// </summary>
public class SettingsSaveUI : SeniaUIBase
{
}
