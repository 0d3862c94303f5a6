/*
 * Keeps the player's three mission slots and advances them from game achievement events. On load
 * it reads the chapter's local achievement list, unless missions come from the server, and
 * restores each slot from the data manager. It then fills empty slots with random missions: all
 * three for mission or total pack owners, otherwise only the first. Each matching event adds to or
 * sets a slot's progress; on reaching the target while still locked, the mission pays its reward
 * and unlocks, and a locked mission raises a display event. After a run, cleared missions are
 * removed, the remaining ones are shifted forward and empty slots are refilled.
 */
using MiveVex.Event;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace MiveVex.Achievement
{
	public class AchievementManager : Singleton<AchievementManager>, EventListener<AchievementEvent>
	{
		/// <summary>
		/// Resources paths indexed by selectChapterID; chapter 6 and above use the last list.
		/// </summary>
		private string[] CHAPTER_ACHIEVEMENT = new string[]
		{
			"Achievements/SnowRunAchievementList1",
			"Achievements/SnowRunAchievementList2",
			"Achievements/SnowRunAchievementList3",
			"Achievements/SnowRunAchievementList4",
			"Achievements/SnowRunAchievementList5",
			"Achievements/SnowRunAchievementList6"
		};

		/// <summary>
		/// Holds the Copy() of each loaded entry, keyed by AchievementID, and is replaced on every
		/// local load. A duplicate ID within one list makes Add throw.
		/// </summary>
		private Dictionary<string, SnowRunAchievement> _achievements;

		/// <summary>
		/// Scratch copy used by SelectRandomAchievement to leave out missions already placed in a
		/// slot.
		/// </summary>
		private Dictionary<string, SnowRunAchievement> _temp;

		/// <summary>
		/// Source of user data and saved slot missions. It is the game data manager when one
		/// exists, otherwise the scene test manager.
		/// </summary>
		protected DataManagerBase dataManager;

		/// <summary>
		/// When true, random missions are requested from the server and local lists are never
		/// loaded.
		/// </summary>
		protected bool isOnServer;

        protected override void Awake()
        {
            DontDestroyOnLoad(this);
            base.Awake();

            // Created before any load call, so every slot starts null, which means empty.
            selectedAchievement = new SnowRunAchievement[3];
            if (GameDataManager.IsExist())
            {
                dataManager = GameDataManager.Instance;
                // Missions come from the server only on the GameSparks version; otherwise from the
                // chapter's local list.
                isOnServer = GameDataManager.Instance.Version == GameVersion.GameSparks;
            }
            else
            {
                dataManager = SceneTestGameDataManager.Instance;
            }
        }

        /// <summary>
        /// The three mission slots; a null entry is an empty slot. The array itself can only be
        /// replaced here, but its entries are assigned throughout this class.
        /// </summary>
        public SnowRunAchievement[] selectedAchievement
        {
            get;
            private set;
        }

        public Dictionary<string, SnowRunAchievement> Achievements
		{
			get
			{
				return this._achievements;
			}
		}

		/// <summary>
		/// The dictionary is recreated before the asset is loaded. A missing asset therefore leaves
		/// it empty instead of holding the previous chapter's missions.
		/// </summary>
		private void LoadAchievementList(string Path)
		{
			this._achievements = new Dictionary<string, SnowRunAchievement>();
			AchievementListSO AchievementList = Resources.Load<AchievementListSO>(Path);
			if (AchievementList == null)
			{
				Debug.Log("Can not found 'Snow Run' achievement list ");
				return;
			}
			for (int i = 0; i < AchievementList.achievements.Count; i++)
			{
				SnowRunAchievement temp = AchievementList.achievements[i].Copy();
				this._achievements.Add(AchievementList.achievements[i].AchievementID, temp);
			}
		}

        public void LoadSelectedAchievementList(Action callBack = null)
        {
            // With no user data, chapter 0 is used, and further down no slot is refilled.
            int selectChapterID = dataManager.userData == null ? 0 : dataManager.userData.selectChapterID;
            if (!isOnServer)
            {
                // Chapter IDs past the last path clamp to it: ID 8 gives index min(8, 5) = 5, the
                // sixth list.
                this.LoadAchievementList(this.CHAPTER_ACHIEVEMENT[Mathf.Min(selectChapterID, CHAPTER_ACHIEVEMENT.Length - 1)]);
            }

            // Slots are restored from saved data, then refilled below wherever the saved mission
            // is null.
            selectedAchievement[0] = dataManager.GetSelectedMission(0);
            selectedAchievement[1] = dataManager.GetSelectedMission(1);
            selectedAchievement[2] = dataManager.GetSelectedMission(2);

            if (dataManager.userData != null)
			{
				// user have 'total pack' or 'mission pack'
				if (dataManager.userData.mission_pack || dataManager.userData.total_pack)
				{
					AddMissionToAllSlot(callBack);
				}
				else
				{
					if (selectedAchievement[0] == null)
					{
						AddRandomMissionToSelectedSlot(0, callBack);
					}
				}
			}

			if (callBack != null)
				callBack();
		}

		/// <summary>
		/// Does the same reload and restore as LoadSelectedAchievementList, but without refilling
		/// empty slots or a callback. It reads userData directly, so user data must exist.
		/// </summary>
		public void ResetSelectedAchievementByChapter()
		{
			if (!isOnServer)
			{
				this.LoadAchievementList(this.CHAPTER_ACHIEVEMENT[Mathf.Min(dataManager.userData.selectChapterID, CHAPTER_ACHIEVEMENT.Length - 1)]);
			}
			selectedAchievement[0] = dataManager.GetSelectedMission(0);
            selectedAchievement[1] = dataManager.GetSelectedMission(1);
            selectedAchievement[2] = dataManager.GetSelectedMission(2);
        }

        /// <summary>
        /// Fills each null slot in order. On the local path each pick excludes the slots filled
        /// earlier in the loop, so the missions differ when the list is large enough.
        /// </summary>
        public void AddMissionToAllSlot(Action callBack = null)
		{
			for (int i = 0; i < selectedAchievement.Length; i++)
			{
				if (selectedAchievement[i] == null)
				{
					AddRandomMissionToSelectedSlot(i, callBack);
				}
			}
		}

        public void ClearCompletedAchievements()
        {
			// In infinity-mode chapters the slots stay untouched.
			if (dataManager.userData.GetSelectedChapter().isInfinityMode)
			{
				return;
			}

			// Cleared missions empty their slot. Unfinished Value-type missions restart from zero,
			// and other types keep their progress.
			for (int i = 0; i < selectedAchievement.Length; i++)
			{
				if (selectedAchievement[i] != null)
				{
					if (selectedAchievement[i].IsClear())
					{
						selectedAchievement[i] = null;
					}
					else
					{
						if (selectedAchievement[i].AchievementIncreaseType == AchievementIncreaseType.Value)
						{
							selectedAchievement[i].ProgressCurrent = 0;
						}
					}
				}
			}

            // Remaining missions move to the front in their order, so slots [A, null, C] become
            // [A, C, null].
            List<SnowRunAchievement> list = new List<SnowRunAchievement>();
            if (selectedAchievement[0] != null)
            {
                list.Add(selectedAchievement[0]);
            }

            if (selectedAchievement[1] != null)
            {
                list.Add(selectedAchievement[1]);
            }

            if (selectedAchievement[2] != null)
            {
                list.Add(selectedAchievement[2]);
            }

            for (int i = 0; i < selectedAchievement.Length; i++)
            {
                selectedAchievement[i] = null;
                if (i < list.Count)
                {
                    selectedAchievement[i] = list[i];
                }
            }

            // Pack owners get every empty slot refilled; other players only get the first slot
            // refilled.
            if (dataManager.userData.mission_pack || dataManager.userData.total_pack)
            {
                AddMissionToAllSlot();
                return;
            }

            if (selectedAchievement[0] == null)
            {
                AddRandomMissionToSelectedSlot(0);
            }
        }

        /// <summary>
        /// A server request returns immediately, and the slot only changes when the response
        /// arrives. The local path sets the slot, saves it and invokes the callback at once.
        /// </summary>
        public void AddRandomMissionToSelectedSlot(int index, Action callback = null)
        {
            if (isOnServer)
            {
                SelectAchievementOnServer(index, callback);
                return;
            }

            // The pick is saved through the data manager under the same slot index so it persists.
            selectedAchievement[index] = SelectRandomAchievement();
            dataManager.SetSelectedMission(index, selectedAchievement[index]);
            if (callback != null)
                callback();
        }

        public void SelectAchievementOnServer(int slotIndex, Action callback)
        {
            // Requests are only sent for the GameSparks version. For any other version, nothing
            // happens and the callback is never called.
            if (GameDataManager.Instance.Version == GameVersion.GameSparks)
            {
                GameSparks.Api.Requests.LogEventRequest logEventRequest = new GameSparks.Api.Requests.LogEventRequest();
                logEventRequest.SetEventKey("selectRandomAchievement");
                logEventRequest.SetEventAttribute("selectedChapter", dataManager.userData.selectChapterID);
                logEventRequest.SetEventAttribute("slotIndex", slotIndex);
                logEventRequest.SetEventAttribute("country", LanguageManager.GetCountryCode());
                // Runs when the response arrives. On error it only logs, so the slot and the
                // callback are both left alone.
                logEventRequest.Send((response) =>
                {
                    Debug.Log("SelectAchievementOnServer ===" + response.JSONString);
                    if (!response.HasErrors)
                    {
                        GameDataManager.Instance.HandleLog("Complete selectRandomAchievement : " + response.ScriptData.GetGSData("achievement").ToString());
                        selectedAchievement[slotIndex] = JsonUtility.FromJson<SnowRunAchievement>(response.ScriptData.GetGSData("achievement").JSON);
                        // The cache key combines the 1-based slot and the chapter: slot 0 in
                        // chapter 2 gives selectedMission1_2.
                        string key = "selectedMission" + (slotIndex + 1) + "_" + GameDataManager.Instance.userData.selectChapterID;
                        // Removing before adding keeps the key's entry the latest response,
                        // because Add throws on an existing key.
                        if (GameDataManager.Instance.userData.achievements.BaseData.ContainsKey(key))
                        {
                            GameDataManager.Instance.userData.achievements.BaseData.Remove(key);
                            GameDataManager.Instance.userData.achievements.BaseData.Add(key, response.ScriptData.GetGSData("achievement"));
                        }
                        else
                        {
                            GameDataManager.Instance.userData.achievements.BaseData.Add(key, response.ScriptData.GetGSData("achievement"));
                        }


                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        GameDataManager.Instance.HandleLog(response.Errors.JSON);
                    }
                });
            }
        }

        /// <summary>
        /// Picks uniformly among the loaded missions that are not in a slot. Range with int
        /// arguments excludes the maximum, so the index spans 0 to Count - 1. If every loaded
        /// mission is already in a slot, Count is 0 and ElementAt throws.
        /// </summary>
        public SnowRunAchievement SelectRandomAchievement()
		{
			this._temp = new Dictionary<string, SnowRunAchievement>(this._achievements);
			if (this.selectedAchievement[0] != null)
			{
				this._temp.Remove(this.selectedAchievement[0].AchievementID);
			}
			if (this.selectedAchievement[1] != null)
			{
				this._temp.Remove(this.selectedAchievement[1].AchievementID);
			}
			if (this.selectedAchievement[2] != null)
			{
				this._temp.Remove(this.selectedAchievement[2].AchievementID);
			}
			int randomIndex = UnityEngine.Random.Range(0, this._temp.Count);
			return this._temp.ElementAt(randomIndex).Value;
		}

		/// <summary>
		/// Returns the loaded mission with that ID, or null when nothing matches or nothing is
		/// loaded.
		/// </summary>
		private SnowRunAchievement AchievementManagerContains(string searchedID)
		{
			if (this._achievements.Count == 0)
			{
				return null;
			}
			SnowRunAchievement achievement;
			this._achievements.TryGetValue(searchedID, out achievement);
			return achievement;
		}

		private void OnEnable()
		{
			EventRegister.EventStartListening<AchievementEvent>(this);
		}

		private void OnDisable()
		{
			EventRegister.EventStopListening<AchievementEvent>(this);
		}

		public void OnEvent(AchievementEvent gameEvent)
		{
			// Progress never counts during tutorial runs.
			if (LevelManager.Instance.IsTutorial)
			{
				return;
			}

			// Each slot whose mission has the event's type is updated, so two slots with the same
			// type both advance.
			for (int i = 0; i < selectedAchievement.Length; i++)
			{
				if (this.selectedAchievement[i] != null && this.selectedAchievement[i].eventType == gameEvent.eventType)
				{
					// Progression missions add up the amounts; other types take the amount as
					// their new progress.
					if (this.selectedAchievement[i].AchievementType == AchievementType.Progression)
					{
						this.selectedAchievement[i].AddProgress(gameEvent.achievementAmount);
					}
					else
					{
						this.selectedAchievement[i].SetProgress(gameEvent.achievementAmount);
					}
					// Reaching the target unlocks the mission once (its notice, the complete UI and sound) and pays its reward.
					if (this.selectedAchievement[i].IsClear() && !this.selectedAchievement[i].UnlockedStatus)
					{
						GameDataManager.Instance.ObtainMissionReward(this.selectedAchievement[i]);
						this.selectedAchievement[i].UnlockAchievement();
					}
					// A notice is raised only while progress has not passed the target and the
					// mission is not marked unlocked.
					if (this.selectedAchievement[i].ProgressCurrent <= this.selectedAchievement[i].ProgressTarget && !this.selectedAchievement[i].UnlockedStatus)
					{
						EventManager.TriggerEvent(new AchievementDisplayEvent(this.selectedAchievement[i]));
					}
				}
			}
		}

		public void OnClickLeaderBoard(int chapterIndex)
		{
		}

		public void OnClickOpenAchievement()
		{
		}

		private void ShowAchievementUI()
		{
		}

		/// <summary>
		/// Maps chapter indexes 0 to 6 to leaderboard IDs; any other index does nothing.
		/// </summary>
		private void ShowLeaderboard(int chapterIndex)
		{
			switch (chapterIndex)
			{
				case 0:
					this.ShowLeaderboard("SALZBURG");
					break;
				case 1:
					this.ShowLeaderboard("SICHUAN");
					break;
				case 2:
					this.ShowLeaderboard("KYOTO");
					break;
				case 3:
					this.ShowLeaderboard("CAIRO");
					break;
				case 4:
					this.ShowLeaderboard("VENICE");
					break;
				case 5:
					this.ShowLeaderboard("SANTORINI");
					break;
				case 6:
					this.ShowLeaderboard("SEOUL");
					break;
			}
		}

		private void ShowLeaderboard(string GLOBAL_LEADERBOARD_ID)
		{
		}
	}
}
