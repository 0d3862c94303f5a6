/*
 * Runs a timed series of swipe prompts during an acrobatic jump. StartSwipeHandling saves the
 * camera rotation, switches the camera to its acrobatic state and eases time scale to half.
 * StartRandomSwipe then picks a random direction, stores it in currentState and starts
 * WaitForSwipe, which shows that prompt, waits for its flag or for durationTime, and chains the
 * next prompt. After swipeTotalCount prompts, or a call to StopSwipeHandling from outside, the
 * camera returns to following, time eases back to normal and the object hides itself.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;

namespace MiveVex
{
    public class SwipePadHandler : Singleton<SwipePadHandler>
    {
        public Image mine;
        /// <summary>
        /// Real-time seconds each prompt waits after fading in; a timed-out prompt counts toward
        /// swipeTotalCount just like an answered one.
        /// </summary>
        public float durationTime = 3.0f;
        public int swipeTotalCount = 4;

        public GameObject LeftSwipeImage;
        public GameObject RightSwipeImage;
        public GameObject UpSwipeImage;
        public GameObject DownSwipeImage;

        public enum SwipeState
        {
            LEFT,
            RIGHT,
            UP,
            DOWN,
            /// <summary>
            /// Set by SwipeLeft, SwipeRight, SwipeUp or SwipeDown once the current prompt has been
            /// answered, until the next prompt replaces it.
            /// </summary>
            ALREADY_INSERTED
        }

        public SwipeState currentState { get; private set; }
        private int currentSwipeCount;

        private bool swipeLeft;
        private bool swipeRight;
        private bool swipeUp;
        private bool swipeDown;

        private delegate bool InputTrigger();

        public bool isRunning;

        private Quaternion cameraRotation;

        protected override void Awake()
        {
            base.Awake();
            this.gameObject.SetActive(false);
            mine = GetComponent<Image>();
        }

        public void StartSwipeHandling()
        {
            ConsoleProDebug.LogToFilter("Start Swipe Handling", "Swipe");

            // 카메라 위치 백업
            cameraRotation = Camera.main.transform.rotation;

            // 카메라 연출 시작
            CameraBehavior.Instance.isRightTurn = (Random.Range(0,2) == 0 ? true : false);
            // The camera turn side is a coin flip: integer Random.Range(0, 2) yields 0 or 1.
            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.ACROBATIC_JUMP);

            // 스와이프 시작
            isRunning = true;

            mine.raycastTarget = true;

            // 시간 천천히 하고
            Timing.RunCoroutine(TimeLerpTo(0.5f, 0.5f));
            
            Init();

            currentSwipeCount = 0;

            StartRandomSwipe();
        }

        public void StopSwipeHandling()
        {
            ConsoleProDebug.LogToFilter("End Swipe Handling", "Swipe");

            // 일반 카메라로 복귀
            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);

            isRunning = false;

            mine.raycastTarget = false;

            // Resume하는 시간동안 카메라를 원상태로 복귀
            Timing.KillCoroutines(1);
            // Runs after the pending prompt coroutine, started with 1, has been killed, hiding its
            // image and clearing the flags so no further prompt is chained.
            Init();
            Timing.RunCoroutine(ResumeCameraRotation(1.5f));
            // CoStopSwipe waits half a second of real time, eases time scale back to 1 over one
            // second and only then hides the pad.
            Timing.RunCoroutine(CoStopSwipe());
        }

        IEnumerator<float> ResumeCameraRotation(float duration)
        {
            float startTime = Time.realtimeSinceStartup;
            float interporation = 0;

            while (true)
            {
                // interporation adds the whole elapsed time each frame, so the ratio grows faster
                // than linearly: with duration 1.5 and frames at 0.1 s and 0.2 s it reaches 0.1
                // then 0.3; the exact target is set once time is up.
                interporation += Time.realtimeSinceStartup - startTime;

                if ((startTime + duration) <= Time.realtimeSinceStartup)
                {
                    Camera.main.transform.rotation = cameraRotation;
                    break;
                }

                Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraRotation, interporation / duration);
                yield return Timing.WaitForOneFrame;
            }
        }

        IEnumerator<float> CoStopSwipe()
        {
            ConsoleProDebug.LogToFilter("Resume Start : " + Time.realtimeSinceStartup, "Swipe");
            yield return Timing.WaitForSeconds(0.5f);
            yield return Timing.WaitUntilDone(TimeLerpTo(1.0f, 1.0f));

            ConsoleProDebug.LogToFilter("Resume End : " + Time.realtimeSinceStartup, "Swipe");
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Eases Time.timeScale with the same accumulating ratio; realtimeSinceStartup keeps the
        /// wait independent of the scale being changed.
        /// </summary>
        IEnumerator<float> TimeLerpTo(float duration, float endTimeScale)
        {
            float startTime = Time.realtimeSinceStartup;
            float interporation = 0;

            while(true)
            {
                interporation += Time.realtimeSinceStartup - startTime;

                if ((startTime + duration) <= Time.realtimeSinceStartup)
                {
                    Time.timeScale = endTimeScale;
                    break;
                }

                Time.timeScale = Mathf.Lerp(Time.timeScale, endTimeScale, interporation / duration);
                yield return Timing.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Raises the flag read by the matching WaitForSwipe trigger and marks the prompt answered
        /// so repeated input is ignored.
        /// </summary>
        public void SwipeRight()
        {
            swipeRight = true;
            currentState = SwipeState.ALREADY_INSERTED;
        }

        public void SwipeLeft()
        {
            swipeLeft = true;
            currentState = SwipeState.ALREADY_INSERTED;
        }

        public void SwipeUp()
        {
            swipeUp = true;
            currentState = SwipeState.ALREADY_INSERTED;
        }

        public void SwipeDown()
        {
            swipeDown = true;
            currentState = SwipeState.ALREADY_INSERTED;
        }

        public bool IsSwipeRight()
        {
            return swipeRight;
        }

        public bool IsSwipeLeft()
        {
            return swipeLeft;
        }

        public bool IsSwipeUp()
        {
            return swipeUp;
        }

        public bool IsSwipeDown()
        {
            return swipeDown;
        }

        /// <summary>
        /// Hides all four prompts and clears every flag so an answer to one prompt cannot satisfy
        /// the next.
        /// </summary>
        private void Init()
        {
            LeftSwipeImage.SetActive(false);
            RightSwipeImage.SetActive(false);
            UpSwipeImage.SetActive(false);
            DownSwipeImage.SetActive(false);

            swipeLeft = false;
            swipeRight = false;
            swipeUp = false;
            swipeDown = false;
        }

        private void StartRandomSwipe()
        {
            Init();

            // With swipeTotalCount 4, calls made with count 0 to 3 show a prompt and the fifth
            // call ends handling.
            if (currentSwipeCount >= swipeTotalCount)
            {
                StopSwipeHandling();
                return;
            }

            switch (Random.Range(0, 4))
            {
                case 0:
                    // Right 스와이프 선택
                    ConsoleProDebug.LogToFilter("Current : Right Swipe", "Swipe");
                    currentState = SwipeState.RIGHT;
                    Timing.RunCoroutine(WaitForSwipe(RightSwipeImage, new InputTrigger(IsSwipeRight)), 1);
                    break;
                case 1:
                    // Left 스와이프 선택
                    ConsoleProDebug.LogToFilter("Current : Left Swipe", "Swipe");
                    currentState = SwipeState.LEFT;
                    Timing.RunCoroutine(WaitForSwipe(LeftSwipeImage, new InputTrigger(IsSwipeLeft)), 1);
                    break;
                case 2:
                    // Up 스와이프 선택
                    ConsoleProDebug.LogToFilter("Current : Up Swipe", "Swipe");
                    currentState = SwipeState.UP;
                    Timing.RunCoroutine(WaitForSwipe(UpSwipeImage, new InputTrigger(IsSwipeUp)), 1);
                    break;
                case 3:
                    // Down 스와이프 선택
                    ConsoleProDebug.LogToFilter("Current : Down Swipe", "Swipe");
                    currentState = SwipeState.DOWN;
                    Timing.RunCoroutine(WaitForSwipe(DownSwipeImage, new InputTrigger(IsSwipeDown)), 1);
                    break;
            }

            currentSwipeCount++;
        }

        IEnumerator<float> WaitForSwipe(GameObject SwipeImageGO, InputTrigger inputTrigger)
        {
            SwipeImageGO.SetActive(true);
            var image = SwipeImageGO.GetComponent<Image>();
            // Raycasts on the pad are off for one frame while the prompt appears, then back on.
            mine.raycastTarget = false;
            yield return Timing.WaitForOneFrame;
            mine.raycastTarget = true;

            yield return Timing.WaitUntilDone(FadeTo(image, 1.0f));

            float startTime = Time.realtimeSinceStartup;

            while (true)
            {
                // Leaves the wait on timeout or on the trigger; either way the prompt fades out
                // and the next one is chained, so a missed swipe does not end the sequence.
                if ((startTime + durationTime <= Time.realtimeSinceStartup) ||
                    inputTrigger())
                {
                    break;
                }
                yield return Timing.WaitForOneFrame;
            }

            yield return Timing.WaitUntilDone(FadeTo(image, 0.0f));

            StartRandomSwipe();
        }

        IEnumerator<float> FadeTo(Image image, float alphaGoal)
        {
            float fadeInDuration = 0.3f;

            // t grows by deltaTime / 0.3 while the loop runs for t below 0.3, so at 60 fps it
            // takes about six frames; deltaTime is scaled, so at time scale 0.5 it takes about
            // twelve.
            for (float t = 0; t < fadeInDuration; t += Time.deltaTime / fadeInDuration)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(image.color.a, alphaGoal, t / fadeInDuration));
                yield return Timing.WaitForOneFrame;
            }

            // The exact goal alpha is set after the loop because the last lerp step stops short of
            // it.
            image.color = new Color(image.color.r, image.color.g, image.color.b, alphaGoal);
        }
    }
}
