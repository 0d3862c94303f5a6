/*
 * Reads one Rewired player's input each frame and forwards it as start, end and ongoing calls to
 * every playable character that LevelManager holds. Update first sets the action mode from the
 * first character's state. It then sends button presses and releases, and turns axis movement into
 * direction events. The rule used is a threshold crossing in swipe mode or a sign change in normal
 * mode. While the game is frozen for camera pause, the axes rotate the camera around the player
 * instead. The Camera Pause button starts coroutines that ramp Time.timeScale down to zero or back
 * up to one in real time, and the slow-motion state they share blocks further toggles until a ramp
 * ends. FixedUpdate sends held-button calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using Rewired;
using MiveVex;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Keyboard, joystick and button inputs manager. Centralized to easily abstract from hardware and OS.
	/// Simply expand the required methods and call them directly in this class's Update() method 
	/// </summary>
	public class InputManager : Singleton<InputManager>
	{
        /// <summary>
        /// NORMAL routes directional input to the characters. IN_SLOW_MOTION is set only while a
        /// timeScale ramp coroutine runs, and it blocks directional input and the Camera Pause
        /// button. STOP is reached once the ramp to zero finishes, and from then on the axes orbit
        /// the camera.
        /// </summary>
        public enum SlowMotionState
        {
            NORMAL,
            IN_SLOW_MOTION,
            STOP
        }
        /// <summary>
        /// Chosen every frame in Update from the first playable character's state. Only SWIPE
        /// changes how Update reads the axes; MINIGAME and MIVEVEX both take the regular path.
        /// </summary>
        public enum ActionState
        {
            MIVEVEX,
            SWIPE,
			MINIGAME
        }

        /// <summary>
        /// Resolved once in Awake. Every button and axis read in Update and HandleKeyboard goes
        /// through it.
        /// </summary>
        public Player player { get; private set; }
        public SlowMotionState currentSlowMotionState;
        public ActionState currentActionState;

		public bool isDebug;

        /// <summary>
        /// Read only in Awake, so changing it afterwards does not rebind the player.
        /// </summary>
        [NonSerialized]public int playerId = 0;

        public float HorizontalAxis { get { return horizontalAxis; } }
        public float VerticalAxis { get { return verticalAxis; } }

		/// <summary>
		/// Set from outside through SetTouch. Update compares it with prevOnTouch, so OnTouchStart
		/// or OnTouchEnd fires once per change, and setting the same value again fires nothing.
		/// </summary>
		public bool OnTouch { get; private set; }
        public void SetTouch(bool flag)
        {
            OnTouch = flag;
        }

        private float horizontalAxis;
        private float verticalAxis;

        private bool turnOffDeco = false;

        private Quaternion cameraRotation;

        /// <summary>
        /// Swipe threshold on the horizontal axis, used only in SWIPE mode.
        /// </summary>
        float XAxisDetectRange = 0.2f;
        /// <summary>
        /// The vertical threshold is scaled by the aspect ratio at the time the instance is created
        /// and is not recomputed on resize. For example, 1920x1080 gives 1920/1080*0.2 ≈ 0.356, so
        /// a vertical swipe needs a larger axis value than a horizontal one.
        /// </summary>
        float YAxisDetectRange = (float)Screen.width / (float)Screen.height * 0.2f;

        protected override void Awake()
        {
            base.Awake();
            // Must run before the first Update or FixedUpdate, because both dereference player.
            player = ReInput.players.GetPlayer(playerId);

            currentSlowMotionState = SlowMotionState.NORMAL;
            currentActionState = ActionState.MIVEVEX;
        }

        private bool prevOnTouch;
        /// <summary>
        /// Every frame we read the player's input and forward it to the playable characters
        /// </summary>
        protected virtual void Update()
		{
			// Edge detection on the touch flag. prevOnTouch is updated right after, so a change is
			// reported only in the frame it is first seen.
			if (prevOnTouch != OnTouch)
			{
				if (OnTouch)
				{
					OnTouchStart ();
				}
				else
				{
					OnTouchEnd ();
				}
			}
			prevOnTouch = OnTouch;

            // The action state is left unchanged when there is no character. Only index 0 decides
            // the mode for all characters.
            if (LevelManager.Instance.HasCharacter())
            {
                if (LevelManager.Instance.CurrentPlayableCharacters[0].CurrentState() is MiveVex.State.AcrobaticJump)
                {
                    currentActionState = ActionState.SWIPE;
                }
                else if (LevelManager.Instance.CurrentPlayableCharacters[0].CurrentState() is MiveVex.State.MinigameState)
                {
                    currentActionState = ActionState.MINIGAME;
                }
                else
                {
                    currentActionState = ActionState.MIVEVEX;
                    // Leaving the acrobatic and minigame states shuts down swipe handling if it is
                    // still running.
                    if (SwipePadHandler.Instance.isRunning)
                    {
                        SwipePadHandler.Instance.StopSwipeHandling();
                    }
                }
            }

            // Pause and MainAction presses and releases are sent in every action mode and
            // slow-motion state.
            if (player.GetButtonDown("Pause"))
            {
                PauseButtonDown();
            }
            if (player.GetButtonUp("Pause"))
            {
                PauseButtonUp();
            }
            if (player.GetButtonDown("MainAction"))
            {
                MainActionButtonDown();
            }
            if (player.GetButtonUp("MainAction"))
            {
                MainActionButtonUp();
            }

            // Cached so the HorizontalAxis and VerticalAxis properties return this frame's values.
            horizontalAxis = player.GetAxis("Horizontal Axis");
            verticalAxis = player.GetAxis("Vertical Axis");

            // A swipe fires only in the frame the axis crosses its threshold. For example, a
            // previous value of 0.1 and a current value of 0.3 with the 0.2 range gives a right
            // swipe. A following frame at 0.5 with a previous value of 0.3 gives nothing. A
            // horizontal and a vertical swipe can both fire in one frame.
            if (currentActionState == ActionState.SWIPE)
            {
                if (player.GetAxis("Horizontal Axis") > XAxisDetectRange &&
                    player.GetAxisPrev("Horizontal Axis") <= XAxisDetectRange)
                {
                    ConsoleProDebug.LogToFilter("User : Right Swipe", "Swipe");
                    RightButtonDown();
                }
                if (player.GetAxis("Horizontal Axis") < -XAxisDetectRange &&
                    player.GetAxisPrev("Horizontal Axis") >= -XAxisDetectRange)
                {
                    ConsoleProDebug.LogToFilter("User : Left Swipe", "Swipe");
                    LeftButtonDown();
                }
                if (player.GetAxis("Vertical Axis") > YAxisDetectRange &&
                    player.GetAxisPrev("Vertical Axis") <= YAxisDetectRange)
                {
                    ConsoleProDebug.LogToFilter("User : Up Swipe", "Swipe");
                    UpButtonDown();
                }
                if (player.GetAxis("Vertical Axis") < -YAxisDetectRange &&
                    player.GetAxisPrev("Vertical Axis") >= -YAxisDetectRange)
                {
                    ConsoleProDebug.LogToFilter("User : Down Swipe", "Swipe");
                    DownButtonDown();
                }
            }
            else
            {
                // A Down event comes from the button or from the axis leaving zero or the opposite
                // sign, for example 0 then -0.4 gives LeftButtonDown. Up events come only from
                // buttons, so an axis-triggered press gets no matching End call here.
                if (currentSlowMotionState == SlowMotionState.NORMAL)
                {
                    if (player.GetButtonDown("Left") || 
                        ( player.GetAxis("Horizontal Axis") < 0 &&
                        player.GetAxisPrev("Horizontal Axis") >= 0.0f))
                    {
                        LeftButtonDown();
                    }
                    if (player.GetButtonUp("Left"))
                    {
                        LeftButtonUp();
                    }
                    if (player.GetButtonDown("Right") || 
                        ( player.GetAxis("Horizontal Axis") > 0 &&
                        player.GetAxisPrev("Horizontal Axis") <= 0.0f))
                    {
                        RightButtonDown();
                    }
                    if (player.GetButtonUp("Right"))
                    {
                        RightButtonUp();
                    }

                    
                    if (player.GetButtonDown("Up") || 
                        ( player.GetAxis("Vertical Axis") > 0 &&
                          player.GetAxisPrev("Vertical Axis") <= 0.0f))
                    {
                        UpButtonDown();
                    }
                    if (player.GetButtonUp("Up"))
                    {
                        UpButtonUp();
                    }
                    if (player.GetButtonDown("Down") || 
                        ( player.GetAxis("Vertical Axis") < 0 &&
                        player.GetAxisPrev("Vertical Axis") >= 0.0f))
                    {
                        DownButtonDown();
                    }
                    if (player.GetButtonUp("Down"))
                    {
                        DownButtonUp();
                    }

                }
                else if(currentSlowMotionState == SlowMotionState.STOP)
                {
                    float speedScale = 100f;

                    if (player.GetAxis("Horizontal Axis") != player.GetAxisPrev("Horizontal Axis")
                    && player.GetAxis("Horizontal Axis") > 0)
                    {
                        GUIManager.Instance.HideGuideImage();
						float value = player.GetAxis("Horizontal Axis") - player.GetAxisPrev("Horizontal Axis");
						CameraBehavior.Instance.RotateAroundToPlayer(Vector3.up, value * speedScale);
                        
                    }
                    if (player.GetAxis("Horizontal Axis") != player.GetAxisPrev("Horizontal Axis")
                    && player.GetAxis("Horizontal Axis") < 0)
                    {
                        GUIManager.Instance.HideGuideImage();
						float value = player.GetAxis("Horizontal Axis") - player.GetAxisPrev("Horizontal Axis");
						CameraBehavior.Instance.RotateAroundToPlayer(Vector3.up, value * speedScale);
                    }


                    if (player.GetAxis("Vertical Axis") != player.GetAxisPrev("Vertical Axis")
                    && player.GetAxis("Vertical Axis") > 0)
                    {
                        GUIManager.Instance.HideGuideImage();
						// The rotation axis is perpendicular to both the camera-to-player
						// direction and the camera's up vector, so vertical input tilts the view
						// around the first character rather than spinning it.
						Vector3 axis = Vector3.Cross(LevelManager.Instance.CurrentPlayableCharacters[0].transform.position - Camera.main.transform.position, Camera.main.transform.up);
						float value = player.GetAxis("Vertical Axis") - player.GetAxisPrev("Vertical Axis");
						CameraBehavior.Instance.RotateAroundToPlayer(axis, value * speedScale);

                    }
                    if (player.GetAxis("Vertical Axis") != player.GetAxisPrev("Vertical Axis")
                    && player.GetAxis("Vertical Axis") < 0)
                    {
                        GUIManager.Instance.HideGuideImage();
						Vector3 axis = Vector3.Cross(LevelManager.Instance.CurrentPlayableCharacters[0].transform.position - Camera.main.transform.position, Camera.main.transform.up);
						float value = player.GetAxis("Vertical Axis") - player.GetAxisPrev("Vertical Axis");
						CameraBehavior.Instance.RotateAroundToPlayer(axis, value * speedScale);

                    }
                }
            }


			// Fever works in every action mode and slow-motion state.
			if (player.GetButtonDown("Fever"))
			{
				FeverButtonDown();
			}

            // Ignored while a ramp is running, so the two timeScale coroutines never run at the
            // same time.
            if (player.GetButtonDown("Camera Pause") && 
                currentSlowMotionState != SlowMotionState.IN_SLOW_MOTION)
            {
                if (currentSlowMotionState == SlowMotionState.NORMAL)
                {
                    GotoCameraPauseState();
                    
                }
                else if (currentSlowMotionState == SlowMotionState.STOP)
                {
                    GotoNormalState();
                }
            }

            if (player.GetButtonDown("Die"))
            {
                // Kills only the first playable character, with no null or count check.
                LevelManager.Instance.KillCharacter(LevelManager.Instance.CurrentPlayableCharacters[0], true);
            }


			// On the virtual pad, a vertical axis that reaches exactly 1 from any other value
			// triggers fever. In NORMAL mode a jump from 0 to 1 also fires UpButtonDown in the
			// same frame.
			if ((LevelManager.Instance.ControlScheme == LevelManager.Controls.VirtualPad) &&
				(player.GetAxis("Vertical Axis") == 1) && 
				(player.GetAxisPrev("Vertical Axis") != 1))
			{
				FeverButtonDown();
			}

            if (player.GetButtonDown("Deco Test Action"))
            {
                // Each press flips between showing the last spawner and showing the object named
                // "Test Map".
                turnOffDeco = !turnOffDeco;

                if (turnOffDeco)
                {
                    LevelManager.Instance.LastSpawner.gameObject.SetActive(false);
                    GameObject.Find("Test Map").SetActive(true);
                }
                else
                {
                    LevelManager.Instance.LastSpawner.gameObject.SetActive(true);
                    GameObject.Find("Test Map").SetActive(false);
                }

            }

            // Logs the combined 2D axis value every frame while isDebug is set.
            if (isDebug)
                Debug.Log("Current : " + player.GetAxis2D("Horizontal Axis", "Vertical Axis"));
		}


        /// <summary>
        /// Opens the camera screen UI and starts the 0.3-second ramp to a frozen game.
        /// </summary>
        public void GotoCameraPauseState()
        {
            GUIManager.Instance.OpenCameraScreen();
            StartCoroutine(SlowDownToStop(0.3f));
        }

        /// <summary>
        /// Closes the camera screen UI and starts the 0.3-second ramp back to normal speed.
        /// </summary>
        public void GotoNormalState()
        {
            GUIManager.Instance.CloseCameraScreen();
            StartCoroutine(FastUpToNormal(0.3f));
        }

        /// <summary>
        /// Saves the camera rotation first so FastUpToNormal can restore it. It uses
        /// realtimeSinceStartup because scaled time slows down as timeScale drops. With 0.3
        /// seconds, at 0.15 seconds elapsed timeScale is 1 - 0.15/0.3 = 0.5. The last step sets
        /// exactly 0 and only then switches to STOP.
        /// </summary>
        private IEnumerator SlowDownToStop(float slowDuration)
        {
            cameraRotation = Camera.main.transform.rotation;
            currentSlowMotionState = SlowMotionState.IN_SLOW_MOTION;

            float startTime = Time.realtimeSinceStartup;
            while (true)
            {
                if ((startTime + slowDuration) <= Time.realtimeSinceStartup)
                {
                    Time.timeScale = 0.0f;
                    break;
                }
                Time.timeScale = (1.0f - (Time.realtimeSinceStartup - startTime) / slowDuration);
                yield return null;
            }


            currentSlowMotionState = SlowMotionState.STOP;

        }

        /// <summary>
        /// Mirrors SlowDownToStop: at 0.15 of 0.3 seconds timeScale is 0.5. The camera is lerped
        /// from its current rotation each frame, so it closes on the saved rotation faster than
        /// linearly. It is snapped to the saved rotation exactly at the end before NORMAL is
        /// restored.
        /// </summary>
        private IEnumerator FastUpToNormal(float slowDuration)
        {
            currentSlowMotionState = SlowMotionState.IN_SLOW_MOTION;

            float startTime = Time.realtimeSinceStartup;
            while (true)
            {
                if ((startTime + slowDuration) <= Time.realtimeSinceStartup)
                {
                    Time.timeScale = 1.0f;
                    Camera.main.transform.rotation = cameraRotation;
                    break;
                }
                Time.timeScale = (Time.realtimeSinceStartup - startTime) / slowDuration;
                Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraRotation, (Time.realtimeSinceStartup - startTime) / slowDuration);
                yield return null;
            }


            currentSlowMotionState = SlowMotionState.NORMAL;

        }


        /// <summary>
        /// at fixedupdate we handle the inputs that are held down
        /// </summary>
        protected virtual void FixedUpdate()
		{
			HandleKeyboard ();
		}

		/// <summary>
		/// Listen to keyboard events, convert them to the new Input system
		/// </summary>
		protected virtual void HandleKeyboard()
		{
			if (player.GetButton("Pause"))
			{
				PauseButtonPressed();
			}
            if (player.GetButton("MainAction"))
            {
                MainActionButtonPressed();
            }
            if (player.GetButton("Left"))
            {
                LeftButtonPressed();
            }
            if (player.GetButton("Right"))
            {
                RightButtonPressed();
            }
            if (player.GetButton("Up"))
            {
                UpButtonPressed();
            }
            if (player.GetButton("Down"))
            {
                DownButtonPressed();
            }
            if (player.GetAxis("Horizontal Axis") < 0)
            {
                LeftButtonPressed();
            }
            if (player.GetAxis("Horizontal Axis") > 0)
            {
                RightButtonPressed();
            }
		}

        /// <summary>
        /// Like every forwarding method below, it returns early when the character list is null and
        /// otherwise calls each character in list order. An empty list calls nothing.
        /// </summary>
        public virtual void FeverButtonDown()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].FeverButtonDown();
            }
        }

        /// <summary>
        /// Any status other than GameInProgress is treated as paused, so a press then resumes
        /// through the countdown.
        /// </summary>
        public void PauseButtonDown()
		{
            // if the game is running, we pause it
            if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
            {
                GameManager.Instance.Pause();
            }
            // otherwise we unpause it after a countdown
            else
            {
                GameManager.Instance.UnPauseByCountdown();
            }
		}

		/// <summary>
		/// Empty hook for subclasses; Update calls it on release.
		/// </summary>
		public virtual void PauseButtonUp()
		{
		}

		/// <summary>
		/// Empty hook for subclasses; HandleKeyboard calls it every fixed step while Pause is held.
		/// </summary>
		public virtual void PauseButtonPressed()
		{
		}


        /// 
        /// MAIN ACTION
        /// 
        public virtual void MainActionButtonDown()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionStart();
            }
        }
        /// <summary>
        /// Called from Update on the release frame; ends the main action on each character.
        /// </summary>
        public virtual void MainActionButtonUp()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionEnd();
            }
        }
        /// <summary>
        /// Called from HandleKeyboard once per fixed step while the button is held.
        /// </summary>
        public virtual void MainActionButtonPressed()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionOngoing();
            }
        }

        ///
        /// LEFT ARROW
        /// 
		public virtual void LeftButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftStart();
            }
        }

		/// <summary>
		/// Only the Left button release reaches this; axis movement never does.
		/// </summary>
		public virtual void LeftButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftEnd();
            }
        }

		/// <summary>
		/// Reached from the held Left button and separately from a negative horizontal axis.
		/// </summary>
		public virtual void LeftButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftOngoing();
            }
        }

		/// 
		/// RIGHT ARROW
		/// 

		public virtual void RightButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightStart();
            }
        }

		/// <summary>
		/// Only the Right button release reaches this.
		/// </summary>
		public virtual void RightButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightEnd();
            }
        }

		/// <summary>
		/// Reached from the held Right button and separately from a positive horizontal axis.
		/// </summary>
		public virtual void RightButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightOngoing();
            }
        }

        /// 
        /// DOWN ARROW
        /// 
        public virtual void DownButtonDown()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownStart();
            }
        }

        /// <summary>
        /// Only the Down button release reaches this.
        /// </summary>
        public virtual void DownButtonUp()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownEnd();
            }
        }

        /// <summary>
        /// Only the held Down button reaches this; the vertical axis has no ongoing counterpart.
        /// </summary>
        public virtual void DownButtonPressed()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownOngoing();
            }
        }

        /// 
        /// UP ARROW
        /// 

        public virtual void UpButtonDown()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpStart();
            }
        }

        /// <summary>
        /// Only the Up button release reaches this.
        /// </summary>
        public virtual void UpButtonUp()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpEnd();
            }
        }

        /// <summary>
        /// Only the held Up button reaches this.
        /// </summary>
        public virtual void UpButtonPressed()
        {
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            { return; }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpOngoing();
            }

        }

		/// <summary>
		/// Called only from Update when OnTouch changes from false to true.
		/// </summary>
		public virtual void OnTouchStart()
		{
			if (LevelManager.Instance.CurrentPlayableCharacters == null)
			{ return; }
			for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
			{
				LevelManager.Instance.CurrentPlayableCharacters[i].OnTouchStart();
			}
		}

		/// <summary>
		/// Called only from Update when OnTouch changes from true to false.
		/// </summary>
		public virtual void OnTouchEnd()
		{
			if (LevelManager.Instance.CurrentPlayableCharacters == null)
			{ return; }
			for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
			{
				LevelManager.Instance.CurrentPlayableCharacters[i].OnTouchEnd();
			}
		}
	}
}
