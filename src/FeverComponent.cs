/*
 * Runs fever mode for the player object it sits on: a gauge fills over time in FixedUpdate and
 * through BreakBlock, and once it reaches maxFeverGaugeAmount, StartFever can launch a normal
 * fever. Each fever runs as a MEC coroutine through CoStartFever, which sets the static status,
 * starts effects, waits the duration, stops the effects with a blink and waits again before
 * returning the status to NONE. Fly and right-on fevers skip the gauge check, and right-on fevers
 * run under the "Fever" tag so a new one replaces the running one. FeverUIComponent, when present,
 * is told the state each step.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using MiveVex.Event;
using MiveVex.Achievement;
using MiveVex.State;
using MiveVex.UI;

public class FeverComponent : Singleton<FeverComponent> {
/// <summary>
/// States sent to FeverUIComponent.ChangeState; ON_WAITING marks a full gauge waiting to be spent.
/// </summary>
public enum FeverState
{
    NONE,
    ON_NORMAL,
    ON_WAITING,
    ON_FEVER
}

public enum FeverType
{
    NORMAL_FEVER,
    FLY_FEVER,
    RIGHT_ON_FEVER,
    NONE
}
    public float FeverTime = 5f;
    public float AfterFeverBlinkTime = 1f;
    public float RightOnFeverTime = 0.5f;
    public float AfterRightOnFeverBlinkTime = 0.3f;
    /// <summary>
    /// With the defaults the gauge fills from 0 to 100 in 50 seconds of play, and each broken block
    /// adds 15 more.
    /// </summary>
    public float maxFeverGaugeAmount = 100f;
    public float fillGaugeAmountByOneSecond = 2f;
    public float perBreakBlockFillAmount = 15f;

    /// <summary>
    /// Neither FixedUpdate nor BreakBlock clamps the gauge, so it can go past maxFeverGaugeAmount;
    /// the checks use &gt;= or &lt;.
    /// </summary>
    public float currentFeverGaugeAmount
    {
        get;
        private set;
    } = 0;

    public ParticleSystem FeverParticle = null;

    ColorPlayerComp cpc = null;

    /// <summary>
    /// Static, so CurrentFeverStatus and IsFeverOn are read without an instance, and one value is
    /// shared by every FeverComponent.
    /// </summary>
    static FeverType _currentFeverStatus;
    public static FeverType CurrentFeverStatus { get { return _currentFeverStatus; } }

    SnowBoardPlayer player = null;

    public static bool IsFeverOn()
    {
        return CurrentFeverStatus != FeverType.NONE;
    }

    protected override void Awake()
    {
        base.Awake();

        cpc = GetComponent<ColorPlayerComp>();
        player = GetComponent<SnowBoardPlayer>();
    }

    /// <summary>
    /// Each enable starts a run fresh: UI at an empty gauge, no fever, gauge at 0, and the player
    /// color reset except in tutorials.
    /// </summary>
    private void OnEnable()
    {
        if(FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_NORMAL, 0, 0);
        
        _currentFeverStatus = FeverType.NONE;
        currentFeverGaugeAmount = 0;

        if(!MoreMountains.InfiniteRunnerEngine.LevelManager.Instance.IsTutorial)
            cpc.InitColor();
    }

    public void ForceToGaugeFull()
    {
        // Sets the literal 100, which passes StartFever's check only while maxFeverGaugeAmount is
        // 100 or less.
        currentFeverGaugeAmount = 100;
        if(FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_WAITING,0,0);
    }

    void FixedUpdate()
    {
        if (player.isDead)
        {
            // While the player is dead the gauge is frozen and the UI is held at NONE every
            // physics step.
            if (FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.NONE, 0, 0);
            return;
        }
        // The gauge does not fill during a normal fever, but keeps filling during fly and right-on
        // fevers.
        if (_currentFeverStatus == FeverType.NORMAL_FEVER)
        {
            return;
        }

        currentFeverGaugeAmount += fillGaugeAmountByOneSecond * Time.fixedDeltaTime;

        if (currentFeverGaugeAmount >= maxFeverGaugeAmount)
        {
            if (FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_WAITING,0,0);
        }
        else
        {
            if (FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_NORMAL, currentFeverGaugeAmount, 0);
        }
    }

    public void BreakBlock()
    {
        currentFeverGaugeAmount += perBreakBlockFillAmount;
    }

    public void StartFever()
    {
        if (_currentFeverStatus == FeverType.NORMAL_FEVER)
            return;

        if (currentFeverGaugeAmount < maxFeverGaugeAmount)
            return;

        // No fever starts while the player is in a minigame state, even with a full gauge.
        if(player.CurrentState() is MinigameState)
            return;

        // A MEC coroutine (IEnumerator<float>), so it runs through Timing like the right-on fever;
        // untagged, so a right-on fever killing "Fever" does not cut it short.
        MovementEffects.Timing.RunCoroutine(CoStartFever(FeverTime, FeverType.NORMAL_FEVER));
        if(MoreMountains.InfiniteRunnerEngine.LevelManager.Instance.IsTutorial)
            TutorialManager.Instance.OnFeverStarted();
        
    }

    public void StartFlyFever(float flyDuration)
    {
        MovementEffects.Timing.RunCoroutine(CoStartFever(flyDuration, FeverType.FLY_FEVER));
    }

    public void StartRightOnFever(float durationOveride = 0)
    {
        // A zero argument means RightOnFeverTime is used; either way the running "Fever"-tagged
        // coroutine is killed first, so repeated triggers restart the timer instead of stacking.
        if (durationOveride == 0)
        {
            var duration = RightOnFeverTime;
            MovementEffects.Timing.KillCoroutines("Fever");
            MovementEffects.Timing.RunCoroutine(CoStartFever(duration, FeverType.RIGHT_ON_FEVER), "Fever");
        }
        else
        {
            MovementEffects.Timing.KillCoroutines("Fever");
            MovementEffects.Timing.RunCoroutine(CoStartFever(durationOveride, FeverType.RIGHT_ON_FEVER), "Fever");
        }
    }

    IEnumerator<float> CoStartFever(float durationTime, FeverType feverType)
    {
        // Every fever kind first kills the coroutines tagged Increase and Decrease.
        MovementEffects.Timing.KillCoroutines("Increase");
        MovementEffects.Timing.KillCoroutines("Decrease");

        if (feverType == FeverType.NORMAL_FEVER)
        {

            EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.Fever, 1f, AchievementTypes.AddProgress));
            _currentFeverStatus = feverType;
            StartFeverModeEffects(feverType);

            player.rigidbodyInterface.AddForce(Vector3.forward * 20, ForceMode.Impulse);

            if (FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_FEVER, 0, durationTime);

            yield return MovementEffects.Timing.WaitForSeconds(durationTime);

            // The gauge empties when the fever time ends, but the status stays NORMAL_FEVER
            // through the blink, so the gauge cannot refill and StartFever is refused until it
            // clears.
            InitFeverGuageAmount();
            StopFeverModeEffects(AfterFeverBlinkTime);

            yield return MovementEffects.Timing.WaitForSeconds(AfterFeverBlinkTime);

            _currentFeverStatus = FeverType.NONE;
        }
        else if (feverType == FeverType.FLY_FEVER)
        {
            _currentFeverStatus = FeverType.FLY_FEVER;

            // The UI timer reads player.flyDuration rather than durationTime.
            if (FeverUIComponent.IsExist()) FeverUIComponent.Instance.ChangeState(FeverState.ON_FEVER, 0, player.flyDuration);
            yield return MovementEffects.Timing.WaitForSeconds(durationTime);

            StopFeverModeEffects(AfterFeverBlinkTime);

            yield return MovementEffects.Timing.WaitForSeconds(AfterFeverBlinkTime);
            _currentFeverStatus = FeverType.NONE;
        }
        else if (feverType == FeverType.RIGHT_ON_FEVER)
        {
            _currentFeverStatus = FeverType.RIGHT_ON_FEVER;
            StartFeverModeEffects(feverType);

            yield return MovementEffects.Timing.WaitForSeconds(durationTime);

            StopFeverModeEffects(AfterFeverBlinkTime);

            yield return MovementEffects.Timing.WaitForSeconds(AfterRightOnFeverBlinkTime);
            _currentFeverStatus = FeverType.NONE;
        }
    }

    public void InitFeverGuageAmount()
    {
        currentFeverGaugeAmount = 0f;
    }

    public void StartFeverModeEffects(FeverType feverType)
    {
        FeverParticle.Play();
        cpc.SetFeverMode(feverType);
    }

    void StopFeverModeEffects(float afterFeverblinkTime = 0.5F)
    {
        FeverParticle.Stop();
        cpc.SetFeverMode(FeverType.NONE, afterFeverblinkTime);
    }
}
