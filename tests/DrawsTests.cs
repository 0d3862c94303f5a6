using System;
using System.Linq;
using System.Reflection;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The win-screen multiplier reel, the lucky wheel and the skateboard draw.
public class DrawsTests : GameTest
{
    private const string Wheel = "MainUI/Canvas/LuckyWheel";
    private const string W = "UI/Canvas/Win/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static long Now => MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
    private static long Coins => long.Parse(GDM.GetLargeCoinStringN().Replace(",", ""));
    private static UIWinCanvas WinCanvas => GUIManager.Instance.UIWinCanvas.GetComponent<UIWinCanvas>();
    private static string TextOf(string path) => GameObject.Find(path).GetComponent<Text>().text;
    private static string StateOf(string path) => GameObject.Find(path).GetComponent<Animator>().CurrentState;

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
    }

    /// <summary>The win screen at the end of the first chapter's level, its lottery gauge full and 120 coins won.</summary>
    private void Win()
    {
        Menu();
        PlayerPrefs.SetFloat("Multiple_Lottery", 0.9f);
        var chapter = GDM.chapterData.GetChapterByID(0);
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress, 15f));
        LevelManager.Instance.GameFinish();
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.UIWinCanvas.activeSelf, 12f));
        WinCanvas.Cion = 120;
    }

    /// <summary>The reel child resting in the window (y 0) once a reel has centred.</summary>
    private static Transform Centred(string reel) =>
        GameObject.Find(reel).transform.Cast<Transform>().Single(t => Mathf.Abs(t.localPosition.y) < 1f);

    private static int OwnedBoards => GDM.boardArray.Count(b => b.isBuy);

    // The full gauge opens the reel; the ad starts it, it spins, stops with the rolled
    // multiplier centred, and the level coins are paid times that multiplier before the menu comes back.
    [Fact]
    public void WinReelPaysTheLevelCoinsTimesTheMultiplier()
    {
        Win();
        long coins = Coins;
        Click("ADBtn");
        var draw = GameObject.Find(W + "CoinLuckDraw").GetComponent<CoinLuckDraw>();
        Assert.Equal("X10", TextOf(W + "CoinLuckDraw/Reel/X0"));
        Assert.Equal("CoinLuckDrawBg", StateOf(W + "CoinLuckDraw/Bg"));
        Engine.RunSeconds(1.1f);
        Assert.Null(GameObject.Find(W + "CoinLuckDraw/Bg"));

        Click(W + "CoinLuckDraw/StartBtn");
        Assert.True(Engine.RunUntil(() => draw.multiple > 0, 1f));
        Assert.Equal("Rocker", StateOf(W + "CoinLuckDraw/Lever"));
        Assert.True(Engine.RunUntil(() => WinCanvas.Double > 1, 10f));
        Assert.InRange(draw.multiple, 4, 10);
        Assert.Equal(draw.multiple, WinCanvas.Double);
        Assert.Equal("X" + draw.multiple, Centred(W + "CoinLuckDraw/Reel").GetComponent<Text>().text);
        Assert.True(draw.upgrade03.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetFloat("Multiple_Lottery"));
        Assert.Equal("-1", PlayerPrefs.GetString("QY_SkateboardDrawTime"));

        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 15f));
        Assert.Equal(coins + 120 * draw.multiple, Coins);
    }

    // The reel opens only on a full gauge; it closes before a spin, a failed ad starts nothing,
    // and once spinning neither a second tap nor Close does anything. Its multiplier table: 4 to 10,
    // weighted 9/10/15/30/15/10/10 in 99.
    [Fact]
    public void WinReelClosesOnlyBeforeASpin()
    {
        Win();
        var panel = WinCanvas.coinLuckDraw;
        WinCanvas.GetChildByName("Raffle").GetComponent<Image>().fillAmount = 0.9f;
        Click("ADBtn");
        Assert.False(panel.activeSelf);
        WinCanvas.GetChildByName("Raffle").GetComponent<Image>().fillAmount = 1f;
        Click("ADBtn");
        Click(W + "CoinLuckDraw/CloseBtn");
        Assert.False(panel.activeSelf);

        Click("ADBtn");
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(W + "CoinLuckDraw/StartBtn");
        Engine.RunSeconds(1f);
        Assert.Equal(0, panel.GetComponent<CoinLuckDraw>().multiple);
        Click(W + "CoinLuckDraw/StartBtn");
        Engine.RunSeconds(1f);
        int multiple = panel.GetComponent<CoinLuckDraw>().multiple;
        Assert.NotEqual(0, multiple);
        Click(W + "CoinLuckDraw/StartBtn");
        Click(W + "CoinLuckDraw/CloseBtn");
        Engine.RunSeconds(1f);
        Assert.True(panel.activeSelf);
        Assert.Equal(multiple, panel.GetComponent<CoinLuckDraw>().multiple);
        Assert.Single(Log, l => l.Contains("倍率：  "));

        var roll = typeof(CoinLuckDraw).GetMethod("SkateIndex", BindingFlags.Instance | BindingFlags.NonPublic);
        var counts = Enumerable.Range(0, 4000).Select(_ => (int)roll.Invoke(panel.GetComponent<CoinLuckDraw>(), null)).GroupBy(m => m).ToDictionary(g => g.Key, g => g.Count() / 4000f);
        Assert.Equal(new[] { 4, 5, 6, 7, 8, 9, 10 }, counts.Keys.OrderBy(k => k));
        float[] weights = { 9, 10, 15, 30, 15, 10, 10 };
        for (int m = 4; m <= 10; m++) Assert.InRange(counts[m], weights[m - 4] / 99f - 0.03f, weights[m - 4] / 99f + 0.03f);
    }

    // A draw time left from an earlier draw runs the payout fallback once, without a spin and
    // without an error, and is cleared.
    [Fact]
    public void StaleDrawTimeRunsTheFallbackOnce()
    {
        Win();
        PlayerPrefs.SetString("QY_SkateboardDrawTime", (Now - 7000).ToString());
        Click("ADBtn");
        Engine.Step();
        Assert.Equal("-1", PlayerPrefs.GetString("QY_SkateboardDrawTime"));
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        Assert.Equal(0, WinCanvas.Double);
    }

    // A free spin watches an ad, takes one of three spins and stamps the refill time; the wheel
    // cannot be closed while it turns; the prize pays when its window is closed.
    [Fact]
    public void FreeSpinTakesASpinAndPaysThePrize()
    {
        Menu();
        int jewels = GDM.totalJewel;
        Click("MainUI/Canvas/LuckyWheelBtn");
        Engine.Step();
        Assert.Equal("(3/3)", TextOf(Wheel + "/Count"));
        Assert.Equal("08:00:00", TextOf(Wheel + "/Refill"));
        var wheel = GameObject.Find(Wheel).GetComponent<MultipleCoinLuckDraw>();
        wheel.index = 2;
        Click(Wheel + "/FreeSpin");
        Engine.RunSeconds(1f);
        Assert.Equal("(2/3)", TextOf(Wheel + "/Count"));
        Assert.InRange(Now - long.Parse(DataManager.Instance.GetCountDown()), 0, 5000);
        Assert.StartsWith("07:59:", TextOf(Wheel + "/Refill"));
        Click(Wheel + "/Close");
        Assert.NotNull(GameObject.Find(Wheel));

        Assert.True(Engine.RunUntil(() => GameObject.Find(Wheel + "/Reward") != null, 6f));
        Assert.Equal("获取20钻石", TextOf(Wheel + "/Reward/Type"));
        Assert.Equal(jewels, GDM.totalJewel);
        Click(Wheel + "/Reward/OK");
        wheel.RewardWindowClose();
        Assert.Equal(jewels + 20, GDM.totalJewel);
        Click(Wheel + "/Close");
        Assert.Null(GameObject.Find(Wheel));
    }

    // With no free spin left the grey button shows and refuses; the three spins come back
    // together eight hours after the first was used. A gem spin needs 5 gems and takes them.
    [Fact]
    public void SpinsRunOutRefillTogetherAndGemsPayForSpins()
    {
        PlayerPrefs.SetInt("Q_TurntableSurplusNumber", 0);
        PlayerPrefs.SetString("Q_TurntableCountDown", (Now - 3600000).ToString());
        Menu();
        Click("MainUI/Canvas/LuckyWheelBtn");
        Engine.Step();
        Assert.Equal("(0/3)", TextOf(Wheel + "/Count"));
        Assert.StartsWith("06:59:", TextOf(Wheel + "/Refill"));
        Assert.Null(GameObject.Find(Wheel + "/FreeSpin"));
        Click(Wheel + "/FreeSpinGray");
        Engine.RunSeconds(1f);
        Assert.DoesNotContain(Log, l => l.Contains("wheel_tap"));

        Click(Wheel + "/GemSpin");
        Assert.Contains(Log, l => l.Contains("钻石不够"));
        GDM.AddJewel(7);
        var wheel = GameObject.Find(Wheel).GetComponent<MultipleCoinLuckDraw>();
        wheel.index = 3;
        Click(Wheel + "/GemSpin");
        Assert.Equal(2, GDM.totalJewel);
        Assert.True(Engine.RunUntil(() => GameObject.Find(Wheel + "/Reward") != null, 6f));
        long coins = Coins;
        Click(Wheel + "/Reward/OK");
        Assert.Equal(coins + 1440, Coins);

        DataManager.Instance.SetCountDown((Now - 8 * 3600000 - 1000).ToString());
        Engine.Step();
        Assert.Equal("(3/3)", TextOf(Wheel + "/Count"));
        Assert.NotNull(GameObject.Find(Wheel + "/FreeSpin"));
    }

    // The wheel's prize table: the six segments and their odds 10/50/3/2/30/5 in 100; the two
    // multiplier segments store ×3 and ×2, the others ×1.
    [Fact]
    public void WheelSegmentsFollowThePrizeTable()
    {
        Menu();
        Click("MainUI/Canvas/LuckyWheelBtn");
        var wheel = GameObject.Find(Wheel).GetComponent<MultipleCoinLuckDraw>();
        var roll = typeof(MultipleCoinLuckDraw).GetMethod("SetProbability", BindingFlags.Instance | BindingFlags.NonPublic);
        float[] odds = { 10, 50, 3, 2, 30, 5 };
        float[] stored = { 1, 3, 1, 1, 2, 1 };
        var counts = new int[6];
        for (int i = 0; i < 4000; i++)
        {
            int seg = (int)roll.Invoke(wheel, new object[] { -1 });
            counts[seg]++;
            Assert.Equal(stored[seg], DataManager.Instance.GetTurntableRewardMultiple());
        }
        for (int s = 0; s < 6; s++) Assert.InRange(counts[s] / 4000f, odds[s] / 100f - 0.03f, odds[s] / 100f + 0.03f);

        var finish = typeof(MultipleCoinLuckDraw).GetMethod("Finish", BindingFlags.Instance | BindingFlags.NonPublic);
        var angle = typeof(MultipleCoinLuckDraw).GetField("endAngle", BindingFlags.Instance | BindingFlags.NonPublic);
        string[] texts = { "获取5钻石", "下次通关，关卡金币X3", "获取20钻石", "获取1天挂机奖励，1.44k金币", "下次通关，关卡金币X2", "获取2小时挂机奖励，720金币" };
        for (int s = 0; s < 6; s++)
        {
            angle.SetValue(wheel, s * 60);
            finish.Invoke(wheel, null);
            Assert.Equal(texts[s], TextOf(Wheel + "/Reward/Type"));
        }
    }

    // The stored multiplier scales the next run's coins once, and the ten-minute window shows
    // as a countdown until it runs out.
    [Fact]
    public void WheelMultiplierAppliesOnceWithinItsWindow()
    {
        Menu();
        Engine.Step();
        Assert.Equal("幸运转盘", GDM.LuckyTurntableCountDown);
        Click("MainUI/Canvas/LuckyWheelBtn");
        UnityEngine.Random.InitState(7);
        Click(Wheel + "/FreeSpin");
        Assert.True(Engine.RunUntil(() => GameObject.Find(Wheel + "/Reward") != null, 7f));
        float multiple = DataManager.Instance.GetTurntableRewardMultiple();
        Assert.True(multiple > 1);
        Engine.Step();
        Assert.Matches(@"^00:(10:00|09:5\d)$", GDM.LuckyTurntableCountDown);

        Assert.Equal(multiple, DataManager.Instance.CoinAdditionTotalMultiplier());
        Assert.Equal(1f, DataManager.Instance.CoinAdditionTotalMultiplier());

        DataManager.Instance.SetTurntableRewardCountDown((Now - 600001).ToString());
        Engine.Step();
        Engine.Step();
        Assert.Equal("幸运转盘", GDM.LuckyTurntableCountDown);
    }

    // The win screen's bonus opens the board draw; the lever pulls, the reel lands on the
    // rolled board's icon and the board is given once (its price in coins if it is already owned).
    [Fact]
    public void BoardDrawLandsOnTheBoardAndPaysItOnce()
    {
        Win();
        int owned = OwnedBoards;
        long coins = Coins;
        UnityEngine.Random.InitState(5);
        Click("Bonus Btn");
        var draw = WinCanvas.skateboardDraw.GetComponent<SkateboardDraw>();
        Engine.Step();
        Assert.Equal("Rocker", StateOf(W + "SkateboardDraw/Lever"));
        Assert.True(Engine.RunUntil(() => OwnedBoards != owned || Coins != coins, 12f));
        Assert.Same(draw.rewardImage, Centred(W + "SkateboardDraw/Reel").GetComponent<Image>().sprite);
        Assert.True(OwnedBoards == owned + 1 && Coins == coins || OwnedBoards == owned && Coins > coins);
        owned = OwnedBoards;
        coins = Coins;
        draw.SkateboardAward();
        Click(W + "SkateboardDraw/CloseBtn");
        Assert.Equal(owned, OwnedBoards);
        Assert.Equal(coins, Coins);
        Assert.Equal("New State", draw.rockerAnimation.GetComponent<Animator>().CurrentState);
    }

    // The menu's draw (a task reward opens it through MainUIController) pays at once when it
    // is closed mid-spin, and resets its lever.
    [Fact]
    public void MenuBoardDrawClosedMidSpinPaysAtOnce()
    {
        PlayerPrefs.SetString("flip_larget_coin", "0");
        Menu();
        foreach (var b in GDM.boardArray) b.isBuy = true;
        long coins = Coins;
        SkateboardDraw.currLevel = 5;
        MainUIController.Instance.skateboardDraw.gameObject.SetActive(true);
        Engine.RunSeconds(1f);
        Click("MainUI/Canvas/SkateboardDraw/Close");
        Assert.False(MainUIController.Instance.skateboardDraw.gameObject.activeSelf);
        Assert.True(Coins > coins);
        Assert.Equal("New State", MainUIController.Instance.skateboardDraw.rockerAnimation.GetComponent<Animator>().CurrentState);
    }
}
