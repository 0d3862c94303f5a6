using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MovementEffects;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Holds the status of the run, its points and lives, and pauses and resumes the game.
	/// One per game scene, so lives start again from TotalLives on each scene load.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
		/// the possible states of the game
		public enum GameStatus { BeforeGameStart, GameInProgress, Paused, LifeLost, GameOver }

		/// the number of seconds counted down before a resume from the pause menu
		public int UnPauseCountdownSeconds = 3;

		/// the number of lives a run starts with
		public int TotalLives { get; set; } = 2;
		/// the lives left in this run
		public int CurrentLives { get; protected set; }
		/// the current status of the game
		public GameStatus Status { get; protected set; }
		/// the current score
		public float Points { get; protected set; }
		/// the points added each second while the game is in progress and auto increment is on
		public float PointsPerSecond { get; protected set; }

		protected bool _autoIncrementScore;
		protected GameStatus _statusBeforePause;
		protected CoroutineHandle _countdown;

		protected override void Awake()
		{
			base.Awake();
			CurrentLives = TotalLives;
		}

		/// <summary>
		/// Every frame of a running game, the score grows by PointsPerSecond (scaled time, so not while paused).
		/// </summary>
		protected virtual void Update()
		{
			if (Status == GameStatus.GameInProgress && _autoIncrementScore)
			{
				Points += PointsPerSecond * Time.deltaTime;
			}
		}

		public virtual void SetStatus(GameStatus newStatus)
		{
			Status = newStatus;
		}

		public virtual void SetPoints(float points)
		{
			Points = points;
		}

		public virtual void SetPointsPerSecond(float newPointsPerSecond)
		{
			PointsPerSecond = newPointsPerSecond;
		}

		public virtual void AutoIncrementScore(bool status)
		{
			_autoIncrementScore = status;
		}

		public virtual void SetLives(int lives)
		{
			CurrentLives = lives;
		}

		public virtual void LoseLives(int lives)
		{
			CurrentLives -= lives;
		}

		/// <summary>
		/// Freezes the game and shows the pause menu; the status before the pause is kept for UnPause.
		/// </summary>
		public virtual void Pause()
		{
			if (Status == GameStatus.Paused)
			{
				return;
			}
			_statusBeforePause = Status;
			Status = GameStatus.Paused;
			Time.timeScale = 0f;
			if (GUIManager.IsExist())
			{
				GUIManager.Instance.SetPause(true);
			}
		}

		/// <summary>
		/// Restores normal time at once (also called outside a pause, e.g. before a scene load) and, when paused,
		/// the status the game had before.
		/// </summary>
		public virtual void UnPause()
		{
			Timing.KillCoroutines(_countdown);
			Time.timeScale = 1f;
			if (Status == GameStatus.Paused)
			{
				Status = _statusBeforePause;
			}
			if (GUIManager.IsExist())
			{
				GUIManager.Instance.SetPause(false);
				GUIManager.Instance.ShowCountdown(0);
			}
		}

		/// <summary>
		/// Hides the pause menu and resumes after a countdown counted in real time (the game stays frozen meanwhile).
		/// Does nothing unless paused, or while a countdown already runs.
		/// </summary>
		public virtual void UnPauseByCountdown()
		{
			if (Status != GameStatus.Paused || _countdown.IsRunning)
			{
				return;
			}
			if (GUIManager.IsExist())
			{
				GUIManager.Instance.SetPause(false);
			}
			_countdown = Timing.RunCoroutine(UnPauseCountdown(), Segment.RealtimeUpdate, "CountDown");
		}

		protected virtual IEnumerator<float> UnPauseCountdown()
		{
			float startTime = Time.realtimeSinceStartup;
			int shown = -1;
			while (Time.realtimeSinceStartup - startTime < UnPauseCountdownSeconds)
			{
				// shows 3, 2, 1 with a tick on each new number
				int left = Mathf.CeilToInt(UnPauseCountdownSeconds - (Time.realtimeSinceStartup - startTime));
				if (left != shown)
				{
					shown = left;
					if (GUIManager.IsExist())
					{
						GUIManager.Instance.ShowCountdown(left);
					}
					if (SoundManager.IsExist())
					{
						SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.CountDown);
					}
				}
				yield return Timing.WaitForOneFrame;
			}
			UnPause();
		}
	}
}
