using System;
using System.Linq;
using AlmostEngine.Screenshot;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, sound, language, notifications, privacy and screenshot share.
public class SettingsTests : GameTest
{
    private static SoundManager SM => SoundManager.Instance;
    private static string Label(string path) => GameObject.Find(path).GetComponent<TMP_Text>().text;
    private static AudioSource Music => GameObject.Find("SoundManager/Music").GetComponent<AudioSource>();
    private static AudioSource Ambience => GameObject.Find("SoundManager/Ambience").GetComponent<AudioSource>();

    /// <summary>Boots to the menu (with the given saved settings) and opens the settings panel.</summary>
    private void OpenSettings(params (string key, int value)[] prefs)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        BootTo("main_runtime");
        Click("SettingBtn");
        Engine.Step();
    }

    // Music off stops it, on restarts the menu music; the choice is saved.
    [Fact]
    public void MusicSwitchStopsAndRestartsTheMenuMusic()
    {
        OpenSettings();
        Assert.True(Music.isPlaying);
        Click("SettingPanel/Music");
        Assert.False(Music.isPlaying);
        Assert.Equal("背景音乐 OFF", Label("SettingPanel/Music/Label"));
        Assert.Equal(0, PlayerPrefs.GetInt("musicISON"));
        Click("SettingPanel/Music");
        Assert.True(Music.isPlaying);
        Assert.Equal("MainMusic", Music.LastPlayed);
        Assert.Equal("背景音乐 ON", Label("SettingPanel/Music/Label"));
        Assert.Equal(1, PlayerPrefs.GetInt("musicISON"));
    }

    // SFX off pauses running effects, on resumes them without starting level ambience.
    [Fact]
    public void SfxSwitchPausesEffectsAndKeepsAmbienceOutOfTheMenu()
    {
        OpenSettings();
        var coin = SM.PlaySoundOneTime(SM.CoinRewards);
        Engine.Step();
        Click("SettingPanel/SFX");
        Assert.False(coin.isPlaying);
        Assert.Equal("音效 OFF", Label("SettingPanel/SFX/Label"));
        Assert.Equal(0, PlayerPrefs.GetInt("sfxISON"));
        Assert.Null(SM.PlaySoundOneTime(SM.CoinRewards));
        Click("SettingPanel/SFX");
        Assert.True(coin.isPlaying);
        Assert.False(Ambience.isPlaying);
        Assert.DoesNotContain(AudioSource.Played, c => c.EndsWith("Am"));
        Assert.Equal(1, PlayerPrefs.GetInt("sfxISON"));
    }

    // Vibration flips its label and button alpha and is saved.
    [Fact]
    public void VibrationSwitchIsSaved()
    {
        OpenSettings();
        Assert.Equal("震动 ON", Label("SettingPanel/Shake/Label"));
        Click("SettingPanel/Shake");
        Assert.Equal("震动 OFF", Label("SettingPanel/Shake/Label"));
        Assert.Equal(0.2f, GameObject.Find("SettingPanel/Shake/Image").GetComponent<Image>().color.a);
        Assert.False(GameDataManager.Instance.IsOpenShake());
        Click("SettingPanel/Shake");
        Assert.True(GameDataManager.Instance.IsOpenShake());
        Assert.Equal(1f, GameObject.Find("SettingPanel/Shake/Image").GetComponent<Image>().color.a);
    }

    // Rate us opens the platform's store page (none on the desktop player), the page link always opens.
    [Fact]
    public void RateUsAndPageLinkOpenTheirUrls()
    {
        OpenSettings();
        Click("SettingPanel/RateUs");
        Assert.DoesNotContain(Log, l => l.StartsWith("Application.OpenURL"));
        Application.platform = RuntimePlatform.Android;
        Click("SettingPanel/RateUs");
        Assert.Contains("Application.OpenURL http://play.google.com/store/apps/details?id=com.example.snowboard", Log);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("SettingPanel/RateUs");
        Assert.Contains(Log, l => l.StartsWith("Application.OpenURL itms://itunes.apple.com/app/"));
        Click("SettingPanel/Facebook");
        Assert.Contains("Application.OpenURL https://www.facebook.com/examplegame/", Log);
    }

    // The tutorial button loads the opening.
    [Fact]
    public void TutorialButtonLoadsTheOpening()
    {
        OpenSettings();
        Click("SettingPanel/Tutorial");
        Assert.True(Engine.RunUntil(() => Scene == "Opening", 10f));
    }

    // Log out marks the reset and goes back to the intro, which then brings the menu again,
    // with one table and sound manager and the tables' skill prices.
    [Fact]
    public void LogOutGoesBackToTheIntro()
    {
        OpenSettings();
        Click("SettingPanel/Logout");
        Assert.Equal(1, PlayerPrefs.GetInt("isReset"));
        Assert.True(Engine.RunUntil(() => Scene == "Intro", 10f));
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 20f));
        Engine.Step();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TableManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundManager>());
        Assert.Equal("200", GameObject.Find("CharacterShop/Skills/Upgrade1").GetComponentInChildren<Text>(true).text);
        Assert.Empty(Engine.Exceptions);
    }

    // User id and version are shown; the copy button puts the id on the clipboard.
    [Fact]
    public void UserIdAndVersionAreShownAndTheIdCopied()
    {
        OpenSettings();
        string id = GameDataManager.Instance.userData.userID;
        Assert.Equal("User ID : " + id, Label("SettingPanel/UserID"));
        Assert.Equal("Version : " + Application.version, Label("SettingPanel/Version"));
        Assert.False(MiveVex.UI.MainSetting.Instance.FacebookLoginBtn.gameObject.activeSelf);
        Click("SettingPanel/Copy");
        Assert.Equal(id, UniPasteBoard.GetClipBoardString());
    }

    // Another language relabels every localized label and font, and holds across scene loads.
    [Fact]
    public void ChoosingALanguageRelabelsAndIsKept()
    {
        OpenSettings();
        Assert.Equal("设置", Label("SettingPanel/Title"));
        Click("SettingPanel/Languages/EN");
        Assert.Equal("EN", PlayerPrefs.GetString("CountryKey"));
        Assert.Equal("SETTINGS", Label("SettingPanel/Title"));
        Assert.Equal("Font_EN", GameObject.Find("SettingPanel/Title").GetComponent<TMP_Text>().font.name);
        Assert.Equal("MUSIC ON", Label("SettingPanel/Music/Label"));
        Assert.Equal("TUTORIAL", Label("SettingPanel/Tutorial/Label"));
        Assert.Equal("Close", GameObject.Find("SettingPanel/Close/Label").GetComponent<Text>().text);
        Click("SettingPanel/Languages/KR");
        Assert.Equal("음악 ON", Label("SettingPanel/Music/Label"));
        Assert.Equal("Font_KR", GameObject.Find("SettingPanel/Tutorial/Label").GetComponent<TMP_Text>().font.name);
        Assert.Equal("평가하기", Label("SettingPanel/RateUs/Label"));
        Assert.Equal(8, GameDataManager.Instance.chapterData.chapterList.Count);

        LoadingSceneManager.LoadScene("main_runtime");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime" && GameObject.Find("SettingBtn") != null, 10f));
        Click("SettingBtn");
        Engine.Step();
        Assert.Equal("설정", Label("SettingPanel/Title"));
        Assert.True(GameObject.Find("SettingPanel/Languages/KR").GetComponent<Toggle>().isOn);
    }

    // The chosen language's checkbox turns on-coloured with "ON", the others off.
    [Fact]
    public void CheckboxShowsOnAndOff()
    {
        OpenSettings();
        var cn = GameObject.Find("SettingPanel/Languages/CN").GetComponent<SettingCheckbox>();
        var jp = GameObject.Find("SettingPanel/Languages/JP").GetComponent<SettingCheckbox>();
        Assert.Equal(("ON", cn.OnColor), (cn.TextOnOff.text, cn.ToggleTarget.color));
        Click("SettingPanel/Languages/JP");
        Assert.Equal(("ON", jp.OnColor), (jp.TextOnOff.text, jp.ToggleTarget.color));
        Assert.Equal(("OFF", cn.OffColor), (cn.TextOnOff.text, cn.ToggleTarget.color));
    }

    // Chapter, tutorial and menu music with their ambience; one-shots return to the pool;
    // looping emitters are reused by name and fade out.
    [Fact]
    public void MusicAndSoundPlayback()
    {
        OpenSettings();
        GameDataManager.Instance.userData.selectChapterID = 2;
        SM.PlayBackgroundMusicBySelectedChapter();
        Assert.Equal(("Chapter3", "Chapter3Am"), (Music.LastPlayed, Ambience.LastPlayed));
        SM.PlayBackgroundMusicTutorial();
        Assert.Equal(("Chapter1", "Chapter1Am"), (Music.LastPlayed, Ambience.LastPlayed));
        SM.PlayMainBackground();
        Assert.Equal("MainMusic", Music.LastPlayed);
        Assert.False(Ambience.isPlaying);

        var shot = SM.PlaySoundOneTime(SM.JewelRewards);
        Assert.True(shot.isPlaying);
        Engine.RunSeconds(1.2f);
        Assert.False(shot.gameObject.activeSelf);

        var parent = Camera.main.transform;
        var draft = SM.PlaySoundInParent(SM.BoardDraft[0], parent, true, "Right Draft", "draftRight");
        Assert.Same(draft, SM.PlaySoundInParent(SM.BoardDraft[1], parent, true, "Right Draft", "draftRight"));
        Assert.Equal("TempAudio Right Draft", draft.name);
        SM.StopSound(draft, "draftRight");
        Engine.RunSeconds(0.2f);
        Assert.False(draft.isPlaying);
    }

    // A gift box schedules its local notification; delivering it clears the stored id.
    [Fact]
    public void GiftBoxSchedulesItsNotification()
    {
        OpenSettings();
        GameDataManager.Instance.ObtainAdBox(AdBox.AdBoxType.Min30);
        var note = NPBinding.NotificationService.Scheduled.Single();
        Assert.Equal("A Gift Box opened!", note.AndroidProperties.ContentTitle);
        Assert.InRange(note.FireDate, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(31));
        Assert.Equal(note.GetNotificationID(), PlayerPrefs.GetString("noti_1"));
        NPBinding.NotificationService.DeliverDue(note.FireDate);
        Assert.Equal("", PlayerPrefs.GetString("noti_1"));
    }

    // The first start shows the policy paragraphs until accepted; later starts skip it.
    [Fact]
    public void PrivacyConsentIsAskedOnceAndRemembered()
    {
        Engine.Boot("Intro");
        Engine.RunSeconds(5f);
        Assert.Equal("Intro", Scene);
        Assert.Contains("<size=47>What we keep</size>", GameObject.Find("Canvas/PrivacyPolicyPanel_Portrait/Text").GetComponent<Text>().text);
        Click("Canvas/PrivacyPolicyPanel_Portrait/Agree");
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
        Assert.Null(GameObject.Find("Canvas/PrivacyPolicyPanel_Portrait"));

        Engine.Reset();
        Engine.Boot("Intro");
        Engine.Step();
        Assert.Null(GameObject.Find("Canvas/PrivacyPolicyPanel_Portrait"));
    }

    // A screenshot is previewed, shared through the platform's sheet and saved with a notice.
    [Fact]
    public void ScreenshotIsSharedAndSaved()
    {
        OpenSettings();
        Application.platform = RuntimePlatform.Android;
        Click("SettingPanel/Screenshot");
        var shot = UnityEngine.Object.FindObjectOfType<ScreenshotManager>().m_Config.GetFirstActiveResolution().m_Texture;
        Assert.Same(shot, GameObject.Find("ShareCanvas/Preview").GetComponent<RawImage>().texture);
        Assert.False(GameObject.Find("ShareCanvas").GetComponent<ScreenShotShareManager>().facebookBtn.gameObject.activeSelf);
        Click("ShareCanvas/Share");
        Assert.Equal("I'm playing awesome game!", NPBinding.Sharing.Shown.Single().Text);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("ShareCanvas/Share");
        Assert.Same(shot, NativeShare.LastTexture);
        string file = ScreenshotTaker.lastTakeResolution.m_FileName;
        Click("ShareCanvas/Save");
        Assert.Equal(file, TextureExporter.LastPath);
        Assert.Equal("Save Complete", NPBinding.UI.LastMessage);
        Click("ShareCanvas/Close");
        Assert.Null(GameObject.Find("ShareCanvas"));
    }

    // Saved settings are obeyed at the next start: no menu music, no effects, labels OFF.
    [Fact]
    public void SavedSettingsAreObeyedAtTheNextStart()
    {
        OpenSettings(("musicISON", 0), ("sfxISON", 0), ("Iphone_shake_Andorid", 2));
        Assert.DoesNotContain("MainMusic", AudioSource.Played);
        Assert.Null(SM.PlaySoundOneTime(SM.CoinRewards));
        Assert.Equal("背景音乐 OFF", Label("SettingPanel/Music/Label"));
        Assert.Equal("音效 OFF", Label("SettingPanel/SFX/Label"));
        Assert.Equal("震动 OFF", Label("SettingPanel/Shake/Label"));
    }

    // Look-up rules (on a cached table with "-" texts): an unknown language reads English, a key missing in one language falls back to
    // English, "-" and a key missing everywhere give the default, and no table gives "".
    [Fact]
    public void LanguageFallback()
    {
        PlayerPrefs.SetString("LanguageDictionaly", "{\"t024\":{\"KR\":\"설정\",\"JP\":\"設定\",\"CN\":\"设置\",\"TW\":\"設定\",\"EN\":\"SETTINGS\"},"
            + "\"t051\":{\"KR\":\"-\",\"JP\":\"-\",\"CN\":\"给我们评分\",\"TW\":\"-\",\"EN\":\"Rate us\"}}");
        OpenSettings();
        Assert.Equal("SETTINGS", LanguageManager.GetStringByCountryCode("FR", "t024"));
        Assert.Null(LanguageManager.GetCurrentLanguageByCountryCode("t999"));
        Assert.Equal("?", LanguageManager.GetCurrentLanguageByCountryCode("t999", "?"));
        LanguageManager.SetLanguage("TW");
        Assert.Equal("?", LanguageManager.GetCurrentLanguageByCountryCode("t051", "?"));
        Assert.Equal("設定", LanguageManager.GetCurrentLanguageByCountryCode("t024"));
        Assert.Equal("教程", LanguageManager.GetLocalizedDic("FR")["t000"]);   // built-in tutorial texts
    }

    // The table is cached in PlayerPrefs and read from there at the next start; the chosen language is kept.
    [Fact]
    public void LanguageTableIsCachedAndCountryKeptAtStart()
    {
        OpenSettings();
        Assert.Contains("\"t024\"", PlayerPrefs.GetString("LanguageDictionaly"));
        PlayerPrefs.SetString("LanguageDictionaly", "{\"t024\":{\"KR\":\"k\",\"JP\":\"j\",\"CN\":\"cached\",\"TW\":\"t\",\"EN\":\"e\"}}");
        PlayerPrefs.SetString("CountryKey", "EN");
        Engine.Reset();
        OpenSettings();
        Assert.Equal("EN", LanguageManager.GetCountryCode());
        Assert.Equal("e", Label("SettingPanel/Title"));
    }

    // An element with an empty key no longer stops the later elements' font and text.
    [Fact]
    public void EmptyKeyDoesNotStopLaterLabels()
    {
        OpenSettings();
        var go = new GameObject("Labels");
        var first = new GameObject("A").AddComponent<TextMeshProUGUI>();
        var second = new GameObject("B").AddComponent<TextMeshProUGUI>();
        go.SetActive(false);
        go.AddComponent<LocalizedText>().elements = new[]
        {
            new LocalizedText.TextElement { key = "", textMeshProText = first },
            new LocalizedText.TextElement { key = "t026", textMeshProText = second },
        };
        go.SetActive(true);
        LanguageManager.SetLanguage("JP");
        Assert.Equal("Font_JP", second.font.name);
        Assert.Equal("効果音", second.text);
    }
}
