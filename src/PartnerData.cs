/// <summary>
/// One row of the "partner" table.
/// </summary>
public class PartnerData
{
    // A localization id.
    public string name;
    public PartnerSkillType skill1type;
    public PartnerSkillType skill2type;
}
