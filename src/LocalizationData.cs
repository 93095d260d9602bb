/// <summary>
/// One row of the "localization" table: the text of one id in each language.
/// </summary>
public class LocalizationData
{
    public string chinese_tw;
    public string chinese_cn;
    public string japanese;
    public string english;
    public string korean;
}
