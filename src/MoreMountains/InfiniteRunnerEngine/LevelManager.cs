using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using MiveVex;
using MiveVex.UI;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// The level manager handles the instantiation of the playable characters.
	/// The class assumes that there's one at most within each level.
	/// </summary>
	public class LevelManager : MoreMountains.Tools.Singleton<LevelManager>
	{	
		[Header("Prefabs")]
		/// The position for the player to spawn, it's also where it will respawn after dying.
		public GameObject StartingPosition;
		/// the character to spawn when no game data manager is available
		public SnowBoardPlayer DebugCharacter;

		[Header("Level Bounds")]

		[Space(10)]

		/// the bounds of the level, will determine whether platforms dying or position checks on the player
		public Bounds RecycleBounds;


		[Header("Death Zone")]

		[Space(10)]
		/// the bounds of the level, will determine whether platforms dying or position checks on the player
		public Bounds DeathBounds;


		[Header("Start")]

		[Space(10)]
		/// The number of seconds to wait before the start of the level
		public int StartCountdown;


		/// a list of available control schemes for mobile devices
		public enum Controls { SingleButton, MiveVex, VirtualPad }

		[Space(10)]
		[Header("Mobile Controls")]

		/// the selected control scheme
		public Controls ControlScheme;
		
		[Space(10)]
		[Header("Life Lost")]

		public GameObject LifeLostExplosion;

		protected DateTime _started;
		protected float _savedPoints;
		protected float _recycleX;
		protected Bounds _tmpRecycleBounds;
		/// the current speed at which the level scrolls
		public float Speed { get; protected set; }
		/// the distance traveled since the start of the level
		public float DistanceTraveled { get; protected set; }
		/// the list of the playable character instantiated 
		public List<SnowBoardPlayer> CurrentPlayableCharacters { get; set; }
		/// Whether or not the CurrentPlayableCharacters list is currently filled with at least one playable character
		public bool HasCharacter()
		{
			return (CurrentPlayableCharacters!= null && CurrentPlayableCharacters.Count != 0);
		}
		/// Returns the first player character of the CurrentPlayableCharacters list
		public SnowBoardPlayer CurrentPlayingCharacter
		{
			get
			{
				if (HasCharacter())
					return CurrentPlayableCharacters[0];
				return null;
			}
		}
		/// the total running time since the start of the level
		public float RunningTime { get; protected set; }



		/// the number of players you want to spawn
		public int PlayerCount = 1;
		/// the X distance between characters
		public float DistanceBetweenCharacters = 1f;
		/// the amount of points (score) to give to the player every second
		public float PointsPerSecond = 20f;
		[Header("Speed")]

		[Space(10)]
		/// the initial level scroll speed
		public float InitialSpeed = 10f;
		/// the max speed at which the level will scroll at
		public float MaximumSpeed = 50f;
		/// the acceleration of the level scrolling (per second)
		public float SpeedAcceleration = 1f;

		[Header("Intro and Outro durations")]

		[Space(10)]
		/// the fade duration after death
		public float IntroFadeDuration = 1f;
		/// the fade duration when going to the next level
		public float OutroFadeDuration = 1f;

		[Header("Editor properties")]

		[Space(10)]
		public static bool isFollowing;

		[MultilineAttribute]
		public string InstructionsText;

		public GameObject LastEnterMap
		{
			get
			{
				return _lastEnterMap;
			}
			set
			{
				_lastEnterMap = value;
				// The label shows the scene name, not the map that was entered.
				GUIManager.Instance.SetLevelNameTest(_sceneName);
			}
		}
			
		private List<IResetable> _cashedList;
		private string _sceneName;
		
		private GameObject _lastEnterMap;

		public Transform lastSpawnedMap;
		public GameObject newRecordPrefab;
		private GameObject newRecordInstance;

		
		private SRunnerSpawner _lastSpawner;

		public SRunnerSpawner LastSpawner
		{
			get => _lastSpawner;
			set 
			{
				_lastSpawner = value;
				if (!IsTutorial)
				{
					// A new-record marker is placed at z = the stored high distance, but only past
					// 100. In infinity mode any such record gets one; otherwise it must also lie
					// before the spawner's DistanceToEnd.
					int currentHighDistance = dataManager.GetHighDistance(dataManager.userData.selectChapterID);
					// 练习模式
					if (dataManager.userData.GetSelectedChapter().isInfinityMode && currentHighDistance > 100)
					{
						newRecordInstance = Instantiate(newRecordPrefab);
						newRecordInstance.transform.position = new Vector3(0, 2f, currentHighDistance);
					}
					// 冒险模式
					else if(currentHighDistance > 100 && currentHighDistance < value.DistanceToEnd)
					{
						newRecordInstance = Instantiate(newRecordPrefab);
						newRecordInstance.transform.position = new Vector3(0, 2f, currentHighDistance);
					}
				}
			}
		}

		public DataManagerBase dataManager;

		private int currentCollectedArtifactIndex;

		public bool IsTutorial;
		[HideInInspector]
		public bool HasReviveByAds;
		private bool isFinish;
		
		[HideInInspector]public GameObject startBird;

		/// <summary>
		/// 存储一下，本次获取landScope,如果玩家死亡后，会提供给玩家复活
		/// </summary>
		public class MaintainedData
		{
			public float maxHealth;   // 玩家获取到的最大血量
			public float currentHealth;  // 玩家当前血量
			public int comboCount;	// 玩家当前连击数
			public int currentCoin;	// 玩家当前金币数据
			public bool hasReviveByAds;  // 为false 是第一次参与挑战；为True 复活后参与挑战
			public int distance;    // 玩家死亡前本次总距离
			public int remainLives;
		}

		/// <summary>
		/// Static, so it survives scene loads and carries state between chapters. Null means
		/// nothing is carried over.
		/// </summary>
		public static MaintainedData maintainedData { get; private set; }

		public void SaveMaintainedData()
		{
			// Once the goal distance is reached, the stored high distance is capped at the goal
			// instead of the full distance run.
			if (dataManager.userData.GetSelectedChapter().goalDistance <= dataManager.GetDistance())
			{
				if (GameDataManager.IsExist())
				{
					GameDataManager.Instance.SetHighDistance(dataManager.userData.selectChapterID,
						dataManager.userData.GetSelectedChapter().goalDistance, dataManager.GetIngameTotalScore());
				}
				else
				{
					SceneTestGameDataManager.Instance.SetHighDistance(dataManager.userData.GetSelectedChapter().goalDistance);
				}
			}
			else
			{
				if (GameDataManager.IsExist())
				{
					GameDataManager.Instance.SetHighDistance(dataManager.userData.selectChapterID,
						dataManager.GetDistance(), dataManager.GetIngameTotalScore());
				}
				else
				{
					SceneTestGameDataManager.Instance.SetHighDistance(dataManager.GetDistance());
				}
			}
			
			// Read the previous carried distance before maintainedData is replaced, or the running
			// total would be lost.
			var preDistance = 0;
			if (maintainedData != null)
				preDistance = maintainedData.distance;
			// The carried distance adds up across levels. Example: 800 carried in plus 1200 run
			// here stores 1200 + 800 = 2000. Needs a live character, since health and combo are
			// read from CurrentPlayingCharacter.
			maintainedData = new MaintainedData()
			{
				currentHealth = CurrentPlayingCharacter.healthComponent.GetCurrentHealth(),
				maxHealth = CurrentPlayingCharacter.healthComponent.maxHealth,
				currentCoin = 0,
				comboCount = CurrentPlayingCharacter.colorComponent.ComboValue,
				hasReviveByAds = LevelManager.Instance.HasReviveByAds,
				distance = preDistance + dataManager.GetDistance(),
				remainLives = GameManager.Instance.CurrentLives
			};
		}

		public void ClearMaintainedData()
		{
			maintainedData = null;
		}

		/// <summary>
		/// Static and created only once, so boards gathered across scene loads stay queued until
		/// shown.
		/// </summary>
		public static List<BoardData> obtainedBoards;

		/// <summary>
		/// OnAwake, we initialize our level.
		/// </summary>
		protected override void Awake()
		{
			// The spawn count is cleared before base.Awake, so each level load starts counting
			// from zero.
			PenguinAI.ResetSpawnCount();
			base.Awake();
			// 数据管理脚本
			if (GameDataManager.IsExist())
			{
				dataManager = GameDataManager.Instance;
			}
			else
			{
				dataManager = SceneTestGameDataManager.Instance;
			}
			if (obtainedBoards == null)
			{
				obtainedBoards = new List<BoardData>();
			}
			isFollowing = true;
			_cashedList = new List<IResetable>();
			_sceneName = SceneManager.GetActiveScene().name;
			if (!IsTutorial) {
				ThemeManager.Instance.ShuffleColorSet();
			}
		}

		void OnDestroy() {
		}
		
		/// <summary>
		/// On Start(), we instantiate the characters we want based on what's been specified in the inspector.
		/// </summary>
		protected virtual void Start()
		{
			// Set here, but the spawn coroutine starts after Start. A carried-over maintainedData
			// can therefore set this back to true.
			HasReviveByAds = false;
			Speed = InitialSpeed;
			DistanceTraveled = 0f;
			
			ManageControlScheme();
			_savedPoints = GameManager.Instance.Points;
			_started = DateTime.UtcNow;
			GameManager.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);
			GameManager.Instance.SetPointsPerSecond(PointsPerSecond);
			
			if (GUIManager.Instance != null)
			{
				GUIManager.Instance.SetLevelName(SceneManager.GetActiveScene().name);
				GUIManager.Instance.FaderOn(false, IntroFadeDuration);
			}
			StartCoroutine(CoStartWithCameraWork());
			
			if (IsTutorial)
			{
				SoundManager.Instance.PlayBackgroundMusicTutorial();
			}
			else
			{
				SoundManager.Instance.PlayBackgroundMusicBySelectedChapter();
			}
		}

		IEnumerator CoStartWithCameraWork()
		{
			// Spawning waits for the first physics step, so Start has already run on every object
			// present when the scene loaded.
			yield return new WaitForFixedUpdate();
			isFinish = false;
			// first, we're going to instantiate them. We could do this in Edit mode but that would be a pain to maintain
			// given our characters have instructions in their Start methods to work properly
			CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.ACROBATIC_JUMP);
			
			InstantiateCharacters(false, 0f);

			// The character spawns during the acrobatic camera shot. Play and score only begin 3.5
			// seconds later, when the camera switches to following.
			yield return new WaitForSeconds(3.5f);
			CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.SMOOTH_FOLLOW);
			LevelStart();
		}	

		protected virtual void PrepareStart()
		{
			isFinish = false;
			//  设置摄像机移动
			CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);
			LevelStart();
		}

		/// <summary>
		/// When the level starts, sets the current status and initiates score increment
		/// </summary>
		public virtual void LevelStart()
		{
			GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
			GameManager.Instance.AutoIncrementScore(true);

			if (LastEnterMap != null)
			{
				// Includes inactive children, since the true argument is passed. Reusing
				// _cashedList avoids a new list on each call.
				_cashedList.Clear();
				LastEnterMap.GetComponentsInChildren(true, _cashedList);
				for (int i = 0; i < _cashedList.Count; i++)
				{
					_cashedList[i].OnRespawn();
				}
			}

			CameraBehavior.Instance.InitZoomPosition();
			
			MMEventManager.TriggerEvent(new MMGameEvent("GameStart"));
		}

		/// <summary>
		/// Instantiates the debug or current skin character and applies the current instructions
		/// </summary>
		protected virtual void InstantiateCharacters(bool startWithFly = false, float startDelay = 0)
		{
			// 触发死亡后重置玩家角色数据
			if (CurrentPlayableCharacters == null)
			{
				CurrentPlayableCharacters = new List<SnowBoardPlayer>();
			}

		    var spawnPos = Vector3.zero;
			
			// On a revive, the existing characters are moved and reused instead of spawned again.
			// They appear 3 units above the last entered map, where a first spawn uses 10.
			if (CurrentPlayableCharacters.Count != 0)
			{
				for (var i = 0; i < CurrentPlayableCharacters.Count; i++)
				{
					var playableCharacter = CurrentPlayableCharacters[i];
					RigidbodyInterface playableCharacterRigidbody = playableCharacter.GetComponent<RigidbodyInterface>();
					playableCharacter.transform.rotation = Quaternion.identity;
					// Characters are spread along x by their index. Example: two players with
					// DistanceBetweenCharacters 1 sit at x + 0 and x + 1.
					playableCharacter.transform.position = new Vector3((LastEnterMap == null
							? StartingPosition.transform.position.x + i * DistanceBetweenCharacters
							: LastEnterMap.transform.position.x + i * 
							  DistanceBetweenCharacters),
						(LastEnterMap == null? StartingPosition.transform.position.y : LastEnterMap.transform.position.y + 3f),
						StartingPosition.transform.position.z
							+ (LastEnterMap == null? 0 : LastEnterMap.transform.position.z));
					playableCharacter.SetInitialPosition(playableCharacter.transform.position);
					spawnPos = playableCharacter.transform.position;
					if (IsTutorial)
					{
						playableCharacter.characterData = GetTutorialCharacter();
					}
					else
					{
						playableCharacter.characterData = dataManager.GetEquipedCharacter();
					}
					playableCharacterRigidbody.ResetRotation();
					playableCharacterRigidbody.ResetAngularVelocity();
					playableCharacterRigidbody.Velocity = new Vector3(0, 0, 5);
					playableCharacterRigidbody.position = playableCharacter.transform.position;
					Debug.LogFormat("*** Reset Position = {0}", playableCharacterRigidbody.position);
					playableCharacter.Revive();

					if (startWithFly && playableCharacter != null)
					{
						playableCharacter.StartFly(false, false);
					}
				}
			}
			else
			{
				for (var i = 0; i < PlayerCount; i++)
				{
		            SnowBoardPlayer spawnedPlayer = null;
		            //do we have a debug character?
		            if (DebugCharacter != null && !(dataManager is GameDataManager))
					{
						spawnedPlayer = Instantiate(DebugCharacter) as SnowBoardPlayer;
					}
					else
					{
						CharacterData spawnCharacter = null;
						if (IsTutorial)
						{
							if (GameDataManager.IsExist() && GameDataManager.Instance.characterArray != null &&
							    GameDataManager.Instance.characterArray[0] != null)
							{
								spawnCharacter = GameDataManager.Instance.characterArray[0];
							}
							else
							{
								// When the tutorial has no character array, spawnCharacter stays
								// null. The prefab load below is then skipped and the debug
								// character is kept.
								spawnedPlayer = Instantiate(DebugCharacter) as SnowBoardPlayer;
							}
						}
						else
						{
							spawnCharacter = dataManager.GetEquipedCharacter();
						}
						if (spawnCharacter != null)
						{
							spawnedPlayer = Instantiate(Resources.Load<GameObject>(spawnCharacter.prefabPath)).GetComponent<SnowBoardPlayer>();
						}
					}
					
					// Overrides whatever data the prefab carried, so the tutorial always gets its
					// boosted character.
					if (IsTutorial)
					{
						spawnedPlayer.characterData = GetTutorialCharacter();
					}
					else
					{
						spawnedPlayer.characterData = dataManager.GetEquipedCharacter();
					}
					// 将Board角色当前选择的进行切换
					ChangeSelectedBoard(spawnedPlayer);
					//  设置角色的位置
					spawnedPlayer.transform.position = new Vector3((LastEnterMap == null? StartingPosition.transform.position.x + i * DistanceBetweenCharacters : LastEnterMap.transform.position.x + i * DistanceBetweenCharacters),
						(LastEnterMap == null? StartingPosition.transform.position.y + 10 : LastEnterMap.transform.position.y + 10),
						StartingPosition.transform.position.z + (LastEnterMap == null? 0: LastEnterMap.transform.position.z));
					
					spawnedPlayer.SetInitialPosition(spawnedPlayer.transform.position);
					spawnPos = spawnedPlayer.transform.position;
					spawnedPlayer.GetComponent<RigidbodyInterface>().Velocity = new Vector3(0, 0, 5);
					//player characters' instructions are set in Awake, so we need to be here
					spawnedPlayer.StartChapter();
					spawnedPlayer.StartFly(true, false);
					
					// Carries state from the previous level into a new scene. Lives are set to
					// TotalLives, not to the stored remainLives.
					if (maintainedData != null)
					{
						spawnedPlayer.healthComponent.ResetWithMaintainedData(maintainedData);
						dataManager.InitIngameDataToNextLevel(maintainedData);
						spawnedPlayer.colorComponent.ComboValue = maintainedData.comboCount;
						InGameUICanvasComp.Instance.UpdateCoin(maintainedData.currentCoin);
						HasReviveByAds = maintainedData.hasReviveByAds;
						GameManager.Instance.SetLives(GameManager.Instance.TotalLives);
					}
				
					CurrentPlayableCharacters.Add(spawnedPlayer);
					// Recolours every character each time, so all characters end up sharing the
					// last colour set chosen.
					SetRandomColorToPlayer();
				}
			}
			MMEventManager.TriggerEvent(new MMGameEvent("PlayableCharactersInstantiated"));
		}

		private CharacterData GetTutorialCharacter()
		{
			if (GameDataManager.IsExist() && GameDataManager.Instance.characterArray != null && GameDataManager.Instance.characterArray[0] != null)
			{
				// Cloned so the boosted health and level don't change the shared first entry of
				// characterArray.
				var tutorialCharacterData = (CharacterData)GameDataManager.Instance.characterArray[0].Clone();
				tutorialCharacterData.health = 150;
				tutorialCharacterData.level = CharacterData.maxLevel;
				return tutorialCharacterData;
			}
			return dataManager.GetEquipedCharacter();
		}

		public void ShowMaintainedData()
		{
			if (maintainedData != null)
			{
				InGameUICanvasComp.Instance.UpdateCoin(maintainedData.currentCoin);
			}
			else
			{
				InGameUICanvasComp.Instance.UpdateCoin(0);
			}
		}

		private void SetRandomColorToPlayer()
		{
			RuntimeColorset runtimeColorset;
			if (IsTutorial)
			{
				// The tutorial always takes shuffled index 2 instead of a random set.
				runtimeColorset = ThemeManager.Instance.runtimeColorSets[ThemeManager.Instance.FindShuffledId(2)];
			}
			else
			{
				runtimeColorset = ThemeManager.Instance.RandomColor();
			}
			foreach (var spc in CurrentPlayableCharacters)
			{
				spc.GetComponent<ColorPlayerComp>().ChangeColor(runtimeColorset);
			}
		}

		/// <summary>
		/// Tutorial
		/// </summary>
		public void TutorialResetCharacter(Vector3 position)
		{
			if (CurrentPlayableCharacters.Count != 0)
			{
				for (var i = 0; i < CurrentPlayableCharacters.Count; i++)
				{
					var playableCharacter = CurrentPlayableCharacters[i];
					playableCharacter.transform.position = position;
					playableCharacter.SetInitialPosition(position);
					playableCharacter.GetComponent<RigidbodyInterface>().Velocity = new Vector3(0, 0, 5);
					playableCharacter.StartChapter();
					playableCharacter.feverComponent.StartRightOnFever(2f);
					
				}
			}

			CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);
			CameraBehavior.Instance.InitZoomPosition();
		}

		void ChangeSelectedBoard(SnowBoardPlayer spc)
		{
			// Destroy takes effect at the end of the frame, so the old boards stay under
			// BoardParentGO until then.
			foreach (Transform child in spc.BoardParentGO.transform)
			{
				Destroy(child.gameObject);
			}

			BoardData board = null;
			if (IsTutorial)
			{
				board = dataManager.GetEquipedBoard();
			}
			else
			{
				board = dataManager.GetEquipedBoard();
			}

			spc.boardData = board;
			GameObject selectedBoard =
				Instantiate(Resources.Load<GameObject>(board.prefabPath));
			selectedBoard.transform.SetParent(spc.BoardParentGO.transform);
			selectedBoard.transform.localRotation = Quaternion.identity;
			selectedBoard.transform.localPosition = Vector3.zero;
			
			var currentBoard = selectedBoard.GetComponent<Board>();
			currentBoard.SetRuntimeMaterials();
			var colorComp = spc.GetComponent<ColorPlayerComp>();
			colorComp.boardTailRenderer = currentBoard.BoardColorRenderer;
			colorComp.BoardRenderer = currentBoard.BoardRenderer;
		}

		/// <summary>
		/// Resets the current level, reinstantiating everything, replacing the old items that could have persisted and the player.
		/// </summary>
		public virtual void ResetLevel()
		{
			// Resettables on the last entered map are unspawned first. LevelStart, reached through
			// PrepareStart, respawns them once the character is in place.
			if (LastEnterMap != null)
			{
				_cashedList.Clear();
				LastEnterMap.GetComponentsInChildren(true, _cashedList);
				for (int i = 0; i < _cashedList.Count; i++)
				{
					_cashedList[i].OnUnspawn();
				}
			}

			//  恢复角色数据
			InstantiateCharacters();
			//  UIManager 显示相关逻辑
			PrepareStart();
			dataManager.Revive();
		}

		/// <summary>
		/// Unlike ResetLevel, this skips unspawning the map's resettables and starts the reused
		/// characters flying.
		/// </summary>
		public void ResetWithFly()
		{
			InstantiateCharacters(true);
			PrepareStart();
			dataManager.Revive();
		}

		/// <summary>
		/// enables and disables mobile controls based on what's been set in the inspector
		/// </summary>
		protected virtual void ManageControlScheme()
		{
			// Each scheme shows one control and hides the other. A missing GUIManager or path
			// returns early, leaving the remaining controls as they were.
			string controlButtonName = "";
			switch (ControlScheme)
			{
				case Controls.SingleButton:
					controlButtonName = "Canvas/Touch Controller/MainActionButton";
					if (GUIManager.Instance == null)
					{
						return;
					}

					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(true);
					controlButtonName = "Canvas/Touch Controller/MiveVex";
					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(false);
					break;

				case Controls.MiveVex:
					controlButtonName = "Canvas/Touch Controller/MiveVex";
					if (GUIManager.Instance == null)
					{
						return;
					}

					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(true);
					controlButtonName = "Canvas/Touch Controller/MainActionButton";
					if (GUIManager.Instance == null)
					{
						return;
					}

					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(false);
					break;

				case Controls.VirtualPad:
					controlButtonName = "Canvas/Touch Controller/MiveVex";
					if (GUIManager.Instance == null)
					{
						return;
					}

					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(false);
					controlButtonName = "Canvas/Touch Controller/MainActionButton";
					if (GUIManager.Instance.transform.Find(controlButtonName) == null)
					{
						return;
					}

					GUIManager.Instance.transform.Find(controlButtonName).gameObject.SetActive(false);
					break;
			}

		}

		/// <summary>
		/// Every frame, we update the distance traveled
		/// </summary>
		public virtual void Update()
		{
			// Refreshed every frame, so AllCharactersAreDead restores the points from the last
			// Update before the death was handled.
			_savedPoints = GameManager.Instance.Points;
			_started = DateTime.UtcNow;
			DistanceTraveled = DistanceTraveled + Speed * Time.fixedDeltaTime;
			// Speed can pass MaximumSpeed by one frame's step and then stops growing. Example:
			// 49.99 plus 1 × 0.02 ends at 50.01.
			if (Speed < MaximumSpeed)
				Speed = Speed + SpeedAcceleration * Time.deltaTime;
			RunningTime = RunningTime + Time.deltaTime;
		}

		/// <summary>
		/// Sets a new scrolling speed value for the level
		/// </summary>
		/// <param name="newSpeed">New speed.</param>
		public virtual void SetSpeed(float newSpeed)
		{
			Speed = newSpeed;
		}

		/// <summary>
		/// Adds the specified speed value to the current scrolling level value
		/// </summary>
		/// <param name="speedAdded">Speed added.</param>
		public virtual void AddSpeed(float speedAdded)
		{
			Speed = Speed + speedAdded;
		}

		/// <summary>
		/// Multiplies the speed of the level, then goes back to normal after a while
		/// </summary>
		/// <param name="factor">Factor.</param>
		/// <param name="duration">Duration.</param>
		public virtual void TemporarilyMultiplySpeed(float factor, float duration)
		{
			StartCoroutine(TemporarilyMultiplySpeedCoroutine(factor, duration));
		}

		/// <summary>
		/// A coroutine handling the multiplication of speed over a specified duration
		/// </summary>
		/// <returns>The multiply speed coroutine.</returns>
		/// <param name="factor">Factor.</param>
		/// <param name="duration">Duration.</param>
		protected virtual IEnumerator TemporarilyMultiplySpeedCoroutine(float factor, float duration)
		{
			// Each call restores the speed it saved, so acceleration during the window is
			// discarded. With overlapping calls at 10 and factor 2: first saves 10 and sets 20,
			// second saves 20 and sets 40. They end at 10, then at 20.
			float saveSpeed = Speed;
			Speed = Speed * factor;
			yield return new WaitForSeconds(duration);
			Speed = saveSpeed;
		}
		
		/// <summary>
		/// Checks if the specified bounds are intersecting with the current level bounds
		/// </summary>
		/// <returns><c>true</c>, if recycle condition was checked, <c>false</c> otherwise.</returns>
		/// <param name="objectBounds">Object bounds.</param>
		/// <param name="destroyDistance">Destroy distance.</param>
		public virtual bool CheckRecycleCondition(Bounds objectBounds, float destroyDistance)
		{
			// Bounds is a struct, so working on this copy leaves RecycleBounds unchanged. Example:
			// extents (10,5,20) with destroyDistance 2 become (12,7,22). True means the object
			// lies fully outside that grown box.
			_tmpRecycleBounds = RecycleBounds;
			_tmpRecycleBounds.extents += Vector3.one * destroyDistance;
			return !objectBounds.Intersects(_tmpRecycleBounds);
		}

		/// <summary>
		/// Checks if the specified bounds are below the last spawned map
		/// </summary>
		/// <returns><c>true</c>, if death condition was checked, <c>false</c> otherwise.</returns>
		/// <param name="characterBounds">Character bounds.</param>
		public virtual bool CheckDeathCondition(Bounds characterBounds)
		{
			if (IsTutorial)
			{
				// The tutorial uses a fixed height instead of following spawned maps.
				return characterBounds.center.y < -4;
			}
			// Outside the tutorial, a fall counts as death 4 units below the last spawned map.
			// With no spawner or map yet, a character never dies by falling.
			if (LastSpawner != null && lastSpawnedMap != null)
			{
				if (characterBounds.center.y < lastSpawnedMap.position.y - 4f)
				{
					return true;
				}
				return false;
			}
			
			
			return false;
		}
		
		/// <summary>
		/// 进入下一关
		/// </summary>
		public virtual void GotoNextLevel()
		{
			EventLogManager.SendEventLog($"ch_complete_{dataManager.userData.GetSelectedChapter().chapterName}");
			string[] sceneNameSorted = Chapter.sceneNameSorted;
			int sceneIndex = 0;
			for (; sceneIndex < sceneNameSorted.Length; sceneIndex++)
			{
				if (SceneManager.GetActiveScene().name.Equals(sceneNameSorted[sceneIndex]))
				{
					break;
				}
			}
			// Wraps to the first scene after the last one. Example: five sorted scenes with the
			// active one at index 4 gives (4 + 1) % 5 = 0.
			int nextSceneIndex = (sceneIndex + 1) % sceneNameSorted.Length;
			// Runs before the chapter ID is advanced below, so the record is written against the
			// chapter just completed rather than the next one.
			SaveMaintainedData();
			if (GameDataManager.IsExist() && GameDataManager.Instance.chapterData != null && GameDataManager.Instance.userData != null)
			{
				Chapter currentChapter = GameDataManager.Instance.chapterData.GetChapterByID(GameDataManager.Instance.userData.selectChapterID);
				GameDataManager.Instance.userData.selectChapterID = currentChapter.GetNextChapterID();
			}
			StartCoroutine(GotoNextLevelCo(sceneNameSorted[nextSceneIndex]));
			dataManager.GetDistance();
			// The carried distance is recorded above and then zeroed, so the next level counts
			// from 0.
			if (maintainedData != null)
			{
				maintainedData.distance = 0;
			}
			
			Debug.Log("Level加载关卡：" + sceneNameSorted[nextSceneIndex]);
		}

		/// <summary>
		/// Waits for a short period of time and then loads the specified level
		/// </summary>
		/// <returns>The level co.</returns>
		/// <param name="levelName">Level name.</param>
		protected virtual IEnumerator GotoNextLevelCo(string levelName)
		{
			// we turn the fader on
			GUIManager.Instance.FaderOn(true, OutroFadeDuration);

			// WaitForSeconds uses scaled time and would never finish at a time scale of 0, so the
			// wait is skipped while paused.
			if (Time.timeScale > 0.0f)
				yield return new WaitForSeconds(OutroFadeDuration);
			
			dataManager.isFirstDie = false;
			foreach (var playableCharacter in CurrentPlayableCharacters)
			{
				playableCharacter.GetComponent<ColorPlayerComp>().ComboValue = 0;
			}
			
			LoadingSceneManager.LoadScene(levelName, null, dataManager.userData.GetSelectedChapter());
		}
		
		/// <summary>
		/// Loads the target level
		/// </summary>
		/// <param name="levelName">Level name.</param>
		public virtual void GotoLevel(string levelName, Action callback = null)
		{
			dataManager.ResetIngameData();
			StartCoroutine(GotoLevelCo(levelName, callback));
		}

		public virtual void RestartGame(Action callback = null)
		{
			dataManager.ResetIngameData();
			StartCoroutine(GotoLevelCo(dataManager.userData.GetSelectedChapter().MySceneName, callback));
		}

		/// <summary>
		/// Waits for a short period of time and then loads the specified level
		/// </summary>
		/// <returns>The level co.</returns>
		/// <param name="levelName">Level name.</param>
		protected virtual IEnumerator GotoLevelCo(string levelName, Action callback = null)
		{
			// we turn the fader on
			GUIManager.Instance.FaderOn(true, OutroFadeDuration);

			// Same rule as the fade wait above. UnPause comes after it, so the pause does not
			// carry into the loaded scene.
			if (Time.timeScale > 0.0f)
				yield return new WaitForSeconds(OutroFadeDuration);
			// 使用这种方法后，游戏暂停将被取消
			GameManager.Instance.UnPause();
			
			// A null or empty name falls back to the start screen.
			if (string.IsNullOrEmpty(levelName))
			{
				LoadingSceneManager.LoadScene("StartScreen");
			}
			else
			{
				// The main scene is loaded without chapter data and plays the main music before
				// the caller's callback runs.
				if (levelName.Equals("main_runtime"))
				{
					LoadingSceneManager.LoadScene(levelName, () =>
					{
						if (SoundManager.IsExist())
						{
							SoundManager.Instance.PlayMainBackground();
						}

						if (callback != null)
						{
							callback();
						}
					});
				}
				else
				{
					Debug.Log(" 等待一小段时间，然后加载指定的级别");
					LoadingSceneManager.LoadScene(levelName, callback, dataManager.userData.GetSelectedChapter());
				}
			}
			
		}

		/// <summary>
		/// 游戏失败后，重新加载当前关卡
		/// </summary>
		public virtual void GameOverAction()
		{
			// 使用这种方法后，游戏暂停将被取消
			GameManager.Instance.UnPause();
			GotoLevel(SceneManager.GetActiveScene().name);
		}

		public virtual void ReviveByJewel()
		{
			ResetWithFly();
		}

		public void ReviveByAds()
		{
			HasReviveByAds = true;
			ResetWithFly();
		}

		/// <summary>
		/// Kills the character thanks to its health component
		/// </summary>
		/// <param name="player">the charcter to kill.</param>
		public virtual void KillCharacter(PlayableCharacter player, bool isOutOfBound = true)
		{
			Debug.Log("玩家死亡：  " + player + "   " + isOutOfBound);
			StartCoroutine(KillCharacterCo(player, isOutOfBound));
		}
		
		protected virtual IEnumerator KillCharacterCo(PlayableCharacter player, bool isOutOfBound)
		{
			// Out-of-bound deaths are handled at once. Other deaths wait 3.1 seconds before lives
			// are counted.
			if (isOutOfBound)
			{
				 player.OutOfBoundDie();	
			}
			else
			{
				player.Die();
				yield return new WaitForSeconds(3.1f);
			}
			AllCharactersAreDead();
		}

		public void GameFinish()
		{
			// isFinish makes GameFinishCo run once per run. CoStartWithCameraWork and PrepareStart
			// clear it again.
			if (!isFinish)
			{
				Debug.LogError($"<color=#00FF99>{"选手到达终点线"}</color>");
				if (dataManager.isFirstDie)
				{
					clsUserAchievement.OneLife(1);
				}

				isFinish = true;
				StartCoroutine(GameFinishCo());
			}
		}

		protected virtual IEnumerator GameFinishCo()
		{
			// Chapter data is saved before the 5.1-second wait, so it is stored even if the scene
			// changes during the wait.
			DataManager.Instance.SaveChapterData();
			DataManager.Instance.SaveChapterLevel();
			yield return new WaitForSeconds(5.1f);

			GameDataManager.Instance.Score = 0;
			clsUserAchievement.NumberOfCustomsClearance(GameDataManager.Instance.GetCurrLevel());
			//使用这种方法后，游戏暂停将被取消
			GameManager.Instance.UnPause();

			// 闯关次数加1					
			clsUserAchievement.CompleteInnings(1);
			clsUserAchievement.MaximumRange(dataManager.GetDistance() + (maintainedData == null? 0 : maintainedData.distance));

			MissionQuestPlayerPrefs missionData = MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel(),false);
			missionData.HowManyMeters = 1500;
			missionData.Turnover = missionData.Nowturnover;
			missionData.save();
			// The level's stars are the tasks of its table row met so far; the best count is kept.
			ChapterLevel chapterLevel = GameDataManager.Instance.GetCurrChapterLevel();
			chapterLevel.stars = Mathf.Max(chapterLevel.stars, missionData.GetSatr().Count);
			clsUserAchievement.LevelStar(chapterLevel.LevleID, chapterLevel.stars);
			DataManager.Instance.SaveChapterLevel();
			
			GUIManager.Instance.InGameUIScreen.SetActive(false);
			GUIManager.Instance.UIWinCanvas.SetActive(true);
			GUIManager.Instance.currentState = GUIManager.GameGUIState.GAMEOVER;
			CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;
			
			if (CurrentPlayableCharacters.Count > 0)
			    CurrentPlayableCharacters[0].OutOfBoundDie();
			
			MMEventManager.TriggerEvent(new MMGameEvent("GameOver"));
			GUIManager.Instance.UIWinCanvas.GetComponent<UIWinCanvas>().
			Win(GameDataManager.Instance.GetCurrLevel(), GameDataManager.Instance.ingameTotalCoin);

			var userData = GameDataManager.Instance.userData;
			// Unlocks the level after the selected one. Example: selectedLevelIndex 3 raises
			// optionalMaxLevel to 4 and unlocks chapterLevels[4]; after the last level there is
			// none to unlock.
			if (userData.optionalMaxLevel < userData.selectedLevelIndex + 1)
			{
				userData.optionalMaxLevel = userData.selectedLevelIndex + 1;
			}
			if (userData.optionalMaxLevel < GameDataManager.Instance.chapterLevels.Count)
				GameDataManager.Instance.chapterLevels[userData.optionalMaxLevel].isUnLuck = true;
			GameDataManager.Instance.GetCurrChapterLevel().isPass = true;
			DataManager.Instance.SaveUserData();
			
			Debug.Log($"当前关卡：{userData.selectedLevelIndex}，" +
					  $"当前解锁的最关卡：{userData.optionalMaxLevel}");
			// The tutorial scene does not unlock a further level.
			if (SceneManager.GetActiveScene().name != "Tutorial-Arctic") {
				GameDataManager.Instance.SetCurrLevelVUnlock(GameDataManager.Instance.GetCurrLevel() + 1);
			}
		}
		
		/// <summary>
		/// Checks the current state of all characters. If they're all dead, fades to black.
		/// </summary>
		protected virtual void AllCharactersAreDead()
		{	
			// Saved before branching, so tutorial deaths are saved too; the scene-test data manager
			// keeps no chapter data.
			if (GameDataManager.IsExist())
			{
				DataManager.Instance.SaveChapterData();
				DataManager.Instance.SaveChapterLevel();
			}
			
			//检查所有运动员是否都已死亡，如果所有运动员都已死亡，则淡出到黑色
			if (IsTutorial)
			{
				// The tutorial costs no lives. It resets every ResetableGameObject in the scene
				// and needs at least one character in the list; the other modes' scenes borrow its
				// fall line but have no tutorial to respawn in, so their scene starts over.
				if (TutorialManager.IsExist())
					TutorialManager.Instance.OnPlayerCharacterDead(CurrentPlayableCharacters[0].transform.position);
				else
					SceneManager.LoadScene(SceneManager.GetActiveScene().name);
				
				foreach (var item in FindObjectsOfType<ResetableGameObject>())
				{
					item.OnRespawn();
				}

				return;
			}
			
			GameManager.Instance.SetStatus(GameManager.GameStatus.LifeLost);
			MMEventManager.TriggerEvent(new MMGameEvent("LifeLost"));
			_started = DateTime.UtcNow;
			GameManager.Instance.SetPoints(_savedPoints);
			GameManager.Instance.LoseLives(1);
			// Game over once lives reach zero or less. Otherwise a revive screen or the game-over
			// flow follows.
			if (GameManager.Instance.CurrentLives <= 0)
			{
				SetGameOver();
			}
			else
			{
				Debug.Log("SetLifeLostScreen（设置寿命损失屏幕）   " + GameManager.Instance.CurrentLives + " isFirstDie（第一次死亡）   " + dataManager.isFirstDie);
				// The first death always offers the life-lost screen. Later deaths offer it only
				// when totalJewel covers the current revive price.
				if (dataManager.isFirstDie)
				{
					// 第一次死亡普通复活按钮
					GUIManager.Instance.SetLifeLostScreen();
				}
				else
				{
					int currentReviveJewel = GlobalProperties.currentReviveJewel;
					if (dataManager.totalJewel >= currentReviveJewel)
					{
						GUIManager.Instance.SetLifeLostScreen();
					}
					else
					{
						SetGameOver();
						Debug.Log("GotoGameOverScreen（转到游戏界面）  ");
					}
				}
			}
		}

		public void GotoGameOverScreen()
		{
			// The package offer is shown only after an ad revive has been used in this run.
			if (HasReviveByAds)
			{
				MiveVex.AdManager.Instance.ShowPackageOfferByAdCount("revive");
			}
			
			GUIManager.Instance.SetGameOverScreen();
		}
		
		public void SetGameOver()
		{
			
			Debug.Log("设置游戏死亡相关逻辑");
			int distance = dataManager.GetDistance() + (maintainedData == null? 0 : maintainedData.distance);
			Debug.Log("当前距离为：" + distance);
			// The run ends here: its coins and mission coins go to the wallet; the game-over panel
			// adds the multipliers' share and Double the same again.
			if (GameDataManager.IsExist())
			{
				GameDataManager.Instance.AddIngameCollectedCurrencies(dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward, 0, "game_over", null);
			}
			// Reset so the artifact sequence starts from the first piece.
			currentCollectedArtifactIndex = 0;
			// Rewards come in order: obtained boards, then collected artifacts, then the game-over
			// screen. The status becomes GameOver at once, while these screens are still open.
			if (obtainedBoards.Count > 0)
			{
				GUIManager.Instance.SetGalleryScreen();
				GUIManager.Instance.TouchController.SetActive(false);
				GUIManager.Instance.RewardScreen.Open(obtainedBoards[0], AfterBoardRewardOpenCallback);
			}
			else if (dataManager.ingameTotalArtifactCount > 0)
			{
				GUIManager.Instance.SetGalleryScreen();

				InGameGalleryUI.Instance.Open(
					dataManager.collectedImagePieces[0].imageParent,
					dataManager.collectedImagePieces[0].selectedPiece, AfterGalleryOpenCallback);
			}
			else
			{
				GotoGameOverScreen();
			}

			GameManager.Instance.SetStatus(GameManager.GameStatus.GameOver);
			MMEventManager.TriggerEvent(new MMGameEvent("GameOver"));
		}

		/// <summary>
		/// Equips and removes the head of the queue, then reopens itself until no boards are left.
		/// After that it passes on to the artifacts.
		/// </summary>
		private void AfterBoardRewardOpenCallback()
		{
			if (obtainedBoards.Count > 0)
			{
				if (GameDataManager.IsExist())
				{
					GameDataManager.Instance.EquipBoard(obtainedBoards[0].index);
				}
				obtainedBoards.RemoveAt(0);
			}

			if (obtainedBoards.Count > 0)
			{
				GUIManager.Instance.RewardScreen.Open(obtainedBoards[0], AfterBoardRewardOpenCallback);
			}
			else
			{
				GUIManager.Instance.TouchController.SetActive(true);
				if (dataManager.ingameTotalArtifactCount > 0)
				{
					GUIManager.Instance.SetGalleryScreen();

					InGameGalleryUI.Instance.Open(
						dataManager.collectedImagePieces[0].imageParent,
						dataManager.collectedImagePieces[0].selectedPiece, AfterGalleryOpenCallback);
				}
				else
				{
					GotoGameOverScreen();
				}
			}
		}

		private void AfterGalleryOpenCallback()
		{
			// Steps through collectedImagePieces from 0 to ingameTotalArtifactCount - 1. The list
			// must hold at least that many entries.
			currentCollectedArtifactIndex++;
			if (currentCollectedArtifactIndex < dataManager.ingameTotalArtifactCount)
			{
				InGameGalleryUI.Instance.Open(
					dataManager.collectedImagePieces[currentCollectedArtifactIndex].imageParent, 
					dataManager.collectedImagePieces[currentCollectedArtifactIndex].selectedPiece, AfterGalleryOpenCallback);
			}
			else
			{
				GotoGameOverScreen();
			}
		}


		/// <summary>
		/// OnEnable, we start listening to events.
		/// </summary>
		protected virtual void OnEnable()
		{
			
		}

		/// <summary>
		/// OnDisable, we stop listening to events.
		/// </summary>
		protected virtual void OnDisable()
		{
			
		}


	}
}
