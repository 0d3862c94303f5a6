/*
 * Drives the albatross flight. The collider becomes a trigger, gravity and the board are turned
 * off, the albatross body is shown, and the player moves forward at a fixed speed toward a height
 * above the last entered map. A first flight only rises, over three seconds, and is held at x = 0.
 * Later flights rise over flyPrepareDuration and steer sideways from the step-to-step change in
 * the input manager's horizontal axis, kept between -3 and 3. Gliding sound plays unless the
 * flight is marked last, and a last flight never ends by timer; leaving restores the body, board,
 * collider and gravity and starts fever.
 */
namespace MiveVex.State
{
    using UnityEngine;
    using MoreMountains.Tools;
    using MoreMountains.InfiniteRunnerEngine;
    using DG.Tweening;

    public class FlyState : PlayerState
    {
        /// <summary>
        /// Sideways bounds for non-first flights; a position past either one is moved back onto it
        /// each step.
        /// </summary>
        private float minXPosition = -3f;
        private float maxXPosition = 3f;

        /// <summary>
        /// Set at construction, not in EnterState; flyDuration and both rise windows are measured
        /// from it.
        /// </summary>
        public float startTime;

        private Vector3 _stateEnterPosition;
        private Vector3 _startPosition;
        private Vector3 _newPosition;

        private float _currentHorizontalAxis;

        private float _movementLeft = 0f;
        private float _movementRight = 0f;

        /// <summary>
        /// Trailing copy of the axis that eases toward _currentHorizontalAxis, so their difference
        /// fades to zero when the finger stops moving.
        /// </summary>
        private float _prevFrameHorizontalAxis;
        private float flyHorizontalSpeed = 20f;

        public bool IsFirstFly { get { return _isFirstFly; } }
        private bool _isFirstFly;
        /// <summary>
        /// SetLastFly can set this after construction; that only turns off the timed end.
        /// </summary>
        private bool _isLastFly;

        private AudioSource audioSource;

        private float startPositionInterpolate = 0f;

        /// <summary>
        /// Constant height above the last entered map that every flight rises to.
        /// </summary>
        public static float _flyYPosition
        {
            get
            {
                return 6f;
            }
        }

        public FlyState(SnowBoardPlayer player, bool isFirstFly, bool isLastFly)
        {
            this.player = player;
            startTime = UnityEngine.Time.timeSinceLevelLoad;
            _isFirstFly = isFirstFly;
            _isLastFly = isLastFly;
            // A last flight gets no gliding sound, so audioSource stays null for it.
            if (_isLastFly == false) {
                audioSource = Singleton<SoundManager>.Instance.PlaySoundInParent(Singleton<SoundManager>.Instance.Gliding, player.transform, true);
            }
        }

        public override void EnterState() {
            this.player.myCollider.isTrigger = true;
            _currentHorizontalAxis = Singleton<InputManager>.Instance.HorizontalAxis;
            // Seeding the previous axis with the current one makes the first steering delta zero.
            _prevFrameHorizontalAxis = _currentHorizontalAxis;
            startPositionInterpolate = 0f;
            this.player.rigidbodyInterface.useGravity = false;
            this.player.BoardParentGO.SetActive(false);
            this.player.AlbatrossBody.SetActive(true);

            this.player.rigidbodyInterface.Velocity = new Vector3(0f, 0f, this.player.maxVelocity * this.player.flyMaxZVelocityMagnification);
            // With no entered map, the rise target is measured from the world origin, giving a
            // target height of _flyYPosition.
            if (Singleton<LevelManager>.Instance.LastEnterMap == null) {
                _startPosition = new Vector3(0f, 0f, 0f);
            } else {
                _startPosition = Singleton<LevelManager>.Instance.LastEnterMap.transform.position;
            }
            // Rises lerp from this entry height, not the live position, so the parameter maps
            // linearly onto height.
            _stateEnterPosition = this.player.transform.position;

            this.player.CharacterBody.transform.parent.localRotation = Quaternion.identity;
            player.OnFlyAnimation();
        }

        public override void ExitState() {
            this.player.myCollider.isTrigger = false;
            Singleton<SoundManager>.Instance.StopSound(audioSource);
            this.player.rigidbodyInterface.useGravity = true;
            // Only the sideways component is cleared; vertical and forward velocity carry over.
            this.player.rigidbodyInterface.Velocity = new Vector3(0f, this.player.rigidbodyInterface.Velocity.y, this.player.rigidbodyInterface.Velocity.z);
            this.player.BoardParentGO.SetActive(true);
            this.player.AlbatrossBody.SetActive(false);
            this.player.feverComponent.StartRightOnFever(1.5f);
        }

        public override bool isStateEnd() {
            // A last flight never reports an end here, whatever time has passed.
            if (_isLastFly) {
                return false;
            }
            if (this.startTime + this.player.flyDuration <= UnityEngine.Time.timeSinceLevelLoad) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Per-step change in the axis that drives sideways velocity; e.g. current 0.6 and previous
        /// 0.4 gives 0.2, times flyHorizontalSpeed 20 is 4 units per second.
        /// </summary>
        float CalculatedHorizontalX
        {
            get
            {
                return _currentHorizontalAxis - _prevFrameHorizontalAxis;
            }
        }

        public override void FixedUpdate() {
            // A first flight rises linearly from entry height to the target over a fixed 3 seconds
            // with no steering; after that y is left alone, and LimitVelocity keeps vertical speed
            // at zero.
            if (_isFirstFly == true) {
                if(this.startTime + 3f > UnityEngine.Time.timeSinceLevelLoad) {
                    var newY = Mathf.Lerp(_stateEnterPosition.y, _startPosition.y + _flyYPosition, startPositionInterpolate);
                    startPositionInterpolate += Time.fixedDeltaTime / 3f;

                    this.player.transform.position = new Vector3(this.player.transform.position.x, newY, this.player.transform.position.z);
                }
            } else {
                ChangeVelocityByMoveDistance();
            }

            this.RotateTo();
            this.LimitVelocity();

            // A first flight is pinned to x = 0 each step; others are clamped after velocity and
            // rotation have been applied.
            if (_isFirstFly) {
                this.player.rigidbodyInterface.MovePosition(new Vector3(0f, this.player.transform.position.y, this.player.transform.position.z));
            } else {
                if (this.player.transform.position.x < minXPosition)
                    this.player.rigidbodyInterface.MovePosition(new Vector3(minXPosition, this.player.transform.position.y, this.player.transform.position.z));
                if (this.player.transform.position.x > maxXPosition)
                    this.player.rigidbodyInterface.MovePosition(new Vector3(maxXPosition, this.player.transform.position.y, this.player.transform.position.z));
            }
        }

        private void ChangeVelocityByMoveDistance() {
            _currentHorizontalAxis = Singleton<InputManager>.Instance.HorizontalAxis;
            
            // Without a touch the previous axis snaps to the current one, so the delta is zero and
            // sideways motion stops.
            if (Singleton<InputManager>.Instance.OnTouch == false) {
                _prevFrameHorizontalAxis = _currentHorizontalAxis;
            }

            // Same linear rise as the first flight, but over flyPrepareDuration and with steering
            // still active.
            if (this.startTime + this.player.flyPrepareDuration > UnityEngine.Time.timeSinceLevelLoad) {
                var newY = Mathf.Lerp(_stateEnterPosition.y, _startPosition.y + _flyYPosition, startPositionInterpolate);
                startPositionInterpolate += Time.fixedDeltaTime / this.player.flyPrepareDuration;

                this.player.transform.position = new Vector3(this.player.transform.position.x, newY, this.player.transform.position.z);
            }

            this.player.rigidbodyInterface.Velocity = new Vector3(CalculatedHorizontalX * flyHorizontalSpeed, 0f, this.player.rigidbodyInterface.Velocity.z);
            // Eased only after the velocity has used the delta, via LeanTween.easeOutExpo with
            // fixedDeltaTime as its third argument.
            _prevFrameHorizontalAxis = LeanTween.easeOutExpo(_prevFrameHorizontalAxis,_currentHorizontalAxis, Time.fixedDeltaTime);
        }

        private void RotateTo() {
            Vector3 vec3 = this.player.rigidbodyInterface.Velocity;

            Quaternion lookDirAngle = Quaternion.LookRotation(vec3, Vector3.up);

            lookDirAngle = Quaternion.Slerp(this.player.transform.rotation, lookDirAngle, (vec3.magnitude * this.player.turnSpeedPerFixedTime) * Time.fixedDeltaTime);

            bool isMovingRight = this.player.IsRightMoving;
            // Tilt fades over durationOfFlyTurnCalibration, measured in Time.time, while the
            // flight's own timers use timeSinceLevelLoad.
            float coefficient = (UnityEngine.Time.time - this.player.LastChangeDirectionTime) / this.player.durationOfFlyTurnCalibration;
            coefficient = Mathf.Clamp(coefficient, 0f, 1f);

            float forwardAngle = 0f;
            if (isMovingRight) {
                forwardAngle = -(1f - coefficient) * this.player.maxFlyTurnInclinedAngleByForward;
            } else {
                forwardAngle = (1f - coefficient) * this.player.maxFlyTurnInclinedAngleByForward;
            }

            float upAngle = 0f;
            if (isMovingRight) {
                upAngle = (1f - coefficient) * this.player.maxFlyTurnInclinedAngleByUp;
            } else {
                upAngle = -(1f - coefficient) * this.player.maxFlyTurnInclinedAngleByUp;
            }

            Quaternion rotation = lookDirAngle * Quaternion.AngleAxis(forwardAngle, Vector3.forward);
            rotation *= Quaternion.AngleAxis(upAngle, Vector3.up);

            // The final rotation is written straight to the transform.
            this.player.transform.rotation = rotation;
        }

        protected override void LimitVelocity() {
            // Forward speed uses maxFlyVelocity here, while EnterState started from maxVelocity
            // with the same factor, so the first step switches to the flying speed.
            this.player.rigidbodyInterface.Velocity = new Vector3(this.player.rigidbodyInterface.Velocity.x, 0f, this.player.maxFlyVelocity * this.player.flyMaxZVelocityMagnification);
        }

        public override void LeftStart() {
            _movementLeft = -1f;
            _movementRight = 0f;
        }

        public override void LeftOngoing() {
            _movementLeft = -1f;
        }

        public override void LeftEnd() {
            _movementLeft = 0f;
        }

        public override void RightStart() {
            _movementRight = 1f;
            _movementLeft = 0f;
        }

        public override void RightOngoing() {
            _movementRight = 1f;
        }

        public override void RightEnd() {
            _movementRight = 0f;
        }

        /// <summary>
        /// Turns off the timed end in isStateEnd; the gliding sound chosen at construction is left
        /// as it is.
        /// </summary>
        public void SetLastFly() {
            _isLastFly = true;
        }
    }
}
