using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's save: one JSON text kept in PlayerPrefs, the same text the cloud save holds; it is
/// loaded at first use.
/// </summary>
public class SeniaPlayerData
{
    private const string PLAYERPREFS_KEY_SAVE = "SeniaPlayerData";
    private static SeniaPlayerData m_instance;

    public static SeniaPlayerData instance
    {
        get
        {
            if (m_instance == null)
            {
                string saveText = PlayerPrefs.GetString(PLAYERPREFS_KEY_SAVE);
                m_instance = string.IsNullOrEmpty(saveText) ? new SeniaPlayerData() : JsonConvert.DeserializeObject<SeniaPlayerData>(saveText);
            }

            return m_instance;
        }
    }

    public string PlayerID = Guid.NewGuid().ToString("N");
    public bool IsCheater;
    public long Violet;
    public int BP = 50;
    public int BP_MAX = 50;
    // Unix seconds.
    public long BpRecoverTime;
    // DateTime ticks, UTC.
    public long LastAdsRewardTime;
    public long LastLoadTime;
    public bool CanSkipAd;
    public bool IsRewardFBLogin;
    public bool IsRewardFBLike;
    public bool CompensationReward_20181122;
    public bool MoonMoon;
    public int CurrentPartnerID;
    public int SelectRealmIdx = -1;
    public int SelectGodRealmIdx = -1;
    public CharacterData CharacterData = new CharacterData();
    // Shop ids of purchases still to be granted.
    public List<string> ListRestoration = new List<string>();
    public List<string> ListItem = new List<string>();
    public List<string> ListPartner = new List<string>();
    public List<string> ListWeapon = new List<string>();

    public static long GetUnixTimeNow
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    public DateTime GetLastLoadTime()
    {
        return new DateTime(LastLoadTime, DateTimeKind.Utc);
    }

    public CharacterData GetCurrentCharacterData()
    {
        return CharacterData;
    }

    /// <summary>
    /// Returns the saved text.
    /// </summary>
    public static string SaveToPlayerPrefs(bool isShowLog)
    {
        string saveText = JsonConvert.SerializeObject(instance);
        PlayerPrefs.SetString(PLAYERPREFS_KEY_SAVE, saveText);
        if (isShowLog)
        {
            Debug.Log("SaveToPlayerPrefs: " + saveText);
        }
        return saveText;
    }

    /// <summary>
    /// Deletes every saved setting and the save; the next use starts a fresh save.
    /// </summary>
    public static void ResetPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        m_instance = null;
    }

    /// <summary>
    /// Replaces the local save with saveText and quits; the next start loads it.
    /// </summary>
    public static void SaveDataAndQuit(string saveText)
    {
        PlayerPrefs.SetString(PLAYERPREFS_KEY_SAVE, saveText);
        m_instance = null;
        Application.Quit();
    }
}
