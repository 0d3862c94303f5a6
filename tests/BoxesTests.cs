using System;
using System.Linq;
using MiveVex;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The ad service, timed gift boxes, the ad balloon, idle coins and the test coins.
public class BoxesTests : GameTest
{
    private const string Overlay = "MainUI/Canvas/BoxOpenOverlay/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static long Now => MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
    private static long Coins => long.Parse(GDM.GetLargeCoinStringN().Replace(",", ""));
    private static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    private static string Text(string path) => Get<TextMeshProUGUI>(path).text;

    /// <summary>A box as a run saves it, ending msLeft from now.</summary>
    private static void SaveBox(AdBox.AdBoxType type, long msLeft) =>
        PlayerPrefs.SetString("flip_adbox_data" + (int)type, JsonConvert.SerializeObject(new AdBox { type = (int)type, startDate = Now, endDate = Now + msLeft }));

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
    }

    private static void OpenBoxScreen()
    {
        Click("MainUI/Canvas/BoxOpenButton");
        Engine.Step();
    }

    // A rewarded video reports Finished after it has played and stamps its key; a failed or
    // not-ready video reports Failed.
    [Fact]
    public void RewardedAdReportsAfterTheVideo()
    {
        Menu();
        ShowResult? result = null;
        AdManager.Instance.ShowRewardedAds("timeReward", r => result = r);
        Assert.Null(result);
        Engine.RunSeconds(0.6f);
        Assert.Equal(ShowResult.Finished, result);
        Assert.NotEqual("", PlayerPrefs.GetString("timeRewardTime", ""));
        Assert.Equal(1, PlayerPrefs.GetInt("timeReward"));

        ExampleAd.NextResult = Martian.ADResult.Failed;
        AdManager.Instance.ShowRewardedAds("timeReward", r => result = r);
        Engine.RunSeconds(0.6f);
        Assert.Equal(ShowResult.Failed, result);
        ExampleAd.VideoReady = false;
        result = null;
        AdManager.Instance.ShowRewardedAds("timeReward", r => result = r);
        Assert.Equal(ShowResult.Failed, result);
    }

    // Interstitials show on Android only; the Linux player shows none.
    [Fact]
    public void InterstitialShowsOnAndroidOnly()
    {
        Menu();
        AdManager.Instance.ShowInter();
        Assert.Contains("show inter -----------", Log);
        Assert.Equal(0, ExampleAd.InterstitialShows);
    }

    // A box found in a run is saved; back on the menu the small button counts down
    // with its model waiting, and turns complete when the time is up. No box hides the button.
    [Fact]
    public void BoxFoundInARunCountsDownOnTheMenuButton()
    {
        Menu();
        Assert.Null(GameObject.Find("MainUI/Canvas/BoxOpenButton"));
        GDM.ObtainAdBox(AdBox.AdBoxType.Min30);
        var saved = JsonConvert.DeserializeObject<AdBox>(PlayerPrefs.GetString("flip_adbox_data1"));
        Assert.InRange(saved.endDate - Now, 1790000, 1800000);

        SceneManager.LoadScene("main_runtime");
        Engine.RunFrames(2);
        var button = GameObject.Find("MainUI/Canvas/BoxOpenButton").GetComponent<BoxOpenButton>();
        Assert.Matches("^00:(29:5|30:00)", button.TimeText.text);
        Assert.True(button.TimeText.enabled && !button.BadgeImage.enabled);
        var model = button.ModelContainer.GetComponentInChildren<Animator>();
        Assert.Equal("Waiting", model.CurrentState);

        GDM.CurrentAdBox.endDate = Now - 1;
        Engine.Step();
        Assert.True(button.BadgeImage.enabled && !button.TimeText.enabled);
        Assert.Equal(1f, button.ProgressImage.fillAmount);
        Assert.Equal("Complete", model.CurrentState);
    }

    // The box screen shows each type's state, selects a type by its button, and has an info panel.
    [Fact]
    public void BoxScreenShowsEveryTypeAndSwitchesBetweenThem()
    {
        SaveBox(AdBox.AdBoxType.Min5, -1000);
        SaveBox(AdBox.AdBoxType.Min120, 3600000);
        Menu();
        OpenBoxScreen();
        Assert.Equal("稀有", Text(Overlay + "TitleText"));
        Assert.True(GameObject.Find(Overlay + "Boxes/Box0/Complete Img").activeSelf);
        Assert.StartsWith("00:59:", Text(Overlay + "Boxes/Box2/Time bobble"));
        Assert.Null(GameObject.Find(Overlay + "Boxes/Box1/Time bobble"));
        Assert.Null(GameObject.Find(Overlay + "TimeText"));

        Click(Overlay + "Boxes/Box2");
        Engine.Step();
        Assert.Equal("史诗", Text(Overlay + "TitleText"));
        Assert.StartsWith("00:59:", Text(Overlay + "TimeText"));
        Assert.True(GameObject.Find(Overlay + "Boxes/Box2/Down Img").activeSelf);

        Click(Overlay + "InfoBtn");
        Assert.NotNull(GameObject.Find(Overlay + "InfoPanel"));
        Click(Overlay + "ExitInfoBtn");
        Assert.Null(GameObject.Find(Overlay + "InfoPanel"));
        Click(Overlay + "CloseBtn");
        Assert.Null(GameObject.Find("MainUI/Canvas/BoxOpenOverlay"));
    }

    // A finished box plays its opening animation, then pays BoxProbability's roll, shows
    // the reward with the light effect, and OK moves on; a running box does not open.
    [Fact]
    public void OpeningAFinishedBoxPaysTheRollAfterTheAnimation()
    {
        SaveBox(AdBox.AdBoxType.Min5, -1000);
        SaveBox(AdBox.AdBoxType.Min360, 3600000);
        Menu();
        OpenBoxScreen();
        long before = Coins;
        var model = GameObject.Find(Overlay + "ModelContainer").GetComponentInChildren<AdboxContainer>();
        Click(Overlay + "OpenBtn");
        Assert.Equal("Open", model.GetComponent<Animator>().CurrentState);
        Assert.Equal("稀有", Text(Overlay + "TitleText"));
        Assert.Equal("", PlayerPrefs.GetString("flip_adbox_data0", ""));

        Engine.RunSeconds(1.1f);
        long paid = Coins - before;
        Assert.InRange(paid, 500, 9999);
        Assert.Equal("<sprite=5>" + paid, Text(Overlay + "TitleText"));
        Assert.True(model == null);
        Assert.NotNull(GameObject.Find(Overlay + "EffectObj"));

        Click(Overlay + "OKButton");
        Assert.Equal("传说", Text(Overlay + "TitleText"));
        Assert.Null(GameObject.Find(Overlay + "EffectObj"));
        Click(Overlay + "OpenBtn");
        Engine.RunSeconds(1.1f);
        Assert.Equal(before + paid, Coins);
        Assert.Equal("传说", Text(Overlay + "TitleText"));
    }

    // The complete badge on the menu button opens the box there and the reward popup shows it.
    [Fact]
    public void MenuBadgeOpensTheBoxIntoTheRewardPopup()
    {
        SaveBox(AdBox.AdBoxType.Min30, -1000);
        Menu();
        long before = Coins;
        Click("MainUI/Canvas/BoxOpenButton/Badge");
        long paid = Coins - before;
        Assert.InRange(paid, 5000, 49999);
        Assert.Equal("<sprite=5>" + paid, Text("MainUI/Canvas/RewardPopup/Panel/Title"));
        Assert.Null(GDM.CurrentAdBox);
        Click("MainUI/Canvas/RewardPopup/Panel/OK");
        Assert.Null(GameObject.Find("MainUI/Canvas/RewardPopup/Panel"));
        Engine.Step();
        Assert.Null(GameObject.Find("MainUI/Canvas/BoxOpenButton"));
    }

    // An ad takes 400 minutes off a running box, so it finishes; a failed ad leaves it running and the
    // button still works.
    [Fact]
    public void AdFinishesARunningBox()
    {
        SaveBox(AdBox.AdBoxType.Min120, 3600000);
        long end = JsonConvert.DeserializeObject<AdBox>(PlayerPrefs.GetString("flip_adbox_data2")).endDate;
        Menu();
        OpenBoxScreen();
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(Overlay + "AdBtn");
        Engine.RunSeconds(0.6f);
        Assert.NotNull(GameObject.Find(Overlay + "TimeText"));

        Click(Overlay + "AdBtn");
        Engine.RunSeconds(0.6f);
        Assert.Null(GameObject.Find(Overlay + "TimeText"));
        Assert.Null(GameObject.Find(Overlay + "AdBtn"));
        Assert.True(JsonConvert.DeserializeObject<AdBox>(PlayerPrefs.GetString("flip_adbox_data2")).endDate <= Now);
        Assert.Equal(end - 400 * 60000, JsonConvert.DeserializeObject<AdBox>(PlayerPrefs.GetString("flip_adbox_data2")).endDate);
        long before = Coins;
        Click(Overlay + "OpenBtn");
        Engine.RunSeconds(1.1f);
        Assert.True(Coins > before);
    }

    // Delete removes the current box (the screen keeps its button hidden).
    [Fact]
    public void DeleteRemovesTheCurrentBox()
    {
        SaveBox(AdBox.AdBoxType.Min30, 600000);
        Menu();
        OpenBoxScreen();
        var delete = GameObject.Find("MainUI/Canvas/BoxOpenOverlay").GetComponent<BoxOpenOverlay>().DeleteBtn;
        Assert.False(delete.activeSelf);
        delete.GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.Null(GDM.CurrentAdBox);
        Assert.Equal("", PlayerPrefs.GetString("flip_adbox_data1", ""));
        Assert.Equal("Empty", Text(Overlay + "TitleText"));
    }

    // The balloon hides within the interval after an ad and comes back at the next
    // once-a-minute check after it.
    [Fact]
    public void BalloonComesBackAfterTheInterval()
    {
        PlayerPrefs.SetString("skipMissionTime", Now.ToString());
        Menu();
        Assert.Null(GameObject.Find("AdBalloonManager/AdBalloonBtn"));
        PlayerPrefs.SetString("skipMissionTime", (Now - 300000).ToString());
        Engine.RunSeconds(30f);
        Assert.Null(GameObject.Find("AdBalloonManager/AdBalloonBtn"));
        Engine.RunSeconds(31f);
        Assert.NotNull(GameObject.Find("AdBalloonManager/AdBalloonBtn"));
    }

    // Tapping the balloon opens the ad popup; after its ad the player gets 5 jewels, the
    // balloon counters are written and the popup closes.
    [Fact]
    public void BalloonAdPaysJewels()
    {
        Menu();
        var balloon = GameObject.Find("AdBalloonManager/AdBalloonBtn");
        Input.mousePosition = Camera.main.WorldToScreenPoint(balloon.transform.position);
        Rewired.ReInput.SetButton("MainAction", true);
        Engine.Step();
        Rewired.ReInput.SetButton("MainAction", false);
        Engine.RunFrames(2);
        Assert.False(balloon.activeSelf);
        var popup = UnityEngine.Object.FindObjectOfType<ADballoonPopup>();
        Assert.Equal("5", popup.jewelTxt.text);

        int jewels = GDM.totalJewel;
        Engine.Post(() => UnityEngine.EventSystems.EventSystem.Click(popup.adBtn));
        Engine.RunSeconds(0.6f);
        Assert.Equal(jewels + 5, GDM.totalJewel);
        Assert.EndsWith("_1", PlayerPrefs.GetString("AdDayKeyAdBalloonDay"));
        Assert.InRange(Now - long.Parse(PlayerPrefs.GetString("skipMissionTime")), 0, 5000);
        Engine.RunSeconds(0.6f);
        Assert.True(popup == null);
    }

    // Idle coins build up from the saved time at wait_gold per 10 s, and stop at the 4-hour cap.
    [Fact]
    public void IdleCoinsBuildUpToTheCap()
    {
        PlayerPrefs.SetString("Q_OfflineRewardTiem", (Now - 100000).ToString());
        PlayerPrefs.SetString("Q_OfflineRewardReceiveTiem", (Now - 100000).ToString());
        Menu();
        var button = FreeCoinsButton.instance;
        Assert.Equal("10", button.coinText.text);
        Engine.RunSeconds(10.1f);
        Assert.Equal("11", button.coinText.text);
        Assert.False(button.maxImage.activeSelf);

        PlayerPrefs.SetString("Q_OfflineRewardReceiveTiem", (Now - 5 * 3600000L).ToString());
        Engine.RunSeconds(10.1f);
        Assert.Equal("11", button.coinText.text);
        Assert.True(button.maxImage.activeSelf);
        Assert.Equal(1f, button.groove.fillAmount);
    }

    // A small amount is paid at once; a large one opens the panel, which pays x1, or x3 after an ad.
    [Fact]
    public void IdleCoinsAreClaimedAtOnceOrThroughThePanel()
    {
        PlayerPrefs.SetString("Q_OfflineRewardCoin", "40");
        Menu();
        Engine.Step();
        long before = Coins;
        Click("MainUI/Canvas/FreeCoinsButton");
        Assert.Equal(before + 40, Coins);
        Assert.Null(GameObject.Find("MainUI/Canvas/FreeCoins"));

        PlayerPrefs.SetString("Q_OfflineRewardCoin", "1000");
        Engine.Step();
        Click("MainUI/Canvas/FreeCoinsButton");
        Assert.Equal("1k", GameObject.Find("MainUI/Canvas/FreeCoins/rewarText").GetComponent<Text>().text);
        Assert.Equal("3k", GameObject.Find("MainUI/Canvas/FreeCoins/doubleRewardText").GetComponent<Text>().text);
        Click("MainUI/Canvas/FreeCoins/TripleReward");
        Engine.RunSeconds(0.6f);
        Assert.Equal(before + 40 + 3000, Coins);
        Assert.Equal("0", PlayerPrefs.GetString("Q_OfflineRewardCoin"));
        Click("MainUI/Canvas/FreeCoins/CloseBtn");
        Assert.Null(GameObject.Find("MainUI/Canvas/FreeCoins"));

        PlayerPrefs.SetString("Q_OfflineRewardCoin", "1000");
        Engine.Step();
        Click("MainUI/Canvas/FreeCoinsButton");
        Click("MainUI/Canvas/FreeCoins/Reward");
        Assert.Equal(before + 40 + 3000 + 1000, Coins);
    }

    // The test-coin button counts down, then pays 10 000 coins and starts again.
    [Fact]
    public void TestCoinsAfterTheCountdown()
    {
        Menu();
        Engine.RunSeconds(1f);
        Assert.StartsWith("00:00:0", Text("MainUI/Canvas/GetCoinButton/Wait/Time"));
        Assert.Null(GameObject.Find("MainUI/Canvas/GetCoinButton/RewardButton"));
        Assert.True(Engine.RunUntil(() => GameObject.Find("MainUI/Canvas/GetCoinButton/RewardButton") != null, 9.5f));
        long before = Coins;
        Click("MainUI/Canvas/GetCoinButton/RewardButton");
        Assert.Equal(before + 10000, Coins);
        Assert.NotNull(GameObject.Find("MainUI/Canvas/GetCoinButton/Wait"));
    }

    // CurrentAdBox: the box ending first is current; opening it moves on to the next one.
    [Fact]
    public void CurrentBoxIsTheOneEndingFirst()
    {
        SaveBox(AdBox.AdBoxType.Min360, 7200000);
        SaveBox(AdBox.AdBoxType.Min30, -1000);
        SaveBox(AdBox.AdBoxType.Min120, 600000);
        Menu();
        Assert.Equal((int)AdBox.AdBoxType.Min30, GDM.CurrentAdBox.type);
        GDM.OpenAdBox();
        Assert.Equal((int)AdBox.AdBoxType.Min120, GDM.CurrentAdBox.type);
        GDM.ChangeCurrentAdBox(AdBox.AdBoxType.Min360);
        Assert.Equal((int)AdBox.AdBoxType.Min360, GDM.CurrentAdBox.type);
    }

    // Box countdown: the fill is the share of the type's full time already gone.
    [Theory]
    [InlineData(AdBox.AdBoxType.Min5, 90000, 0.7f)]
    [InlineData(AdBox.AdBoxType.Min30, 900000, 0.5f)]
    [InlineData(AdBox.AdBoxType.Min120, 5400000, 0.25f)]
    [InlineData(AdBox.AdBoxType.Min360, 2160000, 0.9f)]
    public void CountdownFillIsTheShareOfTheTimeGone(AdBox.AdBoxType type, long msLeft, float fill)
    {
        SaveBox(type, msLeft);
        Menu();
        Engine.Step();
        Assert.InRange(GameObject.Find("MainUI/Canvas/BoxOpenButton").GetComponent<BoxOpenButton>().ProgressImage.fillAmount, fill - 0.01f, fill + 0.01f);
    }

    // BoxProbability: three tiers per type (about 9 %, 30 % and 61 % of rolls); other types pay nothing.
    [Theory]
    [InlineData(0, 500, 2000, 5000, 10000)]
    [InlineData(1, 5000, 10000, 20000, 50000)]
    [InlineData(2, 10000, 20000, 50000, 100000)]
    [InlineData(3, 20000, 50000, 100000, 200000)]
    public void BoxRollFallsInItsTypesTiers(int type, int low, int mid, int top, int max)
    {
        var rolls = Enumerable.Range(0, 1000).Select(_ => BoxProbability.Instance.CalculateBoxProbablity(type)).ToList();
        Assert.All(rolls, r => Assert.InRange(r, low, max - 1));
        Assert.InRange(rolls.Count(r => r >= top), 50, 140);
        Assert.InRange(rolls.Count(r => r >= mid && r < top), 230, 380);
        Assert.Equal(0, BoxProbability.Instance.CalculateBoxProbablity(4));
    }

    // The balloon waits its interval after an ad, allows three a day, and the count starts
    // again once the last one is a day old.
    [Fact]
    public void BalloonIntervalAndDailyCount()
    {
        Menu();
        var manager = UnityEngine.Object.FindObjectOfType<AdBalloonManager>();
        PlayerPrefs.SetString("skipMissionTime", (Now - 299000).ToString());
        Assert.False(manager.IsAdballoonReady());
        PlayerPrefs.SetString("skipMissionTime", (Now - 301000).ToString());
        Assert.True(manager.IsAdballoonReady());
        PlayerPrefs.SetInt("AdballoonInterval", 600000);
        Assert.False(manager.IsAdballoonReady());
        PlayerPrefs.DeleteKey("AdballoonInterval");

        PlayerPrefs.SetString("AdDayKeyAdBalloonDay", (Now - 3600000) + "_2");
        Assert.True(manager.IsAdballoonReady());
        PlayerPrefs.SetString("AdDayKeyAdBalloonDay", (Now - 3600000) + "_3");
        Assert.False(manager.IsAdballoonReady());
        PlayerPrefs.SetString("AdDayKeyAdBalloonDay", (Now - 25 * 3600000L) + "_3");
        Assert.True(manager.IsAdballoonReady());
    }
}
