/// <summary>
/// Kinds of partner skill; PartnerAuto fights on its own.
/// </summary>
public enum PartnerSkillType
{
    None,
    PartnerAuto
}
