using System;
using System.Linq;
using MiveVex;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The board shop, its grid and popups, and the menu's board button.
public class BoardShopTests : GameTest
{
    private const string O = "MainUI/Canvas/BoardsOverlay/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static BoardShop Shop => BoardShop.instance;
    private static BoardData Board(int i) => GDM.boardArray[i];
    private static string Coins => PlayerPrefs.GetString("flip_larget_coin").Replace(",", "");
    private static JToken SavedBoard(int i) => JArray.Parse(PlayerPrefs.GetString("flip_board_data"))[i];
    private static int SavedSelected => (int)JObject.Parse(PlayerPrefs.GetString("flip_player_data"))["selectedBoardIndex"];

    /// <summary>Starts at the menu with these coins, the boards listed as owned and the user data edited.</summary>
    private void Menu(string coins = "0", int[] owned = null, Action<JObject> user = null, int boards = 10)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        for (int i = 1; i <= 5; i++) PlayerPrefs.SetInt("guide-force-" + i, 1);   // the guide chains seen
        PlayerPrefs.SetString("flip_larget_coin", coins);
        var rows = JArray.Parse(Resources.Load<TextAsset>("flip_board_data").text);
        foreach (int i in owned ?? new int[0]) rows[i]["isBuy"] = true;
        PlayerPrefs.SetString("flip_board_data", rows.ToString());
        var u = JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
        user?.Invoke(u);
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_" + ((int)u["selectedLevelIndex"] + 1), "0");   // the selected level is open
        PlayerPrefs.SetString("flip_player_data", u.ToString());
        BootTo("LoadingScreen");
        // More boards than the data has join after the boot, whose odds table has a column per board.
        if (boards > 10)
        {
            typeof(GameDataManager).GetProperty("boardArray").SetValue(GDM, Enumerable.Range(0, boards).Select(i => JObject.FromObject(Board(i % 10)).ToObject<BoardData>()).ToArray());
            for (int i = 10; i < boards; i++) Board(i).ID = Board(i).index = i;
        }
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 20f));
        Engine.RunFrames(2);
    }

    private void Open()
    {
        Click("MainUI/Canvas/MainBoardBtn");
        Engine.RunSeconds(1.1f);
    }

    private static void Tap(GameObject go)
    {
        Engine.Post(() => EventSystem.Click(go));
        Engine.Step();
    }

    private static void Pick(int i) => Tap(PageView.instance.boardItemArr[i]);
    private static BoardItemUI Item(int i) => PageView.instance.boardItemArr[i].GetComponent<BoardItemUI>();
    private static string Label(int i) => Item(i).stateObj.GetComponentInChildren<Text>().text;
    private static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    private static bool Shown(string path) => GameObject.Find(path) != null;

    private static MainUIPopupManager Popups => MainUIPopupManager.instance;

    /// <summary>A tap on the chapter in view and Back: the popups end by refreshing the level panel, which needs the
    /// level that panel has shown.</summary>
    private static void SeeTheLevelPanel()
    {
        Input.TouchAt(new Vector2(540f, 960f)); Engine.Step();
        Input.ReleaseTouch(); Engine.RunFrames(2);
        Click("MainUI/Canvas/StageOverlay/Back");
    }

    // The menu button opens the shop on the equipped board; Close slides it away, Back hides it at once.
    [Fact]
    public void MenuButtonOpensTheShopOnTheEquippedBoardAndItLeaves()
    {
        Menu(owned: new[] { 1 }, user: u => u["selectedBoardIndex"] = 1);
        Open();
        Assert.Equal(MainUITransition.BOARD, MainUITransition.CURRENT_OVERLAY);
        Assert.Same(Shop.focusController.focusPoints[1], Shop.focusController.current);
        Assert.True(Item(1).selectObj.activeSelf);

        Click(O + "CloseBtn");
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
        Engine.RunSeconds(1.1f);
        Assert.False(Shop.gameObject.activeSelf);

        Open();
        Click(O + "BackBtn");
        Assert.False(Shop.gameObject.activeSelf);
    }

    // The menu button holds a model of the equipped board and a badge while an upgrade is affordable and needed.
    [Fact]
    public void MenuButtonShowsTheEquippedBoardAndTheLevelUpBadge()
    {
        Menu("1000", user: u => u["selectedLevelIndex"] = 4);
        var container = GameObject.Find("MainUI/Canvas/MainBoardBtn/Model/Container").transform;
        Assert.Equal(0, container.GetChild(0).GetComponent<Board>().index);
        Assert.True(Shown("MainUI/Canvas/MainBoardBtn/LevelUp"));

        GDM.EquipBoard(1);
        GDM.ReduceCoin(1000);
        Engine.RunFrames(2);
        Assert.Equal(1, container.childCount);
        Assert.Equal(1, container.GetChild(0).GetComponent<Board>().index);
        Assert.False(Shown("MainUI/Canvas/MainBoardBtn/LevelUp"));
    }

    // One carousel item per board, each holding its board model, dimmed while not owned; the content fits the items.
    [Fact]
    public void CarouselHoldsEveryBoard()
    {
        Menu();
        var content = Shop.ContentContainer;
        Assert.Equal(10, content.childCount);
        for (int i = 0; i < 10; i++)
            Assert.Equal(i, content.GetChild(i).GetComponent<UIItemEffector>().Rotator.GetComponentInChildren<Board>().index);
        Assert.Equal(1000f, content.sizeDelta.x);
        Assert.Equal(1f, Shop.GetBoardObject(0).BoardRenderer.material.GetFloat(GlobalShaderProps.Brightness));
        Assert.Equal(0.4f, Shop.GetBoardObject(1).BoardRenderer.material.GetFloat(GlobalShaderProps.Brightness));
    }

    // One grid page of ten items labelled by state; a board open to buy is remembered in unLockBoards.
    [Fact]
    public void GridLabelsEveryBoardByItsState()
    {
        Menu(owned: new[] { 2 }, user: u => u["optionalMaxLevel"] = 1);
        Assert.Equal(10, PageView.instance.boardItemArr.Count);
        Assert.Equal(new[] { "当前使用", "未购买", "", "3关解锁" }, Enumerable.Range(0, 4).Select(Label));
        Assert.Equal(1, PageView.instance.content.childCount);
        Assert.Equal(1, PageView.instance.toggleList.childCount);
        Assert.Contains(1, GDM.userData.unLockBoards);
        Assert.DoesNotContain(3, GDM.userData.unLockBoards);
    }

    // A locked board ignores the tap; an open one is focused; an owned one is also equipped.
    [Fact]
    public void PickingABoardFocusesItAndEquipsAnOwnedOne()
    {
        Menu(owned: new[] { 1 });
        Open();
        Pick(3);
        Assert.Same(Shop.focusController.focusPoints[0], Shop.focusController.current);
        Pick(1);
        Assert.Same(Shop.focusController.focusPoints[1], Shop.focusController.current);
        Assert.Equal(1, SavedSelected);
        Assert.Equal(new[] { "", "当前使用" }, new[] { Label(0), Label(1) });
    }

    // The focused panel: stats in red and free buttons when the level needs more and coins are short;
    // the purchase panel for a board not bought; nothing for a locked one.
    [Fact]
    public void FocusedPanelFollowsTheBoardsState()
    {
        Menu("50", user: u => u["selectedLevelIndex"] = 9);
        Open();
        Assert.Equal("<color=#FF0000FF>100</color>", Text(O + "Upgrade/Life"));
        Assert.Equal("LV.1", Text(O + "Upgrade/LifeLevel"));
        Assert.True(Shown(O + "Upgrade/LifeButtonFree") && Shown(O + "Upgrade/DefenseButtonFree"));
        Assert.False(Shown(O + "Upgrade/LifeButton"));

        Pick(1);
        Assert.False(Shown(O + "Upgrade"));
        Assert.Equal("2k", Text(O + "Purchase/PurchasingButton/Price"));
        Assert.Equal("110", Text(O + "Purchase/Life"));

        Menu(user: u => u["optionalMaxLevel"] = 0);
        Open();
        Shop.SetCurrentIndex(5);
        Assert.False(Shown(O + "Upgrade") || Shown(O + "Purchase"));
    }

    // Buying spends the price and saves the board; short of coins the message shows for 2 s and nothing changes.
    [Fact]
    public void BuyingABoardSpendsItsPriceOrSaysCoinsAreShort()
    {
        Menu("2500");
        Open();
        Pick(1);
        Click(O + "Purchase/PurchasingButton");
        Assert.Equal("500", Coins);
        Assert.True((bool)SavedBoard(1)["isBuy"]);
        Assert.True(Shop.unlock03.isPlaying);
        Assert.True(Shown(O + "Upgrade"));

        Menu("1999");
        Open();
        Pick(1);
        Click(O + "Purchase/PurchasingButton");
        Assert.Equal("没有足够的金币", Text(O + "Popup/PopupText"));
        Assert.Equal("1999", Coins);
        Assert.False(Board(1).isBuy);
        Engine.RunSeconds(2.1f);
        Assert.False(Shop.PopupObject.isOn);
    }

    // The equip button saves the focused board and the menu button shows it.
    [Fact]
    public void EquipButtonSavesTheFocusedBoard()
    {
        Menu(owned: new[] { 1 });
        Open();
        Shop.SetCurrentIndex(1);
        Click(O + "Upgrade/EquipButton");
        Assert.Equal(1, SavedSelected);
        Engine.RunFrames(2);
        Assert.Equal(1, GameObject.Find("MainUI/Canvas/MainBoardBtn/Model/Container").GetComponentInChildren<Board>().index);
    }

    // Coins buy a level of life or defense at the cost-table price; short of coins nothing changes.
    [Fact]
    public void UpgradeButtonsSpendCoinsForALevel()
    {
        Menu("1000");
        Open();
        Click(O + "Upgrade/LifeButton");
        Click(O + "Upgrade/DefenseButton");
        Assert.Equal("750", Coins);
        Assert.Equal((2, 110, "110"), (Board(0).power.level, Board(0).power.value, Board(0).power.price));
        Assert.Equal((2, 6), (Board(0).defense.level, Board(0).defense.value));
        Assert.Equal("LV.2", Text(O + "Upgrade/DefenseLevel"));
        Assert.Equal(2, (int)SavedBoard(0)["defense"]["level"]);
        Assert.True(Shop.upgrade03.isPlaying);

        Menu("100");
        Open();
        Click(O + "Upgrade/DefenseButton");
        Assert.Equal("没有足够的金币", Text(O + "Popup/PopupText"));
        Assert.Equal((1, "100"), (Board(0).defense.level, Coins));
    }

    // A finished ad gives a free level and starts the cooldown that hides the free buttons; a failed one gives nothing.
    [Fact]
    public void FreeUpgradeButtonsGiveALevelAfterAnAd()
    {
        Menu("50", user: u => u["selectedLevelIndex"] = 9);
        Open();
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(O + "Upgrade/DefenseButtonFree");
        Engine.RunSeconds(0.6f);
        Assert.Equal(1, Board(0).defense.level);

        Click(O + "Upgrade/LifeButtonFree");
        Engine.RunSeconds(0.6f);
        Assert.Equal((2, 110), (Board(0).power.level, Board(0).power.value));
        Assert.NotEqual("-1", PlayerPrefs.GetString("Q_FreeBoardUpgrade"));
        Assert.False(Shown(O + "Upgrade/LifeButtonFree") || Shown(O + "Upgrade/DefenseButtonFree"));
        Assert.Equal("50", Coins);
    }

    // The third quick upgrade opens the continue popup: coins pay one level at the stat's price, an ad gives three.
    [Fact]
    public void ContinueUpgradePopupSellsOneLevelForCoinsOrThreeForAnAd()
    {
        Menu("1000");
        SeeTheLevelPanel();
        Open();
        for (int i = 0; i < 3; i++) Click(O + "Upgrade/LifeButton");
        Assert.Equal((3, "790"), (Board(0).power.level, Coins));
        Assert.Equal("121", Text("MainUI/Canvas/BoardUpgradePopup/CoinBtn/Price"));
        Click("MainUI/Canvas/BoardUpgradePopup/CoinBtn");
        Assert.Equal((4, "669"), (Board(0).power.level, Coins));

        Engine.RunSeconds(0.6f);
        Popups.ContinuUpgradePopup(Board(0), BoardData.BoardAbilityType.Defense);
        Engine.Step();
        Click("MainUI/Canvas/BoardUpgradePopup/AdBtn");
        Engine.RunSeconds(0.6f);
        Assert.Equal((4, "669"), (Board(0).defense.level, Coins));
        Assert.Empty(Engine.Exceptions);
    }

    // Short of the stat's price the popup's coin button does nothing.
    [Fact]
    public void ContinueUpgradePopupNeedsTheStatsPrice()
    {
        Menu("120");
        Open();
        Popups.ContinuUpgradePopup(Board(0), BoardData.BoardAbilityType.Defense);
        Engine.Step();
        var popup = GameObject.Find("MainUI/Canvas/BoardUpgradePopup").GetComponent<BoardUpgradePopup>();
        popup.CoinClickHandler();
        Assert.Equal((1, "120"), (Board(0).defense.level, Coins));
    }

    // The unlock popup for the board of the next level buys it with coins (when affordable) or an ad, and equips it.
    [Fact]
    public void UnlockPopupBuysAndEquipsTheBoard()
    {
        Menu("6000");
        SeeTheLevelPanel();
        GDM.userData.selectedLevelIndex = 1;
        Popups.HasPopup();
        Engine.Step();
        Assert.Equal("120", Text("MainUI/Canvas/BoardUnlockPopup/Life"));
        Click("MainUI/Canvas/BoardUnlockPopup/CoinBtn");
        Assert.Equal("1000", Coins);
        Assert.True((bool)SavedBoard(2)["isBuy"]);
        Assert.Equal(2, SavedSelected);

        Menu("0");
        SeeTheLevelPanel();
        GDM.userData.selectedLevelIndex = 1;
        Popups.HasPopup();
        Engine.Step();
        Assert.False(GameObject.Find("MainUI/Canvas/BoardUnlockPopup/CoinBtn").GetComponent<Button>().interactable);
        Click("MainUI/Canvas/BoardUnlockPopup/AdBtn");
        Engine.RunSeconds(0.6f);
        Assert.True(Board(2).isBuy);
        Assert.Equal(2, SavedSelected);
        Assert.Empty(Engine.Exceptions);
    }

    // The level-up button spends the board's price for a level and plays the rocker; once coins fall short
    // the free button takes its place; short of coins the message shows.
    [Fact]
    public void LevelUpButtonSpendsTheBoardPrice()
    {
        Menu("2500", owned: new[] { 1 }, user: u => u["selectedBoardIndex"] = 1);
        Open();
        Click(O + "LevelUpBtn");
        Assert.Equal("500", Coins);
        Assert.Equal(2, Board(1).level);
        Assert.Equal(10f, Board(1).levelCoinReward);
        Assert.True(GameObject.Find(O + "Rocker").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BoardRocker"));
        Assert.True(Shown(O + "FreeLevelUpBtn"));
        Assert.False(Shown(O + "LevelUpBtn"));
        Assert.Equal(2, (int)SavedBoard(1)["level"]);

        Menu("10", owned: new[] { 1 }, user: u => u["selectedBoardIndex"] = 1);
        Open();
        Click(O + "LevelUpBtn");
        Assert.Equal("没有足够的金币", Text(O + "Popup/PopupText"));
        Assert.Equal(1, Board(1).level);
    }

    // The free level-up button shows an ad, gives a level, starts its 3-minute cooldown and brings the coin button back.
    [Fact]
    public void FreeLevelUpButtonGivesALevelAfterAnAd()
    {
        Menu("2000", owned: new[] { 1 }, user: u => u["selectedBoardIndex"] = 1);
        Open();
        Click(O + "LevelUpBtn");
        Click(O + "FreeLevelUpBtn");
        Engine.RunSeconds(0.6f);
        Assert.Equal(3, Board(1).level);
        Assert.Equal(3, (int)SavedBoard(1)["level"]);
        Assert.NotEqual("0", PlayerPrefs.GetString(BoardShop.BOARD_LEVEL_UP_TIME, "0"));
        Assert.True(Shown(O + "LevelUpBtn"));
        Assert.False(Shown(O + "FreeLevelUpBtn"));
    }

    // The first equip opens the level-up guide, whose tap levels the board up; later equips do not.
    [Fact]
    public void FirstEquipOpensTheLevelUpGuide()
    {
        Menu();
        Open();
        Click(O + "Upgrade/EquipButton");
        Engine.RunSeconds(0.3f);
        Click("MainUI/boardLevelGuide/InvisibleBtn");
        Assert.Equal(2, Board(0).level);
        Assert.False(Shown("MainUI/boardLevelGuide"));

        Click(O + "Upgrade/EquipButton");
        Engine.RunSeconds(0.3f);
        Assert.False(Shown("MainUI/boardLevelGuide"));
    }

    // The trial badge starts the full-level trial after an ad; clearing the trial restores the real board.
    [Fact]
    public void FullLevelTrialMaxesTheBoardForOneRunOnly()
    {
        Menu();
        GDM.userData.fullLevelBoardIndex = 1; // the board an offer would pick: nothing in src picks one
        Open();
        Tap(Item(1).fullFreeImage);
        Engine.RunSeconds(0.6f);
        Assert.Equal((100, 100), (GDM.GetEquipedBoard().power.level, GDM.GetEquipedBoard().defense.level));
        Assert.Equal(1, SavedSelected);

        GDM.ClearFullLevelBoard();
        Assert.Equal((1, 1), (Board(1).power.level, Board(1).defense.level));
        Assert.Equal(1, (int)SavedBoard(1)["power"]["level"]);
        Assert.Equal(-1, GDM.userData.fullLevelBoardIndex);
    }

    // Opening marks the newest board open to buy once; a tap on it clears the mark.
    [Fact]
    public void UnlockHighlightMarksTheNewestPurchasableBoardOnce()
    {
        Menu(user: u => u["optionalMaxLevel"] = 2);
        Open();
        Assert.True(Item(3).unlockImg_2.activeSelf);
        Assert.False(Item(1).unlockImg_2.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("Q_PlayUnlockAnimation"));
        Pick(3);
        Assert.False(Item(3).unlockImg_2.activeSelf);
        Click(O + "BackBtn");
        Open();
        Assert.False(Item(3).unlockImg_2.activeSelf);
    }

    // The focused owned board spins and changes tint; upgrade buttons turn grey when coins are short.
    [Fact]
    public void FocusedBoardSpinsAndShortButtonsTurnGrey()
    {
        Menu("120");
        Open();
        var rotator = Shop.ContentContainer.GetChild(0).GetComponent<UIItemEffector>().Rotator;
        float y = rotator.localEulerAngles.y;
        Engine.RunSeconds(0.5f);
        Assert.NotEqual(y, rotator.localEulerAngles.y);
        Assert.False(Shop.ContentContainer.GetChild(1).GetComponent<UIItemEffector>().enabled);
        Assert.Equal("btn_normal", GameObject.Find(O + "Upgrade/LifeButton").GetComponent<Image>().sprite.name);
        Assert.Equal("btn_gray", GameObject.Find(O + "Upgrade/DefenseButton").GetComponent<Image>().sprite.name);
    }

    // BoardData: coin addition and offline earning grow linearly with the level; the level-up price comes from its table.
    [Fact]
    public void BoardCoinAdditionAndPriceFormulas()
    {
        var b = new BoardData { a = 1f, b = 0.5f, level = 3 };
        b.CalculationCoinAdition();
        b.CalculationPerEarning();
        Assert.Equal(2f, b.CoinAdition);
        Assert.Equal(2f * 20000f * 10f * 1.2f / 24f / 3600f / 5f, b.perEarning, 4);
        Assert.Equal(2, b.CalculationCoinAditionByNext());
        Assert.Equal(2.5f * 20000f * 10f * 1.2f / 24f / 3600f / 5f, b.PerEarningByNext(), 4);
        Assert.Equal(6000, b.GetNeededMoney());
        b.AddLevel();
        Assert.Equal((4, 2.5f), (b.level, b.CoinAdition));
        b.level = 7;
        Assert.Equal(0, b.GetNeededMoney());
    }

    // BoardAbilityObj: a level adds perLevelValue and reads the next price from LevelCostTable; two quick levels
    // with the next one affordable ask for the popup, then not again within the cooldown.
    [Fact]
    public void AbilityLevelsUpAndAsksForThePopupOnce()
    {
        Menu("1000");
        var ab = new BoardAbilityObj { costID = 1, value = 100, perLevelValue = 10 };
        ab.Init(7);
        ab.AddLeveL(7);
        Assert.Equal((2, 110, "110"), (ab.level, ab.value, ab.price));
        Assert.Equal("121", ab.CalculationSumPrice());
        Assert.False(ab.IsPopupWin());
        ab.AddLeveL(7);
        Assert.True(ab.IsPopupWin());
        Assert.NotEqual("0", PlayerPrefs.GetString("board_Power_cdTimer7", "0"));
        ab.AddLeveL(7);
        ab.AddLeveL(7);
        Assert.False(ab.IsPopupWin());

        var poor = new BoardAbilityObj { costID = 2 };
        poor.Init(8);
        GDM.ReduceCoin(1000);
        poor.AddLeveL(8);
        poor.AddLeveL(8);
        Assert.False(poor.IsPopupWin());
    }

    // PageView: pages of ten, the last partly filled, with a toggle each; a drag snaps to the nearest page.
    [Fact]
    public void GridHasOnePagePerTenBoardsAndSnapsDrags()
    {
        Menu(boards: 25);
        var view = PageView.instance;
        Assert.Equal(25, view.boardItemArr.Count);
        Assert.Equal(3, view.content.childCount);
        Assert.Equal(5, view.content.GetChild(2).childCount);
        Assert.Equal(3, view.toggleList.childCount);

        var scroll = view.GetComponent<ScrollRect>();
        view.OnBeginDrag(null);
        scroll.horizontalNormalizedPosition = 0.3f;
        view.OnEndDrag(null);
        Engine.RunSeconds(0.3f);
        Assert.Equal(2f / 3f, scroll.horizontalNormalizedPosition, 3);
        Assert.True(view.toggleList.GetChild(2).GetComponent<Toggle>().isOn);
        Assert.False(view.toggleList.GetChild(0).GetComponent<Toggle>().isOn);
    }
}
