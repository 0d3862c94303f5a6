using System.Linq;
using MiveVex;
using MiveVex.State;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Colours, fever, health, skills, pickups, penguins, obstacles and track objects.
// On the chapter track (sections 60 long from z 0: Panels at 60, Grind at 120, Coins at 180, the
// Bridge with its colour Gate at 240) the sections carry, besides the riding pieces, pickups,
// hazards and a penguin in a right lane (x 2) and a left lane (x -2), which a rider steers into after
// the rail, and track objects at the edges (x 4.7, out of the rider's reach) that any rider passing
// sets off (the triple shooter's balls come down the lanes, so a rider on the rail may be hit).
public class RunObjectsTests : GameTest
{
    private static SnowBoardPlayer Rider => LevelManager.Instance.CurrentPlayingCharacter;
    private static GameDataManager GDM => GameDataManager.Instance;
    private static float Z => Rider.transform.position.z;

    private void Run(int character = 0, System.Action atMenu = null)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
        atMenu?.Invoke();
        GDM.userData.selectedCharacterIndex = character;
        var chapter = GDM.chapterData.GetChapterByID(0);
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName, 10f));
        RunUntil(() => Rider != null && Rider.CurrentState() is FreeRunState);
    }

    private static void RunUntil(System.Func<bool> done, float seconds = 40f) => Assert.True(Engine.RunUntil(done, seconds), "rider at " + Rider?.transform.position + " " + Rider?.CurrentState());
    private static void RideTo(float z) => RunUntil(() => Z > z && Rider.CurrentState() is FreeRunState);

    /// <summary>The first laid section of a kind ("Panels", "Grind", "Coins", "Gate"), or an object on it.</summary>
    private static GameObject Section(string kind) =>
        GameObject.Find("[SRunnerMapPooler] SUPER_EASY").transform.Cast<Transform>().FirstOrDefault(t => t.name.EndsWith("-" + kind) && t.gameObject.activeSelf)?.gameObject;
    private static GameObject Piece(string kind, string path)
    {
        var pieces = Section(kind)?.transform.Find(kind + "(Clone)");
        return path.Length == 0 ? pieces?.gameObject : pieces?.Find(path)?.gameObject;
    }

    // The player's finger on the touch pad (as the player's `touch` and `swipe` lines).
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
    /// <summary>Slides the finger sideways until the rider reaches x, then lifts it.</summary>
    private void SteerTo(float x)
    {
        var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        int dir = x > Rider.transform.position.x ? 1 : -1;
        for (int i = 0; i < 120 && dir * (x - Rider.transform.position.x) > 0.05f; i++) Touch(at += new Vector2(dir * 8f, 0));
        Touch(null);
    }

    /// <summary>Full health again: the triple shooter's ball may have hit the rider on the rail.</summary>
    private static void Heal() => Rider.healthComponent.AddHealth(Rider.healthComponent.maxHealth);

    private static void Respawn(GameObject section)
    {
        foreach (var r in section.GetComponentsInChildren<IResetable>(true)) r.OnRespawn();
    }

    // Riding through the coin row pays bronze 1 and silver 5 a coin; the snow coin
    // vanishes without paying.
    [Fact]
    public void CoinsPayTheirPrices()
    {
        Run();
        RideTo(190);
        int coins = GDM.ingameTotalCoin;
        var snow = Piece("Coins", "Snow Coin");
        RunUntil(() => Z > 232);
        Assert.False(Piece("Coins", "Coin4").activeSelf);
        Assert.False(Piece("Coins", "Silver1").activeSelf);
        Assert.True(snow == null);
        Assert.Equal(5 * GlobalProperties._bronzeCoinPrice + 2 * GlobalProperties._silverCoinPrice, GDM.ingameTotalCoin - coins);
        Assert.Contains("Bronze", AudioSource.Played);
    }

    // Each flip pays the FlipCoin ability at once, and its coin icons (silver and
    // bronze worth as much again) fly to the counter and pay as they land.
    [Fact]
    public void FlipPaysFlipCoins()
    {
        Run();
        System.Func<int> icons = () => Object.FindObjectsOfType<Image>().Count(i => i.name.StartsWith("CoinIcon"));
        int flips = Rider.FlipTrickCount, coins, flying;
        do { coins = GDM.ingameTotalCoin; flying = icons(); Engine.Step(); } while (Rider.FlipTrickCount == flips);
        int ability = (int)Rider.characterData.GetAbility(CharacterData.AbilityType.FlipCoin), silver = GlobalProperties._silverCoinPrice;
        Assert.Equal(coins + ability, GDM.ingameTotalCoin);
        Assert.Equal(flying + ability / silver + ability % silver, icons());
        Engine.RunSeconds(1.6f);
        Assert.True(GDM.ingameTotalCoin >= coins + 2 * ability);
    }

    // The magnet in the right lane pulls the coins of the centre lane.
    [Fact]
    public void MagnetPullsTheNextLanesCoins()
    {
        Run();
        RideTo(172);
        SteerTo(2.5f);
        RunUntil(() => !Piece("Coins", "Magnet").activeSelf, 5f);
        Assert.Contains("Magnet", AudioSource.Played);
        RunUntil(() => !Piece("Coins", "Silver1").activeSelf, 8f);
        Assert.True(Rider.transform.position.x > 1.5f);
    }

    /// <summary>Odds of a changeable gold item's roll: only hearts, or only ad boxes.</summary>
    private static void Roll(float heart, float adBox)
    {
        GlobalProperties.artifactPercent = GlobalProperties.magnetPercent = GlobalProperties.flyPercent = GlobalProperties.rocketPercent = 0;
        GlobalProperties.heartPercent = heart;
        GlobalProperties.adBoxPercent = adBox;
    }

    // A changeable gold item shows what it rolled and is collected as that: an ad box is
    // saved and waits on the menu's box screen; a heart heals.
    [Fact]
    public void RolledItemsShowAndAreCollected()
    {
        Run(atMenu: () => Roll(0, 1));
        RideTo(172);
        var item = Piece("Coins", "Gold").GetComponent<ItemComponent>();
        int box = item.Type - ItemType.AdBox5Min;
        Assert.True(item.gameObject.activeInHierarchy && item.transform.Find("changedItem").gameObject.activeSelf);
        SteerTo(2.5f);
        RunUntil(() => item.IsCollected, 5f);
        Assert.NotNull(GDM.GetAdBoxByType((AdBox.AdBoxType)box));
        Click("UI/Canvas/InGame/Pause Btn");
        Click("UI/Canvas/Pause/Menu/Home");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 8f));
        Click("MainUI/Canvas/BoxOpenButton");
        Assert.NotNull(GameObject.Find("MainUI/Canvas/BoxOpenOverlay/Boxes/Box" + box + "/Time bobble"));

        Engine.Reset();
        Run(atMenu: () => Roll(1, 0));
        RideTo(172);
        Heal();
        var health = Rider.healthComponent;
        health.AddHealth(-105);
        float hp = health.GetCurrentHealth();
        SteerTo(2.5f);
        RunUntil(() => Piece("Coins", "Gold").GetComponent<ItemComponent>().IsCollected, 5f);
        Assert.Equal(hp + (int)Rider.characterData.GetAbility(CharacterData.AbilityType.AdditionalRecovery), health.GetCurrentHealth());
    }

    // The paint in the right lane gives the rider the paint's colour, shows COLOR! and
    // repaints the slope in another colour.
    [Fact]
    public void PaintPickupRecoloursTheRider()
    {
        Run();
        RideTo(172);
        SteerTo(2.5f);
        var paint = Piece("Coins", "Paint").GetComponent<PaintItemComp>();
        int colour = paint.GetCurrentSlopeColorSet();
        RunUntil(() => !paint.gameObject.activeSelf, 5f);
        Assert.Same(ThemeManager.Instance.runtimeColorSets[colour], Rider.colorComponent.myColorSet);
        Assert.NotEqual(Rider.colorComponent.myColorSet.id, ThemeManager.Instance.GetShuffledId(paint.GetCurrentSlopeColorSet()));
        Assert.True(GameObject.Find("UI/Canvas/InGame/Skill Info/Color").activeSelf);
        Assert.Contains("ColorSwitch", AudioSource.Played);
    }

    private void ReachTheGate(bool sameColour)
    {
        RideTo(235);
        Heal();
        SteerTo(-0.6f);
        var block = Piece("Gate", "Block1").GetComponent<ColorObstacle>();
        var other = ThemeManager.Instance.runtimeColorSets.Select((c, i) => i).First(i => i != block.colorSet.id);
        Rider.colorComponent.ChangeColorByPaintItem(sameColour ? block.colorSet.id : other);
    }

    // A gate block of the rider's colour breaks the gate: every block
    // flashes and goes, and the hit adds combo, score, skill and fever gauge, heals by the level's
    // powerIncrease and counts a right colour for the level's missions. Laid again, the gate is whole.
    [Fact]
    public void SameColourBreaksTheGate()
    {
        Run();
        ReachTheGate(true);
        var health = Rider.healthComponent;
        health.AddHealth(-30);
        float hp = health.GetCurrentHealth(), skill = InGameUICanvasComp.Instance.nengliang.fillAmount, fever;
        int score = GDM.Score, right = MissionQuest.Instance.GetMissData(GDM.GetCurrLevel()).rightcolor;
        do { fever = FeverComponent.Instance.currentFeverGaugeAmount; Engine.Step(); } while (Rider.colorComponent.ComboValue == 0 && Z < 280);
        Assert.Contains("撞上相同颜色的物体", Log);
        Assert.Equal(fever + FeverComponent.Instance.perBreakBlockFillAmount, FeverComponent.Instance.currentFeverGaugeAmount, 0);
        var chars = GDM.characterArray;
        Assert.Equal(skill + chars[0].Skill.trigger_num / 100f + chars[1].SecondSkillNum / 100f + chars[4].SecondSkillNum / 100f, InGameUICanvasComp.Instance.nengliang.fillAmount, 3);
        Assert.Equal(score + 3, GDM.Score);
        Assert.Equal(hp + GDM.GetCurrChapterLevel().powerIncrease, health.GetCurrentHealth());
        Assert.Equal(right + 1, MissionQuest.Instance.GetMissData(GDM.GetCurrLevel()).rightcolor);
        Engine.RunSeconds(0.2f);
        Assert.All(Piece("Gate", "").GetComponentsInChildren<ColorObstacle>(true), b => Assert.False(b.gameObject.activeSelf));

        Respawn(Section("Gate"));
        Assert.All(Piece("Gate", "").GetComponentsInChildren<ColorObstacle>(true), b => Assert.True(b.gameObject.activeSelf));
    }

    // A block of another colour costs health (the level's damage less the
    // defence, at least a seventh of the maximum), shows "-N", shortens the health bar and resets
    // the combo.
    [Fact]
    public void OtherColourCostsHealth()
    {
        Run();
        ReachTheGate(false);
        Rider.colorComponent.ComboValue = 4;
        var health = Rider.healthComponent;
        float max = health.maxHealth;
        RunUntil(() => health.GetCurrentHealth() < max, 5f);
        Assert.Contains("撞上不同颜色的物体", Log);
        int damage = (int)Mathf.Max(TableManager.Instance.LevelConfiguration(GDM.GetCurrLevel()).damage - Rider.characterData.AllDefense, Mathf.CeilToInt(max / 7f));
        Assert.Equal(max - damage, health.GetCurrentHealth());
        Assert.Equal("-" + damage, GUIManager.Instance.HarmText.text);
        Assert.Equal((max - damage) / max, HealthBarUI.Instance.HPGuage.fillAmount, 3);
        Assert.Equal(0, Rider.colorComponent.ComboValue);
        Assert.Contains("FailBlock", AudioSource.Played);
    }

    // A same-colour hit that fills the skill gauge brings up the skill button; pressing
    // it releases the character's skill (Rin's magnet) and empties the gauge.
    [Fact]
    public void FullSkillGaugeReleasesTheSkill()
    {
        Run();
        Assert.Null(GameObject.Find("UI/Canvas/InGame/Skill"));
        ReachTheGate(true);
        InGameUICanvasComp.Instance.nengliang.fillAmount = 0.95f;
        RunUntil(() => GameObject.Find("UI/Canvas/InGame/Skill") != null, 5f);
        Assert.True(GameObject.Find("UI/Canvas/InGame/Skill Particle").activeSelf);
        Engine.Step();
        Assert.Equal(GameObject.Find("UI/Canvas/InGame/Energy").GetComponent<Neng>().Max_y, GameObject.Find("UI/Canvas/InGame/Energy/Marker").transform.localPosition.y);
        Click("UI/Canvas/InGame/Skill");
        Assert.Null(GameObject.Find("UI/Canvas/InGame/Skill"));
        Assert.Equal(0f, InGameUICanvasComp.Instance.nengliang.fillAmount);
        Assert.Contains("Magnet", AudioSource.Played);
        Assert.True(Rider.playerEffectComp.MagneticWorking.isPlaying);
    }

    // The fever gauge, full, shows the fever button; pressing it starts a normal
    // fever that lasts its 5 s (then a 1 s blink), drains the HUD bar and empties the gauge.
    [Fact]
    public void FeverLastsItsFullTime()
    {
        Run();
        Assert.True(GameObject.Find("UI/Canvas/InGame/Fever/Normal").activeSelf);
        for (int i = 0; i < 7; i++) FeverComponent.Instance.BreakBlock();
        RunUntil(() => GameObject.Find("UI/Canvas/InGame/Fever/Button") != null, 1f);
        Assert.Null(GameObject.Find("UI/Canvas/InGame/Fever/Normal"));
        RideTo(166);
        float start = Time.time;
        Click("UI/Canvas/InGame/Fever/Button");
        Assert.Equal(FeverComponent.FeverType.NORMAL_FEVER, FeverComponent.CurrentFeverStatus);
        Assert.True(GameObject.Find("UI/Canvas/InGame/Fever/On").activeSelf);
        Engine.RunSeconds(2.5f);
        Assert.Equal(0.5f, GameObject.Find("UI/Canvas/InGame/Fever/On").GetComponent<Image>().fillAmount, 1);
        Assert.True(Rider.rigidbodyInterface.Velocity.z > Rider.maxVelocity + 2);
        RunUntil(() => !FeverComponent.IsFeverOn(), 5f);
        Assert.Equal(6f, Time.time - start, 1);
        Assert.Equal(0f, FeverComponent.Instance.currentFeverGaugeAmount, 0);
    }

    // Fly fever lasts its time plus the 1 s blink, right-on fever its time plus 0.3 s.
    [Theory]
    [InlineData(true, 2f, 3f)]
    [InlineData(false, 0f, 0.8f)]
    public void FlyAndRightOnFeverWindows(bool fly, float duration, float lasts)
    {
        Run();
        RunUntil(() => !FeverComponent.IsFeverOn());
        if (fly) FeverComponent.Instance.StartFlyFever(duration); else FeverComponent.Instance.StartRightOnFever(duration);
        Assert.Equal(fly ? FeverComponent.FeverType.FLY_FEVER : FeverComponent.FeverType.RIGHT_ON_FEVER, FeverComponent.CurrentFeverStatus);
        Engine.RunSeconds(lasts - 0.05f);
        Assert.True(FeverComponent.IsFeverOn());
        Engine.RunSeconds(0.1f);
        Assert.False(FeverComponent.IsFeverOn());
    }

    // A right-on fever inside a normal fever does not leave the normal one on for good: after it
    // both end, the gauge is empty and a full gauge starts a new fever.
    [Fact]
    public void RightOnFeverInsideNormalFever()
    {
        Run();
        RideTo(166);
        var fever = FeverComponent.Instance;
        fever.ForceToGaugeFull();
        fever.StartFever();
        Engine.RunSeconds(1f);
        fever.StartRightOnFever();
        Engine.RunSeconds(1f);
        Assert.False(FeverComponent.IsFeverOn());
        RunUntil(() => fever.currentFeverGaugeAmount < 1f, 4.1f);
        Engine.RunSeconds(1f);
        Assert.False(FeverComponent.IsFeverOn());
        fever.ForceToGaugeFull();
        fever.StartFever();
        Assert.Equal(FeverComponent.FeverType.NORMAL_FEVER, FeverComponent.CurrentFeverStatus);
    }

    // A heart (the player's H key hands one over) heals by the character's
    // AdditionalRecovery ability, never past the maximum.
    [Fact]
    public void HeartHeals()
    {
        Run();
        var health = Rider.healthComponent;
        health.AddHealth(-105);
        float hp = health.GetCurrentHealth();
        Input.PressKey(KeyCode.H); Engine.Step(); Input.ReleaseKey(KeyCode.H); Engine.Step();
        Assert.Equal(hp + (int)Rider.characterData.GetAbility(CharacterData.AbilityType.AdditionalRecovery), health.GetCurrentHealth());
        Assert.Equal(health.GetCurrentHealth() / health.maxHealth, HealthBarUI.Instance.HPGuage.fillAmount, 3);
        Input.PressKey(KeyCode.H); Engine.Step(); Input.ReleaseKey(KeyCode.H); Engine.Step();
        Assert.Equal(health.maxHealth, health.GetCurrentHealth());
    }

    // Rules of a wrong-colour hit: the level's damage less the rider's defence, but never less than
    // a seventh of the maximum health (rounded up); hits within 0.2 s of the last count once.
    [Theory]
    [InlineData(20, 7, 16)]
    [InlineData(40, 7, 33)]
    [InlineData(5, 20, 16)]
    public void WrongColourDamage(int damage, int defense, int expected)
    {
        Run();
        TableManager.Instance.LevelConfiguration(GDM.GetCurrLevel()).damage = damage;
        Rider.characterData.defense += defense - (int)Rider.characterData.AllDefense;
        var health = Rider.healthComponent;
        health.OnHitNotSameColorObstacle();
        health.OnHitNotSameColorObstacle();
        Assert.Equal(health.maxHealth - expected, health.GetCurrentHealth());
        Assert.Equal("-" + expected, GUIManager.Instance.HarmText.text);
    }

    // The penguin of the right lane jumps and runs ahead when the rider comes
    // near; the accelerator before it lets the rider catch it, and a coin penguin pays its coins, a
    // point and a mission penguin.
    [Fact]
    public void PenguinIsChasedAndCaught()
    {
        PlayerPrefs.SetInt("PenguinArtifactPercentN", 1000000);
        PlayerPrefs.SetInt("PenguinJewelPercentN", 1000000);
        Run();
        RideTo(140);
        var penguin = Section("Coins").GetComponentInChildren<PenguinAI>(true).gameObject;
        for (int i = 0; i < 20 && !penguin.activeSelf; i++) penguin.GetComponent<PenguinAI>().OnRespawn();
        Assert.True(penguin.GetComponent<PenguinAI>().coinGO.activeSelf);
        RideTo(166);
        SteerTo(2f);
        RunUntil(() => Log.Contains("Change Penguin State to => Run"), 3f);
        Assert.Contains("Change Penguin State to => OnDetectionJump", Log);
        Assert.True(penguin.transform.position.z > Z);
        Assert.True(Rider.rigidbodyInterface.Velocity.z > Rider.maxVelocity + 2);
        Assert.Contains("AccelPedal", AudioSource.Played);
        int coins = GDM.ingameTotalCoin, score = GDM.Score, caught = MissionQuest.Instance.GetMissData(GDM.GetCurrLevel()).penguin;
        RunUntil(() => Log.Contains("抓到一只企鹅"), 3f);
        Assert.False(penguin.activeSelf);
        Assert.Equal(coins + GlobalProperties.GetIntWithPlayerPrefs("PenguinCoinAmount", 500), GDM.ingameTotalCoin);
        Assert.Equal(score + 1, GDM.Score);
        Assert.Equal(caught + 1, MissionQuest.Instance.GetMissData(GDM.GetCurrLevel()).penguin);
    }

    // The jump pad of the right lane throws the rider up and forward; the bounce
    // pad it comes down on bounces it up again.
    [Fact]
    public void JumpPadAndBouncePad()
    {
        Run();
        RideTo(172);
        SteerTo(2f);
        RunUntil(() => Rider.CurrentState() is JumpState, 8f);
        Assert.InRange(Rider.rigidbodyInterface.Velocity.y, 6f, 8f);
        Assert.InRange(Z, 205f, 207f);
        float vy = Rider.rigidbodyInterface.Velocity.y;
        RunUntil(() => { float last = vy; vy = Rider.rigidbodyInterface.Velocity.y; return vy > last + 5f; }, 3f);
        Assert.InRange(vy, 5f, 7f);
        Assert.InRange(Z, 212f, 215f);
    }

    // On the bridge's right lane a shuttling hazard costs health, a colour
    // obstacle of another colour flashes and goes, and the deadly obstacle kills the rider. Laid
    // again, the colour obstacle is back.
    [Fact]
    public void BridgeRightLaneHazards()
    {
        Run();
        RideTo(235);
        Heal();
        SteerTo(2f);
        var obstacle = Piece("Gate", "New Obstacle");
        Rider.colorComponent.ChangeColorByPaintItem(obstacle.GetComponent<NewObstacle>().colorSet.id == 0 ? 1 : 0);
        var health = Rider.healthComponent;
        var block = Piece("Gate", "Shuttle/Block").transform;
        float x = block.position.x;
        RunUntil(() => health.GetCurrentHealth() < health.maxHealth, 3f);
        Assert.NotEqual(x, block.position.x);
        Assert.InRange(Z, 243f, 245f);
        RunUntil(() => !obstacle.activeSelf, 2f);
        Assert.Contains("撞上不同颜色的物体", Log);
        RunUntil(() => Rider.isDead, 2f);
        Assert.InRange(Z, 256f, 258f);
        Assert.Equal(0f, health.GetCurrentHealth());
        Assert.Equal(GameManager.GameStatus.LifeLost, GameManager.Instance.Status);

        Respawn(Section("Gate"));
        Assert.True(obstacle.activeSelf);
    }

    // The bridge's left-lane slow zone holds the rider at 5 for a second and then
    // gives its speed back; after the rail, the left-lane tube (a "NeonObstacles" body) costs health
    // and pushes the rider back.
    [Fact]
    public void SlowZoneAndTube()
    {
        Run();
        RideTo(166);
        Heal();
        SteerTo(-2f);
        var health = Rider.healthComponent;
        var body = Rider.rigidbodyInterface;
        float vz = 0;
        RunUntil(() => { if (health.GetCurrentHealth() == health.maxHealth) vz = body.Velocity.z; return health.GetCurrentHealth() < health.maxHealth; }, 3f);
        Assert.InRange(Z, 173f, 175f);
        Assert.Equal(vz - 5f, body.Velocity.z, 0);
        SteerTo(0f);
        RideTo(233);
        SteerTo(-2f);
        RunUntil(() => body.Velocity.z < 6f, 3f);
        Assert.Equal(5f, body.Velocity.z, 1);
        Engine.RunSeconds(0.9f);
        Assert.Equal(5f, body.Velocity.z, 1);
        Engine.RunSeconds(0.2f);
        Assert.True(body.Velocity.z > 8f);
    }

    private static float Angle(float degrees) => Mathf.DeltaAngle(0f, degrees);

    // Beside the panels, a rider passing the guillotine's area makes its blade
    // swing down once; the pendulum swings, the spinner turns and the swinger turns back and forth.
    // Laid again, the guillotine's blade is back up and swings again on the next pass.
    [Fact]
    public void GuillotineAndSwingingObjects()
    {
        Run();
        var blade = Piece("Panels", "Guillotine/Blade").transform;
        Assert.Equal(0f, Angle(blade.eulerAngles.z), 1);
        var arm = Piece("Panels", "Pendulum/Arm").transform;
        var spinner = Piece("Panels", "Spinner").transform;
        var swinger = Piece("Panels", "Swinger").transform;
        float a = Angle(arm.eulerAngles.z), s = spinner.eulerAngles.y, w = Angle(swinger.eulerAngles.y);
        RideTo(75);
        Engine.RunSeconds(1.1f);
        Assert.InRange(Angle(blade.eulerAngles.z), -92f, -90f);
        Assert.NotEqual(a, Angle(arm.eulerAngles.z));
        Assert.InRange(Angle(arm.eulerAngles.z), -60.1f, 60.1f);
        Assert.NotEqual(s, spinner.eulerAngles.y);
        Assert.NotEqual(w, Angle(swinger.eulerAngles.y));
        Assert.InRange(Angle(swinger.eulerAngles.y), -0.1f, 90.1f);

        Respawn(Section("Panels"));
        Assert.Equal(0f, Angle(blade.eulerAngles.z), 1);
        Piece("Panels", "Guillotine").GetComponent<GuillotineComponent>().OnAreaDetected(Rider.gameObject, null);
        Engine.RunSeconds(1.1f);
        Assert.InRange(Angle(blade.eulerAngles.z), -92f, -90f);
    }

    // Beside the rail, the rider passing raises the bollards, and the
    // triple shooter rises and fires two balls back down the track; the ice shooter lobs a ball every
    // 0.5 s while the rider is in its sphere; the sliders slide in one after the other. Laid again,
    // the shooter fires again on the next pass.
    [Fact]
    public void BollardsShootersAndSliders()
    {
        Run();
        RunUntil(() => Z > 133);
        var bollard = Piece("Grind", "Bollards/Bollard0").transform;
        var shooter = Piece("Grind", "Shooter").GetComponent<TripleShooterComponent>();
        var ice = Piece("Grind", "Ice Shooter").transform;
        System.Func<GameObject[]> balls = () => Engine.RootObjects().Where(g => g.name == "IceBall(Clone)").ToArray();
        System.Func<int> lobbed = () => ice.Cast<Transform>().Count(t => t.name == "IceBall(Clone)");
        Engine.RunSeconds(0.6f);
        Assert.InRange(bollard.localPosition.y, 0.45f, 0.55f);
        Assert.Equal(2, balls().Length);
        Assert.All(balls(), b => Assert.Equal(-10f, b.GetComponent<Rigidbody>().velocity.z));
        Assert.True(lobbed() > 0);
        var s0 = Piece("Grind", "Sliders/S0").transform;
        var s1 = Piece("Grind", "Sliders/S1").transform;
        RunUntil(() => s0.localPosition.x > -1f, 3f);
        Assert.Equal(-1f, s1.localPosition.x);
        Engine.RunSeconds(0.9f);
        Assert.Equal(0f, s0.localPosition.x, 3);
        Assert.Equal(0f, s1.localPosition.x, 3);
        RunUntil(() => Z > 150);
        int n = lobbed();
        Engine.RunSeconds(1f);
        Assert.Equal(n, lobbed());

        Respawn(Section("Grind"));
        shooter.OnAreaDetected(Rider.gameObject, null);
        Engine.RunSeconds(0.6f);
        Assert.Equal(4, balls().Length);
    }

    // The triple shooter's balls are made ahead of the rider landing on the rail, two of the
    // three lanes (x -2, 0, 2) at one height, and come down them; a rider in a ball's lane is hit.
    [Fact]
    public void TripleShooterFiresDownTwoLanes()
    {
        Run();
        var health = Rider.healthComponent;
        System.Func<GameObject[]> balls = () => Engine.RootObjects().Where(g => g.name == "IceBall(Clone)").ToArray();
        RunUntil(() => balls().Length > 0);
        var x = balls().Select(b => b.transform.position.x).OrderBy(v => v).ToArray();
        Assert.Equal(2, x.Length);
        Assert.All(x, v => Assert.Contains(new[] { -2f, 0f, 2f }, lane => Mathf.Abs(lane - v) < 0.01f));
        Assert.True(x[1] - x[0] > 1f);
        Assert.All(balls(), b => Assert.True(b.transform.position.z > Z + 4 && Mathf.Abs(b.transform.position.y - balls()[0].transform.position.y) < 0.01f));
        bool inLane = x.Any(v => Mathf.Abs(v - Rider.transform.position.x) < 0.5f);
        RunUntil(() => Z > 137, 2f);
        Assert.Equal(inLane, health.GetCurrentHealth() < health.maxHealth);
    }

    // Beside the coins, the eagle flies its path with a jewel
    // pickup and is gone after 5 s; the rider passing sets the movers sliding back, the snowballs
    // rolling and the breakable's pieces flying apart and vanishing. Laid again, the movers stand
    // still until the next pass.
    [Fact]
    public void EagleMoversSnowballsAndBreakable()
    {
        Run();
        RunUntil(() => Piece("Coins", "Eagle Event")?.activeSelf == true);
        var eagle = Piece("Coins", "Eagle Event/Eagle").transform;
        Assert.Equal(ItemType.Artifact, eagle.Find("Reward/Jewel(Clone)").GetComponent<ItemComponent>().Type);
        var from = eagle.position;
        Engine.RunSeconds(1f);
        Assert.True(Vector3.Distance(from, eagle.position) > 5f);
        RunUntil(() => Piece("Coins", "Eagle Event") == null, 5f);

        var mover = Piece("Coins", "Movers/M0").transform;
        var ball = Piece("Coins", "Snowballs/Ball0").GetComponent<Rigidbody>();
        var piece = Piece("Coins", "Breakable/Piece0");
        Assert.True(ball.isKinematic);
        RideTo(198);
        Assert.True(mover.localPosition.z < -2f);
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(LayerMask.NameToLayer("OnlyGround"), piece.layer);
        RunUntil(() => !piece.activeSelf, 1.2f);
        RideTo(216);
        Assert.False(ball.isKinematic);
        Assert.True(ball.velocity.z > 0.1f);

        Respawn(Section("Coins"));
        Assert.Equal(0f, mover.localPosition.z);
        Engine.RunSeconds(1f);
        Assert.Equal(0f, mover.localPosition.z);
        Assert.True(piece.activeSelf);
    }

    // Beside the bridge, the crates burst apart and the plank bridge falls as the
    // rider passes, and the slip tubes turn a quarter, one after the other.
    [Fact]
    public void CratesPlanksAndSlipTubes()
    {
        Run();
        RideTo(236);
        var crate = Piece("Gate", "Crates/Crate0").GetComponent<Rigidbody>();
        var plank = Piece("Gate", "Plank Bridge/Plank0").transform;
        var tube0 = Piece("Gate", "Slip Tubes/Tube0").transform;
        var tube1 = Piece("Gate", "Slip Tubes/Tube1").transform;
        float y = plank.position.y;
        RunUntil(() => !crate.isKinematic, 2f);
        Engine.RunSeconds(0.5f);
        Assert.True(crate.velocity.magnitude > 1f);
        RunUntil(() => Angle(tube0.localEulerAngles.y) > 0f, 8f);
        Assert.Equal(0f, Angle(tube1.localEulerAngles.y));
        Engine.RunSeconds(0.8f);
        Assert.Equal(90f, Angle(tube0.localEulerAngles.y), 1);
        Assert.Equal(90f, Angle(tube1.localEulerAngles.y), 1);
        Assert.True(plank.position.y < y - 1f);
    }

    // A changeable gold rolls once in 0-100 over the bands (artifact and magnet, heart,
    // fly, rocket, ad box; fractions of the tuning file), the rest staying gold, and carries the
    // power-up's model. Laid on the track, what it rolled shows; a gold that stayed gold switches
    // itself off (the item's own rule).
    [Theory]
    [InlineData("magnet", ItemType.Magnet, true)]
    [InlineData("heart", ItemType.Health, true)]
    [InlineData("fly", ItemType.Fly, true)]
    [InlineData("rocket", ItemType.Rocket, true)]
    [InlineData("adBox", ItemType.AdBox5Min, true)]
    [InlineData("none", ItemType.Gold, false)]
    public void GoldTurnsIntoAPowerUp(string band, ItemType type, bool shown)
    {
        Run();
        Assert.Equal(0.1f, GlobalProperties.magnetPercent);
        foreach (var f in new[] { "artifact", "magnet", "heart", "fly", "rocket", "adBox" })
            typeof(GlobalProperties).GetField(f + "Percent").SetValue(null, f == band ? 1f : 0f);
        GlobalProperties.percentOf5minAdbox = 100;
        var gold = new GameObject("Gold");
        gold.SetActive(false);
        var item = gold.AddComponent<ItemComponent>();
        item.Type = ItemType.Gold;
        item.isChangable = true;
        gold.SetActive(true);
        Assert.Equal(type, item.Type);
        Assert.Equal(type != ItemType.Gold, gold.transform.Find("changedItem") != null);
        item.OnRespawn();
        Assert.Equal(shown, gold.activeSelf);
    }

    // What each kind of pickup does when the collector takes it: an ad box is kept with its
    // notice, a heart heals, the camera pauses for a photo, a rocket launches, a direct paint gives
    // its colour, an artifact counts.
    [Fact]
    public void PickupKinds()
    {
        Run();
        RideTo(166);
        var collector = Rider.collecterComponent;
        ItemComponent Item(ItemType t)
        {
            var go = new GameObject(t.ToString());
            go.SetActive(false);
            var i = t == ItemType.DirectPaint ? go.AddComponent<PaintItemComp>() : go.AddComponent<ItemComponent>();
            i.Type = t;
            if (i is PaintItemComp p) p.PotentialColorSet = new[] { Resources.Load<ColorSet>("Themes/Color3") };
            return i;
        }
        collector.OnCollected(Item(ItemType.AdBox30Min));
        Assert.NotNull(GDM.GetAdBoxByType(AdBox.AdBoxType.Min30));
        Assert.Equal("精英!", InGameUICanvasComp.Instance.AdBoxText.text);
        Rider.healthComponent.AddHealth(-60);
        collector.OnCollected(Item(ItemType.Health));
        Assert.Equal(Rider.healthComponent.maxHealth, Rider.healthComponent.GetCurrentHealth());
        collector.OnCollected(Item(ItemType.DirectPaint));
        Assert.Same(ThemeManager.Instance.runtimeColorSets[3], Rider.colorComponent.myColorSet);
        int artifacts = GDM.ingameTotalArtifactCount;
        collector.OnCollected(Item(ItemType.Artifact));
        Assert.Equal(artifacts + 1, GDM.ingameTotalArtifactCount);
        collector.OnCollected(Item(ItemType.Camera));
        Engine.RunSeconds(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GUIManager.GameGUIState.CAMERA, GUIManager.Instance.currentState);
    }

    // A second magnet while one runs lasts its own full time.
    [Fact]
    public void SecondMagnetLastsItsFullTime()
    {
        Run();
        RideTo(166);
        var magnet = Rider.playerEffectComp.MagneticWorking;
        Rider.collecterComponent.StartMagneticAndEffect();
        Engine.RunSeconds(3f);
        Rider.collecterComponent.StartMagneticAndEffect();
        Engine.RunSeconds(4.9f);
        Assert.True(magnet.isPlaying);
        Engine.RunSeconds(0.2f);
        Assert.False(magnet.isPlaying);
    }

    // What each character's skill does: a rocket launch, a defence buff shown as armour, a
    // heal, a right-on fever.
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void CharacterSkills(int character)
    {
        Run(character);
        RideTo(166);
        float amount = GDM.characterArray[character].FirstSkillNum;
        int defense = Rider.characterData.defense;
        Rider.healthComponent.AddHealth(-60);
        float hp = Rider.healthComponent.GetCurrentHealth();
        Rider.ReleaseSkill(character, amount);
        if (character == 1) Assert.IsType<RocketState>(Rider.CurrentState());
        if (character == 2) Assert.Equal(defense + (int)amount, Rider.characterData.defense);
        if (character == 2) Assert.Equal(amount.ToString(), InGameUICanvasComp.Instance.Armor.text);
        if (character == 3) Assert.Equal(Mathf.Min(hp + amount, Rider.healthComponent.maxHealth), Rider.healthComponent.GetCurrentHealth());
        if (character == 4) Assert.Equal(FeverComponent.FeverType.RIGHT_ON_FEVER, FeverComponent.CurrentFeverStatus);
    }

    // A body that is not the rider passing through a colour obstacle leaves it alone.
    [Fact]
    public void OtherBodiesPassColourObstacles()
    {
        Run();
        RideTo(236);
        var obstacle = Piece("Gate", "New Obstacle");
        var ball = new GameObject("Ball");
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.AddComponent<SphereCollider>();
        ball.transform.position = obstacle.transform.position + Vector3.up;
        Engine.RunSeconds(0.2f);
        Assert.True(obstacle.activeSelf);
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
    }

    // A penguin leaving a launch area is thrown with the area's velocity and jumps.
    [Fact]
    public void LaunchAreaThrowsAPenguin()
    {
        Run();
        RideTo(140);
        var penguin = Section("Coins").GetComponentInChildren<PenguinAI>(true);
        for (int i = 0; i < 20 && !penguin.gameObject.activeSelf; i++) penguin.OnRespawn();
        var trigger = Piece("Grind", "Accel Panel/Trigger");
        penguin.transform.position = trigger.transform.position + new Vector3(0, 0.3f, 3.5f);
        trigger.SendMessage("OnTriggerExit", penguin.GetComponent<Collider>());
        Assert.Equal(new Vector3(0, 0, 14), penguin.GetComponent<Rigidbody>().velocity);
        RunUntil(() => Log.Contains("Change Penguin State to => Jump"), 0.5f);
        Assert.Contains("Change Penguin State to => PrevJump", Log);
    }
}
