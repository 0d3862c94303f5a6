/*
 * Keeps lifetime achievement statistics in PlayerPrefs, with each method both writing and reading.
 * A nonzero x records an event, while the default 0 just returns the current value. Stored totals
 * grow through SetIntData, which adds, or SetMaxData, which keeps the highest value. Counts of
 * boards, characters and puzzle pieces are computed live from GameDataManager. Several methods
 * also update and save the matching field of MissionQuest's DailyTaskClass, which is how the daily
 * tasks get their numbers.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using MiveVex;

public class clsUserAchievement : MonoBehaviour
{
    /// <summary>
    /// Prefix on every stored statistic key.
    /// </summary>
    private const string Acc = "accumulative";
    private const string Ss = "simpleSentence";
    /// <summary>
    /// 累计签到天数
    /// </summary>
    /// <returns></returns>
    public static int LogIn(int x = 0)
    {
        // A nonzero x records a sign-in at most once per local date, by comparing against the last
        // stored date. x is added to the count. For example, LogIn(1) on a new day adds 1, and a
        // second call that day only logs.
        if (x != 0)
        {
            string oldTime = PlayerPrefs.HasKey("LogIn_time_now") ? PlayerPrefs.GetString("LogIn_time_now") : "";
            string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
            if (dataSignIn != oldTime)
            {
                // The log reads the count before it is incremented.
                Debug.Log("自动签到成功，当前签到天数为：" + SetIntData(Acc + "Accumulative_LogIn"));
                SetIntData(Acc + "Accumulative_LogIn", x);
                PlayerPrefs.SetString("LogIn_time_now", dataSignIn);
            }
            else
            {
                Debug.Log("自动签到失败，今天已经签过到了，当前签到天数为：" + SetIntData(Acc + "Accumulative_LogIn"));
            }

        }
        return SetIntData(Acc + "Accumulative_LogIn");
    }
    /// <summary>
    /// 累计获得滑板
    /// </summary>
    /// <returns></returns>
    public static int AcquisitionSkids(int x = 0)
    {
        // The argument is overwritten; the result is always the number of bought boards.
        x = 0;
        for (int i = 0; i < Singleton<GameDataManager>.Instance.boardArray.Length; i++)
        {
            if (Singleton<GameDataManager>.Instance.boardArray[i].isBuy)
            {
                ++x;
            }
        }
        return x;
    }
    /// <summary>
    /// 滑板最高等级
    /// </summary>
    /// <returns></returns>
    public static int SkidsLevel(int x = 0)
    {
        // Starting at 1 means the result is at least 1, even with no boards. Every board is
        // considered, bought or not.
        x = 1;
        for (int i = 0; i < Singleton<GameDataManager>.Instance.boardArray.Length; i++)
        {
            if (Singleton<GameDataManager>.Instance.boardArray[i].level > x)
            {
                x = Singleton<GameDataManager>.Instance.boardArray[i].level;

            }
        }
        return x;
    }
    /// <summary>
    /// 累计拥有角色
    /// </summary>
    /// <returns></returns>
    public static int PossessedCharacter(int x = 0)
    {
        x = 0;
        for (int i = 0; i < Singleton<GameDataManager>.Instance.characterArray.Length; i++)
        {
            if (Singleton<GameDataManager>.Instance.characterArray[i].isBuy)
            {
                ++x;
            }
        }
        return x;
    }
    /// <summary>
    /// 角色最高等级
    /// </summary>
    /// <returns></returns>
    public static int PlayerMaxLevel(int x = 0)
    {
        // Only bought characters count, with a floor of 1.
        x = 1;
        for (int i = 0; i < Singleton<GameDataManager>.Instance.characterArray.Length; i++)
        {
            if (Singleton<GameDataManager>.Instance.characterArray[i].isBuy && Singleton<GameDataManager>.Instance.characterArray[i].level >= x)
            {
                x = Singleton<GameDataManager>.Instance.characterArray[i].level;
            }
        }
        return x;
    }
    /// <summary>
    /// 总星数
    /// </summary>
    /// <returns></returns>
    public static int LevelStar(int id = 0, int x = 0)
    {
        // With a nonzero id, x is stored as that level's stars, overwriting any earlier value, and
        // 0 is returned. With id 0, levels 1 to 99 are summed, stopping at the first missing key.
        // For example, keys 1, 2 and 4 holding 3, 2 and 3 give 5.
        if (id != 0)
        {
            PlayerPrefs.SetInt("max_level_" + id.ToString(), x);
            return 0;
        }
        x = 0;
        for (int i = 1; i < 100; i++)
        {
            string key = "max_level_" + i.ToString();
            if (!PlayerPrefs.HasKey(key))
            {
                break;
            }
            x += PlayerPrefs.GetInt(key, PlayerPrefs.GetInt(key));
        }
        return x;
    }
    /// <summary>
    /// 累计通关
    /// </summary>
    /// <returns></returns>
    public static int NumberOfCustomsClearance(int x=0)
    {
        // Keeps the highest value reported rather than a sum.
        return SetMaxData(Acc + "Number_Of_Customs_Clearance", x);
    }
    /// <summary>
    /// 拼图数量
    /// </summary>
    /// <returns></returns>
    public static int NumberOfPuzzles(int x = 0)
    {
        // Counts collected pieces across every chapter and every gallery image.
        x = 0;
        for (int i = 0; i < Singleton<GameDataManager>.Instance.chapterData.chapterList.Count; i++)
        {
            for (int k = 0; k < Singleton<GameDataManager>.Instance.chapterData.chapterList[i].galleryImageList.Count; k++)
            {
                for (int s = 0; s < Singleton<GameDataManager>.Instance.chapterData.chapterList[i].galleryImageList[k].pieceList.Count; s++)
                {
                    if (Singleton<GameDataManager>.Instance.chapterData.chapterList[i].galleryImageList[k].pieceList[s].isCollected)
                    {
                        x++;
                    }
                }
            }
        }
        return x;
    }
    /// <summary>
    /// 完美弹跳
    /// </summary>
    /// <returns></returns>
    public static int PerfectFlip(int x = 0)
    {
        /// 每日任务-单局完美弹跳
        MissionQuest.Instance.GetDailyTaskClass().perfectFlip += x;
        // Today's counter is re-saved even when x is 0; the lifetime total then grows through
        // SetIntData.
        MissionQuest.Instance.GetDailyTaskClass().save();
        return SetIntData(Acc + "Perfect_Flip", x);
    }
    /// <summary>
    /// 群体治疗
    /// </summary>
    /// <returns></returns>
    public static int MassHealing(int x = 0)
    {
        /// 每日任务-单局回复生命值次数
        MissionQuest.Instance.GetDailyTaskClass().fullhealth += x;
        MissionQuest.Instance.GetDailyTaskClass().save();
        return SetIntData(Acc + "Mass_Healing", x);
    }
    /// <summary>
    /// 金币总量
    /// </summary>
    /// <returns></returns>
    public static int NumberOfGoldCOINS(int x = 0)
    {
        return SetMaxData(Acc + "Number_Of_Gold_COINS", x);
    }
    /// <summary>
    /// 最大距离
    /// </summary>
    /// <returns></returns>
    public static int MaximumRange(int x = 0)
    {
        return SetMaxData(Acc + "Max_imum_Range", x);
    }
    /// <summary>
    /// 完成一轮盘数
    /// </summary>
    /// <returns></returns>
    public static int CompleteInnings(int x = 0)
    {
        if (x > 0)
        {
            /// 每日任务-完成盘数
            MissionQuest.Instance.GetDailyTaskClass().severalDish += x;
            // The daily counter changes only for positive x.
            MissionQuest.Instance.GetDailyTaskClass().save();
        }
        return SetIntData(Acc + "Complete_Innings", x);
    }
    /// <summary>
    /// 连击
    /// </summary>
    /// <returns></returns>
    public static int Combo(int x = 0)
    {
        // Today's field keeps the day's best combo, and the lifetime key keeps the all-time best.
        // For example, with daily 12, x 9 leaves daily at 12.
        if (x > MissionQuest.Instance.GetDailyTaskClass().combo)
        {
            /// 每日任务-连击
            MissionQuest.Instance.GetDailyTaskClass().combo = x;
            MissionQuest.Instance.GetDailyTaskClass().save();
        }
        return SetMaxData(Acc + "Combo", x);
    }
    /// <summary>
    /// One Life
    /// </summary>
    /// <returns></returns>
    public static int OneLife(int x = 0)
    {
        /// 每日任务-单局无生命值损失        
        MissionQuest.Instance.GetDailyTaskClass().oneLife += x;
        MissionQuest.Instance.GetDailyTaskClass().save();
        // The daily field adds x, but the lifetime key keeps only the largest x. Repeated
        // OneLife(1) calls raise the daily count while the lifetime value stays 1.
        return SetMaxData(Acc + "One_Life", x);
    }
    /// <summary>
    /// 滑板技能升级
    /// </summary>
    /// <returns></returns>
    public static int BoarSkillUpNum(int x = 0)
    {
        /// 每日任务-滑板技能升级 已在B处使用
        MissionQuest.Instance.GetDailyTaskClass().boardSkillUp += x;
        MissionQuest.Instance.GetDailyTaskClass().save();
        Debug.Log("统计滑板今日累积升级次数  " + MissionQuest.Instance.GetDailyTaskClass().boardSkillUp);
        // The lifetime total accumulates every reported upgrade.
        return SetIntData(Acc + "BoarSkill", x);
    }
    /// <summary>
    /// 角色技能升级
    /// </summary>
    /// <returns></returns>
    public static int PlayerSkillUpNum(int x = 0)
    {
        ///角色技能升级次数
        return SetIntData(Acc + "PlayerSkill", x);
    }
    /// <summary>
    /// 使用技能统计
    /// </summary>
    /// <returns></returns>
    public static int ReleaseSkillsNum(int x = 0)
    {
        MissionQuest.Instance.GetDailyTaskClass().releaseSkills += x;
        MissionQuest.Instance.GetDailyTaskClass().save();
        // Daily and lifetime counts both grow by x.
        return SetIntData(Acc + "ReleaseSkillsNum", x);
    }
    public static DailyTaskClass GetDailyTaskValue()
    {
        // Returns the same instance MissionQuest holds, so changes made through it are shared.
        return MissionQuest.Instance.GetDailyTaskClass();
    }
    /// <summary>
    /// 统计数据存取，累加存储总量
    /// </summary>
    /// <param name="key"></param>
    /// <param name="x"></param>
    /// <returns></returns>
    private static int SetIntData(string key, int x = 0)
    {
        // A missing key is first created as 0. An x of 0 only reads; otherwise x is added. For
        // example, stored 4 and x 3 give 7, and a negative x lowers the total.
        if (!PlayerPrefs.HasKey(key))
            PlayerPrefs.SetInt(key, 0);
        if (x == 0)
            return PlayerPrefs.GetInt(key);
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + x);
        return PlayerPrefs.GetInt(key);
    }
    //只存储保持历史最大值的情况使用
    private static int SetMaxData(string key, int x = 0)
    {
        // x replaces the stored value only when larger. For example, stored 50 with x 30 returns
        // 50, and x 80 stores and returns 80.
        if (!PlayerPrefs.HasKey(key))
            PlayerPrefs.SetInt(key, 0);
        if (x == 0)
            return PlayerPrefs.GetInt(key);
        if (PlayerPrefs.GetInt(key) < x)
            PlayerPrefs.SetInt(key, x);
        return PlayerPrefs.GetInt(key);
    }
}
