using UnityEngine;

/// <summary>
/// Keeps which tutorials are done, in PlayerPrefs.
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager>
{
    private const string PLAYERPREFS_KEY_TUTORIAL = "TutorialManager.";

    public enum TUTORIAL_STATE
    {
        FREE_MOON_MOON,
        FREE_MOON_MOON2
    }

    public void SaveTutorial(TUTORIAL_STATE state)
    {
        PlayerPrefs.SetInt(PLAYERPREFS_KEY_TUTORIAL + state, 1);
    }
}
