using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The rhythm minigame, the SBall two-lane ball and the rocket jumper, each in a scene of its own.
public class OtherModesTests : GameTest
{
    // ---- rhythm minigame ----
    private static Node2[] Notes => GameObject.Find("Container/Nodes").GetComponentsInChildren<Node2>();
    private static string Round => GameObject.Find("Minigame").GetComponent<Animator>().CurrentState;
    private static string Perfect => GameObject.Find("InputCanvas/Perfect").GetComponent<Animator>().CurrentState;
    private static int CoinsShown => GameObject.Find("Container/Coins").GetComponentsInChildren<TMPro.TextMeshPro>().Count(t => t.text == "60");

    private static void StartRound()
    {
        Engine.Boot("Minigame");
        Click("Canvas/Play");
    }

    /// <summary>Runs until the note is well inside the ring (the ring spans x -0.5..0.5).</summary>
    private static void UntilInRing(Node2 note) => Assert.True(Engine.RunUntil(() => note.transform.position.x <= 0.3f, 5f));

    // Play sends the notes from the start point after the opening animation; a tap of the note's
    // colour while it is in the ring hits it and shows the coin; the notes left pass on to the dead zone and
    // stop there, and the last one ends the round (no "perfect"). Play again restarts the notes.
    [Fact]
    public void NotesSlideToTheRingATapOnTimeHitsAndTheLastNoteInTheDeadZoneEndsTheRound()
    {
        StartRound();
        var notes = Notes;
        Assert.Equal(5, notes.Length);
        Assert.All(notes, n => Assert.Equal(6f, n.transform.position.x, 3));
        Assert.False(notes[0].isMoving);
        Assert.True(Engine.RunUntil(() => notes[0].isMoving, 1f));
        Assert.Equal("Play", Round);

        UntilInRing(notes[0]);
        Click("InputCanvas/Button" + notes[0].type);
        Assert.True(notes[0].isHitted);
        Assert.Equal(1, CoinsShown);

        Assert.True(Engine.RunUntil(() => Round == "Finish", 5f));
        Assert.All(notes.Skip(1), n => { Assert.False(n.isHitted); Assert.False(n.isMoving); Assert.InRange(n.transform.position.x, -2.5f, -2f); });
        Assert.False(MinigameController2.Instance.isRunning());
        Assert.NotEqual("Show Perfect", Perfect);

        Click("Canvas/Play");
        Assert.All(Notes, n => { Assert.Equal(6f, n.transform.position.x, 3); Assert.False(n.isHitted); });
        Assert.True(MinigameController2.Instance.isRunning());
    }

    // Hitting every note on time shows "Show Perfect" and ends the round at once.
    [Fact]
    public void HittingEveryNoteShowsPerfect()
    {
        StartRound();
        foreach (var note in Notes)
        {
            UntilInRing(note);
            Click("InputCanvas/Button" + note.type);
            Assert.True(note.isHitted);
        }
        Assert.Equal("Finish", Round);
        Assert.Equal("Show Perfect", Perfect);
        Assert.Equal(0, CoinsShown);
    }

    // Hit timing: a tap with no note in the ring is ignored; a tap of another colour while a note is in
    // the ring ends the round on the spot and the notes stop.
    [Fact]
    public void TapWithNoNoteInTheRingIsIgnoredAndAWrongColourEndsTheRound()
    {
        StartRound();
        var note = Notes[0];
        Assert.True(Engine.RunUntil(() => note.transform.position.x < 2f, 3f));
        Click("InputCanvas/Button" + note.type);
        Assert.False(note.isHitted);
        Assert.Equal("Play", Round);

        UntilInRing(note);
        Click("InputCanvas/Button" + (note.type + 1) % 4);
        Assert.False(note.isHitted);
        Assert.Equal("Finish", Round);
        float x = note.transform.position.x;
        Engine.RunSeconds(0.5f);
        Assert.Equal(x, note.transform.position.x);
    }

    // Notes move in unscaled time (slow motion does not slow them) and stand still at time scale 0.
    [Fact]
    public void NotesMoveInUnscaledTime()
    {
        StartRound();
        var note = Notes[0];
        Assert.True(Engine.RunUntil(() => note.isMoving, 1f));
        float Travel()
        {
            float x = note.transform.position.x;
            Engine.RunFrames(6);
            return x - note.transform.position.x;
        }
        float normal = Travel();
        Assert.Equal(0.4f, normal, 2);
        Time.timeScale = 0.5f;
        Assert.Equal(normal, Travel(), 3);
        Time.timeScale = 0f;
        Assert.Equal(0f, Travel());
    }

    // In a run the chapter level's minigame button starts a round over the run and hides the touch
    // pad; a hit pays the minigame coins (60) to the run's coin counter, and the round's
    // end gives the touch pad back.
    [Fact]
    public void InARunANoteHitPaysTheMinigameCoins()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
        Click("Stages/Stage0/PlayBtn");
        Assert.True(Engine.RunUntil(() => Scene == "Arctic", 10f));
        Engine.RunSeconds(5f);
        Click("UI/Canvas/InGame/MinigameButton");
        Assert.Null(GameObject.Find("UI/Canvas/Touch Controller"));
        var note = GameObject.Find("Minigame/Container/Nodes").GetComponentsInChildren<Node2>()[0];
        UntilInRing(note);
        int coins = MiveVex.GameDataManager.Instance.ingameTotalCoin;
        Click("Minigame/InputCanvas/Button" + note.type);
        Assert.True(note.isHitted);
        Assert.InRange(MiveVex.GameDataManager.Instance.ingameTotalCoin - coins, 60, 62);
        Assert.True(Engine.RunUntil(() => Round == "Finish", 5f));
        Assert.NotNull(GameObject.Find("UI/Canvas/Touch Controller"));
    }

    // ---- SBall ----
    private static GameObject Ball => GameObject.Find("SBall");

    private static void Tap()
    {
        Input.TouchAt(new Vector2(540, 960));
        Engine.Step();
        Input.ReleaseTouch();
        Engine.Step();
    }

    private static PoolableObject[] Blocks => Object.FindObjectsOfType<PoolableObject>().OrderBy(b => b.transform.position.y).ToArray();

    // The spawner lays each block edge to edge after the last one, in the other lane, drawn over it
    // and coloured (opaque) from a palette, its children too.
    [Fact]
    public void SpawnerLaysBlocksEdgeToEdgeInAlternatingLanes()
    {
        Engine.Boot("SBall");
        Ball.SetActive(false);
        Engine.RunSeconds(6f);
        var blocks = Blocks;
        Assert.True(blocks.Length >= 4);
        for (int i = 1; i < blocks.Length; i++)
        {
            Assert.Equal(4f, blocks[i].transform.position.y - blocks[i - 1].transform.position.y, 3);
            Assert.Equal(-blocks[i - 1].transform.position.x, blocks[i].transform.position.x);
            var sr = blocks[i].GetComponent<SpriteRenderer>();
            Assert.Equal(blocks[i - 1].GetComponent<SpriteRenderer>().sortingOrder + 1, sr.sortingOrder);
            Assert.Equal(1f, sr.color.a);
        }
        Assert.Contains(2f, blocks.Select(b => b.transform.position.x));
    }

    // Lane switching: the first tap goes to the left lane (x -2), the next to the right (x 2); a tap within a
    // tenth of a second of the last one is ignored; a tap while moving turns the ball back.
    [Fact]
    public void TapsAlternateTheLanesAndATapWithinATenthOfASecondIsIgnored()
    {
        Engine.Boot("SBall");
        GameObject.Find("Spawner").SetActive(false);
        Engine.RunFrames(10);
        Assert.Equal(2f, Ball.transform.position.x);
        Tap();
        Tap();
        Engine.RunSeconds(1.5f);
        Assert.Equal(-2f, Ball.transform.position.x, 1);
        Tap();
        Engine.RunFrames(10);
        Assert.InRange(Ball.transform.position.x, -1.9f, 0f);
        Tap();
        Engine.RunSeconds(1.5f);
        Assert.Equal(-2f, Ball.transform.position.x, 1);
    }

    // The ball stays visible on the first block, switches lanes and, touching the next block, takes the
    // colour of the block under it, the one it rode, before it dies; staying in its lane, the next
    // block's dead zone kills it once and the mode starts over: the ball back in its lane, the blocks
    // from the top.
    [Fact]
    public void BallTakesTheColourOfTheBlockItRodeAndTheDeadZoneKillsItAndStartsOver()
    {
        Engine.Boot("SBall");
        Engine.RunFrames(2);
        var first = Blocks[0].GetComponent<SpriteRenderer>();
        var ball = Ball.GetComponent<SpriteRenderer>();
        if (first.transform.position.x != ball.transform.position.x) Tap();
        Assert.True(Engine.RunUntil(() => first.transform.position.y <= -1.4f, 6f));
        Assert.DoesNotContain(Log, l => l.Contains("玩家死亡"));
        Assert.Equal(1f, ball.color.a);
        Tap();
        Assert.True(Engine.RunUntil(() => ball.color == first.color, 6f));
        Assert.DoesNotContain(Log, l => l.Contains("玩家死亡"));
        Assert.True(Engine.RunUntil(() => Log.Any(l => l.Contains("玩家死亡") && l.Contains("SBall")), 6f));
        Assert.Equal(first.color, ball.color);
        Assert.Equal(-first.transform.position.x, ball.transform.position.x, 1);
        Engine.RunSeconds(1f);
        Assert.Single(Log, l => l.Contains("玩家死亡"));
        Assert.Equal(2f, Ball.transform.position.x);
        Assert.True(Blocks[0].transform.position.y > 5f);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- rocket jumper ----
    private static RocatJumper Jumper => Object.FindObjectOfType<RocatJumper>();
    private static EventTrigger JumpButton => GameObject.Find("Canvas/Jump").GetComponent<EventTrigger>();

    // Standing on the ground it has both jumps; a tap jumps; the second jump, held, grapples the bar
    // above and swings on a shortening rope until released; it lands back on the ground (and stays there) with
    // its jumps back; with the ground gone, below the level's fall line (y -4) the level kills it once and the
    // mode starts over: the jumper stands on the ground again and jumps.
    [Fact]
    public void JumperJumpsSwingsOnTheRopeLandsAndDiesBelowTheFallLineAndStartsOver()
    {
        Engine.Boot("RocketJumper");
        Assert.True(Engine.RunUntil(() => Jumper._numberOfJumpsLeft == 2, 0.2f));
        Click("Canvas/Jump");
        Engine.RunFrames(3);
        var body = Jumper.GetComponent<Rigidbody>();
        Assert.True(body.velocity.y > 0f);
        Assert.Equal(1, Jumper._numberOfJumpsLeft);

        Engine.RunSeconds(0.3f);
        JumpButton.OnPointerDown(new PointerEventData(null));
        var joint = Jumper.GetComponent<DistanceJoint2D>();
        Assert.True(joint.enabled);
        Assert.Equal(0, Jumper._numberOfJumpsLeft);
        Assert.Equal(1, GameObject.Find("Bar").transform.childCount);
        float rope = joint.distance;
        Engine.RunSeconds(0.5f);
        Assert.True(joint.distance < rope * 0.8f);
        Assert.True(GameObject.Find("RocketJumper/RightHand").GetComponent<LineRenderer>().enabled);

        JumpButton.OnPointerUp(new PointerEventData(null));
        Assert.False(joint.enabled);
        Assert.False(GameObject.Find("RocketJumper/RightHand").GetComponent<LineRenderer>().enabled);
        Assert.True(Engine.RunUntil(() => Jumper._numberOfJumpsLeft == 2, 4f));
        Engine.RunSeconds(1f);
        Assert.Equal(0.5f, Jumper.transform.position.y, 2);
        Assert.Equal(2, Jumper._numberOfJumpsLeft);
        Assert.DoesNotContain(Log, l => l.Contains("玩家死亡"));
        GameObject.Find("Ground").SetActive(false);
        Assert.True(Engine.RunUntil(() => Log.Any(l => l.Contains("玩家死亡") && l.Contains("RocketJumper")), 3f));
        Engine.RunSeconds(1f);
        Assert.Single(Log, l => l.Contains("玩家死亡"));
        Assert.Equal(0.5f, Jumper.transform.position.y, 2);
        Click("Canvas/Jump");
        Engine.RunFrames(3);
        Assert.Equal(1, Jumper._numberOfJumpsLeft);
        Assert.Empty(Engine.Exceptions);
    }

    // Jump rules: no third jump in the air; with no ground in reach the last jump is a plain jump, not a grapple.
    [Fact]
    public void NoThirdJumpAndNoGrappleWithoutGroundInReach()
    {
        Engine.Boot("RocketJumper");
        GameObject.Find("Bar").SetActive(false);
        Assert.True(Engine.RunUntil(() => Jumper._numberOfJumpsLeft == 2, 0.2f));
        Click("Canvas/Jump");
        Engine.RunSeconds(0.3f);
        Click("Canvas/Jump");
        Engine.RunFrames(3);
        Assert.Equal(0, Jumper._numberOfJumpsLeft);
        Assert.False(Jumper.GetComponent<DistanceJoint2D>().enabled);
        float vy = Jumper.GetComponent<Rigidbody>().velocity.y;
        Assert.True(vy > 5f);
        Click("Canvas/Jump");
        Engine.RunFrames(3);
        Assert.True(Jumper.GetComponent<Rigidbody>().velocity.y < vy);
    }
}
