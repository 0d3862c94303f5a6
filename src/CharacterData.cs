/*
 * Serializable per-character record of stats, purchase data and skill levels, with properties that
 * turn those fields into gameplay values. Ability values come from parallel arrays: some members
 * index them with the selected `index`, others with an AbilityType value minus 3 or with
 * defaultAbilityIndex minus 4. Skill numbers and next-level stats are read from the TableManager
 * singleton by ID, and UpdateSkillInfo writes prices back into the PlayerSkill object that the
 * lookup returns.
 */
using System;
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

[Serializable]
public class CharacterData
{
    /// <summary>
    /// GetNeededMoney reads entry ClampedLevel + 1, so entry 0 is never read there and levels past
    /// the end of the table cost 0.
    /// </summary>
    public int[] levelUpPriceTable = new int[] { 0, 3500, 7500, 14000, 29000, 48000, 80000, 30 };
    public string[] abilityTitleKeyTable = new string[] { "t034", "t035", "t036", "t037", "t038" };          

    [Serializable]
    public enum AbilityType
    {
        /// <summary>
        /// Values start at 3, and GetAbility, SetAbility and AbilityByNextLevel subtract 3 to get a
        /// table slot, so PerfectLandRange maps to slot 0.
        /// </summary>
        PerfectLandRange = 3,
        FlipCoin = 4,
        AdditionalRecovery = 5,
        preLandingTime = 6,
        TurnSpeed = 7,
        SpeedUPTime = 8,
        PerfectLandHealthRecovery = 9,
        perfectLandCoin = 10,
        LandingFeverTime = 11
    }

    public enum BuyType
    {
        COIN = 0,
        JEWEL = 1
    }

    public enum PlayerType
    {
        NORMAL = 0,
        MAGIC = 1,
        RARE = 2
    }

    /// <summary>
    /// Static, so all characters share one cap, read by ClampedLevel and IsMaxLevel.
    /// </summary>
    public static int maxLevel = 70;

    public int ID;
    public int index;
    public int level = 1;
    public bool isBuy = false;
    public int comboCoin = 1;
    //스킬 계산
    public int FirstSkillLevel=1;
    public int SecondskillLevel=1;
    public int healthValuePerLevel = 10;

    public PlayerType playerType;
    public BuyType buyType;
    public string prefabPath;       // 프리팹의 실제 리소스 폴더상의 위치
    public string uiPrefabPath;       // 캐릭터 선택 UI의 3d모델 오브젝트의 프리팹 리소스폴더 위치
    public int price;
    public int jewelPrice;
    public string name;                 // 캐릭터의 이름
    public string detail;               // 캐릭터의 설명
    public int health;                  // 캐릭터의 체력
    public int defense;                 // 캐릭터의 방어력
    public int perfectLandRange;       // 더블획득 범위
    public int defaultAbilityIndex;    // 캐릭터 기본 어빌리티 인덱스
    public int cornering;
    public int specialAbilityIndex;
    /// <summary>
    /// Seven entries read by MyAbilityType with the selected index; PerfectLandRange and
    /// LandingFeverTime are not in the list.
    /// </summary>
    public AbilityType[] abilityType = new AbilityType[]
    {AbilityType.FlipCoin,AbilityType.AdditionalRecovery,AbilityType.preLandingTime,AbilityType.TurnSpeed,AbilityType.SpeedUPTime,AbilityType.PerfectLandHealthRecovery, AbilityType.perfectLandCoin
    };
    /// <summary>
    /// Eight slots, read by AbilityType minus 3 in GetAbility and SetAbility, by the selected index
    /// in AbilityDefaultValue, and by defaultAbilityIndex minus 4 in GetDefaultAbility.
    /// </summary>
    public float[] abilityTable = new float[] {40, 3, 50,3,1.5f,1,1,1 }; // 캐릭터 어빌리티상승 테이블
    public float[] abilityValuePerLevel = new float[] { 3, 1, -2,0.5f,0.15f };   // 레벨당 어빌리티 상승 테이블
    public int[] showAbilitys = new int[] { 0, 1, 2, 3 };
    public int unlockLevel;

    /// <summary>
    /// Adds the character's own defense to the defense value of the board whose index is stored in
    /// the user's selectedBoardIndex.
    /// </summary>
    public int AllDefense
    {
        get
        {
            return this.defense+Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).defense.value;
        }
    }
    /// <summary>
    /// Base value plus one increment per level above 1, so level 1 adds nothing; e.g. base 10,
    /// increment 2 and FirstSkillLevel 3 give 10 + 2 × 2 = 14.
    /// </summary>
    public float FirstSkillNum
    {
        get
        {
            return Singleton<TableManager>.Instance.GetPlayerSkill(ID).first_skill_num+((FirstSkillLevel-1) * Singleton<TableManager>.Instance.GetPlayerSkill(ID).first_skill_add);
        }
    }
    public float SecondSkillNum
    {
        get
        {
            return Singleton<TableManager>.Instance.GetPlayerSkill(ID).second_skill_num+((SecondskillLevel-1) * Singleton<TableManager>.Instance.GetPlayerSkill(ID).second_skill_add);
        }
    }
    public PlayerSkill Skill
    {
        get
        {
            return Singleton<TableManager>.Instance.GetPlayerSkill(ID);
        }
    }

    public int FirstValue
    {
        get
        {
            return 20;
        }
    }

    /// <summary>
    /// When x is 1, every "Y" in the first description becomes FirstSkillNum; any other x uses the
    /// second description and replaces "X" with SecondSkillNum.
    /// </summary>
    public string SkillDesc(int x)
    {
        if (x == 1)
        {
            return Skill.first_skill_desc.Replace("Y", FirstSkillNum.ToString());
        }
        else
        {
            return Skill.second_skill_desc.Replace("X", SecondSkillNum.ToString());
        }
       
    }

    /// <summary>
    /// Prices come from the cost table at the skill levels current at call time; Int32.Parse throws
    /// a FormatException if the table returns non-numeric text.
    /// </summary>
    public void UpdateSkillInfo()
    {
        this.Skill.unlock_level = 0;
        jewelPrice = Skill.price;
        this.Skill.first_skill_price = Int32.Parse(Singleton<TableManager>.Instance.GetLevelUpCostTable(this.Skill.first_skill_costid,FirstSkillLevel));
        this.Skill.second_skill_price= Int32.Parse(Singleton<TableManager>.Instance.GetLevelUpCostTable(this.Skill.second_skill_costid,SecondskillLevel));

    }

    
    #region Ability
    /// <summary>
    /// 레벨을 0~maxLevel 범위로 제한.
    /// </summary>
    public int ClampedLevel
    {
        get
        {
            // Keeps lookups in range: level -2 reads as 0, level 80 as 70.
            return Mathf.Clamp(level, 0, maxLevel);
        }
    }
    public bool IsMaxLevel()
    {
        return level >= maxLevel;
    }

    /// <summary>
    /// 캐릭터의 체력 초기값
    /// </summary>
    public int HealthDefaultValue
    {
        get
        {
            return health;
        }
    }

    /// <summary>
    /// 현재 레벨로 체력 증가 값.
    /// </summary>
    public float HealthAddedValueByLevel
    {
        get
        {
            return healthValuePerLevel * ClampedLevel;
        }
    }

    /// <summary>
    /// 현재 레벨의 체력 값
    /// </summary>
    public float MaxHealthByCurrentLevel
    {
        get
        {
            return health;
        }
    }

    /// <summary>
    /// 새로운 레벨로 업그레이드시, 변화되는 체력 값
    /// </summary>
    public float MaxHealthByNextLevel
    {
        get
        {
            return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level + 1).health;
        }
    }

    /// <summary>
    /// 선택된 인덱스를 통해 계산한, 캐릭터의 현재 능력치 타입
    /// </summary>
    public AbilityType MyAbilityType
    {
        get
        {
            return abilityType[index];
        }
    }

    /// <summary>
    /// 캐릭터의 선택된 능력치 초기값
    /// </summary>
    public float AbilityDefaultValue
    {
        get
        {
            return abilityTable[index];
        }
    }

    /// <summary>
    /// 현재 레벨로 능력치 증가 값.
    /// </summary>
    public float AbilityAddedValueByLevel
    {
        get
        {
            return abilityValuePerLevel[index] * ClampedLevel;
        }
    }

    /// <summary>
    /// 현재 레벨의 능력치 값
    /// </summary>
    public float MaxAbilityByCurrentLevel
    {
        get
        {
            return AbilityDefaultValue + AbilityAddedValueByLevel;
        }
    }

    /// <summary>
    /// 새로운 레벨로 업그레이드시, 변화되는 능력치 값
    /// </summary>
    public float MaxAbilityByNextLevel
    {
        get
        {
            // Same formula one level higher: index 0 at level 2 gives 40 + 3 × 3 = 49, against 46
            // from MaxAbilityByCurrentLevel.
            return AbilityDefaultValue + (abilityValuePerLevel[index] * (ClampedLevel + 1));
        }
    }



    /// <summary>
    /// 캐릭터의 능력치를 부릅니다.
    /// </summary>
    public string AbilityTitle()
    {
        // Returns null when the lookup yields the "-" missing marker, because no default string is
        // passed.
        return LanguageManager.GetCurrentLanguageByCountryCode(abilityTitleKeyTable[index]);
    }
    #endregion

    #region Level & Coin
    public int GetNeededMoney()
    {
        var needMoney = 0;

        // Strict less-than against the table length of 8, so ClampedLevel 7 or more returns 0;
        // level 1 reads entry 2, which is 7500.
        if (ClampedLevel + 1 < levelUpPriceTable.Length)
            needMoney = levelUpPriceTable[ClampedLevel + 1];
        else
            needMoney = 0;

        return needMoney;
    }

    /// <summary>
    /// MemberwiseClone is shallow: arrays such as abilityTable are shared, so SetAbility on the
    /// clone also changes the original.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion
    #region levelUp
    public int DefenseByNextLevel()
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level+1).defense;
    }
    public int PerfectLandRangeByNextLevel()
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level + 1).perfectLandRange;
    }
    public int ComboCoinByNext()
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level + 1).ComboCoin;
    }


    public float AbilityByNextLevel(int abilityType)
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level+1).Abilitys[abilityType- 3];
    }
    #endregion

    /// <summary>
    /// Writes slot type minus 3, so type 3 writes abilityTable[0]; only values 3 to 10 fit the
    /// eight slots.
    /// </summary>
    public void SetAbility(int abilityType,float _value)
    {
        this.abilityTable[abilityType - 3] = _value;        
    }



    // 현재 레벨의 능력치를 가져옴
    public float GetAbility(AbilityType abilityType)
    {
        var ability =
            abilityTable[((int)abilityType-3)];

        // Three types add a fixed bonus: FlipCoin reads slot 1 and returns 3 + 3 = 6,
        // AdditionalRecovery 50 + 50 = 100, perfectLandCoin 1 + 40 = 41.
        if (abilityType == AbilityType.perfectLandCoin)
            ability += 40f;
        if (abilityType == AbilityType.FlipCoin)
            ability += 3f;
        if (abilityType == AbilityType.AdditionalRecovery)
            ability += 50f;
        

        return ability;
    }

    /// <summary>
    /// Offset here is 4, not 3, so defaultAbilityIndex 4 reads abilityTable[0].
    /// </summary>
    public float GetDefaultAbility()
    {
        return abilityTable[defaultAbilityIndex - 4];
    }

    public float GetDefaultAbilityByNext()
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level + 1).Abilitys[defaultAbilityIndex - 4];
    }

    /// <summary>
    /// Passes level itself, so this returns the table row for the current level.
    /// </summary>
    public CharacterLevelTable GetNextLevelInfo()
    {
        return Singleton<TableManager>.Instance.GetCharacterLevelByID(ID, level);
    }
}
