/*
 * Defines the serializable records for boards, chapters, chapter levels, tutorials, gallery images
 * and ad boxes, plus the lookups and level math that run over them. BoardData keeps a level and
 * the coefficients a and b, and AddLevel recomputes its coin and per-second earning values from
 * them. ChapterData and Chapter find chapters by ID and order them through a fixed table that maps
 * chapter IDs to sort positions. Tutorial keeps its completion flags in PlayerPrefs rather than in
 * its fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiveVex;
using MoreMountains.Tools;

/// <summary>
/// Per-board record. Its level drives the derived values CoinAdition and perEarning, and power and
/// defense are levelled separately through AddLevel(int).
/// </summary>
[Serializable]
public class BoardData  {
    public enum BoardType
    {
        NORMAL=0, MAGIC, RARE
    }

    public enum BuyType
    {
        COIN = 0, JEWEL, CHAPTER
    }

    public enum BoardAbilityType
    {
        Power = 0, Defense, MaxHealth, Landing, FlipCoin, DamageReduction, AdditionalRecovery, LandingFeverTime
    }

    public int ID;
    public int index;
    public bool isBuy;
    public BoardType boardType;
    public string prefabPath;
    public string effectPrefabPath;
    public BuyType buyType;
    public string price;

    public string name;

    public int level = 1;

    public float perEarning = 1;

    public float levelCoinReward;

    public int stars;
    public int unlockLevel;

    public float CoinAdition = 1;

    public BoardAbilityObj power;
    public BoardAbilityObj defense;
    /// <summary>
    /// Shared static array of boards; nothing in this class fills or reads it.
    /// </summary>
    public static BoardData[] boardArray;
    public BoardState boardState;


    // Upgrade
    public int MaxLevel = 30;
    /// <summary>
    /// Indexed by the target level (level + 1) in GetNeededMoney. The leading 0 and the 1000 step
    /// between entries are read as plain data.
    /// </summary>
    [NonSerialized]
    public int[] levelUpPriceTable = new int[] { 0, 3000, 4000, 5000, 6000, 7000, 8000, 9000 };
    public int perEarningPerLevel = 10;
    public int coinRewardPerLevel = 10;

    /// <summary>
    /// a is the level-1 value and b the per-level increase in the linear formulas of the
    /// Calculation methods and their ByNext versions.
    /// </summary>
    public float a;
    public float b;
    public float c;
    public float d;

    public string smaillIcon = "icon_draw";
    public string bigIcon = "icon_bigDraw";
    public bool isUnLuck;
    public int VideoCount;


    #region > 临时修改 - 新UI数据

    // 技能名称
    [NonSerialized]
    public Dictionary<BoardAbilityType, string> abilityTitleKeyTable = new Dictionary<BoardAbilityType, string>()
    {
        { BoardAbilityType.MaxHealth, "t039" },
        { BoardAbilityType.Landing, "t034" },
        { BoardAbilityType.FlipCoin, "t035" },
        { BoardAbilityType.DamageReduction, "t036" },
        { BoardAbilityType.AdditionalRecovery, "t037" },
        { BoardAbilityType.LandingFeverTime, "t038" },
    };

    // 技能类型
    [NonSerialized]
    public BoardAbilityType[] abilityTypeTable = new BoardAbilityType[] 
    {
        BoardAbilityType.MaxHealth,
        BoardAbilityType.Landing,
        BoardAbilityType.FlipCoin,
        BoardAbilityType.DamageReduction,
        BoardAbilityType.AdditionalRecovery,
        BoardAbilityType.LandingFeverTime,
        BoardAbilityType.Landing,
    };

    // 技能表格
    [NonSerialized]
    public float[] abilityTable = new float[] 
    {
        10,3,2,-3,1,0.5f, 
        3,20,6,4,-5,2,0.7f , 
        30,8,6,-7,3,1,-8 ,
        15,4,3,-4,23,2,0.6f
    };

    // 技能数据
    public float GetAbility()
    {
        // The board's own index selects the entry, so each board reads exactly one number from the
        // flat table; an index past the end gives 0.
        if(abilityTable.Length > index)
        {
            return abilityTable[index];
        }

        return 0;
    }

    // 技能类型
    public BoardAbilityType GetAbilityType()
    {
        // Uses the same index as GetAbility. An index past the end falls back to MaxHealth.
        if (abilityTypeTable.Length > index)
        {
            return abilityTypeTable[index];
        }

        return BoardAbilityType.MaxHealth;
    }

    #endregion

    /// <summary>
    /// 接回饋的金幣數量
    /// </summary>
    public float CoinRewardByNext {
        get {
            // Adds one flat step of coinRewardPerLevel (10 by default) to the current reward, e.g.
            // 50 + 10 = 60.
            return levelCoinReward + coinRewardPerLevel;
        }
    }

    /// <summary>
    /// 要升級需要的金額
    /// </summary>
    /// <returns></returns>
    public int GetNeededMoney() {
        // With the 8-entry table, level 1 gives 4000 and level 6 gives 9000; from level 7 up,
        // level + 1 is out of range and the result is 0.
        if (level + 1 < levelUpPriceTable.Length)
        {
            return levelUpPriceTable[level + 1];
        }
        return 0;
    }

    /// <summary>
    /// level is raised first so the recalculations below already see the new level.
    /// </summary>
    public void AddLevel() {
        level++;
        CalculationCoinAdition();
        CalculationPrice();
        CalculationPerEarning();
    }

    /// <summary>
    /// 指定类型的滑板等级加1
    /// </summary>
    /// <param name="_type">类型 0 力量 1 防守</param>
    public void AddLevel(int _type)
    {
        // 0 levels power and 1 levels defense. Any other value changes nothing, but the board data
        // is still saved.
        if (_type == 0)
        {
            power.AddLeveL(ID);
        }
        else if (_type == 1)
        {
            defense.AddLeveL(ID);
        }

        Singleton<DataManager>.Instance.SaveBoardData();
    }

    public void CalculationCoinAdition()
    {
        // Linear in level, e.g. a = 1, b = 0.5 at level 3 gives 1 + 2 * 0.5 = 2.
        CoinAdition = (a + (level - 1) * b);
    }

    public void CalculationPerEarning()
    {
        // Same coefficient as CoinAdition, scaled by about 0.5556; a coefficient of 2 gives about
        // 1.111.
        float value = (a + (level - 1) * b) * 20000f * 10f * 1.2f / 24f / 3600f / 5f;
        perEarning = value;
    }

    public int  CalculationCoinAditionByNext()
    {
        // Uses level instead of level - 1, so it gives the value after the next AddLevel,
        // truncated: a = 1, b = 0.5, level 3 gives 2.5, returned as 2.
        return (int)(a + level * b);
    }
    public float PerEarningByNext()
    {
        // Next level's coefficient times 20000*10*1.2/24/3600/5 ≈ 0.5556, matching
        // CalculationPerEarning.
        return (a + level * b) * 20000f * 10f * 1.2f / 24f / 3600f / 5f;
    }
    public void CalculationPrice()
    {
    }

    public Sprite GetSmaillSprite() {

        if (Singleton<GameDataManager>.Instance.BoardSprteAssets == null) {
            Debug.LogError("the BoardSprteAssets is Null");
        }

        // Looks up the entry whose name equals smaillIcon in the small-sprite list of
        // GameDataManager's sprite assets.
        EditorBoardSprteAssets.BoardSprite bs = Singleton<GameDataManager>.Instance.BoardSprteAssets.boardSprites.Find(o => o.name == smaillIcon);

        if (bs == null) {
            Debug.LogError(string.Format("the BoardSprteAssets is Null. smaillIcon:{0}", smaillIcon));
        }

        return bs.sprite;
    }

    public Sprite GetBigSprite() {

        if (Singleton<GameDataManager>.Instance.BoardSprteAssets == null) {
            Debug.LogError("the BoardSprteAssets is Null");
        }

        // Same lookup as GetSmaillSprite, but in the big-sprite list and keyed by bigIcon.
        EditorBoardSprteAssets.BoardSprite bs = Singleton<GameDataManager>.Instance.BoardSprteAssets.boardBigSprites.Find(o => o.name == bigIcon);

        if (bs == null) {
            Debug.LogError(string.Format("the BoardSprteAssets is Null. smaillIcon:{0}", bigIcon));
        }

        return bs.sprite;
    }

    #region Boardlevel

    /// <summary>
    /// 根据当前板子的idx 和等级，返回下一等级的板子数据
    /// </summary>
    public BoardLevelTable GetNextLevelInfo() 
    {

        // Passes the board index and the current level to TableManager, which returns the level
        // row.
        return MoreMountains.Tools.Singleton<TableManager>.Instance.GetBoardLevelByID(index,level);
    }
    #endregion
}

/// <summary>
/// Holds the chapter list and answers lookups, sorting and progress totals over it.
/// </summary>
public class ChapterData
{
    public float version;
	public List<Chapter> chapterList;

	public Chapter GetChapterByID( int chapterID ) {
		// Linear scan by chapterID; the first match wins and a missing ID gives null.
		for ( int i = 0; i < chapterList.Count; i++ ) {
			if ( chapterList[ i ].chapterID == chapterID ) {
				return chapterList[ i ];
			}
		}

		return null;
	}

	public int GetUIOrderIndexByID( int chapterID ) {
		// Returns the chapter's current position in the list, so the answer depends on whether
		// SortBySortingOrder has run. When no chapter matches, the result is 1.
		for ( int i = 0; i < chapterList.Count; i++ ) {
			if ( chapterList[ i ].chapterID == chapterID ) {
				return i;
			}
		}

		return 1;
	}

	public void SortBySortingOrder() {
		// List.Sort uses Chapter.CompareTo, so the chapters end up ordered by MySortingOrder.
		chapterList.Sort();
	}

	public int GetTotalCompleteImageCount() {
		int count = 0;
		foreach ( Chapter a in chapterList ) {
			// Each chapter counts only images that are complete and whose reward is not yet taken.
			count += a.GetCompleteButNotRewardedImageCount();
		}

		return count;
	}

	public float GetTotalCompleteProgressPercent() {
		float curDistance = 0;
		float goalDistance = 0;

		foreach ( Chapter a in chapterList ) {
            // Infinity-mode chapters have no finite goal, so they are left out of both totals.
            if ( a.isInfinityMode == false ) {
                // Clamping keeps distance past a goal from making up for an unfinished chapter.
                // For example, goals 3000 and 3000 with bests 4000 and 1500 give (3000 + 1500) /
                // 6000 * 100 = 75.
                float f = Mathf.Clamp( a.highDistance, 0, a.goalDistance );
				curDistance += f;
				goalDistance += a.goalDistance;
			}
		}
		return (curDistance / goalDistance) * 100;
	}

	public static string GetSceneName( int sceneIndex ) {
		string sceneName = "arctic";

		// Indices 0 to 6 map to fixed scene names; any other index keeps the "arctic" default.
		switch ( sceneIndex ) {
			case 0:
				sceneName = "arctic";
				break;
			case 1:
				sceneName = "korea";
				break;
			case 2:
				sceneName = "china";
				break;
			case 3:
				sceneName = "japan";
				break;
			case 4:
				sceneName = "egypt";
				break;
			case 5:
				sceneName = "italy";
				break;
			case 6:
				sceneName = "sea";
				break;
		}

		return sceneName;
	}
}

[Serializable]
public class ChapterLevel
{
    public int LevleID;

    //章节编号
    public int chapterID;

    //赢得星星数
    public int stars;

    //章节名称
    public string chapterName;

    //上个关卡的通关累积难度, 赢得该关卡星星数=各难度数*想要赢得关卡星星数
    public int[] difficultys;

    //是否已解锁
    public bool isUnLuck;

    //是否已通关
    public bool isPass;

    //是否是无尽模式
    public bool isInfinityMode;

    /// <summary>
    /// 开启当前关卡需要从任务表中所需要的任务 -1 为没有该字段初始化成功 在进入关卡时要更新此数组/字段
    /// </summary>
    public int[] TaskIDs;

    /// <summary>
    /// 道具失效的时间点10s
    /// </summary>
    public int failTimer;

    /// <summary>
    /// 滑板道具对象池 提升防御值
    /// </summary>
    public int videoDefenseValue;

    /// <summary>
    /// 滑板道具对象池 扣血
    /// </summary>
    public int healthDamage;

    /// <summary>
    /// 滑板道具对象池 回血
    /// </summary>
    public int healthRecovery;

    /// <summary>
    /// 随机落地特效对象池
    /// </summary>
    public int random;

    /// <summary>
    /// 滑板合体成功 提升攻击值
    /// </summary>
    public int videoSucceed;

    /// <summary>
    /// 滑板合体失败 
    /// </summary>
    public int videoDefeated;

    /// <summary>
    /// 关卡中需求的任务种类
    /// </summary>
    public int[] taskIdArr;

    /// <summary>
    /// 一次Seppd的难度递增
    /// </summary>
    public int seppd;

    /// <summary>
    /// 滑板合体成功 提升攻击值
    /// </summary>
    public int powerIncrease;

    /// <summary>
    /// 吃到小球 哪些 减少多少血量
    /// </summary>
    public int powerReduce;

    /// <summary>
    /// 关卡地图ID
    /// </summary>
    public int levelMap;

    public int id;

    //当前章节目标距离
    public int goalDistance = 650;

    //历史最大距离
    public int highDistance;

    public int highScore;

}
/// <summary>
/// A chapter's progress and purchase state. Its ID maps through the static sorting table to a
/// display order and a scene name.
/// </summary>
[System.Serializable]
public class Chapter : IComparable
{
    public int goalDistance = 3000;
    public int chapterID;
    public string chapterName;
    public float chapterBestScore;
    public bool isPurchased;
    public BuyType buyType;
    public int price;
    public int coinPrice;
    public int difficulty = 0;
    public List<GalleryImage> galleryImageList;
    public float highDistance = 0;
    public float highScore;
    public bool isInfinityMode = false;
    /// <summary>
    /// Static chapter set used by GetChapterByID and GetPrevChapter; it has to be assigned before
    /// those run.
    /// </summary>
    public static Chapter[] chapterArray;

    public static string[] sceneNameSorted = new string[] { "Arctic", "Seoul", "China", "Japan", "Egypt", "Italy", "Sea","Neo City" };
    /// <summary>
    /// Indexed by chapterID, giving that chapter's sort position. The table holds each value 0 to 7
    /// once, so every position maps back to exactly one ID.
    /// </summary>
    private static int[] sorting = new int[] { 0, 2, 3, 4, 5, 6, 1,7 };

    public int MySortingOrder {
        get {
            // A chapterID outside 0 to 7 throws IndexOutOfRangeException.
            return sorting[chapterID];
        }
    }

    public string MySceneName {
        get {
            // sceneNameSorted is indexed by sort position: chapterID 6 has position 1 and gives
            // "Seoul", while chapterID 1 has position 2 and gives "China".
            return Chapter.sceneNameSorted[sorting[chapterID]];
        }
    }

	public int GetNextChapterID() {
		// Wraps around after the last position: chapterID 7 (position 7) gives position 0, whose
		// ID is 0. chapterID 6 (position 1) gives position 2, whose ID is 1.
		int index = ( this.MySortingOrder + 1 ) % sorting.Length;
		int id;

		// Reverse lookup from sort position to ID. Because the table is a permutation, the loop
		// always breaks before id reaches sorting.Length.
		for ( id = 0; id < sorting.Length; id++ ) {
			if ( sorting[ id ] == index ) {
				break;
			}
		}

		return id;
	}

	public int GetPrevChapterID() {
		int index = this.MySortingOrder - 1;
		// There is no wrap here: the first chapter in order (ID 0) returns its own ID.
		if ( index < 0 ) {
			index = 0;
		}
		int id;

		for ( id = 0; id < sorting.Length; id++ ) {
			if ( sorting[ id ] == index ) {
				break;
			}
		}

		return id;
	}

	public static Chapter GetPrevChapter(int chapterID) {
		// Checked first because GetChapterByID would otherwise dereference a null array.
		if ( chapterArray == null ) {
			return null;
		}

		Chapter c = GetChapterByID( chapterID );
		if ( c == null ) {
			return null;
		}

		return Chapter.GetChapterByID( c.GetPrevChapterID() );
	}

	public static Chapter GetChapterByID( int chapterID ) {
		// Unlike GetPrevChapter, this does not check chapterArray for null.
		for ( int i = 0; i < chapterArray.Length; i++ ) {
            if ( chapterArray[ i ].chapterID == chapterID ) {
                return chapterArray[ i ];
            }
        }

        return null;
    }

    public bool IsClear() {
        // Cleared once the best distance reaches the goal; exactly equal counts.
        if ( highDistance >= goalDistance ) {
            return true;
        }

        return false;
    }

	public int CompareTo( System.Object obj ) {
		if ( obj is Chapter ) {
			return MySortingOrder.CompareTo( ( obj as Chapter ).MySortingOrder );
		} else {
			// Only Chapter objects can be compared, so sorting a list of mixed types throws here.
			throw new ArgumentException( "Object is not a Chapter" );
		}
	}

	public int GetCompleteButNotRewardedImageCount() {
		int count = 0;
		foreach ( GalleryImage gi in galleryImageList ) {
			if ( gi.isRewardGot == false && gi.IsComplete() ) {
				count++;
			}
		}
		return count;
	}
}

/// <summary>
/// Tutorial steps whose completion is kept in PlayerPrefs instead of in fields, so it persists
/// across sessions.
/// </summary>
public class Tutorial
{
    const string key = "IsTutorialComplete";

    static Tutorial[] array;
    public int index;

    public static Tutorial[] GetTutorialArray()
    {
        if (array == null)
        {
            // Created lazily on first access with one tutorial, index 0.
            array = new Tutorial[1];

            for (int i = 0; i < 1; i++)
            {
                array[i] = new Tutorial();
                array[i].index = i;
            }
        }

        return array;
    }


    public bool IsComplete
    {
        get
        {
            // The key is the prefix followed by the index, e.g. "IsTutorialComplete0". Only a
            // stored 1 counts as complete, and a missing key reads as 0.
            if (PlayerPrefs.GetInt(string.Format("{0}{1}", key, index), 0) == 1)
            {
                return true;
            }
            return false;
        }

        set
        {
            PlayerPrefs.SetInt(string.Format("{0}{1}", key, index), value == true ? 1 : 0);
        }
    }

    public static Tutorial GetTutorial(int index)
    {
        // An index at or past the array length gives null.
        if (index < GetTutorialArray().Length)
        {
            return GetTutorialArray()[index];
        }
        return null;
    }

    /// <summary>
    /// 永远可以获得一个非空的新说，如果都没完成，则是第一个
    /// </summary>
    public static Tutorial GetCurrentTarget()
    {
        for (int i = 0; i < GetTutorialArray().Length; i++)
        {
            if (!GetTutorialArray()[i].IsComplete)
            {
                return GetTutorialArray()[i];
            }
        }

        // When every tutorial is complete, the last one is returned, so the result is never null.
        return GetTutorialArray()[GetTutorialArray().Length - 1];
    }

    public static bool IsAllComplete()
    {
        bool allComplete = true;

        for (int i = 0; i < GetTutorialArray().Length; i++)
        {
            if (!GetTutorialArray()[i].IsComplete)
            {
                allComplete = false;
                break;
            }
        }

        return allComplete;
    }

    public static void SetAllComplete()
    {
        for (int i = 0; i < GetTutorialArray().Length; i++)
        {
            // Each assignment writes one PlayerPrefs entry.
            GetTutorial(i).IsComplete = true;
        }
    }
}

[Serializable]
public class GalleryImage
{
    public int ID;
    public string name;
    public string artist;
    public int year;
    public REWARD_TYPE rewardType;
    public int rewardAmount;
    public bool isRewardGot;
    public string imagePath;
    public List<GalleryImagePiece> pieceList;

    public enum REWARD_TYPE
    {
        COIN = 0, JEWEL
    }
    /// <summary>Names of the REWARD_TYPE values that callers compare rewardType with.</summary>
    public static class RewardType
    {
        public const REWARD_TYPE COIN = REWARD_TYPE.COIN, Coin = REWARD_TYPE.COIN, JEWEL = REWARD_TYPE.JEWEL, Jewel = REWARD_TYPE.JEWEL;
    }
    /// <summary>
    /// An image counts as complete when every piece is collected; an empty piece list gives 0 == 0
    /// and counts as complete.
    /// </summary>
    public bool IsComplete() {
		int count = 0;
		foreach ( GalleryImagePiece a in pieceList ) {
			if ( a.isCollected ) {
				count++;
			}
		}
		if ( count == pieceList.Count ) {
			return true;
		}

		return false;
	}
    public void SetPieceID() {
        foreach (GalleryImagePiece gi in pieceList)
        {
            // Copies this image's ID into every piece; parentImage is not set here.
            gi.galleryImageID = this.ID;
        }
    }
}

[Serializable]
public class GalleryImagePiece
{
	public int galleryImageID;
	public int pieceID;
	public bool isCollected = false;
    public GalleryImage parentImage;
}

/// <summary>
/// Pairs a gallery image with one chosen piece of it.
/// </summary>
public class GalleryPieceParentPare {
	public GalleryImage imageParent;
	public GalleryImagePiece selectedPiece;

	public GalleryPieceParentPare( GalleryImage imageParent, GalleryImagePiece selectedPiece ) {
		this.imageParent = imageParent;
		this.selectedPiece = selectedPiece;
	}
}

public class AdBox
{
    public enum AdBoxType
    {
        Min5=0, Min30, Min120, Min360,
        // Other names of the four boxes; Max is their count.
        Hour2 = Min120, Hour6 = Min360, None = Min5, Max = 4
    }
    public int type;
    /// <summary>
    /// Compared with the output of MiveVexUtil.ToJavascriptTicks, so endDate is expected in that
    /// same tick unit.
    /// </summary>
    public long startDate;
    public long endDate;

	//根据当前的宝箱状态，返回改宝箱是否可开启
	public bool IsOpenable() {
		// The box opens once the current UTC time reaches endDate, with equality included.
		return MiveVexUtil.ToJavascriptTicks( System.DateTime.UtcNow ) >= endDate;
	}
}

public class AdBoxReward
{
    public int ID;

    //类型
    public int type;

    //金币
    //钻石
    public int coin;
    public int jewel;




    /// <summary>
    /// 滑板解锁Index
    /// </summary>
    public int boardIndex;

    /// <summary>
    /// 人物解锁index
    /// </summary>
    public int characterIndex;
}
