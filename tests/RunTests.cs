using System.Linq;
using MiveVex;
using MiveVex.State;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level scene, the rider, input, riding states, track spawning and the HUD.
// The track (Level_NN maps): sections 60 long dropping 3; after the first map come Panels (accel,
// kick and trick panels), Grind, Coins, a Gate on a Bridge, Panels, then a coin map and the
// hardcore sections from z 300.
public class RunTests : GameTest
{
    private static SnowBoardPlayer Rider => LevelManager.Instance.CurrentPlayingCharacter;
    private static GameDataManager GDM => GameDataManager.Instance;

    /// <summary>From the menu, as a chapter's play button does; a goal shortens the chapter.</summary>
    private static void StartLevel(int chapterID = 0, int goal = 0)
    {
        var chapter = GDM.chapterData.GetChapterByID(chapterID);
        if (goal > 0) chapter.goalDistance = goal;
        GDM.userData.selectChapterID = chapterID;
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName, 10f));
    }

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
    }

    private void Run(int goal = 0)
    {
        Menu();
        StartLevel(0, goal);
    }

    private static void RunUntilState<T>(float seconds = 60f) =>
        Assert.True(Engine.RunUntil(() => Rider != null && Rider.CurrentState() is T, seconds), "state " + Rider?.CurrentState() + " at " + Rider?.transform.position);

    // The player's finger: down, moves and lifts (null), feeding the touch pad axes as the player does.
    private Vector2? touchStart;
    private void Touch(Vector2? at)
    {
        if (at == null) Input.ReleaseTouch(); else Input.TouchAt(at.Value);
        touchStart = at == null ? null : touchStart ?? at;
        var d = at == null ? Vector2.zero : at.Value - touchStart.Value;
        Rewired.ReInput.SetAxis("Horizontal Axis", d.x / (Screen.width / 2f));
        Rewired.ReInput.SetAxis("Vertical Axis", d.y / (Screen.height / 2f));
        Engine.Step();
    }
    private void Swipe(int dir)
    {
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= 6; i++) Touch(from + new Vector2(dir * Screen.width * 0.06f * i, 0));
        Touch(null);
    }
    private static string Text(string path) => GameObject.Find(path).GetComponent<Graphic>() is Text t ? t.text : GameObject.Find(path).GetComponent<TMP_Text>().text;
    private static GameObject[] Sections() => Object.FindObjectsOfType<OutOfCameraRecycle>().Select(s => s.gameObject).OrderBy(s => s.transform.position.z).ToArray();

    // The rider flies in on the equipped board with a colour while the camera turns;
    // 3.5 s later the run is on and the camera follows. The chapter music plays and the touch pad shows.
    [Fact]
    public void RunSetsUpAfterTheCameraWork()
    {
        Run();
        Engine.RunFrames(3);
        Assert.Equal(GameManager.GameStatus.BeforeGameStart, GameManager.Instance.Status);
        Assert.IsType<FlyState>(Rider.CurrentState());
        Assert.Equal(CameraBehavior.CameraState.ACROBATIC_JUMP, CameraBehavior.Instance.currentState);
        Assert.Equal("Board_0(Clone)", Rider.BoardParentGO.transform.GetChild(0).name);
        Assert.NotNull(Rider.colorComponent.myColorSet);
        Assert.Contains("Chapter1", AudioSource.Played);
        Assert.True(GameObject.Find("UI/Canvas/Touch Controller/MiveVex").activeSelf);
        Assert.Null(GameObject.Find("UI/Canvas/Touch Controller/MainActionButton"));

        Assert.True(Engine.RunUntil(() => GameManager.Instance.Status == GameManager.GameStatus.GameInProgress, 4f));
        Assert.InRange(Time.timeSinceLevelLoad, 3.5f, 3.7f);
        Assert.Equal(CameraBehavior.CameraState.SMOOTH_FOLLOW, CameraBehavior.Instance.currentState);
    }

    // A best distance of the chapter gets a marker on the track; a short one (100 or less) none.
    [Fact]
    public void NewRecordMarkerStandsAtTheBestDistance()
    {
        Menu();
        GDM.SetHighDistance(0, 500, 0);
        Assert.Equal(500, GDM.GetHighDistance(0));
        StartLevel();
        Engine.RunFrames(2);
        Assert.Equal(new Vector3(0, 2, 500), GameObject.Find("NewRecord(Clone)").transform.position);

        Engine.Reset();
        Menu();
        GDM.chapterData.GetChapterByID(0).highDistance = 90;
        StartLevel();
        Engine.RunFrames(2);
        Assert.Null(GameObject.Find("NewRecord(Clone)"));
    }

    // On the ground the rider carves downhill at its top speed while the level
    // speed rises; the HUD shows the distance against the goal and the level bar.
    [Fact]
    public void RiderCarvesDownhillAndTheHudShowsTheDistance()
    {
        Run();
        RunUntilState<FreeRunState>();
        Engine.RunSeconds(1f);
        Vector3 a = Rider.transform.position;
        float speed = LevelManager.Instance.Speed;
        Engine.RunSeconds(0.5f);
        Vector3 b = Rider.transform.position;
        Assert.True(Rider.isGround);
        Assert.InRange(b.z - a.z, 4f, 8f);
        Assert.True(b.y < a.y);
        Assert.True(LevelManager.Instance.Speed > speed);
        var shown = System.Text.RegularExpressions.Regex.Match(Text("UI/Canvas/InGame/score"), @"^(\d+)/1500m $");
        Assert.True(System.Math.Abs(int.Parse(shown.Groups[1].Value) - b.z) < 1.5f, shown.Value + " at " + b);
        Assert.Equal(b.z / 1500f, GameObject.Find("UI/Canvas/InGame/Distance").GetComponent<Slider>().value, 2);
        Assert.Equal("1", Text("UI/Canvas/InGame/prevLevelTxt"));
        Assert.Equal("2", Text("UI/Canvas/InGame/nextLevelTxt"));
        Assert.Equal(System.Math.Round(b.z / 15f) + "%", Text("UI/Canvas/InGame/sliText"));
        Assert.Same(Sections().Last(s => s.transform.position.z <= b.z), LevelManager.Instance.LastEnterMap);
    }

    // A finger on the touch pad sets OnTouch; moving it steers, and the rider stays
    // within the track bounds however far it is swiped.
    [Fact]
    public void TouchSteersWithinTheTrackBounds()
    {
        Run();
        RunUntilState<FreeRunState>();
        Touch(new Vector2(540, 900));
        Assert.True(InputManager.Instance.OnTouch);
        for (int i = 1; i <= 10; i++) Touch(new Vector2(540 + 30 * i, 900));
        Assert.True(Rider.transform.position.x > 0.5f);
        Touch(null);
        Assert.False(InputManager.Instance.OnTouch);
        for (int i = 0; i < 8; i++) Swipe(1);
        Engine.RunSeconds(0.5f);
        Assert.Equal(Rider.MaxXPosition, Rider.transform.position.x, 2);
    }

    // The kick panel throws the rider into a spinning jump; a full turn is a "FLIP 360!"
    // and landing upright is PERFECT, with coins and a point.
    [Fact]
    public void JumpWithAFlipLandsPerfectly()
    {
        Run();
        RunUntilState<FreeRunState>();
        RunUntilState<JumpState>();
        Assert.Equal(JumpState.JumpRotateType.XAxis, JumpState.jumpRotateType);
        int flips = Rider.FlipTrickCount;
        Assert.True(Engine.RunUntil(() => Rider.FlipTrickCount > flips, 2f));
        Assert.Equal("<color=white>旋转</color> 360!", Rider.transform.Find("Velocity Text").GetComponent<TMP_Text>().text);
        int coins = GDM.ingameTotalCoin, score = GDM.Score;
        RunUntilState<FreeRunState>(2f);
        Assert.Contains("完美，累计完美次数为：1当前关卡id为：1 当前关卡完美总次数为：1", Log);
        Assert.True(GameObject.Find("UI/Canvas/InGame/Skill Info/Perfect").activeSelf);
        Assert.Equal(score + 1, GDM.Score);
        Assert.True(GDM.ingameTotalCoin > coins);
    }

    // The rider grinds along the rail's nodes, then is launched at 45 degrees into a jump
    // (and never dragged to the world origin).
    [Fact]
    public void RailGrindFollowsTheNodesAndLaunches()
    {
        Run();
        RunUntilState<LineRunState>();
        var nodes = GameObject.Find("Size3 SUPER_EASY-Slope-Grind/Grind(Clone)/Nodes").transform;
        float minZ = Rider.transform.position.z;
        Assert.True(Engine.RunUntil(() => !(Rider.CurrentState() is LineRunState) || Rider.transform.position.z < minZ - 1, 5f));
        Assert.IsType<JumpState>(Rider.CurrentState());
        Assert.Equal(nodes.GetChild(2).position.z, Rider.transform.position.z, 0);
        Assert.Equal(new Vector3(0, 1, 1).normalized * Rider.maxVelocity, Rider.rigidbodyInterface.Velocity);
        Assert.Contains("Line MoveComplete", Log);
    }

    // The Fly item (left of the coin row) makes the rider glide on the albatross, and a sky
    // coin map is laid at its z above the map it entered.
    [Fact]
    public void FlyItemGlidesOverASkyCoinMap()
    {
        Run();
        RunUntilState<FreeRunState>();
        Assert.True(Engine.RunUntil(() => Rider.transform.position.z > 185, 30f));
        for (int i = 0; i < 4; i++) Swipe(-1);
        RunUntilState<FlyState>(10f);
        Assert.False(Rider.BoardParentGO.activeSelf);
        Assert.True(Rider.AlbatrossBody.activeSelf);
        var sky = GameObject.Find("Size3 Sky");
        Assert.Equal(LevelManager.Instance.LastEnterMap.transform.position.y + FlyState._flyYPosition - 2.5f, sky.transform.position.y, 2);
        Assert.Equal(Rider.transform.position.z, sky.transform.position.z, 0);
        Assert.True(Engine.RunUntil(() => !(Rider.CurrentState() is FlyState), 6f));
        Assert.True(Rider.BoardParentGO.activeSelf);
    }

    // The rocket launches with the rocket camera, lands back on the run and gives fever.
    [Fact]
    public void RocketLaunchesAndLandsWithFever()
    {
        Run();
        RunUntilState<FreeRunState>();
        Input.PressKey(KeyCode.F); Engine.Step(); Input.ReleaseKey(KeyCode.F); Engine.Step();
        Assert.IsType<RocketState>(Rider.CurrentState());
        Assert.True(Rider.RocketBody.activeSelf);
        Assert.Equal(CameraBehavior.CameraState.ROCKET, CameraBehavior.Instance.currentState);
        Assert.True(Engine.RunUntil(() => Rider.transform.position.y > 20, 2f));
        RunUntilState<FreeRunState>(15f);
        Assert.False(Rider.RocketBody.activeSelf);
        Assert.Equal(CameraBehavior.CameraState.FOLLOW, CameraBehavior.Instance.currentState);
        Assert.Equal(FeverComponent.FeverType.RIGHT_ON_FEVER, FeverComponent.CurrentFeverStatus);
        Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
    }

    // The accel panel pushes the rider past its top speed; the trick panel throws it into
    // a slow-motion acrobatic jump with the side camera, and time speeds up again after 2.2 s.
    [Fact]
    public void AccelPanelPushesAndTrickPanelSlowsTime()
    {
        Run();
        RunUntilState<FreeRunState>();
        Assert.True(Engine.RunUntil(() => Rider.transform.position.z > 82, 10f));
        Assert.True(Rider.rigidbodyInterface.Velocity.z > Rider.maxVelocity + 2);
        RunUntilState<MinigameState>(10f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(CameraBehavior.CameraState.ACROBATIC_JUMP, CameraBehavior.Instance.currentState);
        Engine.RunSeconds(5f);
        Assert.True(Time.timeScale > 0.5f);
        Assert.Equal(CameraBehavior.CameraState.FOLLOW, CameraBehavior.Instance.currentState);
    }

    // Near the goal the finish section is laid; crossing its line finishes the run, the
    // rider follows the finish path and dances, and 5.1 s later the win screen replaces the HUD.
    [Fact]
    public void GoalDistanceFinishesWithThePathAndDance()
    {
        Run(300);
        var finish = Object.FindObjectOfType<MultipleObjectPooler>().FinishhMap;
        Assert.True(Engine.RunUntil(() => finish.activeSelf, 40f));
        Assert.Equal(new Vector3(0, -15, 300), finish.transform.position);
        RunUntilState<FinishState>(20f);
        var path = finish.transform.Find("Finish(Clone)/Finish Path");
        Assert.True(Engine.RunUntil(() => Rider.CharacterBody.GetComponent<Animator>().CurrentState == "UI Dancing", 3f));
        Assert.True(Vector3.Distance(path.GetChild(2).position, Rider.transform.position) < 0.01f);
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.UIWinCanvas.activeSelf, 6f));
        Assert.False(GUIManager.Instance.InGameUIScreen.activeSelf);
        Assert.True(Rider.isDead);
    }

    // A rider steered off the narrow bridge falls and dies 4 below the last section laid.
    [Fact]
    public void FallingOffTheBridgeKillsTheRider()
    {
        Run();
        RunUntilState<FreeRunState>();
        for (int i = 0; i < 8; i++) Swipe(1);
        Assert.True(Engine.RunUntil(() => GameManager.Instance.Status == GameManager.GameStatus.LifeLost, 40f));
        Assert.True(Rider.transform.position.y < LevelManager.Instance.lastSpawnedMap.position.y - 4f);
        Assert.InRange(Rider.transform.position.z, 260f, 290f);
        Assert.Contains("玩家死亡：  Player_0(Clone) (SnowBoardPlayer)   True", Log);
    }

    // After an ad revive the rider flies back in at the track's middle, and a drag steers it as before the death.
    [Fact]
    public void DragSteersTheRiderAfterARevive()
    {
        Run();
        RunUntilState<FreeRunState>();
        LevelManager.Instance.KillCharacter(Rider, false);
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.LifeLostScreen.activeSelf, 3.5f));
        Click("UI/Canvas/LifeLost/Revive/ReviveByAdBtn");
        RunUntilState<FlyState>(1f);
        Assert.Equal(0f, Rider.transform.position.x);
        Swipe(1);
        Engine.RunSeconds(0.3f);
        Assert.True(Rider.transform.position.x > 0.5f, "x " + Rider.transform.position.x);
    }

    // The pools hold the map's pieces; sections are laid end to end ahead
    // of the camera, bridged by a coin map into the hardcore list at z 300, and hidden behind it.
    [Fact]
    public void TrackIsLaidAheadAndRecycledBehind()
    {
        Run();
        Assert.Equal(6, GameObject.Find("[SRunnerMapPooler] SUPER_EASY").transform.childCount);
        Assert.Equal(6, GameObject.Find("[SRunnerMapPooler] HARDCORE").transform.childCount);
        Assert.Equal(new[] { "Size3 SUPER_EASY-Slope-Coins", "Size3 HARD-Slope-Coins", "Size3 HARDCORE-Slope-Finish" },
            Object.FindObjectOfType<MultipleObjectPooler>().CoinMapPool.Values.Select(m => m.name).ToArray());
        Assert.Equal(1, GameObject.Find("[FlyFeverMapPooler] Fever Maps").transform.childCount);
        Assert.Empty(Sections());

        Assert.True(Engine.RunUntil(() => Camera.main.transform.position.z > 400, 60f));
        var live = Sections();
        Assert.Equal(new[] { "Size3 SUPER_EASY-Slope-Panels", "Size3 HARD-Slope-Coins", "Size3 HARDCORE-Slope-Grind" }, live.Skip(live.Length - 3).Select(s => s.name).ToArray());
        for (int i = 1; i < live.Length; i++)
            Assert.Equal(live[i - 1].transform.position + new Vector3(0, -3, 60), live[i].transform.position);
        Assert.Equal(MiveVex.Pool.SRunMapDifficulty.HARDCORE, Object.FindObjectOfType<SRunnerSpawner>().CurrentDifficulty());
        Assert.True(live[0].transform.position.z + 60 * 2 + 50 >= Camera.main.transform.position.z);
        Assert.False(GameObject.Find("First Map"));
    }

    // A pooled section laid again comes back in its start state, its collected
    // coins shown again.
    [Fact]
    public void ReusedSectionComesBackReset()
    {
        Run();
        var coins = GameObject.Find("[SRunnerMapPooler] HARDCORE").transform.Find("Size3 HARDCORE-Slope-Coins").gameObject;
        Assert.True(Engine.RunUntil(() => coins.activeSelf, 90f));
        float firstZ = coins.transform.position.z;
        var coin = coins.transform.Find("Coins(Clone)/Coin0").gameObject;
        Assert.True(Engine.RunUntil(() => !coin.activeSelf, 20f));
        Assert.True(Engine.RunUntil(() => coins.activeSelf && coins.transform.position.z > firstZ, 90f));
        Assert.True(coin.activeSelf);
    }

    // The goal header shows the level's target and reward; the first coin shows
    // on the counter and the mission gold keeps the total shown; passing the target fills the goal
    // bar and shows the smiley with its sound.
    [Fact]
    public void CoinCounterAndLevelGoal()
    {
        Run();
        Engine.Step();
        Assert.Equal("200", Text("UI/Canvas/InGame/AimsText"));
        Assert.Equal("2", Text("UI/Canvas/InGame/RewardText"));
        Assert.Equal("0", Text("UI/Canvas/InGame/coin"));
        GDM.ObtainBronzeCoin();
        Assert.Equal("1", Text("UI/Canvas/InGame/coin"));
        GDM.ObtainBronzeCoin();
        Assert.Equal("2", Text("UI/Canvas/InGame/coin"));
        Assert.Equal(2, MissionQuest.Instance.GetMissData(GDM.GetCurrLevel()).goldcoin);
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI/Canvas/InGame/ReachTheGoal") != null, 30f));
        Assert.True(GameObject.Find("UI/Canvas/InGame/Fill").GetComponent<Image>().fillAmount >= 1f);
        Assert.Contains("LevelTaskComplete", AudioSource.Played);
    }

    // Rules of the level speed and the difficulty steps: the speed rises by SpeedAcceleration a
    // second up to MaximumSpeed; the hardcore switch comes at z 300 and, in endless mode, no finish.
    [Fact]
    public void SpeedAndDifficultySteps()
    {
        Menu();
        GDM.GetCurrChapterLevel().isInfinityMode = true;
        StartLevel(7);
        Engine.Step();
        var level = LevelManager.Instance;
        var spawner = Object.FindObjectOfType<SRunnerSpawner>();
        Assert.True(spawner.isInfinityMode);
        Assert.Equal("Level_00_infinite", Object.FindObjectOfType<MultipleObjectPooler>().mapAsset.name);
        Assert.Equal(level.InitialSpeed, level.Speed, 1);
        Engine.RunSeconds(10f);
        Assert.Equal(level.InitialSpeed + level.RunningTime * level.SpeedAcceleration, level.Speed, 1);
        Assert.True(Engine.RunUntil(() => spawner.CurrentDifficulty() == MiveVex.Pool.SRunMapDifficulty.HARDCORE, 60f));
        Assert.Equal(300f, spawner.LastSpawnedTransform.position.z - 60);
        Engine.RunSeconds(60f);
        Assert.True(level.Speed <= level.MaximumSpeed + level.SpeedAcceleration * Time.deltaTime);
        Assert.False(Object.FindObjectOfType<MultipleObjectPooler>().FinishhMap.activeSelf);
    }

    // Rules of the landing judgement: an upright landing (within 75 degrees of the ground) is
    // PERFECT; a tilted one gets nothing; a spin about the up axis is never judged.
    [Theory]
    [InlineData(JumpState.JumpRotateType.None, 30f, true)]
    [InlineData(JumpState.JumpRotateType.None, 100f, false)]
    [InlineData(JumpState.JumpRotateType.YAxis, 0f, false)]
    public void LandingJudgement(JumpState.JumpRotateType spin, float tilt, bool perfect)
    {
        Run();
        RunUntilState<FreeRunState>();
        RunUntilState<JumpState>();
        JumpState.jumpRotateType = spin;
        Rider.transform.rotation = Quaternion.Euler(tilt, 0, 0);
        RunUntilState<FreeRunState>(2f);
        Assert.Equal(perfect, GameObject.Find("UI/Canvas/InGame/Skill Info/Perfect") != null);
        Assert.Equal(perfect ? 1 : 0, GDM.Score);
    }

    // Rules of the input routing: the Rewired buttons reach the rider's state, Pause pauses and
    // resumes after a countdown, and Camera Pause freezes time for the photo camera and back.
    [Fact]
    public void RewiredActionsReachTheRiderAndPause()
    {
        Run();
        RunUntilState<FreeRunState>();
        Rewired.ReInput.SetButton("Right", true); Engine.RunFrames(3);
        Assert.True(Rider.IsRightMoving);
        Assert.Contains("BoardDraft", AudioSource.Played);
        Rewired.ReInput.SetButton("Right", false); Engine.Step();

        Rewired.ReInput.SetButton("Pause", true); Engine.Step(); Rewired.ReInput.SetButton("Pause", false); Engine.Step();
        Assert.Equal(GameManager.GameStatus.Paused, GameManager.Instance.Status);
        Assert.Equal(0f, Time.timeScale);
        Rewired.ReInput.SetButton("Pause", true); Engine.Step(); Rewired.ReInput.SetButton("Pause", false); Engine.Step();
        Assert.True(Engine.RunUntil(() => GameManager.Instance.Status == GameManager.GameStatus.GameInProgress, 4f));
        Assert.Equal(1f, Time.timeScale);

        Rewired.ReInput.SetButton("Camera Pause", true); Engine.Step(); Rewired.ReInput.SetButton("Camera Pause", false);
        Engine.RunSeconds(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GUIManager.GameGUIState.CAMERA, GUIManager.Instance.currentState);
        Rewired.ReInput.SetButton("Camera Pause", true); Engine.Step(); Rewired.ReInput.SetButton("Camera Pause", false);
        Engine.RunSeconds(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GUIManager.Instance.InGameUIScreen.activeSelf);
    }
}
