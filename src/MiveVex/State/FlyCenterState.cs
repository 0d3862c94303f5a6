/*
 * Drives the player through a flight with gravity off and the board hidden. On entry the player
 * gets forward velocity, and each physics step lifts the player toward a fixed height above the
 * last entered map. Left and right input, smoothed by inertia, sets sideways velocity. Input
 * callbacks only set flags; FixedUpdate combines them, writes velocity, tilts the body, clamps
 * velocity, and finally records the map position so a later map change restarts the rise. The
 * flight ends a fixed duration after construction, however often the rise restarts.
 */
namespace MiveVex.State
{
    using MoreMountains.Tools;
    using MoreMountains.InfiniteRunnerEngine;
    using UnityEngine;

    public class FlyCenterState : PlayerState
    {
        /// <summary>
        /// Start of the current rise window; FixedUpdate resets it when the last entered map has
        /// moved, so the lift toward the new height starts over.
        /// </summary>
        public float _startTime;

        /// <summary>
        /// Construction time, never reset; isStateEnd measures flyDuration from it so rise restarts
        /// do not lengthen the flight.
        /// </summary>
        public float _startTimeNotModified;

        private Vector3 _startPosition;
        private Vector3 _newPosition;

        /// <summary>
        /// Left input contributes -1 and right +1, so their sum in _movement is -1, 0 or 1.
        /// </summary>
        float _movement = 0f;
        float _movementLeft = 0f;
        float _movementRight = 0f;

        /// <summary>
        /// Smoothed input that eases toward _movement each step at a rate set by flyMotionInertia.
        /// </summary>
        float _currentMovement;

        /// <summary>
        /// Lerp parameter for the rise; it grows by fixedDeltaTime / flyPrepareDuration per step,
        /// so it reaches 1 after about flyPrepareDuration seconds.
        /// </summary>
        private float startPositionInterpolate = 0f;

        public FlyCenterState(SnowBoardPlayer player)
        {
            this.player = player;
            this._startTime = Time.timeSinceLevelLoad;
            this._startTimeNotModified = this._startTime;
        }

        /// <summary>
        /// Height above the last entered map's position that the rise aims for.
        /// </summary>
        float _flyYPosition = 3f;

        float flyHorizontalSpeed = 20f;

        Vector3 _lastEnterMapPosition;

        public override void EnterState() {
            ConsoleProDebug.LogToFilter("enter FlyCenterState", "Flip Debug");
            startPositionInterpolate = 0f;
            this.player.rigidbodyInterface.useGravity = false;
            this.player.BoardParentGO.SetActive(false);

            this.player.rigidbodyInterface.Velocity = new Vector3(0f, 0f, this.player.maxVelocity);
            // _lastEnterMapPosition is seeded with the same value so the first FixedUpdate sees no
            // map change.
            _startPosition = Singleton<LevelManager>.Instance.LastEnterMap.transform.position;
            _lastEnterMapPosition = _startPosition;
        }

        public override void ExitState() {
            this.player.rigidbodyInterface.useGravity = true;
            // Only the sideways component is cleared; vertical and forward velocity carry into the
            // next state.
            this.player.rigidbodyInterface.Velocity = new Vector3(0f, this.player.rigidbodyInterface.Velocity.y,this.player.rigidbodyInterface.Velocity.z);
            this.player.BoardParentGO.SetActive(true);
        }

        public override bool isStateEnd() {
            if (this._startTimeNotModified + this.player.flyDuration <= UnityEngine.Time.timeSinceLevelLoad) {
                return true;
            } else {
                return false;
            }
        }

        public override void FixedUpdate() {
            this._movement = this._movementLeft + this._movementRight;
            if (this._startTime + this.player.flyPrepareDuration > UnityEngine.Time.timeSinceLevelLoad) {
                // Lerps from the live position rather than the entry position, so each step closes
                // a growing share of the remaining gap; once t reaches 1 the player sits exactly
                // at the target height.
                _newPosition = Vector3.Lerp(this.player.transform.position, new Vector3(this.player.transform.position.x, _startPosition.y + _flyYPosition, this.player.transform.position.z), startPositionInterpolate);
                startPositionInterpolate += Time.fixedDeltaTime / this.player.flyPrepareDuration;
                this.player.transform.position = _newPosition;
            } else if(_startPosition != _lastEnterMapPosition) {
                _startTime = Time.timeSinceLevelLoad;
                startPositionInterpolate = 0f;
                _startPosition = _lastEnterMapPosition;
            }
            // Lerp factor is fixedDeltaTime / flyMotionInertia; e.g. 0.02 / 0.2 gives 0.1, so each
            // step closes a tenth of the gap between smoothed and raw input.
            _currentMovement = Mathf.Lerp(_currentMovement, _movement, Time.fixedDeltaTime * 1f / this.player.flyMotionInertia);
            this.player.rigidbodyInterface.Velocity = new Vector3(_currentMovement * flyHorizontalSpeed, 0f, this.player.rigidbodyInterface.Velocity.z);
            
            this.RotateTo();
            this.LimitVelocity();
            // Recorded last so the next step's comparison catches a map change that happened
            // during this one.
            _lastEnterMapPosition = Singleton<LevelManager>.Instance.LastEnterMap.transform.position;
        }

        private void RotateTo() {
            Vector3 vec3 = this.player.rigidbodyInterface.Velocity;

            Quaternion lookDirAngle = Quaternion.LookRotation(vec3, Vector3.up);

            // The blend factor grows with speed, so a faster body turns toward its velocity
            // sooner.
            lookDirAngle = Quaternion.Lerp(this.player.transform.rotation, lookDirAngle, (vec3.magnitude * this.player.turnSpeedPerFixedTime) * Time.fixedDeltaTime);

            bool isMovingRight = this.player.IsRightMoving;
            // Goes from 0 right after a direction change to 1 after durationOfTurnCalibration
            // seconds, fading the extra tilt out; e.g. halfway through it is 0.5 and the tilt is
            // half the maximum.
            float coefficient = (Time.time - this.player.LastChangeDirectionTime) / this.player.durationOfTurnCalibration;
            coefficient = Mathf.Clamp(coefficient, 0f, 1f);

            // Moving right rolls negative about forward and yaws positive; moving left mirrors
            // both signs.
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

            this.player.rigidbodyInterface.InternalRigidBody.MoveRotation(rotation);
        }

        /// <summary>
        /// Runs after RotateTo, so the tilt comes from the velocity before this clamp; keeps
        /// sideways speed, zeroes vertical, and fixes forward speed at maxVelocity times
        /// flyMaxZVelocityMagnification.
        /// </summary>
        protected override void LimitVelocity() {
            this.player.rigidbodyInterface.Velocity = new Vector3(this.player.rigidbodyInterface.Velocity.x, 0f, player.maxVelocity * this.player.flyMaxZVelocityMagnification);
        }

        /// <summary>
        /// Starting one direction clears the other so the latest press wins; Ongoing reasserts its
        /// own flag and End clears only its own side.
        /// </summary>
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
    }
}
