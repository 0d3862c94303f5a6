using System;
using MiveVex;
using MiveVex.UI;
using Newtonsoft.Json.Linq;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The purchase-popup framework, the message popup, the shop and its store purchases,
// the timed and pack offers.
public class PopupTests : GameTest
{
    private const string Shop = "MainUI/Canvas/Shop/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static UIPopup Message => UIPopup.Instance;
    private static ImagePopupContainer Offers => ImagePopupContainer.Instance;

    public PopupTests() => MainUIInputManager.backBtnJobStack.Clear();

    private void BootToMenu(Action<JObject> save = null)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        if (save != null)
        {
            var user = JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
            save(user);
            PlayerPrefs.SetString("flip_player_data", user.ToString());
        }
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    private static void Key(KeyCode key)
    {
        Input.PressKey(key); Engine.Step();
        Input.ReleaseKey(key); Engine.Step();
    }

    private static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    private static float Alpha(string path) => GameObject.Find(path).GetComponent<Image>().color.a;

    // A popup is made once per type under the canvas at 0.75 scale, hides the cached one on
    // a second call, and close shrinks it for 0.5 s before it is destroyed and uncached; its ad
    // button wobble stops with it.
    [Fact]
    public void PopupIsCachedByTypeAndClosesAfterItsShrink()
    {
        BootToMenu();
        Key(KeyCode.O);
        var popup = GameObject.Find("MainUI/Canvas/ADballoonPopup");
        Assert.Equal(0.75f, popup.transform.localScale.x);
        Assert.Equal("10", Text("MainUI/Canvas/ADballoonPopup/jewelTxt"));
        Key(KeyCode.O);
        Assert.Single(GameObject.Find("MainUI/Canvas").GetComponentsInChildren<ADballoonPopup>(true));
        Assert.Same(popup, MainUIPopupManager.instance.popupDicts[PopupType.ADBalloon]);

        Click("MainUI/Canvas/ADballoonPopup/CloseBtn");
        Engine.RunSeconds(0.3f);
        Assert.False(popup == null);
        Assert.True(Engine.RunUntil(() => popup == null, 1f));
        Assert.Empty(MainUIPopupManager.instance.popupDicts);
        Engine.RunSeconds(4f);
        Assert.DoesNotContain(Engine.Exceptions, e => e.StackTrace?.Contains("BasePopup") == true);
    }

    // The price shows, and the coin button greys (and blocks its click) while the wallet is short, for
    // coins and for jewels; a balloon popup skips the check.
    [Fact]
    public void PriceButtonGreysWhileTheWalletIsShort()
    {
        BootToMenu();
        var popups = MainUIPopupManager.instance;
        Button Coin(string popup) => GameObject.Find("MainUI/Canvas/" + popup + "/CoinBtn").GetComponent<Button>();
        var board = GDM.boardArray[0];
        popups.ContinuUpgradePopup(board, BoardData.BoardAbilityType.Power);
        Assert.Equal(GDM.SetCoinString(board.power.price), Text("MainUI/Canvas/BoardUpgradePopup/CoinBtn/Price"));
        Assert.False(Coin("BoardUpgradePopup").interactable);
        GDM.AddCoin(board.power.price);
        popups.ContinuUpgradePopup(board, BoardData.BoardAbilityType.Power);
        Assert.True(Coin("BoardUpgradePopup").interactable);

        popups.ShowAdBalloon(GDM.totalJewel + 10);
        Assert.True(Coin("ADballoonPopup").interactable);

        GDM.userData.Level = GDM.characterArray[2].unlockLevel;
        popups.HasPopup();
        Assert.False(Coin("CharacterUnluckPopup").interactable);
        GDM.AddJewel(GDM.characterArray[2].jewelPrice);
        PlayerPrefs.DeleteKey("CharacterUnluckPopup_Index_");
        popups.HasPopup();
        Assert.True(Coin("CharacterUnluckPopup").interactable);
    }

    // Back on the menu at a board's unlock level (the selected level), then at a character's (the player
    // level), each unlock popup shows once; its price buys and equips the item, saved (the board no longer
    // "Locked"), and the menu takes taps again with no back-key job left.
    [Fact]
    public void UnlockPopupsShowOnceWhenTheMenuOpens()
    {
        PlayerPrefs.SetString("flip_larget_coin", "10000");
        PlayerPrefs.SetInt("flip_jewel", 150);
        PlayerPrefs.SetString("Curr_Level_Is_Unlock_2", "0");
        BootToMenu(u => { u["selectedLevelIndex"] = 1; u["optionalMaxLevel"] = 1; });
        Click("MainUI/Canvas/BoardUnlockPopup/CoinBtn");
        Assert.Equal("5k", GDM.GetLargeCoin());
        Assert.Equal(2, GDM.userData.selectedBoardIndex);
        Assert.Equal((int)BoardState.Used, (int)JArray.Parse(PlayerPrefs.GetString("flip_board_data"))[2]["boardState"]);
        Assert.True(Engine.RunUntil(() => MainUITransition.CURRENT_OVERLAY == MainUITransition.MAIN, 1f));
        Assert.Empty(MainUIInputManager.backBtnJobStack);

        GDM.userData.Level = 3;
        UnityEngine.SceneManagement.SceneManager.LoadScene("main_runtime");
        Engine.RunFrames(2);
        Assert.Null(GameObject.Find("MainUI/Canvas/BoardUnlockPopup"));
        Click("MainUI/Canvas/CharacterUnluckPopup/CoinBtn");
        Assert.Equal(50, GDM.totalJewel);
        Assert.True(GDM.characterArray[2].isBuy);
        Assert.Equal(2, GDM.userData.selectedCharacterIndex);
        UnityEngine.SceneManagement.SceneManager.LoadScene("main_runtime");
        Engine.RunFrames(2);
        Assert.Null(GameObject.Find("MainUI/Canvas/CharacterUnluckPopup"));
    }

    // The back key closes an unlock popup as its close button does, the menu takes taps again,
    // and the next back key asks before quitting.
    [Fact]
    public void BackKeyClosesAnUnlockPopup()
    {
        BootToMenu(u => u["Level"] = 3);
        Key(KeyCode.Escape);
        Engine.RunSeconds(1f);
        Assert.Null(GameObject.Find("MainUI/Canvas/CharacterUnluckPopup"));
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
        Key(KeyCode.Escape);
        Assert.Equal("Quit", NPBinding.UI.LastTitle);
    }

    // A jewel offer the wallet cannot pay shows one button, one it can pays shows a second
    // (confirm) button; either button closes the popup and the jewels stay.
    [Fact]
    public void JewelOfferShowsOneOrTwoButtonsAndEitherCloses()
    {
        BootToMenu();
        Click(Shop + "Jewel10");
        Assert.True(Message.isOn);
        Assert.False(Message.TopButton.gameObject.activeSelf);
        Click("MainUI/Canvas/UIPopup/BottomButton");
        Assert.False(Message.isOn);

        GDM.AddJewel(10);
        Click(Shop + "Jewel10");
        Assert.True(Message.TopButton.gameObject.activeSelf);
        Click("MainUI/Canvas/UIPopup/TopButton");
        Assert.False(Message.isOn);
        Assert.Equal(10, GDM.totalJewel);
    }

    // The back key acts as the first button, then closes the message.
    [Fact]
    public void BackKeyActsAsTheFirstButton()
    {
        BootToMenu();
        bool ran = false;
        Message.ShowPopup(new UIPopup.PopupInfo("Sure?", "OK", () => ran = true));
        Assert.Equal("Sure?", Message.PopupText.text);

        Rewired.ReInput.SetButton("Pause", true);
        Engine.RunFrames(2);
        Rewired.ReInput.SetButton("Pause", false);
        Assert.True(ran);
        Assert.False(Message.isOn);
        Assert.Empty(MainUIInputManager.backBtnJobStack);
    }

    // The store's unpaid answer to a gem or a pack leaves the wallet and the save as they were,
    // and the player is told.
    [Fact]
    public void UnpaidPurchaseGrantsNothingAndSaysSo()
    {
        BootToMenu();
        int jewels = GDM.totalJewel;
        string save = PlayerPrefs.GetString("flip_player_data");

        Click(Shop + "box_gem");
        Click(Shop + "TotalPack");
        Engine.RunFrames(2);
        Assert.Equal(new[] { "box_gem", "total_pack" }, Store.Requests);
        Assert.Equal(jewels, GDM.totalJewel);
        Assert.Equal(jewels, PlayerPrefs.GetInt("flip_jewel", jewels));
        Assert.Equal(save, PlayerPrefs.GetString("flip_player_data"));
        Assert.False(GDM.userData.total_pack);
        Assert.True(Message.isOn);
        Assert.StartsWith("Failed", Message.PopupText.text);
    }

    // A test's paid answer grants exactly that pack, saved; the shop marks it
    // purchased and the pack panel lights its icon. A paid gem product adds its jewels only.
    [Fact]
    public void PaidAnswerGrantsExactlyThePack()
    {
        BootToMenu();
        int jewels = GDM.totalJewel;
        Assert.Equal(0.3f, Alpha(Shop + "PackagePanel/revivalBtn"), 3);
        Store.Approve("revival_pack");
        Click(Shop + "RevivalPack");
        Engine.RunFrames(2);

        var u = GDM.userData;
        Assert.Equal((true, false, false, false), (u.revival_pack, u.mission_pack, u.double_coin_pack, u.total_pack));
        Assert.True(JObject.Parse(PlayerPrefs.GetString("flip_player_data")).Value<bool>("revival_pack"));
        Assert.Equal(jewels, GDM.totalJewel);
        Assert.Equal("PURCHASED", Text(Shop + "RevivalPack/PriceText"));
        Assert.Equal(1f, Alpha(Shop + "PackagePanel/revivalBtn"));

        Store.Approve("pouch_gem");
        Click(Shop + "pouch_gem");
        Engine.RunFrames(2);
        Assert.Equal(jewels + 50, GDM.totalJewel);
        Assert.False(u.mission_pack || u.double_coin_pack || u.total_pack);
    }

    // An owned pack (the total pack covers all) shows purchased, lit, and is not sold
    // again.
    [Fact]
    public void OwnedPacksShowPurchasedAndAreNotSoldAgain()
    {
        BootToMenu(save => save["total_pack"] = true);
        foreach (var pack in new[] { "RevivalPack", "MissionPack", "DoubleCoinPack", "TotalPack" })
        {
            Assert.Equal("PURCHASED", Text(Shop + pack + "/PriceText"));
            Click(Shop + pack);
        }
        Assert.Equal(1f, Alpha(Shop + "PackagePanel/missionBtn"));
        Assert.Empty(Store.Requests);
    }

    // Restore brings back the packs the store says are owned (not gems); with an unpaid store
    // there is nothing to restore.
    [Fact]
    public void RestoreBringsBackOwnedPacksOnly()
    {
        BootToMenu();
        int jewels = GDM.totalJewel;
        Click(Shop + "Restore");
        Engine.RunFrames(2);
        Assert.Equal("Nothing to restore", Message.PopupText.text);
        Assert.False(GDM.userData.total_pack);

        Store.Approve("total_pack");
        Store.Approve("fistful_gem");
        Click(Shop + "TotalPack");
        Click(Shop + "fistful_gem");
        Engine.RunFrames(2);
        GDM.userData.total_pack = false;
        Click(Shop + "Restore");
        Engine.RunFrames(2);
        Assert.Equal("Purchases restored", Message.PopupText.text);
        Assert.True(GDM.userData.total_pack);
        Assert.Equal(jewels + 10, GDM.totalJewel);
    }

    // A shop button switched off is back on the next frame.
    [Fact]
    public void ShopButtonIsSwitchedBackOn()
    {
        BootToMenu();
        var go = GameObject.Find(Shop + "Restore");
        go.GetComponent<Button>().enabled = false;
        go.GetComponent<Image>().enabled = false;
        Engine.Step();
        Assert.True(go.GetComponent<Button>().enabled && go.GetComponent<Image>().enabled);
    }

    // A saved promotion counts down on its special item, which opens the offer
    // popup with the same end date and product; Buy asks the store, Close hides it.
    [Fact]
    public void TimedOfferCountsDownAndSendsItsProduct()
    {
        long end = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) + 3600_000;
        BootToMenu(save => save["promotionList"] = new JArray(new JObject { ["productIdentifier"] = "5chapter_pack", ["promotionEndDate"] = end }));
        Engine.RunFrames(2);
        Assert.Matches("^00:59:5[0-9]$", GameObject.Find(Shop + "ChapterPackOffer/TimeText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Null(GameObject.Find(Shop + "CharacterPackOffer"));

        Click(Shop + "ChapterPackOffer");
        Engine.Step();
        Assert.Matches("^00:59:5[0-9]$", Offers.StagePopup.TimeText.text);
        Click("MainUI/Canvas/ImagePopupContainer/StagePopup/ActionButton");
        Engine.RunFrames(2);
        Assert.Equal(new[] { "5chapter_pack" }, Store.Requests);
        Assert.False(GDM.userData.chapterPack);
        Click("MainUI/Canvas/ImagePopupContainer/StagePopup/CloseButton");
        Assert.False(Offers.StagePopup.gameObject.activeSelf);
    }

    // Every Nth rewarded ad of a pack's key opens that pack's offer, which buys it; not when the
    // pack is owned.
    [Fact]
    public void PackOfferShowsAfterNAdsUnlessOwned()
    {
        BootToMenu();
        PlayerPrefs.SetInt(AdManager.AdKeyAdBalloon, GlobalProperties.ShowPackageBuyPerViewAdsCount);
        AdManager.Instance.ShowRewardedAds(AdManager.AdKeyAdBalloon, r => { });
        Assert.True(Engine.RunUntil(() => Offers.MissionPackOfferPopup.gameObject.activeSelf, 2f));
        Click("MainUI/Canvas/ImagePopupContainer/MissionPackOfferPopup/ActionButton");
        Assert.Equal(new[] { "mission_pack" }, Store.Requests);
        Click("MainUI/Canvas/ImagePopupContainer/MissionPackOfferPopup/CloseButton");

        GDM.userData.mission_pack = true;
        PlayerPrefs.SetInt(AdManager.AdKeyAdBalloon, 2 * GlobalProperties.ShowPackageBuyPerViewAdsCount);
        AdManager.Instance.ShowRewardedAds(AdManager.AdKeyAdBalloon, r => { });
        Engine.RunSeconds(1f);
        Assert.False(Offers.MissionPackOfferPopup.gameObject.activeSelf);
        Assert.Equal(2 * GlobalProperties.ShowPackageBuyPerViewAdsCount + 1, PlayerPrefs.GetInt(AdManager.AdKeyAdBalloon));
    }
}
