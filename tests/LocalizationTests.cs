/*
 * Checks how LocalizationManager picks its starting language, what GetString answers before and
 * after its table loads, and how LocalizationText labels follow the language. StartLanguage sets
 * the system locale, destroys the manager's object and reads the language of the manager that
 * instance gives next.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
    private static Language StartLanguage(string lang)
    {
        System.Environment.SetEnvironmentVariable("LANG", lang);
        Object.Destroy(LocalizationManager.instance.gameObject);
        return LocalizationManager.instance.CurrentLanguage;
    }

    [Fact]
    public void StartUpLanguageTakesInspectorThenSavedThenSystemThenEnglish()
    {
        // A bare "zh" gives Traditional Chinese and "zh_CN" gives Simplified, while an unsupported
        // locale falls back to English.
        Assert.Equal(Language.Chinese_TW, StartLanguage("zh"));
        Assert.Equal(Language.Chinese_CN, StartLanguage("zh_CN.UTF-8"));
        Assert.Equal(Language.English, StartLanguage("fr_FR.UTF-8"));
        PlayerPrefs.SetInt("LocalizationManager.language", (int)Language.Korean);
        // The saved Korean choice beats the Japanese locale, and the scene's Inspector value on
        // the next line beats both.
        Assert.Equal(Language.Korean, StartLanguage("ja_JP.UTF-8"));
        PlayerLoop.LoadScene(JArray.Parse("[{'name': 'm', 'components': {'LocalizationManager': {'CurrentLanguage': 'Japanese'}}}]"));
        Assert.Equal(Language.Japanese, LocalizationManager.instance.CurrentLanguage);
    }

    [Fact]
    public void GetStringAnswersIdsUntilTheTableLoadsThenTheText()
    {
        var manager = LocalizationManager.instance;
        Assert.Equal("SETTINGSUI_VOLUME", manager.GetString("SETTINGSUI_VOLUME"));
        var label = ((GameObject)Object.Instantiate(Resources.Load("AssetBundles/UI/ui_inter_conect"))).GetComponentsInChildren<LocalizationText>()[0];
        Assert.Equal("UI_CONNECTING", label.text);
        // Before this wait the table is not loaded, so GetString and the new label both show the
        // bare id.
        Host.Run("wait 0.1");
        Assert.Equal("Volume", manager.GetString("SETTINGSUI_VOLUME"));
        Assert.Equal("Connecting…", label.text);
        // With true, the two-character escape in the text becomes a real line break; without it,
        // the backslash and n stay.
        Assert.Equal("Log in for\n100 violet", manager.GetString("SETTINGSUI_LOGIN_REWARD", true));
        Assert.Equal(@"Log in for\n100 violet", manager.GetString("SETTINGSUI_LOGIN_REWARD"));
        Assert.Equal("NO_SUCH_ID", manager.GetString("NO_SUCH_ID"));
    }

    [Fact]
    public void TheLanguageScreenChangesEveryLabelAndTheNextStartKeepsIt()
    {
        Host.Start();
        Tap("item_3");
        Assert.Contains("音量", Tap("btn_japanese"));
        Assert.Equal((int)Language.Japanese, PlayerPrefs.GetInt("LocalizationManager.language"));
        // The second start reads the saved choice back, so the labels come up in Japanese without
        // another tap.
        Host.Start();
        Assert.Contains("データ削除", Host.Screen());
    }

    [Fact]
    public void LabelFillsAtCreationRefreshesAndIsForgottenWhenDestroyed()
    {
        Host.Start();
        var label = ((GameObject)Object.Instantiate(Resources.Load("AssetBundles/UI/ui_inter_conect"))).GetComponentsInChildren<LocalizationText>()[0];
        Assert.Equal("Connecting…", label.text);
        LocalizationManager.instance.SetLanguage(Language.Korean);
        Assert.Equal("연결 중…", label.text);
        Object.Destroy(label.gameObject);
        LocalizationManager.instance.SetLanguage(Language.English);
        // The destroyed label keeps its Korean text because it is no longer refreshed.
        Assert.Equal("연결 중…", label.text);
        new GameObject("empty").AddComponent<LocalizationText>();
        Assert.Contains("localizationID需要設定id", console.ToString());
    }
}
