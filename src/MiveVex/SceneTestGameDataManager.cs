/*
 * Keeps the player's saved wallet (jewels, coins, keys) and the tallies of the current run,
 * loading them from PlayerPrefs when the object wakes and writing them back through the Save
 * methods. Coin pickups raise the saved total and the run total in memory and refresh the in-game
 * UI; disk writes happen in explicit saves, purchases, rewards and end-of-run saving. User,
 * chapter, board and character data are JSON: saved copies are preferred, and bundled Resources
 * files are the fallback. Artifact pickups draw a random gallery piece from the selected chapter
 * and persist chapter progress. While a LevelManager is active, FixedUpdate periodically pushes
 * elapsed run time to RunForSeconds achievements.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using MiveVex.Achievement;
using MiveVex.Event;
using MiveVex.Manager;
using Achievement = MiveVex.Achievement;
using Event = MiveVex.Event;

namespace MiveVex
{
    /// <summary>
    /// Derives from Singleton so other code reaches it through Instance; Awake runs its own
    /// duplicate check before the base initialisation.
    /// </summary>
    public class SceneTestGameDataManager : Singleton<SceneTestGameDataManager>, DataManagerBase
    {
        /// <summary>
        /// Jewel price of the first revive in a run; Awake and ResetIngameData restore
        /// currentReviveJewel to this value.
        /// </summary>
        const int reviveJewel = 2;
        /// <summary>
        /// Revive multiplies the current cost by this factor, so successive revives in one run cost
        /// 2, 4, 8 and so on.
        /// </summary>
        const int reviveJewelMultiplierPerDie = 2;
        /// <summary>
        /// Cost of the next revive, exposed read-only through CurrentReviveJewel.
        /// </summary>
        int currentReviveJewel;

        const int _bronzeCoinPrice = 1;
        const int _silverCoinPrice = 5;
        /// <summary>
        /// ObtainGoldCoin scales this value by coinMultiplier, e.g. 10 × 1 = 10 coins per gold
        /// pickup.
        /// </summary>
        const int _goldCoinPrice = 10;

        const int _breakBlockScore = 100;
        const int _breakBlockInFeverScore = 200;


        // achievement played time
        private float _startTime;
        /// <summary>
        /// Starts at timeSinceLevelLoad and grows by fixedDeltaTime only while the level manager is
        /// active, so _runningTime - _startTime is the active play time in seconds.
        /// </summary>
        private float _runningTime;
        /// <summary>
        /// Running time at the last achievement push; FixedUpdate compares it with _runningTime
        /// against _updateAchievementInterval.
        /// </summary>
        private float _lastUpdateTime;

        private Achievement.AchievementGameEventType _runForSecondsAchievementID;

        // need save        
        public int totalJewel {get ; protected set;}
        /// <summary>
        /// Coin pickups raise this in memory, but it reaches PlayerPrefs only through
        /// SaveCoinToRepositiory.
        /// </summary>
        public int totalCoin { get; protected set; }
        /// <summary>
        /// Grows by one for each cleared selected achievement when SaveIngameData runs.
        /// </summary>
        public int totalKeys { get; protected set; }

        //in game data
        public int ingameTotalCoin { get; protected set; }
        /// <summary>
        /// Artifacts picked up this run; ObtainArtifact returns the value after its increment.
        /// </summary>
        public int ingameTotalArtifactCount { get; protected set; }
        /// <summary>
        /// Keys earned this run, counted in SaveIngameData alongside totalKeys.
        /// </summary>
        public int ingameTotalClearKey { get; protected set; }

        //complete mission reward
        public int missionCompleteCoinReward { get; protected set; }
        /// <summary>
        /// Both rewards are zeroed by ResetIngameData; the doubling methods add
        /// missionCompleteCoinReward on top of the run's coins.
        /// </summary>
        public int missionCompleteJewelReward { get; protected set; }

        /// <summary>
        /// Holds the latest value passed to UpdateScore; GetDistance returns the same number.
        /// </summary>
        public int ingameScore { get; protected set; }

        /// <summary>
        /// Read from USER_DATA in Awake and written back whole by SaveUserData; its selectChapterID
        /// picks the chapter used by artifact draws and high-distance keys.
        /// </summary>
        public UserData userData { get; protected set; }
        public ChapterData chapterData { get; protected set; }
        /// <summary>
        /// Indexed by userData.selectedBoardIndex in GetEquipedBoard.
        /// </summary>
        public BoardData[] boardArray { get; protected set; }
        /// <summary>
        /// Indexed by userData.selectedCharacterIndex in GetEquipedCharacter.
        /// </summary>
        public CharacterData[] characterArray { get; protected set; }

        /// <summary>
        /// Changes only through Revive and goes back to reviveJewel on Awake or ResetIngameData.
        /// </summary>
        public int CurrentReviveJewel
        {
            get
            {
                return this.currentReviveJewel;
            }
        }

        /// <summary>
        /// The parameter shares the field's name and shadows it, so the caller decides the amount
        /// deducted; no balance check happens here, e.g. 3 jewels minus 4 leaves -1.
        /// </summary>
        public void ReviveByJewel(int currentReviveJewel)
        {
            totalJewel -= currentReviveJewel;
            // Jewels are persisted at once, unlike coin pickups.
            SaveJewelToRepositiory();
        }

        //단일 게임 상태 관리 변수

        public int coinMultiplier { get; private set; }

        public int percentOf5minAdbox { get; private set; }
        public int percentOf30minAdbox { get; private set; }
        public int percentOf120minAdbox { get; private set; }
        public int percentOf360minAdbox { get; private set; }

        public AdBox _currentAdBox { get; protected set; }
        public AdBox CurrentAdBox { get; set; }  
        
        /// <summary>
        /// The getter always returns 50 and the setter discards any value, so
        /// AddMinigameCompleteCoin always grants 50 coins.
        /// </summary>
        public int minigameCoin
        {
            get
            {
                return 50;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// The item percentages are copied from the current theme's item asset once in Awake; a
        /// theme change afterwards does not update them.
        /// </summary>
        public float artifactPercent { get; protected set; }
        public float magnetPercent { get; protected set; }
        public float heartPercent { get; protected set; }
        public float flyPercent { get; protected set; }
        public float adBoxPercent { get; protected set; }

        /// <summary>
        /// When a GameDataManager already exists, only this component is destroyed, and returning
        /// before base.Awake skips the singleton setup for this copy.
        /// </summary>
        protected override void Awake()
        {
            if(GameDataManager.IsExist()) //인게임 매니저는 게임시작전에 생성되어 있어서는 안됨. 중복체크 추가
            {
                Destroy(this);
                return;
            }

            // Keeps the object across scene loads so run totals survive level changes.
            DontDestroyOnLoad(this);

            base.Awake();

            currentReviveJewel = reviveJewel;            
            coinMultiplier = 1;

            // Keys that were never written read as 0.
            totalJewel = PlayerPrefs.GetInt(TOTAL_JEWEL, 0);
            totalCoin = PlayerPrefs.GetInt(TOTAL_COIN, 0);
            totalKeys = PlayerPrefs.GetInt(TOTAL_KEYS, 0); ;

            ingameScore = 0;

            ingameTotalCoin = 0;
            ingameTotalArtifactCount = 0;
            ingameTotalClearKey = 0;

            // All three timers start at the same timestamp, so the first achievement push comes
            // once running time is more than five seconds past it.
            _startTime = Time.timeSinceLevelLoad;
            _runningTime = Time.timeSinceLevelLoad;                                                                                                     
                                                                                                                    
            _lastUpdateTime = Time.timeSinceLevelLoad;
            _runForSecondsAchievementID = Achievement.AchievementGameEventType.RunForSeconds;
            
            // Needs ThemeManager.Instance with a theme already set when this object wakes.
            artifactPercent = ThemeManager.Instance.theme.itemAsset.ArtifactPercent;
            magnetPercent = ThemeManager.Instance.theme.itemAsset.MagnetPercent;
            heartPercent = ThemeManager.Instance.theme.itemAsset.HeartPercent;
            flyPercent = ThemeManager.Instance.theme.itemAsset.FlyPercent;
            adBoxPercent = ThemeManager.Instance.theme.itemAsset.AdBoxPercent;

            // Falls back to a new UserData whenever deserialization yields null.
            userData = JsonFx.Json.JsonReader.Deserialize<UserData>(PlayerPrefs.GetString(USER_DATA, "")) ?? new UserData();
            // These loaders fill chapterData, boardArray and characterArray as side effects; the
            // returned values are discarded here.
            GetChapterData();
            GetBoardData();
            GetCharacterData();

            isFirstDie = true;
            // Holds each piece collected this run together with its parent image.
            collectedImagePieces = new List<GalleryPieceParentPare>();
        }

        float _updateAchievementInterval = 5; // 5초
        /// <summary>
        /// Advances the running clock only while a LevelManager exists and is active and enabled,
        /// so time with it disabled does not count. When more than _updateAchievementInterval
        /// seconds have passed since the last push, each selected RunForSeconds achievement
        /// triggers an event that sets progress to seconds since _startTime. For example, starting
        /// at 0 with 0.02 s ticks, the first push happens on the tick where _runningTime passes
        /// 5.0.
        /// </summary>
        public void FixedUpdate()
        {
            if (LevelManager.IsExist() && LevelManager.Instance.isActiveAndEnabled)
            {
                this._runningTime += Time.fixedDeltaTime;

                if(this._lastUpdateTime + this._updateAchievementInterval < this._runningTime)
                {
                    for (int i = 0; i < AchievementManager.Instance.selectedAchievement.Length; i++)
                    {
                        if (AchievementManager.Instance.selectedAchievement[i] != null &&
                            AchievementManager.Instance.selectedAchievement[i].eventType == Achievement.AchievementGameEventType.RunForSeconds)
                        {
                            //CAUTION : 직접 처리하지 말고 이벤트 핸들러 통해서 처리하기 - EventListener 사용
                            Event.EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.RunForSeconds, this._runningTime - _startTime, Achievement.AchievementTypes.SetProgress));
                        }
                    }
                    // Stamping after the loop makes the next push wait another full interval even
                    // when no achievement matched.
                    this._lastUpdateTime = this._runningTime;
                }
            }
        }


        //--- data manager 유지할 변수 ----------------
        public void ResetIngameData()
        {
            //reset game data
            currentReviveJewel = reviveJewel;
            // Restores the per-run counters, revive cost and timers; saved wallet totals and
            // loaded JSON data stay as they are, so coins already added to totalCoin remain.
            ingameScore = 0;
            ingameTotalCoin = 0;
            ingameTotalClearKey = 0;
            ingameTotalArtifactCount = 0;
            missionCompleteCoinReward = 0;
            missionCompleteJewelReward = 0;

            _startTime = Time.timeSinceLevelLoad;
            _runningTime = Time.timeSinceLevelLoad;

            _lastUpdateTime = Time.timeSinceLevelLoad;

            isFirstDie = true;

            // Clear keeps the same list instance, so anyone holding collectedImagePieces sees it
            // emptied.
            collectedImagePieces.Clear();
        }

        public void InitIngameDataToNextLevel(LevelManager.MaintainedData data)
        {
            // Only the coin count carries into the next level; score, artifacts and timers keep
            // their current values.
            ingameTotalCoin = data.currentCoin;
        }

        public void SetMultiplierByCombo(int combo)
        {
            // The combo value is ignored, so the multiplier is reset to 1 on every call.
            coinMultiplier = 1;
        }

        public void ObtainBronzeCoin()
        {
            // Adds coinMultiplier coins to both totals without a PlayerPrefs write; temp keeps the
            // old run total so the UI receives the old and new values.
            int cm = coinMultiplier;
            int temp = ingameTotalCoin;

            // update gesture event, do not save
            totalCoin += cm;
            ingameTotalCoin += cm;

            InGameUICanvasComp.Instance.UpdateCoin(temp, ingameTotalCoin, coinMultiplier);

            // achievement system
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetBronzeCoin, 1, Achievement.AchievementTypes.AddProgress));
            // One event counts the pickup itself, and this one adds the coin amount to
            // GetALotOfCoin progress.
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, cm, Achievement.AchievementTypes.AddProgress));
        }

        public void ObtainSilverCoin()
        {
            // Silver is worth 5 × coinMultiplier; at multiplier 1, a run total of 12 becomes 17.
            int cm = 5 * coinMultiplier;
            int temp = ingameTotalCoin;

            // update gesture event, do not save
            totalCoin += cm;
            ingameTotalCoin += cm;

            InGameUICanvasComp.Instance.UpdateCoin(temp, ingameTotalCoin, coinMultiplier);

            // achievement system
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetSilverCoin, 1, Achievement.AchievementTypes.AddProgress));
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, cm, Achievement.AchievementTypes.AddProgress));
        }

        public void ObtainGoldCoin()
        {
            // Same flow as the other pickups, worth 10 × coinMultiplier.
            int cm = _goldCoinPrice * coinMultiplier;
            int temp = ingameTotalCoin;

            // update gesture event, do not save
            totalCoin += cm;
            ingameTotalCoin += cm;

            InGameUICanvasComp.Instance.UpdateCoin(temp, ingameTotalCoin, coinMultiplier);

            // achievement system
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetGoldCoin, 1, Achievement.AchievementTypes.AddProgress));
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, cm, Achievement.AchievementTypes.AddProgress));
        }

        //동전 2배로 더블로.
        public void DoubleWithAd(System.Action successCallback, System.Action failCallback)
        {
            // Coins change only inside the ad result callback: Finished doubles, saves and calls
            // successCallback, while Skipped and Failed call failCallback and leave coins
            // untouched.
            AdManager.Instance.ShowRewardedAds("rewardedVideo",
                result => {
                    switch (result)
                    {
                        case ShowResult.Finished:
                            Debug.Log("The Double complete ad was successfully shown.");

                            //double coin
                            totalCoin += ingameTotalCoin + missionCompleteCoinReward;
                            ingameTotalCoin += ingameTotalCoin + missionCompleteCoinReward;

                            SaveCoinToRepositiory();

                            successCallback();
                            break;
                        case ShowResult.Skipped:
                            Debug.Log("The Double complete ad was skipped before reaching the end.");
                            failCallback();
                            break;
                        case ShowResult.Failed:
                            Debug.LogError("The Double complete ad failed to be shown.");
                            failCallback();
                            break;
                    }
                }, false
            );
        }

        public void DoubleWithNoAdd(System.Action successCallback)
        {
            // Grants totalCoin the same amount as the ad path's Finished case, without an ad, and
            // saves it before successCallback runs.
            totalCoin += ingameTotalCoin + missionCompleteCoinReward;
            int temp = ingameTotalCoin;
            int temp2 = missionCompleteCoinReward;
            ingameTotalCoin += ingameTotalCoin + missionCompleteCoinReward + missionCompleteCoinReward;

            SaveCoinToRepositiory();

            successCallback();
        }
         
        public int ObtainArtifact()
        {
            // The order matters: GetRandomImagePiece sets the piece's parentImage, the pair
            // captures it, and only then is it cleared before chapter data is saved. For the first
            // artifact of a run this returns 1.
            EventManager.TriggerEvent(new AchievementEvent(Achievement.AchievementGameEventType.GetArtifact, 1, Achievement.AchievementTypes.AddProgress));

            GalleryImagePiece img = GetRandomImagePiece();

            ingameTotalArtifactCount += 1;
            // The pair keeps the piece-to-image link for this run, because the piece's own
            // parentImage is cleared next.
            GalleryPieceParentPare pp = new GalleryPieceParentPare(img.parentImage, img);
            collectedImagePieces.Add(pp);
            img.parentImage = null;

            //parentImage는 역직렬화 하므로 얻고난 후에는 꼭 Null로 만들어야 함
            SaveChapterData();

            return ingameTotalArtifactCount;
        }
        public void ObtainAdBox(AdBox.AdBoxType type)
        {
        }

        public void UpdateScore(int score)
        {
            // Overwrites the score rather than adding to it.
            ingameScore = score;
        }

        public int GetDistance()
        {
            return ingameScore;
        }

        public void AddCoinByTest(int coin)
        {
            // Unlike pickups, this coin grant is persisted immediately.
            totalCoin += coin;
            SaveCoinToRepositiory();
        }

        public void SaveCoinToRepositiory()
        {
            // Sets the PlayerPrefs value only; no PlayerPrefs.Save call is made here.
            PlayerPrefs.SetInt(TOTAL_COIN, totalCoin);
        }

        public int SaveJewelToRepositiory()
        {
            PlayerPrefs.SetInt(TOTAL_JEWEL, totalJewel);
            // Returns the balance just stored, for callers that show it.
            return totalJewel;
        }

        public int SaveKeysToRepositiory()
        {
            PlayerPrefs.SetInt(TOTAL_KEYS, totalKeys);
            return totalKeys;
        }

        public void SaveIngameData()
        {
            // Stored achievement and star counts are the base, and this run's results are added to
            // them, so saving the same run twice counts its achievements twice.
            int totalCompleteAchievement = TotalCompleteAchievement();
            int totalCollectStars = TotalCollectStars();
            int _totalCoin = totalCoin;
            int _totalJewel = totalJewel;

            //achievement save            
            foreach (var achievement in AchievementManager.Instance.selectedAchievement)
            {
                if (achievement == null)
                {
                    continue;
                }

                if (achievement.IsClear())
                {
                    // Each cleared selected achievement adds one completed achievement, one saved
                    // key and one run key.
                    totalCompleteAchievement += 1;
                    totalKeys += 1;
                    ingameTotalClearKey += 1;
                }

                int starCount = 0;
                // Stars depend on progress reaching the target, not on IsClear; e.g. stored 3
                // stars plus two level-2 missions that hit their targets saves 7.
                if (achievement.ProgressCurrent >= achievement.ProgressTarget)
                {
                    starCount = achievement.MissionLevel;
                }
                else
                {
                    starCount = 0;
                }

                totalCollectStars += starCount;
            }

            PlayerPrefs.SetInt(TOTAL_COMPLETE_ACHIEVEMENT, totalCompleteAchievement);
            PlayerPrefs.SetInt(TOTAL_COLLECTED_STARS, totalCollectStars);

            // 스테이지 종료할때 획득한 코드로 적용하지 않음.
            // playerprefs에 디스크 쓰기를 스테이지 종료할때 한번만 한다. 스테이지 게더링시 동전획득할때마다 디스크에 쓰지 않음
            totalCoin = _totalCoin;
            totalJewel = _totalJewel;

            // Coins, jewels and keys are all written here together.
            SaveCoinToRepositiory();
            SaveJewelToRepositiory();
            SaveKeysToRepositiory();
        }

        public void AddMinigameCompleteCoin()
        {
            // Always adds 50 coins to both totals with no save and no achievement events;
            // coinMultiplier is passed to the UI but not applied.
            int temp = ingameTotalCoin;

            // update gesture event, do not save
            totalCoin += minigameCoin;
            ingameTotalCoin += minigameCoin;

            InGameUICanvasComp.Instance.UpdateCoin(temp, ingameTotalCoin, coinMultiplier);
        }

        public void ClearSelectedAchievements()
        {
        }

        public int TotalCompleteAchievement()
        {
            // Returns 0 when nothing has been saved yet.
            return PlayerPrefs.GetInt(TOTAL_COMPLETE_ACHIEVEMENT, 0);
        }

        public int TotalCollectStars()
        {
            return PlayerPrefs.GetInt(TOTAL_COLLECTED_STARS, 0);
        }

        public float GetMusicVolumn()
        {
            // Volume defaults to 1 when never set.
            return PlayerPrefs.GetFloat(MUSIC_VOLUMN, 1f);
        }

        public void SetMusicVolumn(float volumn)
        {
            // The value is stored as given, with no clamping.
            PlayerPrefs.SetFloat(MUSIC_VOLUMN, volumn);
        }

        public float GetSFXVolumn()
        {
            return PlayerPrefs.GetFloat(SFX_VOLUMN, 1f);
        }

        public void SetSFXVolumn(float volumn)
        {
            PlayerPrefs.SetFloat(SFX_VOLUMN, volumn);
        }

        public bool IsBuyMissionPackage()
        {
            return true;
        }

        public void BuyMissionPackage()
        {
            PlayerPrefs.SetInt(BUY_MISSION_PACKAGE, 1);
        }

        public Achievement.SnowRunAchievement GetSelectedMission(int index)
        {
            // Slots 0 to 2 map to three keys; any other index logs and returns null, and so does
            // an empty slot.
            string json = "";
            if (index == 0)
            {
                json = PlayerPrefs.GetString(SELECTED_MISSION_KEY1, "");
            }
            else if (index == 1)
            {
                json = PlayerPrefs.GetString(SELECTED_MISSION_KEY2, "");
            }
            else if (index == 2)
            {
                json = PlayerPrefs.GetString(SELECTED_MISSION_KEY3, "");
            }
            else
            {
                Debug.Log("Achievement out of index !!");
            }

            if (json.Equals(""))
            {
                return null;
            }

            // Read with JsonUtility, matching the format written by SetSelectedMission and
            // SaveAllSelectedMission.
            return JsonUtility.FromJson<Achievement.SnowRunAchievement>(json);
        }

        public void SetSelectedMission(int slotIndex, Achievement.SnowRunAchievement achievement)
        {
            // A null achievement clears the slot with an empty string, so GetSelectedMission then
            // returns null; out-of-range slots are ignored in both branches.
            if (achievement == null)
            {
                if (slotIndex == 0)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY1, "");
                }
                else if (slotIndex == 1)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY2, "");
                }
                else if (slotIndex == 2)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY3, "");
                }
                return;
            }

            if (slotIndex == 0)
            {
                PlayerPrefs.SetString(SELECTED_MISSION_KEY1, JsonUtility.ToJson(achievement));
            }
            else if (slotIndex == 1)
            {
                PlayerPrefs.SetString(SELECTED_MISSION_KEY2, JsonUtility.ToJson(achievement));
            }
            else if (slotIndex == 2)
            {
                PlayerPrefs.SetString(SELECTED_MISSION_KEY3, JsonUtility.ToJson(achievement));
            }
        }

        public void SaveAllSelectedMission()
        {
            // Indexes 0 to 2 are read directly, so selectedAchievement needs at least three
            // entries or an IndexOutOfRangeException is thrown.
            PlayerPrefs.SetString(SELECTED_MISSION_KEY1, JsonUtility.ToJson(AchievementManager.Instance.selectedAchievement[0]));
            PlayerPrefs.SetString(SELECTED_MISSION_KEY2, JsonUtility.ToJson(AchievementManager.Instance.selectedAchievement[1]));
            PlayerPrefs.SetString(SELECTED_MISSION_KEY3, JsonUtility.ToJson(AchievementManager.Instance.selectedAchievement[2]));
        }

        public int GetHighDistance(int chapterIndex)
        {
            // Per-chapter bests use keys like "highDistance_3"; SetHighDistance writes the selected
            // chapter's key as well as the one without a suffix.
            return PlayerPrefs.GetInt(HIGH_DISTANCE + "_" + chapterIndex, 0);
        }

        public int GetHighDistance()
        {
            // Overall best across chapters, written by every SetHighDistance call.
            return PlayerPrefs.GetInt(HIGH_DISTANCE, 0);
        }

        public void SetHighDistance(int distance)
        {
            // Writes without comparing against the stored best, so callers decide whether distance
            // is a record.
            PlayerPrefs.SetInt(HIGH_DISTANCE, distance);
            PlayerPrefs.SetInt(HIGH_DISTANCE + "_" + userData.selectChapterID, distance);
        }

        void OnEnable()
        {
            // Registers this object with FixedUpdateManager each time it is enabled.
            FixedUpdateManager.Instance.Add(this);
        }

        void OnDisable()
        {
            
        }

        /// <summary>
        /// PlayerPrefs key names; renaming one leaves values saved under the old name unread.
        /// </summary>
        const string TOTAL_JEWEL = "totalJewel";
        const string TOTAL_COIN = "totalCoin";
        const string TOTAL_KEYS = "totalKEYS";
        const string TOTAL_COMPLETE_ACHIEVEMENT = "totalCompleteAchievement";
        const string TOTAL_COLLECTED_STARS = "totalCollectStars";
        const string MUSIC_VOLUMN = "musicVolumn";
        const string SFX_VOLUMN = "sfxVolumn";
        const string BUY_MISSION_PACKAGE = "buyMissionPackage";
        const string SELECTED_MISSION_KEY1 = "selectedMission1";
        const string SELECTED_MISSION_KEY2 = "selectedMission2";
        const string SELECTED_MISSION_KEY3 = "selectedMission3";
        const string USER_DATA = "userData";
        const string CHAPTER_DATA = "chapterData";
        const string BOARD_DATA = "boardData";
        const string CHARACTER_DATA = "characterData";        
        const string HIGH_DISTANCE = "highDistance";

        public void SaveUserData()
        {
            // Serialized with JsonFx, the same library Awake uses to read it.
            PlayerPrefs.SetString(USER_DATA, JsonFx.Json.JsonWriter.Serialize(this.userData));
        }

        public void EquipBoard(int index)
        {
            // No range check here; GetEquipedBoard later indexes boardArray with this value.
            this.userData.selectedBoardIndex  = index;
            this.SaveUserData();
        }

        public BoardData[] GetBoardData()
        {
            // Prefers the saved JSON; a missing key or a null result falls back to the bundled
            // JSON/Board text asset, which is not written back until BuyBoard saves.
            string boardDataJson = PlayerPrefs.GetString(BOARD_DATA, "");
            if (boardDataJson.Equals(""))
            {
                var textB = Resources.Load("JSON/Board") as TextAsset;
                boardArray = JsonFx.Json.JsonReader.Deserialize<BoardData[]>(textB.ToString());
            }
            else
            {
                boardArray = JsonFx.Json.JsonReader.Deserialize<BoardData[]>(boardDataJson);
                if (this.boardArray == null)
                {
                    var textB = Resources.Load("JSON/Board") as TextAsset;
                    boardArray = JsonFx.Json.JsonReader.Deserialize<BoardData[]>(textB.ToString());
                }                
            }

            return boardArray;
        }

        public BoardData GetEquipedBoard()
        {
            // Throws if selectedBoardIndex is outside boardArray.
            return this.boardArray[this.userData.selectedBoardIndex];
        }

        public void BuyBoard(int index)
        {
            // Owned boards return before anything is saved; otherwise boardArray is reserialized
            // to BOARD_DATA.
            if (boardArray[index].isBuy)
            {
                Debug.Log("Already purchased board!");
                return;
            }

            switch (boardArray[index].buyType)
            {
                case BoardData.BuyType.COIN:
                    break;
                case BoardData.BuyType.JEWEL:                    
                    break;
            }
            
            PlayerPrefs.SetString(BOARD_DATA, JsonFx.Json.JsonWriter.Serialize(boardArray));
        }

        public CharacterData[] GetCharacterData()
        {
            // Same fallback as GetBoardData, using the bundled JSON/Character asset.
            string characterDataJson = PlayerPrefs.GetString(CHARACTER_DATA, "");
            if (characterDataJson.Equals(""))
            {
                var text = Resources.Load("JSON/Character") as TextAsset;
                this.characterArray = JsonFx.Json.JsonReader.Deserialize<CharacterData[]>(text.ToString());
            }
            else
            {
                // string to character class
                characterArray = JsonFx.Json.JsonReader.Deserialize<CharacterData[]>(characterDataJson);
                if (this.characterArray == null)
                {
                    var text = Resources.Load("JSON/Character") as TextAsset;
                    this.characterArray = JsonFx.Json.JsonReader.Deserialize<CharacterData[]>(text.ToString());
                }                
            }

            return characterArray;
        }

        public void EquipCharacter(int index)
        {
            this.userData.selectedCharacterIndex = index;
            SaveUserData();
        }

        public CharacterData GetEquipedCharacter()
        {
            // Throws if selectedCharacterIndex is outside characterArray.
            return this.characterArray[this.userData.selectedCharacterIndex];
        }

        public void BuyCharacter(int index)
        {
            // The coin and jewel checks are separate ifs, and a given buyType matches at most one.
            // With price 300 and totalCoin 500, the character is marked bought and 200 coins are
            // saved; with too little balance, it only logs.
            if (characterArray[index].isBuy)
            {
                Debug.Log("Already Purchased character!");
                return;
            }

            if (characterArray[index].buyType == CharacterData.BuyType.COIN)
            {
                if (characterArray[index].price <= totalCoin)
                {
                    characterArray[index].isBuy = true;
                    totalCoin -= characterArray[index].price;
                    SaveCoinToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough Coin");
                }
            }

            if (characterArray[index].buyType == CharacterData.BuyType.JEWEL)
            {
                if (characterArray[index].price <= totalJewel)
                {
                    characterArray[index].isBuy = true;
                    totalJewel -= characterArray[index].price;
                    SaveJewelToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough gem");
                }
            }

            // Saved on every call past the ownership check, so a new isBuy flag persists alongside
            // the deducted balance.
            PlayerPrefs.SetString(CHARACTER_DATA, JsonFx.Json.JsonWriter.Serialize(characterArray));
        }
      
        public ChapterData GetChapterData()
        {
            // Saved progress is kept unless it is missing, has no chapter list, or its version
            // differs from the bundled Gallery file; in those cases the bundled data replaces it
            // and collected pieces return to the bundled state.
            string chapterDataJson = PlayerPrefs.GetString(CHAPTER_DATA, "");

            if (chapterDataJson.Equals(""))
            {
                var text = Resources.Load("JSON/Gallery") as TextAsset;
                chapterData = JsonFx.Json.JsonReader.Deserialize<ChapterData>(text.ToString());                
            }
            else
            {
                chapterData = JsonFx.Json.JsonReader.Deserialize<ChapterData>(chapterDataJson);
                // The bundled file is parsed on every call that has saved data, only for the
                // version comparison.
                ChapterData jsonData = JsonFx.Json.JsonReader.Deserialize<ChapterData>((Resources.Load("JSON/Gallery") as TextAsset).ToString());

                // 데이터 초기화 심을 버전이 바뀐 차이가 있는지 확인
                if (chapterData == null || chapterData.chapterList == null || chapterData.version != jsonData.version)
                {
                    // json 파일로 다시 로드
                    chapterData = jsonData;
                }
            }

            // After either load path, SetPieceID runs on every gallery image of every chapter.
            foreach(var chapter in chapterData.chapterList)
            {
                foreach(var chapterImage in chapter.galleryImageList)
                {
                    chapterImage.SetPieceID();
                }
            }

            return chapterData;
        }

        public void SaveChapterData()
        {
            // Persists pieces' isCollected flags and images' isRewardGot flags.
            PlayerPrefs.SetString(CHAPTER_DATA, JsonFx.Json.JsonWriter.Serialize(chapterData));
        }

        public void AddImageCollectReward(int chapterID, GalleryImage gi)
        {
            // Pays each image's reward once: COIN goes to totalCoin, any other rewardType goes to
            // totalJewel, and both are saved immediately; once isRewardGot is saved, a second call
            // only logs.
            if (gi.isRewardGot == false)
            {                
                if (gi.rewardType == GalleryImage.RewardType.COIN)
                {
                    totalCoin += gi.rewardAmount;
                    SaveCoinToRepositiory();
                }
                else
                {
                    totalJewel += gi.rewardAmount;
                    SaveJewelToRepositiory();
                }

                gi.isRewardGot = true;

                SaveChapterData();
            }
            else
            {
                Debug.Log("Already collected Image ERROR!");
            }
        }

        public GalleryImagePiece GetRandomImagePiece()
        {
            // When every image in the selected chapter is complete, this returns a random piece
            // that was already collected. Otherwise it picks a random incomplete image, then a
            // random uncollected piece of it, marks the piece collected and links its parent.
            List<GalleryImage> incompleteImageList = new List<GalleryImage>();

            // 완료하지 않은 이미지 리스트 (그림)
            // 선택된 챕터 이미지 전부
            foreach(var img in chapterData.GetChapterByID(userData.selectChapterID).galleryImageList)
            {
                if(!img.IsComplete())
                {
                    incompleteImageList.Add(img);
                }
            }

            // 선택된 챕터에서 이미 수집된 다른 조각은 수집하지 않는다
            // 수집되지 않은 조각들을 찾음
            // 수집되지 않은 조각에서 랜덤으로 뽑아 냄
            if (incompleteImageList.Count == 0)
            {                
                int ran_jigsaw = Random.Range(0, chapterData.GetChapterByID(userData.selectChapterID).galleryImageList.Count);
                // Random.Range with ints excludes the maximum, so indexes 0 to 7 are drawn and
                // pieceList needs at least eight entries.
                int ran_jigsaw_piece_num = Random.Range(0, 8);
                chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[ran_jigsaw].pieceList[ran_jigsaw_piece_num].parentImage = chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[ran_jigsaw];
                return chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[ran_jigsaw].pieceList[ran_jigsaw_piece_num];
            }
            else
            {
                int ran_jigsaw = Random.Range(0, incompleteImageList.Count);
                GalleryImage gi = incompleteImageList[ran_jigsaw];
                List<GalleryImagePiece> giPieceList = gi.pieceList;

                List<GalleryImagePiece> incompletePieceList = new List<GalleryImagePiece>();
                int ran_jigsaw_piece_num;
                foreach (var img in giPieceList)
                {
                    if (img.isCollected == false)
                    {
                        incompletePieceList.Add(img);
                    }
                }
                // E.g. pieces 2 and 5 uncollected give a two-entry list, and Range(0, 2) picks one
                // of them.
                ran_jigsaw_piece_num = Random.Range(0, incompletePieceList.Count);

                incompletePieceList[ran_jigsaw_piece_num].parentImage = gi;
                // Marked here, in memory; ObtainArtifact's SaveChapterData makes it persistent.
                incompletePieceList[ran_jigsaw_piece_num].isCollected = true;

                return incompletePieceList[ran_jigsaw_piece_num];                
            }
        }

        public bool isPossibleToGetArtifact()
        {
            // Returns true when at least one image in the selected chapter is incomplete, the same
            // test that picks GetRandomImagePiece's branch.
            List<GalleryImage> incompleteImageList = new List<GalleryImage>();

            // 완료하지 않은 이미지 리스트 (그림)
            // 선택된 챕터 이미지 전부
            foreach (var img in chapterData.GetChapterByID(userData.selectChapterID).galleryImageList)
            {
                if (!img.IsComplete())
                {
                    incompleteImageList.Add(img);
                }
            }

            if(incompleteImageList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True from Awake or ResetIngameData until the first Revive.
        /// </summary>
        public bool isFirstDie { get; set; }

        public void Revive()
        {
            // Only raises the next cost (2, then 4, then 8); jewels are deducted separately by
            // ReviveByJewel.
            isFirstDie = false;
            currentReviveJewel *= reviveJewelMultiplierPerDie;
        }

        public int GetHighTotalScore(int selectChapterID)
        {
            // Chapter high score is the chapter's best distance.
            return GetHighDistance(selectChapterID);
        }
        
        public int GetIngameTotalScore()
        {
            // Reads chapter 0's per-chapter key, not the overall best.
            return GetHighDistance(0);            
        }
                
        public string GetLargeCoin()
        {
            return "0";
        }

        /// <summary>
        /// Created in Awake, cleared by ResetIngameData and filled by ObtainArtifact.
        /// </summary>
        public List<GalleryPieceParentPare> collectedImagePieces { get; set; }
    }
}
