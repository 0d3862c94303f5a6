/*
 * Drives a snowboard player while it is on the ground. Each grounded physics step samples the
 * ground normal, turns the swipe offset into sideways velocity, steers forward speed toward the
 * player's cap, then rotates and leans the board and toggles the drift spray. Entering the state
 * grades the landing angle against the ground and can award a perfect landing with coins, score
 * and a speed boost. The swipe reference, the turn timestamps and _decreaseByTurnFactor carry over
 * between steps, so ChangeVelocityByMoveDistance must run before RotateToVelocity and
 * DrawDriftParticle inside FixedUpdate. Area contact and left/right input events reach the state
 * through overrides that adjust the sideways multiplier and the draft sounds.
 */
using DG.Tweening;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiveVex.State
{
    public class FreeRunState : PlayerState
    {
        /// <summary>
        /// Swipe direction, set in ChangeVelocityByMoveDistance or cleared by LeftEnd/RightEnd;
        /// DrawDriftParticle reads it to choose which side spray plays.
        /// </summary>
        private MoveState _currentMoveState;
        /// <summary>
        /// Ground normal kept from the previous step; it is zero until the first sample, and
        /// GetGroundNormal treats zero as having no previous normal.
        /// </summary>
        private Vector3 _lastFrameGroundNormalVector3;

        private PlayerEffectComp _effect;

        private AudioSource _audioSource;
        private AudioSource _draftRight;
        private AudioSource _draftLeft;

        enum MoveState
        {
            LEFT, NULL, RIGHT
        }

        // 현재 나의 회전 
        private float _horizontalAxis;
        /// <summary>
        /// Swipe offset from the trailing reference; it is static, so every instance shares it and
        /// other code reads it through CalcuratedHorizontalAxis.
        /// </summary>
        private static float _calcuratedHorizontalAxis;
        public static float CalcuratedHorizontalAxis
        {
            get { return _calcuratedHorizontalAxis; }
        }
        /// <summary>
        /// Reference position that trails the finger; the gap between it and _horizontalAxis is the
        /// steering input, so a finger held still steers less and less.
        /// </summary>
        private float _prevHorizontalAxisForVelocity;
        /// <summary>
        /// Set by RotateToVelocity as the yaw lean divided by 60, and spent in the next
        /// ChangeVelocityByMoveDistance to bleed forward speed while turning.
        /// </summary>
        private float _decreaseByTurnFactor;

        /// <summary>
        /// True only between an OnAreaStay call and the end of the next grounded FixedUpdate.
        /// </summary>
        private bool _onArea;

        private float _xAxisVelocityMagnitude;
        /// <summary>
        /// Seconds over which the sideways multiplier ramps back up to _xAxisMaxDiffMultiplier
        /// after leaving an area.
        /// </summary>
        private float _xAxisFixDuration = 2f;
        private float _xAxisFixTime = 0f;
        private float _xAxisMaxDiffMultiplier = 40;

        private RaycastHit _lastRaycast3D;
        private Vector3 _currentFrameGroundNormal;

        private float _angleZ;

        private Vector3 _miveVexVelocity = Vector3.zero;

        private Quaternion _prevBodyRotationQuaternion;
        private float _prevInclineAngleByUpVector;

        private Vector3 _currentForwardVelocity;

        /// <summary>
        /// Level-clock times of the last sign flip of the swipe offset and of the last large flip;
        /// FixedUpdate turns their age into turn progress.
        /// </summary>
        private float _lastChangeDirectionTime;
        private float _lastFrameCalcuratedHorizontalAxis;
        private float _lastChangeYAxisTime;

        public FreeRunState(SnowBoardPlayer player)
        {
            this.player = player;
            _effect = player.playerEffectComp;
        }

        public override void EnterState()
        {
            // Starting the reference at the current input makes the first swipe offset zero, so
            // entering the state with a finger down does not jolt sideways.
            _prevHorizontalAxisForVelocity = InputManager.Instance.HorizontalAxis;
            _prevBodyRotationQuaternion = Quaternion.identity;

            _currentMoveState = MoveState.NULL;

            player.jumpTrail.SetActive(false);

            _effect.BoardDust(false);

            _effect.LineRunParticle.Stop();

            // Turns kinematic mode off before FixedUpdate starts writing velocities.
            player.rigidbodyInterface.IsKinematic(false);

            // Keeps the returned source so StopSounds can stop this boarding loop on exit.
            _audioSource = SoundManager.Instance.PlaySoundInParent(SoundManager.Instance.OnBoarding, player.transform, true, "Boarding Sound", "Boarding Sound");

            // The landing is graded once, on entry, from the board's attitude at touchdown.
            RightOnCheck();
        }

        public override void ExitState()
        {
            StopSideParticle();
            StopSounds();
        }

        public void StopSideParticle()
        {
            if (!player.RightSideSnowParticle.isStopped) { player.RightSideSnowParticle.Stop(); }
            if (!player.LeftSideSnowParticle.isStopped) { player.LeftSideSnowParticle.Stop(); }
        }

        public void StopSounds()
        {
            SoundManager.Instance.StopSound(_audioSource, "Boarding Sound");
            SoundManager.Instance.StopSound(_draftRight, "draftRight");
            SoundManager.Instance.StopSound(_draftLeft, "draftLeft");
        }

        private void PlayLandingSound(SnowBoardPlayer.TrickType trickType)
        {
            player.StartCoroutine(CoPlayLandingSound(trickType));
        }

        /// <summary>
        /// Waits one frame before choosing the clip; trick types other than the four listed play
        /// nothing.
        /// </summary>
        private IEnumerator CoPlayLandingSound(SnowBoardPlayer.TrickType trickType)
        {
            yield return null;
            switch (trickType)
            {
                case SnowBoardPlayer.TrickType.OPPS:
                    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnLandingSoundOpps);
                    break;
                case SnowBoardPlayer.TrickType.GOOD:
                    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnLandingSoundGood);
                    break;
                case SnowBoardPlayer.TrickType.GREAT:
                    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnLandingSoundGreat);
                    break;
                case SnowBoardPlayer.TrickType.PERFECT:
                    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnLandingSoundPerfect);
                    break;
            }
        }

        /// <summary>
        /// Grades a landing by the angle between the ground normal and the player's up axis and
        /// rewards only the PERFECT grade; airborne or dead players are skipped.
        /// </summary>
        void RightOnCheck()
        {
            if(!player.isGround || player.isDead)
                return;

            // A jump spun on the Y axis counts as GOOD. It only plays a sound and skips the angle
            // check.
            if(JumpState.jumpRotateType == JumpState.JumpRotateType.YAxis)
            {
                PlayLandingSound(SnowBoardPlayer.TrickType.GOOD);
                return;
            }

            // Integer division counts completed half flips, e.g. a LastFlipDegree of 540 gives 3
            // and 170 gives 0.
            int rotationNum = JumpState.LastFlipDegree / 180;

            // Probes 1 unit along the board's own down axis, then straight down; if neither hits
            // Ground, no grade is given.
            if (!Physics.Raycast(player.raycastStart.transform.position, -player.transform.up, out RaycastHit hit, 1f, 1 << LayerMask.NameToLayer("Ground")))
            {
                if (!Physics.Raycast(player.raycastStart.transform.position, Vector3.down, out hit, 1f, 1 << LayerMask.NameToLayer("Ground")))
                {
                    return;
                }
            }

            // 0 means the board lies flat on the slope, 180 means it is upside down.
            float degree = Vector3.Angle(hit.normal, player.transform.up);
            float oppsDegree = 145f;
            float goodDegree = 75f;
            float greatDegree = 90f;

            // A Landing board widens every threshold by its ability value, e.g. 10 raises the
            // perfect limit from 75 to 85 degrees.
            if (player.boardData.GetAbilityType() == BoardData.BoardAbilityType.Landing)
            {
                goodDegree += (float)player.boardData.GetAbility();
                greatDegree += (float)player.boardData.GetAbility();
                oppsDegree += (float)player.boardData.GetAbility();
            }

            if (degree < oppsDegree)
            {
                // Only angles under goodDegree are rewarded; wider landings fall through with no
                // effect.
                if (degree < goodDegree)
                {
                    player.LandingTrick(rotationNum, SnowBoardPlayer.TrickType.PERFECT, true, MiveVexUtil.ConvertColor(92f, 184f, 92f, 255f));
                    PlayLandingSound(SnowBoardPlayer.TrickType.PERFECT);
                    player.feverComponent.StartRightOnFever(0);

                    player.healthComponent.OnPerfectLanding();

                    CoinCollectEffect.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.BRONZE);

                    // Adds a 1 unit boost along the forward velocity stored by the last
                    // ChangeVelocityByMoveDistance; a zero stored vector normalizes to zero and
                    // gives no boost.
                    player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity + _currentForwardVelocity.normalized * 1f;
                    int gettingCoin = (int)player.characterData.GetAbility(CharacterData.AbilityType.perfectLandCoin);
                    Debug.Log(string.Format("获得完美落地金币奖励：{0}", gettingCoin));

                    GameDataManager.Instance.ObtainCoinReward(gettingCoin);

                    GameDataManager.Instance.Score += 1;

                    foreach (Animator anim in player.colorComponent.MaxLvAnims)
                    {
                        anim.SetTrigger("On");
                    }
                }
            }
        }

        /// <summary>
        /// Shows a tutorial text, waits 0.3 seconds of scaled time, freezes the game and leaves the
        /// unfreeze to Reset.
        /// </summary>
        public IEnumerator PerfectTutorial()
        {
            if(SceneManager.GetActiveScene().name == "Tutorial-Arctic")
            {
                yield return 0;
            }

            Debug.Log("+++++++++++++++++" + Time.timeScale);

            player.ShowTutorialText("12345679", Color.blue);

            yield return new WaitForSeconds(0.3f);

            // With timeScale at zero, scaled waits would never finish, so Reset counts real time
            // instead.
            Time.timeScale = 0f;

            Reset();
        }

        /// <summary>
        ///  완전착지 튜토리얼 설정 원상복귀 (2022-06-07)
        /// </summary>
        public async void Reset()
        {
            // Task.Delay runs on real time and ignores Time.timeScale, so play resumes three
            // seconds after the freeze.
            await Task.Delay(3000);

            Debug.Log("设置回来++++++++++++++++++++++++" + Time.timeScale);
            Time.timeScale = 1;
        }

        public override void Update()
        {
            base.Update();

            Input.GetKeyDown(KeyCode.M);
        }

        /// <summary>
        /// Airborne steps return before anything else, so _onArea also survives until the next
        /// grounded step.
        /// </summary>
        public override void FixedUpdate()
        {
            // we make sure we are still grounded
            if (!player.isGround)
            {
                return;
            }

            ChangeVelocityByMoveDistance();

            // Progress through the turn window, e.g. 0.25 s since the last flip with
            // durationOfTurnCalibration 0.5 gives 0.5; a value of 1 or more means the turn has
            // settled.
            float changeDircetionTime = (Time.timeSinceLevelLoad - _lastChangeDirectionTime) / player.durationOfTurnCalibration;
            float changeYAxisTime = (Time.timeSinceLevelLoad - _lastChangeYAxisTime) / player.durationOfTurnCalibration;

            // The Y-axis timer, which only large flips refresh, drives the yaw lean, while any
            // flip restarts the drift spray window.
            RotateToVelocity(changeYAxisTime);
            DrawDriftParticle(changeDircetionTime);

            _onArea = false;
        }

        /// <summary>
        /// Picks this step's ground normal from a cast along the board's down axis, falling back to
        /// world down, then to the last normal or world up.
        /// </summary>
        private void GetGroundNormal()
        {
            _lastRaycast3D = MMDebug.Raycast3D(
                player.raycastStart.transform.position,
                -player.transform.up,
                player.distanceToTheGroundRaycastLength,
                1 << LayerMask.NameToLayer("Ground"),
                Color.green,
                true);

            // A zero normal is taken as no hit.
            if (_lastRaycast3D.normal == Vector3.zero)
            {
                _lastRaycast3D = MMDebug.Raycast3D(
                    player.raycastStart.transform.position,
                    Vector3.down,
                    player.distanceToTheGroundRaycastLength,
                    1 << LayerMask.NameToLayer("Ground"),
                    Color.green,
                    true);

                if (_lastRaycast3D.normal == Vector3.zero)
                {
                    if (_lastFrameGroundNormalVector3 == Vector3.zero)
                    {
                        _currentFrameGroundNormal = Vector3.up;
                    }
                    else
                    {
                        _currentFrameGroundNormal = _lastFrameGroundNormalVector3;
                    }
                }
                else
                {
                    _currentFrameGroundNormal = _lastRaycast3D.normal;
                }
            }
            else
            {
                float normalizedAngle = Vector3.Angle(_lastFrameGroundNormalVector3, _lastRaycast3D.normal);

                // A hit that turns more than 70 degrees from the previous normal is ignored, and
                // the previous normal is kept.
                if (_lastFrameGroundNormalVector3 != Vector3.zero && normalizedAngle > 70)
                {
                    _currentFrameGroundNormal = _lastFrameGroundNormalVector3;
                }
                else
                {
                    _currentFrameGroundNormal = _lastRaycast3D.normal;
                }
            }

            // Stored as the previous normal; RotateToVelocity reads this field later in the same
            // step.
            _lastFrameGroundNormalVector3 = _currentFrameGroundNormal;
        }

        /// <summary>
        /// Modifies the velocity of the target GameObject based on its horizontal movement
        /// </summary>
        private void ChangeVelocityByMoveDistance()
        {
            // Keeps world z velocity positive, forcing at least 0.1 before steering is computed.
            if (player.rigidbodyInterface.Velocity.z <= 0.0f)
            {
                player.rigidbodyInterface.Velocity = new Vector3(player.rigidbodyInterface.Velocity.x, player.rigidbodyInterface.Velocity.y, 0.1f);
            }

            GetGroundNormal();

            // With no touch, the reference and the offset drop to zero, ending any lean.
            if (!InputManager.Instance.OnTouch)
            {
                _prevHorizontalAxisForVelocity = 0;
                _horizontalAxis = 0;
                _calcuratedHorizontalAxis = 0;
            }
            else
            {
                // 현재 프레임에 스와이프를 하는 중이라면 현재 입력의 위치를 얻는다.
                _horizontalAxis = InputManager.Instance.HorizontalAxis;
                // Offset from the trailing reference, so steering fades as the reference catches
                // up.
                _calcuratedHorizontalAxis = _horizontalAxis - _prevHorizontalAxisForVelocity;
            }

            // Size of the sign change, e.g. from -0.05 to 0.04 gives 0.09, above 0.075, so the
            // Y-axis timer also resets; from -0.01 to 0.02 only the direction timer restarts.
            var heightDiff = Mathf.Abs(_calcuratedHorizontalAxis - _lastFrameCalcuratedHorizontalAxis);

            if (_lastFrameCalcuratedHorizontalAxis <= 0 && _calcuratedHorizontalAxis > 0)
            {
                if (heightDiff > 0.075f)
                {
                    _lastChangeYAxisTime = Time.timeSinceLevelLoad;
                }

                _lastChangeDirectionTime = Time.timeSinceLevelLoad;
                _currentMoveState = MoveState.RIGHT;
            }
            else if (_lastFrameCalcuratedHorizontalAxis >= 0 && _calcuratedHorizontalAxis < 0)
            {
                if (heightDiff > 0.075f)
                {
                    _lastChangeYAxisTime = Time.timeSinceLevelLoad;
                }

                _lastChangeDirectionTime = Time.timeSinceLevelLoad;
                _currentMoveState = MoveState.LEFT;
            }
            else if (_calcuratedHorizontalAxis == 0)
            {
                // A zero offset clears the state; a nonzero offset with the same sign leaves it
                // unchanged.
                _currentMoveState = MoveState.NULL;
            }

            // compute velocity amount based on horizontal movement
            if (_onArea)
            {
                // Inside an area the multiplier is a flat 20, e.g. an offset of 0.1 gives a
                // sideways speed of 2.
                _xAxisVelocityMagnitude = _calcuratedHorizontalAxis * _xAxisMaxDiffMultiplier * 0.5f;
            }
            else
            {
                // Outside an area, the multiplier ramps over _xAxisFixDuration from the offset
                // itself up to 40, and Lerp clamps the fraction at 1; e.g. 1 s after leaving an
                // area with offset 0.1, result is 0.1 + 39.9 * 0.5 = 20.05 and the magnitude
                // 2.005.
                float time = (Time.timeSinceLevelLoad - _xAxisFixTime) / _xAxisFixDuration;
                float result = Mathf.Lerp(_calcuratedHorizontalAxis, _xAxisMaxDiffMultiplier, time);

                _xAxisVelocityMagnitude = _calcuratedHorizontalAxis * result;
            }

            // compute direction
            Vector3 forward = Vector3.ProjectOnPlane(
                Vector3.forward,
                _currentFrameGroundNormal).normalized;

            // World forward flattened onto the slope, crossed with the normal, gives a
            // slope-aligned right axis, so a positive offset pushes right.
            Vector3 sideward = Vector3.Cross(
                _currentFrameGroundNormal,
                forward).normalized;

            // get current right velocity
            _miveVexVelocity = sideward * _xAxisVelocityMagnitude;

            // get current forward velocity direction
            float currentVelocityDotted = Vector3.Dot(forward, player.rigidbodyInterface.Velocity);
            // Only the component along the slope's forward is kept; the old sideways velocity is
            // replaced each step by _miveVexVelocity.
            _currentForwardVelocity = Vector3.Project(player.rigidbodyInterface.Velocity, forward);

            // Backward motion is flipped to point forward with the same speed.
            if (currentVelocityDotted < 0)
            {
                currentVelocityDotted = -currentVelocityDotted;
                _currentForwardVelocity = -_currentForwardVelocity;
            }

            // attenuate movement speed when there's too much turning
            // add forward velocity
            if (currentVelocityDotted < player.calculatedMaxVelocity)
            {
                // Below the cap, speed closes a fixedDeltaTime * accelFactor share of the gap each
                // step.
                Vector3 res = Vector3.Lerp(_currentForwardVelocity, _currentForwardVelocity.normalized * player.calculatedMaxVelocity, Time.fixedDeltaTime * player.accelFactor);
                player.rigidbodyInterface.Velocity = res + _miveVexVelocity;
            }
            else
            {
                // Above the cap, speed falls by 2 units per second rather than snapping down.
                Vector3 res = _currentForwardVelocity - (_currentForwardVelocity.normalized * Time.fixedDeltaTime * 2);
                player.rigidbodyInterface.Velocity = res + _miveVexVelocity;
            }

            // Turn drag, e.g. with _decreaseByTurnFactor 0.25 and a 0.02 s step, 0.25 * 0.02 * 3 =
            // 1.5% of forward speed is removed.
            Vector3 calcuratedVelocity = _currentForwardVelocity * _decreaseByTurnFactor * Time.fixedDeltaTime * 3.0f;
            player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity - calcuratedVelocity;

            // Eases the reference toward the current input by the fixed step, which shrinks the
            // offset for the next step.
            _prevHorizontalAxisForVelocity = LeanTween.easeOutExpo(_prevHorizontalAxisForVelocity, _horizontalAxis, Time.fixedDeltaTime);

            _lastFrameCalcuratedHorizontalAxis = _calcuratedHorizontalAxis;
        }

        /// <summary>
        /// Modifies the velocity to be z;
        /// </summary>
        /// <param name="z"></param>
        private Vector3 GetZmodifiedVelocity(float z)
        {
            return new Vector3(player.rigidbodyInterface.Velocity.x, player.rigidbodyInterface.Velocity.y, z);
        }

        /// <summary>
        /// Turns the rigidbody toward its velocity over the ground normal and leans the body; the
        /// parameter is the Y-axis turn progress passed in by FixedUpdate.
        /// </summary>
        private void RotateToVelocity(float changeDircetionTime)
        {
            var targetVelocity = player.rigidbodyInterface.Velocity;

            // if our speed is not nil
            if (targetVelocity.magnitude > 0.1)
            {
                Vector3 slerpedGroundNormal = Vector3.Slerp(_lastFrameGroundNormalVector3, _currentFrameGroundNormal, Time.fixedDeltaTime * 10.0f);
                Quaternion calcuratedRotationFromUpVector = Quaternion.LookRotation(targetVelocity, slerpedGroundNormal);

                // 현재 나의 Transform을 조정
                int characterRotationAblity = (int)player.characterData.GetAbility(CharacterData.AbilityType.TurnSpeed);
                // The Slerp fraction grows with speed and turn ability, e.g. speed 10, ability 2,
                // turnSpeedPerFixedTime 3 and a 0.02 s step give 1, a full snap; Slerp clamps
                // larger values.
                Quaternion transformSlerp = Quaternion.Slerp(player.transform.rotation, calcuratedRotationFromUpVector, targetVelocity.magnitude * (characterRotationAblity + player.turnSpeedPerFixedTime) * Time.fixedDeltaTime);
                player.rigidbodyInterface.InternalRigidBody.MoveRotation(transformSlerp);

                if (changeDircetionTime > 1.0f)
                {
                    changeDircetionTime = 1.0f;
                }

                // The yaw lean fades as the turn settles, e.g. progress 0.5 with
                // maxTurnInclinedAngleByUp 30 gives 15 degrees, signed by the offset.
                float testSlerp = 0f;
                if (_calcuratedHorizontalAxis > 0)
                {
                    testSlerp = (1.0f - changeDircetionTime) * player.maxTurnInclinedAngleByUp;
                }
                else if (_calcuratedHorizontalAxis < 0)
                {
                    testSlerp = -(1.0f - changeDircetionTime) * player.maxTurnInclinedAngleByUp;
                }

                // Smoothed from the previous step's lean so a change of direction does not snap.
                testSlerp = Mathf.Lerp(_prevInclineAngleByUpVector, testSlerp, Time.fixedDeltaTime * 10.0f);

                var velocityDiff = _horizontalAxis - _prevHorizontalAxisForVelocity;
                // Roll follows the offset gap, e.g. 0.1 gives -35 degrees, clamped to plus or
                // minus 70.
                _angleZ = -velocityDiff * 350;
                _angleZ = Mathf.Clamp(_angleZ, -70, 70);

                Quaternion bodyRotationQuaternion = Quaternion.Euler(-10, testSlerp, _angleZ);

                // The body returns to neutral roll faster than it leans, at a rate of 10 instead
                // of 7.
                if (_angleZ == 0)
                {
                    player.CharacterBody.transform.parent.localRotation = Quaternion.Lerp(_prevBodyRotationQuaternion, bodyRotationQuaternion, Time.fixedDeltaTime * 10f);
                }
                else
                {
                    player.CharacterBody.transform.parent.localRotation = Quaternion.Lerp(_prevBodyRotationQuaternion, bodyRotationQuaternion, Time.fixedDeltaTime * 7f);
                }

                // Keeps the applied rotation as the start of the next step's lerp.
                _prevBodyRotationQuaternion = player.CharacterBody.transform.parent.localRotation;
                _prevInclineAngleByUpVector = testSlerp;

                // E.g. a 15 degree lean gives 0.25, used in the next step as turn drag.
                _decreaseByTurnFactor = Mathf.Abs(testSlerp) / 60f;
            }
        }

        /// <summary>
        /// Marks this step as inside an area and restarts the multiplier ramp, so after leaving,
        /// sideways response builds from the raw offset back to 40 over two seconds.
        /// </summary>
        public override void OnAreaStay(Vector3 targetVelocity, float fixedFrameMultiplier)
        {
            base.OnAreaStay(targetVelocity, fixedFrameMultiplier);
            _onArea = true;
            _xAxisFixTime = Time.timeSinceLevelLoad;
        }

        /// <summary>
        /// Inside the turn window, a right swipe sprays from the left side and a left swipe from
        /// the right side; otherwise both sprays stop.
        /// </summary>
        private void DrawDriftParticle(float changeDircetionTime)
        {
            if (changeDircetionTime < 1.0f)
            {
                if (_currentMoveState == MoveState.RIGHT)
                {
                    if (!player.RightSideSnowParticle.isStopped)
                    {
                        player.RightSideSnowParticle.Stop();
                    }

                    if (!player.LeftSideSnowParticle.isPlaying)
                    {
                        player.LeftSideSnowParticle.Play();
                    }
                }
                else if (_currentMoveState == MoveState.LEFT)
                {
                    if (!player.RightSideSnowParticle.isPlaying)
                    {
                        player.RightSideSnowParticle.Play();
                    }

                    if (!player.LeftSideSnowParticle.isStopped)
                    {
                        player.LeftSideSnowParticle.Stop();
                    }
                }
                else
                {
                    if (!player.RightSideSnowParticle.isStopped)
                    {
                        player.RightSideSnowParticle.Stop();
                    }

                    if (!player.LeftSideSnowParticle.isStopped)
                    {
                        player.LeftSideSnowParticle.Stop();
                    }
                }
            }
            else
            {
                if (!player.RightSideSnowParticle.isStopped)
                {
                    player.RightSideSnowParticle.Stop();
                }

                if (!player.LeftSideSnowParticle.isStopped)
                {
                    player.LeftSideSnowParticle.Stop();
                }
            }
        }

        public override void RightStart()
        {
            // Random.Range with int arguments excludes the upper bound, so any clip in BoardDraft
            // can be picked.
            int randomNum = UnityEngine.Random.Range(0, SoundManager.Instance.BoardDraft.Length);
            _draftRight = SoundManager.Instance.PlaySoundInParent(SoundManager.Instance.BoardDraft[randomNum], player.transform, false, "Right Draft", "draftRight");
        }

        public override void LeftStart()
        {
            int randomNum = UnityEngine.Random.Range(0, SoundManager.Instance.BoardDraft.Length);
            _draftLeft = SoundManager.Instance.PlaySoundInParent(SoundManager.Instance.BoardDraft[randomNum], player.transform, false, "Left Draft", "draftLeft");
        }

        /// <summary>
        /// Clears the swipe state and stops the left draft clip started by LeftStart.
        /// </summary>
        public override void LeftEnd()
        {
            _currentMoveState = MoveState.NULL;
            SoundManager.Instance.StopSound(_draftLeft, "draftLeft");
        }

        public override void RightEnd()
        {
            _currentMoveState = MoveState.NULL;
            SoundManager.Instance.StopSound(_draftRight, "draftRight");
        }

        public void OnSameColorHitted()
        {

        }

        public override void OnTouchStart()
        {

        }

        public override void OnTouchEnd()
        {

        }
    }
}
