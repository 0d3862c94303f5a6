using System.Linq;
using MiveVex;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The character shop of the menu, its carousel, skills, level-ups and purchases.
public class CharacterShopTests : GameTest
{
    private const string ShopPath = "MainUI/Canvas/CharacterShop";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static CharacterShop Shop => MainUITransition.Instance.characterOverlay.GetComponent<CharacterShop>();

    private void Menu(int jewels = 0, int coins = 0)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        PlayerPrefs.SetInt("flip_jewel", jewels);
        PlayerPrefs.SetString("flip_larget_coin", coins.ToString());
        BootTo("main_runtime");
        Engine.Step();
    }

    private static void OpenShop()
    {
        Click("MainUI/Canvas/CharacterBtn");
        Engine.RunSeconds(1.1f);
    }

    private static void SwipeLeft()
    {
        for (int i = 0; i <= 6; i++) { Input.TouchAt(new Vector2(540 - 65 * i, 960)); Engine.Step(); }
        Input.ReleaseTouch();
        Engine.Step();
    }

    private static string TextOf(string path)
    {
        var go = GameObject.Find(ShopPath + "/" + path);
        return go.GetComponent<TMPro.TMP_Text>()?.text ?? go.GetComponent<Text>().text;
    }

    private static string ShownState() =>
        new[] { "Purchase", "Equip", "Equiped" }.Single(s => GameObject.Find(ShopPath + "/SelectButton/" + s) != null);

    private static JArray SavedCharacters() => JArray.Parse(PlayerPrefs.GetString("flip_character_data"));

    private void NoCharacterFaults() =>
        Assert.DoesNotContain(Engine.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Character"));

    // The menu button counts the day's log-in, opens the shop on the equipped
    // character, the info button shows name and detail, and both exits leave.
    [Fact]
    public void OpenShowInfoAndLeave()
    {
        Menu();
        Assert.Equal(1, PlayerPrefs.GetInt("accumulativeAccumulative_LogIn"));
        var badge = GameObject.Find("MainUI/Canvas/CharacterBtn").GetComponent<MainCharacterBtn>().levelupImage.gameObject;
        Assert.False(badge.activeSelf);
        GDM.AddJewel(200);
        Engine.Step();
        Assert.True(badge.activeSelf);

        OpenShop();
        Assert.Equal(MainUITransition.CHARACTER, MainUITransition.CURRENT_OVERLAY);
        Assert.Equal(0f, Shop.transform.localPosition.y);
        Assert.Equal("Rin", TextOf("CharacterName"));
        Click(ShopPath + "/infoBtn");
        Assert.Equal("Rin\n\nSteady rider, easy to start with.", TextOf("Popup/PopupText"));

        Click(ShopPath + "/closeBtn");
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
        Assert.True(Engine.RunUntil(() => !Shop.gameObject.activeSelf, 1.5f));
        OpenShop();
        Click(ShopPath + "/homeBtn");
        Assert.False(Shop.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("accumulativeAccumulative_LogIn"));
        NoCharacterFaults();
    }

    // One preview per character, the "MaxLv" mark only on one at the top level; a swipe
    // focuses the next one, which dances and shows its name, detail, select-button state and, not owned,
    // locked skills.
    [Fact]
    public void CarouselFollowsTheScroll()
    {
        var saved = JArray.Parse(Resources.Load<TextAsset>("flip_character_data").text);
        saved[1]["level"] = CharacterData.maxLevel;
        PlayerPrefs.SetString("flip_character_data", saved.ToString());
        Menu();
        OpenShop();
        var items = GameObject.Find(ShopPath + "/Scroll/Content").transform.Cast<Transform>().ToList();
        Assert.Equal(GDM.characterArray.Length, items.Count);
        Assert.True(items[1].Find("Rotator/Player_1(Clone)/MaxLv").gameObject.activeSelf);
        Assert.False(items[0].Find("Rotator/Player_0(Clone)/MaxLv").gameObject.activeSelf);
        var previews = items.Select(i => i.GetComponentInChildren<UICharacterController>()).ToList();
        Assert.Equal("Equiped", ShownState());
        Assert.Equal("UI Dancing", previews[0].uiCharacterAnimator.CurrentState);

        SwipeLeft();
        Assert.Equal("Kai", TextOf("CharacterName"));
        Assert.Equal("Loves big air.", TextOf("detailText"));
        Assert.Equal("Purchase", ShownState());
        Assert.Equal("<sprite=6> 50", TextOf("SelectButton/Purchase/Cost"));
        Assert.Equal("UI Dancing", previews[1].uiCharacterAnimator.CurrentState);
        Assert.Equal("UI Idle", previews[0].uiCharacterAnimator.CurrentState);
        Assert.NotNull(GameObject.Find(ShopPath + "/Skills/Lock1"));
        Assert.Null(GameObject.Find(ShopPath + "/Skills/Upgrade1"));
        Assert.Equal("Rocket climb power 4", TextOf("Skills/Desc1"));

        for (int i = 0; i < 4; i++) SwipeLeft();
        Assert.Equal("Sora", TextOf("CharacterName"));
        Assert.Equal("<sprite=6> 300", TextOf("SelectButton/Purchase/Cost"));
        NoCharacterFaults();
    }

    // The skill panel fills in the numbers; an upgrade spends gems and saves, an
    // unaffordable one is greyed and refused.
    [Fact]
    public void SkillUpgradeSpendsGems()
    {
        Menu(jewels: 250);
        OpenShop();
        Assert.Equal("Pulls in coins for 5 s", TextOf("Skills/Desc1"));
        Assert.Equal("Level coins +10%", TextOf("Skills/Desc2"));
        Assert.Equal("200", TextOf("Skills/Upgrade1/Price"));

        Click(ShopPath + "/Skills/Upgrade1");
        Assert.Equal(50, GDM.totalJewel);
        Assert.Equal("Pulls in coins for 5.5 s", TextOf("Skills/Desc1"));
        Assert.Equal("LV.2", TextOf("Skills/Level1"));
        Assert.Equal("220", TextOf("Skills/Upgrade1/Price"));
        Assert.Equal(2, (int)SavedCharacters()[0]["FirstSkillLevel"]);
        Assert.True(Shop.upgradeParticle.gameObject.activeSelf);

        Assert.False(GameObject.Find(ShopPath + "/Skills/Upgrade2").GetComponent<Button>().interactable);
        Click(ShopPath + "/Skills/Upgrade2");
        Shop.UpgradeSkill_2();
        Assert.Equal(1, GDM.characterArray[0].SecondskillLevel);
        Assert.Equal(50, GDM.totalJewel);
    }

    // A coin level-up raises the level and stats, explains once, and swaps in the ad button
    // when the next level is unaffordable; with too few coins the message shows and goes.
    [Fact]
    public void LevelUpWithCoins()
    {
        Menu(coins: 500);
        OpenShop();
        Click(ShopPath + "/levelupBtn");
        Assert.Equal(2, GDM.characterArray[0].level);
        Assert.Equal("200", GDM.GetLargeCoin());
        Assert.Equal("LV.2", TextOf("levelTitle"));
        Assert.StartsWith("110<sprite=8>", TextOf("healthValue"));
        Assert.Equal("完美落地范围", TextOf("abilityTitle"));
        Assert.Equal(2, (int)SavedCharacters()[0]["level"]);
        Assert.True(Engine.RunUntil(() => GameObject.Find("MainUI/Canvas/CharacterExplain") != null, 1f));
        Assert.True(MyPlayerPrefs.CharacterLevelUpExplain);
        Assert.False(Shop.levelupBtn.gameObject.activeSelf);
        Assert.True(Shop.freeBtn.gameObject.activeSelf);

        Shop.OnLevelupClick();
        Assert.Equal(2, GDM.characterArray[0].level);
        Assert.Equal("升级失败!\n\n没有足够金币", TextOf("Popup/PopupText"));
        Assert.True(Engine.RunUntil(() => !Shop.PopupObject.isOn, 2.5f));
    }

    // A finished ad levels up, is saved, restarts the cooldown and brings the coin
    // button back; a failed ad changes nothing.
    [Fact]
    public void LevelUpWithAnAd()
    {
        Menu(coins: 300);
        OpenShop();
        Click(ShopPath + "/levelupBtn");
        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(ShopPath + "/freeBtn");
        Engine.RunSeconds(1f);
        Assert.Equal(2, GDM.characterArray[0].level);

        Click(ShopPath + "/freeBtn");
        Engine.RunSeconds(1f);
        Assert.Equal(3, GDM.characterArray[0].level);
        Assert.Equal(3, (int)SavedCharacters()[0]["level"]);
        Assert.NotEqual("", PlayerPrefs.GetString(CharacterShop.CHARACTER_LEVEL_UP_TIME, ""));
        Assert.False(Shop.freeBtn.gameObject.activeSelf);
        Assert.True(Shop.levelupBtn.gameObject.activeSelf);
    }

    // Buying with gems owns and saves the character, which can then be equipped; with
    // too few gems the message shows and nothing changes.
    [Fact]
    public void BuyAndEquipWithGems()
    {
        Menu(jewels: 120);
        OpenShop();
        SwipeLeft();
        Click(ShopPath + "/SelectButton/Purchase");
        Assert.Equal(70, GDM.totalJewel);
        Assert.True((bool)SavedCharacters()[1]["isBuy"]);
        Assert.Equal("Equip", ShownState());
        Click(ShopPath + "/SelectButton/Equip");
        Assert.Equal(1, GDM.userData.selectedCharacterIndex);
        Assert.Equal("Equiped", ShownState());

        SwipeLeft();
        Click(ShopPath + "/SelectButton/Purchase");
        Assert.Equal("没有足够货币", TextOf("Popup/PopupText"));
        Assert.False(GDM.characterArray[2].isBuy);
        Assert.Equal(70, GDM.totalJewel);
        Assert.Equal("Purchase", ShownState());
        Assert.True(Engine.RunUntil(() => !Shop.PopupObject.isOn, 2.5f));
    }

    // Reaching a character's unlock level offers it with its model and skills; with too few
    // gems the button is grey and nothing is bought or equipped, with enough it is bought and equipped.
    [Fact]
    public void UnlockPopupBuysAndEquips()
    {
        Menu(jewels: 60);
        GDM.userData.Level = 2;
        Input.PressKey(KeyCode.I); Engine.Step(); Input.ReleaseKey(KeyCode.I); Engine.Step();
        const string popup = "MainUI/Canvas/CharacterUnluckPopup";
        Assert.Equal("100", GameObject.Find(popup + "/CoinBtn/CoinText").GetComponent<Text>().text);
        Assert.Equal("Shield", GameObject.Find(popup + "/skill1/Name").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find(popup + "/UI_Player"));
        Click(popup + "/CoinBtn");
        Assert.False(GDM.characterArray[2].isBuy);
        Assert.Equal(0, GDM.userData.selectedCharacterIndex);
        Click(popup + "/CloseBtn");
        Assert.True(Engine.RunUntil(() => GameObject.Find(popup) == null, 1f));

        GDM.AddJewel(200);
        GDM.userData.Level = 4;
        Input.PressKey(KeyCode.I); Engine.Step(); Input.ReleaseKey(KeyCode.I); Engine.Step();
        Click(popup + "/CoinBtn");
        Assert.True(GDM.characterArray[3].isBuy);
        Assert.Equal(3, GDM.userData.selectedCharacterIndex);
        Assert.Equal(60, GDM.totalJewel);
        Assert.True(Engine.RunUntil(() => GameObject.Find(popup) == null, 1f));
        NoCharacterFaults();
    }
}
