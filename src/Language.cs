/// <summary>
/// UI languages; saved in PlayerPrefs as an int, so the order must not change.
/// </summary>
public enum Language
{
    Default,
    Chinese_TW,
    Chinese_CN,
    Japanese,
    English,
    Korean
}
