/*
 * Loads game tables from JSON text assets, reshapes some raw columns into arrays or maps, and
 * answers lookups by ID and level. Each Parse method fills one field and must run before the
 * getters that read it; nothing here calls them. Several getters read arrays held by
 * GameDataManager, and parseTable takes its column count from GameDataManager's boardArray.
 * Lookups use Find, so the first matching row wins and a missing row yields null.
 */
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
    public Dictionary<int, List<int>> BoardProbabilityDict;
    public BoardProbabilityTable boardProbabilityTable;

    /// <summary>
    /// Runs the base singleton setup first, then keeps this object alive across scene loads so
    /// parsed tables survive scene changes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this);
    }
    public List<CharacterTable> characterTables = new List<CharacterTable>();
    public List<CharacterLevelTable> characterLevelTables = new List<CharacterLevelTable>();

    public List<BoardTable> boardTables = new List<BoardTable>();
    public List<BoardLevelTable> boardLevelTables = new List<BoardLevelTable>();

    public List<LevelTable> levelTables = new List<LevelTable>();

    public List<NewBoardTable> newBoardTables = new List<NewBoardTable>();

    public List<LevelUpCostTable> levelUpCostTables = new List<LevelUpCostTable>();

    public List<CoinAdditionTable> coinAdditionTables = new List<CoinAdditionTable>();





    public void parseTable()
    {
        // Rebuilt on every call, so parsing again replaces rows instead of hitting duplicate keys
        // in Add.
        BoardProbabilityDict = new Dictionary<int, List<int>>();
        var boardProbabilityTableTxt = DataManager.Instance.LoadTxt(nameof(BoardProbabilityTable));
        boardProbabilityTable = new BoardProbabilityTable();

       var list = JsonHelper.DeserializeToList<JObject>(boardProbabilityTableTxt);
        for (int i = 0; i < list.Count; i++)
        {
            // Rows are keyed by position, whatever the JSON holds: row 0 becomes level 1, row 4
            // becomes level 5.
            int levelId = i + 1;
            List<int> probabilities = new List<int>();
            // Reads columns "1" to N, where N is the boardArray length; with three boards, keys
            // "1", "2" and "3" fill list indices 0, 1 and 2. A missing key gives null and ToString
            // throws.
            for (int j = 1; j <= GameDataManager.Instance.boardArray.Length; j++)
            {
                var probability = int.Parse(list[levelId - 1][j.ToString()].ToString());
                probabilities.Add(probability);
            }

            BoardProbabilityDict.Add(levelId, probabilities);
        }
    }

    /// <summary>
    /// 根据level找到对应的数组
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public List<int> GetBoardProbabilitys(int levelID)
    {
        List<int> probabilities = new List<int>();
        // For an absent level, TryGetValue sets the out variable to null, so the caller gets null
        // rather than the empty list made above.
        BoardProbabilityDict.TryGetValue(levelID, out probabilities);
        return probabilities;
    }

    /// <summary>
    /// 根据level找到boardID对应的概率
    /// </summary>
    /// <param name="levelID"></param>
    /// <param name="boardID"></param>
    /// <returns></returns>
    public int GetBoardProbability(int levelID, int boardID)
    {
        // boardID is a zero-based list index, so board column "1" is boardID 0; an unknown level
        // or index throws.
        return BoardProbabilityDict[levelID][boardID];
    }

    public void ParseCharacter()
    {
        var res = (Resources.Load<TextAsset>("CharacterTable")).ToString();
        characterTables = JsonHelper.DeserializeToList<CharacterTable>(res);
        for (var i = 0; i < characterTables.Count; i++)
        {
            // IDs become zero-based so GetCharacterTableByID can index the list directly; that
            // only matches when row i holds ID i+1 in the file.
            characterTables[i].ID -= 1;
            var param = characterTables[i].showAttrs.Split(',');
            // Sized from the split count, but only the first four slots are filled; fewer than
            // four values throw.
            characterTables[i].attrs = new int[param.Length];
            characterTables[i].attrs[0] = int.Parse(param[0]);
            characterTables[i].attrs[1] = int.Parse(param[1]);
            characterTables[i].attrs[2] = int.Parse(param[2]);
            characterTables[i].attrs[3] = int.Parse(param[3]);
        }
    }

    public void ParseCharacterLevel()
    {
        var res = (Resources.Load<TextAsset>("CharacterLevelTable")).ToString();
        characterLevelTables = JsonHelper.DeserializeToList<CharacterLevelTable>(res);
        for (var i = 0; i < characterLevelTables.Count; i++)
        {
            // Shifted to zero-based to match the character IDs set by ParseCharacter.
            characterLevelTables[i].characterID -= 1;
            // Gathers eight ability values in a fixed slot order: index 0 is perfectLandRange,
            // index 7 perfectLandCoin.
            characterLevelTables[i].Abilitys = new float[8];
            characterLevelTables[i].Abilitys[0] = characterLevelTables[i].perfectLandRange;
            characterLevelTables[i].Abilitys[1] = characterLevelTables[i].FlipCoin;
            characterLevelTables[i].Abilitys[2] = characterLevelTables[i].AdditionalRecovery;
            characterLevelTables[i].Abilitys[3] = characterLevelTables[i].preLandingTime;
            characterLevelTables[i].Abilitys[4] = characterLevelTables[i].turnSpeed;
            characterLevelTables[i].Abilitys[5] = characterLevelTables[i].SpeedUpTime;
            characterLevelTables[i].Abilitys[6] = characterLevelTables[i].perfectLandHealthRecovery;
            characterLevelTables[i].Abilitys[7] = characterLevelTables[i].perfectLandCoin;
        }
    }

    public void ParseLevel()
    {
        ///应用任务说明

        var res = (Resources.Load<TextAsset>("TaskTable")).ToString();
        // Level entries come from the asset named TaskTable.
        levelTables = JsonHelper.DeserializeToList<LevelTable>(res);
    }

    public void ParseBoard()
    {
        var res = (Resources.Load<TextAsset>("BoardTable")).ToString();
        newBoardTables = JsonHelper.DeserializeToList<NewBoardTable>(res);
        Debug.Log(newBoardTables);
    }

    public void ParseBoardLevelTable()
    {
        var res = (Resources.Load<TextAsset>("BoardLevelTable")).ToString();
        boardLevelTables = JsonHelper.DeserializeToList<BoardLevelTable>(res);
    }

    public void ParseLevelCostTable()
    {
        var levelCostTables = Resources.Load<TextAsset>("LevelCostTable").ToString();
        var levelCosts = JsonHelper.DeserializeToList<JObject>(levelCostTables);

        // Rows are appended without clearing levelUpCostTables, so each call adds another full set
        // and lookups keep finding the first.
        for (int i = 0; i < levelCosts.Count; i++)
        {
            LevelUpCostTable levelUpCostTable = new LevelUpCostTable();
            levelUpCostTable.ID = int.Parse(levelCosts[i]["Column1"].ToString());
            // Column1 is the row ID; Column2 to Column101 map to levels 1 to 100, e.g. Column2 is
            // level 1. Values stay strings, with trailing whitespace trimmed.
            for (int j = 2; j < 102; j++)
            {
                levelUpCostTable.IDToLevelMap.Add(j - 1, levelCosts[i]["Column" + j].ToString().TrimEnd());
            }
            levelUpCostTables.Add(levelUpCostTable);
        }

        Debug.Log(levelUpCostTables);
    }

    public void ParseCoinAdditionTable()
    {
        var res = (Resources.Load<TextAsset>("CoinAdditionTable")).ToString();
        coinAdditionTables = JsonHelper.DeserializeToList<CoinAdditionTable>(res);
        for (int i = 0; i < coinAdditionTables.Count; i++)
        {
            // level_addition is overwritten with level_clear for every row, so both fields hold
            // the same value after parsing.
            coinAdditionTables[i].level_addition = coinAdditionTables[i].level_clear;
        }
        Debug.Log(coinAdditionTables);
    }

    public CharacterTable GetCharacterTableByID(int _ID)
    {
        // Positional lookup relying on the zero-based IDs set in ParseCharacter; an out-of-range
        // ID throws.
        return characterTables[_ID];
    }
    public CharacterLevelTable GetCharacterLevelByID(int _ID, int _level)
    {
        return characterLevelTables.Find(o => o.characterID == _ID && o.LevelID == _level);
    }

    public BoardLevelTable GetBoardLevelByID(int _ID, int _level)
    {
        return boardLevelTables.Find(o => o.BoardID == _ID && o.Level == _level);
    }

    public CoinAdditionTable GetCoinAdditionTable(int _level)
    {
        return coinAdditionTables.Find(o => o.level == _level);
    }

    public Dictionary<int, string> GetLevelUpCostTable(int _ID)
    {
        // The ID must exist: Find returns null for a missing one, and reading IDToLevelMap from it
        // throws.
        return levelUpCostTables.Find(o => o.ID == _ID).IDToLevelMap;
    }

    public string GetLevelUpCostTable(int _ID, int _level)
    {
        // A missing ID returns the string "1" instead of throwing; a known ID with a level outside
        // 1 to 100 still throws KeyNotFoundException.
        if (levelUpCostTables.Find(o => o.ID == _ID) == null)
        {
            Debug.Log("找不到对应的消耗数值");
            return "1";
        }
        return levelUpCostTables.Find(o => o.ID == _ID).IDToLevelMap[_level];
    }

    public int GetPlayerExp(int num)
    {
        // The level must be present in PlayerEXP, since exp is read from the found entry without a
        // check.
        return Array.Find(Singleton<GameDataManager>.Instance.PlayerEXP, o => o.level == num).exp;
    }

    public PlayerExp GetPlayerClass(int num)
    {
        return Array.Find(Singleton<GameDataManager>.Instance.PlayerEXP, o => o.level == num);

    }

    public int GetLevelExp(int id)
    {
        return Array.Find(Singleton<GameDataManager>.Instance.NewLevelConfigurationTableArray, o => o.levelid == id).exp;
    }

    public NewLevelConfigurationTable LevelConfiguration(int id)
    {
        return Array.Find(Singleton<GameDataManager>.Instance.NewLevelConfigurationTableArray, o => o.levelid == id);
    }

    public PlayerSkill GetPlayerSkill(int id)
    {
        return Array.Find(Singleton<GameDataManager>.Instance.PlayerSkills, o => o.id == id);
    }

    public EndLessLevelTask GetEndLevelTask(int id)
    {
        return Array.Find(Singleton<GameDataManager>.Instance.EndLessLevelTaskArray, o => o.task_id == id);
    }

    public EndLessLevelTask GetEndLessLevelTaskDifficult()
    {
        var dis = LevelManager.Instance.dataManager.GetDistance();
        // Distance picks the difficulty: below 5000 is 1, 5000 through 10000 inclusive is 2, above
        // that is 3; 7500 gives 2 and 10001 gives 3.
        var diff = dis < 5000 ? 1 : dis >= 5000 && dis <= 10000 ? 2 : 3;
        EndLessLevelTask[] arr = Array.FindAll(Singleton<GameDataManager>.Instance.EndLessLevelTaskArray, o => o.difficulty == diff);
        // The integer Random.Range excludes its upper bound, so any matching task can be picked;
        // with no matches, arr[0] throws.
        return arr[UnityEngine.Random.Range(0, arr.Length)];
    }

}
