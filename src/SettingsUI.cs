/*
 * Drives a settings panel whose rows restore preferences, grant one-time violet rewards, run the
 * ad-reward cooldown and chain Google sign-in through Firebase into a cloud-save restore. Start
 * restores the three toggle sliders from PlayerPrefs, refreshes the reward labels and launches two
 * MEC coroutines: one refreshes the ad cooldown every second, and one activates list rows one per
 * frame and then sizes the content. Most click handlers open another panel through UIManager and
 * configure it in a callback once it is loaded. The sign-in path runs OnClickItem_1,
 * OnLoginResult, OnLoadResult and OnSaveLastLoadTimeResult in that order, sharing interConectUI as
 * the waiting panel that each step closes and clears. Every ad, login and like reward passes
 * through OnRewardFinish, which adds violet, saves and shows the reward popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Facebook.Unity;

public class SettingsUI : SeniaUIBase
{
    /// <summary>
    /// The three toggle keys hold 1 for on and 0 for off, and Start reads them with a default of 1,
    /// so a fresh install starts with every toggle on; the volume keys are not read in this class.
    /// </summary>
    public const string KEY_SETTINGS_VOLUME_BGM = "senia_settings_volume_bgm";
    public const string KEY_SETTINGS_VOLUME_SOUND = "senia_settings_volume_sound";
    public const string KEY_SETTINGS_MOONMOON = "senia_settings_moonmoon";
    public const string KEY_SETTINGS_NOTIFICATION = "senia_settings_notification";
    public const string KEY_SETTINGS_GESTURE = "senia_settings_gesture";

    /// <summary>
    /// Localization keys resolved through LocalizationManager.GetString, not text shown directly.
    /// </summary>
    private const string SETTINGSUI_DELETE_DATA = "SETTINGSUI_DELETE_DATA";
    private const string SETTINGSUI_DELETE_DATA_CONFIRM = "SETTINGSUI_DELETE_DATA_CONFIRM";
    private const string SETTINGSUI_ADS_WATCH = "SETTINGSUI_ADS_WATCH";
    private const string SETTINGSUI_ADS_COOLDOWN = "SETTINGSUI_ADS_COOLDOWN";

    /// <summary>
    /// Acts as an input blocker for EnableBlocker: as last sibling it draws over the other children
    /// and catches taps.
    /// </summary>
    public Button imageBg;
    public RectTransform content;

    /// <summary>
    /// Reward popup; handlers set textGetRewardViolet to the granted amount and then show it.
    /// </summary>
    public GameObject uiGetReward;
    public Text textGetRewardViolet;
    public SettingsToggleSlider toggleSliderMoonMoon;
    public SettingsToggleSlider toggleSliderNotification;
    public SettingsToggleSlider toggleSliderGesture;
    public Image itemAds;
    public GameObject goWatchAds;
    public GameObject goCooldown;
    public Text textCooldown;
    public LocalizationText textFbLogin;
    public GameObject textFbNotLogin;
    public GameObject textLike;
    public GameObject textNotLike;
    public GameObject textCheater;
    public Text textVersion;
    public GameObject imageTip;
    /// <summary>
    /// Waiting panel for the async operation in progress; every path that closes it also sets this
    /// to null, so a later null check never closes the same instance twice.
    /// </summary>
    private InterConectUI interConectUI;
    /// <summary>
    /// Format string for the cooldown label, filled with hours, minutes and seconds; Start loads it
    /// before launching StartSetCooldown, which formats it on every tick.
    /// </summary>
    private string tmpAdsCooldown;
    /// <summary>
    /// Kept so OnDestroy can stop both coroutines, since StartSetCooldown never ends on its own.
    /// </summary>
    private CoroutineHandle coroutineHandleSetup;
    private CoroutineHandle coroutineHandleSetCooldown;
    public Text textCompensationGet;
    public Text textCompensationNotGet;
    private const string SOUNDFX_BTN_SOUND_GET_REWARD = "lvup_general";

    /// <summary>
    /// Order matters here: the cooldown format is loaded before the cooldown coroutine starts, and
    /// the reward labels are set before the list rows become active.
    /// </summary>
    private void Start()
    {
        Debug.Log("!$! SettingsUI Start ============================================");
        // Each slider receives the stored 0 or 1, or 1 when the key has never been written.
        toggleSliderMoonMoon.Setup(PlayerPrefs.GetInt(KEY_SETTINGS_MOONMOON, 1));
        toggleSliderNotification.Setup(PlayerPrefs.GetInt(KEY_SETTINGS_NOTIFICATION, 1));
        toggleSliderGesture.Setup(PlayerPrefs.GetInt(KEY_SETTINGS_GESTURE, 1));
        tmpAdsCooldown = LocalizationManager.instance.GetString(SETTINGSUI_ADS_COOLDOWN);
        SetupRewardFBLogin();
        SetupRewardFBLike();
        if (SeniaPlayerData.instance.IsCheater)
        {
            textCheater.SetActive(true);
        }
        // Both branches set the version label to an empty string, so it stays blank whether or not
        // a player ID exists.
        if (string.IsNullOrEmpty(SeniaPlayerData.instance.PlayerID))
        {
            textVersion.text = "";
        }
        else
        {
            textVersion.text = "";
        }
        coroutineHandleSetCooldown = Timing.RunCoroutine(StartSetCooldown());
        coroutineHandleSetup = Timing.RunCoroutine(StartSetup());
        // Shows the red tip dot on the ad row when TipManager reports the ad reward as available.
        imageTip.SetActive(TipManager.instance.CheckAdsRewardTime());
        // Picks one of three label states: reward already claimed; not claimed with a level below
        // 20, which shows the level message; or not claimed at level 20 or above, which shows the
        // second message.
        if (SeniaPlayerData.instance.CompensationReward_20181122)
        {
            textCompensationGet.gameObject.SetActive(true);
            textCompensationNotGet.gameObject.SetActive(false);
        }
        else if (SeniaPlayerData.instance.GetCurrentCharacterData().Level < 20)
        {
            textCompensationGet.gameObject.SetActive(false);
            textCompensationNotGet.gameObject.SetActive(true);
            textCompensationNotGet.text = LocalizationManager.instance.GetString("UI_HAPPY_NEW_YEAR_LV_MSG");
        }
        else
        {
            textCompensationGet.gameObject.SetActive(false);
            textCompensationNotGet.gameObject.SetActive(true);
            textCompensationNotGet.text = LocalizationManager.instance.GetString("UI_HAPPY_NEW_YEAR_LV_MSG2");
        }

        // Logs the name of every transform in this hierarchy, the root included.
        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            Debug.Log("!$! 14323124132 ====="+child.name);
        }
        // Both helpers only write to the log: first the full parent-child tree, then every Text
        // with its parent and contents.
        OnShowChild(transform);
        OnShowText(transform);


        // Scale zero keeps these rows active but draws them at no size, and StartSetup's SetActive
        // does not reset scale, so they stay invisible; each path must exist, because
        // Transform.Find returns null for a missing path and the assignment would then throw.
        transform.Find("Scroll View/Viewport/Content/item_1").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_4").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_5").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_6").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_title_1").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_7").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_ads").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_title_0").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_2").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_compensation_reward").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_recoverBp").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_8").localScale = Vector3.zero;
        transform.Find("Scroll View/Viewport/Content/item_email").localScale = Vector3.zero;
        Debug.Log("!$! end SettingsUI Start ============================================");
    }

   
    /// <summary>
    /// Stops both coroutines after the base cleanup; otherwise the endless cooldown loop would keep
    /// writing to destroyed UI objects.
    /// </summary>
    protected override void OnDestroy()
    {
        Debug.Log("!$! SettingsUI OnDestroy ----122321--------");
        base.OnDestroy();
        Timing.KillCoroutines(coroutineHandleSetup);
        Timing.KillCoroutines(coroutineHandleSetCooldown);
    }

    /// <summary>
    /// Counts down six hours from LastAdsRewardTime, a UTC tick count; for example, a reward taken
    /// 4h30m ago leaves 1:30:00, which is shown as 1, 30 and 0, and once six hours have passed
    /// Ticks is at most zero and the watch button returns.
    /// </summary>
    private IEnumerator<float> StartSetCooldown()
    {
        Debug.Log("!$! SettingsUI StartSetCooldown ===========312312");
        while (true)
        {
            var timer = new TimeSpan(6, 0, 0) - new TimeSpan(DateTime.UtcNow.Ticks - SeniaPlayerData.instance.LastAdsRewardTime);
            if (timer.Ticks > 0)
            {
                goWatchAds.SetActive(false);
                goCooldown.SetActive(true);
                // Turning off raycastTarget stops the ad row from receiving taps while the
                // cooldown runs.
                itemAds.raycastTarget = false;
                textCooldown.text = string.Format(tmpAdsCooldown, timer.Hours, timer.Minutes, timer.Seconds);
            }
            else
            {
                goWatchAds.SetActive(true);
                goCooldown.SetActive(false);
                itemAds.raycastTarget = true;
            }
            // The state is recalculated every second, so the button reappears within a second of
            // the cooldown ending.
            yield return Timing.WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Activates the list's children one per frame and sets the content height only after the loop
    /// ends; shownCount starts at 1, so the height has one spare 97-unit row: with 10 children and
    /// the forum row skipped, 9 activate, shownCount becomes 10 and the height is 970.
    /// </summary>
    private IEnumerator<float> StartSetup()
    {
        int shownCount = 1;
        for (int i = 0, cnt = content.childCount; i < cnt; i++)
        {
            // Children that fail the checks below are left as they are, not deactivated; the child
            // count is read once before the loop starts.
            var obj = content.GetChild(i).gameObject;
            // 繁體中文才顯示巴哈連結
            if (LocalizationManager.instance.CurrentLanguage == Language.Chinese_TW || obj.name != "item_web_gamer")
            {
                // debug相關按鈕
                if (!obj.name.Contains("debug"))
                {
                    obj.SetActive(true);
                    shownCount++;
                }
            }
            yield return Timing.WaitForOneFrame;
        }
        content.sizeDelta = new Vector2(570, 97 * shownCount);
    }

    /// <summary>
    /// Opens the volume panel with a fade and no extra setup callback.
    /// </summary>
    public void OnClickItem_0()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        UIManager.instance.OpenUI<SettingsVolumeUI>("UI/ui_settings_volume", null, UIManager.TransferEffect.FADE, false);
    }

    /// <summary>
    /// When signed in, a confirmation panel offers logout, and its confirm also refreshes the login
    /// labels. When signed out, the login panel's callback opens a waiting panel, stores it and
    /// starts Google sign-in via Firebase with OnLoginResult as the callback.
    /// </summary>
    public void OnClickItem_1()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        if (SeniaLoginManager.instance.IsLogined)
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(LocalizationManager.instance.GetString("SETTINGSUI_FB_LOGOUT"), null, () =>
                {
                    SeniaLoginManager.instance.Logout();
                    SetupRewardFBLogin();
                }, () => { });
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            UIManager.instance.OpenUI<SettingsLoginUI>("UI/ui_settings_login", (ui) =>
            {
                ui.Setup(() =>
                {
                    UIManager.instance.OpenUI<InterConectUI>("UI/ui_inter_conect", (ui2) =>
                    {
                        interConectUI = ui2;
                        SeniaLoginManager.instance.LoginFirebaseWithGoogle(OnLoginResult);
                    }, UIManager.TransferEffect.FADE, false);
                });
            }, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// On success, OnRewardFinish closes the sign-in waiting panel before a new one is opened and
    /// stored for the cloud load; the reverse order would close the new panel instead. On failure,
    /// the message shows the numeric return code, with separate text for a user cancel.
    /// </summary>
    private void OnLoginResult(bool isSuccess, string msg, SeniaLoginManager.ReturnCode returnCode)
    {
        if (isSuccess)
        {
            // 領取FBLogin的獎勵
            if (!SeniaPlayerData.instance.IsRewardFBLogin)
            {
                // The flag is set before the reward is granted, so the 100 violet is given once
                // per save; it is stored locally only and is also logged through LogAdsReward.
                SeniaPlayerData.instance.IsRewardFBLogin = true;
                OnRewardFinish(true, 100, false);
            }
            else
            {
                // A failed reward call adds nothing here; it only logs zero and closes the sign-in
                // waiting panel.
                OnRewardFinish(false, 0, false);
            }
            SetupRewardFBLogin();
            // 下載後如果有發現雲端檔案，則覆蓋舊的存檔後重啟遊戲
            UIManager.instance.OpenUI<InterConectUI>("UI/ui_inter_conect", (ui2) =>
            {
                interConectUI = ui2;
                SeniaLoginManager.instance.LoadData(OnLoadResult);
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                Debug.LogError(msg);
                string tmpMsg;
                if (returnCode == SeniaLoginManager.ReturnCode.User_Cancel)
                {
                    tmpMsg = LocalizationManager.instance.GetString("SETTINGSUI_USER_CANCEL");
                }
                else
                {
                    tmpMsg = LocalizationManager.instance.GetString("SETTINGSUI_LOGIN_FAILDED");
                }
                // The localized text's first placeholder receives the return code as an integer.
                ui.Setup(string.Format(tmpMsg, (int)returnCode));
                OnRewardFinish(false, 0, false);
            }, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// msg is the cloud save as JSON. After a successful parse there are three cases: a load within
    /// the last 24 hours shows when the next load is allowed; a cloud character with a higher level
    /// offers a restore; any other case closes the waiting panel silently.
    /// </summary>
    private void OnLoadResult(bool isSuccess, string msg)
    {
        if (isSuccess)
        {
            SeniaPlayerData data = null;
            try 
            {
                // A parse exception closes the waiting panel and drops the load without touching
                // local data.
                data = JsonConvert.DeserializeObject<SeniaPlayerData>(msg);
            }
            catch
            {
                Debug.LogError("SaveDataAndQuit: Parse save text failed");
                if (interConectUI != null)
                {
                    interConectUI.OnClickCloseBtn();
                    interConectUI = null;
                }
                return;
            }
            var timeDiff = DateTime.UtcNow - data.GetLastLoadTime();
            // For example, a last load 10 hours ago gives TotalHours 10, which is below 24, so the
            // message shows the last load time plus 24 hours, converted to local time.
            if (timeDiff.TotalHours < 24)
            {
                Debug.LogError("進行雲端讀檔後24小時內無法再次讀檔: TotalHours=" + timeDiff.TotalHours);
                UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
                {
                    var nextLoadTime = data.GetLastLoadTime() + new TimeSpan(24, 0, 0);
                    ui.Setup(LocalizationManager.instance.GetString("SETTINGSUI_LOAD_COOLDOWN_TITLE"), LocalizationManager.instance.GetString("SETTINGSUI_LOAD_COOLDOWN") + nextLoadTime.ToLocalTime());
                    if (interConectUI != null)
                    {
                        interConectUI.OnClickCloseBtn();
                        interConectUI = null;
                    }
                }, UIManager.TransferEffect.FADE, false);
            }
            else if (data.GetCurrentCharacterData().Level > SeniaPlayerData.instance.GetCurrentCharacterData().Level)
            {
                UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
                {
                    var str = string.Format(LocalizationManager.instance.GetString("SETTINGSUI_REVERT_SAVE"), data.GetCurrentCharacterData().Level);
                    var strDes = LocalizationManager.instance.GetString("SETTINGSUI_REVERT_SAVE_DES");
                    ui.Setup(str, strDes, () =>
                    {
                        // On confirm, the cloud copy is stamped with the current time, serialized,
                        // and the stamp is saved to the cloud first; the local save is replaced
                        // only in the success callback, so a failed stamp leaves the device
                        // unchanged.
                        data.LastLoadTime = DateTime.UtcNow.Ticks;
                        loadResultMsg = JsonConvert.SerializeObject(data);
                        SeniaLoginManager.instance.SaveLastLoadTime(data.LastLoadTime, OnSaveLastLoadTimeResult);
                    }, () =>
                    {
                        if (interConectUI != null)
                        {
                            interConectUI.OnClickCloseBtn();
                            interConectUI = null;
                        }
                    });
                }, UIManager.TransferEffect.FADE, false);
            }
            else
            {
                if (interConectUI != null)
                {
                    interConectUI.OnClickCloseBtn();
                    interConectUI = null;
                }
            }
        }
        else
        {
            if (interConectUI != null)
            {
                interConectUI.OnClickCloseBtn();
                interConectUI = null;
            }
        }
    }

    /// <summary>
    /// Holds the serialized restore between the SaveLastLoadTime call and its callback.
    /// </summary>
    string loadResultMsg = null;
    /// <summary>
    /// On success, the pending JSON replaces the local save and the game quits; on failure, the
    /// pending JSON is dropped.
    /// </summary>
    private void OnSaveLastLoadTimeResult(bool isSuccess)
    {
        if (isSuccess)
        {
            SeniaPlayerData.SaveDataAndQuit(loadResultMsg);
        }
        else
        {
            Debug.LogError("OnSaveLastLoadTimeResult: fail");
            loadResultMsg = null;
        }
    }

    /// <summary>
    /// The save panel needs a signed-in user; otherwise the prompt's confirm runs the same sign-in
    /// flow as OnClickItem_1.
    /// </summary>
    public void OnClickItem_2()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        if (SeniaLoginManager.instance.IsLogined)
        {
            UIManager.instance.OpenUI<SettingsSaveUI>("UI/ui_settings_save", null, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(LocalizationManager.instance.GetString("SETTINGSUI_NEED_LOGIN"), null, () =>
                {
                    OnClickItem_1();
                }, () => { });
            }, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// Language changes are refused while a realm or god realm is selected (any index other than
    /// -1) or ranking is active; the click sound plays only on the allowed path.
    /// </summary>
    public void OnClickItem_3()
    {
        if (SeniaPlayerData.instance.SelectRealmIdx != -1 || SeniaPlayerData.instance.SelectGodRealmIdx != -1 || RankingManager.instance.isActive)
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(string.Empty, LocalizationManager.instance.GetString("UI_LANGUAGE_CANT_CHANGE"));
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
            UIManager.instance.OpenUI<LanguageUI>("UI/ui_language", null, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// Stores the toggle as 1 or 0 and broadcasts SettingsEnableMoonMoon so listeners apply it
    /// immediately.
    /// </summary>
    public void OnClickItem_4(SettingsToggleSlider toggleSilder, bool enable)
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        var settingValue = 0;
        if (enable)
        {
            settingValue = 1;
        }
        PlayerPrefs.SetInt(KEY_SETTINGS_MOONMOON, settingValue);
        EventManager.instance.SendEvent(EventManager.EventID.SettingsEnableMoonMoon, enable, false);
    }

    /// <summary>
    /// Notification preference is only stored; no event is sent.
    /// </summary>
    public void OnClickItem_5(SettingsToggleSlider toggleSilder, bool enable)
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        var settingValue = 0;
        if (enable)
        {
            settingValue = 1;
        }
        PlayerPrefs.SetInt(KEY_SETTINGS_NOTIFICATION, settingValue);
    }

    /// <summary>
    /// Stores the gesture preference and broadcasts SettingsGesture with the new state.
    /// </summary>
    public void OnClickItem_6(SettingsToggleSlider toggleSilder, bool enable)
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        var settingValue = 0;
        if (enable)
        {
            settingValue = 1;
        }
        PlayerPrefs.SetInt(KEY_SETTINGS_GESTURE, settingValue);
        EventManager.instance.SendEvent(EventManager.EventID.SettingsGesture, enable);
    }

    /// <summary>
    /// The page opens on every click, but the flag is set before the 50 violet is granted, so later
    /// clicks grant nothing; this reward is saved locally and not to the cloud.
    /// </summary>
    public void OnClickItem_7()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        Application.OpenURL("https://www.facebook.com/EternalSenia/");
        if (!SeniaPlayerData.instance.IsRewardFBLike)
        {
            SeniaPlayerData.instance.IsRewardFBLike = true;
            SetupRewardFBLike();
            OnRewardFinish(true, 50, false);
        }
    }

    /// <summary>
    /// Players below level 10 only get a message. Otherwise a waiting panel opens: CanSkipAd stamps
    /// the cooldown start itself and grants 50 at once, and the other path shows an ad whose result
    /// reaches OnAdFinish. Either way, the tip dot is hidden and a TipAds event is sent.
    /// </summary>
    public void OnClickItem_Ads()
    {
        Debug.Log("!$! SettingsUI OnClickItem_Ads ----------21321---------------");
        if (SeniaPlayerData.instance.GetCurrentCharacterData().Level < 10)
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(LocalizationManager.instance.GetString("UI_SETTING_ADS_LV_MSG2"));
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            UIManager.instance.OpenUI<InterConectUI>("UI/ui_inter_conect", (ui) =>
            {
                interConectUI = ui;
                if (SeniaPlayerData.instance.CanSkipAd)
                {
                    SeniaPlayerData.instance.LastAdsRewardTime = DateTime.UtcNow.Ticks;
                    OnRewardFinish(true, 50, true);
                }
                else
                {   
                    AdsManager.instance.ShowAd(OnAdFinish, true);
                }
                imageTip.SetActive(false);
                EventManager.instance.SendEvent(EventManager.EventID.TipAds, TipManager.TipLocation.BTN_SETTING, TipManager.TipType.red, false);
            }, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// Ad rewards are always 50 violet and request a cloud save.
    /// </summary>
    private void OnAdFinish(bool isSuccess)
    {
        OnRewardFinish(isSuccess, 50, true);
    }

    /// <summary>
    /// On success, adds violet in memory, saves to PlayerPrefs, and sends that save to the cloud
    /// only when the user is signed in and the caller asked for it. The popup is moved to last
    /// sibling so it draws above the list. Both outcomes log analytics and close any waiting panel.
    /// </summary>
    private void OnRewardFinish(bool isSuccess, ObscuredInt violet, bool isNeedCloudSave)
    {
        Debug.Log("OnRewardFinish: isSuccess=" + isSuccess);
        if (isSuccess)
        {
            // 寫入存檔紫晶到記憶體
            SeniaPlayerData.instance.Violet += violet;
            // 寫入存檔
            var saveResult = SeniaPlayerData.SaveToPlayerPrefs(true);
            if (SeniaLoginManager.instance.IsLogined & isNeedCloudSave)
            {
                SeniaLoginManager.instance.SaveData(saveResult);
            }

            textGetRewardViolet.text = "x " + violet;
            uiGetReward.SetActive(true);
            uiGetReward.transform.SetAsLastSibling();
            SeniaAnalyticsManager.LogAdsReward(violet.ToString());
        }
        else
        {
            SeniaAnalyticsManager.LogAdsReward("0");
        }
        if (interConectUI != null)
        {
            interConectUI.OnClickCloseBtn();
            interConectUI = null;
        }
    }

    /// <summary>
    /// Closes the reward popup with the reward sound; the violet was already added in
    /// OnRewardFinish.
    /// </summary>
    public void OnClickGetReward()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_GET_REWARD);
        uiGetReward.SetActive(false);
    }

    /// <summary>
    /// Opens the privacy policy page in the external browser.
    /// </summary>
    public void OnClickItem_8()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        Application.OpenURL("http://privacy.example/senia/privacy-policy");
    }

    /// <summary>
    /// Opens the forum page; StartSetup only activates this row when the language is Chinese_TW.
    /// </summary>
    public void OnClickItem_web_gamer()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        Application.OpenURL("https://forum.gamer.com.tw/A.php?bsn=31094");
    }
    //新年禮包
    public void OnClickItem_compensation_reward()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        if (SeniaPlayerData.instance.CompensationReward_20181122)
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(LocalizationManager.instance.GetString("COMPENSATION_LV_GOT"));
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            if (SeniaPlayerData.instance.GetCurrentCharacterData().Level < 20)
            {
                UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
                {
                    ui.Setup(LocalizationManager.instance.GetString("COMPENSATION_LV_LIMIT"));
                }, UIManager.TransferEffect.FADE, false);
            }
            else
            {
                SeniaPlayerData.instance.CompensationReward_20181122 = true;
                ObscuredUInt violetRward = 1000;
                SeniaPlayerData.instance.Violet += violetRward;
                // 寫入存檔
                SeniaPlayerData.SaveToPlayerPrefs(false);

                textCompensationGet.gameObject.SetActive(true);
                textCompensationNotGet.gameObject.SetActive(false);

                textGetRewardViolet.text = "x "+ violetRward;
                uiGetReward.SetActive(true);
                uiGetReward.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// needBp is BP_MAX minus BP, and the price is needBp times bpRecovberCost.y. For example, BP 3
    /// of 10 with y 2.5 gives needBp 7 and a displayed price of 17.5, but the check and the
    /// deduction truncate the price to 17. The violet window is opened first and closed on both a
    /// purchase and a cancel.
    /// </summary>
    public void onClickItem_recover_bp()
    {
        if (SeniaPlayerData.instance.BP < SeniaPlayerData.instance.BP_MAX)
        {
            int needBp = SeniaPlayerData.instance.BP_MAX - SeniaPlayerData.instance.BP;
            EventManager.instance.SendEvent(EventManager.EventID.UpdateVioletAmountWindow, true);
            UIManager.instance.OpenUI<CommonCostInfoUI>("UI/ui_commonCostInfo", (ui) =>
            {
                // This copy is used only for the displayed price; the check and the deduction read
                // the instance value again.
                var cost = SeniaDefineScriptableObject.instance.bpRecovberCost;
                bool canBuy = false;
                if (SeniaPlayerData.instance.Violet >= (int)(needBp * SeniaDefineScriptableObject.instance.bpRecovberCost.y))
                {
                    canBuy = true;
                }
                string tmpBpDesc = string.Format(LocalizationManager.instance.GetString("UI_SETTING_RECOVER_BP_DESC"), (needBp * cost.y), needBp);
                // The Yes button is disabled when the player cannot afford it, and the confirm
                // handler checks canBuy again before spending.
                ui.YesBtn.interactable = canBuy;
                ui.Setup(string.Empty, tmpBpDesc, () =>
                {
                    if (canBuy)
                    {
                        SeniaPlayerData.instance.Violet -= (int)(needBp * SeniaDefineScriptableObject.instance.bpRecovberCost.y);
                        // The BP recovery timer restarts from now, and BP is set to the maximum
                        // rather than increased.
                        SeniaPlayerData.instance.BpRecoverTime = SeniaPlayerData.GetUnixTimeNow;
                        SeniaPlayerData.instance.BP = SeniaPlayerData.instance.BP_MAX;
                        EventManager.instance.SendEvent(EventManager.EventID.UpdateVioletAmountWindow, false);
                        EventManager.instance.SendEvent(EventManager.EventID.HomeTopUpdateBp);
                        UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui2) =>
                        {
                            ui2.Setup(LocalizationManager.instance.GetString("UI_SETTING_RECOVER_BP_DONE"));
                        }, UIManager.TransferEffect.FADE, false);
                    }
                    else
                    {
                        ui.YesBtn.interactable = false;
                    }
                }, () => {
                    EventManager.instance.SendEvent(EventManager.EventID.UpdateVioletAmountWindow, false);
                });
            }, UIManager.TransferEffect.FADE, false);
        }
        else
        {
            UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
            {
                ui.Setup(LocalizationManager.instance.GetString("UI_SETTING_RECOVER_BP_MAX"));
            }, UIManager.TransferEffect.FADE, false);
        }
    }

    /// <summary>
    /// On confirm, PlayerPrefs are reset, the reset state is saved, and the application quits;
    /// Application.Quit has no effect inside the Unity editor.
    /// </summary>
    public void OnClickItem_9()
    {
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        UIManager.instance.OpenUI<CommonInfoUI>("UI/ui_commonInfo", (ui) =>
        {
            ui.Setup(LocalizationManager.instance.GetString(SETTINGSUI_DELETE_DATA), LocalizationManager.instance.GetString(SETTINGSUI_DELETE_DATA_CONFIRM), () =>
            {
                SeniaPlayerData.ResetPlayerPrefs();
                SeniaPlayerData.SaveToPlayerPrefs(false);
                Application.Quit();
            }, () =>
            {
                Debug.Log("delete data: cancel");
            });
        }, UIManager.TransferEffect.FADE, false);
    }

    /// <summary>
    /// Restores purchases whose shop IDs are in ListRestoration by granting each shop entry's item,
    /// partner and weapon. A partner with PartnerAuto in either skill slot also enables MoonMoon,
    /// becomes the current partner, shows the skill unlock and completes two tutorial states. The
    /// list is cleared and saved after the loop, so each entry is applied once.
    /// </summary>
    public void OnClickItem_10()
    {
        var table = TableManager.instance.GetLoadedTable<ShopTable>("shop");
        var partnerDic = TableManager.instance.GetLoadedTable<PartnerTable>("partner").dicTableData;
        foreach (var item in SeniaPlayerData.instance.ListRestoration)
        {
            Debug.LogError(item);
            var shopData = table.GetShopData(item);
            if (shopData != null)
            {
                IAPManager.instance.AddItem(shopData.item_0);
                IAPManager.instance.AddPartner(shopData.partner_0);
                IAPManager.instance.AddWeapon(shopData.weapon_0);
                int partnerID = 0;

                // A partner_0 that does not parse as an integer skips the partner check without
                // logging anything.
                if (int.TryParse(shopData.partner_0, out partnerID))
                {
                    PartnerData data = null;
                    if (partnerDic.TryGetValue(partnerID, out data))
                    {
                        if (data.skill1type == PartnerSkillType.PartnerAuto || data.skill2type == PartnerSkillType.PartnerAuto)
                        {
                            SeniaPlayerData.instance.MoonMoon = true;
                            SeniaPlayerData.instance.CurrentPartnerID = partnerID;
                            PlayerPrefs.SetInt(KEY_SETTINGS_MOONMOON, 1);
                            EventManager.instance.SendEvent(EventManager.EventID.SetCurrentPartner);
                            EventManager.instance.SendEvent(EventManager.EventID.SettingsEnableMoonMoon, true, false);
                            EventManager.instance.SendEvent(EventManager.EventID.UpdatePartnerSkillBuff);
                            UIManager.instance.OpenUI<SkillUnlockUI>("UI/ui_skillunlock", (ui) =>
                            {
                                ui.Setup(data,true);
                            }, UIManager.TransferEffect.NONE, false);
                            TutorialManager.instance.SaveTutorial(TutorialManager.TUTORIAL_STATE.FREE_MOON_MOON);
                            TutorialManager.instance.SaveTutorial(TutorialManager.TUTORIAL_STATE.FREE_MOON_MOON2);
                        }
                    }
                    else
                    {
                        Debug.LogError("PartnerTable找不到partner_0資料");
                    }
                }
            }
            else
            {
                Debug.LogError("OnClickItem_10: shopid=" + item);
            }
        }
        // Clearing happens after the foreach, because changing the list while it is being
        // enumerated would throw.
        SeniaPlayerData.instance.ListRestoration.Clear();
        SeniaPlayerData.SaveToPlayerPrefs(false);
    }

    /// <summary>
    /// Sets four label states: signed in and rewarded shows the already-signed-in text; signed in
    /// and not rewarded hides both labels; signed out and rewarded shows the sign-in-again text;
    /// signed out and not rewarded shows the not-signed-in hint.
    /// </summary>
    private void SetupRewardFBLogin()
    {
        if (SeniaLoginManager.instance.IsLogined)
        {
            if (SeniaPlayerData.instance.IsRewardFBLogin)
            {
                textFbLogin.text = LocalizationManager.instance.GetString("SETTINGSUI_ALREADY_LOGIN");
                textFbLogin.gameObject.SetActive(true);
                textFbNotLogin.SetActive(false);
            }
            else
            {
                textFbLogin.gameObject.SetActive(false);
                textFbNotLogin.SetActive(false);
            }
        }
        else
        {
            if (SeniaPlayerData.instance.IsRewardFBLogin)
            {
                textFbLogin.text = LocalizationManager.instance.GetString("SETTINGSUI_RELOGIN");
                textFbLogin.gameObject.SetActive(true);
                textFbNotLogin.SetActive(false);
            }
            else
            {
                textFbLogin.gameObject.SetActive(false);
                textFbNotLogin.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the liked label once the like reward has been claimed, and the not-liked label until
    /// then.
    /// </summary>
    private void SetupRewardFBLike()
    {
        if (SeniaPlayerData.instance.IsRewardFBLike)
        {
            textLike.SetActive(true);
            textNotLike.SetActive(false);
        }
        else
        {
            textLike.SetActive(false);
            textNotLike.SetActive(true);
        }
    }

    // 使用email回報
    public void OnClickItem_Email()
    {
        // e-mail address
        var bodyAddress = "service@support.example";
        // Both parts are escaped before going into the mailto URL; the body fills in the player
        // ID, device model and operating system for support.
        var subject = MyEscapeURL(LocalizationManager.instance.GetString("UI_SETTING_MAIL_SUBJECT"));
        var body = MyEscapeURL(string.Format(LocalizationManager.instance.GetString("UI_SETTING_MAIL_BODY"), SeniaPlayerData.instance.PlayerID, SystemInfo.deviceModel, SystemInfo.operatingSystem));
        Application.OpenURL("mailto:" + bodyAddress + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Enabling makes the background button non-interactable and moves it on top so it covers the
    /// other children; disabling restores interaction and sends it back behind them.
    /// </summary>
    private void EnableBlocker(bool enable)
    {
        Debug.Log("!$! SettingsUI EnableBlocker ===========" + enable);
        if (enable)
        {
            imageBg.interactable = false;
            imageBg.transform.SetAsLastSibling();
        }
        else
        {
            imageBg.interactable = true;
            imageBg.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Plays the click sound before the base class closes the panel.
    /// </summary>
    public override void OnClickCloseBtn()
    {
        Debug.Log("!$! SettingsUI OnClickCloseBtn ===============");
        SoundManager.instance.PlaySound(SOUNDFX_BTN_SOUND_CLICK);
        base.OnClickCloseBtn();
    }

    /// <summary>
    /// Walks the hierarchy depth first and logs each parent and child name pair; the recursion goes
    /// as deep as the transform tree does.
    /// </summary>
    private void OnShowChild(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Debug.Log("!!父对象的名字是"+ parent.name+ "子对象的名字是"+ parent.GetChild(i).name);
            OnShowChild(parent.GetChild(i));
        }
    }
    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so Text on inactive rows is not
    /// logged.
    /// </summary>
    private void OnShowText(Transform tr)
    {
        Text[] t = tr.GetComponentsInChildren<Text>();
        for (int i = 0; i < t.Length; i++)
        {
            Debug.Log("!1字体父对象的名字是："+t[i].transform.parent.name+ "字体的名字是：" + t[i].transform.name+"字体是"+ t[i].text);
        }
    }
}
