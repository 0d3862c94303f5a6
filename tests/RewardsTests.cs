using System;
using System.Globalization;
using System.Linq;
using MiveVex;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Daily check-in, offline rental, player level awards and the coin-upgrade overlay.
public class RewardsTests : GameTest
{
    private static GameDataManager GDM => GameDataManager.Instance;
    private static MainUITransition UI => MainUITransition.Instance;
    private static GameObject CheckIn => UI.gradePanels[0];

    private void Menu(int level = 1, string coins = null)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        var player = JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
        player["Level"] = level;
        PlayerPrefs.SetString("flip_player_data", player.ToString());
        if (coins != null) PlayerPrefs.SetString("flip_larget_coin", coins);
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    private static string TextOf(string path) => GameObject.Find(path).GetComponent<Text>().text;
    private static long Coins() => long.Parse(PlayerPrefs.GetString("flip_larget_coin", "0"), NumberStyles.AllowThousands);
    private static int Packed(DateTime d) => (d.Year * 100 + d.Month) * 100 + d.Day;
    private static long Now => DateTime.UtcNow.ToJavascriptTicks();

    private static void Reopen(GameObject panel)
    {
        panel.SetActive(false);
        panel.SetActive(true);
    }

    private static float Rate()
    {
        float rate = 0;
        foreach (var b in GDM.boardArray.Where(b => b.isBuy)) rate += b.perEarning;
        return rate;
    }

    // The menu opens an unclaimed day, which pays once; reopened the same day it offers no
    // claim; with the stored date moved back a day it pays day 2.
    [Fact]
    public void CheckInPaysDayOneOnceAndDayTwoTheNextDay()
    {
        Menu();
        int jewels = GDM.totalJewel;
        Assert.True(CheckIn.activeSelf);
        Assert.Null(GameObject.Find("PunchTheClock/Close"));
        Assert.Equal("10", TextOf("PunchTheClock/Claim/Receive"));
        Click("PunchTheClock/Claim/Receive");
        Assert.Equal(jewels + 10, GDM.totalJewel);
        Assert.Equal(Packed(DateTime.Now), PlayerPrefs.GetInt("Q_PunchTheClockTime"));
        Engine.RunSeconds(0.6f);
        Assert.False(CheckIn.activeSelf);

        Click("PunchTheClockBtn");
        Assert.Null(GameObject.Find("PunchTheClock/Claim/Receive"));
        Assert.NotNull(GameObject.Find("PunchTheClock/Day1/OK"));
        Click("PunchTheClock/Close");
        Engine.RunSeconds(0.6f);
        Assert.Equal(jewels + 10, GDM.totalJewel);

        PlayerPrefs.SetInt("Q_PunchTheClockTime", Packed(DateTime.Now.AddDays(-1)));
        Click("PunchTheClockBtn");
        Assert.Equal("20", TextOf("PunchTheClock/Claim/Receive"));
        Click("PunchTheClock/Claim/Receive");
        Assert.Equal(jewels + 30, GDM.totalJewel);
        Assert.Equal(2, PlayerPrefs.GetInt("Q_PunchTheClockTotalNumber"));
    }

    // The ad pays double and claims the day; a failed ad pays nothing and leaves it open.
    [Fact]
    public void CheckInAdPaysDoubleOnlyWhenWatched()
    {
        Menu();
        int jewels = GDM.totalJewel;
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click("PunchTheClock/Claim/Double");
        Engine.RunSeconds(1f);
        Assert.Equal(jewels, GDM.totalJewel);
        Assert.True(CheckIn.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Q_PunchTheClockTotalNumber"));

        Click("PunchTheClock/Claim/Double");
        Engine.RunSeconds(1f);
        Assert.Equal(jewels + 20, GDM.totalJewel);
        Assert.False(CheckIn.activeSelf);
    }

    // The day count wraps every seven: a week finished today shows all seven marks; on the next
    // day the row starts again at day 1.
    [Fact]
    public void CheckInWeekWrapsAfterSevenDays()
    {
        PlayerPrefs.SetInt("Q_PunchTheClockTotalNumber", 7);
        PlayerPrefs.SetInt("Q_PunchTheClockTime", Packed(DateTime.Now));
        Menu();
        Assert.False(CheckIn.activeSelf);
        Click("PunchTheClockBtn");
        for (int d = 1; d <= 7; d++) Assert.NotNull(GameObject.Find("PunchTheClock/Day" + d + "/OK"));

        PlayerPrefs.SetInt("Q_PunchTheClockTime", Packed(DateTime.Now.AddDays(-1)));
        Reopen(CheckIn);
        for (int d = 1; d <= 7; d++) Assert.Null(GameObject.Find("PunchTheClock/Day" + d + "/OK"));
        Assert.Equal("10", TextOf("PunchTheClock/Claim/Receive"));
    }

    // Two hours away pay the boards' per-second rate for that time; the claim is recorded,
    // so the panel opened again pays next to nothing.
    [Fact]
    public void OfflineRentalPaysTheTimeAwayOnce()
    {
        PlayerPrefs.SetString("Q_QuitGame", (Now - 2 * 3600 * 1000L).ToString());
        Menu();
        var panel = UI.offlineRevenue;
        Assert.True(panel.activeSelf);
        Assert.Equal("离线出租金", TextOf("OfflineRevenue/Title"));
        long paid = long.Parse(TextOf("OfflineRevenue/Coin"), NumberStyles.AllowThousands);
        Assert.InRange(paid, (long)(Rate() * 7200), (long)(Rate() * 7260));
        Click("OfflineRevenue/Receive");
        Assert.Equal(paid, Coins());
        Assert.False(panel.activeSelf);
        Assert.InRange(long.Parse(PlayerPrefs.GetString("Q_QuitGame")), Now - 60000, Now);

        panel.SetActive(true);
        Assert.InRange(long.Parse(TextOf("OfflineRevenue/Coin"), NumberStyles.AllowThousands), 0, (long)(Rate() * 60));
    }

    // The x2 ad pays double and offers the x5 ad, which pays five times more and closes.
    [Fact]
    public void OfflineRentalAdsPayTwiceThenFiveTimes()
    {
        PlayerPrefs.SetString("Q_QuitGame", (Now - 10 * 3600 * 1000L).ToString());
        Menu();
        long paid = long.Parse(TextOf("OfflineRevenue/Coin"), NumberStyles.AllowThousands);
        Click("OfflineRevenue/Double");
        Engine.RunSeconds(1f);
        Assert.Equal(2 * paid, Coins());
        Assert.Null(GameObject.Find("OfflineRevenue/Receive"));
        Assert.Equal("五倍出租金", TextOf("OfflineRevenue/Title"));
        Click("OfflineRevenue/Five");
        Engine.RunSeconds(1f);
        Assert.Equal(7 * paid, Coins());
        Assert.False(UI.offlineRevenue.activeSelf);
    }

    // The amount: each bought board adds its per-second rate; time away counts up to 8 hours. Later
    // in the session the panel stays shut.
    [Fact]
    public void OfflineAmountIsTheBoardsRateCappedAtEightHours()
    {
        PlayerPrefs.SetString("Q_QuitGame", (Now - 10 * 3600 * 1000L).ToString());
        Menu();
        Assert.Equal(((long)(Rate() * 480 * 60)).ToString("N0"), TextOf("OfflineRevenue/Coin"));
        GDM.boardArray[1].isBuy = true;
        Reopen(UI.offlineRevenue);
        Assert.True(Rate() > GDM.boardArray[0].perEarning);
        Assert.Equal(((long)(Rate() * 480 * 60)).ToString("N0"), TextOf("OfflineRevenue/Coin"));

        SceneManager.LoadScene("main_runtime");
        Engine.RunFrames(3);
        Assert.False(UI.offlineRevenue.activeSelf);
    }

    // With no quit time saved (a first start) the panel stays shut.
    [Fact]
    public void NoOfflineRentalOnAFirstStart()
    {
        Menu();
        Assert.False(UI.offlineRevenue.activeSelf);
    }

    // A level above the last rewarded one opens its gem reward, paid once.
    [Fact]
    public void LevelRewardIsPaidOnce()
    {
        Menu(level: 3);
        int jewels = GDM.totalJewel, diamond = GDM.PlayerEXP.First(e => e.level == 2).diamond;
        Assert.True(UI.playerLevelAward.activeSelf);
        Assert.Equal("恭喜升到3级", TextOf("PlayerLevelAward/Level"));
        Assert.Equal((diamond * 3).ToString(), TextOf("PlayerLevelAward/Triple"));
        Click("PlayerLevelAward/Receive");
        Assert.Equal(jewels + diamond, GDM.totalJewel);
        Assert.Equal(3, PlayerPrefs.GetInt("Q_LastAwardLevel"));
        Assert.False(UI.playerLevelAward.activeSelf);

        SceneManager.LoadScene("main_runtime");
        Engine.RunFrames(3);
        Assert.False(UI.playerLevelAward.activeSelf);
    }

    // The ad pays three times; a failed ad closes the panel unpaid and the reward stays due.
    [Fact]
    public void LevelRewardAdPaysTripleOnlyWhenWatched()
    {
        Menu(level: 3);
        int jewels = GDM.totalJewel, diamond = GDM.PlayerEXP.First(e => e.level == 2).diamond;
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click("PlayerLevelAward/Triple");
        Engine.RunSeconds(1f);
        Assert.Equal(jewels, GDM.totalJewel);
        Assert.False(UI.playerLevelAward.activeSelf);
        Assert.Equal(1, DataManager.Instance.GetLastAwardLevel());

        UI.playerLevelAward.SetActive(true);
        Click("PlayerLevelAward/Triple");
        Engine.RunSeconds(1f);
        Assert.Equal(jewels + 3 * diamond, GDM.totalJewel);
        Assert.Equal(3, DataManager.Instance.GetLastAwardLevel());
    }

    // The badge shows the level; at the top level the bar is full.
    [Fact]
    public void BadgeShowsTheLevel()
    {
        Menu(level: 20);
        Assert.Equal(20, GDM.PlayerEXP.Length);
        Assert.Equal("20", TextOf("PlayerGrade/Level"));
        Assert.Equal(1f, GameObject.Find("PlayerGrade/Exp").GetComponent<Image>().fillAmount);
    }

    // The overlay slides in with both grades; an upgrade spends its cost and
    // raises the grade; one the coins do not cover is grey and refused; the overlay slides out.
    [Fact]
    public void CoinOverlayUpgradesWithCoinsAndCloses()
    {
        Menu(coins: "1000");
        Click("CoinCultivateBtn");
        Assert.Equal(MainUITransition.COIN, MainUITransition.CURRENT_OVERLAY);
        Assert.Equal("挂机金币+1", TextOf("CoinOverlay/Interface/Offline"));
        Assert.Equal("200", TextOf("Interface/OfflineUpgrade/Cost"));
        Click("Interface/OfflineUpgrade");
        Assert.Equal(800, Coins());
        Assert.Equal(2, PlayerPrefs.GetInt("Q_OfflineCoinGrade"));
        Assert.Equal("挂机金币+2", TextOf("CoinOverlay/Interface/Offline"));
        Click("Interface/LevelUpgrade");
        Assert.Equal(500, Coins());
        Assert.Equal("关卡金币+5%", TextOf("CoinOverlay/Interface/Level"));
        Assert.Equal("upgrade_button_grey", GameObject.Find("Interface/LevelUpgrade").GetComponent<Image>().sprite.name);

        Click("Interface/LevelUpgrade");
        Assert.Equal(500, Coins());
        Assert.Equal(2, PlayerPrefs.GetInt("Q_LevelCoinAddition"));

        Click("CoinOverlay/Interface/Close");
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
        Engine.RunSeconds(1.1f);
        Assert.False(UI.coinOverlay.activeSelf);
    }

    // The first opening shows the guide once the overlay is up; its tap moves it to the
    // level bonus, and it hides after 3 s; later openings show none.
    [Fact]
    public void CoinGuideShowsOnce()
    {
        Menu();
        Click("CoinCultivateBtn");
        Assert.Null(GameObject.Find("CoinOverlay/Guide"));
        Engine.RunSeconds(1.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("coin_guide_bool"));
        Click("CoinOverlay/Guide/AlphaBtn");
        Assert.Equal("升级后关卡通关获得更多金币", TextOf("CoinOverlay/Guide/Hint"));
        Assert.Null(GameObject.Find("Guide/AlphaBtn"));
        Engine.RunSeconds(3.1f);
        Assert.Null(GameObject.Find("CoinOverlay/Guide"));

        Click("CoinOverlay/Interface/Close");
        Engine.RunSeconds(1.1f);
        Click("CoinCultivateBtn");
        Engine.RunSeconds(1.1f);
        Assert.Null(GameObject.Find("CoinOverlay/Guide"));
    }
}
