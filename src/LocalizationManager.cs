/*
 * Loads a localization table keyed by string id, picks one active language, and returns the text
 * for that language. Awake keeps a single instance alive across scenes and chooses the language:
 * an inspector value first, then the value saved in PlayerPrefs, then the device language. It then
 * starts a coroutine that waits for TableManager to load the "localization" table. When the table
 * arrives, IsInitialized is set and UpdateLocalizationText is sent so listeners fetch their text
 * again. SetLanguage saves the choice and sends the same event, and GetString hands back the id
 * itself whenever no text can be found.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key that stores the chosen language as its int enum value; SetLanguage writes it
    /// and GetSystemDefaultLanguage reads it at startup.
    /// </summary>
    private const string PLAYERPREFS_KEY_LANGUAGE = "LocalizationManager.language";
    private static LocalizationManager m_instance;

    /// <summary>
    /// Any value other than Default that is set here before Awake takes priority over both the
    /// saved language and the device language.
    /// </summary>
    public Language CurrentLanguage = Language.Default;

    public static LocalizationManager instance
    {
        get
        {
            // AddComponent runs Awake on the new object straight away, so the first access through
            // this getter also starts loading the table.
            if (m_instance == null)
            {
                GameObject gameObject = new GameObject("LocalizationManager");
                m_instance = gameObject.AddComponent<LocalizationManager>();
            }

            return m_instance;
        }
    }

    public bool IsInitialized;

    /// <summary>
    /// Static map from id to row, shared by every caller; it stays null until the table load
    /// finishes.
    /// </summary>
    private static Dictionary<string, LocalizationData> localizationTable;

    private void Awake()
    {
        // A later copy destroys itself, so m_instance and the table load belong to one object
        // only.
        if (m_instance != null && m_instance != this)
        {
            Debug.LogWarning("LocalizationManager has been instantiated.");
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        m_instance = this;
        gameObject.name = "LocalizationManager";

        // Runs before the table load starts, so the first UpdateLocalizationText after loading
        // already uses the chosen language.
        CurrentLanguage = GetSystemDefaultLanguage();

        MovementEffects.Timing.RunCoroutine(StartLoadTable());
    }

    private IEnumerator<float> StartLoadTable()
    {
        // Waits until TableManager's load coroutine has finished before the loaded table is read.
        yield return MovementEffects.Timing.WaitUntilDone(MovementEffects.Timing.RunCoroutine(TableManager.instance.StartLoadTable<LocalizationTable>("localization")));

        localizationTable = TableManager.instance.GetLoadedTable<LocalizationTable>("localization").dicTableData;
        // If the table came back null, IsInitialized stays false and GetString keeps returning
        // ids.
        if (localizationTable != null)
        {
            IsInitialized = true;
            EventManager.instance.SendEvent(EventManager.EventID.UpdateLocalizationText);
        }
    }

    public void SetLanguage(Language lang)
    {
        CurrentLanguage = lang;

        PlayerPrefs.SetInt(PLAYERPREFS_KEY_LANGUAGE, (int)CurrentLanguage);
        // Listeners re-fetch their text right away; if the table is not loaded yet they get their
        // ids back.
        EventManager.instance.SendEvent(EventManager.EventID.UpdateLocalizationText);
    }

    public string GetString(string id, bool formatted = false)
    {
        // Before loading finishes, the id itself is returned, so the UI shows the key instead of
        // an empty string.
        if (!IsInitialized)
        {
            Debug.LogWarning("LocalizationManager is not initialized");
            return id;
        }

        LocalizationData tableData = null;

        if (localizationTable.TryGetValue(id, out tableData))
        {
            // For example, Japanese reads the japanese column, while Default or any other enum
            // value falls back to the english column.
            switch (CurrentLanguage)
            {
                case Language.Chinese_TW:
                    return FormatString(tableData.chinese_tw, formatted);

                case Language.Chinese_CN:
                    return FormatString(tableData.chinese_cn, formatted);

                case Language.Japanese:
                    return FormatString(tableData.japanese, formatted);

                case Language.English:
                    return FormatString(tableData.english, formatted);

                case Language.Korean:
                    return FormatString(tableData.korean, formatted);

                default:
                    return FormatString(tableData.english, formatted);
            }
        }

        // An id that is missing from the table is also returned unchanged.
        return id;
    }

    private string FormatString(string str, bool formatted)
    {
        if (formatted)
        {
            // Table text stores line breaks as the two characters backslash and n; this turns them
            // into real newlines, so "A\nB" shows as two lines.
            return str.Replace(@"\n", "\n");
        }

        return str;
    }

    private Language GetSystemDefaultLanguage()
    {
        // A language set in the inspector wins, and PlayerPrefs is not read.
        if (CurrentLanguage != Language.Default)
        {
            Debug.Log("use specified language, currentLanguage=" + CurrentLanguage);
            return CurrentLanguage;
        }

        if (PlayerPrefs.HasKey(PLAYERPREFS_KEY_LANGUAGE))
        {
            // The stored int is cast back to Language as it is.
            CurrentLanguage = (Language)PlayerPrefs.GetInt(PLAYERPREFS_KEY_LANGUAGE);
            Debug.Log("use player setting language, currentLanguage=" + CurrentLanguage);
        }
        else
        {
            switch (Application.systemLanguage)
            {
                // Plain Chinese is treated like Traditional Chinese.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional:
                    CurrentLanguage = Language.Chinese_TW;
                    break;

                case SystemLanguage.ChineseSimplified:
                    CurrentLanguage = Language.Chinese_CN;
                    break;

                case SystemLanguage.Japanese:
                    CurrentLanguage = Language.Japanese;
                    break;

                case SystemLanguage.English:
                    CurrentLanguage = Language.English;
                    break;

                case SystemLanguage.Korean:
                    CurrentLanguage = Language.Korean;
                    break;

                // Any other system language uses English.
                default:
                    CurrentLanguage = Language.English;
                    break;
            }

            Debug.Log("use system language, currentLanguage=" + CurrentLanguage);
        }

        return CurrentLanguage;
    }
}
