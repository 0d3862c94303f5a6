using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// The in-game UI: switches between the in-game, camera (photo mode), life lost, gallery and game over
	/// screens, shows the pause menu and its resume countdown, the level name and the fader.
	/// </summary>
	public class GUIManager : Singleton<GUIManager>
	{
		/// the screen shown; GAMEOVER also covers the win canvas
		public enum GameGUIState { INGAME, PAUSE, CAMERA, LIFELOST, GALLERY, GAMEOVER }

		[Header("Screens")]
		public GameObject InGameUIScreen;
		public GameObject PauseScreen;
		/// photo mode, with its GuideImage telling how to turn the camera
		public GameObject CameraScreen;
		public GameObject GuideImage;
		/// the revive offer
		public GameObject LifeLostScreen;
		/// holds the reward and gallery panels shown between death and game over
		public GameObject GalleryScreen;
		public GameObject GameOverScreen;
		/// carries MiveVex.UI.UIWinCanvas
		public GameObject UIWinCanvas;
		public InGameUIRewardCanvas RewardScreen;

		[Header("In Game")]
		public GameObject TouchController;
		public GameObject SkillBtn;
		public GameObject Skillpartcile;
		/// the damage number, with an Animator playing "harm"
		public Text HarmText;
		public Text LevelNameText;
		/// debug label naming the scene of the last map entered
		public Text LevelNameTestText;
		/// the seconds left before a resume from pause
		public Text CountdownText;
		/// a full screen image faded in before and out after a scene load
		public Image Fader;

		public GameGUIState currentState;

		protected Coroutine _fadeCoroutine;

		public virtual void SetLevelName(string name)
		{
			if (LevelNameText != null)
			{
				LevelNameText.text = name;
			}
		}

		public virtual void SetLevelNameTest(string name)
		{
			if (LevelNameTestText != null)
			{
				LevelNameTestText.text = name;
			}
		}

		public virtual void SetInGameScreen()
		{
			ShowScreen(InGameUIScreen, GameGUIState.INGAME);
		}

		public virtual void SetLifeLostScreen()
		{
			ShowScreen(LifeLostScreen, GameGUIState.LIFELOST);
		}

		public virtual void SetGameOverScreen()
		{
			ShowScreen(GameOverScreen, GameGUIState.GAMEOVER);
		}

		public virtual void SetGalleryScreen()
		{
			ShowScreen(GalleryScreen, GameGUIState.GALLERY);
		}

		/// <summary>
		/// Photo mode: the camera screen replaces the in-game UI and shows its guide until the first turn.
		/// </summary>
		public virtual void OpenCameraScreen()
		{
			ShowScreen(CameraScreen, GameGUIState.CAMERA);
			if (GuideImage != null)
			{
				GuideImage.SetActive(true);
			}
		}

		public virtual void CloseCameraScreen()
		{
			SetInGameScreen();
		}

		public virtual void HideGuideImage()
		{
			if (GuideImage != null)
			{
				GuideImage.SetActive(false);
			}
		}

		/// <summary>
		/// Shows or hides the pause menu over the current screen.
		/// </summary>
		public virtual void SetPause(bool state)
		{
			if (PauseScreen != null)
			{
				PauseScreen.SetActive(state);
			}
			if (state)
			{
				currentState = GameGUIState.PAUSE;
			}
			else if (currentState == GameGUIState.PAUSE)
			{
				currentState = GameGUIState.INGAME;
			}
		}

		/// <summary>
		/// Shows the seconds left before the game resumes; 0 hides the countdown.
		/// </summary>
		public virtual void ShowCountdown(int seconds)
		{
			if (CountdownText == null)
			{
				return;
			}
			CountdownText.gameObject.SetActive(seconds > 0);
			CountdownText.text = seconds > 0 ? seconds.ToString() : "";
		}

		/// <summary>
		/// Fades the Fader's alpha to 1 (on) or 0 (off) over duration seconds of real time, so it also fades while
		/// paused. The fader is active while fading and is switched off once faded out.
		/// </summary>
		public virtual void FaderOn(bool state, float duration)
		{
			if (Fader == null)
			{
				return;
			}
			if (_fadeCoroutine != null)
			{
				StopCoroutine(_fadeCoroutine);
			}
			Fader.gameObject.SetActive(true);
			_fadeCoroutine = StartCoroutine(Fade(state ? 1f : 0f, duration));
		}

		protected virtual IEnumerator Fade(float targetAlpha, float duration)
		{
			Color color = Fader.color;
			float startAlpha = color.a;
			for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
			{
				color.a = Mathf.Lerp(startAlpha, targetAlpha, t / duration);
				Fader.color = color;
				yield return null;
			}
			color.a = targetAlpha;
			Fader.color = color;
			if (targetAlpha <= 0f)
			{
				Fader.gameObject.SetActive(false);
			}
			_fadeCoroutine = null;
		}

		/// <summary>
		/// Activates the given screen and deactivates the other screens.
		/// </summary>
		protected virtual void ShowScreen(GameObject screen, GameGUIState state)
		{
			foreach (GameObject s in new[] { InGameUIScreen, CameraScreen, LifeLostScreen, GalleryScreen, GameOverScreen })
			{
				if (s != null && s != screen)
				{
					s.SetActive(false);
				}
			}
			if (screen != null)
			{
				screen.SetActive(true);
			}
			currentState = state;
		}
	}
}
