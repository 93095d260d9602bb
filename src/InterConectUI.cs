/// <summary>
/// The connecting overlay, shown while an online service answers.
/// </summary>
public class InterConectUI : SeniaUIBase
{
}
