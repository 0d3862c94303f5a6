/*
 * Loads and saves the game's data tables and player progress through PlayerPrefs, and holds the
 * purchase and level-up rules that spend currency. Each Set*Data loader first reads a JSON string
 * from PlayerPrefs. If that is empty, it reads the bundled Resources text asset, writes it back
 * under the same key, and then deserializes it with JsonHelper. Loaded objects are returned or
 * handed to GameDataManager, and the Save* methods later serialize GameDataManager's arrays back
 * under the same keys, so those arrays must be populated first. The remaining getter/setter pairs
 * wrap single PlayerPrefs keys, and the daily-task keys carry the local date so they start fresh
 * each day.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiveVex.Achievement;
using Gallalia;
using static GalleryImage;
using Random = System.Random;

namespace MiveVex
{
    /// <summary>
    /// Keeps little state of its own: the live user, board, character and chapter data is read from
    /// and written to GameDataManager.Instance, and TableManager supplies the per-level lookup
    /// rows.
    /// </summary>
    public class DataManager : Singleton<DataManager>
    {
        public List<Chapter> chapterData;
        public List<BoardData> boardData;
        public List<CharacterData> characterData;
        public List<AdBox> adBoxData;
        /// <summary>
        /// Filled only by SetAdBox through Dictionary.Add, which throws ArgumentException for a
        /// type already present, so it must be empty each time SetAdBox runs.
        /// </summary>
        public Dictionary<AdBox.AdBoxType, AdBox> adBoxDic = new Dictionary<AdBox.AdBoxType, AdBox>();
        /// <summary>
        /// Set by SetPlayerData; SaveUserData serializes GameDataManager.Instance.userData rather
        /// than this field.
        /// </summary>
        public UserData userData;
        public EditorBoardSprteAssets BoardSprteAssets;
        public Color CurrColor = Color.blue;
        public string rankingData = "";
        public static bool allowGuide = true;

        void Start()
        {
            List<int> appCodes = new List<int>();

            List<AchievementTypes>[] whichAchievementForWhichApp = new List<AchievementTypes>[]
            {
                new List<AchievementTypes>(),
            };

            for (int i = 0; i < whichAchievementForWhichApp.Length; i++)
            {
                for (int k = 0; k < whichAchievementForWhichApp[i].Count; k++)
                {
                }
            }
        }

        void Update()
        {
           
        }

        /// <summary>
        /// The path is relative to a Resources folder and has no file extension. A missing asset
        /// makes Resources.Load return null, and the ToString call then throws
        /// NullReferenceException.
        /// </summary>
        public string LoadTxt(string path)
        {
            return Resources.Load(path, typeof(TextAsset)).ToString();
        }

        public void SetPlayerData()
        {
            userData = new UserData();
            // GetString returns the supplied default "" when the key has never been written, which
            // is how a first launch is detected.
            string json = PlayerPrefs.GetString("flip_player_data", "");
            JObject dataObject = new JObject();
            if (json == "" || string.IsNullOrEmpty(json))
            {
                // The bundled asset is copied into PlayerPrefs, so every later launch reads the
                // stored copy instead, and SaveUserData overwrites that same key.
                TextAsset text = Resources.Load("flip_player_data") as TextAsset;
                json = text.ToString();
                PlayerPrefs.SetString("flip_player_data", json);
            }

            userData = JsonHelper.Deserialize<UserData>(json);

            // Reset on every load, whatever value was saved, so the full-level board selection
            // never survives a restart.
            userData.fullLevelBoardIndex = -1;

            GameDataManager.Instance.SetUserData(userData);
        }

        public List<Chapter> SetChapterData()
        {
            chapterData = new List<Chapter>();
            string json = PlayerPrefs.GetString("flip_chapter_data", "");

            if (json == "" || string.IsNullOrEmpty(json))
            {
                TextAsset text = Resources.Load("flip_chapter_data") as TextAsset;
                json = text.ToString();
                PlayerPrefs.SetString("flip_chapter_data", json);
            }

            // SaveChapterData writes GameDataManager.Instance.chapterData.chapterList under the
            // same key, so a saved list replaces this bundled default on the next launch.
            chapterData = JsonHelper.DeserializeToList<Chapter>(json);

            for (int i = 0; i < chapterData.Count; i++)
            {
                var chapter = chapterData[i];
            }

            return chapterData;
        }

        public List<ChapterLevel> SetChapterLevelData()
        {
            List<ChapterLevel> chapterLevel = new List<ChapterLevel>();

            string json = PlayerPrefs.GetString("flip_chapter_level_data", "");

            if (json == "" || string.IsNullOrEmpty(json))
            {
                // Seeds from the same LevelConfigurationTable asset that
                // GetLevelConfigurationTable reads. Once stored, progress such as unlock flags is
                // read from PlayerPrefs instead.
                TextAsset text = Resources.Load("LevelConfigurationTable") as TextAsset;
                json = text.ToString();
                PlayerPrefs.SetString("flip_chapter_level_data", json);
            }

            chapterLevel = JsonHelper.DeserializeToList<ChapterLevel>(json);

            for (int i = 0; i < chapterLevel.Count; i++)
            {
                // Only the first entry is forced unlocked. The others keep whatever isUnLuck value
                // the stored JSON holds.
                if (i == 0)
                    chapterLevel[i].isUnLuck = true;

                chapterLevel[i].LevleID = chapterLevel[i].id;
                // levelMap is 1-based and chapter IDs are 0-based: levelMap 3 gives chapterID 2.
                // GetChapterByID must return a chapter for that ID, because chapterName is read
                // from it on the next line.
                chapterLevel[i].chapterID = chapterLevel[i].levelMap - 1;
                chapterLevel[i].chapterName = GameDataManager.Instance.GetChapterByID(chapterLevel[i].chapterID).chapterName;
                chapterLevel[i].isInfinityMode = false;
            }

            // Without a default argument, GetString returns "" for a missing key. The
            // infinity-mode record is therefore kept under its own key, apart from the level list.
            var InfinityMode = PlayerPrefs.GetString("InfinityMode_Chapter_Level");

            if (InfinityMode == "")
            {
                // The first-run infinity entry uses id -1 and chapterID 7 with a fixed chapter
                // name. It is serialized and stored, so later launches deserialize the saved copy.
                ChapterLevel newInfiniteMode = new ChapterLevel();
                newInfiniteMode.id = -1;
                newInfiniteMode.chapterID = 7;
                newInfiniteMode.chapterName = "科技城";

                PlayerPrefs.SetString("InfinityMode_Chapter_Level", JsonHelper.Serialize(newInfiniteMode));

                InfinityMode = JsonHelper.Serialize(newInfiniteMode);
            }

            ChapterLevel infinityChapterLevel = JsonHelper.Deserialize<ChapterLevel>(InfinityMode);

            // This record goes to GameDataManager and is not part of the returned list.
            // SaveChapterLevel writes GameDataManager.Instance.chapterLevels back under
            // flip_chapter_level_data.
            GameDataManager.Instance.infinityChapterLevel = infinityChapterLevel;

            return chapterLevel;
        }

        public BoardData[] SetBoardData()
        {
            string json = PlayerPrefs.GetString("flip_board_data", "");

            if (json == "" || string.IsNullOrEmpty(json))
            {
                TextAsset text = Resources.Load("flip_board_data") as TextAsset;

                json = text.ToString();

                PlayerPrefs.SetString("flip_board_data", json);
            }

            var nBoardData = JsonHelper.DeserializeToList<BoardData>(json);

            // Sorting by ID makes array position follow ID order, so index 0 is the board with the
            // lowest ID.
            nBoardData = nBoardData.OrderBy(o => o.ID).ToList();

            for (int i = 0; i < nBoardData.Count; i++)
            {
                // The derived values (coin addition, price, per-earning) are recomputed on every
                // load rather than taken from the stored JSON. Power and defense are initialized
                // with the board's ID.
                nBoardData[i].CalculationCoinAdition();
                nBoardData[i].CalculationPrice();
                nBoardData[i].CalculationPerEarning();
                nBoardData[i].power.Init(nBoardData[i].ID);
                nBoardData[i].defense.Init(nBoardData[i].ID);

                // The lowest-ID board is always owned and unlocked after loading, even if the
                // stored data says otherwise.
                if (i == 0)
                {
                    nBoardData[i].isBuy = true;
                    nBoardData[i].isUnLuck = true;
                }
            }

            string fullLevelBoard = PlayerPrefs.GetString(EventName.FULL_LEVEL_BOARD, "");

            if (fullLevelBoard != "")
            {
                BoardData bd = JsonHelper.Deserialize<BoardData>(fullLevelBoard);

                BoardData first = nBoardData.Find(o => o.index == bd.index);
            }

            // SaveBoardData later serializes GameDataManager.Instance.boardArray as a JSON list
            // under flip_board_data, the shape that DeserializeToList reads back here.
            return nBoardData.ToArray();
        }

        public int GetBuyedBoardLength()
        {
            int count = 0;
            // Counts owned boards across GameDataManager.Instance.boardArray. An array produced by
            // SetBoardData gives at least 1, because its first board is forced to isBuy.
            for (int i = 0; i < GameDataManager.Instance.boardArray.Length; i++)
            {
                if (GameDataManager.Instance.boardArray[i].isBuy == true)
                    count++;
            }

            return count;
        }


        public void GetNewBoard()
        {
            // Selects the highest-index owned board other than index 0. For example, with boards
            // 0, 2 and 5 owned, selectedBoardIndex ends as 5. If only board 0 is owned, the
            // selection is left unchanged. Nothing is saved here.
            for (int i = 0; i < GameDataManager.Instance.boardArray.Length; i++)
            {
                if (i > 0 && GameDataManager.Instance.boardArray[i].isBuy == true)
                {
                    GameDataManager.Instance.userData.selectedBoardIndex = i;
                }
            }
        }

        public CumulativeAchievements[] GetCumulativeAchievements()
        {
            // These table getters read fixed configuration straight from Resources on every call,
            // with no PlayerPrefs copy and no caching. Each result is sorted ascending by its key
            // field before being converted to an array.
            TextAsset text = Resources.Load("CumulativeAchievements") as TextAsset;

            return JsonHelper.DeserializeToList<CumulativeAchievements>(text.ToString()).OrderBy(o => o.id).ToList().ToArray();
        }

        public MissionQuestsurface[] GetMissionQuestsurface()
        {
            TextAsset text = Resources.Load("MissionQuestsurface") as TextAsset;

            return JsonHelper.DeserializeToList<MissionQuestsurface>(text.ToString()).OrderBy(o => o.id).ToList().ToArray();
        }

        public PlayerExp[] GetPlayerExps()
        {
            TextAsset text = Resources.Load("PlayerExp") as TextAsset;

            // Ordered by level rather than id, so array position follows the experience level.
            return JsonHelper.DeserializeToList<PlayerExp>(text.ToString()).OrderBy(o => o.level).ToList().ToArray();
        }

        public PlayerSkill[] GetPlayerSkill()
        {
            TextAsset text = Resources.Load("PlayerSkillList") as TextAsset;

            return JsonHelper.DeserializeToList<PlayerSkill>(text.ToString()).OrderBy(o => o.id).ToList().ToArray();
        }

        public LevelConfigurationTable[] GetLevelConfigurationTable()
        {
            TextAsset text = Resources.Load("LevelConfigurationTable") as TextAsset;

            // Always reads the bundled asset, unlike SetChapterLevelData, which seeds from the
            // same asset but afterwards reads the stored copy.
            return JsonHelper.DeserializeToList<LevelConfigurationTable>(text.ToString()).OrderBy(o => o.id).ToList().ToArray();
        }


        public NewLevelConfigurationTable[] GetNewLevelConfigurationTable()
        {
            TextAsset text = Resources.Load("NewLevelConfigurationTable") as TextAsset;

            // Ordered by levelid, the key field this table uses instead of id.
            return JsonHelper.DeserializeToList<NewLevelConfigurationTable>(text.ToString()).OrderBy(o => o.levelid).ToList().ToArray();
        }

        public EndLessLevelTask[] GetEndLessLevelTaskTable()
        {
            // The asset name EndLevelTask differs from the type name, and the rows are ordered by
            // task_id.
            TextAsset text = Resources.Load("EndLevelTask") as TextAsset;

            return JsonHelper.DeserializeToList<EndLessLevelTask>(text.ToString()).OrderBy(o => o.task_id).ToList().ToArray();
        }

        
        public CharacterData[] SetCharacterData()
        {
            string json = PlayerPrefs.GetString("flip_character_data", "");

            if (json == "" || string.IsNullOrEmpty(json))
            {
                TextAsset text = Resources.Load("flip_character_data") as TextAsset;
                json = text.ToString();


                PlayerPrefs.SetString("flip_character_data", json);
            }

            List<CharacterData> ncharacterData = JsonHelper.DeserializeToList<CharacterData>(json);

            for (int i = 0; i < ncharacterData.Count; i++)
            {
                var character = ncharacterData[i];

                // Each stored ID is overwritten with the list position. ObtainCharacter indexes
                // characterArray by ID, and UpdateCharacterInfo looks up level rows by ID, so both
                // rely on ID matching the array index.
                ncharacterData[i].ID = i;
            }

            return ncharacterData.ToArray();
        }

        public Dictionary<AdBox.AdBoxType, AdBox> SetAdBox()
        {
            string json = "";
            List<AdBox> adBoxDataList = new List<AdBox>();

            // Exactly four slots, suffixed 0 to 3, are read. A slot with no stored string is
            // skipped, so the dictionary can hold fewer than four entries.
            for (int i = 0; i < 4; i++)
            {
                json = PlayerPrefs.GetString("flip_adbox_data" + i, "");

                if (json != "")
                {
                    AdBox ad = new AdBox();

                    // Deserializes with JsonConvert directly rather than JsonHelper. The new AdBox
                    // built on the line above is replaced by the deserialized object.
                    ad = JsonConvert.DeserializeObject<AdBox>(json);

                    adBoxDataList.Add(ad);

                    // The slot number fixes the type: 0 is Min5, 1 is Min30, 2 is Min120 and 3 is
                    // Min360, the same order AddMinute uses for its durations. SaveAdBox appends
                    // adBox.type to the same prefix.
                    if (i == 0)
                        adBoxDic.Add(AdBox.AdBoxType.Min5, ad);
                    else if (i == 1)
                        adBoxDic.Add(AdBox.AdBoxType.Min30, ad);
                    else if (i == 2)
                        adBoxDic.Add(AdBox.AdBoxType.Min120, ad);
                    else if (i == 3)
                        adBoxDic.Add(AdBox.AdBoxType.Min360, ad);
                }
            }
            // Returns the adBoxDic field itself, so the caller and this class share one
            // dictionary.
            return adBoxDic;
        }

        public void SaveGlobalProperties()
        {
            TextAsset text = Resources.Load("globalProperties") as TextAsset;

            // Loads the bundled globalProperties asset into the static GlobalProperties fields and
            // writes nothing to storage. A missing key makes the indexer return null, and ToString
            // then throws.
            JObject globalProperties = JsonConvert.DeserializeObject<JObject>(text.ToString());

            // int.Parse and float.Parse use the current culture, so the decimal separator in the
            // percent values depends on the device locale.
            GlobalProperties.reviveJewel = int.Parse(globalProperties["reviveJewel"].ToString());
            GlobalProperties.reviveJewelMultiplierPerDie = int.Parse(globalProperties["reviveJewelMultiplierPerDie"].ToString());
            // The running revive cost is reset to the base value every time this method runs.
            GlobalProperties.currentReviveJewel = GlobalProperties.reviveJewel;
            GlobalProperties._bronzeCoinPrice = int.Parse(globalProperties["bronzeCoinPrice"].ToString());
            GlobalProperties._silverCoinPrice = int.Parse(globalProperties["silverCoinPrice"].ToString());
            GlobalProperties._goldCoinPrice = int.Parse(globalProperties["goldCoinPrice"].ToString());
            GlobalProperties.minigameCoin = int.Parse(globalProperties["minigameCoin"].ToString());

            GlobalProperties.artifactPercent = float.Parse(globalProperties["artifactPercent"].ToString());
            GlobalProperties.magnetPercent = float.Parse(globalProperties["magnetPercent"].ToString());
            GlobalProperties.heartPercent = float.Parse(globalProperties["heartPercent"].ToString());
            GlobalProperties.flyPercent = float.Parse(globalProperties["flyPercent"].ToString());
            GlobalProperties.rocketPercent = float.Parse(globalProperties["rocketPercent"].ToString());
            GlobalProperties.adBoxPercent = float.Parse(globalProperties["adBoxPercent"].ToString());

            GlobalProperties.DistanceTravelledMultiplier = int.Parse(globalProperties["DistanceTravelledMultiplier"].ToString());
            GlobalProperties.CoinsCollectedMultiplier = int.Parse(globalProperties["CoinsCollectedMultiplier"].ToString());
            GlobalProperties.HighComboCountMultiplier = int.Parse(globalProperties["HighComboCountMultiplier"].ToString());
            GlobalProperties.FlipScoreMultiplier = int.Parse(globalProperties["FlipScoreMultiplier"].ToString());
            GlobalProperties.MissionCompleteScoreMultiplier = int.Parse(globalProperties["MissionCompleteScoreMultiplier"].ToString());

            GlobalProperties.percentOf5minAdbox = int.Parse(globalProperties["percentOf5minAdbox"].ToString());
            GlobalProperties.percentOf30minAdbox = int.Parse(globalProperties["percentOf30minAdbox"].ToString());
            GlobalProperties.percentOf120minAdbox = int.Parse(globalProperties["percentOf120minAdbox"].ToString());
            GlobalProperties.percentOf360minAdbox = int.Parse(globalProperties["percentOf360minAdbox"].ToString());

            GlobalProperties.ShowPackageBuyPerViewAdsCount = int.Parse(globalProperties["ShowPackageBuyPerViewAdsCount"].ToString());

            GlobalProperties.ShowPromotionPopupPerOpenMain = int.Parse(globalProperties["ShowPromotionPopupPerOpenMain"].ToString());
        }

        public void BuyBoard(BoardData board, int index, Action successCallback = null, Action failedCallback = null)
        {
            // The coin check takes the price as a string. On success the board is marked owned,
            // the price is deducted, and the whole board array is saved.
            if (GameDataManager.Instance.LargerOrEqualsThan(board.price.ToString()))
            {
                board.isBuy = true;
                GameDataManager.Instance.ReduceCoin(board.price);
                SaveBoardData();

                successCallback();
            }
            else
            {
                failedCallback();
            }
        }

        public void BuyChapter(Chapter chapter, Action<string> successCallback = null, Action<string> failedCallback = null)
        {
            // An already-purchased chapter returns at once, and neither callback is invoked.
            if (chapter.isPurchased)
                return;

            chapter.isPurchased = true;

            // The currency follows buyType: coinPrice is deducted for COIN and price for JEWEL.
            // Any other buyType marks the chapter purchased with nothing deducted.
            if (chapter.buyType == BuyType.COIN)
            {
                GameDataManager.Instance.ReduceCoin(chapter.coinPrice);
            }
            else if (chapter.buyType == BuyType.JEWEL)
            {
                GameDataManager.Instance.ReduceJewel(chapter.price);
            }

            SaveChapterData();

            successCallback("success");
        }

        public void BuyCharacter(CharacterData character, int index, Action successCallback = null)
        {
            if (character.isBuy) return;

            // Compares jewelPrice with GameDataManager.Instance.totalJewel. When the balance is
            // short, nothing changes and no callback runs.
            if (character.jewelPrice <= GameDataManager.Instance.totalJewel)
            {
                character.isBuy = true;
                GameDataManager.Instance.ReduceJewel(character.jewelPrice);

                SaveCharacterData();

                successCallback();
            }
        }

        public void ObtainCharacter(int _ID, Action successCallback = null)
        {
            // Looks up the character by array index, which equals its ID when characterArray came
            // from SetCharacterData.
            CharacterData c = GameDataManager.Instance.characterArray[_ID];
            if (c == null) Debug.LogError("the _ID is error");
            
            // Grants the character for free and saves only when ownership actually changes. The
            // callback runs whether or not it was already owned.
            if (!c.isBuy) { c.isBuy = true; SaveCharacterData(); }

            if (successCallback != null) successCallback();
        }

        public void CharacterLevelUp(CharacterData character, Action successCallback = null, Action<string> failedCallback = null)
        {
            // The cost is the next level's priceCost. It is checked as a string against the coin
            // balance and then cast to long for ReduceCoin.
            if (GameDataManager.Instance.LargerOrEqualsThan(character.GetNextLevelInfo().priceCost.ToString()))
            {
                Debug.Log("升级减少金币：" + character.GetNextLevelInfo().priceCost);
                GameDataManager.Instance.ReduceCoin((long)character.GetNextLevelInfo().priceCost);
                // The level is raised before UpdateCharacterInfo so that the stats are read from
                // the table row for the new level.
                character.level++;

                UpdateCharacterInfo(character);

                successCallback();
            }
            else
            {
                Debug.Log("Not Enough Jewel");
                // The failure callback receives the fixed string "t030" and no amount.
                failedCallback("t030");
            }

            // Runs on both branches, so character data is saved even when the upgrade fails.
            SaveCharacterData();
        }
        public void BoardLevelUp(BoardData board, Action callback = null)
        {
            // Uses the board's current price as the upgrade cost. If the balance is short, nothing
            // happens and the callback is not invoked.
            if (GameDataManager.Instance.LargerOrEqualsThan(board.price.ToString()))
            {
                GameDataManager.Instance.ReduceCoin(board.price);
                board.AddLevel();
                // CoinRewardByNext is read after AddLevel, so it is computed from the
                // already-raised level.
                board.levelCoinReward = board.CoinRewardByNext;

                // The callback runs before the board array is saved.
                callback();
                SaveBoardData();
        }
        }

        public void UpdateCharacterInfo(CharacterData character)
        {
            // Takes the table row for this character's ID and current level. The first four stats
            // are copied into fields, and abilities 3 to 10 are set through SetAbility indices.
            CharacterLevelTable temp = TableManager.Instance.GetCharacterLevelByID(character.ID, character.level);

            character.price = temp.priceCost;
            //超级能力1
            character.comboCoin = temp.ComboCoin;
            //超级能力2
            character.health = temp.health;
            // 超级能力3
            character.defense = temp.defense;
            //超级能力4 添加完美落板范围
            character.SetAbility(3, temp.perfectLandRange);
            //超级能力5 添加金币翻倍几率
            character.SetAbility(4, temp.FlipCoin);
            //超级能力6 添加附加操作恢复时间
            character.SetAbility(5, temp.AdditionalRecovery);
            //超级能力7 提前落板时间
            character.SetAbility(6, temp.preLandingTime);
            //超级能力8 选择速度比例
            character.SetAbility(7, temp.turnSpeed);
            //超级能力9 骰子加速的时间
            character.SetAbility(8, temp.SpeedUpTime);
            //超级能力10 添加完美落板后回复的血量
            character.SetAbility(9, temp.perfectLandHealthRecovery);
            //超级能力11 完美落板获得的金币
            character.SetAbility(10, temp.perfectLandCoin);
        }

        public void AddImageCollectReward(ChapterData chapterData, int chapterIndex, GalleryImage gi)
        {
            // isRewardGot makes each gallery reward payable once. Any rewardType other than COIN
            // is paid as jewels.
            if (gi.isRewardGot == false)
            {
                if (gi.rewardType == REWARD_TYPE.COIN)
                {
                    SaveCoinToRepositiory(gi.rewardAmount, "collected_gallery");
                }
                else
                {
                    SaveJewelToRepositiory(gi.rewardAmount, "collected_gallery");
                }

                gi.isRewardGot = true;
            }

            // Runs even when the reward was already taken, saving the current chapter list.
            SaveChapterData();
        }

        public void AddIngameCollectedCurrencies(int coinAmount, int jewelAmount, string reason, Action callback)
        {
            Debug.Log("——————————————————————————————————增加金币" + coinAmount);
            // Adds both amounts directly, without the reward sounds that SaveCoinToRepositiory and
            // SaveJewelToRepositiory play.
            GameDataManager.Instance.AddCoin(coinAmount);
            GameDataManager.Instance.AddJewel(jewelAmount);
        }

        

        /// <summary>
        /// A non-negative amount plays the reward sound and adds the coins; a negative one is
        /// reduced by its size. The return value is always 0.
        /// </summary>
        public int SaveCoinToRepositiory(int addAmount, string reason = null)
        {
            if (addAmount >= 0)
            {
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.CoinRewards);
                GameDataManager.Instance.AddCoin(addAmount);
            }
            else
            {
                GameDataManager.Instance.ReduceCoin(-addAmount);
            }

            return 0;
        }

        public int SaveJewelToRepositiory(int addAmount, string reason = null)
        {
            // Mirrors SaveCoinToRepositiory for jewels: -30 becomes ReduceJewel(30). An amount of
            // 0 still plays the JewelRewards sound.
            if (addAmount >= 0)
            {
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.JewelRewards);
                GameDataManager.Instance.AddJewel(addAmount);
            }
            else
            {
                GameDataManager.Instance.ReduceJewel(-addAmount);
            }
            return 0;
        }

        public void SaveUserData()
        {
            PlayerPrefs.SetString("flip_player_data", JsonHelper.Serialize(GameDataManager.Instance.userData));
        }

        public void SaveAdBox(AdBox adBox)
        {
            // The key is the flip_adbox_data prefix followed by the type value converted to a
            // string.
            PlayerPrefs.SetString("flip_adbox_data" + adBox.type, JsonHelper.Serialize(adBox));
        }


        public void SaveChapterData()
        {
            // Writes under the same key that SetChapterData reads, so this list replaces the
            // bundled default on the next load.
            PlayerPrefs.SetString("flip_chapter_data", JsonHelper.Serialize(GameDataManager.Instance.chapterData.chapterList));
        }

        public void SaveChapterLevel()
        {
            PlayerPrefs.SetString("flip_chapter_level_data", JsonHelper.Serialize(GameDataManager.Instance.chapterLevels));
        }

        public void SaveBoardData()
        {
            List<BoardData> boards = new List<BoardData>();

            // Copies the array into a List so it serializes as a JSON list, the shape SetBoardData
            // reads with DeserializeToList.
            for (int i = 0; i < GameDataManager.Instance.boardArray.Length; i++)
            {
                boards.Add(GameDataManager.Instance.boardArray[i]);
            }

            PlayerPrefs.SetString("flip_board_data", JsonHelper.Serialize(boards));
        }

        public void SaveCharacterData()
        {
            List<CharacterData> characters = new List<CharacterData>();

            // Same list shape and key as SetCharacterData reads. On reload the IDs are reassigned
            // by position, so array order must stay stable.
            for (int i = 0; i < GameDataManager.Instance.characterArray.Length; i++)
            {
                characters.Add(GameDataManager.Instance.characterArray[i]);
            }

            PlayerPrefs.SetString("flip_character_data", JsonHelper.Serialize(characters));
        }

        public long AddMinute(int type)
        {
            long time = 0;

            // Types 0 to 3 add 5, 30, 120 and 360 minutes to the current UTC time before
            // converting with ToJavascriptTicks. Any other type returns 0.
            switch (type)
            {
                case 0: time = DateTime.UtcNow.AddMinutes(5).ToJavascriptTicks(); break;
                case 1: time = DateTime.UtcNow.AddMinutes(30).ToJavascriptTicks(); break;
                case 2: time = DateTime.UtcNow.AddMinutes(120).ToJavascriptTicks(); break;
                case 3: time = DateTime.UtcNow.AddMinutes(360).ToJavascriptTicks(); break;
            }

            return time;
        }

        #region 获取箱子物品函数

        /// <summary>
        /// 获取所有棋盘的小图标
        /// </summary>
        public List<Sprite> GetBoardSpriteIcons()
        {
            List<Sprite> listBoardSprite = new List<Sprite>();

            // The sprites are returned in boardArray order, so list index i belongs to board i.
            for (int i = 0; i < GameDataManager.Instance.boardArray.Length; ++i)
            {
                BoardData _data;
                _data = GameDataManager.Instance.boardArray[i];

                listBoardSprite.Add(_data.GetSmaillSprite());
            }

            return listBoardSprite;
        }

        /// <summary>
        /// 获取所有棋盘的大图标
        /// </summary>
        public List<Sprite> GetBoardBigSpriteIcons()
        {
            // Same order as GetBoardSpriteIcons, using each board's big sprite instead.
            List<Sprite> listBoardSprite = new List<Sprite>();

            for (int i = 0; i < GameDataManager.Instance.boardArray.Length; ++i)
            {
                BoardData _data;
                _data = GameDataManager.Instance.boardArray[i];
                listBoardSprite.Add(_data.GetBigSprite());

            }
            return listBoardSprite;
        }

        #endregion


        #region Turntable

        /// <summary>
        /// 转盘奖励倍数
        /// </summary>
        public float GetTurntableRewardMultiple()
        {
            // Returns 1 when nothing is stored, which is the neutral multiplier.
            return PlayerPrefs.GetFloat("Q_TurntableRewardMultiple", 1f);
        }
        public void SetTurntableRewardMultiple(float number)
        {
            PlayerPrefs.SetFloat("Q_TurntableRewardMultiple", number);
        }


        /// <summary>
        /// 获取金币加成总倍率
        /// </summary>
        public float CoinAdditionTotalMultiplier()
        {
            // level_addition is a percentage. For example, 20 gives 1.2, and with a stored
            // turntable multiple of 2 the total is 2.4.
            float levelCoinAdditionMultiplier = 1 + TableManager.Instance.GetCoinAdditionTable(GetLevelCoinAddition()).level_addition / 100f;
            float turntableRewardMultiple = GetTurntableRewardMultiple();

            float multiplier = turntableRewardMultiple * levelCoinAdditionMultiplier;

            Debug.Log("  总倍率 ： " + multiplier + " = 转盘倍率 ： " + turntableRewardMultiple + "  金币加成倍率 :  " + levelCoinAdditionMultiplier);

            // The turntable multiple is reset to 1 after it is read, so it boosts only one call. A
            // second call returns just the level multiplier.
            SetTurntableRewardMultiple(1);

            return multiplier;
        }

        /// <summary>
        /// 获取转盘广告转动的倒计时
        /// </summary>
        public string GetTurntableRewardCountDown()
        {
            // The countdown is stored as a string, and "-1" is returned when it has never been
            // set.
            return PlayerPrefs.GetString("Q_TurntableRewardCountDown", "-1");
        }
        public void SetTurntableRewardCountDown(string number)
        {
            PlayerPrefs.SetString("Q_TurntableRewardCountDown", number);
        }

        #endregion
        #region 游戏内信息



        /// <summary>
        /// 幸运抽奖免费金币
        /// </summary>
        public string GetFreeCoinsLuckDraw()
        {
            return PlayerPrefs.GetString("Q_FreeCoinsLuckDraw", "0");
        }
        public void SetFreeCoinsLuckDraw(string number)
        {
            PlayerPrefs.SetString("Q_FreeCoinsLuckDraw", number);
        }

        /// <summary>
        /// 玩家关闭游戏退出界面
        /// </summary>
        public string GetQuitGame()
        {
            return PlayerPrefs.GetString("Q_QuitGame", "0");
        }
        public void SetQuitGame(string number)
        {
            PlayerPrefs.SetString("Q_QuitGame", number);
        }


        /// <summary>
        /// 获取转盘广告转动的倒计时
        /// </summary>
        public string GetCountDown()
        {
            // Uses a different key from GetTurntableRewardCountDown, so the two countdowns are
            // stored separately.
            return PlayerPrefs.GetString("Q_TurntableCountDown", "-1");
        }
        public void SetCountDown(string number)
        {
            PlayerPrefs.SetString("Q_TurntableCountDown", number);
        }

        /// <summary>
        /// 转盘剩余次数
        /// </summary>
        public int GetSurplusNumber()
        {
            // Returns 3 remaining spins when nothing is stored.
            return PlayerPrefs.GetInt("Q_TurntableSurplusNumber", 3);
        }
        public void SetSurplusNumber(int number)
        {
            PlayerPrefs.SetInt("Q_TurntableSurplusNumber", number);
        }

        /// <summary>
        /// 获取离线收益领取的倒计时
        /// </summary>
        public string GetOfflineRewardReceiveTiem()
        {
            // Like the other time values here, this is stored as a string, with "-1" when unset.
            return PlayerPrefs.GetString("Q_OfflineRewardReceiveTiem", "-1");
        }
        public void SetOfflineRewardReceiveTiem(string number)
        {
            PlayerPrefs.SetString("Q_OfflineRewardReceiveTiem", number);
        }


        /// <summary>
        /// 获取离线收益累加的倒计时
        /// </summary>
        public string GetOfflineRewardTiem()
        {
            return PlayerPrefs.GetString("Q_OfflineRewardTiem", "-1");
        }
        public void SetOfflineRewardTiem(string number)
        {
            PlayerPrefs.SetString("Q_OfflineRewardTiem", number);
        }

        /// <summary>
        /// 获取离线收益多少金币
        /// </summary>
        public string GetOfflineRewardCoin()
        {
            // The offline coin amount is stored as a string and defaults to "0".
            return PlayerPrefs.GetString("Q_OfflineRewardCoin", "0");
        }
        public void SetOfflineRewardCoin(string number)
        {
            PlayerPrefs.SetString("Q_OfflineRewardCoin", number);
        }


        /// <summary>
        /// 离线收益获取是否翻倍
        /// </summary>
        public int GetOfflineRevenuePlus()
        {
            // Returns 1 when unset, which is the same value as a stored 1.
            return PlayerPrefs.GetInt("Q_OfflineRevenuePlus", 1);
        }
        public void SetOfflineRevenuePlus(int number)
        {
            PlayerPrefs.SetInt("Q_OfflineRevenuePlus", number);
        }


        /// <summary>
        /// 玩家名称
        /// </summary>
        public string GetPlayerName()
        {
            return PlayerPrefs.GetString("Q_PlayerName", "");
        }
        public void SetPlayerName(string number)
        {
            PlayerPrefs.SetString("Q_PlayerName", number);
        }
        #endregion
        #region 金币表
        /// <summary>
        /// 获取当前离线金币表
        /// </summary>
        public CoinAdditionTable GetCurrOfflineTable()
        {
            // Picks the coin-addition row for the stored offline grade, which starts at 1.
            CoinAdditionTable coinTable = TableManager.Instance.GetCoinAdditionTable(GetOfflineCoinGrade());

            return coinTable;
        }
        /// <summary>
        /// 获取当前关卡金币表
        /// </summary>
        public CoinAdditionTable GetCurrLevelTable()
        {
            // Picks the row for the stored in-level grade. CoinAdditionTotalMultiplier reads the
            // same row's level_addition.
            CoinAdditionTable coinTable = TableManager.Instance.GetCoinAdditionTable(GetLevelCoinAddition());

            return coinTable;
        }


        /// <summary>
        /// 离线金币获得等级
        /// </summary>
        public int GetOfflineCoinGrade()
        {
            // Grades start at 1 when nothing is stored, so the lookup never uses grade 0 unless 0
            // is saved.
            return PlayerPrefs.GetInt("Q_OfflineCoinGrade", 1);
        }
        public void SetOfflineCoinGrade(int number)
        {
            PlayerPrefs.SetInt("Q_OfflineCoinGrade", number);
        }


        /// <summary>
        /// 关卡内金币获得等级
        /// </summary>
        public int GetLevelCoinAddition()
        {
            return PlayerPrefs.GetInt("Q_LevelCoinAddition", 1);
        }
        public void SetLevelCoinAddition(int number)
        {
            PlayerPrefs.SetInt("Q_LevelCoinAddition", number);
        }
        #endregion

        #region 战令
        /// <summary>
        ///  上次战令奖励的关卡
        /// </summary>
        public int GetLastAwardLevel()
        {
            // Returns level 1 when no reward has been recorded.
            return PlayerPrefs.GetInt("Q_LastAwardLevel", 1);
        }
        public void SetLastAwardLevel(int number)
        {
            PlayerPrefs.SetInt("Q_LastAwardLevel", number);
        }
        #endregion
        #region 新手任务   1是以领取完

        /// <summary>
        /// 新手任务是否完成
        /// </summary>
        public int GetNoviceTaskIsComplete()
        {
            // Returns 0 when the key has never been written.
            return PlayerPrefs.GetInt("Q_NoviceTaskIsComplete", 0);
        }
        public void SetNoviceTaskIsComplete(int number)
        {
            PlayerPrefs.SetInt("Q_NoviceTaskIsComplete", number);
        }

        #endregion
        #region 打卡

       

        /// <summary>
        /// 玩家打卡当前时间
        /// </summary>
        public int GetPunchTheClockTime()
        {
            // Stored as an int and returns 0 when unset.
            return PlayerPrefs.GetInt("Q_PunchTheClockTime", 0);
        }

        public void SetPunchTheClockTime(int number)
        {
            PlayerPrefs.SetInt("Q_PunchTheClockTime", number);
        }

        /// <summary>
        /// 玩家打卡总天数
        /// </summary>
        public int GetPunchTheClockTotalNumber()
        {
            return PlayerPrefs.GetInt("Q_PunchTheClockTotalNumber", 0);
        }
        public void SetPunchTheClockTotalNumber(int number)
        {
            PlayerPrefs.SetInt("Q_PunchTheClockTotalNumber", number);
        }

        #endregion
        #region 棋盘

        /// <summary>
        /// 棋盘免费升级时间
        /// </summary>
        public string GetFreeBoardUpgrade()
        {
            // Stored as a string and returns "-1" when unset.
            return PlayerPrefs.GetString("Q_FreeBoardUpgrade", "-1");
        }
        public void SetFreeBoardUpgrade(string number)
        {
            PlayerPrefs.SetString("Q_FreeBoardUpgrade", number);
        }

        #endregion

        #region 每日任务


        /// <summary>
        /// 每日任务id
        /// </summary>
        public int GetDailyTaskID()
        {
            string playerKey;
            // DateTime.Now already has Local kind, so ToLocalTime leaves it unchanged.
            DateTime currentTime = DateTime.Now;
            currentTime = currentTime.ToLocalTime();
            // The year-month-day suffix gives each calendar day its own key, so a new day reads
            // the default 999 until a task ID is stored.
            playerKey = currentTime.ToString("yyyy-MM-dd");
            return PlayerPrefs.GetInt("Q_DailyTaskID" + playerKey, 999);
        }
        public void SetDailyTaskID(int number)
        {
            string playerKey;
            DateTime currentTime = DateTime.Now;
            currentTime = currentTime.ToLocalTime();
            playerKey = currentTime.ToString("yyyy-MM-dd");
            PlayerPrefs.SetInt("Q_DailyTaskID" + playerKey, number);
        }

        /// <summary>
        ///  各任务是否完成数组
        /// </summary>
        public string GetRandomDailyTasksID()
        {
            string playerKey;
            DateTime currentTime = DateTime.Now;
            currentTime = currentTime.ToLocalTime();
            playerKey = currentTime.ToString("yyyy-MM-dd");
            // Same per-day key scheme: a new local date returns "" until today's list is written.
            return PlayerPrefs.GetString("Q_RandomDailyTasksID" + playerKey, "");
        }
        public void SetRandomDailyTasksID(string number)
        {
            Debug.Log("每日任务数组：  "+number);
            string playerKey;
            DateTime currentTime = DateTime.Now;
            currentTime = currentTime.ToLocalTime();
            playerKey = currentTime.ToString("yyyy-MM-dd");
            PlayerPrefs.SetString("Q_RandomDailyTasksID" + playerKey, number);
        }


        /// <summary>
        ///  每日任务是否全部完成
        /// </summary>
        public int GetDailyTaskCompletionNumber()
        {
            string playerKey;
            DateTime currentTime = DateTime.Now;
            currentTime = currentTime.ToLocalTime();
            playerKey = currentTime.ToString("yyyy-MM-dd");
            // Per-day key, so the count returns 0 at the start of each local date.
            return PlayerPrefs.GetInt("Q_DailyTaskCompletionNumber" + playerKey, 0);

        }
        public void SetDailyTaskCompletionNumber(int number)
        {
            string playerKey;
            DateTime currentTime = DateTime.Now; 
            currentTime = currentTime.ToLocalTime();
            playerKey = currentTime.ToString("yyyy-MM-dd");
            // Writes under today's date. A value saved just before midnight will not be read back
            // after the date changes.
            PlayerPrefs.SetInt("Q_DailyTaskCompletionNumber" + playerKey, number);
        }

        #endregion

    }
}
