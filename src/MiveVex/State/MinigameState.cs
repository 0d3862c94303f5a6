/*
 * A jump with a slowed clock and an acrobatic camera. It reuses JumpState's launch and XYAxis spin
 * without a speed cap and halves the global time scale on entry. Once 2.2 seconds of level time
 * have passed, it eases the time scale back to 1 over four seconds and returns the camera to
 * follow mode.
 */
using UnityEngine;
using MiveVex.State;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using static MoreMountains.InfiniteRunnerEngine.CameraBehavior;

namespace MiveVex.State
{
    public class MinigameState : JumpState
    {
        float exitTime;

        bool isSlowMotion = false;
        float timeScaleRecovoryDuration = 4.0f;
        float _slowTimeScale = 0.5f;
        public MinigameState(SnowBoardPlayer player, Vector3 jumpVelocity, bool fixXVelocity = true) : base(player, jumpVelocity, null, fixXVelocity, JumpRotateType.XYAxis)
        {
        }
        public override void EnterState()
        {
            base.EnterState();

            ConsoleProDebug.LogToFilter("enter MinigameState", "Flip Debug");

            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ArtisticJumpPedal, player.transform.position);

            CameraBehavior.Instance.isRightTurn = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
            CameraBehavior.Instance.ChangeState(CameraState.ACROBATIC_JUMP);

            // Time.timeScale is global, so ExitState sets it back to 1 in case the state ends
            // before the recovery finishes.
            Time.timeScale = _slowTimeScale;

            exitTime = Time.timeSinceLevelLoad + 2.2f;
            isSlowMotion = true;
        }
        public override void ExitState()
        {
            base.ExitState();

            CameraBehavior.Instance.ChangeState(CameraState.FOLLOW);
            Time.timeScale = 1.0f;
        }
        public override void FixedUpdate()
        {
            // Reasserted every step because the rotate type is static, and any JumpState built
            // since entry could have changed it.
            _jumpRotateType = JumpRotateType.XYAxis;
            base.FixedUpdate();



            if (Time.timeSinceLevelLoad >= exitTime)
            {
                // Mathf.Lerp clamps its factor, so the scale climbs from 0.5 to 1 and then stays
                // at 1. Two seconds past exitTime gives 0.75.
                Time.timeScale = Mathf.Lerp(_slowTimeScale, 1.0f, (Time.timeSinceLevelLoad - exitTime) / timeScaleRecovoryDuration);

                // The flag makes the camera switch happen only on the first step past exitTime.
                if (isSlowMotion)
                {
                    CameraBehavior.Instance.ChangeState(CameraState.FOLLOW);
                }
                isSlowMotion = false;
                

            }

            player.OnJumpAnimationCheckAndNextPlay();
        }
    }

}
