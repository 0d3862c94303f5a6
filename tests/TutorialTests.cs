using System.Linq;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The opening, the tutorial level (Tutorial-Arctic: levels/level with levels/tutorial) and the
// menu's guides (main_runtime/guides). Tutorial zones along the flat track: 0 welcome, 1 steering (over a
// narrow bridge), 2 other colour, 3 same colour, 11 skill, 4 paint, 5 jump (after a kick panel), 6 fever, 7 end.
public class TutorialTests : GameTest
{
    private const string T = "UI/Canvas/Tutorial/";
    private const string G = "MainUI/Canvas/GuideSystem/GuidePanel";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static TutorialManager TM => TutorialManager.Instance;
    private static Animator Prompt => TM.animator;
    private static SnowBoardPlayer Rider => LevelManager.Instance.CurrentPlayingCharacter;
    private static GuideSystem Guides => GuideSystem.instance;
    private static bool Shown(string path) => GameObject.Find(path) != null;

    private void StartTutorial()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Tutorial-Arctic", 30f);
        Assert.True(Engine.RunUntil(() => LevelManager.Instance.CurrentPlayingCharacter != null, 1f));
    }

    /// <summary>Runs until zone idx's prompt has played (its animation event sent).</summary>
    private static void RunToPrompt(int idx) =>
        Assert.True(Engine.RunUntil(() => Prompt.GetInteger("Tutorial") == idx && Prompt.CurrentState != "Idle" && Prompt.CurrentState != "Close"
            && (Prompt.CurrentState != "NextTrigger" || Prompt.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1), 40f), "at " + Rider.transform.position);

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        PlayerPrefs.SetInt("Q_PunchTheClockTime", int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    /// <summary>A tap on the chapter in view opens its level panel (and the guide check).</summary>
    private static void TapChapter()
    {
        Input.TouchAt(new Vector2(540f, 960f)); Engine.Step();
        Input.ReleaseTouch(); Engine.RunFrames(2);
    }

    /// <summary>The guide panel stands at the button's place on the canvas.</summary>
    private static void GuideAt(string path) =>
        Assert.Equal(Guides.GetPosition(GameObject.Find(path)), (Vector2)((RectTransform)GameObject.Find(G).transform).anchoredPosition);

    // A new player's first start plays the opening; when its clip ends the tutorial loads.
    [Fact]
    public void FirstStartPlaysTheOpeningThenTheTutorial()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        BootTo("Opening");
        Engine.RunSeconds(3.5f);
        Assert.Equal("Opening", Scene);
        Assert.True(GameObject.Find("Opening").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
        Assert.True(Engine.RunUntil(() => Scene == "Tutorial-Arctic", 10f));
        Assert.Equal(1, Log.Count(l => l == "加载关卡，关卡名称为:Tutorial-Arctic"));
    }

    // The tutorial level is the one tutorialIndex names; tutorial mode is on with the tutorial music.
    [Fact]
    public void TutorialLevelSetsUp()
    {
        StartTutorial();
        Assert.True(Shown("Tutorial Level"));
        Assert.True(GDM.isTutorial);
        Assert.True(LevelManager.Instance.IsTutorial);
        Assert.Contains("Chapter1", AudioSource.Played);
        Assert.False(Shown(T + "Skip"));
        Assert.False(Tutorial.IsAllComplete());
    }

    // Each zone brings its prompt, whose animation event freezes or stops the rider until the
    // input it asks for: OK, the skill button, the fever key; the steering hint closes itself.
    [Fact]
    public void GuidedStepsWaitForTheInputEachAsksFor()
    {
        StartTutorial();
        RunToPrompt(0);
        float z = Rider.transform.position.z;
        Engine.RunSeconds(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Camera.main.GetComponent<MobileBlur>().enabled);
        Assert.Equal(z, Rider.transform.position.z);
        Click(T + "Prompt/OK");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Close", Prompt.CurrentState);

        RunToPrompt(1);
        Assert.True(Engine.RunUntil(() => Prompt.CurrentState == "Close", 4f));
        Assert.True(Prompt.GetBool("IsGuide"));
        Assert.True(Shown(T + "Guide Control/Hand"));
        Assert.Equal(0f, GameObject.Find(T + "Guide Control").GetComponent<Image>().color.a);

        RunToPrompt(2);
        Engine.RunSeconds(0.3f);
        Assert.False(Rider.enabled);
        Assert.Equal(Vector3.zero, Rider.rigidbodyInterface.Velocity);
        Assert.Equal("reduceHealth", TM.reduceHealthAni.CurrentState);
        Click(T + "Prompt/OK");
        Assert.True(Rider.enabled);
        Assert.True(Rider.rigidbodyInterface.Velocity.z > 5f);

        RunToPrompt(3);
        Engine.RunSeconds(0.3f);
        Assert.Equal("addHealth", TM.addhealthAni.CurrentState);
        Assert.Equal(1f, InGameUICanvasComp.Instance.nengliang.fillAmount);
        Click(T + "Prompt/OK");
        Engine.RunSeconds(0.2f);
        Assert.True(TM.Skillpartcile.activeSelf && TM.Skillpartcile.GetComponent<ParticleSystem>().isPlaying);

        RunToPrompt(11);
        Assert.False(TM.Skillpartcile.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Click(T + "Skill Guide");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, InGameUICanvasComp.Instance.nengliang.fillAmount);

        RunToPrompt(4);
        Assert.False(Prompt.GetBool("IsGuide"));
        Assert.Equal(0f, Time.timeScale);
        Click(T + "Prompt/Go");

        RunToPrompt(5);
        Assert.IsType<MiveVex.State.JumpState>(Rider.CurrentState());
        Assert.False(Rider.enabled);
        Engine.RunSeconds(2.1f);
        Assert.Equal("完美落地加分", GameObject.Find(T + "Prompt/Jumper").GetComponent<Text>().text);
        Click(T + "Prompt/OK");
        Assert.True(Rider.enabled);

        RunToPrompt(6);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(FeverComponent.Instance.currentFeverGaugeAmount >= FeverComponent.Instance.maxFeverGaugeAmount);
        Input.PressKey(KeyCode.Space); Engine.Step(); Input.ReleaseKey(KeyCode.Space); Engine.Step();
        Assert.Contains("OnFeverStart", Log);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(FeverComponent.FeverType.NORMAL_FEVER, FeverComponent.CurrentFeverStatus);

        RunToPrompt(7);
        Assert.Equal(0f, Time.timeScale);
    }

    // Rules of the zones: a zone reached again or out of order never replays an older step; the skill zone
    // (11) always fires and leaves the step count alone.
    [Fact]
    public void ZonesOnlyMoveTheTutorialForward()
    {
        StartTutorial();
        RunToPrompt(0);
        Click(T + "Prompt/OK");
        var body = Rider.rigidbodyInterface;
        TM.OnTriggerLevel(3, body, Rider.gameObject);
        Assert.Equal(3, Prompt.GetInteger("Tutorial"));
        Click(T + "Prompt/OK");
        TM.OnTriggerLevel(2, body, Rider.gameObject);
        TM.OnTriggerLevel(3, body, Rider.gameObject);
        Assert.Equal(-1, Prompt.GetInteger("Tutorial"));
        TM.OnTriggerLevel(11, body, Rider.gameObject);
        Assert.Equal(11, Prompt.GetInteger("Tutorial"));
        TM.OnTriggerLevel(4, body, Rider.gameObject);
        Assert.Equal(4, Prompt.GetInteger("Tutorial"));
        Assert.Equal(3, Log.Count(l => l.StartsWith("paramNextTrigger:")));
    }

    // The tutorial's pause freezes the ride and the blur; the music button turns the music off and
    // says so; resume goes on.
    [Fact]
    public void PauseFreezesAndSwitchesTheSound()
    {
        StartTutorial();
        Engine.RunSeconds(4f);
        Click(T + "Pause Btn");
        Assert.True(Prompt.GetBool("IsPause"));
        Assert.Equal(0f, Time.timeScale);
        Click(T + "Pause/Music");
        Assert.False(SoundManager.Instance.MusicOn);
        Assert.EndsWith("OFF", GameObject.Find(T + "Pause/Music/Music Btn Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Click(T + "Pause/SFX");
        Assert.False(SoundManager.Instance.SfxOn);
        Click(T + "Pause/Resume");
        Assert.False(Prompt.GetBool("IsPause"));
        Assert.Equal(1f, Time.timeScale);
    }

    // The end prompt's button marks the tutorial done, clears the practice coins and loads the
    // menu with its music; the next start goes straight to the menu.
    [Fact]
    public void FinishingMarksTheTutorialDoneAndGoesToTheMenu()
    {
        StartTutorial();
        GDM.AddCoin(500);
        TM.OnTriggerLevel(7, Rider.rigidbodyInterface, Rider.gameObject);
        RunToPrompt(7);
        Click(T + "Complete/Finish");
        Assert.Single(Log, l => l == "加载关卡，关卡名称为:main_runtime");
        Assert.True(Tutorial.IsAllComplete());
        Assert.False(GDM.isTutorial);
        Assert.True(GDM.LargerOrEqualsThan(0) && !GDM.LargerOrEqualsThan(1));
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 10f));
        Assert.Equal("MainMusic", AudioSource.Played.LastOrDefault());

        Engine.Reset();
        Log.Clear();
        BootTo("main_runtime");
        Assert.DoesNotContain("加载关卡，关卡名称为:Opening", Log);
    }

    // Home from the pause panel (opened by the HUD's pause button too) skips the tutorial: it
    // is marked done and tutorial mode is off, and the coins stay.
    [Fact]
    public void HomeFromPauseSkipsTheTutorial()
    {
        StartTutorial();
        GDM.AddCoin(500);
        Click("UI/Canvas/InGame/Pause Btn");
        Assert.True(Prompt.GetBool("IsPause"));
        Click(T + "Pause/Home");
        Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialComplete0"));
        Assert.False(GDM.isTutorial);
        Assert.True(GDM.LargerOrEqualsThan(500));
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 10f));
        Assert.Empty(Engine.Exceptions);
    }

    // Steered off the bridge the rider falls, and instead of losing a life it is put back on the
    // track at the same distance.
    [Fact]
    public void FallingOffTheBridgeRespawnsOnTheTrack()
    {
        StartTutorial();
        RunToPrompt(0);
        Click(T + "Prompt/OK");
        Assert.True(Engine.RunUntil(() => Rider.transform.position.z > 127f, 10f));
        for (int i = 0; i < 8; i++)
        {
            var from = new Vector2(540, 900);
            for (int k = 0; k <= 6; k++) { Input.TouchAt(from + new Vector2(65 * k, 0)); Rewired.ReInput.SetAxis("Horizontal Axis", 65 * k / 540f); Engine.Step(); }
            Input.ReleaseTouch(); Rewired.ReInput.SetAxis("Horizontal Axis", 0); Engine.Step();
        }
        Assert.True(Rider.transform.position.x > 1f && Rider.transform.position.y < 0f);
        Assert.True(Engine.RunUntil(() => Rider.transform.position.x == 0f, 3f));
        Assert.Equal(3f, Rider.transform.position.y, 1);
        Assert.InRange(Rider.transform.position.z, 127f, 155f);
        Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
        Assert.Equal(FeverComponent.FeverType.RIGHT_ON_FEVER, FeverComponent.CurrentFeverStatus);
    }

    // The tutorial camera keeps its offset from the main camera, which follows the rider.
    [Fact]
    public void TutorialCameraFollows()
    {
        StartTutorial();
        Engine.RunSeconds(2f);
        Assert.Equal(Camera.main.transform.position + new Vector3(0, 1, -10), GameObject.Find("Tutorial Camera").transform.position);
    }

    // A menu hint panel opens after its delay, its animation writes the hint and moves the finger; a
    // tap closes it and runs the action once.
    [Fact]
    public void HintPanelOpensAndATapRunsItsAction()
    {
        Menu();
        int runs = 0;
        var panel = MainUIController.Instance.boardLevelGuide;
        panel.OpenPanel(() => runs++, 0.2f);
        Engine.RunSeconds(0.1f);
        Assert.False(panel.gameObject.activeSelf);
        Engine.RunSeconds(0.4f);
        Assert.Equal("点击升级滑板", panel.textDesc.text);
        Vector2 finger = ((RectTransform)panel.finger.transform).anchoredPosition;
        Engine.RunSeconds(1.5f);
        Assert.True(((RectTransform)panel.finger.transform).anchoredPosition.x < finger.x);
        Click("MainUI/boardLevelGuide/InvisibleBtn");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, runs);
        panel.OpenPanel(() => runs += 10, 0f);
        Engine.RunSeconds(0.1f);
        Click("MainUI/boardLevelGuide/InvisibleBtn");
        Assert.Equal(11, runs);
    }

    // A new player's first level panel brings chain 1: the hand over Start, whose tap starts the level
    // and saves the chain as shown.
    [Fact]
    public void FirstChainWalksToTheFirstLevel()
    {
        Menu();
        TapChapter();
        Assert.True(Shown(G + "/Mask") && Shown(G + "/Hand"));
        Assert.False(Shown(G + "/Text"));
        GuideAt("MainUI/Canvas/StageOverlay/LevelPanel/Start");
        Click(G + "/Tap");
        Assert.True(Engine.RunUntil(() => Scene == "LoadingScreen", 2f));
        Assert.Contains("加载关卡，关卡名称为:Arctic", Log);
        Assert.Equal(1, PlayerPrefs.GetInt("guide-force-1"));
        Assert.Equal(1, PlayerPrefs.GetInt("guide_system_start_first_level"));
        Assert.True((bool)JArray.Parse(PlayerPrefs.GetString("GUIDE_SYSTEM_FORCE_DATA"))[0]["hadShow"]);
    }

    // Once the first level is done, a board short of the level's defense with the defense price
    // in hand brings chain 2: the board button, then the board shop opens and the hand moves to the defense
    // upgrade, whose tap upgrades it.
    [Fact]
    public void DefenseChainOpensTheShopAndUpgrades()
    {
        PlayerPrefs.SetInt("guide-force-1", 1);
        PlayerPrefs.SetInt("guide_system_start_first_level", 1);
        Menu();
        var board = GDM.GetEquipedBoard();
        board.defense.value = -10;
        board.defense.price = "100";
        board.power.price = "100000";
        GDM.AddCoin(100);
        TapChapter();
        GuideAt("MainUI/Canvas/MainBoardBtn");
        Click(G + "/Tap");
        Assert.True(Shown("MainUI/Canvas/BoardsOverlay"));
        Engine.RunSeconds(1.6f);
        GuideAt("MainUI/Canvas/BoardsOverlay/Upgrade/DefenseButton");
        int level = board.defense.level;
        Click(G + "/Tap");
        Assert.Equal(level + 1, GDM.GetEquipedBoard().defense.level);
        Assert.False(Shown(G));
        Assert.Equal(1, PlayerPrefs.GetInt("guide-force-2"));
    }

    // Rules of the guide data: every XML step is its own object, the chains keep their order and
    // lengths, and a later menu reads them back from the saved copy with what was shown.
    [Fact]
    public void GuideStepsAreLoadedOnceEachAndSaved()
    {
        Menu();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Guides.forceGuides.Select(c => c.guideID));
        Assert.Equal(new[] { 1, 2, 2, 3, 2 }, Guides.forceGuides.Select(c => c.guideLists.Count));
        Assert.Equal(new[] { 1, 2, 3 }, Guides.forceGuides[3].guideLists.Select(g => g.ID));
        Assert.Equal(new[] { 1, 5, 6 }, Guides.forceGuides[3].guideLists.Select(g => g.location));
        Assert.Equal(new[] { 1, 2 }, Guides.weakGuides.guideLists.Select(g => g.ID));
        Assert.All(Guides.forceGuides.SelectMany(c => c.guideLists).Concat(Guides.weakGuides.guideLists),
            g => Assert.InRange(g.location, 0, Guides.buttonLocations.Count - 1));
        Assert.All(Guides.buttonLocations, b => Assert.NotNull(b.obj));

        Guides.forceGuides[1].hadShow = true;
        Guides.SaveData();
        Engine.Reset();
        Log.Clear();
        Menu();
        Assert.True(Guides.forceGuides[1].hadShow);
        Assert.Equal("点击升级防御", Guides.forceGuides[1].guideLists[1].description);
        Assert.DoesNotContain(Log, l => l.Contains("node1 NAME"));
    }

    // The character chain opens the shop on character 1 without renumbering the equipped one;
    // it runs only when nothing earlier is due.
    [Fact]
    public void CharacterChainOpensTheShopOnTheNextCharacter()
    {
        foreach (int id in new[] { 1, 2, 3, 4 }) PlayerPrefs.SetInt("guide-force-" + id, 1);
        PlayerPrefs.SetInt("guide_system_start_first_level", 1);
        Menu();
        var second = GDM.characterArray[1];
        second.jewelPrice = 0;
        second.Skill.unlock_level = 0;
        TapChapter();
        GuideAt("MainUI/Canvas/CharacterBtn");
        Click(G + "/Tap");
        Engine.RunSeconds(1.6f);
        Assert.Equal(0, GDM.GetEquipedCharacter().index);
        Assert.Equal(MainUITransition.CHARACTER, MainUITransition.CURRENT_OVERLAY);
        GuideAt("MainUI/Canvas/CharacterShop/SelectButton/Purchase");
    }

    // With the board a little short (1-19) of the level, Start shows the weak hint instead of playing;
    // its tap opens the board shop and the hint is seen; the next Start plays. "Don't show again" turns it off.
    [Fact]
    public void WeakHintBeforePlayOpensTheBoardShop()
    {
        PlayerPrefs.SetInt("guide-force-1", 1);
        PlayerPrefs.SetInt("guide_system_start_first_level", 1);
        Menu();
        var board = GDM.GetEquipedBoard();
        board.defense.value = TableManager.Instance.LevelConfiguration(GDM.GetCurrChapterLevel().LevleID).def - 5;
        TapChapter();
        Click("MainUI/Canvas/StageOverlay/LevelPanel/Start");
        Assert.Equal("main_runtime", Scene);
        Assert.Equal("滑板属性不足，先去升级滑板吧", GameObject.Find(G + "/Text").GetComponent<Text>().text);
        GuideAt("MainUI/Canvas/MainBoardBtn");
        Click(G + "/Tap");
        Assert.False(Shown(G));
        Assert.True(Shown("MainUI/Canvas/BoardsOverlay"));
        Assert.Equal(1, PlayerPrefs.GetInt("guide-weak-ID-1-index"));
        Assert.False(Guides.CheckRecommandAttr());

        PlayerPrefs.DeleteKey("guide-weak-ID-1-index");
        Assert.True(Guides.CheckRecommandAttr());
        Click(G + "/NoMoreShow");
        Assert.False(Shown(G));
        PlayerPrefs.DeleteKey("guide-weak-ID-1-index");
        Assert.False(Guides.CheckRecommandAttr());
    }

    // At the level panel, with the board 20 or more short of the level the board hint shows, and with coins
    // enough for a coin upgrade the coin hint; each tap opens its overlay, and each hint shows once at this level.
    [Fact]
    public void WeakHintsShowOnceAtTheLevelPanel()
    {
        for (int i = 1; i <= 5; i++) PlayerPrefs.SetInt("guide-force-" + i, 1);
        Menu();
        GDM.GetEquipedBoard().power.value -= 20;
        TapChapter();
        Assert.Equal("滑板属性不足，先去升级滑板吧", GameObject.Find(G + "/Text").GetComponent<Text>().text);
        Click(G + "/Tap");
        Assert.True(Shown("MainUI/Canvas/BoardsOverlay"));
        Click("MainUI/Canvas/BoardsOverlay/CloseBtn");
        Engine.RunSeconds(1.5f);

        GDM.AddCoin(300);
        TapChapter();
        Assert.Equal("金币足够了，去提升金币收益吧", GameObject.Find(G + "/Text").GetComponent<Text>().text);
        Click(G + "/Tap");
        Assert.True(Shown("MainUI/Canvas/CoinOverlay"));
        Click("MainUI/Canvas/CoinOverlay/Interface/Close");
        Engine.RunSeconds(1.5f);
        TapChapter();
        Assert.False(Shown(G));
    }

    // The onboarding flags are kept as 0/1 under their keys (two under other names), false when unset.
    [Fact]
    public void OnboardingFlagsAreSaved()
    {
        Assert.False(MyPlayerPrefs.HaveSeenLevelUpTutorial);
        MyPlayerPrefs.HaveSeenLevelUpTutorial = true;
        MyPlayerPrefs.HaveSeenNewBoard = true;
        MyPlayerPrefs.HaveLevelUpBoard = true;
        MyPlayerPrefs.HaveBoardLevelUpExplain = true;
        MyPlayerPrefs.HaveSeenTutorialBox = true;
        Assert.Equal(1, PlayerPrefs.GetInt("HasLevelUpTutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasNewBoard"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelupBoard"));
        Assert.Equal(1, PlayerPrefs.GetInt("BoardLevelUpExplain"));
        Assert.True(MyPlayerPrefs.HaveSeenTutorialBox);
        MyPlayerPrefs.HaveSeenTutorialBox = false;
        Assert.Equal(0, PlayerPrefs.GetInt("HaveSeenTutorialBox", -1));
        Assert.False(MyPlayerPrefs.HaveSeenCharacter);
    }
}
