/*
 * A player state for rocket flight. Entering turns the collider into a trigger, swaps the board
 * for the rocket model, plays a launch sound, sets a fixed upward and forward velocity and
 * switches the camera. Exiting undoes these steps and calls OnFever(2). Each physics step eases
 * the player's x toward 0 for the first three seconds and pitches and spins the rocket model to
 * follow the velocity. isStateEnd always returns false, so leaving depends on the state stack,
 * where ChangeToRun pops this state once the delay set by ChangeToRocket has passed.
 */
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.State
{
    public class RocketState : PlayerState
    {
        // 从状态开始飞行计时
        public float _startTime = 0f;
        /// <summary>
        /// Holds the same value as _startTime when constructed.
        /// </summary>
        public float _startTimeNotModified = 0f;
        private Vector3 _startPosition;
        private Vector3 _newPosition;
        private float _movement;
        private float _movementLeft;
        private float _movementRight;
        private float _currentMovement;

        /// <summary>
        /// The lerp factor for centering on x. It grows by fixedDeltaTime / 3 each step, so it
        /// reaches 1 after three seconds.
        /// </summary>
        private float startPositionInterpolate = 0;

        private Vector3 _lastEnterMapPosition;
        private AudioSource audioSource;

        private Transform rocketBody;
        private Quaternion rocketDefaultRot;
        /// <summary>
        /// The pitch already applied to rocketBody, so RotateRocket rotates only by the change each
        /// step. EnterState resets it to 90 to match the restored rotation.
        /// </summary>
        private float xEuler = 90f;
        private float yEuler = 0;

        /// <summary>
        /// The start time is taken here, not in EnterState. ChangeToRocket pushes the state right
        /// after constructing it, so the two moments coincide there.
        /// </summary>
        public RocketState(SnowBoardPlayer player)
        {
            this.player = player;
            _startTime = Time.timeSinceLevelLoad;
            _startTimeNotModified = _startTime;
        }

        public override void EnterState()
        {
            ConsoleProDebug.LogToFilter("进入火箭状态", "翻转调试");
            player.myCollider.isTrigger = true;
            audioSource = SoundManager.Instance
                .PlaySoundInParent(SoundManager.Instance.RocketLaunch, player.transform);
            startPositionInterpolate = 0;
            player.rigidbodyInterface.useGravity = true;
            player.BoardParentGO.SetActive(false);
            player.RocketBody.SetActive(true);
            player.transform.rotation = Quaternion.identity;

            // A rocket-type character climbs at FirstSkillNum * 4.5; for example, 6 gives 27.
            // Other characters climb at 30. Forward speed is 30 either way.
            var y = LevelManager.Instance.CurrentPlayingCharacter.Isrocket
                ? GameDataManager.Instance.characterArray[GameDataManager.Instance.userData.selectedCharacterIndex]
                    .FirstSkillNum * 4.5f
                : 30;

            player.rigidbodyInterface.Velocity = new Vector3(0, y, 30f);

            // Unity's implicit bool on objects is false for null or destroyed objects, so the
            // fallback is the level's starting position.
            if (LevelManager.Instance.LastEnterMap)
            {
                _startPosition = LevelManager.Instance.LastEnterMap.transform.position;
            }
            else
            {
                _startPosition = LevelManager.Instance.StartingPosition.transform.position;
            }

            _lastEnterMapPosition = _startPosition;

            player.CharacterBody.transform.parent.localRotation = Quaternion.identity;
            player.OnFlyAnimation();
            // The "body" child is looked up once and cached across re-entries of this state.
            if (!rocketBody)
            {
                rocketBody = player.RocketBody.transform.Find("body");
            }
            // Saved so ExitState can undo the spin and pitch RotateRocket accumulates.
            rocketDefaultRot = rocketBody.rotation;
            xEuler = 90f;

            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.ROCKET);
        }

        public override void ExitState()
        {
            player.myCollider.isTrigger = false;
            SoundManager.Instance.StopSound(audioSource);
            player.rigidbodyInterface.useGravity = true;
            // Only sideways speed is cleared; vertical and forward speed carry into the next
            // state.
            player.rigidbodyInterface.Velocity = new Vector3(0, player.rigidbodyInterface.Velocity.y,
                player.rigidbodyInterface.Velocity.z);
            player.BoardParentGO.SetActive(true);
            player.RocketBody.SetActive(false);
            rocketBody.rotation = rocketDefaultRot;
            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);
            LevelManager.Instance.CurrentPlayingCharacter.OnFever(2);
            Debug.Log("退出火箭飞行状态");
        }

        public override bool isStateEnd()
        {
            return false;
        }

        public override void FixedUpdate()
        {
            // Lerp uses the current x each step, so x closes in quickly at first. It sits at
            // exactly 0 once the factor reaches 1.
            if ((_startTime + 3) > Time.timeSinceLevelLoad)
            {
                var x = Mathf.Lerp(player.transform.position.x, 0, startPositionInterpolate);
                startPositionInterpolate += Time.fixedDeltaTime / 3f;
                player.transform.position = new Vector3(x, player.transform.position.y, player.transform.position.z);
            }

            RotateRocket();
        }

        private void RotateRocket()
        {
            var velocity = player.rigidbodyInterface.Velocity;
            float x = velocity.y;
            float z = velocity.z;
            // 两方向速度为0 则不进行计算旋转
            if (Mathf.Approximately(0, x) && Mathf.Approximately(0, z))
            {
                return;
            }

            // yEuler is both increased and applied every step, so the spin rate itself
            // accelerates. With fixedDeltaTime 0.02, touching adds 0.02 degrees per step instead
            // of 0.002.
            if (InputManager.Instance.OnTouch)
            {
                yEuler += Time.fixedDeltaTime * 1f;
            }
            else
            {
                yEuler += Time.fixedDeltaTime * 0.1f;
            }

            rocketBody.Rotate(new Vector3(0, yEuler, 0), Space.Self);


            // Both branches equal 90 - angle, where angle is the velocity's elevation above
            // forward. Pure forward (y 0, z 30) gives 90, pure up gives 0, and y 30 with z 30
            // gives 45. Only the difference from xEuler is applied, around the world x axis.
            float sumXYZ = (Mathf.Atan2(x, z) * Mathf.Rad2Deg);
            float ourAngle = sumXYZ > 0 ? 90 - sumXYZ : -sumXYZ + 90;
            float delta = ourAngle - xEuler;
            rocketBody.Rotate(new Vector3(delta, 0, 0), Space.World);
            xEuler = ourAngle;
        }

        /// <summary>
        /// Builds a banked rotation: it looks along the velocity, then tilts around forward and up.
        /// The tilt starts at the maximum angle when the direction changes and fades to 0 over
        /// durationOfTurnCalibration. For example, calibration 0.25 with a maximum of 20 gives 15
        /// degrees, and the sign flips with the turn direction.
        /// </summary>
        void RotateTo()
        {
            Vector3 velocity = player.rigidbodyInterface.Velocity;

            // Rotates a player to a velocity direction
            Quaternion lookRotation = Quaternion.LookRotation(velocity, Vector3.up);
            lookRotation = Quaternion.Lerp(player.transform.rotation, lookRotation,
                velocity.magnitude * player.turnSpeedPerFixedTime * Time.fixedDeltaTime);


            bool isRight = player.IsRightMoving;
            float calibration = (Time.time - player.LastChangeDirectionTime) / player.durationOfTurnCalibration;
            calibration = Mathf.Clamp(calibration, 0, 1);

            // Rotates an inclined angle by forward
            float incliendAngleByForward = 0.0f;
            if (isRight)
            {
                incliendAngleByForward = -(1.0f - calibration) * player.maxFlyTurnInclinedAngleByForward;
            }
            else
            {
                incliendAngleByForward = (1.0f - calibration) * player.maxFlyTurnInclinedAngleByForward;
            }

            // Rotates an inclined angle by up
            float incliendAngleByUp = 0.0f;
            if (isRight)
            {
                incliendAngleByUp = (1.0f - calibration) * player.maxFlyTurnInclinedAngleByUp;
            }
            else
            {
                incliendAngleByUp = -(1.0f - calibration) * player.maxFlyTurnInclinedAngleByUp;
            }


            Quaternion rotation = lookRotation * Quaternion.AngleAxis(incliendAngleByForward, Vector3.forward);
            rotation *= Quaternion.AngleAxis(incliendAngleByUp, Vector3.up);

            player.rigidbodyInterface.InternalRigidBody.MoveRotation(rotation);
        }

        /// <summary>
        /// Keeps the sideways speed but pins vertical speed to 20 and forward speed to 17.
        /// </summary>
        protected override void LimitVelocity()
        {
            player.rigidbodyInterface.Velocity =
                new Vector3(player.rigidbodyInterface.Velocity.x, 20, 17);
        }
    }
}
