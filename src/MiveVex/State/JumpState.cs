/*
 * Drives the player through an airborne jump. On entry it sets the launch velocity, caps its
 * speed, and starts the sound, trail and dust. Every physics step it spins the player around one
 * axis and adds the turned amount to a per-axis angle counter, and FlipCheck turns those counters
 * into flip tricks, score and sounds. The rotation axis lives in a static field shared by all
 * instances, so constructing any JumpState or subclass changes it for every jump that reads it.
 * The per-axis angles are seeded in EnterState, grown in FixedUpdate and read by FlipCheck, while
 * flipSet stops each threshold from firing twice within one instance.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using DG.Tweening;
using System;
using MoreMountains.Tools;

namespace MiveVex.State
{
    public class JumpState : PlayerState
    {
        protected Vector3 prevPlaneNormalVector3;
        protected bool nextMoveDirectionIsRight;

        /// <summary>
        /// Set by InitRotate on entry. When true, the spin uses dir = 1 and the angle counters are
        /// kept non-negative. When false, dir becomes -1 and the counters are kept non-positive.
        /// </summary>
        protected bool IsRightMoving;

        /// <summary>
        /// When set, the x component of velocity is zeroed on entry and again on every physics
        /// step, which keeps the jump in the y–z plane.
        /// </summary>
        protected bool fixXVelocity;

        protected PlayerEffectComp effect;
        Vector3 jumpVelocity;

        /// <summary>
        /// Optional speed cap, applied once in EnterState; null means no cap.
        /// </summary>
        float? maxVelocity;

        /// <summary>
        /// Chooses the axis FixedUpdate spins around. XYAxis spins and counts like XAxis, and None
        /// spins nothing while FlipCheck still runs every step.
        /// </summary>
        public enum JumpRotateType
        {
            XAxis,
            YAxis,
            ZAxis,
            XYAxis,
            None
        }

        /// <summary>
        /// Static, so it is shared by every JumpState and subclass; the latest constructor call or
        /// setter call decides it for all of them.
        /// </summary>
        protected static JumpRotateType _jumpRotateType;
        public static JumpRotateType jumpRotateType
        {
            get
            {
                return _jumpRotateType;
            }

            set
            {
                _jumpRotateType = value;
            }
        }

        AudioSource audio;

        /// <summary>
        /// Signed degrees turned so far on each axis; FlipCheck compares them against plus and
        /// minus each entry of flipCheckDegrees.
        /// </summary>
        float yAxisRotatedAngle = 0;
        float zAxisRotatedAngle = 0;
        float xAxisRotatedAngle = 0;

        /// <summary>
        /// Flip thresholds from one to six whole turns; each one matches within 10 degrees on
        /// either side, in either direction.
        /// </summary>
        int[] flipCheckDegrees = new int[] { 360, 720, 1080, 1440, 1800, 2160 };
        /// <summary>
        /// Holds keys such as "720x" or "-360y" (signed threshold plus axis letter) for thresholds
        /// this instance has already awarded; it is never cleared.
        /// </summary>
        HashSet<string> flipSet;


        private CollectorComponent cc;

		/// <summary>
		/// Gathers the player's components and overwrites the shared rotation axis at construction
		/// time rather than on EnterState, so simply building a state object already changes the
		/// axis other live jump states read.
		/// </summary>
		public JumpState(SnowBoardPlayer player, Vector3 jumpVelocity, float? maxVelocity, bool fixXVelocity = true, JumpRotateType jumpRotateType = JumpRotateType.XAxis)
        {
            this.player = player;
            prevPlaneNormalVector3 = player.transform.up;
            this.fixXVelocity = fixXVelocity;
            this.jumpVelocity = jumpVelocity;
            this.maxVelocity = maxVelocity;
            this.effect = player.playerEffectComp;
            cc = player.collecterComponent;
            flipSet = new HashSet<string>();
            _jumpRotateType = jumpRotateType;
        }

        float horizontalAxis;

        public override void EnterState()
        {
            // calculate current player's euler angle to determine Flip Degree
            xAxisRotatedAngle = player.transform.eulerAngles.x < 180.0f ? player.transform.eulerAngles.x : (360.0f - player.transform.eulerAngles.x);
            // Each angle is folded into the range 0 to 180 from either side, so a tilt of 350
            // reads as 10; the seed is therefore never negative.
            yAxisRotatedAngle = player.transform.eulerAngles.y < 180.0f ? player.transform.eulerAngles.y : (360.0f - player.transform.eulerAngles.y);
            zAxisRotatedAngle = player.transform.eulerAngles.z < 180.0f ? player.transform.eulerAngles.z : (360.0f - player.transform.eulerAngles.z);


            InitRotate();
            PlayJumpSound();

            // Order matters here. First x is zeroed, then a non-zero jumpVelocity replaces the
            // whole velocity, and the cap is applied last to whatever resulted.
            player.rigidbodyInterface.useGravity = true;
            if (fixXVelocity)
            {
                player.rigidbodyInterface.Velocity = new Vector3(0, player.rigidbodyInterface.Velocity.y, player.rigidbodyInterface.Velocity.z);
            }
            if (jumpVelocity != Vector3.zero)
            {
                player.rigidbodyInterface.Velocity = jumpVelocity;
            }
            if (maxVelocity != null)
            {
                // Scales the speed down while keeping its direction. For example, (0, 30, 40) has
                // magnitude 50, and with a cap of 25 it becomes (0, 15, 20).
                if (player.rigidbodyInterface.Velocity.magnitude > maxVelocity)
                {
                    player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity.normalized * (float)maxVelocity;
                }
            }

            // Clears any existing angular velocity before the scripted per-step rotation begins.
            player.rigidbodyInterface.ResetAngularVelocity();
            player.jumpTrail.SetActive(true);
            effect.BoardDust(true);

            // Static, so the last awarded flip stays readable through LastFlipDegree until the
            // next jump enters.
            _lastFlipDegree = 0;
        }


        private void PlayJumpSound()
        {
            // sound
            var soundIndex = UnityEngine.Random.Range(0, SoundManager.Instance.HalfpipeJump.Length);
            // Integer Random.Range excludes its upper bound, so any HalfpipeJump clip can be
            // picked; the returned source is kept so ExitState can stop it.
            audio = SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.HalfpipeJump[soundIndex], player.transform.position);
        }

        void InitRotate()
        {
            // None matches no case and leaves IsRightMoving unchanged, which is false for a fresh
            // instance. YAxis and ZAxis take the spin direction from the current horizontal input,
            // with zero counting as right.
            switch (_jumpRotateType)
            {
                case JumpRotateType.XAxis:
                    IsRightMoving = true;
                    break;
                case JumpRotateType.YAxis:
                    IsRightMoving = InputManager.Instance.HorizontalAxis < 0 ? false : true;
                    break;
                case JumpRotateType.ZAxis:
                    IsRightMoving = InputManager.Instance.HorizontalAxis < 0 ? false : true;
                    break;
                case JumpRotateType.XYAxis:
                    IsRightMoving = true;
                    break;
            }
        }

        public override void ExitState()
        {
            // Stops the launch sound started in EnterState; this method does not turn off the
            // trail or dust enabled there.
            SoundManager.Instance.StopSound(audio, null);
        }
        public override void FixedUpdate()
        {
            if (fixXVelocity)
            {
                player.rigidbodyInterface.Velocity = new Vector3(0, player.rigidbodyInterface.Velocity.y, player.rigidbodyInterface.Velocity.z);
            }

            // The player turns motionSpeed * 2 degrees per physics step, and half that when the
            // screen is not touched. With JumpMotionSpeed 5 that is 10 degrees per step while
            // touching and 5 otherwise, so a 360 takes 36 or 72 steps.
            var motionSpeed = player.JumpMotionSpeed;
            if (InputManager.Instance.OnTouch == false)
            {
                motionSpeed  = motionSpeed / 2;
            }


            var dir = 1.0f;
            // Keeps each counter on its direction's side of zero, so a folded positive seed is
            // kept for right-moving jumps but dropped to 0 for left-moving ones.
            if(IsRightMoving)
            {
                if (yAxisRotatedAngle < 0)
                {
                    yAxisRotatedAngle = 0;
                }
                if (zAxisRotatedAngle < 0)
                {
                    zAxisRotatedAngle = 0;
                }
                if (xAxisRotatedAngle < 0)
                {
                    xAxisRotatedAngle = 0;
                }
            }
            else
            {
                dir = -1.0f;
                // 왼쪽으로 날라가면, 회전축이 원래 자기자신 까지 360도 해버리는 버그를 수정함.
                if (yAxisRotatedAngle > 0)
                {
                    yAxisRotatedAngle = 0;
                }
                if (zAxisRotatedAngle > 0)
                {
                    zAxisRotatedAngle = 0;
                }
                if (xAxisRotatedAngle > 0)
                {
                    xAxisRotatedAngle = 0;
                }
            }

            if(_jumpRotateType == JumpRotateType.YAxis)
            {
                // The axis is multiplied by dir, so left-moving jumps spin the other way while the
                // counter decreases by the same amount.
                player.transform.RotateAround(player.rotateCenter.position, dir * -1.0f * player.transform.up, motionSpeed * 2);
                yAxisRotatedAngle += dir * motionSpeed * 2;
            }
            else if (_jumpRotateType == JumpRotateType.ZAxis)
            {
                // ZAxis spins around the current velocity direction instead of a body axis.
                player.transform.RotateAround(player.rotateCenter.position, dir *  -1.0f * player.rigidbodyInterface.Velocity, motionSpeed * 2);
                zAxisRotatedAngle += dir * motionSpeed * 2;
            }
            else if (_jumpRotateType == JumpRotateType.XAxis)
            {
                player.transform.RotateAround(player.rotateCenter.position, dir * -1.0f * player.transform.right, motionSpeed * 2);
                xAxisRotatedAngle += dir * motionSpeed * 2;
            }
            else if (_jumpRotateType == JumpRotateType.XYAxis)
            {
                // XYAxis rotates and counts exactly like XAxis.
                player.transform.RotateAround(player.rotateCenter.position, dir * -1.0f * player.transform.right, motionSpeed * 2);
                xAxisRotatedAngle += dir * motionSpeed * 2;
            }

            FlipCheck();
        }

        /// <summary>
        /// Runs after every spin step. Each threshold is tested on all three axes and in both
        /// signs, and a hit inside the open window from degree - 10 to degree + 10 fires once per
        /// key. FlipTrick receives whole turns, so 720 passes 2. Only x-axis hits also add score
        /// and play a flip sound.
        /// </summary>
        void FlipCheck()
        {
            

            foreach (var degree in flipCheckDegrees)
            {
                if (yAxisRotatedAngle > degree - 10 && yAxisRotatedAngle < degree + 10 &&
                    flipSet.Contains(degree + "y") == false)
                {
                    flipSet.Add(degree + "y");

                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;
                }
                

                if (yAxisRotatedAngle < -(degree - 10) && yAxisRotatedAngle > -(degree + 10) &&
                    flipSet.Contains((-degree) + "y") == false)
                {
                    flipSet.Add((-degree) + "y");

                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;
                }
                

                if (zAxisRotatedAngle > degree - 10 && zAxisRotatedAngle < degree + 10 &&
                    flipSet.Contains(degree + "z") == false)
                {
                    flipSet.Add(degree + "z");
                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;
                }
                

                if (zAxisRotatedAngle < -(degree - 10) && zAxisRotatedAngle > -(degree + 10) &&
                    flipSet.Contains((-degree) + "z") == false)
                {
                    flipSet.Add((-degree) + "z");
                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;
                }

                if (xAxisRotatedAngle > degree - 10 && xAxisRotatedAngle < degree + 10 &&
                    flipSet.Contains(degree + "x") == false)
                {
                    flipSet.Add(degree + "x");
                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;

                    // Score grows by two per whole turn, so 1080 adds 6.
                    GameDataManager.Instance.Score += 2 * (degree / 360); 

                    if(SoundManager.Instance.OnFlipSounds != null && SoundManager.Instance.OnFlipSounds.Length > 0)
                    {
                        // The sound index is whole turns minus one, clamped to the array. So 720
                        // picks index 1, and 2160 with only three clips picks index 2.
                        var index = Mathf.Clamp((degree / 360) - 1, 0, SoundManager.Instance.OnFlipSounds.Length-1);
                        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnFlipSounds[index]);
                    }
                }

                if (xAxisRotatedAngle < -(degree - 10) && xAxisRotatedAngle > -(degree + 10) &&
                    flipSet.Contains((-degree) + "x") == false)
                {
                    flipSet.Add((-degree) + "x");
                    player.FlipTrick(degree / 360, string.Format("<color=white>FLIP</color> {0}!", degree));
                    FlipDegreeEffect(degree);
                    _lastFlipDegree = degree;

                    GameDataManager.Instance.Score += 2 * (degree / 360);

                    if (SoundManager.Instance.OnFlipSounds != null && SoundManager.Instance.OnFlipSounds.Length > 0)
                    {
                        var index = Mathf.Clamp((degree / 360) - 1, 0, SoundManager.Instance.OnFlipSounds.Length - 1);
                        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OnFlipSounds[index]);
                    }
                    
                }
            }
        }

        void FlipDegreeEffect(int degree)
        {
            // Starts the collector component's flip effect with 0.5.
            cc.StartFlipEffect(0.5f);
        }

        /// <summary>
        /// Shared across instances. It is reset to 0 on each EnterState and set to the most recent
        /// threshold awarded on any axis.
        /// </summary>
        static int _lastFlipDegree;
        public static int LastFlipDegree
        {
            get
            {
                return _lastFlipDegree;
            }
        }
    }
}
