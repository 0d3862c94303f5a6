using System.Linq;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The end of a run in a level scene: revive, game over, the board reward, the win screen and pause.
public class EndOfRunTests : GameTest
{
    private const string Revive = "UI/Canvas/LifeLost/Revive/";
    private const string Over = "UI/Canvas/GameOver/Panel/";
    private const string Pause = "UI/Canvas/Pause/Menu/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static GameManager GM => GameManager.Instance;
    private static SnowBoardPlayer Rider => LevelManager.Instance.CurrentPlayingCharacter;
    private static UIWinCanvas Win => GUIManager.Instance.UIWinCanvas.GetComponent<UIWinCanvas>();
    private static long Coins => long.Parse(GDM.GetLargeCoinStringN().Replace(",", ""));
    private static string Text(string path) => GameObject.Find(path).GetComponent<Graphic>() is Text t ? t.text : GameObject.Find(path).GetComponent<TMP_Text>().text;
    private static bool Shown(string path) => GameObject.Find(path) != null;

    /// <summary>Closes the game-over panel before an engine reset: its OnDisable fetches the AchievementManager, and one
    /// made during the reset would outlive it as the singleton of the next test. Drops the data a next level carries.</summary>
    private static void CloseGameOver()
    {
        if (GUIManager.IsExist()) GUIManager.Instance.GameOverScreen.SetActive(false);
        if (LevelManager.IsExist()) LevelManager.Instance.ClearMaintainedData();
    }

    public override void Dispose()
    {
        CloseGameOver();
        base.Dispose();
    }

    /// <summary>From the menu into the first chapter's level, until the run is on.</summary>
    private void Run()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        LevelManager.obtainedBoards?.Clear();
        BootTo("main_runtime");
        var chapter = GDM.chapterData.GetChapterByID(0);
        GDM.userData.selectChapterID = 0;
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName && GM.Status == GameManager.GameStatus.GameInProgress, 15f));
    }

    /// <summary>The rider crashes; 3.1 s later the lives are counted.</summary>
    private static void Crash()
    {
        LevelManager.Instance.KillCharacter(Rider, false);
        Assert.True(Engine.RunUntil(() => GM.Status != GameManager.GameStatus.GameInProgress, 3.5f));
    }

    /// <summary>A crash with no life left: straight to game over.</summary>
    private static void GameOver()
    {
        GM.SetLives(1);
        Crash();
        Assert.True(GUIManager.Instance.GameOverScreen.activeSelf);
    }

    private static void Finish()
    {
        LevelManager.Instance.GameFinish();
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.UIWinCanvas.activeSelf, 12f));
    }

    // A crash costs a life and opens the revive screen; its 5 s countdown ticks, a tap takes a second
    // off, and when it runs out the game is over.
    [Fact]
    public void CrashCountsDownToGameOver()
    {
        Run();
        Crash();
        Assert.Equal(GameManager.GameStatus.LifeLost, GM.Status);
        Assert.Equal(1, GM.CurrentLives);
        Assert.Equal(GUIManager.GameGUIState.LIFELOST, GUIManager.Instance.currentState);
        Assert.Equal("5", Text(Revive + "ContinueText"));
        Assert.True(Shown(Revive + "ReviveByAdBtn"));
        Assert.False(Shown(Revive + "ReviveByJewelBtn") || Shown(Revive + "ReviveByPackageBtn"));
        Engine.RunSeconds(1.2f);
        Assert.Equal("4", Text(Revive + "ContinueText"));
        Click(Revive + "CountBtn");
        Engine.Step();
        Assert.Equal("3", Text(Revive + "ContinueText"));
        Assert.InRange(GameObject.Find(Revive + "ContinueInnerCircle").GetComponent<Image>().fillAmount, 0.5f, 0.6f);
        Assert.Contains("CountDown", AudioSource.Played);

        Assert.True(Engine.RunUntil(() => GUIManager.Instance.GameOverScreen.activeSelf, 3f));
        Assert.InRange(Time.timeSinceLevelLoad, 3.5f + 3.1f + 3.7f, 3.5f + 3.1f + 4.1f + 0.2f);
        Assert.Equal(GameManager.GameStatus.GameOver, GM.Status);
        Assert.False(GUIManager.Instance.LifeLostScreen.activeSelf);
    }

    // A watched ad puts the rider back flying above the map it last entered; the run goes on, the countdown
    // no longer ends it, and the next revive costs twice as much.
    [Fact]
    public void AdRevivePutsTheRiderBackFlying()
    {
        Run();
        Engine.RunSeconds(2f);
        var map = LevelManager.Instance.LastEnterMap;
        Crash();
        Click(Revive + "ReviveByAdBtn");
        Assert.True(Engine.RunUntil(() => GM.Status == GameManager.GameStatus.GameInProgress, 1f));
        Assert.Equal(1, ExampleAd.VideoShows);
        Assert.True(GUIManager.Instance.InGameUIScreen.activeSelf);
        Assert.False(GUIManager.Instance.LifeLostScreen.activeSelf);
        Assert.Equal(map.transform.position.y + 3f, Rider.transform.position.y, 1);
        Assert.IsType<MiveVex.State.FlyState>(Rider.CurrentState());
        Assert.True(LevelManager.Instance.HasReviveByAds);
        Assert.False(GDM.isFirstDie);
        Assert.Equal(4, GlobalProperties.currentReviveJewel);
        Engine.RunSeconds(6f);
        Assert.False(GUIManager.Instance.GameOverScreen.activeSelf);
        Assert.Equal(GameManager.GameStatus.GameInProgress, GM.Status);
    }

    // With no ad ready the ad button leaves the countdown running to game over; a failed ad ends the game at once.
    [Fact]
    public void NoAdOrAFailedAdEndsTheGame()
    {
        Run();
        Crash();
        Application.platform = RuntimePlatform.Android;
        ExampleAd.VideoReady = false;
        Click(Revive + "ReviveByAdBtn");
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.GameOverScreen.activeSelf, 5.5f));
        Assert.Equal(0, ExampleAd.VideoShows);

        CloseGameOver();
        Engine.Reset();
        Run();
        Crash();
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(Revive + "ReviveByAdBtn");
        Engine.RunSeconds(0.6f);
        Assert.True(GUIManager.Instance.GameOverScreen.activeSelf);
        Assert.Equal(GameManager.GameStatus.GameOver, GM.Status);
    }

    // Rules of the revive price: each revive doubles the jewel price; a later crash offers the revive only to
    // a player who holds that many jewels; a revive pack replaces the ad and one tap revives once; a new run
    // starts again at the base price.
    [Fact]
    public void RevivePriceDoublesAndPacksReviveOnce()
    {
        Run();
        GDM.userData.revival_pack = true;
        Crash();
        Assert.False(Shown(Revive + "ReviveByAdBtn"));
        Click(Revive + "ReviveByPackageBtn");
        Assert.Equal(GameManager.GameStatus.GameInProgress, GM.Status);
        Assert.Equal(4, GlobalProperties.currentReviveJewel);

        GM.SetLives(2);
        GDM.AddJewel(4 - GDM.totalJewel);
        Crash();
        Assert.True(GUIManager.Instance.LifeLostScreen.activeSelf);
        Click(Revive + "ReviveByPackageBtn");
        Assert.Equal(8, GlobalProperties.currentReviveJewel);

        GM.SetLives(2);
        Crash();
        Assert.False(GUIManager.Instance.LifeLostScreen.activeSelf);
        Assert.True(GUIManager.Instance.GameOverScreen.activeSelf);
        GDM.ResetIngameData();
        Assert.Equal(2, GlobalProperties.currentReviveJewel);
    }

    // The game-over panel shows the distance and counts up the run's coins, which the wallet
    // gets; the double button comes after 1 s, Home and Gallery after 3 s and Retry after 5 s. Home goes to the menu
    // at the highest level.
    [Fact]
    public void GameOverShowsTheRunAndLeavesHome()
    {
        Run();
        Engine.RunSeconds(3f);
        long coins = Coins;
        GameOver();
        int distance = GDM.GetDistance(), run = GDM.ingameTotalCoin;
        Assert.True(run > 0);
        Assert.Equal(distance + "m", Text(Over + "CurrentScoreText"));
        Assert.Equal(distance + "/1,500m", Text(Over + "Distance"));
        Assert.Equal(coins + run, Coins);
        Assert.False(Shown(Over + "Double") || Shown(Over + "Buttons"));
        Assert.True(Engine.RunUntil(() => Shown(Over + "Double"), 1.5f));
        Assert.Equal(run.ToString("n0"), Text(Over + "ObtainCoins"));
        Assert.Equal(distance, GameObject.Find(Over + "Distance Bar").GetComponent<Slider>().value);
        Engine.RunSeconds(2.1f);
        Assert.True(Shown(Over + "Buttons/Home") && Shown(Over + "Buttons/Gallery"));
        Assert.False(Shown(Over + "Buttons/Retry"));
        Engine.RunSeconds(2f);
        Assert.True(Shown(Over + "Buttons/Retry"));

        GDM.userData.optionalMaxLevel = 3;
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_4", "0");
        Click(Over + "Buttons/Home");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 5f));
        Assert.Equal(3, GDM.userData.selectedLevelIndex);
    }

    // Gallery leaves for the menu and opens the chapter's gallery there; Retry also goes to the menu.
    [Fact]
    public void GameOverGalleryAndRetryGoToTheMenu()
    {
        Run();
        GameOver();
        Engine.RunSeconds(5.1f);
        Click(Over + "Buttons/Gallery");
        Assert.True(Engine.RunUntil(() => Shown("MainUI/Canvas/GalleryOverlay"), 6f));
        Assert.Equal("main_runtime", Scene);

        CloseGameOver();
        Engine.Reset();
        Run();
        GameOver();
        Engine.RunSeconds(5.1f);
        Click(Over + "Buttons/Retry");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 5f));
    }

    // The rules of the game-over coins: with a combined multiplier m (board × lucky wheel) the panel shows
    // the run's coins × m and pays them, the coins banked at the run's end and the share above them; after a failed
    // ad the double button comes back and nothing is paid; a watched one hides it, counts up to twice and pays as
    // much again, once.
    [Fact]
    public void DoubleCoinsWithAnAdPaysOnce()
    {
        Run();
        GDM.ObtainCoin(100);
        DataManager.Instance.SetTurntableRewardMultiple(3);
        long coins = Coins;
        GameOver();
        int run = GDM.ingameTotalCoin;
        Assert.Equal(coins + 3 * run, Coins);
        Assert.True(Engine.RunUntil(() => Shown(Over + "Double"), 1.5f));
        Assert.Equal((3 * run).ToString("n0"), Text(Over + "ObtainCoins"));
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(Over + "Double");
        Engine.RunSeconds(0.6f);
        Assert.True(Shown(Over + "Double"));
        Assert.Equal(coins + 3 * run, Coins);

        Click(Over + "Double");
        Assert.False(Shown(Over + "Double"));
        Engine.RunSeconds(3f);
        Assert.Equal((6 * run).ToString("n0"), Text(Over + "ObtainCoins"));
        Assert.Equal(coins + 6 * run, Coins);
        Assert.False(Shown(Over + "Double"));
        Assert.Equal(2, ExampleAd.VideoShows);
    }

    // A board won in the win screen's draw waits for the next game over, here a death in the
    // next level with a life left but too few jewels to revive: the status is GameOver and the new-board screen
    // flashes open with its name and spinning model, OK equips it, and the next board (or the game-over panel)
    // follows; one tap moves one board on and the models do not pile up.
    [Fact]
    public void WonBoardsShowBeforeGameOver()
    {
        Run();
        Finish();
        UnityEngine.Random.InitState(5);
        Click("Bonus Btn");
        Assert.True(Engine.RunUntil(() => LevelManager.obtainedBoards.Count == 1, 12f));
        var won = LevelManager.obtainedBoards[0];
        Click("next Button");
        Assert.True(Engine.RunUntil(() => Scene == "Seoul" && GM.Status == GameManager.GameStatus.GameInProgress, 15f));
        var other = GDM.boardArray.First(b => b != won && b.index != GDM.userData.selectedBoardIndex);
        LevelManager.obtainedBoards.Add(other);
        Crash();
        Assert.Equal(1, GM.CurrentLives);
        Assert.Equal(GameManager.GameStatus.GameOver, GM.Status);

        const string screen = "UI/Canvas/Gallery/Board Reward/Screen/";
        Assert.Equal(GUIManager.GameGUIState.GALLERY, GUIManager.Instance.currentState);
        Assert.False(GUIManager.Instance.TouchController.activeSelf);
        Engine.RunSeconds(0.6f);
        Assert.Equal(won.name, Text(screen + "Name"));
        Assert.True(CameraBehavior.Instance.GetComponent<MobileBlur>().enabled);
        var spawn = GameObject.Find(screen + "Spawn").transform;
        Assert.Equal(1, spawn.childCount);
        float turn = spawn.localEulerAngles.y;
        Engine.RunSeconds(1f);
        Assert.Equal(turn + 45f, spawn.localEulerAngles.y, 0);

        Click(screen + "OK");
        Assert.Equal(won.index, GDM.userData.selectedBoardIndex);
        Engine.RunSeconds(0.6f);
        Assert.Equal(other.name, Text(screen + "Name"));
        Engine.Step();
        Assert.Equal(1, spawn.childCount);
        Click(screen + "OK");
        Assert.Equal(other.index, GDM.userData.selectedBoardIndex);
        Assert.Empty(LevelManager.obtainedBoards);
        Assert.True(GUIManager.Instance.GameOverScreen.activeSelf);
        Assert.True(GUIManager.Instance.TouchController.activeSelf);
    }

    // At the finish the win screen slides in over the blurred run with the level, the coins (×3 on the
    // ad button), a tenth more of the lottery gauge, the short run's sound and the exp; the next level is unlocked.
    [Fact]
    public void FinishShowsTheResults()
    {
        Run();
        Engine.RunSeconds(2f);
        Finish();
        Assert.False(GUIManager.Instance.InGameUIScreen.activeSelf);
        Assert.True(CameraBehavior.Instance.GetComponent<MobileBlur>().enabled);
        Assert.Equal("第1关", Win.GetChildByName("Top").GetComponent<Text>().text);
        Assert.True(Win.Cion > 0);
        Assert.Equal(Win.Cion.ToString(), Text("UI/Canvas/Win/Ciontext"));
        Assert.Equal((Win.Cion * 3).ToString(), Text("UI/Canvas/Win/Ciontext_1"));
        Assert.Equal(0.1f, Win.GetChildByName("Raffle").GetComponent<Image>().fillAmount, 3);
        Assert.True(Shown("ADBtn_3"));
        Assert.False(Shown("ADBtn"));
        Assert.Equal(1, GDM.userData.optionalMaxLevel);
        Assert.True(GDM.chapterLevels[1].isUnLuck);
        Assert.Contains("LevelFailure", AudioSource.Played);
        Engine.RunSeconds(1.1f);
        Assert.Equal(Vector3.zero, Win.RewardScreen.localPosition);
        Assert.True(Win.GetChildByName("ADBtn_3").GetComponent<Animator>().enabled);
        Assert.True(GDM.userData.Exp > 0);
    }

    // Collect hides the reward buttons, pays the level's jewels and coins once and goes home.
    [Fact]
    public void CollectPaysTheRewardsOnceAndGoesHome()
    {
        Run();
        Finish();
        long coins = Coins;
        int jewels = GDM.totalJewel, cion = Win.Cion;
        Win.Juwel = 2;
        Click("OrdinaryBtn");
        Assert.False(Shown("OrdinaryBtn") || Shown("ADBtn_3"));
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 6f));
        Assert.Equal(coins + cion, Coins);
        Assert.Equal(jewels + 2, GDM.totalJewel);
    }

    // A failed ×3 ad pays nothing and leaves the button; a watched one pays three times the coins.
    [Fact]
    public void TripleCoinsOnlyAfterAWatchedAd()
    {
        Run();
        Finish();
        long coins = Coins;
        int cion = Win.Cion;
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click("ADBtn_3");
        Engine.RunSeconds(3f);
        Assert.Equal(coins, Coins);
        Assert.True(Shown("ADBtn_3"));
        Click("ADBtn_3");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 7f));
        Assert.Equal(coins + 3 * cion, Coins);
    }

    // Next level loads the next chapter in play order with the run's distance carried.
    [Fact]
    public void NextLevelLoadsTheNextChapter()
    {
        Run();
        Finish();
        Click("next Button");
        Assert.True(Engine.RunUntil(() => Scene == "Seoul", 8f));
        Assert.Equal(6, GDM.userData.selectChapterID);
        Assert.NotNull(LevelManager.maintainedData);
    }

    // Rules of the results: the level's gold (×1.1 for the first character's skill), halved and scaled by the share
    // of the goal run when short of it, only scaled (uncapped) past it; the jewels only with a full goal bar; the
    // level's exp by that share (×1.5 when short), a level gained at the table's threshold; a full lottery gauge
    // swaps the ×3 button for the lottery.
    [Fact]
    public void ResultsFollowTheGoalShare()
    {
        Run();
        PlayerPrefs.SetFloat("Multiple_Lottery", 0.9f);
        Engine.RunSeconds(2f);
        var level = GDM.GetCurrChapterLevel();
        level.goalDistance = GDM.GetDistance() * 4;
        TableManager.Instance.LevelConfiguration(GDM.GetCurrLevel()).score = 100000;   // the coin goal out of reach
        Finish();
        float rate = (float)GDM.GetDistance() / level.goalDistance;
        Assert.Equal(Mathf.CeilToInt(110 * 0.5f * rate), Win.Cion);
        Assert.Equal(0, Win.Juwel);
        Assert.Equal(Mathf.CeilToInt(60 * rate * 1.5f), GDM.userData.Exp);
        Assert.True(Shown("ADBtn"));
        Assert.False(Shown("ADBtn_3"));

        level.goalDistance = GDM.GetDistance() / 2;
        rate = (float)GDM.GetDistance() / level.goalDistance;
        InGameUICanvasComp.Instance.Fill.fillAmount = 1f;
        GDM.userData.Exp = 90;
        Win.Win(1, 0);
        Assert.Equal(Mathf.CeilToInt(110 * rate), Win.Cion);
        Assert.Equal(2, Win.Juwel);
        Assert.Equal(2, GDM.userData.Level);
        Assert.Equal(50, GDM.userData.Exp);
    }

    // The pause button freezes the run under the pause menu with the totals; Resume counts 3-2-1 in real
    // time and the run goes on; the music, sound and vibration switches flip; Restart reloads the level and Home
    // leaves for the menu.
    [Fact]
    public void PauseResumesAfterACountdown()
    {
        Run();
        Click("UI/Canvas/InGame/Pause Btn");
        Assert.Equal(GameManager.GameStatus.Paused, GM.Status);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GDM.totalJewel.ToString("n0"), Text(Pause + "jewelText"));
        Assert.Equal(GDM.GetLargeCoin(), Text(Pause + "coinText"));
        Assert.Equal("0", Text(Pause + "totalCollectStars"));
        float z = Rider.transform.position.z;
        Engine.RunSeconds(1f);
        Assert.Equal(z, Rider.transform.position.z);

        bool music = SoundManager.Instance.MusicOn;
        Click(Pause + "Music");
        Assert.NotEqual(music, SoundManager.Instance.MusicOn);
        bool shake = GDM.IsOpenShake(0);
        Click(Pause + "Shake");
        Assert.NotEqual(shake, GDM.IsOpenShake(0));

        Click(Pause + "Resume");
        Assert.False(GUIManager.Instance.PauseScreen.activeSelf);
        Assert.Equal("3", Text("UI/Canvas/Countdown"));
        Engine.RunSeconds(1.5f);
        Assert.Equal("2", Text("UI/Canvas/Countdown"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Engine.RunUntil(() => GM.Status == GameManager.GameStatus.GameInProgress, 2f));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("UI/Canvas/Countdown"));

        Click("UI/Canvas/InGame/Pause Btn");
        Click(Pause + "Restart");
        Assert.True(Engine.RunUntil(() => Scene == "LoadingScreen", 1f));
        Assert.True(Engine.RunUntil(() => Scene == "Arctic" && GM.Status == GameManager.GameStatus.GameInProgress, 15f));
        Click("UI/Canvas/InGame/Pause Btn");
        Click(Pause + "Home");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 5f));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("MainMusic", AudioSource.Played);
    }
}
