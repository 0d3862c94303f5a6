using System.Linq;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu's chapter carousel, level panel, endless tickets, chapter unlock and counters.
public class MenuTests : GameTest
{
    private const string Panel = "MainUI/Canvas/StageOverlay/LevelPanel/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static MainUIController Menu => MainUIController.Instance;

    private void BootMenu(int level = 1, string coins = "0", int jewels = 0, int chapter = 0)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        PlayerPrefs.SetString("flip_larget_coin", coins);
        PlayerPrefs.SetInt("flip_jewel", jewels);
        PlayerPrefs.SetInt("Q_PunchTheClockTime", int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));   // checked in today
        PlayerPrefs.SetString("skipMissionTime", MiveVex.MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow).ToString());   // no ad balloon
        var user = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
        user["Level"] = level;
        user["selectChapterID"] = chapter;
        PlayerPrefs.SetString("flip_player_data", user.ToString());
        // A returning player: the guide chains seen and the hint before play turned off.
        for (int i = 1; i <= 5; i++) PlayerPrefs.SetInt("guide-force-" + i, 1);
        PlayerPrefs.SetInt("guide_system_start_first_level", 1);
        PlayerPrefs.SetInt("guide-weak-ID-1", 1);
        MainUIInputManager.backBtnJobStack.Clear();
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    /// <summary>Drags the finger from the screen centre by dx pixels (y above the chapter buttons) and lifts it.</summary>
    private static void Drag(float dx)
    {
        for (int i = 0; i <= 4; i++) { Input.TouchAt(new Vector2(540f + dx * i / 4f, 1500f)); Engine.Step(); }
        Input.ReleaseTouch();
        Engine.RunSeconds(1f);
    }

    /// <summary>A tap at the screen centre, on the chapter in view.</summary>
    private static void TapChapter()
    {
        Input.TouchAt(new Vector2(540f, 960f)); Engine.Step();
        Input.ReleaseTouch(); Engine.RunFrames(2);
    }

    private static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    private static string Tmp(string path) => GameObject.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
    private static Transform Stage(int chapterID) => Menu.StageObjects[chapterID].transform;
    private static int Tickets { get => MissionQuest.Instance.GetDailyTaskClass().Ticket; set => MissionQuest.Instance.GetDailyTaskClass().Ticket = value; }

    private void AssertLoads(string scene)
    {
        Assert.True(Engine.RunUntil(() => Scene == "LoadingScreen", 2f));
        Assert.Contains("加载关卡，关卡名称为:" + scene, Log);
    }

    // A swipe moves the carousel, the title strip and the dots one chapter on, and back.
    [Fact]
    public void SwipeMovesToTheNextChapterAndBack()
    {
        BootMenu();
        int next = GDM.chapterData.chapterList[1].chapterID;
        Drag(-400f);
        Assert.Equal(0f, Stage(next).localPosition.x, 3);
        Assert.Equal(1, Menu.dotIndicator.currIdx);
        Assert.Equal(-540f, ((RectTransform)Menu.stageTitle.transform).anchoredPosition.x, 3);
        Assert.Equal(MainUITransition.NEED_PURCHASE, MainUITransition.CURRENT_OVERLAY);

        Drag(400f);
        Assert.Equal(0f, Stage(0).localPosition.x, 3);
        Assert.Equal(0, Menu.dotIndicator.currIdx);
        Assert.Equal(0f, ((RectTransform)Menu.stageTitle.transform).anchoredPosition.x, 3);
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
    }

    // One dot per chapter page, the lock on a chapter not bought; the current page's dot is lit and a
    // swipe fades it down and the next one up.
    [Fact]
    public void DotsFollowTheSwipe()
    {
        BootMenu();
        var dots = GameObject.Find("MainUI/Canvas/Dots").GetComponentsInChildren<UIDotComponent>();
        Assert.Equal(GDM.chapterData.chapterList.Count, dots.Length);
        Assert.Equal("DotSprite", dots[0].SpriteImage.sprite.name);
        Assert.Equal("LockSprite", dots[1].SpriteImage.sprite.name);
        Assert.Equal(new[] { 1f, 0.3f, 0.3f }, dots.Take(3).Select(d => d.SpriteImage.color.a));
        Drag(-400f);
        Assert.Equal(new[] { 0.3f, 1f, 0.3f }, dots.Take(3).Select(d => d.SpriteImage.color.a));
    }

    // MainUIStates: a drag of 5% of a page or less slides back; a longer one goes on to the next page; the
    // ends do not move further; the menu buttons are off while dragging.
    [Fact]
    public void SwipeSnapsByHowFarItWasDragged()
    {
        BootMenu();
        var toggle = GameObject.Find("MainUI/Canvas/LeftPanel/Toggle").GetComponent<Button>();
        Input.TouchAt(new Vector2(540f, 1500f)); Engine.Step();
        Input.TouchAt(new Vector2(510f, 1500f)); Engine.Step();
        Assert.False(toggle.interactable);
        Input.ReleaseTouch(); Engine.RunSeconds(1f);
        Assert.Equal(0f, Stage(0).localPosition.x, 3);
        Assert.Equal(0, Menu.dotIndicator.currIdx);
        Assert.True(toggle.interactable);

        Drag(-120f);
        Assert.Equal(1, Menu.dotIndicator.currIdx);
        Drag(300f);
        Drag(300f);
        Assert.Equal(0, Menu.dotIndicator.currIdx);
        Assert.Equal(0f, Stage(0).localPosition.x, 3);
    }

    // A tap on the chapter in view opens the stage overlay with its level: number, health and defense,
    // red when the equipped board falls short.
    [Fact]
    public void TapOnAChapterShowsItsLevel()
    {
        BootMenu();
        TapChapter();
        Assert.Equal(MainUITransition.STAGE, MainUITransition.CURRENT_OVERLAY);
        Assert.True(GameObject.Find("MainUI/Canvas/StageOverlay/Missions/Mission2") != null);
        var config = TableManager.Instance.LevelConfiguration(1);
        Assert.Equal("第1关", Text(Panel + "levelTxt"));
        Assert.Equal(config.hp.ToString(), Text(Panel + "healthTxt"));
        Assert.Equal(config.def.ToString(), Text(Panel + "defenseTxt"));
        Assert.Equal(GDM.DifferenceBoardHp() > 0 ? Color.red : Color.white, GameObject.Find(Panel + "healthTxt").GetComponent<Text>().color);
        Assert.Equal("无尽模式", Text(Panel + "Infinity/Label"));

        Click("MainUI/Canvas/StageOverlay/Back");
        GDM.SetCurrLevelVUnlock(10);
        Drag(-400f);
        TapChapter();
        Assert.Equal(6, GDM.userData.selectChapterID);
        Assert.Equal(6, GDM.GetCurrChapterLevel().chapterID);
        Assert.Equal("第" + GDM.GetCurrChapterLevel().LevleID + "关", Text(Panel + "levelTxt"));
    }

    // The menu opens on the last chapter played; a tap on chapter 7 opens the weekly endless rank instead.
    [Fact]
    public void TapOnTheEndlessChapterOpensTheRank()
    {
        BootMenu(chapter: 7);
        Assert.Equal(0f, Stage(7).localPosition.x, 3);
        TapChapter();
        Assert.Equal(MainUITransition.INFINITE_RANK, MainUITransition.CURRENT_OVERLAY);
        Assert.Equal(7, GDM.userData.selectChapterID);
        Assert.Null(GameObject.Find("MainUI/Canvas/StageOverlay"));
    }

    // Start saves the chapter, clears the level's mission counters and loads the scene of the level's chapter
    // through the loading screen. A chapter with no open level (Seoul, level 10) keeps the selected level; one with
    // an open level plays it in its own scene (China, chapter 1, level 11).
    [Fact]
    public void StartPlaysTheChapterOfTheLevel()
    {
        BootMenu();
        Drag(-400f);
        TapChapter();
        Click(Panel + "Start");
        AssertLoads("Arctic");
        Assert.Equal(1, GDM.GetCurrLevel());

        Engine.Reset();
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_11", "0");
        BootMenu();
        Drag(-400f);
        Drag(-400f);
        TapChapter();
        MissionQuest.Instance.GetMissData(11).HowManyMeters = 5;
        Click(Panel + "Start");
        AssertLoads("China");
        Assert.Equal(11, GDM.GetCurrLevel());
        Assert.Contains("\"selectChapterID\":1", PlayerPrefs.GetString("flip_player_data").Replace(" ", ""));
        Assert.Equal(0, MissionQuest.Instance.GetMissData(11).HowManyMeters);
    }

    // The play button of a chapter object loads its scene.
    [Fact]
    public void ChapterObjectPlayButtonLoadsItsScene()
    {
        BootMenu();
        Click("Stages/Stage3/PlayBtn");
        AssertLoads("Egypt");
        Assert.Equal(3, GDM.userData.selectChapterID);
    }

    // The endless toggle is refused below player level 7, and from level 7 switches the panel between
    // the normal level and endless mode with today's tickets and the best distance; reopening the panel
    // does not double its buttons.
    [Fact]
    public void EndlessToggleNeedsPlayerLevelSeven()
    {
        BootMenu();
        TapChapter();
        Click(Panel + "Infinity");
        Assert.Equal("7级解锁", Tmp("MainUI/Canvas/TipBox/TipText"));
        Assert.False(GDM.GetCurrChapterLevel().isInfinityMode);

        Engine.Reset();
        BootMenu(level: 7);
        TapChapter();
        Click("MainUI/Canvas/StageOverlay/Back");
        TapChapter();
        Click(Panel + "Infinity");
        Assert.True(GDM.GetCurrChapterLevel().isInfinityMode);
        Assert.Equal("无尽模式", Text(Panel + "levelTxt"));
        Assert.Equal("1/3", Text(Panel + "NumText"));
        Assert.Equal("0m", Text(Panel + "HigthText"));
        Assert.Null(GameObject.Find(Panel + "Start"));
        Assert.Equal(0f, Stage(7).localPosition.x, 3);

        Click(Panel + "Infinity");
        Assert.False(GDM.GetCurrChapterLevel().isInfinityMode);
        Assert.Equal("第1关", Text(Panel + "levelTxt"));
    }

    // In endless mode the play button spends a ticket and loads Neo City; with none left the ticket
    // popup opens.
    [Fact]
    public void EndlessPlaySpendsADailyTicket()
    {
        BootMenu(level: 7);
        TapChapter();
        Click(Panel + "Infinity");
        Tickets = 0;
        Click(Panel + "TicketPlay");
        Assert.NotNull(GameObject.Find(Panel + "Ticket/Panel"));
        Assert.Equal("main_runtime", Scene);

        // With the board a little short the hint before play shows first and the ticket is kept.
        Tickets = 2;
        PlayerPrefs.DeleteKey("guide-weak-ID-1");
        GDM.GetEquipedBoard().defense.value = TableManager.Instance.LevelConfiguration(GDM.GetCurrChapterLevel().LevleID).def - 5;
        Click(Panel + "TicketPlay");
        Assert.Equal((2, "main_runtime"), (Tickets, Scene));
        Click(Panel + "TicketPlay");
        AssertLoads("Neo City");
        Assert.Equal(1, Tickets);
        Assert.Equal(7, GDM.userData.selectChapterID);
    }

    // A ticket costs 10 jewels or one finished ad; too few jewels buy nothing and show a tip, and a
    // failed ad gives nothing.
    [Fact]
    public void TicketsAreBoughtWithJewelsOrAnAd()
    {
        BootMenu(level: 7, jewels: 15);
        TapChapter();
        Click(Panel + "Infinity");
        Tickets = 0;
        Click(Panel + "TicketPlay");
        Click(Panel + "Ticket/Panel/Jewel");
        Assert.Equal(5, GDM.totalJewel);
        Assert.Equal(1, Tickets);
        Assert.Equal("1/1", Text(Panel + "NumText"));
        Engine.RunSeconds(0.5f);
        Assert.Null(GameObject.Find(Panel + "Ticket"));

        Tickets = 0;
        Click(Panel + "TicketPlay");
        Click(Panel + "Ticket/Panel/Jewel");
        Assert.Equal(5, GDM.totalJewel);
        Assert.Equal(0, Tickets);
        Assert.Equal("钻石不足", Tmp("MainUI/Canvas/TipBox/TipText"));

        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(Panel + "Ticket/Panel/Ad");
        Engine.RunSeconds(1f);
        Assert.Equal(0, Tickets);
        Click(Panel + "Ticket/Panel/Ad");
        Engine.RunSeconds(1f);
        Assert.Equal(1, Tickets);
    }

    // A chapter is unlocked with coins after a confirmation: coins paid, the chapter bought and selected,
    // its unlock and free-play buttons gone; the popup's close takes only its own back-key job.
    [Fact]
    public void ChapterUnlocksWithCoins()
    {
        BootMenu(coins: "5000");
        var china = GDM.chapterData.GetChapterByID(1);
        int slot = GDM.chapterData.GetUIOrderIndexByID(1);
        MainUIInputManager.backBtnJobStack.Push(() => { });
        Click("MainUI/Canvas/StageTitle/Unlock" + slot);
        Assert.Contains(china.chapterName, Text("MainUI/Canvas/ChapterPopup/PopupText"));
        Click("MainUI/Canvas/ChapterPopup/TopButton");
        Assert.True(china.isPurchased);
        Assert.Equal("2k", GDM.GetLargeCoin());
        Assert.Equal(1, GDM.userData.selectChapterID);
        Assert.Null(GameObject.Find("MainUI/Canvas/StageTitle/Unlock" + slot));
        Assert.Null(GameObject.Find("MainUI/Canvas/StageTitle/FreePlay" + slot));
        Assert.Single(MainUIInputManager.backBtnJobStack);
        Assert.True((bool)Newtonsoft.Json.Linq.JArray.Parse(PlayerPrefs.GetString("flip_chapter_data")).First(c => (int)c["chapterID"] == 1)["isPurchased"]);
    }

    // A jewel chapter checks, shows and charges its price; short of it, only a notice shows.
    [Fact]
    public void ChapterUnlockPrices()
    {
        BootMenu(jewels: 100);
        var japan = GDM.chapterData.GetChapterByID(2);
        japan.coinPrice = 1;
        string unlock = "MainUI/Canvas/StageTitle/Unlock" + GDM.chapterData.GetUIOrderIndexByID(2);
        Assert.Equal("<sprite=6>60", Tmp(unlock + "/Cost"));
        Click(unlock);
        Click("MainUI/Canvas/ChapterPopup/TopButton");
        Assert.True(japan.isPurchased);
        Assert.Equal(40, GDM.totalJewel);

        var seoul = GDM.chapterData.GetChapterByID(6);
        Click("MainUI/Canvas/StageTitle/Unlock" + GDM.chapterData.GetUIOrderIndexByID(6));
        Assert.Equal(LanguageManager.GetCurrentLanguageByCountryCode("t030"), Text("MainUI/Canvas/ChapterPopup/PopupText"));
        Assert.Null(GameObject.Find("MainUI/Canvas/ChapterPopup/TopButton"));
        Click("MainUI/Canvas/ChapterPopup/BottomButton");
        Assert.False(seoul.isPurchased);
        Assert.Equal(40, GDM.totalJewel);
    }

    // Free play of a chapter not bought starts it after a finished ad, as not bought; a failed ad starts nothing.
    [Fact]
    public void FreePlayAfterAnAd()
    {
        BootMenu();
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click("MainUI/Canvas/StageTitle/FreePlay1");
        Engine.RunSeconds(1f);
        Assert.Equal("main_runtime", Scene);
        Click("MainUI/Canvas/StageTitle/FreePlay1");
        AssertLoads("Seoul");
        Assert.False(GDM.userData.isPlayingPurchasedChapter);
        Assert.Equal(6, GDM.userData.selectChapterID);
    }

    // Free play of a chapter not bought plays that chapter's level, not the one selected in another chapter.
    [Fact]
    public void FreePlayPlaysTheChaptersOwnLevel()
    {
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_2", "0");
        BootMenu();
        GDM.SetCurrChapterLevel(1);
        Click("MainUI/Canvas/StageTitle/FreePlay3");
        AssertLoads("Japan");
        Assert.Equal(2, GDM.GetCurrChapterLevel().chapterID);
    }

    // Back in the menu after a free play, the highest open level is selected again: no board popup
    // for the free-played level, and Start plays an open level.
    [Fact]
    public void MenuAfterAFreePlaySelectsAnOpenLevel()
    {
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_2", "0");
        PlayerPrefs.SetInt("CharacterUnluckPopup_Index_", 2);
        BootMenu();
        Click("MainUI/Canvas/StageTitle/FreePlay3");
        Assert.True(Engine.RunUntil(() => Scene == "Japan" && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress, 15f));
        Click("UI/Canvas/InGame/Pause Btn");
        Click("UI/Canvas/Pause/Menu/Home");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 10f));
        Assert.Equal(2, GDM.GetCurrLevel());
        Assert.Null(GameObject.Find("MainUI/Canvas/BoardUnlockPopup"));
        TapChapter();
        Click("MainUI/Canvas/StageOverlay/LevelPanel/Start");
        AssertLoads("Arctic");
    }

    // Escape, the menu's back key, closes an open overlay, runs an open popup's back job (the shop
    // stays), and on the main screen asks before quitting; it quits on "Yes" only.
    [Fact]
    public void EscapeClosesThenAsksBeforeQuitting()
    {
        static void Escape() { Input.PressKey(KeyCode.Escape); Engine.Step(); Input.ReleaseKey(KeyCode.Escape); Engine.Step(); }
        BootMenu();
        TapChapter();
        Escape();
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
        Assert.Null(GameObject.Find("MainUI/Canvas/StageOverlay"));

        Click("MainUI/Canvas/CharacterBtn");
        Engine.RunSeconds(1.1f);
        Click("MainUI/Canvas/CharacterShop/infoBtn");
        var info = GameObject.Find("MainUI/Canvas/CharacterShop/Popup").GetComponent<UIPopup>();
        Assert.True(info.isOn);
        Escape();
        Assert.False(info.isOn);
        Assert.Equal(MainUITransition.CHARACTER, MainUITransition.CURRENT_OVERLAY);
        Escape();
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);

        Escape();
        Assert.Equal("Quit", NPBinding.UI.LastTitle);
        Assert.False(Engine.QuitRequested);
        NPBinding.UI.NextAnswer = "Yes";
        Escape();
        Assert.True(Engine.QuitRequested);
    }

    // The side panel slides open and closed.
    [Fact]
    public void SidePanelSlides()
    {
        BootMenu();
        var panel = GameObject.Find("MainUI/Canvas/LeftPanel");
        Click("MainUI/Canvas/LeftPanel/Toggle");
        Engine.RunSeconds(0.6f);
        Assert.True(MainUITransition.Instance.isDisplayList);
        Assert.Equal(340f, panel.transform.localPosition.x, 3);
        Click("MainUI/Canvas/LeftPanel/Toggle");
        Engine.RunSeconds(0.6f);
        Assert.False(MainUITransition.Instance.isDisplayList);
        Assert.Equal(268f, panel.transform.localPosition.x, 3);
    }

    // The counters and the top bar follow the wallet; a change counts from the old total to the new
    // one.
    [Fact]
    public void CountersFollowTheWallet()
    {
        BootMenu(coins: "5000", jewels: 100);
        Assert.Equal("5k", Tmp("MainUI/Canvas/TopStatus/CoinText"));
        Assert.Equal("100", Tmp("MainUI/Canvas/TopStatus/JewelText"));
        Assert.Equal("0", Tmp("MainUI/Canvas/TopStatus/KeyText"));
        Assert.Equal("5k", Text("MainUI/Canvas/LeftPanel/Coin"));

        GDM.ReduceJewel(40);
        Engine.Step();
        Assert.Equal("60", Tmp("MainUI/Canvas/TopStatus/JewelText"));
        Assert.Equal("100", Tmp("MainUI/Canvas/Wallet/Jewel"));
        Engine.RunSeconds(1.1f);
        Assert.Equal("60", Tmp("MainUI/Canvas/Wallet/Jewel"));
        Assert.Equal("60", Text("MainUI/Canvas/LeftPanel/Jewel"));

        GDM.ReduceCoin(3000L);
        Engine.Step();
        Assert.Equal("2k", Tmp("MainUI/Canvas/TopStatus/CoinText"));
        Assert.Equal(new Color(0x43 / 255f, 0xc4 / 255f, 0xdb / 255f, 1f), GameObject.Find("MainUI/Canvas/Wallet/Coin").GetComponent<TMPro.TextMeshProUGUI>().color);
        Engine.RunSeconds(1.1f);
        Assert.Equal("2k", Tmp("MainUI/Canvas/Wallet/Coin"));
        Assert.Equal("2k", Text("MainUI/Canvas/LeftPanel/Coin"));

        GDM.AddJewel(15);
        Engine.RunSeconds(0.3f);
        Assert.Equal("60", Tmp("MainUI/Canvas/Wallet/Jewel"));
        Assert.True(Engine.RunUntil(() => Tmp("MainUI/Canvas/Wallet/Jewel") != "60", 3f));
        Assert.InRange(int.Parse(Tmp("MainUI/Canvas/Wallet/Jewel")), 61, 74);
        Engine.RunSeconds(3f);
        Assert.Equal("75", Tmp("MainUI/Canvas/Wallet/Jewel"));
    }

    // A chapter object shows its pieces, the new-picture badge and the completion particle; the next
    // chapter's reward shows once this one is cleared.
    [Fact]
    public void StageObjectsShowChapterProgress()
    {
        BootMenu();
        var arctic = GDM.chapterData.GetChapterByID(0);
        foreach (var piece in arctic.galleryImageList.SelectMany(g => g.pieceList)) piece.isCollected = true;
        arctic.highDistance = arctic.goalDistance;
        Menu.RefreshChapterNavigation();
        var stage = Menu.StageObjects[0];
        Assert.Equal("24/24", stage.PictureProgressText.text);
        Assert.True(stage.NewPictureIndicator.activeSelf);
        Assert.True(stage.ProgressCompleteParticle.activeSelf);
        Assert.True(stage.Picture3.activeSelf);
        Assert.True(Menu.StageObjects[6].CompleteRewardParent.activeSelf);
        Assert.False(Menu.StageObjects[1].CompleteRewardParent.activeSelf);
    }

    // The Tab key moves the focus to the next button.
    [Fact]
    public void TabMovesTheFocus()
    {
        BootMenu();
        var system = UnityEngine.EventSystems.EventSystem.current;
        system.SetSelectedGameObject(GameObject.Find("MainUI/Canvas/LeftPanel/Toggle"));
        Input.PressKey(KeyCode.Tab); Engine.Step(); Input.ReleaseKey(KeyCode.Tab); Engine.Step();
        Assert.NotEqual("Toggle", system.currentSelectedGameObject.name);
        Assert.NotNull(system.currentSelectedGameObject.GetComponent<Selectable>());
    }
}
