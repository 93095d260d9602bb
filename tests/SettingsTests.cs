/*
 * Drives the settings screen through the host. Each test opens it with a fresh start, taps rows
 * and popup buttons by name, and checks screen text, Save, PlayerPrefs and the captured console.
 * Open returns the topmost SettingsUI, Row finds a row under its scroll content, and LogIn signs
 * in through the login row with an account set in the environment.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OnlineServices;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    private static SettingsUI Open()
    {
        Host.Start();
        return Top<SettingsUI>();
    }

    private static GameObject Row(string name)
    {
        return Top<SettingsUI>().content.Find(name).gameObject;
    }

    private static void LogIn()
    {
        Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", "alice");
        Tap("item_1");
        Tap("btn_login");
    }

    [Fact]
    public void OpeningShowsTheSavedStateAndTheRows()
    {
        PlayerPrefs.SetInt(SettingsUI.KEY_SETTINGS_GESTURE, 0);
        Save.IsCheater = true;
        Save.IsRewardFBLogin = true;
        // An ad an hour ago leaves about five hours of a six-hour cooldown, shown as 04:59 and
        // some seconds. Meanwhile the ad row can't be tapped.
        Save.LastAdsRewardTime = DateTime.UtcNow.AddHours(-1).Ticks;
        var settings = Open();
        Assert.True(settings.toggleSliderMoonMoon.goOn.activeSelf);
        Assert.False(settings.toggleSliderGesture.goOn.activeSelf);
        Assert.True(settings.textCheater.activeSelf);
        Assert.Contains("Log in again", Host.Screen());
        Assert.Contains("First visit: 50 violet", Host.Screen());
        Assert.Equal("New year gift from Lv 20", settings.textCompensationNotGet.text);
        Assert.StartsWith("Next ad in 04:59:", settings.textCooldown.text);
        Assert.False(settings.itemAds.raycastTarget);
        Save.LastAdsRewardTime = DateTime.UtcNow.AddHours(-2).Ticks;
        // Moving the last ad back another hour and waiting a second refreshes the countdown to
        // 03:59.
        Host.Run("wait 1");
        Assert.StartsWith("Next ad in 03:59:", settings.textCooldown.text);
        Assert.Equal(new Vector2(570, 97 * 18), settings.content.sizeDelta);
        Assert.False(Row("item_web_gamer").activeSelf);
        Assert.False(Row("item_debug").activeSelf);
        Assert.Equal(Vector3.zero, Row("item_ads").transform.localScale);
    }

    [Fact]
    public void ForumRowShowsOnlyInChineseTraditional()
    {
        Environment.SetEnvironmentVariable("LANG", "zh_TW.UTF-8");
        // Traditional Chinese shows the forum row, which adds one 97-high row to the English
        // layout's 18.
        Assert.Equal(97 * 19, Open().content.sizeDelta.y);
        Tap("item_web_gamer");
        Assert.Contains("OpenURL: https://forum.gamer.com.tw/", console.ToString());
    }

    [Fact]
    public void VolumeRowOpensTheVolumeScreen()
    {
        Open();
        Assert.Contains("== ui_settings_volume", Tap("item_0"));
    }

    [Fact]
    public void LoginRewards100OnceAndLogoutAsksFirst()
    {
        Open();
        Assert.Contains("== ui_settings_login", Tap("item_1"));
        Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", "alice");
        // The base constructor clears the account, which would cancel the sign-in. Setting one
        // lets it succeed and pay 100 violet.
        var screen = Tap("btn_login");
        Assert.Equal(100, Save.Violet);
        Assert.Contains("Logged in", screen);
        Assert.DoesNotContain("ui_inter_conect", screen);
        Assert.Contains("Log out?", Tap("item_1"));
        Assert.Contains("Log in again", Tap("btn_yes"));
        // Signing in again after the logout leaves violet at 100, so the reward is paid once.
        LogIn();
        Assert.Equal(100, Save.Violet);
    }

    [Fact]
    public void CancelledLoginShowsItsCode()
    {
        Open();
        Tap("item_1");
        // With no account set, the sign-in is cancelled with code 12501 and nothing is paid.
        Assert.Contains("Login cancelled (12501)", Tap("btn_login"));
        Assert.Equal(0, Save.Violet);
    }

    [Fact]
    public void HigherCloudSaveIsOfferedThenRefusedFor24Hours()
    {
        // A level 30 save goes to the cloud and the local save is reset, so the cloud one is
        // higher.
        Save.CharacterData.Level = 30;
        CloudSave.Write("alice", JsonConvert.SerializeObject(Save));
        SeniaPlayerData.ResetPlayerPrefs();
        Open();
        LogIn();
        Assert.Contains("Load the Lv 30 cloud save?", Host.Screen());
        Tap("btn_yes");
        Assert.True(Host.quit);
        Assert.Equal(30, Save.GetCurrentCharacterData().Level);
        Open();
        LogIn();
        // A second offer within 24 hours is refused, with the time it opens again.
        Assert.Contains("You can load again at", Host.Screen());
        CloudSave.Write("alice", "not a save");
        SeniaLoginManager.instance.Logout();
        LogIn();
        // A cloud entry that is not a save still ends the sign-in without leaving the connecting
        // screen up.
        Assert.DoesNotContain("ui_inter_conect", Host.Screen());
    }

    [Fact]
    public void CloudSaveRowAsksALoggedOutPlayerToLogIn()
    {
        Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", "alice");
        Open();
        // An account is set but nobody has signed in, so the row asks for a sign-in and its yes
        // button opens the login screen.
        Assert.Contains("Log in first", Tap("item_2"));
        Assert.Contains("== ui_settings_login", Tap("btn_yes"));
        Tap("btn_login");
        Assert.Contains("== ui_settings_save", Tap("item_2"));
    }

    [Fact]
    public void LanguageRowIsRefusedInARealmOrARanking()
    {
        Open();
        Assert.Contains("== ui_language", Tap("item_3"));
        Tap("btn_close");
        Save.SelectGodRealmIdx = 2;
        // A selected realm index of 2 refuses the change. Setting it to -1 leaves the active
        // ranking as the only cause of the next refusal.
        Assert.Contains("The language can't be changed now", Tap("item_3"));
        Tap("btn_yes");
        Save.SelectGodRealmIdx = -1;
        RankingManager.instance.isActive = true;
        Assert.Contains("The language can't be changed now", Tap("item_3"));
    }

    [Fact]
    public void TogglesSaveOneOrZeroAndSendTheirEvents()
    {
        Open();
        var sent = new List<object>();
        EventManager.instance.RegisterEvent(EventManager.EventID.SettingsEnableMoonMoon, args => sent.Add(args[0]));
        EventManager.instance.RegisterEvent(EventManager.EventID.SettingsGesture, args => sent.Add(args[0]));
        // item_4, item_5 and item_6 toggle moon-moon, notification and gesture, and all three
        // start on. One tap turns the first two to 0, and two taps bring gesture back to 1. The
        // events come in as false, false, true, and notification has no listener here.
        Tap("item_4");
        Tap("item_5");
        Tap("item_6");
        Tap("item_6");
        Assert.Equal(0, PlayerPrefs.GetInt(SettingsUI.KEY_SETTINGS_MOONMOON));
        Assert.Equal(0, PlayerPrefs.GetInt(SettingsUI.KEY_SETTINGS_NOTIFICATION));
        Assert.Equal(1, PlayerPrefs.GetInt(SettingsUI.KEY_SETTINGS_GESTURE));
        Assert.Equal(new object[] { false, false, true }, sent);
    }

    [Fact]
    public void SocialPageRewards50OnTheFirstVisitOnly()
    {
        Open();
        Assert.Contains("x 50", Tap("item_7"));
        // The second visit pays nothing, leaving 50.
        Tap("item_7");
        Assert.Equal(50, Save.Violet);
        Assert.Contains("OpenURL: https://www.facebook.com/", console.ToString());
    }

    [Fact]
    public void AdRewards50StartsTheCooldownAndSavesToTheCloud()
    {
        Save.CharacterData.Level = 10;
        Open();
        LogIn();
        Assert.Contains("x 50", Tap("item_ads"));
        // 100 for signing in plus 50 for the ad gives 150, and that total reaches the cloud save.
        Assert.Equal(150, Save.Violet);
        Assert.Contains("AdNetwork", console.ToString());
        Assert.Contains("\"Violet\":150", CloudSave.Read("alice"));
        Host.Run("wait 1");
        // A cooldown started a second ago shows 05:59 and some seconds.
        Assert.Contains("Next ad in 05:59:", Host.Screen());
    }

    [Fact]
    public void AdsNeedLevel10AndASkipAdPlayerGetsTheRewardWithoutAnAd()
    {
        Open();
        Assert.Contains("Ads open at Lv 10", Tap("item_ads"));
        Tap("btn_yes");
        Save.CharacterData.Level = 10;
        Save.CanSkipAd = true;
        // A skip-ad player is paid 50 with no ad shown, and the cooldown still starts.
        Tap("item_ads");
        Assert.Equal(50, Save.Violet);
        Assert.DoesNotContain("AdNetwork", console.ToString());
        Assert.False(TipManager.instance.CheckAdsRewardTime());
    }

    [Fact]
    public void RewardPopupCloses()
    {
        Open();
        Tap("item_7");
        Assert.DoesNotContain("x 50", Tap("btn_get_reward"));
    }

    [Fact]
    public void PrivacyAndMailOpenTheirAddresses()
    {
        Open();
        Tap("item_8");
        Tap("item_email");
        Assert.Contains("OpenURL: http://privacy.example/senia/privacy-policy", console.ToString());
        Assert.Contains("body=Player%20ID%3A%20" + Save.PlayerID + "%2C%20device%3A%20", console.ToString());
    }

    [Fact]
    public void CompensationNeedsLevel20AndGives1000Once()
    {
        Open();
        Assert.Contains("Lv 20 is needed", Tap("item_compensation_reward"));
        Tap("btn_yes");
        Save.CharacterData.Level = 20;
        Assert.Contains("x 1000", Tap("item_compensation_reward"));
        // The second tap shows the received title and pays nothing more.
        Tap("item_compensation_reward");
        Assert.Equal("New year gift received", Top<CommonInfoUI>().textTitle.text);
        Assert.Equal(1000, Save.Violet);
    }

    [Fact]
    public void RecoverBpSaysWhenFullElseCostsVioletWhenThereIsEnough()
    {
        Open();
        Assert.Contains("BP is full", Tap("item_recoverBp"));
        Tap("btn_yes");
        Save.BP = 20;
        Save.Violet = 74;
        // At 20 BP the offer costs 75 violet for 30 BP. With 74 violet, one short, the yes button
        // can't be tapped. At 75, recovery leaves 50 BP, 0 violet, and a recover time within 5
        // seconds of now.
        Assert.Contains("Spend 75 violet to recover 30 BP?", Tap("item_recoverBp"));
        Tap("btn_yes");
        Assert.Contains("can't tap btn_yes", console.ToString());
        Tap("btn_no");
        Save.Violet = 75;
        Tap("item_recoverBp");
        Assert.Contains("BP recovered", Tap("btn_yes"));
        Assert.Equal(50, Save.BP);
        Assert.Equal(0, Save.Violet);
        Assert.InRange(Save.BpRecoverTime, SeniaPlayerData.GetUnixTimeNow - 5, SeniaPlayerData.GetUnixTimeNow);
    }

    [Fact]
    public void DeleteDataResetsEverySettingWritesAFreshSaveAndQuits()
    {
        PlayerPrefs.SetInt(SettingsUI.KEY_SETTINGS_MOONMOON, 0);
        Save.Violet = 500;
        // Storing the 500-violet save first shows the delete replacing a stored save, not just an
        // empty one.
        SeniaPlayerData.SaveToPlayerPrefs(false);
        Open();
        Tap("item_9");
        Tap("btn_yes");
        Assert.True(Host.quit);
        Assert.False(PlayerPrefs.HasKey(SettingsUI.KEY_SETTINGS_MOONMOON));
        Assert.Contains("\"Violet\":0", PlayerPrefs.GetString("SeniaPlayerData"));
    }

    [Fact]
    public void RestorePurchasesGrantsThemAndAnAutoPartnerBecomesCurrent()
    {
        // The unknown id grants nothing. The known ones bring the item, partner, weapon and
        // moon-moon checked below, and the unlock screen opens on top.
        Save.ListRestoration.AddRange(new[] { "shop_violet", "shop_moonmoon", "no_such_shop" });
        PlayerPrefs.SetInt(SettingsUI.KEY_SETTINGS_MOONMOON, 0);
        Open();
        Tap("item_10");
        Assert.Equal("Moon-moon", Top<SkillUnlockUI>().textName.text);
        Assert.Equal(new[] { "violet_1000" }, Save.ListItem);
        Assert.Equal(new[] { "3" }, Save.ListPartner);
        Assert.Equal(new[] { "weapon_2" }, Save.ListWeapon);
        Assert.True(Save.MoonMoon);
        Assert.Equal(3, Save.CurrentPartnerID);
        Assert.Equal(1, PlayerPrefs.GetInt(SettingsUI.KEY_SETTINGS_MOONMOON));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialManager.FREE_MOON_MOON2"));
        // Once granted, the restoration list is stored empty.
        Assert.Contains("\"ListRestoration\":[]", PlayerPrefs.GetString("SeniaPlayerData"));
    }

    [Fact]
    public void CloseButtonClosesTheScreen()
    {
        Open();
        Tap("btn_close");
        // Closing leaves no screen with a SettingsUI.
        Assert.Null(Top<SettingsUI>());
    }
}
