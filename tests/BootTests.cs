using System.Linq;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boot, loading screen, wallet, saves, level unlocks and the tuning file.
public class BootTests : GameTest
{
    private static GameDataManager GDM => GameDataManager.Instance;

    // A first run seeds the tables, names the player, waits for the privacy panel and the
    // intro, then the loading screen brings the opening (tutorial not done).
    [Fact]
    public void FirstRunSeedsTheSaveAndGoesToTheOpening()
    {
        Engine.Boot("Intro");
        Engine.RunSeconds(4f);
        Assert.Equal("Intro", Scene);
        foreach (var key in new[] { "flip_player_data", "flip_chapter_data", "flip_chapter_level_data", "flip_board_data", "flip_character_data" })
            Assert.NotEqual("", PlayerPrefs.GetString(key));
        Assert.Matches("^玩家_[0-9A-Z]{8}$", PlayerPrefs.GetString("Q_PlayerName"));

        Click("Canvas/PrivacyPolicyPanel_Portrait/Agree");
        Assert.True(Engine.RunUntil(() => Scene == "Opening", 10f));
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
    }

    // With the tutorial done, the next start reads the saved copy and goes to the menu with
    // the menu music.
    [Fact]
    public void LaterStartReadsTheSavedCopyAndGoesToTheMenu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        var saved = JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
        saved["userName"] = "Saved Rider";
        PlayerPrefs.SetString("flip_player_data", saved.ToString());

        BootTo("main_runtime");
        Assert.Equal("Saved Rider", GDM.userData.userName);
        Assert.Equal("MainMusic", AudioSource.Played.LastOrDefault());
    }

    // A chapter load shows the chapter card (title, one star sprite per difficulty point)
    // and the level title, then the target scene.
    [Fact]
    public void ChapterLoadShowsTheChapterCardThenTheScene()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
        var chapter = GDM.chapterData.GetChapterByID(0);
        LoadingSceneManager.LoadScene("main_runtime", null, chapter);
        Engine.RunFrames(3);
        Assert.Equal("LoadingScreen", Scene);
        Assert.Equal(chapter.chapterName, GameObject.Find("Canvas/ChapterLoading/Title").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(string.Concat(Enumerable.Repeat("<sprite=7>", chapter.difficulty)), GameObject.Find("Canvas/ChapterLoading/Stars").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("第" + GDM.GetCurrChapterLevel().LevleID + "关", GameObject.Find("Canvas/StageTitle/LevelText").GetComponent<Text>().text);
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 10f));
    }

    // A plain load fills the progress bar before the scene changes.
    [Fact]
    public void PlainLoadFillsTheProgressBar()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
        LoadingSceneManager.LoadScene("main_runtime");
        float fill = 0f;
        Assert.True(Engine.RunUntil(() =>
        {
            var bar = GameObject.Find("Canvas/NormalLoading/ProgressBar");
            if (bar != null) fill = bar.GetComponent<Image>().fillAmount;
            return Scene == "main_runtime";
        }, 10f));
        Assert.Equal(1f, fill);
    }

    // The wallet adds, reduces, compares (an exactly equal balance is enough) and saves.
    [Fact]
    public void WalletComparesAndSaves()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Opening");
        GDM.ClearCoin();
        GDM.AddCoin(1500L);
        Assert.True(GDM.LargerOrEqualsThan(1500L));
        Assert.True(GDM.EqualsCoin("1500"));
        Assert.False(GDM.LargerOrEqualsThan(1501L));
        GDM.ReduceCoin(500L);
        Assert.Equal("1k", GDM.GetLargeCoin());
        Assert.Equal("1,000", PlayerPrefs.GetString("flip_larget_coin"));

        int jewels = GDM.totalJewel;
        GDM.SaveJewelToRepositiory(7);
        GDM.SaveJewelToRepositiory(-3);   // a negative amount is a cost
        Assert.Equal(jewels + 4, PlayerPrefs.GetInt("flip_jewel"));
        GDM.SaveCoinToRepositiory(-400);
        Assert.Equal("600", GDM.GetLargeCoin());
    }

    // Progress saved by DataManager survives a restart.
    [Fact]
    public void SavedBoardsSurviveARestart()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Opening");
        Assert.False(GDM.boardArray[3].isBuy);
        GDM.boardArray[3].isBuy = true;
        DataManager.Instance.SaveBoardData();

        Engine.Reset();
        BootTo("Opening");
        Assert.True(GDM.boardArray[3].isBuy);
    }

    // Levels 0 and 1 are always open; others once unlocked.
    [Fact]
    public void LevelUnlockState()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Opening");
        Assert.True(GDM.GetCurrLevelIsUnlock(1));
        Assert.False(GDM.GetCurrLevelIsUnlock(4));
        GDM.SetCurrLevelVUnlock(4);
        Assert.True(GDM.GetCurrLevelIsUnlock(4));
        GDM.SetCurrChapterLevel(2);
        Assert.Equal(GDM.chapterLevels[2].LevleID, GDM.GetCurrLevel());
        Assert.Equal(GDM.chapterLevels[2], GDM.GetCurrChapterLevel());
    }

    // The tuning file is applied at boot, with item odds as fractions.
    [Fact]
    public void TuningFileIsApplied()
    {
        var tuning = JObject.Parse(Resources.Load<TextAsset>("globalProperties").text);
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Opening");
        Assert.Equal((float)tuning["magnetPercent"], GlobalProperties.magnetPercent);
        Assert.Equal((int)tuning["reviveJewel"], GlobalProperties.currentReviveJewel);
        Assert.InRange(GlobalProperties.magnetPercent, 0f, 1f);
    }
}
